using UnityEngine;

/// <summary>
/// Keeps exactly one tab selected and tells the managed panel which one.
/// </summary>
public class TabButtonCollection : MonoBehaviour {

    public TabButton[] tabBtnList;

	// the target panel which need to be refresh depends on tab button selected information
	public GameObject managedPanel;
	
	// Use this for initialization
    void Start()
    {
    }

	// Update is called once per frame
	void Update () {
	
	}

    // Refresh tab button's status according to tab which is selected
    public void Refresh(TabButton tabBtn) {

        for (int i = 0; i < tabBtnList.Length; i++)
        {
            if (tabBtnList[i] == tabBtn)
            {
				if(managedPanel != null){

					// the managed panel must implement TabSelected message
					managedPanel.SendMessage("TabSelected", // method name
						tabBtnList[i].name, // arguments
						SendMessageOptions.DontRequireReceiver); // Options
				}

                tabBtnList[i].selected = true;
                tabBtnList[i].Refresh();
            }
            else
            {
                tabBtnList[i].selected = false;
                tabBtnList[i].Refresh();
            }
        }
    }

    public void Navigate(int idx) {
        // idx indexes tabBtnList directly and must be within its range.
        Refresh(tabBtnList[idx]);
    }
}
