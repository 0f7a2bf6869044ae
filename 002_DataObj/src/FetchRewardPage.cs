/*
 * Reward result page shown after a PK race. It fills its two labels and either asks the server for
 * the reward or marks the record read. Its buttons lead to the store, car selection or main page.
 * When the Navigation scene is already loaded, the page destroys itself and asks the navigation
 * panel to switch. Otherwise it records the wanted page as the navigation default and fades to
 * that scene.
 */
using UnityEngine;
using Common;
using fastJSON;
using DataObj;
using RemoteService;

public class FetchRewardPage : MonoBehaviour
{
    public UILabel RewardCoinLabel;
    public UILabel RewardMsgLabel;
    public string RewardCoin
    {
        set
        {
            RewardCoinLabel.text = value;
        }
    }
    public string RewardMsg
    {
        set
        {
            RewardMsgLabel.text = value;
        }
    }
    void Start()
    {
    }

    void Update()
    {
    }

    void OnStoreBtnClick()
    {
        // The other navigation handlers follow the same pattern. DefaultPage is set before the
        // scene load so the panel opens on that page once the scene is up.
        if (Application.loadedLevelName.Equals("Navigation"))
        {

            GlobalUtils.DestroyGameObject(gameObject, true);
            NavigationPanel.Instance.DisplayStorePage();
        }
        else
        {
            NavigationPanel.DefaultPage = NavigationPanel.Pages.StorePage;
            LevelLoadFade.FadeAndLoadLevel("Navigation");
        }
    }
    void OnCarSelectionBtnClick()
    {
        if (Application.loadedLevelName.Equals("Navigation"))
        {
            GlobalUtils.DestroyGameObject(gameObject, true);
            NavigationPanel.Instance.DisplayCarSelectionPage();
        }
        else
        {
            NavigationPanel.DefaultPage = NavigationPanel.Pages.CarSelectionPage;
            LevelLoadFade.FadeAndLoadLevel("Navigation");
        }
    }
    void OnMainPageBtnClick()
    {
        if (Application.loadedLevelName.Equals("Navigation"))
        {
            GlobalUtils.DestroyGameObject(gameObject, true);
            NavigationPanel.Instance.DisplayMainPage();
        }
        else
        {
            NavigationPanel.DefaultPage = NavigationPanel.Pages.MainPage;
            LevelLoadFade.FadeAndLoadLevel("Navigation");
        }
    }

    public void OnShareBtnClick()
    {
        // Time is frozen while the share dialog is open. The callback restores normal speed
        // whether or not the share succeeded.
        Time.timeScale = 0;

        UMShareInfo share = new UMShareInfo(UMShareApi.SharePlatform.QQ);
        share.Content = "我在《全民飞车》里又干掉了一位对手，乌龟们跟在后面吃烟吧！";
        share.ClickUrl = GlobalUtils.GetShareUrl();
        UMShareApi.Instance.OpenShare(share, (UMShareResult result) =>
        {
            if (result.Result)
            {
                MessageBox.PopupMessage("分享成功");
            }
            Time.timeScale = 1;
        });
    }

    /// <summary>
    /// Winners see a fixed 0.2 multiplier and the coin total from pkInfoObj, and the reward fetch
    /// is sent. Losers only have the record sent as read, and the page is destroyed at once.
    /// </summary>
    public void DisplayFetchResultPage(PkInfo pkInfoObj)
    {
        if (pkInfoObj.IsWinner)
        {
            RewardCoin = "X" + 0.2f + "倍";
            RewardMsg = "您在PK赛中获得了胜利！\n奖励为本次比赛中获得金币数的" + 0.2f + "倍！\n共计" + pkInfoObj.RewardCoin + "枚金币！";
            transform.parent = gameObject.transform;
            transform.localPosition = Vector3.zero;
            transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
            RemoteClient.Instance.FetchPkReward(pkInfoObj.Id, (result) =>
            {
                if (result.IsSuccess)
                {

                }
            });
        }
        else
        {
            RemoteClient.Instance.ReadPkRecord(pkInfoObj.Id, (result)=>{});
            GlobalUtils.DestroyGameObject(this.gameObject, true);
        }
    }
}
