/*
 * Fills two leaderboard lists from a response dictionary: top entries go to TopList and myRank
 * entries to MyRanksList. Each element is parsed by RankUserObj.InitData.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DataObj
{
    public class RankActivityObj : BaseObj
    {
        public List<RankUserObj> TopList = new List<RankUserObj>();
        public List<RankUserObj> MyRanksList = new List<RankUserObj>();

        public RankActivityObj()
        {
        }

        public override void InitData(System.Collections.IDictionary data)
        {
            // A missing key keeps the list's previous contents. A present key whose value is not a
            // List<object> clears the list and leaves it empty.
            if (data.Contains("top"))
            {
                TopList.Clear();
                var dataList = data["top"] as List<object>;
                if (dataList != null)
                {
                    foreach (var element in dataList)
                    {
                        var rankUser = new RankUserObj();
                        // Each element must be a dictionary or the cast throws. A null element
                        // passes the cast and yields a RankUserObj with default fields.
                        rankUser.InitData((System.Collections.IDictionary)element);
                        TopList.Add(rankUser);
                    }
                }
            }

            if (data.Contains("myRank"))
            {
                MyRanksList.Clear();
                var dataList = data["myRank"] as List<object>;
                if (dataList != null)
                {
                    foreach (var element in dataList)
                    {
                        var rankUser = new RankUserObj();
                        rankUser.InitData((System.Collections.IDictionary)element);
                        MyRanksList.Add(rankUser);
                    }
                }
            }
        }
    }
}
