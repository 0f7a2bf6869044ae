/*
 * Shows one exchangeable gift from a config dictionary and, on click, asks the remote client to
 * exchange it for social points. OnClick relies on the dictionary stored by the GiftInfo setter.
 * After a successful exchange, the parent object is told by name to refresh its point display.
 */
using UnityEngine;
using System.Collections;
using Common;

public class GiftComp : MonoBehaviour
{
    public UISprite GiftImg;
    public UILabel LabelInfo;
    public UILabel LabelCost;

    private IDictionary giftInfo;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public IDictionary GiftInfo
    {
        set
        {
            giftInfo = value;
            GiftImg.spriteName = giftInfo.GetValue<string>("icon");
            LabelInfo.text = giftInfo.GetValue<string>("info");
            LabelCost.text = "需: " + giftInfo.GetValue<int>("cost") + "分";
        }
    }

    private void OnClick()
    {
        string id = giftInfo.GetValue<string>("id");
        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        int cost = giftInfo.GetValue<int>("cost");
        // Points are checked locally against the cached player value before any request is made;
        // equal points are enough, e.g. cost 50 with 50 points proceeds.
        if (cost > Common.GlobalData.Player.SnsPoint)
        {
            MessageBox.PopupMessage("积分不够!可通过赠送好友轮胎获得!");
            return;
        }
        Common.RemoteClient.Instance.ExchangeItem(id, delegate(RemoteService.RemoteServiceResponseResult result)
            {
                if (result.IsSuccess)
                {
                    MessageBox.PopupMessage("兑换成功");
                    // The parent (InteractPanel or GiftExchangePanel) shows the new balance.
                    gameObject.transform.parent.SendMessage("RefreshBonus");
                }
                else
                {
                    MessageBox.PopupMessage(result.ErrorMessage);
                }
            });
    }
}
