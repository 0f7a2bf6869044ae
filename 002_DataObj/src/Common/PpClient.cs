/*
 * Signs the player in through the PP SDK, then sends the PP session id, nickname and user id, plus
 * the PP platform number, to the game server. A successful server login fades to the Navigation
 * scene; a failed one shows the server's error message.
 */
using System.Collections.Generic;
using PpSdk.PpApi;

namespace Common
{
    /// <summary>
    /// The PP twin of Sns91Client: PP sign-in, then the game-server login "PP.login_", then
    /// Navigation.
    /// </summary>
    public class PpClient
    {
        private static PpClient _instance;

        public static PpClient Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PpClient();
                }
                return _instance;
            }
        }

        public void Login()
        {
            PpApi.Api.Login(OnPpLogin);
        }

        private void OnPpLogin(PpUserInfo userInfo)
        {
            RemoteClient.LoginServiceName = "PP.login_";
            Dictionary<string, object> paraDic = new Dictionary<string, object>();
            paraDic.Add("platform", (int)GlobalData.PlatformType.PlatformPP);
            paraDic.Add("sessionId", userInfo.SessionId);
            paraDic.Add("nickname", userInfo.Nickname);
            paraDic.Add("userId", userInfo.UserId);
            // Nothing changes until the server answers. On success Navigation is loaded with a
            // fade time of 0.3. On failure the current scene stays and ErrorMessage pops up.
            RemoteClient.Instance.Login(paraDic, result =>
            {
                if (result.IsSuccess)
                {
                    LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
                }
                else
                {
                    MessageBox.PopupMessage(result.ErrorMessage);
                }
            });
        }
    }
}
