/*
 * Window holding the three payment gift rows. Init binds each row to its id, its config section
 * under paymentGift, and a fetch handler. Each handler shows a spinner and asks the server to
 * grant the gift. On success it copies the reward into GlobalData.Player, stamps the matching
 * receive time with the server clock, and calls Init again so the rows recheck and show the gift
 * as taken. Server errors are shown in a message box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;
using RemoteService;

public class PaymentGiftWindow : MonoBehaviour
{
    public PaymentGiftItem Item1;
    public PaymentGiftItem Item2;
    public PaymentGiftItem Item3;

    /// <summary>
    /// Read when the component is created, so the config must already be loaded at that point.
    /// </summary>
    private IDictionary giftConfig = ConfigUtil.Instance.Config.GetValue<IDictionary>("paymentGift");

    void Start()
    {
        Init();
    }
    void Update()
    {

    }

    void Init()
    {
        // GiftId is set before GiftInfo because the GiftInfo setter reads it. Calling Init again
        // reassigns everything, which is how the rows refresh.
        Item1.GiftId = "PAYMENTGIFT-1";
        Item1.GiftInfo = giftConfig.GetValue<IDictionary>("PAYMENTGIFT-1");

        Item2.GiftId = "PAYMENTGIFT-2";
        Item2.GiftInfo = giftConfig.GetValue<IDictionary>("PAYMENTGIFT-2");

        Item3.GiftId = "PAYMENTGIFT-3";
        Item3.GiftInfo = giftConfig.GetValue<IDictionary>("PAYMENTGIFT-3");

        Item1.onBtnClick = new PaymentGiftItem.OnFetchBtnClick(payment1Handler);
        Item2.onBtnClick = new PaymentGiftItem.OnFetchBtnClick(payment2Handler);
        Item3.onBtnClick = new PaymentGiftItem.OnFetchBtnClick(payment3Handler);
    }

    void payment1Handler()
    {
        Waiting.Display();
        RemoteClient.Instance.FetchPaymentGiftReward(Item1.GiftId, (result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                // Only a true Data value grants the items. A false one leaves the player and the
                // receive time unchanged and shows no message.
                if ((bool)result.Data)
                {
                    IDictionary config = giftConfig.GetValue<IDictionary>("PAYMENTGIFT-1");
                    IDictionary gift = config.GetValue<IDictionary>("gift");
                    // Each gift entry maps an item id to a count. For example, an entry of 3 for
                    // an item the player lacks creates a package item with count 3. The energy
                    // entry is skipped.
                    foreach (DictionaryEntry d in gift)
                    {
                        string key = d.Key.ToString();
                        int num = int.Parse(d.Value.ToString());
                        if ("energy".Equals(key))
                        {
                            //暂时不实现能量
                        }
                        else
                        {
                            PlayerObj playerObj = GlobalData.Player;
                            if (!playerObj.package.ContainsKey(key))
                            {
                                PackageItemObj newItem = new PackageItemObj();
                                newItem.itemId = key;
                                playerObj.package.Add(key, newItem);
                            }
                            playerObj.package[key].num += num;
                        }
                    }
                    MessageBox.PopupMessage(string.Format("领取成功"));
                    // The receive time is set locally so that the row, reinitialised just after,
                    // shows the gift as taken for this server day.
                    Common.GlobalData.Player.lastRcivPGft1RwdTime = RemoteServiceManager.Instance.GetCurrServerTimestamp();
                    Init();
                }
            }
            else
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
        });
    }

    void payment2Handler()
    {
        Waiting.Display();
        RemoteClient.Instance.FetchPaymentGiftReward(Item2.GiftId, (result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                IDictionary config = giftConfig.GetValue<IDictionary>("PAYMENTGIFT-2");
                IDictionary gift = config.GetValue<IDictionary>("gift");
                string carId = gift.GetValue<string>("car");

                // The car returned in Data is added under the configured car id only if the player
                // does not own it yet. The receive time is stamped on any success.
                if (result.IsSuccess && (result.Data is IDictionary))
                {
                    PlayerObj playerObj = GlobalData.Player;
                    if (!playerObj.cars.ContainsKey(carId))
                    {
                        CarObj carObj = new CarObj();
                        carObj.InitData((IDictionary)result.Data);
                        playerObj.cars.Add(carId, carObj);
                    }
                    MessageBox.PopupMessage(string.Format("领取成功"));
                }
                Common.GlobalData.Player.lastRcivPGft2RwdTime = RemoteServiceManager.Instance.GetCurrServerTimestamp();
                Init();
            }
            else
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
        });
    }

    void payment3Handler()
    {
        Waiting.Display();
        RemoteClient.Instance.FetchPaymentGiftReward(Item3.GiftId, (result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                // If the configured driver is new, it is added and named from its own config
                // entry. If it is already owned, the message reports the configured cash amount
                // instead.
                if ((bool)result.Data)
                {
                    IDictionary config = giftConfig.GetValue<IDictionary>("PAYMENTGIFT-3");
                    IDictionary gift = config.GetValue<IDictionary>("gift");
                    string driverId = gift.GetValue<string>("driver");
                    PlayerObj playerObj = GlobalData.Player;
                    if (!playerObj.driverIds.Contains(driverId))
                    {
                        playerObj.driverIds.Add(driverId);
                        string name = ConfigUtil.Instance.Config.GetValue<IDictionary>(driverId).GetValue<string>("name");
                        MessageBox.PopupMessage(string.Format("已领取: {0}", name));
                    }
                    else
                    {
                        int num = gift.GetValue<int>("cash");
                        MessageBox.PopupMessage(string.Format("已领取: {0}奖杯", num));
                    }
                }
                Common.GlobalData.Player.lastRcivPGft3RwdTime = RemoteServiceManager.Instance.GetCurrServerTimestamp();
                Init();
            }
            else
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
        });
    }

    void OnCloseBtnClick()
    {
        GlobalUtils.DestroyGameObject(gameObject, true);
    }
}
