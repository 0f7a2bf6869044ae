/// <summary>
/// Race stages, in order from bet through to reward already taken. -1 means the state is not known.
/// </summary>
public enum RaceStatus
{
	Unknow = -1,
	NotStart = 0,
	OnBet = 1, //下单区
	OnRace = 2, //正在竞速
	WaitingReward = 3, //等待领取奖励
	FetchReward = 4, //已经领过奖励
}
