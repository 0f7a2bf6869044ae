using UnityEngine;

using Common;

// this class is used for fetching current car from global data and display on current sccene
public class FetchCurrentCar : MonoBehaviour {

    public string CurrentCarId;

    // Use this for initialization
    void Start () {
        if(string.IsNullOrEmpty(CurrentCarId)){ // if null get data from global data, for testing purpose
            CurrentCarId = GlobalData.Player.lastCarId;
        }

        // Falls back to a fixed id when neither the inspector nor the player's saved last car
        // supplies one, so CurrentCarId is never empty after Start.
        if (string.IsNullOrEmpty(CurrentCarId))
        {
            CurrentCarId = "CAR-1";
        }
        Show();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void Show() {
        // Parents the car under this object and resets position, scale and rotation so it sits
        // exactly at this anchor regardless of the prefab's own transform.
        GameObject car = Instantiate(Resources.Load(GlobalUtils.GetCarFilePathById(CurrentCarId))) as GameObject;

        car.transform.parent = gameObject.transform;
        car.transform.localPosition = Vector3.zero;
        car.transform.localScale = Vector3.one;
        car.transform.localRotation = Quaternion.identity;

        MeshRenderer[] mrList = car.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in mrList)
        {
        }

    }

}
