/*
 * Bridges a persistent Unity component to a Java SDK class. Each public method stores one pending
 * callback for its operation and makes a static Java call. Java answers by sending a string
 * message to the receiver object, and the matching On... method handles it. Replies are
 * key#|#value strings, parsed into a dictionary and turned into a QihooApiResult. Instance must be
 * read first so that Java learns the receiver name. The Java class handle is created lazily,
 * shared, and disposed on destroy or quit, right after a destroySdk call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Qihoo360Api : MonoBehaviour
{
    /// <summary>
    /// Assign this before the first Instance read to reuse an existing object; its name becomes the
    /// receiver name.
    /// </summary>
    public static GameObject InstanceGameObject;

    private static Qihoo360Api _instance;

    /// <summary>
    /// If InstanceGameObject is assigned before first access, its name becomes the receiver name.
    /// Otherwise a hidden, persistent "_qihoo360" object is created. The receiver name is sent to
    /// the native side whether the component is added here or found on that object.
    /// </summary>
    public static Qihoo360Api Instance
    {
        get
        {
            if (_instance == null)
            {
                if (InstanceGameObject == null)
                {
                    InstanceGameObject = new GameObject(_receiverGameobject);
                    InstanceGameObject.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(InstanceGameObject);
                }
                else
                {
                    _receiverGameobject = InstanceGameObject.name;
                }

                _instance = InstanceGameObject.GetComponent<Qihoo360Api>();
                if (_instance == null)
                {
                    _instance = InstanceGameObject.AddComponent<Qihoo360Api>();
                }
                CallApi("setReceiveGameobject", _receiverGameobject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Each operation has one slot. Calling the same operation again before the reply arrives
    /// replaces the callback, so only the latest caller is notified.
    /// </summary>
    private Action _initFinishedCallback;
    public void InitSdk(bool isLandScape, string appName, Action callback)
    {
        _initFinishedCallback = callback;
        CallApi("initSdk", isLandScape, appName);
    }

    public void ShowFloatBar()
    {
        CallApi("showFloatBar");
    }

    public void DestroySdk()
    {
        CallApi("destroySdk");
    }

    private Action<QihooApiResult> _loginFinishedCallback;

    public void Login(bool isBgTransparent, Action<QihooApiResult> callback)
    {
        _loginFinishedCallback = callback;
        CallApi("login", isBgTransparent);
    }

    private Action<QihooApiResult> _switchAccountCallback;
    public void SwitchAccount(bool isBgTransparent, Action<QihooApiResult> callback)
    {
        _switchAccountCallback = callback;
        CallApi("switchAccount", isBgTransparent);
    }

    private Action<QihooApiResult> _exitAppCallback;
    public void ExitApp(Action<QihooApiResult> callback)
    {
        _exitAppCallback = callback;
        CallApi("exitApp");
    }

    private Action<QihooApiResult> _payFinishedCallback;
    public void Pay(string accessToken, string qiHooUserId, int amount, int exchageRate, string productName,
        string productId, string notifyUrl, string appUserId, string appUserName, string appOrderId,
        string appExt1, string appExt2, Action<QihooApiResult> callback)
    {
        _payFinishedCallback = callback;
        // Arguments go over positionally, so the Java method must accept these twelve values in
        // this order and with these types.
        CallApi("pay", accessToken, qiHooUserId, amount, exchageRate, productName,
        productId, notifyUrl, appUserId, appUserName, appOrderId,
        appExt1, appExt2);
    }

    /// <summary>
    /// Success stays false and Result stays null when a reply lacks the key a handler looks for.
    /// </summary>
    public class QihooApiResult
    {
        public bool Success;
        public string Result;
    }

    // -----------------------------------
    // private
    // -----------------------------------
    private static string _receiverGameobject = "_qihoo360";

    /// <summary>
    /// Parses key#|#value pairs. For example, "authCode#|#x1#|#state#|#ok" gives {authCode: x1,
    /// state: ok}. Null or empty input gives an empty map. An odd piece count is logged and also
    /// gives an empty map.
    /// </summary>
    private static Dictionary<string, string> ParseResult(string result)
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(result))
        {
            string[] entries = result.Split(new string[] { "#|#" }, StringSplitOptions.None);
            if (entries.Length % 2 != 0)
            {
                GameLog.LogError("Param is invalide");
                return map;
            }

            for (int i = 0; i < entries.Length; i += 2)
            {
                // A repeated key makes Dictionary.Add throw ArgumentException.
                map.Add(entries[i], entries[i + 1]);
            }
        }
        return map;
    }

    private void OnInitFinished(string msg)
    {
        // This handler logs even when no callback is pending; the other handlers log only after
        // their null check.
        GameLog.Log("OnInitFinished");

        if (_initFinishedCallback == null)
        {
            return;
        }

        Action callback = _initFinishedCallback;
        _initFinishedCallback = null;
        callback();
    }

    private void OnLoginFinished(string msg)
    {
        // With no pending callback, the reply is dropped before it is logged or parsed.
        if (_loginFinishedCallback == null)
        {
            return;
        }

        GameLog.Log("OnLoginFinished: " + msg);
        var qihoodata = ParseResult(msg);

        QihooApiResult result = new QihooApiResult();

        // Success depends only on authCode being present. "authCode#|#abc" gives Success true and
        // Result "abc"; an empty reply gives false and null.
        if (qihoodata.ContainsKey("authCode"))
        {
            result.Success = true;
            result.Result = qihoodata["authCode"];
        }


        Action<QihooApiResult> callback = _loginFinishedCallback;
        _loginFinishedCallback = null;
        callback(result);
    }
    private void OnSwitchAccountFinished(string msg)
    {
        if (_switchAccountCallback == null)
        {
            return;
        }

        GameLog.Log("OnSwitchAccountFinished: " + msg);
        var qihoodata = ParseResult(msg);

        QihooApiResult result = new QihooApiResult();

        if (qihoodata.ContainsKey("authCode"))
        {
            result.Success = true;
            result.Result = qihoodata["authCode"];
        }

        Action<QihooApiResult> callback = _switchAccountCallback;
        _switchAccountCallback = null;
        callback(result);
    }
    private void OnExitApp(string msg)
    {
        if (_exitAppCallback == null)
        {
            return;
        }

        GameLog.Log("OnExitApp: " + msg);
        var qihoodata = ParseResult(msg);

        QihooApiResult result = new QihooApiResult();
        // Any code above 0 counts as success. "code#|#1#|#label#|#Bye" gives true and "Bye". A
        // non-numeric code makes int.Parse throw before the slot is cleared, so the callback stays
        // pending.
        result.Success = qihoodata.ContainsKey("code") && int.Parse(qihoodata["code"]) > 0;
        result.Result = qihoodata.ContainsKey("label") ? qihoodata["label"] : null;

        Action<QihooApiResult> callback = _exitAppCallback;
        _exitAppCallback = null;
        callback(result);
    }

    private void OnPaymentFinished(string msg)
    {
        if (_payFinishedCallback == null)
        {
            return;
        }

        GameLog.Log("OnPaymentFinished: " + msg);
        var qihoodata = ParseResult(msg);

        QihooApiResult result = new QihooApiResult();
        // Only an errCode of exactly 0 is success. errMsg is passed on whether or not the payment
        // succeeded, so "errCode#|#0" gives true with a null Result.
        result.Success = qihoodata.ContainsKey("errCode") && int.Parse(qihoodata["errCode"]) == 0;
        result.Result = qihoodata.ContainsKey("errMsg") ? qihoodata["errMsg"] : null;

        Action<QihooApiResult> callback = _payFinishedCallback;
        _payFinishedCallback = null;
        callback(result);
    }

    void OnApplicationQuit()
    {
        // Running the teardown at quit as well as on destroy is harmless, because OnDestroy acts
        // only while _apiProxy is non-null and then sets it to null.
        OnDestroy();
    }

    private static AndroidJavaClass _apiProxy;

    private static void CallApi(string method, params object[] args)
    {
        if (_apiProxy == null)
        {
            _apiProxy = new AndroidJavaClass("com.eldavio.qihoo.Qihoo360Api");
        }

        _apiProxy.CallStatic(method, args);
    }

    void OnDestroy()
    {
        // The check matters because DestroySdk goes through CallApi, which would otherwise create
        // a new handle. destroySdk runs before Dispose because the call needs the live handle;
        // clearing the field lets a later CallApi create a fresh one.
        if (_apiProxy != null)
        {
            DestroySdk();
            _apiProxy.Dispose();
            _apiProxy = null;
        }
    }
}
