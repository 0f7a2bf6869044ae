/*
 * One row in the friend maintenance list. The PlayerInfo setter fills in the name, best score and
 * car icon. The delete button asks for confirmation, calls the server, and on success tells the
 * parent list to drop the row.
 */
using Common;
using UnityEngine;
public class MaintainFriendComponent : MonoBehaviour
{
	public UIButton DeleteBtn;
	public UILabel NameLabel;
	public UILabel ScoreLabel;
	public UITexture PlayerImgTex;
	public UISprite CarImg;
	public UISprite CarEffect;
	private DataObj.PlayerObj playerInfo;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public DataObj.PlayerObj PlayerInfo
	{
		get
		{
			return this.playerInfo;
		}

		set
		{
			this.playerInfo = value;
			this.NameLabel.text = this.playerInfo.name;
			this.ScoreLabel.text = this.playerInfo.maxScore.ToString();
			string carId = this.playerInfo.maxScoreCarId;
			// Falls back from the best-score car to the last car used. If both are empty, the car
			// image and its effect are hidden.
			if (string.IsNullOrEmpty(carId))
			{
				carId = this.playerInfo.lastCarId;
			}
			if (string.IsNullOrEmpty(carId))
			{
				NGUITools.SetActive(this.CarImg.gameObject, false);
				NGUITools.SetActive(this.CarEffect.gameObject, false);
			}
			else
			{
				// The car id is used directly as the sprite name.
				this.CarImg.spriteName = carId;
			}
		}
	}

	public string PlayerId
	{
		get
		{
			return this.playerInfo._id;
		}
	}

	private void OnDeleteBtnClick()
	{
		new ConfirmDialogPopup
		{
			Msg = "您确定要删除好友:" + this.playerInfo.name + "吗?",
			OnOkClick = delegate
			{
				this.gameObject.transform.parent.SendMessage("ShowWaiting");
				RemoteClient.Instance.DeleteFriend(this.PlayerId, delegate(RemoteService.RemoteServiceResponseResult result)
				{
					// The waiting indicator is removed whatever the result. A failure shows no
					// message and keeps the row.
					this.gameObject.transform.parent.SendMessage("RemoveWaiting");
					if (result.IsSuccess)
					{
						MessageBox.PopupMessage("好友删除成功");
						this.gameObject.transform.parent.SendMessage("RemoveFriendOk", this.PlayerId);
					}
				});
			}
		}.Open();
	}
}
