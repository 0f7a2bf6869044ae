/*
 * Shows a user's medals. Setting UserId hides all medal sprites, then reads the achievement level
 * from the player's own data, or from the friend lookup for any other id. It writes the level as a
 * count out of 12 and shows that many medal sprites from the start, so the level must not exceed
 * SpriteMedal.Length.
 */
using System;
using UnityEngine;
using Common;


public class UserAchieveInfo : MonoBehaviour
{
	public UISprite[] SpriteMedal;
    public UILabel LabelFinished;

	private string uId;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	void Awake()
	{

	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	public string UserId{
		set{
			uId = value;
			InitVal (uId);
		}
	}

	private void InitVal (string uId)
	{
		foreach (UISprite spr in SpriteMedal) {
			spr.gameObject.SetActive(false);
		}

		int achieveLevel = 0;
		if (GlobalData.Player._id.Equals (uId)) 
		{
			achieveLevel = GlobalData.Player.AchievementLevel;	
		} 
		else 
		{
			achieveLevel = GlobalUtils.GetFriendAchieveLevelById(uId);		
		}
        LabelFinished.text = string.Format("已解锁成就:{0}/12", achieveLevel);
		if (achieveLevel <= 0)
			return;
			
		for (int i = 0;i < achieveLevel;i++) {
			SpriteMedal[i].gameObject.SetActive(true);	
		}
	}
}
