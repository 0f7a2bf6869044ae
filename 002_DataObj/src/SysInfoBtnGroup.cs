/*
 * Shows one of three buttons according to a status value and forwards clicks on the group to a
 * callback set by its owner. The Status setter indexes btns by position, so btns needs at least
 * three entries, in ReceiveCup, ReceiveTyre, SendCupBtn order.
 */
using UnityEngine;

public class SysInfoBtnGroup : MonoBehaviour
{

    public enum BtnStatus
    {
        ReceiveCup,
        ReceiveTyre,
        SendCupBtn
    }

    public delegate void OnBtnClick();

    public UIButton[] btns;

    /// <summary>
    /// Assigned by SysInfoComponent; while it is null, a click only logs.
    /// </summary>
    public OnBtnClick onBtnClick;

    private BtnStatus btnStatus;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public BtnStatus Status {
        set
        {
            btnStatus = value;
            // Each case shows one button and hides the other two; btns[i] follows the enum order.
            switch (btnStatus)
            {

				case BtnStatus.ReceiveCup:
                    NGUITools.SetActive(btns[0].gameObject, true);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, false);
                    break;

				case BtnStatus.ReceiveTyre:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, true);
                    NGUITools.SetActive(btns[2].gameObject, false);
					break;

				case BtnStatus.SendCupBtn:
                    NGUITools.SetActive(btns[0].gameObject, false);
                    NGUITools.SetActive(btns[1].gameObject, false);
                    NGUITools.SetActive(btns[2].gameObject, true);
                    break;
			}
        }
    }

    private void OnClick()
    {
        Debug.Log("group btn clicked");
        if (onBtnClick != null)
        {
            onBtnClick();
        }
    }
}
