/*
 * Gives the player a timed ghost mode and holds a standalone jump-and-bounce animation. Once
 * AddTime switches GhostHitChecker in, it lowers the car body and resolves no collisions or rear
 * contacts, but still awards Chaaa and speed-ups. Its CheckTimeOut runs from PreCheck and raises
 * the body back over the last second, then hands control to the bumper or default checker.
 * JumpTest drives its transform through a delegate that moves between waiting, rising and bouncing
 * steps.
 */
using Common;
using UnityEngine;

namespace CarControl
{
    class GhostHitChecker : DynamicHitChecker
    {
        float _endTime;
        Transform particle;
        Vector3 bodyPosition;

        public GhostHitChecker()
            : base()
        {
            _level = Level_Ghost;
        }

        public void AddTime(float value)
        {
            float time = Time.time;
            // A new ghost period starts only after the previous one has ended. The body then sinks
            // by the car height plus 3 below its saved position, which is saved only while no
            // particle exists.
            if (_endTime < time)
            {
                _endTime = time;

                Transform body = Player.transform.FindChild("CarBody");
                if (particle == null)
                {
                    bodyPosition = body.localPosition;
                }
                var p = bodyPosition;
                p.y -= (Player.height + 3);
                body.localPosition = p;

                ChangeChecker();
                Audio.AudioPlayer.PlayAudio("Ghost");

                // Jump settings are switched off here and back on at expiry, both with 4.
                Player.SetJumpFact(false, 4);
            }
            if (particle == null)
            {
                particle = ParticalControl.GetParticalInstance("HeiyingParticle");
            }
            // Time is added in both cases, so a call during ghost mode extends it.
            _endTime += value;
        }

        protected override void CheckFrontCar()
        {
            if (!npcCar.HadCha)
            {
                float dis_y = Distance - BodyLen;

                // A front car within 0.5 of contact lengthwise, with MinDistance under
                // CheckChaLen, gives Chaaa with no sideways condition.
                if (dis_y < 0.5 && npcCar.MinDistance < CheckChaLen)
                {
                    npcCar.HadCha = true;
                    Chaaa();
                }

                if ((WDistance - BodyWidth) < 0)
                {
                    // Unlike the base, MinDistance stores the body gap rather than the centre
                    // distance.
                    npcCar.MinDistance = dis_y;

                    if (dis_y < CheckSpeedUpLen)
                    {
                        Player.SpeedUp(0.1f);
                    }
                }
            }
        }

        protected override void CheckBackCar(NpcCarControler car)
        {
            //no op
        }

        public void CheckTimeOut()
        {
            Vector3 pos = Player.position;
            pos.y += Player.height * 0.11f;
            if (particle)
            {
                particle.position = pos;
            }
            // In the final second the body rises linearly by remaining time times (3 + height),
            // matching the sunk position at 1 s left and the saved one at 0.
            if (_endTime < Time.time + 1f)
            {
                Transform body = Player.transform.FindChild("CarBody");
                if (_endTime < Time.time)
                {
                    // On expiry, falls back to the bumper checker when enabled, otherwise the
                    // default.
                    Player.DynamicHitChecker = DynamicHitChecker.BumperChecker.IsEnable() ? DynamicHitChecker.BumperChecker : DynamicHitChecker.DefaultChecker;
                    if (particle)
                    {
                        body.localPosition = bodyPosition;
                        GameObject.Destroy(particle.gameObject);
                        particle = null;
                    }
                    Player.SetJumpFact(true, 4);
                }
                else
                {
                    pos = bodyPosition;
                    pos.y -= (_endTime - Time.time) * (3 + Player.height);
                    body.localPosition = pos;
                }
            }
        }

        public override void PreCheck()
        {
            base.PreCheck();
            this.CheckTimeOut();
        }

    }

    class JumpTest : MonoBehaviour
    {
        /// <summary>
        /// Distance from pivot to the car's end; the lowest allowed y is this times the sine of the
        /// tilt, so the tilted body stays above ground.
        /// </summary>
        private const float halfLen = 1.34f;
        public float downRotation;
        private float verticalVelocity;
        private Vector3 pst;
        private Vector3 rts;
        private float cd;
        private UpdatePosition upDelegate;
        public float startSpeed = 7;
        public float g = -6;
        public float upRotation = 15;
        public float upSpeed2 = 1.5f;
        private float angle;
        private float upSpeed;
        public float roSpeed;

        public void Start()
        {
            upDelegate = new UpdatePosition(waitForCd);
        }

        public void Update()
        {
            pst = transform.position;
            // The current step edits the copy pst, which is written back afterwards.
            upDelegate();
            transform.position = pst;
        }

        void waitForCd()
        {
            // cd starts at 0, so the first jump begins at once and later ones wait 3 s.
            if (cd > Time.time)
            {
                return;
            }
            verticalVelocity = startSpeed;
            upDelegate = new UpdatePosition(step1);
        }

        void step1()
        {
            // vt = v0 + at
            // h = v0t + 1/2at^2  
            verticalVelocity += g * Time.deltaTime;
            pst.y += verticalVelocity * Time.deltaTime;
            // Tilt follows vertical velocity: upRotation at launch, 0 at the apex, negative while
            // falling.
            angle = upRotation * verticalVelocity / startSpeed;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.left);
            if (verticalVelocity < 0)
            {
                float minY = halfLen * Mathf.Sin(Mathf.Abs(angle) * Mathf.PI / 180);
                minY = minY < 0 ? 0 : minY;
                if (pst.y < minY)
                {
                    pst.y = minY;
                    upSpeed = upSpeed2;
                    upDelegate = new UpdatePosition(step2);
                    // rt is the flight time of a bounce at upSpeed under g, e.g. 2 * 1.5 / 6 = 0.5
                    // s. roSpeed swings the tilt to its mirror in that time, so landing at -15
                    // gives 60 degrees per second.
                    float rt = upSpeed * 2 / -g;
                    roSpeed = -2 * angle / rt;
                }
            }
        }

        //low down
        void step2()
        {
            angle += roSpeed * Time.deltaTime;
            verticalVelocity += g * Time.deltaTime;
            pst.y += verticalVelocity * Time.deltaTime;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.left);

            float minY = halfLen * Mathf.Sin(Mathf.Abs(angle) * Mathf.PI / 180);
            minY = minY < 0 ? 0 : minY;
            if (pst.y < minY)
            {
                pst.y = minY;
                // Each ground touch bounces at half upSpeed and reverses the spin at 0.7 of its
                // rate. Once the tilt is under 1 degree the body is levelled at y 0 and the 3 s
                // cooldown starts.
                verticalVelocity = upSpeed * 0.5f;
                roSpeed = roSpeed * (-0.7f);
                if (Mathf.Abs(angle) < 1)
                {
                    upDelegate = new UpdatePosition(waitForCd);
                    transform.rotation = Quaternion.AngleAxis(0, Vector3.left);
                    pst.y = 0;
                    cd = Time.time + 3;
                }
            }
        }
    }
}
