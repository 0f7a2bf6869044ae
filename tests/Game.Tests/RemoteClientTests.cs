/*
 * Checks that the player data in a BuyItem reply reaches GlobalData.Player before the caller's
 * callback runs: the coin count read inside the callback must equal the server's stored coin and
 * be below the count before buying.
 */
using Common;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 4: the RemoteService layer, through RemoteClient, on the game server stand-in.</summary>
    public class RemoteClientTests : GameTest
    {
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
    }
}
