using System.Collections;
using System.Collections.Generic;
using Common;
using fastJSON;

/// <summary>
/// Values and nodes kept on this device (account, settings, guide steps done), saved as JSON in
/// "localconfig.dat" under Application.persistentDataPath on every change.
/// </summary>
public class LocalConfigUtil
{
    private const string FileName = "localconfig.dat";

    private static LocalConfigUtil _instance;

    private Dictionary<string, object> _data;

    public static LocalConfigUtil Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LocalConfigUtil();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Reads what an earlier instance saved.
    /// </summary>
    public LocalConfigUtil()
    {
        string text = LocalStorage.ReadData(FileName);
        _data = string.IsNullOrEmpty(text) ? new Dictionary<string, object>() : JSON.Instance.Parse(text) as Dictionary<string, object>;
    }

    /// <summary>
    /// Null for a key never set.
    /// </summary>
    public string GetConfigValue(string key)
    {
        return _data.GetValue<string>(key);
    }

    public void SetConfigValue(string key, string value)
    {
        _data[key] = value;
        Save();
    }

    /// <summary>
    /// The value under node/key as a string ("1"), null when never set.
    /// </summary>
    public string GetNode(string node, string key)
    {
        return _data.GetValue<IDictionary>(node).GetValue<string>(key);
    }

    public void SetNode<T>(string node, string key, T value)
    {
        IDictionary nodeData = _data.GetValue<IDictionary>(node);
        if (nodeData == null)
        {
            nodeData = new Dictionary<string, object>();
            _data[node] = nodeData;
        }
        nodeData[key] = value;
        Save();
    }

    /// <summary>
    /// "1" (on, the default) or "0".
    /// </summary>
    public string MusicSetting
    {
        get { return GetSwitch("MusicSetting"); }
        set { SetConfigValue("MusicSetting", value); }
    }

    /// <summary>
    /// "1" (friends may give energy, the default) or "0".
    /// </summary>
    public string EnergySetting
    {
        get { return GetSwitch("EnergySetting"); }
        set { SetConfigValue("EnergySetting", value); }
    }

    /// <summary>
    /// "1" (friends may challenge, the default) or "0".
    /// </summary>
    public string PKSetting
    {
        get { return GetSwitch("PKSetting"); }
        set { SetConfigValue("PKSetting", value); }
    }

    private string GetSwitch(string key)
    {
        return _data.GetValueWithDefault<string>(key, Constants.SWITCH_ON);
    }

    private void Save()
    {
        LocalStorage.WriteData(FileName, JSON.Instance.ToJSON(_data));
    }
}
