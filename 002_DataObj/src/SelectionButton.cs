/*
 * Toggle button that shows one of two sprites according to selected and reports each toggle
 * through onStageChange.
 */
using UnityEngine;

public class SelectionButton : MonoBehaviour {
    
    public OnStageChange onStageChange;
    public GameObject selectedSprite;
    public GameObject unselectedSprite;

    public bool selected = false;

    void Start() {
        // Applies the selected state set in the inspector.
        Refresh();
    }

    public void OnSelected() {
        selected = !selected;
        Refresh();

        // Called without a null check, so onStageChange must be assigned before the first toggle.
        onStageChange(selected);
    }

    // Refresh sprite dependso n curren state
    public void Refresh() {
        if (selected)   {
            NGUITools.SetActive(selectedSprite.gameObject, true);
            NGUITools.SetActive(unselectedSprite.gameObject, false);
        }
        else {
            NGUITools.SetActive(selectedSprite.gameObject, false);
            NGUITools.SetActive(unselectedSprite.gameObject, true);
        }
    }

    // delegate function
    public delegate void OnStageChange(bool state);


}
