/*
 * Routes logging through four public delegate fields. Each one points either at a Unity Debug
 * method or at an empty Hide method, so a disabled level costs only an empty call. The static
 * constructor first sets all four to Hide, then applies Mode All, which turns every level on.
 * Setting Mode again rewires the delegates by flag.
 */
using System;
using UnityEngine;

/// <summary>
/// 打印log工具
/// </summary>
public static class GameLog
{
    [Flags]
    public enum LogType : byte
    {
        None = 0,
        Log = 0x01,
        Warning = 0x02,
        Error = 0x04,
        Exception = 0x08,
        /// <summary>
        /// All is its own bit, not the union of the others. Only exactly All turns everything on.
        /// All combined with other bits falls through to the per-flag checks, so All|Log turns on
        /// only Log.
        /// </summary>
        All = 0x10,
    }

    static GameLog()
    {
        GameLog.Log = Hide;
        GameLog.LogWarning = Hide;
        GameLog.LogError = Hide;
        GameLog.LogException = Hide;
        GameLog.Mode = LogType.All;
    }

    public static LogType Mode
    {
        // There is a setter only. For example, Mode = Log|Error (0x05) wires Log and LogError to
        // Debug and hides LogWarning and LogException.
        set
        {
            if (value == LogType.None)
            {
                Action<object> hide = Hide;
                LogError = hide;
                LogWarning = hide;
                Log = hide;
                LogException = Hide;
                return;
            }

            if (value == LogType.All)
            {
                Log = UnityEngine.Debug.Log;
                LogWarning = UnityEngine.Debug.LogWarning;
                LogError = UnityEngine.Debug.LogError;
                LogException = UnityEngine.Debug.LogException;
                return;
            }

            Log = ((value & LogType.Log) == LogType.Log) ? new Action<object>(UnityEngine.Debug.Log) : new Action<object>(Hide);
            LogWarning = ((value & LogType.Warning) == LogType.Warning) ? new Action<object>(UnityEngine.Debug.LogWarning) : new Action<object>(Hide);
            LogError = ((value & LogType.Error) == LogType.Error) ? new Action<object>(UnityEngine.Debug.LogError) : new Action<object>(Hide);
            LogException = ((value & LogType.Exception) == LogType.Exception) ? new Action<Exception>(UnityEngine.Debug.LogException) : new Action<Exception>(Hide);
        }
    }

    private static void Hide(object msg)
    {
    }
    /// <summary>
    /// This second overload exists because LogException is an Action&lt;Exception&gt;. The method
    /// group Hide binds to whichever overload matches the delegate type.
    /// </summary>
    private static void Hide(Exception msg)
    { }

    /// <summary>
    /// These are public fields, so callers invoke them like methods, GameLog.Log(msg), and can also
    /// reassign them directly.
    /// </summary>
    public static Action<object> Log;
    public static Action<object> LogWarning;
    public static Action<object> LogError;
    public static Action<Exception> LogException;
}
