using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common;
using RemoteService;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from a fresh engine, a fresh data folder, a fresh share plug-in and the Host's
    /// scene table, on the one game server stand-in that the tests share.
    /// </summary>
    public abstract class GameTest
    {
        protected static readonly GameServer.Server Server = StartServer();

        static GameServer.Server StartServer()
        {
            var server = new GameServer.Server();
            server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
            return server;
        }

        protected GameTest()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
            Server.Unreachable = false;
            Server.ClockShift = TimeSpan.Zero;
            Restart();
        }

        /// <summary>A start of the game on this device: a new engine, the same data folder.</summary>
        protected static void Restart()
        {
            Engine.Reset();
            SetStatic(typeof(LocalConfigUtil), "_instance", null);
            Host.SceneTable.Install();
            AndroidJavaClass.Register("com.eldavio.hero.api.UMShareApi", new com.eldavio.hero.api.UMShareApi());
            ResetGameStatics();
        }

        /// <summary>The game's static state as a new run of the program starts with it, the config loaded.</summary>
        static void ResetGameStatics()
        {
            ConfigUtil.Instance.Init();
            GlobalData.IsOnTrail = false;
            GlobalData.PLATFORM = GlobalData.PlatformType.Default;
            GlobalData.NeedDisplayNotice = true;
            GlobalData.PopupOn = false;
            GlobalData.GiftList.Clear();
            GlobalData.PkInfoList.Clear();
            GlobalData.SystemMsgList.Clear();
            GlobalData.Achievement = new DataObj.AchievementObj();
            RemoteClient.LoginServiceName = "User.login_";
            RemoteClient.CheckOrderServiceName = "Payment.chkOrder";
            com.eldavio.payment.unityalipayplugin.Alipay.PayNext = null;
            com.eldavio.qihoo.Qihoo360Api.PayNext = null;
            Sns91.Sns91API.PayNext = null;
            BillingSdk.Channel.AppStore.PayNext = BillingSdk.Channel.ChinaMobile.PayNext = BillingSdk.Channel.Mm.PayNext = BillingSdk.Channel.Tongbu.PayNext = null;
            SetStatic(typeof(GlobalData), "roundData", null);
            SetStatic(typeof(DailyTask), "isPlaying", false);
            typeof(QuitConfirm).GetField("dialog", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(QuitConfirm.Instance, null);
        }

        protected static void SetStatic(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        protected static bool RunUntil(Func<bool> condition, float seconds = 15)
        {
            return Engine.RunUntil(condition, seconds);
        }

        /// <summary>Waits for the scene to load, then lets its objects start.</summary>
        protected static void WaitForScene(string scene)
        {
            Assert.True(RunUntil(() => Application.loadedLevelName == scene, 5));
            Engine.Run(0.3f);
        }

        /// <summary>Runs a RemoteClient call to its reply.</summary>
        protected static RemoteServiceResponseResult Call(Action<ResultHandler> call)
        {
            RemoteServiceResponseResult result = null;
            call(r => result = r);
            Assert.True(RunUntil(() => result != null));
            return result;
        }

        /// <summary>Registers a new account through the game (which logs it in) and returns its login name.</summary>
        protected static string NewAccount()
        {
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var param = new Dictionary<string, object> { { "loginName", name }, { "password", "secret1" } };
            Assert.True(Call(h => RemoteClient.Instance.Register(param, h)).IsSuccess);
            return name;
        }

        /// <summary>Logs an account made by NewAccount in through the game's RemoteClient.</summary>
        protected static void Login(string name)
        {
            Assert.True(Call(h => RemoteClient.Instance.Login(name, "secret1", h)).IsSuccess);
        }

        /// <summary>A finished normal race as the race end reports it.</summary>
        protected static void FinishRace(int coin, int score, int distance)
        {
            Assert.True(Call(h => RemoteClient.Instance.FinishRaceNormal("CAR-1", coin, score, distance, new Dictionary<string, object>(), h)).IsSuccess);
        }

        /// <summary>Pays a cup pack as a platform channel would once the money went through.</summary>
        protected static void Charge(string itemId)
        {
            RemoteServiceResponseResult order = Call(h => RemoteClient.Instance.RegOrder(itemId, h));
            string num = ((System.Collections.IDictionary)order.Data).GetValue<string>("orderNum");
            Assert.True(Server.MarkOrderPaid(num));
            Assert.True(Call(h => RemoteClient.Instance.CheckOrder(num, h)).IsSuccess);
        }

        /// <summary>Every step of the config's guide done, as the game stores a step once shown.</summary>
        protected static void GuidesDone()
        {
            foreach (string step in UserGuide.GuideConfig.Keys)
            {
                LocalConfigUtil.Instance.SetNode<int>("guide", step, 1);
            }
        }

        /// <summary>A new player in the menu scene; returns the login name.</summary>
        protected static string EnterMenu()
        {
            string name = NewAccount();
            Load("Navigation");
            return name;
        }

        /// <summary>The Android entry with its game center check done and its buttons on.</summary>
        protected static AndroidNormalEntry ReadyEntry()
        {
            Load("EntryAndroidNormal");
            AndroidNormalEntry entry = Find<AndroidNormalEntry>();
            Assert.True(RunUntil(() => entry.ExpressBtn.isEnabled));
            return entry;
        }

        /// <summary>The first active component of that type (that matches), or null.</summary>
        protected static T Find<T>(Func<T, bool> match = null) where T : Component
        {
            return Engine.AllGameObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<T>()).FirstOrDefault(match ?? (c => true));
        }

        /// <summary>A label on the screen reads exactly that text.</summary>
        protected static bool Shows(string text)
        {
            return Screen().Contains(": " + text + "\n");
        }

        /// <summary>Waits until that text is somewhere on the screen.</summary>
        protected static void SeeText(string text)
        {
            Assert.True(RunUntil(() => Screen().Contains(text)), "not shown: " + text + "\n" + Screen());
        }

        /// <summary>A click or other UI message to that object, then a frame.</summary>
        protected static void Click(Component c, string method)
        {
            UICamera.currentCamera = UICamera.mainCamera;
            c.SendMessage(method);
            Engine.Step();
        }

        /// <summary>OK on the newest confirm dialog (an older one may still be closing).</summary>
        protected static void Ok()
        {
            Click(Engine.AllGameObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<ConfirmDialog>()).Last(), "onOkBtnClicked");
        }

        /// <summary>Loads a scene as the game does and lets its first frames run.</summary>
        protected static void Load(string scene)
        {
            Application.LoadLevel(scene);
            Engine.Run(0.5f);
        }

        /// <summary>The Host's `send`: a click or other UI message to a component type or an object path.</summary>
        protected static void Send(string component, string method)
        {
            Host.Program.Send(component, method);
            Engine.Step();
        }

        protected static void Set(string path, string text)
        {
            Host.Program.Set(path, text);
        }

        protected static string Screen()
        {
            return Host.Program.Screen();
        }
    }
}
