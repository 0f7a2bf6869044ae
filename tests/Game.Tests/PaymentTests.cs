/*
 * Drives the game through its entry scenes, menu and payment windows with simulated messages, then
 * checks the result on screen and in the test server's player records. Sign-in checks load an
 * entry scene, wait for the Navigation scene and compare the player's id with the server record
 * named by a platform prefix plus the local user name. Payment checks usually buy once with no
 * payer installed and expect nothing credited. They then install a PayNext callback on that
 * platform's channel that marks the order paid on the server, buy again and expect the cups.
 * GlobalData.PLATFORM, the server's Unreachable flag and the PayNext hooks are static and are
 * shared between the tests.
 */
using System;
using BillingSdk;
using Common;
using UnityEngine;
using Xunit;
using AlipayPlugin = com.eldavio.payment.unityalipayplugin.Alipay;
using QihooPlugin = com.eldavio.qihoo.Qihoo360Api;

namespace Game.Tests
{
    /// <summary>Issue 7: platform sign-in, payment, share and the platform centre.</summary>
    public class PaymentTests : GameTest
    {
        /// <summary>
        /// Sign-in ids are built from this, e.g. "pp:" + LocalUser, so the expected server record
        /// can be named without reading it from the game.
        /// </summary>
        static readonly string LocalUser = Environment.UserName;

        static bool InScene(string scene)
        {
            // loadedLevelName holds the name of the last loaded scene, so this turns true only
            // once a scene switch has completed.
            return Application.loadedLevelName == scene;
        }

        /// <summary>Signs a new account in on that platform and opens the menu.</summary>
        static string EnterNavigation(GlobalData.PlatformType platform)
        {
            // The platform is set before EnterMenu so that the whole session, including later
            // purchases, runs under it; callers use the returned string as the server-side player
            // name.
            GlobalData.PLATFORM = platform;
            return EnterMenu();
        }

        /// <summary>Opens the cup window with the menu's "add cup" button and confirms the first pack (60 cups).</summary>
        static void BuyFirstCupPack()
        {
            // The order matters: the menu opens the cup window, the store item asks for
            // confirmation, and the confirmation starts the payment.
            Send("SelectPageHandler", "DisplayAddCup");
            Send("StoreItem", "OnClick");
            Send("ConfirmDialog", "onOkBtnClicked");
        }

        static void Enter360()
        {
            Load("EntryAndroid360");
            // Waiting for the express button to become enabled keeps the later click from arriving
            // before the entry can take it.
            Assert.True(RunUntil(() => Find<QihooEntry>().ExpressBtn.isEnabled));
        }

        [Fact]
        public void A6_M2_The360PpAnd91EntriesSignInAndThe91CentreReturnsToTheGame()
        {
            Enter360();
            Send("QihooEntry", "OnEnterGameExpressClick");
            Assert.True(RunUntil(() => InScene("Navigation")));
            // For 360 the server record's Id is compared with the player's _id, while the PP and
            // 91 checks below expect _id to be the prefixed name itself.
            Assert.Equal(Server.FindPlayer("360:" + LocalUser).Id, GlobalData.Player._id);

            Load("EntryPP");
            Send("SnsPPEntry", "OnClick");
            Assert.True(RunUntil(() => InScene("Navigation")));
            Assert.Equal("pp:" + LocalUser, GlobalData.Player._id);
            Assert.NotNull(Server.FindPlayer("pp:" + LocalUser));

            // Nothing is clicked here: loading the 91 entry scene is expected to sign in and reach
            // the menu on its own.
            Load("Sns91Entry");
            Assert.True(RunUntil(() => InScene("Navigation")));
            Assert.Equal("91:" + LocalUser, GlobalData.Player._id);
            Assert.NotNull(Server.FindPlayer("91:" + LocalUser));

            // The first run lets the menu settle before the settings window opens; the second
            // gives the platform centre and feedback time to hand control back, and no Waiting
            // overlay may be left.
            Engine.Run(0.5f);
            Send("NavigationPanel", "DisplaySettingPage");
            Send("PopupWindowSetting", "OnPlatformBtnClick");
            Send("PopupWindowSetting", "OnIssueFeedback");
            Engine.Run(0.5f);
            Assert.Null(Find<Waiting>());
            Assert.True(InScene("Navigation"));
        }

        [Fact]
        public void A6_A360ReceiverPlacedInTheSceneGetsTheSignIn()
        {
            // A scene's own 360 receiver, already holding the wrapper.
            Qihoo360Api.InstanceGameObject = new GameObject("Qihoo360Receiver");
            // DontDestroyOnLoad keeps this receiver alive through the scene load done by Enter360,
            // so the sign-in has to go through it.
            Qihoo360Api.InstanceGameObject.AddComponent<Qihoo360Api>();
            UnityEngine.Object.DontDestroyOnLoad(Qihoo360Api.InstanceGameObject);
            try
            {
                Enter360();
                Send("QihooEntry", "OnEnterGameExpressClick");
                Assert.True(RunUntil(() => InScene("Navigation")));
            }
            finally
            {
                // This runs in finally so that the static receiver state is reset even when an
                // assertion fails, and later tests do not see this object.
                SetStatic(typeof(Qihoo360Api), "_receiverGameobject", "_qihoo360");
            }
        }

        [Fact]
        public void PlatformSignInFailuresShowTheirMessagesAndStayOnTheEntry()
        {
            Enter360();
            // The 360 SDK answers without an auth code.
            Engine.UnitySendMessage("_qihoo360", "OnLoginFinished", "errCode#|#-1");
            // The failing reply is injected before the click, and the wait for the 360 failure
            // text is bounded by 3.
            Send("QihooEntry", "OnEnterGameExpressClick");
            Assert.True(RunUntil(() => Shows("360登录失败"), 3));

            // From here on the test server cannot be reached, so the 360, PP and 91 sign-ins below
            // must each fail and leave the player on their entry scene.
            Server.Unreachable = true;
            Send("QihooEntry", "OnEnterGameExpressClick");
            Assert.True(RunUntil(() => Screen().Contains(": 登录失败("), 10));
            Assert.True(InScene("EntryAndroid360"));

            Load("EntryPP");
            Send("SnsPPEntry", "OnClick");
            // For PP, any MessagePopup on screen is enough; no particular text is required.
            Assert.True(RunUntil(() => Screen().Contains("MessagePopup"), 10));
            Assert.True(InScene("EntryPP"));

            // The 91 entry shows the refusal, and the SDK's next login of the same user tries again.
            Load("Sns91Entry");
            Assert.True(RunUntil(() => Shows("网络连接失败，请检查网络后再试"), 10));
            // Reachability is restored before the SDK's Login is called directly, so this retry
            // must reach Navigation without the entry scene being reloaded.
            Server.Unreachable = false;
            Sns91.Sns91API.Instance.Login();
            Assert.True(RunUntil(() => InScene("Navigation")));
        }

        [Theory]
        [InlineData(GlobalData.PlatformType.Default)]
        [InlineData(GlobalData.PlatformType.PlatformAppStore)]
        [InlineData(GlobalData.PlatformType.PlatformChinaMobile)]
        [InlineData(GlobalData.PlatformType.PlatformMM)]
        [InlineData(GlobalData.PlatformType.PlatformTongbu)]
        [InlineData(GlobalData.PlatformType.PlatformQihoo360)]
        public void K1_BuyingCupsIsUnpaidUntilTheChannelPaysThenTheCupsArrive(GlobalData.PlatformType platform)
        {
            // EnterNavigation returns the name that is used to look up the server record, both
            // before and after each purchase.
            string name = EnterNavigation(platform);
            int cash = Server.FindPlayer(name).Cash;

            BuyFirstCupPack();
            // No payer is installed yet, so this purchase must end unpaid with the server cash
            // unchanged.
            Assert.True(RunUntil(() => Shows("用户取消支付")));
            Assert.Equal(cash, Server.FindPlayer(name).Cash);

            // The payer returns the server's verdict after marking the order paid, and the client
            // needs a paid order before it credits the cups.
            Func<string, bool> pay = o => Server.MarkOrderPaid(o);
            // Each platform has its own PayNext hook, so the switch needs a case for every
            // InlineData value; a value with no case would leave no payer installed.
            switch (platform)
            {
                case GlobalData.PlatformType.Default: AlipayPlugin.PayNext = pay; break;
                case GlobalData.PlatformType.PlatformAppStore: Channel.AppStore.PayNext = pay; break;
                case GlobalData.PlatformType.PlatformChinaMobile: Channel.ChinaMobile.PayNext = pay; break;
                case GlobalData.PlatformType.PlatformMM: Channel.Mm.PayNext = pay; break;
                case GlobalData.PlatformType.PlatformTongbu: Channel.Tongbu.PayNext = pay; break;
                case GlobalData.PlatformType.PlatformQihoo360: QihooPlugin.PayNext = pay; break;
            }
            BuyFirstCupPack();
            Assert.True(RunUntil(() => Shows("支付成功!")));
            // Both the server record and the local GlobalData copy must rise by exactly the pack's
            // 60 cups, e.g. 100 becomes 160.
            Assert.Equal(cash + 60, Server.FindPlayer(name).Cash);
            Assert.Equal(cash + 60, GlobalData.Player.cash);
        }

        [Fact]
        public void PpHasNoPaymentAndAnUnpaidOrderIsNeverCredited()
        {
            string name = EnterNavigation(GlobalData.PlatformType.PlatformPP);
            BuyFirstCupPack();
            // There is no RunUntil here, so the PP refusal must already be on screen right after
            // the confirmation.
            Assert.True(Shows("支付功能未开放，敬请期待!"));

            // The channel says paid but the order was never marked paid: the server's check refuses it.
            GlobalData.PLATFORM = GlobalData.PlatformType.PlatformTongbu;
            // Returning true without calling MarkOrderPaid stands for a channel that claims
            // success for an order the server never saw paid.
            Channel.Tongbu.PayNext = o => true;
            int cash = Server.FindPlayer(name).Cash;
            BuyFirstCupPack();
            Assert.True(RunUntil(() => Shows("订单验证失败")));
            Assert.Equal(cash, Server.FindPlayer(name).Cash);
        }

        [Fact]
        public void K2_TheChinaMobilePackageWindowPaysTheChosenPackage()
        {
            string name = EnterNavigation(GlobalData.PlatformType.PlatformChinaMobile);
            int cash = Server.FindPlayer(name).Cash;
            // The page is opened by a direct call on the instance, and the two engine steps let
            // the window build before its title and its four package items are checked.
            NavigationPanel.Instance.DisplayCupPaymentPage();
            Engine.Step();
            Engine.Step();
            Assert.True(Shows("话费支付"));
            Assert.Equal(4, NGUITools.FindActive<PaymentItem>().Length);

            // The expected gain of 20 cups below belongs to the package that this click selects.
            Send("PaymentItem", "OnClick");
            // The payer is installed after a package is chosen but before the pay button is
            // pressed, so only this order uses it.
            Channel.ChinaMobile.PayNext = o => Server.MarkOrderPaid(o);
            Send("WindowPayment", "OnPaymentBtnClick");
            Assert.True(RunUntil(() => Shows("支付成功!")));
            Assert.Equal(cash + 20, Server.FindPlayer(name).Cash);
        }

        [Fact]
        public void K3_TheRechargePromoShowsForHighScoresAndPays()
        {
            GlobalData.NeedDisplayNotice = false;
            string name = EnterNavigation(GlobalData.PlatformType.Default);
            int cash = Server.FindPlayer(name).Cash;
            PaymentActivityPanel.Display();
            // At the new player's score, Display must not bring up the panel.
            Assert.Empty(NGUITools.FindActive<PaymentActivityPanel>());

            Assert.False(GlobalData.PopupOn);
            GlobalData.Player.maxScore = 60000;
            // Once maxScore is 60000, Display is tried up to 80 times and the loop stops as soon
            // as PopupOn turns true, so a promo that appears on only some calls still shows.
            for (int i = 0; i < 80 && !GlobalData.PopupOn; i++)
            {
                PaymentActivityPanel.Display();
            }
            Engine.Step();
            // The engine step lets the panel become active, and exactly one panel may be active.
            Assert.Single(NGUITools.FindActive<PaymentActivityPanel>());

            AlipayPlugin.PayNext = o => Server.MarkOrderPaid(o);
            Send("PaymentActivityPanel", "OnPaymentBtnClick");
            Assert.True(RunUntil(() => Shows("支付成功!")));
            Assert.True(Server.FindPlayer(name).Cash > cash);
            // A paid promo is recorded in local config under the key alreadypay as the string
            // "true".
            Assert.Equal("true", LocalConfigUtil.Instance.GetConfigValue("alreadypay"));

            // After payment the panel must close within 3 and clear PopupOn.
            Assert.True(RunUntil(() => NGUITools.FindActive<PaymentActivityPanel>().Length == 0, 3));
            Assert.False(GlobalData.PopupOn);
        }

        [Fact]
        public void K4_TheInRaceTopUpBuysCupsThenSpendsThemOnOil()
        {
            string name = NewAccount();
            // Buying DRV-2 must use up the whole starting cash, which the next line checks, so the
            // cup tank later finds no cups.
            Assert.True(Call(h => RemoteClient.Instance.BuyDriver("DRV-2", h)).IsSuccess);
            Assert.Equal(0, Server.FindPlayer(name).Cash);
            GuidesDone();
            Load("Navigation");
            Send("NavigationPanel", "DisplayLoadingGamePage");
            Assert.True(RunUntil(() => InScene("GamePage") && CarControl.BaseCar.player != null, 10));

            // Out of oil: the coin tank first, then the cup tank.
            Assert.True(RunUntil(() => Find<UseItemBtn>() != null, 30));
            // If the coin tank is offered first, it is used so that the cup tank (Type 1) follows;
            // otherwise the cup tank is already showing.
            if (Find<UseItemBtn>().Type == 0)
            {
                Send("UseItemBtn", "OnClick");
                Assert.True(RunUntil(() => Find<UseItemBtn>(b => b.Type == 1) != null, 30));
            }
            Send("UseItemBtn", "OnClick");
            Assert.True(Shows("奖杯不足, 是否花费6元购买60奖杯"));

            AlipayPlugin.PayNext = o => Server.MarkOrderPaid(o);
            Send("ConfirmDialog", "onOkBtnClicked");
            Assert.True(RunUntil(() => Shows("支付成功!")));
            // The server ends at 60 minus the cup price of oil, e.g. if GetAddOilCashCost returned
            // 10 it would be 50, and the race must not stay paused.
            Assert.True(RunUntil(() => Server.FindPlayer(name).Cash == 60 - GlobalUtils.GetAddOilCashCost(), 5));
            Assert.False(CarControl.MainCamera.Pause);
        }

        [Fact]
        public void K5_The91OrderFlowTakesOneOrderAtATime()
        {
            Load("Sns91Entry");
            // Loading the 91 entry signs in by itself, and the account name is known in advance
            // from the platform prefix.
            WaitForScene("Navigation");
            string name = "91:" + LocalUser;
            int cash = Server.FindPlayer(name).Cash;

            // While the first order waits on the 91 pay screen, a second one is refused.
            Sns91.Sns91API.PayNext = o =>
            {
                Sns91.Sns91API.PayNext = p => Server.MarkOrderPaid(p);
                Sns91Client.Instance.Payment("CASH-1");
                return Server.MarkOrderPaid(o);
            };
            BuyFirstCupPack();
            Assert.True(RunUntil(() => Shows("支付成功!")));
            // The half second gives the refused second order time to settle, and it must not have
            // added any cups.
            Engine.Run(0.5f);
            Assert.Equal(cash + 60, Server.FindPlayer(name).Cash);
            // PayNext still holds the second payer, which shows that the refused Payment call
            // never reached a payer.
            Assert.NotNull(Sns91.Sns91API.PayNext);

            // Once it is settled the next order goes through.
            BuyFirstCupPack();
            // The next purchase uses that remaining payer, so the total rises by another 60, e.g.
            // 0, then 60, then 120.
            Assert.True(RunUntil(() => Server.FindPlayer(name).Cash == cash + 120));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void H6_SharingFromTheSpreadPanelReportsTheResult(bool receiverPlaced)
        {
            // In the true case the share receiver already exists before the entry loads and
            // survives scene loads; in the false case the game is left to set it up itself.
            if (receiverPlaced)
            {
                // A scene's own share receiver, already holding the wrapper.
                UMShareApi.InstanceGameObject = new GameObject("_umshare");
                UMShareApi.InstanceGameObject.AddComponent<UMShareApi>();
                UnityEngine.Object.DontDestroyOnLoad(UMShareApi.InstanceGameObject);
            }
            ReadyEntry();
            Send("AndroidNormalEntry", "OnEnterGameExpressClick");
            Assert.True(RunUntil(() => InScene("Navigation")));

            // One engine step lets the interactive window open before the spread panel's share
            // button is pressed.
            Send("NavigationPanel", "DisplayInteractiveWindow");
            Engine.Step();
            Send("MySpreadPanel", "OnSinaWeiboShareBtnClick");
            Assert.True(RunUntil(() => Shows("分享成功"), 3));
        }
    }
}
