/*
 * Drives the add-friend screen: recommended players, pending requests and search by name. The
 * request button toggles between Down, which shows recommendations, and Up, which shows requests.
 * Each toggle adds a temporary TweenPosition that is destroyed when it finishes, and the button's
 * collider stays off while it moves. The recommended list is copied into TmpList when switching to
 * requests and shown again on switching back, with no new server call. A search resets paging and
 * asks for page 0; later pages arrive when FriendListPanel sends SearchNextPageFriend.
 */
using System.Collections.Generic;
using UnityEngine;
public class FriendNewPanel : MonoBehaviour
{
	public UIInput SearchInput;
	public UIButton RecommondBtn;
	public FriendRequestBtn RequestBtn;
	public FriendListPanel FriendListPanel;
	private Vector3 upPos;
	private Vector3 downPos;
	private string searchedName;
	private IList<DataObj.PlayerObj> TmpList = new List<DataObj.PlayerObj>();

	private void Awake()
	{
		// The two layout positions come from the scene, and each tween moves the request button
		// between them.
		this.upPos = this.RecommondBtn.gameObject.transform.localPosition;
		this.downPos = this.RequestBtn.gameObject.transform.localPosition;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Puts the screen back into its default layout: recommendations shown and the request button
	/// down.
	/// </summary>
	public void StartInit()
	{
		this.RefreshRequestNum();
		this.DisplayRecommondFriend();
		this.RecommondBtn.gameObject.SetActive(true);
		this.RecommondBtn.gameObject.transform.localPosition = this.upPos;
		this.RequestBtn.gameObject.transform.localPosition = this.downPos;
		this.RequestBtn.Direct = FriendRequestBtn.DirectStatus.Down;
	}

	public void DisplayRecommondFriend()
	{
		this.FriendListPanel.ShowWaiting();
		this.FriendListPanel.Status = FriendListPanel.ListStatus.Recommond;
		// Clears the rows even when the status was already Recommond, so a repeat call never shows
		// stale rows.
		this.FriendListPanel.ClearGameObject();
		// Asks for one page of recommended players. The callback is ignored if this panel was
		// destroyed or hidden while waiting.
		Common.RemoteClient.Instance.QueryRecommendPlayer(this.FriendListPanel.pageSize, delegate(IList<DataObj.PlayerObj> list)
		{
			if (null == this.gameObject || !this.gameObject.activeInHierarchy)
			{
				return;
			}
			this.FriendListPanel.RemoveWaiting();
			this.FriendListPanel.DisplayList(list, false);
		});
	}

	public void RefreshRequestNum()
	{
		// The badge shows the size of the global pending list, and the navigation bar is refreshed
		// to match.
		this.RequestBtn.RequestNum = Common.GlobalData.FriendInfo.PendingFriendList.Count;
		NavigationPanel.Instance.RefreshFriendRequest();
	}

	private void BackupList(IList<DataObj.PlayerObj> list)
	{
		// Copies the entries instead of keeping a reference. DisplayList clears RecommandList
		// before filling it, so a shared list would be empty by the time it was read back.
		this.TmpList.Clear();
		foreach (DataObj.PlayerObj current in list)
		{
			this.TmpList.Add(current);
		}
	}

	public void DisplayRequestFriend()
	{
		// Disables clicks until the tween's onFinished turns them back on, so a second toggle
		// cannot start mid-animation.
		this.RequestBtn.Enabled = false;
		if (this.RequestBtn.Direct == FriendRequestBtn.DirectStatus.Down)
		{
			this.FriendListPanel.Status = FriendListPanel.ListStatus.Requested;
			NGUITools.SetActive(this.RecommondBtn.gameObject, false);
			TweenPosition tweenPosition = this.RequestBtn.gameObject.AddComponent<TweenPosition>();
			tweenPosition.from = this.downPos;
			tweenPosition.to = this.upPos;
			tweenPosition.method = UITweener.Method.BounceIn;
			tweenPosition.duration = 0.2f;
			tweenPosition.onFinished = delegate(UITweener tween)
			{
				this.RequestBtn.Enabled = true;
				// The backup is taken after the animation, while RecommandList still holds the
				// recommended rows' data.
				this.BackupList(this.FriendListPanel.RecommandList);
				this.RequestBtn.gameObject.transform.localPosition = this.upPos;
				this.RequestBtn.Direct = FriendRequestBtn.DirectStatus.Up;
				Destroy(tween);
				this.FriendListPanel.ShowWaiting();
				// Once the reply arrives, the pending list from global data is shown and the badge
				// is recounted.
				Common.RemoteClient.Instance.QueryFriendInfo(delegate(RemoteService.RemoteServiceResponseResult result)
				{
					this.FriendListPanel.RemoveWaiting();
					this.FriendListPanel.DisplayList(Common.GlobalData.FriendInfo.PendingFriendList, false);
					this.RefreshRequestNum();
				});
			};
			tweenPosition.enabled = true;
		}
		else if (this.RequestBtn.Direct == FriendRequestBtn.DirectStatus.Up)
		{
			this.FriendListPanel.Status = FriendListPanel.ListStatus.Recommond;
			NGUITools.SetActive(this.RecommondBtn.gameObject, true);
			TweenPosition tweenPosition = this.RequestBtn.gameObject.AddComponent<TweenPosition>();
			tweenPosition.from = this.upPos;
			tweenPosition.to = this.downPos;
			tweenPosition.method = UITweener.Method.BounceIn;
			tweenPosition.duration = 0.2f;
			tweenPosition.onFinished = delegate(UITweener tween)
			{
				this.RequestBtn.Enabled = true;
				this.RequestBtn.gameObject.transform.localPosition = this.downPos;
				this.RequestBtn.Direct = FriendRequestBtn.DirectStatus.Down;
				Destroy(tween);
				// Restores the saved recommendations without asking the server.
				this.FriendListPanel.DisplayList(this.TmpList, false);
			};
			tweenPosition.enabled = true;
		}
	}

	public void SearchFriend()
	{
		this.searchedName = this.SearchInput.text;
		if (string.IsNullOrEmpty(this.searchedName))
		{
			// Empty input shows a popup and stops before any state changes.
			MessageBox.PopupMessage("请输入好友名称");
			return;
		}
		if (this.RequestBtn.Direct == FriendRequestBtn.DirectStatus.Up)
		{
			NGUITools.SetActive(this.RecommondBtn.gameObject, true);
			// Moves the button back down without disabling its collider, because the search
			// proceeds regardless of the animation.
			TweenPosition tweenPosition = this.RequestBtn.gameObject.AddComponent<TweenPosition>();
			tweenPosition.from = this.upPos;
			tweenPosition.to = this.downPos;
			tweenPosition.method = UITweener.Method.BounceIn;
			tweenPosition.duration = 0.3f;
			tweenPosition.onFinished = delegate(UITweener tween)
			{
				this.RequestBtn.gameObject.transform.localPosition = this.downPos;
				this.RequestBtn.Direct = FriendRequestBtn.DirectStatus.Down;
				Destroy(tween);
			};
			tweenPosition.enabled = true;
		}
		this.FriendListPanel.Status = FriendListPanel.ListStatus.Query;
		this.FriendListPanel.SearchList.Clear();
		this.FriendListPanel.currentPage = 0;
		this.FriendListPanel.ClearGameObject();
		// Page 0 is appended onto the just-cleared list, so it fills the list from the top.
		this.SearchNextPageFriend(0);
	}

	public void SearchNextPageFriend(int page)
	{
		// Requests made while the panel is hidden are ignored.
		if (null == this.gameObject || !this.gameObject.activeInHierarchy)
		{
			return;
		}
		this.FriendListPanel.ShowWaiting();
		Common.RemoteClient.Instance.SearchUserByName(this.searchedName, page, this.FriendListPanel.pageSize, delegate(IList<DataObj.PlayerObj> result)
		{
			this.FriendListPanel.RemoveWaiting();
			// Appends, so each page lands below the rows already shown.
			this.FriendListPanel.DisplayList(result, true);
		});
	}

	public void OnFriendManagementBtnClick()
	{
	}
}
