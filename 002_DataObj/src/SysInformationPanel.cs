/*
 * Lists system notices followed by friend gift rows, rebuilding the whole list each time the panel
 * is enabled. Init places notices from the global message list at once, then queries the gift list
 * and, in the callback, creates one SysInfoComponent per gift, sorting the rows into received
 * gifts and requests. Rows report back by name through DisplayWaiting, RemoveWaiting and
 * OperationSuccess. OneKeyHandler accepts the received gifts in one batch, then answers requests
 * one at a time through GiveCashLoop, which ends by rebuilding.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Common;
using System;

public class SysInformationPanel : MonoBehaviour
{

    /// <summary>
    /// Holds every object Init creates, both notices and gift rows, so Clear can remove them all.
    /// </summary>
    private List<GameObject> itemList = new List<GameObject>();

    /// <summary>
    /// All gift rows in screen order. receiveList and confirmGiveList hold subsets by gift type;
    /// rows of any other type sit only here.
    /// </summary>
    private IList<SysInfoComponent> componentsList = new List<SysInfoComponent>();
    private IList<SysInfoComponent> receiveList = new List<SysInfoComponent>();
    private IList<SysInfoComponent> confirmGiveList = new List<SysInfoComponent>();


    /// <summary>
    /// Position in confirmGiveList, shared between GiveCashLoop and its callback.
    /// </summary>
    private int currHandleIdx = 0;

    private Vector3 origentPos = new Vector3(-1, 118, 0);
    private float offsetY = 110f;
    // Use this for initialization
    void Start()
    {
	
    }
	void OnEnable()
	{
		Init();
	}
    // Update is called once per frame
    void Update()
    {

    }

    private void DisplayWaiting()
    {
        Waiting.Display(gameObject, new Vector3(560, 540));
    }

    private void RemoveWaiting()
    {
        Waiting.Remove(gameObject);
    }

    private void OperationSuccess(int giftId)
    {
        bool startMoveUp = false;
        int removeIdx = -1;
        // Rows below the matched one move up one slot, e.g. removing the second of four rows lifts
        // rows three and four by 110.
        for (int i = 0; i < componentsList.Count; i++)
        {
            int gId = componentsList[i].GiftId;
            if (giftId.Equals(gId))
            {
                startMoveUp = true;
                removeIdx = i;
            }
            else if (startMoveUp)
            {
                SysInfoComponent comp = componentsList[i];
                Vector3 posVc = comp.gameObject.transform.localPosition;
                comp.gameObject.transform.localPosition = new Vector3(posVc.x, posVc.y + offsetY, posVc.z);
            }
        }

        //remove 
        NGUITools.Destroy(componentsList[removeIdx].gameObject);
        componentsList.RemoveAt(removeIdx);
    }

    private void OneKeyHandler()
    {
        // This waiting indicator is removed only when GiveCashLoop reaches the end of the request
        // list.
        DisplayWaiting();

        // Duplicate gift ids are sent once, e.g. rows with ids 7, 7 and 9 give a batch of 7 and 9.
        IList<int> tmpList = new List<int>();
        foreach (SysInfoComponent comp in receiveList)
        {
            if (!tmpList.Contains(comp.GiftId))
            {
                tmpList.Add(comp.GiftId);
            }
        }
        if (tmpList.Count > 0)
        {
            Common.RemoteClient.Instance.ConfirmGiveGiftBatched(tmpList, delegate(RemoteService.RemoteServiceResponseResult result)
            {
                if (result.IsSuccess)
                {
                    foreach (SysInfoComponent comp in receiveList)
                    {
                        // Skips rows that are already destroyed or hidden.
                        if (comp != null && comp.gameObject != null && comp.gameObject.activeInHierarchy)
                        {
                            NGUITools.Destroy(comp.gameObject);
                        }
                    }
					receiveList.Clear();
                }

                // Requests are handled whether or not the batch succeeded, and the global gift
                // list is cleared in both cases.
                GiveCashLoop(0);
                GlobalData.GiftList.Clear();
                NavigationPanel.Instance.RefreshGiftInfoTips(false);  
                base.SendMessageUpwards("RefreshNumTip");
            });
        }
        else
        {
            GiveCashLoop(0);
        }
    }

    /// <summary>
    /// Walks confirmGiveList with one request in flight at a time. A success removes the row, so
    /// the same index then points to the next row; a failure steps past it. For example, with
    /// requests A, B and C where B fails: A succeeds and is removed, B fails and the index becomes
    /// 1, C succeeds, and the count of 1 stops the loop.
    /// </summary>
    private void GiveCashLoop(int idx)
    {
        currHandleIdx = idx;
        if (currHandleIdx < confirmGiveList.Count)
        {
            int giftId = confirmGiveList[currHandleIdx].GiftId;
            Common.RemoteClient.Instance.GiveCash(giftId, delegate(RemoteService.RemoteServiceResponseResult result)
            {
                if (result.IsSuccess)
                {
                    NGUITools.Destroy(confirmGiveList[currHandleIdx].gameObject);
                    confirmGiveList.RemoveAt(currHandleIdx);
                }
                else
                {
                    currHandleIdx++;
                }
                GiveCashLoop(currHandleIdx);
            });
        }
        else
        {
            // Once every request has been tried, the waiting indicator goes and the page is
            // rebuilt from fresh server data.
            RemoveWaiting();
            Init();
        }
    }

    private void Clear()
    {
        // Only objects still active in the hierarchy are destroyed; the list is emptied either
        // way.
        foreach (GameObject bc in itemList)
        {
            if (bc != null && bc.activeInHierarchy)
            {
                bc.SetActive(false);
                Destroy(bc);
            }
        }
        itemList.Clear();
    }

    private void Init()
    {
        Clear();

        int tmpidx = 0;
        List<DataObj.SystemMsgObj> systemMsgList = GlobalData.SystemMsgList;
        foreach (DataObj.SystemMsgObj obj in systemMsgList)
        {
            GameObject gameObj = Instantiate(Resources.Load("Information/SystemNoticeComponent")) as GameObject;
            itemList.Add(gameObj);
            gameObj.transform.parent = gameObject.transform;
            gameObj.transform.localScale = Vector3.one;
            // Notices stack downward from y 118 in steps of 110: 118, 8, -102.
            gameObj.transform.localPosition = new Vector3(origentPos.x, origentPos.y - tmpidx * offsetY);
            gameObj.GetComponent<SystemNoticeComponent>().MsgInfo = obj;
            tmpidx++;
        }

        DisplayWaiting();
        Common.RemoteClient.Instance.QueryGiftList(delegate(RemoteService.RemoteServiceResponseResult result)
        {
            // A reply that arrives after the panel was hidden or destroyed is ignored and the rows
            // are not built.
            if (this.gameObject == null || !this.gameObject.activeInHierarchy)
            {
                return;
            }
            RemoveWaiting();
            // The three lists are reset here rather than in Clear; their old row objects were
            // already destroyed through itemList.
            componentsList.Clear();
            receiveList.Clear();
            confirmGiveList.Clear();
            // GlobalData.GiftList is read after the query returns.
            IList<DataObj.GiftObj> giftObjList = GlobalData.GiftList;

            for (int i = 0; i < giftObjList.Count; i++)
            {
                DataObj.GiftObj giftInfo = giftObjList[i];
                GameObject gameObj = Instantiate(Resources.Load("Information/SysInfoComponent")) as GameObject;
                gameObj.transform.parent = gameObject.transform;
                gameObj.transform.localScale = Vector3.one;
                // Gift rows continue below the notices: with two notices, gift 0 sits at y 118 - 2
                // * 110 = -102.
                gameObj.transform.localPosition = new Vector3(origentPos.x, origentPos.y - (i + tmpidx) * offsetY);
                SysInfoComponent sys = gameObj.GetComponent<SysInfoComponent>();
                sys.GiftInfo = giftInfo;

                componentsList.Add(sys);
                if (giftInfo.type == DataObj.GiftType.GiveGift)
                {
                    receiveList.Add(sys);
                }
                else if (giftInfo.type == DataObj.GiftType.RequestGift)
                {
                    confirmGiveList.Add(sys);
                }
                itemList.Add(gameObj);
            }
        });
    }
}
