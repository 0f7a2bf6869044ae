/*
 * Two race activity kinds numbered from one; default zero matches neither.
 */
namespace DataObj
{
	public enum RaceActivityType
	{
		Coin = 1,
		Cash = 2
	}
}
