/*
 * Shows one loading tip on start: a random entry from the loadTips list in the GameInfo config, or
 * a fixed fallback text when that list is missing or empty.
 */
using UnityEngine;
using System.Collections;
using Common;

public class LoadTipsHandler : MonoBehaviour {

    public UILabel msg;

	// Use this for initialization
	void Start () {

        IDictionary dic = IDictionaryExtention.GetValue<IDictionary>(ConfigUtil.Instance.Config, "GameInfo");
        IList tips = IDictionaryExtention.GetValue<IList>(dic, "loadTips");

        if(tips == null || tips.Count <= 0)
        {
            msg.text = "油量用尽后，使用紧急汽油游戏还可以继续！";
        }
        else
        {
            msg.text = tips[NGUITools.RandomRange(0, tips.Count-1)].ToString();
        }

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
