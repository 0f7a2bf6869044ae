// Stand-in for the App Store, China Mobile, MM and Tongbu billing SDKs, which the game reaches through PaymentGateway only.
using System;

namespace BillingSdk
{
    /// <summary>
    /// One instance per channel. PayNext: only a test sets it; that channel's next Pay calls it with
    /// the order number (where the test marks the order paid on the server) and answers paid when
    /// it returns true, and the switch falls back to null. Every other payment answers unpaid.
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
            Func<string, bool> payNext = PayNext;
            PayNext = null;
            bool paid = payNext != null && payNext(orderNum);
            onFinished(paid, paid ? null : "用户取消支付");
        }
    }
}
