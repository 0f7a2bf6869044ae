/*
 * Runs the main menu. It swaps one content page at a time under ContentPanel, opens popup windows,
 * and moves a highlight behind the selected tab button. It also keeps badge counts on the tab
 * buttons in step with GlobalData. Each tab method sets which shared panels show and picks the
 * background type. If its page is not already current, it clears the previous page and the tracked
 * popups through ClearGameObject, then builds or reuses its own page. currentContentGo and
 * popupList are the state that ClearGameObject tears down. Other scripts reach the panel through
 * the static Instance, which is set in Start.
 */
using UnityEngine;
using DataObj;
using Common;
using System.Collections.Generic;
using System.Linq;

public class NavigationPanel : MonoBehaviour
{
	/// <summary>
	/// Hidden while the race activity or world rank popup is open, and shown again by that popup's
	/// close callback.
	/// </summary>
	public Transform ParentOffset;

	public GameObject ContentPanel;  // main content to be swapped for content pages
	
	public GameObject FullScreenPanel; // a panel for blocking touch events

	public TitlePanel titlePanel;  // title panel for cup, coin, etc
	
	public GameObject carShowPanel; 
	
	public GameObject otherPanel;
	
	public UILabel carInfoLabel;
	
	public GameObject GoHome;
	
	/// <summary>
	/// The page now shown under ContentPanel; ClearGameObject destroys it and sets this back to
	/// null.
	/// </summary>
	private GameObject currentContentGo;
	
	/// <summary>
	/// Popups that ClearGameObject destroys on the next page change. Windows parented to
	/// FullScreenPanel are not added here.
	/// </summary>
	private BetterList<GameObject> popupList = new BetterList<GameObject>();
	
	/// <summary>
	/// Holds the current selection highlight; DisplaySelectedBg shrinks and destroys the entries
	/// here before adding the new one.
	/// </summary>
	private BetterList<TweenScale> bgList = new BetterList<TweenScale>();
	
	/// <summary>
	/// Cached page instances. A page destroyed by ClearGameObject compares equal to null under
	/// Unity's overloaded equality, so the matching Display method instantiates it again from
	/// Resources.
	/// </summary>
	private GameObject MainPage;
	
	private GameObject CarSelectionPage;
	
	private GameObject StorePage;
	
	private GameObject DriverPage;
	
	private GameObject InformationPage;
	
	private GameObject FriendsPage;
	
	private GameObject PK1v1Page;
	
	private GameObject RaceActivity;
	
	public BG BackgroundImg;
	
	/// <summary>
	/// Backing field of Instance; it holds the last NavigationPanel to run Start.
	/// </summary>
	private static NavigationPanel navigation;
	
	public UIButton pkBtn;
	
	public UIButton storeBtn;
	
	public UIButton selectCarBtn;
	
	public UIButton driverBtn;
	
	public UIButton infoBtn;
	
	public UIButton friendBtn;
	
	public UIButton activityBtn;

	/// <summary>
	/// Pages that Start can open first; set DefaultPage before the scene loads to choose one.
	/// </summary>
	public enum Pages
	{
		MainPage = 0,
		StorePage = 1,
		CarSelectionPage = 2
	}
	
	/// <summary>
	/// Static, so it outlives the scene and is read by the next NavigationPanel's Start.
	/// </summary>
	public static Pages DefaultPage = Pages.MainPage;
	
	private GameObject currentBg;

	/// <summary>
	/// Shows or hides the activity button from the server config flag. When the config or the key
	/// is missing, the button keeps its state from the scene.
	/// </summary>
	private void InitBtnSwitch()
	{
		if(Common.GlobalData.Player.SystemConf != null &&
		   Common.GlobalData.Player.SystemConf.Contains("isActivityOn"))
		{
			bool isActivityOn = Common.GlobalData.Player.SystemConf.GetValue<bool>("isActivityOn");
			activityBtn.gameObject.SetActive(isActivityOn);
		}
	}

	/// <summary>
	/// Instance is set before the player check. With no logged-in player the method leaves for the
	/// Login scene before any page or refresh reads GlobalData.Player. Otherwise it opens
	/// DefaultPage, fills the money labels, requests gift and PK lists for the info badge and sets
	/// the friend badge.
	/// </summary>
	private void Start()
	{	
		NGUITools.MakePixelPerfect(transform);
		
		InitBtnSwitch();
		GlobalData.ClearStatus();
		navigation = this;
		if (GlobalData.Player == null) {
			// back to login page
			LevelLoadFade.FadeAndLoadLevel("Login");
			return;
		}

		switch (DefaultPage) {
		case Pages.MainPage:
			DisplayMainPage();
			break;
		case Pages.StorePage:
			DisplayStorePage();
			break;
		case Pages.CarSelectionPage:
			DisplayCarSelectionPage();
			break;
		}
		
		RefreshMoney();
		RefreshAllInfoTips(true);
		RefreshFriendRequest();
	}
	
	/// <summary>
	/// Frees assets that are no longer referenced as soon as the panel is created.
	/// </summary>
	private void Awake()
	{
		Resources.UnloadUnusedAssets();
	}

	void Update()
	{
		// In Unity, Escape also reports the Android back button, so either one opens the quit
		// confirmation.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			QuitConfirm.Instance.PopupQuitConfirm();
		}
	}
	
	/// <summary>
	/// Runs on every DisplayMainPage. When UserGuide.DoGuide returns false, the daily reward popup
	/// opens, and once its fetch finishes the last system notice is shown after it.
	/// </summary>
	private void InitPopupWindow()
	{
		bool noGuide = UserGuide.DoGuide("guide1");
		if(!noGuide)   // when guide, hide daily reward panel
		{
			PopupDailyReward.Display(new PopupDailyReward.OnFetchFinish(delegate() {
				PopupWindowSysNotice.DisplayLast();
			}));
		}
	}
	
	/// <summary>
	/// Null until a NavigationPanel has run Start.
	/// </summary>
	public static NavigationPanel Instance
	{
		get { return navigation; }
	}
	
	/// <summary>
	/// Creates a new highlight as a sibling of the button, at the button's local position, and
	/// bounces it from scale 130 down to 115 over 0.4 seconds. Each older highlight in bgList plays
	/// back from 115 up to 130 over 0.2 seconds and is destroyed when its tween finishes, so only
	/// the new one stays. Called by the car selection, store, driver, information, friends and PK
	/// tab methods.
	/// </summary>
	private void DisplaySelectedBg(GameObject targetGo)
	{
		GameObject bgGo = Instantiate(Resources.Load("Navigation/SelectedBGPrefab")) as GameObject;
		TweenScale tweenScale = bgGo.AddComponent<TweenScale>();
		tweenScale.method = UITweener.Method.BounceIn;
		tweenScale.from = new Vector3(130, 130, 1);
		tweenScale.to = new Vector3(115, 115, 1);
		tweenScale.duration = 0.4f;
		
		bgGo.transform.parent = targetGo.transform.parent;
		bgGo.transform.localPosition = targetGo.transform.localPosition;
		
		tweenScale.enabled = true;
		
		foreach(TweenScale tmpScale in bgList)     // set previous selected off
		{
			tmpScale.from = new Vector3(115, 115, 1);
			tmpScale.to = new Vector3(130, 130, 1);
			tmpScale.duration = 0.2f;
			tmpScale.enabled = true;
			
			bgList.Remove(tmpScale);

			tmpScale.onFinished = delegate(UITweener tween) {
				Destroy(tmpScale.gameObject);
			};
		}
		
		bgList.Add(tweenScale);

		// Unloads assets and forces a garbage collection after each highlight change.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Hides the home button and shows every shared panel, including the car info label. When the
	/// main page is already current, only the popups, panel visibility and background are
	/// refreshed. Otherwise the old page is cleared and the main page is built or reused.
	/// </summary>
	public void DisplayMainPage()
	{
		InitPopupWindow();
		
		GoHome.SetActive(false);
		
		// Together with the reset at the end, time scale always ends at 1, so a game paused before
		// coming home runs again.
		Time.timeScale = 0f;
		NGUITools.SetActive(titlePanel.gameObject, true);
		NGUITools.SetActive(carShowPanel, true);
		NGUITools.SetActive(otherPanel, true);
		NGUITools.SetActive(carInfoLabel.gameObject, true);
		
		BackgroundImg.TypeOfBg = BG.BGType.BgNormal;
		
		// IsCurrContentEqual returns false when nothing is current, so the first call builds the
		// page even though both references are null.
		if(!IsCurrContentEqual(MainPage))
		{
			ClearGameObject();
			if(MainPage == null)
			{ 
				MainPage = Instantiate(Resources.Load("MainPage/MainpagePrefab")) as GameObject;
				MainPage.transform.parent = ContentPanel.transform;
				MainPage.transform.localScale = Vector3.one;
			}
			
			currentContentGo = MainPage;
			
			MakePixelPerfect();
		}
		
		Time.timeScale = 1f;
	}

	public void DisplayCarSelectionPage()
	{
		DisplayCarSelectionPage(null);
	}

	/// <summary>
	/// Fires the car selection event and covers the build with the Waiting overlay. Unlike the
	/// other tabs, only the title panel stays visible. pkPlayerId is stored only when the page is
	/// newly instantiated; if the page is current or already cached, the argument is ignored.
	/// </summary>
	public void DisplayCarSelectionPage(string pkPlayerId)
	{
		GoHome.SetActive(true);
		
		GlobalEvent.Instance.Dispatch("enter_car_selection");
		
		Time.timeScale = 0f; // reset time scale, for changing to main panel when pause
		
		Waiting.Display();
		NGUITools.SetActive(titlePanel.gameObject, true);
		NGUITools.SetActive(carShowPanel, false);
		NGUITools.SetActive(otherPanel, false);
		NGUITools.SetActive(carInfoLabel.gameObject, false);
		
		BackgroundImg.TypeOfBg = BG.BGType.BgSelectCar;
		
		DisplaySelectedBg(selectCarBtn.gameObject);
		
		if(!IsCurrContentEqual(CarSelectionPage))
		{
			ClearGameObject();
			if(CarSelectionPage == null)
			{
				// Kept inactive while it is parented and PkFriendId is set, and activated only
				// afterwards.
				CarSelectionPage = Instantiate(Resources.Load("CarSelectionPage/CarSelectionPrefab")) as GameObject;
		        NGUITools.SetActive(CarSelectionPage, false);
				CarSelectionPage.transform.parent = ContentPanel.transform;
				CarSelectionPage.transform.localScale = Vector3.one;
				
				if(!string.IsNullOrEmpty(pkPlayerId))
				{
					GlobalData.PkFriendId = pkPlayerId;
				}
				
				NGUITools.SetActive(CarSelectionPage, true);
			}
			
			currentContentGo = CarSelectionPage;
		}
		
		// Removes the Waiting overlay shown above before time resumes.
		Waiting.RemoveAll();
		Time.timeScale = 1f; // reset time scale
	}

	/// <summary>
	/// Same flow as the main page, but the home button is shown, the car info label is hidden and
	/// the store tab is highlighted.
	/// </summary>
	public void DisplayStorePage()
	{
		GoHome.SetActive(true);
		
		Time.timeScale = 0f; // reset time scale, for changing to main panel when pause
		
		NGUITools.SetActive(titlePanel.gameObject, true);
		NGUITools.SetActive(carShowPanel, true);
		NGUITools.SetActive(otherPanel, true);
		NGUITools.SetActive(carInfoLabel.gameObject, false);
		
		BackgroundImg.TypeOfBg = BG.BGType.BgNormal;
		
		DisplaySelectedBg(storeBtn.gameObject);
		
		if(!IsCurrContentEqual(StorePage))
		{
			ClearGameObject();
			if(StorePage == null)
			{
				StorePage = Instantiate(Resources.Load("Store/StorePrefab")) as GameObject;
				StorePage.transform.parent = ContentPanel.transform;
				StorePage.transform.localScale = Vector3.one;
			}
			
			currentContentGo = StorePage;
			
			MakePixelPerfect();
		}
		
		Time.timeScale = 1f; // reset time scale
	}

	/// <summary>
	/// Makes only this panel pixel perfect, not ContentPanel. It also opens the payment activity
	/// panel on every call, even when the driver page is already current.
	/// </summary>
	public void DisplayDriverPage()
	{
		GoHome.SetActive(true);
		
		Time.timeScale = 0f; // reset time scale, for changing to main panel when pause

		NGUITools.SetActive(titlePanel.gameObject, true);
		NGUITools.SetActive(carShowPanel, true);
		NGUITools.SetActive(otherPanel, true);
		NGUITools.SetActive(carInfoLabel.gameObject, true);
		
		BackgroundImg.TypeOfBg = BG.BGType.BgNormal;

		DisplaySelectedBg(driverBtn.gameObject);
		
		if(!IsCurrContentEqual(DriverPage))
		{
			ClearGameObject();
			if (DriverPage == null)
			{
				DriverPage = Instantiate(Resources.Load("Driver/DriverPrefab")) as GameObject;
				DriverPage.transform.parent = ContentPanel.transform;
				DriverPage.transform.localScale = Vector3.one;
			}
			
			currentContentGo = DriverPage;
			
			NGUITools.MakePixelPerfect(transform);
		}
		
		Time.timeScale = 1f; // reset time scale
		
		PaymentActivityPanel.Display();
	}

	/// <summary>
	/// Same flow as the store page, but the car info label is shown and the information tab is
	/// highlighted.
	/// </summary>
	public void DisplayInformationPage()
	{
		GoHome.SetActive(true);
		
		Time.timeScale = 0f; // reset time scale, for changing to main panel when pause

		NGUITools.SetActive(titlePanel.gameObject, true);
		NGUITools.SetActive(carShowPanel, true);
		NGUITools.SetActive(otherPanel, true);
		NGUITools.SetActive(carInfoLabel.gameObject, true);
		
		BackgroundImg.TypeOfBg = BG.BGType.BgNormal;

		DisplaySelectedBg(infoBtn.gameObject);

		if(!IsCurrContentEqual(InformationPage))
		{
			ClearGameObject();
			if (InformationPage == null)
			{ 
				InformationPage = Instantiate(Resources.Load("Information/InformationPrefab")) as GameObject;
				InformationPage.transform.parent = ContentPanel.transform;
				InformationPage.transform.localScale = Vector3.one;
			}

			currentContentGo = InformationPage;
			MakePixelPerfect();
		}
		
		Time.timeScale = 1f; // reset time scale
	}
	
	/// <summary>
	/// Opens a new race activity window under the stretch root on each call and hides ParentOffset
	/// until the window's close callback runs. The window is tracked in popupList for the next
	/// ClearGameObject. Unlike most popups it is not passed to GlobalUtils.DisplayGameObject and
	/// starts at full scale.
	/// </summary>
	public void DisplayActivityPage()
	{
		GoHome.SetActive(true);
		
		ParentOffset.gameObject.SetActive(false);

		GameObject raceActivityGo = Instantiate(Resources.Load("RaceActivity/RaceActivity")) as GameObject;

		raceActivityGo.transform.parent = GlobalUtils.GetStretchGameObject().transform;
		raceActivityGo.transform.localScale = Vector3.one;
		raceActivityGo.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;

		RaceActivityMainPage raceActivityMainPage = raceActivityGo.GetComponent<RaceActivityMainPage>();
		raceActivityMainPage.onCloseCallback = delegate() {
			ParentOffset.gameObject.SetActive(true);
		};
		
		popupList.Add(raceActivityGo);
	}
	
	/// <summary>
	/// Delegates to UserInfoPage with ContentPanel as the parent; nothing is tracked here.
	/// </summary>
	public void DisplayUserInfoPage()
	{
		UserInfoPage.Display(ContentPanel.transform);
	}
	
	/// <summary>
	/// Works like the race activity window but is scaled in through DisplayGameObject, and it
	/// leaves the home button unchanged.
	/// </summary>
	public void DisplayWorldRankWindow()
	{
		ParentOffset.gameObject.SetActive(false);
		
		GameObject worldRankPopup = Instantiate(Resources.Load("WorldRank/WorldRankPopup")) as GameObject;
		worldRankPopup.transform.parent = GlobalUtils.GetStretchGameObject().transform;
		worldRankPopup.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
		// Starts at zero scale, for DisplayGameObject to scale it in.
		worldRankPopup.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		
		PopupWindowWorldRank handler = worldRankPopup.GetComponent<PopupWindowWorldRank>();
		handler.onCloseCallback = delegate() {
			ParentOffset.gameObject.SetActive(true);
		};
		
		GlobalUtils.DisplayGameObject(worldRankPopup);
		
		popupList.Add(worldRankPopup);
	}

	/// <summary>
	/// Same panel setup as the driver page but without any time scale change; the friends tab is
	/// highlighted.
	/// </summary>
	public void DisplayFriendsPage()
	{
		GoHome.SetActive(true);
		
		NGUITools.SetActive(titlePanel.gameObject, true);
		NGUITools.SetActive(carShowPanel, true);
		NGUITools.SetActive(otherPanel, true);
		NGUITools.SetActive(carInfoLabel.gameObject, true);
		BackgroundImg.TypeOfBg = BG.BGType.BgNormal;
		
		DisplaySelectedBg(friendBtn.gameObject);
		
		if(!IsCurrContentEqual(FriendsPage))
		{
			ClearGameObject();
			if(FriendsPage == null)
			{
				FriendsPage = Instantiate(Resources.Load("Friends/FriendsPrefab")) as GameObject;
				FriendsPage.transform.parent = ContentPanel.transform;
				FriendsPage.transform.localScale = Vector3.one;
			}
			
			currentContentGo = FriendsPage;
			
			MakePixelPerfect();
		}		
	}

	/// <summary>
	/// Leaves the home button and time scale as they are and highlights the PK tab.
	/// </summary>
	public void DisplayPk1v1Page()
	{
		NGUITools.SetActive(titlePanel.gameObject, true);
		NGUITools.SetActive(carShowPanel, true);
		NGUITools.SetActive(otherPanel, true);
		NGUITools.SetActive(carInfoLabel.gameObject, true);
		
		BackgroundImg.TypeOfBg = BG.BGType.BgNormal;
		
		DisplaySelectedBg(pkBtn.gameObject);
		
		if(!IsCurrContentEqual(PK1v1Page))
		{
			ClearGameObject();
			if (PK1v1Page == null)
			{
				PK1v1Page = Instantiate(Resources.Load("PKInfoPage/PkInfoPagePrefab")) as GameObject;
				PK1v1Page.transform.parent = ContentPanel.transform;
				PK1v1Page.transform.localScale = Vector3.one;
			}
			
			currentContentGo = PK1v1Page;
			
			MakePixelPerfect();
		}
	}

	/// <summary>
	/// Clears the page and popups before the fade to the GamePage scene.
	/// </summary>
	public void DisplayLoadingGamePage()
	{
		ClearGameObject();
		LevelLoadFade.FadeAndLoadLevel("GamePage", false, false, 1.4f);
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so the panel is still usable for the
	/// ClearGameObject call that follows. Clearing GlobalData.Player makes any later
	/// NavigationPanel Start send the user back to Login as well.
	/// </summary>
	public void DisplayLoginPage()
	{
		UnityEngine.GameObject.Destroy(this.gameObject);
		ClearGameObject();
		GlobalData.Player = null;
		LevelLoadFade.FadeAndLoadLevel("Login");
	}
	
	/// <summary>
	/// The settings, tyre, coin, cup, payment and store-buying popups are all parented to
	/// ContentPanel and added to popupList, so the next page change destroys them.
	/// </summary>
	public void DisplaySettingPage()
	{
		GameObject settingPanel = Instantiate(Resources.Load("PopupWindow/SettingPanel")) as GameObject;
		settingPanel.transform.parent = ContentPanel.transform;
		settingPanel.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		settingPanel.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;

		GlobalUtils.DisplayGameObject(settingPanel);
		
		popupList.Add(settingPanel);
	}

	public void DisplayBuyTyrePage()
	{
		GameObject tyrePanel = Instantiate(Resources.Load("PopupWindow/BuyTyrePanel")) as GameObject;
		tyrePanel.transform.parent = ContentPanel.transform;
		tyrePanel.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		tyrePanel.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
		
		popupList.Add(tyrePanel);
	}
	
	public void DisplayCoinExchange()
	{
		GameObject obj = Instantiate(Resources.Load("PopupWindow/BuyCoinPanel")) as GameObject;
		obj.transform.parent = ContentPanel.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;

		popupList.Add(obj);
	}
	
	/// <summary>
	/// playerId reaches the popup's PopupWindowBuyCup before the popup is parented; it is null by
	/// default.
	/// </summary>
	public void DisplayCupExchange(string playerId = null)
	{
		GameObject obj = Instantiate(Resources.Load("PopupWindow/BuyCupPanel")) as GameObject;
		obj.GetComponent<PopupWindowBuyCup>().PlayerId = playerId;
		obj.transform.parent = ContentPanel.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Constants.POPUP_WINDOW_CENTER3;

		popupList.Add(obj);
	}
	
	public void DisplayCupPaymentPage()
	{
		GameObject obj = Instantiate(Resources.Load("PopupWindow/StorePaymentWindow")) as GameObject;
		obj.transform.parent = ContentPanel.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Constants.POPUP_WINDOW_CENTER3;

		popupList.Add(obj);
	}
	
	/// <summary>
	/// idx is handed to WindowStoreBuying after the window is shown. TitlePanel passes 0, 1 or 2
	/// from its tyre, coin and cup buttons.
	/// </summary>
	public void DisplayStoreBuying(int idx)
	{
		GameObject storeBuyWindow = Instantiate(Resources.Load("PopupWindow/StoreBuyPopupWindow")) as GameObject;
		storeBuyWindow.transform.parent = ContentPanel.transform;
		storeBuyWindow.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		storeBuyWindow.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
		popupList.Add(storeBuyWindow);

		GlobalUtils.DisplayGameObject(storeBuyWindow);
		
		WindowStoreBuying worker = storeBuyWindow.GetComponent<WindowStoreBuying>();
		worker.Idx = idx;
	}
	
	/// <summary>
	/// Hides all shared panels, switches to the PK background and clears the current page and
	/// popups. It then shows the PK page full screen under FullScreenPanel, outside popupList, and
	/// passes pkInfo to PKPageHandler to show the result.
	/// </summary>
	public void DisplayPkInfoPage(PkInfo pkInfo)
	{
		NGUITools.SetActive(titlePanel.gameObject, false);
		NGUITools.SetActive(carShowPanel, false);
		NGUITools.SetActive(otherPanel, false);
		NGUITools.SetActive(carInfoLabel.gameObject, false);
		
		BackgroundImg.TypeOfBg = BG.BGType.PKBg;

		ClearGameObject();
		GameObject pkPageGo = Instantiate(Resources.Load("PKPage/PKPage")) as GameObject;
		pkPageGo.transform.parent = FullScreenPanel.transform;
		pkPageGo.transform.localPosition = Vector3.zero;
		pkPageGo.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;

		GlobalUtils.DisplayGameObject(pkPageGo);

		PKPageHandler worker = pkPageGo.GetComponent<PKPageHandler>();
		worker.DisplayPkResultPage(pkInfo);
	}
	
	/// <summary>
	/// Unlike DisplayPkInfoPage, this keeps the current page and uses the normal background; the
	/// fetch page is laid over it under FullScreenPanel.
	/// </summary>
	public void DisplayPkFetchPage(PkInfo pkInfo)
	{
		NGUITools.SetActive(titlePanel.gameObject, false);
		NGUITools.SetActive(carShowPanel, false);
		NGUITools.SetActive(otherPanel, false);
		NGUITools.SetActive(carInfoLabel.gameObject, false);
		
		BackgroundImg.TypeOfBg = BG.BGType.BgNormal;

		GameObject fetchPageGo = Instantiate(Resources.Load("PKPage/FetchRewardPage")) as GameObject;
		fetchPageGo.transform.parent = FullScreenPanel.transform;
		fetchPageGo.transform.localPosition = Vector3.zero;
		fetchPageGo.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;

		GlobalUtils.DisplayGameObject(fetchPageGo);

		FetchRewardPage worker = fetchPageGo.GetComponent<FetchRewardPage>();
		worker.DisplayFetchResultPage(pkInfo);
	}
	
	/// <summary>
	/// These three windows go under FullScreenPanel and are not tracked, so ClearGameObject leaves
	/// them in place.
	/// </summary>
	public void DisplayAchievementWindow()
	{
		GameObject achievementPage = Instantiate(Resources.Load("PopupWindow/MyAchievement")) as GameObject;
		achievementPage.transform.parent = FullScreenPanel.transform;
		achievementPage.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
		achievementPage.transform.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		
		GlobalUtils.DisplayGameObject(achievementPage);
	}
	
	public void DisplayActivityWindow()
	{
		GameObject achievementPage = Instantiate(Resources.Load("PopupWindow/ActivityPanel")) as GameObject;
		achievementPage.transform.parent = FullScreenPanel.transform;
		achievementPage.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
		achievementPage.transform.transform.localScale = Constants.POPUP_WINDOW_CENTER1;
		
		GlobalUtils.DisplayGameObject(achievementPage);
	}
	
	public void DisplayInteractiveWindow()
	{
		GameObject interactivePage = Instantiate(Resources.Load("PopupWindow/InteractivePopup")) as GameObject;
		interactivePage.transform.parent = FullScreenPanel.transform;
		interactivePage.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
		interactivePage.transform.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		
		GlobalUtils.DisplayGameObject(interactivePage);
	}

	/// <summary>
	/// Tears down the current page and each tracked popup, then starts unloading unused assets.
	/// </summary>
	public void ClearGameObject()
	{
		if (currentContentGo != null)
		{
			// Deactivated first because Destroy only completes at the end of the frame; this hides
			// the page at once.
			currentContentGo.SetActive(false);
			Destroy(currentContentGo);
		}
		
		// destroy popup objects
		foreach (GameObject popup in popupList)
		{
			// Inactive or already destroyed popups are skipped, yet the whole list is cleared
			// below, so they are no longer tracked.
			if(popup != null &&  popup.activeInHierarchy)
			{
				NGUITools.Destroy(popup);
			}
		}
		
		currentContentGo = null;

		popupList.Clear();
		
		// StartCoroutine fails on an inactive object, so the unload is skipped when the panel is
		// hidden.
		if(this != null && gameObject != null && gameObject.activeInHierarchy)
		{
		    StartCoroutine(GlobalUtils.UnloadUnusedAssets());
		}
	}
	
	/// <summary>
	/// Returns the first active instance of T that NGUITools finds, or null when there is none.
	/// </summary>
	public T FindComponent<T>() where T : Component
	{
		T component = NGUITools.FindActive<T>().FirstOrDefault();
		return component;
	}
	
	/// <summary>
	/// Updates the tyre count on the car list when one exists, and on the TyreNumHandler under
	/// otherPanel.
	/// </summary>
	public void RefreshTyreInfo()
	{
		if(CarListSelection.Instance != null)
		{
			CarListSelection.Instance.RefreshTyreNum();
		}
		TyreNumHandler handler = otherPanel.GetComponentInChildren<TyreNumHandler>();
		if(handler != null)
		{
		    handler.Refresh();
		}
	}
	
	public void RefreshMoney()
	{
		titlePanel.RefreshMoney();
	}
	
	public void RefreshDriver()
	{
		// Expects driverBtn to carry a DriverBgHandler.
		DriverBgHandler driverHandler = driverBtn.GetComponent<DriverBgHandler>();
		driverHandler.Refresh();
	}
	
	/// <summary>
	/// With needRequest, the PK list is fetched first and the badge updates in the callback
	/// whatever the result. Without it, the cached GlobalData.PkInfoList is used.
	/// </summary>
	public void RefreshPkInfoTips(bool needRequest)
	{
		if(needRequest)
		{
			RemoteClient.Instance.QueryPkList(delegate (RemoteService.RemoteServiceResponseResult result) {
				_refreshPkBtn();
			});				
		}
		else
		{
			_refreshPkBtn();
		}
	} 

	/// <summary>
	/// Same pattern for gifts; the default value skips the request.
	/// </summary>
	public void RefreshGiftInfoTips(bool needRequest = false)
	{
		if(needRequest)
		{
			RemoteClient.Instance.QueryGiftList(delegate (RemoteService.RemoteServiceResponseResult result) {
				_refreshGiftBtn();
			});				
		}
		else
		{
			_refreshGiftBtn();
		}
	} 

	/// <summary>
	/// Shows the pending friend count on the friend tab's Tips child and hides it at zero; for
	/// example, 3 pending requests show "3".
	/// </summary>
	public void RefreshFriendRequest()
	{
		int requestCount = GlobalData.FriendInfo.PendingFriendList.Count;
	    GameObject tipsMsg = friendBtn.gameObject.transform.FindChild("Tips").gameObject;
	    if (requestCount > 0) {
	        NGUITools.SetActive(tipsMsg, true);
	        TipMsgComponent tmc = tipsMsg.GetComponent<TipMsgComponent>();
	        tmc.Msg = requestCount.ToString();
	    } else {
	        NGUITools.SetActive(tipsMsg, false);
	    }
	}

	/// <summary>
	/// Two separate requests each redraw the combined badge in their own callback, so it is drawn
	/// twice and settles once both replies arrive.
	/// </summary>
	public void RefreshAllInfoTips(bool needRequest)
	{
		if(needRequest)
		{
			RemoteClient.Instance.QueryGiftList(delegate (RemoteService.RemoteServiceResponseResult result) {
				_RefreshAllInfoTips();
			});	
			RemoteClient.Instance.QueryPkList(delegate (RemoteService.RemoteServiceResponseResult result) {
				_RefreshAllInfoTips();
			});			
		}
		else
		{
			_RefreshAllInfoTips();
		}
	}

	/// <summary>
	/// Sums gifts and PK entries on the info tab; for example, 2 gifts and 3 PK entries show "5",
	/// and zero hides the badge.
	/// </summary>
	private void _RefreshAllInfoTips()
	{
		int numGifts = GlobalData.GiftList.Count;
		int numPk = GlobalData.PkInfoList.Count;
		int countNum = numGifts + numPk;
	    GameObject tipsMsg = infoBtn.gameObject.transform.FindChild("Tips").gameObject;
	    if (countNum > 0) {
	        NGUITools.SetActive(tipsMsg, true);
	        TipMsgComponent tmc = tipsMsg.GetComponent<TipMsgComponent>();
	        tmc.Msg = countNum.ToString();
	    } else {
	        NGUITools.SetActive(tipsMsg, false);
	    }
	}

	/// <summary>
	/// Shares the info tab's Tips badge with _RefreshAllInfoTips, so whichever runs last decides
	/// what it shows. If any gift is of type GiveGift, the GiftTips icon replaces the count;
	/// otherwise the count of all gifts is shown.
	/// </summary>
	private void _refreshGiftBtn()
	{
		int numGifts = GlobalData.GiftList.Count;
	    GameObject tipsMsg = infoBtn.gameObject.transform.FindChild("Tips").gameObject;
		GameObject tipsGiftGo = infoBtn.gameObject.transform.FindChild("GiftTips").gameObject;
		bool isReceivedGift = false;
		if(numGifts > 0)
		{
			foreach(GiftObj giftObj in GlobalData.GiftList)
			{
				if(giftObj.type == GiftType.GiveGift)
				{
					isReceivedGift = true;
				}
			}
			if(isReceivedGift)
			{
				NGUITools.SetActive(tipsMsg, false);
				NGUITools.SetActive(tipsGiftGo, true);
			}
			else
			{
				NGUITools.SetActive(tipsMsg, true);
				NGUITools.SetActive(tipsGiftGo, false);
	       		TipMsgComponent tmc = tipsMsg.GetComponent<TipMsgComponent>();
		        tmc.Msg = numGifts.ToString();
			}
		}
		else
		{
			NGUITools.SetActive(tipsMsg, false);
			NGUITools.SetActive(tipsGiftGo, false);
		}
	}

	/// <summary>
	/// Puts a count badge on the PK tab from the cached list and hides it at zero.
	/// </summary>
	private void _refreshPkBtn()
	{
		int numPk = GlobalData.PkInfoList.Count;
	    GameObject tipsMsg = pkBtn.gameObject.transform.FindChild("Tips").gameObject;
	    if (numPk > 0) {
	        NGUITools.SetActive(tipsMsg, true);
	        TipMsgComponent tmc = tipsMsg.GetComponent<TipMsgComponent>();
	        tmc.Msg = numPk.ToString();
	    } else {
	        NGUITools.SetActive(tipsMsg, false);
	    }
	}

	private void MakePixelPerfect()
	{		
		NGUITools.MakePixelPerfect(transform);
		NGUITools.MakePixelPerfect(ContentPanel.transform);
	}
	
	/// <summary>
	/// Returns false when nothing is current, so a null page is never treated as already shown.
	/// </summary>
	private bool IsCurrContentEqual(GameObject go)
	{
		if(currentContentGo == null)
		{
			return false;
		}
		return currentContentGo == go;
	}
}
