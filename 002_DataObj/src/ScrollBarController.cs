using UnityEngine;

public class ScrollBarController : MonoBehaviour {
	
	public UIScrollBar Scroll;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Each button moves the bar by a tenth of its range.
	/// </summary>
	void OnUpBtnClick()
	{
		Scroll.scrollValue = Scroll.scrollValue - 0.1f;
	}

	void OnDownBtnClick()
	{
		Scroll.scrollValue = Scroll.scrollValue + 0.1f;
	}
}
