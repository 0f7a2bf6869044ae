/*
 * Lists the player's PK races. Each time the panel is enabled, it drops the old rows, queries the
 * PK list from the server, and builds one row per entry in GlobalData.PkInfoList, stacked downward
 * from a fixed origin. Rows call back through ItemHandlerDone to be removed, and the rows below
 * move up to close the gap.
 */
using UnityEngine;
using System.Collections;
using Common;
using RemoteService;
using System.Collections.Generic;
using DataObj;

public class PkInformationPanel : MonoBehaviour
{
    /// <summary>
    /// Both lists are filled in the same order, and compList is the one used for removal and
    /// repositioning.
    /// </summary>
    private List<GameObject> itemList = new List<GameObject>();
    private IList<PkInfoComponent> compList = new List<PkInfoComponent>();

    /// <summary>
    /// Position of the first row; row i sits i times offsetY lower, so row 2 is at y = 118 - 220 =
    /// -102.
    /// </summary>
    private Vector3 origentPos = new Vector3(-3, 118, 0);
    private float offsetY = 110;

    void Start()
    {
    }
    void Update()
    {

    }

    void OnEnable()
    {
        Init();
    }

    void Clear()
    {
        foreach (GameObject obj in itemList)
        {
            // Rows removed through ItemHandlerDone may already be gone, so only live, active rows
            // are destroyed here.
            if ((obj != null) && (obj.activeInHierarchy == true))
            {
                obj.SetActive(false);
                Destroy(obj);
            }
        }
        itemList.Clear();
        compList.Clear();
    }

    void DisplayWaiting()
    {
        Waiting.Display(gameObject, new Vector3(560, 540));
    }

    void RemoveWaiting()
    {
        Waiting.Remove(gameObject);
    }

    /// <summary>
    /// Every row after the matching one moves up by offsetY to fill the gap, and then the matching
    /// row is destroyed and dropped from compList. An unknown id changes nothing.
    /// </summary>
    void ItemHandlerDone(int pkId)
    {
        bool flag = false;
        int pos = -1;
        for (int i = 0; i < compList.Count; i++)
        {
            if (pkId.Equals(compList[i].PkId))
            {
                flag = true;
                pos = i;
                continue;
            }
            if (flag)
            {
                PkInfoComponent comp = compList[i];
                var preVec3 = comp.gameObject.transform.localPosition;
                comp.gameObject.transform.localPosition = new Vector3(preVec3.x, preVec3.y + offsetY, preVec3.z);
            }
        }
        if (pos >= 0)
        {
            NGUITools.Destroy(compList[pos].gameObject);
            compList.RemoveAt(pos);
        }
    }

    void OnPk1v1BtnClick()
    {
        GameObject stretchGameObj = GlobalUtils.GetStretchGameObject();
        GameObject newObj = Instantiate(Resources.Load("PKInfoPage/About1v1Popup")) as GameObject;
        newObj.transform.parent = stretchGameObj.transform;
        newObj.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
        newObj.transform.localPosition = new Vector3(0, 0, -200);
        GlobalUtils.DisplayGameObject(newObj);
    }

    void Init()
    {
        // The query is skipped while the panel is inactive.
        if ((gameObject == null) || (gameObject.activeInHierarchy == false))
        {
            return;
        }
        Clear();
        DisplayWaiting();
        RemoteClient.Instance.QueryPkList((result) =>
        {
            RemoveWaiting();
            for (int i = 0; i < GlobalData.PkInfoList.Count; i++)
            {
                PkInfo obj = GlobalData.PkInfoList[i];
                GameObject newObj = Instantiate(Resources.Load("PKInfoPage/PKInfoComponent")) as GameObject;
                newObj.transform.parent = gameObject.transform;
                newObj.transform.localScale = Vector3.one;
                newObj.transform.localPosition = new Vector3(origentPos.x, origentPos.y - i * offsetY, origentPos.z);
                PkInfoComponent comp = newObj.GetComponent<PkInfoComponent>();
                comp.PkInformation = obj;
                compList.Add(comp);
                itemList.Add(newObj);
            }
        });
    }
}
