/*
 * Shows one of five tyre buttons on a leaderboard row and turns clicks into server calls: opening
 * or closing the player's own tyre receiving, or giving a tyre to a friend. The owning row sets
 * PlayerId and Status; the Status setter picks the visible button, and OnClick branches on the
 * stored Status.
 */
using DataObj;
using UnityEngine;
using Common;

public class TyreBtnGroup : MonoBehaviour
{
    public enum TyreStatus { SelfOn, SelfOff, FriendOn, FriendOff, AlreadySent }

    /// <summary>
    /// Indexed in TyreStatus order: 0 SelfOn, 1 SelfOff, 2 FriendOn, 3 FriendOff, 4 AlreadySent;
    /// five entries are needed.
    /// </summary>
    public UIButton[] btns;
    private string playerId;
    private TyreStatus _status;

    // Use this for initialization
    void Start()
    {

    }


    public string PlayerId
    {
        get { return playerId; }
        set { playerId = value; }
    }

    public TyreStatus Status
    {
        get { return _status; }
        set
        {
            _status = value;
            // Each of the five states leaves exactly one button active; there is no default
            // branch, so a value outside the enum only updates _status.
            switch (value)
            {
                case TyreStatus.SelfOn:
                    NGUITools.SetActive(btns[0].gameObject, true);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, false);
                    NGUITools.SetActive(btns[3].gameObject, false);
                    NGUITools.SetActive(btns[4].gameObject, false);
                    break;
                case TyreStatus.SelfOff:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, true);
                    NGUITools.SetActive(btns[2].gameObject, false);
                    NGUITools.SetActive(btns[3].gameObject, false);
                    NGUITools.SetActive(btns[4].gameObject, false);
                    break;
                case TyreStatus.FriendOn:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, true);
                    NGUITools.SetActive(btns[3].gameObject, false);
                    NGUITools.SetActive(btns[4].gameObject, false);
                    break;
                case TyreStatus.FriendOff:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, false);
                    NGUITools.SetActive(btns[3].gameObject, true);
                    NGUITools.SetActive(btns[4].gameObject, false);
                    break;
                case TyreStatus.AlreadySent:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, false);
                    NGUITools.SetActive(btns[3].gameObject, false);
                    NGUITools.SetActive(btns[4].gameObject, true);
                    break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Clicks in FriendOff and AlreadySent do nothing. Each change is applied to Status before its
    /// server call, and the reply is never used to change it back.
    /// </summary>
    public void OnClick()
    {
        if (Status.Equals(TyreStatus.SelfOn))
        {
            new ConfirmDialogPopup()
            {
                Msg = "您确定要关闭接受轮胎吗?",
                OnOkClick = delegate
                {
                    Status = TyreStatus.SelfOff;
                    Waiting.Display();
                    RemoteClient.Instance.SetIsOpenEnergy(false, delegate(RemoteService.RemoteServiceResponseResult result)
                    {
                        // Closing waits behind an overlay, which the callback removes whatever the
                        // result.
                        Waiting.RemoveAll();
                    });
                }
            }.Open();
        }
        else if (Status.Equals(TyreStatus.SelfOff))
        {
            // Reopening skips the confirmation and waiting overlay that closing uses.
            Status = TyreStatus.SelfOn;
            RemoteClient.Instance.SetIsOpenEnergy(true, delegate(RemoteService.RemoteServiceResponseResult result)
            {
            });
        }
        else if (Status.Equals(TyreStatus.FriendOn))
        {
            // The message shows the remaining QuotaGiveEnergy and the friend's name, looked up
            // from PlayerId.
            new ConfirmDialogPopup()
            {
                Msg = "您还有" + GlobalData.Player.QuotaGiveEnergy + "次赠送机会，\n确定要给好友" + GlobalUtils.GetFriendNameById(playerId) + "赠送轮胎吗?",
                OnOkClick = delegate
                {
                    // Marking the row as sent first means further clicks do nothing while the
                    // request is in flight; the callback removes the overlay and reports either
                    // success or the server's error.
                    Status = TyreStatus.AlreadySent;
                    Waiting.Display();
                    RemoteClient.Instance.GiveEnergy(playerId, delegate(RemoteService.RemoteServiceResponseResult result)
                    {
                        Waiting.RemoveAll();
                        MessageBox.PopupMessage(result.IsSuccess ? "赠送成功!" : result.ErrorMessage);
                    });
                }
            }.Open();
        }
    }
}
