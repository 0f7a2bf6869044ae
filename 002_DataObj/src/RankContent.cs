/*
 * Fills an NGUI grid with ranking rows, one RankItem prefab per entry, for the top list or the
 * player's own list. Setting ContentType picks the list. Each list is requested from the remote
 * client only until a request succeeds, guarded by its loaded flag, and later selections redraw
 * from GlobalData. Every redraw destroys the old rows, rebuilds them and repositions the grid.
 * Start caches the panel and grid, plus the starting position and clip range that the redraws rely
 * on.
 */
using UnityEngine;
using DataObj;
using System.Collections.Generic;

public class RankContent : MonoBehaviour
{
	private UIPanel panel;
	private UIGrid grid;

	private RankType contentType;
	private bool _rankTopLoaded = false;
	private bool _rankMineLoaded = false;
	
	private int playerIdx;
	/// <summary>
	/// Restoring both values undoes any scroll offset before a list is shown or scrolled to the
	/// player.
	/// </summary>
	private Vector3 origentPos;
	private  Vector4 origentClipping;
	List<GameObject> goList = new List<GameObject>();

	void Start()
	{
		panel = GetComponent<UIPanel>();
		grid = GetComponent<UIGrid>();
		this.origentPos = gameObject.transform.localPosition;
		this.origentClipping = panel.clipRange;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public RankType ContentType
	{
		set
		{
			contentType = value;
			// RankRepute and RankRule draw nothing and leave the current rows in place.
			switch (contentType) {
			case RankType.RankScoreTop:
				ShowRankOfScoreTop();
				break;
			case RankType.RankScoreMine:
				ShowRankOfScoreMine();
				break;
			default:
				break;
			}
		}
	}

	void Clear()
	{
		foreach (var go in goList) {
			// Destroy takes effect at the end of the frame, so deactivating hides the old rows
			// immediately.
			go.SetActive(false);
			Destroy(go);
		}
		goList.Clear();	
		gameObject.RemoveChildren();
	}

	void ShowRankOfScoreTop()
	{
		// A failed request leaves the flag false, so the next selection asks again.
		if (!_rankTopLoaded) {
			Waiting.Display();
			Common.RemoteClient.Instance.RankActivityTop(30, delegate(RemoteService.RemoteServiceResponseResult result) {
				Waiting.RemoveAll();
				if (result.IsSuccess) {
					_rankTopLoaded = true;
					DisplayTopRank();
				} else {
					MessageBox.PopupMessage(result.ErrorMessage);
				}
			});
		} else {
			DisplayTopRank();
		}
	}


	void DisplayTopRank()
	{
		Debug.Log("显示王者排行");
		Clear();
		List<RankUserObj> top = Common.GlobalData.RankActivity.TopList;
		for (int i = 0; i < top.Count; i++) {
			GameObject go = Instantiate (Resources.Load("WorldRank/RankItem")) as GameObject;
			// i = 7 gives RankItem0007; zero padding keeps string order equal to index order.
			go.name = string.Format("RankItem{0:D4}", i);
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			RankItem item = go.GetComponent<RankItem>();
			item.CurrType = RankType.RankScoreTop;
			item.UserInfo = top[i];

			goList.Add(go);
		}
		// A SpringPanel left by NavigateToMyItem could keep sliding the panel; removing it lets
		// the reset below stick.
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) {
			sp.enabled = false;
			Destroy(sp);
		}
		panel.clipRange = origentClipping;
		gameObject.transform.localPosition = origentPos;
		gameObject.GetComponent<UIGrid>().Reposition();	
	}

	void ShowRankOfScoreMine()
	{
		if (!_rankMineLoaded) {
			Waiting.Display();
			Common.RemoteClient.Instance.RankActivityMyRanks(10, delegate(RemoteService.RemoteServiceResponseResult result) {
				Waiting.RemoveAll();
				if (result.IsSuccess) {
					_rankMineLoaded = true;
					DisplayMyRank();
				} else {
					MessageBox.PopupMessage(result.ErrorMessage);
				}
			});
		} else {
			DisplayMyRank();
		}
	}	

	void DisplayMyRank()
	{
		Debug.Log("显示我的排行");
		Clear();
		List<RankUserObj> ranks = Common.GlobalData.RankActivity.MyRanksList;
		playerIdx = GetPlayerObjIdx(ranks);
		for (int i = 0; i < ranks.Count; i++) {
			GameObject go = Instantiate (Resources.Load("WorldRank/RankItem")) as GameObject;
			go.name = string.Format("RankItem{0:D5}", i);
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			RankUserObj userObj = ranks[i];
			RankItem item = go.GetComponent<RankItem>();
			item.CurrType = RankType.RankScoreMine;
			item.UserInfo = userObj;
			// Rows from ten above to five below the player can PK: with playerIdx 12, rows 2
			// through 17; without the player, the last ten rows.
			int idx = playerIdx - i;
			item.CanPk = idx >= -5 && idx <= 10;
			goList.Add(go);
		}
		gameObject.GetComponent<UIGrid>().Reposition();	
		
		NavigateToMyItem();
	}

	void NavigateToMyItem()
	{
		// Fewer than numPerPage rows leaves position and clip untouched.
		if (goList.Count < numPerPage) {
			return;
		}
		
		panel.clipRange = origentClipping;
		gameObject.transform.localPosition = origentPos;
		
		// The target is at least row numPerPage and at most the last row: playerIdx 2 scrolls to
		// row 5, and a player absent from the list scrolls to the last row.
		int idx = numPerPage;
		if (playerIdx > idx) {
			idx = playerIdx;
		}
		idx = Mathf.Min(idx, goList.Count-1);
		
		// The offset sums to (idx + 1) * cellHeight minus the clip height: cellHeight 60, clip
		// height 280 and idx 12 give 780 - 280 = 500.
		float topPosHight = numPerPage * grid.cellHeight - origentClipping.w;
		float idxPosHight = (idx-(numPerPage-1)) * grid.cellHeight + topPosHight;
		Vector3 posTgt = this.origentPos;
		posTgt.y += idxPosHight;
		
		SpringPanel.Begin(gameObject, posTgt, 10);	
	}
	
	private int numPerPage = 5;

	int GetPlayerObjIdx(List<RankUserObj> list) {
		for (int i = 0; i < list.Count; i++) {
			if (list[i].UserId == Common.GlobalData.Player._id) {
				return i;
			}
		}
		return list.Count;
	}

	int GetPlayerCurrRank(List<RankUserObj> list) {
		foreach (RankUserObj userObj in list) {
			if (userObj.UserId == Common.GlobalData.Player._id) {
				return userObj.Sn;
			}
		}
		int receiveRank = 1000;
		return receiveRank;
	}
}
