/*
 * Decides whether the daily login reward can be claimed and, if so, shows a reward page whose
 * click fetches the reward from the server. Display returns true when another popup is already up
 * or the page was shown. It returns false after it has already run the callback.
 */
using Common;
using UnityEngine;
using fastJSON;

/// <summary>
/// PopupDailyReward.
/// </summary>
public class PopupDailyReward : MonoBehaviour
{
		public delegate void OnFetchFinish();
		public OnFetchFinish onFetchFinsh;
		void Start ()
		{
	
		}
	
		void Update ()
		{
	
		}

		/// <summary>
		/// 界面点击后关闭窗口
		/// </summary>
		void OnClick ()
		{
				OnOkBtnClick();
		}
		
		void OnOkBtnClick ()
		{
				Common.GlobalData.PopupOn = false;
				if(onFetchFinsh != null){
						onFetchFinsh();
				}
				GlobalUtils.DestroyGameObject (gameObject, true);
		}
		void OnEvaluateBtnClick(){
				Application.OpenURL(string.Format("http://{0}","www.baidu.com"));
		}
		/// <summary>
		/// 展示图片
		/// </summary>
		public static bool  Display (OnFetchFinish callback)
		{
		// With another popup open it returns true without calling the callback.
		if(Common.GlobalData.PopupOn)
			return true;
		
		string guide3 =  LocalConfigUtil.Instance.GetNode("guide","guide3");
		if(string.IsNullOrEmpty(guide3)){
				if(callback!= null){
						callback();
				}
				return false;
		}
		
				string lastRcivDailyRwdDay = GlobalData.Player.LastRcivDailyRwdDay;
				string nowDt = GlobalUtils.GetServerDateTime().ToString("yyyy-MM-dd");
				// A server date, formatted as yyyy-MM-dd, that equals the stored claim day means
				// the reward was already taken today.
				if(nowDt.Equals(lastRcivDailyRwdDay)){
						if(callback!= null){
							callback();
						}
						return false;
				}
				PopupPageInfo.Display("Texture/LoginRewardContent", delegate() {
						Waiting.Display();
						Common.RemoteClient.Instance.FetchDailyCashRwd(delegate(RemoteService.RemoteServiceResponseResult result) {
								Waiting.RemoveAll();
								if(callback!= null){
										callback();
								}
								if(result.IsSuccess){
										// Stored only on success, so after a failed fetch the page
										// shows again on the next Display.
										GlobalData.Player.LastRcivDailyRwdDay = nowDt;
										MessageBox.PopupMessage("领取成功");
								}else{
										MessageBox.PopupMessage(result.ErrorMessage);
								}
						});
				});
				
		return true;
		}
	
	
}
