/*
 * Shows an enabled or disabled request-cup button on a friend's row and, after a confirmed click,
 * asks the server to request a cup from that friend. btns[0] is the enabled button and btns[1] the
 * disabled one.
 */
using UnityEngine;
using Common;

public class RequestCupBtnGroup : MonoBehaviour
{
    public enum BtnStatus { Enable, Disable }

    public UIButton[] btns;
    private string playerId;
    private BtnStatus _status;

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

    public BtnStatus Status
    {
        get { return _status; }
        set
        {
            _status = value;
            switch (value)
            {
                case BtnStatus.Enable:
                    NGUITools.SetActive(btns[0].gameObject, true);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    break;
                case BtnStatus.Disable:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, true);
                    break;
                default: break;
            }
        }
    }

    /// <summary>
    /// Only the Enable state reacts. After confirmation the button is disabled before the request
    /// is sent, and it stays disabled even if the request fails; the callback removes the waiting
    /// overlay and shows either a success message or the server's error message.
    /// </summary>
    void OnClick()
    {
        if (Status.Equals(BtnStatus.Enable))
        {
            new ConfirmDialogPopup()
            {
                Msg = "您现在还有" + GlobalData.Player.QuotaRequestCash + "次请求机会，确定向 " + GlobalUtils.GetFriendNameById(playerId) + "请求奖杯吗?",
                OnOkClick = delegate
                {
                    Waiting.Display();
                    Status = BtnStatus.Disable;
                    RemoteClient.Instance.RequestCash(playerId, delegate(RemoteService.RemoteServiceResponseResult result)
                    {
                        Waiting.RemoveAll();
                        MessageBox.PopupMessage(result.IsSuccess ? "已经发送请求!" : result.ErrorMessage);
                    });
                }
            }.Open();
        }
    }


}
