using UnityEngine;
using System;
using System.Collections;

namespace Common
{
    /// <summary>
    /// Fetches the config document from the game server before the first screen needs it.
    /// </summary>
    public class PreResourceLoad
    {
        /// <summary>
        /// Downloads ResourceJsUrl and keeps it as "config.dat", then loads the config and calls
        /// onDone. When the download fails, "config.dat" is emptied so that ConfigUtil falls back
        /// to the bundled Resources/Config/config.
        /// </summary>
        public static void Start(Action onDone)
        {
            RemoteClient.Instance.StartCoroutine(Load(onDone));
        }

        private static IEnumerator Load(Action onDone)
        {
            WWW www = new WWW(RemoteClient.Instance.ResourceJsUrl);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                LocalStorage.WriteData("config.dat", www.text);
            }
            else
            {
                Debug.LogWarning("config download failed, using the bundled config: " + www.error);
                LocalStorage.WriteData("config.dat", string.Empty);
            }
            ConfigUtil.Instance.Init();
            onDone();
        }
    }
}
