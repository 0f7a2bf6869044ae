using System;
using System.Collections;
using System.Globalization;
using BillingSdk;
using Common;
using payment.alipay;
using Sns91;

namespace Payment
{
    /// <summary>
    /// One entry for every payment channel, following Sns91Client.Payment: the order is registered
    /// on the game server, paid through the channel, then checked by the server. The callback runs
    /// once per payment; its ErrorMessage is shown to the player.
    /// </summary>
    public static class PaymentGateway
    {
        /// <summary>
        /// The 91 buy result still awaited; a new 91 payment replaces it, as the wrappers keep one
        /// pending callback per operation.
        /// </summary>
        private static EventHandler<Sns91BuyFinishedEventArgs> _sns91BuyHandler;

        /// <summary>The cups go to playerId (a friend's, from PopupWindowBuyCup) or, without one, to the player; 91 registers its own order for the player.</summary>
        public static void Payment(PaymentType type, string itemId, PaymentNotify callback, string playerId = null)
        {
            // Sns91Client.Payment registers the order itself and allows one order at a time.
            if (type == PaymentType.Sns91)
            {
                PaySns91(itemId, callback);
                return;
            }

            RemoteClient.Instance.RegOrder(itemId, result =>
            {
                if (!result.IsSuccess)
                {
                    Notify(callback, type, PaymentResultCode.RegisterOrderFailed, result.ErrorCode, result.ErrorMessage);
                    return;
                }

                IDictionary data = result.Data as IDictionary;
                string orderNum = data.GetValue<int>("orderNum").ToString(CultureInfo.InvariantCulture);
                string name = data.GetValue<string>("name");
                int money = data.GetValue<int>("money");
                string desc = data.GetValue<string>("desc");

                Action<bool, int, string> onPaid = (paid, errorCode, errorMessage) =>
                {
                    if (paid)
                    {
                        CheckOrder(type, orderNum, callback);
                    }
                    else
                    {
                        Notify(callback, type, PaymentResultCode.PaymentFailed, errorCode, errorMessage ?? "支付失败");
                    }
                };

                switch (type)
                {
                    case PaymentType.Alipay:
                        EventHandler<PaymentResultEventArgs> onAlipay = null;
                        onAlipay = (sender, e) =>
                        {
                            Alipay.Instance.PaymentFinishedEvent -= onAlipay;
                            onPaid(e.Success, e.ErrorCode, e.ErrorMessage);
                        };
                        Alipay.Instance.PaymentFinishedEvent += onAlipay;
                        Alipay.Instance.Payment(string.Format("out_trade_no=\"{0}\"&subject=\"{1}\"&body=\"{2}\"&total_fee=\"{3}\"",
                            orderNum, name, desc, money));
                        break;
                    case PaymentType.Qihoo360:
                        // The amount goes in fen, one game unit per fen.
                        Qihoo360Api.Instance.Pay(null, null, money * 100, 1, name, itemId, null,
                            GlobalData.Player._id, GlobalData.Player.name, orderNum, null, null,
                            r => onPaid(r.Success, 0, r.Result));
                        break;
                    default:
                        Channel channel = type == PaymentType.AppStore ? Channel.AppStore
                            : type == PaymentType.Tongbu ? Channel.Tongbu
                            : type == PaymentType.CmGame ? Channel.ChinaMobile : Channel.Mm;
                        channel.Pay(orderNum, itemId, money, (paid, errorMessage) => onPaid(paid, 0, errorMessage));
                        break;
                }
            }, playerId);
        }

        private static void PaySns91(string itemId, PaymentNotify callback)
        {
            Sns91API.Instance.BuyFinishedEvent -= _sns91BuyHandler;
            _sns91BuyHandler = (sender, e) =>
            {
                Sns91API.Instance.BuyFinishedEvent -= _sns91BuyHandler;
                _sns91BuyHandler = null;
                // -4004 goes on to the order check as Sns91Client does.
                if (e.Result || e.ErrorCode == -4004)
                {
                    CheckOrder(PaymentType.Sns91, e.BuyInfo.OrderNum, callback);
                }
                else
                {
                    Notify(callback, PaymentType.Sns91, PaymentResultCode.PaymentFailed, e.ErrorCode, "支付失败");
                }
            };
            Sns91API.Instance.BuyFinishedEvent += _sns91BuyHandler;
            Sns91Client.Instance.Payment(itemId);
        }

        private static void CheckOrder(PaymentType type, string orderNum, PaymentNotify callback)
        {
            RemoteClient.Instance.CheckOrder(orderNum, result =>
            {
                if (result.IsSuccess && (bool)result.Data)
                {
                    Notify(callback, type, PaymentResultCode.Success, 0, null);
                }
                else
                {
                    Notify(callback, type, PaymentResultCode.CheckOrderFailed, result.ErrorCode,
                        result.IsSuccess ? "订单验证失败" : result.ErrorMessage);
                }
            });
        }

        private static void Notify(PaymentNotify callback, PaymentType type, PaymentResultCode code, int errorCode, string errorMessage)
        {
            callback(new PaymentResult { Type = type, Result = code, ErrorCode = errorCode, ErrorMessage = errorMessage });
        }
    }
}
