/*
 * Declares the callback delegate type that takes one EventObj argument.
 */
namespace Common
{
	public delegate void Eventlistener(EventObj evt);
}
