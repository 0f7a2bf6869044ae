/*
 * Shows one system message title and opens its detail popup when the view button is clicked.
 */
using UnityEngine;

public class SystemNoticeComponent : MonoBehaviour {

    public UILabel LabelTitle;

    private DataObj.SystemMsgObj _msgInfo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public DataObj.SystemMsgObj MsgInfo
    {
        get { return _msgInfo; }
        // Setting the message refreshes the title at once, so LabelTitle must already be wired.
        set { _msgInfo = value; RefreshVal(); }
    }

    private void RefreshVal()
    {
        LabelTitle.text = _msgInfo.msgTitle;
    }

    private void OnViewDetailBtnClick()
    {
		PopupWindowSysNotice.Display(MsgInfo);
    }
}
