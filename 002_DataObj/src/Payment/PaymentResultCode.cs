namespace Payment
{
	/// <summary>
	/// Negative values are failures at different stages, 0 is still pending, and 1 is success.
	/// </summary>
	public enum PaymentResultCode
	{
        /// <summary>
        /// 签名验证失败
        /// </summary>
        CheckOrderFailed = -3,

        /// <summary>
        /// 订单生成失败
        /// </summary>
        RegisterOrderFailed = -2,

		/// <summary>
		/// 支付失败
		/// </summary>
		PaymentFailed = -1,
		
		/// <summary>
		/// 等待支付
		/// </summary>
		WaitPayment = 0,
		
		/// <summary>
		/// 支付成功
		/// </summary>
		Success = 1
    }
}
