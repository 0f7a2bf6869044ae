/*
 * While the first touch is moving, casts a ray from the main camera through it, up to 1000 units,
 * and prints the name of whatever it hits each frame.
 */
using UnityEngine;

public class Test2 : MonoBehaviour {
	UIDragObject dragObj;
	// Use this for initialization
	void Start () {
       dragObj = GetComponent<UIDragObject>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            Ray r = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

            BoxCollider target = GetComponent<BoxCollider>();
			RaycastHit hit;
            if(Physics.Raycast(r, out hit, 1000))
            {
                print(hit.transform.name.ToString());
			}
		}
	}
}
