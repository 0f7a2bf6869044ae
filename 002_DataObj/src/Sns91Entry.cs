/*
 * Startup screen for one platform build. It clears the playing flag, shows the waiting indicator,
 * schedules local notifications, selects the platform, sets the gateway address, then initializes
 * MobclickAgent and Sns91Client.
 */
using UnityEngine;

public class Sns91Entry : MonoBehaviour {

	public UILabel MsgLabel;

	void Start () {
	
		Common.GlobalData.IsPlaying = false;
		Waiting.Display ();

		// 添加本地通知
		GlobalUtils.AddLocalNotification();

		// sns 初始化
		DisplayMsg("正在连接平台...");
		
		//平台标识设为91
		Common.GlobalData.PLATFORM = Common.GlobalData.PlatformType.Platform91;
		Common.RemoteClient.Instance.GateWayUrl = "http://gateway.example/carrush/service.php";
		MobclickAgent.InitUMeng("91");
		Sns91Client.Instance.Init ();
	}

	public void DisplayMsg(string msg)
	{
		MsgLabel.text = msg;
	}

	void OnDestory()
	{
	}

}
