/*
 * Runs a player car that changes model on each jump. A forward morph animation leads from model B
 * to model A, and from A the same morph plays in reverse back to B. _ani tracks the current model,
 * and per-update work is hooked onto the inherited ChangeSpeed callback. checkBianxing waits for
 * the morph to finish and then swaps models; on reaching A it attaches changeAniSpeed, which paces
 * the run animation and footstep audio by velocity.
 */
using Common;
using UnityEngine;

namespace CarControl {
    class MorphCarControler : PlayerControler {
        public const string MorphName = "Morph";
        public const string RunningAni = "RunningAni";
        Ani _ani;

        public Transform RunningA;
        public Transform RunningB;
        public Transform Bianxing;

        float runAudioDt;
        public float RunAudioCd = 0.4f;

        public override void Start() {
            base.Start();
            _ani = Ani.RunningB;
            NpcCarControler.isDoctor = IsDoctorCar;
            NGasParticalName = "NGasParticleSP";
        }

        bool isRewind;
        /// <summary>
        /// Scales the run animation speed by velocity * 2 / maxVelocity, clamped to 1 to 2.5, and
        /// shortens the footstep interval to match. Example: at full speed the factor is 2, so with
        /// RunAudioCd 0.4 the sound plays every 0.2 seconds.
        /// </summary>
        void changeAniSpeed() {
            float temp = velocity * 2 / maxVelocity;
            if(temp < 1) {
                temp = 1;
            }
            else if(temp > 2.5f) {
                temp = 2.5f;
            }
            runAudioDt += Time.deltaTime;
            if(runAudioDt > RunAudioCd / temp) {
                runAudioDt = 0;
                Audio.AudioPlayer.PlayAudio("BianxingRun");
            }

            RunningA.animation[RunningAni].speed = temp;

        }

        protected override void onJumpStart()
        {
            base.onJumpStart();
            // changeAniSpeed is detached because model A is about to be hidden; from A, the morph
            // plays backwards from its end to return to B.
            ChangeSpeed -= changeAniSpeed;
            if(_ani == Ani.RunningA) {
                _ani = Ani.Bianxing;
                isRewind = true;
                RunningA.gameObject.SetActive(false);
                Bianxing.gameObject.SetActive(true);
                Bianxing.animation[MorphName].normalizedTime = 1f;
                Bianxing.animation[MorphName].speed = -1f;
                Bianxing.animation.Play();
            } else {
                isRewind = false;
                _ani = Ani.Bianxing;
                // Bianxing may be the same transform as RunningB, in which case no models are
                // swapped.
                if(Bianxing != RunningB)
                {
                    RunningB.gameObject.SetActive(false);
                    Bianxing.gameObject.SetActive(true);
                }
                Bianxing.animation[MorphName].speed = 1f;
                Bianxing.animation.Play();
            }
            ChangeSpeed += checkBianxing;
        }
        
        /// <summary>
        /// Once the morph stops, activates the target model and, on reaching A, attaches the run
        /// pacing. When _ani is no longer Bianxing, the next call unsubscribes itself.
        /// </summary>
        void checkBianxing() {
            if(_ani == Ani.Bianxing) {
                if(Bianxing.animation.isPlaying)
                    return;
                if(isRewind) {
                    _ani = Ani.RunningB;
                    if (Bianxing != RunningB)
                    {
                        Bianxing.gameObject.SetActive(false);
                        RunningB.gameObject.SetActive(true);
                    }
                    
                } else {
                    _ani = Ani.RunningA;
                    Bianxing.gameObject.SetActive(false);
                    RunningA.gameObject.SetActive(true);
                    ChangeSpeed += changeAniSpeed;
                    Audio.AudioPlayer.PlayCarState(null);
                }
            } else {
                ChangeSpeed -= checkBianxing;
            }
        }

        /// <summary>
        /// In model A only the MoCha state sound passes through; all other state sounds are
        /// suppressed.
        /// </summary>
        internal override string ChangeStateAudio()
        {
            var str = base.ChangeStateAudio();
            if (_ani == Ani.RunningA)
                if (str == "MoCha")
                    return str;
                else
                    return null;
            return str;
        }
    }

}
