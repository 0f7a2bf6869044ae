/*
 * Defines pickup items on the track, including the gold coin. ItemProperty drives each item
 * through a per-frame delegate chain that rotates it and, for some items, moves it forward with
 * the player's car. An item fires when it touches the player car, or when it reaches the car while
 * pulled by the magnet. It then runs the subclass's OnPlayerTrigger, destroys itself and plays its
 * sound. ItemGold adds its value to the round's gold and shows feedback.
 */
using Audio;
using CarControl;
using Common;
using UnityEngine;

namespace ItemProps
{
    internal class ItemGold : ItemProperty
    {
        [HideInInspector]
        public int gold = 1; //金币数

        public override void Start()
        {
            // base.Start must come first because it replaces mUpdate. A single coin then drops
            // moveForward and only spins, while a brick (gold above 1) keeps moving.
            base.Start();
            isGold = true;
            if (gold > 1)
            {
                audioName = "GetGoldBrike";
            }
            else
            {
                audioName = "GetGold";
                mUpdate -= moveForward;
            }
        }

        #region ItemProperty 成员

        protected override void OnPlayerTrigger(PlayerControler player)
        {
            GlobalData.getRoundData().gold += gold;
            //particle
            Transform particl = ParticalControl.GetParticalInstance("GetGoldParticle");
            particl.position = transform.position;

            GamePagePanel.Instance.AddCoin();
            if (gold > 1)
                GamePagePanel.Instance.ShowGoldNum(gold);

            UserGuide.DoGuide("meetCoin");
        }

        #endregion
    }

    internal abstract class ItemProperty : MonoBehaviour
    {
        protected delegate void MUpdate();

        private const float F = 40f;
        private Vector3 position;

        //若是金币属性
        protected bool isGold;
        protected MUpdate mUpdate;

        private Transform tfrom;

        protected string audioName; //声音名称

        protected ItemProperty()
        {
            // Default sound, which subclasses replace in Start.
            audioName = "GetPropItem";
        }

        public virtual void Start()
        {
            mUpdate = Rotate;
            mUpdate += moveForward;
            tfrom = transform;
        }

        public void Update()
        {
            mUpdate();
        }

        private void Rotate()
        {
            tfrom.Rotate(Vector3.up, Time.deltaTime*80);
        }

        /// <summary>
        ///     道具向前运动
        /// </summary>
        protected void moveForward()
        {
            position = transform.position;
            // Moves the item forward in z at half the player's speed.
            position.z += BaseCar.player.velocity*0.5f*Time.deltaTime;
            transform.position = position;
        }

        public void OnTriggerEnter(Collider target)
        {
            if (target.tag == "UserCar") Trigger();
        }

        private void Trigger()
        {
            OnPlayerTrigger(BaseCar.player);
            Destroy(gameObject);
            AudioPlayer.PlayAudio(audioName);
        }

        #region 磁铁效果

        public bool IsCanAttract()
        {
            return isGold && isFlying();
        }

        /// <summary>
        /// True while the item is not yet flying, so IsCanAttract holds only for gold that is not
        /// already being pulled.
        /// </summary>
        private bool isFlying()
        {
            return !flying;
        }

        public void FlyToPlayer()
        {
            // Runs only once. Swapping moveForward for moveToPlayer does no harm when moveForward
            // was already removed.
            if (flying) return;
            flying = true;
            mUpdate -= moveForward;
            mUpdate += moveToPlayer;
            vZ = BaseCar.player.velocity;
        }

        /// <summary>
        ///     金币向赛车运动
        /// </summary>
        protected void moveToPlayer()
        {
            Vector3 targetPosition = BaseCar.player.position;
            position = tfrom.position;
            float X = targetPosition.x - position.x;
            float Z = targetPosition.z - position.z;
            float dis = Mathf.Sqrt(X*X + Z*Z);
            if (dis < BaseCar.player.HalfWidth)
            {
                Trigger();
            }
            else
            {
                // sin and cos form the unit direction toward the car in the x-z plane. x moves at
                // F times sin. vZ starts at the car's speed and gains cos*F per second, and z
                // moves at vZ plus a further cos*F. For example, with car speed 30 and the coin
                // straight ahead, cos is -1, so the z speed is 30 - 40 = -10 and falls by 40 each
                // second.
                float sin = X/dis;
                float cos = Z/dis;
                vZ += cos*F*Time.deltaTime;
                position.x += sin*F*Time.deltaTime;
                position.z += (vZ + cos*F)*Time.deltaTime;
                tfrom.position = position;
            }
        }

        protected bool flying;
        protected float vZ;

        #endregion

        #region 玩家触发

        protected abstract void OnPlayerTrigger(PlayerControler player);

        #endregion
    }
}
