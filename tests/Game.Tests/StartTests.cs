/*
 * Tests the start screens and the login jobs: connecting to the game server, the retry dialog,
 * client version comparison, login, registration checks, quick entry, the trial race, changing
 * account, session renewal, and the help, about, settings and quit dialogs. Each test loads a
 * scene, fills fields with Set, fires handlers with Send, then checks the loaded scene, the values
 * saved in LocalConfigUtil and the server's player records. Server.Unreachable makes the server
 * fail on purpose, and Restart begins a fresh start within a test.
 */
using System;
using System.Reflection;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 5: the start and login jobs (A1-A5, A7-A9) and the entries that lead to Login.</summary>
    public class StartTests : GameTest
    {
        static void LoginAs(string name, string password)
        {
            // Fills both fields and submits in one step; callers wait for the resulting scene
            // themselves.
            Load("Login");
            Set("Login.nameInput", name);
            Set("Login.passwordInput", password);
            Send("Login", "OnStartLogin");
        }

        [Fact]
        public void A1_EntryConnectsToTheGameCenterAndTurnsItsButtonsOn()
        {
            // ReadyEntry hands back the entry once its connection has been made.
            AndroidNormalEntry entry = ReadyEntry();

            Assert.True(entry.TrailBtn.isEnabled && entry.SwitchBtn.isEnabled);
            // The gateway is the test server's base URL plus the service path.
            Assert.Equal(Server.Url + "/carrush/service.php", RemoteClient.Instance.GateWayUrl);
            Assert.DoesNotContain(Engine.Errors, e => e.Contains("Exception"));
        }

        [Fact]
        public void A1_AServerThatDoesNotAnswerOffersARetryOrQuit()
        {
            // Set before loading, so the very first connection fails.
            Server.Unreachable = true;
            Load("EntryAndroidNormal");
            SeeText("无法连接到服务器, 是否重试?");
            Assert.False(Find<AndroidNormalEntry>().ExpressBtn.isEnabled);

            // The first dialog is kept so the test can see it replaced after a retry.
            ConfirmDialog first = Find<ConfirmDialog>();
            Send("ConfirmDialog", "onOkBtnClicked");
            // Still unreachable, the retry closes the first dialog and shows the same question
            // again.
            Assert.True(RunUntil(() => first == null && Screen().Contains("无法连接到服务器, 是否重试?"), 5));

            Server.Unreachable = false;
            Send("ConfirmDialog", "onOkBtnClicked");
            // Once the server answers, a retry turns the quick-entry button on.
            Assert.True(RunUntil(() => Find<AndroidNormalEntry>().ExpressBtn.isEnabled));

            Restart();
            Server.Unreachable = true;
            Load("EntryAndroidNormal");
            SeeText("无法连接到服务器, 是否重试?");
            // Cancelling the retry question asks the engine to quit.
            Send("ConfirmDialog", "onCancelBtnClicked");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void A1_AServerThatNeverAnswersTimesOutToTheRetryDialog()
        {
            // Port 0 lets the system pick a free port; the listener accepts the connection but
            // never replies.
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            // The game reads its server from GAME_SERVER, so pointing it at the silent listener
            // makes requests hang until the timeout.
            Environment.SetEnvironmentVariable("GAME_SERVER", "http://" + silent.LocalEndpoint);
            try
            {
                // Game time runs fast, so the 70 s limit passes in about a second of waiting.
                Time.timeScale = 100f;
                Load("EntryAndroidNormal");
                Assert.True(RunUntil(() => Screen().Contains("无法连接到服务器, 是否重试?"), 5));
            }
            finally
            {
                // The variable is put back even if the test fails, so later tests reach the real
                // server.
                Environment.SetEnvironmentVariable("GAME_SERVER", server);
                silent.Stop();
            }
        }

        [Theory]
        [InlineData("1.2.0", "1.1.9", 1)]
        [InlineData("1.0.0", "1.0.0", 0)]
        [InlineData("1.0", "1.0.0", -1)]
        [InlineData("", "1.0.0", -1)]
        public void A1_AClientOlderThanTheGameCenterVersionIsOfferedAnUpdate(string client, string server, int sign)
        {
            // Only the sign matters: 1.2.0 beats 1.1.9, equal versions give 0, and both 1.0 and an
            // empty version count as older than 1.0.0.
            Assert.Equal(sign, Math.Sign(ClientVersion.Compare(client, server)));
        }

        [Fact]
        public void A2_LoginWithAccountAndPasswordOpensTheMenuAndRemembersTheAccount()
        {
            string name = NewAccount();

            LoginAs(name, "secret1");

            WaitForScene("Navigation");
            // Both the logged-in player and the saved account and password reflect this login.
            Assert.Equal(name, GlobalData.Player.loginName);
            Assert.Equal(name, LocalConfigUtil.Instance.GetConfigValue("acc"));
            Assert.Equal("secret1", LocalConfigUtil.Instance.GetConfigValue("pswd"));
        }

        [Fact]
        public void A2_EmptyFieldsAndAWrongPasswordStayOnLoginWithAMessage()
        {
            string name = NewAccount();
            Load("Login");

            // A name without a password is refused on the client with a message.
            Set("Login.nameInput", name);
            Send("Login", "OnStartLogin");
            SeeText("loginResultLabel: 请输入账号和密码");

            Set("Login.passwordInput", "wrong1");
            Send("Login", "OnStartLogin");
            // A wrong password is refused by the server and keeps the Login scene.
            SeeText("loginResultLabel: 用户名或密码错误");
            Assert.Equal("Login", Application.loadedLevelName);
            // A failed login saves no account.
            Assert.Null(LocalConfigUtil.Instance.GetConfigValue("acc"));
        }

        [Fact]
        public void A3_RegisterCreatesTheAccountAndOpensTheMenu()
        {
            // A name of 8 hex characters from a new Guid, so each run registers an unused name.
            string name = "r" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Load("Login");
            Send("LoginAndRigsterContontroller", "NavigateToRigster");

            Set("RegisterPage.accInput", name);
            Set("RegisterPage.passwordInput", "secret1");
            Set("RegisterPage.password2Input", "secret1");
            Send("RegisterPage", "SubmitReigsiter");

            WaitForScene("Navigation");
            // The server stores the password as typed.
            Assert.Equal("secret1", (string)Server.FindPlayer(name).Data["password"]);
            Assert.Equal(name, LocalConfigUtil.Instance.GetConfigValue("acc"));
            // A hand registration saves autoRegister as 0; quick entry in A4 saves 1.
            Assert.Equal("0", LocalConfigUtil.Instance.GetConfigValue("autoRegister"));
        }

        [Fact]
        public void A3_EachBadFieldTurnsRedAndATakenNameShowsTheServersMessage()
        {
            Load("Login");
            Send("LoginAndRigsterContontroller", "NavigateToRigster");
            RegisterPage page = Find<RegisterPage>();
            // red(i) is true while validation i shows its invalid sprite; 0 is the name, 1 the
            // password and 2 the repeated password.
            Func<int, bool> red = i => page.validations[i].invalidSprite.gameObject.activeInHierarchy;

            Send("RegisterPage", "SubmitReigsiter");
            // An empty form marks only the name.
            Assert.True(red(0) && !red(1) && !red(2));

            Set("RegisterPage.accInput", NewAccount());
            Set("RegisterPage.passwordInput", "12345");
            Send("RegisterPage", "SubmitReigsiter");
            // A 5-character password is marked; a taken name passes the client check and is
            // refused later by the server.
            Assert.True(!red(0) && red(1) && !red(2));

            Set("RegisterPage.passwordInput", "123456");
            Set("RegisterPage.password2Input", "1234");
            Send("RegisterPage", "SubmitReigsiter");
            // A 6-character password passes, while the 4-character repeat is marked.
            Assert.True(!red(1) && red(2));

            Set("RegisterPage.password2Input", "1234567");
            Send("RegisterPage", "SubmitReigsiter");
            // Passwords of 6 and 7 characters disagree, so both fields are marked and then
            // cleared.
            Assert.True(red(1) && red(2));
            SeeText("密码不一致");
            Assert.Equal("", page.passwordInput.text + page.password2Input.text);

            Set("RegisterPage.passwordInput", "123456");
            Set("RegisterPage.password2Input", "123456");
            Send("RegisterPage", "SubmitReigsiter");
            SeeText("该用户名已被注册");
            // With valid fields the server refuses the taken name and the scene stays on Login.
            Assert.Equal("Login", Application.loadedLevelName);
        }

        [Fact]
        public void A4_QuickEnterRegistersOnTheFirstStartAndLogsInWithTheSavedAccountOnTheNext()
        {
            ReadyEntry();
            Send("AndroidNormalEntry", "OnEnterGameExpressClick");
            WaitForScene("Navigation");
            // Quick entry on a first start registers an account and saves it.
            string acc = LocalConfigUtil.Instance.GetConfigValue("acc");
            Assert.Equal("1", LocalConfigUtil.Instance.GetConfigValue("autoRegister"));
            // The saved password is the one the server stored for that account.
            Assert.Equal(LocalConfigUtil.Instance.GetConfigValue("pswd"), (string)Server.FindPlayer(acc).Data["password"]);

            Restart();
            // Clearing the player forces the second quick entry to log in again from the saved
            // account.
            GlobalData.Player = null;
            ReadyEntry();
            Send("AndroidNormalEntry", "OnEnterGameExpressClick");

            WaitForScene("Navigation");
            Assert.Equal(acc, GlobalData.Player.loginName);
        }

        [Fact]
        public void A4_ASavedAccountTheServerRefusesLeadsToLogin()
        {
            // A saved account the server does not know.
            LocalConfigUtil.Instance.SetConfigValue("acc", "nobody" + Guid.NewGuid().ToString("N").Substring(0, 6));
            LocalConfigUtil.Instance.SetConfigValue("pswd", "secret1");
            ReadyEntry();

            Send("AndroidNormalEntry", "OnEnterGameExpressClick");

            // The refused login falls back to the Login scene.
            WaitForScene("Login");
        }

        [Theory]
        [InlineData("EntryAndroidNormal", "AndroidNormalEntry")]
        [InlineData("EntryAppStore", "AppStoreEntry")]
        public void A4_QuickEnterIsOffWhileItsRequestIsPendingAndOnAgainAfterAFailure(string scene, string entry)
        {
            Load(scene);
            // The two entry types differ, so the button is read through reflection on the public
            // ExpressBtn field.
            Component c = Host.Program.Find(entry, "ExpressBtn");
            UIButton express = (UIButton)c.GetType().GetField("ExpressBtn").GetValue(c);
            // The button is on once the entry has connected.
            Assert.True(RunUntil(() => express.isEnabled));
            Server.Unreachable = true;

            c.SendMessage("OnEnterGameExpressClick");

            // The button turns off at once when the request goes out.
            Assert.False(express.isEnabled);
            SeeText("网络连接失败，请检查网络后再试");
            // After the failure message the button is on again.
            Assert.True(express.isEnabled);
        }

        [Fact]
        public void A5_TrialRaceStartsTheRaceSceneWithTheTrialCarAndNoAccount()
        {
            ReadyEntry();

            Send("AndroidNormalEntry", "OnTrailBtnClick");

            Assert.True(RunUntil(() => Application.loadedLevelName == "GamePage", 5));
            Assert.True(GlobalData.IsOnTrail);
            // The trial uses CAR-6 at level 1 without logging in.
            Assert.Equal("CAR-6", GlobalData.Player.lastCarId);
            Assert.Equal(1, GlobalData.Player.cars["CAR-6"].level);
            // A trial saves no account.
            Assert.Null(LocalConfigUtil.Instance.GetConfigValue("acc"));
        }

        [Fact]
        public void A7_ChangeAccountInTheMenuSettingsGoesBackToLoginWithTheSavedAccount()
        {
            string name = NewAccount();
            LoginAs(name, "secret1");
            WaitForScene("Navigation");

            Send("NavigationPanel", "DisplaySettingPage");
            Send("PopupWindowSetting", "OnAccChangeClick");

            WaitForScene("Login");
            // Login is filled in with the account being left; the auto-register button stays
            // hidden.
            Assert.True(RunUntil(() => Find<Login>().nameInput.text == name, 5));
            Assert.False(Find<Login>().BtnAutoRegister.gameObject.activeSelf);
        }

        [Fact]
        public void A7_ChangeAccountOnTheEntryScreenGoesToLogin()
        {
            ReadyEntry();

            Send("AndroidNormalEntry", "OnChangeAccBtnClick");

            WaitForScene("Login");
            // Coming from the entry screen, Login shows the auto-register button.
            Assert.True(Find<Login>().BtnAutoRegister.gameObject.activeSelf);
        }

        [Fact]
        public void A8_AnExpiredSessionIsRenewedWhenTheMenuNextCallsTheServer()
        {
            string name = NewAccount();
            LoginAs(name, "secret1");
            WaitForScene("Navigation");
            Send("NavigationPanel", "DisplaySettingPage");
            // The menu's start-up calls get their replies first, so the switch's call is the only one
            // that meets the expired session.
            FieldInfo pending = typeof(WWW).GetField("pending", BindingFlags.NonPublic | BindingFlags.Static);
            // Waits until no WWW request is pending, then lets one frame run so their replies are
            // handled.
            Assert.True(RunUntil(() => (int)pending.GetValue(null) == 0, 5));
            Engine.Step();
            // The tyre switch starts on, so its click below turns it off.
            Assert.True((bool)Server.FindPlayer(name).Data["isOpenEnergy"]);

            // The server drops every session, so the next call meets an expired one.
            Server.ForgetSessions();
            Find<PopupWindowSetting>().GiftSwitch.OnClick();

            // The flag still turns off, so the call succeeded after its session was renewed.
            Assert.True(RunUntil(() => !(bool)Server.FindPlayer(name).Data["isOpenEnergy"], 5));
        }

        [Fact]
        public void A9_HelpAboutSettingsAndTheQuitConfirmOnTheEntryScreen()
        {
            ReadyEntry();

            Send("AndroidNormalEntry", "OnHelpBtnClick");
            SeeText("LabelContent: 点击屏幕左右两侧控制赛车换道");
            Send("PopupCommonMessageDialog", "OnCloseBtnClick");
            // Half a second lets the closed dialog go before the next one opens.
            Engine.Run(0.5f);
            Send("AndroidNormalEntry", "OnAboutBtnClick");
            SeeText("LabelContent: 感谢您的支持");

            Send("AndroidNormalEntry", "OnSettingBtnClick");
            Assert.NotNull(Find<PopupWindowSetting>());

            Send("AndroidNormalEntry", "OnQuitBtnClick");
            SeeText("确定要退出吗?");
            // Escape closes the quit question.
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(0.5f);
            Assert.DoesNotContain("确定要退出吗?", Screen());
            // A second Escape on the bare entry screen opens the quit question again, whose OK is
            // then sent.
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(0.5f);
            Send("ConfirmDialog", "onOkBtnClicked");
            Assert.True(Engine.QuitRequested);
            // None of these dialogs may log an exception.
            Assert.DoesNotContain(Engine.Errors, e => e.Contains("Exception"));
        }

        [Theory]
        [InlineData("NormalEntry", "http://carsit.example/carrush/service.php")]
        [InlineData("ProdEntry", "http://carprod.example/carrush/service.php")]
        public void BootstrapEntriesSetTheirGatewayAndOpenLogin(string entry, string gateway)
        {
            Load(entry);

            WaitForScene("Login");
            // Each bootstrap entry sets the gateway given in its data row before Login opens.
            Assert.Equal(gateway, RemoteClient.Instance.GateWayUrl);
            Assert.True(Find<Login>().BtnAutoRegister.gameObject.activeSelf);
        }

        [Fact]
        public void AppStoreEntryUsesItsGatewayAndChangeAccountOpensLogin()
        {
            Load("EntryAppStore");
            // The App Store entry sets its platform and gateway as soon as it loads.
            Assert.Equal(GlobalData.PlatformType.PlatformAppStore, GlobalData.PLATFORM);
            Assert.Equal("http://carprod.example/carrush/service.php", RemoteClient.Instance.GateWayUrl);

            Send("AppStoreEntry", "OnChangeAccBtnClick");

            WaitForScene("Login");
        }
    }
}
