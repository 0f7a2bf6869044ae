/*
 * Switches the ranking screen between three tabs by button name. The first two show the title and
 * content for the top or personal ranking. The third hides both and shows rule text from config.
 * Start opens the second tab.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;

public class RankContentPanel : MonoBehaviour
{
	const string NameRank1 = "1.Button";
	const string NameRank2 = "2.Button";
	const string NameRank3 = "3.Button";

	public RankTitle Title;
	public RankContent Content;
	public UILabel LabelRule;

	// Use this for initialization
	void Start ()
	{
		TabSelected(NameRank2);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Unknown names are ignored. Title is set before Content, and setting Content may start a
	/// network request.
	/// </summary>
	public void TabSelected(string tabName)
	{
		switch (tabName) {
		case NameRank1:
			Content.gameObject.SetActive(true);
			Title.gameObject.SetActive(true);
			LabelRule.gameObject.SetActive(false);
			Title.TitleType = RankType.RankScoreTop;
			Content.ContentType = RankType.RankScoreTop;
			break;
		case NameRank2:
			Content.gameObject.SetActive(true);
			Title.gameObject.SetActive(true);
			LabelRule.gameObject.SetActive(false);
			Title.TitleType = RankType.RankScoreMine;
			Content.ContentType = RankType.RankScoreMine;
			break;
		case NameRank3:
			Content.gameObject.SetActive(false);
			Title.gameObject.SetActive(false);
			LabelRule.gameObject.SetActive(true);
			LabelRule.text = GetRule();
			break;
		default:
			break;
		}
	}

	string GetRule()
	{
		IDictionary rule = ConfigUtil.Instance.Config.GetValue<IDictionary>("rankRule");
		return rule.GetValue<string>("msg");
	}
}
