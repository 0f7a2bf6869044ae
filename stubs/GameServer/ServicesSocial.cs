// Stand-in for the game server: the friend, gift and PK services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    internal sealed partial class Game
    {
        // ---- friends ----

        void MakeFriends(Player a, Player b)
        {
            if (a.Friends.Contains(b.Id)) return;
            a.Friends.Add(b.Id);
            b.Friends.Add(a.Id);
            a.Requests.Remove(b.Id);
            b.Requests.Remove(a.Id);
            Count(a, "totalInvitation", 1);
            Count(b, "totalInvitation", 1);
        }

        Player Friend(Player me, string fid) => me.Friends.Contains(fid ?? "") ? Find(fid) : throw new Fail("对方不是您的好友");

        JsonArray PlayerList(IEnumerable<Player> list, Player viewer = null) => ListOf(list, p => Public(p, viewer));

        JsonNode QueryFriends(Call c)
        {
            return new JsonObject
            {
                ["friend"] = PlayerList(c.Me.Friends.Select(Find), c.Me),
                ["pendingFriend"] = PlayerList(c.Me.Requests.Select(Find)),
            };
        }

        /// <summary>The newest players that are neither the player, a friend nor already asked.</summary>
        JsonNode QueryRecommendUser(Call c)
        {
            var others = players.Values.Reverse()
                .Where(p => p != c.Me && !c.Me.Friends.Contains(p.Id) && !c.Me.Requests.Contains(p.Id) && !p.Requests.Contains(c.Me.Id));
            return PlayerList(others.Take(Math.Max(0, c.Int("num"))));
        }

        JsonNode SearchUserByName(Call c)
        {
            string name = c.Str("name") ?? "";
            int size = Math.Max(1, c.Int("pageSize"));
            var found = players.Values.Where(p => p != c.Me && p.Name.Contains(name, StringComparison.OrdinalIgnoreCase));
            return PlayerList(found.Skip(Math.Max(0, c.Int("page")) * size).Take(size));
        }

        /// <summary>Accepts the fid's request if there is one, otherwise asks fid; D is fid's player.</summary>
        JsonNode AddFriend(Call c)
        {
            var f = Find(c.Str("fid")) ?? throw new Fail("玩家不存在");
            if (f == c.Me) throw new Fail("不能添加自己为好友");
            if (c.Me.Requests.Contains(f.Id))
            {
                MakeFriends(c.Me, f);
            }
            else if (!c.Me.Friends.Contains(f.Id))
            {
                f.Requests.Add(c.Me.Id);
            }
            return Public(f, c.Me);
        }

        /// <summary>Ends a friendship, or a request in either direction.</summary>
        JsonNode DelFriend(Call c)
        {
            string fid = c.Str("fid") ?? "";
            c.Me.Friends.Remove(fid);
            c.Me.Requests.Remove(fid);
            var f = Find(fid);
            if (f != null)
            {
                f.Friends.Remove(c.Me.Id);
                f.Requests.Remove(c.Me.Id);
            }
            return true;
        }

        // ---- gifts ----

        JsonNode RequestCash(Call c)
        {
            var f = Friend(c.Me, c.Str("fid"));
            if (c.Me.CashAsked.Contains(f.Id)) throw new Fail("今天已经向这位好友请求过奖杯了");
            if (c.Me.QuotaRequestCash <= 0) throw new Fail("今天的请求次数已经用完了");
            c.Me.CashAsked.Add(f.Id);
            c.Me.QuotaRequestCash--;
            gifts.Add(new Gift { Id = nextGift++, To = f.Id, From = c.Me.Id, ItemId = "CASH", Num = 1, Type = 1, SendDt = Stamp() });
            return true;
        }

        JsonNode GiveEnergy(Call c)
        {
            var f = Friend(c.Me, c.Str("fid"));
            if (!f.IsOpenEnergy) throw new Fail("对方没有开启轮胎赠送");
            if (c.Me.EnergyGiven.Contains(f.Id)) throw new Fail("今天已经赠送过这位好友了");
            if (c.Me.QuotaGiveEnergy <= 0) throw new Fail("今天的赠送次数已经用完了");
            c.Me.EnergyGiven.Add(f.Id);
            c.Me.QuotaGiveEnergy--;
            c.Me.SnsPoint += Rules.GiveEnergySnsPoint;
            Count(c.Me, "totalGiftSend", 1);
            gifts.Add(new Gift { Id = nextGift++, To = f.Id, From = c.Me.Id, ItemId = "ENERGY", Num = 1, Type = 2, SendDt = Stamp() });
            return true;
        }

        JsonNode QueryGiftList(Call c)
        {
            return ListOf(gifts.Where(g => g.To == c.Me.Id && Find(g.From) != null), g => new JsonObject
            {
                ["id"] = g.Id, ["player"] = Public(Find(g.From)), ["itemId"] = g.ItemId, ["itemNum"] = g.Num, ["type"] = g.Type,
                ["sendDt"] = g.SendDt,
            });
        }

        Gift MyGift(Player me, int id, int type) => gifts.FirstOrDefault(g => g.Id == id && g.To == me.Id && g.Type == type);

        /// <summary>Takes the tyres a friend gave.</summary>
        void TakeTyres(Player me, Gift g)
        {
            me.Energy += g.Num;
            gifts.Remove(g);
        }

        JsonNode ConfirmGiveGift(Call c)
        {
            TakeTyres(c.Me, MyGift(c.Me, c.Int("giftId"), 2) ?? throw new Fail("礼物不存在"));
            return true;
        }

        JsonNode ConfirmGiveGiftBatched(Call c)
        {
            foreach (var id in c.P["giftIds"] as JsonArray ?? new JsonArray())
            {
                var g = MyGift(c.Me, (int)Num(id), 2);
                if (g != null) TakeTyres(c.Me, g);
            }
            return true;
        }

        /// <summary>Gives the trophies a friend asked for.</summary>
        JsonNode GiveCash(Call c)
        {
            var g = MyGift(c.Me, c.Int("giftId"), 1) ?? throw new Fail("请求不存在");
            Pay(c.Me, 0, g.Num);
            var f = Find(g.From);
            if (f != null) f.Cash += g.Num;
            Count(c.Me, "totalGiftSend", 1);
            gifts.Remove(g);
            return true;
        }

        // ---- PK ----

        JsonObject PkUser(PkSide s)
        {
            var p = Find(s.UserId);
            return new JsonObject
            {
                ["userId"] = s.UserId, ["name"] = p?.Name, ["coin"] = s.Coin, ["score"] = s.Score, ["maxScore"] = p?.MaxScore ?? 0,
                ["raceDate"] = s.RaceDate, ["carId"] = s.CarId, ["driverId"] = s.DriverId,
            };
        }

        PkSide Raced(Player p, int coin, int score, string carId) =>
            new PkSide { UserId = p.Id, Coin = coin, Score = score, RaceDate = Stamp(), CarId = carId, DriverId = p.CurrDriverId };

        /// <summary>The player raced to challenge fid: a PK waiting for fid's race.</summary>
        void SendPk(Player p, string fid, int coin, int score, string carId)
        {
            var f = Find(fid);
            if (f == null || f == p) return;
            pks.Add(new Pk
            {
                Id = nextPk++,
                Sender = Raced(p, coin, score, carId),
                Receiver = new PkSide { UserId = f.Id, CarId = f.LastCarId, DriverId = f.CurrDriverId },
            });
        }

        /// <summary>The player answered PK id: the winner may fetch 20% of his race coins.</summary>
        void FinishPk(Player p, int id, int coin, int score, string carId)
        {
            var pk = pks.FirstOrDefault(x => x.Id == id && x.Receiver.UserId == p.Id && x.Receiver.RaceDate == null);
            if (pk == null) return;
            pk.Receiver = Raced(p, coin, score, carId);
            bool senderWins = pk.Winner == pk.Sender;
            pk.RewardCoin = (int)Math.Floor(0.2 * pk.Winner.Coin);
            var sender = Find(pk.Sender.UserId);
            if (sender != null) Count(sender, senderWins ? "totalPkWin" : "totalPkLose", 1);
            Count(p, senderWins ? "totalPkLose" : "totalPkWin", 1);
        }

        JsonNode QueryPkList(Call c)
        {
            return ListOf(pks.Where(x => x.Has(c.Me.Id) && !x.ClosedBy.Contains(c.Me.Id)), x => new JsonObject
            {
                ["id"] = x.Id, ["sender"] = PkUser(x.Sender), ["receiver"] = PkUser(x.Receiver), ["rewardCoin"] = x.RewardCoin,
                ["rewardDate"] = x.RewardDate,
            });
        }

        Pk MyPk(Player me, int id) => pks.FirstOrDefault(x => x.Id == id && x.Has(me.Id)) ?? throw new Fail("PK记录不存在");

        JsonNode FetchPkReward(Call c)
        {
            var pk = MyPk(c.Me, c.Int("pkId"));
            if (pk.Receiver.RaceDate == null) throw new Fail("PK尚未结束");
            if (pk.Winner.UserId != c.Me.Id) throw new Fail("您没有赢得这场PK");
            if (pk.RewardDate != null) throw new Fail("奖励已经领取过了");
            c.Me.Coin += pk.RewardCoin;
            pk.RewardDate = Stamp();
            pk.ClosedBy.Add(c.Me.Id);
            return true;
        }

        JsonNode ReadPkRecord(Call c)
        {
            MyPk(c.Me, c.Int("pkId")).ClosedBy.Add(c.Me.Id);
            return true;
        }
    }
}
