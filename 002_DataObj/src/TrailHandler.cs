using UnityEngine;

//when object this script is attached to is destroyed this object will do something

public class TrailHandler : MonoBehaviour {

	public bool particleTrailChild;
	public bool flareChild;
	public bool detatchChildren;
	
	// Use this for initialization
	void Start () {
		
	
	}
	
	// Update is called once per frame
	void Update () {
	
	// Fires once the shell detaches its children: trails stop emitting and flares destroy
	// themselves.
	if(!transform.parent && particleTrailChild == true)
	{
		particleEmitter.emit = false;
	}
	if(!transform.parent && flareChild == true)
	{
		if(detatchChildren == true)
		{
			transform.DetachChildren();
		}
		Destroy(gameObject);
	}
	}
}
