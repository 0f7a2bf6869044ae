/*
 * Fills a reward panel for the player's finished race: the winning track shown one-based, plus the
 * player's score, run count and position in their track's top list. MyRaceInfo must be present
 * when RefreshVal runs.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DataObj;
public class RewardPanel : MonoBehaviour {
	public UILabel LabelTrack;
	public UILabel TotalScore;
	public UILabel TotalTimes;
	public UILabel TrackRank;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void RefreshVal() {
		RaceActivityObj activity = Common.GlobalData.RaceActivity;
		RaceMyInfoObj my = activity.MyRaceInfo;
		RaceInfoObj raceInfo = activity.RaceDict[my.RaceNum];
		RaceTrackObj raceTrack = raceInfo.Races[my.Track];
		IList<TrackTopUser> topUserList = raceTrack.TopList;

		LabelTrack.text = (raceInfo.RewardTrack + 1).ToString();
		// The rank is the player's index in TopList plus one. If the player is not in the list,
		// the three labels keep their previous text.
		for (int i = 0; i < topUserList.Count; i++) {
			TrackTopUser user = topUserList[i];
			if (user.Id == Common.GlobalData.Player._id) {
				TotalScore.text = "贡献分数: " + user.Score;
				TotalTimes.text = "参与次数: " + user.RunCount;
				TrackRank.text = "赛道排名: " + (i+1) ;
				break;
			}
		}
	}
}
