/*
 * Holds the state of a race event: which race is open, the player's own entry, any reward amounts
 * and a map of races by key. InitData resets the open race, the map and the player's entry before
 * reading, so these reflect only the latest data. The reward amounts keep their earlier values
 * unless their keys are present.
 */
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DataObj
{
    public class RaceActivityObj : BaseObj
    {
        /// <summary>
        /// 当前开放的比赛标识
        /// </summary>
        public string CurrRaceNum;

        /// <summary>
        /// TrackInfo集合
        /// </summary>
        public Dictionary<string,RaceInfoObj> RaceDict;

        /// <summary>
        /// 我的比赛信息
        /// </summary>
        public RaceMyInfoObj MyRaceInfo;

        /// <summary>
        /// 获取的金币
        /// </summary>
        public int RewardCoin=-1;

        /// <summary>
        /// 获取的钻石
        /// </summary>
        public int RewardCash = -1;

        public override void InitData(IDictionary data)
        {
            // These three fields are cleared even when data is null, so a null update empties
            // them.
            CurrRaceNum = null;
            RaceDict = null;
            MyRaceInfo = null;
            if (data == null)
                return;
            if (data.Contains("currRaceNum"))
            {
                CurrRaceNum = data.GetValue<string>("currRaceNum");
            }
            if (data.Contains("myRace"))
            {
                MyRaceInfo = new RaceMyInfoObj();
                MyRaceInfo.InitData(data.GetValue<IDictionary>("myRace"));
            }
            // Both reward fields start at -1, and InitData does not reset them, so an update
            // without the key keeps the last amount.
            if (data.Contains("rewardCoin"))
            {
                RewardCoin = data.GetValue<int>("rewardCoin");
            }
            // This key is read with a capital R, unlike "rewardCoin".
            if (data.Contains("RewardCash"))
            {
                RewardCash = data.GetValue<int>("RewardCash");
            }
            // The map is built only when "races" holds a dictionary; otherwise RaceDict stays null
            // after the reset above.
            if (data.Contains("races") && data["races"] is IDictionary)
            {
                RaceDict = new System.Collections.Generic.Dictionary<string, RaceInfoObj>();
                foreach (DictionaryEntry de in data.GetValue<IDictionary>("races"))
                {
                    RaceInfoObj track = new RaceInfoObj();
                    track.InitData(de.Value as IDictionary);
                    RaceDict[(string)de.Key] = track;
                }
            }
        }
    }
}
