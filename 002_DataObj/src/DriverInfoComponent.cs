/*
 * Renders one driver card. Setting DriverId loads the driver's name, description and image from
 * config and chooses one of three buttons. The unlock button, with its price, shows when the
 * driver is not owned; the working button shows when it is the current driver; otherwise the free
 * button shows. Unlock buys the driver on the server and re-runs Init. Free switches the current
 * driver on the server, refreshes the navigation panel, tells the parent through
 * SendMessage("ChangeDriver") and re-runs Init. Button and card clicks play sounds from a
 * per-driver audio path.
 */
using UnityEngine;
using System.Collections;
using RemoteService;
using Common;

public class DriverInfoComponent : MonoBehaviour {

	public UILabel driverName;
	public UISprite driverImg;
	public UILabel driverDesc;
	public UIButton driverUnlockBtn;
	public UIButton driverWorkingBtn;
	public UIButton driverFreeBtn;
	
	private string _driverId;
    private bool _isWorkingDriver;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    /// <summary>
    /// Assigning the id renders the card at once, so isWorkingDriver can be read right after
    /// assignment, as DriverListPanel does.
    /// </summary>
    public string DriverId {
        set 
        {
            _driverId = value;
            Init();
        }
    }


    public bool isWorkingDriver {
        get 
        {
            return _isWorkingDriver;
        }
    }

	/// <summary>
	/// Ownership is checked against the player's driverIds; only owned drivers can be working or
	/// free, and the unlock price comes from the driver's "cash" config.
	/// </summary>
	public void Init()
	{
		IDictionary driverCfg = ConfigUtil.Instance.Config.GetValue<IDictionary> (_driverId);
		driverName.text = driverCfg.GetValue<string>("name");
		driverDesc.text = driverCfg.GetValue<string>("desc");
		driverImg.spriteName = driverCfg.GetValue<string> ("img");

        if (GlobalData.Player.driverIds.Contains(_driverId))
        {
            NGUITools.SetActive(driverUnlockBtn.gameObject, false);
            if (_driverId.Equals(GlobalData.Player.currDriverId))
            {
                _isWorkingDriver = true;
                NGUITools.SetActive(driverWorkingBtn.gameObject, true);
                NGUITools.SetActive(driverFreeBtn.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(driverWorkingBtn.gameObject, false);
                NGUITools.SetActive(driverFreeBtn.gameObject, true);
            }
        }
        else
        {
            int price = driverCfg.GetValue<int>("cash");
            // The price is written into the label found among the unlock button's children.
            driverUnlockBtn.GetComponentInChildren<UILabel>().text = price.ToString();
            NGUITools.SetActive(driverUnlockBtn.gameObject, true);
            NGUITools.SetActive(driverWorkingBtn.gameObject, false);
            NGUITools.SetActive(driverFreeBtn.gameObject, false);
        }
	}

	/// <summary>
	/// The overlay is attached to the current UI camera; on success Init re-runs so the card leaves
	/// the unlock state.
	/// </summary>
	public void OnUnlockBtnClick()
	{
        Waiting.Display(UICamera.currentCamera.gameObject, Constants.FULL_SCREEN_VECTOR3);
        RemoteClient.Instance.BuyDriver(_driverId, (RemoteService.RemoteServiceResponseResult result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                MessageBox.PopupMessage("雇佣成功");
                this.Init();
            }
            else
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
           
        });

	}

    public void OnWorkingBtnClick()
    {
        GlobalUtils.PlaySound("Audios/DriverSound/" + _driverId + "/ShopAssemble");
        
    }

    public void OnFreeBtnClick()
    {
        // The sound plays before the server answers. On success the parent re-renders the
        // previously working card, and this card re-renders itself.
        Waiting.Display(UICamera.currentCamera.gameObject, Constants.FULL_SCREEN_VECTOR3);
        GlobalUtils.PlaySound("Audios/DriverSound/" + _driverId + "/ShopAssemble");
        RemoteClient.Instance.ChangeDriver(_driverId, (RemoteService.RemoteServiceResponseResult result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                NavigationPanel.Instance.RefreshDriver();
                this.transform.parent.SendMessage("ChangeDriver", _driverId);
                this.Init();
            }
            else
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
        });
    }

    /// <summary>
    /// A click on the card itself only plays the driver's select sound.
    /// </summary>
    void OnClick()
    {
        string soundUrl = "Audios/DriverSound/" + _driverId + "/ShopSelect";
        NGUITools.PlaySound(GlobalUtils.GetAudioClip(soundUrl));
    }
}
