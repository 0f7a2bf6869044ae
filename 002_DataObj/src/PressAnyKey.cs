using UnityEngine;

/// <summary>
/// A full-screen catcher that forwards NGUI's OnClick to one assigned callback.
/// </summary>
public class PressAnyKey : MonoBehaviour {
	
	
	public delegate void OnScreenClick();
	public OnScreenClick onScreenClick;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// No null check: a click before onScreenClick is assigned throws.
	/// </summary>
	void OnClick ()
	{
		onScreenClick();
	}
}
