/*
 * Handles Alipay payments. The first Instance read creates a persistent _alipay object, adds the
 * component and passes the static PartnerId and RsaAlipayPublic to Java, so set those statics
 * before that first read. Payment sends an order string to Java. The result arrives as a
 * key#|#value message to paymentFinished, which builds PaymentResultEventArgs and calls each
 * PaymentFinishedEvent handler in turn.
 */
using UnityEngine;
using System.Collections.Generic;
using fastJSON;
using System;

namespace payment.alipay
{
    public class Alipay : MonoBehaviour
    {
        public static string PartnerId = "YOUR_ALIPAY_PARTNER_ID";
        public static string RsaAlipayPublic = "YOUR_ALIPAY_RSA_PUBLIC_KEY";


        private static Alipay _instance;

        public static Alipay Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject obj = new GameObject("_alipay");
                    DontDestroyOnLoad(obj);
                    _instance = obj.AddComponent<Alipay>();
                    _instance.InitAlipay();
                }
                return _instance;
            }
        }

        public event EventHandler<PaymentResultEventArgs> PaymentFinishedEvent;

        private void paymentFinished(string paymentResult)
        {
            Debug.Log("Payment result: " + paymentResult);

            // With no subscribers, the result is logged and otherwise discarded.
            if (PaymentFinishedEvent != null)
            {

                Dictionary<string, string> paramas = ParseResult(paymentResult);

                PaymentResultEventArgs data = new PaymentResultEventArgs();
                // The indexer throws KeyNotFoundException if success is missing. Only the exact
                // string "true" counts as success. For example,
                // "success#|#false#|#errCode#|#12#|#errMsg#|#m" gives false, code 12 and message
                // "m".
                data.Success = "true".Equals(paramas["success"]);

                if (!data.Success)
                {
                    if (paramas.ContainsKey("errCode"))
                        data.ErrorCode = Convert.ToInt32(paramas["errCode"]);
                    if (paramas.ContainsKey("errMsg"))
                        data.ErrorMessage = paramas["errMsg"];
                }

                // GetInvocationList is a snapshot, so unsubscribing during the loop is allowed.
                // Handlers whose MonoBehaviour's object is inactive in the hierarchy are removed
                // and skipped. Each handler's exception is logged so the remaining handlers still
                // run.
                foreach (var item in PaymentFinishedEvent.GetInvocationList())
                {
                    var h = item as EventHandler<PaymentResultEventArgs>;

                    var monoBehaviour = h.Target as MonoBehaviour;
                    if (monoBehaviour != null)
                    {
                        var owner = monoBehaviour.gameObject;
                        if (owner == null || !owner.activeInHierarchy)
                        {
                            PaymentFinishedEvent -= h;
                            continue;
                        }
                    }

                    try
                    {
                        h(this, data);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
                
            }
        }

        private static Dictionary<string, string> ParseResult(string result)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(result))
            {
                string[] entries = result.Split(new string[] { "#|#" }, StringSplitOptions.None);
                if (entries.Length % 2 != 0)
                {
                    Debug.LogError("Param is invalide");
                    return map;
                }

                for (int i = 0; i < entries.Length; i += 2)
                {
                    map.Add(entries[i], entries[i + 1]);
                }
            }
            return map;
        }

        private void InitAlipay()
        {
            // A handle is created for each call and disposed right after it. The same pattern is
            // used in Payment, so no Java handle is kept between calls.
            var _apiProxy = new AndroidJavaClass("com.eldavio.payment.unityalipayplugin.Alipay");

            _apiProxy.CallStatic("initAlipay", PartnerId, RsaAlipayPublic);

            _apiProxy.Dispose();
        }

        public void Payment(string orderInfo)
        {
            var _apiProxy = new AndroidJavaClass("com.eldavio.payment.unityalipayplugin.Alipay");

            _apiProxy.CallStatic("payment", orderInfo);

            Debug.Log("Call payment finished");

            _apiProxy.Dispose();
        }
    }
}
