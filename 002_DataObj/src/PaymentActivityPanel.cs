/*
 * Shows a payment promotion popup. Static Display shows it only when the player's max score is at
 * least 60000, no other popup is open and no payment is recorded locally. Even then it shows by
 * chance, with a rate that falls with each showing today. The panel loads its image from an asset
 * bundle named in config. The pay button starts a platform-specific payment for a fixed item and
 * closes the panel, and PaymentResultHandler records a success locally so the popup stops
 * appearing. GlobalData.PopupOn is set when the popup is shown and cleared on both close paths.
 */
using UnityEngine;
using System;
using System.Collections;
using Payment;
using Common;

public class PaymentActivityPanel : MonoBehaviour
{
    public AssetBundleTexture PaymentTxt;

    // Use this for initialization
    void Start()
    {
        LoadImg();
    }

    private void LoadImg()
    {
        // Without a paymentActivity entry the image is not loaded, but the panel still opens;
        // onFinished is set before ShowImg so it is in place when loading ends.
        IDictionary paymentActivity = ConfigUtil.Instance.Config.GetValue<IDictionary>("paymentActivity");
        if (paymentActivity != null)
        {
            this.PaymentTxt.AssetBundleUrl = paymentActivity.GetValue<string>("url");
            this.PaymentTxt.Version = paymentActivity.GetValue<int>("ver");
            this.PaymentTxt.onFinished = () =>
            {
                NGUITools.MakePixelPerfect(PaymentTxt.transform);
            };
            this.PaymentTxt.ShowImg();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCloseBtnClick()
    {
        GlobalUtils.DestroyGameObject(this.gameObject, true);
        GlobalData.PopupOn = false;
    }

    /// <summary>
    /// Every platform pays for CASH-A1. Only some cases show the waiting overlay, which
    /// PaymentResultHandler removes; the PP case only shows a message, and an unlisted platform
    /// does nothing. The panel closes right after the payment starts, before any result.
    /// </summary>
    void OnPaymentBtnClick()
    {
        string itemId = "CASH-A1";
        switch (GlobalData.PLATFORM)
        {
            case GlobalData.PlatformType.PlatformPP:
                MessageBox.PopupMessage("支付功能未开放，敬请期待!");
                break;
            case GlobalData.PlatformType.Default:
                Waiting.Display();
                PaymentGateway.Payment(Payment.PaymentType.Alipay, itemId, PaymentResultHandler);
                break;
            case GlobalData.PlatformType.Platform91:
                PaymentGateway.Payment(Payment.PaymentType.Sns91, itemId, PaymentResultHandler);
                break;
            case GlobalData.PlatformType.PlatformAppStore:
                Debug.Log(("_item id is: " + itemId));

                Waiting.Display();

                PaymentGateway.Payment(Payment.PaymentType.AppStore, itemId, PaymentResultHandler);

                break;
            case GlobalData.PlatformType.PlatformChinaMobile:

                Waiting.Display();

                PaymentGateway.Payment(Payment.PaymentType.CmGame, itemId, PaymentResultHandler);

                break;
            case GlobalData.PlatformType.PlatformTongbu:

                Waiting.Display();

                PaymentGateway.Payment(Payment.PaymentType.Tongbu, itemId, PaymentResultHandler);

                break;
            case GlobalData.PlatformType.PlatformQihoo360:

                PaymentGateway.Payment(Payment.PaymentType.Qihoo360, itemId, PaymentResultHandler);

                break;
            case GlobalData.PlatformType.PlatformMM:
                PaymentGateway.Payment(Payment.PaymentType.MmGame, itemId, PaymentResultHandler);

                break;
            default: break;
        }
        GlobalUtils.DestroyGameObject(this.gameObject, true);
        GlobalData.PopupOn = false;
    }

    /// <summary>
    /// A success stores "true" under alreadypay, and Display treats any non-empty value there as
    /// paid.
    /// </summary>
    void PaymentResultHandler(PaymentResult result)
    {
        Waiting.RemoveAll();
        if (result.Result == PaymentResultCode.Success)
        {
            MessageBox.PopupMessage("支付成功!");
            LocalConfigUtil.Instance.SetConfigValue("alreadypay", "true");
            Debug.Log("支付成功");
        }
        else
        {
            MessageBox.PopupMessage(result.ErrorMessage);
            Debug.Log("支付失败: " + result.ErrorMessage);
        }
    }

    public static void Display()
    {
        //如果玩家的最高分低于60000,则不弹出支付界面
        if (GlobalData.Player.maxScore < 60000)
        {
            return;
        }

        //如果游戏中已有弹出信息框,则不弹出支付界面
        if (GlobalData.PopupOn)
        {
            return;
        }

        string alreadypay = LocalConfigUtil.Instance.GetConfigValue("alreadypay");

        //如果玩家已支付过,则不再弹出
        if (!string.IsNullOrEmpty(alreadypay))
        {
            return;
        }

        string strLastPopupDate = LocalConfigUtil.Instance.GetConfigValue("popupdate");

        int popupTime = 0;

        string todayTime = DateTime.Today.ToShortDateString();

        //如果今天尚未弹出过支付窗口,则重置弹出次数
        if (!todayTime.Equals(strLastPopupDate))
        {
            LocalConfigUtil.Instance.SetConfigValue("popupdate", todayTime);
            LocalConfigUtil.Instance.SetConfigValue("popuptime", popupTime.ToString());
        }
        else
        {
            popupTime = int.Parse(LocalConfigUtil.Instance.GetConfigValue("popuptime"));
        }

        // The popup shows only when the rate is at least the 1..100 roll. Example: the second
        // showing of a day has popupTime 1 and rate 10; a roll of 7 shows it, a roll of 11
        // returns.
        int currentRate = GetRandomRate(popupTime);


        int range100 = NGUITools.RandomRange(1, 100);

        //根据概率,随机弹出支付提示信息
        if (currentRate < range100)
            return;

        //当弹出支付提示窗口后,则更改弹出次数
        popupTime++;

        // The count is saved only when the popup actually opens.
        LocalConfigUtil.Instance.SetConfigValue("popuptime", popupTime.ToString());

        GameObject stretchGameObject = GlobalUtils.GetStretchGameObject();
        GameObject pfchallengeNoticePanel = Instantiate(Resources.Load("PopupWindow/PaymentActivity")) as GameObject;
        pfchallengeNoticePanel.transform.parent = stretchGameObject.transform;
        pfchallengeNoticePanel.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
        pfchallengeNoticePanel.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
        GlobalUtils.DisplayGameObject(pfchallengeNoticePanel);

        // Cleared again by OnCloseBtnClick and OnPaymentBtnClick.
        GlobalData.PopupOn = true;

        GlobalUtils.PlaySound("Audios/CommonAudio/PromptSound");

        return;
    }

    /// <summary>
    /// Rate by showings already made today: 0 gives 30, 1 gives 10, 2 gives 5, and 3 or more give
    /// 0. A rate of 0 is below every roll from 1, so at most three showings happen per day.
    /// </summary>
    private static int GetRandomRate(int times)
    {
        if (times <= 0)
            return 30;
        if (times <= 1)
            return 10;
        if (times <= 2)
            return 5;
        if (times <= 3)
            return 0;
        return 0;      
    }
}
