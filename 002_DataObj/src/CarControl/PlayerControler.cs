/*
 * Drives the player's car each frame: forward motion by velocity, lane changes from keyboard or
 * button input, a staged jump, speed boosts, particle and engine-audio states, running out of oil,
 * and the end-of-round report. Awake, init and Start set up car stats, lane, driver and particles,
 * and ReadyGo sets _startFlag before Update does more than move forward. Update calls the
 * ApplyJump delegate, which points at one jump stage at a time and reassigns itself to move on. It
 * also calls the ChangeSpeed multicast delegate, which speed-band, boost and no-oil handlers join
 * and leave. EndGame picks a remote finish call by game mode, and exitRate shows the result
 * screens in its callback.
 */
using UnityEngine;
using System.Collections.Generic;
using CarControl.Audio;

namespace CarControl
{
	public class PlayerControler : BaseCar
	{
		/// <summary>
		/// Converts distance along z to run length in EndGame: a position.z of 600 gives a
		/// runLength of 1000.
		/// </summary>
		public const float ZScale = 0.6f;

		/// <summary>
		/// The product is 6.0, so Start turns a car MaxSpeed of 300 into a maxVelocity of 50 and
		/// the starting 70 into about 11.67.
		/// </summary>
		public const float M2S = 3.6f*1.66666666667f;//from km/h speed to m/s
		public NpcCarControler tailNpc {
			get;
			set;
		}

        public bool IsDoctorCar = false;

		private bool _jsJumping = false;
		public bool isJumping {
			get {
				return _jsJumping;
			}
		}

		/// <summary>
		/// Extra headroom above maxVelocity that UpdateSpeed may reach; SpeedUp sets it to a tenth
		/// of maxVelocity, and Update drains it at 10 per second and shows the SpeedUp particle
		/// while it is positive.
		/// </summary>
		public float additionVelocity = 0;
        /// <summary>
        /// Added to acceleration in UpdateSpeed; SpeedUp only ever raises it, to acceleration0
        /// times the rate.
        /// </summary>
        internal float additionAcceleration = 0;
        /// <summary>
        /// Start sets it to 80 / M2S (about 13.33), while the car's actual starting velocity is 70
        /// / M2S.
        /// </summary>
        internal float initVelocity;
		/// <summary>
		/// Until ReadyGo sets this, Update only moves the car forward; EndGame clears it again.
		/// </summary>
		private bool _startFlag = false;
		public int Level = 1;

        [HideInInspector]
        public string NGasParticalName = "NGasParticle";

		//jump enable fact
		const int _JPFAC = 31;
		/// <summary>
		/// Bit mask of jump conditions; isReadyToJump needs it to equal 31, so all five low bits
		/// must be set. In this class, bit 1 is cleared while a jump is in progress and bit 2
		/// follows whether the car is centred on its target lane; the other bits stay set unless
		/// another caller clears them through SetJumpFact.
		/// </summary>
		int _jumFac = _JPFAC;//jump fac, can jump when all bits are set


		/// <summary>
		/// paren`t root add
		/// </summary>
		private void createShadow()
		{
			Transform root=transform.FindChild("CarBody");
			if(root==null)
			{
				Debug.LogError("Not find child named with:CarBody");
				return;
			}
			GameObject go=new GameObject("CarShadow");
			shadow=Instantiate(root) as Transform;
			shadow.parent=go.transform;
			Vector3 vl=Vector3.one;
			vl.y=0;
			shadow.localScale=vl;
			vl=root.localPosition;
			vl.y = 0;
			shadow.localPosition=vl;
			Component[] coms=shadow.GetComponentsInChildren(typeof(MeshRenderer));
			Material mat = new Material(Shader.Find("Diffuse"));
			mat.color = Color.black;
			for(int i=0;i<coms.Length;i++)
			{
				var item=coms[i] as MeshRenderer;
				item.material=mat;
			}
			this.shadow = go.transform;
		}

        public float verticalVelocity = 0.0f;
		/// <summary>
		/// Each jump overwrites this before use: waitForJump derives it from step1Time and
		/// jumpStep2 from step3Time.
		/// </summary>
		private float gravity = -20;
		public float InitHorizonVelocity = 3f;
        /// <summary>
        /// Per-frame updater run by Update after movement; init sets it to the shared default.
        /// </summary>
        internal DynamicUpdater dynamicUpdater;
        /// <summary>
        /// Update invokes this once per frame when not jumping. UpdateSpeed is its first target,
        /// and the speed-band, boost-persistence and no-oil handlers add and remove themselves,
        /// running in subscription order.
        /// </summary>
        internal DVoidNoParams ChangeSpeed;
        internal BaseDriver driver;
        private Transform shadow;
        /// <summary>
        /// PlayingState is the audio state last sent to AudioPlayer and AudioState is the wanted
        /// one; Update calls ChangeStateAudio whenever they differ.
        /// </summary>
        internal SpeedAudioState PlayingState;
        internal SpeedAudioState AudioState;
        private Transform _speedUpParticleInstance;
        private Transform _highSpeedParticleInstance;
        private Transform _speedStateParticle;
        private bool isUserControlEnabled;
        /// <summary>
        /// Current jump stage, invoked on every started frame; each stage reassigns it to the next:
        /// waitForJump, jumpStep1 to jumpStep4, then back to waitForJump.
        /// </summary>
        private UpdatePosition ApplyJump;
        /// <summary>
        /// While true, Update returns at once and leaves movement to OutOfControlAnim; that
        /// animation's onFinished callback clears it.
        /// </summary>
        public bool isOutControl;

		/// <summary>
		/// Registers this object as the global player even when no game is running, in which case
		/// the component stays disabled; user input stays off until ReadyGo.
		/// </summary>
		public void Awake()
        {
            BaseCar.player = this;
            if (!Common.GlobalData.IsPlaying)
            {
                enabled = false;
            }
            else
            {
                isUserControlEnabled = false;
                enabled = true;
            }
        }

        /// <summary>
        /// Installs new shared hit checkers and updaters in static fields, so each call replaces
        /// the ones other code uses. It then builds the driver for the player's current driver id,
        /// falling back to Driver1 for an unknown id. Audio comes from CarAudio when assigned,
        /// otherwise from the driver. It also resets the jump mask and points ApplyJump at
        /// waitForJump and ChangeSpeed at UpdateSpeed, which Update needs to be set.
        /// </summary>
        public override void init()
        {
            base.init();
            createShadow();
            CarControl.DynamicHitChecker.DefaultChecker = new DynamicHitChecker();
            CarControl.DynamicHitChecker.BumperChecker = new BumperHitChecker();
            CarControl.DynamicHitChecker.GhostChecker = new GhostHitChecker();
            DynamicUpdater.defaultUpdater = new DynamicUpdater();
            DynamicUpdater.attractGoldUpdater = new DynamicUpdaterAttractGold();
            string currDriverId = Common.GlobalData.Player.currDriverId;
            switch (currDriverId)
            {
                case "DRV-1":
                    {
                        driver = new Driver1();
                        break;
                    }
                case "DRV-2":
                    {
                        driver = new Driver2();
                        break;
                    }
                case "DRV-3":
                    {
                        driver = new Driver3();
                        break;
                    }
                case "DRV-4":
                    {
                        driver = new Driver4();
                        break;
                    }
                case "DRV-5":
                    {
                        driver = new Driver5();
                        break;
                    }
                case "DRV-6":
                    {
                        driver = new Driver6();
                        break;
                    }
                case "DRV-7":
                    {
                        driver = new Driver7();
                        break;
                    }
                default:
                    {
                        driver = new Driver1();
                        break;
                    }
            }
            driver.OnWake();
            if (CarAudio != null)
            {
                CarAudio.Awake();
            }
            else
            {
                driver.ImportAudios();
            }
            dynamicUpdater = DynamicUpdater.defaultUpdater;
            DynamicHitChecker = CarControl.DynamicHitChecker.DefaultChecker;
            _jumFac = _JPFAC;
            ApplyJump = new UpdatePosition(waitForJump);
            ChangeSpeed = new DVoidNoParams(UpdateSpeed);
        }

        /// <summary>
        /// Starts the race; because PlayingState None differs from AudioState SpeedUp, the next
        /// Update plays the SpeedUp engine sound.
        /// </summary>
        public void ReadyGo()
        {
            _startFlag = true;
            isUserControlEnabled = true;
            PlayingState = SpeedAudioState.None;
            AudioState = SpeedAudioState.SpeedUp;
        }

        /// <summary>
        /// acceleration0 is the base rate, overwritten in Start from car data; acceleration1 and
        /// acceleration2 are the weaker rates UpdateSpeed switches to past the velocity steps.
        /// </summary>
        internal float acceleration0=8;
        protected float acceleration1=1;
        protected float acceleration2=0.5f;

        /// <summary>
        /// These are fractions of maxVelocity until Start multiplies them in place: with
        /// maxVelocity 50 they become 30 and 40.
        /// </summary>
        internal float velocityStep1=0.6f;
        protected float velocityStep2=0.8f;
        internal float acceleration=8;
        /// <summary>
        /// Consumes one launch-power package item and, when that succeeds, doubles acceleration0
        /// and acceleration1. Start assigns acceleration0 from car data, so the doubled base lasts
        /// only if this runs after Start. Returns false and changes nothing when the item cannot be
        /// used.
        /// </summary>
        public bool LanchPower()
        {
            if (Common.GlobalData.Player.UsePackageItem(ItemConfig.ITEM_ID_LAUNCHPOWER))
            {
                acceleration0 = acceleration0 * 2;
                acceleration1 = acceleration1 * 2;
                return true;
            }
            return false;
        }

        public void OpenTailLight(bool isOpen)
        {
			TailLight[] lights = this.GetComponentsInChildren<TailLight>();
			if(isOpen)
			{
				foreach(TailLight light in lights)
				{	
					light.Open();		
				}	
			}
			else
			{
				foreach(TailLight light in lights)
				{	
					light.Close();		
				}	
			}
        }
		private void InitTailLight()
		{
			TailLight[] lights = this.GetComponentsInChildren<TailLight>();
			foreach(TailLight light in lights)
			{	
				light.InitLight();		
			}
		}
        /// <summary>
        /// Sets up the car for a round from the round's car data. The car spawns in lane 2, whose x
        /// target is 2 * 2 + 1 = 5. The SpeedUp particle is placed at car height and parented to
        /// the car. HightSpeedParticle stays unparented, and Update moves it along z.
        /// SpeedStateParticle is parented 1.7 behind the car's rear. All three start hidden.
        /// </summary>
        public virtual void Start()
        {
			BaseCar.player = this;
			if(!Common.GlobalData.IsPlaying)
			{
				enabled = false;
                return;
			}
            NpcCarControler.isDoctor = false;
            DataObj.CarObj carObj = Common.GlobalData.getRoundData().carObj;
            Weight = carObj.Quality;
            maxVelocity = (float)(carObj.MaxSpeed / M2S);
            horizonVelocity = InitHorizonVelocity;
            acceleration0 = (float)carObj.Acc;
            initVelocity = 70 / M2S;
            velocity = initVelocity;
            initVelocity += 10 / M2S;
            position=transform.position;
            currentLane=2;
            nextLane=currentLane;
            xMoveTarget=nextLane*2f+1f;
            position.x=xMoveTarget;
            transform.position=position;

            acceleration=acceleration0;
            velocityStep1=maxVelocity*velocityStep1;
            velocityStep2=maxVelocity*velocityStep2;

            Vector3 vThis=transform.position;
            vThis.y += height;
            _speedUpParticleInstance = ParticalControl.GetParticalInstance("SpeedUp");
            _speedUpParticleInstance.position = vThis;
            _speedUpParticleInstance.rotation = transform.rotation;
            _speedUpParticleInstance.gameObject.SetActive(false);
            _speedUpParticleInstance.parent = transform;
            _highSpeedParticleInstance = ParticalControl.GetParticalInstance("HightSpeedParticle");
            _highSpeedParticleInstance.gameObject.SetActive(false);
            _speedStateParticle = ParticalControl.GetParticalInstance("SpeedStateParticle");
            _speedStateParticle.gameObject.SetActive(false);
            _speedStateParticle.parent = transform;
            vThis.x = 0;
            vThis.y = height / 2;
            vThis.z = -1.7f - HalfLength;
            _speedStateParticle.localPosition = vThis;
			
			InitTailLight();
        }

        /// <summary>
        /// World z of the car's front end.
        /// </summary>
        public float CarHead
        {
            get
            {
                return position.z + HalfLength;
            }
        }

        /// <summary>
        /// The net effect is isUserControlEnabled = control.
        /// </summary>
        public void SetUserControlActive(bool control)
        {
            if (!isUserControlEnabled && control)
            {
                isUserControlEnabled = true;
            }
            if (isUserControlEnabled && !control)
            {
                isUserControlEnabled = false;
            }
        }
		
		public DriverAudio CarAudio;
        bool _keyPress;
		public int BtnDirect=0;
        /// <summary>
        /// Sets direct for this frame: -1 for A or Left, 1 for D or Right, otherwise BtnDirect.
        /// Once any key has been pressed, a frame with no key held sets 0 and overrides BtnDirect.
        /// For 0.4 s after a jump press (Space or Jump), direct is held at 0 so a lane change
        /// cannot start alongside the jump; Space itself only records the press time that
        /// waitForJump reads. Does nothing while airborne.
        /// </summary>
        void KeyPressChecker()
        {
            if (isJumping)
            {
                return;
            }
			direct=0;
			if(_lastJumpPresTime+0.4f>Time.time )
			{
				return;
			}
			direct=BtnDirect;
			if(Input.GetKeyDown (KeyCode.Space) )
			{
				_lastJumpPresTime=Time.time;
				return;	
			}
			
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                direct = -1;
				_keyPress=true;
            }
            else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                direct = 1;
				_keyPress=true;
            }
			else if(_keyPress)
			{
				direct=0;
			}
        }

        /// <summary>
        /// Returns the sign of the remaining x move to the lane target; within 0.1 of it, the sign
        /// is picked at random.
        /// </summary>
        public int PlantTo()
        {
            float to = xMoveTarget - position.x;
            if (Mathf.Abs(to) < .1f)
                to = UnityEngine.Random.Range(-1f, 1f);
            
            return (to > 0 ? 1 : -1);
        }        

        float _lastJumpPresTime=0;
        /// <summary>
        /// Records a jump request; waitForJump starts the jump if the car becomes ready within 0.5
        /// s of this time.
        /// </summary>
        public void Jump()
        {
            _lastJumpPresTime=Time.time ;
        }


        /// <summary>
        /// Each frame it advances z by velocity and updates the lane-alignment bit. It then reads
        /// input, runs the jump stage, handles lanes and onChaSide checks only on the ground, runs
        /// the dynamic updater and writes the position back. Speed, boost decay, particles and
        /// audio are skipped while airborne.
        /// </summary>
        public virtual void Update()
        {
			//if game is pause,it does not update 
			if(MainCamera.isPause)
			{
				return;	
			}
            if (isOutControl)
            {
                return;
            }
            position = transform.position;
            position.z += velocity * Time.deltaTime;
            if (!_startFlag)
            {
                transform.position = position;
                return;
            }

            // Bit 2 is set only while x is within 0.1 of the lane target, so a jump cannot start
            // during a lane change.
            SetJumpFact(Mathf.Abs(xMoveTarget - position.x) < .1f,2);
			
			//only input valid when user control is true
			if(isUserControlEnabled)
            KeyPressChecker();
			
            ApplyJump.Invoke();
            CaleCurrentLane();
            if (!isJumping)
            {
                CaleNextLane();
                turnLane();
                checkMocha();
            }

            dynamicUpdater.OnUpdate();
            transform.position = position;

            if (isJumping)
            {
                return;
            }

            ChangeSpeed();

            // Boost decay example: an additionVelocity of 5 reaches 0 after 0.5 s at 10 per
            // second. The particle is toggled only when the state changes, not on every frame.
            if (additionVelocity > 0)
            {
                additionVelocity -= 10 * Time.deltaTime;

                if (!_isShowSpeedUp)
                {
                    _isShowSpeedUp = true;
                    _speedUpParticleInstance.gameObject.SetActive(_isShowSpeedUp);
                }
            }
            else
            {
                additionVelocity = 0;

                if (_isShowSpeedUp)
                {
                    _isShowSpeedUp = false;
                    _speedUpParticleInstance.gameObject.SetActive(_isShowSpeedUp);
                }
            }
			// Above half of maxVelocity the speed-state particle shows; above 0.6 the high-speed
			// particle also shows and follows the car's z. The comparisons with MoCha keep the
			// MoCha and NoOil audio states from being replaced by speed states, because the enum
			// orders them last.
			if (velocity > maxVelocity * 0.5)
            {
                _isShowHighState = true;
                _speedStateParticle.gameObject.SetActive(true);
                if (velocity > maxVelocity * 0.6)
                {
                    if (!_isShowHighSpeedUp)
                    {
                        _isShowHighSpeedUp = true;
                        _highSpeedParticleInstance.gameObject.SetActive(true);
                    }
                    Vector3 vHSpeedUp = _highSpeedParticleInstance.position;
                    vHSpeedUp.z = position.z;
                    _highSpeedParticleInstance.position = vHSpeedUp;

                    if (AudioState < SpeedAudioState.MoCha)
                    {
                        AudioState = SpeedAudioState.HighSpeed;
                    }
                }
            }
            else if (_isShowHighState)
            {
                _speedStateParticle.gameObject.SetActive(false);
                if (_isShowHighSpeedUp)
                {
                    _isShowHighSpeedUp = false;
                    _highSpeedParticleInstance.gameObject.SetActive(false);
                }
                if (AudioState < SpeedAudioState.MoCha)
                {
                    AudioState = SpeedAudioState.SpeedUp;
                }
            }

            // Plays only when the state has changed, since ChangeStateAudio copies AudioState into
            // PlayingState.
            if (PlayingState != AudioState)
            {
                AudioPlayer.PlayCarState(ChangeStateAudio());
            }
        }

        /// <summary>
        /// Returns the sound name for the state; None and NoOil give null, which PlayCarState also
        /// receives when the car stops.
        /// </summary>
        internal virtual string ChangeStateAudio()
        {
            PlayingState = AudioState;
            string stateName = null;

            switch (PlayingState)
            {
                case SpeedAudioState.SpeedUp:
                    stateName = "SpeedUp";
                    break;
                case SpeedAudioState.HighSpeed:
                    stateName = "InHighSpeed";
                    break;
                case SpeedAudioState.MoCha:
                    stateName = "MoCha";
                    break;
            }

            return stateName;
        }

        /// <summary>
        /// Makes UpdateSpeed skip its next call, so no speed is gained in that frame.
        /// </summary>
        protected override void onChaSide()
        {
            base.onChaSide();
            isOnChaSide = true;
        }

        bool isOnChaSide;
        /// <summary>
        /// Accelerates while velocity is below maxVelocity plus additionVelocity. It drops to
        /// acceleration1 past velocityStep1 and to acceleration2 past velocityStep2; once at
        /// acceleration2, the check against it stops further switching. Example with maxVelocity
        /// 50: full rate up to 30, then 1 per second up to 40, then 0.5. Above 1.05 times
        /// maxVelocity it slows at the current rate, and in between nothing changes.
        /// </summary>
        internal void UpdateSpeed()
        {
            if (isOnChaSide)
            {
                isOnChaSide = false;
                return;
            }
            if (velocity < maxVelocity + additionVelocity)
            {
                velocity += (acceleration + additionAcceleration) * Time.deltaTime;
                if (velocity > velocityStep1 && acceleration > acceleration2)
                {
                    if (velocity > velocityStep2 && acceleration > acceleration2)
                        acceleration = acceleration2;
                    else
                        acceleration = acceleration1;
                }
            }
            else if (velocity > maxVelocity * 1.05f)
            {
                velocity -= acceleration * Time.deltaTime;
            }
        }
        /// <summary>
        /// Starts a speed-up band that ends endPoint ahead of the current z; CheckInSpeedPlace
        /// stays in ChangeSpeed until the car passes that point.
        /// </summary>
        internal void IntoSpeedUpCheckPoint(float endPoint)
        {
            _speedUpEndPoint = endPoint + position.z;
            speedUped = false;
            ChangeSpeed += CheckInSpeedPlace;
            UserGuide.DoGuide("meetSpeedUpBand");
        }

        /// <summary>
        /// Lane parity (currentLane % 2) that earns the boost inside the band.
        /// </summary>
        internal void SetSpeedUpRndLane(int rnd)
        {
            _speedUpRnd = rnd;
        }

        float _speedUpEndPoint = 0;
            
        /// <summary>
        /// Inside the band, it boosts on every frame the car's lane parity matches _speedUpRnd.
        /// Past the end, it unsubscribes and, if any boost was earned, hands over to
        /// persistSpeedUp.
        /// </summary>
        internal void CheckInSpeedPlace()
        {
            if (position.z < _speedUpEndPoint)
            {
                if (currentLane % 2 == _speedUpRnd)
                {
                    SpeedUp(0.2f);
                    speedUped = true;
                }
            }
            #region for audio
            else
            {
                ChangeSpeed -= CheckInSpeedPlace;
                if (speedUped)
                {
                    speedUped = false;
                    persistSpUpTime = 0;
                    ChangeSpeed += persistSpeedUp;
                }
            }
            #endregion
        }
        int _speedUpRnd = 0;

        #region for audio
        float persistSpUpTime = 0;
        /// <summary>
        /// Keeps boosting for one second after the car leaves a band, then removes itself from
        /// ChangeSpeed.
        /// </summary>
        void persistSpeedUp()
        {
            persistSpUpTime += Time.deltaTime;
            if (persistSpUpTime < 1f)//persist 1s
            {
                SpeedUp(0.2f);
            }
            else
            {
                ChangeSpeed -= persistSpeedUp;
            }
        }
        #endregion

        bool speedUped;

        DynamicHitChecker _dynamicHitChecker;
        internal DynamicHitChecker DynamicHitChecker {
            get {
                return _dynamicHitChecker;
            }
            set
            {
                _dynamicHitChecker=value;
            }
        }

        public void PreCheckHit()
        {
            DynamicHitChecker.PreCheck();
        }
        /// <summary>
        /// Copies the shared player position onto this transform after hit checks.
        /// </summary>
        public void EndCheckHit()
        {
            transform.position = BaseCar.player.position;
        }

        public bool CheckHit(NpcCarControler car)
        {
            return DynamicHitChecker.CheckHit(car);
        }

        float waitingForEndGame=0;
        /// <summary>
        /// Subscribes NoOilSpeedChange, which brakes the car to a halt and then ends the game, and
        /// resets the wait timer.
        /// </summary>
        public void OidEnd()
        {
            waitingForEndGame = 0;
            ChangeSpeed += NoOilSpeedChange;
            driver.OnOilEnd();
        }
        /// <summary>
        /// Undoes OidEnd: restarts camera running and input, replays the state audio, unsubscribes
        /// the braking handler and restores acceleration0 if acceleration was negative.
        /// </summary>
        public void addOil()
        {
            MainCamera.Running = true;
            SetUserControlActive(true);
            AudioPlayer.PlayCarState(ChangeStateAudio());
            ChangeSpeed -= NoOilSpeedChange;
            waitingForEndGame = 0;
            if (acceleration < 0)
            {
                acceleration = acceleration0;
            }
            GamePagePanel.Instance.SetToolActive(true);
        }

        bool _allEndGame = true;

        /// <summary>
        /// Setting this to false restores acceleration0 and makes NoOilSpeedChange do nothing, so
        /// the car is neither stopped nor ended.
        /// </summary>
        internal bool allowEndGame {
            get {
                return _allEndGame;
            }
            set {
                _allEndGame = value;
                if (!value)
                {
                    acceleration = acceleration0;
                }
            }
        }

        /// <summary>
        /// The first call sets acceleration to -6 and shows the out-of-oil panel; velocity then
        /// falls by 6 per second, so a speed of 30 takes 5 s. Once velocity would go below 0, it is
        /// clamped to 0 and running and input stop. After a further 3 s, EndGame runs; setting the
        /// timer to -99999 keeps EndGame from being called again.
        /// </summary>
        private void NoOilSpeedChange()
        {
            if (_allEndGame)
            {
                if (acceleration >= 0)
                {
                    acceleration = -6;
                    GamePagePanel.Instance.SetToolActive(false);
                    GamePagePanel.Instance.ShowGameEndOil();
                }
                velocity += acceleration * Time.deltaTime;
                if (velocity < 0)
                {
                    MainCamera.Running = false;
                    SetUserControlActive(false);
                    AudioPlayer.PlayCarState(null);
                    velocity = 0;
                    GamePagePanel.Instance.SetToolActive(false);
                    if (waitingForEndGame > 3)
                    {
                        waitingForEndGame = -99999;
                        EndGame();
                    }
                    else
                    {
                        waitingForEndGame += Time.deltaTime;
                    }
                }
            }
        }

        public void LateUpdate()
        {
            UpdateShadow();
        }

        private Vector3 sPosition;
        /// <summary>
        /// Places the shadow at the car's x and z, at height 0.5 while the car is above 0.5 and
        /// otherwise 0. It copies only the car's yaw.
        /// </summary>
        public void UpdateShadow()
        {
            sPosition = position;
            sPosition.y = (position.y > 0.5f ? 0.5f : 0);
            if (shadow == null)
            {
                return;
            }
            shadow.position = sPosition;
            Vector3 eulerAngles = transform.eulerAngles;
            eulerAngles.x = 0;
            eulerAngles.z = 0;
            shadow.eulerAngles = eulerAngles;
        }

        /// <summary>
        /// Stops audio, the play state and speed, and stores the scores and the record flag.
        /// ChangeSpeed is replaced by a delegate that pins velocity at 0, which drops all earlier
        /// subscribers. Trail mode only shows its local result. Otherwise a waiting screen appears
        /// and one remote finish call is made, chosen in this order: rank challenge, PK reply when
        /// a pkId exists, new PK to a friend, race activity, normal race. Each call passes exitRate
        /// as its callback.
        /// </summary>
        internal void EndGame()
        {
            Audio.AudioPlayer.PlayAudio("Dri_EndGame");
            Audio.AudioPlayer.PlayMusic(null);
            Audio.AudioPlayer.PlayCarState(null);
            Common.GlobalData.IsPlaying = false;
            MainCamera.isPause = true;
            _startFlag = false;
            ChangeSpeed = new DVoidNoParams(
                delegate()
                {
                    velocity = 0;
                }
                );
            DataObj.RoundData rountData = Common.GlobalData.getRoundData();
            Dictionary<string, object> statistics = new Dictionary<string, object>();
            statistics["destroyCar"] = rountData.DestroyCarCount;
            statistics["maxCha"] = rountData.MaxChaCount;
            statistics["totalCha"] = rountData.TotalCha;
            statistics["totalPass"] = rountData.TotalPass;
            Common.GlobalData.Player.lastScore = rountData.score;
            rountData.runLength = (int)(position.z / ZScale);
            if (rountData.score > Common.GlobalData.Player.maxScore)
            {
                rountData.isRecordBroken = true;
                Common.GlobalData.Player.maxScore = rountData.score;
            }
            Dictionary<string, object> paramExts = new Dictionary<string, object>();
            if (Common.GlobalData.IsOnTrail)
            {
                GamePagePanel.Instance.DisplayTrailResult();
            }
            else
            {
                Waiting.Display();
                if (Common.GlobalData.RankPkUserInfo != null)
                {
                    int targetSn = Common.GlobalData.RankPkUserInfo.Sn;
                    Common.RemoteClient.Instance.FinishRaceForRankActivity(rountData.carId, rountData.gold, rountData.score, rountData.distance, targetSn, paramExts, exitRate);
                }
                else if (Common.GlobalData.IsOnPkStatus)
                {
                    if (rountData.pkId > 0)
                    {
                        Common.RemoteClient.Instance.FinishRaceAndFinishPkMessage(rountData.carId, rountData.gold, rountData.score, rountData.distance, rountData.pkId, statistics, exitRate);
                    }
                    else
                    {
                        Common.RemoteClient.Instance.FinishRaceAndSendPkMessage(rountData.carId, rountData.gold, rountData.score, rountData.distance, Common.GlobalData.PkFriendId, statistics, exitRate);
                    }
                }
                else if (Common.GlobalData.IsOnRaceActivity)
                {
                    Common.RemoteClient.Instance.FinishRaceForRaceActivity(rountData.carId, rountData.gold, rountData.score, rountData.distance, paramExts, exitRate);
                }
                else//正常游戏结束
                {
                    Common.RemoteClient.Instance.FinishRaceNormal(rountData.carId, rountData.gold, rountData.score, rountData.distance, statistics, exitRate);
                }
            }
        }

        /// <summary>
        /// Callback after any remote finish call. It clears the waiting screens and shows
        /// daily-task progress from the distance before this round to the total after it. It then
        /// shows the rank-challenge dialog, or a rank-change window when the player has a rank, has
        /// more than one friend and now has a smaller rank number than the one recorded for the
        /// round, or else the round result.
        /// </summary>
        void exitRate(RemoteService.RemoteServiceResponseResult result)
        {
            Waiting.RemoveAll();
            DataObj.RoundData rountData = Common.GlobalData.getRoundData();
            // Today's distance since the last daily reset, which is TodayDist minus one full task
            // distance per reset; subtracting this round's distance gives the value before the
            // round.
            int totalDist = Common.GlobalData.Player.TodayDist - Constants.DAILY_TASK_TOTAL_DISTANCE * Common.GlobalData.Player.TodayResetNum;
            int dist = totalDist - rountData.distance;
            GamePagePanel.Instance.SetPanelLayoutGoActive(false);
            DailyTask.Display(dist, totalDist, delegate()
            {
                GamePagePanel.Instance.RemovePauseWindow();
                if (Common.GlobalData.RankPkUserInfo != null)
                {
                    ShowRankPkDialog();
                }
                else
                {
                    int currentRank = GlobalUtils.GetPlayerCurrentRank(Common.GlobalData.Player._id);
                    if (currentRank > 0 && Common.GlobalData.FriendInfo.FriendList.Count > 1 && currentRank < Common.GlobalData.getRoundData().playerCurrentRank)
                    {
                        GamePagePanel.Instance.DisplayRankChangeWindow();
                    }
                    else
                    {
                        GamePagePanel.Instance.DisplayRoundResult();
                    }
                }
            });
		}
        /// <summary>
        /// Shows a success or failure message for a rank challenge by comparing the round score
        /// with the challenged player's score. The third format argument is 7 on success and 2 on
        /// failure. OK opens the round result.
        /// </summary>
        private void ShowRankPkDialog()
        {
            DataObj.RoundData rountData = Common.GlobalData.getRoundData();
            MessageDialogPopup popup = new MessageDialogPopup();
            string msg = string.Empty;
            if (rountData.score > Common.GlobalData.RankPkUserInfo.Score)
            {
                msg = string.Format("恭喜!\n你挑战世界排名第[ffff00]{0}[-]的[00ff00]{1}[-]成功\n你获得[ffff00]{2}[-]点声望,排名上升了,赶紧去看看吧!",
                    Common.GlobalData.RankPkUserInfo.Sn,
                    Common.GlobalData.RankPkUserInfo.Name,
                    7);
            }
            else
            {
                msg = string.Format("抱歉\n你挑战世界排名第[ffff00]{0}[-]的[00ff00]{1}[-]失败\n你获得[ffff00]{2}[-]点声望,请再接再厉!",
                    Common.GlobalData.RankPkUserInfo.Sn,
                    Common.GlobalData.RankPkUserInfo.Name,
                    2);
            }
            popup.Msg = msg;
            popup.OnOkClick = delegate() { GamePagePanel.Instance.DisplayRoundResult(); };
            popup.Open();
        }

        /// <summary>
        /// Raises additionAcceleration to at least acceleration0 * rate (rate 0.2 with
        /// acceleration0 8 gives 1.6) and resets additionVelocity to a tenth of maxVelocity.
        /// </summary>
        public void SpeedUp(float rate)
        {
            if (additionAcceleration < acceleration0 * rate)
                additionAcceleration = acceleration0 * rate;
            additionVelocity = maxVelocity * 0.1f;
        }

        bool _isShowSpeedUp = false;
        bool _isShowHighSpeedUp = false;
        bool _isShowHighState = false;
        public void ShowSpeedUpEff(bool isShow)
        {
            _speedUpParticleInstance.gameObject.SetActive(isShow);
            _highSpeedParticleInstance.gameObject.SetActive(isShow);
            _speedStateParticle.gameObject.SetActive(isShow);
        }
        int rotimes = 0;
        float angle=0; //jump angle
        float inSkyTime=0;
        public float upSpeed = 0;
        public float roSpeed = 0;

        /// <summary>
        /// Ends any running OutOfControlAnim, adds a new one and suspends Update until it finishes.
        /// </summary>
        public void OutofControl(float oldSpeed,float newSpeed,float maxOffset)
        {
            OutOfControlAnim oootAnim = gameObject.GetComponent<OutOfControlAnim>();
            if (oootAnim != null)
            {
                oootAnim.AnimationEnd();
            }
            oootAnim = gameObject.AddComponent<OutOfControlAnim>();
            isOutControl = true;
            oootAnim.SetSpeedVals(oldSpeed, newSpeed,maxOffset);
            oootAnim.onFinished = new OutOfControlAnim.OnFinished(
                delegate()
                {
                    isOutControl = false;
                }
                );
            oootAnim.IsStart = true;
        }
        float targetRot = 0;
        float lastY = 0;
        bool isDecrease = false;
        /// <summary>
        /// Rise stage. Gravity slows the climb, so with step1Time 0.4 a launch at 12.5 peaks at 2.5
        /// after about 0.4 s. Pitch goes from 15 degrees to 0 as the climb speed falls. When
        /// vertical speed turns negative, it is set to a slow -1 drift.
        /// </summary>
        private void jumpStep1()
        {
            verticalVelocity += gravity * Time.deltaTime;
            position.y += verticalVelocity * Time.deltaTime;

            angle = 15 * verticalVelocity / initJumpspeed;
            transform.rotation = Quaternion.AngleAxis(angle,Vector3.left);
            if (verticalVelocity < 0)
            {
                verticalVelocity = -1;
                ApplyJump = jumpStep2;
                inSkyTime=0;
            }
        }
        /// <summary>
        /// Hang stage. The car sinks at 1 per second for step2Time while pitch eases from 0 to 10
        /// degrees about the right axis. Then gravity is set to -5 / step3Time², which is about
        /// -13.9 for 0.6.
        /// </summary>
        void jumpStep2()
        {
            position.y += verticalVelocity * Time.deltaTime;

            angle=10*inSkyTime/step2Time;
            transform.rotation = Quaternion.AngleAxis(angle,Vector3.right);
            inSkyTime += Time.deltaTime;
            if (inSkyTime >= step2Time)
            {
                gravity = -5/(step3Time*step3Time);

                ApplyJump = jumpStep3;
            }
        }

        /// <summary>
        /// Falls until y reaches HalfLength * sin(angle), the height of the pitched car's lowest
        /// end; HalfLength 2 at 10 degrees gives about 0.35. Landing clears the jumping flag, plays
        /// the end sound and starts rocking at 40 degrees per second towards 0.8 of the landing
        /// angle.
        /// </summary>
        private void jumpStep3()
        {
            verticalVelocity += gravity * Time.deltaTime;
            position.y += verticalVelocity * Time.deltaTime;

            float height= HalfLength*Mathf.Sin(Mathf.Abs(angle)*Mathf.PI/180);
			height=height<0?0:height;
            if (position.y < height)
            {
                position.y = height;
                ApplyJump = jumpStep4;
                rotimes = 1;
                _jsJumping = false;

                roSpeed = 40;
                targetRot = angle* 0.8f;
                lastY = height;
                OnJumpEnd();
            }
        }

        /// <summary>
        /// Damped rocking. The angle moves at roSpeed, and each time it passes targetRot on the
        /// same side, both reverse and shrink by 0.8: angle 10 with target 8 gives speed -32 and
        /// target -6.4. y follows the raised end. Each low point of height reached after a fall
        /// counts rotimes down. At the second such low point the car is levelled, bit 1 is set
        /// again and ApplyJump returns to waitForJump.
        /// </summary>
        private void jumpStep4()
        {
            angle += roSpeed * Time.deltaTime;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.left);
            float absAngle = Mathf.Abs(angle);
            float height= HalfLength*Mathf.Sin(absAngle*Mathf.PI/180);
            position.y = height;
            if (isDecrease && height > lastY)
            {
                if (rotimes < 1)
                {
                    SetJumpFact(true,1);
                    ApplyJump = waitForJump;
                    transform.rotation = Quaternion.AngleAxis(0, Vector3.left);
                    position.y = 0;
                }
                rotimes--;
            }
            isDecrease = (lastY - height) > 0;
            lastY = height;
            if (angle * targetRot > 0 && absAngle >= Mathf.Abs(targetRot))
            {
                roSpeed *= -0.8f;
                targetRot *= -0.8f;
            }
        }

        /// <summary>
        /// Sets value's bits, then toggles them off again when allow is false: 31 with (false, 2)
        /// gives 29, and (true, 2) restores 31.
        /// </summary>
        public void SetJumpFact(bool allow, int value)
        {
            _jumFac = _jumFac | value;
            if (!allow)
            {
                _jumFac = _jumFac ^ value;
            }
        }

        private bool isReadyToJump
        {
            get
            {
                return _jumFac == _JPFAC;
            }
        }

        //for start jump
		private void waitForJump()
		{
			// Buffered jump: a press up to 0.5 s old still triggers once all conditions are met.
			// Gravity and launch speed are derived from step1Time so that the climb lasts
			// step1Time: 0.4 gives gravity -31.25 and a speed of 12.5.
			if(isReadyToJump&&_lastJumpPresTime+0.5>Time.time )
			{
				verticalVelocity = initJumpspeed;
				direct = 0;
				gravity = -5/(step1Time*step1Time);//ut=0
				verticalVelocity = -gravity*step1Time;
				
				initJumpspeed = verticalVelocity;
				
				ApplyJump = jumpStep1;
                currentXRotation = 0;
				SetJumpFact(false,1);

				_jsJumping = true;
                onJumpStart();
			}
		}

        protected virtual void onJumpStart()
        {
            Audio.AudioPlayer.PlayAudio("JumpStart");
        }

        protected virtual void OnJumpEnd()
        {
            Audio.AudioPlayer.PlayAudio("JumpEnd");
        }

        

        #region jump Speed
        float initJumpspeed=10;
		public float step1Time = 0.4f;//speed grow to 0
        public float step2Time = 0.3f;
		public float step3Time = 0.6f;//speed changes from 0 to initJumpspeed
        #endregion

        /// <summary>
        /// Gap from the player's rear to the NPC's front, less 0.1; it is positive when the NPC is
        /// fully behind. Player z 10 and NPC z 4, both with HalfLength 2, give 8 - 5.9 = 2.1.
        /// </summary>
        public float ZDistanceFromPlayer(NpcCarControler npc)
        {
            float playerBack = position.z - HalfLength;
            float npcHead = npc.position.z + npc.HalfLength - 0.1f;
            return playerBack - npcHead;
        }

        /// <summary>
        /// Order matters: Update compares with MoCha, so MoCha and NoOil are never replaced by
        /// speed states.
        /// </summary>
        internal enum SpeedAudioState
        {
            None = 0,
            SpeedUp = 1,
            HighSpeed = 2,
            MoCha = 3,
            NoOil = 4,
        }
    }
}
