using System;
using System.IO;
using System.Reflection;
using UnityEngine;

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

        /// <summary>The Host's `send`: a click or other UI message.</summary>
        protected static void Send(string component, string method)
        {
            Host.Program.Send(component, method);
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
