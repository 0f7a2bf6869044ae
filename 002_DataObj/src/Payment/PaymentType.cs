namespace Payment
{
	/// <summary>
	/// Payment channels. The numbers start at 1 and may be stored or sent, so keep them fixed.
	/// </summary>
	public enum PaymentType
	{
		/// <summary>
		/// sns91钱包
		/// </summary>
		Sns91 = 1,
		
		/// <summary>
		/// 支付宝
		/// </summary>
		Alipay = 2,
		
		/// <summary>
		/// appstore
		/// </summary>
		AppStore = 3,

		/// <summary>
		/// 移动mm
		/// </summary>
		CmGame = 4,

		/// <summary>
		/// 同步推
		/// </summary>
		Tongbu = 5,

		/// <summary>
		/// 360
		/// </summary>
		Qihoo360 = 6,

		/// <summary>
		/// 联通mm
		/// </summary>
		MmGame = 7

	}
}
