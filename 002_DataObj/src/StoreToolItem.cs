/*
 * Handles one store tool entry. Assigning ItemInfo fills the icon, price and description and shows
 * how many the player owns. The buy button checks coins locally, asks the server for one unit and
 * then refreshes the count.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;

public class StoreToolItem : MonoBehaviour
{
    public UISprite SpriteImg;
    public UILabel LabelPrice;
    public UILabel LabelDesc;
    public UILabel LabelNum;
    public GameObject GoNum;

    private IDictionary _itemInfo;
    public IDictionary ItemInfo
    {
        get
        {
            return _itemInfo;
        }
        set
        {
            _itemInfo = value;
            InitVal();
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void InitVal()
    {
        // Reads the icon, coin and desc keys from the config dictionary. Here coin is shown as
        // text, but it is read as an int when buying.
        SpriteImg.spriteName = ItemInfo.GetValue<string>("icon");
        LabelPrice.text = ItemInfo.GetValue<string>("coin");
        LabelDesc.text = ItemInfo.GetValue<string>("desc");

        RefreshVal();
    }

    public void RefreshVal()
    {
        string itemId = ItemInfo.GetValue<string>("id");
        int itemNum = GlobalUtils.GetPackageItemNum(itemId);
        // The count badge shows only when the player owns at least one; a count of zero hides it.
        if (itemNum > 0)
        {
            GoNum.SetActive(true);
            LabelNum.text = itemNum.ToString();
        }
        else
        {
            GoNum.SetActive(false);
        }
    }

    void OnBuyBtnClick()
    {
        GlobalEvent.Instance.Dispatch("buy_item_btn_clicked");
        string itemId = ItemInfo.GetValue<string>("id");
        int itemPrice = ItemInfo.GetValue<int>("coin");
        //检测余额
        if (itemPrice > GlobalData.Player.coin)
        {
            MessageBox.PopupMessage("金币不足");
            return;
        }

        Waiting.Display();
        RemoteClient.Instance.BuyItem(itemId, 1, delegate(RemoteService.RemoteServiceResponseResult result)
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                MessageBox.PopupMessage("购买成功!");
                // Re-reads the owned count so the badge reflects the purchase, then advances the
                // user guide.
                RefreshVal();
                UserGuide.DoGuide("guide2.2");
            }
            else
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
        });
    }
}
