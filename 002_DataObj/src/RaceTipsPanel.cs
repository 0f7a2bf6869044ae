/*
 * Chooses what the tips area of the activity page shows for a phase: the rules, the player's track
 * ranking, or a winner or loser reward panel. RefreshValue is called from the main page's InitVal.
 * It changes only visibility, plus refreshing whichever panel it shows.
 */
using UnityEngine;
using DataObj;
public class RaceTipsPanel : MonoBehaviour {
	
	public UIButton BtnRule;
	public GameObject RulePanel;

	public TrackTopRank RankPanel;

	public RewardPanel WinnerPanel;
	public RewardPanel FailerPanel;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void RefreshValue(RaceStatus status) {
		RaceActivityObj activity = Common.GlobalData.RaceActivity;
		RaceMyInfoObj my = activity.MyRaceInfo;
		switch (status) {
		case RaceStatus.NotStart:
		case RaceStatus.OnBet:
			RulePanel.SetActive(true);
			RankPanel.gameObject.SetActive(false);
			BtnRule.gameObject.SetActive(false);

			WinnerPanel.gameObject.SetActive(false);
			FailerPanel.gameObject.SetActive(false);
			break;
		case RaceStatus.OnRace:
		case RaceStatus.WaitingReward:
			// The ranking appears only when the player joined the race now running; otherwise the
			// rules stay visible.
			if (my == null || string.IsNullOrEmpty(my.RaceNum) || my.RaceNum != activity.CurrRaceNum) {
				RulePanel.SetActive(true);
				RankPanel.gameObject.SetActive(false);
				BtnRule.gameObject.SetActive(false);
			} else {
				RulePanel.SetActive(false);
				RankPanel.RefreshVal();
				RankPanel.gameObject.SetActive(true);
				BtnRule.gameObject.SetActive(true);
			}
			
			WinnerPanel.gameObject.SetActive(false);
			FailerPanel.gameObject.SetActive(false);

			break;
		case RaceStatus.FetchReward:
			RulePanel.SetActive(false);
			RankPanel.gameObject.SetActive(false);
			BtnRule.gameObject.SetActive(true);

			// Winning is judged by comparing the race's RewardTrack with the player's track. With
			// no player info, the NotStart layout is reused. Unknow matches no case and leaves
			// everything as it was.
			if (my != null) {
				RaceInfoObj raceInfo = activity.RaceDict[my.RaceNum];
				if (raceInfo.RewardTrack == my.Track) {
					WinnerPanel.gameObject.SetActive(true);
					FailerPanel.gameObject.SetActive(false);
					WinnerPanel.RefreshVal();
					GlobalUtils.PlaySound("Audios/CommonAudio/VSVictory");
				} else {
					WinnerPanel.gameObject.SetActive(false);
					FailerPanel.gameObject.SetActive(true);
					FailerPanel.RefreshVal();
				}
			} else {
				RefreshValue(RaceStatus.NotStart);
			}
			break;
		}
	}
}
