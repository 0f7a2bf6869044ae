/*
 * Shows the join, continue, clear-cooldown or disabled button for one track, and hides itself in
 * phases where none of these applies. Setting CurrStatus picks the buttons. For OnRace it computes
 * the player's run cooldown as LastRunTime plus a fixed number of seconds; if time remains, Update
 * counts it down once per second and reapplies OnRace at zero. Clearing the cooldown costs one
 * unit per started minute, capped at 15, and needs a successful server call before OnRace is
 * reapplied.
 */
using UnityEngine;
using DataObj;
using System;
public class RaceInfoComp : MonoBehaviour {

    public enum TrackRaceStatus
    {
        NotStart,
        WaitBet,
        AlreadyBet,
        OnRace,
        WaitingReward,
        NotAvailable,
        NotBetOnRace
    }

    public UIButton BtnJoinRace;
    public UIButton BtnJoinDisabled;
    public UIButton BtnContinueRace;
    public UIButton BtnClearCD;

    public GameObject TimeDownGo;
    public UILabel LabelTimeDown;

    private float currTime;
    private int timeDown;
    // Use this for initialization
    void Start () {
	
	}
    void Update()
    {
        // timeDown stays 0 until an OnRace status finds a running cooldown, so nothing ticks
        // before then.
        if (timeDown == 0)
        {
            return;
        }
        float currentTime = Time.realtimeSinceStartup;
        if (currentTime - currTime > 1.0f)
        {
            timeDown--;
            if (timeDown <= 0)
            {
                // Reapplying OnRace recomputes the cooldown from server time. If any cooldown
                // still remains, the countdown restarts with the new value; otherwise the join or
                // continue button replaces it.
                CurrStatus = TrackRaceStatus.OnRace;
            }
			else {
                DisplayRaceCD();
            }
            currTime = currentTime;
        }
    }

    private void DisplayRaceCD()
    {
        int hour = timeDown / 60 / 60;
        int min = timeDown % 3600 / 60;
        int sec = timeDown % 60;

        // Only minutes and seconds are shown, so 125 seconds display as 02:05.
        LabelTimeDown.text = string.Format("{0:D2}:{1:D2}", min, sec);
    }
    public TrackRaceStatus CurrStatus
    {
        set {
            switch (value)
            {
                case TrackRaceStatus.NotStart:
                    gameObject.SetActive(false);
                    break;
                case TrackRaceStatus.WaitBet: 
                    gameObject.SetActive(false);
                    break;
                case TrackRaceStatus.AlreadyBet: //已经下注活动还未开始
                    gameObject.SetActive(true);
                    BtnJoinRace.gameObject.SetActive(true);
                    BtnJoinDisabled.gameObject.SetActive(false);
                    BtnContinueRace.gameObject.SetActive(false);
                    BtnClearCD.gameObject.SetActive(false);
                    TimeDownGo.gameObject.SetActive(false);
                    break;
                case TrackRaceStatus.NotAvailable:
                    gameObject.SetActive(false);
                    break;
                case TrackRaceStatus.OnRace:
                    gameObject.SetActive(true);
                    RaceActivityObj raceActivity = Common.GlobalData.RaceActivity;
                    RaceInfoObj raceInfo = raceActivity.RaceDict[raceActivity.CurrRaceNum];
                    RaceMyInfoObj my = raceActivity.MyRaceInfo;
                    // The three cases are checked in order. While the cooldown runs, the
                    // clear-cooldown button and countdown show. After that, a player who has run
                    // before (LastRunTime above 0) gets the continue button, and anyone else gets
                    // the join button.
                    TimeSpan raceCd = getRaceCD();
                    if (raceCd.TotalSeconds > 0)
                    {
                        timeDown = (int)raceCd.TotalSeconds;
                        BtnClearCD.gameObject.SetActive(true);
                        TimeDownGo.SetActive(true);
                        BtnJoinRace.gameObject.SetActive(false);
                        BtnContinueRace.gameObject.SetActive(false);
                    } else if (my != null && my.LastRunTime > 0)
                    {
                        BtnJoinRace.gameObject.SetActive(false);
                        BtnContinueRace.gameObject.SetActive(true);
                        BtnClearCD.gameObject.SetActive(false);
                        TimeDownGo.SetActive(false);
                    }
                    else {
                        BtnJoinRace.gameObject.SetActive(true);
                        BtnContinueRace.gameObject.SetActive(false);
                        BtnClearCD.gameObject.SetActive(false);
                        TimeDownGo.SetActive(false);
                    }
                    break;
                case TrackRaceStatus.WaitingReward:
                    gameObject.SetActive(false);
                    break;
                case TrackRaceStatus.NotBetOnRace:
                    gameObject.SetActive(true);
                    BtnJoinRace.gameObject.SetActive(false);
                    BtnJoinDisabled.gameObject.SetActive(true);
                    BtnContinueRace.gameObject.SetActive(false);
                    BtnClearCD.gameObject.SetActive(false);
                    TimeDownGo.gameObject.SetActive(false);
                    break;
            }
        } 
    }

    private void OnRaceBtnClick() {
        // The phase is re-read from server time on each click, so a page left open past BetDeadDt
        // still lets the player in. This call also updates the page's countdown.
        RaceStatus status = RaceActivityMainPage.Instance.GetCurrStatus();
        if (status != RaceStatus.OnRace) {
            RaceActivityObj activity = Common.GlobalData.RaceActivity;
            RaceInfoObj raceInfo = activity.RaceDict[activity.CurrRaceNum];

            MessageDialogPopup dialog = new MessageDialogPopup();
            // BetDeadDt is shown as the start time because the OnRace phase begins when betting
            // closes.
            dialog.Msg = string.Format("比赛开始时间为: {0}, \n当前时间为:{1}, \n请耐心等候", raceInfo.BetDeadDt.ToString("yyyy-MM-dd HH:mm"), GlobalUtils.GetServerDateTime().ToString("yyyy-MM-dd HH:mm"));
            dialog.Open();
        } else
        {
            // A run needs energy above zero. IsOnRaceActivity is set before the loading page is
            // shown.
            if (Common.GlobalData.Player.energy <= 0) {
                MessageBox.PopupMessage("您的轮胎数不足，请等待几分钟，或者去商店购买轮胎");
                return;
            }
            Common.GlobalData.IsOnRaceActivity = true;
            NavigationPanel.Instance.DisplayLoadingGamePage();
        }
    }

    /// <summary>
    /// Returns the time left until LastRunTime plus RACE_ACTIVITY_CD_SECOND, measured on server
    /// time. The span is negative once that moment has passed, and zero when the player has no race
    /// info.
    /// </summary>
    private TimeSpan getRaceCD() {
        RaceActivityObj raceActivity = Common.GlobalData.RaceActivity;
        RaceMyInfoObj my = raceActivity.MyRaceInfo;
        if (my == null) {
            return TimeSpan.FromSeconds(0);
        }
        DateTime t = GlobalUtils.ConvertServerTimestamp2DateTime(my.LastRunTime);
        DateTime cd = t + TimeSpan.FromSeconds(Constants.RACE_ACTIVITY_CD_SECOND);
        TimeSpan span = cd - GlobalUtils.GetServerDateTime();
        return span;
    }

    private int GetRaceCDCost() {
        TimeSpan raceCd = getRaceCD();

        int cashCost = 0;
        // Remaining seconds round up to whole minutes and are capped at 15. For example, 61
        // seconds cost 2, and 1000 seconds give 17 minutes but cost 15; no cooldown costs 0.
        if (raceCd.TotalSeconds > 0) {
            int overSec = (int)raceCd.TotalSeconds;

            int overMin = overSec / 60;
            if (overSec % 60 > 0) {
                overMin ++;
            }
            
            cashCost = Mathf.Min(15, overMin) ;
        }
        return cashCost;
    }

    private void OnBetExpiredClick() {
        MessageBox.PopupMessage("报名时间已经结束，你没有押注，不能参加本轮比赛，请等待下轮活动!");
    }

    private void OnClearCDBtnClick() {
        // The cost is computed once, when the dialog opens, and the closure keeps that value. The
        // message and the cash check therefore use the same number even if the cooldown shrinks
        // while the dialog is open.
        int cashCost = GetRaceCDCost();
        ConfirmDialogPopup confirm = new ConfirmDialogPopup();
        confirm.Msg = string.Format("你确定要花费{0}奖杯立即参加比赛吗？", cashCost);
        confirm.OnOkClick = delegate() {
            // With too little cash, a second dialog offers the buy window instead of calling the
            // server.
            if (Common.GlobalData.Player.cash< cashCost) {
                ConfirmDialogPopup confirm2 = new ConfirmDialogPopup();
                confirm2.Msg = "奖杯不足，是否购买?";
                confirm2.OnOkClick = delegate() {
                    DisplayBuyCupWindow();
                };
                confirm2.Open();
            } else {
                Waiting.Display();
                Common.RemoteClient.Instance.RaceActivityCleanCdTime(new RemoteService.ResultHandler((RemoteService.RemoteServiceResponseResult result) => {
                    Waiting.RemoveAll();
                    if (result.IsSuccess) {
                        // On success the buttons are rebuilt from the player's race info as it
                        // stands at that moment.
                        CurrStatus = TrackRaceStatus.OnRace;
                    } else {
                        MessageBox.PopupMessage(result.ErrorMessage);
                    }
                }));
            }
        };
        confirm.Open();
    }

    private void DisplayBuyCupWindow() {
        
        // The popup prefab is loaded by path and parented under the stretch object. Its scale is
        // then reset to one and its position set to POPUP_WINDOW_CENTER2.
        GameObject go = Instantiate(Resources.Load("PopupWindow/BuyCupPanel")) as GameObject;
        go.transform.parent = GlobalUtils.GetStretchGameObject().transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
    }
}
