// Stand-in for the Java class com.eldavio.payment.unityalipayplugin.Alipay behind payment.alipay.Alipay: a payment answers unpaid unless a test set PayNextAsPaid.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace com.eldavio.payment.unityalipayplugin
{
    /// <summary>
    /// Answers through UnitySendMessage to "_alipay".paymentFinished, as the plug-in does.
    /// PayNextAsPaid: only a test sets it; the next payment then answers paid and the switch falls
    /// back to false. Every other payment answers unpaid (6001, cancelled).
    /// </summary>
    public class Alipay
    {
        public static bool PayNextAsPaid;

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
            bool paid = PayNextAsPaid;
            PayNextAsPaid = false;
            Engine.UnitySendMessage("_alipay", "paymentFinished",
                paid ? "success#|#true" : "success#|#false#|#errCode#|#6001#|#errMsg#|#用户取消支付");
        }
    }
}
