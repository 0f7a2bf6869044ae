using UnityEngine;

public class ParticalFrontLayer : MonoBehaviour {

	public float distance;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Camera camera = UICamera.currentCamera;

		Vector3 offset = camera.transform.position - transform.position;
		// Keeps the object at a fixed distance along the line towards the UI camera, so it draws
		// in front of the layer it belongs to.
		transform.localPosition = transform.parent.InverseTransformDirection(offset.normalized * distance);
	}
}
