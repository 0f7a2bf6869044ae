using System.Collections.Generic;
using UnityEngine;

namespace CarControl
{
    /// <summary>
    /// The working driver of a race: the voice clips from Audios/DriverSound/&lt;id&gt;/ and a skill
    /// applied through the hooks the race calls. OnWake runs in PlayerControler.init, before Start
    /// reads the car's InitHorizonVelocity and velocityStep1.
    /// </summary>
    class BaseDriver : IDriver
    {
        static readonly string[] VoiceNames = { "Dri_EndGame" };

        readonly string _id;

        /// <summary>
        /// Added to the near-miss window (DynamicHitChecker.AdditionChaCheckLen).
        /// </summary>
        public float additionCheckLen;

        protected BaseDriver(string id)
        {
            _id = id;
        }

        public virtual void ImportAudios()
        {
            Dictionary<string, AudioClip> audios = new Dictionary<string, AudioClip>();
            foreach (string name in VoiceNames)
            {
                audios[name] = Resources.Load("Audios/DriverSound/" + _id + "/" + name) as AudioClip;
            }
            Audio.AudioPlayer.SetAudios(audios);
        }

        public virtual void Speak(string name)
        {
        }

        public virtual void OnWake()
        {
        }

        public virtual void OnOilEnd()
        {
        }

        public virtual void OnNgas()
        {
        }

        public virtual void OnIntoGame()
        {
        }

        public virtual void OnRunning()
        {
        }

        public virtual void OnSpeedUp()
        {
        }

        public virtual void OnJump()
        {
        }

        public virtual void OnHited()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnCha()
        {
        }

        public virtual void OnHitCarFly()
        {
        }
    }

    /// <summary>
    /// The starting driver, without a skill.
    /// </summary>
    class Driver1 : BaseDriver
    {
        public Driver1()
            : base("DRV-1")
        {
        }
    }

    /// <summary>
    /// Good at cornering: lane changes are 1.5 times as fast.
    /// </summary>
    class Driver2 : BaseDriver
    {
        public Driver2()
            : base("DRV-2")
        {
        }

        public override void OnWake()
        {
            BaseCar.player.InitHorizonVelocity *= 1.5f;
        }
    }

    /// <summary>
    /// Experienced: the near-miss window is one unit wider.
    /// </summary>
    class Driver3 : BaseDriver
    {
        public Driver3()
            : base("DRV-3")
        {
            additionCheckLen = 1;
        }
    }

    /// <summary>
    /// Fast starter: the full launch acceleration lasts up to 70% of top speed instead of 60%.
    /// </summary>
    class Driver4 : BaseDriver
    {
        public Driver4()
            : base("DRV-4")
        {
        }

        public override void OnWake()
        {
            BaseCar.player.velocityStep1 = 0.7f;
        }
    }

    /// <summary>
    /// Fearless: every crazy gas also gives a fender guard, which takes over when the gas ends.
    /// </summary>
    class Driver5 : BaseDriver
    {
        public Driver5()
            : base("DRV-5")
        {
        }

        public override void OnNgas()
        {
            DynamicHitChecker.BumperChecker.AddBumper(1);
        }
    }

    /// <summary>
    /// Fuel saver: the first time the oil runs out in a race, a reserve of 10% refills it.
    /// </summary>
    class Driver6 : BaseDriver
    {
        bool _reserveUsed;

        public Driver6()
            : base("DRV-6")
        {
        }

        public override void OnOilEnd()
        {
            if (_reserveUsed)
            {
                return;
            }
            _reserveUsed = true;
            GamePagePanel.Instance.AddOilByRate(0.1f);
            BaseCar.player.addOil();
        }
    }

    /// <summary>
    /// The all-round champion: cornering and start of Driver2 and Driver4, and a near-miss window
    /// two units wider.
    /// </summary>
    class Driver7 : BaseDriver
    {
        public Driver7()
            : base("DRV-7")
        {
            additionCheckLen = 2;
        }

        public override void OnWake()
        {
            BaseCar.player.InitHorizonVelocity *= 1.5f;
            BaseCar.player.velocityStep1 = 0.7f;
        }
    }
}
