/*
 * Holds one race's results. Gold, score and the three counters live in private fields written
 * through encript and read through decript, while runLength and DestroyCarCount are plain. The
 * constructor chooses the round's car from the trial flag.
 */
using UnityEngine;
using Common;

namespace DataObj
{
    public class RoundData : BaseObj
    {
        public const string RateType_Normal = "Normal";
        public const string RateType_PK = "PK";

        public int runLength;
        public int DestroyCarCount;

        private int _gold;
        private int _score;
        private int _totalCha;
        private int _totalPass;
        private int _maxChaCount;

        public string carId = "CAR-1";  //暂时应该使用的车辆 Id
        public string driverId = string.Empty; // 记录驾驶的飞手
        public string compareDirverName = string.Empty;
        public CarObj carObj = null;
        /// <summary>
        /// As a field initializer, this fixes PK or Normal from GlobalData.IsOnPkStatus when the
        /// object is built, not when it is read.
        /// </summary>
        public string rateType = GlobalData.IsOnPkStatus ? RateType_PK : RateType_Normal;
        public int hightScore = 0;
        public int playerCurrentRank = -1;
        public bool isRecordBroken = false;
        public int pkId = -1;

        public RoundData()
        {
            // Going through the properties stores the encoded form of zero in each backing field,
            // not the raw default.
            this.gold = 0;
            this.score = 0;
            this.TotalCha = 0;
            this.MaxChaCount = 0;
            this.TotalPass = 0;
            carObj = new CarObj();
            // In trial mode the car is Player.lastCarId, which OnTrailBtnClick sets to CAR-6.
            // Otherwise it is carId, CAR-1 by default.
            if (GlobalData.IsOnTrail)
            {
                carObj.carId = GlobalData.Player.lastCarId;
            }
            else
            {
                carObj.carId = carId;
            }
        }

        //金币
        public int gold
        {
            get { return decript(_gold); }
            set { _gold = encript(value); }
        }

        //分数
        public int score
        {
            get { return decript(_score); }
            set { _score = encript(value); }
        }

        //距离
        public int distance
        {
            // A read-only alias of runLength, not encoded.
            get { return this.runLength; }
        }

        //最大连续数
        public int MaxChaCount
        {
            get { return decript(_maxChaCount); }
            set { _maxChaCount = encript(value); }
        }

        //总抢夺数
        public int TotalCha
        {
            get { return decript(_totalCha); }
            set { _totalCha = encript(value); }
        }

        //总放过数
        public int TotalPass
        {
            get { return decript(_totalPass); }
            set { _totalPass = encript(value); }
        }
    }
}
