/*
 * Runs the start screen for the 360 build, where login goes through Qihoo360Api rather than stored
 * credentials. Start sets the login service name, and only after GameInit.Init and
 * PreResourceLoad.Start finish does it enable the buttons, set the gateway and start the SDK. An
 * express tap calls the SDK login, and OnLoginComplete forwards the returned code to
 * RemoteClient.Login.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

public class QihooEntry : MonoBehaviour
{
    public string UmengChanelId = "Qihoo360";

    public UIButton ExpressBtn;
    public UIButton TrailBtn;
    public UIButton SwitchBtn;
    public UITexture Tex;

    void Start()
    {        
        // Buttons stay off until both init callbacks have run, so the SDK is started before any
        // login can begin.
        EnableEnterButton(false);
        GlobalData.IsPlaying = false;
        GlobalData.IsOnTrail = false;
        GlobalData.PLATFORM = GlobalData.PlatformType.PlatformQihoo360;
        ClientVersion.AppPlatform = ClientVersion.Platform.p360;
        // Set before any request, so RemoteClient.Login uses this service name.
        Common.RemoteClient.LoginServiceName = "User.login360_";

        this.GetComponent<GameInit>().Init(() =>
        {
            PreResourceLoad.Start(() =>
            {
                EnableEnterButton(true);
                // The gateway is only assigned here, so no request can be sent before preloading
                // ends.
                Common.RemoteClient.Instance.GateWayUrl = GlobalUtils.GetGateWayUrl();
                MobclickAgent.InitUMeng(UmengChanelId);
                GlobalUtils.InitUMShare();

                Qihoo360Api.Instance.InitSdk(true, "全民飞车", null);

                Qihoo360Api.Instance.ShowFloatBar();
            });
        });
    }

    void OnLoginComplete(Qihoo360Api.QihooApiResult result)
    {
        if (result.Success)
        {
            // Sends the numeric value of PlatformQihoo360 and the SDK's result code, instead of a
            // name and password.
            var data = new Dictionary<string, object>
            {
                { "platformId", (int) GlobalData.PLATFORM },
                { "code", result.Result }
            };

            Waiting.Display();
            Common.RemoteClient.Instance.Login(data, delegate(RemoteService.RemoteServiceResponseResult responseResult)
            {
                Waiting.RemoveAll();
                if (responseResult.IsSuccess)
                {
                    LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
                }
                else
                {
                    // Each failure path re-enables the buttons so the user can try again. The
                    // server error code is shown in the message.
                    MessageBox.PopupMessage(string.Format("登录失败({0})", responseResult.ErrorCode));
                    EnableEnterButton(true);
                }
            });   
        }
        else
        {
            MessageBox.PopupMessage("360登录失败");
            EnableEnterButton(true);
        }
    }

    void EnableEnterButton(bool isActive)
    {
        // Flips all three entry buttons together. Express entry turns them off while an SDK login
        // is pending.
        ExpressBtn.isEnabled = isActive;
        TrailBtn.isEnabled = isActive;
        SwitchBtn.isEnabled = isActive;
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
        Qihoo360Api.Instance.SwitchAccount(true, delegate(Qihoo360Api.QihooApiResult result)
        {
        });
    }

    void OnEnterGameExpressClick()
    {
        EnableEnterButton(false);
        // OnLoginComplete is the only path that re-enables the buttons after this call.
        Qihoo360Api.Instance.Login(true, OnLoginComplete);
    }

    void OnTrailBtnClick()
    {
        // IsOnTrail makes RoundData use Player.lastCarId. The level-1 CAR-6 overwrites any entry
        // under that id in Player.cars.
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
        GameObject go = Instantiate(Resources.Load("PopupWindow/SettingPanel")) as GameObject;
        go.transform.parent = this.transform;
        go.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
        go.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
        GlobalUtils.DisplayGameObject(go);
    }

    void OnHelpBtnClick()
    {
        // Help and About read the GameInfo section of the shared config. Help is shown
        // left-aligned and About centered.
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
