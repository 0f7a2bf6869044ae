// Stand-in for the Java class com.eldavio.qihoo.Qihoo360Api behind Qihoo360Api: signs the local user in; pay answers unpaid unless a test set PayNext.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace com.eldavio.qihoo
{
    /// <summary>
    /// Answers through UnitySendMessage to the receiver the wrapper named. The authCode is the
    /// local user's name, the same on every sign-in. PayNext (see BillingSdk.PayNextSwitch) gets
    /// the appOrderId; paid answers errCode 0.
    /// </summary>
    public class Qihoo360Api
    {
        public static Func<string, bool> PayNext;

        private string _receiver;

        [ModuleInitializer]
        internal static void Register()
        {
            AndroidJavaClass.Register("com.eldavio.qihoo.Qihoo360Api", new Qihoo360Api());
        }

        public void setReceiveGameobject(string name)
        {
            _receiver = name;
        }

        public void initSdk(bool isLandScape, string appName)
        {
            Engine.UnitySendMessage(_receiver, "OnInitFinished", "");
        }

        // There is no float bar to show and nothing to release.
        public void showFloatBar()
        {
        }

        public void destroySdk()
        {
        }

        public void login(bool isBgTransparent)
        {
            Engine.UnitySendMessage(_receiver, "OnLoginFinished", "authCode#|#" + Environment.UserName);
        }

        public void switchAccount(bool isBgTransparent)
        {
            Engine.UnitySendMessage(_receiver, "OnSwitchAccountFinished", "authCode#|#" + Environment.UserName);
        }

        public void pay(string accessToken, string qihooUserId, int amount, int exchangeRate, string productName,
            string productId, string notifyUrl, string appUserId, string appUserName, string appOrderId,
            string appExt1, string appExt2)
        {
            bool paid = BillingSdk.PayNextSwitch.Take(ref PayNext, appOrderId);
            Engine.UnitySendMessage(_receiver, "OnPaymentFinished",
                paid ? "errCode#|#0#|#errMsg#|#支付成功" : "errCode#|#-1#|#errMsg#|#用户取消支付");
        }
    }
}
