/*
 * Spinning wait indicator. The static Display overloads instantiate "Component/Waiting" under a
 * target, give it a BoxCollider of the given size and keep at most one per target in waitingDict.
 * Remove(target) and RemoveAll destroy them. Each instance spins while start is true, removes
 * itself after 20 seconds and then starts a network connectivity check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Waiting : MonoBehaviour {

    public UISprite waitSprite;

    public float periodSeconds = 1f;

    public bool start = true;

    private float anglePerFrame;

    /// <summary>
    /// Maps each target to its spinner, one entry per target.
    /// </summary>
    private static IDictionary<GameObject, GameObject> waitingDict = new Dictionary<GameObject, GameObject>();

    void Start() {
        Invoke("Remove", 20.0f);
    }

	// Update is called once per frame
	void Update () {	
        if(start){
            // The turn rate depends on the frame time: with periodSeconds 1 and a 0.02 s frame it
            // turns 7.2 degrees, one full turn per second at any frame rate.
            anglePerFrame = 360f * Time.deltaTime / periodSeconds;
            waitSprite.transform.Rotate(Vector3.forward * (-anglePerFrame));
        }
    }

    private void Remove() {
		// Skipped if the object is already gone or inactive.
		if(this == null || this.gameObject == null || !(this.gameObject.activeInHierarchy)){
			return;
		}
		GameObject.Destroy(gameObject);
		ConnectivityHelper.CheckNetworkConnectivity(delegate {
			
		});
    }

    public static void Display(GameObject target, Vector3 area, Vector3 pos) {

        Display(target, area, pos, Color.white);
    }

    public static void Display(GameObject target, Vector3 area, Vector3 pos, Color color, float scale = 1f) {
        GameObject o = GameObject.Instantiate(Resources.Load("Component/Waiting")) as GameObject;
        o.transform.parent = target.transform;
        o.transform.localScale = new Vector3(scale, scale, scale);
        o.transform.localPosition = pos;

        BoxCollider box = o.AddComponent<BoxCollider>();
        UISprite s = o.GetComponentInChildren<UISprite>();
        s.color = color;
        // The collider takes the area's size, so the full-screen overload gets a full-screen
        // collider.
        box.size = area;
        // Any spinner already on this target is replaced first, so Add never meets a duplicate
        // key.
        Remove(target);             
        waitingDict.Add(target, o);
    }

    public static void Display(GameObject target, Vector3 area) {
        // Defaults to the standard waiting position.
        Display(target, area, Constants.WAITING_CENTER);
    }

    public static void Display(){
        GameObject target = GlobalUtils.GetStretchGameObject();
        // Defaults to the stretch object and a full-screen area.
        Display(target.gameObject, Constants.FULL_SCREEN_VECTOR3);
    }

    public static void Remove(GameObject target) {
        if(waitingDict.ContainsKey(target)){
            GameObject.Destroy(waitingDict[target]);
            waitingDict.Remove(target);
        }
    }

    public static void RemoveAll() {
        foreach (GameObject go in waitingDict.Keys) {
            GameObject.Destroy(waitingDict[go]);
        }

        // Cleared after the loop, because removing entries during enumeration would throw.
        waitingDict.Clear();
    }
}
