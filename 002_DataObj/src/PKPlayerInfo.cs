/*
 * Shows one player's side of a PK result: name, driver picture, score and coin. It also shows a
 * status, which moves the name and score panels and toggles the win, loss and effect images. Every
 * member is a write-only setter that pushes its value straight into the UI, so nothing here can be
 * read back.
 */
using UnityEngine;

public class PKPlayerInfo : MonoBehaviour
{
	public enum PKPlayerInfoStatus {StartStatus, VictoryStatus, FailureStatus, PendingStatus, NotRaceStatus};
	public GameObject NamePanel;
	public GameObject ScorePanel;
	public UILabel PlayerNameLabel;
	public PKScoreInfo PlayerScoreInfo;
	public UISprite VictoryIconSprite;
	public UISprite FailureIconSprite;
	public UISprite PlayerImgEff;
	public UISprite PlayerImg;
	/// <summary>
	/// The name and score panels each have an up and a down local position; the status picks one of
	/// each.
	/// </summary>
	private Vector3 NameUpPos = new Vector3(55F, 241F, 0F);
	private Vector3 NameDownPos = new Vector3(55F, -30F, 0F);
	private Vector3 ScoreUpPos = new Vector3(0F, -85F, 0F);
	private Vector3 ScoreDownPos = new Vector3(0F, -130F, 0F);

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Only StartStatus puts the name down and hides the score info. Pending and NotRace keep both
	/// panels up and differ only in whether the score info shows. Victory and Failure put the score
	/// down and show their own icon, and only Failure shows the image effect. For example,
	/// VictoryStatus puts the name at (55, 241) and the score at (0, -130).
	/// </summary>
	public PKPlayerInfoStatus PlayerInfoStatus {
		set
		{
			switch(value)
			{
				case PKPlayerInfoStatus.StartStatus: 
					NamePanel.transform.localPosition = NameDownPos;
					ScorePanel.transform.localPosition = ScoreDownPos;
					NGUITools.SetActive(VictoryIconSprite.gameObject, false);
					NGUITools.SetActive(FailureIconSprite.gameObject, false);
					NGUITools.SetActive(PlayerScoreInfo.gameObject, false);
					NGUITools.SetActive(PlayerImgEff.gameObject, false);
					break;
				
				case PKPlayerInfoStatus.PendingStatus: 
					NamePanel.transform.localPosition = NameUpPos;
					ScorePanel.transform.localPosition = ScoreUpPos;
					NGUITools.SetActive(VictoryIconSprite.gameObject, false);
					NGUITools.SetActive(FailureIconSprite.gameObject, false);
					NGUITools.SetActive(PlayerScoreInfo.gameObject, true);
					NGUITools.SetActive(PlayerImgEff.gameObject, false);
					break;
					
				case PKPlayerInfoStatus.FailureStatus: 
					NamePanel.transform.localPosition = NameUpPos;
					ScorePanel.transform.localPosition = ScoreDownPos;
					NGUITools.SetActive(VictoryIconSprite.gameObject, false);
					NGUITools.SetActive(FailureIconSprite.gameObject, true);
					NGUITools.SetActive(PlayerScoreInfo.gameObject, true);
					NGUITools.SetActive(PlayerImgEff.gameObject, true);
					break;
					
				case PKPlayerInfoStatus.VictoryStatus: 
					NamePanel.transform.localPosition = NameUpPos;
					ScorePanel.transform.localPosition = ScoreDownPos;
					NGUITools.SetActive(VictoryIconSprite.gameObject, true);
					NGUITools.SetActive(FailureIconSprite.gameObject, false);
					NGUITools.SetActive(PlayerScoreInfo.gameObject, true);
					NGUITools.SetActive(PlayerImgEff.gameObject, false);
					break;
					
				case PKPlayerInfoStatus.NotRaceStatus: 
					NamePanel.transform.localPosition = NameUpPos;
					ScorePanel.transform.localPosition = ScoreUpPos;
					NGUITools.SetActive(VictoryIconSprite.gameObject, false);
					NGUITools.SetActive(FailureIconSprite.gameObject, false);
					NGUITools.SetActive(PlayerScoreInfo.gameObject, false);
					NGUITools.SetActive(PlayerImgEff.gameObject, false);
					break;
			}
		}
	}
    
    public string Name
	{
		set
		{
			PlayerNameLabel.text = value;
		}
	}
	
    public int Score
	{
		set
		{
			// Score and coin go to the PKScoreInfo child, which writes them as text.
			PlayerScoreInfo.Score = value;
		}
	}
	
    public int Coin
	{
		set
		{
			PlayerScoreInfo.Coin = value;
		}
	}

    public string Driver
	{
		set
		{
            PlayerImg.spriteName = value; 
		}
	}
}
