using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using Common;
using RemoteService;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from a fresh engine, a fresh data folder and the Host's scene table, on the
    /// one game server stand-in that the tests share.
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
            Engine.Reset();
            string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
            typeof(LocalConfigUtil).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Server.Unreachable = false;
            Host.SceneTable.Install();
        }

        protected static bool RunUntil(Func<bool> condition, float seconds = 15)
        {
            return Engine.RunUntil(condition, seconds);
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

        /// <summary>Loads a scene as the game does and lets its first frames run.</summary>
        protected static void Load(string scene)
        {
            Application.LoadLevel(scene);
            Engine.Run(0.5f);
        }

        /// <summary>The Host's `send`: a click or other UI message.</summary>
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
