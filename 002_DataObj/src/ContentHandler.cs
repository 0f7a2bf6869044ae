using UnityEngine;

/// <summary>
/// Keeps a reference to the navigation panel. The start-button handler does nothing.
/// </summary>
public class ContentHandler : MonoBehaviour {
	public NavigationPanel navigateionPanel;
	// Use this for initialization
	void Start () {
	
	}

    void OnMainPageStartBtnClick()
    {

    }

	// Update is called once per frame
	void Update () {

	}
}
