/*
 * Shows enabledSprite or disabledSprite according to a flag set through Enabled, and applies the
 * initial false state in Start.
 */
using UnityEngine;

public class StatusSprite : MonoBehaviour {

    public UISprite enabledSprite;
    public UISprite disabledSprite;
    private bool enabled = false;

	// Use this for initialization
	void Start () {
        Init();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public bool Enabled { 
        set{
            enabled = value;
            // Applies the change at once rather than waiting for Start.
            Init();
        }
    }

    private void Init() {
        NGUITools.SetActive(enabledSprite.gameObject, enabled);
        NGUITools.SetActive(disabledSprite.gameObject, !enabled);
    }
}
