/*
 * World rank popup. Display instantiates it under the stretch root at zero scale and passes it to
 * DisplayGameObject. Choosing a player to challenge stores that player in GlobalData, opens car
 * selection and closes the popup. Closing runs the optional callback before destroying the popup.
 */
using RemoteService;
using Common;
using UnityEngine;
using DataObj;
using Debug = UnityEngine.Debug;

public class PopupWindowWorldRank : MonoBehaviour {

	public delegate void OnCloseCallback();
	public OnCloseCallback onCloseCallback;
	
	// Use this for initialization
	void Start () {
		UserGuide.DoGuide("worldRankPage");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnCloseBtnClick() {
		if(this.onCloseCallback != null) {
			this.onCloseCallback.Invoke();
		}
		
		GlobalUtils.DestroyGameObject(this.gameObject, true);
	}

	private void PkBtnClick(RankUserObj uInfo) {
		//点击PK按钮的响应
		GlobalData.RankPkUserInfo = uInfo;

		NavigationPanel.Instance.DisplayCarSelectionPage();
		this.OnCloseBtnClick();	
	}
	
	public static void Display() {
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("WorldRank/WorldRankPopup"));
		go.transform.parent = GlobalUtils.GetStretchGameObject().transform;
		go.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
		go.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		
		GlobalUtils.DisplayGameObject(go);
	}
}
