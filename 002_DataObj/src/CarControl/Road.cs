/*
 * Chains road segments along z. Each Road places its scene object at zEnd and advances zEnd by the
 * segment length, swapping with a clone so that two copies leapfrog ahead. When a road has been
 * placed more than repeatTimes times, initNextRoad inserts a TubeRoad. After its own repeats, the
 * TubeRoad starts nextScene. CarIn disposes the previous road once its end lies more than 100
 * behind this one's.
 */
using System;
using UnityEngine;
using CarControl.Audio;

namespace CarControl
{
    public class Road
    {
        /// <summary>
        /// Toggles between 0 and 1, so consecutive segments sit 0.01 apart in y and neighbours
        /// never share a height.
        /// </summary>
        static int roadIndex = 0;

        /// <summary>
        /// z at 20% into the most recently placed segment.
        /// </summary>
        public float zTrigger;

        protected int repeatTimes = 999;
        protected int currentRepeatTime;

        public string name = "";
        public float length = 0.0f;
        protected Transform transform;
        protected Transform transformNext;
        internal Road preScene;
        public Road nextScene;
        public float zEnd = 0.0f;

        private bool _isActive = false;
        public bool isActive
        {
            get
            {
                return _isActive;
            }
        }
        TubeRoad tube;

        /// <summary>
        /// A missing previous road is replaced by an inactive placeholder, so CarIn can read it
        /// without a null check and never disposes it.
        /// </summary>
        public void start()
        {
            if (preScene == null)
            {
                preScene = new Road();
            }

            CarIn();
        }


        /// <summary>
        /// Runs once per activation. The length comes from the BoxCollider's z size and stays 0
        /// when there is no collider.
        /// </summary>
        public void initRoad()
        {
            if (_isActive)
                return;
            _isActive = true;
            GameObject go = RoadChangeControler.Instance().roads[ name];
            if (go)
            {
                go.SetActive(true);
                this.transform = go.transform;
                creatLength();
            }
            else
            {
                Debug.LogWarning("!!! can't load recource:" + name);
            }
        }

        void creatLength()
        {
            BoxCollider comp = transform.GetComponent("BoxCollider") as BoxCollider;

            if (comp)
            {
                length = comp.size.z;
            }
            else
            {
                Debug.LogWarning("!!! road must add component collider");
            }
        }
        /// <summary>
        /// Lets the current road finish: with repeatTimes one above the count, isEnd and
        /// initNextRoad trigger after two more placements.
        /// </summary>
        public virtual void prePareNext()
        {
            repeatTimes = currentRepeatTime + 1;
        }

        /// <summary>
        /// Once the count passes repeatTimes, it resets the count and places a TubeRoad at this
        /// road's zEnd; getNextRoad then returns that tube.
        /// </summary>
        public virtual void initNextRoad()
        {
            if (currentRepeatTime > repeatTimes)
            {
                currentRepeatTime = 0;
                TubeRoad next = new TubeRoad();
                next.initRoad();
                next.zEnd = zEnd;
                next.nextScene = nextScene;
                next.preScene = this;
                tube = next;
                next.moveTransform();
            }
        }

        public virtual void CarIn()
        {
            if (preScene.isActive && preScene.zEnd + 100 < zEnd)
            {
                preScene.Dispose();
            }
            moveTransform();
        }

        /// <summary>
        /// Example: with zEnd 100 and length 50, the segment goes to z 100, zTrigger becomes 110
        /// and zEnd becomes 150.
        /// </summary>
        protected void moveTransform()
        {
            Vector3 vl = transform.position;

            vl.z = zEnd;
            vl.y = -roadIndex * 0.01f;
            transform.position = vl;
            roadIndex++;
            roadIndex &= 1;

            zTrigger = zEnd + length * 0.2f;
            zEnd += length;

            currentRepeatTime++;
            //init transformNext
            if (transformNext == null)
            {
                transformNext = UnityEngine.Object.Instantiate(transform) as Transform;
            }
            Transform cach = transform;
            transform = transformNext;
            transformNext = cach;
        }

        public virtual bool isEnd()
        {
            return currentRepeatTime > repeatTimes;
        }

        public void Dispose()
        {
            _isActive = false;
            transform.gameObject.SetActive(false);
            transformNext.gameObject.SetActive(false);
            // The copy made in moveTransform goes; the scene's road object stays for the next initRoad.
            GameObject copy = transform.gameObject == RoadChangeControler.Instance().roads[name] ? transformNext.gameObject : transform.gameObject;
            UnityEngine.Object.Destroy(copy);
            transform = null;
            transformNext = null;
        }

        public virtual Road getNextRoad()
        {
            return tube;
        }
    }

    class TubeRoad : Road
    {
        bool _canDespose = true;
        internal TubeRoad()
        {
            name = "Tube";
            // The tube is placed three times (count 1 to 3) before initNextRoad hands over to
            // nextScene.
            repeatTimes = 2;
            _canDespose = true;
        }

        public override void prePareNext()
        {

        }
        public override void initNextRoad()
        {
            if (currentRepeatTime > repeatTimes)
            {
                currentRepeatTime = 0;
                nextScene.preScene = this;
                nextScene.initRoad();
            }
        }

        /// <summary>
        /// Alternates results, returning false on the first call, true on the second, and so on.
        /// </summary>
        public bool canDespose()
        {
            _canDespose = !_canDespose;
            return _canDespose;
        }

        public override Road getNextRoad()
        {
            return nextScene;
        }

    }
}
