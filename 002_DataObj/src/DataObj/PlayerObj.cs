/*
 * Holds a player's account, currencies, energy, scores, owned cars and item package, built up from
 * server dictionaries. InitData applies only the keys that are present, so it can be called again
 * with partial updates and leaves the other fields as they were. Cars and package entries are
 * merged by key, not replaced. Coin, cash, bonus and energy are stored in backing fields as
 * whatever encript returns and read back through decript, so reads and writes should go through
 * the properties. GetNextEnergySecond and UsePackageItem act on this state, and UsePackageItem
 * also reports the use through RemoteClient.
 */
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace DataObj
{
    /// <summary>
    /// 玩家对象
    /// </summary>
    public class PlayerObj : BaseObj
    {
        /// <summary>
        /// ID
        /// </summary>
        public string _id;

        /// <summary>
        /// 显示名称
        /// </summary>
        public string name;

        /// <summary>
        /// 账号名称
        /// </summary>
        public string loginName;

        /// <summary>
        /// 密码
        /// </summary>
        public string password;

        /// <summary>
        /// 平台ID
        /// </summary>
        public int platformId;

        /// <summary>
        /// 金币数量
        /// </summary>
        private int _coin;
        /// <summary>
        /// The getter and setter pass through decript and encript, so the _coin field holds only
        /// what encript returned.
        /// </summary>
        public int coin
        {
            get
            {
                return decript(_coin);
            }
            set
            {
                _coin = encript(value);
            }
        }

        /// <summary>
        /// 钻石数量
        /// </summary>
        private int _cash;
        /// <summary>
        /// Same pattern as coin: _cash is written through encript and read through decript.
        /// </summary>
        public int cash
        {
            get
            {
                return decript(_cash);
            }
            set
            {
                _cash = encript(value);
            }
        }

        /// <summary>
        /// 红利
        /// </summary>
        private int _bonus;
        /// <summary>
        /// Same pattern as coin for _bonus.
        /// </summary>
        public int bonus
        {
            get
            {
                return decript(_bonus);
            }
            set
            {
                _bonus = encript(value);
            }
        }

        /// <summary>
        /// 当前选择的驾驶员ID
        /// </summary>
        public string currDriverId;

        /// <summary>
        /// 最后使用的汽车Id
        /// </summary>
        public string lastCarId;

        /// <summary>
        /// 拥有驾驶员ID 列表
        /// </summary>
        public IList<string> driverIds = new List<string>();

        /// <summary>
        /// 体力
        /// </summary>
        public int _energy;
        /// <summary>
        /// _energy is public, but it holds the encript form, so read and write the energy through
        /// this property.
        /// </summary>
        public int energy
        {
            get
            {
                return decript(_energy);
            }
            set
            {
                _energy = encript(value);
            }
        }

        /// <summary>
        /// 体力最后体会时间
        /// </summary>
        public int lastEnergyUpdated;

        /// <summary>
        /// 最后添加分数的时间
        /// </summary>
        public int lastUpdated;

        /// <summary>
        /// 最大PK分数（自己）
        /// </summary>
        public int maxScore;

        /// <summary>
        /// 最大PK分数创建时间（自己）
        /// </summary>
        public int maxScoreTime;
        
        /// <summary>
        /// 最大PK分数的赛车ID（自己）
        /// </summary>
        public string maxScoreCarId;

        /// <summary>
        /// 最后提交的PK分数（自己）
        /// </summary>
        public int lastScore;

        /// <summary>
        /// 最后PK分数创建时间（自己）
        /// </summary>
        public int lastScoreTime;

        /// <summary>
        /// 最大PK分数的驾驶员ID（自己）
        /// </summary>
        public string maxScoreDriverId;

        /// <summary>
        /// 是否开放pk
        /// </summary>
        public bool isOpenPk = true;

        /// <summary>
        ///是否开放体力赠送
        /// </summary>
        public bool isOpenEnergy = true;

        /// <summary>
        /// 拥有的赛车
        /// </summary>
        public IDictionary<string, CarObj> cars = new Dictionary<string, CarObj>();

        /// <summary>
        /// 道具包
        /// </summary>
        public IDictionary<string, PackageItemObj> package = new Dictionary<string, PackageItemObj>();

        /// <summary>
        ///今日行走距离
        /// </summary>
        public int TodayDist;

        /// <summary>
        /// 最后领取行走奖励距离
        /// </summary>
        public int LastRewardDist;

        /// <summary>
        /// 今日充值体力次数
        /// </summary>
        public int TodayResetNum;

        /// <summary>
        /// 成就点
        /// </summary>
        public int AchievementPoint;

        /// <summary>
        /// 成就等级
        /// </summary>
        public int AchievementLevel;

        /// <summary>
        /// SNS积分
        /// </summary>
        public int SnsPoint;

        /// <summary>
        /// 头像URL
        /// </summary>
        public string ImgUrl;

        /// <summary>
        /// 当天请求道具额度
        /// </summary>
        public int QuotaRequestCash;

        /// <summary>
        /// 当天赠送能量额度
        /// </summary>
        public int QuotaGiveEnergy;

        /// <summary>
        /// 被禁止请求道具
        /// </summary>
        public bool CanRequestCash = true;

        /// <summary>
        /// 被禁止赠送能量
        /// </summary>
        public bool CanGiveEnergy = true;

        /// <summary>
        /// 系统配置
        /// </summary>
        public IDictionary SystemConf;

        /// <summary>
        /// 最后领取每日奖励天数
        /// </summary>
        public string LastRcivDailyRwdDay;

        /// <summary>
        /// 更改账号名称次数
        /// </summary>
        public int  ChangeNameNum;

        /// <summary>
        /// 累计充值数量
        /// </summary>
        public int totalChargeAmt;

        /// <summary>
        /// 单笔充值最大金额
        /// </summary>
        public int maxChargeOnce;

        /// <summary>
        /// 今日总充值额
        /// </summary>
        public int todayTotalCharge;

        /// <summary>
        /// 最后接受福利1奖励时间（毫秒数）
        /// </summary>
        public int lastRcivPGft1RwdTime;

        /// <summary>
        /// 最后接受福利2奖励时间（毫秒数）
        /// </summary>
        public int lastRcivPGft2RwdTime;

        /// <summary>
        /// 最后接受福利3奖励时间（毫秒数）
        /// </summary>
        public int lastRcivPGft3RwdTime;


        /// <summary>
        /// Runs each of the four setters once, so the backing fields start as encript of 0 and not
        /// as a raw default.
        /// </summary>
        public PlayerObj()
        {
            coin = 0;
            cash = 0;
            energy = 0;
            bonus = 0;
        }

        /// <summary>
        /// 初始化玩家信息
        /// </summary>
        /// <param name="data">玩家数据</param>
        public override void InitData(IDictionary data)
        {
            // Null data leaves every field unchanged.
            if (data == null)
                return;

            // Each key is applied only when present, so a partial update changes just the fields
            // it names.
            if (data.Contains("_id"))
                _id = data.GetValue<string>("_id");
            if (data.Contains("name"))
                name = data.GetValue<string>("name");
            if (data.Contains("loginName"))
                loginName = data.GetValue<string>("loginName");
            if (data.Contains("password"))
                password = data.GetValue<string>("password");
            if (data.Contains("platformId"))
                platformId = data.GetValue<int>("platformId");
            if (data.Contains("coin"))
                coin = data.GetValue<int>("coin");
            if (data.Contains("cash"))
                cash = data.GetValue<int>("cash");
            if (data.Contains("currDriverId"))
                currDriverId = data.GetValue<string>("currDriverId");
            if (data.Contains("lastCarId"))
                lastCarId = data.GetValue<string>("lastCarId");
            if (data.Contains("driverIds") && data["driverIds"] != null)
            {
                // Appends without clearing, as a partial update may name only new drivers; an id
                // already held is not added again.
                foreach (string id in data["driverIds"] as IList)
                {
                    if (!driverIds.Contains(id))
                        driverIds.Add(id);
                }
            }
            if (data.Contains("energy"))
                energy = data.GetValue<int>("energy");
            if (data.Contains("lastEnergyUpdated"))
                lastEnergyUpdated = data.GetValue<int>("lastEnergyUpdated");
            if (data.Contains("lastUpdated"))
                lastUpdated = data.GetValue<int>("lastUpdated");
            if (data.Contains("maxScore"))
                maxScore = data.GetValue<int>("maxScore");
            if (data.Contains("maxScoreTime"))
                maxScoreTime = data.GetValue<int>("maxScoreTime");
            if (data.Contains("maxScoreCarId"))
                maxScoreCarId = data.GetValue<string>("maxScoreCarId");
            if (data.Contains("maxScoreDriverId"))
                maxScoreDriverId = data.GetValue<string>("maxScoreDriverId");
            if (data.Contains("lastScore"))
                lastScore = data.GetValue<int>("lastScore");
            if (data.Contains("lastScoreTime"))
                lastScoreTime = data.GetValue<int>("lastScoreTime");
            if (data.Contains("isOpenPk"))
                isOpenPk = data.GetValue<bool>("isOpenPk");
            if (data.Contains("isOpenEnergy"))
                isOpenEnergy = data.GetValue<bool>("isOpenEnergy");
            if (data.Contains("todayDist"))
                TodayDist = data.GetValue<int>("todayDist");
            if (data.Contains("todayResetNum"))
                TodayResetNum = data.GetValue<int>("todayResetNum");
            if (data.Contains("lastRewardDist"))
                LastRewardDist = data.GetValue<int>("lastRewardDist");
            if (data.Contains("achievePoint"))
                AchievementPoint = data.GetValue<int>("achievePoint");
            if (data.Contains("achieveLevel"))
                AchievementLevel = data.GetValue<int>("achieveLevel");
            if (data.Contains("snsPoint"))
                SnsPoint = data.GetValue<int>("snsPoint");
            // Each car entry replaces the one under the same key with a fresh CarObj, and cars not
            // named in the update stay; a null entry still stores a CarObj whose fields are empty.
            if (data.Contains("cars") && data["cars"] != null)
            {
                IDictionary cl = data.GetValue<IDictionary>("cars");
                foreach (DictionaryEntry carData in cl)
                {
                    CarObj carObj = new CarObj();
                    carObj.InitData(carData.Value as IDictionary);
                    cars[(string)carData.Key] = carObj;
                }
            }
            // Merged by key like cars: named items get a new PackageItemObj and items not named
            // are kept.
            if (data.Contains("package") && data["package"] != null)
            {
                foreach (DictionaryEntry packageItem in data["package"] as IDictionary)
                {
                    PackageItemObj packageObj = new PackageItemObj();
                    packageObj.InitData(packageItem.Value as IDictionary);
                    package[(string)packageItem.Key] = packageObj;
                }
            }
            if (data.Contains("QuotaRequestCash"))
                QuotaRequestCash = data.GetValue<int>("QuotaRequestCash");
            if (data.Contains("QuotaGiveEnergy"))
                QuotaGiveEnergy = data.GetValue<int>("QuotaGiveEnergy");
            if (data.Contains("CanRequestCash"))
                CanRequestCash = data.GetValue<bool>("CanRequestCash");
            if (data.Contains("CanGiveEnergy"))
                CanGiveEnergy = data.GetValue<bool>("CanGiveEnergy");
            if (data.Contains("SystemConf"))
                SystemConf = data.GetValue<IDictionary>("SystemConf");
            if (data.Contains("lastRcivDailyRwdDay"))
                LastRcivDailyRwdDay = data.GetValue<string>("lastRcivDailyRwdDay");
            if (data.Contains("changeNameNum"))
                ChangeNameNum = data.GetValue<int>("changeNameNum");
            if (data.Contains("totalChargeAmt"))
                totalChargeAmt = data.GetValue<int>("totalChargeAmt");
            if (data.Contains("maxChargeOnce"))
                maxChargeOnce = data.GetValue<int>("maxChargeOnce");
            if (data.Contains("todayTotalCharge"))
                todayTotalCharge = data.GetValue<int>("todayTotalCharge");
            if (data.Contains("lastRcivPGft1RwdTime"))
                lastRcivPGft1RwdTime = data.GetValue<int>("lastRcivPGft1RwdTime");
            if (data.Contains("lastRcivPGft2RwdTime"))
                lastRcivPGft2RwdTime = data.GetValue<int>("lastRcivPGft2RwdTime");
            if (data.Contains("lastRcivPGft3RwdTime"))
                lastRcivPGft3RwdTime = data.GetValue<int>("lastRcivPGft3RwdTime");
        }

        /// <summary>
        /// 获取下次回复体力的剩余时间
        /// </summary>
        public int GetNextEnergySecond()
        {
            // At or above the energy cap nothing is pending, so 0 is returned.
            if (this.energy >= Constants.ENERGY_MAX)
                return 0;
            // Elapsed seconds since the last energy update, by server time; e.g. with a cooldown
            // of 300 and 120 seconds elapsed the result is 180, and zero or negative elapsed time
            // returns the full cooldown.
            int time = RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp() - lastEnergyUpdated;
            return time > 0 ? (Constants.RACE_TIMES_CD_SECOND - time) : Constants.RACE_TIMES_CD_SECOND;
        }

        /// <summary>
        /// 使用物品
        /// </summary>
        /// <param name="itemId">物品Id</param>
        public bool UsePackageItem(string itemId)
        {
            // Only an item with a positive count can be used; otherwise the method returns false
            // and nothing changes.
            if(package.ContainsKey(itemId) && package[itemId].num > 0)
            {
                // Reports one use to the server with a null final argument, then lowers the local
                // count by one.
                RemoteClient.Instance.UseItemFromPackage(itemId, 1,null);
                package[itemId].num--;
                // An entry whose count falls below 1 is removed, so a used-up item no longer
                // appears in package.
                if(package[itemId].num<1)
                {
                    package.Remove(itemId);
                }
                return true;
            }
            return false;
        }
    }
}
