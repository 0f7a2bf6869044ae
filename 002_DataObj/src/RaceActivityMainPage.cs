/*
 * Drives the race activity page. On Start it asks the server for activity data; InitVal then picks
 * the player's race or the current one, works out the phase from server time, and refreshes the
 * track panel, tips panel and bottom text. Update counts down the seconds to the next phase
 * boundary and reruns InitVal when the count reaches zero. Other components reach the page through
 * the static Instance, which Awake sets, to read the phase; GetCurrStatus also updates the
 * countdown as a side effect.
 */
using System;
using DataObj;
using UnityEngine;

public class RaceActivityMainPage : MonoBehaviour {
	public delegate void OnCloseCallback();
	public UILabel RaceTitle;
	public UILabel RaceTimeInfo;
	public OnCloseCallback onCloseCallback;
	public RaceTipsPanel TipPanel;
	public TrackPanel TrackPanelInfo;

	private static RaceActivityMainPage _Instance;
	private RaceStatus currStatus;

	private RaceInfoObj raceObj;
	private RaceActivityObj activityObj;
	private int timeDown;

	private float currTime;

	// Use this for initialization
	void Start () {
		// The waiting indicator stays until the reply arrives. InitVal runs only on success, so
		// after a failure raceObj stays null and Update does nothing.
		Waiting.Display();
		Common.RemoteClient.Instance.RaceActivityQueryInfo(new RemoteService.ResultHandler((RemoteService.RemoteServiceResponseResult result) => {
			Waiting.RemoveAll();
			if (result.IsSuccess) {
				InitVal();
			} else {
				MessageBox.PopupMessage(result.ErrorMessage);
			}
		}));
	}

	void Awake() {
		_Instance = this;
	}
	public static RaceActivityMainPage Instance {
		get {
			return _Instance;
		}
	}

	/// <summary>
	/// True only when the player has a race number that is in RaceDict and that race's RewardDt has
	/// been reached on server time.
	/// </summary>
	public bool NeedFetchReward() {
		RaceMyInfoObj infoObj = activityObj.MyRaceInfo;
		if (infoObj == null || string.IsNullOrEmpty(infoObj.RaceNum)) {
			return false;
		}
		bool result = false;
		DateTime serverDt = GlobalUtils.GetServerDateTime();
		if (activityObj.RaceDict.ContainsKey(infoObj.RaceNum) && activityObj.RaceDict[infoObj.RaceNum].RewardDt <= serverDt) {
			result = true;
		}
		return result;
	}

	public RaceStatus GetCurrStatus() {
		DateTime serverDt = GlobalUtils.GetServerDateTime();
		RaceStatus result = RaceStatus.Unknow;
		// Checks run in order, comparing server time with StartDt, BetDeadDt, EndDt and RewardDt,
		// and each branch stores the seconds left to its next boundary in timeDown. Example:
		// StartDt 10:00:00 and server time 09:58:30 give NotStart with timeDown 90. If no branch
		// matches, the result is Unknow and timeDown keeps its old value.
		if (NeedFetchReward()) {
			result = RaceStatus.FetchReward;
		} else if (raceObj.StartDt > serverDt) {
			result = RaceStatus.NotStart;
			TimeSpan span = raceObj.StartDt - serverDt;
			timeDown = (int)span.TotalSeconds;
		} else if (raceObj.StartDt <= serverDt && raceObj.BetDeadDt > serverDt) {
			result = RaceStatus.OnBet;
			timeDown = (int)(raceObj.BetDeadDt - serverDt).TotalSeconds;
		} else if (raceObj.BetDeadDt <= serverDt && raceObj.EndDt > serverDt) {
			result = RaceStatus.OnRace;
			timeDown = (int)(raceObj.EndDt - serverDt).TotalSeconds;
		} else if (raceObj.EndDt <= serverDt && raceObj.RewardDt > serverDt) {
			result = RaceStatus.WaitingReward;
			timeDown = (int)(raceObj.RewardDt - serverDt).TotalSeconds;
		}
		currStatus = result;
		return result;
	}

	private void InitVal() {
		activityObj = Common.GlobalData.RaceActivity;
		RaceMyInfoObj myInfo = activityObj.MyRaceInfo;
		if (myInfo == null || string.IsNullOrEmpty(myInfo.RaceNum)) {
			raceObj = activityObj.RaceDict[activityObj.CurrRaceNum];
		} else {
			raceObj = activityObj.RaceDict[myInfo.RaceNum];
		}
		// int.MaxValue means no countdown. GetCurrStatus leaves it there for FetchReward and
		// Unknow, which stops Update and blanks the countdown text.
		timeDown = int.MaxValue;
		currStatus = GetCurrStatus();
		Debug.Log("curr status is: " + currStatus);

		TrackPanelInfo.RefreshTracks();
		TipPanel.RefreshValue(currStatus);
		DisplayBottomMsg();
	}

	private void DisplayBottomMsg() {
		if (raceObj == null) {
			return;
		}

		switch (currStatus) {
		case RaceStatus.NotStart:
			RaceTimeInfo.text = "下期比赛还未开始，请耐心等待";
			break;
		case RaceStatus.OnBet:
			RaceTimeInfo.text = string.Format("报名截止时间: {0}, 赛事截至时间: {1}, 比赛倒计时: {2}", raceObj.BetDeadDt.ToString("yyyy-MM-dd HH:mm"), raceObj.EndDt.ToString("yyyy-MM-dd HH:mm"), GetTimeDownMsg(timeDown));
			break;
		case RaceStatus.OnRace:
			RaceTimeInfo.text = string.Format("比赛已经开始，赛事截至时间: {0}, 倒计时: {1}", raceObj.EndDt.ToString("yyyy-MM-dd HH:mm"), GetTimeDownMsg(timeDown));
			break;
		case RaceStatus.WaitingReward:
			RaceTimeInfo.text = string.Format("比赛已经结束, 开始领取奖励时间: {0}, 倒计时: {1}", raceObj.RewardDt.ToString("yyyy-MM-dd HH:mm"), GetTimeDownMsg(timeDown));
			break;
		case RaceStatus.FetchReward:
			RaceTimeInfo.text = string.Format("比赛已经结束, 当前是领奖时间");
			break;
		case RaceStatus.Unknow:
			RaceTimeInfo.text = string.Format("下期比赛还未开始，请耐心等待");
			break;
		}
	}

	private string GetTimeDownMsg(int td) {
		if (td == int.MaxValue) {
			return string.Empty;
		}
		// Hours are not wrapped: 3725 seconds give 01:02:05 and 90000 give 25:00:00.
		int hour = td / 60 / 60;
		int min = td % 3600 / 60;
		int sec = td % 60;

		return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);
	}

	/// <summary>
	/// Reached by name through SendMessageUpwards from a track item after rewards are fetched.
	/// </summary>
	private void RefreshActivityPage() {
		InitVal();
	}

	// Update is called once per frame
	void Update () {
		if (raceObj == null || timeDown == int.MaxValue) {
			return;
		}
		// Real time since startup is used, so ticking continues if timeScale changes; each tick
		// subtracts exactly one second.
		float currentTime = Time.realtimeSinceStartup;
		if (currentTime - currTime > 1.0f) {
			timeDown --;
			// At zero the phase has changed, so everything is recomputed from server time instead
			// of only redrawing the text.
			if (timeDown <= 0) {
				InitVal();
				TrackPanelInfo.SendMessage("RefreshTracks");
			} else {
				DisplayBottomMsg();
			}
			currTime = currentTime;
		}
	}

	private void OnCloseBtnClick() {
		GlobalUtils.DestroyGameObject(gameObject, true);
		if (onCloseCallback != null) {
			onCloseCallback();
		}
	}
	private void OnRuleBtnClick() {
		PopupWindowRaceActivityRule.Display();
	}
}
