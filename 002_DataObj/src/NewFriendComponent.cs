using System;
using UnityEngine;
using System.Linq;
/// <summary>
/// Row for a recommended, searched or pending player, with add and cancel buttons.
/// </summary>
public class NewFriendComponent : global::UnityEngine.MonoBehaviour
{
	public enum TypeStatus
	{
		Recommond,
		Requested
	}

	public global::UIButton AddBtn;
	public global::UIButton DeleteBtn;
	public global::UILabel MsgLabel;
	public global::UITexture PlayerImgTex;
	private global::NewFriendComponent.TypeStatus type;
	private global::DataObj.PlayerObj playerObj;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public global::NewFriendComponent.TypeStatus Type
	{
		get
		{
			return this.type;
		}
        set
        {
            type = value;
            if (type == TypeStatus.Recommond)
            {
                global::NGUITools.SetActive(DeleteBtn.gameObject, false);
            }
            else if (type == global::NewFriendComponent.TypeStatus.Requested)
            {
                global::NGUITools.SetActive(DeleteBtn.gameObject, true);
            }
        }
	}

	public string PlayerImg
	{
		set
		{
			base.StartCoroutine(GlobalUtils.FillUrlImg(PlayerImgTex, value));
		}
	}

	public string PlayerId
	{
		get
		{
			if (this.playerObj != null)
			{
				return this.playerObj._id;
			}
			return null;
		}
	}

	public global::DataObj.PlayerObj PlayerInfo
	{
		get
		{
			return this.playerObj;
		}

		set
		{
			this.playerObj = value;
			// A player who already has a pending request with us is turned into a Requested row,
			// so Add then accepts the request.
			if (this.Type == global::NewFriendComponent.TypeStatus.Recommond)
			{
				global::DataObj.PlayerObj playerObj = global::Common.GlobalData.FriendInfo.PendingFriendList.FirstOrDefault((global::DataObj.PlayerObj obj) => obj._id == this.playerObj._id);
				if (playerObj != null)
				{
					this.Type = global::NewFriendComponent.TypeStatus.Requested;
				}
			}
			this.PlayerImg = this.playerObj.ImgUrl;
			if (this.Type == global::NewFriendComponent.TypeStatus.Requested)
			{
				this.Msg = this.playerObj.name + "\n想和您成为好友";
			}
			else
			{
				this.Msg = this.playerObj.name;
			}
		}
	}

	public string Msg
	{
		set
		{
			this.MsgLabel.text = value;
		}
	}

	private void OnAddBtnClick()
	{
		UnityEngine.Debug.Log("OnAddBtnClick");
		string msg = "您已经成功向好友发送请求!";
		// The message is chosen before the call because Type decides whether Add sends a request
		// or accepts one.
		if (this.Type == global::NewFriendComponent.TypeStatus.Requested)
		{
			msg = "成功添加好友!";
		}
		this.gameObject.transform.parent.SendMessage("ShowWaiting");
		global::Common.RemoteClient.Instance.AddFriend(playerObj._id, delegate(global::RemoteService.RemoteServiceResponseResult result)
		{
			if (result.IsSuccess)
			{
				// On success the parent removes this row, and its AddFriendOk clears the waiting
				// indicator.
				this.gameObject.transform.parent.SendMessage("AddFriendOk", this.PlayerId);
				global::MessageBox.PopupMessage(msg);
				if (this.Type == global::NewFriendComponent.TypeStatus.Requested)
				{
					new global::ConfirmDialogPopup
					{
						Msg = "漫漫赛道上,没有基友怎么行！\n快邀请更多的好友前来助阵吧",
						OnOkClick = delegate
						{
							global::UMShareInfo uMShareInfo = new global::UMShareInfo(global::UMShareApi.SharePlatform.WxFriend, false, null);
							uMShareInfo.Content = "漫漫赛道上，没有基友怎么行！基友们还在等什么，快来加入《全民飞车》吧！";
							uMShareInfo.ClickUrl = GlobalUtils.GetShareUrl();
							global::UMShareApi.Instance.OpenShare(uMShareInfo, delegate(global::UMShareResult result2)
							{
								// Game time is set back to normal speed after sharing, whatever
								// the share result.
								global::UnityEngine.Time.timeScale = 1f;
							});
						}
					}.Open();
				}
			}
			else
			{
				global::MessageBox.PopupMessage(result.ErrorMessage);
				this.gameObject.transform.parent.SendMessage("RemoveWaiting");
			}
		});
	}

	private void OnDeleteBtnClick()
	{
		string text = "您确定要取消:" + this.playerObj.name + "\n    的好友请求吗?";
		new global::ConfirmDialogPopup
		{
			Msg = text,
			OnOkClick = delegate
			{
				this.gameObject.transform.parent.SendMessage("ShowWaiting");
				global::Common.RemoteClient.Instance.DeleteFriend(this.PlayerId, delegate(global::RemoteService.RemoteServiceResponseResult result)
				{
					if (result.IsSuccess)
					{
						// The delete button is hidden at once. In a Recommond list the row stays,
						// so this also stops a second cancel.
						global::NGUITools.SetActive(this.DeleteBtn.gameObject, false);
						this.gameObject.transform.parent.SendMessage("CancelFriendOk", this.PlayerId);
						global::MessageBox.PopupMessage("您已经取消了" + this.playerObj.name + "的好友请求!");
					}
					else
					{
						global::MessageBox.PopupMessage(result.ErrorMessage);
						this.gameObject.transform.parent.SendMessage("RemoveWaiting");
					}
				});
			}
		}.Open();
	}
}
