using System.Collections.Generic;
using Common;
using DataObj;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 3: the common classes, against the shipped config document.</summary>
    public class CommonTests : GameTest
    {
        static CarObj OwnedCar(string carId, int level, int acc, int speed, int oil)
        {
            var car = new CarObj();
            car.InitData(new Dictionary<string, object>
            {
                { "carId", carId }, { "level", (long)level }, { "accLevel", (long)acc },
                { "maxSpeedLevel", (long)speed }, { "oilLevel", (long)oil }
            });
            GlobalData.Player = new PlayerObj();
            GlobalData.Player.cars[carId] = car;
            return car;
        }

        [Fact]
        public void LocalConfigUtilKeepsAValueAcrossANewInstance()
        {
            LocalConfigUtil.Instance.SetConfigValue("acc", "player1");
            LocalConfigUtil.Instance.SetNode("guide", "guide1", 1);

            var again = new LocalConfigUtil();

            Assert.Equal("player1", again.GetConfigValue("acc"));
            Assert.Equal("1", again.GetNode("guide", "guide1"));
            Assert.Equal("1", again.MusicSetting);
        }

        [Fact]
        public void ConfigUtilReadsTheShippedConfig()
        {
            ConfigUtil.Instance.Init();

            var ids = new List<string>();
            foreach (CarObj car in ConfigUtil.Instance.GetAllCars())
            {
                ids.Add(car.carId);
            }

            Assert.Contains("CAR-1", ids);
            Assert.Contains("CAR-6", ids);
            Assert.DoesNotContain("CAR-11", ids);
        }

        [Fact]
        public void CarPricesAndUpgradeCostsComeFromTheConfig()
        {
            ConfigUtil.Instance.Init();
            Assert.Equal("coin", GlobalUtils.GetBuyCarMoneyType("CAR-2"));
            Assert.Equal(20000, GlobalUtils.GetBuyCarCost("CAR-2"));
            Assert.Equal("cash", GlobalUtils.GetBuyCarMoneyType("CAR-3"));

            OwnedCar("CAR-1", 1, 3, 3, 2);
            Assert.False(GlobalUtils.IsCarMaxUpgrade("CAR-1"));
            Assert.Equal(5000, GlobalUtils.GetUpgradeCarLevelCost("CAR-1"));
            Assert.True(GlobalUtils.HasCarBought("CAR-1"));
            Assert.False(GlobalUtils.HasCarBought("CAR-2"));

            OwnedCar("CAR-1", 1, 3, 3, 3);
            Assert.True(GlobalUtils.IsCarMaxUpgrade("CAR-1"));
        }

        [Fact]
        public void PlayerRankIsThePlaceByBestScoreAmongFriends()
        {
            var friends = GlobalData.FriendInfo.FriendList;
            friends.Clear();
            foreach (var score in new[] { ("a", 10), ("b", 30), ("c", 20) })
            {
                var p = new PlayerObj();
                p._id = score.Item1;
                p.maxScore = score.Item2;
                friends.Add(p);
            }

            Assert.Equal(1, GlobalUtils.GetPlayerCurrentRank("b"));
            Assert.Equal(3, GlobalUtils.GetPlayerCurrentRank("a"));
            Assert.Equal(0, GlobalUtils.GetPlayerCurrentRank("nobody"));
        }
    }
}
