/*
 * Shows the opponent of a pending match, or hides itself when there is none. RefreshUi picks a
 * source in order: first the PK friend from GlobalData's friend list, then the player chosen from
 * the ranking. It runs once from Start.
 */
using UnityEngine;
using Common;
using System.Linq;
using System;

public class PkPlayerInfo : MonoBehaviour {

    public UILabel PlayerName; //好友昵称  
    public UISprite PlayerDriverImg;
    public UITexture PlayerImg;
    
	// Use this for initialization
	void Start () {
        
        RefreshUi();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void RefreshUi()
    {
        //玩家处于pk状态,显示pk玩家信息
        if (GlobalData.IsOnPkStatus)
        {
            NGUITools.SetActive(this.gameObject, true);
            string playerId = GlobalData.PkFriendId;
            PlayerName.text = GlobalUtils.GetFriendNameById(playerId);

            // The friend's list entry gives the default driver sprite; the PK list loop below can
            // replace it.
            DataObj.PlayerObj friendInfo = GlobalData.FriendInfo.FriendList.FirstOrDefault(fInfo => fInfo._id == playerId);
            //显示朋友头像
            StartCoroutine(GlobalUtils.FillUrlImg(PlayerImg, friendInfo.ImgUrl));
            this.PlayerDriverImg.spriteName = GlobalUtils.GetDriverSpriteName(friendInfo.currDriverId, friendInfo.lastCarId);
            
            //从pk list中 查找是否在PkInfo中有更新的赛车信息
            foreach(DataObj.PkInfo pkInfo in GlobalData.PkInfoList)
            {
                if (playerId.Equals(pkInfo.Sender.UserId))
                {
                    this.PlayerDriverImg.spriteName = GlobalUtils.GetDriverSpriteName(pkInfo.Sender.DriverId, pkInfo.Sender.CarId);
                    break;
                }
            }
        }
        //显示服务器排名中 选中的玩家信息, 不请求好友列表
        else if(GlobalData.RankPkUserInfo != null)
        {
            // This branch sets only the name and the driver sprite; PlayerImg is left as it was.
            NGUITools.SetActive(this.gameObject, true);
            PlayerName.text = GlobalData.RankPkUserInfo.Name;
            PlayerDriverImg.spriteName = GlobalUtils.GetDriverSpriteName(GlobalData.RankPkUserInfo.DriverId, GlobalData.RankPkUserInfo.CarId);
        }
        else
        {
            NGUITools.SetActive(this.gameObject, false);
        }
    }

}
