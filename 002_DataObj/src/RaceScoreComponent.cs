/*
 * Fills one leaderboard row from a RaceScoreObj and decides which action buttons it offers.
 * Assigning DataObject sets the name, score, rank badge, car and photo, passes the player id to
 * the PK, tyre, gift and request-cup button groups, and sets their states from the row data, the
 * local player and the friend list. DisplayPage1Btns or DisplayPage2Btns then chooses which groups
 * are visible; DisplayPage2Btns reads the stored row, so DataObject must be set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using DataObj;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RaceScoreComponent : MonoBehaviour
{
    public GameObject TyreGameObject;
    public GameObject PkGameObject;
    public GameObject GiftGameObject;
    public GameObject RequestCupGameObject;

    public UILabel NameLabel;
    public UITexture PlayerImgTex;
    public UILabel ScoreLabel;
    public UILabel RankLabel;
    public UISprite RankSprite;
    public UISlicedSprite BackGroundSprite;
    public UISprite CarImgSprite;
    public UserAchieveInfo AchieveInfo;
    public UILabel TopVal;  //超越前%百分比值
    public GameObject TopInfoGo;

    /// <summary>
    /// When true, a friend with PK open still gets the FriendOff PK button; it is read only while
    /// DataObject is being assigned, so it must be set before that.
    /// </summary>
    public bool isPKPending = false;

    private RaceScoreObj raceObj;

    bool isSelected;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Page 1 always shows the tyre and PK groups, whoever the row belongs to.
    /// </summary>
    public void DisplayPage1Btns()
    {
        NGUITools.SetActive(TyreGameObject, true);
        NGUITools.SetActive(PkGameObject, true);
        NGUITools.SetActive(GiftGameObject, false);
        NGUITools.SetActive(RequestCupGameObject, false);
    }

    /// <summary>
    /// The player's own row shows the tyre and PK groups; other rows show the gift group, plus the
    /// request-cup group only if the system configuration holds "requestGift" as true.
    /// </summary>
    public void DisplayPage2Btns()
    {
        if (raceObj.PlayerId.Equals(GlobalData.Player._id))
        {
            NGUITools.SetActive(TyreGameObject, true);
            NGUITools.SetActive(PkGameObject, true);
            NGUITools.SetActive(GiftGameObject, false);
            NGUITools.SetActive(RequestCupGameObject, false);

        }
        else
        {
            NGUITools.SetActive(TyreGameObject, false);
            NGUITools.SetActive(PkGameObject, false);
            NGUITools.SetActive(GiftGameObject, true);
            //赠送请求控件
            bool bl = false;
            if (GlobalData.Player.SystemConf != null && GlobalData.Player.SystemConf.Contains("requestGift"))
            {
                bl = GlobalData.Player.SystemConf.GetValue<bool>("requestGift");
            }
            NGUITools.SetActive(RequestCupGameObject, bl);

        }
    }

    public RaceScoreObj DataObject
    {
        set
        {
            raceObj = value;
            TopInfoGo.SetActive(false);

            NameLabel.text = raceObj.Name;
            ScoreLabel.text = raceObj.Score + "";

            // Ranks below 4 show a cup icon named by rank, so rank 2 gives "CupIcon2"; rank 1 also
            // gets the green background and selects the row, which shows the achievement info.
            // Higher ranks show the number as text.
            if (raceObj.Rank < 4)
            {
                NGUITools.SetActive(RankLabel.gameObject, false);
                NGUITools.SetActive(RankSprite.gameObject, true);
                RankSprite.spriteName = "CupIcon" + raceObj.Rank;

                if (raceObj.Rank == 1)
                {
                    BackGroundSprite.spriteName = "RankGreenBG";
                    IsSelected = true;
                }
            }
            else
            {
                NGUITools.SetActive(RankLabel.gameObject, true);
                NGUITools.SetActive(RankSprite.gameObject, false);
                RankLabel.text = raceObj.Rank + "";
            }

            if (string.IsNullOrEmpty(raceObj.RaceCar))
            {
                NGUITools.SetActive(CarImgSprite.gameObject, false);
            }
            else
            {
                CarImgSprite.spriteName = raceObj.RaceCar;
            }
            //init image
            StartCoroutine(GlobalUtils.FillUrlImg(PlayerImgTex, raceObj.Photo));

            // All four groups must exist on their objects; each receives the player id that its
            // click handlers send to the server.
            var pkComponent = PkGameObject.GetComponent<PKBtnGroup>();
            var tyreComponent = TyreGameObject.GetComponent<TyreBtnGroup>();
            var giftComponent = GiftGameObject.GetComponent<GiftBtn>();
            var requestComponent = RequestCupGameObject.GetComponent<RequestCupBtnGroup>();
            pkComponent.PlayerId = raceObj.PlayerId;
            tyreComponent.PlayerId = raceObj.PlayerId;
            giftComponent.PlayerId = raceObj.PlayerId;
            requestComponent.PlayerId = raceObj.PlayerId;

            if (raceObj.PlayerId.Equals(GlobalData.Player._id))
            {
                tyreComponent.Status = raceObj.TyreOpened ? TyreBtnGroup.TyreStatus.SelfOn : TyreBtnGroup.TyreStatus.SelfOff;
                pkComponent.Status = raceObj.PkOpened ? PKBtnGroup.PKStatus.SelfOn : PKBtnGroup.PKStatus.SelfOff;
            }
            else
            {
                // Null when the row is not in the friend list; then only the open flags decide the
                // tyre and PK states, and the request-cup group stays disabled.
                var friend = GlobalData.FriendInfo.FriendList.FirstOrDefault(fp => fp._id == raceObj.PlayerId);
                tyreComponent.Status = raceObj.TyreOpened ? TyreBtnGroup.TyreStatus.FriendOn : TyreBtnGroup.TyreStatus.FriendOff;
                // A friend who cannot currently receive energy is shown as already sent, even
                // though their tyres are open.
                if (raceObj.TyreOpened && friend != null && !friend.CanGiveEnergy)
                {
                    tyreComponent.Status = TyreBtnGroup.TyreStatus.AlreadySent;
                }
                pkComponent.Status = raceObj.PkOpened ? PKBtnGroup.PKStatus.FriendOn : PKBtnGroup.PKStatus.FriendOff;
                if (raceObj.PkOpened && isPKPending)
                {
                    pkComponent.Status = PKBtnGroup.PKStatus.FriendOff;
                }
                //赠送请求控件按钮
                if (GlobalData.Player.QuotaRequestCash > 0 && friend != null && friend.CanRequestCash)
                {
                    requestComponent.Status = RequestCupBtnGroup.BtnStatus.Enable;
                }
                else
                {
                    requestComponent.Status = RequestCupBtnGroup.BtnStatus.Disable;
                }
            }

            AchieveInfo.UserId = raceObj.PlayerId;
            var obj = GlobalData.FriendInfo.FriendList.FirstOrDefault(obj2 => obj2._id == raceObj.PlayerId);
            // The local player is not in the friend list, so the player's own record supplies the
            // achievement level.
            if (obj == null && raceObj.PlayerId.Equals(GlobalData.Player._id))
            {
                obj = GlobalData.Player;
            }
            // For example, a level that maps to 5 shows "TOP5%"; zero, or no record, leaves the
            // top info hidden.
            int topValue = obj != null ? GlobalUtils.GetPlayerTopValueByAchieveLevel(obj.AchievementLevel) : 0;
            if (topValue > 0)
            {
                TopInfoGo.SetActive(true);
                TopVal.text = "TOP" + topValue + "%";
            }
        }
    }

    /// <summary>
    /// The achievement info's visibility follows this flag; the DataObject setter only ever sets it
    /// to true.
    /// </summary>
    public bool IsSelected
    {
        get { return isSelected; }
        set
        {
            isSelected = value;
            AchieveInfo.gameObject.SetActive(isSelected);
        }
    }

    /// <summary>
    /// Downloads an image from url and puts it on the UITexture of go; an empty url yields once and
    /// leaves the texture unchanged.
    /// </summary>
    IEnumerator InitImg(GameObject go, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            yield return null;
        }
        else
        {
            var wwwurl = new WWW(url);

            yield return wwwurl;
            var tex = go.GetComponent<UITexture>();

            tex.mainTexture = wwwurl.texture;
        }
    }
}
