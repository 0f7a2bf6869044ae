/*
 * Describes one race in the event: its key times converted from server timestamps, its type, its
 * track numbers and a list of tracks, each read into a RaceTrackObj. InitData updates the
 * single-value fields only for keys that are present. It always clears and rebuilds the track
 * list, so tracks from an earlier call never remain.
 */
using Common;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

namespace DataObj
{
    public class RaceInfoObj:BaseObj
    {
        /// <summary>
        /// 比赛开始日期
        /// </summary>
        public DateTime StartDt;

        /// <summary>
        /// 比赛结束日期
        /// </summary>
        public DateTime EndDt;

        /// <summary>
        /// 下注截止日期
        /// </summary>
        public DateTime BetDeadDt;

        /// <summary>
        /// 发放奖励日期
        /// </summary>
        public DateTime RewardDt;

        /// <summary>
        /// 比赛类型（金币，钻石）
        /// </summary>
        public RaceActivityType Type;

        /// <summary>
        /// 最大赛道
        /// </summary>
        public int MaxTrack;

        /// <summary>
        /// 当前所在赛道
        /// </summary>
        public int RewardTrack;

        /// <summary>
        /// 赛道信息
        /// </summary>
        public List<RaceTrackObj> Races = new List<RaceTrackObj>();

        public override void InitData(System.Collections.IDictionary data)
        {
            if (data == null)
                return;
            if (data.Contains("startTime"))
            {
                // Server timestamps are read as ints and turned into DateTime by GlobalUtils; a
                // missing key leaves the date as it was, which is default(DateTime) on a fresh
                // object.
                StartDt = GlobalUtils.ConvertServerTimestamp2DateTime(data.GetValue<int>("startTime"));
            }
            if (data.Contains("endTime"))
            {
                EndDt = GlobalUtils.ConvertServerTimestamp2DateTime(data.GetValue<int>("endTime"));
            }
            if (data.Contains("betDeadTime"))
            {
                BetDeadDt = GlobalUtils.ConvertServerTimestamp2DateTime(data.GetValue<int>("betDeadTime"));
            }
            if (data.Contains("rewardTime"))
            {
                RewardDt = GlobalUtils.ConvertServerTimestamp2DateTime(data.GetValue<int>("rewardTime"));
            }
            if (data.Contains("trackNum"))
            {
                MaxTrack = data.GetValue<int>("trackNum");
            }
            if (data.Contains("rewardTrack"))
            {
                RewardTrack = data.GetValue<int>("rewardTrack");
            }
            if (data.Contains("type"))
            {
                // Any type string other than "cash", including null, maps to Coin.
                Type = data.GetValue<string>("type") == "cash" ? RaceActivityType.Cash : RaceActivityType.Coin;
            }

            // The list is cleared before the presence check, so data without "races" leaves it
            // empty.
            Races.Clear();
            if (data.Contains("races"))
            {
                foreach (var item in data.GetValue<IList>("races"))
                {
                    RaceTrackObj track = new RaceTrackObj();
                    // A list element that is not a dictionary reaches InitData as null and adds a
                    // RaceTrackObj with default values.
                    track.InitData(item as IDictionary);
                    Races.Add(track);
                }
            }
        }
    }
}
