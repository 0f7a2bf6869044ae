/*
 * Shows one of four PK buttons on a leaderboard row, depending on whether the row is the local
 * player and whether PK is open, and turns clicks into server calls or navigation. The owning row
 * sets PlayerId and Status; the Status setter picks the visible button, and OnClick reads Status
 * to decide what to do.
 */
using UnityEngine;
using Common;
using DataObj;

public class PKBtnGroup : MonoBehaviour
{

    public enum PKStatus {SelfOn, SelfOff, FriendOn, FriendOff}

    /// <summary>
    /// Indexed in PKStatus order: 0 SelfOn, 1 SelfOff, 2 FriendOn, 3 FriendOff; at least four
    /// entries are needed.
    /// </summary>
    public UIButton[] btns;
    private string playerId;
    private PKStatus _status;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public string PlayerId
    {
        get { return playerId; }
        set { playerId = value; }
    }

    public PKStatus Status
    {
        get { return _status; }
        set
        {
            _status = value;
            switch (value)
            {
                case PKStatus.SelfOn:
                    NGUITools.SetActive(btns[0].gameObject, true);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, false);
                    NGUITools.SetActive(btns[3].gameObject, false);
                    break;
                case PKStatus.SelfOff:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, true);
                    NGUITools.SetActive(btns[2].gameObject, false);
                    NGUITools.SetActive(btns[3].gameObject, false);
                    break;
                case PKStatus.FriendOn:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, true);
                    NGUITools.SetActive(btns[3].gameObject, false);
                    break;
                case PKStatus.FriendOff:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, false);
                    NGUITools.SetActive(btns[3].gameObject, true);
                    break;
                default: break;
            }
        }
    }

    /// <summary>
    /// Status changes before the server call, and the callback's result is not inspected, so the
    /// button stays in its new state whatever the server replies.
    /// </summary>
    public void OnClick()
    {
        if (Status.Equals(PKStatus.SelfOn))
        {
            new ConfirmDialogPopup()
            {
                Msg = "您确定要关闭接受PK吗?",
                OnOkClick = delegate
                {
                    Status = PKStatus.SelfOff;
                    // The waiting overlay is removed in the callback on both success and failure.
                    Waiting.Display();
                    RemoteClient.Instance.SetIsOpenPk(false, delegate(RemoteService.RemoteServiceResponseResult result)
                    {
                        Waiting.RemoveAll();
                    });
                }
            }.Open();
        }
        else if (Status.Equals(PKStatus.SelfOff))
        {
            // Reopening needs no confirmation and shows no waiting overlay, unlike closing.
            Status = PKStatus.SelfOn;
            RemoteClient.Instance.SetIsOpenPk(true, delegate(RemoteService.RemoteServiceResponseResult result)
            {
            });
        }
        else if (Status.Equals(PKStatus.FriendOn))
        {
            // FriendOn opens car selection against this row's player; a click in FriendOff does
            // nothing.
            NavigationPanel.Instance.DisplayCarSelectionPage(playerId);
        }
    }
}
