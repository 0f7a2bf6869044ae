/*
 * One row on the add-friend list, either a recommended or searched player or a pending request.
 * Type controls whether the delete button is shown. The PlayerInfo setter switches a recommended
 * row to Requested when that player is in the global pending list, then loads the avatar and sets
 * the label. The add and delete buttons call the server and report back to the parent panel
 * through SendMessage.
 */
using System;
using UnityEngine;
using System.Linq;
public class NewFriendComponent : MonoBehaviour
{
	public enum TypeStatus
	{
		Recommond,
		Requested
	}

	public UIButton AddBtn;
	public UIButton DeleteBtn;
	public UILabel MsgLabel;
	public UITexture PlayerImgTex;
	private TypeStatus type;
	private DataObj.PlayerObj playerObj;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public TypeStatus Type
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
                NGUITools.SetActive(DeleteBtn.gameObject, false);
            }
            else if (type == TypeStatus.Requested)
            {
                NGUITools.SetActive(DeleteBtn.gameObject, true);
            }
        }
	}

	public string PlayerImg
	{
		set
		{
			StartCoroutine(GlobalUtils.FillUrlImg(PlayerImgTex, value));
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

	public DataObj.PlayerObj PlayerInfo
	{
		get
		{
			return this.playerObj;
		}

		set
		{
			this.playerObj = value;
			if (this.Type == TypeStatus.Recommond)
			{
				// Matches by _id against the global pending list, so a recommended player who has
				// already asked shows as a request.
				DataObj.PlayerObj playerObj = Common.GlobalData.FriendInfo.PendingFriendList.FirstOrDefault((DataObj.PlayerObj obj) => obj._id == this.playerObj._id);
				if (playerObj != null)
				{
					this.Type = TypeStatus.Requested;
				}
			}
			this.PlayerImg = this.playerObj.ImgUrl;
			// A request row gets a second line under the name.
			if (this.Type == TypeStatus.Requested)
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
		Debug.Log("OnAddBtnClick");
		string msg = "您已经成功向好友发送请求!";
		// The success text depends on whether this adds a pending request or sends a new one.
		if (this.Type == TypeStatus.Requested)
		{
			msg = "成功添加好友!";
		}
		this.gameObject.transform.parent.SendMessage("ShowWaiting");
		Common.RemoteClient.Instance.AddFriend(playerObj._id, delegate(RemoteService.RemoteServiceResponseResult result)
		{
			if (result.IsSuccess)
			{
				// Sent before the popup. The parent hides and removes this row and clears the
				// waiting indicator.
				this.gameObject.transform.parent.SendMessage("AddFriendOk", this.PlayerId);
				MessageBox.PopupMessage(msg);
				// Only accepting a request leads to the invitation dialog and its share flow.
				if (this.Type == TypeStatus.Requested)
				{
					new ConfirmDialogPopup
					{
						Msg = "漫漫赛道上,没有基友怎么行！\n快邀请更多的好友前来助阵吧",
						OnOkClick = delegate
						{
							UMShareInfo shareInfo = new UMShareInfo(UMShareApi.SharePlatform.WxFriend, false, null);
							shareInfo.Content = "漫漫赛道上，没有基友怎么行！基友们还在等什么，快来加入《全民飞车》吧！";
							shareInfo.ClickUrl = GlobalUtils.GetShareUrl();
							UMShareApi.Instance.OpenShare(shareInfo, delegate(UMShareResult shareResult)
							{
								// Whatever the share result, the game's time scale is set back to
								// normal speed.
								Time.timeScale = 1f;
							});
						}
					}.Open();
				}
			}
			else
			{
				MessageBox.PopupMessage(result.ErrorMessage);
				// On failure the row stays and only the waiting indicator is removed.
				this.gameObject.transform.parent.SendMessage("RemoveWaiting");
			}
		});
	}

	private void OnDeleteBtnClick()
	{
		new ConfirmDialogPopup
		{
			Msg = "您确定要取消:" + this.playerObj.name + "\n    的好友请求吗?",
			OnOkClick = delegate
			{
				this.gameObject.transform.parent.SendMessage("ShowWaiting");
				Common.RemoteClient.Instance.DeleteFriend(this.PlayerId, delegate(RemoteService.RemoteServiceResponseResult result)
				{
					if (result.IsSuccess)
					{
						// Hides the button first. In the requests view, CancelFriendOk then
						// removes the whole row.
						NGUITools.SetActive(this.DeleteBtn.gameObject, false);
						this.gameObject.transform.parent.SendMessage("CancelFriendOk", this.PlayerId);
						MessageBox.PopupMessage("您已经取消了" + this.playerObj.name + "的好友请求!");
					}
					else
					{
						MessageBox.PopupMessage(result.ErrorMessage);
						this.gameObject.transform.parent.SendMessage("RemoveWaiting");
					}
				});
			}
		}.Open();
	}
}
