/*
 * Gathers constants shared across the game: vectors derived from the screen, upgrade increments
 * and offsets, limits, UI message strings, money and display type keys, tags, resource paths and
 * the list of achievement keys.
 */
using UnityEngine;

public class Constants
{
    /// <summary>
    /// The cast to float stops this from being integer division, so 1920x1080 gives about 1.78
    /// rather than 1. Static fields read Screen once, when the class is first used, and do not
    /// follow later resolution changes.
    /// </summary>
    public static float WidthHeightRate = Screen.width / (float)Screen.height;

    /// <summary>
    /// GlobalData uses this string as the name of its persistent root object.
    /// </summary>
    public const string GlobalGameObjectName = "__GLOBAL_GAMEOBJECT__";

    public const int ENERGY_MAX = 6;

    public const int PLAY_BTN_STATE_PLAY = 0;
    public const int PLAY_BTN_STATE_PAUSE = 1;

    // 每级加速度+0.3;
    public const double CAR_ACC_INC = 0.3;

    // 每级油量+0.6;
    public const double CAR_OIL_INC = 0.6;

    // 每级最高速度+12;
    public const int CAR_MAX_SPEED_INC = 12;

    /// <summary>
    /// Cooldowns are in seconds: 600 is ten minutes and 900 is fifteen.
    /// </summary>
    public const int RACE_TIMES_CD_SECOND = 600;

	public const int RACE_ACTIVITY_CD_SECOND = 900;

    public const float CAR_MAX_SPEED_OFFSET_WHEN_UPGRADE = -8f;
    public const float CAR_ACC_OFFSET_WHEN_UPGRADE = -0.2f;			// 升级至7.5速度只有7.3, -0.2;
    public const float CAR_OIL_OFFSET_WHEN_UPGRADE = -0.4f;			// 升级至12.3油量只有11.9, -0.4;

    public const int PACKAGE_ITEM_TYPE_NORMAL = 1;
    public const int PACKAGE_ITEM_TYPE_SPECIAL = 2;

    /// <summary>
    /// Settings are stored as strings, and GlobalData.IsMusicOn compares against the literal "1",
    /// the same value as SWITCH_ON.
    /// </summary>
    public const string SWITCH_ON = "1";
    public const string SWITCH_OFF = "0";

    public const string ERROR_BUY_ITEM = "购买失败，请重试!";
    public const string ERROR_LOGIN = "登录失败，请重试!";
    public const string ERROR_ACC_PSW_BLANK = "请输入账号和密码";
    public const string ERROR_COIN_NOT_ENOUGH = "金币不足";
    public const string ERROR_CUP_NOT_ENOUGH = "奖杯不足";

    public const string SUCCESS_BUY_ITEM = "购买成功!";

    public const string NOT_ENOUGH_CUP = "奖杯不足，是否购买?";

    /// <summary>
    /// BUY_TYPE_COIN and BUY_TYPE_CASH hold the same values as MONEY_TYPE_COIN and MONEY_TYPE_CASH,
    /// so keys from the two groups compare equal.
    /// </summary>
    public const string BUY_TYPE_COIN = "coin";
    public const string BUY_TYPE_CASH = "cash";

    public const int MAX_CUP_REQUEST_TIMES = 20;

    // 购买界面可以选择的车显示类型
    public const string CAR_DISPLAY_TYPE_BOUGHT = "bought";
    public const string CAR_DISPLAY_TYPE_STORE = "store";


    public const float MAX_ACC_VALUE = 10;
    public const float MAX_SPEED_VALUE = 500f;
    public const float MAX_OIL_VOLUME = 30;
    public const float MAX_QUALITY_VALUE = 500;

    //MONEY TYPE
    public const string MONEY_TYPE_CASH = "cash";
    public const string MONEY_TYPE_COIN = "coin";
    public const string MONEY_TYPE_ACHIEVE = "achieve";
    public const string MONEY_TYPE_BONUS = "bonus";
    public const string MONEY_TYPE_SPECIAL = "special";


    //tags
    public const string TAG_USERCAR = "UserCar";
    public const string TAG_NPCCAR = "NPCCar";

    //RewardRate
    public const float PK_REWARD_RATE = 0.2f;

    public const int DAILY_TASK_TOTAL_DISTANCE = 160000;

    /// <summary>
    /// Takes the screen size in pixels once, at class initialization, just as WidthHeightRate does.
    /// </summary>
    public static Vector3 FULL_SCREEN_VECTOR3 = new Vector3(Screen.width, Screen.height, 0);
    public static Vector3 ZERO_SCREEN_VECTOR3 = new Vector3(0.3f, 0.3f, 1);
    /// <summary>
    /// The popup, confirm, waiting and guide positions differ only in z, which ranges from -50 to
    /// -480.
    /// </summary>
    public static Vector3 POPUP_WINDOW_CENTER1 = new Vector3(0, 0, -50);
    public static Vector3 POPUP_WINDOW_CENTER2 = new Vector3(0, 0, -250);
    public static Vector3 POPUP_WINDOW_CENTER3 = new Vector3(0, 0, -300);

    public static Vector3 CONFIRM_WINDOW_CENTER = new Vector3(0, 0, -350);
    public static Vector3 MESSAGE_BOX_VECTOR3 = new Vector3(0, 0, -480);

    public static Vector3 WAITING_CENTER = new Vector3(0, 0, -400);

    public static Vector3 QUIT_CONFIRM_WINDOW_CENTER = new Vector3(0, 0, -420);
    public static Vector3 USER_GUIDE_MASK_CENTER = new Vector3(0, 0, -400);
    public static Vector3 USER_GUIDE_CONTENT_CENTER = new Vector3(0, 0, -410);

    //Special Car, for now, only 'Magic Car Farzama'
    public static readonly string[] SPECIAL_CAR = { "CAR-6" };

    /// <summary>
    /// Most audio constants are full paths under Audios/, but the two shop entries are bare names
    /// with no folder.
    /// </summary>
    public const string AUDIO_COMMON_AUDIO_PATH = "Audios/CommonAudio/";
	public const string AUDIO_BUTTON_CLICK = "Audios/CommonAudio/AudioBtn";
    public const string AUDIO_OIL_WARNING = "Audios/DriverSound/PlayingCommon/OilWarning";
	public const string AUDIO_DRIVER_SHOP_CLICK = "ShopSelect";
	public const string AUDIO_DRIVER_SHOP_ASSEMBLE = "ShopAssemble";
	public const string AUDIO_VS_READY = "Audios/CommonAudio/VSReady";
	public const string AUDIO_VS_FAILURE = "Audios/CommonAudio/VSFailure";
	public const string AUDIO_VS_SUCCESS = "Audios/CommonAudio/VSVictory";
	public const string AUDIO_ROUND_RESULT_NORMAL = "Audios/CommonAudio/RoundResultNormal";
	public const string AUDIO_ROUND_RESULT_BREAK_RECORD = "Audios/CommonAudio/RoundResultBreakRecord";
	public const string AUDIO_ROUND_READY_TIME_DOWN = "Audios/CommonAudio/TimeDownSound";
	public const string AUDIO_FIRE_WORK_SOUND = "Audios/CommonAudio/FireworkBang";
	public const string AUDIO_PAGE_BACKGROUND_MUSIC = "Audios/CommonAudio/PageBgMusic";
	public const string AUDIO_PROMPT_SOUND = "Audios/CommonAudio/PromptSound";

    //the achievement array
    public static string[] AchievementNames = { "totalDist", "maxDist", "totalCoin",
                                                "maxCha", "totalCha",
                                                "maxScore",
                                                "totalDestroy", 
												"total_ITEM-1", "total_ITEM-2",
                                                "total_ITEM-3", "total_ITEM-4", 
                                                "total_ITEM-6", 
                                                "totalLogin", 
                                                "totalDailyTask", 
                                                "totalInvitation", 
                                                "totalGiftSend", 
                                                "totalPkWin", "totalPkLose" };
}
