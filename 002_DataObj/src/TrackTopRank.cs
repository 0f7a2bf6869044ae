/*
 * Fills a ten-entry leaderboard for the track the player bet on in the current race, cloning
 * RankContent as a template label for each row. It highlights the player's own row, and shows a
 * notice instead when the player has no bet in this race.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackTopRank : MonoBehaviour {
    private List<UILabel> labelList = new List<UILabel>();

    public UILabel RankContent;

    public UIGrid ContentGrid;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// DestroyImmediate removes the old rows before the grid is repositioned in the same call.
    /// </summary>
    private void Clear()
    {
        foreach (UILabel label in labelList)
        {
            GameObject.DestroyImmediate(label.gameObject);
        }
        labelList.Clear();
    }

    public void RefreshVal()
    {
        Clear();
        var raceActivityObj = Common.GlobalData.RaceActivity;
        var currRaceObj = raceActivityObj.RaceDict[raceActivityObj.CurrRaceNum];
        var myInfoObj = raceActivityObj.MyRaceInfo;
        // No bet, or a bet in another race, reuses the template label to show the notice.
        if (string.IsNullOrEmpty(myInfoObj.RaceNum) || myInfoObj.RaceNum != raceActivityObj.CurrRaceNum)
        {
            RankContent.gameObject.SetActive(true);
            RankContent.shrinkToFit = false;
            RankContent.text = "你未押注\n没有你的赛道信息";
            return;
        }
        RankContent.gameObject.SetActive(false);

        var trackInfoObj = currRaceObj.Races[myInfoObj.Track];
        var userList = trackInfoObj.TopList;
        // At most 10 rows, fewer if the top list is shorter.
        int length = 10;
        length = Mathf.Min(length, userList.Count);
        for (int i = 0; i < length; i++)
        {
            UILabel label = Object.Instantiate(RankContent) as UILabel;
            label.transform.parent = RankContent.transform.parent;
            label.transform.localScale = RankContent.transform.localScale;
            label.transform.localPosition = RankContent.transform.localPosition;
            label.gameObject.SetActive(true);
            var val = userList[i];
            if (val.Id == Common.GlobalData.Player._id)
            {
                label.color = Color.green;
            }
            label.shrinkToFit = true;
            // Each row reads "rank.name:score runCount", with rank counted from 1.
            label.text = (i + 1) + "." + val.Name + ":" + val.Score + " " + val.RunCount;
            labelList.Add(label);
        }
        ContentGrid.Reposition();
    }
}
