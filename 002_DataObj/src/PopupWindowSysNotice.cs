/*
 * Shows the newest system notice once. DisplayLast asks the server for messages. If the first
 * message's id differs from the one saved locally, it saves the new id and opens the notice popup.
 * GlobalData.PopupOn blocks another request while a notice is open, and the close button clears
 * it.
 */
using Common;
using RemoteService;
using DataObj;
using UnityEngine;

public class PopupWindowSysNotice : MonoBehaviour {
	public UILabel LabelTitle;
	public UILabel LabelContent;
	
	private SystemMsgObj _msgInfo;
	public SystemMsgObj MsgInfo {
		get {
			return this._msgInfo;
		}
		set {
			// Assigning MsgInfo fills the labels at once, so the labels must already be wired;
			// Display assigns it right after instantiating.
			this._msgInfo = value;
			this.RefreshVal();
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void RefreshVal() {
		this.LabelTitle.text = this.MsgInfo.msgTitle;
		this.LabelContent.text = this.MsgInfo.msgContent;
		UIPanel panel = this.GetComponent<UIPanel>();
		panel.Refresh();
	}

	private void OnCloseBtnClick() {
		GlobalData.PopupOn = false;
		this.LabelTitle.text = string.Empty;
		this.LabelContent.text = string.Empty;
		GlobalUtils.DestroyGameObject(this.gameObject, true);
	}
	
	public static void DisplayLast() {
		if(GlobalData.PopupOn) {
			return;
		}
		if(!GlobalData.NeedDisplayNotice) {
			return;
		}
		
		//显示公告
		RemoteClient.Instance.GetSystemMessage(5, delegate(RemoteServiceResponseResult result) {
			// Cleared even when the list is empty or the id is unchanged, so later calls return
			// early until something sets the flag again.
			GlobalData.NeedDisplayNotice = false;
			
			if(GlobalData.SystemMsgList.Count <= 0) {
				return;
			}
			//判断
			string OldNoticeId = LocalConfigUtil.Instance.GetConfigValue("noticeId");
			SystemMsgObj newMsg = GlobalData.SystemMsgList[0];
			string newMsgId = newMsg.msgId.ToString();
			// A matching stored id means this notice was already shown, so nothing opens.
			if(OldNoticeId == newMsgId) {
				return;
			}
			LocalConfigUtil.Instance.SetConfigValue("noticeId", newMsgId);
			
			PopupWindowSysNotice.Display(GlobalData.SystemMsgList[0]);
		});
	}
	
	public static void Display(SystemMsgObj msgObj) {
		if(msgObj == null) {
			return;
		}
		UnityEngine.GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("PopupWindow/NoticePopup"));
		go.transform.parent = GlobalUtils.GetStretchGameObject().transform;
		go.transform.localPosition = Constants.POPUP_WINDOW_CENTER3;
		go.transform.localScale = Vector3.one;
		
		//赋值
		PopupWindowSysNotice instance = go.GetComponent<PopupWindowSysNotice>();
		instance.MsgInfo = msgObj;
		
		GlobalData.PopupOn = true;
	}
}
