/*
 * Places a light prefab under this object and, every frame, copies the velocity of the nearest
 * parent PlayerControler into the light's LightController Speed. InitLight must be called before
 * Open or Close, since both use the controller it fetches.
 */
using UnityEngine;
using CarControl;

public class TailLight : MonoBehaviour {
	private LightController lc;
	private PlayerControler pc;

	private string LightPrefabName = "GamePage/TailLight/Lights";

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing happens until InitLight has set both references, and the component stays idle if
		// no parent PlayerControler exists.
		if (lc == null || pc == null) {
			return;
		}

		lc.Speed = pc.velocity;
	}

	public void InitLight ()
	{
		GameObject light = Object.Instantiate (Resources.Load (LightPrefabName)) as GameObject;
		light.transform.parent = transform;
		light.transform.localPosition = Vector3.zero;
		light.transform.localScale = Vector3.one;
		lc = light.GetComponent<LightController> ();
		Open ();

		pc = NGUITools.FindInParents<PlayerControler> (gameObject);
	}

	public void Open ()
	{
		lc.IsOpen = true;
	}

	public void Close ()
	{
		lc.IsOpen = false;
	}
}
