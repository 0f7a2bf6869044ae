// Stand-in for the 91 SDK's Unity binding (namespace Sns91): the members Sns91Client calls, signing the local user in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sns91
{
    public class Sns91UserInfo
    {
        public string UserId;
        public string SessionId;
        public string Nickname;
    }

    public class Sns91LoginEventArgs : EventArgs
    {
        public bool IsLogined;
        public Sns91UserInfo UserInfo;
    }

    public class Sns91AppFriendEventArgs : EventArgs
    {
        public List<string> FriendIds;
    }

    public class Sns91BuyInfo
    {
        public string OrderNum;
    }

    public class Sns91BuyFinishedEventArgs : EventArgs
    {
        public bool Result;
        public int ErrorCode;
        public Sns91BuyInfo BuyInfo;
    }

    public class Sns91FetchUserFaceEventArgs : EventArgs
    {
        public Dictionary<string, string> Result;
    }

    public class Sns91VersionUpdateEventArgs : EventArgs
    {
    }

    public enum Sns91FaceSize
    {
        Size_90
    }

    /// <summary>
    /// As the native SDK does, each call answers later through UnitySendMessage to the "_sns91"
    /// object, whose receiver raises the event. The platform screens (centre, feedback, payment)
    /// are left at once. PayNext: see BillingSdk.PayNextSwitch.
    /// </summary>
    public class Sns91API : MonoBehaviour
    {
        public static Func<string, bool> PayNext;

        private const string Receiver = "_sns91";
        private static Sns91API _instance;
        private Sns91UserInfo _user;

        public static Sns91API Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject(Receiver);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<Sns91API>();
                }
                return _instance;
            }
        }

        public event EventHandler Sns91InitEvent;
        public event EventHandler<Sns91LoginEventArgs> LoginEvent;
        public event EventHandler Leave91PlatformEvent;
        public event EventHandler SessionInvalideEvent;
        public event EventHandler<Sns91AppFriendEventArgs> AppFriendEvent;
        public event EventHandler<Sns91BuyFinishedEventArgs> BuyFinishedEvent;
        public event EventHandler<Sns91FetchUserFaceEventArgs> FetchUserFaceEvent;

        public bool IsLogined
        {
            get { return _user != null; }
        }

        /// <summary>
        /// The stub ignores appId and appKey and only answers OnInit, where the 91 SDK sets itself
        /// up with them.
        /// </summary>
        public void Init91SDK(int appId, string appKey)
        {
            Send("OnInit", "");
        }

        // There is no screen to turn.
        public void SetAutoRotation(bool autoRotation)
        {
        }

        public void UpdateScreenOrientation()
        {
        }

        /// <summary>
        /// The stub shows no sign-in screen and signs the local account in straight away, where the
        /// 91 SDK asks the player to sign in.
        /// </summary>
        public void Login()
        {
            if (_user == null)
            {
                _user = new Sns91UserInfo { UserId = Environment.UserName, SessionId = Guid.NewGuid().ToString("N"), Nickname = Environment.UserName };
            }
            Send("OnLogin", "");
        }

        public void LoginOut(bool autoLogin)
        {
            _user = null;
        }

        // The local user is the only account to switch to.
        public void SwitchAccount()
        {
            Login();
        }

        public void Enter91Platform()
        {
            ShowPlatformScreen("91 platform centre");
        }

        public void UserFeedBack()
        {
            ShowPlatformScreen("91 feedback");
        }

        public void GetAppFriendId()
        {
            Send("OnAppFriend", "");
        }

        /// <summary>
        /// The stub ignores uids and faceSize and always answers with an empty result, where the 91
        /// SDK fetches the avatars of those users.
        /// </summary>
        public void FetchUserFaceImg(IList<string> uids, Sns91FaceSize faceSize)
        {
            Send("OnFetchUserFace", "");
        }

        /// <summary>
        /// The stub charges nothing. Only PayNext decides the answer, and it ignores item, price,
        /// count and description, where the 91 SDK opens its payment screen for them.
        /// </summary>
        public void PayForItemAsyn(string orderNum, string itemId, string name, int money, int originalMoney, int count, string desc)
        {
            bool paid = BillingSdk.PayNextSwitch.Take(ref PayNext, orderNum);
            Send("OnBuyFinished", (paid ? "1|" : "0|") + orderNum);
        }

        private void ShowPlatformScreen(string screen)
        {
            Debug.Log(screen + " shown and left");
            Send("OnLeavePlatform", "");
        }

        private static void Send(string method, string arg)
        {
            Engine.UnitySendMessage(Receiver, method, arg);
        }

        private void OnInit(string arg)
        {
            Sns91InitEvent?.Invoke(this, EventArgs.Empty);
        }

        private void OnLogin(string arg)
        {
            LoginEvent?.Invoke(this, new Sns91LoginEventArgs { IsLogined = _user != null, UserInfo = _user });
        }

        // The local user has no 91 friends and no 91 avatars.
        private void OnAppFriend(string arg)
        {
            AppFriendEvent?.Invoke(this, new Sns91AppFriendEventArgs { FriendIds = new List<string>() });
        }

        private void OnFetchUserFace(string arg)
        {
            FetchUserFaceEvent?.Invoke(this, new Sns91FetchUserFaceEventArgs { Result = new Dictionary<string, string>() });
        }

        private void OnBuyFinished(string arg)
        {
            bool paid = arg.StartsWith("1|");
            BuyFinishedEvent?.Invoke(this, new Sns91BuyFinishedEventArgs
            {
                Result = paid,
                ErrorCode = paid ? 0 : -1,
                BuyInfo = new Sns91BuyInfo { OrderNum = arg.Substring(2) }
            });
            OnLeavePlatform(arg);
        }

        private void OnLeavePlatform(string arg)
        {
            Leave91PlatformEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
