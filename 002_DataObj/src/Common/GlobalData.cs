/*
 * Keeps static state for the running game: platform, player, friend and activity data, message
 * lists and settings, plus a race mode that allows only one choice at a time. PkFriendId,
 * RankPkUserInfo, IsOnTrail and IsOnRaceActivity share four backing fields. Setting any one of
 * them clears the other three, so after any setter at most one mode is active, and ClearStatus
 * clears all four. Player, GlobalGameObject and the round data are created on demand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataObj;
using System;
using fastJSON;

namespace Common
{
    /// <summary>
    /// 全局参数，运行过程中必要数据缓存
    /// </summary>
    public class GlobalData
    {
        public enum PlatformType
        {
            Default = 0,
            Platform91 = 1,
            PlatformPP = 2,
            PlatformAppStore = 3,
            PlatformChinaMobile = 4,
            PlatformTongbu = 5,
            PlatformQihoo360 = 6,
            PlatformMM = 7
        }

        public static PlatformType PLATFORM = PlatformType.Default;
        public static bool IsPlaying = false;
        public static IDictionary<string, ItemPriceObj> ItemPriceMap = new Dictionary<string, ItemPriceObj>();
        private static PlayerObj _Player;
        public static FriendInfo FriendInfo = new FriendInfo();
        public static List<PkInfo> PkInfoList = new List<PkInfo>();
        public static List<GiftObj> GiftList = new List<GiftObj>();
        public static RaceActivityObj RaceActivity = new RaceActivityObj();
        public static RankActivityObj RankActivity = new RankActivityObj();
        public static AchievementObj Achievement = new AchievementObj();
        public static List<SystemMsgObj> SystemMsgList = new List<SystemMsgObj>();
        public static bool NeedDisplayNotice = true;
        public static bool PopupOn = false;
        /// <summary>
        /// Forwards to PlayerControler's static value on every read instead of keeping a copy.
        /// </summary>
        public static float ZScale { get { return CarControl.PlayerControler.ZScale; } }
        public static float NpcSpeed = 3f;

        /// <summary>
        /// Reads the stored music setting on each access. Only the string "1" counts as on; any
        /// other value, "0" included, counts as off.
        /// </summary>
        public static bool IsMusicOn { get { return LocalConfigUtil.Instance.MusicSetting.Equals("1") ? true : false; } }

        public static void ClearStatus()
        {
            _pkFriendId = null;
            _rankUserObj = null;
            // Resets the mode fields directly rather than through the setters, and leaves Player
            // and the lists untouched.
            _isOnTrail = false;
            _isOnRaceActivity = false;
        }


        private static string _pkFriendId;
        private static RankUserObj _rankUserObj;

        /// <summary>
        /// 设置正在PK状态的NPC的玩家id.
        /// 如果该ID不为空或NULL,则GetRandomPkerData VS PK模式会直接取该ID对应的NPC数据;
        /// </summary>
        /// <value>The pk friend identifier.</value>
        public static string PkFriendId
        {
            get
            {
                return _pkFriendId;
            }

            set
            {
                _pkFriendId = value;
                
                // 置空排行榜VS数据;
                _rankUserObj = null;
                _isOnTrail = false;
                _isOnRaceActivity = false;
            }
        }

        public static bool IsOnPkStatus
        {
            get
            {
                // PK status depends only on PkFriendId, so an empty string counts as not in PK.
                return !string.IsNullOrEmpty(PkFriendId);
            }
        }

        public static RankUserObj RankPkUserInfo
        {
            get
            {
                return _rankUserObj;
            }

            set
            {
                _rankUserObj = value;
                _pkFriendId = null;
                _isOnTrail = false;
                _isOnRaceActivity = false;
            }
        }

        private static bool _isOnTrail = false;
        public static bool IsOnTrail
        {
            get
            {
                return _isOnTrail;
            }

            set
            {
                _isOnTrail = value;
                _isOnRaceActivity = false;
                _pkFriendId = null;
                _rankUserObj = null;
            }
        }

        private static bool _isOnRaceActivity = false;
        public static bool IsOnRaceActivity
        {
            get
            {
                return _isOnRaceActivity;
            }

            set
            {
                _isOnRaceActivity = value;
                _pkFriendId = null;
                _isOnTrail = false;
                _rankUserObj = null;
            }
        }

        private static GameObject _gameObject;
        /// <summary>
        /// 全局实体;
        /// </summary>
        /// <value>The global game object.</value>
        public static GameObject GlobalGameObject
        {
            get
            {
                // The object is created once, named from Constants, and kept across scene loads by
                // DontDestroyOnLoad. If Unity destroys it, Unity's overloaded == null check
                // becomes true again and a new object is created.
                if (_gameObject == null)
                {
                    _gameObject = new GameObject(Constants.GlobalGameObjectName);
                    GameObject.DontDestroyOnLoad(_gameObject);
                }

                return _gameObject;
            }
        }

        /// <summary>
        /// Gets or sets the player.
		/// 虚构全局对象，当前玩家
        /// </summary>
        /// <value>The player.</value>
        public static PlayerObj Player
        {
            get
            {
                // Player may be set to null; the next read then creates an empty PlayerObj.
                if (_Player == null)
                {
                    _Player = new PlayerObj();
                }

                return _Player;
            }
            set
            {
                _Player = value;
            }
        }

        /// <summary>
        /// 每轮游戏新开始传入true，每次生成新数据;
        /// 游戏过程中调用普通型方法获取默认数据;
        /// </summary>
        private static RoundData roundData;
        /// <summary>
        /// With newRound true, a fresh RoundData replaces the cached one. Otherwise the cached one
        /// is returned, which stays null until the first call with true.
        /// </summary>
        public static RoundData getRoundData(bool newRound)
        {
            if (newRound)
            {
                roundData = new RoundData();
            }
            return roundData;
        }

        public static RoundData getRoundData()
        {
            return getRoundData(false);
        }
    }

}
