/*
 * Shows every friend from the global friend data as a row built from a prefab, starting at y 155
 * and spaced 105 apart. Rows send ShowWaiting, RemoveWaiting and RemoveFriendOk to this panel
 * through SendMessage, because each row's parent is this panel's object. A removal destroys the
 * row and shifts the later rows up to close the gap.
 */
using DataObj;
using System;
using System.Collections.Generic;
using UnityEngine;
public class FriendMaintainListPanel : MonoBehaviour
{
	public IList<MaintainFriendComponent> CurrentGameObjectCompList = new List<MaintainFriendComponent>();
	private Vector3 origentPos = new Vector3(0f, 155f, 0f);
	private float offsetY = 105f;

	private void Start()
	{
	}

	public void ShowWaiting()
	{
		Waiting.Display(this.gameObject, new Vector3(540f, 550f, 0f));
	}

	public void RemoveWaiting()
	{
		Waiting.Remove(this.gameObject);
	}

	/// <summary>
	/// Reached only through a message from a row after the server confirms the deletion.
	/// </summary>
	private void RemoveFriendOk(string playerId)
	{
		this.RemoveItemAndRefreshList(playerId);
	}

	private void RemoveItemAndRefreshList(string playerId)
	{
		bool found = false;
		int index = -1;
		// Rows after the match move up by offsetY to close the gap. A missing id leaves index at -1,
		// and RemoveAt then throws.
		for (int i = 0; i < this.CurrentGameObjectCompList.Count; i++)
		{
			if (playerId.Equals(this.CurrentGameObjectCompList[i].PlayerId))
			{
				found = true;
				index = i;
			}
			else if (found)
			{
				MaintainFriendComponent maintainFriendComponent = this.CurrentGameObjectCompList[i];
				Vector3 localPosition = maintainFriendComponent.gameObject.transform.localPosition;
				maintainFriendComponent.gameObject.transform.localPosition = new Vector3(localPosition.x, localPosition.y + this.offsetY, localPosition.z);
			}
		}

		// The row is destroyed outright rather than hidden.
		NGUITools.Destroy(this.CurrentGameObjectCompList[index].gameObject);
		this.CurrentGameObjectCompList.RemoveAt(index);
	}

	public void DisplayFriend()
	{
		// Reads the shared friend list as it stands. No server request is made here.
		IList<PlayerObj> friendList = Common.GlobalData.FriendInfo.FriendList;
		
		for (int i = 0; i < friendList.Count; i++)
		{
			GameObject gameObject = Instantiate(Resources.Load("Friends/FriendComponentMaintain")) as GameObject;
			gameObject.transform.parent = this.gameObject.transform;
			gameObject.transform.localScale = Vector3.one;
			// Row i sits at 155 - 105 × i, so the third row is at y -55.
			gameObject.transform.localPosition = new Vector3(this.origentPos.x, this.origentPos.y - i * this.offsetY, this.origentPos.z);
			MaintainFriendComponent component = gameObject.GetComponent<MaintainFriendComponent>();
			component.PlayerInfo = friendList[i];
			this.CurrentGameObjectCompList.Add(component);
		}
	}
}
