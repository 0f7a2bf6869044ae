/*
 * Gives every object in the list one palette material, either once at start with a random index or
 * when a nonzero index is placed in inputColorIndex, which Update uses and then clears each frame.
 * ColorCarry on the same object supplies that index. Each recolored object's ColorCarry is given
 * the index so it can pass the color on. Materials come from the Pallet component on the object
 * named "Pallet".
 */
using UnityEngine;

public class ColorScript : MonoBehaviour {

	public bool randomize;
	public GameObject[] objects;
	public int inputColorIndex;
	
	void Start () {
	
		if(randomize == true)
		{
			Randomize();
		}
	}
	
	void Update () {
	
		// Zero means no request, so the usable indices are 1 to 8.
		if(inputColorIndex != 0)
		{
			Colorize(inputColorIndex);
		}
		
		inputColorIndex = 0;
	}
	
	void Randomize()
	{
		// The integer Range excludes its upper bound, so this gives 1 to 8, the indices PickColor
		// maps.
		int index = UnityEngine.Random.Range(1,9);
		
		foreach(GameObject item in objects)
		{
			if(item.renderer)
			{
				item.renderer.material = PickColor(index);
			}
			
			ColorCarry IndexReference = item.GetComponent<ColorCarry>();
			if(IndexReference)
			{
				IndexReference.index = index;
			}
		}
	}
	
	private void Colorize(int indexc)
	{
		foreach(GameObject item in objects)
		{
			if(item.renderer)
			{
				item.renderer.material = PickColor(indexc);
			}
			
			ColorCarry IndexReference = item.GetComponent<ColorCarry>();
			if(IndexReference)
			{
				IndexReference.index = indexc;
			}
		}
	}
	
	private Material PickColor(int index)
	{
		//gets color from palet
		GameObject palet = GameObject.Find("Pallet");
		Pallet PaletScript = palet.GetComponent<Pallet>();
		
		if(PaletScript)
		{
			if(index == 1)
			{
				return PaletScript.white;
			}
			else if(index == 2)
			{
				return PaletScript.yellow;
			}
			else if(index == 3)
			{
				return PaletScript.red;
			}
			else if(index == 4)
			{
				return PaletScript.blue;
			}
			else if(index == 5)
			{
				return PaletScript.green;
			}
			else if(index == 6)
			{
				return PaletScript.cyan;
			}
			else if(index == 7)
			{
				return PaletScript.magenta;
			}
			else if(index == 8)
			{
				return PaletScript.orange;
			}
		}
		
		return PaletScript.white;
	}
}
