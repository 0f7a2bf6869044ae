/*
 * One row of the PK list. Assigning PkInformation derives the row status, shows the opponent
 * whichever side the player was on, and binds the button click. Clicking an incoming challenge
 * asks for confirmation and opens car selection for that sender. Clicking a finished race tells
 * the parent panel to drop this row and then opens the result page. Clicks while waiting for the
 * friend do nothing.
 */
using UnityEngine;
using Common;
using DataObj;

public class PkInfoComponent : MonoBehaviour
{
    public enum PkStatus
    {
        Request,
        Complete,
        FriendNotStart
    };

    public UITexture PlayerTex;
    public UILabel PlayerNameLabel;
    public PkInfoBtnGroup BtnGroup;
    public UISprite PlayerDriverSprite;

    private PkStatus compPkStatus;
    private PkInfo info;
    public string Name
    {
        set
        {
            PlayerNameLabel.text = value;
        }
    }

    /// <summary>
    /// Starts a coroutine on this component that loads the image at the URL into PlayerTex.
    /// </summary>
    public string PlayerImg
    {
        set
        {
            StartCoroutine(GlobalUtils.FillUrlImg(PlayerTex, value));
        }
    }

    /// <summary>
    /// Setting the status also switches the button group to the matching button.
    /// </summary>
    public PkStatus CompPkStatus
    {
        get
        {
            return compPkStatus;
        }
        set
        {
            compPkStatus = value;
            switch (value)
            {
                case PkStatus.Complete:
                    BtnGroup.Status = PkInfoBtnGroup.PkStatus.ViewPkBtn;
                    break;
                case PkStatus.Request:
                    BtnGroup.Status = PkInfoBtnGroup.PkStatus.AcceptBtn;
                    break;
                case PkStatus.FriendNotStart:
                    BtnGroup.Status = PkInfoBtnGroup.PkStatus.ProcessStatus;
                    break;
            }
        }
    }

    /// <summary>
    /// Reads info, so it is valid only after PkInformation has been set.
    /// </summary>
    public int PkId
    {
        get
        {
            return info.Id;
        }
    }

    public PkInfo PkInformation
    {
        set
        {
            info = value;
            // A finished race takes precedence over who sent it. An unfinished race is a waiting
            // state when the player sent it and a challenge to accept otherwise.
            if (info.IsComplete)
            {
                CompPkStatus = PkStatus.Complete;
            }
            else if (info.IsSender)
            {
                CompPkStatus = PkStatus.FriendNotStart;
            }
            else
            {
                CompPkStatus = PkStatus.Request;
            }
            if (info.IsSender)
            {
                Name = info.Receiver.Name;
                PlayerImg = GlobalUtils.GetFriendImgUrlById(info.Receiver.UserId);
                PlayerDriverSprite.spriteName = GlobalUtils.GetDriverSpriteName(info.Receiver.DriverId, info.Receiver.CarId);
            }
            else
            {
                Name = info.Sender.Name;
                PlayerImg = GlobalUtils.GetFriendImgUrlById(info.Sender.UserId);
                PlayerDriverSprite.spriteName = GlobalUtils.GetDriverSpriteName(info.Sender.DriverId, info.Sender.CarId);
            }
            // The lambda reads CompPkStatus at click time, not when it is bound.
            BtnGroup.onBtnClick = new PkInfoBtnGroup.OnBtnClick(() =>
            {
                if (CompPkStatus == PkInfoComponent.PkStatus.Request)
                {
                    new ConfirmDialogPopup()
                    {
                        Msg = "您确定要接受" + info.Sender.Name + "的挑战吗?",
                        OnOkClick = () =>
                        {
                            //redirect to car selection page
                            NavigationPanel.Instance.DisplayCarSelectionPage(info.Sender.UserId);
                        }
                    }.Open();
                }
                else if (CompPkStatus == PkInfoComponent.PkStatus.Complete)
                {
                    // The panel removes the row before the result page replaces the list.
                    transform.parent.SendMessage("ItemHandlerDone", PkId);
                    NavigationPanel.Instance.DisplayPkInfoPage(info);
                }
            });
        }
    }

    void Start()
    {
    }
    void Update()
    {
    }
}
