using UnityEngine;

public class UIImage : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Always loads the same icon; the object needs a GUITexture component.
        Texture2D tex = Resources.Load("CarIcon_1") as Texture2D;

        GUITexture guiTex = gameObject.GetComponent<GUITexture>();
        guiTex.texture = tex;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
