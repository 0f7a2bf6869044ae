using UnityEngine;
using Common;

public class ActivityItem : MonoBehaviour
{
	public string ActivityId;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	/// <summary>
	/// The parent must have an OnActivityClick(string) handler, which ActivityPanel provides.
	/// </summary>
	void OnClick()
	{
		this.transform.parent.SendMessage("OnActivityClick",ActivityId);
	}
}
