/*
 * Batches flow from InvokeService or InvokeServiceBatch into their own SendPackage coroutine,
 * which serializes and signs them, POSTs them to GatewayUrl and waits for the reply.
 * OnPackageReturned then parses the reply, takes the session id and server clock from it, raises
 * InvokeEndEvent and hands out results by position. Several batches can be in flight at once. Seq,
 * the session id and the clock are shared by all of them, so each package carries whatever session
 * id the latest reply left.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Common;
using fastJSON;

namespace RemoteService
{
    /// <summary>
    /// Sends batches of service requests to the gateway, one POST per batch, and hands each request
    /// its own result. The session id and the server clock come from the replies.
    /// </summary>
    public class RemoteServiceManager : MonoBehaviour
    {
        private static RemoteServiceManager _instance;
        /// <summary>
        /// Session id from the last reply, sent with the next package.
        /// </summary>
        private string _sid;
        /// <summary>
        /// Server time (Unix seconds) of the last reply, and the local time it arrived at.
        /// </summary>
        private int _serverTime;
        private float _serverTimeAt;

        /// <summary>
        /// Made on first use on its own GameObject, which DontDestroyOnLoad keeps across scene
        /// loads, so the session id, the clock and running coroutines survive a scene change.
        /// </summary>
        public static RemoteServiceManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("RemoteServiceManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<RemoteServiceManager>();
                }

                return _instance;
            }
        }

        public string GatewayUrl { get; set; }

        public string SecureKey { get; set; }

        /// <summary>
        /// Number of the next package; each package takes one.
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// Logs every package sent and received.
        /// </summary>
        public bool DebugMode { get; set; }

        /// <summary>
        /// Raised when a reply (or a transport failure) ends a batch, before any callback runs.
        /// </summary>
        public event EventHandler<InvoteEndEventArgs> InvokeEndEvent;

        public void InvokeService(RemoteServiceRequest request)
        {
            InvokeServiceBatch(new List<RemoteServiceRequest>() { request });
        }

        public void InvokeServiceBatch(IList<RemoteServiceRequest> requests)
        {
            // The list is copied, so the caller may change or reuse its own list while the reply
            // is awaited; results are matched by index against this copy.
            StartCoroutine(SendPackage(new List<RemoteServiceRequest>(requests)));
        }

        /// <summary>
        /// Server time in Unix seconds: that of the last reply, advanced by the time since.
        /// </summary>
        public int GetCurrServerTimestamp()
        {
            // Example: a reply said 1000 and arrived at realtime 50.0; at realtime 53.7 this gives
            // 1000 + 3 = 1003, since the cast truncates. Before any reply with a time, both fields
            // are 0, so this is just seconds since startup.
            return _serverTime + (int)(Time.realtimeSinceStartup - _serverTimeAt);
        }

        private IEnumerator SendPackage(List<RemoteServiceRequest> requests)
        {
            List<object> requestList = new List<object>();
            foreach (RemoteServiceRequest request in requests)
            {
                // Each request goes out as {"service": name, "params": object}, in list order, and
                // the server's results are expected in that same order.
                requestList.Add(new Dictionary<string, object>() {
                    {"service", request.ServiceName},
                    {"params", request.Param ?? new Dictionary<string, object>()}
                });
            }

            // The sign covers the requests text exactly as it goes out in the body.
            int seq = Seq++;
            string requestsJson = JSON.Instance.ToJSON(requestList);
            // Seq++ hands this package the current number and moves Seq on. With seq 5, the signed
            // text is "5" followed by the requests JSON and then SecureKey.
            string body = "{\"seq\":" + seq
                + ",\"sid\":" + JSON.Instance.ToJSON(_sid)
                + ",\"sign\":\"" + Md5Hex(seq + requestsJson + SecureKey)
                + "\",\"requests\":" + requestsJson + "}";
            if (DebugMode)
            {
                GameLog.Log("RemoteService >> " + GatewayUrl + " " + body);
            }

            // Passing post data makes WWW send a POST.
            WWW www = new WWW(GatewayUrl, Encoding.UTF8.GetBytes(body));
            yield return www;

            OnPackageReturned(requests, www);
        }

        private void OnPackageReturned(List<RemoteServiceRequest> requests, WWW www)
        {
            // These defaults stand whenever the transport fails or the body is no JSON object:
            // package ErrorCode -1 and a generic bad-data message.
            ResponsePackage response = new ResponsePackage();
            response.ErrorCode = -1;
            string errorMessage = "服务器返回的数据有误，请稍后再试";
            IList results = null;

            if (!string.IsNullOrEmpty(www.error))
            {
                GameLog.LogWarning("RemoteService " + GatewayUrl + ": " + www.error);
                errorMessage = "网络连接失败，请检查网络后再试";
            }
            else
            {
                if (DebugMode)
                {
                    GameLog.Log("RemoteService << " + www.text);
                }

                IDictionary package = null;
                // A body that fails to parse is logged and then treated like one that is not a
                // dictionary.
                try
                {
                    package = JSON.Instance.Parse(www.text) as IDictionary;
                }
                catch (Exception e)
                {
                    GameLog.LogException(e);
                }

                if (package != null)
                {
                    response.ErrorCode = package.GetValue<int>("errorCode");
                    response.CommonData = package.GetValue<IDictionary>("commonData");
                    results = package.GetValue<IList>("results");
                    // The clock moves only when a reply carries "time"; otherwise
                    // GetCurrServerTimestamp keeps counting from the last one.
                    if (package.Contains("time"))
                    {
                        _serverTime = package.GetValue<int>("time");
                        _serverTimeAt = Time.realtimeSinceStartup;
                    }

                    string sid = package.GetValue<string>("sid");
                    // A reply without a sid keeps the current session rather than clearing it.
                    if (!string.IsNullOrEmpty(sid))
                    {
                        _sid = sid;
                    }

                    if (response.ErrorCode == (int)ServiceErrorCode.NO_LOGIN)
                    {
                        errorMessage = "登录已失效，请重新登录";
                    }
                    else if (response.ErrorCode != (int)ServiceErrorCode.OK)
                    {
                        errorMessage = "服务器繁忙，请稍后再试(" + response.ErrorCode + ")";
                    }
                }
            }

            InvoteEndEventArgs args = new InvoteEndEventArgs(new RequestPackage() { RequestList = requests }, response);
            if (InvokeEndEvent != null)
            {
                // An exception in a handler is logged so the callbacks still run; a handler that
                // sets Cancel takes over the whole batch.
                try
                {
                    InvokeEndEvent(this, args);
                }
                catch (Exception e)
                {
                    GameLog.LogException(e);
                }
            }

            if (args.Cancel)
            {
                return;
            }

            // Every callback is called, with its own result or with the package's failure.
            for (int i = 0; i < requests.Count; i++)
            {
                IDictionary item = null;
                // Per-request results are read only when the package is OK. Example: three
                // requests but two results gives the third ErrorCode 0, IsSuccess false and the
                // generic bad-data message.
                if (response.ErrorCode == (int)ServiceErrorCode.OK && results != null && i < results.Count)
                {
                    item = results[i] as IDictionary;
                }

                RemoteServiceResponseResult result = new RemoteServiceResponseResult();
                if (item != null)
                {
                    result.IsSuccess = item.GetValue<bool>("success");
                    result.Data = item.GetValue<object>("data");
                    result.ErrorCode = item.GetValue<int>("errorCode");
                    result.ErrorMessage = item.GetValue<string>("errorMessage");
                }
                else
                {
                    result.ErrorCode = response.ErrorCode;
                    result.ErrorMessage = errorMessage;
                }

                // A request without a callback still consumes its position in results.
                if (requests[i].Callback == null)
                {
                    continue;
                }

                // Each callback is guarded on its own, so one that throws does not keep the later
                // requests from their results.
                try
                {
                    requests[i].Callback(result);
                }
                catch (Exception e)
                {
                    GameLog.LogException(e);
                }
            }
        }

        private static string Md5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                // The 16-byte hash becomes 32 lowercase hex characters, the form placed in the
                // "sign" field.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }
    }
}
