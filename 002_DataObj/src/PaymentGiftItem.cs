/*
 * One row of the payment gift window. The owner sets GiftId first and then GiftInfo, whose setter
 * fills the labels from the config dictionary and decides whether the fetch button is enabled. It
 * compares the payCondition value with the player's charge figures in GlobalData, then disables
 * the button again if the gift was already taken. Clicks are passed on through onBtnClick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using RemoteService;

public class PaymentGiftItem : MonoBehaviour
{
    public UILabel LabelTitle;
    public UILabel LabelInfo1;
    public UILabel LabelInfo2;
    public UILabel LabelInfo3;
    public UIButton BtnFetch;
    public UILabel LabelRequired;

    public OnFetchBtnClick onBtnClick;

    /// <summary>
    /// Must be set before GiftInfo, because the setter switches on it. An unknown id leaves the
    /// button and the requirement label unchanged.
    /// </summary>
    public string GiftId
    {
        get;
        set;
    }

    public IDictionary GiftInfo
    {
        set
        {
            IDictionary obj = value;
            LabelTitle.text = obj.GetValue<string>("title");
            LabelInfo1.text = obj.GetValue<string>("info1");
            LabelInfo2.text = obj.GetValue<string>("info2");
            // LabelInfo3 may be left unassigned, in which case info3 is ignored.
            if (LabelInfo3 != null)
            {
                LabelInfo3.text = obj.GetValue<string>("info3");
            }

            int payCondition = obj.GetValue<int>("payCondition");
            switch (GiftId) 
            {
                // Daily gift: it needs today's total charge strictly above payCondition and can be
                // taken once per server day. For example, with payCondition 0 any charge today
                // enables it, unless lastRcivPGft1RwdTime falls on today's server date.
                case "PAYMENTGIFT-1":
                    //1 check charge condition
                    if(GlobalData.Player.todayTotalCharge > payCondition)
                    {
                        BtnFetch.isEnabled = true;
                        LabelRequired.text ="(已满足条件)";
                    }
                    else 
                    {
                        BtnFetch.isEnabled = false;
                        LabelRequired.text ="(充值任意金额即可领取)";
                    }
                    //2 check if fetched today
                    System.DateTime lastDate = GlobalUtils.ConvertServerTimestamp2DateTime(GlobalData.Player.lastRcivPGft1RwdTime);
                    // Both sides are cut to the date, so only the calendar day is compared and not
                    // the time.
                    lastDate = lastDate.Date;
                    System.DateTime toDayDate = GlobalUtils.GetServerDateTime().Date;
                    if(lastDate.CompareTo(toDayDate) == 0)
                    {
                        BtnFetch.isEnabled = false;
                        LabelRequired.text ="(已领取)";
                    }
                   
                    break;
               // Single top-up gift: it needs one charge of at least payCondition. Any nonzero
               // receive time blocks it for good.
               case "PAYMENTGIFT-2":
                    //1 check highst charge
                    if(GlobalData.Player.maxChargeOnce >= payCondition)
                    {
                        BtnFetch.isEnabled = true;
                        LabelRequired.text ="(已满足条件)";
                    }
                    else 
                    {
                        BtnFetch.isEnabled = false;
                        LabelRequired.text ="(当前最高充值为"+ GlobalData.Player.maxChargeOnce +"元)";
                    }
                   if(GlobalData.Player.lastRcivPGft2RwdTime > 0)
                   {
                        BtnFetch.isEnabled = false;
                        LabelRequired.text ="(已领取)";
                   }
                    break;
                // Cumulative gift: with payCondition 100 and totalChargeAmt 30, the label shows 70
                // still needed. A nonzero receive time marks it as taken.
                case "PAYMENTGIFT-3":
                    //1 check totalChargeAmt
                     if(GlobalData.Player.totalChargeAmt >= payCondition)
                    {
                        BtnFetch.isEnabled = true;
                        LabelRequired.text ="(已满足条件)";
                    }
                    else 
                    {
                        BtnFetch.isEnabled = false;
                        LabelRequired.text ="(距领取奖励还差"+ (payCondition - GlobalData.Player.totalChargeAmt) +"元)";
                    }
                    //2 check if fetched only one timtie for that
                    if(GlobalData.Player.lastRcivPGft3RwdTime > 0)
                   {
                        BtnFetch.isEnabled = false;
                        LabelRequired.text ="(已领取)";
                   }
                break;
            }
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    void OnClick()
    {
        if (onBtnClick != null)
        {
            onBtnClick();
        }
    }

    public delegate void OnFetchBtnClick();

}
