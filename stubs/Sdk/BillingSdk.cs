// Stand-in for the App Store, China Mobile, MM and Tongbu billing SDKs, which the game reaches through PaymentGateway only.
using System;

namespace BillingSdk
{
    /// <summary>
    /// One instance per channel. PayNextAsPaid: only a test sets it; that channel's next Pay then
    /// answers paid and the switch falls back to false. Every other payment answers unpaid.
    /// </summary>
    public class Channel
    {
        public static readonly Channel AppStore = new Channel();
        public static readonly Channel ChinaMobile = new Channel();
        public static readonly Channel Mm = new Channel();
        public static readonly Channel Tongbu = new Channel();

        public bool PayNextAsPaid;

        /// <summary>
        /// Answers onFinished(paid, errorMessage).
        /// </summary>
        public void Pay(string orderNum, string productId, int money, Action<bool, string> onFinished)
        {
            bool paid = PayNextAsPaid;
            PayNextAsPaid = false;
            onFinished(paid, paid ? null : "用户取消支付");
        }
    }
}
