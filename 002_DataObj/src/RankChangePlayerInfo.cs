/*
 * Fills one leaderboard row with a player's name, best score, rank, driver image and car image,
 * set through two write-only properties.
 */
using UnityEngine;
using DataObj;

public class RankChangePlayerInfo : MonoBehaviour
{

    public UILabel RankLevelLabel;
    public UILabel PlayerNameLabel;
    public UILabel PlayerScoreLabel;
    public UISprite PlayerImgSprite;
    public UISprite PlayerCarImgSprite;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public PlayerObj PlayerInfo
    {
        set {

            // Other players show the car and driver of their best score, while the local player,
            // matched by _id, shows their last car and current driver.
            string carId = value.maxScoreCarId;
            string driverId = value.maxScoreDriverId;
            if (value._id == Common.GlobalData.Player._id)
            {
                carId = value.lastCarId;
                driverId = value.currDriverId;
            }

            PlayerNameLabel.text = value.name;
            PlayerScoreLabel.text = value.maxScore.ToString();


            PlayerImgSprite.spriteName = GlobalUtils.GetDriverSpriteName(driverId, carId);

            // The car sprite is named directly by the car id.
            PlayerCarImgSprite.spriteName = carId;
        }
    }

    public int Rank
    {
        set {
            RankLevelLabel.text = value.ToString();
        }
    }
}
