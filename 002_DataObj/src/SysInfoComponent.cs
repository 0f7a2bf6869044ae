/*
 * Displays one gift record from a friend, either a given or a requested item, and wires its button
 * group to the matching server call. Setting GiftInfo picks the button state from the item id,
 * builds the message text and installs the click callback. On success, the callback removes the
 * gift from the global list, asks the parent panel to drop this row and refreshes the count
 * badges. DisplayWaiting, RemoveWaiting and OperationSuccess are sent to the parent by name, so
 * those methods must exist there.
 */
using UnityEngine;
using System;

public class SysInfoComponent : MonoBehaviour
{
    public const string CUP_ID = "CASH";
    public const string ENERGY_ID = "ENERGY";

    public UILabel MsgLabel;

    public SysInfoBtnGroup BtnGroup;

    private DataObj.GiftObj giftInfo;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public SysInfoBtnGroup.BtnStatus BtnStatus
    {
        set { BtnGroup.Status = value; }
    }

    public string Msg
    {
        set { MsgLabel.text = value; }
    }

    public int GiftId
    {
        get { return giftInfo.id; }
    }

    public DataObj.GiftObj GiftInfo
    {
        set
        {
            giftInfo = value;
            // Item ids other than ENERGY and CASH leave itemName null and the button state
            // unchanged, so the message ends without an item name.
            String itemName = null;
            if (ENERGY_ID.Equals(giftInfo.itemId))
            {
                BtnStatus = SysInfoBtnGroup.BtnStatus.ReceiveTyre;
                itemName = "轮胎";
            }
            else if (CUP_ID.Equals(giftInfo.itemId))
            {
                BtnStatus = SysInfoBtnGroup.BtnStatus.SendCupBtn;
                itemName = "奖杯";
            }

            String massage = "您的好友" + giftInfo.friendPlayer.name+"\n";

            // Gift types other than give and request leave only the friend line in the message.
            if (giftInfo.type == DataObj.GiftType.GiveGift)
            {
                massage = massage + "赠送给您" + giftInfo.itemNum + "个" + itemName;
            }
            else if (giftInfo.type == DataObj.GiftType.RequestGift)
            {
                massage = massage + "向您请求了" + giftInfo.itemNum + "个" + itemName;
            }
            Msg = massage;
			
			// The type is copied into a local for the callback, while giftInfo itself is read
			// through the field when the click happens.
			DataObj.GiftType gType = giftInfo.type;
            BtnGroup.onBtnClick = delegate()
            {				
				if (gType == DataObj.GiftType.GiveGift)
                {
                    gameObject.transform.parent.SendMessage("DisplayWaiting");
                    // Accepts a given gift. GiftId and giftInfo.id return the same value, so the
                    // global removal and the row removal target the same gift.
                    Common.RemoteClient.Instance.ConfirmGiveGift(giftInfo.id, delegate(RemoteService.RemoteServiceResponseResult result)
                    {
                        gameObject.transform.parent.SendMessage("RemoveWaiting");
                        if (result.IsSuccess)
                        {
                            GlobalUtils.RemoveGiftListById(GiftId);
                            base.SendMessageUpwards("RefreshNumTip");
                            gameObject.transform.parent.SendMessage("OperationSuccess", giftInfo.id);
                            MessageBox.PopupMessage("领取成功!");
                            NavigationPanel.Instance.RefreshAllInfoTips(false);
                        }
                        else
                        {
                            MessageBox.PopupMessage(result.ErrorMessage);
                        }
                    });
                }
				else if (gType == DataObj.GiftType.RequestGift) 
				{
                    gameObject.transform.parent.SendMessage("DisplayWaiting");
					// A friend's request is answered with GiveCash. The success steps match the
					// give branch, in a different order.
					Common.RemoteClient.Instance.GiveCash(giftInfo.id, delegate(RemoteService.RemoteServiceResponseResult result) 
					{
                        gameObject.transform.parent.SendMessage("RemoveWaiting");
						if (result.IsSuccess) 
						{ 
                            gameObject.transform.parent.SendMessage("OperationSuccess", giftInfo.id);
                            MessageBox.PopupMessage("赠送成功!");

                            GlobalUtils.RemoveGiftListById(GiftId);

                            NavigationPanel.Instance.RefreshAllInfoTips(false);
                            base.SendMessageUpwards("RefreshNumTip");
						} 
						else 
						{ 
							MessageBox.PopupMessage(result.ErrorMessage); 
						}
					});
				}
            };
        }
    }
}
