using UnityEngine;

namespace Common
{
    /// <summary>
    /// Text files kept under Application.persistentDataPath, e.g. the downloaded "config.dat".
    /// </summary>
    public class LocalStorage
    {
        /// <summary>
        /// Null when the file was never written.
        /// </summary>
        public static string ReadData(string fileName)
        {
            return GlobalUtils.ReadAsText(Application.persistentDataPath + "/" + fileName);
        }

        public static void WriteData(string fileName, string data)
        {
            GlobalUtils.WriteFileAsText(Application.persistentDataPath + "/" + fileName, data);
        }
    }
}
