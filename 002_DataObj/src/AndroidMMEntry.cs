/*
 * Runs the start screen for the mm build. Start records that platform in the shared GlobalData and
 * ClientVersion, holds the entry buttons disabled until GameInit.Init and then
 * PreResourceLoad.Start finish, and then enables them and sets up MobclickAgent and sharing.
 * Clicks then route to login or registration, a trial race, dialogs or the quit confirmation.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;

public class AndroidMMEntry : MonoBehaviour
{
    /// <summary>
    /// Public so the scene can override it. It is passed to MobclickAgent.InitUMeng only after
    /// preloading.
    /// </summary>
    public string UmengChanelId = "androidMM";

    public UIButton ExpressBtn;
    public UIButton TrailBtn;
    public UIButton SwitchBtn;
    public UITexture Tex;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // These static flags outlive scene loads, so they are reset each time this screen starts.
        GlobalData.IsPlaying = false;
        GlobalData.IsOnTrail = false;
        GlobalData.PLATFORM = GlobalData.PlatformType.PlatformMM;
        ClientVersion.AppPlatform = ClientVersion.Platform.mm;

        EnableEnterButton(false);
        this.GetComponent<GameInit>().Init(() =>
        {
            PreResourceLoad.Start(() =>
            {
                // Runs inside the innermost callback, after both GameInit and preloading are done.
                EnableEnterButton(true);

                MobclickAgent.InitUMeng(UmengChanelId);
                GlobalUtils.InitUMShare();
            });
        });
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitConfirm.Instance.PopupQuitConfirm();
        }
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
        // Values saved after an earlier successful registration. A null or empty value in either
        // sends the click to AutoRegister instead of Login.
        string loginName = LocalConfigUtil.Instance.GetConfigValue("acc");
        string loginPwd = LocalConfigUtil.Instance.GetConfigValue("pswd");

        // Blocks repeat taps while a request runs. Only the registration callback re-enables it,
        // since both login outcomes leave the scene.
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
                    // A failed stored login returns to the Login scene without an error popup.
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
                    // Persisting the new account under acc and pswd makes the next express tap log
                    // in directly. The autoRegister key is set to 1.
                    LocalConfigUtil.Instance.SetConfigValue("acc", GlobalData.Player.loginName);
                    LocalConfigUtil.Instance.SetConfigValue("pswd", GlobalData.Player.password);
                    LocalConfigUtil.Instance.SetConfigValue("autoRegister", "1");

                    LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
                }
                else
                {
                    // Failure keeps the user on this screen and shows the server's message.
                    MessageBox.PopupMessage(result.ErrorMessage);
                }
            });
        }
    }

    void EnableEnterButton(bool isActive)
    {
        ExpressBtn.isEnabled = isActive;
        TrailBtn.isEnabled = isActive;
        SwitchBtn.isEnabled = isActive;
    }

    void OnTrailBtnClick()
    {
        // Trial mode: RoundData reads IsOnTrail to take Player.lastCarId, and a fresh level-1
        // CAR-6 overwrites any CAR-6 already in Player.cars.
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

    void OnMoreGameBtnClick()
    {
        Application.OpenURL("http://game.10086.cn/a/");
    }

    void OnSettingBtnClick()
    {
        // The panel is loaded from Resources, parented under this object, placed at the preset
        // scale and popup position, then shown by GlobalUtils.DisplayGameObject.
        GameObject go = Instantiate(Resources.Load("PopupWindow/SettingPanel")) as GameObject;
        go.transform.parent = this.transform;
        go.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
        go.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
        GlobalUtils.DisplayGameObject(go);
    }

    void OnHelpBtnClick()
    {
        var gameInfo = Common.ConfigUtil.Instance.Config.GetValue<IDictionary>("GameInfo");
        string helpInfo = gameInfo.GetValue<string>("help");
        PopupCommonMessageDialog.Display("全民飞车", helpInfo, UIWidget.Pivot.Left);
    }

    void OnAboutBtnClick()
    {
        var gameInfo = Common.ConfigUtil.Instance.Config.GetValue<IDictionary>("GameInfo");
        string aboutInfo = gameInfo.GetValue<string>("about");
        PopupCommonMessageDialog.Display("全民飞车", aboutInfo, UIWidget.Pivot.Center);
    }

    void OnQuitBtnClick()
    {
        QuitConfirm.Instance.PopupQuitConfirm();
    }
}
