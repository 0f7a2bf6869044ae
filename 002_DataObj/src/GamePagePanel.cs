/*
 * Drives the in-race HUD. Awake registers the static Instance and starts onUpdate with
 * updateSpeedNum. Start wires the switch buttons and the oil-empty callback, then shows coin and
 * score from the round data. Activate takes the player car, and once the guide tips close, Begin
 * runs the countdown, starts oil and the car, and sets isUIActive. Until then Update does nothing.
 * Each frame Update handles Escape, runs onUpdate and ticks the UIDestoryTween list that shrinks
 * and removes floating number labels. Other scripts call the public methods to show pickups, oil
 * refill offers, pause and result windows.
 */
using System;
using System.Collections;
using UnityEngine;
using Common;
using CarControl;
using DataObj;

public class GamePagePanel : MonoBehaviour
{
	/// <summary>
	/// Overwritten with the play state in Awake.
	/// </summary>
	private int CurPlayState=Constants.PLAY_BTN_STATE_PAUSE;
	public UILabel CoinNum;
	public UILabel RaceScore;
	public UILabel Speed;
	public FriendGapHandler GapHandler;
	public UIButton LeftBtn;
	public UIButton RightBtn;
	public UIButton JumpBtn;
	public SwitchButton PlaySwitchBtn;
	public SwitchButton ViewSwitchBtn;
	public StatusSprite LaunchPower;
	public StatusSprite PreciseNavigation;
	public StatusSprite RefineOil;
	public CarProgress CarProgress;
	public OilProgress OilProgress;
	
	public GameObject ItemContainer;
	public SpeedRecoverBtn SpeedRecoverItemBtn;
	public UISprite DriverFeatureImg;
	
	
	public StatusSprite Pow;
	public StatusSprite Eco;
	
	public StatusSprite Navigation;
	
	public ReadyComponent ReadyComp;
	
	/// <summary>
	/// Assigned in Activate; input handlers, updateSpeedNum and the item callbacks all read it.
	/// </summary>
	private CarControl.PlayerControler _player;
	
	/// <summary>
	/// Lets other scripts reach the live panel; cleared again in OnDestroy.
	/// </summary>
	public static GamePagePanel Instance;
	private RoundData roundData;
	public GameObject CenterPanelGo;
	
	public UILabel ScoreLable;
	
	public UISprite ItemGotIcon;
	
	public PkProgress PkProgComponent;
	
	public GameObject LayoutBottom;
	public GameObject LayoutLeft;
	public GameObject LayoutLeftBottom;
	public GameObject LayoutRightBottom;
	public GameObject LayoutTopLeft;
	public GameObject LayoutTopRight;
	
	/// <summary>
	/// Multicast run once per frame by Update: always updateSpeedNum, plus updateItemGotIcon while
	/// an item icon is on screen.
	/// </summary>
	private CarControl.DVoidNoParams onUpdate;
	
	
	public void Awake()
	{
		CurPlayState=Constants.PLAY_BTN_STATE_PLAY;
		// Keeps Update idle and the pause switch disabled until Begin's countdown finishes.
		this.isUIActive=false;
		this.PlaySwitchBtn.enabled=false;
		Instance = this;
		this.PreciseNavigationEnabled =false;
		onUpdate = updateSpeedNum;
		this.uidestorys = new BetterList<UIDestoryTween>();
	}
	
	public void	OnDestroy()
	{
		Instance = null;
	}
	
	// Use this for initialization
	void Start ()
	{
		this.Speed.text = string.Empty+0;
		this.PlaySwitchBtn.onStageChange = this.OnPlayStateChange;
		this.ViewSwitchBtn.onStageChange = this.OnViewStateChange;
		this.OilProgress.onOilEmptyFun = this.OnOilRunout;
		// Must be set before AddCoin and AddScore, which read it.
		roundData = GlobalData.getRoundData();
		AddCoin();	
		AddScore();
	}
	
	public void Activate()
	{
		this._player = BaseCar.player;
		// Begin only runs after the guide tips are dismissed.
		UiGuideTips.Display(this.gameObject, delegate {
			this.Begin();
		});
	}
	
	private void Begin()
	{
		ReadyComp.StartReady(delegate() {
			StartUseOil();
			
			this._player.ReadyGo();
			
			// The crazy gas button is offered only when the package holds at least one; using it
			// sets speed straight to maximum.
			if(GlobalUtils.GetPackageItemNum(ItemConfig.ITEM_ID_CRAZYGAS) > 0)
			{
				AddItemBtn(ItemConfig.ITEM_ID_CRAZYGAS, delegate(bool a) {
					this._player.velocity = this._player.maxVelocity;
					DynamicHitChecker.GetNGas();
				},0);
			}
			
			// The two checks return booleans that switch the navigation and power status icons on
			// or off.
			PreciseNavigationEnabled = DynamicHitChecker.AdditionChaCheckLen();			
			LaunchPowerEnabled = this._player.LanchPower();
			
			this.SpeedRecoverItemBtn.onUsed = this.OnSpeedRecoverItemUsed;
			
			isUIActive=true;
			this.PlaySwitchBtn.enabled=true;	
		});
	}
	
	private bool isUIActive;
	
	public bool CarIsSpeedUpping=false;

	// Update is called once per frame
	public void Update ()
	{		
		if(!isUIActive)
			return;
		
		// Escape toggles state: during play it pauses and opens the pause window; otherwise it
		// destroys any open pause windows and resumes.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(CurPlayState == Constants.PLAY_BTN_STATE_PLAY)
			{
				OnPlayStateChange(Constants.PLAY_BTN_STATE_PAUSE);
			}
			else
			{
				GamePauseWindow[] gameObjects = NGUITools.FindActive<GamePauseWindow>();
				foreach(GamePauseWindow obj in gameObjects)
				{
					GlobalUtils.DestroyGameObject(obj.gameObject,true);
				}
				OnPlayStateChange(Constants.PLAY_BTN_STATE_PLAY);
			}
		}
		
		
		onUpdate();

		// Walks backwards so that RemoveAt does not shift an unvisited entry into the current
		// index.
		for(int i=this.uidestorys.size-1;i>=0;i--)
		{
			if(this.uidestorys[i].Update())
			{
				this.uidestorys.RemoveAt(i);
			}
		}
	}
	
	/// <summary>
	/// Never assigned in this class, so the scaling in getPlayerCarToScreen leaves positions
	/// unchanged.
	/// </summary>
	float world2ScreenRate = 1;
	private void updateSpeedNum()
	{
		// While another script sets CarIsSpeedUpping, both the speed text and the progress bar
		// freeze.
		if(!CarIsSpeedUpping)
		{
			// Truncates toward zero: for example, velocity 10 gives 59.999995, shown as 59.
			Speed.text = (int)(this._player.velocity * 5.9999995f) + string.Empty;
			
			this.CurrentDistance = this._player.position.z;
		}
	}
	
	#region OnBtnClick
	
	public void OnLeftBtnPress()
	{
		LeftPressed = true;
		this._player.BtnDirect = -1;
	}
	
	/// <summary>
	/// Falls back to the other direction if its button is still held, so releasing one of two held
	/// buttons keeps steering the other way.
	/// </summary>
	public void OnLeftBtnRelease()
	{
		LeftPressed = false;
		this._player.BtnDirect = RightPressed ? 1: 0;
	}
	
	public void OnRightBtnPress()
	{
		RightPressed = true;
		this._player.BtnDirect = 1;
	}
	
	public void OnRightBtnRelease()
	{
		RightPressed = false;
		this._player.BtnDirect = LeftPressed ? -1: 0;
	}
	
	public void OnJumpBtnClick()
	{
		this._player.Jump();
	}
	
	
	bool LeftPressed = false;
	bool RightPressed = false;
	
	#endregion
	
	public void SetToolActive(bool active)
	{
		SpeedRecoverItemBtn.SetActive(active);
	}
	
	
	public void AddCoin()
	{
		CoinNum.text = roundData.gold + string.Empty;
	}
	
	/// <summary>
	/// Besides setting the progress total, it starts an unload of unused assets.
	/// </summary>
	public float NextDistance{
		set{
			this.CarProgress.TotalDistance = value;
			
			StartCoroutine(GlobalUtils.UnloadUnusedAssets());
		}
	}
	
	public float CurrentDistance{
		set{
			this.CarProgress.CurrentDistance = value;
		}
	}
	
	int _Score;
	
	/// <summary>
	/// Pushes the round score to the label, the PK progress bar and the friend gap; call it after
	/// every score change.
	/// </summary>
	public void AddScore()
	{
		RaceScore.text = roundData.score + string.Empty;
		this.PkProgComponent.MyRaceScore = roundData.score;

		GapHandler.SetScore(roundData.score);
	}
	
	/// <summary>
	/// Shared by the play switch, Escape and the pause window's continue button. Pausing opens the
	/// pause window, which hides the HUD groups; playing shows them again. The camera pause flag
	/// follows the chosen state.
	/// </summary>
	private void OnPlayStateChange(int idx)
	{
		if(idx == Constants.PLAY_BTN_STATE_PAUSE)
		{
			DisplayPauseGameWindow();
			this.PlaySwitchBtn.SetSelectedValue(Constants.PLAY_BTN_STATE_PAUSE);
		}
		else
		{
			SetPanelLayoutGoActive(true);
			this.PlaySwitchBtn.SetSelectedValue(Constants.PLAY_BTN_STATE_PLAY);
		}
		
		this.CurPlayState = idx;
		CarControl.MainCamera.Pause = (idx == Constants.PLAY_BTN_STATE_PAUSE);
	}
	
	private void OnViewStateChange(int idx)
	{
		CarControl.MainCamera.ChangeView(idx);		
	}
	
	private void OnOilRunout()
	{
		this._player.OidEnd();
	}
	
	public void StartUseOil()
	{
		OilProgress.OilStartUse(null);
	}
	
	/// <summary>
	/// Also flashes the oil tank pickup icon near the car.
	/// </summary>
	public void AddOilByRate(float rate)
	{
		this.OilProgress.AddOilByRate(rate);
		this.ShowItemGot("OilTankIcon");
	}
	
	public void ShowPassCheckPoint(int val)
	{
		// The checkpoint effect removes itself after 2 seconds.
		GameObject go = GameObject.Instantiate(Resources.Load("Effects/CHeckPointPanel")) as GameObject;
		go.transform.parent = this.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		GamePage.CheckPointEffert effert = go.GetComponent<GamePage.CheckPointEffert>();
		effert.setScore(val);
		GameObject.Destroy(go, 2f);
		go = null;
		StartCoroutine(GlobalUtils.UnloadUnusedAssets());
	}
	
	public void ShowPassCarScore(Vector3 position, int val)
	{
		Vector3 realPst = getW2SPostion(position);
		// The integer Random.Range excludes its maximum, so the jitter is -30..29 in x and -70..19
		// in y. This replaces the random position set by ShowLabel.
		realPst.x += UnityEngine.Random.Range(-30,30);
		realPst.y += UnityEngine.Random.Range(-70,20);
		
		var numLb = this.ShowLabel(val, new Color(1f,1f,1f), 32);
		numLb.transform.localPosition = realPst;
	}
	
	public void ShowGoldNum(int val)
	{
		this.ShowLabel(val, new Color(1f,0.9f,0f), 50);
	}
	
	public void ShowCharNum(int val)
	{
		var label = this.ShowLabel(val, new Color(0.2f,1f,0.7f), 50);
		var gPst = label.transform.localPosition;
		// Moves the label 40 units below its random spot, so it sits under a gold number shown at
		// the same moment.
		gPst.y -= 40;
		label.transform.localPosition = gPst;
	}
	
	/// <summary>
	/// Clones the ScoreLable template under the screen container, at a random point within one
	/// world unit of the car's sides and behind it. It is scaled to size and registered with an
	/// endTime of 1, so it shrinks over its last 0.3 seconds and is destroyed after 1 second.
	/// </summary>
	private UILabel ShowLabel(int val, Color color, int size)
	{
		UILabel label = UnityEngine.Object.Instantiate(ScoreLable) as UILabel;
		label.text = string.Empty + val;
		Vector3 vl = getPlayerCarToScreen(UnityEngine.Random.Range(-1.0f,1.0f), 0, UnityEngine.Random.Range(-1.0f,0.0f));
						
		label.transform.parent = screenTransformContainer;
		label.transform.localPosition = vl;
		label.transform.localScale = Vector3.one * size;
		label.color = color;
		label.gameObject.SetActive(true);
		
		UIDestoryTween os = new UIDestoryTween(){ui=label.transform,endTime=1};
		this.uidestorys.Add(os);
		
		return label; 
	}
	
	BetterList<UIDestoryTween>  uidestorys;
	
	UISprite itemGotIcon;
	
	/// <summary>
	/// Only one pickup icon exists at a time. A new pickup destroys the old icon and restarts the
	/// one-second timer.
	/// </summary>
	public void ShowItemGot(string itemId)
	{
		if(itemGotIcon != null)
		{
			GameObject.Destroy(itemGotIcon.gameObject);
		}
		
		itemGotIcon = GameObject.Instantiate(ItemGotIcon) as UISprite;
		itemGotIcon.spriteName = itemId;
		itemGotIcon.transform.parent =screenTransformContainer;
		
		this.persistTime = 0;
		updateItemGotIcon();
		
		Vector3 os = Vector3.zero;
		os.x =90;
		os.y = 86;
		// updateItemGotIcon adds this scale to the icon's position, offsetting it by 90 and 86
		// from the anchor point.
		itemGotIcon.transform.localScale = os;
		itemGotIcon.gameObject.SetActive(true);
		
		// Removed first, so a pickup before the previous icon expired keeps a single entry.
		this.onUpdate -= this.updateItemGotIcon;
		this.onUpdate += this.updateItemGotIcon;
	}
	
	float persistTime = 0;
	
	public UISprite caSprite;
	
	public Transform screenTransformContainer;
	
	/// <summary>
	/// Shifts the car's world position by the given offsets, then projects it through the main
	/// camera into container coordinates.
	/// </summary>
	private Vector3 getPlayerCarToScreen(float xoff, float yoff, float zoff)
	{
		Vector3 realPst =  _player.position;
		realPst.x  += xoff;
		realPst.y  += yoff;
		realPst.z  += zoff;
		realPst = getW2SPostion(realPst);
		realPst.x *= world2ScreenRate;
		realPst.y *= world2ScreenRate;
		realPst.z *= world2ScreenRate;

		return realPst;
	}
	
	private Vector3 getW2SPostion(Vector3 pst)
	{
		pst = CarControl.MainCamera.getScrenPosition(pst);
		return pst;
	}
	
	/// <summary>
	/// Once more than 1 second has passed, it unsubscribes and destroys the icon. Until then it
	/// keeps the icon next to the car's right front, at 20% of its height, so it follows the car.
	/// </summary>
	private void updateItemGotIcon()
	{	
		persistTime += Time.deltaTime;		
		if(persistTime > 1)
		{
			this.onUpdate -= this.updateItemGotIcon;
			if(itemGotIcon != null)
				GameObject.Destroy(itemGotIcon.gameObject);
			itemGotIcon=null;
		}
		else
		{
			Vector3 vl = getPlayerCarToScreen(_player.HalfWidth/2,_player.height*0.2f,_player.HalfLength);
			Vector3 vll = this.itemGotIcon.transform.localScale;
			
			vl.y += vll.y;
			vl.x += vll.x;
			
			itemGotIcon.transform.localPosition = vl;
		}
	}
	
	public void ShowCaIcon(Vector3 npcPosition)
	{
		Vector3 playerPst = BaseCar.player.position;
		
		UISprite caIcon = GameObject.Instantiate(this.caSprite) as UISprite;
		
		npcPosition.z -= 4;
		
		// Picks the icon side from where the player is relative to the other car. The icon sits
		// just outside that side of the player's car, half its width further out and half its
		// height lower.
		if(playerPst.x>npcPosition.x)
		{
			npcPosition.x++;
			caIcon.spriteName = "CaIcon_Left";
			playerPst = getPlayerCarToScreen(-_player.HalfWidth/2,_player.height*0.2f,_player.HalfLength);
			playerPst.x -= this.caSprite.transform.localScale.x / 2;
		}
		else
		{
			npcPosition.x--;
			caIcon.spriteName = "CaIcon_Right";
			playerPst = getPlayerCarToScreen(_player.HalfWidth/2,_player.height*0.2f,_player.HalfLength);
			playerPst.x += this.caSprite.transform.localScale.x / 2;
		}
		
		playerPst.y -= this.caSprite.transform.localScale.y / 2;
		
		Transform tform = caIcon.transform;
		tform.parent = screenTransformContainer;
		tform.localPosition = playerPst;
		tform.localScale = this.caSprite.transform.localScale;
		
		caIcon.gameObject.SetActive(true);
		
		TweenScale caTs = caIcon.GetComponent<TweenScale>();
		
		// Grows from unit scale up to the template's full size before the icon is destroyed after
		// 0.5 seconds.
		caTs.from = Vector3.one;
		caTs.to = tform.localScale;
		
		UserGuide.DoGuide("meetCa");
		
		GameObject.Destroy(caIcon.gameObject, 0.5f);
		
	}
	
	
	
	/// <summary>
	/// The coin oil offer (type 0) and the cash offer (type 1) are each offered at most once per
	/// panel.
	/// </summary>
	bool isShowCoinOiled=false;
	bool isShowCashOiled=false;
	
	/// <summary>
	/// Does nothing on a trail run or once both offers have been made. The first call offers a coin
	/// oil tank if one can be used: success refills 40% of the tank, any other result clears the
	/// oil. If it can't be used, the call goes straight to the cash offer. Later calls make the
	/// cash offer.
	/// </summary>
	public void ShowGameEndOil()
	{
		if(isShowCoinOiled && isShowCashOiled)
			return;
		
		if(GlobalData.IsOnTrail)
			return;
		
		
		if(!isShowCoinOiled)
		{
			bool show = GlobalUtils.isCanUseItem(ItemConfig.ITEM_ID_OILTANK);

			if(show)
			{
				this.AddItemBtn(ItemConfig.ITEM_ID_OILTANK, delegate(bool success) {
					isShowCoinOiled = true;
					
					if(success)
					{
						this._player.addOil();
						AddOilByRate(0.4f);
					}
					else
						OilProgress.ClearOil();
				},0);
			}
			else
			{
				isShowCoinOiled =true;
				this.ShowAddCashOil();
			}
		}
		else
		{
			this.ShowAddCashOil();
		}
	}
	
	/// <summary>
	/// Needs the coin stage to be marked first. Marks itself before the button resolves, and its
	/// success refills 30%.
	/// </summary>
	private void ShowAddCashOil ()
	{
		if(!isShowCoinOiled)
			return ;
		
		if(!isShowCashOiled)
		{
			isShowCashOiled=true;
			
			this.AddItemBtn(ItemConfig.ITEM_ID_OILTANK, delegate(bool success) {
				if(success)
				{
					this._player.addOil();
					AddOilByRate(0.3f);
				}
				else{OilProgress.ClearOil();}
			},1);
		}
	}

	/// <summary>
	/// Adds a buy-or-use button under ItemContainer. buySuccess receives the outcome, and
	/// ShowGameEndOil passes type 0 for the coin offer and 1 for the cash offer.
	/// </summary>
	public void AddItemBtn(string itemId, UseItemBtn.BuySuccess buySuccess, int type = 0)
	{
		GameObject go = GameObject.Instantiate(Resources.Load("GamePage/ItemUseBtn")) as GameObject;
		var useItemBtn = go.GetComponent<UseItemBtn>();
		//油桶需要区分游戏币
		useItemBtn.Type = type;
		useItemBtn.ItemId = itemId;
		useItemBtn.OnBuySuccess = buySuccess;
		go.transform.parent = this.ItemContainer.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Slides the driver image from x -170 to 144 at y 53 over 0.6 seconds, then hideDriverFeature
	/// fades it out.
	/// </summary>
	public void ShowDriverFeature()
	{
		this.DriverFeatureImg.spriteName = GlobalUtils.GetDriverSpriteName(Common.GlobalData.Player.currDriverId, Common.GlobalData.Player.lastCarId);
		this.DriverFeatureImg.alpha = 1;

		TweenPosition ta = this.DriverFeatureImg.gameObject.GetComponent<TweenPosition>();
		ta.Reset();
		ta.from = new Vector3(-170, 53f, 0);
		ta.to = new Vector3(144,53,0);
		
		ta.duration = 0.6f;
		
		ta.method = UITweener.Method.EaseInOut;
		ta.enabled = true;
		
		StartCoroutine(hideDriverFeature());		
	}

	IEnumerator hideDriverFeature()
	{
		// Waits 3 seconds, then fades alpha from 1 to 0 over 0.6 seconds; the tween is disabled
		// before Reset so it restarts with the new values.
		yield return new WaitForSeconds(3);
		
		TweenAlpha ta = this.DriverFeatureImg.gameObject.GetComponent<TweenAlpha>();
		ta.enabled = false;
		ta.Reset();
		
		ta.from = 1;
		ta.to = 0;
		
		ta.duration = 0.6f;
		
		ta.method = UITweener.Method.Linear;
		
		ta.enabled = true;
	}
	
    #region 4 play pannel state

	public bool PreciseNavigationEnabled{
		set{
			this.Navigation.Enabled = value;
		}
	}	
	
	public bool LaunchPowerEnabled{
		set{
			this.Pow.Enabled = value;
		}
	}
	
	public bool RefineOilEnabled{
		set{
			this.Eco.Enabled = value;
		}
	}
    #endregion

	private float speedRecoverTime = 2;
	private float deltaTime=0;
	private float speedRecoverGap=0;
	/// <summary>
	/// Spreads the missing speed evenly over speedRecoverTime, one step per ChangeSpeed event.
	/// Example: max 30 and velocity 10 give a gap of 20, added at 10 per second, so full speed
	/// comes after 2 seconds.
	/// </summary>
	public void OnSpeedRecoverItemUsed(bool isSuccess)
	{
		deltaTime = 0;
		speedRecoverGap = 0;
		
		speedRecoverGap = this._player.maxVelocity - this._player.velocity;
		CarControl.MainCamera.Running = true;
		this._player.ChangeSpeed += this.OnSpeedRecoverUsed;
	}
		
	private void OnSpeedRecoverUsed()
	{
		deltaTime += Time.deltaTime;
		
		// After 2 seconds the handler removes itself even if maximum speed has not been reached.
		if(deltaTime>speedRecoverTime)
		{
			deltaTime=0;
			this._player.ChangeSpeed -= this.OnSpeedRecoverUsed;
		}
		else
		{			
			float speed=this._player.velocity + speedRecoverGap * Time.deltaTime/speedRecoverTime;
			
			// On reaching the maximum the clamped value is written and the refill ends.
			if(speed > this._player.maxVelocity)
			{
				deltaTime=0;
				speed = this._player.maxVelocity;
				this._player.velocity =  speed;
				this._player.ChangeSpeed -= this.OnSpeedRecoverUsed;
				return;
			}
			
			this._player.velocity =  speed;
		}
	}

	/// <summary>
	/// Called before result and reward windows. Besides closing pause windows, it sets isUIActive
	/// to false, which stops Escape handling, and leaves the camera unpaused in play state.
	/// </summary>
	public void RemovePauseWindow()
	{
		GamePauseWindow[] gameObjects = NGUITools.FindActive<GamePauseWindow>();
		if(gameObjects==null)
			return;
		
		foreach(GamePauseWindow obj in gameObjects)
		{
			GlobalUtils.DestroyGameObject(obj.gameObject,true);
		}
		
		this.isUIActive=false;
		this.PlaySwitchBtn.SetSelectedValue(Constants.PLAY_BTN_STATE_PLAY);
		this.CurPlayState=Constants.PLAY_BTN_STATE_PLAY;
		CarControl.MainCamera.Pause = false;
	}
	
	public void DisplayRoundResult()
	{
		RemovePauseWindow();
		SetPanelLayoutGoActive(false);
		// Result windows start at the ZERO_SCREEN_VECTOR3 scale and are handed to
		// GlobalUtils.DisplayGameObject to be shown.
		GameObject window = Instantiate(Resources.Load("GamePage/RoundResultWindow")) as GameObject;
		window.transform.parent = this.CenterPanelGo.transform;
		window.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		window.transform.localPosition = Vector3.zero;		
		
		GlobalUtils.DisplayGameObject(window);		
	}
	
	public void DisplayTrailResult()
	{
		// Unlike the round result, this leaves pause windows and isUIActive as they are.
		SetPanelLayoutGoActive(false);
		
		GameObject window = Instantiate(Resources.Load("GamePage/TrailResultWindow")) as GameObject;
		window.transform.parent = this.CenterPanelGo.transform;
		window.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		window.transform.localPosition = Vector3.zero;		
		
		GlobalUtils.DisplayGameObject(window);		
			
	}
	
	public void DisplayRankChangeWindow()
	{
		RemovePauseWindow();
		SetPanelLayoutGoActive(false);
		GameObject window = Instantiate(Resources.Load("GamePage/RankChangeWindow")) as GameObject;
		window.transform.parent = this.CenterPanelGo.transform;
		window.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		window.transform.localPosition = Vector3.zero;	
		
		GlobalUtils.DisplayGameObject(window);
	}
	
	public void DisplayPauseGameWindow()
	{
		SetPanelLayoutGoActive(false);
		GameObject window = Instantiate(Resources.Load("GamePage/GamePauseWindow")) as GameObject;
		window.transform.parent = this.CenterPanelGo.transform;
		window.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		window.transform.localPosition = Vector3.zero;
		
		GamePauseWindow pw = window.GetComponent<GamePauseWindow>();
		// The continue button reports the play state to OnPlayStateChange, which shows the HUD
		// groups again.
		pw.onContinueGame = this.OnPlayStateChange;
		
		
		GlobalUtils.DisplayGameObject(window);
	}
	
	public void DisplayPkFetchPage(PkInfo pkInfo)
	{
		RemovePauseWindow();
		GameObject fetchRewardPg = Instantiate(Resources.Load("PKPage/FetchRewardPage")) as GameObject;
		
		fetchRewardPg.transform.parent = this.CenterPanelGo.transform;
		fetchRewardPg.transform.localPosition = Vector3.zero;
		fetchRewardPg.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
		
		GlobalUtils.DisplayGameObject(fetchRewardPg);
		
		FetchRewardPage frwp = fetchRewardPg.GetComponent<FetchRewardPage>();
		frwp.DisplayFetchResultPage(pkInfo);
	}
	
	#region 补尾灯
	GameObject leftLight, rightLight;
	/// <summary>
	/// Creates the two overlay lights once and reuses them on later calls. It needs at least two
	/// active TailLight components: index 0 places the left light, index 1 the right.
	/// </summary>
	public void ShowTailLight()
	{
		if(leftLight == null)
		{
			leftLight = (GameObject)Instantiate(Resources.Load("GamePage/TailLight/TailLightPrefab"));
			leftLight.transform.parent = this.screenTransformContainer;
		}
		if(rightLight == null)
		{
			rightLight = (GameObject)Instantiate(Resources.Load("GamePage/TailLight/TailLightPrefab"));
			rightLight.transform.parent = this.screenTransformContainer;
		}
		
		TailLight[] lights =  NGUITools.FindActive<TailLight>();
		
		//左
		Vector3 word = getW2SPostion(lights[0].transform.position);
		leftLight.transform.localPosition = word;
		leftLight.transform.localScale = Vector3.one;
		//右
		Vector3 word2 = getW2SPostion(lights[1].transform.position);
		rightLight.transform.localPosition = word2;
		rightLight.transform.localScale = Vector3.one;
	}
	#endregion
	
	
	/// <summary>
	/// Shows or hides every HUD group, including the oil bar and the speed recover button, all
	/// together.
	/// </summary>
	public void SetPanelLayoutGoActive(bool actv)
	{
		NGUITools.SetActive(this.OilProgress.gameObject,actv);
		NGUITools.SetActive(LayoutBottom,actv);
		NGUITools.SetActive(LayoutLeft,actv);
		NGUITools.SetActive(LayoutLeftBottom,actv);
		NGUITools.SetActive(LayoutRightBottom,actv);
		NGUITools.SetActive(LayoutTopLeft,actv);
		NGUITools.SetActive(LayoutTopRight,actv);
		
		SetToolActive(actv);
	}
	
}

/// <summary>
/// Tracks the lifetime of one floating label for GamePagePanel.Update. Assigning ui records the
/// starting scale. Each Update adds the frame time. During the last changeTime seconds the y scale
/// shrinks linearly to zero; after endTime the object is destroyed and true is returned, so the
/// caller drops the entry. Example: endTime 1 and changeTime 0.3 give half height at 0.85 seconds.
/// </summary>
internal class UIDestoryTween
{
	internal float endTime;
	internal float changeTime=0.3f;
	private Transform _ui;
	internal Transform ui{
		get{
			return _ui;
		}
		set{
			_ui = value;
			initVect = _ui.localScale;
		}
	}
	float totalTime=0;
	Vector3 initVect;
	public bool Update()
	{
		totalTime +=  Time.deltaTime;
		if(totalTime > endTime - changeTime)
		{
			if(totalTime>endTime)
			{
				GameObject.Destroy(_ui.gameObject);
				return true;
			}
			else{
				var v = ui.localScale;
				v.y = this.initVect.y*(endTime-totalTime)/changeTime;
				ui.localScale = v;
			}
		}
		return false;
	}
}
