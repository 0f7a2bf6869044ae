/*
 * Toggle button that shows the pending-request count and an arrow for its direction. Setting
 * Direct shows exactly one of the two arrow sprites. Enabled switches the collider to block or
 * allow clicks. Start sets the direction to Down.
 */
using UnityEngine;
public class FriendRequestBtn : MonoBehaviour
{
	public enum DirectStatus
	{
		Up,
		Down
	}

	public UISprite ArrowDownSprite;
	public UISprite ArrowUpSprite;
	public TipMsgComponent tipMsg;
	private BoxCollider _collider;
	private DirectStatus direct;

	private void Start()
	{
		this._collider = GetComponent<BoxCollider>();
		this.Direct = DirectStatus.Down;
	}

	private void Update()
	{
	}

	public int RequestNum
	{
		set
		{
			// The count is only written to the tip label and is not kept here.
			this.tipMsg.Msg = value.ToString();
		}
	}

	public DirectStatus Direct
	{
		get
		{
			return this.direct;
		}

		set
		{
			this.direct = value;
			if (value == DirectStatus.Down)
			{
				NGUITools.SetActive(this.ArrowDownSprite.gameObject, true);
				NGUITools.SetActive(this.ArrowUpSprite.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(this.ArrowDownSprite.gameObject, false);
				NGUITools.SetActive(this.ArrowUpSprite.gameObject, true);
			}
		}
	}

	public bool Enabled
	{
		set
		{
			// Uses the collider fetched in Start.
			this._collider.enabled = value;
		}
	}
}
