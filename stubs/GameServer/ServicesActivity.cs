// Stand-in for the game server: daily task and rewards, payment gifts, messages, achievements, rank and race activities, orders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    internal sealed partial class Game
    {
        // ---- daily task and rewards ----

        int TaskDistance(Player p) => p.TodayDist - Rules.DayDistance * p.TodayResetNum;

        /// <summary>The rewards of DAILY-TASK.reward[i] for every distance[i] passed since the last fetch.</summary>
        JsonNode FetchDailyTaskReward(Call c)
        {
            var cfg = Entry("DAILY-TASK");
            var distances = cfg["distance"].AsArray();
            var rewards = cfg["reward"] as JsonArray ?? new JsonArray();
            int dist = TaskDistance(c.Me);
            var sums = new Dictionary<string, int>();
            for (int i = 0; i < distances.Count && i < rewards.Count; i++)
            {
                long d = Num(distances[i]);
                if (d <= c.Me.LastRewardDist || d > dist) continue;
                foreach (var kv in rewards[i].AsObject()) sums[kv.Key] = sums.GetValueOrDefault(kv.Key) + (int)Num(kv.Value);
            }
            c.Me.LastRewardDist = Math.Max(c.Me.LastRewardDist, dist);
            var o = new JsonObject();
            foreach (var kv in sums)
            {
                Grant(c.Me, kv.Key, kv.Value);
                o[kv.Key] = kv.Value;
            }
            return o;
        }

        JsonNode ResetDailyTask(Call c)
        {
            if (TaskDistance(c.Me) < Rules.DayDistance) throw new Fail("今日任务还没有完成");
            var costs = Entry("DAILY-TASK")["resetCost"].AsArray();
            Pay(c.Me, Num(costs[Math.Min(c.Me.TodayResetNum, costs.Count - 1)]), 0);
            c.Me.TodayResetNum++;
            c.Me.LastRewardDist = 0;
            return new JsonObject { ["todayResetNum"] = c.Me.TodayResetNum };
        }

        JsonNode GiveDailyCashReward(Call c)
        {
            if (c.Me.LastDailyRwdDay == Today) throw new Fail("今天已经领取过了");
            c.Me.Cash += Rules.DailyCash;
            c.Me.LastDailyRwdDay = Today;
            return true;
        }

        /// <summary>paymentGift: 1 once a server day after any charge today, 2 (a car) and 3 (a driver, or its cash) once ever.</summary>
        JsonNode GivePaymentReward(Call c)
        {
            string id = c.Str("giftId");
            var cfg = (Entry("paymentGift")?[id ?? ""] as JsonObject) ?? throw new Fail("礼包不存在");
            long cond = Num(cfg["payCondition"]);
            var gift = cfg["gift"].AsObject();
            var p = c.Me;
            switch (id)
            {
                case "PAYMENTGIFT-1":
                    if (p.PGft1 > 0 && Date(p.PGft1).Date == Date(Now()).Date) throw new Fail("今天已经领取过了");
                    if (p.TodayTotalCharge <= cond) throw new Fail("还没有达到领取条件");
                    foreach (var kv in gift)
                    {
                        if (kv.Key == "energy") p.Energy += (int)Num(kv.Value);
                        else Grant(p, kv.Key, (int)Num(kv.Value));
                    }
                    p.PGft1 = Now();
                    return true;
                case "PAYMENTGIFT-2":
                    if (p.PGft2 > 0) throw new Fail("已经领取过了");
                    if (p.MaxChargeOnce < cond) throw new Fail("还没有达到领取条件");
                    string carId = Str(gift["car"]);
                    Grant(p, carId, 1);
                    p.PGft2 = Now();
                    return p.Cars[carId].ToJson();
                default:
                    if (p.PGft3 > 0) throw new Fail("已经领取过了");
                    if (p.TotalChargeAmt < cond) throw new Fail("还没有达到领取条件");
                    string driverId = Str(gift["driver"]);
                    if (p.DriverIds.Contains(driverId)) p.Cash += (int)Num(gift["cash"]);
                    else p.DriverIds.Add(driverId);
                    p.PGft3 = Now();
                    return true;
            }
        }

        // ---- messages and achievements ----

        JsonNode GetSystemMsg(Call c)
        {
            var list = messages.OrderByDescending(m => m.Id).Take(Math.Max(1, c.Int("msgNum")));
            return new JsonObject
            {
                ["msgData"] = ListOf(list, m => new JsonObject { ["msg_id"] = m.Id, ["title_m"] = m.Title, ["content_x"] = m.Content }),
            };
        }

        JsonNode GetAchievement(Call c)
        {
            var p = Find(c.Str("uid")) ?? c.Me;
            var o = new JsonObject();
            foreach (var a in Config["achievement"] as JsonObject) o[a.Key] = (int)Math.Min(int.MaxValue, p.Counters.GetValueOrDefault(a.Key));
            return o;
        }

        /// <summary>One medal level up when the points reach ACHIEVE-MEDAL.levels.lv{n+1}.point.</summary>
        JsonNode AchieveLevelUpgrade(Call c)
        {
            var next = Entry("ACHIEVE-MEDAL")?["levels"]?["lv" + (c.Me.AchieveLevel + 1)];
            if (next == null || Num(next["point"]) > c.Me.AchievePoint) throw new Fail("成就点数不足");
            c.Me.AchieveLevel++;
            return new JsonObject { ["achieveLevel"] = c.Me.AchieveLevel, ["achievePoint"] = c.Me.AchievePoint };
        }

        // ---- rank activity: every player has a place (sn); a won challenge of a higher place swaps the places ----

        JsonObject RankRow(Player p)
        {
            return new JsonObject
            {
                ["user_id"] = p.Id, ["name"] = p.Name, ["car_id"] = p.LastCarId, ["driver_id"] = p.CurrDriverId,
                ["sn_n"] = rank.IndexOf(p) + 1, ["score_q"] = p.RankScore, ["repute"] = p.Repute, ["challenge_dt"] = p.ChallengeDt ?? "",
            };
        }

        JsonNode RankTop(Call c)
        {
            return new JsonObject { ["top"] = ListOf(rank.Take(Math.Max(1, c.Int("num"))), RankRow) };
        }

        JsonNode RankMine(Call c)
        {
            int i = rank.IndexOf(c.Me), n = Math.Max(1, c.Int("num"));
            var rows = rank.Skip(Math.Max(0, i - n)).Take(i - Math.Max(0, i - n) + n + 1);
            return new JsonObject { ["myRank"] = ListOf(rows, RankRow) };
        }

        void RankChallenge(Player p, int sn, int score)
        {
            if (sn < 1 || sn > rank.Count || rank[sn - 1] == p) return;
            var target = rank[sn - 1];
            int mine = rank.IndexOf(p);
            if (score > target.RankScore)
            {
                p.Repute += 7;
                if (sn - 1 < mine)
                {
                    rank[sn - 1] = p;
                    rank[mine] = target;
                }
            }
            else
            {
                p.Repute += 2;
            }
            p.RankScore = Math.Max(p.RankScore, score);
            p.ChallengeDt = Stamp();
        }

        // ---- race activity: hourly; bets for 20 min, races for 20 min, the result 10 min later ----

        const int BetSeconds = 1200, EndSeconds = 2400, RewardSeconds = 3000;

        Race RaceAt(long start)
        {
            string num = "R" + Date(start).ToString("yyyyMMddHH");
            if (!races.TryGetValue(num, out var race)) races[num] = race = new Race { Num = num, Start = start };
            return race;
        }

        /// <summary>This hour's race until its result is out, then the next hour's.</summary>
        Race CurrentRace()
        {
            long now = Now(), hour = now - now % 3600;
            return RaceAt(now < hour + RewardSeconds ? hour : hour + 3600);
        }

        static int Winner(Race r) => Array.IndexOf(r.Score, r.Score.Max());

        JsonObject RaceJson(Race r)
        {
            var tracks = new JsonArray();
            for (int t = 0; t < Rules.Tracks; t++)
            {
                var top = ListOf(r.Top[t].OrderByDescending(x => x.Value.Score).Take(10), x => new JsonObject
                {
                    ["_id"] = x.Key, ["name"] = Find(x.Key)?.Name, ["score"] = x.Value.Score, ["runCount"] = x.Value.Runs,
                });
                tracks.Add(new JsonObject { ["score"] = r.Score[t], ["num"] = r.Players[t], ["coin"] = r.Coin[t], ["cash"] = 0, ["top"] = top });
            }
            return new JsonObject
            {
                ["startTime"] = r.Start, ["betDeadTime"] = r.Start + BetSeconds, ["endTime"] = r.Start + EndSeconds,
                ["rewardTime"] = r.Start + RewardSeconds, ["trackNum"] = Rules.Tracks, ["rewardTrack"] = Winner(r), ["type"] = "coin",
                ["races"] = tracks,
            };
        }

        /// <summary>The complete race activity state the client rebuilds from every time.</summary>
        JsonObject RaceState(Player p, int rewardCoin = 0)
        {
            var curr = CurrentRace();
            var list = new JsonObject { [curr.Num] = RaceJson(curr) };
            var o = new JsonObject { ["currRaceNum"] = curr.Num, ["races"] = list, ["rewardCoin"] = rewardCoin, ["RewardCash"] = 0 };
            if (p.Race != null)
            {
                list[p.Race.RaceNum] = RaceJson(races[p.Race.RaceNum]);
                o["myRace"] = new JsonObject
                {
                    ["raceNum"] = p.Race.RaceNum, ["joinTime"] = p.Race.JoinTime, ["track"] = p.Race.Track,
                    ["lastRunTime"] = p.Race.LastRunTime, ["betCoin"] = p.Race.BetCoin, ["betCash"] = 0,
                };
            }
            return o;
        }

        JsonNode RaceQueryInfo(Call c) => RaceState(c.Me);

        JsonNode RaceBet(Call c)
        {
            var race = CurrentRace();
            long now = Now();
            int track = c.Int("track"), num = c.Int("num");
            if (now < race.Start || now >= race.Start + BetSeconds) throw new Fail("现在不是报名时间");
            if (track < 0 || track >= Rules.Tracks || num <= 0) throw new Fail("报名信息有误");
            if (c.Me.Race != null) throw new Fail(c.Me.Race.RaceNum == race.Num ? "您已经报名了本期赛事" : "请先领取上期赛事的奖励");
            Pay(c.Me, num, 0);
            c.Me.Race = new MyRace { RaceNum = race.Num, JoinTime = now, Track = track, BetCoin = num };
            race.Players[track]++;
            race.Coin[track] += num;
            return RaceState(c.Me);
        }

        /// <summary>A race run during the race window, after the 15 minute cooldown, adds its score to the player's track.</summary>
        void RaceRun(Player p, int score)
        {
            long now = Now();
            if (p.Race == null) return;
            var race = races[p.Race.RaceNum];
            if (now < race.Start + BetSeconds || now >= race.Start + EndSeconds) return;
            if (p.Race.LastRunTime > 0 && now - p.Race.LastRunTime < Rules.RaceCooldown) return;
            int t = p.Race.Track;
            race.Score[t] += score;
            var old = race.Top[t].GetValueOrDefault(p.Id);
            race.Top[t][p.Id] = (old.Score + score, old.Runs + 1);
            p.Race.LastRunTime = now;
        }

        /// <summary>After the result: the bettors of the best track share the whole pool by their bets.</summary>
        JsonNode RaceFetchReward(Call c)
        {
            if (c.Me.Race == null) throw new Fail("您没有参加赛事");
            var race = races[c.Me.Race.RaceNum];
            if (Now() < race.Start + RewardSeconds) throw new Fail("比赛结果还没有公布");
            int w = Winner(race);
            int reward = c.Me.Race.Track == w && race.Coin[w] > 0 ? (int)(race.Coin.Sum() * c.Me.Race.BetCoin / race.Coin[w]) : 0;
            c.Me.Coin += reward;
            c.Me.Race = null;
            return RaceState(c.Me, reward);
        }

        /// <summary>Ends the race cooldown: 1 trophy per started minute left, at most 15.</summary>
        JsonNode RaceCleanCd(Call c)
        {
            if (c.Me.Race == null) throw new Fail("您没有参加赛事");
            long left = c.Me.Race.LastRunTime + Rules.RaceCooldown - Now();
            if (c.Me.Race.LastRunTime > 0 && left > 0) Pay(c.Me, 0, Math.Min(15, (left + 59) / 60));
            c.Me.Race.LastRunTime = 0;
            return true;
        }

        // ---- orders ----

        /// <summary>A payable trophy pack: StoreBuying.cup_ios, cup_android.item / item_mm, or a top-level entry with money (CASH-A1).</summary>
        JsonObject PayItem(string id)
        {
            var cups = Entry("StoreBuying");
            if (cups?["cup_ios"]?[id] is JsonObject ios) return ios;
            var android = cups?["cup_android"] as JsonObject;
            foreach (var list in new[] { android?["item"], android?["item_mm"] })
            {
                var hit = (list as JsonArray)?.FirstOrDefault(x => Str(x?["id"]) == id);
                if (hit is JsonObject o) return o;
            }
            var e = Entry(id);
            return e?["money"] != null ? e : null;
        }

        JsonNode RegOrder(Call c)
        {
            string id = c.Str("itemId");
            var item = (id == null ? null : PayItem(id)) ?? throw new Fail("商品不存在");
            var order = new Order { Num = nextOrder++, PlayerId = c.Me.Id, ForId = c.Str("playerId"), ItemId = id, Money = (int)Num(item["money"]), Cash = (int)Num(item["num"]) };
            orders[order.Num] = order;
            return new JsonObject
            {
                ["orderNum"] = order.Num, ["name"] = order.Cash + "奖杯", ["money"] = order.Money, ["originalMoney"] = order.Money,
                ["desc"] = "购买" + order.Cash + "奖杯",
            };
        }

        /// <summary>True once the order is paid (only a test marks one paid); the first true answer credits the trophies.</summary>
        JsonNode ChkOrder(Call c)
        {
            if (!int.TryParse(c.Str("orderNum"), out int num) || !orders.TryGetValue(num, out var order) || order.PlayerId != c.Me.Id)
            {
                throw new Fail("订单不存在", false);
            }
            if (!order.Paid) return false;
            if (!order.Credited)
            {
                order.Credited = true;
                (Find(order.ForId) ?? c.Me).Cash += order.Cash;
                c.Me.TotalChargeAmt += order.Money;
                c.Me.TodayTotalCharge += order.Money;
                c.Me.MaxChargeOnce = Math.Max(c.Me.MaxChargeOnce, order.Money);
            }
            return true;
        }

        public bool MarkOrderPaid(string orderId)
        {
            if (!int.TryParse(orderId, out int num) || !orders.TryGetValue(num, out var order)) return false;
            order.Paid = true;
            return true;
        }
    }
}
