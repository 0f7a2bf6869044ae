/*
 * Two gift kinds numbered from one, so default zero matches neither.
 */
namespace DataObj
{
	public enum GiftType
	{
		RequestGift = 1,
		GiveGift = 2,
	}
}
