/*
 * Maps one ranking row from a response dictionary onto public fields, translating keys such as
 * sn_n and score_q to Sn and Score.
 */
using UnityEngine;
using System.Collections;
using Common;

namespace DataObj
{
    public class RankUserObj : BaseObj
    {
        public string UserId;
        public string Name;
        public string CarId;
        public string DriverId;
        public int Sn;
        public int Score;
        public int Repute;
        public string ChallengeDt;

        public RankUserObj()
        {
        }

        /// <summary>
        /// Returns at once on null input. Each field is set only when its key exists, so absent
        /// keys keep the earlier value: null for strings and 0 for ints on a new object.
        /// </summary>
        public override void InitData(System.Collections.IDictionary data)
        {
            if (data == null)
            {
                return;
            }

            if (data.Contains("user_id"))
            {
                this.UserId = data.GetValue<string>("user_id");
            }
            if (data.Contains("name"))
            {
                this.Name = data.GetValue<string>("name");
            }
            if (data.Contains("car_id"))
            {
                this.CarId = data.GetValue<string>("car_id");
            }
            if (data.Contains("driver_id"))
            {
                this.DriverId = data.GetValue<string>("driver_id");
            }
            // Sn, Score and Repute are read as int, and the rest as string.
            if (data.Contains("sn_n"))
            {
                this.Sn = data.GetValue<int>("sn_n");
            }
            if (data.Contains("score_q"))
            {
                this.Score = data.GetValue<int>("score_q");
            }
            if (data.Contains("repute"))
            {
                this.Repute = data.GetValue<int>("repute");
            }
            if (data.Contains("challenge_dt"))
            {
                this.ChallengeDt = data.GetValue<string>("challenge_dt");
            }
        }
    }
}
