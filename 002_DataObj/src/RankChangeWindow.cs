/*
 * Animates the local player moving up one place on the friend leaderboard. Init fills two rows,
 * one for the player and one for the friend now ranked just below, and one second later
 * ChangeAnimation swaps their vertical positions. The buttons close the window and continue to the
 * round result, open the store scene, or share the new rank to WeChat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataObj;
using System.Linq;
using Prime31;
using Common;

public class RankChangeWindow : MonoBehaviour
{
    public RankChangePlayerInfo CurrentPlayerInfo;
    public RankChangePlayerInfo FriendPlayerInfo;

    private Vector3 downPos = new Vector3(0, 0, 0);
    private Vector3 upPos = new Vector3(0, 127, 0);

	// Use this for initialization
	void Start () {
        Init();
	}

    void Update () {
    }

    private void Init() {

        int currentRank = GlobalUtils.GetPlayerCurrentRank(GlobalData.Player._id);

        CurrentPlayerInfo.PlayerInfo = GlobalData.Player;
        CurrentPlayerInfo.Rank = currentRank;

        // Friends are sorted by best score, highest first; the friend at index currentRank, shown
        // with rank currentRank + 1, is the one just below the player's rank, so rank 3 shows
        // friendList[3] labelled 4, and the list must have more entries than currentRank.
        IList<PlayerObj> friendList = GlobalData.FriendInfo.FriendList.OrderByDescending(p => p.maxScore).ToList();
      
        PlayerObj friendInfo = friendList[currentRank];
        FriendPlayerInfo.PlayerInfo = friendInfo;
        FriendPlayerInfo.Rank = currentRank + 1;

        Invoke("ChangeAnimation", 1);
    }

    private void ChangeAnimation() {

        // A new TweenPosition is added to each row on every call, moving the player from y 0 up to
        // 127 and the friend from 127 down to 0 in 0.5 s.
        TweenPosition tween = CurrentPlayerInfo.gameObject.AddComponent<TweenPosition>();
        tween.from = this.downPos;
        tween.to = this.upPos;
        tween.duration = 0.5f;
        tween.method = UITweener.Method.Linear;
        
        TweenPosition friendTween = FriendPlayerInfo.gameObject.AddComponent<TweenPosition>();
        friendTween.from = this.upPos;
        friendTween.to = this.downPos;
        friendTween.duration = 0.5f;
        friendTween.method = UITweener.Method.Linear;
    }

    void OnContinueBtnClick(){
        NGUITools.Destroy(gameObject);
        GamePagePanel.Instance.DisplayRoundResult(); 
    }

    void OnStoreBtnClick() {
        NGUITools.Destroy(gameObject);
        NavigationPanel.DefaultPage = NavigationPanel.Pages.StorePage;
        LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
    }

    void OnShareBtnClick() {
        int currentRank = GlobalUtils.GetPlayerCurrentRank(GlobalData.Player._id);

        UMShareInfo info = new UMShareInfo(UMShareApi.SharePlatform.UMShareWeiXin, false);
        // The message text includes the current rank.
        info.Content = string.Format("我的赛车排名上升到第{0}名了,你能排多少,快过来看看", currentRank);
        info.ClickUrl = GlobalUtils.GetShareUrl();
        UMShareApi.Instance.OpenShare(info, (UMShareResult result) => {
            if (result.Result)
            {
                MessageBox.PopupMessage("分享成功");
            }
            // Time scale is set back to 1 after the share dialog closes, whether or not the share
            // succeeded.
            Time.timeScale = 1;//分享之后重新开始race计时
        });
    }
}
