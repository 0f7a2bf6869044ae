/*
 * Runs the start screen for the App Store build. Start points RemoteClient at a fixed gateway,
 * then swaps in GlobalUtils.GetGateWayUrl once PreResourceLoad.Start calls back. Unlike the
 * Android screens, it skips GameInit and leaves ExpressBtn enabled during loading. The handlers
 * log in, register, switch account or start a trial race.
 */
using UnityEngine;
using Common;

public class AppStoreEntry : MonoBehaviour
{
    /// <summary>
    /// Gateway used only until preloading finishes, when it is replaced.
    /// </summary>
    private const string GatewayUrl = "http://carprod.example/carrush/service.php";
    public UIButton ExpressBtn;

    public UITexture Tex;

    public string UmengChanelId = "appstore";

    // Use this for initialization
    void Start()
    {
        Common.RemoteClient.Instance.GateWayUrl = GatewayUrl;
        GlobalData.IsPlaying = false;
        GlobalData.IsOnTrail = false;
        GlobalData.PLATFORM = GlobalData.PlatformType.PlatformAppStore;
        PreResourceLoad.Start(() =>
        {
            // Requests sent before this callback go to the fixed gateway above.
            Common.RemoteClient.Instance.GateWayUrl = GlobalUtils.GetGateWayUrl();

            MobclickAgent.InitUMeng(UmengChanelId);
            GlobalUtils.InitUMShare();
        });
    }

    /// <summary>
    /// No Escape handling here, unlike the Android entry screens.
    /// </summary>
    void Update()
    {
    }

    void OnChangeAccBtnClick()
    {
        LevelLoadFade.FadeAndLoadLevel("Login", 0.3f);
    }

    /// <summary>
    /// 快速进入前先自动登录，如果游戏退出重进，直接调用 Login 接口。
    /// </summary>
    void OnEnterGameExpressClick()
    {
        // A null or empty value in either key sends the click to auto-registration.
        string loginName = LocalConfigUtil.Instance.GetConfigValue("acc");
        string loginPwd = LocalConfigUtil.Instance.GetConfigValue("pswd");

        // Blocks a second request. Only the registration callback re-enables it, since both login
        // outcomes leave the scene.
        ExpressBtn.isEnabled = false;
        ExpressBtn.GetComponent<TweenScale>().enabled = false;
        Waiting.Display();

        if (!string.IsNullOrEmpty(loginName) && !string.IsNullOrEmpty(loginPwd))
        {
            Common.RemoteClient.Instance.Login(loginName, loginPwd, delegate(RemoteService.RemoteServiceResponseResult result)
            {
                Waiting.RemoveAll();

                if (result.IsSuccess)
                {
                    LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
                }
                else
                {
                    LevelLoadFade.FadeAndLoadLevel("Login", 0.3f);
                }
            });
        }
        else /* 自动注册 */
        {
            Common.RemoteClient.Instance.AutoRegister(delegate(RemoteService.RemoteServiceResponseResult result)
            {
                ExpressBtn.isEnabled = true;
                Waiting.RemoveAll();

                if (result.IsSuccess)
                {
                    // Saved so the next express tap finds credentials and logs in. A failure
                    // leaves the user here with the error message.
                    LocalConfigUtil.Instance.SetConfigValue("acc", GlobalData.Player.loginName);
                    LocalConfigUtil.Instance.SetConfigValue("pswd", GlobalData.Player.password);
                    LocalConfigUtil.Instance.SetConfigValue("autoRegister", "1");

                    LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
                }
                else
                {
                    MessageBox.PopupMessage(result.ErrorMessage);
                }
            });
        }
    }

    void OnTrailBtnClick()
    {
        // IsOnTrail makes RoundData use Player.lastCarId. The level-1 CAR-6 overwrites any entry
        // with that id in Player.cars.
        GlobalData.IsOnTrail = true;
        string trailCarId = "CAR-6";
        GlobalData.Player.lastCarId = trailCarId;
        var car = new DataObj.CarObj();
        car.carId = trailCarId;
        car.level = 1;
        car.oilLevel = 1;
        car.maxSpeedLevel = 1;
        car.accLevel = 1;
        GlobalData.Player.cars[trailCarId] = car;
        LevelLoadFade.FadeAndLoadLevel("GamePage", 0.5f);
    }
}
