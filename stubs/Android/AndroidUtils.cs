// Stand-in for the Java class com.eldavio.utils.AndroidUtils behind AndroidUtil: nothing can be installed or notified here, so each call is logged.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace com.eldavio.utils
{
    public class AndroidUtils
    {
        [ModuleInitializer]
        internal static void Register()
        {
            AndroidJavaClass.Register("com.eldavio.utils.AndroidUtils", new AndroidUtils());
        }

        // No dialog is shown, so nothing answers the receiver.
        public void setReceiveGameobject(string name)
        {
        }

        public void installApk(string apkFile)
        {
            Debug.Log("install " + apkFile);
        }

        // The notifications set before are kept by the system; there are none here.
        public void registerLocalNotification()
        {
        }

        public void setLocalNotification(string[] titles, string[] contents, int[] secondsFromNow)
        {
            for (int i = 0; i < titles.Length; i++)
            {
                Debug.Log("notification in " + secondsFromNow[i] + " s: " + titles[i] + " " + contents[i]);
            }
        }

        public void clearLocalNotification(int id, string tag)
        {
        }
    }
}
