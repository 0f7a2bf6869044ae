using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using DataObj;

/// <summary>
/// Helpers shared by the pages: popups, sound, server time, player and car lookups, settings and
/// files. Prices and rules are read from the config document (ConfigUtil).
/// </summary>
public static class GlobalUtils
{
    /// <summary>
    /// Name of the object under which popups, MessageBox and Waiting overlays are parented.
    /// </summary>
    public const string StretchGameObjectName = "Stretch";

    private const float PopupTweenDuration = 0.2f;

    private const string UmengKey = "UMENG_KEY_PLACEHOLDER";
    private const string WeChatAppId = "WECHAT_APPID_PLACEHOLDER";

    /// <summary>
    /// The re-engagement notification comes one day after the game was started.
    /// </summary>
    private const int NotificationDelaySecond = 24 * 60 * 60;

    #region UI scene graph

    /// <summary>
    /// Closes a popup. With animate it shrinks back to the popup start scale first; the tween
    /// ignores timeScale, so it also closes while the race is paused. A popup already destroyed
    /// is left alone.
    /// </summary>
    public static void DestroyGameObject(GameObject go, bool animate)
    {
        if (go == null)
        {
            return;
        }
        if (!animate)
        {
            UnityEngine.Object.Destroy(go);
            return;
        }
        TweenScale tween = PlayScaleTween(go, Constants.ZERO_SCREEN_VECTOR3);
        tween.onFinished = delegate(UITweener t)
        {
            UnityEngine.Object.Destroy(t.gameObject);
        };
    }

    /// <summary>
    /// Brings a popup from the scale its caller gave it (ZERO_SCREEN_VECTOR3) to full size.
    /// </summary>
    public static void DisplayGameObject(GameObject go)
    {
        PlayScaleTween(go, Vector3.one);
    }

    private static TweenScale PlayScaleTween(GameObject go, Vector3 to)
    {
        TweenScale tween = go.GetComponent<TweenScale>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenScale>();
        }
        tween.from = go.transform.localScale;
        tween.to = to;
        tween.duration = PopupTweenDuration;
        tween.method = UITweener.Method.EaseOut;
        tween.onFinished = null;
        tween.Reset();
        tween.enabled = true;
        return tween;
    }

    /// <summary>
    /// The stretch root of the current scene; made when the scene has none yet.
    /// </summary>
    public static GameObject GetStretchGameObject()
    {
        GameObject go = GameObject.Find(StretchGameObjectName);
        if (go == null)
        {
            go = new GameObject(StretchGameObjectName);
        }
        return go;
    }

    public static void AddGameObjectChild(GameObject child, GameObject parent, Vector3 localPos)
    {
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPos;
    }

    /// <summary>
    /// Destroys every direct child of go.
    /// </summary>
    public static void RemoveChildren(this GameObject go)
    {
        foreach (Transform t in go.GetComponentsInChildren<Transform>())
        {
            if (t.parent == go.transform)
            {
                UnityEngine.Object.Destroy(t.gameObject);
            }
        }
    }

    public static IEnumerator UnloadUnusedAssets()
    {
        yield return null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Loads the image at url (a friend's photo, possibly a file:// url) into tex.
    /// </summary>
    public static IEnumerator FillUrlImg(UITexture tex, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && tex != null)
        {
            tex.mainTexture = www.texture;
        }
    }

    #endregion

    #region Audio

    public static void PlaySound(string resourcePath)
    {
        NGUITools.PlaySound(GetAudioClip(resourcePath));
    }

    public static AudioClip GetAudioClip(string resourcePath)
    {
        return Resources.Load(resourcePath, typeof(AudioClip)) as AudioClip;
    }

    #endregion

    #region Time

    /// <summary>
    /// Server time is whole Unix seconds; shown and compared in the device's time zone.
    /// </summary>
    public static DateTime ConvertServerTimestamp2DateTime(int ts)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(ts).ToLocalTime();
    }

    public static DateTime GetServerDateTime()
    {
        return ConvertServerTimestamp2DateTime(RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp());
    }

    /// <summary>
    /// Seconds until the next tyre (energy) comes back.
    /// </summary>
    public static int GetTimeDown()
    {
        return GlobalData.Player.GetNextEnergySecond();
    }

    #endregion

    #region Player, friends and items

    /// <summary>
    /// The driver's own sprite; the special cars come with their own figure.
    /// </summary>
    public static string GetDriverSpriteName(string driverId, string carId)
    {
        if (Constants.SPECIAL_CAR.Contains(carId))
        {
            return carId;
        }
        return string.IsNullOrEmpty(driverId) ? "DRV-1" : driverId;
    }

    public static int GetPackageItemNum(string itemId)
    {
        PackageItemObj item;
        return GlobalData.Player.package.TryGetValue(itemId, out item) ? item.num : 0;
    }

    /// <summary>
    /// True when the player holds the item or has the coins to buy it.
    /// </summary>
    public static bool isCanUseItem(string itemId)
    {
        return GetPackageItemNum(itemId) > 0 || GlobalData.Player.coin >= ItemConfig.ITEMS_PRICE[itemId];
    }

    private static PlayerObj FindFriend(string id)
    {
        return GlobalData.FriendInfo.FriendList.Concat(GlobalData.FriendInfo.PendingFriendList).FirstOrDefault(p => p._id == id);
    }

    public static string GetFriendNameById(string id)
    {
        PlayerObj friend = FindFriend(id);
        return friend == null ? null : friend.name;
    }

    public static string GetFriendImgUrlById(string id)
    {
        PlayerObj friend = FindFriend(id);
        return friend == null ? null : friend.ImgUrl;
    }

    public static int GetFriendAchieveLevelById(string id)
    {
        PlayerObj friend = FindFriend(id);
        return friend == null ? 0 : friend.AchievementLevel;
    }

    /// <summary>
    /// 1-based place of the user among the friends (the player included) by best score; 0 when
    /// the user is not in the list.
    /// </summary>
    public static int GetPlayerCurrentRank(string userId)
    {
        List<PlayerObj> friendList = GlobalData.FriendInfo.FriendList.OrderByDescending(p => p.maxScore).ToList();
        return friendList.FindIndex(p => p._id == userId) + 1;
    }

    /// <summary>
    /// The "TOP n%" of a medal level (config ACHIEVE-MEDAL.levels.lvN.top); 0 when there is none.
    /// </summary>
    public static int GetPlayerTopValueByAchieveLevel(int level)
    {
        return ConfigUtil.Instance.Config.GetValue<IDictionary>("ACHIEVE-MEDAL").GetValue<IDictionary>("levels")
            .GetValue<IDictionary>("lv" + level).GetValue<int>("top");
    }

    public static PkInfo GetUnCompletePkInfoRequestedByFriend(string friendId)
    {
        return GlobalData.PkInfoList.FirstOrDefault(p => !p.IsSender && p.Sender.UserId == friendId && !p.IsComplete);
    }

    public static void RemoveGiftListById(int giftId)
    {
        GlobalData.GiftList.RemoveAll(g => g.id == giftId);
    }

    public static int GetTyreNum()
    {
        return GlobalData.Player.energy;
    }

    /// <summary>
    /// The first race result leads the player back to the car page, whose upgrade guide
    /// ("guide3", after the start-race guide "guide2") is then still to be done.
    /// </summary>
    public static bool IsFirstRace()
    {
        return string.IsNullOrEmpty(LocalConfigUtil.Instance.GetNode("guide", "guide3"));
    }

    /// <summary>
    /// Compares the player's cups with the "cash" price of the config entry named itemId
    /// (COIN-n, TYRE-n).
    /// </summary>
    public static bool HasPlayerEnoughCupToBuy(string itemId)
    {
        return GlobalData.Player.cash >= GetCashPrice(itemId);
    }

    /// <summary>
    /// Cup price of the oil bought to go on after the tank ran dry.
    /// </summary>
    public static int GetAddOilCashCost()
    {
        return GetCashPrice("ITEM-5.1");
    }

    private static int GetCashPrice(string itemId)
    {
        return ConfigUtil.Instance.Config.GetValue<IDictionary>(itemId).GetValue<int>("cash");
    }

    /// <summary>
    /// One unit of oil lasts one second.
    /// </summary>
    public static float GetDurationByOilVolume(float oil)
    {
        return oil;
    }

    #endregion

    #region Cars

    public static bool HasCarBought(string carId)
    {
        return GlobalData.Player.cars.ContainsKey(carId);
    }

    private static IDictionary GetCarConfig(string carId)
    {
        return ConfigUtil.Instance.Config.GetValue<IDictionary>("CARS").GetValue<IDictionary>(carId);
    }

    /// <summary>
    /// Constants.MONEY_TYPE_*: "coin", "cash" or "special" (config CARS[carId].buyMoneyType).
    /// </summary>
    public static string GetBuyCarMoneyType(string carId)
    {
        return GetCarConfig(carId).GetValue<string>("buyMoneyType");
    }

    public static int GetBuyCarCost(string carId)
    {
        return GetCarConfig(carId).GetValue<int>("buyCost");
    }

    /// <summary>
    /// Coins to raise an owned car to its next level: config "LVUP{upgradeRef}-{level}".coin.
    /// </summary>
    public static int GetUpgradeCarLevelCost(string carId)
    {
        CarObj car = GlobalData.Player.cars[carId];
        return ConfigUtil.Instance.Config.GetValue<IDictionary>("LVUP" + car.UpgradeRef + "-" + car.level).GetValue<int>("coin");
    }

    /// <summary>
    /// True once all three options are upgraded at the car's current level.
    /// </summary>
    public static bool IsCarMaxUpgrade(string carId)
    {
        CarObj car = GlobalData.Player.cars[carId];
        return car.NextAccCoin < 0 && car.NextOilCoin < 0 && car.NextMaxSpeedCoin < 0;
    }

    /// <summary>
    /// The owned car's prefab (its shape follows its level), else the car's first one.
    /// </summary>
    public static string GetCarFilePathById(string carId)
    {
        CarObj car;
        if (!GlobalData.Player.cars.TryGetValue(carId, out car))
        {
            car = new CarObj();
            car.carId = carId;
        }
        return car.CurrentCarPrefabFile;
    }

    public static string GetLevelSpriteNameByCarLevel(int level)
    {
        return string.Format("Icon_Level_{0}", level);
    }

    #endregion

    #region Settings and platform

    /// <summary>
    /// A stored switch setting back to the SwitchButton index: "1" is on (1), anything else off.
    /// </summary>
    public static int GetSwitchValue(string s)
    {
        return Constants.SWITCH_ON.Equals(s) ? 1 : 0;
    }

    /// <summary>
    /// The gateway named by the config document, else the one in use.
    /// </summary>
    public static string GetGateWayUrl()
    {
        return ConfigUtil.Instance.Config.GetValueWithDefault<string>("gateway", RemoteClient.Instance.GateWayUrl);
    }

    public static string GetShareUrl()
    {
        return ConfigUtil.Instance.Config.GetValue<string>("shareUrl");
    }

    public static void InitUMShare()
    {
        UMShareApi.SharePlatform platforms = UMShareApi.SharePlatform.SinaWeibo | UMShareApi.SharePlatform.TencentWeibo
            | UMShareApi.SharePlatform.WechatSession | UMShareApi.SharePlatform.WechatTimeline;
        UMShareApi.Instance.InitApi(platforms, UmengKey, WeChatAppId);
    }

    /// <summary>
    /// Replaces the pending notifications with one random config NOTIFICATION message. It runs
    /// before any config load on the 91 and PP entries, so it loads the config itself.
    /// </summary>
    public static void AddLocalNotification()
    {
        if (ConfigUtil.Instance.Config == null)
        {
            ConfigUtil.Instance.Init();
        }
        BetterList<string> msg = ConfigUtil.Instance.GetRandomNotificationMsg();
        AndroidUtil.Instance.RestoreLocalNotification();
        AndroidUtil.Instance.LocalNotification.RemoveAll().Add(msg[0], msg[1], NotificationDelaySecond).Save();
    }

    #endregion

    #region Files

    public static void WriteFile(string path, byte[] data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    public static void WriteFileAsText(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    /// <summary>
    /// Null when there is no such file.
    /// </summary>
    public static string ReadAsText(string path)
    {
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    #endregion
}
