using UnityEngine;
using System.Collections;
using Common;
using System.Linq;
using DataObj;

/// <summary>
/// Start and Update are empty. The data methods are static and need no instance.
/// </summary>
public class FriendsInfo : MonoBehaviour
{
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Gets the friend road block data.
    /// 获取好友路障距离;
    /// </summary>
    /// <returns>The friend road block data.</returns>
    public static BetterList<RaceScoreObj> GetFriendRoadBlockData()
    {
        // Builds ten fixed entries with score i and rank i + 1. The car id cycles CAR-1 to CAR-8,
        // so i = 8 gives CAR-1 and i = 9 gives CAR-2.
        BetterList<RaceScoreObj> list = new BetterList<RaceScoreObj>();
        for (int i = 0; i < 10; i++)
        {
            RaceScoreObj ro = new RaceScoreObj();
            ro.Score = i;
            ro.Name = "xxx" + i;
            ro.Rank = i + 1;
            ro.RaceCar = "CAR-" + (1 + i % 8);
            list.Add(ro);
        }

        return list;
    }

    /// <summary>
    /// Gets the friend race score.
    /// 好友赛车比赛榜单;
    /// </summary>
    /// <returns>The friend race score.</returns>
    public static BetterList<RaceScoreObj> GetFriendRaceScore()
    {
        System.Collections.Generic.IList<DataObj.PlayerObj> playerList = GlobalData.FriendInfo.FriendList;
        // OrderByDescending is stable, so tied scores keep their friend-list order. ToList copies,
        // so GlobalData.FriendInfo.FriendList itself is not reordered.
        var tempPlayerList = playerList.OrderByDescending(player =>
        {
            return player.maxScore;
        }
        );
        playerList = tempPlayerList.ToList();

        BetterList<RaceScoreObj> list = new BetterList<RaceScoreObj>();
        for (int i = 0; i < playerList.Count; i++)
        {
            DataObj.PlayerObj playerObj = playerList[i];
            RaceScoreObj rso = new RaceScoreObj();
            rso.Photo = playerObj.ImgUrl;
            rso.PlayerId = playerObj._id;
            rso.Name = playerObj.name;
            rso.RaceCar = playerObj.maxScoreCarId;
            // Rank is the 1-based position after sorting, so tied scores still get different
            // ranks.
            rso.Rank = i + 1;
            rso.Score = playerObj.maxScore;
            rso.PkOpened = playerObj.isOpenPk;
            rso.TyreOpened = playerObj.isOpenEnergy;
            list.Add(rso);
        }


        return list;
    }

    /// <summary>
    /// Gets the friend race score.
    /// </summary>
    /// <returns>The friend race score.</returns>
    public static BetterList<RaceScoreObj> GetTotalFriendScore()
    {
        return null;
    }
}
