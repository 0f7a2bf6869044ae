/*
 * One ranked player on a track, with id, name, score and run count read from a dictionary.
 */
using Common;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

namespace DataObj
{
    public class TrackTopUser : BaseObj
    {
        public string Id;
        public string Name;
        public int Score;
        public int RunCount;

        public override void InitData(IDictionary data)
        {
            // Null data changes nothing, and each field updates only when its key is present, so
            // earlier values survive partial data.
            if (data == null)
                return;
            if (data.Contains("_id"))
            {
                Id = data.GetValue<string>("_id");
            }
            if (data.Contains("name"))
            {
                Name = data.GetValue<string>("name");
            }
            if (data.Contains("score"))
            {
                Score = data.GetValue<int>("score");
            }
            if (data.Contains("runCount"))
            {
                RunCount = data.GetValue<int>("runCount");
            }
        }
    }
}
