/*
 * Picks the effect of a question-mark pickup by weighted chance and applies it. The counter and
 * the four weights are static, so they carry over between pickups until ResetVal restores the
 * defaults. Each pickup reads QuestionItemType once, which advances the counter and may reset the
 * weights. GetTypeByRate then draws from cumulative ranges and adjusts the weights for the next
 * draw.
 */
using CarControl;
using UnityEngine;

namespace ItemProps
{
    /*  随机道具获得概率
     *  第一个问号必定得到氮气
     *  第二个问号NGas:Ghost:Bumper:Magnet=40:0:50:50
     *  之后的问号随机出现概率，初始NGas:Ghost:Bumper:Magnet=40:40:50:50
     *  获得某道具后该道具概率重置，其它每个道具概率增加10点。
     */

    internal class ItemRandom : ItemProperty
    {
        public const string ItemIcon_Magnet = "Magnet";
        public const string ItemIcon_BlackShadow = "BlackShadow";
        public const string ItemIcon_CrazyGasIcon = "CrazyGasIcon";
        public const string ItemIcon_FenderGuardIcon = "FenderGuardIcon";

        private const int DEFAULT_NGAS_RATE = 40;
        private const int DEFAULT_GHOST_RATE = 40;
        private const int DEFAULT_BUMPER_RATE = 50;
        private const int DEFAULT_MAGNET_RATE = 50;
        private const int NGAS_INC_STEP = 10;
        private const int GHOST_INC_STEP = 10;
        private const int BUMPER_INC_STEP = 10;
        private const int MAGNET_INC_STEP = 10;

        private enum ItemType
        {
            NGas,
            Ghost,
            Bumper,
            Magnet
        }

        /// <summary>
        /// Number of question marks opened since ResetVal; only 0, 1 and 2 are handled specially.
        /// </summary>
        private static int times;

        private static int RateNGas = DEFAULT_NGAS_RATE, RateGhost = DEFAULT_GHOST_RATE, RateBumper = DEFAULT_BUMPER_RATE, RateMagnet = DEFAULT_MAGNET_RATE;

        /// <summary>
        ///     按随机结果给予道具效果
        /// </summary>
        protected override void OnPlayerTrigger(PlayerControler player)
        {
            string iconName = string.Empty;
            // Reading this property changes the static counter and weights, so it is read only
            // once per pickup.
            switch (QuestionItemType)
            {
                case ItemType.NGas:
                    UserGuide.DoGuide("meetNGas");
                    DynamicHitChecker.GetNGas();
                    iconName = ItemIcon_CrazyGasIcon;
                    break;
                case ItemType.Ghost:
                    DynamicHitChecker.GhostChecker.AddTime(7);
                    iconName = ItemIcon_BlackShadow;
                    UserGuide.DoGuide("meetGhostShadow");
                    break;
                case ItemType.Bumper:
                    DynamicHitChecker.BumperChecker.AddBumper(1);
                    iconName = ItemIcon_FenderGuardIcon;
                    UserGuide.DoGuide("meetBumper");
                    break;
                case ItemType.Magnet:
                    DynamicUpdater.attractGoldUpdater.AddTime(7);
                    iconName = ItemIcon_Magnet;
                    UserGuide.DoGuide("meetGhostMagnet");
                    break;
            }
            //particle
            Transform particl = ParticalControl.GetParticalInstance("BoxExplodeParticle");
            Vector3 v3 = transform.position;
            particl.position = v3;
            // Parented to the player so the explosion follows the car, and removed after one
            // second.
            particl.parent = player.transform;
            Destroy(particl.gameObject, 1f);

            GamePagePanel.Instance.ShowItemGot(iconName);

        }

        public static void ResetVal()
        {
            times = 0;
            RateNGas = DEFAULT_NGAS_RATE;
            RateGhost = DEFAULT_GHOST_RATE;
            RateBumper = DEFAULT_BUMPER_RATE;
            RateMagnet = DEFAULT_MAGNET_RATE;
        }
        private ItemType QuestionItemType
        {
            get
            {
                if (times == 0)
                {
                    // The first question mark always gives NGas and leaves the weights unchanged.
                    times++;
                    return ItemType.NGas;
                }
                if (times == 1)
                {
                    times++;
                    RateNGas = DEFAULT_NGAS_RATE;
                    // With the Ghost weight at 0 there are 140 points to draw from, so the second
                    // pick cannot be Ghost.
                    RateGhost = 0;
                    RateBumper = DEFAULT_BUMPER_RATE;
                    RateMagnet = DEFAULT_MAGNET_RATE;
                    return GetTypeByRate();
                }
                if (times == 2)
                {
                    times++;
                    // Any weight changes made by the second pick are discarded here.
                    RateNGas = DEFAULT_NGAS_RATE;
                    RateGhost = DEFAULT_GHOST_RATE;
                    RateBumper = DEFAULT_BUMPER_RATE;
                    RateMagnet = DEFAULT_MAGNET_RATE;
                    return GetTypeByRate();
                }
                return GetTypeByRate();
            }
        }
 
        private ItemType GetTypeByRate()
        {
            // Ranges are cumulative: at the defaults 40, 40, 50, 50 the total is 180, so 0-39 is
            // NGas, 40-79 Ghost, 80-129 Bumper and 130 up Magnet.
            int allRate = RateNGas + RateGhost + RateBumper + RateMagnet;
            int randVal = NGUITools.RandomRange(0, allRate);
            if (randVal < RateNGas)
            {
                // The picked type returns to its default and every other type gains 10; after a
                // Bumper at the defaults the weights are 50, 50, 50, 60.
                RateNGas = DEFAULT_NGAS_RATE;
                RateGhost = RateGhost + GHOST_INC_STEP;
                RateBumper = RateBumper + BUMPER_INC_STEP;
                RateMagnet = RateMagnet + MAGNET_INC_STEP;
                return ItemType.NGas;
            }
            if (randVal < RateNGas + RateGhost)
            {
                RateNGas = RateNGas + NGAS_INC_STEP;
                // Unlike the other types, a picked Ghost drops to 0 rather than to its default, so
                // it cannot come up on the next draw.
                RateGhost = 0;
                RateBumper = RateBumper + BUMPER_INC_STEP;
                RateMagnet = RateMagnet + MAGNET_INC_STEP;
                return ItemType.Ghost;
            }
            if (randVal < RateNGas + RateGhost + RateBumper)
            {
                RateNGas = RateNGas + NGAS_INC_STEP;
                RateGhost = RateGhost + GHOST_INC_STEP;
                RateBumper = DEFAULT_BUMPER_RATE;
                RateMagnet = RateMagnet + MAGNET_INC_STEP;
                return ItemType.Bumper;
            }
            // Covers the rest of the range up to and including allRate; the final return is
            // reached only if randVal falls outside 0 to allRate.
            if (randVal <= allRate)
            {
                RateNGas = RateNGas + NGAS_INC_STEP;
                RateGhost = RateGhost + GHOST_INC_STEP;
                RateBumper = RateBumper + BUMPER_INC_STEP;
                RateMagnet = DEFAULT_MAGNET_RATE;
                return ItemType.Magnet;
            }
            return ItemType.NGas;
        }
    }
}
