/*
 * Asks the game center for the current app version, its download location and the game server to
 * use. Connect runs FetchData on a component kept on the global game object. FetchData requests
 * each base URL with a fixed query string and turns the first usable reply into a
 * GameCenterResponse for the callback. When every URL fails, the callback is not called and a
 * message is shown instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Common;
using fastJSON;
using UnityEngine;

public class GameCenterResponse
{
    public string AppVer { get; set; }
    public string AppDlUrl { get; set; }
    public string ServerUrl { get; set; }
    public string ServerErrorMsg { get; set; }
    public bool IsServerAvailable { get; set; }
}

public class GameCenter : MonoBehaviour
{
    public delegate void OnGameCenterRespond(GameCenterResponse response);

    public static string[] BaseSeverUrls = {"http://gamecenter.example/carrush/index.php/gateway"};

    private static GameCenter _instance;
    private static GameCenter Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Common.GlobalData.GlobalGameObject.GetComponent<GameCenter>();
                if (_instance == null)
                    _instance = Common.GlobalData.GlobalGameObject.AddComponent<GameCenter>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Built when the type is first used, so ClientVersion is read at that point; "mt" takes the
    /// first letter of the runtime platform, which is "a" for "android".
    /// </summary>
    private static readonly Dictionary<string, object> _requestParams =
        new Dictionary<string, object>
        {
            {"id", ClientVersion.AppId},
            {"v", ClientVersion.AppVer},
            {"mt", ClientVersion.AppRuntimePlatform.Substring(0, 1)}
        };

    private static StringBuilder _paramString;

    private static StringBuilder ParamString
    {
        get
        {
            if (_paramString == null)
            {
                // Built once and cached, e.g. "?id=X&v=1.0.0&mt=a", with "&" placed only between
                // pairs.
                _paramString = new StringBuilder("?");
                int i = 0;
                var count = _requestParams.Count;
                foreach (var pair in _requestParams)
                {
                    _paramString.Append(string.Format("{0}={1}", pair.Key, pair.Value));
                    if (i < count - 1) _paramString.Append("&");
                    i++;
                }
            }
            return _paramString;
        }
    }

    public static void Connect(OnGameCenterRespond callback)
    {
        Instance.StartCoroutine(Instance.FetchData(callback));
    }

    /// <summary>
    /// Destroys the component; a later Connect adds a fresh one through Instance.
    /// </summary>
    public static void Dispose()
    {
        DestroyImmediate(Instance);
    }

    private IEnumerator FetchData(OnGameCenterRespond callback)
    {
        foreach (var baseSeverUrl in BaseSeverUrls)
        {
            var fullRequest = baseSeverUrl + ParamString;
            GameLog.Log(string.Format("GC: Now trying to connect to game center {0}", fullRequest));
            var www = new WWW(fullRequest);
            yield return www;
            // A network error, a reply that does not parse to a dictionary, or a reply holding
            // errMsg each move on to the next base URL.
            if (!string.IsNullOrEmpty(www.error))
            {
                GameLog.LogError(string.Format("GC: Connect game center error={0}", www.error));
                continue;
            }

            var response = Encoding.UTF8.GetString(www.bytes);
            GameLog.Log(string.Format("GC: Connect to game center success {0}", response));
            var result = JSON.Instance.Parse(response) as IDictionary;
            if (result == null)
            {
                GameLog.LogWarning("GC: Response format error");
                continue;
            }

            if (result.Contains("errMsg"))
            {
                GameLog.LogError(result.GetValue<string>("errMsg"));
                continue;
            }

            if (callback != null)
                callback(CreateResponse(result.GetValue<IDictionary>("data")));
            yield break;
        }
        MessageBox.PopupMessage("连接游戏中心失败, 请退出重试");
    }

    /// <summary>
    /// Takes appVer and upgradeUrl from data.version and available and msg from data.server, while
    /// the server address comes from data.url itself rather than from server.
    /// </summary>
    private GameCenterResponse CreateResponse(IDictionary data)
    {
        var version = data.GetValue<IDictionary>("version");
        var server = data.GetValue<IDictionary>("server");
        var resp = new GameCenterResponse
        {
            AppVer = version.GetValue<string>("appVer"),
            AppDlUrl = version.GetValue<string>("upgradeUrl"),
            IsServerAvailable = server.GetValue<bool>("available"),
            ServerUrl = data.GetValue<string>("url"),
            ServerErrorMsg = server.GetValue<string>("msg")
        };
        return resp;
    }
}
