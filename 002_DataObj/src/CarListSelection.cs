/*
 * Shows the player's cars as a horizontal carousel of 3D car models, with scroll-bar dots, stat
 * sliders and buy, upgrade and start buttons for the car in focus. GenCarList reads every
 * configured car and builds the carousel for the active tab, either bought or store. carObjMap and
 * carGoMap are keyed by carousel index, while indexMap and greyDict lead from a car id to its
 * scroll-bar dot. Left and right clicks wrap the carousel index and step currentPosIdx, and
 * LateUpdate eases the container toward that step. While the upgrade panel or the store tool panel
 * is open, navigation is ignored and the layout is shifted.
 */
using DataObj;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarListSelection : MonoBehaviour {
	
	/// <summary>
	/// Carousel step counter, never wrapped: right clicks decrement it and left clicks increment
	/// it. LateUpdate moves the container toward originalPos.x + carOffset * currentPosIdx, so -2
	/// means 1600 units to the left.
	/// </summary>
	int currentPosIdx = 0;
	/// <summary>
	/// Key into carObjMap and carGoMap for the car in focus, kept within 0..TotalCars-1 by
	/// wrap-around in OnLeftClick and OnRightClick.
	/// </summary>
	private int currentCarIdx = 0;
    public GameObject ScollPanel;
    public UISlider SliderAcceleration;
    public UISlider SliderBoxMaxSpeed;
    public UISlider SliderBoxOilVolume;
    public UISlider SliderBoxWeight;

    public UISprite LockIconSprite;
    public UIButton unLockCarBtn;
    public GameObject carOperationBtn;
    public GameObject StartChallengeBtn;
    public GameObject StartNormalBtn;
    public GameObject UpgradeCarLvBtn;
    public SelectionButton UpgradeCarGroupBtn;
    public GameObject SpecialLockBtn; // 云雪飞车锁定按钮

    public SelectionButton openUpgradeCarPanelBtn;
    public GameObject upgradePanel;

    private Vector3 carLocalScale = new Vector3(100f, 100f, 100f);
    /// <summary>
    /// Horizontal distance between neighbouring car models, and the carousel's step size in
    /// LateUpdate.
    /// </summary>
    private float carOffset = 800f;
    /// <summary>
    /// Spacing between scroll-bar dots.
    /// </summary>
    private float ScollPointOffset = 30;

    private const string GreyPoint = "ScollBar/GreyPoint";
    private const string WhitePoint = "ScollBar/WhitePoint";
    private const string YellowPoint = "ScollBar/YellowPoint";
    private const string GreenPoint = "ScollBar/GreenPoint";

    /// <summary>
    /// Marker dot for the car in focus. It is created once in Start and never added to pointList,
    /// so TabSelected's cleanup leaves it in place.
    /// </summary>
    private GameObject yellowGO;
    private IList<GameObject> pointList = new List<GameObject>();

    /// <summary>
    /// Config index to grey dot position; displayYellowPoint looks the marker position up here.
    /// </summary>
    IDictionary<int, Vector3> greyDict = new Dictionary<int, Vector3>();
    /// <summary>
    /// Carousel index to car data. For cars the player does not own it holds a placeholder with
    /// only carId set.
    /// </summary>
    IDictionary<int, CarObj> carObjMap = new Dictionary<int, CarObj>();
    /// <summary>
    /// Car id to config index, filled for every configured car whatever the tab.
    /// </summary>
    IDictionary<string, int> indexMap = new Dictionary<string, int>();
    /// <summary>
    /// Carousel index to car model. Keys run 0..n-1 because GenCarList assigns them in sequence.
    /// </summary>
    IDictionary<int, GameObject> carGoMap = new Dictionary<int, GameObject>();
	
	void Start () 
	{
        UserGuide.DoGuide("guide2");
        UserGuide.DoGuide("guide3");
        UserGuide.DoGuide("carSelectPage");

        // goTransform and originalPos must be captured before GenCarList, because TabSelected and
        // LateUpdate position the container relative to originalPos.
        goTransform = transform;

        CarListSelection.Instance = this;

        RefreshTyreNum();

        originalPos = goTransform.localPosition;
        origentPlatformPos = carPlatform.localPosition;

        yellowGO = Instantiate(Resources.Load(YellowPoint)) as GameObject;
        yellowGO.transform.parent = ScollPanel.transform;
        yellowGO.transform.localScale = Vector3.one;
		GenCarList();
        // currentCarIdx is 0 at this point, so this makes defaultSelectedIdx right steps. For
        // example, with default 2 the carousel ends at index 2 and currentPosIdx is -2, and no car
        // sounds play.
        NavigateToIdx(defaultSelectedIdx - currentCarIdx);
        UpdatePanelInfo();

        // Subscribed only after the list exists, because the handler reads
        // carObjMap[currentCarIdx].
        openUpgradeCarPanelBtn.onStageChange += upgradeCarPanelHandler;
	}

    public static CarListSelection Instance = null;

    void OnDestroy() 
    {
        // Clearing the static reference keeps RefreshUi from reaching a destroyed page.
        CarListSelection.Instance = null;
    }

	Transform goTransform;

    public PkPlayerInfo PkInfo;

    private bool isUpgradePanelOpened;
    private float xOffset = 0;

    private UpgradePanel upgradePanelData;

    private bool isNavigating;
    private int defaultSelectedIdx = 0;
    private GameObject currentCarGo;
    private GameObject nextCarGo;
    private string displayType = "bought";
    private IDictionary<int, CarShowAnimation> curentCarShowComp = new Dictionary<int, CarShowAnimation> ();
    /// <summary>
    /// Both start buttons show the player's energy prefixed with "X". A missing label is skipped.
    /// </summary>
    public void RefreshTyreNum()
    {
        UILabel label1 = StartChallengeBtn.GetComponentInChildren<UILabel>();
        UILabel label2 = StartNormalBtn.GetComponentInChildren<UILabel>();
        if (label1 != null)
        {
            label1.text = "X" + Common.GlobalData.Player.energy.ToString();
        }
        if (label2 != null)
        {
            label2.text = "X" + Common.GlobalData.Player.energy.ToString();
        }
    }

    private UnityEngine.Vector3 originalPos;
    private bool isStorePanelOpened = false;

    private UnityEngine.Vector3 origentPlatformPos;
    public UIButton rightSelectBtn;

    public UIButton leftSelectBtn;
    public Transform carPlatform;

    public UISprite CarLevel;
    public UILabel CarInfoLabel;
    public Transform TopLeft;
    public TabButtonCollection tabBtnColl;

    public Transform CarProperty;

    /// <summary>
    /// OnSelected is called only while the button is selected, so an already closed panel is left
    /// alone.
    /// </summary>
    public void closeUpgradePanel()
    {
        if (openUpgradeCarPanelBtn.selected)
        {
            openUpgradeCarPanelBtn.OnSelected();
        }
    }

    /// <summary>
    /// Opening moves the upgrade panel to x 0, hides navigation, shifts the car right and passes it
    /// the current car id. Closing moves the panel to x -1000 and reverses the rest. The flag is
    /// cleared before UpdateSliderPanel so the preview bars are switched off.
    /// </summary>
    private void upgradeCarPanelHandler(bool selected)
    {
        if (selected)
        {
            isUpgradePanelOpened = true;
            Common.GlobalEvent.Instance.Dispatch("upgrade_car_btn_clicked");
            upgradePanel.transform.localPosition = new Vector3(0, upgradePanel.transform.localPosition.y, upgradePanel.transform.localPosition.z);

            SetCommonInfoActive(false);

            ResetCarPostion(true);
            refreshPanelValue();
        }
        else 
        {
            isUpgradePanelOpened = false;
            upgradePanel.transform.localPosition = new Vector3(-1000, upgradePanel.transform.localPosition.y, upgradePanel.transform.localPosition.z);
            SetCommonInfoActive(true);
            ResetCarPostion(false);

            UpdateSliderPanel(carObjMap[currentCarIdx]);
        }
        updateCarActiveInactive();
    }

    private void SetCommonInfoActive(bool active) 
    {
        leftSelectBtn.gameObject.SetActive(active);
        rightSelectBtn.gameObject.SetActive(active);
        tabBtnColl.gameObject.SetActive(active);
        TopLeft.gameObject.SetActive(active);
    }

    /// <summary>
    /// When moving right, xOffset becomes 800/3 (about 266.7) and is added to the container's
    /// current x, while the platform is set from its origin. Moving back subtracts the stored
    /// xOffset and resets the platform. xOffset is kept, because LateUpdate adds it while a panel
    /// is open.
    /// </summary>
    private void ResetCarPostion(bool onRight) 
    {
        if (onRight)
        {
            xOffset = carOffset / 3f;
            Vector3 pos = originalPos;
            pos.x = goTransform.localPosition.x + xOffset;
            goTransform.localPosition = pos;

            Vector3 carPlatformPos = origentPlatformPos;
            carPlatformPos.x += xOffset;
            carPlatform.localPosition = carPlatformPos;

        }
        else 
        {
            Vector3 pos = originalPos;
            pos.x = goTransform.localPosition.x - xOffset;
            goTransform.localPosition = pos;
            carPlatform.localPosition = origentPlatformPos;
        }
    }

    /// <summary>
    /// Fetches the UpgradePanel component on first use and caches it.
    /// </summary>
    private void refreshPanelValue() 
    {
        if (upgradePanelData == null)
        {
            upgradePanelData = upgradePanel.GetComponent<UpgradePanel>();
        }
        upgradePanelData.CarId = carObjMap[currentCarIdx].carId;
    }

    /// <summary>
    /// With the upgrade panel open, only the focused car stays active and its drag handling is
    /// turned off. With it closed, all cars are reactivated and dragging is turned back on for the
    /// focused car.
    /// </summary>
    private void updateCarActiveInactive() 
    {
        if (isUpgradePanelOpened)
        {
            for (int i = 0; i < TotalCars; i++)
            {
                GameObject go = carGoMap[i];
                if (currentCarIdx == i)
                {
                    UIDragPanelContents vr = go.GetComponent<UIDragPanelContents>();
                    vr.enabled = false;
                }
                else 
                {
                    NGUITools.SetActive(go, false);
                }
            }
        }
        else 
        {
            for (int i = 0; i < TotalCars; i++)
            {
                GameObject go = carGoMap[i];
                NGUITools.SetActive(go, true);

                if (currentCarIdx == i)
                {
                    UIDragPanelContents vr = go.GetComponent<UIDragPanelContents>();
                    vr.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Number of cars in the current tab, not the number of configured cars.
    /// </summary>
    public int TotalCars { get { return carGoMap.Keys.Count; } }

    /// <summary>
    /// Replays right clicks only, so an idx of zero or below changes nothing. isNavigating silences
    /// the car sounds during the replay.
    /// </summary>
    public void NavigateToIdx(int idx) 
    {
        isNavigating = true;

        for (int i = 0; i < idx; i++)
        {
            OnRightClick();
        }

        isNavigating = false;
    }

    /// <summary>
    /// Every dot is tracked in pointList so TabSelected can destroy it.
    /// </summary>
    private GameObject AddScollPoint(string pointPrefabName, Vector3 pos)
    {
        GameObject point = Instantiate(Resources.Load(pointPrefabName)) as GameObject;

        GlobalUtils.AddGameObjectChild(point, ScollPanel, pos);

        point.transform.localScale = Vector3.one;
        pointList.Add(point);
        return point;
    }

    /// <summary>
    /// Rebuilds the carousel for displayType. Every configured car gets a grey dot, but only cars
    /// matching the tab get a model and carousel keys.
    /// </summary>
    private void GenCarList()
    {
        currentPosIdx = 0;
        carObjMap.Clear();
        indexMap.Clear();
        carGoMap.Clear();

        BetterList<CarObj> cars = Common.ConfigUtil.Instance.GetAllCars();

        int carCount = cars.size;

        int visCarIdx = 0;
        for (int i = 0; i < carCount; i++)
        {
            string carId = cars[i].carId;
            // Centres the row of dots. For example, with 4 cars the x values are -60, -30, 0 and
            // 30.
            Vector3 pos = new Vector3(ScollPointOffset * i - ScollPointOffset * carCount / 2.0f, 0, 0);
            AddScollPoint(GreyPoint, pos);
            // Only the first position per index is stored. Later rebuilds compute the same values
            // while the car count stays the same.
            if (!greyDict.Keys.Contains(i))
            {
                greyDict.Add(i, pos);
            }
            // Overlay dots use z -1 and the yellow marker uses z -3, which separates them in depth
            // from the grey dot at z 0.
            pos = new Vector3(pos.x, 0, -1);
            
            bool hasCarBought = GlobalUtils.HasCarBought(carId);
            if (hasCarBought)
            {
                CarObj val = Common.GlobalData.Player.cars[carId];
                AddScollPoint(GreenPoint, pos);

                // Added before the tab filter so any car's dot can be found. A repeated car id
                // would make Add throw.
                indexMap.Add(carId, i);
                
                if (!"bought".Equals(displayType))
                {
                    continue;
                }
                // Focuses the carousel on the player's last used car if it appears in this tab.
                if (val.carId.Equals(Common.GlobalData.Player.lastCarId))
                {
                    defaultSelectedIdx = visCarIdx;
                }
                GameObject carDisplayGo = DisplayCar(val);
                // Initial layout places car n at n * 800. Navigation later repositions neighbours
                // on demand.
                carDisplayGo.transform.localPosition = new Vector3(visCarIdx * carOffset, 0, 0);

                carObjMap.Add(visCarIdx, val);

                carGoMap.Add(visCarIdx, carDisplayGo);

                visCarIdx++;
            }
            else 
            {
                // Unowned cars get a placeholder CarObj holding only the id.
                CarObj val = new CarObj();
                val.carId = carId;

                // A white dot marks only coin-priced cars; other money types get no overlay.
                if ("coin".Equals(GlobalUtils.GetBuyCarMoneyType(carId)))
                {
                    AddScollPoint(WhitePoint, pos);
                }

                indexMap.Add(carId, i);

                if (!"store".Equals(displayType))
                {
                    continue;
                }

                if (val.carId.Equals(Common.GlobalData.Player.lastCarId))
                {
                    defaultSelectedIdx = visCarIdx;
                }
                GameObject carDisplayGo = DisplayCar(val);
                carDisplayGo.transform.localPosition = new Vector3(visCarIdx * carOffset, 0, 0);
                carObjMap.Add(visCarIdx, val);
                carGoMap.Add(visCarIdx, carDisplayGo);

                visCarIdx++;
            }
        }

        // An empty tab shows a notice text instead of a car description.
        if (carObjMap.Count <= 0)
        {
            CarInfoLabel.text = "当前车市车辆已售罄，新车即将开放!";
        }
        else 
        {
            CarInfoLabel.text = string.Empty;
        }

        // display yellow point
        displayYellowPoint();
    }

    /// <summary>
    /// Creates a car model under this transform at scale 100, tilted -20 degrees about the x axis,
    /// and hands it the car data.
    /// </summary>
    private GameObject DisplayCar(CarObj carObj) {
        GameObject go = Instantiate(Resources.Load("CarSelectionPage/CarShowPrefab")) as GameObject;

        var carShowAnimation = go.GetComponent<CarShowAnimation>();
        carShowAnimation.CarObj = carObj;

        go.transform.parent = transform;
        go.transform.localScale = carLocalScale;
        go.transform.localPosition = Vector3.zero;
        go.transform.Rotate(Vector3.right, -20);
        return go;
    }

    /// <summary>
    /// Passing null matches neither tab name, so the current tab is kept and rebuilt.
    /// </summary>
    public static void RefreshUi()
    {
        if (CarListSelection.Instance)
        {
            CarListSelection.Instance.TabSelected(null);
        }
    }

    /// <summary>
    /// Resets both indices and switches the tab. The store tab starts at its first car. The bought
    /// tab keeps defaultSelectedIdx unless GenCarList finds the last used car. Then it destroys the
    /// models and dots and rebuilds everything.
    /// </summary>
    public void TabSelected(string selectedTabName) {
        currentPosIdx = 0;
        currentCarIdx = 0;
        if ("StoreBtnTab" == selectedTabName)
        {
            displayType = "store";
            defaultSelectedIdx = 0;
        }
        else if ("BoughtBtnTab" == selectedTabName)
        {
            displayType = "bought";
        }

        // remove all cars from the list
        foreach (GameObject go in carGoMap.Values)
        {
            Destroy(go);
        }

        carGoMap.Clear();
        foreach (GameObject point in pointList)
        {
            Destroy(point);
        }
        pointList.Clear();
        // Forgets the components that had a shape-change callback, since their cars are destroyed
        // above.
        curentCarShowComp.Clear ();
        // currentPosIdx is 0 again, so the container returns to its origin.
        goTransform.localPosition = originalPos;

        GenCarList();
        NavigateToIdx(defaultSelectedIdx - currentCarIdx);
        UpdatePanelInfo();
        UpdateCarInfo();
    }
	
	/// <summary>
	/// currentCarGo is set only by the first click, so nothing moves before any navigation.
	/// </summary>
	void LateUpdate()
	{
        if (currentCarGo == null) 
        {
            return;
        }

        if (!isUpgradePanelOpened && !isStorePanelOpened)
        {
            var from = goTransform.localPosition;
            var to = new Vector3(originalPos.x + carOffset * currentPosIdx, goTransform.localPosition.y, goTransform.localPosition.z);
            // Eases toward the target. For example, at 60 fps the factor is about 0.083, so each
            // frame covers roughly 8% of the remaining distance.
            goTransform.localPosition = Vector3.Lerp(from, to, Time.deltaTime * 5f);

            float xDelta = goTransform.localPosition.x - to.x;
            // Within 10 units of the target only the focused car stays visible; during the slide
            // all cars are shown.
            if (xDelta > -10 & xDelta < 10)
            {
                ActiveCars(false);
            }
            else 
            {
                ActiveCars(true);
            }
        }
        else 
        {
            // While a panel is open the container snaps to the target plus the side shift, without
            // easing.
            var to = new Vector3(xOffset + originalPos.x + carOffset * currentPosIdx, goTransform.localPosition.y, goTransform.localPosition.z);
            goTransform.localPosition = to;
        }
	}

    private bool currStatus = true;
    /// <summary>
    /// currStatus stops SetActive from being repeated every frame when nothing has changed.
    /// </summary>
    private void ActiveCars(bool active)
    {
        if (currStatus == active)
        {
            return;
        }
        currStatus = active;

        if (active)
        {
            foreach (var kvp in carGoMap)
            {
                kvp.Value.SetActive(true);
            }
        }
        else 
        {
            foreach (var kvp in carGoMap)
            {
                if (currentCarIdx == kvp.Key)
                {
                }
                else 
                {
                    kvp.Value.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Wraps from 0 to the last car. It places the previous car one carOffset to the left of the
    /// current one, then increments currentPosIdx so the container slides right. For example, with
    /// 3 cars at index 0, car 2 is moved to the current x - 800.
    /// </summary>
    public void OnLeftClick()
    {
        if (isUpgradePanelOpened || isStorePanelOpened)
        {
            return;
        }

        if (carGoMap.Count <= 0)
        {
            return;
        }

        currentCarGo = carGoMap[currentCarIdx];

        int nextIdx = currentCarIdx - 1;
        if (nextIdx < 0)
        {
            nextIdx = TotalCars - 1;
        }
        nextCarGo = carGoMap[nextIdx];
        nextCarGo.transform.localPosition = new Vector3(currentCarGo.transform.localPosition.x - carOffset, 0, 0);

        currentCarIdx = nextIdx;

        PlayCarSound();

        currentPosIdx++;
        UpdatePanelInfo();
        UpdateCarInfo();

        displayYellowPoint();
    }

    /// <summary>
    /// Wraps from the last car to 0. It places the next car one carOffset to the right of the
    /// current one, then decrements currentPosIdx so the container slides left.
    /// </summary>
    public void OnRightClick()
    {
        if (isUpgradePanelOpened || isStorePanelOpened)
        {
            return;
        }
        if (carGoMap.Count <= 0)
        {
            return;
        }

        currentCarGo = carGoMap[currentCarIdx];

        int nextIdx = currentCarIdx + 1;
        if (nextIdx >= TotalCars)
        {
            nextIdx = 0;
        }
        nextCarGo = carGoMap[nextIdx];
        nextCarGo.transform.localPosition = new Vector3(currentCarGo.transform.localPosition.x + carOffset, 0, 0);

        currentCarIdx = nextIdx;

        PlayCarSound();

        currentPosIdx--;
        UpdatePanelInfo();
        UpdateCarInfo();
        displayYellowPoint();
    }

    private void PlayCarSound() 
    {
        if (isNavigating)
        {
            return;
        }
        CarObj carObj = carObjMap[currentCarIdx];
        GlobalUtils.PlaySound(carObj.CarSelectionSound);
    }

    /// <summary>
    /// The store tab shows the lock description and the bought tab shows the car description. It
    /// does nothing when the tab is empty.
    /// </summary>
    private void UpdateCarInfo() 
    {
        if (!carObjMap.ContainsKey(currentCarIdx))
        {
            return;
        }
        var carObj = carObjMap[currentCarIdx];
        if (displayType.Equals("store"))
        {
            CarInfoLabel.text = carObj.LockDesc;
        }
        else if (displayType.Equals("bought")) 
        {
            CarInfoLabel.text = carObj.CarDesc;
        }
    }

    /// <summary>
    /// Shows the buttons for the focused car: operation buttons for owned cars, a special lock
    /// button for "special" cars, and otherwise an unlock button priced in the car's money type.
    /// With an empty tab all of them are hidden and the sliders are left alone.
    /// </summary>
    private void UpdatePanelInfo() {
        if (!carObjMap.ContainsKey(currentCarIdx))
        {
            NGUITools.SetActive(unLockCarBtn.gameObject, false);
            SpecialLockBtn.SetActive(false);
            NGUITools.SetActive(carOperationBtn, false);
            return;
        }
        CarObj carObj = carObjMap[currentCarIdx];

        if (GlobalUtils.HasCarBought(carObj.carId))
        {
            NGUITools.SetActive(LockIconSprite.gameObject, false);

            NGUITools.SetActive(carOperationBtn, true);
            NGUITools.SetActive(unLockCarBtn.gameObject, false);
            SpecialLockBtn.SetActive(false);

            // In PK status the challenge start button replaces the normal one.
            if (Common.GlobalData.IsOnPkStatus)
            {
                NGUITools.SetActive(StartChallengeBtn, true);
                NGUITools.SetActive(StartNormalBtn, false);
            }
            else 
            {
                NGUITools.SetActive(StartChallengeBtn, false);
                NGUITools.SetActive(StartNormalBtn, true);
            }

            // When this check is true, the direct level-upgrade button shows its cost, and the
            // upgrade panel button is hidden and its panel closed.
            if (GlobalUtils.IsCarMaxUpgrade(carObj.carId))
            {
                NGUITools.SetActive(openUpgradeCarPanelBtn.gameObject, false);
                NGUITools.SetActive(UpgradeCarLvBtn, true);
                UILabel label = UpgradeCarLvBtn.GetComponentInChildren(typeof(UILabel)) as UILabel;
                label.text = GlobalUtils.GetUpgradeCarLevelCost(carObj.carId).ToString();

                // make sure if upgrade button is opened then close it
                closeUpgradePanel();
            }
            else 
            {
                NGUITools.SetActive(openUpgradeCarPanelBtn.gameObject, true);
                NGUITools.SetActive(UpgradeCarLvBtn, false);
            }
        }
        else
        {
            string moneyType = GlobalUtils.GetBuyCarMoneyType(carObj.carId);
            // Special cars show only the special lock button and return early after the sliders
            // are updated.
            if ("special".Equals(moneyType))
            {
                SpecialLockBtn.SetActive(true);
                SpecialLockBtn display = SpecialLockBtn.GetComponent<SpecialLockBtn>();
                display.CarId = carObj.carId;

                NGUITools.SetActive(unLockCarBtn.gameObject, false);
                NGUITools.SetActive(carOperationBtn, false);
                UpdateSliderPanel(carObjMap[currentCarIdx]);
                return;
            }

            int buyCarMoney = GlobalUtils.GetBuyCarCost(carObj.carId);
            UnlockCarBtn btnUnlockCarScript = unLockCarBtn.gameObject.GetComponent<UnlockCarBtn>();
            // The lock icon is shown only for cash-priced cars.
            if ("cash".Equals(moneyType))
            {
                NGUITools.SetActive(LockIconSprite.gameObject, true);
            }
            else 
            {
                NGUITools.SetActive(LockIconSprite.gameObject, false);
            }
            btnUnlockCarScript.MoneyType = moneyType;
            btnUnlockCarScript.MoneyValue = buyCarMoney;

            NGUITools.SetActive(unLockCarBtn.gameObject, true);
            NGUITools.SetActive(carOperationBtn, false);
            SpecialLockBtn.SetActive(false);
        }
        UpdateSliderPanel(carObjMap[currentCarIdx]);
    }

    /// <summary>
    /// Passes a temporary CarObj carrying only the id and the chosen shape level to
    /// UpdateSliderPanel.
    /// </summary>
    private void UpdateMultiShapesCarSliderPanel(int level)
    {
        var carObj = carObjMap[currentCarIdx];

        var tempCarObj = new CarObj();
        tempCarObj.carId = carObj.carId;
        tempCarObj.level = level;

        UpdateSliderPanel(tempCarObj);
    }

    /// <summary>
    /// Detaches the shape-change callbacks of earlier cars first, then gives the focused
    /// multi-shape car one if it has none. The callback records its component in curentCarShowComp
    /// so the next call can detach it.
    /// </summary>
    private void UpdateSliderPanel(CarObj car) 
    {
        GameObject carObject = carGoMap[currentCarIdx];
        CarShowAnimation carAnimation = carObject.GetComponent<CarShowAnimation>();

        foreach (var kvp in curentCarShowComp) 
        {
            var xx = kvp.Value;
            xx.onCarChanged = null;
        }

        if (carAnimation.IsMultiShapes && carAnimation.onCarChanged == null)
        {
            carAnimation.onCarChanged = delegate (int level) {
                if (!curentCarShowComp.ContainsKey(currentCarIdx))
                {
                    curentCarShowComp.Add(currentCarIdx, carAnimation);
                }
                UpdateMultiShapesCarSliderPanel(level);
            };
        }

        // Owned cars are replaced by the player's stored object, so the sliders show the player's
        // stats.
        if (Common.GlobalData.Player.cars.ContainsKey(car.carId))
        {
            car = Common.GlobalData.Player.cars[car.carId];
        }

        const int AccMax = 10;
		// Sliders are normalised to fixed ceilings: acceleration 10, speed 500, oil 30, weight
		// 500. For example, a max speed of 250 gives 0.5.
		SliderAcceleration.sliderValue = (float)(car.Acc / AccMax);
		SliderBoxMaxSpeed.sliderValue = (float)(car.MaxSpeed / 500f);
		SliderBoxOilVolume.sliderValue = (float)(car.Oil / 30f);
		SliderBoxWeight.sliderValue = car.Quality / 500f;

        // The level sprite uses whichever is higher, the current level or the initial level.
        CarLevel.spriteName = GlobalUtils.GetLevelSpriteNameByCarLevel(Mathf.Max(car.level, car.InitLevel));

        // Preview bars show next-level stats only while the upgrade panel is open.
        if (isUpgradePanelOpened)
        {
            SetPreviewSliderValue(SliderAcceleration, (float)(car.NextAcc / AccMax));
            SetPreviewSliderValue(SliderBoxMaxSpeed, (float)(car.NextMaxSpeed / 500f));
            SetPreviewSliderValue(SliderBoxOilVolume, (float)(car.NextOil / 30f));
        }
        else 
        {
            DisablePreviewSlider(SliderAcceleration);
            DisablePreviewSlider(SliderBoxMaxSpeed);
            DisablePreviewSlider(SliderBoxOilVolume);
        }
    }

    /// <summary>
    /// A negative value hides the preview bar instead of drawing it.
    /// </summary>
    private void SetPreviewSliderValue(UISlider slider, float value)
    {
        ComplexScollBarHandler handler = slider.gameObject.GetComponent<ComplexScollBarHandler>();

        if (value >= 0)
        {
            handler.DisplayEnabled = true;
            handler.SliderValue = value;
        }
        else
        {
            handler.DisplayEnabled = false;
        }
    }

    private void DisablePreviewSlider(UISlider slider)
    {
        ComplexScollBarHandler handler = slider.gameObject.GetComponent<ComplexScollBarHandler>();
        handler.DisplayEnabled = false;
    }

    #region "Functions called by button click on the page"
	/// <summary>
	/// Checks coins locally, then asks the server to upgrade. The callback re-reads the car from
	/// the player's data, rebuilds a multi-shape car's animation, and replaces the map entry before
	/// refreshing the buttons. It then offers a share dialog.
	/// </summary>
	public void UpgradeCarLevel()
	{
        Debug.Log("upgrade current car level");
        CarObj carObj = carObjMap[currentCarIdx];
        string carId = carObj.carId;

        int money = GlobalUtils.GetUpgradeCarLevelCost(carId);

        if (money > Common.GlobalData.Player.coin)
        {
            MessageBox.PopupMessage("金币不足");
            return;
        }

        Waiting.Display();
        Common.RemoteClient.Instance.UpgradeCar(carId, delegate(RemoteService.RemoteServiceResponseResult result)
        {
            Waiting.RemoveAll();
            carObj = Common.GlobalData.Player.cars[carId];

            if (carObj.IsMultiShapes)
            {
                GameObject go = carGoMap[currentCarIdx];
                CarShowAnimation carAnimation = go.GetComponent<CarShowAnimation>();
                carAnimation.Clear();
                carAnimation.CarObj = carObj;
            }

            // Remove then Add, because Add would throw on the existing key.
            carObjMap.Remove(currentCarIdx);
            carObjMap.Add(currentCarIdx, carObj);

            UpdatePanelInfo();

            var p = new ConfirmDialogPopup ();
            p.Msg = "碉堡了,我的赛车又升级啦！\n要和好友分享这开心一刻吗?";
            UMShareInfo share = new UMShareInfo(UMShareApi.SharePlatform.QQ, false, null);
            share.Content = "碉堡了,我的赛车又要升级啦！更多个性赛车尽在《全民飞车》,大家还在等什么,快快加入吧！";
            share.ClickUrl = GlobalUtils.GetShareUrl ();
            p.OnOkClick = delegate() {
                UMShareApi.Instance.OpenShare (share,delegate(UMShareResult result2) {
                    if(result2.Result) {
                        MessageBox.PopupMessage ("分享成功");
                    }
                });
            };
            p.Open ();
        });
	}

	/// <summary>
	/// Checks cash or coin only for those two money types; other types go straight to the server.
	/// </summary>
	public void BuyCar () 
	{
		string buyCarId = carObjMap[currentCarIdx].carId;
        string moneyType = GlobalUtils.GetBuyCarMoneyType(buyCarId);
        int val = GlobalUtils.GetBuyCarCost(buyCarId);

        if ("cash".Equals(moneyType) && Common.GlobalData.Player.cash < val)
        {
            MessageBox.PopupMessage("奖杯不足");
            return;
        }
        else if ("coin".Equals(moneyType) && Common.GlobalData.Player.coin < val)
        {
            MessageBox.PopupMessage("金币不足");
            return;
        }

        Waiting.Display();
        Common.RemoteClient.Instance.BuyCar(buyCarId, delegate(RemoteService.RemoteServiceResponseResult result)
        {
            Waiting.RemoveAll();
            Debug.Log("buying car successfully");
            TabButton buyTabBtnScript = tabBtnColl.transform.FindChild("BoughtBtnTab").GetComponent<TabButton>();

            // Storing the bought car as the last used car makes the refreshed bought tab focus on
            // it.
            Common.GlobalData.Player.lastCarId = buyCarId;
            tabBtnColl.Refresh(buyTabBtnScript);
        });
	}
    #endregion

    /// <summary>
    /// Follows carousel index to car id, car id to config index, and config index to grey dot
    /// position, then places the marker there at z -3. It is hidden when the tab is empty.
    /// </summary>
    private void displayYellowPoint()
    {
        if (currentCarIdx < 0)
        {
            return;
        }

        if (carObjMap.Count <= 0)
        {
            NGUITools.SetActive(yellowGO, false);
            return;
        }
        NGUITools.SetActive(yellowGO, true);

        CarObj curCarObj = carObjMap[currentCarIdx];
        string carId = curCarObj.carId;
        int displayIdx = indexMap[carId];

        Vector3 pos = greyDict[displayIdx];
        
        yellowGO.transform.localPosition = new Vector3(pos.x, pos.y, -3f);
    }

    /// <summary>
    /// On the start button is clicked, display the store tool panel
    /// </summary>
    public void OnStartBtnClick()
    {
        // The first press opens the store tool panel; a press while it is open starts the race.
        Common.GlobalEvent.Instance.Dispatch("start_race_btn_clicked");
        DisplayStoreToolPanel();
    }

    /// <summary>
    /// The car is recorded as last used even when the race is then refused for lack of energy.
    /// </summary>
    private void StartRace() 
    {
        CarObj carObj = carObjMap[currentCarIdx];

        Common.GlobalData.Player.lastCarId = carObj.carId;

        if (Common.GlobalData.Player.energy <= 0)
        {
            MessageBox.PopupMessage("您的轮胎数不足，请等待几分钟，或者去商店购买轮胎");
            return;
        }
        NavigationPanel.Instance.DisplayLoadingGamePage();
    }

    /// <summary>
    /// Hiding moves the car right and then 100 units down. Showing calls ResetCarPostion(false),
    /// which restores the container's y from originalPos and the platform from its origin. PkInfo
    /// is hidden only here; the show branch refreshes it.
    /// </summary>
    private void SetActiveForToolPanel(bool active)
    {
        SetCommonInfoActive(active);
        UpgradeCarLvBtn.SetActive(active);
        UpgradeCarGroupBtn.gameObject.SetActive(active);
        CarProperty.gameObject.SetActive(active);
        ScollPanel.SetActive(active);

        ResetCarPostion(!active);
        CarInfoLabel.gameObject.SetActive(active);

        int yOffset = 100;
        if (active)
        {
            UpdatePanelInfo();
            PkInfo.RefreshUi();
        }
        else 
        {
            {
                Vector3 pos = goTransform.localPosition;
                pos.y -= yOffset;
                goTransform.localPosition = pos;
            }

            {
                Vector3 pos = carPlatform.localPosition;
                pos.y -= yOffset;
                carPlatform.localPosition = pos;
            }

                PkInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// An open store panel turns this call into StartRace. Otherwise it closes the upgrade group if
    /// open, hides the page controls, and slides a new store panel from x -1000 to 0 over 0.2
    /// seconds. Closing the panel restores the controls, and the tween removes itself when it
    /// finishes.
    /// </summary>
    private void DisplayStoreToolPanel() 
    {
        if (isStorePanelOpened)
        {
            StartRace();
            return;
        }

        if (isUpgradePanelOpened)
        {
            UpgradeCarGroupBtn.OnSelected();
            isStorePanelOpened = true;
        }
        else
        {
            isStorePanelOpened = true;
        }
        SetActiveForToolPanel(false);

        Vector3 localPos = Vector3.zero;
        localPos.x -= 1000;

        GameObject storePanel = Instantiate(Resources.Load("CarSelectionPage/StoreToolsList")) as GameObject;
        storePanel.transform.parent = transform.parent;
        storePanel.transform.localPosition = localPos;
        storePanel.transform.localScale = Vector3.one;

        StoreToolPanel script = storePanel.GetComponent<StoreToolPanel>();
        script.onCloseCallback = delegate()
        {
            isStorePanelOpened = false;
            SetActiveForToolPanel(true);
        };

        TweenPosition tp = storePanel.AddComponent<TweenPosition>();
        tp.from = localPos;
        tp.to = Vector3.zero;
        tp.duration = 0.2f;
        tp.enabled = true;
        tp.onFinished = delegate(UITweener tween)
        {
            UserGuide.DoGuide("guide2.1");
            Destroy(tp);
        };
    }
}
