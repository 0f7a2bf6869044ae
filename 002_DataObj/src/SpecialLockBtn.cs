/*
 * Shows a car's lock text from the CARS config section and repeats it in a popup on click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

public class SpecialLockBtn : MonoBehaviour {
    public UILabel LableLock;
    string lockInfo;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public string CarId
    {
        set
        {
            // Assigning CarId is the only place lockInfo is filled, so OnClick shows the text from
            // the last assignment.
            IDictionary allCarConfig = ConfigUtil.Instance.Config.GetValue<IDictionary>("CARS");
            IDictionary carConfig = allCarConfig.GetValue<IDictionary>(value);
            lockInfo = carConfig.GetValue<string>("lockBtn");
            LableLock.text = lockInfo;
        }
    }

    void OnClick()
    {
        MessageBox.PopupMessage(lockInfo);
    }
}
