/*
 * Routes main page button clicks to navigation panel pages, the daily task window or a payment
 * gift popup.
 */
using UnityEngine;
using Common;

public class MainPageHandler : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {

	}

	// Update is called once per frame
	void Update ()
    {
    
	}

    void OnCloseClick()
    {
        Debug.Log("trying to close this page");
    }

    void OnSettingClick()
    {
        NavigationPanel.Instance.DisplaySettingPage();
    }

    void OnSendGiftClick()
    {

    }

    void OnStartBtnClick()
    {
        Debug.Log("start game");
        NavigationPanel.Instance.DisplayCarSelectionPage();
    }

    void OnRacingBtnClick()
    {
        Debug.Log("OnRacingBtnClick");
    }

    void OnBuyTyreBtnClick()
    {
        Debug.Log("OnBuyTyreBtnClick");
        NavigationPanel.Instance.DisplayBuyTyrePage();
    }

    void OnDailyTaskBtnClick()
    {
        DailyTask.Display();
    }

    void OnWorldRankBtnClick()
    {
        NavigationPanel.Instance.DisplayWorldRankWindow();
    }

    /// <summary>
    /// Loads the panel prefab and parents it under the stretch root at the popup centre with zero
    /// scale, leaving GlobalUtils.DisplayGameObject to show it.
    /// </summary>
    void OnPaymentGiftBtnClick()
    {
        GameObject paymentGiftPanelGO = Instantiate(Resources.Load("PopupWindow/PaymentGiftPanel")) as GameObject;

        paymentGiftPanelGO.transform.parent = GlobalUtils.GetStretchGameObject().transform;
        paymentGiftPanelGO.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
        paymentGiftPanelGO.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
        GlobalUtils.DisplayGameObject(paymentGiftPanelGO);
    }
}
