/*
 * Drives the PK versus screen, which shows two player panels side by side. It has three entry
 * points: before a race, after a finished race, and while waiting on a friend. DisplayPkResultPage
 * stores the race in pkInfoObj, and the screen-click handlers read it later, so it must run before
 * the screen is clicked. Whether the press-any-key overlay or the navigation buttons are shown
 * depends on the scene and on whether the player won.
 */
using UnityEngine;
using DataObj;
using RemoteService;
using Common;

public class PKPageHandler : MonoBehaviour
{
    public PKPlayerInfo LeftPlayer;
    public PKPlayerInfo RightPlayer;
    public PressAnyKey PressAnyKeyComp;
    public GameObject NavigationBtnGroup;

    /// <summary>
    /// Set only by DisplayPkResultPage and read by both screen-click handlers.
    /// </summary>
    private PkInfo pkInfoObj;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void DisplayReadyToGamePage()
    {
        NGUITools.SetActive(NavigationBtnGroup, false);
        NGUITools.SetActive(PressAnyKeyComp.gameObject, false);
        GlobalUtils.PlaySound("Audios/CommonAudio/VSReady");

        // A pending challenge from the chosen friend means the player is accepting it. The
        // sender's recorded result goes on the left and the player on the right.
        PkInfo pkInfo = GlobalUtils.GetUnCompletePkInfoRequestedByFriend(GlobalData.PkFriendId);
        if (pkInfo != null)
        {
            LeftPlayer.PlayerInfoStatus = PKPlayerInfo.PKPlayerInfoStatus.PendingStatus;
            RightPlayer.PlayerInfoStatus = PKPlayerInfo.PKPlayerInfoStatus.StartStatus;
            LeftPlayer.Score = pkInfo.Sender.Score;
            LeftPlayer.Coin = pkInfo.Sender.Coin;
            LeftPlayer.Driver = GlobalUtils.GetDriverSpriteName(pkInfo.Sender.DriverId, pkInfo.Sender.CarId);
            LeftPlayer.Name = pkInfo.Sender.Name;
            RightPlayer.Name = GlobalData.Player.name;
            RightPlayer.Driver = GlobalUtils.GetDriverSpriteName(GlobalData.Player.currDriverId, GlobalData.Player.lastCarId);
        }
        else
        {
            // No pending challenge means the player is starting a new one. The player takes the
            // left side, and the friend shows only a name.
            LeftPlayer.PlayerInfoStatus = PKPlayerInfo.PKPlayerInfoStatus.StartStatus;
            RightPlayer.PlayerInfoStatus = PKPlayerInfo.PKPlayerInfoStatus.StartStatus;
            LeftPlayer.Name = GlobalData.Player.name;
            LeftPlayer.Driver = GlobalUtils.GetDriverSpriteName(GlobalData.Player.currDriverId, GlobalData.Player.lastCarId);
            RightPlayer.Name = GlobalUtils.GetFriendNameById(GlobalData.PkFriendId);
        }

    }

    //游戏结束后调用
    public void DisplayPkResultPage(PkInfo pkInfo)
    {
        pkInfoObj = pkInfo;
        // An unfinished race is logged as an error, and the page is left untouched.
        if (!pkInfoObj.IsComplete)
        {
            Debug.LogError("该pk赛还没有结束");
            return;
        }

        if (pkInfoObj.IsWinner)
        {
            GlobalUtils.PlaySound("Audios/CommonAudio/VSVictory");
        }
        else
        {
            GlobalUtils.PlaySound("Audios/CommonAudio/VSFailure");
        }

        // In the Navigation scene any click leads on to the reward page or the PK list. In other
        // scenes only a winner gets the click-through to the reward page, and a loser gets the
        // navigation buttons instead.
        if (Application.loadedLevelName.Equals("Navigation"))
        {
            NGUITools.SetActive(NavigationBtnGroup, false);
            NGUITools.SetActive(PressAnyKeyComp.gameObject, true);
            PressAnyKeyComp.onScreenClick = new PressAnyKey.OnScreenClick(OnPkInfoPageViewHandler);
        }
        else if (pkInfoObj.IsWinner)
        {
            // this is game 
            NGUITools.SetActive(NavigationBtnGroup, false);
            NGUITools.SetActive(PressAnyKeyComp.gameObject, true);
            PressAnyKeyComp.onScreenClick = new PressAnyKey.OnScreenClick(OnGamePageViewHandler);
        }
        else
        {
            NGUITools.SetActive(NavigationBtnGroup, true);
            NGUITools.SetActive(PressAnyKeyComp.gameObject, false);
        }

        // Left is always the sender and right the receiver. The status lines below turn the
        // player's own IsWinner into each side's result.
        LeftPlayer.Name = pkInfoObj.Sender.Name;
        LeftPlayer.Driver = GlobalUtils.GetDriverSpriteName(pkInfoObj.Sender.DriverId, pkInfoObj.Sender.CarId);
        LeftPlayer.Score = pkInfoObj.Sender.Score;
        LeftPlayer.Coin = pkInfoObj.Sender.Coin;

        RightPlayer.Name = pkInfoObj.Receiver.Name;
        RightPlayer.Driver = GlobalUtils.GetDriverSpriteName(pkInfoObj.Receiver.DriverId, pkInfoObj.Receiver.CarId);
        RightPlayer.Score = pkInfoObj.Receiver.Score;
        RightPlayer.Coin = pkInfoObj.Receiver.Coin;
        // Example: the player is the receiver and lost, so IsWinner is false. The right panel then
        // shows failure and the left shows victory.
        if (pkInfoObj.IsSender)
        {
            LeftPlayer.PlayerInfoStatus = (pkInfoObj.IsWinner ? PKPlayerInfo.PKPlayerInfoStatus.VictoryStatus : PKPlayerInfo.PKPlayerInfoStatus.FailureStatus);
            RightPlayer.PlayerInfoStatus = (pkInfoObj.IsWinner ? PKPlayerInfo.PKPlayerInfoStatus.FailureStatus : PKPlayerInfo.PKPlayerInfoStatus.VictoryStatus);

        }
        else
        {
            RightPlayer.PlayerInfoStatus = (pkInfoObj.IsWinner ? PKPlayerInfo.PKPlayerInfoStatus.VictoryStatus : PKPlayerInfo.PKPlayerInfoStatus.FailureStatus);
            LeftPlayer.PlayerInfoStatus = (pkInfoObj.IsWinner ? PKPlayerInfo.PKPlayerInfoStatus.FailureStatus : PKPlayerInfo.PKPlayerInfoStatus.VictoryStatus);
        }
    }

    private void OnGamePageViewHandler()
    {
        GamePagePanel.Instance.DisplayPkFetchPage(pkInfoObj);
        Destroy(gameObject);
    }

    /// <summary>
    /// Winners go on to the reward page. For losers the record is sent as read first, with a
    /// spinner shown until the reply, and then the PK list opens.
    /// </summary>
    private void OnPkInfoPageViewHandler()
    {
        if (pkInfoObj.IsWinner)
        {
            NavigationPanel.Instance.DisplayPkFetchPage(pkInfoObj);
            Destroy(gameObject);
        }
        else
        {
            Waiting.Display();
            RemoteClient.Instance.ReadPkRecord(pkInfoObj.Id, (result) =>
            {
                Waiting.RemoveAll();
                NavigationPanel.Instance.DisplayPk1v1Page();
                Destroy(gameObject);
            });
        }
    }

    /// <summary>
    /// Shown after the player's own race when the friend has not raced yet. The player's round
    /// score and gold from GlobalData go on the left, and the friend gets no result.
    /// </summary>
    public void DisplayPendingPkPage()
    {
        NGUITools.SetActive(PressAnyKeyComp.gameObject, false);
        NGUITools.SetActive(NavigationBtnGroup, true);

        LeftPlayer.PlayerInfoStatus = PKPlayerInfo.PKPlayerInfoStatus.PendingStatus;
        RightPlayer.PlayerInfoStatus = PKPlayerInfo.PKPlayerInfoStatus.NotRaceStatus;

        LeftPlayer.Name = GlobalData.Player.name;
        LeftPlayer.Driver = GlobalUtils.GetDriverSpriteName(GlobalData.Player.currDriverId, GlobalData.Player.lastCarId);
        LeftPlayer.Score = GlobalData.getRoundData().score;
        LeftPlayer.Coin = GlobalData.getRoundData().gold;
        RightPlayer.Name = GlobalUtils.GetFriendNameById(GlobalData.PkFriendId);

    }

    /// <summary>
    /// These buttons leave through a scene load to Navigation, which opens on the chosen page.
    /// </summary>
    void OnStoreBtnClick()
    {
        NavigationPanel.DefaultPage = NavigationPanel.Pages.StorePage;
        LevelLoadFade.FadeAndLoadLevel("Navigation");
    }
    void OnMainPageBtnClick()
    {
        NavigationPanel.DefaultPage = NavigationPanel.Pages.MainPage;
        LevelLoadFade.FadeAndLoadLevel("Navigation");
    }
    void OnCarSelectionBtnClick()
    {
        NavigationPanel.DefaultPage = NavigationPanel.Pages.CarSelectionPage;
        LevelLoadFade.FadeAndLoadLevel("Navigation");

    }
}
