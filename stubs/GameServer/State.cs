// Stand-in for the game server: the in-memory state (players, friends, gifts, PKs, races, orders), the config and the player views.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>A refused request: the message is shown to the player.</summary>
    internal sealed class Fail : Exception
    {
        public readonly JsonNode Data;

        public Fail(string message, JsonNode data = null) : base(message)
        {
            Data = data;
        }
    }

    internal static class Rules
    {
        public const string StartCar = "CAR-1", StartDriver = "DRV-1";
        public const int StartCoin = 5000, StartCash = 20, MaxEnergy = 6, EnergySeconds = 600;
        public const int DailyCash = 2, QuotaRequestCash = 5, QuotaGiveEnergy = 5, GiveEnergySnsPoint = 10, ChangeNameCash = 30;
        public const int DayDistance = 160000, Tracks = 6, RaceCooldown = 900;
    }

    internal sealed class Car
    {
        public string Id;
        public int Level;
        // Option -> upgrade step (0..3) at this level.
        public readonly Dictionary<string, int> Steps = new Dictionary<string, int> { ["ACC"] = 0, ["MXSPD"] = 0, ["OIL"] = 0 };

        public JsonObject ToJson()
        {
            return new JsonObject
            {
                ["carId"] = Id, ["level"] = Level, ["accLevel"] = Steps["ACC"], ["maxSpeedLevel"] = Steps["MXSPD"], ["oilLevel"] = Steps["OIL"],
            };
        }
    }

    internal sealed class MyRace
    {
        public string RaceNum;
        public long JoinTime, LastRunTime;
        public int Track, BetCoin;
    }

    internal sealed class Player
    {
        public string Id, LoginName, Password, Name, CurrDriverId, LastCarId, Day, LoginDay, LastDailyRwdDay;
        public string MaxScoreCarId, MaxScoreDriverId, ChallengeDt;
        public int PlatformId, Coin, Cash, Energy, SnsPoint, MaxScore, LastScore, TodayDist, TodayResetNum, LastRewardDist;
        public int QuotaRequestCash, QuotaGiveEnergy, AchievePoint, AchieveLevel, ChangeNameNum;
        public int TotalChargeAmt, MaxChargeOnce, TodayTotalCharge, RankScore, Repute;
        public long LastEnergyUpdated, LastUpdated, MaxScoreTime, LastScoreTime, PGft1, PGft2, PGft3;
        public bool IsOpenPk = true, IsOpenEnergy = true;
        public readonly List<string> DriverIds = new List<string>();
        public readonly Dictionary<string, Car> Cars = new Dictionary<string, Car>();
        public readonly Dictionary<string, int> Package = new Dictionary<string, int>();
        public readonly Dictionary<string, long> Counters = new Dictionary<string, long>();
        // Friends; Requests holds the ids of players who asked to be this player's friend.
        public readonly HashSet<string> Friends = new HashSet<string>(), Requests = new HashSet<string>();
        // Today's per-friend flags: trophies asked from, tyres given to.
        public readonly HashSet<string> CashAsked = new HashSet<string>(), EnergyGiven = new HashSet<string>();
        public MyRace Race;
    }

    internal sealed class Gift
    {
        public int Id, Num, Type;
        public string To, From, ItemId, SendDt;
    }

    internal sealed class PkSide
    {
        public string UserId, RaceDate, CarId, DriverId;
        public int Coin, Score;
    }

    internal sealed class Pk
    {
        public int Id, RewardCoin;
        public PkSide Sender, Receiver;
        public string RewardDate;
        public readonly HashSet<string> ClosedBy = new HashSet<string>();

        /// <summary>The sender wins only with a higher score.</summary>
        public PkSide Winner => Sender.Score > Receiver.Score ? Sender : Receiver;

        public bool Has(string playerId) => Sender.UserId == playerId || Receiver.UserId == playerId;
    }

    internal sealed class Race
    {
        public string Num;
        public long Start;
        public readonly long[] Score = new long[Rules.Tracks], Coin = new long[Rules.Tracks];
        public readonly int[] Players = new int[Rules.Tracks];
        // Per track: player id -> (score, runs).
        public readonly Dictionary<string, (long Score, int Runs)>[] Top =
            Enumerable.Range(0, Rules.Tracks).Select(i => new Dictionary<string, (long, int)>()).ToArray();
    }

    internal sealed class Order
    {
        public int Num, Money, Cash;
        public string PlayerId, ItemId, ForId; // ForId: who gets the trophies (a friend, or null: the payer)
        public bool Paid, Credited;
    }

    /// <summary>One service call: the signed-in player and the request params.</summary>
    internal sealed class Call
    {
        public readonly Player Me;
        public readonly JsonObject P;
        public Player SignedIn;

        public Call(Player me, JsonObject p)
        {
            Me = me;
            P = p;
        }

        public bool Has(string k) => P[k] != null;
        public int Int(string k) => (int)Game.Num(P[k]);
        public string Str(string k) => Game.Str(P[k]);
        public bool Bool(string k) => P[k] is JsonValue v && v.TryGetValue(out bool b) ? b : Game.Num(P[k]) != 0;
    }

    internal sealed partial class Game
    {
        readonly JsonObject Config;
        public readonly Func<long> Now;
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, Player> logins = new Dictionary<string, Player>();
        readonly List<Player> rank = new List<Player>();
        readonly List<Gift> gifts = new List<Gift>();
        readonly List<Pk> pks = new List<Pk>();
        readonly Dictionary<string, Race> races = new Dictionary<string, Race>();
        readonly Dictionary<int, Order> orders = new Dictionary<int, Order>();
        readonly List<(int Id, string Title, string Content)> messages = new List<(int, string, string)>
        {
            (1, "欢迎", "欢迎来到游戏！每天登录都可以领取奖杯奖励。"),
            (2, "赛事活动", "赛事活动每小时举行一期，选择赛道报名，赢取金币大奖！"),
        };
        readonly Random random = new Random();
        readonly Dictionary<string, Func<Call, JsonNode>> services;
        int nextId = 10001, nextGift = 1, nextPk = 1, nextOrder = 1001;

        static readonly HashSet<string> AuthServices = new HashSet<string>
        {
            "User.login_", "User.register_", "User.autoRegister_", "User.login360_", "Sns91.login_", "PP.login_",
        };

        public static bool IsAuth(string service) => service != null && AuthServices.Contains(service);

        public Game(JsonObject config, Func<long> now)
        {
            Config = config;
            Now = now;
            services = new Dictionary<string, Func<Call, JsonNode>>
            {
                ["User.login_"] = Login, ["User.register_"] = Register, ["User.autoRegister_"] = AutoRegister,
                ["User.login360_"] = Login360, ["Sns91.login_"] = c => LoginPlatform(c, "91:"), ["PP.login_"] = c => LoginPlatform(c, "pp:"),
                ["User.changeName"] = ChangeName, ["User.setOpenEnergy"] = SetOpenEnergy, ["User.setOpenPk"] = SetOpenPk,
                ["User.changeCurrDriver"] = ChangeCurrDriver, ["User.useItem"] = UseItem,
                ["Store.buyItem"] = BuyItem, ["Store.buyCar"] = BuyCar, ["Store.buyGoods"] = BuyGoods,
                ["Store.changeBySnsPoint"] = ChangeBySnsPoint, ["Store.buyAndUseItem"] = BuyAndUseItem,
                ["Car.StartRace"] = StartRace, ["Car.finishRace2"] = FinishRace, ["Car.upgradeCar"] = UpgradeCar,
                ["Car.upgradeOption"] = UpgradeOption,
                ["Task.fetchDailyTaskReward"] = FetchDailyTaskReward, ["Task.resetDailyTask"] = ResetDailyTask,
                ["Gift.giveDailyCashReward"] = GiveDailyCashReward, ["Gift.queryGiftList"] = QueryGiftList,
                ["Gift.requestCash"] = RequestCash, ["Gift.giveEnergy"] = GiveEnergy, ["Gift.giveCash"] = GiveCash,
                ["Gift.confirmGiveGift"] = ConfirmGiveGift, ["Gift.confirmGiveGiftBatched"] = ConfirmGiveGiftBatched,
                ["Gift.givePaymentReward"] = GivePaymentReward,
                ["Message.getSystemMsg"] = GetSystemMsg,
                ["Achievement.getAchievement"] = GetAchievement, ["Achievement.achieveLevelUpgrade"] = AchieveLevelUpgrade,
                ["Friend.queryFriends"] = QueryFriends, ["Friend.queryRecommendUser"] = QueryRecommendUser,
                ["Friend.searchUserByName"] = SearchUserByName, ["Friend.addFriend"] = AddFriend,
                ["Friend.delFriend"] = DelFriend, ["Friend.queryPkList"] = QueryPkList,
                ["Friend.fetchPkReward"] = FetchPkReward, ["Friend.readPkRecord"] = ReadPkRecord,
                ["RankActivity.getTop"] = RankTop, ["RankActivity.getMyRanks"] = RankMine,
                ["RaceActivity.queryInfo"] = RaceQueryInfo, ["RaceActivity.bet"] = RaceBet,
                ["RaceActivity.fetchRewardAndRemove"] = RaceFetchReward, ["RaceActivity.cleanCdTime"] = RaceCleanCd,
                ["Payment.regOrder"] = RegOrder, ["Payment.chkOrder"] = ChkOrder, ["Sns91.chkOrder"] = ChkOrder,
            };
        }

        public JsonNode Invoke(string service, Call c)
        {
            if (service == null || !services.TryGetValue(service, out var run))
            {
                throw new Fail("未知的服务: " + service);
            }
            if (c.Me != null)
            {
                Refresh(c.Me);
            }
            return run(c);
        }

        // ---- values ----

        public static long Num(JsonNode n)
        {
            if (n is JsonValue v)
            {
                if (v.TryGetValue(out long l)) return l;
                if (v.TryGetValue(out int i)) return i;
                if (v.TryGetValue(out double d)) return (long)d;
                if (v.TryGetValue(out string s) && double.TryParse(s, out d)) return (long)d;
                if (v.TryGetValue(out bool b)) return b ? 1 : 0;
            }
            return 0;
        }

        public static string Str(JsonNode n) => n is JsonValue v && v.TryGetValue(out string s) ? s : n?.ToJsonString();

        static JsonArray ListOf<T>(IEnumerable<T> items, Func<T, JsonNode> view) => new JsonArray(items.Select(view).ToArray());

        static DateTime Date(long ts) => DateTimeOffset.FromUnixTimeSeconds(ts).LocalDateTime;

        string Today => Date(Now()).ToString("yyyy-MM-dd");

        string Stamp() => Date(Now()).ToString("yyyy-MM-dd HH:mm:ss");

        /// <summary>A top-level config entry such as an item, driver, bundle, COIN-n or TYRE-n.</summary>
        JsonObject Entry(string id) => id == null ? null : Config[id] as JsonObject;

        JsonObject CarConfig(string carId) =>
            (carId == null ? null : (Config["CARS"] as JsonObject)?[carId] as JsonObject) ?? throw new Fail("赛车不存在");

        // ---- players ----

        public Player FindByLogin(string loginName) => loginName != null && logins.TryGetValue(loginName, out var p) ? p : null;

        Player Find(string id) => id != null && players.TryGetValue(id, out var p) ? p : null;

        Player Create(string loginName, string password, string name, int platformId, string id = null)
        {
            var p = new Player
            {
                Id = id ?? (nextId++).ToString(), LoginName = loginName, Password = password, Name = name, PlatformId = platformId,
                Coin = Rules.StartCoin, Cash = Rules.StartCash, Energy = Rules.MaxEnergy, LastEnergyUpdated = Now(),
                CurrDriverId = Rules.StartDriver, LastCarId = Rules.StartCar, Day = Today,
                QuotaRequestCash = Rules.QuotaRequestCash, QuotaGiveEnergy = Rules.QuotaGiveEnergy,
            };
            p.DriverIds.Add(Rules.StartDriver);
            p.Cars[Rules.StartCar] = NewCar(Rules.StartCar);
            players[p.Id] = p;
            logins[loginName] = p;
            rank.Add(p);
            return p;
        }

        Car NewCar(string carId) => new Car { Id = carId, Level = (int)Num(CarConfig(carId)["level"]) };

        /// <summary>Brings the player up to the clock: a new server day resets the day counters; tyres regenerate.</summary>
        public void Refresh(Player p)
        {
            long now = Now();
            if (p.Day != Today)
            {
                p.Day = Today;
                p.TodayDist = p.TodayResetNum = p.LastRewardDist = p.TodayTotalCharge = 0;
                p.QuotaRequestCash = Rules.QuotaRequestCash;
                p.QuotaGiveEnergy = Rules.QuotaGiveEnergy;
                p.CashAsked.Clear();
                p.EnergyGiven.Clear();
            }
            if (p.Energy < Rules.MaxEnergy)
            {
                long n = (now - p.LastEnergyUpdated) / Rules.EnergySeconds;
                if (n > 0)
                {
                    p.Energy = (int)Math.Min(Rules.MaxEnergy, p.Energy + n);
                    p.LastEnergyUpdated += n * Rules.EnergySeconds;
                }
            }
        }

        static void Pay(Player p, long coin, long cash)
        {
            if (p.Coin < coin) throw new Fail("金币不足");
            if (p.Cash < cash) throw new Fail("奖杯不足");
            p.Coin -= (int)coin;
            p.Cash -= (int)cash;
        }

        /// <summary>Adds an achievement counter (or raises it, for the max* ones) and recomputes the points.</summary>
        void Count(Player p, string name, long value, bool max = false)
        {
            p.Counters.TryGetValue(name, out long old);
            p.Counters[name] = max ? Math.Max(old, value) : old + value;
            int points = 0;
            foreach (var a in Config["achievement"] as JsonObject)
            {
                p.Counters.TryGetValue(a.Key, out long v);
                foreach (var level in a.Value["levels"].AsArray())
                {
                    if (v < Num(level["num"])) break;
                    points += (int)Num(level["point"]);
                }
            }
            p.AchievePoint = points;
        }

        /// <summary>Gives id n times: "cash", a car, a driver (new ones go to newDrivers), COIN-n, TYRE-n or a package item.</summary>
        void Grant(Player p, string id, int n, JsonArray newDrivers = null)
        {
            if (id == "cash")
            {
                p.Cash += n;
                return;
            }
            var e = Entry(id) ?? throw new Fail("物品不存在");
            switch (Str(e["type"]))
            {
                case "car":
                    if (!p.Cars.ContainsKey(id)) p.Cars[id] = NewCar(id);
                    break;
                case "driver":
                    if (!p.DriverIds.Contains(id))
                    {
                        p.DriverIds.Add(id);
                        newDrivers?.Add(id);
                    }
                    break;
                case "coin":
                    p.Coin += (int)Num(e["num"]) * n;
                    break;
                case "tyre":
                    p.Energy += (int)Num(e["num"]) * n;
                    break;
                case "item":
                    p.Package[id] = p.Package.GetValueOrDefault(id) + n;
                    break;
                default:
                    throw new Fail("物品不存在");
            }
        }

        // ---- player views ----

        /// <summary>The absolute money and progress fields sent in commonData.player.</summary>
        public JsonObject Common(Player p)
        {
            return new JsonObject
            {
                ["coin"] = p.Coin, ["cash"] = p.Cash, ["energy"] = p.Energy, ["lastEnergyUpdated"] = p.LastEnergyUpdated,
                ["snsPoint"] = p.SnsPoint, ["todayDist"] = p.TodayDist, ["todayResetNum"] = p.TodayResetNum,
                ["lastRewardDist"] = p.LastRewardDist, ["achievePoint"] = p.AchievePoint, ["achieveLevel"] = p.AchieveLevel,
                ["maxScore"] = p.MaxScore, ["lastScore"] = p.LastScore, ["totalChargeAmt"] = p.TotalChargeAmt,
                ["maxChargeOnce"] = p.MaxChargeOnce, ["todayTotalCharge"] = p.TodayTotalCharge,
            };
        }

        public JsonObject CarsJson(Player p)
        {
            var o = new JsonObject();
            foreach (var car in p.Cars.Values) o[car.Id] = car.ToJson();
            return o;
        }

        JsonObject PackageJson(Player p)
        {
            var o = new JsonObject();
            foreach (var kv in p.Package) o[kv.Key] = new JsonObject { ["itemId"] = kv.Key, ["num"] = kv.Value };
            return o;
        }

        /// <summary>What other players see; with a viewer, also whether the viewer may still ask trophies / give tyres today.</summary>
        JsonObject Public(Player p, Player viewer = null)
        {
            var o = new JsonObject
            {
                ["_id"] = p.Id, ["name"] = p.Name, ["currDriverId"] = p.CurrDriverId, ["lastCarId"] = p.LastCarId,
                ["maxScore"] = p.MaxScore, ["maxScoreTime"] = p.MaxScoreTime, ["maxScoreCarId"] = p.MaxScoreCarId,
                ["maxScoreDriverId"] = p.MaxScoreDriverId, ["lastScore"] = p.LastScore, ["achievePoint"] = p.AchievePoint,
                ["achieveLevel"] = p.AchieveLevel, ["isOpenPk"] = p.IsOpenPk, ["isOpenEnergy"] = p.IsOpenEnergy,
            };
            if (viewer != null)
            {
                o["CanRequestCash"] = !viewer.CashAsked.Contains(p.Id);
                o["CanGiveEnergy"] = !viewer.EnergyGiven.Contains(p.Id);
            }
            return o;
        }

        /// <summary>The whole player, as the auth services return it.</summary>
        public JsonObject Full(Player p)
        {
            var o = Public(p);
            foreach (var kv in Common(p).ToList()) o[kv.Key] = kv.Value?.DeepClone();
            o["loginName"] = p.LoginName;
            o["password"] = p.Password;
            o["platformId"] = p.PlatformId;
            o["lastUpdated"] = p.LastUpdated;
            o["lastScoreTime"] = p.LastScoreTime;
            o["driverIds"] = ListOf(p.DriverIds, d => d);
            o["cars"] = CarsJson(p);
            o["package"] = PackageJson(p);
            o["QuotaRequestCash"] = p.QuotaRequestCash;
            o["QuotaGiveEnergy"] = p.QuotaGiveEnergy;
            o["SystemConf"] = new JsonObject { ["exchangeCup"] = true, ["isActivityOn"] = true, ["requestGift"] = true };
            o["lastRcivDailyRwdDay"] = p.LastDailyRwdDay;
            o["changeNameNum"] = p.ChangeNameNum;
            o["lastRcivPGft1RwdTime"] = p.PGft1;
            o["lastRcivPGft2RwdTime"] = p.PGft2;
            o["lastRcivPGft3RwdTime"] = p.PGft3;
            return o;
        }
    }
}
