/*
 * Handles a click on one activity gift pack. It looks up the pack's config by its id and checks
 * the player's coin and cash against the pack's prices. It then warns about any cars or drivers in
 * the pack the player already owns, and asks for confirmation before calling the server to buy the
 * pack. ActivityItem children route their clicks here with SendMessage("OnActivityClick") and
 * their ActivityId, and the close button destroys the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using Common;

public class ActivityPanel : MonoBehaviour
{
    public ActivityPanel()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCloseBtnClick()
    {
        GlobalUtils.DestroyGameObject(this.gameObject, true);
    }

    /// <summary>
    /// activityId is the pack's top-level config key, and the same key is sent to BuyGoods; the
    /// pack config supplies "coin", "cash", "items" and "name".
    /// </summary>
    private void OnActivityClick(string activityId)
    {
        var goodsCfg = ConfigUtil.Instance.Config.GetValue<IDictionary>(activityId);
        var needCoin = goodsCfg.GetValue<int>("coin");
        var needCash = goodsCfg.GetValue<int>("cash");

        // A price of zero or less skips its check, so a pack priced only in cash is never blocked
        // by the player's coin.
        if(needCoin > 0 && GlobalData.Player.coin < needCoin){
            MessageBox.PopupMessage("您的金币不足");
            return;            
        }

        if (needCash > 0 && GlobalData.Player.cash < needCash){
            MessageBox.PopupMessage("您的金杯不足");
            return;
        }

        var hasItems = new List<string>();
        // Each entry in items is a dictionary whose "id" is itself a top-level config key; an
        // entry with no config is logged and skipped instead of aborting the purchase.
        var items = goodsCfg.GetValue<List<System.Object>>("items");
        foreach (var item in items)
        {
            var itemCfgInfo = (IDictionary)item;
            var itemId = itemCfgInfo.GetValue<string>("id");
            var itemCfg = ConfigUtil.Instance.Config.GetValue<IDictionary>(itemId);
            if (itemCfg == null) { UnityEngine.Debug.LogError("不能找到购买物品的配置: " + itemId); continue; }

            var itemType = itemCfg.GetValue<string>("type");
            // Only the car and driver types are checked for ownership; any other type never adds
            // to hasItems.
            if("car".Equals(itemType)){
                if(GlobalData.Player.cars.ContainsKey(itemId)){
                    hasItems.Add(string.Format("汽车: {0}", itemCfg.GetValue<string>("name")));
                }
            }
            else if ("driver".Equals(itemType))
            {
                if (GlobalData.Player.driverIds.Contains(itemId))
                {
                        hasItems.Add(string.Format("司机: {0}", itemCfg.GetValue<string>("name")));
                }
            }
        }

        var confirmDialog = new ConfirmDialogPopup();
        if (hasItems.Count > 0)
        {
            // Ownership only changes the wording, not whether the purchase goes ahead. Example:
            // owning car A and driver B yields "汽车: A、司机: B" inside the question.
            var hasItemsStr = string.Join("、"  ,hasItems.ToArray());
            confirmDialog.Msg = string.Format("您的{0}已经购买，是否继续购买这组礼包？",hasItemsStr);
        }
        else
        {
            confirmDialog.Msg = "您确定要购买这组礼包吗?";
        }

        // Nothing goes to the server until the player confirms; the waiting overlay covers the
        // request and is removed on both success and failure.
        confirmDialog.OnOkClick = () =>
        {
            Waiting.Display();
            RemoteClient.Instance.BuyGoods(activityId, (RemoteService.RemoteServiceResponseResult result) =>
            {
                Waiting.RemoveAll();
                if (result.IsSuccess)
                {
                    CarListSelection.RefreshUi();
                    MessageBox.PopupMessage(string.Format("购买{0}成功", goodsCfg.GetValue<string>("name")));
                }
                else
                {
                    MessageBox.PopupMessage(result.ErrorMessage);
                }
            });
        };

        confirmDialog.Open();
    }
}
