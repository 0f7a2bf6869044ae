/*
 * Represents one track card on the activity page. Setting CurrStatus first hides every sub-part
 * and clears selection. It then uses the phase and the player's race info to configure the bet
 * control, race button, score info and reward markers, and to decide whether the card can be
 * clicked. Clicks select the card and notify the parent through SendMessageUpwards, which
 * TrackPanel uses to deselect the others. Betting and fetching rewards call the server, then send
 * messages upward so the panel or page refreshes.
 */
using UnityEngine;
using DataObj;

public class TrackItem : MonoBehaviour {
	public enum SelectType{
		Unselected,
		Selected
	}

	public UISprite TracelName;
	public UISprite SpriteSelBg;
	public int TrackId;
	public UISprite ItemBg;
	public UISprite ItemFlag;

	public BetComp BetScript;
	public GameObject WinFetchRewardGo;
	public GameObject FailFetchRewardGo;
	public GameObject TrackWinGo;
	public CurrScoreInfoComp CurrScoreScript;
	public RaceInfoComp RaceInfoScript;
	public GameObject WaitingRewardGo;

	private SelectType currType;
	private bool CanSelect;
	// Use this for initialization
	void Start () {
	
	}

	void Awake() {
		// Sprite names are one-based track numbers, so TrackId 0 shows sprite 1. TrackId is handed
		// to the score component here so its lookups use this track.
		TracelName.spriteName = (TrackId + 1).ToString();
		CurrSelectedType = SelectType.Unselected;
		CurrScoreScript.TrackId = TrackId;

	}
	// Update is called once per frame
	void Update () {
	
	}

	public RaceStatus CurrStatus {
		set {
			// Everything is reset first so nothing from a previous phase stays visible, and each
			// case below turns on only what it needs. Applying a sub-component status may
			// reactivate that component.
			CurrSelectedType = SelectType.Unselected;
			WinFetchRewardGo.SetActive(false);
			FailFetchRewardGo.SetActive(false);
			TrackWinGo.SetActive(false);
			CurrScoreScript.gameObject.SetActive(false);
			RaceInfoScript.gameObject.SetActive(false);
			WaitingRewardGo.SetActive(false);
			string currRace = Common.GlobalData.RaceActivity.CurrRaceNum;
			RaceMyInfoObj myRaceInfo = Common.GlobalData.RaceActivity.MyRaceInfo;
			switch (value) {
			case RaceStatus.NotStart: //活动还未开始
				BetScript.CurrStatus = BetComp.BetStatus.NotStart;
				RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.NotStart;
				CurrScoreScript.CurrStatus = CurrScoreInfoComp.ScoreInfoStatus.DisplayNot;
				WaitingRewardGo.SetActive(false);
				CanSelect = true;
				break;
			case RaceStatus.OnBet: //活动已经开始，用户还没有下注
				// There are three cases. If the player has not bet in the current race, every card
				// is open. If this card is the player's bet, it shows selected with the stake and
				// is locked. Otherwise the player bet elsewhere, and this card is locked as
				// unavailable.
				if (myRaceInfo == null || myRaceInfo.RaceNum != currRace) {
					RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.WaitBet;
					BetScript.CurrStatus = BetComp.BetStatus.WaitBet;
					CanSelect = true;
				} else if (myRaceInfo.Track == TrackId) {
					BetScript.CurrStatus = BetComp.BetStatus.AlreadyBet;
					BetScript.BetValue = myRaceInfo.BetCoin;
					RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.AlreadyBet;
					CurrSelectedType = SelectType.Selected;
					CanSelect = false;
				} else {
					BetScript.CurrStatus = BetComp.BetStatus.NotAvailable;
					RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.NotAvailable;
					CurrSelectedType = SelectType.Unselected;
					CanSelect = false;
				}
				TrackWinGo.SetActive(false);
				WinFetchRewardGo.SetActive(false);
				FailFetchRewardGo.SetActive(false);
				CurrScoreScript.CurrStatus = CurrScoreInfoComp.ScoreInfoStatus.DisplayNot;
				WaitingRewardGo.SetActive(false);
				break;
			case RaceStatus.OnRace: //活动正式开始
				// Score info shows on every card in this phase. Only the player's own track is
				// selected, and no card can be clicked.
				if (myRaceInfo == null || myRaceInfo.RaceNum != currRace) { //没有join游戏
					BetScript.CurrStatus = BetComp.BetStatus.OnRace;
					RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.NotBetOnRace;
				} else if (myRaceInfo.Track == TrackId) {
					BetScript.CurrStatus = BetComp.BetStatus.OnRace;
					RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.OnRace;
					CurrSelectedType = SelectType.Selected;
				} else {
					BetScript.CurrStatus = BetComp.BetStatus.OtherTrackOnRace;
					RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.NotAvailable;
				}
				CurrScoreScript.CurrStatus = CurrScoreInfoComp.ScoreInfoStatus.Display;
				CanSelect = false;
				WaitingRewardGo.SetActive(false);
				break;
			case RaceStatus.WaitingReward: //活动结束，但是用户没有领取奖励，可以查看自己的排名
				if (myRaceInfo == null || myRaceInfo.RaceNum != currRace) { //没有join游戏
					BetScript.CurrStatus = BetComp.BetStatus.OnRace;
					RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.NotBetOnRace;
				} else if (myRaceInfo.Track == TrackId) {
					// Only the player's own track gets the waiting-reward marker, whose button
					// shows the reward time.
					WaitingRewardGo.SetActive(true);
					BetScript.CurrStatus = BetComp.BetStatus.WaitingReward;
					RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.WaitingReward;
					CurrSelectedType = SelectType.Selected;
				} else {
					BetScript.CurrStatus = BetComp.BetStatus.OtherTrackOnRace;
					RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.NotAvailable;
				}
				CurrScoreScript.CurrStatus = CurrScoreInfoComp.ScoreInfoStatus.Display;
				CanSelect = false;
				break;
			case RaceStatus.FetchReward:
				// Uses the player's own race, which can differ from CurrRaceNum. The player's card
				// is selected and marked won or lost. The winning track, when it is not the
				// player's, gets the winner marker and background.
				if (myRaceInfo != null) {
					RaceInfoObj raceInfo = Common.GlobalData.RaceActivity.RaceDict[myRaceInfo.RaceNum];
					int winTrack = raceInfo.RewardTrack;
					if (myRaceInfo.Track == TrackId) {
						CurrSelectedType = SelectType.Selected;
						if (winTrack == myRaceInfo.Track) {
							WinFetchRewardGo.SetActive(true);
							FailFetchRewardGo.SetActive(false);
							// Set after CurrSelectedType, which would otherwise reset it to
							// Bg_Track_1.
							ItemBg.spriteName = "Bg_Track_3";
						} else {
							WinFetchRewardGo.SetActive(false);
							FailFetchRewardGo.SetActive(true);
						}
					} else if (winTrack == TrackId) {
						TrackWinGo.SetActive(true);
						ItemBg.spriteName = "Bg_Track_3";
					}
				}
				WaitingRewardGo.SetActive(false);
				BetScript.CurrStatus = BetComp.BetStatus.WaitingReward;
				RaceInfoScript.CurrStatus = RaceInfoComp.TrackRaceStatus.WaitingReward;
				CurrScoreScript.CurrStatus = CurrScoreInfoComp.ScoreInfoStatus.Display;
				CanSelect = false;
				break;
			// Unknow gets only the resets above, and CanSelect keeps its previous value.
			default:
				
				break;
			}
		}
	}
	public SelectType CurrSelectedType {
		get {
			return currType;
		}
		set {
			currType = value;
			if(currType == SelectType.Selected){
				SpriteSelBg.gameObject.SetActive(true);
				ItemBg.spriteName = "Bg_Track_1";
				ItemFlag.gameObject.SetActive(true);
			}else {
				SpriteSelBg.gameObject.SetActive(false);
				ItemBg.spriteName = "Bg_Track_2";
				ItemFlag.gameObject.SetActive(false);
			}
		}
	}

	private void OnClick() {
		// Cards are clickable only in phases where a bet can still be placed on them.
		if (CanSelect) {
			CurrSelectedType = SelectType.Selected;
			SendMessageUpwards("OnTrackSelected", TrackId);
		}
	}
	private void OnBetBtnClick() {
		// Selection happens before the coin check, so the card stays selected even when the bet is
		// refused.
		OnClick();
		if (BetScript.BetValue > Common.GlobalData.Player.coin) {
			MessageBox.PopupMessage("金币不足");
			return;
		}
		ConfirmDialogPopup confirm = new ConfirmDialogPopup();
		// The dialog shows the track one-based, while the server receives the zero-based TrackId.
		confirm.Msg = string.Format("您确定要在第{0}赛道上押注{1}吗？", TrackId+ 1, BetScript.BetValue);
		confirm.OnOkClick = delegate() {
			Waiting.Display();
			Common.RemoteClient.Instance.RaceActivityBet(TrackId, BetScript.BetValue, new RemoteService.ResultHandler((RemoteService.RemoteServiceResponseResult result) => {
				Waiting.RemoveAll();
				if (result.IsSuccess) {
					// TrackPanel handles BetSucess by refreshing every card with a newly computed
					// phase.
					SendMessageUpwards("BetSucess");
				} else {
					MessageBox.PopupMessage(result.ErrorMessage);
				}
			}));
		};
		confirm.Open();
	}

	private void OnFetchRewardBtnClick() {
		// Win or loss and the message text are worked out from the race info before the server
		// call. The trophy part, placeholder {1}, is added only when RewardCash is positive.
		bool isWinner = false;
		string winnerMsg = string.Empty;
		RaceActivityObj activity = Common.GlobalData.RaceActivity;
		RaceMyInfoObj raceInfo = activity.MyRaceInfo;
		if (raceInfo != null) {
			RaceInfoObj info = Common.GlobalData.RaceActivity.RaceDict[raceInfo.RaceNum];
			if (raceInfo.Track == info.RewardTrack) {
				isWinner = true;
				winnerMsg = "恭喜你领取了{0}金币";
				if (activity.RewardCash > 0) {
					winnerMsg += "\n,{1} 奖杯";
				}
			}
		}

		Waiting.Display();
		Common.RemoteClient.Instance.RaceActivityFetchRewardAndRemove(new RemoteService.ResultHandler((RemoteService.RemoteServiceResponseResult result) => {
			Waiting.RemoveAll();
			if (result.IsSuccess) {
				// The page reloads through RaceActivityMainPage.RefreshActivityPage before the win
				// dialog opens.
				SendMessageUpwards("RefreshActivityPage");
				if (isWinner) {
					MessageDialogPopup dialog = new MessageDialogPopup();
					dialog.Msg = string.Format(winnerMsg, Common.GlobalData.RaceActivity.RewardCoin, activity.RewardCash);
					dialog.Open();
				}
			} else {
				MessageBox.PopupMessage(result.ErrorMessage);
			}
		}));
	}

	private void OnWaitingRewardBtnClick() {
		RaceActivityObj activity = Common.GlobalData.RaceActivity;
		// Shows the RewardDt of the current race, not of the player's own race number.
		RaceInfoObj raceInfo = activity.RaceDict[activity.CurrRaceNum];
		MessageBox.PopupMessage(string.Format("开奖时间为:{0}", raceInfo.RewardDt.ToString("yyyy-MM-dd HH:mm")));
	}
}
