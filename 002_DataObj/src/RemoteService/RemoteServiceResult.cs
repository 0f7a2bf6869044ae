/*
 * Declares the callback delegate type that takes one RemoteServiceResponseResult.
 */
namespace RemoteService
{
	public delegate void ResultHandler(RemoteServiceResponseResult result);
}
