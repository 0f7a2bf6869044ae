/*
 * Drives the friend, gift, world-rank and PK features through the game's menu scenes, using two or
 * more accounts against the test server. Static helpers such as MakeFriends, Race, GiftsFrom and
 * FinishedPk set up state directly through RemoteClient. Tests then load Navigation, act by Send
 * and Click, and confirm dialogs with SeeText and Ok. Results are checked both in UI components
 * and in the server's player records. Which account is logged in is shared state that these
 * helpers change, so call order decides whose menu a test sees.
 */
using System;
using System.Linq;
using System.Reflection;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 9: PK, friends, gifts and the world rank, with two or more accounts on the server stand-in.</summary>
    public class SocialTests : GameTest
    {
        /// <summary>A finished PK race through the game's RemoteClient, as test setup (the race itself is issue 6's).</summary>
        static void Race(int score, int coin, string pkUserId = null, int pkId = 0, string car = "CAR-1")
        {
            // An empty parameter map goes with every race this helper finishes.
            var param = new System.Collections.Generic.Dictionary<string, object>();
            Assert.True(Call(h =>
            {
                // With pkUserId the race opens a new challenge to that user in the given car;
                // otherwise it answers the existing challenge pkId, always in CAR-1.
                if (pkUserId != null) RemoteClient.Instance.FinishRaceAndSendPkMessage(car, coin, score, 1000, pkUserId, param, h);
                else RemoteClient.Instance.FinishRaceAndFinishPkMessage("CAR-1", coin, score, 1000, pkId, param, h);
            }).IsSuccess);
        }

        static System.Collections.Generic.IList<DataObj.PlayerObj> FriendsOf(string name)
        {
            Login(name);
            // Any entry carrying the player's own name is dropped, so the result holds only other
            // players and is empty when no friend is left.
            return GlobalData.FriendInfo.FriendList.Where(p => p.name != name).ToList();
        }

        /// <summary>The main page's ranking row of that player.</summary>
        static RaceScoreComponent RowOf(string name)
        {
            // Polls until a ranking row whose name label matches exists; a missing row fails the
            // test.
            return WaitFor<RaceScoreComponent>(r => r.NameLabel.text == name);
        }

        static T Group<T>(GameObject go) where T : Component
        {
            // Takes the first component of type T on the object, and throws if there is none.
            return go.GetComponents<T>().First();
        }

        static string Id(string name)
        {
            // Server-side id of the account, as the friend and PK calls expect it.
            return Server.FindPlayer(name).Id;
        }

        /// <summary>Test setup through the game's RemoteClient: a asks b, b accepts; b stays logged in.</summary>
        static void MakeFriends(string a, string b)
        {
            // a sends the request first; b's own AddFriend for a then completes the friendship,
            // and b is left logged in for the caller.
            Login(a);
            Assert.True(Call(h => RemoteClient.Instance.AddFriend(Id(b), h)).IsSuccess);
            Login(b);
            Assert.True(Call(h => RemoteClient.Instance.AddFriend(Id(a), h)).IsSuccess);
        }

        static T WaitFor<T>(Func<T, bool> match) where T : Component
        {
            // On timeout the failure message lists the engine's logged errors to show why the
            // component never appeared.
            Assert.True(RunUntil(() => Find(match) != null), "no " + typeof(T).Name + "\n" + string.Join("\n", Engine.Errors));
            // RunUntil only reports success, so the component is looked up again to return it.
            return Find(match);
        }

        static void OpenNavigation(string name)
        {
            Login(name);
            // Loading the menu after Login makes it show that account's data.
            Load("Navigation");
        }

        // ---- G. friends ----

        [Fact]
        public void G1_TheFriendsPageRecommendsOtherPlayers()
        {
            // other is created first so that it exists to be recommended to me.
            string other = NewAccount();
            string me = EnterMenu();

            Send("NavigationPanel", "DisplayFriendsPage");

            WaitFor<NewFriendComponent>(r => r.PlayerId == Id(other));
            Assert.DoesNotContain(me + "\n", Screen());
        }

        [Fact]
        public void G2_SearchByNameLoadsTheNextPageOnDragAndAsksForAName()
        {
            // Twenty accounts give the search for "u" at least the 18 results that two pages of 9
            // rows need.
            for (int i = 0; i < 20; i++)
            {
                NewAccount();
            }
            EnterMenu();
            Send("NavigationPanel", "DisplayFriendsPage");
            // The recommended list and the search results share this panel's row list.
            FriendListPanel list = Find<FriendListPanel>();
            // The recommended players are waited for, so their reply does not land on the search's list.
            Assert.True(RunUntil(() => list.CurrentGameObjectCompList.Count == 9));

            // Searching with an empty name input only shows the name prompt.
            Send("FriendNewPanel", "SearchFriend");
            SeeText("请输入好友名称");

            Set("FriendNewPanel.SearchInput", "u");
            Send("FriendNewPanel", "SearchFriend");
            Assert.True(RunUntil(() => list.CurrentGameObjectCompList.Count == 9));
            // Pressing and then dragging up the ninth row, the last on the page, is what asks for
            // the next page.
            Click(list.CurrentGameObjectCompList[8].gameObject.GetComponents<OnMoveUp>().First(), "OnPress");
            list.CurrentGameObjectCompList[8].SendMessage("OnDrag", new Vector2(0, 10));
            // The second page is appended, so the list grows from 9 to 18 rows and currentPage
            // moves from 0 to 1.
            Assert.True(RunUntil(() => list.CurrentGameObjectCompList.Count == 18));
            Assert.Equal(1, list.currentPage);
            // The appended row sits 105 units below the last row of the first page, keeping the
            // list's spacing.
            Assert.Equal(list.CurrentGameObjectCompList[8].transform.localPosition.y - 105f, list.CurrentGameObjectCompList[9].transform.localPosition.y);
        }

        [Fact]
        public void G3_AddAFriendThenTheOtherAcceptsTheRequest()
        {
            string other = NewAccount();
            string me = EnterMenu();
            Send("NavigationPanel", "DisplayFriendsPage");

            // Adding removes the recommended row at once, which the Assert.Null below checks.
            Click(WaitFor<NewFriendComponent>(r => r.PlayerId == Id(other)), "OnAddBtnClick");
            SeeText("您已经成功向好友发送请求!");
            Assert.Null(Find<NewFriendComponent>(r => r.PlayerId == Id(other)));

            // Switches to the other account's menu to answer the request.
            OpenNavigation(other);
            Send("NavigationPanel", "DisplayFriendsPage");
            // Shows incoming requests instead of recommendations.
            Send("FriendNewPanel", "DisplayRequestFriend");
            NewFriendComponent request = WaitFor<NewFriendComponent>(r => r.PlayerId == Id(me));
            Assert.Contains("想和您成为好友", request.MsgLabel.text);
            Click(request, "OnAddBtnClick");
            SeeText("成功添加好友!");
            // Dismisses the success message before the friend list is checked from my side.
            Ok();

            // FriendsOf logs in as me again, so the server's friend list is read fresh.
            Assert.Contains(FriendsOf(me), p => p._id == Id(other));
        }

        [Fact]
        public void G4_APendingRequestIsCancelled()
        {
            string me = NewAccount();
            string asker = NewAccount();
            // NewAccount left asker logged in, so the request goes from asker to me.
            Assert.True(Call(h => RemoteClient.Instance.AddFriend(Id(me), h)).IsSuccess);
            OpenNavigation(me);
            Send("NavigationPanel", "DisplayFriendsPage");

            Send("FriendNewPanel", "DisplayRequestFriend");
            Click(WaitFor<NewFriendComponent>(r => r.PlayerId == Id(asker)), "OnDeleteBtnClick");
            // A confirmation naming the asker comes first; the success message follows only after
            // Ok.
            SeeText("您确定要取消:" + asker);
            Ok();
            SeeText("您已经取消了" + asker + "的好友请求!");

            // Logging in again reloads GlobalData.FriendInfo, so the pending list reflects the
            // server.
            Login(me);
            Assert.DoesNotContain(GlobalData.FriendInfo.PendingFriendList, p => p._id == Id(asker));
        }

        [Fact]
        public void G5_AFriendIsDeleted()
        {
            string friend = NewAccount();
            string me = NewAccount();
            // MakeFriends leaves me logged in, so the menu loaded next is mine.
            MakeFriends(friend, me);
            Load("Navigation");
            Send("NavigationPanel", "DisplayFriendsPage");

            // Deleting is done from the maintain-friends panel, not the recommendations.
            Send("FriendTotalMain", "DisplayMaintainFriendPanel");
            Click(WaitFor<MaintainFriendComponent>(r => r.PlayerId == Id(friend)), "OnDeleteBtnClick");
            SeeText("您确定要删除好友:" + friend + "吗?");
            Ok();
            SeeText("好友删除成功");

            // With the one friend removed, no other player remains in my list.
            Assert.Empty(FriendsOf(me));
        }

        [Fact]
        public void G6_TheMainPageRanksFriendsByBestScore()
        {
            string friend = NewAccount();
            // Each FinishRace applies to the account just created; its second figure is the best
            // score, so friend scores 5000 and me 3000.
            FinishRace(100, 5000, 1000);
            string me = NewAccount();
            FinishRace(100, 3000, 1000);
            MakeFriends(friend, me);
            Load("Navigation");

            // The higher score takes first place with the first cup icon.
            RaceScoreComponent first = RowOf(friend);
            RaceScoreComponent second = RowOf(me);
            Assert.Equal("5000", first.ScoreLabel.text);
            Assert.Equal("CupIcon1", first.RankSprite.spriteName);
            Assert.Equal("CupIcon2", second.RankSprite.spriteName);
            // A friend's row offers a challenge, while my own row only shows my own PK switch.
            Assert.Equal(PKBtnGroup.PKStatus.FriendOn, Group<PKBtnGroup>(first.PkGameObject).Status);
            Assert.Equal(PKBtnGroup.PKStatus.SelfOn, Group<PKBtnGroup>(second.PkGameObject).Status);

            // Redrawing the ranking from the friends' scores after one frame must leave exactly
            // the two rows, with none duplicated.
            Find<FriendScoreBehaviour>().DisplayFriendScore(FriendsInfo.GetFriendRaceScore());
            Engine.Step();
            Assert.Equal(2, NGUITools.FindActive<RaceScoreComponent>().Length);
        }

        // ---- H. gifts ----

        [Fact]
        public void H1_GiveAFriendATyre()
        {
            string friend = NewAccount();
            string me = NewAccount();
            MakeFriends(friend, me);
            Load("Navigation");

            // The tyre button on a friend's row starts in the state that allows sending.
            TyreBtnGroup tyre = Group<TyreBtnGroup>(RowOf(friend).TyreGameObject);
            Assert.Equal(TyreBtnGroup.TyreStatus.FriendOn, tyre.Status);
            Click(tyre, "OnClick");
            SeeText("确定要给好友" + friend + "赠送轮胎吗?");
            Ok();
            SeeText("赠送成功!");

            // After sending, the button stays in the sent state for that row.
            Assert.Equal(TyreBtnGroup.TyreStatus.AlreadySent, tyre.Status);
            Login(friend);
            // The friend's gift list is fetched from the server; a tyre arrives as an ENERGY item
            // from me.
            Call(h => RemoteClient.Instance.QueryGiftList(h));
            Assert.Contains(GlobalData.GiftList, g => g.itemId == "ENERGY" && g.friendPlayer._id == Id(me));
        }

        [Fact]
        public void H2_F4_TurnReceivingTyresAndPkOffAndOn()
        {
            string me = EnterMenu();
            // My own row carries my switches for receiving tyres and PK.
            RaceScoreComponent row = RowOf(me);
            TyreBtnGroup tyre = Group<TyreBtnGroup>(row.TyreGameObject);
            PKBtnGroup pk = Group<PKBtnGroup>(row.PkGameObject);

            Click(tyre, "OnClick");
            SeeText("您确定要关闭接受轮胎吗?");
            Ok();
            Click(pk, "OnClick");
            SeeText("您确定要关闭接受PK吗?");
            Ok();
            // The server applies both switches asynchronously, so the test waits until both flags
            // read false.
            Assert.True(RunUntil(() => !(bool)Server.FindPlayer(me).Data["isOpenEnergy"] && !(bool)Server.FindPlayer(me).Data["isOpenPk"]));
            Assert.Equal(TyreBtnGroup.TyreStatus.SelfOff, tyre.Status);

            // Turning the switches back on shows no confirmation, so no Ok follows.
            Click(tyre, "OnClick");
            Click(pk, "OnClick");
            Assert.True(RunUntil(() => (bool)Server.FindPlayer(me).Data["isOpenEnergy"] && (bool)Server.FindPlayer(me).Data["isOpenPk"]));
            Assert.Equal(PKBtnGroup.PKStatus.SelfOn, pk.Status);
        }

        [Fact]
        public void H3_AskAFriendForCups()
        {
            string friend = NewAccount();
            string me = NewAccount();
            MakeFriends(friend, me);
            Load("Navigation");
            RaceScoreComponent row = RowOf(friend);

            // The second gift page is where a friend's row shows the request-cup button.
            Send("GiftPanelOperation", "DisplayPage2");
            RequestCupBtnGroup request = Group<RequestCupBtnGroup>(row.RequestCupGameObject);
            Assert.True(row.RequestCupGameObject.activeSelf);
            Click(request, "OnClick");
            SeeText("请求机会，确定向 " + friend + "请求奖杯吗?");
            Ok();
            SeeText("已经发送请求!");

            // A sent request disables the button.
            Assert.Equal(RequestCupBtnGroup.BtnStatus.Disable, request.Status);
            Login(friend);
            Call(h => RemoteClient.Instance.QueryGiftList(h));
            // Cups are requested as a CASH item of the request gift type.
            Assert.Contains(GlobalData.GiftList, g => g.itemId == "CASH" && g.type == DataObj.GiftType.RequestGift);
        }

        /// <summary>friend gives me a tyre and asks me for cups.</summary>
        static void GiftsFrom(string friend, string me)
        {
            // MakeFriends leaves friend logged in, so the gift and the cup request go from friend
            // to me before my menu is opened.
            MakeFriends(me, friend);
            Assert.True(Call(h => RemoteClient.Instance.GiveEnergy(Id(me), h)).IsSuccess);
            Assert.True(Call(h => RemoteClient.Instance.RequestCash(Id(me), h)).IsSuccess);
            OpenNavigation(me);
            Send("NavigationPanel", "DisplayInformationPage");
        }

        [Fact]
        public void H4_AcceptATyreAndAnswerACupRequestOneByOne()
        {
            string me = NewAccount();
            string friend = NewAccount();
            GiftsFrom(friend, me);
            // Energy and cash are read from the server before either message is handled, to
            // compare after.
            int energy = Server.FindPlayer(me).Energy, cash = Server.FindPlayer(me).Cash, friendCash = Server.FindPlayer(friend).Cash;

            // The tyre message is accepted through its own button group component.
            SysInfoComponent tyre = WaitFor<SysInfoComponent>(r => r.MsgLabel.text.Contains("赠送给您1个轮胎"));
            Click(Group<SysInfoBtnGroup>(tyre.BtnGroup.gameObject), "OnClick");
            SeeText("领取成功!");
            SysInfoComponent cup = WaitFor<SysInfoComponent>(r => r.MsgLabel.text.Contains("向您请求了1个奖杯"));
            // Answering the cup request hands one cup from me to friend.
            Click(cup.BtnGroup, "OnClick");
            SeeText("赠送成功!");

            // One tyre adds 1 energy to me; the cup moves 1 cash from me to friend.
            Assert.Equal(energy + 1, Server.FindPlayer(me).Energy);
            Assert.Equal(cash - 1, Server.FindPlayer(me).Cash);
            Assert.Equal(friendCash + 1, Server.FindPlayer(friend).Cash);
            // Both handled messages leave the client's gift list empty.
            Assert.Empty(GlobalData.GiftList);
        }

        [Fact]
        public void H4_OneKeyAcceptsEveryTyreAndAnswersEveryRequest()
        {
            string me = NewAccount();
            string friend = NewAccount();
            GiftsFrom(friend, me);
            int energy = Server.FindPlayer(me).Energy, friendCash = Server.FindPlayer(friend).Cash;
            // Waits until at least one message row shows, so the list is loaded before the one-key
            // action.
            WaitFor<SysInfoComponent>(r => true);

            Send("SysInformationPanel", "OneKeyHandler");

            // Friend's cash rising by one shows the request was answered; the tyre's energy is
            // checked after that.
            Assert.True(RunUntil(() => Server.FindPlayer(friend).Cash == friendCash + 1));
            Assert.Equal(energy + 1, Server.FindPlayer(me).Energy);
            // Every message row disappears once all are handled.
            Assert.True(RunUntil(() => Find<SysInfoComponent>() == null));
        }

        // ---- I. world rank ----

        [Fact]
        public void I1_WorldRankShowsMyNeighbourhoodTheTopAndTheRules()
        {
            string me = EnterMenu();

            Send("MainPageHandler", "OnWorldRankBtnClick");
            // My own row is shown highlighted by its background.
            RankItem mine = WaitFor<RankItem>(r => r.LabelName.text == me);
            Assert.True(mine.Bg.gameObject.activeSelf);
            // No other row may show an active PK button while it is not challengeable.
            Assert.Null(Find<RankItem>(r => r.LabelName.text != me && r.BtnPkAvalilable.gameObject.activeSelf && !r.CanPk));

            // The top list ranks from 1 and offers no PK buttons at all.
            Send("RankContentPanel", "TabSelected 1.Button");
            Assert.True(RunUntil(() => Find<RankItem>(r => r.LabelRank.text == "1") != null));
            Assert.Null(Find<RankItem>(r => r.BtnPkAvalilable.gameObject.activeSelf));

            Send("RankContentPanel", "TabSelected 3.Button");
            // The rules tab gives 7 reputation points for a win, matching F5's reward.
            SeeText("胜利获得7点声望");
        }

        [Fact]
        public void H5_BuyCupsForAFriendCreditsTheFriend()
        {
            string friend = NewAccount();
            string me = NewAccount();
            MakeFriends(friend, me);
            // The platform is set before the menu loads, so the store opened below takes it into
            // account.
            GlobalData.PLATFORM = GlobalData.PlatformType.Default;
            int myCash = Server.FindPlayer(me).Cash, friendCash = Server.FindPlayer(friend).Cash;
            Load("Navigation");
            RaceScoreComponent row = RowOf(friend);

            Send("GiftPanelOperation", "DisplayPage2");
            Click(Group<GiftBtn>(row.GiftGameObject), "OnClick");
            SeeText("您确定要帮好友: " + friend + " 购买奖杯吗?");
            Ok();
            StoreItem item = WaitFor<StoreItem>(i => i.ItemID == "CASH-1");
            // The payment hook marks the order paid on the server, so the purchase completes
            // without a real payment.
            com.eldavio.payment.unityalipayplugin.Alipay.PayNext = o => Server.MarkOrderPaid(o);
            Click(item, "OnClick");
            Ok();
            SeeText("支付成功!");

            // Buying CASH-1 for a friend credits the friend with 60 cash and leaves my cash
            // unchanged.
            Assert.Equal(friendCash + 60, Server.FindPlayer(friend).Cash);
            Assert.Equal(myCash, Server.FindPlayer(me).Cash);
        }

        // ---- F. PK ----

        /// <summary>sender challenges receiver in the special car (score 100, 50 coins), receiver answers (score, 100 coins); receiver stays logged in.</summary>
        static int FinishedPk(string sender, string receiver, int receiverScore)
        {
            // MakeFriends leaves sender logged in, so the challenge is sent by sender in CAR-6
            // with score 100 and 50 coins.
            MakeFriends(receiver, sender);
            Race(100, 50, pkUserId: Id(receiver), car: "CAR-6");
            Login(receiver);
            Call(h => RemoteClient.Instance.QueryPkList(h));
            // Single demands exactly one challenge from this sender in the receiver's list, else
            // it throws.
            int pkId = GlobalData.PkInfoList.Single(p => p.Sender.UserId == Id(sender)).Id;
            // Answering as receiver leaves receiver logged in, as the summary promises.
            Race(receiverScore, 100, pkId: pkId);
            return pkId;
        }

        /// <summary>Opens a completed PK from the list and taps through; returns the sender's figure on the result page.</summary>
        static string ViewPk(int pkId)
        {
            Send("NavigationPanel", "DisplayPk1v1Page");
            PkInfoComponent row = WaitFor<PkInfoComponent>(r => r.PkId == pkId);
            // Only a completed PK is opened here.
            Assert.Equal(PkInfoComponent.PkStatus.Complete, row.CompPkStatus);
            Click(row.BtnGroup, "OnClick");
            // Opening it must not log an error mentioning the list's ItemHandlerDone handling.
            Assert.DoesNotContain(Engine.Errors, e => e.Contains("ItemHandlerDone"));
            // The left player's sprite shows the sender's car, which is returned to the caller.
            string figure = WaitFor<PKPageHandler>(x => true).LeftPlayer.PlayerImg.spriteName;
            // Tapping through closes the result page and returns to the list.
            Click(WaitFor<PressAnyKey>(k => true), "OnClick");
            return figure;
        }

        [Fact]
        public void F3_TheWinnerFetchesTheRewardAndTheLosersReadClosesThePk()
        {
            string sender = NewAccount();
            string receiver = NewAccount();
            // A receiver score of 200 beats the sender's 100, so receiver wins.
            int pkId = FinishedPk(sender, receiver, 200);
            int coin = Server.FindPlayer(receiver).Coin;
            Load("Navigation");

            Assert.Equal("CAR-6", ViewPk(pkId));
            // The winner's reward is 20 coins, shown on the result and credited on the server.
            SeeText("共计20枚金币");
            Assert.True(RunUntil(() => Server.FindPlayer(receiver).Coin == coin + 20));

            // The loser opens the same PK; afterwards the PK list panel is back.
            OpenNavigation(sender);
            ViewPk(pkId);
            Assert.True(RunUntil(() => Find<PkInformationPanel>() != null));
            Login(sender);
            Call(h => RemoteClient.Instance.QueryPkList(h));
            // Once both sides have viewed it, the PK leaves the sender's list.
            Assert.DoesNotContain(GlobalData.PkInfoList, p => p.Id == pkId);
        }

        [Fact]
        public void F3_AHandledPkLeavesTheListAfterThePkTabIsShownAgain()
        {
            string receiver = NewAccount();
            // Two different senders give the receiver two completed PKs, one row at y 118 and one
            // below it.
            FinishedPk(NewAccount(), receiver, 200);
            FinishedPk(NewAccount(), receiver, 200);
            Load("Navigation");
            Send("NavigationPanel", "DisplayInformationPage");
            Send("InformationPage", "TabSelected ButtonPkInfo");
            // Waiting for a row below 118 ensures both rows are laid out.
            WaitFor<PkInfoComponent>(r => r.transform.localPosition.y < 118);
            // Switching tabs away and back rebuilds the PK rows before one is handled.
            Send("InformationPage", "TabSelected ButtonSysInfo");
            Send("InformationPage", "TabSelected ButtonPkInfo");
            PkInfoComponent lower = WaitFor<PkInfoComponent>(r => r.transform.localPosition.y < 118);
            PkInfoComponent upper = Find<PkInfoComponent>(r => r.transform.localPosition.y == 118);

            // Handling the lower row removes it, and the upper row keeps its place at 118.
            Send("PkInformationPanel", "ItemHandlerDone " + lower.PkId);

            Assert.Null(Find<PkInfoComponent>(r => r.PkId == lower.PkId));
            Assert.Equal(118, upper.transform.localPosition.y);
        }

        [Fact]
        public void F5_ARankPlayerWithinReachIsChallengedInARaceAndBeaten()
        {
            string other = NewAccount();
            GuidesDone();
            string me = EnterMenu();
            Send("MainPageHandler", "OnWorldRankBtnClick");
            // The rank number of the challengeable row above is kept, as the winner takes it over.
            RankItem above = WaitFor<RankItem>(r => r.CanPk && r.LabelName.text == other);
            string sn = above.LabelRank.text;

            Click(above, "OnPkBtnClick");
            WaitFor<PkPlayerInfo>(p => p.PlayerName.text == other);
            // The rank popup closes once the challenge screen shows the opponent.
            Assert.True(RunUntil(() => Find<PopupWindowWorldRank>() == null));
            // The start message is sent twice, as in the other races that begin from the car list.
            Send("CarListSelection", "OnStartBtnClick");
            Send("CarListSelection", "OnStartBtnClick");
            Assert.True(RunUntil(() => Application.loadedLevelName == "GamePage" && GlobalData.getRoundData() != null));
            // Drives the race to its end.
            RaceTests.DriveToTheEnd();
            Send("DailyTask", "OnOkBtnClick");

            // The win message names the opponent's rank, the opponent and the 7 reputation points
            // earned.
            SeeText("恭喜!\n你挑战世界排名第[ffff00]" + sn + "[-]的[00ff00]" + other + "[-]成功\n你获得[ffff00]7[-]点声望");
            Assert.True(Call(h => RemoteClient.Instance.RankActivityMyRanks(10, h)).IsSuccess);
            DataObj.RankUserObj mine = GlobalData.RankActivity.MyRanksList.Single(r => r.Name == me);
            Assert.Equal(sn, mine.Sn.ToString());
            Assert.Equal(7, mine.Repute);
        }

        /// <summary>The race's end (issue 6 drives the race itself): finishRace2, the daily task, then OK on the result window.</summary>
        static void EndRaceAndOk()
        {
            // Any player car in the scene will do.
            var car = WaitFor<CarControl.PlayerControler>(x => true);
            // EndGame is private, so reflection calls it to end the race at once.
            car.GetType().GetMethod("EndGame", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(car, null);
            WaitFor<DailyTask>(x => true);
            Send("DailyTask", "OnOkBtnClick");
            // The result window gets one frame to set itself up before its OK is sent.
            WaitFor<RoundResultWindow>(x => true);
            Engine.Step();
            Send("RoundResultWindow", "OnOkBtnClick");
        }

        [Fact]
        public void F1_ChallengeAFriendRaceAndSeeThePendingPk()
        {
            string friend = NewAccount();
            string me = NewAccount();
            MakeFriends(friend, me);
            // These calls run as me, whom MakeFriends left logged in; Login then reloads my data
            // before the menu opens.
            Charge("CASH-3");
            Assert.True(Call(h => RemoteClient.Instance.FetchPaymentGiftReward("PAYMENTGIFT-2", h)).IsSuccess);
            Assert.True(Call(h => RemoteClient.Instance.StartRace("CAR-6", h)).IsSuccess);
            Login(me);
            Load("Navigation");

            PKBtnGroup pk = Group<PKBtnGroup>(RowOf(friend).PkGameObject);
            Assert.Equal(PKBtnGroup.PKStatus.FriendOn, pk.Status);
            Click(pk, "OnClick");
            CarListSelection cars = WaitFor<CarListSelection>(c => true);
            WaitFor<PkPlayerInfo>(p => p.PlayerName.text == friend);
            Assert.True(cars.StartChallengeBtn.activeSelf);
            // Starting a challenge race costs 1 energy, checked against this reading.
            int energy = Server.FindPlayer(me).Energy;

            Send("CarListSelection", "OnStartBtnClick");
            Send("CarListSelection", "OnStartBtnClick");

            Assert.True(RunUntil(() => Application.loadedLevelName == "GamePage" && Server.FindPlayer(me).Energy == energy - 1));
            // The challenged friend's id is kept for the race.
            Assert.Equal(Id(friend), GlobalData.PkFriendId);
            PKPageHandler ready = WaitFor<PKPageHandler>(x => true);
            // The challenger shows on the left of the ready page.
            Assert.Equal(me, ready.LeftPlayer.PlayerNameLabel.text);

            EndRaceAndOk();
            // After the race the pending page shows the navigation buttons, with the friend on the
            // right.
            PKPageHandler pending = WaitFor<PKPageHandler>(x => x.NavigationBtnGroup.activeSelf && x.RightPlayer.PlayerNameLabel.text == friend);
            Assert.Equal("CAR-6", pending.LeftPlayer.PlayerImg.spriteName);
            Login(friend);
            Call(h => RemoteClient.Instance.QueryPkList(h));
            // The friend's list holds my challenge, still incomplete.
            Assert.Contains(GlobalData.PkInfoList, p => p.Sender.UserId == Id(me) && !p.IsComplete);
        }

        [Fact]
        public void F2_AcceptAChallengeRaceAndSeeTheResult()
        {
            string me = NewAccount();
            string sender = NewAccount();
            // MakeFriends leaves sender logged in, so the race sends sender's challenge to me.
            MakeFriends(me, sender);
            Race(100, 50, pkUserId: Id(me));
            OpenNavigation(me);
            Send("NavigationPanel", "DisplayInformationPage");

            Send("InformationPage", "TabSelected ButtonPkInfo");
            // An incoming challenge shows in the request state.
            PkInfoComponent row = WaitFor<PkInfoComponent>(r => r.CompPkStatus == PkInfoComponent.PkStatus.Request);
            Click(row.BtnGroup, "OnClick");
            SeeText("您确定要接受" + sender + "的挑战吗?");
            Ok();
            WaitFor<PkPlayerInfo>(p => p.PlayerName.text == sender);
            Send("CarListSelection", "OnStartBtnClick");
            Send("CarListSelection", "OnStartBtnClick");

            Assert.True(RunUntil(() => Application.loadedLevelName == "GamePage"));
            PKPageHandler ready = WaitFor<PKPageHandler>(x => true);
            Assert.Equal(sender, ready.LeftPlayer.PlayerNameLabel.text);
            Assert.Equal(me, ready.RightPlayer.PlayerNameLabel.text);
            // The race's round data carries the id of the challenge being answered.
            Assert.True(RunUntil(() => GlobalData.getRoundData() != null && GlobalData.getRoundData().pkId == row.PkId));

            EndRaceAndOk();
            // The result page shows a victory or a failure icon for the left player.
            PKPageHandler result = WaitFor<PKPageHandler>(x => x.LeftPlayer.VictoryIconSprite.gameObject.activeSelf || x.LeftPlayer.FailureIconSprite.gameObject.activeSelf);
            Assert.Equal(sender, result.LeftPlayer.PlayerNameLabel.text);
            Login(sender);
            Call(h => RemoteClient.Instance.QueryPkList(h));
            // The challenge is complete when seen from the sender's side.
            Assert.True(GlobalData.PkInfoList.Single(p => p.Id == row.PkId).IsComplete);
        }

        [Fact]
        public void F2_PkListIsOrderedByTheOpponentsBestScore()
        {
            string me = NewAccount();
            string[] friends = new string[4];
            for (int i = 0; i < friends.Length; i++)
            {
                friends[i] = NewAccount();
                // Friend i gets best score (i + 1) * 100, so the four scores run 100, 200, 300,
                // 400.
                FinishRace(0, (i + 1) * 100, 100);
                // MakeFriends leaves me logged in, so each challenge is sent by me.
                MakeFriends(friends[i], me);
                Race(100, 50, pkUserId: Id(friends[i]));
            }
            Call(h => RemoteClient.Instance.QueryPkList(h));
            // The list comes back in the friends' creation order, which is ascending by best
            // score.
            Assert.Equal(friends.Select(Id), GlobalData.PkInfoList.Select(p => p.Receiver.UserId));
        }

        [Fact]
        public void AFriendWithPkOffOrAPendingChallengeCannotBeChallenged()
        {
            string closed = NewAccount();
            // The account just created turns its PK off before any friendship exists.
            Assert.True(Call(h => RemoteClient.Instance.SetIsOpenPk(false, h)).IsSuccess);
            string challenged = NewAccount();
            string me = NewAccount();
            MakeFriends(closed, me);
            MakeFriends(challenged, me);
            // me sends challenged a challenge that stays pending.
            Race(100, 10, pkUserId: Id(challenged));
            Load("Navigation");

            Assert.Equal(PKBtnGroup.PKStatus.FriendOff, Group<PKBtnGroup>(RowOf(closed).PkGameObject).Status);
            PKBtnGroup pending = Group<PKBtnGroup>(RowOf(challenged).PkGameObject);
            // A pending challenge disables the PK button just as PK turned off does.
            Assert.Equal(PKBtnGroup.PKStatus.FriendOff, pending.Status);
            Click(pending, "OnClick");
            // Clicking a disabled PK button opens no car selection.
            Assert.Null(Find<CarListSelection>());
        }
    }
}
