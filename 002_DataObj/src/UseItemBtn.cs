/*
 * A temporary in-game button that offers one item. A click either uses or buys the item with coins
 * (Type 0) or spends cups to continue (any other Type), and OnBuySuccess tells the owner whether
 * the purchase went through. Start sets the icon and highlight, and after 3 seconds starts a
 * fading pulse that hides the button 1.8 seconds later; a click cancels those timers and hides the
 * button at once. OnBuySuccess is invoked without a null check, so it must be set before a click.
 */
using UnityEngine;
using System.Collections;
using System;
using Common;

public class UseItemBtn : MonoBehaviour {

	/// <summary>
	/// Called with true as soon as a purchase is attempted, and with false when it is refused or
	/// fails, so a false can follow an earlier true.
	/// </summary>
	public delegate void BuySuccess(bool success);
	
	public UISprite background;
	
	public UISlicedSprite selectedEff;
	
	public UISprite Tips;
	
	public GameObject GoCashUse;

    /// <summary>
    /// Key into the ItemConfig icon, price and name tables, which are indexed directly.
    /// </summary>
    public string ItemId = ItemConfig.ITEM_ID_OILTANK;

    public BuySuccess OnBuySuccess;

    /// <summary>
    /// Prevents a second click from acting before the button hides.
    /// </summary>
    private bool clicked = false;

	// Use this for initialization
	void Start () {
        // With Tips assigned, the oil tank item shows the tip and other items show the selected
        // effect instead.
        if (Tips != null)
        {
            NGUITools.SetActive(Tips.gameObject, ItemId.Equals(ItemConfig.ITEM_ID_OILTANK));
            selectedEff.gameObject.SetActive(!ItemId.Equals(ItemConfig.ITEM_ID_OILTANK));
        }

        // Type is read here in Start, so it must be set before the first frame.
        if (Type == 1)
        {
            GoCashUse.SetActive(true);
        }

        background.spriteName = ItemConfig.ITEMS_IMGNAME[ItemId];

        //selected effect
        Invoke("twinkle", 3f);
	}

    /// <summary>
    /// 0 means pay with coins; any other value pays with cups and shows GoCashUse.
    /// </summary>
    public int Type { get; set; }

    private void twinkle()
    {
        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.method = UITweener.Method.EaseOut;
        // PingPong fades back and forth between full and 0.7 alpha every 0.3 seconds until the
        // object is hidden 1.8 seconds later.
        ta.style = UITweener.Style.PingPong;
        ta.from = 1.0f;
        ta.to = 0.7f;
        ta.duration = 0.3f;
        ta.enabled = true;
        Invoke("destoryGameObject", 1.8f);
    }

    private void destoryGameObject()
    {
        gameObject.SetActive(false);
    }

    private void OnClick()
    {
        if (clicked)
        {
            return;
        }
        clicked = true;
        // Cancels the pending twinkle or hide so neither can fire after the click.
        CancelInvoke();
        if(Type == 0)
        {
            DoCoinItem();
        }
        else
        {
            DoCashOil();
        }

        // The button hides right after the request starts; results come back through the
        // callbacks.
        destoryGameObject();
    }

    private void DoCoinItem()
    {
        //if you have the item 
        int num = GlobalUtils.GetPackageItemNum(ItemId);
        // An item already in the package is used first, at no coin cost. The owner is told of
        // success before the server answers, then told false if the server refuses.
        if (num > 0)
        {
            OnBuySuccess(true);
            Common.RemoteClient.Instance.UseItemFromPackage(ItemId, 1, delegate(RemoteService.RemoteServiceResponseResult result1)
                {
                    if (!result1.IsSuccess)
                    {
                        MessageBox.PopupMessage(result1.ErrorMessage);
                        gameObject.SetActive(false);
                        OnBuySuccess(false);
                    }
                });
            return;
        }

        int price = ItemConfig.ITEMS_PRICE[ItemId];
        int coinLeft = Common.GlobalData.Player.coin - price;
        // Coins are checked locally: exactly enough, e.g. coin 100 and price 100, leaves 0 and
        // proceeds.
        if (coinLeft < 0)
        {
            MessageBox.PopupMessage("金币不足");
            OnBuySuccess(false);
            return;
        }
        OnBuySuccess(true);
        MessageBox.PopupMessage(String.Format("购买{0}个{1}", 1, ItemConfig.ITEMS_NAME[ItemId]));
        //buyAndUseItem
        Common.RemoteClient.Instance.BuyAndUseItem(ItemId, delegate(RemoteService.RemoteServiceResponseResult result)
        {
            if (!result.IsSuccess)
            {
                gameObject.SetActive(false);
                MessageBox.PopupMessage(result.ErrorMessage);
            }
        });
    }

    private void BuyOilByCash()
    {
        OnBuySuccess(true);
        // The message shows the locally computed cost; the purchase itself uses a fixed item id.
        MessageBox.PopupMessage(String.Format("消费{0}奖杯继续游戏", GlobalUtils.GetAddOilCashCost()));
        Common.RemoteClient.Instance.BuyAndUseItem("ITEM-5.1", delegate(RemoteService.RemoteServiceResponseResult result)
        {
            if (!result.IsSuccess)
            {
                gameObject.SetActive(false);
                OnBuySuccess(false);
                MessageBox.PopupMessage(result.ErrorMessage);
            }
        });
    }

    private void DoCashOil()
	{
        int cost = GlobalUtils.GetAddOilCashCost();
        int cash = Common.GlobalData.Player.cash;
		// Enough cups, including exactly the cost, buys directly; otherwise a cup pack for real
		// money is offered.
		if (cash >= cost)
		{
            BuyOilByCash();
            return;
        }

        IDictionary dic = GetPaymentInfo();
        // With no pack configured for this platform, the click ends with no message and no
        // OnBuySuccess call.
        if (dic == null)
        {
            return;
        }

        string msg = string.Format("奖杯不足, 是否花费{0}元购买{1}奖杯", dic.GetValue<int>("money"), dic.GetValue<int>("num"));

        String payId = dic.GetValue<string>("id");

        ConfirmDialogPopup popup = new ConfirmDialogPopup()
        {
            Msg = msg,
            OnOkClick = delegate()
            {
                Waiting.Display();
                PaymentHandler handler = new PaymentHandler();
                handler.ConfirmToPay(payId, delegate(Payment.PaymentResult result)
                {
                    // Unpauses when the payment finishes, whatever the result.
                    CarControl.MainCamera.Pause = false;
                    Waiting.RemoveAll();
                    // Only a successful payment goes on to the cup purchase; other results just
                    // close the waiting indicator.
                    if (result.Result == Payment.PaymentResultCode.Success)
                    {
                        BuyOilByCash();
                    }
                });
            },
            OnCancelClick = delegate()
            {
                CarControl.MainCamera.Pause = false;
            }
        };
        // The game camera pauses while the dialog is open; Cancel unpauses at once, and OK
        // unpauses when the payment finishes.
        CarControl.MainCamera.Pause = true;
        popup.Open();
	}

    private void GetPaymentId()
    {
        IDictionary tmp = Common.ConfigUtil.Instance.Config.GetValue<IDictionary>("StoreBuying");
        IDictionary tmp2 = tmp.GetValue<IDictionary>("cup_android");
        string id = "CASH-1";
        switch (Common.GlobalData.PLATFORM)
        {
            case Common.GlobalData.PlatformType.PlatformChinaMobile:
                id = "CASH-104";
                break;
            case Common.GlobalData.PlatformType.PlatformMM:
                id = "CASH-204";
                break;
        }
    }

    /// <summary>
    /// Picks the cup pack config by platform. ChinaMobile and MM search their own item lists for a
    /// fixed id, and other platforms read the CASH-1 entry under cup_ios. Returns null when a
    /// searched list has no matching id.
    /// </summary>
    private IDictionary GetPaymentInfo()
    {
        IDictionary tmp = Common.ConfigUtil.Instance.Config.GetValue<IDictionary>("StoreBuying");
        IDictionary tmp2 = tmp.GetValue<IDictionary>("cup_android");
        if (Common.GlobalData.PLATFORM == Common.GlobalData.PlatformType.PlatformChinaMobile)
        {
            IList items = tmp2.GetValue<IList>("item");
            foreach (IDictionary item in items)
            {
                if (item.GetValue<string>("id") == "CASH-104")
                {
                    return item;
                }
            }
        }
        else if (Common.GlobalData.PLATFORM == Common.GlobalData.PlatformType.PlatformMM)
        {
            IList items = tmp2.GetValue<IList>("item_mm");
            foreach (IDictionary item in items)
            {
                if (item.GetValue<string>("id") == "CASH-204")
                {
                    return item;
                }
            }
        }
        else
        {
            return tmp.GetValue<IDictionary>("cup_ios").GetValue<IDictionary>("CASH-1");
        }
        return null;
    }

    private void DisplayBuyCupPage()
    {
        // Opens the cup store popup under the stretch root, centred at the shared popup position.
        GameObject gobj = Instantiate(Resources.Load("PopupWindow/BuyCupPanel")) as GameObject;
        gobj.transform.parent = GlobalUtils.GetStretchGameObject().transform;
        gobj.transform.localScale = Vector3.one;
        gobj.transform.localPosition = Constants.POPUP_WINDOW_CENTER3;
    }
}
