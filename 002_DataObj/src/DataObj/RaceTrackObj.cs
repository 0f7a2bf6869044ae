/*
 * Describes one track in a race: its starting score, player count, coin and diamond rewards, and
 * its top players, each read into a TrackTopUser.
 */
using Common;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

namespace DataObj
{
    public class RaceTrackObj : BaseObj
    {
        /// <summary>
        /// 起始分数
        /// </summary>
        public long Score;

        /// <summary>
        /// 人数
        /// </summary>
        public int Num;

        /// <summary>
        /// 金币奖励
        /// </summary>
        public long Coin;

        /// <summary>
        /// 钻石奖励
        /// </summary>
        public long Cash;

        /// <summary>
        /// 前10玩家信息
        /// </summary>
        public List<TrackTopUser> TopList = new List<TrackTopUser>();

        public override void InitData(IDictionary data)
        {
            if (data == null)
                return;

            if (data.Contains("score"))
            {
                // Score and both rewards are read as long and Num as int; missing keys keep the
                // earlier values.
                Score = data.GetValue<long>("score");
            }
            if (data.Contains("num"))
            {
                Num = data.GetValue<int>("num");
            }
            if (data.Contains("coin"))
            {
                Coin = data.GetValue<long>("coin");
            }
            if (data.Contains("cash"))
            {
                Cash = data.GetValue<long>("cash");
            }
            // The top list is cleared on every call and refilled only when "top" holds a list, so
            // missing or non-list data leaves it empty.
            TopList.Clear();
            if (data.Contains("top") && data["top"] is IList)
            {
                foreach (object item in data["top"] as IList)
                {
                    TrackTopUser tung = new TrackTopUser();
                    // An element that is not a dictionary is passed as null and gives a
                    // TrackTopUser with default fields.
                    tung.InitData(item as IDictionary);
                    TopList.Add(tung);
                }
            }
        }
    }
}
