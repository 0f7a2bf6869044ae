/*
 * Animates a gift icon unless the payment-gift rewards count as already collected today; in that
 * case it stops the animation and shows a fixed sprite. Start fetches the sprite and the animation
 * from GoGift before calling Refresh, which needs both.
 */
using System;
using UnityEngine;
using Common;

public class PaymentGiftHandler : MonoBehaviour
{
    /// <summary>
    /// 移动惊喜对象
    /// </summary>
    public GameObject GoGift;
    private UISprite GiftSprite;
    private UISpriteAnimation GiftAnimation;

    // Use this for initialization
    void Start()
    {
        GiftSprite = GoGift.GetComponent<UISprite>();
        GiftAnimation = GoGift.GetComponent<UISpriteAnimation>();
        Refresh();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Refresh()
    {
        int GifTime_1 = GlobalData.Player.lastRcivPGft1RwdTime; //1元档赠送时间戳
        int GifTime_2 = GlobalData.Player.lastRcivPGft2RwdTime; //5元张赠送时间戳
        int GifTime_3 = GlobalData.Player.lastRcivPGft3RwdTime; //10元档赠送时间戳
        bool isSameDay = false;
        // Only the first timestamp is compared with today's server date; the other two only need
        // to be above zero. For example, if the first reward is from today and the others are 0,
        // the animation keeps running.
        DateTime time1 = GlobalUtils.ConvertServerTimestamp2DateTime(GifTime_1).Date;
        DateTime time2 = GlobalUtils.GetServerDateTime().Date;
        //1.1判断是否同一天
        if (time1.CompareTo(time2) == 0)
        {
            isSameDay = true;
        }
        if (isSameDay && GifTime_2 > 0 && GifTime_3 > 0)//领取过了  灰化
        {
            GiftAnimation.enabled = false;
            GiftSprite.spriteName = "gift_001";
        }
        else//没领取
        {
            GiftAnimation.enabled = true;
        }
    }
}
