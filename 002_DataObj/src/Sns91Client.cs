/*
 * Connects the game to the 91 SNS SDK for login, friends, avatars and in-app payment, as a
 * singleton kept across scene loads. Init subscribes to SDK events and starts the SDK, and its
 * init event triggers login. A login event for a new user requests the app friend IDs. The friend
 * event then logs in to the game server, fetches friend avatars and loads the Navigation scene.
 * Payment registers an order with the server, then pays through the SDK, and the buy-finished
 * event has the server check that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using DataObj;
using RemoteService;
using Sns91;
using UnityEngine;

public class Sns91Client : MonoBehaviour {

    private const int AppId = 0;
    private const string AppKey = "YOUR_APP_KEY";


    private static Sns91Client _instance;
    private bool _isInit;
    /// <summary>
    /// True while a server order registration is in flight; blocks further Payment calls.
    /// </summary>
    private bool _isRegOrder = false;
    /// <summary>
    /// Order awaiting payment; set after registration and cleared when the buy finishes or the user
    /// leaves the platform.
    /// </summary>
    private string _currOrderNum;
    private bool _needLoginAfterGetAppFriendId;

    public Sns91UserInfo LoginUserInfo { get; set; }
    public EventHandler<Sns91FetchUserFaceEventArgs> FetchUserFaceCompleteEvent;

    /// <summary>
    /// Created on first access as a component on a new GameObject that survives scene loads.
    /// </summary>
    public static Sns91Client Instance {
        get {
            if (_instance == null) {
                GameObject go = new GameObject("Sns91Client");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<Sns91Client>();
            }
            return _instance;
        }
    }

    public void Init() {
        // Only the first call wires up and starts the SDK; later calls just start a login.
        if (!_isInit) {
            Sns91API.Instance.Sns91InitEvent += Sns91ApiOnInitEvent;
            Sns91API.Instance.LoginEvent += Sns91APIOnLoginEvent;
            Sns91API.Instance.Leave91PlatformEvent += Sns91OnLeave91PlatformEvent;
            Sns91API.Instance.SessionInvalideEvent += Sns91OnSessionInvalideEvent;
            Sns91API.Instance.AppFriendEvent += Sns91OnAppFriendEvent;
            Sns91API.Instance.BuyFinishedEvent += Sns91OnBuyFinishedEvent;
            Sns91API.Instance.FetchUserFaceEvent += Sns91OnFetchUserFaceEvent;
            Sns91API.Instance.Init91SDK(AppId, AppKey);
            // Sets the service names RemoteClient uses for its login and order-check requests.
            RemoteClient.LoginServiceName = "Sns91.login_";
            RemoteClient.CheckOrderServiceName = "Sns91.chkOrder";

            //强制竖屏
            Sns91API.Instance.SetAutoRotation(false);
            Sns91API.Instance.UpdateScreenOrientation();
            _isInit = true;
        } else {
            Login();
        }
    }

    private void Sns91ApiOnInitEvent(object sender, EventArgs eventArgs) {
        Login();
    }

    private void Sns91OnFetchUserFaceEvent(object sender,
        Sns91FetchUserFaceEventArgs sns91FetchUserFaceEventArgs) {
        if (sns91FetchUserFaceEventArgs.Result != null
            && GlobalData.Player != null && GlobalData.FriendInfo != null) {
            FriendInfo fInfo = GlobalData.FriendInfo;
            foreach (KeyValuePair<string, string> pair in sns91FetchUserFaceEventArgs.Result) {
                PlayerObj p = fInfo.FriendList.FirstOrDefault(fp => fp._id == pair.Key);
                if (p == null) {
                    p = fInfo.PendingFriendList.FirstOrDefault(fp => fp._id == pair.Key);
                }
                if (p != null) {
                    p.ImgUrl = "file://" + pair.Value;
                }
            }
        }

        // Listeners are notified even when the result is empty or no player data is loaded.
        if (FetchUserFaceCompleteEvent != null) {
            FetchUserFaceCompleteEvent(this, sns91FetchUserFaceEventArgs);
        }
    }

    private void Sns91OnVersionUpdateEvent(object sender, Sns91VersionUpdateEventArgs e) {
        Login();
    }

    private void Sns91OnBuyFinishedEvent(object sender, Sns91BuyFinishedEventArgs e) {
        // On success or error code -4004 the server checks the order, using the SDK's order number
        // when BuyInfo is present and the stored one otherwise.
        if (e.Result || e.ErrorCode == -4004) {
            string orderNum = _currOrderNum;
            if (e.BuyInfo != null) {
                orderNum = e.BuyInfo.OrderNum;
            }

            RemoteClient.Instance.CheckOrder(orderNum, result => {
                bool paySuccess = (bool) result.Data;
                if (paySuccess) {
                    Debug.Log("Payment success");
                } else {
                    Debug.Log("Payment failed");
                }
            });
        } else {
            Debug.Log("Payment error: " + e.ErrorCode);
        }

        // Cleared in every case so a new Payment can start.
        _currOrderNum = null;
    }

    private void Sns91OnAppFriendEvent(object sender,
        Sns91AppFriendEventArgs sns91AppFriendEventArgs) {
        DisplayMsg("正在连接服务器...");
        // Server login parameters: platform, the SDK session, nickname and user ID, and the friend
        // IDs from the SDK.
        Dictionary<string, object> paraDic = new Dictionary<string, object>();
        paraDic.Add("platform", 1);
        paraDic.Add("sessionId", LoginUserInfo.SessionId);
        paraDic.Add("nickname", LoginUserInfo.Nickname);
        paraDic.Add("userId", LoginUserInfo.UserId);
        paraDic.Add("fids", sns91AppFriendEventArgs.FriendIds);
        RemoteClient.Instance.Login(paraDic, null, result => {
            if (result.IsSuccess) {
                DisplayMsg("正在进入游戏...");
                Debug.Log("Login success!");
                //好友头像url
                List<string> friendUidList = new List<string>();
                friendUidList.AddRange(GlobalData.FriendInfo.FriendList.Select(fp => fp._id));
                friendUidList.AddRange(
                    GlobalData.FriendInfo.PendingFriendList.Select(fp => fp._id));
                if (friendUidList.Count > 0)
                    FetchUserFaceImg(friendUidList, Sns91FaceSize.Size_90);
                LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
            } else {
                Debug.Log("error: " + result.ErrorMessage);
                // Clearing the user lets the next SDK login event redo the friend request and
                // server login, even for the same user.
                LoginUserInfo = null;
                DisplayMsg(result.ErrorMessage);
            }
        });
    }

    public void FetchUserFaceImg(IList<string> uidList, Sns91FaceSize faceSize) {
        if (uidList == null || uidList.Count == 0) {
            // An empty request completes at once with empty event args, so listeners are not left
            // waiting.
            if (FetchUserFaceCompleteEvent != null) {
                FetchUserFaceCompleteEvent(this, new Sns91FetchUserFaceEventArgs());
            }

            return;
        }

        // Keeps the text after the first ':'; an ID with no colon gives IndexOf -1, so
        // Substring(0) keeps it whole.
        List<string> snsUidList = uidList.Select(uid => uid.Substring(uid.IndexOf(':') + 1)).ToList();
        Sns91API.Instance.FetchUserFaceImg(snsUidList, faceSize);
    }

    public void Login() {
        Sns91API.Instance.Login();
    }

    /// <summary>
    /// Logs out and immediately shows the SDK login again.
    /// </summary>
    public void Logout(bool autoLogin) {
        Sns91API.Instance.LoginOut(autoLogin);
        Sns91API.Instance.Login();
    }

    public void Enter91Platform() {
        Sns91API.Instance.Enter91Platform();
    }

    public void SwitchAccount() {
        Sns91API.Instance.SwitchAccount();
    }

    public void SendUserFeedBack() {
        Sns91API.Instance.UserFeedBack();
    }

    public void Payment(string itemId) {
        // Only one order may be registering and one awaiting payment at a time; further calls are
        // logged and ignored.
        if (_isRegOrder) {
            Debug.Log("Registering order!");
            return;
        }

        if (_currOrderNum != null) {
            Debug.LogWarning("正在等待订单: " + _currOrderNum + " 支付, 不能重复提交订单");
            return;
        }

        _isRegOrder = true;
        RemoteClient.Instance.RegOrder(itemId, result => {
            _isRegOrder = false;
            if (result.IsSuccess) {
                IDictionary data = result.Data as IDictionary;
                // The server reply supplies the order number, item name, price, original price and
                // description passed to the SDK.
                int orderNum = data.GetValue<int>("orderNum");
                _currOrderNum = orderNum.ToString(CultureInfo.InvariantCulture);
                Debug.Log("order number: " + _currOrderNum);

                string name = data.GetValue<string>("name");
                int money = data.GetValue<int>("money");
                int originalMoney = data.GetValue<int>("originalMoney");
                string desc = data.GetValue<string>("desc");

                // A one-shot handler, removed when it fires, clears the pending order when the
                // user leaves the 91 platform.
                Sns91API.Instance.Leave91PlatformEvent += PaymentLeave91PlatformEvent;
                Sns91API.Instance.PayForItemAsyn(_currOrderNum, itemId, name, money,
                    originalMoney, 1, desc);
            } else {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
        });
    }

    private void PaymentLeave91PlatformEvent(object sender, EventArgs eventArgs) {
        Sns91API.Instance.Leave91PlatformEvent -= PaymentLeave91PlatformEvent;
        _currOrderNum = null;
    }

    /// <summary>
    /// An invalid session triggers a fresh SDK login.
    /// </summary>
    private void Sns91OnSessionInvalideEvent(object sender, EventArgs eventArgs) {
        Sns91API.Instance.Login();
    }

    private void Sns91OnLeave91PlatformEvent(object sender, EventArgs eventArgs) {
        // Leaving the platform removes all waiting indicators and starts a login if the user is
        // not logged in.
        Waiting.RemoveAll();
        if (!Sns91API.Instance.IsLogined) {
            Sns91API.Instance.Login();
        }
    }

    private void Sns91APIOnLoginEvent(object sender, Sns91LoginEventArgs sns91LoginEventArgs) {
        Debug.Log("Sns91APIOnLoginEvent: " + sns91LoginEventArgs.IsLogined);
        if (sns91LoginEventArgs.IsLogined) {
            // Friend fetching and the server login are redone only when the signed-in user
            // changes or the last server login failed, not on every repeated login event.
            if (LoginUserInfo == null || LoginUserInfo.UserId != sns91LoginEventArgs.UserInfo.UserId) {
                LoginUserInfo = sns91LoginEventArgs.UserInfo;
                Sns91API.Instance.GetAppFriendId();
            }
        } else {
            Debug.Log("Sns91APIOnLoginEvent: relogin");
            // A logged-out login event immediately prompts login again.
            Sns91API.Instance.Login();
        }
    }

    void OnDestroy() {
        Debug.Log("Sns91Client Destroy!!");
        Sns91API.Instance.LoginEvent -= Sns91APIOnLoginEvent;
        Sns91API.Instance.Leave91PlatformEvent -= Sns91OnLeave91PlatformEvent;
        Sns91API.Instance.SessionInvalideEvent -= Sns91OnSessionInvalideEvent;
        Sns91API.Instance.BuyFinishedEvent -= Sns91OnBuyFinishedEvent;
        Sns91API.Instance.AppFriendEvent -= Sns91OnAppFriendEvent;
    }

    void OnApplicationPause(bool pause) {
        // On resume, logs in again if the SDK reports no active login.
        if (!pause && !Sns91API.Instance.IsLogined) {
            Login();
        }
    }

    private void DisplayMsg(string msg) {
        // Status text goes to the first active Sns91Entry; nothing is shown when none is active.
        Sns91Entry sns91Entry = NGUITools.FindActive<Sns91Entry>().FirstOrDefault();
        if (sns91Entry != null) {
            sns91Entry.DisplayMsg(msg);
        }
    }
}
