/*
 * Shows one track's rank and total score for the player's own race, or for the current race if the
 * player has none. The owner sets TrackId first and then sets CurrStatus. Display reads the shared
 * race activity data each time it is set, so the labels are only as fresh as the last Display.
 */
using UnityEngine;
using DataObj;

public class CurrScoreInfoComp : MonoBehaviour {
	public enum ScoreInfoStatus {
		Display,
		DisplayNot
	}
	public UILabel LabelRankNum;
	public UILabel LabelTotalScore;

	private int trackId;

	// Use this for initialization
	void Start () {
	
	}

	void Update () {
	
	}
	public int TrackId {
		get {
			return trackId;
		}
		set {
			trackId = value;
		}
	}
	public ScoreInfoStatus CurrStatus {
		set {
			switch (value) {
			case ScoreInfoStatus.Display:
				gameObject.SetActive(true);
				// TrackId must already be set, since both lookups index Races with it.
				RaceTrackObj track = GetCurrTrackObj();
				LabelRankNum.text = "排名:" + GetCurrTrackRank();
				LabelTotalScore.text = "总分:" + track.Score;
				break;
			case ScoreInfoStatus.DisplayNot:
				gameObject.SetActive(false);
				break;
			}
		}
	}
	private RaceTrackObj GetCurrTrackObj() {
		RaceActivityObj raceActivity = Common.GlobalData.RaceActivity;
		string currRaceNum = null;
		RaceMyInfoObj myInfo = raceActivity.MyRaceInfo;
		// Prefers the player's own race number and falls back to CurrRaceNum when the player has
		// no entry or an empty one.
		if (myInfo == null || string.IsNullOrEmpty(myInfo.RaceNum)) {
			currRaceNum = raceActivity.CurrRaceNum;
		} else {
			currRaceNum = myInfo.RaceNum;
		}
		
		RaceInfoObj raceInfo = raceActivity.RaceDict[currRaceNum];
		return raceInfo.Races[TrackId];
	}
	private int GetCurrTrackRank() {
		RaceActivityObj raceActivity = Common.GlobalData.RaceActivity;
		string currRaceNum = null;
		RaceMyInfoObj myInfo = raceActivity.MyRaceInfo;
		if (myInfo == null || string.IsNullOrEmpty(myInfo.RaceNum)) {
			currRaceNum = raceActivity.CurrRaceNum;
		} else {
			currRaceNum = myInfo.RaceNum;
		}
		RaceInfoObj raceInfo = raceActivity.RaceDict[currRaceNum];
		RaceTrackObj track = raceInfo.Races[TrackId];
		// Rank counts down from 6 once for each track with a lower score, so a track that beats
		// five others ranks 1. Tracks with equal scores don't decrement, so tied tracks share the
		// larger number.
		int trackIndex = 6;
		foreach (RaceTrackObj race in raceInfo.Races) {
			if (track.Score > race.Score) {
				trackIndex --;
			}
		}
		return trackIndex;
	}
}
