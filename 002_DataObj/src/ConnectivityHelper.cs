/*
 * Checks that a game-center base URL answers before startup continues. A check starts a coroutine
 * on a component kept on the global game object. The coroutine fetches pingtest.txt from each base
 * URL in turn and stops at the first one that loads within the time limit. ProcNetworkResult then
 * runs the callback on success and otherwise retries. While the startup check is pending it
 * retries through a confirm dialog, and after that through a plain message.
 */
using System.Collections;
using UnityEngine;

public class ConnectivityHelper : MonoBehaviour
{
    public const float Latency = 70f;
    public delegate void OnContinue();

    private static bool _isGameStartChecking;

    private static ConnectivityHelper _instance;
    private static ConnectivityHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Common.GlobalData.GlobalGameObject.GetComponent<ConnectivityHelper>();
                if (_instance == null)
                {
                    _instance = Common.GlobalData.GlobalGameObject.AddComponent<ConnectivityHelper>();
                    // Set only when this call creates the component, which marks the first check
                    // as the startup check.
                    _isGameStartChecking = true;
                }
            }
            return _instance;
        }
    }

    public static void CheckNetworkConnectivity(OnContinue succeed)
    {
        Instance.StartCoroutine(Instance.GetCurrentNetworkReachability(succeed));
    }

    private void ProcNetworkResult(NetworkReachability reachability, OnContinue succeed)
    {
        GameLog.Log("NetworkReachability = " + reachability);
        if (!_isGameStartChecking)
        {
            // After startup, a failure shows a message and starts a new check straight away,
            // repeating until the network answers.
            if (reachability == NetworkReachability.NotReachable)
            {
                MessageBox.PopupMessage("与服务器通讯失败,请检查网络.");
                CheckNetworkConnectivity(succeed);
            }
            else if (succeed != null)
                succeed();
            return;
        }
        if (reachability == NetworkReachability.NotReachable)
        {
            // Pop-up Retry
            new ConfirmDialogPopup()
            {
                Msg = "无法连接到服务器, 是否重试?",
                OnOkClick = () =>
                {
                    CheckNetworkConnectivity(succeed);
                },
                OnCancelClick = () =>
                {
                    Application.Quit();
                }
            }.Open();
        }
        else
        {
            // Clearing the flag sends later checks through the message-box path above.
            _isGameStartChecking = false;
            if (succeed != null) succeed();
        }
    }

    IEnumerator GetCurrentNetworkReachability(OnContinue succeed)
    {
        yield return null; //Skip first frame for Waiting.Display()

        Waiting.Display();

        NetworkReachability result = NetworkReachability.NotReachable;
        foreach (var baseServerUrl in GameCenter.BaseSeverUrls)
        {
            var timedOut = false;
            var timeTaken = 0f;
            var www = new WWW(baseServerUrl + "/pingtest.txt");
            while (!www.isDone)
            {
                timeTaken += Time.deltaTime;
                // Latency is compared with summed Time.deltaTime, so it is a limit in seconds for
                // each URL.
                if (timeTaken > Latency)
                {
                    timedOut = true;
                    break;
                }
                yield return null; //wait for download
            }

            if (!timedOut) yield return www;
            if (string.IsNullOrEmpty(www.error) && !timedOut)
            {
                // A successful ping only proves the server can be reached; LAN versus carrier
                // comes from Application.internetReachability.
                result = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
                    ? NetworkReachability.ReachableViaLocalAreaNetwork
                    : NetworkReachability.ReachableViaCarrierDataNetwork;
                break;
            }
        }

        Waiting.RemoveAll();
        ProcNetworkResult(result, succeed);
    }
}
