/*
 * Shows either the score or the repute header column depending on TitleType, and opens a
 * fixed-text popup from the rule button.
 */
using UnityEngine;

public class RankTitle : MonoBehaviour 
{
	public GameObject TdScore;
	public GameObject TdRepute;

	RankType titleType;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public RankType TitleType {
		set {
			titleType = value;
			// Every type but RankRepute shows the score column.
			if (titleType == RankType.RankRepute) {
				TdScore.SetActive(false);
				TdRepute.SetActive(true);
			} else {
				TdScore.SetActive(true);
				TdRepute.SetActive(false);
			}
		}
	}

	void OnReputeRuleBtnClick()
	{
		MessageDialogPopup popup = new MessageDialogPopup();
		popup.Msg = "rules";
		popup.Open();
	}
}
