/*
 * Startup screen for another platform build. The first Start in the process only schedules local
 * notifications; later Starts and clicks log in through PpClient. The trial button instead grants
 * a level-1 default car and fades to GamePage without logging in.
 */
using UnityEngine;

public class SnsPPEntry : MonoBehaviour {

	/// <summary>
	/// Static, so the flag lasts across scene reloads for the life of the process.
	/// </summary>
	static bool IsInited = false;


	void Start () {
		Common.GlobalData.IsOnTrail = false;
		Common.GlobalData.PLATFORM = Common.GlobalData.PlatformType.PlatformPP;
		Common.GlobalData.IsPlaying = false;
		if (!IsInited)
		{
			IsInited = true;
			//添加本地通知
			GlobalUtils.AddLocalNotification();
		}
		else
		{
			Common.PpClient.Instance.Login();
		}
	}

	void OnClick()
	{
		Common.PpClient.Instance.Login();
	}

	void OnTrailBtnClick()
	{
		Common.GlobalData.IsOnTrail = true;
		//初始化一辆车子
		string lastCarId = "CAR-6";
		Common.GlobalData.Player.lastCarId = lastCarId;
		DataObj.CarObj car = new DataObj.CarObj();
		car.carId = lastCarId;
		car.level = 1;
		car.oilLevel = 1;
		car.maxSpeedLevel = 1;
		car.accLevel = 1;
		Common.GlobalData.Player.cars[lastCarId] = car;
		
		LevelLoadFade.FadeAndLoadLevel("GamePage",0.5f);
	}

	void OnDestory()
	{
	}

}
