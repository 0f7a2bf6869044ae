using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Navigation scene's menu jobs (B: pages and title bar, C: cars and drivers, D: store), played
    /// by a new player on the game server stand-in.
    /// </summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Login name of the player under test; Me looks it up, so it must be set before Me is
        /// read.
        /// </summary>
        string user;

        /// <summary>A new player enters the menu scene.</summary>
        void Enter()
        {
            user = EnterMenu();
            // Load only runs half a second, so this waits for both the panel singleton and the
            // main page before any Send targets them.
            Assert.True(RunUntil(() => NavigationPanel.Instance != null && Find<MainPageHandler>() != null));
        }

        /// <summary>
        /// Calls FindPlayer on every access, so a RunUntil condition using Me checks the server's
        /// current numbers on each poll.
        /// </summary>
        GameServer.PlayerState Me => Server.FindPlayer(user);

        static T Get<T>(System.Func<T, bool> which) where T : Component
        {
            // A null which matches any component, as in Find.
            T found = Find(which);
            // A missing component fails the test with the whole screen text attached.
            Assert.True(found != null, "no such " + typeof(T).Name + "\n" + Screen());
            return found;
        }

        /// <summary>The title bar shows the server's cups and coins.</summary>
        void AssertTitle()
        {
            // Cash is what the title bar calls cups. The wait uses RunUntil's default limit, and
            // on failure the message shows the labels as cup/coin.
            Assert.True(RunUntil(() => NavigationPanel.Instance.titlePanel.CoinLabel.text == Me.Coin.ToString()
                && NavigationPanel.Instance.titlePanel.CupLabel.text == Me.Cash.ToString()),
                "title " + NavigationPanel.Instance.titlePanel.CupLabel.text + "/" + NavigationPanel.Instance.titlePanel.CoinLabel.text);
        }

        /// <summary>Upgrades acceleration, max speed and oil three times each.</summary>
        void MaxEveryOption(UpgradePanel panel)
        {
            // Three options with three clicks each make nine upgrades in all.
            foreach (string option in new[] { "UpgradeCarAccelerate", "UpgradeCarMaxSpeed", "UpgradeCarOilVolume" })
            {
                for (int i = 0; i < 3; i++)
                {
                    // The coin total is taken before the click so the wait can tell that this
                    // upgrade was charged.
                    int coin = Me.Coin;
                    Click(panel, option);
                    // The wait needs the server to have charged the upgrade and the client's
                    // GlobalData coin count to match it, so the next click starts from synced
                    // money.
                    Assert.True(RunUntil(() => Me.Coin < coin && GlobalData.Player.coin == Me.Coin));
                    // One more frame lets the panel redraw after the reply before the next click.
                    Engine.Step();
                }
            }
        }

        // ---- B: pages, title bar, user info ----

        [Fact]
        public void B1_MenuButtonsSwitchPagesAndDropPopups()
        {
            Enter();
            // Each step also checks that the page shown before it is gone. The store page replaces
            // the car list, and the driver page also closes the buying window opened from the
            // title bar.
            Send("MainPageHandler", "OnStartBtnClick");
            Assert.NotNull(Find<CarListSelection>());
            Send("NavigationPanel", "DisplayStorePage");
            Assert.NotNull(Find<ToolsPanel>());
            Assert.Null(Find<CarListSelection>());
            Send("TitlePanel", "AddCoinBtnClicked");
            Assert.NotNull(Find<WindowStoreBuying>());
            Send("NavigationPanel", "DisplayDriverPage");
            Assert.NotNull(Find<DriverListPanel>());
            Assert.Null(Find<WindowStoreBuying>());
            Assert.Null(Find<ToolsPanel>());
            Send("TitlePanel", "GoHome");
            Assert.NotNull(Find<MainPageHandler>());
            Assert.Null(Find<DriverListPanel>());
        }

        [Fact]
        public void B2_TitleBarShowsServerMoneyTyresAndBadges()
        {
            // The user is created first, and the two later accounts send it friend requests.
            user = NewAccount();
            string asker = NewAccount();
            // NewAccount leaves the new account logged in, so this request goes from asker to the
            // user.
            Assert.True(Call(h => RemoteClient.Instance.AddFriend(Me.Id, h)).IsSuccess);
            string giver = NewAccount();
            Assert.True(Call(h => RemoteClient.Instance.AddFriend(Me.Id, h)).IsSuccess);
            Login(user);
            // The user adds giver back, so only giver's friendship is mutual and asker's stays a
            // request.
            Assert.True(Call(h => RemoteClient.Instance.AddFriend(Server.FindPlayer(giver).Id, h)).IsSuccess);
            Login(giver);
            // Giver, now a friend, gives the user energy before the user logs in again.
            Assert.True(Call(h => RemoteClient.Instance.GiveEnergy(Me.Id, h)).IsSuccess);
            Login(user);
            Load("Navigation");
            var nav = NavigationPanel.Instance;
            // The badge starts active, so the wait is for its count.
            Assert.True(RunUntil(() => nav.infoBtn.transform.Find("Tips").GetComponent<TipMsgComponent>().MsgLabel.text == "1"));
            // Both badges must be visible as well as showing a count of 1.
            Assert.True(nav.infoBtn.transform.Find("Tips").gameObject.activeSelf);
            Assert.Equal("1", nav.friendBtn.transform.Find("Tips").GetComponent<TipMsgComponent>().MsgLabel.text);
            Assert.True(nav.friendBtn.transform.Find("Tips").gameObject.activeSelf);
            AssertTitle();
            Load("Navigation");
            // FindObjectsOfTypeAll includes inactive objects, so Single also proves that a second
            // load leaves exactly one TimeDown.
            Assert.Equal("X6", ((TimeDown)Assert.Single(Resources.FindObjectsOfTypeAll(typeof(TimeDown)))).GetComponent<UILabel>().text);
        }

        [Fact]
        public void B3_UserInfoPageShowsThePlayer()
        {
            Enter();
            // Adds 100 coins and a distance of 1234 to the player's record.
            FinishRace(100, 0, 1234);
            Send("NavigationPanel", "DisplayUserInfoPage");
            var page = Find<UserInfoPage>();
            Assert.Equal("游戏Id: " + Me.Id, page.LabelGameId.text);
            Assert.Equal("玩家昵称: " + Me.Name, page.LabelPlayerName.text);
            // The id and name are read at once, but the total distance is waited for.
            Assert.True(RunUntil(() => page.LabelTotalDistance.text == "累计赛车距离: 1234"));
        }

        // ---- C: cars and drivers ----

        [Fact]
        public void C1_BrowseOwnedCarsAndCarsForSale()
        {
            Enter();
            Send("MainPageHandler", "OnStartBtnClick");
            var page = Find<CarListSelection>();
            Assert.True(page.StartNormalBtn.activeInHierarchy);
            // The scroll child count before switching tabs must match the count on the store tab.
            int points = page.ScollPanel.transform.childCount;
            Click(page.tabBtnColl.transform.Find("StoreBtnTab"), "OnClick");
            Assert.Equal(points, page.ScollPanel.transform.childCount);
            // On the store tab neither the start button nor the upgrade button may show.
            Assert.False(page.StartNormalBtn.activeInHierarchy || page.openUpgradeCarPanelBtn.gameObject.activeInHierarchy);
            // The first car for sale is priced in coins at 20000. After the right arrow the next
            // one costs 60 and shows the cup (Cash) icon.
            Assert.Equal("20000", page.unLockCarBtn.GetComponent<UnlockCarBtn>().MoneyNum.text);
            Assert.True(page.unLockCarBtn.GetComponent<UnlockCarBtn>().CoinIcon.gameObject.activeSelf);
            Send("CarListSelection", "OnRightClick");
            Assert.Equal("60", page.unLockCarBtn.GetComponent<UnlockCarBtn>().MoneyNum.text);
            Assert.True(page.unLockCarBtn.GetComponent<UnlockCarBtn>().CashIcon.gameObject.activeSelf);
        }

        [Fact]
        public void C1_AnObjectWithFetchCurrentCarShowsThePlayersCar()
        {
            Enter();
            // A bare object with FetchCurrentCar gets the player's car as a child after one frame;
            // Unity names the instantiated copy with "(Clone)".
            var anchor = new GameObject("CarAnchor").AddComponent<FetchCurrentCar>();
            Engine.Step();
            Assert.NotNull(anchor.transform.Find("CAR-1(Clone)"));
        }

        [Fact]
        public void C2_BuyACarWithCoins()
        {
            Enter();
            // A new player starts with 5000 coins (C3: 5000 − 1500 = 3500). With 20000 more that
            // makes 25000, and the 20000 car leaves 5000.
            FinishRace(20000, 0, 0);
            Send("MainPageHandler", "OnStartBtnClick");
            var page = Find<CarListSelection>();
            Click(page.tabBtnColl.transform.Find("StoreBtnTab"), "OnClick");
            Send("CarListSelection", "BuyCar");
            Assert.True(RunUntil(() => Me.Cars.ContainsKey("CAR-2")));
            Assert.Equal(5000, Me.Coin);
            AssertTitle();
            Assert.True(RunUntil(() => page.StartNormalBtn.activeInHierarchy));
            // Buying the car also makes it the player's last-used car on the client.
            Assert.Equal("CAR-2", GlobalData.Player.lastCarId);
        }

        [Fact]
        public void C3_UpgradeAcceleration()
        {
            Enter();
            Send("MainPageHandler", "OnStartBtnClick");
            // Selecting the current car opens its upgrade panel.
            Send("SelectionButton", "OnSelected");
            var panel = Find<UpgradePanel>();
            // The first acceleration step costs 1500 and the next 2000, so one upgrade takes the
            // player from 5000 to 3500 coins.
            Assert.Equal("1500", panel.AcceleratePanel._coinNum.text);
            Send("UpgradePanel", "UpgradeCarAccelerate");
            Assert.True(RunUntil(() => panel.AcceleratePanel._coinNum.text == "2000"));
            Assert.Equal(3500, Me.Coin);
            AssertTitle();
        }

        [Fact]
        public void C4_UpgradeTheCarLevelWhenEveryOptionIsMaxed()
        {
            Enter();
            FinishRace(20000, 0, 0);
            Send("MainPageHandler", "OnStartBtnClick");
            var page = Find<CarListSelection>();
            Send("SelectionButton", "OnSelected");
            var panel = Find<UpgradePanel>();
            MaxEveryOption(panel);
            // No label on screen may read -1 once every option is maxed.
            Assert.DoesNotContain(": -1", Screen());
            // The level-up button shows only after all nine upgrades (compare 755, where it is
            // hidden before them).
            Assert.True(page.UpgradeCarLvBtn.activeInHierarchy);
            Send("CarListSelection", "UpgradeCarLevel");
            SeeText("碉堡了,我的赛车又升级啦！\n要和好友分享这开心一刻吗?");
            Assert.Equal(2, (int)Me.Cars["CAR-1"]["level"]);
            // 5000 + 20000 = 25000, minus 18900 for the nine option upgrades and 5000 for the
            // level-up, leaves 1100.
            Assert.Equal(25000 - 18900 - 5000, Me.Coin);
            AssertTitle();
        }

        [Fact]
        public void C5_HireADriver()
        {
            Enter();
            Send("NavigationPanel", "DisplayDriverPage");
            Assert.True(RunUntil(() => Find<DriverInfoComponent>() != null));
            // 小美 is DRV-2, and hiring her spends all 20 cups a new player has (see 745), leaving
            // 0.
            Click(Get<DriverInfoComponent>(d => d.driverName.text == "小美"), "OnUnlockBtnClick");
            SeeText("雇佣成功");
            Assert.Contains("DRV-2", Me.DriverIds);
            Assert.Equal(0, Me.Cash);
            AssertTitle();
        }

        [Fact]
        public void C6_ChangeTheWorkingDriver()
        {
            Enter();
            // The hire is done through RemoteClient so the page opens with both drivers owned.
            Assert.True(Call(h => RemoteClient.Instance.BuyDriver("DRV-2", h)).IsSuccess);
            Send("NavigationPanel", "DisplayDriverPage");
            Assert.True(RunUntil(() => Find<DriverInfoComponent>() != null));
            var first = Get<DriverInfoComponent>(d => d.driverName.text == "阿杰");
            var second = Get<DriverInfoComponent>(d => d.driverName.text == "小美");
            // Making the second driver the working one must flip the first to free, both on the
            // server (currDriverId) and on the page.
            Click(second, "OnFreeBtnClick");
            Assert.True(RunUntil(() => second.driverWorkingBtn.gameObject.activeSelf));
            Assert.Equal("DRV-2", (string)Me.Data["currDriverId"]);
            Assert.True(first.driverFreeBtn.gameObject.activeSelf);
            Assert.False(first.driverWorkingBtn.gameObject.activeSelf);
            // The menu's driver button uses the working driver's id as its sprite name.
            Assert.Equal("DRV-2", NavigationPanel.Instance.driverBtn.GetComponent<DriverBgHandler>().BgSprite.spriteName);
        }

        // ---- D: store ----

        [Fact]
        public void D1_BuyAToolOnTheStorePage()
        {
            Enter();
            Send("NavigationPanel", "DisplayStorePage");
            Send("ToolsPanel", "OnBuyBtnClicked");
            SeeText("购买成功!");
            // One ITEM-1 costs 500 coins: 5000 − 500 = 4500. Its store button then shows a count
            // of 1.
            Assert.Equal(1, Me.Items["ITEM-1"]);
            Assert.Equal(4500, Me.Coin);
            AssertTitle();
            Assert.Equal("1", Get<ToolsInfoBtn>(b => b.ItemId == "ITEM-1").numComp.text);
        }

        [Fact]
        public void D2_BuyAToolBeforeARace()
        {
            Enter();
            Send("MainPageHandler", "OnStartBtnClick");
            // The start button on the car list opens the pre-race tool store.
            Send("CarListSelection", "OnStartBtnClick");
            Assert.True(RunUntil(() => Find<StoreToolItem>() != null));
            // The null check skips items without info, since GetValue is called on it.
            var item = Get<StoreToolItem>(i => i.ItemInfo != null && i.ItemInfo.GetValue<string>("id") == "ITEM-2");
            Click(item, "OnBuyBtnClick");
            SeeText("购买成功!");
            Assert.Equal(1, Me.Items["ITEM-2"]);
            Assert.Equal("1", item.LabelNum.text);
            Assert.True(item.GoNum.activeSelf);
            AssertTitle();
        }

        [Fact]
        public void D3_StoreBuyingWindowBuysTyres()
        {
            Enter();
            Send("TitlePanel", "AddTyreBtnClick");
            Assert.True(RunUntil(() => Find<StoreBuyingItem>() != null));
            Assert.Equal("购买轮胎", Find<StoreContent>().LabelTitle.text);
            Click(Find<StoreBuyingItem>(), "OnClick");
            // Two tyres cost 2 cups: Cash goes from 20 to 18 and Energy from 6 to 8.
            SeeText("你确定要购买2个轮胎吗？");
            Ok();
            SeeText("购买成功!");
            Assert.Equal(18, Me.Cash);
            Assert.Equal(8, Me.Energy);
            AssertTitle();
        }

        [Fact]
        public void D4_BuyTyresFromTheMainPage()
        {
            Enter();
            Send("MainPageHandler", "OnBuyTyreBtnClick");
            Assert.True(RunUntil(() => Find<StoreItem>() != null));
            Click(Get<StoreItem>(i => i.ItemID == "TYRE-1"), "OnClick");
            SeeText("你确定要购买这组轮胎吗？");
            Ok();
            SeeText("购买成功!");
            Assert.Equal(18, Me.Cash);
            Assert.Equal(8, Me.Energy);
            AssertTitle();
        }

        [Fact]
        public void D5_ExchangeCupsForCoins()
        {
            Enter();
            Send("NavigationPanel", "DisplayStorePage");
            // The coin-exchange tool opens a store list holding the COIN-1 offer.
            Click(Get<ToolsInfoBtn>(b => b.ItemId == ItemConfig.ITEM_ID_COINEXCHANGE), "OnClick");
            Assert.True(RunUntil(() => Find<StoreItem>() != null));
            Click(Get<StoreItem>(i => i.ItemID == "COIN-1"), "OnClick");
            SeeText("您确定要兑换这组金币吗？");
            Ok();
            SeeText("购买成功!");
            // COIN-1 costs 5 cups and gives 5000 coins: 20 → 15 cups and 5000 → 10000 coins.
            Assert.Equal(15, Me.Cash);
            Assert.Equal(10000, Me.Coin);
            AssertTitle();
        }

        [Fact]
        public void D6_BuyAnActivityBundle()
        {
            Enter();
            // The bundle costs more cups than a new player has, so a cup pack is paid through the
            // order path first.
            Charge("CASH-A1");
            Send("SelectPageHandler", "OnActivityBtnClick");
            Click(Get<ActivityItem>(a => a.ActivityId == "ACTIVITY-1"), "OnClick");
            SeeText("您确定要购买这组礼包吗?");
            Ok();
            SeeText("购买新手礼包成功");
            Assert.Equal(370, Me.Cash);
            // The one bundle grants a car, a driver and an item together.
            Assert.True(Me.Cars.ContainsKey("CAR-2"));
            Assert.Contains("DRV-2", Me.DriverIds);
            Assert.Equal(1, Me.Items["ITEM-1"]);
            AssertTitle();
        }

        [Fact]
        public void D7_ExchangeSnsPointsForAnItem()
        {
            // Both friends are created before Enter, so the user is the account logged in when the
            // loop starts.
            string[] friends = { NewAccount(), NewAccount() };
            Enter();
            foreach (string friend in friends)
            {
                string id = Server.FindPlayer(friend).Id;
                // The friend asks and the user accepts and gives energy, so each friendship is
                // mutual before the gift.
                Login(friend);
                Assert.True(Call(h => RemoteClient.Instance.AddFriend(Me.Id, h)).IsSuccess);
                Login(user);
                Assert.True(Call(h => RemoteClient.Instance.AddFriend(id, h)).IsSuccess);
                Assert.True(Call(h => RemoteClient.Instance.GiveEnergy(id, h)).IsSuccess);
            }
            // Two gifts give 20 points, that is 10 per gift.
            Assert.Equal(20, Me.SnsPoint);
            Send("NavigationPanel", "DisplayInteractiveWindow");
            Click(Get<TabButton>(t => t.name == "ButtonInteract"), "OnClick");
            SeeText("当前累计积分为: 20");
            Click(Get<GiftComp>(g => g.LabelInfo.text == "起步加速x1"), "OnClick");
            SeeText("兑换成功");
            // 起步加速x1 costs all 20 points and gives one ITEM-2, and the page redraws its total as
            // 0.
            Assert.Equal(0, Me.SnsPoint);
            Assert.Equal(1, Me.Items["ITEM-2"]);
            SeeText("当前累计积分为: 0");
        }

        // ---- the rules the jobs rest on ----

        [Fact]
        public void TyreCountdownRunsAtZeroTyresAndAddsOneWhenItEnds()
        {
            Enter();
            // Six races use up the six tyres a new player has (B2's X6), leaving zero, at which
            // point the countdown label appears.
            for (int i = 0; i < 6; i++)
            {
                Assert.True(Call(h => RemoteClient.Instance.StartRace("CAR-1", h)).IsSuccess);
            }
            var label = Find<TimeDown>().GetComponent<UILabel>();
            // The countdown may still read 10:00 or have ticked into 09:xx.
            Assert.True(RunUntil(() => label.text.StartsWith("09:") || label.text == "10:00"), label.text);
            try
            {
                // Ten minutes of server time pass, then a server call follows. Within 3 seconds
                // the label must read X1, one tyre added.
                Server.ClockShift = System.TimeSpan.FromSeconds(600);
                Call(h => RemoteClient.Instance.QueryGiftList(h));
                Assert.True(RunUntil(() => label.text == "X1", 3), label.text);
            }
            finally
            {
                // The shift is undone even if the asserts fail.
                Server.ClockShift = System.TimeSpan.Zero;
            }
        }

        [Fact]
        public void CarPurchaseShortOfMoneyIsRefusedOnTheClient()
        {
            Enter();
            Send("MainPageHandler", "OnStartBtnClick");
            var page = Find<CarListSelection>();
            Click(page.tabBtnColl.transform.Find("StoreBtnTab"), "OnClick");
            // 5000 coins cannot buy the 20000 car and 20 cups cannot buy the 60 one. The server
            // record must stay unchanged, so both refusals come from the client.
            Send("CarListSelection", "BuyCar");
            SeeText("金币不足");
            Send("CarListSelection", "OnRightClick");
            Send("CarListSelection", "BuyCar");
            SeeText("奖杯不足");
            Assert.Single(Me.Cars);
            Assert.Equal(5000, Me.Coin);
            Assert.Equal(20, Me.Cash);
        }

        [Fact]
        public void CarLevelUpShortOfCoinsIsRefused()
        {
            Enter();
            // 5000 + 18000 = 23000 covers the 18900 for all options, but the remaining 4100 is
            // short of the 5000 level-up.
            FinishRace(18000, 0, 0);
            Send("MainPageHandler", "OnStartBtnClick");
            var page = Find<CarListSelection>();
            Assert.False(page.UpgradeCarLvBtn.activeInHierarchy);
            Send("SelectionButton", "OnSelected");
            var panel = Find<UpgradePanel>();
            MaxEveryOption(panel);
            // Once maxed, the acceleration panel shows its cannot-upgrade pane.
            Assert.True(panel.AcceleratePanel.cannotUpgradePane.activeSelf);
            Send("CarListSelection", "UpgradeCarLevel");
            SeeText("金币不足");
            // The refused level-up leaves the car at level 1 on the server.
            Assert.Equal(1, (int)Me.Cars["CAR-1"]["level"]);
        }

        [Fact]
        public void ShortOfCupsTheStoreWindowOffersTheCupTab()
        {
            Enter();
            // Hiring DRV-2 spends all 20 cups, so the tyre purchase below cannot be paid.
            Assert.True(Call(h => RemoteClient.Instance.BuyDriver("DRV-2", h)).IsSuccess);
            Send("TitlePanel", "AddTyreBtnClick");
            Assert.True(RunUntil(() => Find<StoreBuyingItem>() != null));
            Click(Find<StoreBuyingItem>(), "OnClick");
            // The first Ok confirms the tyre purchase and the second accepts the offer to buy
            // cups, which switches the window to its cup tab. Energy stays at 6.
            Ok();
            SeeText("奖杯不足，是否购买?");
            Ok();
            var content = Find<StoreContent>();
            Assert.Equal("购买奖杯", content.LabelTitle.text);
            Assert.True(content.GoCupPage.activeSelf);
            Assert.Equal(6, Me.Energy);
        }

        [Fact]
        public void ShortOfCupsTheTyrePopupClosesAndOffersCups()
        {
            Enter();
            Send("MainPageHandler", "OnBuyTyreBtnClick");
            Assert.True(RunUntil(() => Find<StoreItem>() != null));
            // TYRE-6 costs more than 20 cups. The tyre popup must close before the cup offer is
            // accepted, and the player's cups must not change.
            Click(Get<StoreItem>(i => i.ItemID == "TYRE-6"), "OnClick");
            Ok();
            SeeText("奖杯不足，是否购买?");
            Assert.True(RunUntil(() => Find<PopupWindowTyre>() == null));
            Ok();
            Assert.True(RunUntil(() => Find<PopupWindowBuyCup>() != null));
            Assert.Equal(20, Me.Cash);
        }

        [Fact]
        public void ActivityBundleChecksCupsAndNamesWhatIsOwned()
        {
            Enter();
            Send("SelectPageHandler", "OnActivityBtnClick");
            Click(Get<ActivityItem>(a => a.ActivityId == "ACTIVITY-1"), "OnClick");
            // 20 cups fall short of the bundle. After a paid pack and a hire, the confirmation
            // names the driver already owned.
            SeeText("您的金杯不足");
            Charge("CASH-A1");
            Assert.True(Call(h => RemoteClient.Instance.BuyDriver("DRV-2", h)).IsSuccess);
            Click(Get<ActivityItem>(a => a.ActivityId == "ACTIVITY-1"), "OnClick");
            SeeText("您的司机: 小美已经购买，是否继续购买这组礼包？");
        }

        [Fact]
        public void SnsPointsShortOrTheExchangeTabIsNotOpenYet()
        {
            Enter();
            Send("NavigationPanel", "DisplayInteractiveWindow");
            Click(Get<TabButton>(t => t.name == "ButtonInteract"), "OnClick");
            // With no points the exchange is refused. The exchange tab only shows a not-yet-open
            // notice, though its panel exists, and no ITEM-2 is granted.
            Click(Get<GiftComp>(g => g.LabelInfo.text == "起步加速x1"), "OnClick");
            SeeText("积分不够!可通过赠送好友轮胎获得!");
            Click(Get<TabButton>(t => t.name == "ButtonGiftExchange"), "OnClick");
            SeeText("功能即将开放");
            Assert.NotNull(Find<GiftExchangePanel>());
            Assert.False(Me.Items.ContainsKey("ITEM-2"));
        }
    }
}
