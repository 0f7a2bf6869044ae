/*
 * Shows and upgrades a car's acceleration, top speed and oil. Assigning CarId reads the car from
 * GlobalData.Player.cars and fills the three UpgradeContent rows. Each upgrade button asks the
 * server to raise one stat and then re-reads the car the same way, whether or not the request
 * succeeded.
 */
using UnityEngine;
using Common;

public class UpgradePanel : MonoBehaviour {
    
    public UISlider SliderAcceleration;
    public UISlider SliderBoxMaxSpeed;
    public UISlider SliderBoxOilVolume;
    public UISlider SliderBoxWeight;
    /// <summary>
    /// Public, so it can be set directly, but only the CarId setter refreshes the rows.
    /// </summary>
    public string carId;
    public UpgradeContent AcceleratePanel;
    public UpgradeContent MaxSpeedPanel;
    public UpgradeContent OilVolumePanel;
    public GameObject CarPanel;
    DataObj.CarObj carObj;

	// Use this for initialization
	void Start () {
    
       
    }

    void Awake()
    {
    }

    public string CarId
    {
        get 
        {
            return carId;
        }
        set
        {
            this.carId = value;
            this.InitValue();
        }
    }

    private void InitValue()
    {
        // Reads the car fresh on each call, so a refresh after an upgrade sees whatever
        // GlobalData.Player holds at that moment.
        carObj = GlobalData.Player.cars[carId];
        float acc = (float)carObj.Acc;
        float nextAcc = (float)carObj.NextAcc;
        int nextAccCoin = carObj.NextAccCoin;
        // A next value of zero means there is no further level: nextAcc 0 passes false and shows
        // the cannot-upgrade pane.
        AcceleratePanel.SetMaxLevel(nextAcc > 0);
        AcceleratePanel.setValue(acc, nextAcc, nextAccCoin, " m/s");
        
        float maxSpeed = (float)carObj.MaxSpeed;
        float nextMaxSpeed = (float)carObj.NextMaxSpeed;
        int nextMaxSpeedCoin = carObj.NextMaxSpeedCoin;
        MaxSpeedPanel.SetMaxLevel(nextMaxSpeed > 0);
        MaxSpeedPanel.setValue(maxSpeed, nextMaxSpeed, nextMaxSpeedCoin, " Km/h");

        float oiVolume = (float)carObj.Oil;
        float nextOilVolume = (float)carObj.NextOil;
        int nextOilCoin = carObj.NextOilCoin;
        OilVolumePanel.SetMaxLevel(nextOilVolume > 0);
        OilVolumePanel.setValue(oiVolume, nextOilVolume, nextOilCoin, " Km");

        // After the rows are filled, SendMessage asks CarPanel to update its own display.
        CarPanel.SendMessage("UpdatePanelInfo");
    }

    public void UpgradeCarAccelerate()
    {
        // Shows a waiting indicator that the callback removes once the server answers.
        Waiting.Display();
        RemoteClient.Instance.UpgradeCarOption(CarId, RemoteClient.CarOption.Accelerate, delegate(RemoteService.RemoteServiceResponseResult result)
        {
            // A failure only shows the server's error; the rows are still rebuilt below.
            if (!result.IsSuccess)
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
            Waiting.RemoveAll();
            InitValue();
        });
    }

    public void UpgradeCarMaxSpeed()
    {
        Waiting.Display();
        RemoteClient.Instance.UpgradeCarOption(CarId, RemoteClient.CarOption.MaxSpeed, delegate(RemoteService.RemoteServiceResponseResult result)
        {
            if (!result.IsSuccess)
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
            Waiting.RemoveAll();
            InitValue();
        });
    }

    public void UpgradeCarOilVolume()
    {
        Waiting.Display();
        RemoteClient.Instance.UpgradeCarOption(CarId, RemoteClient.CarOption.Oil, delegate(RemoteService.RemoteServiceResponseResult result)
        {
            if (!result.IsSuccess)
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
            Waiting.RemoveAll();
            InitValue();
        });
    }

   
    // Update is called once per frame
    void Update() {
    }
}
