/*
 * Exposes Android app services to Unity through static calls on a single Java class: dialogs,
 * launching or restarting apps, bundle info, opening URLs, progress dialogs, APK installs and
 * local notifications. Read Instance before anything else. It creates or adopts the persistent
 * receiver object and tells Java that object's name, so replies such as dialog button clicks can
 * reach the private string handlers below. Dialog callbacks are held one at a time and cleared
 * before they run. LocalNotificationWrapper buffers notifications in memory until Save sends them
 * to Java in a single call.
 */
using System;
using System.Collections.Generic;
using fastJSON;

public class AndroidUtil : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Assign this before the first Instance read to host the component on your own object. Its
    /// name then replaces the default receiver name.
    /// </summary>
    public static UnityEngine.GameObject InstanceGameObject;

    /// <summary>
    /// There is one wrapper per component, returned by LocalNotification. Its pending notifications
    /// live only as long as this component does.
    /// </summary>
    private LocalNotificationWrapper _lnObj = new LocalNotificationWrapper();

    private static AndroidUtil _instance;

    /// <summary>
    /// This is the name sent to Java by the Instance getter. It is overwritten when
    /// InstanceGameObject was assigned in advance.
    /// </summary>
    private static string _receiverGameobject = "_androidutil_";

    /// <summary>
    /// If InstanceGameObject is assigned before first access, its name is adopted as the receiver.
    /// Otherwise a hidden, persistent "_androidutil_" object is created. The receiver name is sent
    /// to the native side whether the component is added here or found on that object.
    /// </summary>
    public static AndroidUtil Instance
    {
        get
        {
            if (_instance == null)
            {
                if (InstanceGameObject == null)
                {
                    InstanceGameObject = new UnityEngine.GameObject(_receiverGameobject);
                    // HideAndDontSave keeps the object out of the hierarchy and out of saved
                    // scenes. DontDestroyOnLoad keeps it alive across scene loads, so messages
                    // sent to it by name still find it.
                    InstanceGameObject.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
                    UnityEngine.Object.DontDestroyOnLoad(InstanceGameObject);
                }
                else
                {
                    _receiverGameobject = InstanceGameObject.name;
                }

                _instance = InstanceGameObject.GetComponent<AndroidUtil>();
                if (_instance == null)
                {
                    _instance = InstanceGameObject.AddComponent<AndroidUtil>();
                }
                // The name is sent only inside the null check. If the component is destroyed,
                // Unity's == null is true, and the next Instance read repeats the whole setup.
                CallApi("setReceiveGameobject", _receiverGameobject);
            }
            return _instance;
        }
    }

    public LocalNotificationWrapper LocalNotification { get { return _lnObj; } }

    public void RestoreLocalNotification()
    {
        CallApi("registerLocalNotification", null);
    }

    /// <summary>
    /// Only one confirm slot and one cancel slot exist. Opening another dialog before a click
    /// overwrites the earlier callbacks.
    /// </summary>
    private Action _dialogConfirmCallback;
    private Action _dialogCancelCallback;
    /// <summary>
    /// Only the confirm slot is set here. A null cancel label is passed, and any cancel callback
    /// left by an earlier ShowConfirmDialog stays stored.
    /// </summary>
    public void ShowAlertDialog(string title, string message, string buttonLabel = "确定", Action onClickCallback = null)
    {
        _dialogConfirmCallback = onClickCallback;
        CallApi("showDialog", title, message, buttonLabel, null);
    }

    /// <summary>
    /// 弹出确认对话框
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="confirmButtonLabel"></param>
    /// <param name="cancelButtonLabel"></param>
    /// <param name="confirmClickCallback"></param>
    /// <param name="cancelClickCallback"></param>
    public void ShowConfirmDialog(string title, string message, string confirmButtonLabel = "确定", string cancelButtonLabel = "取消",
        Action confirmClickCallback = null, Action cancelClickCallback = null)
    {
        _dialogCancelCallback = cancelClickCallback;
        _dialogConfirmCallback = confirmClickCallback;
        CallApi("showDialog", title, message, confirmButtonLabel, cancelButtonLabel);
    }

    public void LunchApp(string packageName)
    {
        CallApi("lunchApp", packageName);
    }

    public void RestartApp(int delayMilliSec = 0)
    {
        // The delay goes to Java as an int of milliseconds; the default is 0.
        CallApi("restartApp", delayMilliSec);
    }

    public string GetBundleId()
    {
        // CallStatic<T> converts the Java return value to T. The same holds for the version label
        // and version code getters below.
        return CallApi<string>("getBundleId");
    }

    public string GetBundleVersionLabel()
    {
        return CallApi<string>("getBundleVersion");
    }

    public int GetBundleVersionCode()
    {
        return CallApi<int>("getBundleVersionCode");
    }

    public void OpenUrl(string url)
    {
        CallApi("openUrl", url);
    }

    public void ShowProgressDialog(string title, string message)
    {
        CallApi("showProgressDialog", title, message);
    }

    public void CancleProgressDialog()
    {
        CallApi("cancleProgressDialog");
    }

    public void InstallApk(string apkFile)
    {
        CallApi("installApk", apkFile);
    }

    public void InstallApp(string apkFile)
    {
        CallApi("installApp", apkFile);
    }

    #region private methods
    private static Dictionary<string, string> ParseResult(string result)
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(result))
        {
            string[] entries = result.Split(new string[] { "#|#" }, StringSplitOptions.None);
            if (entries.Length % 2 != 0)
            {
                UnityEngine.Debug.LogError("Param is invalide");
                return map;
            }

            for (int i = 0; i < entries.Length; i += 2)
            {
                map.Add(entries[i], entries[i + 1]);
            }
        }
        return map;
    }

    /// <summary>
    /// The message text is ignored. The slot is cleared before the callback runs, so a repeated
    /// message does nothing, and a callback that opens a new dialog can store its own callback
    /// without it being wiped afterwards.
    /// </summary>
    private void OnConfirmButtonClick(string msg)
    {
        if (_dialogConfirmCallback == null)
        {
            return;
        }

        Action callback = _dialogConfirmCallback;
        _dialogConfirmCallback = null;
        callback();
    }

    private void OnCancelButtonClick(string msg)
    {
        if (_dialogCancelCallback == null)
        {
            return;
        }

        Action callback = _dialogCancelCallback;
        _dialogCancelCallback = null;
        callback();
    }

    /// <summary>
    /// Created on the first CallApi call of either overload, then shared by every call, including
    /// those from LocalNotificationWrapper.
    /// </summary>
    private static UnityEngine.AndroidJavaClass _apiProxy;

    /// <summary>
    /// Same as the void overload, but returns the Java method's result converted to T.
    /// </summary>
    private static T CallApi<T>(string method, params object[] args)
    {
        if (_apiProxy == null)
        {
            _apiProxy = new UnityEngine.AndroidJavaClass("com.eldavio.utils.AndroidUtils");
        }
        return _apiProxy.CallStatic<T>(method, args);
    }

    private static void CallApi(string method, params object[] args)
    {
        if (_apiProxy == null)
        {
            _apiProxy = new UnityEngine.AndroidJavaClass("com.eldavio.utils.AndroidUtils");
        }
        _apiProxy.CallStatic(method, args);
    }
    #endregion

    /// <summary>
    /// 本地通知包装器
    /// 必须先注册 在添加
    /// 每次add返回自己已便于流式操作
    /// </summary>
    public class LocalNotificationWrapper
    {
        /// <summary>
        /// These are parallel lists: index i of each list describes one notification. Add appends
        /// to all three or to none, so they stay the same length.
        /// </summary>
        private List<string> _titleList = new List<string>();
        private List<string> _contentList = new List<string>();
        private List<int> _secondList = new List<int>();

        /// <summary>
        /// A non-positive delay is dropped without error, and the method still returns this for
        /// chaining. For example, Add("a", "b", 0) changes nothing.
        /// </summary>
        public LocalNotificationWrapper Add(string title, string content, int secondFromNow)
        {
            if (secondFromNow <= 0)
            {
                return this;
            }
            _titleList.Add(title);
            _contentList.Add(content);
            _secondList.Add(secondFromNow);
            return this;
        }

        public LocalNotificationWrapper Add(string title, string content, DateTime date)
        {
            // The seconds are truncated to int. A date 90.7 s ahead gives 90. A past date, or one
            // less than a second ahead, gives 0 or less and is dropped.
            int seconds = (int)(date - DateTime.Now).TotalSeconds;
            return Add(title, content, seconds);
        }

        public LocalNotificationWrapper Save()
        {
            // All pending entries go in one call as three arrays. Calling Save with nothing
            // pending sends three empty arrays.
            CallApi("setLocalNotification", _titleList.ToArray(), _contentList.ToArray(), _secondList.ToArray());
            // Clearing after sending means the next batch starts empty and is not sent twice.
            _titleList.Clear();
            _contentList.Clear();
            _secondList.Clear();
            return this;
        }

        public LocalNotificationWrapper RemoveAll()
        {
            // The pending entries are discarded locally before Java is asked to clear.
            _titleList.Clear();
            _contentList.Clear();
            _secondList.Clear();

            CallApi("clearLocalNotification", -1, null);
            return this;
        }
    }
}
