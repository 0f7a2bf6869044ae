/*
 * Copies its index into a ColorScript on the same object at start, when one exists.
 */
using UnityEngine;

public class ColorCarry : MonoBehaviour {
	
	public int index;
	
	void Start () {
		
		ColorScript Reference = gameObject.GetComponent <ColorScript>();
		
		if(Reference)
		{
			Reference.inputColorIndex = index;
		}
	}
	
	void Update () {
	
	}
}
