using UnityEngine;

public class InteractiveMainPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Called by the popup framework when the window closes; it destroys the whole interaction
    /// window.
    /// </summary>
    private void OnPopupWindowClose()
    {
        GlobalUtils.DestroyGameObject(gameObject, true);
    }
}
