/*
 * Holds the eight colored materials that ColorScript picks by index, 1 to 8.
 */
using UnityEngine;

//Used by Firework effects
public class Pallet : MonoBehaviour {

	public Material white;
	public Material orange;
	public Material red;
	public Material green;
	public Material blue;
	public Material cyan;
	public Material magenta;
	public Material yellow;
	
	void Start () {
	}

	void Update () {
	}
	
}
