/*
 * Holds the player's own entry in a race event, read by InitData: the race key, join time, track,
 * last run time and coin and diamond bets.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace DataObj
{
    public class RaceMyInfoObj:BaseObj
    {

        public string RaceNum;

        public DateTime JoinDt;
        /// <summary>
        /// 赛道
        /// </summary>
        public int Track;

        public int LastRunTime;

        /// <summary>
        /// 下注数量
        /// </summary>
        public int BetCoin;

        public int BetCash;

        /// <summary>
        /// 发放奖励时间
        /// </summary>
        public DateTime? RewardDt;

        public override void InitData(IDictionary data)
        {
            if (data == null)
                return;
            // Optional keys update their fields only when present, so earlier values survive
            // partial data.
            if (data.Contains("raceNum"))
            {
                RaceNum = data.GetValue<string>("raceNum");
            }
            if (data.Contains("joinTime"))
            {
                // joinTime is a server timestamp that GlobalUtils converts to a DateTime.
                JoinDt = GlobalUtils.ConvertServerTimestamp2DateTime(data.GetValue<int>("joinTime"));
            }
            if (data.Contains("track"))
            {
                Track = data.GetValue<int>("track");
            }
            if (data.Contains("lastRunTime"))
            {
                LastRunTime = data.GetValue<int>("lastRunTime");
            }
            // The bets are read without a presence check, so each call sets both of them.
            BetCoin = data.GetValue<int>("betCoin");
            BetCash = data.GetValue<int>("betCash");
        }
    }
}
