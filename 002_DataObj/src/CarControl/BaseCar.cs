using UnityEngine;

namespace CarControl
{
    /// <summary>
    /// What the player's car and the traffic cars share: the working copy of the position, speeds,
    /// body size, the five lanes (lane n has its centre at x = n*2+1) and side scraping. The
    /// subclasses declare Awake, Start, Update and LateUpdate themselves.
    /// </summary>
    public class BaseCar : MonoBehaviour
    {
        public static PlayerControler player;

        /// <summary>
        /// Working copy of transform.position: read, changed and written back each frame.
        /// </summary>
        public Vector3 position;
        public float velocity;
        public float maxVelocity;
        /// <summary>
        /// Sideways speed of a lane change, in units per second.
        /// </summary>
        public float horizonVelocity = 3f;
        /// <summary>
        /// Mass in the units of CarObj.Quality, which the player's car takes in Start; a traffic car
        /// weighs as much as the first car (quality 150), so a crash or a scrape between equals
        /// behaves as DynamicHitChecker's formulas expect (a scrape takes accForce seconds).
        /// </summary>
        public float Weight = 150;
        public float tailThreshold = 5f;
        public bool canExplode = true;

        public float HalfLength { get; private set; }
        public float HalfWidth { get; private set; }
        public float height { get; private set; }

        protected int direct;
        protected int currentLane;
        protected int nextLane;
        protected float xMoveTarget;
        protected float currentXRotation;

        /// <summary>
        /// Side of the last scrape reported by ShowMocha (-1 or 1), 0 when none since the last
        /// checkMocha.
        /// </summary>
        private int _mochaDir;
        private Transform _mochaEffect;

        public static float GetRandomXPosition()
        {
            return Random.Range(0, 5) * 2 + 1;
        }

        /// <summary>
        /// Takes the position from the transform and the body size from the box collider.
        /// </summary>
        public virtual void init()
        {
            position = transform.position;
            Vector3 size = GetComponent<BoxCollider>().size;
            HalfWidth = size.x / 2;
            height = size.y;
            HalfLength = size.z / 2;
            CaleCurrentLane();
        }

        public int GetLane()
        {
            return Mathf.Max(0, Mathf.Min(4, (int)(position.x / 2)));
        }

        protected void CaleCurrentLane()
        {
            currentLane = GetLane();
        }

        protected void CaleNextLane()
        {
            nextLane = Mathf.Max(0, Mathf.Min(4, currentLane + direct));
            xMoveTarget = nextLane * 2 + 1;
        }

        /// <summary>
        /// Moves x towards xMoveTarget at horizonVelocity; OnTurnEnd runs once it is there.
        /// </summary>
        protected void turnLane()
        {
            float step = horizonVelocity * Time.deltaTime;
            float to = xMoveTarget - position.x;
            if (Mathf.Abs(to) > step)
            {
                position.x += to > 0 ? step : -step;
                return;
            }
            position.x = xMoveTarget;
            OnTurnEnd();
        }

        protected virtual void OnTurnEnd()
        {
        }

        /// <summary>
        /// A scrape reported since the last call keeps the sparks on and calls onChaSide; for the
        /// player it also sets the MoCha engine sound, which falls back to SpeedUp once the scraping
        /// stops.
        /// </summary>
        protected void checkMocha()
        {
            bool isMocha = _mochaDir != 0;
            _mochaDir = 0;
            if (_mochaEffect != null)
            {
                _mochaEffect.gameObject.SetActive(isMocha);
            }
            if (isMocha)
            {
                onChaSide();
            }
            if (this == player)
            {
                if (isMocha)
                {
                    player.AudioState = PlayerControler.SpeedAudioState.MoCha;
                }
                else if (player.AudioState == PlayerControler.SpeedAudioState.MoCha)
                {
                    player.AudioState = PlayerControler.SpeedAudioState.SpeedUp;
                }
            }
        }

        protected virtual void onChaSide()
        {
        }

        /// <summary>
        /// Sparks on side dir (-1 left, 1 right) of the car, kept until checkMocha sees no more
        /// scraping.
        /// </summary>
        public void ShowMocha(int dir)
        {
            _mochaDir = dir;
            if (_mochaEffect == null)
            {
                _mochaEffect = ParticalControl.GetParticalInstance("HitParticle");
                _mochaEffect.parent = transform;
            }
            _mochaEffect.localPosition = new Vector3(dir * HalfWidth, height / 2, 0);
            _mochaEffect.gameObject.SetActive(true);
        }

        public void Destroy()
        {
            Object.Destroy(gameObject);
        }
    }
}
