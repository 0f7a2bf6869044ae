/*
 * Shows the achievement screen. UpdateSummary shows finished items out of all items, the
 * achievement points, and the current medal's title and icon. UpdateItems rebuilds one row per
 * name in Constants.AchievementNames by cloning a hidden template. Start hides the template and
 * calls UpdateUi; later calls to UpdateUi destroy the old rows before building new ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using System.Linq;
using System.Collections;

public class MyAchievement : MonoBehaviour
{
    private readonly List<GameObject> _goItems = new List<GameObject>();

    public UILabel LabelFinishedRate;
    public UILabel LabelCurrAchievePoint;
    public UILabel LabelCurrMedalName;
    public UISprite SpriteMedalIcon;
    public UIGrid GridItemContainer;
    public GameObject GoAchievementItem;

    public void UpdateUi()
    {
        this.UpdateSummary();
        this.UpdateItems();
    }

    private void UpdateSummary()
    {
        // An item counts as finished once its Level reaches MaxLevel. Example: 5 finished out of
        // 12 entries shows "5/12".
        var finishedItemNum = GlobalData.Achievement.AchievementItemDict.Count(p => p.Value.Level >= p.Value.MaxLevel);
        LabelFinishedRate.text = string.Format("{0}/{1}", finishedItemNum, GlobalData.Achievement.AchievementItemDict.Count);
        LabelCurrAchievePoint.text = Convert.ToString(GlobalData.Player.AchievementPoint);
        var currMedalLv = GlobalData.Player.AchievementLevel;

        // A medal level of 0 or less means no medal, shown as "无" with the icon hidden. Otherwise
        // the title comes from ACHIEVE-MEDAL's "levels" under "lv"+level, and the icon is
        // "Icon_Medal_"+level.
        if (currMedalLv > 0)
        {
            var mdelsCfg = ConfigUtil.Instance.Config.GetValue<IDictionary>("ACHIEVE-MEDAL");
            var currMdelCfg = mdelsCfg.GetValue<IDictionary>("levels").GetValue<IDictionary>("lv" + currMedalLv);
            LabelCurrMedalName.text = currMdelCfg.GetValue<string>("title");
            SpriteMedalIcon.gameObject.SetActive(true);
            SpriteMedalIcon.spriteName = string.Format("Icon_Medal_{0}", currMedalLv);
        }
        else
        {
            LabelCurrMedalName.text = "无";
            SpriteMedalIcon.gameObject.SetActive(false);
        }
    }

    private void UpdateItems()
    {
        foreach (var go in _goItems)
        {
            // Destroy only takes effect at the end of the frame, so deactivating first hides the
            // old rows right away.
            go.SetActive(false);
            Destroy(go);
        }
        _goItems.Clear();
        foreach (var name in Constants.AchievementNames)
        {
            // The template is inactive, so each clone is activated. Each name must exist in
            // AchievementItemDict, or the indexer throws.
            var go = (GameObject)Instantiate(GoAchievementItem);
            _goItems.Add(go);
            go.SetActive(true);
            go.transform.parent = GridItemContainer.gameObject.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            var item = go.GetComponent<AchievementItem>();
            item.Item = GlobalData.Achievement.AchievementItemDict[name];
        }
        // Layout runs once, after all rows are parented to the grid.
        GridItemContainer.Reposition();
    }

    // Use this for initialization
    void Start()
    {
        GoAchievementItem.SetActive(false);
        this.UpdateUi();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCloseClick()
    {
        GlobalUtils.DestroyGameObject(this.gameObject, true);
    }
}
