/*
 * Lists friends' race scores as rows built from a prefab. Start shows a spinner, asks the server
 * for the PK list, records which friends have PKs the player sent but has not completed, and then
 * draws the friend race scores. A tab named TabBtn01 redraws the list with road block data
 * instead. Each redraw destroys the old rows, and the page methods switch every row between its
 * two button sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataObj;
using Common;
using RemoteService;
using System;

public class FriendScoreBehaviour : MonoBehaviour
{
    private const string FriendScorePrafab = "MainPage/RaceScoreComponent";

    private GameObject _friendForClone;

    private bool removing = false;

    public UILabel LabelInfo;
    public FriendNoticeComp NoticeComp;

    private BetterList<GameObject> gameObjList;

    /// <summary>
    /// Receiver ids of unfinished PKs this player started; rows for these friends are flagged as
    /// pending.
    /// </summary>
    private IList<string> UnCompletePkList = new List<string>();

    private Vector3 _origentPos = new Vector3(-215f, 96f, 0f);
    private float offsetY = 115f;

    public void Awake()
    {
        this._friendForClone = Resources.Load(FriendScoreBehaviour.FriendScorePrafab) as GameObject;
    }

    public void Start ()
    {
        QueryPkInfoList();
    }

    /// <summary>
    /// Only the first tab triggers a redraw here; other tab names are ignored.
    /// </summary>
    public void TabSelected(string selectedTabName)
    {
        Debug.Log("selected Tab Name is： " + selectedTabName);
        if(selectedTabName.Equals("TabBtn01"))
        {
            BetterList<RaceScoreObj> scoreInfo = FriendsInfo.GetFriendRoadBlockData();
            DisplayFriendScore(scoreInfo);
        }
    }

    public void ShowWaiting()
    {
        Waiting.Display(this.gameObject.transform.parent.gameObject, new Vector3(560, 500), new Vector3(264, -170, -300));
    }

    public void RemoveWaiting()
    {
        // Unity's overloaded null check is true once this component is destroyed, which can happen
        // before the server reply arrives.
        if(this == null || this.gameObject == null)
        {
            return;
        }
        Waiting.Remove(this.gameObject.transform.parent.gameObject);
    }

    public void QueryPkInfoList()
    {
        ShowWaiting();
        RemoteClient.Instance.QueryPkList(delegate(RemoteServiceResponseResult result){
            RemoveWaiting();

            IList<PkInfo> pkInfos = GlobalData.PkInfoList;

            foreach(PkInfo pkInfo in pkInfos)
            {
                if(pkInfo.IsSender && !pkInfo.IsComplete)
                {
                    UnCompletePkList.Add(pkInfo.Receiver.UserId);
                }
            } 
            NavigationPanel.Instance.RefreshAllInfoTips(false);
            DisplayFriendScore(FriendsInfo.GetFriendRaceScore());
        });
    }

    public void DisplayFriendScore(BetterList<RaceScoreObj> scoreInfo)
    {
        if(this.gameObject == null || !this.gameObject.activeInHierarchy)
        {
            return;
        }

        int size = scoreInfo.size;

        LabelInfo.gameObject.SetActive(false);
        // Friend notices are chosen when there are at most 3 scores, normal notices otherwise.
        NoticeComp.DisplayNotice(size<=3);
        if (this.gameObjList != null)
        {
            foreach (GameObject gameObj in this.gameObjList)
            {
                NGUITools.Destroy(gameObj);
            }
        }
        this.gameObjList = new BetterList<GameObject>();
        // At most 10 rows are built. Row i sits 115 units below the first, so row 2 starts at y =
        // 96 - 230 = -134 before the table repositions them.
        for (int i = 0; i < (size>10? 10: size); i++)
        {
            RaceScoreObj raceScoreObj = scoreInfo[i];

            Vector3 pos = new Vector3(_origentPos.x, _origentPos.y - (offsetY * i), _origentPos.z);
            
            GameObject raceScoreBarGO = Instantiate(_friendForClone) as GameObject;
            raceScoreBarGO.transform.parent = this.gameObject.transform;
            raceScoreBarGO.transform.localScale = Vector3.one;
            raceScoreBarGO.transform.localPosition = pos;
            
            RaceScoreComponent raceScoreComp = raceScoreBarGO.GetComponent<RaceScoreComponent>();
            
            if(this.UnCompletePkList.Contains(raceScoreObj.PlayerId))
            {
                raceScoreComp.isPKPending = true;
            }
            
            if(raceScoreComp != null)
            {
                raceScoreComp.DataObject = raceScoreObj;
            }
            
            this.gameObjList.Add(raceScoreBarGO);
        }
        
        // The table lays out the new rows, then every row starts on its page 1 buttons.
        this.GetComponent<UITable>().Reposition(); 
        //FIrst Display
        OnPage1Display();
    }

    /// <summary>
    /// Depends on gameObjList having been built by DisplayFriendScore.
    /// </summary>
    public void OnPage1Display()
    {        
        //Set All Race Objects 
        foreach(GameObject gameObj in gameObjList)
        {
            RaceScoreComponent comp = gameObj.GetComponent<RaceScoreComponent>();
            comp.DisplayPage1Btns();
        }
    }

    public void OnPage2Display()
    {        
        //Set All Race Objects 
        foreach(GameObject gameObj in gameObjList)
        {
            RaceScoreComponent comp = gameObj.GetComponent<RaceScoreComponent>();
            comp.DisplayPage2Btns();
        }
    }
}
