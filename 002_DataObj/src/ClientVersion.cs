/*
 * Supplies version information for the installed build and for the user's saved copy. Build values
 * come from a JSON resource keyed by platform name, loaded once and cached. The user version lives
 * in version.dat under the persistent data path and stays cached until it is written. Compare and
 * AppVerCode turn dotted version strings into numbers that can be compared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using fastJSON;
using UnityEngine;

public static class ClientVersion
{
    public enum Platform
    {
        yyb = 0,
        mi,
        p91,
        uc,
        p360,
        duoku,
        downjoy,
        oppo,
        anzhi,
        wdj,
        qq,
        huawei,
        yyh,
        appstore,
        tongbutui,
        chinamobile,
        mm,
        sit,
        local
    }

    private const string KeyUserAppVer = "AppVer";
    private static IDictionary _appVerConfig;
    private static Platform _appPlatform;
    private static readonly String _userVerConfPath = Application.persistentDataPath + "/version.dat";
    private static IDictionary _userVerConfig;

    /// <summary>
    /// Compares segment by segment and returns the difference of the first unequal pair, e.g.
    /// "1.2.10" against "1.3.0" gives 2 - 3 = -1, and equal strings give 0. Empty input or a
    /// different segment count also returns -1, so callers read it as the client being older.
    /// Convert.ToInt32 throws on a non-numeric segment.
    /// </summary>
    public static int Compare(string clientVer, string serverVer)
    {
        if (string.IsNullOrEmpty(clientVer) || string.IsNullOrEmpty(serverVer))
        {
            GameLog.LogError("Empty Version String.");
            return -1;
        }

        var clientVerList = clientVer.Split('.').Select(p => Convert.ToInt32(p)).ToList();
        var serverVerList = serverVer.Split('.').Select(p => Convert.ToInt32(p)).ToList();
        if (clientVerList.Count != serverVerList.Count)
        {
            GameLog.LogError("Incompatible Version Format.");
            return -1;
        }
        for (var i = 0; i < clientVerList.Count; i++)
        {
            if (clientVerList[i] != serverVerList[i]) return clientVerList[i] - serverVerList[i];
        }
        return 0;
    }


    private static IDictionary AppVerConfig
    {
        get
        {
            if (_appVerConfig == null)
            {
                var textAsset = Resources.Load("Version/AppVer") as TextAsset;
                // Each platform entry is expected to be a dictionary holding AppId and AppVer,
                // which those properties look up by the name AppPlatform returns.
                _appVerConfig = JSON.Instance.Parse(textAsset.text) as Dictionary<string, object>;
            }
            return _appVerConfig;
        }
    }

    public static Platform AppPlatform
    {
        get { return Platform.p360; }
        set { _appPlatform = value; }
    }

    public static string AppRuntimePlatform
    {
        get { return "android"; }
    }

    public static string AppId
    {
        get { return (AppVerConfig[AppPlatform.ToString()] as Dictionary<string, object>).GetValue<string>("AppId"); }
    }

    public static int AppVerCode
    {
        get
        {
            var val = 0;
            // Segments are reversed so the last one gets weight 1, the one before it 1000, and so
            // on: "1.2.3" becomes 3 + 2*1000 + 1*1000000 = 1002003. Each segment must stay below
            // 1000 or it spills into the next.
            var appVerList = AppVer.Split('.').Reverse().ToList();
            for (var i = 0; i < appVerList.Count; i++)
            {
                var fv = Convert.ToInt32(appVerList[i]);
                val += fv * (int)Mathf.Pow(1000, i);
            }

            return val;
        }
    }

    public static string AppVer
    {
        get { return (AppVerConfig[AppPlatform.ToString()] as Dictionary<string, object>).GetValue<string>(KeyUserAppVer); }
    }

    private static IDictionary UserVerConfig
    {
        get
        {
            if (_userVerConfig == null)
            {
                if (!System.IO.File.Exists(_userVerConfPath))
                {
                    // With no saved file, the user version defaults to "0.0.0" in memory only, and
                    // nothing is written until UserAppVer is set.
                    _userVerConfig = new Dictionary<string, object>();
                    _userVerConfig[KeyUserAppVer] = "0.0.0";
                }
                else
                {
                    var ver = GlobalUtils.ReadAsText(_userVerConfPath);
                    _userVerConfig = JSON.Instance.Parse(ver) as Dictionary<string, object>;
                }

            }
            return _userVerConfig;
        }
    }

    public static string UserAppVer
    {
        get { return Convert.ToString(UserVerConfig[KeyUserAppVer]); }
        set
        {
            // Writes the whole config as JSON, then drops the cache so the next read reloads it
            // from the file.
            UserVerConfig[KeyUserAppVer] = value;
            var jsoned = JSON.Instance.ToJSON(UserVerConfig);
            GlobalUtils.WriteFileAsText(_userVerConfPath, jsoned);
            _userVerConfig = null;
        }
    }
}
