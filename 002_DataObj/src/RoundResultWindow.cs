/*
 * Shows the end-of-round summary of coins, distance, two score parts and their total, and picks
 * the button group by mode: PK or normal, with only a car button on a first race. A broken record
 * adds a sound, fireworks, a badge and a share button. The OK button replaces the window with the
 * PK page, which shows the PK result when the round belongs to a friend PK or the pending PK page
 * otherwise, and the other buttons load the Navigation scene with a chosen start page.
 */
using UnityEngine;
using DataObj;
using Prime31;
using System.Linq;
using Common;

public class RoundResultWindow : MonoBehaviour
{
    public GameObject NormalBtnGroupGo;
    public GameObject PkBtnGroupGo;

    public UIButton StoreBtn;
    public UIButton CarBtn;
    public UIButton MainpageBtn;

    public UILabel CoinLabel;
    public UILabel DistanceLabel;
    public UILabel RuntimeScoreLabel;
    public UILabel CaCheScoreLabel;
    public UILabel TotalLabel;
    public UISprite RecordBreakSprite;
    public UIButton ShareBtn;

    private RoundData data;
    
    public void Start()
    {
       Init();
    }

    private void Init()
    {
        data = GlobalData.getRoundData();
        CoinLabel.text = data.gold.ToString();
        DistanceLabel.text = data.runLength.ToString();
        CaCheScoreLabel.text = data.TotalCha + "[ff0000]x1000";
        RuntimeScoreLabel.text = data.score.ToString();
        // The total counts each TotalCha at 1000 points, so 3 and a score of 4500 give 7500.
        TotalLabel.text = (data.TotalCha * 1000 + data.score).ToString();

        if (GlobalData.IsOnPkStatus)
        {
            NGUITools.SetActive(NormalBtnGroupGo, false);
            NGUITools.SetActive(PkBtnGroupGo, true);
        }
        else
        {
            NGUITools.SetActive(NormalBtnGroupGo, true);
            NGUITools.SetActive(PkBtnGroupGo, false);
            // On the first race only the car button stays, moved to -22, -226, in place of the
            // store and main page buttons.
            if (GlobalUtils.IsFirstRace())
            {
                StoreBtn.gameObject.SetActive(false);
                CarBtn.gameObject.SetActive(true);
                CarBtn.transform.localPosition = new Vector3(-22, -226, 0);
                MainpageBtn.gameObject.SetActive(false);
            }
        }

        if (data.isRecordBroken)
        {
            GlobalUtils.PlaySound("Audios/CommonAudio/RoundResultBreakRecord");
            Firework2.PlayFirework(4);
        }
        else {
            GlobalUtils.PlaySound("Audios/CommonAudio/RoundResultNormal");
        }

        // Badge and share button are shown only when the record was broken.
        NGUITools.SetActive(RecordBreakSprite.gameObject, data.isRecordBroken);
        ShareBtn.gameObject.SetActive(data.isRecordBroken);
    }

    public void OnShareBtnClick()
    {
        UMShareInfo info = new UMShareInfo(UMShareApi.SharePlatform.UMShareWeiXin, false);
        info.Content = "今天又有新记录产生了，想超越我就比试比试吧！";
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


    public void OnOkBtnClick()
    {
        // The PK page takes this window's parent, is placed at the origin with the
        // ZERO_SCREEN_VECTOR3 scale, and is then handed to DisplayGameObject; the window itself is
        // destroyed.
        GameObject pk = GameObject.Instantiate(Resources.Load("PKPage/PKPage")) as GameObject;
        pk.transform.parent = gameObject.transform.parent;
        pk.transform.localPosition = Vector3.zero;
        pk.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
        GlobalUtils.DisplayGameObject(pk);
        NGUITools.Destroy(gameObject);

        PKPageHandler pkHandler = pk.GetComponent<PKPageHandler>();

        // A positive pkId, set by PkProgress for a friend PK, marks this round as the reply to
        // that PK.
        if (data.pkId > 0)
        {
            PkInfo pkInfo = GlobalData.PkInfoList.FirstOrDefault(obj => obj.Id == data.pkId);
            if (pkInfo != null)
            {
                // Fills in the local player as the receiver, with this round's score and coins and
                // a reward of gold times PK_REWARD_RATE truncated to an int; RaceDate holds
                // Time.time, the seconds since startup, as text.
                pkInfo.Receiver.DriverId = GlobalData.Player.currDriverId;
                pkInfo.Receiver.Name = GlobalData.Player.name;
                pkInfo.Receiver.Score = data.score;
                pkInfo.Receiver.Coin = data.gold;
                pkInfo.Receiver.UserId = GlobalData.Player._id;
                pkInfo.RewardCoin = (int)(data.gold * Constants.PK_REWARD_RATE);
                pkInfo.Receiver.RaceDate = Time.time.ToString();
                pkHandler.DisplayPkResultPage(pkInfo);
            } 
        }
        else
        {
            // Without a PK id the pending PK page is shown; if the id is not in PkInfoList, no
            // page content is shown.
            pkHandler.DisplayPendingPkPage();
        }
    }
    
    private void OnStoreBtnClick(){
        NavigationPanel.DefaultPage = NavigationPanel.Pages.StorePage;
        LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
    }

    private void OnMainPageBtnClick()
    {
        NavigationPanel.DefaultPage = NavigationPanel.Pages.MainPage;
        LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
    }

    private void OnCarSelectionBtnClick()
    {
        NavigationPanel.DefaultPage = NavigationPanel.Pages.CarSelectionPage;
        LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
    }
}
