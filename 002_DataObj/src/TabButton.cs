/*
 * One tab in a group. Clicking an unselected tab marks it and then asks the TabButtonCollection on
 * its parent to refresh the group, which deselects the others and notifies the managed panel.
 * Clicking a tab that is already selected does nothing.
 */
using UnityEngine;

public class TabButton : MonoBehaviour {

    public GameObject selectedSprite;
    public GameObject unselectedSprite;

    public bool selected = false;

    private TabButtonCollection tabCollection;
    private GameObject tabCollGameObj;

    // Use this for initialization
    void Start()
    {
        Refresh();
    }

    void OnClick() {
        OnSelected();
    }

    public void OnSelected() {
        if (selected) {
            return;
        }

        // selected is always false here, so this sets it to true.
        selected = !selected;
        Refresh();

        // Looked up on every selection, so the direct parent must carry a TabButtonCollection.
        tabCollGameObj = transform.parent.gameObject;
        tabCollection = tabCollGameObj.GetComponent<TabButtonCollection>();
        tabCollection.Refresh(this);
    }

    // Refresh sprite dependso n curren state
    public void Refresh() {
        if(selected){
            NGUITools.SetActive(selectedSprite.gameObject, true);
            NGUITools.SetActive(unselectedSprite.gameObject, false);
        }else{
            NGUITools.SetActive(selectedSprite.gameObject, false);
            NGUITools.SetActive(unselectedSprite.gameObject, true);
        }
    }
}
