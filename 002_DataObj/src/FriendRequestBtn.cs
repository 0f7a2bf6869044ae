using UnityEngine;
/// <summary>
/// Toggle button for the pending request list, showing an arrow for its direction and a count
/// badge.
/// </summary>
public class FriendRequestBtn : global::UnityEngine.MonoBehaviour
{
	public enum DirectStatus
	{
		Up,
		Down
	}

	public global::UISprite ArrowDownSprite;
	public global::UISprite ArrowUpSprite;
	public global::TipMsgComponent tipMsg;
	private global::UnityEngine.BoxCollider _collider;
	private global::FriendRequestBtn.DirectStatus direct;

	private void Start()
	{
		this._collider = base.GetComponent<global::UnityEngine.BoxCollider>();
		// Start runs after Awake, so this can overwrite a Direct value that was already set. The
		// collider is fetched here, and setting Enabled before Start throws.
		this.Direct = global::FriendRequestBtn.DirectStatus.Down;
	}

	private void Update()
	{
	}

	public int RequestNum
	{
		set
		{
			this.tipMsg.Msg = value.ToString();
		}
	}

	public global::FriendRequestBtn.DirectStatus Direct
	{
		get
		{
			return this.direct;
		}

		set
		{
			this.direct = value;
			if (value == global::FriendRequestBtn.DirectStatus.Down)
			{
				global::NGUITools.SetActive(this.ArrowDownSprite.gameObject, true);
				global::NGUITools.SetActive(this.ArrowUpSprite.gameObject, false);
			}
			else
			{
				global::NGUITools.SetActive(this.ArrowDownSprite.gameObject, false);
				global::NGUITools.SetActive(this.ArrowUpSprite.gameObject, true);
			}
		}
	}

	public bool Enabled
	{
		set
		{
			this._collider.enabled = value;
		}
	}
}
