/*
 * Entry point and mask for the new-user guide. DoGuide checks a step against a guide table read
 * once from ConfigUtil. It skips the step in trial mode, when the step is unknown, when it is
 * already recorded as done in local config, or when its preid step is not done yet. Otherwise it
 * starts a hand or page guide. Both kinds instantiate the UserGuide prefab under the stretch
 * object, set Type to activate the matching child component, set GuideKey and call Show. For page
 * guides, a click on the mask resumes time, marks the step done and destroys the mask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

public class UserGuide : MonoBehaviour {

    public enum GuideType
    {
        Hand,
        Page
    }



    public GuideStyle[] StyleArr;

    public GuideHandType TypeHandComp;
    public GuidePageType TypePageComp;

    private GuideType _type;
    private string _guideKey;
    private GameObject _target;

    /// <summary>
    /// A cached guide table shared by all instances; it stays null until GuideConfig is first read.
    /// </summary>
    private static System.Collections.IDictionary _config;

    public UserGuide.GuideType Type
    {
        set
        {
            this._type = value;

            // This only switches the children; Show reads _type later, so Type must be set before
            // Show.
            switch (this._type)
            {
                case GuideType.Hand:
                    this.TypeHandComp.gameObject.SetActive(true);
                    this.TypePageComp.gameObject.SetActive(false);
                    break;
                case GuideType.Page:
                    this.TypeHandComp.gameObject.SetActive(false);
                    this.TypePageComp.gameObject.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// 引导步骤。
    /// </summary>
    public string GuideKey
    {
        get
        {
            return this._guideKey;
        }
        set
        {
            this._guideKey = value;
        }
    }

    /// <summary>
    /// 目标控件。
    /// </summary>
    public GameObject Target
    {
        get
        {
            return this._target;
        }
        set
        {
            this._target = value;
        }
    }



    /// <summary>
    /// 显示。
    /// </summary>
    public void Show()
    {
        switch (_type)
        {
            case GuideType.Hand:
                this.TypeHandComp.Target = this.Target;
                this.TypeHandComp.GuideStep = this.GuideKey;
                this.TypeHandComp.Show();
                break;
            case GuideType.Page:
                this.TypePageComp.GuideStep = this.GuideKey;
                this.TypePageComp.Show();
                break;
        }
    }

    void OnClick()
    {
        if (this._type == GuideType.Page)
        {
            Time.timeScale = 1f;
            // Marking the step done makes later DoGuide calls for it return false.
            LocalConfigUtil.Instance.SetNode<int>("guide", this.GuideKey, 1);
            GlobalUtils.DestroyGameObject(this.gameObject, true);
			// Audio resumes only while a game page exists, matching the pause in GuidePageType.
			if(null != GamePagePanel.Instance)
			{
				Audio.AudioPlayer.Pause(false);
			}
        }
    }

    /// <summary>
    /// 新手引导表。
    /// </summary>
    public static System.Collections.IDictionary GuideConfig
    {
        get
        {
            // A null result from config leaves this null, so the lookup repeats on the next read.
            if (_config == null)
            {
                _config = ConfigUtil.Instance.Config.GetValue<System.Collections.IDictionary>("guide");
            }

            return _config;
        }
    }

    /// <summary>
    /// 是否需要新手引导。
    /// </summary>
    public static bool DoGuide(string stepName)
    {
		//试玩模式中不允许新手引导
		if(GlobalData.IsOnTrail)
		{
			return false;
		}
		
        bool ret = false;

        System.Collections.IDictionary stepInfo = GuideConfig.GetValue<System.Collections.IDictionary>(stepName);
        if (stepInfo == null)
        {
            return ret;
        }

        // Any nonempty stored value counts as done; OnClick and GuideHandType.Remove store 1.
        string isGuid = LocalConfigUtil.Instance.GetNode("guide", stepName);
        if (!string.IsNullOrEmpty(isGuid))
        {
            return ret;
        }

        string preId = stepInfo.GetValue<string>("preid");
        // Example: a step whose preid is "a" runs only after step "a" has a stored value.
        if (!string.IsNullOrEmpty(preId))
        {
            string isPreGuid = LocalConfigUtil.Instance.GetNode("guide", preId);
            if (string.IsNullOrEmpty(isPreGuid))
            {
                return ret;
            }
        }

        string guideType = stepInfo.GetValue<string>("type");
        if (guideType == "hand")
        {
            DoHandGuide(stepName);
        }
        else if (guideType == "page")
        {
            DoPageGuide(stepName);
        }

        // Returns true even when type is neither hand nor page and nothing is shown.
        return true;
    }

    /// <summary>
    /// 开始手型引导。
    /// </summary>
    /// <param name="stepName">步骤名。</param>
    public static void DoHandGuide(string stepName)
    {
        System.Collections.IDictionary stepInfo = GuideConfig.GetValue<System.Collections.IDictionary>(stepName);
        string targetName = stepInfo.GetValue<string>("target");
        // A missing target ends the step without a mask, while DoGuide still reports true.
        GameObject target = FindObject(targetName);
        if (target == null)
        {
            return;
        }

        // Hand guides skip the display animation; page guides pass true.
        UserGuide mask = ShowMask(false);
        mask.Target = target;
        mask.Type = GuideType.Hand;
        mask.GuideKey = stepName;
        mask.Show();
    }

    /// <summary>
    /// 开始页面引导。
    /// </summary>
    public static void DoPageGuide(string stepName)
    {
        UserGuide mask = ShowMask(true);

        mask.Type = GuideType.Page;
        mask.GuideKey = stepName;
        mask.Show();
    }

    /// <summary>
    /// 创建一层遮罩。
    /// </summary>
    /// <returns>遮罩对象。</returns>
    private static UserGuide ShowMask(bool showAnim = false)
    {
        GameObject mask = Instantiate(Resources.Load("UserGuide/UserGuide")) as GameObject;
        mask.transform.parent = GlobalUtils.GetStretchGameObject().transform;
        mask.transform.localScale = Vector3.one;
        mask.transform.localPosition = Constants.USER_GUIDE_MASK_CENTER;

        if (showAnim)
        {
            GlobalUtils.DisplayGameObject(mask);
        }

        return mask.GetComponent<UserGuide>();
    }

    private static GameObject FindObject(string name)
    {
        GameObject obj = GameObject.Find(name);
        if (obj == null)
        {
            return null;
        }

        // The found object's UIButtonOffset is switched off and stays off after the guide ends.
        UIButtonOffset offset = obj.GetComponent<UIButtonOffset>();
        if (offset != null)
        {
            offset.enabled = false;
        }

        return obj;
    }
}
