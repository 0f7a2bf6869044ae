using UnityEngine;

/// <summary>
/// Shows the PK score and coin count as plain integer text; the properties are setters only.
/// </summary>
public class PKScoreInfo : MonoBehaviour
{
	public UILabel ScoreLabel;
	public UILabel CoinLabel;
	// Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}
	
    public int Score
	{
		set
		{
            ScoreLabel.text = value.ToString();
		}
	}
	
    public int Coin
	{
		set
		{
            CoinLabel.text = value.ToString();
		}
	}
}
