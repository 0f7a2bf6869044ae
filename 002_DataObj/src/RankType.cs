/// <summary>
/// Four ranking views; RankContent draws the first two, RankTitle checks RankRepute.
/// </summary>
public enum RankType
{
	RankScoreTop = 0,
	RankScoreMine = 1,
	RankRepute = 2,
	RankRule = 3,
}
