/*
 * Holds one owned car's upgrade state and derives its shown stats, upgrade costs, sound path and
 * prefab path from that car's entry in the shared configuration. InitData fills the id and level
 * fields from a server dictionary and drops the cached config entry. Every derived property then
 * reads that entry lazily through CarConfig, keyed by carId. Stats grow linearly with how far
 * level is above the config's base level and with each stat's sub-level, which runs up to 3.
 * Upgrade costs come from separate config entries whose keys are built from upgradeRef, level and
 * the next sub-level.
 */
using Common;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;



namespace DataObj
{
    public class CarObj : BaseObj
    {
        /// <summary>
        /// 汽车ID
        /// </summary>
        public string carId;

        /// <summary>
        /// 等级
        /// </summary>
        public int level;

        /// <summary>
        /// 加速度等级
        /// </summary>
        public int accLevel;

        /// <summary>
        /// 最大速度等级
        /// </summary>
        public int maxSpeedLevel;

        /// <summary>
        /// 油耗等级
        /// </summary>
        public int oilLevel;

        /// <summary>
        /// 汽车配置信息
        /// </summary>

        private IDictionary _carConfig;

        /// <summary>
        /// Starts true and changes only when the data given to InitData has a "show" key, so a
        /// later InitData without that key keeps the earlier value.
        /// </summary>
        public bool isShow = true;

        /// <summary>
        /// 汽车品质
        /// </summary>
        public int Quality
        {
            get
            {
                // Read from the config entry on every access, so it follows whatever carId
                // InitData last set.
                return CarConfig.GetValue<int>("quality");
            }
        }

        /// <summary>
        /// 加速度
        /// </summary>
        public double Acc
        {
            get
            {
                // Each level above the config's base level counts as three sub-levels at 0.3 each,
                // less 0.2, a net 0.7 per level, plus 0.3 per accLevel; e.g. base level 1, level 2
                // and accLevel 1 give (1*3+1)*0.3 - 0.2 = 1.0 added to InitAcc.
                double acc = (((level - CarConfig.GetValue<int>("level")) * 3) + accLevel) * 0.3;
                acc += ((level - CarConfig.GetValue<int>("level")) * -0.2f);
                return InitAcc + acc;
            }
        }

        /// <summary>
        /// 下一个加速度
        /// </summary>
        public double NextAcc
        {
            get
            {
                // Sub-levels stop at 3 and -1 tells callers there is no next value; below that the
                // result is Acc plus one more 0.3 step.
                if (accLevel >= 3)
                {
                    return -1;
                }
                double acc = (((level - CarConfig.GetValue<int>("level")) * 3) + accLevel + 1) * 0.3;
                acc += ((level - CarConfig.GetValue<int>("level")) * -0.2f);
                return InitAcc + acc;
            }
        }

        /// <summary>
        /// 下一级加速度升级所需金币
        /// </summary>
        public int NextAccCoin
        {
            get
            {
                if (accLevel >= 3)
                {
                    return -1;
                }
                // Builds the cost entry's key from the car's upgradeRef, its level and the
                // sub-level being bought, e.g. upgradeRef 2, level 1 and accLevel 0 give
                // "ACC2-1_1"; the price is that entry's "coin" value.
                string key = "ACC" + CarConfig["upgradeRef"] + "-" + level + "_" + (accLevel + 1);
                return ConfigUtil.Instance.Config.GetValue<IDictionary>(key).GetValue<int>("coin");
            }
        }

        /// <summary>
        /// 油耗
        /// </summary>
        public double Oil
        {
            get
            {
                // Same shape as Acc with 0.6 per sub-level and 0.4 taken off per level, a net 1.4
                // per level; e.g. two levels above base with oilLevel 0 adds 6*0.6 - 0.8 = 2.8 to
                // InitOil.
                double oil = (((level - CarConfig.GetValue<int>("level")) * 3) + oilLevel) * 0.6;
                oil += ((level - CarConfig.GetValue<int>("level")) * -0.4f);
                return InitOil + oil;
            }
        }

        /// <summary>
        /// 下一油耗
        /// </summary>
        public double NextOil
        {
            get
            {
                // Returns -1 once oilLevel reaches 3; otherwise the result is Oil plus one 0.6
                // step.
                if (oilLevel >= 3)
                {
                    return -1;
                }
                double oil = (((level - CarConfig.GetValue<int>("level")) * 3) + oilLevel + 1) * 0.6;
                oil += ((level - CarConfig.GetValue<int>("level")) * -0.4f);
                return InitOil + oil;
            }
        }

        /// <summary>
        /// 下一级油耗升级所需金币
        /// </summary>
        public int NextOilCoin
        {
            get
            {
                if (oilLevel >= 3)
                {
                    return -1;
                }
                // The key follows the acceleration pattern with an "OIL" prefix, and the cost is
                // the "coin" value of that config entry.
                string key = "OIL" + CarConfig["upgradeRef"] + "-" + level + "_" + (oilLevel + 1);
                return ConfigUtil.Instance.Config.GetValue<IDictionary>(key).GetValue<int>("coin");
            }
        }

        /// <summary>
        /// 最大速度
        /// </summary>
        public double MaxSpeed
        {
            get
            {
                // 12 per sub-level and 8 taken off per level, so each level above base adds a net
                // 28; e.g. one level above base with maxSpeedLevel 2 gives (3+2)*12 - 8 = 52 over
                // InitMaxSpeed.
                double speed = (((level - CarConfig.GetValue<int>("level")) * 3) + maxSpeedLevel) * 12;
                speed += ((level - CarConfig.GetValue<int>("level")) * -8f);
                return InitMaxSpeed + speed;
            }
        }

        /// <summary>
        /// 下一个最大速度
        /// </summary>
        public double NextMaxSpeed
        {
            get
            {
                // Returns -1 at maxSpeedLevel 3 or more; otherwise the result is MaxSpeed plus 12.
                if (maxSpeedLevel >= 3)
                {
                    return -1;
                }
                double speed = (((level - CarConfig.GetValue<int>("level")) * 3) + maxSpeedLevel + 1) * 12;
                speed += ((level - CarConfig.GetValue<int>("level")) * -8f);
                return InitMaxSpeed + speed;
            }
        }

        /// <summary>
        /// 下一级最大速度升级所需金币
        /// </summary>
        public int NextMaxSpeedCoin
        {
            get
            {
                if (maxSpeedLevel >= 3)
                {
                    return -1;
                }
                // The key uses the "MXSPD" prefix with upgradeRef, level and the next sub-level,
                // and is looked up in the global config like the other cost lookups.
                string key = "MXSPD" + CarConfig["upgradeRef"] + "-" + level + "_" + (maxSpeedLevel + 1);
                return ConfigUtil.Instance.Config.GetValue<IDictionary>(key).GetValue<int>("coin");
            }
        }

        /// <summary>
        /// 锁定描述
        /// </summary>
        public string LockDesc
        {
            get
            {
                return CarConfig.GetValue<string>("lockDesc");
            }
        }

        /// <summary>
        /// 汽车描述
        /// </summary>
        public string CarDesc
        {
            get
            {
                return CarConfig.GetValue<string>("carDesc");
            }
        }

        /// <summary>
        /// 车前摇动态声音
        /// </summary>
        public string CarSelectionSound
        {
            get
            {
                // Puts a fixed folder path in front of the configured sound name, giving a
                // resource path.
                return "Audios/DriverSound/" + CarConfig.GetValue<string>("carSelSound");
            }
        }

        /// <summary>
        /// 是否换型
        /// </summary>
        public bool IsMultiShapes
        {
            get
            {
                // A car counts as having several shapes when its config entry has a "carSubIds"
                // key, whatever that key holds.
                return CarConfig.Contains("carSubIds");
            }
        }

        /// <summary>
        /// 当前汽车的Prefab位置
        /// </summary>
        public string CurrentCarPrefabFile
        {
            get
            {
                if (IsMultiShapes)
                {
                    // Clamps level to 1..4 and uses it as a 1-based index into the car's sub-ids,
                    // so level 0 picks the first sub-id and level 6 picks the fourth.
                    int subLevel = Math.Max(1, level);
                    subLevel = Math.Min(4, subLevel);
                    return "PlayerCars/" + ConfigUtil.Instance.GetCarSubIds(carId)[subLevel - 1];
                }
                else
                {
                    return "PlayerCars/" + carId;
                }
            }
        }

        /// <summary>
        /// 是否预览变形
        /// </summary>
        public bool IsPreMultiShow
        {
            get
            {
                // A missing key counts as false, so the flag is only read where the entry defines
                // it.
                if (CarConfig.Contains("preMultiShow") && CarConfig.GetValue<bool>("preMultiShow"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 汽车配置信息
        /// </summary>
        private IDictionary CarConfig
        {
            get
            {
                // Loaded once from the "CARS" section of the shared config and cached; InitData
                // clears the cache so that a new carId takes effect.
                if (_carConfig == null)
                {
                    _carConfig = ConfigUtil.Instance.Config.GetValue<IDictionary>("CARS").GetValue<IDictionary>(carId);
                }
                return _carConfig;
            }
        }

        /*配置表中的一些属性Wrap*/
        public double InitAcc { get { return CarConfig.GetValue<double>("acc"); } }

        public double InitOil { get { return CarConfig.GetValue<double>("oil"); } }

        public double InitMaxSpeed { get { return CarConfig.GetValue<double>("maxSpeed"); } }

        /// <summary>
        /// This is the base level that level is measured against in Acc, Oil and MaxSpeed and in
        /// their Next values.
        /// </summary>
        public int InitLevel { get { return CarConfig.GetValue<int>("level"); } }

        public int UpgradeRef { get { return CarConfig.GetValue<int>("upgradeRef"); } }

        public bool Buyable { get { return CarConfig.GetValue<bool>("buyable"); } }

        /// <summary>
        /// 初始化汽车属性
        /// </summary>
        /// <param name="data">汽车数据</param>
        public override void InitData(IDictionary data)
        {
            // Null data leaves the object unchanged, including any cached config entry.
            if (data == null)
                return;
            carId = data.GetValue<string>("carId");
            // Drops the cached config entry so the next CarConfig access loads the entry for the
            // new carId.
            _carConfig = null;

            level = data.GetValue<int>("level");
            accLevel = data.GetValue<int>("accLevel");
            maxSpeedLevel = data.GetValue<int>("maxSpeedLevel");
            oilLevel = data.GetValue<int>("oilLevel");

            if (data.Contains("show"))
            {
                isShow = data.GetValue<bool>("show");
            }
        }
    }
}
