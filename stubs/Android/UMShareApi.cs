// Stand-in for the Java class com.eldavio.hero.api.UMShareApi behind UMShareApi: a share is written to the log and reported as shared.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using fastJSON;
using UnityEngine;

namespace com.eldavio.hero.api
{
    /// <summary>
    /// Answers through UnitySendMessage(messageReceiver, functionName, json), the two names the
    /// wrapper sets before initApi.
    /// </summary>
    public class UMShareApi
    {
        public string messageReceiver;
        public string functionName;

        [ModuleInitializer]
        internal static void Register()
        {
            AndroidJavaClass.Register("com.eldavio.hero.api.UMShareApi", new UMShareApi());
        }

        public void initApi(byte platforms, string umKey, string wxId)
        {
        }

        public void openShare(string uid, byte platform, string content, string imgUrl, string clickUrl, bool autoShare)
        {
            string target = platform == 0x01 ? "SINA_WEIBO" : platform == 0x02 ? "TENCENT_WEIBO"
                : platform == 0x04 ? "WECHAT_SESSION" : platform == 0x08 ? "WECHAT_TIMELINE" : "";
            Debug.Log("share to " + platform + ": " + content + " " + clickUrl);
            Engine.UnitySendMessage(messageReceiver, functionName, JSON.Instance.ToJSON(new Dictionary<string, object>
            {
                { "Uid", uid }, { "Result", true }, { "TargetPlatform", target }
            }));
        }
    }
}
