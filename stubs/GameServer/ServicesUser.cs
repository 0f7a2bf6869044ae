// Stand-in for the game server: the account, user, store and car services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    internal sealed partial class Game
    {
        // ---- auth ----

        JsonNode SignIn(Call c, Player p)
        {
            Refresh(p);
            if (p.LoginDay != Today)
            {
                p.LoginDay = Today;
                Count(p, "totalLogin", 1);
            }
            c.SignedIn = p;
            return Full(p);
        }

        JsonNode Login(Call c)
        {
            var p = FindByLogin(c.Str("loginName"));
            if (p == null || p.Password != c.Str("password"))
            {
                throw new Fail("用户名或密码错误");
            }
            return SignIn(c, p);
        }

        JsonNode Register(Call c)
        {
            string name = c.Str("loginName")?.Trim(), password = c.Str("password");
            if (string.IsNullOrEmpty(name)) throw new Fail("用户名不能为空");
            if (password == null || password.Length < 6) throw new Fail("密码长度不能少于6位");
            if (logins.ContainsKey(name)) throw new Fail("该用户名已被注册");
            return SignIn(c, Create(name, password, name, 0));
        }

        JsonNode AutoRegister(Call c)
        {
            string name;
            do
            {
                name = "guest" + random.Next(100000, 1000000);
            }
            while (logins.ContainsKey(name));
            return SignIn(c, Create(name, random.Next(100000, 1000000).ToString(), "游客" + name.Substring(5), 0));
        }

        /// <summary>360 sign-in: the platform's auth code names the account.</summary>
        JsonNode Login360(Call c)
        {
            string code = c.Str("code");
            if (string.IsNullOrEmpty(code)) throw new Fail("登录失败");
            string login = "360:" + code;
            return SignIn(c, FindByLogin(login) ?? Create(login, "", "360玩家" + (nextId % 10000), c.Int("platformId")));
        }

        /// <summary>91 and PP sign-in: the account id is "91:uid" / "pp:uid"; the 91 friends that play already become friends.</summary>
        JsonNode LoginPlatform(Call c, string prefix)
        {
            string uid = c.Str("userId");
            if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(c.Str("sessionId"))) throw new Fail("登录失败");
            string id = prefix + uid;
            var p = Find(id) ?? Create(id, "", c.Str("nickname") ?? uid, c.Int("platform"), id);
            var fids = c.P["fids"] is JsonArray a ? a.Select(Str) : (c.Str("fids") ?? "").Split(',');
            foreach (var f in fids.Select(x => Find(prefix + x)).Where(f => f != null && f != p))
            {
                MakeFriends(p, f);
            }
            return SignIn(c, p);
        }

        // ---- user ----

        JsonNode ChangeName(Call c)
        {
            string name = c.Str("newName")?.Trim();
            if (string.IsNullOrEmpty(name)) throw new Fail("名字不能为空");
            if (c.Me.ChangeNameNum > 0) Pay(c.Me, 0, Rules.ChangeNameCash);
            c.Me.Name = name;
            c.Me.ChangeNameNum++;
            return true;
        }

        JsonNode SetOpenEnergy(Call c)
        {
            c.Me.IsOpenEnergy = c.Bool("status");
            return true;
        }

        JsonNode SetOpenPk(Call c)
        {
            c.Me.IsOpenPk = c.Bool("status");
            return true;
        }

        JsonNode ChangeCurrDriver(Call c)
        {
            string id = c.Str("driverId");
            if (!c.Me.DriverIds.Contains(id)) throw new Fail("您还没有这个司机");
            c.Me.CurrDriverId = id;
            return true;
        }

        JsonNode UseItem(Call c)
        {
            string id = c.Str("itemId");
            int num = Math.Max(1, c.Int("num"));
            if (id == null || c.Me.Package.GetValueOrDefault(id) < num) throw new Fail("物品数量不足");
            c.Me.Package[id] -= num;
            Count(c.Me, "total_" + id, num);
            return true;
        }

        // ---- store ----

        /// <summary>Package items for coins; COIN-n, TYRE-n and drivers for trophies.</summary>
        JsonNode BuyItem(Call c)
        {
            string id = c.Str("itemId");
            var e = Entry(id) ?? throw new Fail("物品不存在");
            int n = c.Has("num") ? Math.Max(1, c.Int("num")) : 1;
            string type = Str(e["type"]);
            if (type == "driver")
            {
                if (c.Me.DriverIds.Contains(id)) throw new Fail("您已经拥有这个司机");
                Pay(c.Me, 0, Num(e["cash"]));
            }
            else if (type == "item")
            {
                long coin = Num(e["coin"]) * n;
                if (coin <= 0) throw new Fail("该物品不能购买");
                Pay(c.Me, coin, 0);
            }
            else if (type == "coin" || type == "tyre")
            {
                Pay(c.Me, 0, Num(e["cash"]) * n);
            }
            else
            {
                throw new Fail("该物品不能购买");
            }
            Grant(c.Me, id, n);
            return true;
        }

        JsonNode BuyCar(Call c)
        {
            string id = c.Str("carId");
            var cfg = CarConfig(id);
            if (c.Me.Cars.ContainsKey(id)) throw new Fail("您已经拥有这辆赛车");
            long cost = Num(cfg["buyCost"]);
            switch (Str(cfg["buyMoneyType"]))
            {
                case "coin": Pay(c.Me, cost, 0); break;
                case "cash": Pay(c.Me, 0, cost); break;
                default: throw new Fail("这辆赛车不能直接购买");
            }
            var car = c.Me.Cars[id] = NewCar(id);
            return car.ToJson();
        }

        /// <summary>An activity bundle: its price, then every item in it; D carries only the newly granted drivers.</summary>
        JsonNode BuyGoods(Call c)
        {
            var e = Entry(c.Str("itemId"));
            if (e?["items"] is not JsonArray items) throw new Fail("礼包不存在");
            Pay(c.Me, Num(e["coin"]), Num(e["cash"]));
            var newDrivers = new JsonArray();
            foreach (var item in items)
            {
                Grant(c.Me, Str(item["id"]), Math.Max(1, (int)Num(item["num"])), newDrivers);
            }
            return Granted(c.Me, newDrivers);
        }

        /// <summary>The player partial after a grant: money, cars, package and only the newly granted drivers.</summary>
        JsonObject Granted(Player p, JsonArray newDrivers)
        {
            return new JsonObject
            {
                ["cars"] = CarsJson(p), ["package"] = PackageJson(p), ["coin"] = p.Coin, ["cash"] = p.Cash, ["energy"] = p.Energy,
                ["snsPoint"] = p.SnsPoint, ["driverIds"] = newDrivers,
            };
        }

        /// <summary>Exchanges sns points for an entry of BONUS-1 or BONUS-2.</summary>
        JsonNode ChangeBySnsPoint(Call c)
        {
            string id = c.Str("itemId");
            var bonus = new[] { "BONUS-1", "BONUS-2" }
                .SelectMany(k => Entry(k)?["items"] as JsonArray ?? new JsonArray())
                .FirstOrDefault(x => Str(x["id"]) == id) ?? throw new Fail("物品不存在");
            long cost = Num(bonus["cost"]);
            if (c.Me.SnsPoint < cost) throw new Fail("积分不够!可通过赠送好友轮胎获得!");
            c.Me.SnsPoint -= (int)cost;
            var newDrivers = new JsonArray();
            Grant(c.Me, id, Math.Max(1, (int)Num(bonus["num"])), newDrivers);
            return Granted(c.Me, newDrivers);
        }

        /// <summary>An in-race item bought and used at once: trophies when it has a cash price (ITEM-5.1), else coins.</summary>
        JsonNode BuyAndUseItem(Call c)
        {
            string id = c.Str("itemId");
            var e = Entry(id);
            if (Str(e?["type"]) != "item") throw new Fail("物品不存在");
            long cash = Num(e["cash"]), coin = Num(e["coin"]);
            if (cash <= 0 && coin <= 0) throw new Fail("该物品不能购买");
            Pay(c.Me, cash > 0 ? 0 : coin, cash);
            Count(c.Me, "total_" + id, 1);
            return true;
        }

        // ---- cars and races ----

        Car OwnCar(Player p, string carId) => carId != null && p.Cars.TryGetValue(carId, out var car) ? car : throw new Fail("您还没有这辆赛车");

        JsonNode StartRace(Call c)
        {
            string id = c.Str("carId");
            OwnCar(c.Me, id);
            if (c.Me.Energy < 1) throw new Fail("轮胎不足");
            if (c.Me.Energy >= Rules.MaxEnergy) c.Me.LastEnergyUpdated = Now();
            c.Me.Energy--;
            c.Me.LastCarId = id;
            return true;
        }

        JsonNode FinishRace(Call c)
        {
            var p = c.Me;
            long now = Now();
            int coin = Math.Max(0, c.Int("coin")), score = Math.Max(0, c.Int("score")), dist = Math.Max(0, c.Int("distance"));
            string carId = c.Str("carId");
            int before = p.TodayDist - Rules.DayDistance * p.TodayResetNum;
            p.Coin += coin;
            p.TodayDist += dist;
            p.LastScore = score;
            p.LastScoreTime = now;
            p.LastUpdated = now;
            if (score > p.MaxScore)
            {
                p.MaxScore = score;
                p.MaxScoreTime = now;
                p.MaxScoreCarId = carId;
                p.MaxScoreDriverId = p.CurrDriverId;
            }
            if (before < Rules.DayDistance && before + dist >= Rules.DayDistance) Count(p, "totalDailyTask", 1);
            Count(p, "totalDist", dist);
            Count(p, "maxDist", dist, true);
            Count(p, "totalCoin", coin);
            Count(p, "maxCha", c.Int("maxCha"), true);
            Count(p, "totalCha", c.Int("totalCha"));
            Count(p, "maxScore", score, true);
            Count(p, "totalDestroy", c.Int("destroyCar"));
            if (c.Has("pkUserId")) SendPk(p, c.Str("pkUserId"), coin, score, carId);
            if (c.Has("pkId")) FinishPk(p, c.Int("pkId"), coin, score, carId);
            if (c.Str("activityId") == "race") RaceRun(p, score);
            if (c.Str("activityId") == "rank") RankChallenge(p, c.Int("challengeSn"), score);
            return new JsonObject
            {
                ["coin"] = p.Coin, ["todayDist"] = p.TodayDist, ["todayResetNum"] = p.TodayResetNum,
                ["lastRewardDist"] = p.LastRewardDist, ["maxScore"] = p.MaxScore, ["maxScoreTime"] = p.MaxScoreTime,
                ["maxScoreCarId"] = p.MaxScoreCarId, ["maxScoreDriverId"] = p.MaxScoreDriverId, ["lastScore"] = p.LastScore,
                ["lastScoreTime"] = p.LastScoreTime, ["achievePoint"] = p.AchievePoint, ["package"] = PackageJson(p),
            };
        }

        /// <summary>Pays config "{prefix}{upgradeRef}-{level}{suffix}".coin; an absent entry is the top.</summary>
        void PayUpgrade(Player p, Car car, string prefix, string suffix, string top)
        {
            var cost = Entry(prefix + Num(CarConfig(car.Id)["upgradeRef"]) + "-" + car.Level + suffix) ?? throw new Fail(top);
            Pay(p, Num(cost["coin"]), 0);
        }

        /// <summary>Next car level: every option must be at step 3; the cost is config "LVUP{ref}-{level}".</summary>
        JsonNode UpgradeCar(Call c)
        {
            var car = OwnCar(c.Me, c.Str("carId"));
            if (car.Steps.Values.Any(s => s < 3)) throw new Fail("请先完成本级的全部改装");
            PayUpgrade(c.Me, car, "LVUP", "", "已经是最高等级");
            car.Level++;
            foreach (var option in car.Steps.Keys.ToList()) car.Steps[option] = 0;
            return car.ToJson();
        }

        /// <summary>One option step, costing config "{option}{ref}-{level}_{step}".coin as the client shows it.</summary>
        JsonNode UpgradeOption(Call c)
        {
            var car = OwnCar(c.Me, c.Str("carId"));
            string option = c.Str("option");
            if (option == null || !car.Steps.TryGetValue(option, out int step)) throw new Fail("改装项目不存在");
            if (step >= 3) throw new Fail("已经改装到最高");
            PayUpgrade(c.Me, car, option, "_" + (step + 1), "已经改装到最高");
            car.Steps[option]++;
            return car.ToJson();
        }
    }
}
