/*
 * An NPC car that makes a single lane change once it is less than 30 units ahead of the player,
 * either toward an edge lane or in the direction the player's PlantTo returns.
 */
using Common;
using UnityEngine;

namespace CarControl {
    class NaughtyNpc : NpcCarControler 
    {
        bool changingLane = false;

        public int turnLaneNum = 1;

        public override void Update()
        {
            base.Update();
            if (changingLane)
                return;
            float dx = transform.position.z - BaseCar.player.transform.position.z;
            if (dx > 0 && dx < 30) {
                changingLane = true;
                CaleCurrentLane();
                // When turnLaneNum is above 2, the car targets x 9 or x 1, chosen by the sign of 2
                // - currentLane.
                if (turnLaneNum > 2) {
                    direct = 2 - currentLane;
                    xMoveTarget = direct > 0 ? 9 : 1;
                }
                else {
                    direct = BaseCar.player.PlantTo();
                    CaleNextLane();
                }

                OnUpdate -= turnLane;
                OnUpdate += turnLane;
                direct = 0;
            }
        }
    }
}
