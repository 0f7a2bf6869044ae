/*
 * Runs the settings popup. Awake lays out the platform-specific buttons. Start loads the music,
 * gift and PK switch states from local config, and only then attaches the change handlers. Each
 * handler saves the new index locally; gift and PK also send it to the server. The account-change,
 * platform and feedback buttons each dispatch on GlobalData.PLATFORM to that platform's login page
 * or SDK call.
 */
using UnityEngine;
using Common;
using RemoteService;
using PpSdk.PpApi;
using Debug = UnityEngine.Debug;
using AppStoreSDKServices;

public class PopupWindowSetting : MonoBehaviour {

	/// <summary>
	/// Three slots on one bottom row with the same y; the change-account button is moved to the
	/// center or right slot depending on which other buttons are shown.
	/// </summary>
	private readonly Vector3 bottomLeftPos = new Vector3(-179f, -206f, 0f);
	private readonly Vector3 bottomCenterPos = new Vector3(-2f, -206f, 0f);
	private readonly Vector3 bottomRightPos = new Vector3(176f, -206f, 0f);
	
	public SwitchButton MusicSwitch;
	public SwitchButton GiftSwitch;
	public SwitchButton PKSwitch;
	public UILabel IDLabel;
	
	public UIButton IssueFeedbackBtn;
	public UIButton Platform91Btn;
	
	public UIButton ChangeAccBtn;
	public UIButton PlatformPPCenterBtn;
	
	public Transform Bg;
	public Transform Offset;
	
	void Awake() {
		// Default, Tongbu and Qihoo360 get identical layouts. PlatformPP hides the change-account
		// button instead of moving it. Platforms not listed keep the scene's layout.
		switch (GlobalData.PLATFORM) {
		case GlobalData.PlatformType.Default:
			NGUITools.SetActive(this.IssueFeedbackBtn.gameObject, false);
			NGUITools.SetActive(this.Platform91Btn.gameObject, false);
			this.PlatformPPCenterBtn.gameObject.SetActive(false);
			this.ChangeAccBtn.gameObject.transform.localPosition = this.bottomCenterPos;
			break;
		case GlobalData.PlatformType.PlatformTongbu: {
			NGUITools.SetActive(this.IssueFeedbackBtn.gameObject, false);
			NGUITools.SetActive(this.Platform91Btn.gameObject, false);
			this.PlatformPPCenterBtn.gameObject.SetActive(false);
			this.ChangeAccBtn.gameObject.transform.localPosition = this.bottomCenterPos;
			break;
		}
		case GlobalData.PlatformType.Platform91: {
			NGUITools.SetActive(this.IssueFeedbackBtn.gameObject, true);
			NGUITools.SetActive(this.Platform91Btn.gameObject, true);
			this.PlatformPPCenterBtn.gameObject.SetActive(false);
			this.ChangeAccBtn.gameObject.transform.localPosition = this.bottomRightPos;
			break;
		}
		case GlobalData.PlatformType.PlatformPP: {
			NGUITools.SetActive(this.IssueFeedbackBtn.gameObject, false);
			NGUITools.SetActive(this.Platform91Btn.gameObject, false);
			this.PlatformPPCenterBtn.gameObject.SetActive(true);
			this.ChangeAccBtn.gameObject.SetActive(false);
			break;
		}
		case GlobalData.PlatformType.PlatformAppStore: {
			NGUITools.SetActive(this.IssueFeedbackBtn.gameObject, false);
			NGUITools.SetActive(this.Platform91Btn.gameObject, false);
			this.PlatformPPCenterBtn.gameObject.SetActive(false);
			this.ChangeAccBtn.gameObject.SetActive(true);
			this.ChangeAccBtn.gameObject.transform.localPosition = this.bottomCenterPos;
			break;
		}
		case GlobalData.PlatformType.PlatformChinaMobile:
		case GlobalData.PlatformType.PlatformMM:
			NGUITools.SetActive(this.IssueFeedbackBtn.gameObject, false);
			NGUITools.SetActive(this.Platform91Btn.gameObject, false);
			this.PlatformPPCenterBtn.gameObject.SetActive(false);
			// Without a player id the change-account button is hidden, and the background and
			// content offset are resized and moved instead.
			if(GlobalData.Player != null && !string.IsNullOrEmpty(GlobalData.Player._id)) {
				this.ChangeAccBtn.gameObject.SetActive(true);
				this.ChangeAccBtn.gameObject.transform.localPosition = this.bottomCenterPos;
			}
			else {
				this.ChangeAccBtn.gameObject.SetActive(false);
				Bg.localPosition = new Vector3(0f, 75f, 0f);
				Bg.localScale = new Vector3(560f, 400f, 1f);
				Offset.localPosition = new Vector3(0f, -70f, 0f);
			}
			break;
		case GlobalData.PlatformType.PlatformQihoo360:
			NGUITools.SetActive(this.IssueFeedbackBtn.gameObject, false);
			NGUITools.SetActive(this.Platform91Btn.gameObject, false);
			this.PlatformPPCenterBtn.gameObject.SetActive(false);
			this.ChangeAccBtn.gameObject.transform.localPosition = this.bottomCenterPos;
			break;
		}
	}

	// Use this for initialization
	void Start () {
		// The handlers are attached only after the saved values are applied, so any change
		// notification raised while restoring does not reach them.
		MusicSwitch.SetSelectedValue(GlobalUtils.GetSwitchValue(LocalConfigUtil.Instance.MusicSetting));
		
		GiftSwitch.SetSelectedValue(GlobalUtils.GetSwitchValue(LocalConfigUtil.Instance.EnergySetting));
		
		PKSwitch.SetSelectedValue(GlobalUtils.GetSwitchValue(LocalConfigUtil.Instance.PKSetting));
		
		MusicSwitch.onStageChange = OnMusicSwitchChange;
		GiftSwitch.onStageChange = OnGiftSwitchChange;
		PKSwitch.onStageChange = OnPKSwitchChange;
		
		// Same player id check as in Awake; with no id the label is blanked.
		if(GlobalData.Player != null && !string.IsNullOrEmpty(GlobalData.Player._id)) {
			IDLabel.text = "ID: " + GlobalData.Player._id;
		}
		else {
			this.IDLabel.text = string.Empty;
		}
	}
	
	private int forDebug;
	/// <summary>
	/// Every call counts toward the debug switch. The counter is never reset, so the eleventh music
	/// toggle in this popup's life is the first to turn remote debug mode on, and each later toggle
	/// sets it again.
	/// </summary>
	void OnMusicSwitchChange(int idx) {
		forDebug++;
		if(forDebug > 10) {
			Debug.Log("!!!!WARN!!!! debug模式已打开");
			RemoteServiceManager.Instance.DebugMode = true;
		}
		
		Debug.Log("OnMusicSwitchChange idx is: " + idx);
		LocalConfigUtil.Instance.MusicSetting = idx.ToString();
		// Index 0 mutes by pausing audio and setting volume to zero; any other index restores full
		// volume.
		if(idx.ToString().Equals("0")) {
			AudioListener.pause = true;
			AudioListener.volume = 0f;
		}
		else {
			AudioListener.pause = false;
			AudioListener.volume = 1f;
		}
	}
	
	void OnGiftSwitchChange(int idx) {
		// The local setting is saved before the server call and is not reverted when the server
		// reports a failure; the error is only shown.
		LocalConfigUtil.Instance.EnergySetting = idx.ToString();
		Debug.Log("OnGiftSwitchChange idx is: " + idx);
		
		//传进来值1或0 设置后台 指定什么值意味着提供能量
		RemoteClient.Instance.SetIsOpenEnergy(idx == 1, delegate(RemoteServiceResponseResult result) {
			if(!result.IsSuccess) {
				MessageBox.PopupMessage(result.ErrorMessage);
			}
		});
	}
	
	//false 忽略PK， true 可以被PK
	void OnPKSwitchChange(int idx) {
		LocalConfigUtil.Instance.PKSetting = idx.ToString();
		// Index 1 allows being challenged; a failed reply is shown as with the gift switch.
		RemoteClient.Instance.SetIsOpenPk(idx == 1, delegate(RemoteServiceResponseResult result) {
			if(!result.IsSuccess) {
				MessageBox.PopupMessage(result.ErrorMessage);
			}
		});
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnAccChangeClick() {
		// Tongbu does nothing here. PlatformPP has no case, matching the button Awake hides for
		// it.
		switch(GlobalData.PLATFORM) {
		case GlobalData.PlatformType.Default: {
			NavigationPanel.Instance.DisplayLoginPage();
			break;
		}
		case GlobalData.PlatformType.PlatformTongbu: {
			break;
		}
		case GlobalData.PlatformType.Platform91:{
			Sns91Client.Instance.Logout(false);
			break;
		}
		case GlobalData.PlatformType.PlatformAppStore:{
			NavigationPanel.Instance.DisplayLoginPage();
			break;
		}
		case GlobalData.PlatformType.PlatformChinaMobile:
		case GlobalData.PlatformType.PlatformMM: {
			// Falls back to loading the Login scene with a 0.3 second fade when no navigation
			// panel instance exists.
			if(NavigationPanel.Instance != null) {
				NavigationPanel.Instance.DisplayLoginPage();
			}
			else {
				LevelLoadFade.FadeAndLoadLevel("Login", 0.3f);
			}
			break;
		}
		case GlobalData.PlatformType.PlatformQihoo360: {
			// The entry scene is loaded in the callback whatever the result holds.
			Qihoo360Api.Instance.SwitchAccount(true, delegate(Qihoo360Api.QihooApiResult result) {
				LevelLoadFade.FadeAndLoadLevel("EntryAndroid360", 0.3f);
			});
			break;
		}
		}
	}
	
	public void OnPlatformBtnClick() {
		// Only 91 and PP have actions, matching the buttons Awake shows for those platforms.
		switch(GlobalData.PLATFORM) {
		case GlobalData.PlatformType.Default: {
			break;
		}
		case GlobalData.PlatformType.Platform91: {
			// The waiting overlay is shown before entering the SDK and is not removed here.
			Waiting.Display();
			Sns91Client.Instance.Enter91Platform();
			break;
		}
		case GlobalData.PlatformType.PlatformPP:{
			PpApi.Api.ShowCenterViewByRight();
			break;
		}
		}
	}
	
	public void OnIssueFeedback() {
		// Only the 91 platform sends feedback, the one platform where Awake shows the feedback
		// button.
		switch(GlobalData.PLATFORM) {
		case GlobalData.PlatformType.Default: {
			break;
		}
		case GlobalData.PlatformType.Platform91: {
			Waiting.Display();
			Sns91Client.Instance.SendUserFeedBack();
			break;
		}
		}
	}
	
	public void OnClose () {
		GameObject.Destroy(this.gameObject);
	}
}
