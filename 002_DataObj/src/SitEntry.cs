using UnityEngine;

//sit server 
public class SitEntry : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // The gateway is set before loading Login, so its first request uses it.
        Common.RemoteClient.Instance.GateWayUrl = "http://carsit.example/carrush/service.php";
        Application.LoadLevel("Login");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
