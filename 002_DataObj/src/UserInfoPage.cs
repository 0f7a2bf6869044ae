/*
 * Player profile window, created from a prefab by Display. Start hides the rename panel and fills
 * the name, driver, best score and game id from GlobalData.Player. It then shows the cached
 * achievement totals and asks the server for newer ones. The rename panel reports back through
 * ChangeNameFinished.
 */
using UnityEngine;
using Common;

public class UserInfoPage : MonoBehaviour {
    public UISprite DriverImg;
    public UILabel LabelPlayerName;
    public UILabel LabelMaxScore;
    public UILabel LabelTotalDistance;
    public UILabel LabelBattleResult;
    public UserAchieveInfo AchieveInfo;
    public UILabel LabelGameId;
    public UILabel LabelChangeNameDesc;

    public ChangeNamePanel ChangePanel;
    
	// Use this for initialization
	void Start () {
        UserGuide.DoGuide("userInfoPage");
        ChangePanel.gameObject.SetActive(false);
        InitVal();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

   


    void InitVal()
    {
        // When ChangeNameNum is above zero, the rename hint is hidden from the start.
        if (GlobalData.Player.ChangeNameNum > 0)
        {
            LabelChangeNameDesc.gameObject.SetActive(false);
        }

        string driverId = GlobalData.Player.currDriverId;
        string carId = GlobalData.Player.lastCarId;
        DriverImg.spriteName = GlobalUtils.GetDriverSpriteName(driverId, carId);
        LabelPlayerName.text = string.Format("玩家昵称: {0}", GlobalData.Player.name);
        LabelMaxScore.text = string.Format("历史最好成绩: {0}", GlobalData.Player.maxScore);
        
        RefreshAchieveInfo();

        AchieveInfo.UserId = GlobalData.Player._id;
        LabelGameId.text = string.Format("游戏Id: {0}", GlobalData.Player._id);

        //查询服务端数据, 更新信息
        QueryServerInfo();
    }

    void RefreshAchieveInfo()
    {
        // Reads the totals from GlobalData.Achievement, so it shows whatever that holds when
        // called.
        int battleWin = GlobalData.Achievement.AchievementItemDict.GetValue<DataObj.AchievementItemObj>("totalPkWin").Value;
        int totalDistance = GlobalData.Achievement.AchievementItemDict.GetValue<DataObj.AchievementItemObj>("totalDist").Value;
        LabelTotalDistance.text = string.Format("累计赛车距离: {0}", totalDistance);
        LabelBattleResult.text = string.Format("战绩: {0}胜", battleWin);
    }

    /// <summary>
    /// Reached by name, matching the message that ChangeNamePanel sends upwards after a successful
    /// rename; it re-reads the name from GlobalData.Player.
    /// </summary>
    void ChangeNameFinished()
    {
        LabelPlayerName.text = string.Format("玩家昵称: {0}", GlobalData.Player.name);
        LabelChangeNameDesc.gameObject.SetActive(false);
    }

    void QueryServerInfo()
    {
        // The callback ignores its argument and re-reads GlobalData.Achievement through
        // RefreshAchieveInfo.
        RemoteClient.Instance.GetAchievement(delegate(DataObj.AchievementObj achievement)
        {
            RefreshAchieveInfo();
        });
    }

    void OnChangeNameBtnClick()
    {
        ChangePanel.gameObject.SetActive(true);
    }

    void OnClose()
    {
        GlobalUtils.DestroyGameObject(gameObject, true);
    }

    public static void Display(Transform parent)
    {
        GameObject goWindow = Instantiate(Resources.Load("UserInfo/UserInfoPanel")) as GameObject;
        // A null parent falls back to the stretch object.
        if (parent == null)
        {
            parent = GlobalUtils.GetStretchGameObject().transform;
        }
        goWindow.transform.parent = parent;
        goWindow.transform.localPosition = Constants.POPUP_WINDOW_CENTER3;
        // The window is placed at the popup centre with zero scale before DisplayGameObject is
        // called.
        goWindow.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
        GlobalUtils.DisplayGameObject(goWindow);
    }
}
