/*
 * Carries a payment's type and result code, plus an error code and message.
 */
using System;
namespace Payment
{
	public class PaymentResult
	{
		public PaymentType Type;
		public PaymentResultCode Result;

		public Int32 ErrorCode;
		public String ErrorMessage;

		public PaymentResult ()
		{
		}
	}
}
