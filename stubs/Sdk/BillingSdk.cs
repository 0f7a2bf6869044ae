// Stand-in for the App Store, China Mobile, MM and Tongbu billing SDKs, which the game reaches through PaymentGateway only.
using System;

namespace BillingSdk
{
    /// <summary>
    /// The PayNext switch of every billing stand-in: only a test sets it; the next payment calls it with
    /// the order number (where the test marks the order paid on the server) and answers paid when it
    /// returns true, and the switch falls back to null. Every other payment answers unpaid.
    /// </summary>
    internal static class PayNextSwitch
    {
        internal static bool Take(ref Func<string, bool> payNext, string orderNum)
        {
            Func<string, bool> take = payNext;
            payNext = null;
            return take != null && take(orderNum);
        }
    }

    /// <summary>
    /// One instance per channel, each with its own PayNext (see PayNextSwitch).
    /// </summary>
    public class Channel
    {
        public static readonly Channel AppStore = new Channel();
        public static readonly Channel ChinaMobile = new Channel();
        public static readonly Channel Mm = new Channel();
        public static readonly Channel Tongbu = new Channel();

        public Func<string, bool> PayNext;

        /// <summary>
        /// Answers onFinished(paid, errorMessage).
        /// </summary>
        public void Pay(string orderNum, string productId, int money, Action<bool, string> onFinished)
        {
            bool paid = PayNextSwitch.Take(ref PayNext, orderNum);
            onFinished(paid, paid ? null : "用户取消支付");
        }
    }
}
