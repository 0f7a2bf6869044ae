/*
 * Shows the daily driving task popup: coin, cash, today's distance against a 160000 cap, a
 * progress bar animated from an old to a new distance, and reward icons that pulse for each reward
 * threshold crossed. Display builds the popup from a prefab and calls InitVal. InitVal starts the
 * bar animation, triggers the reward effects, fills in the reset cost and picks between the accept
 * and ok buttons. A static isPlaying flag keeps a second popup from opening until OnOkBtnClick
 * clears it. The ok button claims rewards from the server when distance was gained; the reset
 * button claims rewards and then resets the task on the server.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;
using System;
using System.Linq;
using RemoteService;

public class DailyTask : MonoBehaviour
{
    public UILabel LabelCurrCoin;
    public UILabel LabelCurrCash;
    public UILabel LabelCurrDistance;

    public UISlider SliderProgress;
    /// <summary>
    /// Distance that fills the bar; reset is offered only at or above it, and Display and the reset
    /// callback subtract 160000 per reset already done today.
    /// </summary>
    private int maxDistance = 160000;

    public UILabel LabelResetCost;
    public UISprite SpriteResetInfo;

    public UIButton BtnResetTask;
    public UIButton BtnAcceptTask;
    public UIButton BtnOk;
    /// <summary>
    /// Maps break points, as fractions of maxDistance, to stretch factors so the bar does not fill
    /// linearly; filled in Awake.
    /// </summary>
    private Dictionary<float, float> distRate;

    private List<float> distPoints;

    public UISprite[] sprites;

    public GameObject TaskContent;
    public GameObject HelpContent;

    /// <summary>
    /// Kept from InitVal so OnOkBtnClick can tell whether any distance was gained.
    /// </summary>
    private int oldDist;
    private int newDist;

    /// <summary>
    /// Reward thresholds from the "distance" config list, read on the first ShowRewardEff; entry i
    /// belongs to sprites[i], so the list needs at least sprites.Length entries.
    /// </summary>
    private System.Collections.IList rewardList;

    public delegate void OnWindowsCloseCallBack();

    public OnWindowsCloseCallBack onCloseCallBack;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Runs before Display calls InitVal, so distRate and distPoints exist before the first
    /// animation; the points are sorted ascending so GetScrollBarDistRate finds the lowest one
    /// above a value.
    /// </summary>
    void Awake()
    {
        HelpContent.SetActive(false);
        SliderProgress.NeedProgress = false;

        distRate = new Dictionary<float, float>();
        distRate.Add(0.21f, 1.68f);
        distRate.Add(0.4f, 1.28f);
        distRate.Add(0.58f, 1.16f);
        distRate.Add(0.8f, 1.16f);
        distRate.Add(1f, 1f);
        
        distPoints = distRate.Keys.ToList();
        distPoints.Sort();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Multiplies the value by the factor of the first break point strictly above it, with values
    /// clamped to 1. Example: 0.3 finds 0.4 and gives 0.3*1.28=0.384; 0.1 finds 0.21 and gives
    /// 0.168; 1 finds nothing above, keeps targetDist 1 and gives 1.
    /// </summary>
    private float GetScrollBarDistRate(float scrollVal)
    {
        if (scrollVal > 1f)
        {
            scrollVal = 1f;
        }

        float targetDist = 1f;

        foreach (var d in distPoints)
        {
            if (d > scrollVal)
            {
                targetDist = d;
                break;
            }
        }

        return scrollVal * distRate[targetDist];
    }

    public void InitVal(int oldDistance, int newDistance)
    {
        LabelCurrCoin.text = GlobalData.Player.coin.ToString();
        LabelCurrCash.text = GlobalData.Player.cash.ToString();
        this.oldDist = oldDistance;
        this.newDist = newDistance;
        // The bar animates as a coroutine over 2 seconds while the labels and buttons below are
        // set immediately.
        this.StartCoroutine(this.ShowAnimation(oldDistance, newDistance, 2));
        this.ShowRewardEff(oldDistance, newDistance);
        LabelCurrDistance.text = newDistance.ToString();
        this.LabelResetCost.text = string.Empty + this.GetResetCost();
        if(newDistance >= maxDistance)
        {
            SpriteResetInfo.gameObject.SetActive(true);
            BtnResetTask.isEnabled = true;
        }
        else
        {
            SpriteResetInfo.gameObject.SetActive(false);
            BtnResetTask.isEnabled = false;
        }

        // taskdate holds the day the ok button was last pressed; with none stored or a different
        // day the accept button shows instead of ok. Both sides come from ToShortDateString, so
        // they follow the current culture's date format.
        var taskdate = LocalConfigUtil.Instance.GetConfigValue("taskdate");
        var todayTime = DateTime.Today.ToShortDateString();
        if (string.IsNullOrEmpty(taskdate) || !taskdate.Equals(todayTime))
        {
            BtnAcceptTask.gameObject.SetActive(true);
            BtnOk.gameObject.SetActive(false);
        }
        else
        {
            BtnAcceptTask.gameObject.SetActive(false);
            BtnOk.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The cost is chosen by how many resets were done today, with the count clamped to the last
    /// entry. Example: resetCost [100,200,500] with 5 resets uses index 2, giving 500.
    /// </summary>
    private int GetResetCost()
    {
        IDictionary taskCfg = ConfigUtil.Instance.Config.GetValue<IDictionary>("DAILY-TASK");
        System.Collections.IList resetCost = taskCfg.GetValue<System.Collections.IList>("resetCost");
        int alreadyResetNum = GlobalData.Player.TodayResetNum;
        if (alreadyResetNum >= (resetCost.Count - 1))
        {
            alreadyResetNum = resetCost.Count - 1;
        }
        return int.Parse(resetCost[alreadyResetNum].ToString());
    }
    /// <summary>
    /// A reward sprite starts its TweenScale when fromDis &lt; threshold &lt;= toDis. Example:
    /// thresholds 40000 and 80000 with a move from 30000 to 50000 pulse only the first.
    /// </summary>
    private void ShowRewardEff(int fromDis, int toDis)
    {
        IDictionary dailyTaskCfg = ConfigUtil.Instance.Config.GetValue<IDictionary>("DAILY-TASK");

        if (null == rewardList)
        {
            rewardList = dailyTaskCfg.GetValue<System.Collections.IList>("distance");
        }
        for (int i = 0; i < sprites.Length; i++)
        {
            int val = int.Parse(rewardList[i].ToString());
            if (fromDis < val && toDis >= val)
            {
                TweenScale ts = sprites[i].gameObject.GetComponent<TweenScale>();
                ts.enabled = true;
            }
        }
    }
    /// <summary>
    /// Both distances are first turned into 0..1 fractions of maxDistance. Equal values set the bar
    /// once and stop. Otherwise the bar lerps between the two stretched values by elapsed time over
    /// length; Mathf.Lerp clamps t, so the last frame lands on the end value.
    /// </summary>
    private IEnumerator ShowAnimation(float fromVal, float toVal, float length)
    {

        float time = 0;
        fromVal /= maxDistance;
        toVal /= maxDistance;
        if (fromVal == toVal)
        {
            SliderProgress.sliderValue = GetScrollBarDistRate(fromVal);
            yield break;
        }
        while (time < length)
        {
            time += Time.deltaTime;
            SliderProgress.sliderValue = Mathf.Lerp(GetScrollBarDistRate(fromVal), GetScrollBarDistRate(toVal), time / length);
            yield return null;
        }
    }

    /// <summary>
    /// Saving today's date makes the next InitVal show ok instead of accept, and clearing isPlaying
    /// lets Display open again. With no distance gained, the popup closes without contacting the
    /// server.
    /// </summary>
    void OnOkBtnClick()
    {
        string todayTime = DateTime.Today.ToShortDateString();
        LocalConfigUtil.Instance.SetConfigValue("taskdate", todayTime);
        isPlaying = false;
        if (this.oldDist == this.newDist)
        {

            GlobalUtils.DestroyGameObject(this.gameObject, true);
            if (null != this.onCloseCallBack)
            {
                onCloseCallBack();
            }
            return;
        }
        Waiting.Display();


        // The popup is destroyed and the close callback runs before the result is read, whatever
        // the outcome.
        RemoteClient.Instance.FetchDailyTaskReward((RemoteService.RemoteServiceResponseResult result) =>
        {
            Waiting.RemoveAll();
            GlobalUtils.DestroyGameObject(this.gameObject, true);
            if (null != this.onCloseCallBack)
            {
                onCloseCallBack();
            }
            Debug.Log("result data is idictionary? " + (result.Data == null));
            if (result.IsSuccess)
            {
                // A null Data passes this check and counts as no reward.
                if (result.Data == null || result.Data is IDictionary)
                {
                    // A null Data becomes an empty table, so the message is just the prefix. Keys
                    // other than "cash" are named through ItemConfig.ITEMS_NAME. Example: {cash:
                    // 5} gives "您获得了: 奖杯5个".
                    IDictionary dict = result.Data as IDictionary ?? new Hashtable();
                    string msg = "您获得了: ";
                    foreach (System.Collections.DictionaryEntry item in dict)
                    {
                        string key = item.Key as string;
                        if ("cash".Equals(key))
                        {
                            msg += "奖杯" + item.Value.ToString() + "个";
                        }
                        else
                        {
                            msg += ItemConfig.ITEMS_NAME[key] + item.Value.ToString() + "个";
                        }
                    }
                    MessageBox.PopupMessage(msg);
                }
            }
        });
    }

    /// <summary>
    /// The coin check uses the locally computed reset cost. Rewards are fetched and the message is
    /// built first; the reset request runs inside that callback, and its result decides the message
    /// prefix.
    /// </summary>
    void OnResetTaskBtnClick()
    {
        int resetCost = GetResetCost();
        if (GlobalData.Player.coin < resetCost)
        {
            MessageBox.PopupMessage("金币不足!");
            return;
        }
        Waiting.Display();

        RemoteClient.Instance.FetchDailyTaskReward((RemoteService.RemoteServiceResponseResult result) =>
        {
            string msg = string.Empty;
            if (result.IsSuccess)
            {
                if (result.Data == null || result.Data is IDictionary)
                {
                    IDictionary dict = result.Data as IDictionary ?? new Hashtable();

                    msg = "您获得了: ";
                    foreach (System.Collections.DictionaryEntry item in dict)
                    {
                        string key = item.Key as string;
                        if ("cash".Equals(key))
                        {
                            msg += "奖杯" + item.Value.ToString() + "个";
                        }
                        else
                        {
                            msg += ItemConfig.ITEMS_NAME[key] + item.Value.ToString() + "个";
                        }
                    }
                }
            }
            RemoteClient.Instance.ResetDailyTask((RemoteService.RemoteServiceResponseResult result2) =>
            {
                Waiting.RemoveAll();
                if (result2.IsSuccess)
                {
                    // After a reset, InitVal runs with equal old and new distances, so the bar is
                    // set without animation; the distance is today's total less 160000 per reset.
                    int currDist = GlobalData.Player.TodayDist - 160000 * GlobalData.Player.TodayResetNum;
                    int oldDist = currDist;
                    InitVal(oldDist, currDist);
                    msg = "重置成功!" + msg;
                }
                else
                {
                    msg = "重置失败: " + result2.ErrorMessage + msg;
                }
                MessageBox.PopupMessage(msg);
            });

        });
    }
    void OnHelpBtnClick()
    {
        HelpContent.SetActive(true);
        TaskContent.SetActive(false);
    }

    void BackToTaskPage()
    {
        HelpContent.SetActive(false);
        TaskContent.SetActive(true);
    }

    static bool isPlaying = false;
    /// <summary>
    /// Shows today's distance without animation or close callback.
    /// </summary>
    public static void Display()
    {
        int currDist = GlobalData.Player.TodayDist - 160000 * GlobalData.Player.TodayResetNum;
        int oldDist = currDist;
        Display(oldDist, currDist, null);
    }

    /// <summary>
    /// Returns at once while another popup is open. The popup is parented to the stretch object,
    /// centered and given zero scale before DisplayGameObject is called.
    /// </summary>
    public static void Display(int oldDistance, int newDistance, OnWindowsCloseCallBack callBack)
    {
        if (isPlaying)
            return;
        isPlaying = true;
        GameObject stretchGameObject = GlobalUtils.GetStretchGameObject();
        GameObject pfUserRewardPanel = Instantiate(Resources.Load("PopupWindow/DailyTask")) as GameObject;
        pfUserRewardPanel.transform.parent = stretchGameObject.transform;
        pfUserRewardPanel.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
        pfUserRewardPanel.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;

        DailyTask task = pfUserRewardPanel.GetComponent<DailyTask>();
        task.onCloseCallBack = callBack;
        task.InitVal(oldDistance, newDistance);

        GlobalUtils.DisplayGameObject(pfUserRewardPanel);
    }
}
