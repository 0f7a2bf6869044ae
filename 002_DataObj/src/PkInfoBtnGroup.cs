/*
 * Holds three buttons, of which exactly one is shown as chosen by the Status setter, and forwards
 * any click on the group to onBtnClick.
 */
using UnityEngine;

public class PkInfoBtnGroup : MonoBehaviour
{
    public enum PkStatus
    {
        /// <summary>
        /// The values index btns, so the array needs at least three entries in this order: accept,
        /// view, in progress.
        /// </summary>
        AcceptBtn = 0,
        ViewPkBtn = 1,
        ProcessStatus = 2
    }

    public UIButton[] btns;
    public OnBtnClick onBtnClick;

    private PkStatus btnStatus;

    void Start()
    {
    }
    void Update()
    {
    }

    public PkStatus Status
    {
        set
        {
            btnStatus = value;
            switch (btnStatus)
            {
                case PkStatus.AcceptBtn:
                    NGUITools.SetActive(btns[0].gameObject, true);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, false);
                    break;
                case PkStatus.ViewPkBtn:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, true);
                    NGUITools.SetActive(btns[2].gameObject, false);
                    break;
                case PkStatus.ProcessStatus:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, true);
                    break;
            }
        }
    }

    /// <summary>
    /// A click is forwarded whichever button is showing, and the handler decides what to do from
    /// its own status.
    /// </summary>
    void OnClick()
    {
        Debug.Log("group btn clicked");
        if (onBtnClick != null)
        {
            onBtnClick();
        }
    }

    public delegate void OnBtnClick();
}
