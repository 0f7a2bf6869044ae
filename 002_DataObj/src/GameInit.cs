/*
 * Runs the startup handshake: a network check, then the game-center request, then a version check
 * that may download a new build or redirect to one. Only after that does it call the stored
 * completion callback. ProcResponse sets the remote client's gateway URL from the reply and
 * chooses between retrying, prompting for an update or finishing. UpdateDone is the one place that
 * clears the waiting indicator and calls onComplete.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class GameInit : MonoBehaviour
{
    public delegate void OnComplete();

    public UILabel LoadingMsg;
    private const float RedirectTime = 3f;
    public OnComplete onComplete;

    void Start()
    {
        if (LoadingMsg != null)
            LoadingMsg.gameObject.SetActive(false);
    }

    public void Init(OnComplete _onComplete)
    {
        onComplete = _onComplete;
        ConnectivityHelper.CheckNetworkConnectivity(() =>
                                                        {
                                                            GameCenter.Connect(ProcResponse);
                                                        });
    }

    private void ProcResponse(GameCenterResponse response)
    {
        // In this dialog OK quits the app and Cancel retries the game-center request.
        if (!response.IsServerAvailable)
        {
            // Pop-up Retry
            new ConfirmDialogPopup()
            {
                Msg = response.ServerErrorMsg,
                OnOkClick = () =>
                {
                    Application.Quit();
                },
                OnCancelClick = () =>
                {
                    GameCenter.Connect(ProcResponse);
                }
            }.Open();
            return;
        }

        Waiting.Display();
        Common.RemoteClient.Instance.GateWayUrl = response.ServerUrl + "/service.php";
        // Compare also returns -1 for malformed versions, so those prompt for an update too.
        // Declining the update still finishes startup through UpdateDone.
        if (ClientVersion.Compare(ClientVersion.AppVer, response.AppVer) < 0)
        {
            new ConfirmDialogPopup()
            {
                Msg = "游戏版本过低, 是否更新?",
                OnOkClick = () =>
                {
                    StartCoroutine(UpdateAppBundle(response.AppDlUrl));
                },
                OnCancelClick = UpdateDone
            }.Open();
            Waiting.RemoveAll();
        }
        else
        {
            UpdateDone();
        }
    }

    private void UpdateDone()
    {
        Waiting.RemoveAll();
        if (onComplete != null)
            onComplete();
    }

    private IEnumerator UpdateAppBundle(string url)
    {
        LoadingMsg.gameObject.SetActive(true);

        // A URL that does not end in ".apk" is treated as a download page: it shows a three-second
        // countdown, then opens the browser, and onComplete is never called.
        if (!url.EndsWith(".apk"))
        {
            float timer = RedirectTime;
            while (timer > 0f)
            {
                UpdateProgress(string.Format("正在跳转至下载页.. {0}", Mathf.CeilToInt(timer)), 1f);
                timer -= Time.deltaTime;
                yield return null;
            }
            UpdateProgress("正在跳转至下载页.. 0", 1f);
            Application.OpenURL(url);
            yield break;
        }

        UpdateProgress("正在准备更新..", 0f);
        yield return new WaitForSeconds(0.4f);

        // The file name is the URL's last path segment; an existing file of that name under
        // Download is reused without downloading it again.
        var file = url.Substring(url.LastIndexOf('/') + 1);
        string dir = Path.Combine(Application.persistentDataPath, "Download"); 
        string dst = Path.Combine(dir, file);

        if (!File.Exists(dst))
        {
            UpdateProgress("正在更新..", 0f);
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                UpdateProgress("正在下载", www.progress);
                yield return null;
            }

            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                UpdateProgress("更新失败, 请手动下载最新的安装包.", 1f);
                yield break;
            }
            GlobalUtils.WriteFile(dst, www.bytes);
        }

        UpdateProgress("更新完成!", 1f);
        // Startup completes before the installer is launched 0.4 seconds later.
        UpdateDone();
        yield return new WaitForSeconds(0.4f);
        AndroidUtil.Instance.InstallApk(dst);
    }

    private void UpdateProgress(string ProgressMsg, float progressVal)
    {
        // A percentage is added only for values strictly between 0 and 1, e.g. 0.456 shows
        // "45.60%"; 0 and 1 show the message alone.
        if (progressVal > float.Epsilon && Mathf.Abs(progressVal - 1f) > float.Epsilon)
        {
            LoadingMsg.text = string.Format("{0} {1:0.00}%", ProgressMsg, progressVal * 100f);
        }
        else
        {
            LoadingMsg.text = ProgressMsg;
        }
    }

    void Update()
    {
    }
}
