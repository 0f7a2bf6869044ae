/*
 * Builds the driver page. On Start it runs the driver page guide and lists seven fixed driver ids.
 * It then instantiates a DriverInfoComponent card for each id in a two-column grid. It remembers
 * which card holds the working driver, so that when another card switches driver through
 * SendMessage, ChangeDriver re-renders the old one.
 */
using UnityEngine;
using System.Collections.Generic;


public class DriverListPanel : MonoBehaviour
{

	private BetterList<string> DriverList;

    private string currentWorkingDriverId;

    private Vector3 origentPos = new Vector3(6,0,0);
    private float offsetWidth = 270;
    private float offsetHeight = 270;

    private IDictionary<string, DriverInfoComponent> driverMap = new Dictionary<string, DriverInfoComponent>();

	// Use this for initialization
	void Start () 
	{
		UserGuide.DoGuide("driverPage");
		DriverList = new BetterList<string>();
		DriverList.Add("DRV-1");
        DriverList.Add("DRV-2");
        DriverList.Add("DRV-3");
        DriverList.Add("DRV-4");
        DriverList.Add("DRV-5");
        DriverList.Add("DRV-6");
        DriverList.Add("DRV-7");
		this.Init();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Init()
	{
		for (int i = 0; i < DriverList.size; i++) {
			GameObject go = Instantiate(Resources.Load("Driver/DriverInfoComponent")) as GameObject;
			go.transform.parent = this.gameObject.transform;
			go.transform.localScale = Vector3.one;
            // i%2 picks the column and i/2 the row. Example: i=3 gives x=6+270=276 and
            // y=0-270=-270.
            go.transform.localPosition = new Vector3(origentPos.x + i % 2 * offsetWidth, origentPos.y - (i / 2) * offsetHeight, 0);
			string driverKey = DriverList[i];
			

			DriverInfoComponent comp = go.GetComponent<DriverInfoComponent>();
            comp.DriverId = driverKey;
			if (comp.isWorkingDriver)
			{
				currentWorkingDriverId = driverKey;
			}
			// Dictionary.Add throws on a duplicate key, so the ids in DriverList must be unique.
			driverMap.Add(driverKey, comp);
		}
	}

    /// <summary>
    /// The new card re-renders itself, so only the previous working card is refreshed here.
    /// </summary>
    public void ChangeDriver(string newDriverId)
    {
        driverMap[currentWorkingDriverId].Init();
        currentWorkingDriverId = newDriverId;
        
    }
}
