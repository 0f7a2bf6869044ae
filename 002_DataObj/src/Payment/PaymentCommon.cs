/*
 * Declares the callback delegate type that is handed one PaymentResult.
 */
namespace Payment
{
	public delegate void PaymentNotify(PaymentResult result);
}
