/*
 * Tests the daily task, login reward, achievements, recharge gifts, notices, settings, renaming,
 * the hourly race activity, the guide and the waiting cover by acting as a player in the
 * Navigation scene. Each test starts a fresh player through Enter and then sends UI events by
 * object and method name. It checks the result in three places: on the screen, in the server's
 * player record through Me, and in locally stored config. Race-activity tests first place the
 * server clock inside the hour with ServerClockAt. The bet window sits at 300 s into the hour,
 * racing at 1500 s and rewards at 3100 s.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tasks, rewards, messages, settings, the race activity and the guide (jobs J, L, M1, M3, N, O),
    /// each run in the Navigation scene as a player reaches it after login.
    /// </summary>
    public class TaskTests : GameTest
    {
        // ---- helpers ----

        /// <summary>A new player in the menu scene; guides done as the game stores them, when asked.</summary>
        static string Enter(bool guidesDone = false)
        {
            // Guide state is set before EnterMenu so the login already sees it. Without it the
            // guide opens first and the login reward popup stays hidden (see
            // DailyLoginRewardWaitsForTheGuide).
            if (guidesDone)
            {
                GuidesDone();
            }
            // The returned name is the key used later for Me and BackInTheMenu.
            return EnterMenu();
        }

        /// <summary>The program started again on the same device and the player back in the menu.</summary>
        static void BackInTheMenu(string name)
        {
            // Tests use this to show that what was stored, such as noticeId, guide steps and the
            // switches, survives a fresh start and a new login.
            Restart();
            Login(name);
            Load("Navigation");
        }

        static string Text(string path)
        {
            // Unity's GameObject.Find returns null when no active object matches, so this throws
            // on a missing label instead of returning an empty string.
            return GameObject.Find(path).GetComponent<UILabel>().text;
        }

        static bool Active(string path)
        {
            // GameObject.Find skips inactive objects, so a hidden panel counts as not active here.
            return GameObject.Find(path) != null;
        }

        static GameServer.PlayerState Me(string name)
        {
            // Reads the server's record of the player, so assertions through it check what was
            // saved, not what the UI shows.
            return Server.FindPlayer(name);
        }

        /// <summary>A race for the bet track as the race end reports it (3000 m).</summary>
        static void FinishActivityRace(int coin, int score)
        {
            // Sends a race end straight to the server for car CAR-1 with a 3000 m distance and no
            // extra data, and fails the test if the call is not a success.
            Assert.True(Call(h => RemoteClient.Instance.FinishRaceForRaceActivity("CAR-1", coin, score, 3000, new Dictionary<string, object>(), h)).IsSuccess);
        }

        /// <summary>A new player bets on that track, then races for it once the race time has begun.</summary>
        static string RacedOn(int track, int score)
        {
            // The bet must fall in the bet window at 300 s, and the race result must come at 1500
            // s, after the race has begun. The player is left in the cooldown that follows a race.
            ServerClockAt(300);
            string name = Enter();
            OpenActivity();
            Bet(track);
            CloseActivity();
            // The clock only moves forward, so this lands at 1500 s in the same hour as the bet at
            // 300 s.
            ServerClockAt(1500);
            FinishActivityRace(0, score);
            return name;
        }

        /// <summary>Moves the server clock to that many seconds into the hour (the race activity runs hourly).</summary>
        static void ServerClockAt(int secondsIntoHour)
        {
            // The current shift is included, so repeated calls build on the time the server
            // already sees.
            long now = DateTimeOffset.UtcNow.Add(Server.ClockShift).ToUnixTimeSeconds();
            // Example: at 1000 s into the hour, a target of 300 gives delta -700, and adding 3600
            // moves the clock 2900 s ahead to 300 s into the next hour. A target equal to the
            // current position gives 0 and leaves the clock alone.
            long delta = secondsIntoHour - now % 3600;
            // The shift accumulates and is never reduced here, so a test can only move time
            // forward.
            Server.ClockShift += TimeSpan.FromSeconds(delta < 0 ? delta + 3600 : delta);
        }

        static void OpenActivity()
        {
            Send("NavigationPanel", "DisplayActivityPage");
            // A non-empty time label is taken as the sign that the page has its round data, so
            // later sends find the track panels.
            Assert.True(RunUntil(() => Active("RaceActivity(Clone)/RaceTimeInfo") && Text("RaceActivity(Clone)/RaceTimeInfo").Length > 0, 5));
        }

        static void CloseActivity()
        {
            Send("RaceActivityMainPage", "OnCloseBtnClick");
            // Runs 0.4 s of frames so the page is gone before the next step sends events or opens
            // it again.
            Engine.Run(0.4f);
        }

        static void Bet(int track)
        {
            Send("Stretch/RaceActivity(Clone)/TrackPanelInfo/Track" + track, "OnBetBtnClick");
            Send("ConfirmDialog", "onOkBtnClicked");
            // Once the bet is accepted, the track shows RaceInfoScript in place of its bet
            // controls. Waiting for it makes later steps act on the placed bet.
            Assert.True(RunUntil(() => Active("TrackPanelInfo/Track" + track + "/RaceInfoScript"), 5));
        }

        // ---- J1 daily distance task ----

        [Fact]
        public void J1_DailyTaskResetClaimsTheRewardsAndStartsTheBarAgain()
        {
            string name = Enter();
            // 170000 m is enough to fill the daily bar, which is what enables the reset button
            // checked below.
            FinishRace(0, 100, 170000);
            Send("MainPageHandler", "OnDailyTaskBtnClick");
            Assert.Equal("170000", Text("DailyTask(Clone)/LabelCurrDistance"));
            // The reset button being enabled is the UI side of the full-bar rule that
            // DailyTaskResetNeedsTheFullBarAndTheCoins checks.
            Assert.True(GameObject.Find("DailyTask(Clone)").GetComponent<DailyTask>().BtnResetTask.isEnabled);

            Send("DailyTask", "OnResetTaskBtnClick");
            SeeText("重置成功!您获得了: ");
            // After the reset, the bar reads 10000 rather than 0, and the next reset costs 5000.
            Assert.Equal("10000", Text("DailyTask(Clone)/LabelCurrDistance"));
            Assert.Equal("5000", Text("DailyTask(Clone)/LabelResetCost"));
            // 3000 coins are left after the reset, and the 27 cups and one ITEM-1 are the rewards
            // the reset claimed.
            Assert.Equal(3000, Me(name).Coin);
            Assert.Equal(27, Me(name).Cash);
            Assert.Equal(1, Me(name).Items["ITEM-1"]);
        }

        [Fact]
        public void J1_DailyTaskAfterARaceClaimsTheNewRewardsOnOk()
        {
            string name = Enter();
            FinishRace(0, 100, 60000);
            // What the race result does with the distance before and after the race.
            DailyTask.Display(0, 60000, null);
            // OK on the task window claims the rewards for the new distance, and the message lists
            // each item with its count.
            Send("DailyTask", "OnOkBtnClick");
            SeeText("您获得了: " + ItemConfig.ITEMS_NAME["ITEM-1"] + "1个" + ItemConfig.ITEMS_NAME["ITEM-3"] + "1个");
            Assert.Equal(1, Me(name).Items["ITEM-3"]);
            // Today's short date is kept under taskdate in local config as the record of when the
            // task window was last dealt with.
            Assert.Equal(DateTime.Today.ToShortDateString(), LocalConfigUtil.Instance.GetConfigValue("taskdate"));
        }

        [Fact]
        public void DailyTaskResetNeedsTheFullBarAndTheCoins()
        {
            string name = Enter();
            // 100000 m is not a full bar, so both the button and the server refuse the reset.
            FinishRace(0, 100, 100000);
            Send("MainPageHandler", "OnDailyTaskBtnClick");
            Assert.False(GameObject.Find("DailyTask(Clone)").GetComponent<DailyTask>().BtnResetTask.isEnabled);
            Send("DailyTask", "OnResetTaskBtnClick");
            SeeText("重置失败: 今日任务还没有完成");

            // Another 60000 m makes 160000 m in all, enough for the bar this time.
            FinishRace(0, 100, 60000);
            Send("DailyTask", "OnResetTaskBtnClick");
            SeeText("重置成功!");
            FinishRace(0, 100, 160000);
            // After a second 160000 m run the bar is full again, but the next reset costs 5000 and
            // only 3000 coins remain.
            Send("DailyTask", "OnResetTaskBtnClick");
            SeeText("金币不足!");
            // The refused reset takes no coins, so the count stays at 3000.
            Assert.Equal(3000, Me(name).Coin);
        }

        // ---- J2 daily login reward ----

        [Fact]
        public void J2_DailyLoginRewardIsOfferedOnceADay()
        {
            string name = Enter(guidesDone: true);
            Assert.True(Active("PageInfoPopup(Clone)"));
            Send("PopupPageInfo", "OnClick");
            SeeText("领取成功");
            // The player has 22 cups, against the 20 a new player has in M3_FirstRenameIsFree, so
            // the claim added 2.
            Assert.Equal(22, Me(name).Cash);
            Assert.True(RunUntil(() => Active("NoticePopup(Clone)"), 5));
            Send("PopupWindowSysNotice", "OnCloseBtnClick");

            // Reopening the main page the same day must not offer the reward again.
            Engine.Run(0.5f);
            Send("NavigationPanel", "DisplayMainPage");
            Engine.Run(0.5f);
            Assert.False(Active("PageInfoPopup(Clone)"));

            // This sets the shift to exactly one day rather than adding to it, so the server sees
            // tomorrow.
            Server.ClockShift = TimeSpan.FromDays(1);
            // The gift list is fetched again after the day change, so the client learns a new
            // reward is due before the main page is shown.
            Assert.True(Call(h => RemoteClient.Instance.QueryGiftList(h)).IsSuccess);
            Send("NavigationPanel", "DisplayMainPage");
            Assert.True(Active("PageInfoPopup(Clone)"));
        }

        [Fact]
        public void DailyLoginRewardWaitsForTheGuide()
        {
            Enter();
            // Without stored guide state the guide comes up and holds back the reward popup.
            Assert.True(Active("UserGuide(Clone)"));
            Assert.False(Active("PageInfoPopup(Clone)"));

            // Marking guide1 done directly in local config mid-session still does not bring up the
            // popup on the next main page.
            LocalConfigUtil.Instance.SetNode<int>("guide", "guide1", 1);
            Send("NavigationPanel", "DisplayMainPage");
            Engine.Run(0.5f);
            Assert.False(Active("PageInfoPopup(Clone)"));
        }

        // ---- J3 achievements and medals ----

        [Fact]
        public void J3_AchievementWindowShowsProgressAndMedal()
        {
            Enter();
            // A 12000 m race gives the 20 achievement points shown below, while no achievement of
            // the 18 is yet finished.
            FinishRace(0, 100, 12000);
            Send("NavigationPanel", "DisplayStorePage");
            Send("StoreHandler", "OnAchievementBtnClick");
            Assert.True(RunUntil(() => Active("MyAchievement(Clone)/LabelFinishedRate"), 5));
            Engine.Run(0.2f);
            // The label's 18 matches the 18 title rows that UpdateUi lists, checked at the end.
            Assert.Equal("0/18", Text("MyAchievement(Clone)/LabelFinishedRate"));
            Assert.Equal("20", Text("MyAchievement(Clone)/LabelCurrAchievePoint"));
            Assert.Equal("无", Text("MyAchievement(Clone)/LabelCurrMedalName"));
            Assert.Contains("GoAchievementItem(Clone)/LabelLevel: 1/3", Screen());
            Assert.Contains("GoAchievementItem(Clone)/LabelTitle: 里程达人(铜)", Screen());
            Assert.Contains("LabelTarget: 累计行驶100公里", Screen());

            Send("MyAchievement", "UpdateUi");
            // Counting lines that contain /LabelTitle: checks that every achievement got its own
            // row.
            Assert.Equal(18, Screen().Split('\n').Count(l => l.Contains("/LabelTitle: ")));
        }

        [Fact]
        public void MedalUpPanelOpensAfterARaceThatEarnsOne()
        {
            string name = Enter(guidesDone: true);
            // 40 points before (50000 coins earned: 30, a 9999 race: 10); any distance gives the 10 of 10000 in all.
            FinishRace(50000, 100, 9999);
            Assert.False(Active("MedalUpgradePanel(Clone)"));
            // This race, through to its end and the task window's OK, is the one that crosses into
            // the first medal.
            RaceTests.Race();
            RaceTests.DriveToTheEnd();
            Send("DailyTask", "OnOkBtnClick");
            Assert.True(RunUntil(() => Active("RoundResultWindow(Clone)"), 5));
            Send("RoundResultWindow", "OnMainPageBtnClick");
            Assert.True(RunUntil(() => Active("MedalUpgradePanel(Clone)"), 5), Screen());
            Assert.Equal("新手", Text("MedalUpgradePanel(Clone)/LabelMedalName"));
            Send("MedalUpgradePanel", "OnOkBtnClick");
            // The server must store level 1 before the client's own copy is checked next.
            Assert.True(RunUntil(() => (int)Me(name).Data["achieveLevel"] == 1, 5));
            // The client level and the closed panel are awaited together, so the OK both updated
            // the player and dismissed the panel.
            Assert.True(RunUntil(() => GlobalData.Player.AchievementLevel == 1 && !Active("MedalUpgradePanel(Clone)"), 5));
        }

        // ---- J4 recharge gifts ----

        [Fact]
        public void J4_RechargeGiftGivesTheCarOnceItsChargeIsMet()
        {
            string name = Enter();
            // The CASH-3 charge meets Item2's condition but leaves Item3 short of its threshold.
            Charge("CASH-3");
            Send("MainPageHandler", "OnPaymentGiftBtnClick");
            Engine.Run(0.3f);
            Assert.Equal("(已满足条件)", Text("PaymentGiftPanel(Clone)/Item2/LabelRequired"));
            Assert.Equal("(距领取奖励还差70元)", Text("PaymentGiftPanel(Clone)/Item3/LabelRequired"));

            // Clicking the met gift marks it as fetched and gives CAR-6 on the server.
            Send("Stretch/PaymentGiftPanel(Clone)/Item2", "OnClick");
            SeeText("领取成功");
            Assert.Equal("(已领取)", Text("PaymentGiftPanel(Clone)/Item2/LabelRequired"));
            Assert.True(Me(name).Cars.ContainsKey("CAR-6"));
        }

        [Fact]
        public void RechargeGiftsStayLockedUntilTheirCondition()
        {
            string name = Enter();
            Send("MainPageHandler", "OnPaymentGiftBtnClick");
            Engine.Run(0.3f);
            Assert.Equal("(充值任意金额即可领取)", Text("PaymentGiftPanel(Clone)/Item1/LabelRequired"));
            Assert.Equal("(当前最高充值为0元)", Text("PaymentGiftPanel(Clone)/Item2/LabelRequired"));
            // Item1 needs any charge at all, so with no charge its fetch button is disabled, and
            // the click below is refused as well.
            Assert.False(GameObject.Find("PaymentGiftPanel(Clone)/Item1").GetComponent<PaymentGiftItem>().BtnFetch.isEnabled);
            Send("Stretch/PaymentGiftPanel(Clone)/Item1", "OnClick");
            SeeText("还没有达到领取条件");
            // The refused click gives nothing: ITEM-1 never appears among the server items.
            Assert.False(Me(name).Items.ContainsKey("ITEM-1"));
        }

        // ---- L1, L2 notices ----

        [Fact]
        public void L1_LatestNoticeShowsOnceOnThisDevice()
        {
            string name = Enter(guidesDone: true);
            Send("PopupPageInfo", "OnClick");
            Assert.True(RunUntil(() => Active("NoticePopup(Clone)"), 5));
            Assert.Equal("赛事活动", Text("NoticePopup(Clone)/LabelTitle"));
            Send("PopupWindowSysNotice", "OnCloseBtnClick");
            Engine.Run(0.5f);

            // After a restart on the same device, the notice already seen is not shown again
            // because its id is kept locally.
            BackInTheMenu(name);
            Engine.Run(0.5f);
            Assert.False(Active("NoticePopup(Clone)"));
            // The stored noticeId records the latest notice shown, and it is compared against the
            // notice list on the next login.
            Assert.Equal("2", LocalConfigUtil.Instance.GetConfigValue("noticeId"));
        }

        [Fact]
        public void L2_NoticeListOpensANoticesDetail()
        {
            Enter(guidesDone: true);
            Send("PopupPageInfo", "OnClick");
            Assert.True(RunUntil(() => Active("NoticePopup(Clone)"), 5));
            Send("PopupWindowSysNotice", "OnCloseBtnClick");
            Engine.Run(0.5f);

            Send("NavigationPanel", "DisplayInformationPage");
            // The list is awaited until the second component's title appears, so both entries are
            // there before the first one is clicked.
            Assert.True(RunUntil(() => Screen().Contains("SystemNoticeComponent(Clone)#2/LabelTitle: 欢迎"), 5));
            Assert.Contains("SystemNoticeComponent(Clone)/LabelTitle: 赛事活动", Screen());
            Send("SystemNoticeComponent", "OnViewDetailBtnClick");
            Assert.True(Active("NoticePopup(Clone)"));
            Assert.Contains("NoticePopup(Clone)/LabelContent: 赛事活动每小时举行一期", Screen());
        }

        // ---- M1 settings, M3 rename ----

        [Fact]
        public void M1_SettingSwitchesAreKeptAcrossARestart()
        {
            string name = Enter();
            Send("MainPageHandler", "OnSettingClick");
            Engine.Run(0.3f);
            // One click on each switch turns it off: gift energy, PK and music.
            Send("NavigationPanel/ContentPanel/SettingPanel(Clone)/GiftSwitch", "OnClick");
            Send("NavigationPanel/ContentPanel/SettingPanel(Clone)/PKSwitch", "OnClick");
            Send("NavigationPanel/ContentPanel/SettingPanel(Clone)/MusicSwitch", "OnClick");
            // The first two switches are server settings, read back from the player's data.
            Assert.True(RunUntil(() => !(bool)Me(name).Data["isOpenEnergy"] && !(bool)Me(name).Data["isOpenPk"], 5));
            // The music switch acts on the client only, through the global audio volume.
            Assert.Equal(0f, AudioListener.volume);

            BackInTheMenu(name);
            Send("MainPageHandler", "OnSettingClick");
            Engine.Run(0.3f);
            foreach (string s in new[] { "GiftSwitch", "PKSwitch", "MusicSwitch" })
            {
                // selectedIdx 0 on every switch after the restart shows all three off states were
                // restored.
                Assert.Equal(0, GameObject.Find("SettingPanel(Clone)/" + s).GetComponent<SwitchButton>().selectedIdx);
            }
            Assert.Contains("IDLabel: ID: " + Me(name).Id, Screen());
        }

        [Fact]
        public void M3_FirstRenameIsFree()
        {
            string name = Enter();
            Send("NavigationPanel", "DisplayUserInfoPage");
            Send("UserInfoPage", "OnChangeNameBtnClick");
            Set("ChangeNamePanel.InputName", "Racer");
            Send("ChangeNamePanel", "OnConfirmBtnClick");
            SeeText("修改成功");
            Assert.Equal("玩家昵称: Racer", Text("UserInfoPanel(Clone)/LabelPlayerName"));
            Assert.Equal("Racer", Me(name).Name);
            // A first rename leaves a new player's 20 cups untouched.
            Assert.Equal(20, Me(name).Cash);
        }

        [Fact]
        public void RenameChecksTheNameAndChargesLaterRenames()
        {
            string name = Enter();
            Send("NavigationPanel", "DisplayUserInfoPage");
            Send("UserInfoPage", "OnChangeNameBtnClick");
            // Each case is a rejected name and its message: empty, 11 characters against a
            // 10-character limit, and the current name.
            foreach (var c in new[] { ("", "请输入昵称"), ("12345678901", "名字过长, 请控制在10字以内"), (GlobalData.Player.name, "新昵称和当前昵称一样, 不需修改") })
            {
                // The panel is reopened for every case, so each attempt starts from a fresh input.
                Send("UserInfoPage", "OnChangeNameBtnClick");
                Set("ChangeNamePanel.InputName", c.Item1);
                Send("ChangeNamePanel", "OnConfirmBtnClick");
                SeeText(c.Item2);
            }
            Send("UserInfoPage", "OnChangeNameBtnClick");
            Set("ChangeNamePanel.InputName", "Racer");
            Send("ChangeNamePanel", "OnConfirmBtnClick");
            SeeText("修改成功");

            Send("UserInfoPage", "OnChangeNameBtnClick");
            // After one rename, the next costs 30 cups, more than the 20 the player has.
            Assert.Equal("修改昵称将消耗您30奖杯", Text("ChangePanel/LabelDesc"));
            Set("ChangeNamePanel.InputName", "Racer2");
            Send("ChangeNamePanel", "OnConfirmBtnClick");
            SeeText("奖杯不足");
            Assert.Equal("Racer", Me(name).Name);

            // The charge brings the player to 80 cups, since the 30-cup rename below leaves 50.
            Charge("CASH-1");
            Send("UserInfoPage", "OnChangeNameBtnClick");
            Set("ChangeNamePanel.InputName", "Racer2");
            Send("ChangeNamePanel", "OnConfirmBtnClick");
            Assert.True(RunUntil(() => Me(name).Name == "Racer2", 5));
            Assert.Equal(50, Me(name).Cash);
        }

        // ---- N race activity ----

        [Fact]
        public void N1_RaceActivityOpensOnTheBetWindow()
        {
            ServerClockAt(300);
            Enter();
            OpenActivity();
            Assert.StartsWith("报名截止时间: ", Text("RaceActivity(Clone)/RaceTimeInfo"));
            // Tracks 0 to 5 show sprites named 1 to 6, each with its bet button while the bet
            // window is open.
            for (int t = 0; t < 6; t++)
            {
                Assert.Equal((t + 1).ToString(), GameObject.Find("TrackPanelInfo/Track" + t + "/TracelName").GetComponent<UISprite>().spriteName);
                Assert.True(Active("TrackPanelInfo/Track" + t + "/BetScript/BtnBet"));
            }
        }

        [Fact]
        public void N2_BetOnATrack()
        {
            ServerClockAt(300);
            string name = Enter();
            OpenActivity();
            // One right click raises this track's bet to the 2000 that the confirm text names.
            Send("Stretch/RaceActivity(Clone)/TrackPanelInfo/Track2/BetScript/ValueComp", "OnRightClick");
            Send("Stretch/RaceActivity(Clone)/TrackPanelInfo/Track2", "OnBetBtnClick");
            // Track index 2 is shown to the player as track 3.
            Assert.Equal("您确定要在第3赛道上押注2000吗？", Text("ConfirmDialog(Clone)/MsgLabel"));
            Send("ConfirmDialog", "onOkBtnClicked");
            Assert.True(RunUntil(() => Active("TrackPanelInfo/Track2/RaceInfoScript/BtnJoinRace"), 5));
            Assert.False(Active("TrackPanelInfo/Track0/BetScript/BtnBet"));
            // 5000 coins before, less the 2000 bet, leaves 3000 on the server.
            Assert.Equal(3000, Me(name).Coin);
        }

        [Fact]
        public void BetNeedsTheCoinsAndTheBetWindow()
        {
            ServerClockAt(300);
            string name = Enter();
            OpenActivity();
            // Three raises push the bet past the player's coins, so the bet is refused before any
            // confirm dialog opens.
            for (int i = 0; i < 3; i++)
            {
                Send("Stretch/RaceActivity(Clone)/TrackPanelInfo/Track1/BetScript/ValueComp", "OnRightClick");
            }
            Send("Stretch/RaceActivity(Clone)/TrackPanelInfo/Track1", "OnBetBtnClick");
            SeeText("金币不足");
            Assert.False(Active("ConfirmDialog(Clone)"));
            CloseActivity();

            // At 1500 s the bet window is over, so the bet button is gone and clicking the track
            // opens nothing.
            ServerClockAt(1500);
            OpenActivity();
            Assert.False(Active("TrackPanelInfo/Track1/BetScript/BtnBet"));
            Send("Stretch/RaceActivity(Clone)/TrackPanelInfo/Track1", "OnClick");
            Assert.False(Active("TrackPanelInfo/Track1/ItemFlag"));
            // Neither refusal spent anything: the new player's 5000 coins are intact.
            Assert.Equal(5000, Me(name).Coin);
        }

        [Fact]
        public void N2_NextRoundOffersTheBetValuesAgain()
        {
            ServerClockAt(300);
            Enter();
            OpenActivity();
            Bet(1);
            CloseActivity();

            // The page left open from the wait for the result to the reward, fetched in the next round's bet window.
            ServerClockAt(2995);
            // At 2995 s the round has five seconds left, and the wait below lets the hour turn
            // while the page stays open.
            OpenActivity();
            Assert.False(Active("TrackPanelInfo/Track0/BetScript/ValueComp"));
            // The track the player bet on now offers a reward fetch. It is the Fail variant
            // because the bet track had no race result.
            Assert.True(RunUntil(() => Active("TrackPanelInfo/Track1/FailFetchRewardGo"), 10));
            // The fetch is made in the next hour's bet window, and after it the page shows that
            // round's bet controls again.
            ServerClockAt(300);
            Send("Stretch/RaceActivity(Clone)/TrackPanelInfo/Track1", "OnFetchRewardBtnClick");
            Assert.True(RunUntil(() => Active("TrackPanelInfo/Track0/BetScript/BtnBet"), 5));
            Assert.True(Active("TrackPanelInfo/Track0/BetScript/ValueComp/LabelValue"));
        }

        [Fact]
        public void N3_RaceForYourTrackStartsTheCooldown()
        {
            ServerClockAt(300);
            Enter();
            OpenActivity();
            Bet(4);
            CloseActivity();

            // At 1500 s racing has begun, so the bet track offers its race button.
            ServerClockAt(1500);
            OpenActivity();
            Assert.StartsWith("比赛已经开始", Text("RaceActivity(Clone)/RaceTimeInfo"));
            Send("RaceInfoComp", "OnRaceBtnClick");
            Assert.True(GlobalData.IsOnRaceActivity);
            // IsOnRaceActivity is set by the race button, and it marks the race as one for the
            // activity before GamePage loads.
            Assert.True(RunUntil(() => Application.loadedLevelName == "GamePage", 5));
            // The race's end as the game reports it for the race activity.
            FinishActivityRace(10, 800);
            // The Navigation scene is loaded again, so the activity page is built from fresh data
            // after the race.
            Load("Navigation");

            OpenActivity();
            Assert.True(Active("TrackPanelInfo/Track4/RaceInfoScript/BtnClearCD"));
            Assert.False(Active("TrackPanelInfo/Track4/RaceInfoScript/BtnJoinRace"));
            Assert.Contains("CurrScoreScript/LabelTotalScore: 总分:800", Screen());
            // After 1.2 s of frames the countdown reads 14:5x, so under fifteen minutes remain.
            Engine.Run(1.2f);
            Assert.StartsWith("14:5", Text("TrackPanelInfo/Track4/RaceInfoScript/TimeDownGo/LabelTimeDown"));
        }

        [Fact]
        public void RaceButtonChecksTheRaceTimeAndTheTyres()
        {
            ServerClockAt(300);
            Enter();
            OpenActivity();
            Bet(0);
            Send("RaceInfoComp", "OnRaceBtnClick");
            SeeText("请耐心等候");
            Assert.False(GlobalData.IsOnRaceActivity);
            Send("ConfirmDialog", "onOkBtnClicked");
            CloseActivity();

            ServerClockAt(1500);
            // Six StartRace calls are made; after them the race button reports too few tyres.
            for (int i = 0; i < 6; i++)
            {
                Assert.True(Call(h => RemoteClient.Instance.StartRace("CAR-1", h)).IsSuccess);
            }
            OpenActivity();
            Send("RaceInfoComp", "OnRaceBtnClick");
            SeeText("您的轮胎数不足");
            Assert.False(GlobalData.IsOnRaceActivity);
        }

        [Fact]
        public void N4_CooldownIsSkippedWithCups()
        {
            // Track 1 with a score of 500 leaves the player in the cooldown after the race.
            string name = RacedOn(1, 500);

            OpenActivity();
            Send("RaceInfoComp", "OnClearCDBtnClick");
            Assert.Equal("你确定要花费15奖杯立即参加比赛吗？", Text("ConfirmDialog(Clone)/MsgLabel"));
            Send("ConfirmDialog", "onOkBtnClicked");
            Assert.True(RunUntil(() => Active("TrackPanelInfo/Track1/RaceInfoScript/BtnJoinRace"), 5));
            Assert.False(Active("TrackPanelInfo/Track1/RaceInfoScript/BtnClearCD"));
            Assert.DoesNotContain("LabelTimeDown", Screen());
            // 20 cups less the 15 in the confirm text leaves 5.
            Assert.Equal(5, Me(name).Cash);
        }

        [Fact]
        public void CooldownSkipShortOfCupsOffersTheCupStore()
        {
            string name = RacedOn(1, 500);
            // Buying TYRE-3 drops the player to 10 cups, below the 15 the skip needs.
            Assert.True(Call(h => RemoteClient.Instance.BuyItem("TYRE-3", 1, h)).IsSuccess);

            OpenActivity();
            Send("RaceInfoComp", "OnClearCDBtnClick");
            Send("ConfirmDialog", "onOkBtnClicked");
            Engine.Run(0.4f);
            Assert.Equal("奖杯不足，是否购买?", Text("ConfirmDialog(Clone)/MsgLabel"));
            Send("ConfirmDialog", "onOkBtnClicked");
            Assert.True(Active("BuyCupPanel(Clone)"));
            // The offer of the cup store spends nothing, so 10 cups remain.
            Assert.Equal(10, Me(name).Cash);
        }

        [Fact]
        public void N5_WinnersFetchTheirShareOfThePool()
        {
            // A very large score is used, and the reward is asserted to be at least 500 coins.
            string name = RacedOn(5, 100000000);
            int coin = Me(name).Coin;

            // At 3100 s the round is in its reward time, with the race over and rewards open.
            ServerClockAt(3100);
            OpenActivity();
            Assert.Equal("比赛已经结束, 当前是领奖时间", Text("RaceActivity(Clone)/RaceTimeInfo"));
            Assert.True(Active("TrackPanelInfo/Track5/WinFetchRewardGo"));
            Send("Stretch/RaceActivity(Clone)/TrackPanelInfo/Track5", "OnFetchRewardBtnClick");
            Assert.True(RunUntil(() => Active("MessageDialog(Clone)"), 5));
            int reward = GlobalData.RaceActivity.RewardCoin;
            Assert.True(reward >= 500);
            Assert.Equal("恭喜你领取了" + reward + "金币", Text("MessageDialog(Clone)/MsgLabel"));
            // The server balance grows by exactly the reward the client reports, counted from the
            // coin read before the fetch.
            Assert.Equal(coin + reward, Me(name).Coin);
        }

        [Fact]
        public void RuleAndTimePopups()
        {
            // At 1500 s the bet window has closed, which the bet-expired message checks at the
            // end.
            ServerClockAt(1500);
            Enter();
            OpenActivity();
            Send("RaceActivityMainPage", "OnRuleBtnClick");
            SeeText("RuleContent: 每小时举行一期赛事");
            Send("Stretch/RaceActivity(Clone)/TrackPanelInfo/Track0", "OnWaitingRewardBtnClick");
            // The expected time comes from the client's own data for the current round, formatted
            // as the popup shows it.
            DateTime reward = GlobalData.RaceActivity.RaceDict[GlobalData.RaceActivity.CurrRaceNum].RewardDt;
            SeeText("开奖时间为:" + reward.ToString("yyyy-MM-dd HH:mm"));
            Send("Stretch/RaceActivity(Clone)/TrackPanelInfo/Track0/RaceInfoScript", "OnBetExpiredClick");
            SeeText("报名时间已经结束");
        }

        // ---- O guide, dialogs ----

        [Fact]
        public void GuideStepIsSavedWhenDone()
        {
            string name = Enter();
            // The guide's first step is on screen for a new player.
            Assert.Equal("点击这里选择赛车", Text("UserGuide(Clone)/TypeHandComp/Style0/LabelTxt"));
            Send("MainPageHandler", "OnStartBtnClick");
            Engine.Run(0.3f);
            Assert.DoesNotContain("点击这里选择赛车", Screen());
            // The hand on the first tool, then on Start once bought; in the race a step's page pauses it until clicked.
            Send("CarListSelection", "OnStartBtnClick");
            SeeText("点击这里购买比赛道具");
            Send("StoreToolItem", "OnBuyBtnClick");
            SeeText("道具已备好，点击开始比赛");
            Send("CarListSelection", "OnStartBtnClick");
            // A guide step's page in the race pauses the game with timeScale 0. The wait allows up
            // to 30 because the race must load first.
            Assert.True(RunUntil(() => Time.timeScale == 0, 30));
            Send("UserGuide", "OnClick");
            // Clicking the guide resumes the game at normal speed.
            Assert.Equal(1f, Time.timeScale);

            BackInTheMenu(name);
            Assert.DoesNotContain("点击这里选择赛车", Screen());
            // The finished step is stored as 1 under guide/guide1, which is why the first step is
            // gone after the restart.
            Assert.Equal("1", LocalConfigUtil.Instance.GetNode("guide", "guide1"));
        }

        [Fact]
        public void GuideBubbleTakesTheStepsVerticalOffset()
        {
            System.Collections.IDictionary step = UserGuide.GuideConfig.GetValue<System.Collections.IDictionary>("guide1");
            Enter();
            Vector3 plain = GameObject.Find("UserGuide(Clone)/TypeHandComp/Style0").transform.localPosition;
            // This changes the shared guide config that every Enter reads; the value is set as a
            // long, as the restore below also does.
            step["y"] = 40L;
            try
            {
                Enter();
                Vector3 moved = GameObject.Find("UserGuide(Clone)/TypeHandComp/Style0").transform.localPosition;
                // Only the vertical position moves, by exactly the step's y, and z stays the same.
                Assert.Equal(plain.y + 40, moved.y);
                Assert.Equal(plain.z, moved.z);
            }
            finally
            {
                // Put back in finally so later tests see the plain position even if an assertion
                // above fails.
                step["y"] = 0L;
            }
        }

        [Fact]
        public void WaitingCoversTheScreenUntilTheReply()
        {
            Enter();
            Send("NavigationPanel", "DisplayStorePage");
            // The click, before any frame lets the reply in.
            Host.Program.Send("StoreHandler", "OnAchievementBtnClick");
            Assert.True(Active("Stretch/Waiting(Clone)"));
            Assert.True(RunUntil(() => Active("MyAchievement(Clone)"), 5));
            // One more frame after the page appears lets the cover go before it is checked.
            Engine.Step();
            Assert.False(Active("Stretch/Waiting(Clone)"));
        }
    }
}
