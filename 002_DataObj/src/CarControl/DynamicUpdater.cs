/*
 * Holds the per-frame hook the player runs, plus a gold-attracting version of it. AddTime installs
 * the attract updater as player.dynamicUpdater and extends its end time. Each OnUpdate first
 * checks for expiry, which restores the default updater, then pulls attractable props inside a box
 * around the player.
 */
using Common;
using UnityEngine;

namespace CarControl
{
    class DynamicUpdater
    {
        public static DynamicUpdater defaultUpdater;
        public static DynamicUpdaterAttractGold attractGoldUpdater;

        public virtual void OnUpdate()
        {
        }
    }

    class DynamicUpdaterAttractGold : DynamicUpdater
    {

        public BetterList<Transform> Items;

        float _endTime;
        float _attractDistance;
        float _additionDistance;
        Transform _goldAttractPartical;

        public DynamicUpdaterAttractGold()
            : this(0)
        {
        }

        public DynamicUpdaterAttractGold(float attractDistance)
        {
            Items = MainCamera.props;
            // With the parameterless constructor the radius is 0.1.
            _attractDistance = attractDistance + 0.1f;
        }

        public void AddTime(float value)
        {
            var time = Time.time;
            // Extends from now when expired, otherwise from the current end, so repeated pickups
            // add up.
            if (_endTime < time)
            {
                _endTime = time;
            }
            _endTime += value;

            PlayerControler player = BaseCar.player;

            // The bonus radius of 4 and the particle are added once per activation; TimeOut sets
            // the bonus back to 0, so the next activation adds them again.
            if (System.Math.Abs(_additionDistance) < 0.1)
            {
                _additionDistance = 4f;
                _attractDistance += _additionDistance;
                _goldAttractPartical = ParticalControl.GetParticalInstance("GoldAtractParticle");
                _goldAttractPartical.position = player.position;
                _goldAttractPartical.parent = player.transform;
            }

            player.dynamicUpdater = this;
        }

        void TimeOut()
        {
            if (Time.time > _endTime + 0.1)
            {
                if (_additionDistance > 0)
                {
                    _attractDistance -= _additionDistance;
                    _additionDistance = 0f;
                    GameObject.Destroy(_goldAttractPartical.gameObject);
                }
                BaseCar.player.dynamicUpdater = DynamicUpdater.defaultUpdater;
            }
        }

        public override void OnUpdate()
        {
            TimeOut();

            // Walks backward and skips destroyed entries through Unity's implicit bool; the loop
            // still runs in the frame the updater expires.
            for (int i = Items.size - 1; i >= 0; --i)
            {
                if (Items[i])
                {
                    var item = Items[i].GetComponent("ItemProperty") as ItemProps.ItemProperty;
                    if (item.IsCanAttract())
                    {
                        //是否处于追踪范围内
                        if (IsInAttractDistance(BaseCar.player.position, item.transform.position))
                        {
                            item.FlyToPlayer();
                        }
                    }
                }
            }
        }

        private bool IsInAttractDistance(Vector3 vp, Vector3 vt)
        {
            // Box test: after activation a radius of 4.1 accepts 4.1 sideways and 8.1 along z.
            if (Mathf.Abs(vp.x - vt.x) < _attractDistance && Mathf.Abs(vp.z - vt.z) < _attractDistance + 4)
            {
                return true;
            }
            return false;
        }
    }
}
