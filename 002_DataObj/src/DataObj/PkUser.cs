using Common;
using System.Collections;

namespace DataObj
{
    /// <summary>
    /// Pk用户
    /// </summary>
    public class PkUser : BaseObj
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId;

        /// <summary>
        /// 用户名
        /// </summary>
        public string Name;

        /// <summary>
        /// 用户金币
        /// </summary>
        public int Coin;

        /// <summary>
        /// 此PK分数
        /// </summary>
        public int Score;

        /// <summary>
        /// 用户PK分数(比赛中的最大分数)
        /// </summary>
        public int MaxScore;

        /// <summary>
        /// 比赛日期
        /// </summary>
        public string RaceDate;

        /// <summary>
        /// 汽车ID
        /// </summary>
        public string CarId;

        /// <summary>
        /// 驾驶员ID
        /// </summary>
        public string DriverId;

        /// <summary>
        /// Does nothing on null data. Every field is set, and missing keys get whatever GetValue
        /// returns for them.
        /// </summary>
        public override void InitData(System.Collections.IDictionary data)
        {
            if (data == null)
                return;

            UserId = data.GetValue<string>("userId");
            Name = data.GetValue<string>("name");
            Coin = data.GetValue<int>("coin");
            Score = data.GetValue<int>("score");
            MaxScore = data.GetValue<int>("maxScore");
            RaceDate = data.GetValue<string>("raceDate");
            CarId = data.GetValue<string>("carId");
            DriverId = data.GetValue<string>("driverId");
        }
    }
}
