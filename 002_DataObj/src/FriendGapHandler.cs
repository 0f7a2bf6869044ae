/*
 * Shows which friend the player must pass next in a race, and by how many points. On Start,
 * InitVal picks a target. In peak PK mode it is the PK opponent from global data. Otherwise it is
 * the first friend in a list of friends whose best score beats the player's, sorted in ascending
 * order. GamePagePanel.AddScore passes each new race score to SetScore. SetScore shows the
 * remaining gap. Once the target is passed, it moves to the next friend, or shows the player's own
 * name and lead when none are left. setRankLv labels the target with its rank among all friends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataObj;

public class FriendGapHandler : MonoBehaviour
{
	public UILabel GapLabel;
	public UILabel GapName;
	public UISprite GapSprite;
	public UILabel RankLv;
	
	/// <summary>
	/// Friends with a higher best score than the player, in ascending order, so index 0 is the
	/// closest one to beat; left null in peak PK mode.
	/// </summary>
	private IList<PlayerObj> scoreList;
	/// <summary>
	/// Position in scoreList of the friend currently shown as the target.
	/// </summary>
	private int currIdx;
	/// <summary>
	/// Best score of the current target; a race score above this moves SetScore on to the next
	/// friend.
	/// </summary>
	private int currMaxScore;

	// Use this for initialization
	void Start ()
	{
		InitVal();
	}
	
	private void InitVal()
	{
		if(Common.GlobalData.RankPkUserInfo!=null)
		{
			//peak pk
			this.currMaxScore = Common.GlobalData.RankPkUserInfo.Score;
			this.GapLabel.text = currMaxScore.ToString();
			this.GapName.text = Common.GlobalData.RankPkUserInfo.Name;
			this.GapSprite.spriteName = GlobalUtils.GetDriverSpriteName(Common.GlobalData.RankPkUserInfo.DriverId,Common.GlobalData.RankPkUserInfo.CarId);
			RankLv.gameObject.SetActive(false);
		}
		else
		{
			// Example: player best 100 and friends at 80, 150 and 120 give the list [120, 150], so
			// the first target is 120.
			scoreList = Common.GlobalData.FriendInfo.FriendList.Where(p=>p.maxScore > Common.GlobalData.Player.maxScore).OrderBy(p=>p.maxScore).ToList();
		
			// With no friend ahead, currMaxScore stays 0, so the first positive score in SetScore
			// shows the player's own lead.
			if(this.scoreList == null || this.scoreList.Count <=0)
			{
				this.GapName.text = Common.GlobalData.Player.name;
				NGUITools.SetActive(this.RankLv.gameObject,false);
			}
			else
			{
				currIdx = 0;
				currMaxScore = this.scoreList[currIdx].maxScore;
				
				setRankLv(this.scoreList[currIdx]._id);
				
				this.GapLabel.text = currMaxScore.ToString();
				this.GapName.text = this.scoreList[currIdx].name;
				this.GapSprite.spriteName = GlobalUtils.GetDriverSpriteName(this.scoreList[currIdx].maxScoreDriverId, this.scoreList[currIdx].maxScoreCarId);
			}
		}
	}
	
	public void SetScore(int score)
	{
		// Still behind or level with the target: for example, target 120 and score 100 show 20.
		if(score <= currMaxScore)
		{
			this.GapLabel.text = (this.currMaxScore - score).ToString();
		}
		else
		{
			//已经是顶峰pk，一直显示分差即可
			if(Common.GlobalData.RankPkUserInfo!=null)
			{
				this.GapLabel.text = (score- currMaxScore).ToString();
				return;
			}
			
			// The last friend in the list has been passed (or there is no list), so the label
			// switches to the player and shows the lead over the last target.
			if(this.scoreList == null ||  currIdx >= this.scoreList.Count-1)
			{
				this.GapName.text = Common.GlobalData.Player.name;
				this.GapLabel.text = (score - currMaxScore).ToString();
				this.GapSprite.spriteName = GlobalUtils.GetDriverSpriteName(Common.GlobalData.Player.currDriverId,Common.GlobalData.Player.lastCarId);
				NGUITools.SetActive(this.RankLv.gameObject,false);
				
			}
			else
			{
				Debug.Log("scorelist count is: " + scoreList.Count);
				Debug.Log("currIdx is: " + (currIdx+1));
				// Moves at most one friend ahead per call.
				currIdx ++;
				var friend = this.scoreList[this.currIdx];
				
				setRankLv(friend._id);
				
				currMaxScore =friend.maxScore;
				this.GapName.text = friend.name;
				this.GapLabel.text = (currMaxScore  - score).ToString();
				
				string driverId = GlobalUtils.GetDriverSpriteName(friend.maxScoreDriverId, friend.maxScoreCarId);
				this.GapSprite.spriteName = driverId;
			}
		}
	}
	
	/// <summary>
	/// Shows the friend's rank when getRankLevelStr finds the id, otherwise hides the label.
	/// </summary>
	private void setRankLv(string uid)
	{
		var rankLvStr = getRankLevelStr(uid);
					
		if(rankLvStr>=0)
		{
			NGUITools.SetActive(this.RankLv.gameObject,true);
			
			this.RankLv.text =rankLvStr.ToString();
		}
		else
		{
			NGUITools.SetActive(this.RankLv.gameObject,false);
		}
	}
	
	/// <summary>
	/// Ranks the whole friend list by best score, highest first, and returns the 1-based position
	/// of the matching id or -1. Example: friends at 300, 150 and 120 give 3 for the one at 120.
	/// </summary>
	private int getRankLevelStr(string uId)
	{
		IList<PlayerObj> rank = Common.GlobalData.FriendInfo.FriendList.OrderByDescending(p=>p.maxScore).ToList();
		
		if(rank== null)
		{
			return -1;
		}
		else
		{
			for(int i=0;i<rank.Count;i++)
			{
				if(uId==rank[i]._id)
				{
					return i+1;
				}
			}
			return -1;
		}
	}
}
