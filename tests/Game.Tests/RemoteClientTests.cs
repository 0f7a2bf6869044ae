using System;
using System.Collections.Generic;
using Common;
using RemoteService;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 4: the RemoteService layer, through RemoteClient, on the game server stand-in.</summary>
    public class RemoteClientTests : GameTest
    {
        [Fact]
        public void LoginFillsThePlayerAndFriendsAndAWrongPasswordFails()
        {
            string name = NewAccount();
            GlobalData.Player = null;

            Assert.True(Call(h => RemoteClient.Instance.Login(name, "secret1", h)).IsSuccess);
            RunUntil(() => GlobalData.FriendInfo.FriendList.Count > 0, 2);

            Assert.Equal(name, GlobalData.Player.loginName);
            Assert.Equal(Server.FindPlayer(name).Coin, GlobalData.Player.coin);
            Assert.Contains(GlobalData.Player, GlobalData.FriendInfo.FriendList);

            RemoteServiceResponseResult wrong = Call(h => RemoteClient.Instance.Login(name, "nope", h));
            Assert.False(wrong.IsSuccess);
            Assert.False(string.IsNullOrEmpty(wrong.ErrorMessage));
        }

        [Fact]
        public void AForgottenSessionIsRenewedByARelogin()
        {
            string name = NewAccount();
            Assert.True(Call(h => RemoteClient.Instance.Login(name, "secret1", h)).IsSuccess);
            Server.ForgetSessions();

            RemoteServiceResponseResult result = Call(h => RemoteClient.Instance.BuyItem("ITEM-1", 1, h));

            Assert.True(result.IsSuccess);
            Assert.Equal(1, Server.FindPlayer(name).Items["ITEM-1"]);
        }

        [Fact]
        public void CommonDataReachesThePlayerBeforeTheCallback()
        {
            string name = NewAccount();
            int before = GlobalData.Player.coin;
            int coinInCallback = -1;

            Call(h => RemoteClient.Instance.BuyItem("ITEM-1", 1, r =>
            {
                coinInCallback = GlobalData.Player.coin;
                h(r);
            }));

            Assert.Equal(Server.FindPlayer(name).Coin, coinInCallback);
            Assert.True(coinInCallback < before);
        }

        [Fact]
        public void ABadSignatureIsRefused()
        {
            string name = NewAccount();
            int coin = Server.FindPlayer(name).Coin;
            RemoteServiceManager.Instance.SecureKey = "not the key";

            RemoteServiceResponseResult result = Call(h => RemoteClient.Instance.BuyItem("ITEM-1", 1, h));

            Assert.False(result.IsSuccess);
            Assert.Equal(coin, Server.FindPlayer(name).Coin);
        }
    }
}
