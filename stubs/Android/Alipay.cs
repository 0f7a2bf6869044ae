// Stand-in for the Java class com.eldavio.payment.unityalipayplugin.Alipay behind payment.alipay.Alipay: a payment answers unpaid unless a test set PayNext.
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

namespace com.eldavio.payment.unityalipayplugin
{
    /// <summary>
    /// Answers through UnitySendMessage to "_alipay".paymentFinished, as the plug-in does.
    /// PayNext (see BillingSdk.PayNextSwitch) gets the out_trade_no; unpaid answers 6001, cancelled.
    /// </summary>
    public class Alipay
    {
        public static Func<string, bool> PayNext;

        [ModuleInitializer]
        internal static void Register()
        {
            AndroidJavaClass.Register("com.eldavio.payment.unityalipayplugin.Alipay", new Alipay());
        }

        // No key is checked: the stand-in takes no money.
        public void initAlipay(string partnerId, string rsaAlipayPublic)
        {
        }

        public void payment(string orderInfo)
        {
            bool paid = BillingSdk.PayNextSwitch.Take(ref PayNext, Regex.Match(orderInfo, "out_trade_no=\"([^\"]*)\"").Groups[1].Value);
            Engine.UnitySendMessage("_alipay", "paymentFinished",
                paid ? "success#|#true" : "success#|#false#|#errCode#|#6001#|#errMsg#|#用户取消支付");
        }
    }
}
