/*
 * Implements sharing through a Java API. UMShareInfo describes a request, and UMShareApi sends it
 * with a fresh GUID, keeping the caller's delegate under that GUID. Java reports back with a JSON
 * message to OnShareCompleteCallback on the receiver object; UMShareResult turns it into a uid, a
 * platform and an outcome. InitApi tells Java the receiver and method names, so it must run after
 * Instance and before OpenShare.
 */
using Common;
using fastJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UMShareResult
{
    /// <summary>
    /// 分享的唯一标识
    /// </summary>
    public string Uid { get; private set; }

    /// <summary>
    /// 分享到的平台
    /// </summary>
    public UMShareApi.SharePlatform TargetPlatform { get; private set; }

    /// <summary>
    /// 分享结果
    /// </summary>
    public bool Result { get; private set; }

    /// <summary>
    /// The keys Uid, Result and TargetPlatform are read through GetValue. A missing key yields
    /// null, false or None. Any platform string not listed below maps to None.
    /// </summary>
    public UMShareResult(IDictionary data)
    {
        this.Uid = data.GetValue<string>("Uid");
        this.Result = data.GetValue<bool>("Result");

        switch (data.GetValue<string>("TargetPlatform"))
        {
            case "SINA_WEIBO":
                this.TargetPlatform = UMShareApi.SharePlatform.SinaWeibo;
                break;
            case "TENCENT_WEIBO":
                this.TargetPlatform = UMShareApi.SharePlatform.TencentWeibo;
                break;
            case "WECHAT_SESSION":
                this.TargetPlatform = UMShareApi.SharePlatform.WechatSession;
                break;
            case "WECHAT_TIMELINE":
                this.TargetPlatform = UMShareApi.SharePlatform.WechatTimeline;
                break;
            default:
                // 没有分享到任何平台
                this.TargetPlatform = UMShareApi.SharePlatform.None;
                break;
        }
    }
}
public class UMShareInfo
{
    public UMShareApi.SharePlatform Platform { get; private set; }

    public bool AutoShare { get; private set; }

    public string Content { get; set; }

    public string ImgUrl { get; set; }

    public string ClickUrl { get; set; }

    /// <summary>
    /// Content, ImgUrl and ClickUrl stay settable after construction, while Platform and AutoShare
    /// are fixed here.
    /// </summary>
    public UMShareInfo(UMShareApi.SharePlatform platfrom, bool autoShare = true, string content = null)
    {
        this.Platform = platfrom;
        this.Content = content;
        this.AutoShare = autoShare;
    }
}
public class UMShareApi : MonoBehaviour
{
    /// <summary>
    /// umeng壳体api对应的GameObject
    /// 当用户需要将api包名修改为自己的包名时需要操作此对象
    /// </summary>
    public static GameObject InstanceGameObject;

    /// <summary>
    /// 受与分享平台
    /// </summary>
    [Flags]
    public enum SharePlatform : byte
    {
        None = 0,
        /// <summary>
        /// The values are single bits, so platforms can be combined for InitApi.
        /// SinaWeibo|WechatSession is 0x05 and is sent as byte 5.
        /// </summary>
        SinaWeibo = 0x01,
        TencentWeibo = 0x02,
        WechatSession = 0x04,
        WechatTimeline = 0x08,
        // The names the pages use. QQ's platform is Tencent Weibo and QQ WeiXin is WeChat.
        SINA_WEIBO = SinaWeibo,
        QQ = TencentWeibo,
        WxFriend = WechatSession,
        UMShareWeiXin = WechatTimeline,
        QQWEIXIN = WechatTimeline,
    }

    public delegate void OnShareComplete(UMShareResult result);

    /// <summary>
    /// Both names are handed to Java by InitApi. _callbackFunctionName must match the private
    /// handler's name, so rename the two together.
    /// </summary>
    private static string _receiverGameObject = "_umshare";
    private static string _callbackFunctionName = "OnShareCompleteCallback";

    private static UMShareApi _instance;

    /// <summary>
    /// The callback map and the Java class are set up whether the component is added or found. An
    /// existing receiver name on InstanceGameObject is adopted as the message target.
    /// </summary>
    public static UMShareApi Instance
    {
        get
        {
            if (_instance == null)
            {
                if (InstanceGameObject == null)
                {
                    InstanceGameObject = new GameObject(_receiverGameObject);
                    InstanceGameObject.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(InstanceGameObject);
                }
                else
                {
                    _receiverGameObject = InstanceGameObject.name;
                }

                _instance = InstanceGameObject.GetComponent<UMShareApi>();
                if (_instance == null)
                {
                    _instance = InstanceGameObject.AddComponent<UMShareApi>();
                }
                // Each setup starts with an empty callback map and its own Java handle. Unlike the
                // other bridges, the handle here is per instance rather than static.
                _instance._callbacks = new Dictionary<string, OnShareComplete>();
                _instance._apiProxy = new AndroidJavaClass("com.eldavio.hero.api.UMShareApi");
            }
            return _instance;
        }
    }

    private static string GetNewGuid()
    {
        return Guid.NewGuid().ToString();
    }

    private AndroidJavaClass _apiProxy;

    private IDictionary<string, OnShareComplete> _callbacks;

    public void InitApi(SharePlatform platforms, string umkey, string wcid)
    {
        // The receiver and function name are set before initApi, so Java knows where to send share
        // results.
        _apiProxy.SetStatic("messageReceiver", _receiverGameObject);
        _apiProxy.SetStatic("functionName", _callbackFunctionName);
        _apiProxy.CallStatic("initApi", (byte)platforms, umkey, wcid);
    }

    public void OpenShare(UMShareInfo share, OnShareComplete callback)
    {
        string uid = GetNewGuid();
        // No callback is stored for a null callback or for the two WeChat platforms, so replies
        // for those shares find no entry. The comparison is an exact match, not a flag test.
        if (callback != null && share.Platform != SharePlatform.WechatSession && share.Platform != SharePlatform.WechatTimeline)
        {
            _callbacks[uid] = callback;
        }
        // The uid travels to Java so the reply can be matched back to the stored callback.
        _apiProxy.CallStatic("openShare",
            uid,
            (byte)share.Platform,
            share.Content,
            share.ImgUrl,
            share.ClickUrl,
            share.AutoShare
            );
    }

    private void OnShareCompleteCallback(string jsonData)
    {
        var json = JSON.Instance.Parse(jsonData) as IDictionary;
        var result = new UMShareResult(json);
        if (_callbacks.ContainsKey(result.Uid))
        {
            // The callback runs before its entry is removed, so each uid is answered once. If the
            // callback throws, the entry stays. Replies with unknown uids are ignored.
            _callbacks[result.Uid](result);
            _callbacks.Remove(result.Uid);
        }
    }

}
