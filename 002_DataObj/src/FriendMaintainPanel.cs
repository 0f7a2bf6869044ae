/*
 * Starts its friend list panel, which builds one row per friend.
 */
using UnityEngine;
public class FriendMaintainPanel : MonoBehaviour
{
	public FriendMaintainListPanel FriendListPanel;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void StartInit()
	{
		this.FriendListPanel.DisplayFriend();
	}
}
