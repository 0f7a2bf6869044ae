// Stand-in for the PP SDK's Unity binding (PpSdk.PpApi): signs the local user in and shows the user centre.
using System;
using UnityEngine;

namespace PpSdk.PpApi
{
    public class PpUserInfo
    {
        public string UserId;
        public string SessionId;
        public string Nickname;
    }

    public class PpApi
    {
        public static readonly PpApi Api = new PpApi();

        /// <summary>
        /// The local user signs in: the same id and name every time, a new session each time.
        /// </summary>
        public void Login(Action<PpUserInfo> onLoggedIn)
        {
            onLoggedIn(new PpUserInfo { UserId = Environment.UserName, SessionId = Guid.NewGuid().ToString("N"), Nickname = Environment.UserName });
        }

        public void ShowCenterViewByRight()
        {
            Debug.Log("PP user centre shown");
        }
    }
}
