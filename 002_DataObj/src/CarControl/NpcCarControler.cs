/*
 * An NPC car that moves forward each frame through a multicast OnUpdate delegate, whose handlers
 * are added and removed as its state changes. The states are driving with tail checks, a decaying
 * bonus speed, lane turns, a short timed rocking after HitArse, and a flight after HitFly. Update
 * copies the transform into position, runs the handlers and checkMocha, then writes position back.
 * When two NPC cars touch, either the car in front is pushed forward or both change lanes in
 * opposite directions. IsTriged keeps the pair from handling one contact twice.
 */
using System;
using UnityEngine;

namespace CarControl
{
    public class NpcCarControler : BaseCar
    {
        /// <summary>
        /// Static, so it picks the flight style for every NPC car at once: bubbles and a slower
        /// rise when true, fire and a faster climb when false.
        /// </summary>
        public static bool isDoctor = false;

        public float accForce = 0.2f;

        protected UpdatePosition OnUpdate;

        [HideInInspector]
        public bool HadPassed = false;

        [HideInInspector]
        public bool HadCha = false;

        private float _lastZ;

        private int _shikong;

        [HideInInspector]
        public float MinDistance = 100.0f;

        /// <summary>
        /// Set by changeLane and cleared only in OnTurnEnd, so a car never starts a second lane
        /// change while one is in progress.
        /// </summary>
        private bool isTurning = false;

        private float rndRotaion;

        private bool _isFly;

        public bool IsFly
        {
            get { return _isFly; }
            set { _isFly = value; }
        }

        private int _flyDirect;

        public bool IsResist = false;

        private float _speedChangePerSec=10.0f;

        private float _additionSpeed;

        /// <summary>
        /// Setting this also subscribes updateSpeedChange, which decays the value to zero. Removing
        /// before adding keeps a single subscription; a handler added twice to a multicast delegate
        /// would run twice per frame.
        /// </summary>
        internal float additionSpeed
        {
            set
            {
                _additionSpeed = value;
                OnUpdate -= updateSpeedChange;
                OnUpdate += updateSpeedChange;
            }
            get
            {
                return _additionSpeed;
            }
        }
        private float moChaTimes = 0;
        public bool IsTriged=false;

        public NpcCarControler()
            : base()
        {
        }

        public void Awake()
        {
            // Unity runs Awake before the first Update, so Update always has these two handlers to
            // invoke.
            OnUpdate = new UpdatePosition(UpdateRun) + new UpdatePosition(ChkPlayerTail);
        }

        public override void init()
        {
            base.init();
            // Adds a black child cube, flattened to zero height, sized to 90% of the car's width
            // and length (1.8 × the half sizes) and centred on the car.
            Transform tran = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
            Vector3 scale = Vector3.one;
            scale.y = 0;
            scale.x = this.HalfWidth * 1.8f;
            scale.z = this.HalfLength * 1.8f;
            tran.parent = this.transform;
            tran.localScale = scale;
            tran.localPosition = Vector3.zero;
            tran.renderer.material.color = Color.black;
        }

        /// <summary>
        /// Speed is the car's velocity plus the bonus plus a fifth of the player's velocity:
        /// velocity 10, bonus 0 and player velocity 20 give 14 units per second.
        /// </summary>
        protected void UpdateRun()
        {
           position.z += (this.velocity
                       + _additionSpeed
                       + player.velocity * 0.2f)
                       * Time.deltaTime;
        }

        public virtual void Update()
        {
            // While paused, the method returns before any handler runs, so position, counters and
            // decays all stay frozen.
            if (MainCamera.isPause) return;
            this.position = this.transform.position;
            this.OnUpdate();
            checkMocha();
            this.transform.position = this.position;

        }

        

        /// <summary>
        /// 更新震惊状态
        /// </summary>
        private void UpdateShikong()
        {
            // _shikong counts frames and is set to 16 by HitArse.
            if (_shikong > 0)
            {
                CaleCurrentLane();
                _shikong--;
                this.currentXRotation += this.direct;
                // currentXRotation moves one unit per frame and reverses at 8 in the current
                // direction; scaled by 0.8 this rocks the car about ±6.4 degrees.
                if (this.currentXRotation * this.direct >= 8)
                {
                    this.direct = -1 * this.direct;
                }
                this.transform.rotation = Quaternion.AngleAxis(this.currentXRotation * 0.8f, Vector3.up);
                // On the last counted frame the rocking stops and a lane change begins. The
                // handler stays subscribed for one more frame, then removes itself once it sees
                // the counter at zero.
                if (this._shikong < 1)
                {
                    this.direct = 0;
                    this.changeLane();
                    OnUpdate -= this.turnLane;
                    OnUpdate += this.turnLane;
                }
            }
            else
            {
                OnUpdate -= this.UpdateShikong;
            }          
        }

        /// <summary>
        /// Runs when a turn completes: drops turnLane, lets changeLane start another turn, and
        /// recomputes the lane the car now occupies.
        /// </summary>
        protected override void OnTurnEnd()
        {
            OnUpdate -= turnLane;
            this.isTurning = false;
            CaleCurrentLane();
        }

        /// <summary>
        /// Steps _additionSpeed toward zero at _speedChangePerSec per second and unsubscribes once
        /// less than one step remains. Example: 8 at the default 10 per second reaches zero after
        /// 0.8 s, stepping 0.2 per 0.02 s frame.
        /// </summary>
        private void updateSpeedChange()
        {
            float changeSpeed = Time.deltaTime*_speedChangePerSec;
            
            if (Mathf.Abs(_additionSpeed) > changeSpeed)
            {
                if (_additionSpeed > 0)
                {
                    _additionSpeed -= changeSpeed;
                }
                else
                {
                    _additionSpeed += changeSpeed;
                }
            }
            else
            {
                _additionSpeed = 0;
                OnUpdate -= updateSpeedChange;
            }
            
            position.z += _additionSpeed * Time.deltaTime;
        }

        /// <summary>
        /// Doctor flight: spins about the vertical axis, rises 7 and drifts 5 units per second
        /// toward _flyDirect, and keeps 80% of the player's speed.
        /// </summary>
        private void UpdateDoctorFly()
        {
            this.transform.Rotate(Vector3.up, this._flyDirect * this.rndRotaion);
            this.position.y += Time.deltaTime*7;
            this.position.x += this._flyDirect * Time.deltaTime * 5;
            this.position.z += player.velocity * 0.8f * Time.deltaTime;
        }

        /// <summary>
        /// Fire flight: rolls about the back axis, rises 15 and drifts 10 units per second, and
        /// follows at only 40% of the player's speed.
        /// </summary>
        private void UpdateFireFly()
        {
            this.transform.Rotate(Vector3.back, this._flyDirect * this.rndRotaion);
            this.position.y += Time.deltaTime*15;
            this.position.x += this._flyDirect * Time.deltaTime * 10;
            this.position.z += player.velocity * 0.4f * Time.deltaTime;
        }

        /// <summary>
        /// Runs after Update every frame, so a flag set by a collision partner only affects trigger
        /// callbacks in that same frame.
        /// </summary>
        public void LateUpdate()
        {
            IsTriged = false;
        }


        /// <summary>
        /// Counts the car in the round data when it exists, stops the rigidbody and destroys the
        /// object two seconds later. drect (+1 or -1) is the direction of the sideways drift.
        /// </summary>
        public void HitFly(int drect)
        {
            DataObj.RoundData roundData = Common.GlobalData.getRoundData();
            if (roundData != null)
            {
                roundData.DestroyCarCount++;
            }

            _isFly = true;
            IsTriged = true;
            this.gameObject.rigidbody.Sleep();
            this._flyDirect = drect;
            GameObject.Destroy(this.gameObject, 2);
            Audio.AudioPlayer.PlayAudio("HitCarExplode");

            if (isDoctor)
            {
                // Assigning rather than adding drops every earlier handler, including driving,
                // tail checks and turning, so only the flight runs afterward.
                OnUpdate = new UpdatePosition(this.UpdateDoctorFly);
                Transform flyeffect = ParticalControl.GetParticalInstance("SoapBubble");
                flyeffect.parent = transform;

                Vector3 scale = Vector3.one;
                // The bubbles are scaled to the car's full length and lifted 30% of its height
                // above its origin.
                flyeffect.localScale = scale * this.HalfLength * 2;
                scale.z = 0;
                scale.x = 0;
                scale.y = 0.3f * height;
                flyeffect.localPosition = scale;
            }
            else
            {
                OnUpdate = new UpdatePosition(this.UpdateFireFly);
                Transform fireeffect = ParticalControl.GetParticalInstance("CarFlyFire");
                fireeffect.parent = transform;
                fireeffect.localPosition = Vector3.zero;
            }



            // The int overload excludes the upper bound, so the spin is 3 to 8 degrees per frame.
            this.rndRotaion = UnityEngine.Random.Range(3, 9);
        }

        public void HitArse()
        {
            this._shikong = 16;
            // Sets the decay rate so the current bonus runs out in 0.2 s (8 gives 40 per second).
            // The getter is read here, so updateSpeedChange is not subscribed by this line.
            _speedChangePerSec = additionSpeed/(0.2f);
            this.OnUpdate += this.UpdateShikong;
            this.direct = NGUITools.RandomRange(1, 100) > 50 ? 1 : -1;
            Audio.AudioPlayer.PlayAudio("HitCar");
        }

        /// <summary>
        /// Lanes 0 and 4 act as the edges, so a car there always turns inward; from the other lanes
        /// the direction is random.
        /// </summary>
        public void changeLane()
        {
            if (this.isTurning) return;
            this.isTurning = true;
            CaleCurrentLane();
            if (this.currentLane == 0)
            {
                this.direct = 1;
            }
            else if (this.currentLane == 4)
            {
                this.direct = -1;
            }
            else
            {
                this.direct = UnityEngine.Random.Range(0, 100) > 50 ? 1 : -1;
            }
            CaleNextLane();
            // direct only feeds CaleNextLane here and is zeroed before turnLane runs.
            this.direct = 0;
            OnUpdate -= this.turnLane;
            OnUpdate += this.turnLane;
        }

        /// <summary>
        /// 摩擦蹭过
        /// </summary>
        /// <param name="t">时间</param>
        public void MoCha(float t)
        {
            int Direct = position.x - player.position.x > 0 ? 1 : -1;
            MoCha(Direct, t);
        }

        public void MoCha(int Direct)
        {
            MoCha(Direct, Time.deltaTime);
        }

        /// <summary>
        /// Contact time adds up across calls, and the car flies once the total exceeds accForce.
        /// With the default 0.2 and 0.02 s frames, that takes about 11 frames of contact.
        /// </summary>
        public void MoCha(int drect, float t)
        {
            moChaTimes += t;
            if (moChaTimes > accForce)
            {
                HitFly(drect);
            }
        }

        /// <summary>
        /// The direction is +1 when this car has the larger x, so it flies away from the player.
        /// </summary>
        public void HitFly()
        {
            int Direct = position.x - player.position.x > 0 ? 1 : -1;
            HitFly(Direct);
        }

        /// <summary>
        /// Only cars in the player's lane or an adjacent one count. A car at a positive z distance
        /// below tailThreshold becomes player.tailNpc if none is set or if it is closer: a tail at
        /// 5 is replaced by a car at 3.
        /// </summary>
        public void ChkPlayerTail()
        {
            int lane = player.GetLane();
            if (this.currentLane != lane && this.currentLane != lane+1 && this.currentLane != lane-1)
            {
                return;
            }
            float distance = player.ZDistanceFromPlayer(this);

            if (distance > 0 && distance < tailThreshold)
            {
                if (!player.tailNpc)
                {
                    player.tailNpc = this;
                }
                else
                {
                    float tailDistance = player.ZDistanceFromPlayer(player.tailNpc);
                    player.tailNpc = tailDistance > distance ? this : player.tailNpc;
                }
            }
        }

        /// <summary>
        /// Returns once when the partner in a contact has already handled it and flagged this car.
        /// </summary>
        public void OnTriggerEnter(Collider target)
        {
            if(IsTriged){
                IsTriged=false;
                return;
            }

            if (target.tag == "NPCCar")
            {
                NpcCarControler otherCar = target.GetComponent("NpcCarControler") as NpcCarControler;
                otherCar.IsTriged=true;

                float distanceZ = this.position.z - otherCar.position.z;
                float centerZ = (HalfLength+otherCar.HalfLength);
                // Each offset is divided by the combined half sizes, so the two axes compare as
                // fractions of overlap.
                float percentZ = distanceZ / centerZ;

                float distanceX = this.position.x - otherCar.position.x;
                float centerX = (HalfWidth+otherCar.HalfWidth);
                float percentX = distanceX / centerX;

                Vector3 p = this.position;
                p.z += (distanceZ > 0?-1:1)*this.HalfLength+0.4f;

                // The larger relative offset decides. A z offset of 3 over half lengths 2+2 gives
                // 0.75, and an x offset of 0.5 over half widths 1+1 gives 0.25. That makes it an
                // end-on hit: the car with the larger z gets a bonus of 8 and the other's bonus is
                // zeroed.
                if (Mathf.Abs(percentZ) > Mathf.Abs(percentX))
                {
                    if (distanceZ > 0)
                    {
                        this.additionSpeed = 8.0f;
                        otherCar.additionSpeed = 0;                        
                    }
                    else
                    {
                        this.additionSpeed = 0;
                        otherCar.additionSpeed = 8.0f;
                    }
                }
                else
                {
                    // Side hit: each car changes lanes away from the other, and direct is zeroed
                    // again once the next lanes are computed.
                    this.direct = distanceX > 0 ? 1 : -1;
                    this.CaleCurrentLane();
                    this.CaleNextLane();
                    this.OnUpdate -= this.turnLane;
                    this.OnUpdate += this.turnLane;

                    otherCar.direct = -this.direct;
                    otherCar.CaleCurrentLane();
                    otherCar.CaleNextLane();
                    otherCar.OnUpdate -= otherCar.turnLane;
                    otherCar.OnUpdate += otherCar.turnLane;
                    otherCar.direct = 0;

                    this.direct = 0;
                    

                }
            }
        }
    }
}
