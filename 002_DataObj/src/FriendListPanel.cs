/*
 * Shows a paged, scrolling list of player rows in one of three modes: recommended, pending
 * requests, or name search. Each mode has its own backing list, and ResetCurrentList points
 * CurrentList at the one for the current status. Rows are built from a prefab, parented to this
 * panel and stacked offsetY apart downward. CurrentGameObjectCompList keeps them in display order,
 * and removing a row shifts the later rows up. The rows reach this panel through SendMessage, and
 * the panel forwards request-count refreshes and next-page requests to its parent.
 */
using System.Collections;
using System.Collections.Generic;
using DataObj;
using UnityEngine;
public class FriendListPanel : MonoBehaviour
{
	public enum ListStatus
	{
		Query,
		Recommond,
		Requested
	}

	private ListStatus currentStatus;
	/// <summary>
	/// Zero-based index of the last search page requested. The search panel resets it and OnDragUp
	/// advances it.
	/// </summary>
	public int currentPage;
	public IList<PlayerObj> CurrentList;
	/// <summary>
	/// Rows per server page, also used as the request size by the parent panel.
	/// </summary>
	public int pageSize = 9;
	public IList<PlayerObj> RecommandList = new List<PlayerObj>();
	public IList<PlayerObj> RequestList = new List<PlayerObj>();
	public IList<PlayerObj> SearchList = new List<PlayerObj>();
	public IList<NewFriendComponent> CurrentGameObjectCompList = new List<NewFriendComponent>();
	/// <summary>
	/// Local position of the first row; later rows are placed offsetY below it.
	/// </summary>
	private Vector3 origentPos = new Vector3(0f, 80f, 0f);
	private float offsetY = 105f;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public ListStatus Status
	{
		get
		{
			return this.currentStatus;
		}
		set
		{
			// Rows are cleared only on a real change of mode. Setting the same status again keeps
			// the rows on screen.
			if (this.currentStatus != value)
			{
				this.ClearGameObject();
				this.ResetPosition();
			}
			this.currentStatus = value;
		}
	}

	public void ShowWaiting()
	{
		Waiting.Display(this.gameObject, new Vector3(540f, 550f, 0f));
	}

	public void RemoveWaiting()
	{
		Waiting.Remove(this.gameObject);
	}

	public void AddFriendOk(string playerId)
	{
		// Called by a row after a successful add. The row is removed in every mode, and the parent
		// recounts pending requests.
		this.gameObject.transform.parent.SendMessage("RefreshRequestNum");
		this.RemoveItemAndRefreshList(playerId);
		this.RemoveWaiting();
	}

	public void CancelFriendOk(string playerId)
	{
		// A cancelled request leaves the list only in the requests view; in other modes the row
		// just loses its delete button.
		if (this.Status == ListStatus.Requested)
		{
			this.RemoveItemAndRefreshList(playerId);
		}
		this.gameObject.transform.parent.SendMessage("RefreshRequestNum");
		this.RemoveWaiting();
	}

	private void RemoveItemAndRefreshList(string playerId)
	{
		bool found = false;
		int index = -1;
		// Rows after the match move up by offsetY to close the gap. Removing the row at y -25
		// moves the row at -130 up to -25.
		for (int i = 0; i < this.CurrentGameObjectCompList.Count; i++)
		{
			if (playerId.Equals(this.CurrentGameObjectCompList[i].PlayerId))
			{
				found = true;
				index = i;
			}
			else if (found)
			{
				NewFriendComponent newFriendComponent = this.CurrentGameObjectCompList[i];
				Vector3 localPosition = newFriendComponent.gameObject.transform.localPosition;
				newFriendComponent.gameObject.transform.localPosition = new Vector3(localPosition.x, localPosition.y + this.offsetY, localPosition.z);
			}
		}
		// index stays -1 when no row has this id, and indexing with it throws.
		NGUITools.SetActive(this.CurrentGameObjectCompList[index].gameObject, false);
		this.CurrentGameObjectCompList.RemoveAt(index);
	}

	public void ClearGameObject()
	{
		// Deactivates and destroys every row. The cleared list makes GetLastPos fall back to the
		// origin for the next batch.
		foreach (NewFriendComponent current in this.CurrentGameObjectCompList)
		{
			current.gameObject.SetActive(false);
			NGUITools.Destroy(current.gameObject);
		}
		this.CurrentGameObjectCompList.Clear();
	}

	private void OnDragUp()
	{
		// Sent by an OnMoveUp on a search row when the user drags it. A full page triggers a
		// request for the next one: with pageSize 9 and currentPage 0, 9 entries ask for page 1,
		// while 5 entries stop.
		this.ResetCurrentList();
		// The list holds every page loaded so far; fewer than that many full pages means the last
		// page was partial or empty, so no further page is asked for.
		if (this.CurrentList == null || this.CurrentList.Count < (this.currentPage + 1) * this.pageSize)
		{
			return;
		}
		if (this.CurrentList.Count + this.offsetY >= 0f)
		{
			this.currentPage++;
			this.gameObject.transform.parent.SendMessage("SearchNextPageFriend", this.currentPage);
		}
	}

	public void DisplayList(IList<PlayerObj> list, bool needAppend = false)
	{
		// A null or empty reply returns before anything is cleared, so the previous rows stay on
		// screen.
		if (list == null || list.Count <= 0)
		{
			return;
		}
		this.ResetCurrentList();
		// Without append, both the backing list and the rows are replaced.
		if (!needAppend)
		{
			this.CurrentList.Clear();
			this.ClearGameObject();
		}
		// When appending, the first new row goes one slot below the last existing row. From the
		// origin the rows sit at y 80, -25, -130.
		Vector3 lastPos = this.GetLastPos();
		int firstSlot = (this.CurrentGameObjectCompList.Count > 0) ? 1 : 0;
		for (int i = 0; i < list.Count; i++)
		{
			this.CurrentList.Add(list[i]);
			// The prefab is loaded and instantiated once per row.
			GameObject gameObject = Instantiate(Resources.Load("Friends/FriendComponentNew")) as GameObject;
			gameObject.transform.parent = this.gameObject.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = new Vector3(this.origentPos.x, lastPos.y - (i + firstSlot) * this.offsetY, 0f);
			NewFriendComponent component = gameObject.GetComponent<NewFriendComponent>();
			this.CurrentGameObjectCompList.Add(component);
			// Type must be set before PlayerInfo, because the PlayerInfo setter reads Type to
			// choose the label text.
			if (this.Status == ListStatus.Recommond)
			{
				component.Type = NewFriendComponent.TypeStatus.Recommond;
			}
			else if (this.Status == ListStatus.Requested)
			{
				component.Type = NewFriendComponent.TypeStatus.Requested;
			}
			else if (this.currentStatus == ListStatus.Query)
			{
				// Search rows look like recommended rows but also get the drag handler that drives
				// paging.
				component.Type = NewFriendComponent.TypeStatus.Recommond;
				gameObject.AddComponent<OnMoveUp>();
			}
			component.PlayerInfo = list[i];
		}
	}

	private Vector3 GetLastPos()
	{
		// The last row in display order is also the lowest on screen, because rows are only
		// appended or shifted up.
		if (this.CurrentGameObjectCompList.Count > 0)
		{
			return this.CurrentGameObjectCompList[this.CurrentGameObjectCompList.Count - 1].gameObject.transform.localPosition;
		}
		return this.origentPos;
	}

	private void ResetCurrentList()
	{
		// Maps the status to its backing list. CurrentList stays as it was until this runs.
		switch (this.currentStatus)
		{
		case ListStatus.Query:
			this.CurrentList = this.SearchList;
			break;
		case ListStatus.Recommond:
			this.CurrentList = this.RecommandList;
			break;
		case ListStatus.Requested:
			this.CurrentList = this.RequestList;
			break;
		}
	}

	public void ResetPosition()
	{
		// Puts the scroll panel back at its starting clip region and position, which scrolls the
		// list to the top.
		UIPanel component = this.gameObject.GetComponent<UIPanel>();
		component.clipRange = new Vector4(0f, -21f, 550f, 320f);
		this.gameObject.transform.localPosition = new Vector3(-200f, -50f, 0f);
	}
}
