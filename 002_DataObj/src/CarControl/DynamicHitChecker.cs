/*
 * Scores and resolves contacts between the player car and each NPC car. CheckHit is called per NPC
 * and filters by lengthwise and sideways distance. It caches those distances in fields that
 * CheckFrontCar, CheckBackCar, OnHit, OnHitSide and Chaaa then read, so these only work after
 * CheckHit has filled them for the same car. Passing a car and the Chaaa event both add round
 * score through static counters that climb level tables, and a head-on hit lowers those levels.
 * Subclasses override the hooks and take over through ChangeChecker by priority level.
 */
using System;
using Common;
using UnityEngine;

namespace CarControl
{
    class DynamicHitChecker
    {
        /// <summary>
        /// Priority levels: ChangeChecker lets a checker replace the player's current one only when
        /// its level is higher.
        /// </summary>
        protected const int Level_Base = 0;
        protected const int Level_Bump = 1;
        protected const int Level_Ghost = 2;
        protected const int Level_NGas = 3;

        public static DynamicHitChecker DefaultChecker;
        public static GhostHitChecker GhostChecker;
        public static BumperHitChecker BumperChecker;
        protected PlayerControler Player;
        const int checkSpeedUpLen = 35;
        /// <summary>
        /// OnHit multiplies velocities by this scale and divides it back out, so the floor of 10
        /// there applies in scaled units.
        /// </summary>
        const float VelocityScale = 5.9999995f;

        protected float CheckSpeedUpLen;
        protected static float CheckChaLen = 8;
        protected int _level;

        protected float Distance;
        protected Vector3 CarPosition;
        protected float BodyWidth;
        protected float BodyLen;
        protected float WDistance;

        static float lastChaTime;
        static int chaTimes;

        protected NpcCarControler npcCar;

        public DynamicHitChecker()
        {
            // Reads BaseCar.player when constructed, so instances must be created after the player
            // exists.
            Player = BaseCar.player;
            CheckSpeedUpLen = checkSpeedUpLen;
            _level = Level_Base;
        }

        /// <summary>
        /// Pass-count thresholds indexed by passLevel; the 99999 sentinel holds the level at 11,
        /// which is also the clamp used for score indices.
        /// </summary>
        private static readonly int[] PassCfg = new[] { 0
                                                       , 0, 2, 4, 7
                                                       , 10, 14, 18, 23, 28, 34
                                                       , 99999 
                                                       };

        /// <summary>
        /// Same threshold scheme for Chaaa levels; chaLevel starts at 5 with totalCha already at
        /// that level's threshold.
        /// </summary>
        private static readonly int[] chaCfg = new[] { 0
                                                      ,  0, 1, 2, 4
                                                      , 6, 8, 11, 14, 17, 20
                                                      , 99999 
                                                      };

        /// <summary>
        /// Static, so the counters are shared by the default, ghost and bumper checkers and survive
        /// switching between them.
        /// </summary>
        static int totalCha = chaCfg[5];
        static int chaLevel = 5;
        static int totalPass = 0;
        static int passLevel = 1;

        public static void GetNGas()
        {
            NGasHitChecker.GetInstance().Start();
        }

#region AdditionCheckChaLen  方法

        /// <summary>
        /// 叠加检测碰撞区域，增加碰撞得分计算几率。
        /// </summary>
        /// <returns>叠加比例大于起始比例的关系。</returns>
        public static bool AdditionChaCheckLen()
        {
            // Reset to the base 8 on every call so repeated calls do not stack. The item adds 1
            // only when UsePackageItem returns true, and the driver's addition goes on top: item
            // plus a driver value of 0.5 gives 9.5 and returns true.
            CheckChaLen = 8;
            //导航仪
            if (GlobalData.Player.UsePackageItem(ItemConfig.ITEM_ID_PRECISENAVIGATION))
            {
                CheckChaLen += 1;
            }
            //Boss 皮肤
            CheckChaLen += BaseCar.player.driver.additionCheckLen;
            return CheckChaLen > 8;
        }
        #endregion

        public virtual bool IsEnable()
        {
            return false;
        }

        public int level
        {
            get { return _level; }
        }

        protected void ChangeChecker()
        {
            // An equal or lower level leaves the current checker in place, so the default (0)
            // cannot displace a ghost checker (2).
            if (Player.DynamicHitChecker.level < level)
            {
                Player.DynamicHitChecker = this;
            }
        }

        /// <summary>
        /// The base only clears the additional acceleration; GhostHitChecker extends this to run
        /// its timer.
        /// </summary>
        public virtual void PreCheck()
        {
            Player.additionAcceleration = 0f;
        }

        /// <summary>
        /// Returns true only when the NPC is more than 150 ahead or 30 behind; every other path
        /// returns false after resolving contacts. pass runs first so a car overtaken this frame is
        /// still scored.
        /// </summary>
        public virtual bool CheckHit(NpcCarControler car)
        {
            npcCar = car;
            pass(car);

            CarPosition = car.transform.position;

            Distance = CarPosition.z - Player.position.z;
            if (Distance > 150 || Distance < -30)
            {
                return true;
            }

            BodyWidth = car.HalfWidth + Player.HalfWidth;
            WDistance = Mathf.Abs(CarPosition.x - Player.position.x);
            // A sideways gap of more than 2 beyond touching widths means no interaction.
            if (WDistance - BodyWidth > 2)
            {
                return false;
            }

            BodyLen = car.HalfLength + Player.HalfLength;

            // Cars farther ahead than CheckSpeedUpLen (35) are ignored before any Chaaa test.
            if (Distance > CheckSpeedUpLen)
            {
                return false;
            }

            // Chaaa is awarded once per NPC (HadCha) when its MinDistance is under CheckChaLen and
            // the player is alongside, from 1 behind to BodyLen ahead. The player must also be
            // either clear sideways by under 0.2 or at or above the car's height.
            if (!car.HadCha && car.MinDistance < CheckChaLen && Distance < BodyLen && Distance > -1)
            {
                if((WDistance - BodyWidth > 0 && WDistance - BodyWidth < 0.2) || Player.position.y >= car.height)
                {
                    car.HadCha = true;
                    Chaaa();
                }
            }

            // Being at or above the car's height skips all collision handling.
            if (Player.position.y >= car.height)
            {
                return false;
            }

            if (Distance > 0)
            {
                if (Distance < CheckSpeedUpLen)
                {
                    CheckFrontCar();
                }
            }
            else
            {
                if (Distance > -BodyLen)
                {
                    pass(car);
                }
                if (Distance < -30)
                {
                    return true;
                }
                // Only a car still overlapping the player lengthwise (Distance between -BodyLen
                // and 0) is treated as a rear contact.
                if (BodyLen + Distance > 0)
                {
                    CheckBackCar(car);
                }
            }
            return false;
        }

        protected void updateHitData()
        {
            // Integer halving, e.g. level 7 becomes 3. totalCha is set to that level's threshold,
            // chaCfg[3] = 2, and the chain count and passing progress restart.
            chaLevel = chaLevel / 2;
            totalCha = chaCfg[chaLevel];
            chaTimes = 0;

            totalPass = 1;
            passLevel = 1;
        }

        protected void pass(NpcCarControler car)
        {
            if (car.HadPassed)
            {
                return;
            }

            // Each car counts once, when the player's z passes it. The level test follows the
            // increment: from the start, totalPass 1 >= PassCfg[1] = 0 lifts passLevel to 2, and
            // the second pass meets PassCfg[2] = 2 and reaches level 3.
            if (Player.position.z > car.position.z)
            {
                car.HadPassed = true;
                ++totalPass;
                if (totalPass >= PassCfg[passLevel])
                {
                    ++passLevel;
                }
                int score = getPassScore();
                GlobalData.getRoundData().score += score;
                GlobalData.getRoundData().TotalPass++;
                GamePagePanel.Instance.AddScore();
                GamePagePanel.Instance.ShowPassCarScore(car.position, score);
            }
        }

        protected virtual int getPassScore()
        {
            // Example: Level 2 and passLevel 3 give idx 5 and a score of 350 plus 1 to 49, since
            // integer Random.Range excludes the upper bound.
            int idx = Player.Level + passLevel;
            idx = idx > 11 ? 11 : idx;
            int score = 100 + idx * 50 + UnityEngine.Random.Range(1, 50);
            return score;
        }

        protected void Chaaa()
        {
            float beat = 1;
            // Multiplier from the time since the last Chaaa: over 2 s restarts the chain at beat
            // 1, under 1 s gives 1.5 and under 0.75 s gives 2. Between 1 and 2 s the chain
            // continues at beat 1.
            if (lastChaTime + 2.0f < Time.time)
            {
                chaTimes = 0;
            }
            else if (lastChaTime + 1.0f > Time.time)
            {
                beat = 1.5f;
                if (lastChaTime + 0.75 > Time.time)
                {
                    beat = 2;
                }
            }
            lastChaTime = Time.time;
            ++chaTimes;
            ++totalCha;
            // Same post-increment test as pass: at the start, totalCha 7 >= chaCfg[5] = 6 lifts
            // chaLevel to 6.
            if (totalCha >= chaCfg[chaLevel])
            {
                ++chaLevel;
            }

            int idx = Player.Level + chaLevel;
            idx = idx > 11 ? 11 : idx;
            // Example: idx 7 gives 1700 plus 1 to 99, and beat 2 doubles that to between 3402 and
            // 3598.
            int score = 1000 + idx * 100 + UnityEngine.Random.Range(1, 100);
            score = (int)(score * beat);
            var gd = GlobalData.getRoundData();
            gd.score += score;
            gd.TotalCha++;
            // MaxChaCount keeps the longest chain of the round.
            if (gd.MaxChaCount < chaTimes)
            {
                gd.MaxChaCount = chaTimes;
            }

            GamePagePanel.Instance.AddScore();
            GamePagePanel.Instance.ShowCharNum(score);
            // Uses npcCar, so CheckHit must have set it to the car involved.
            GamePagePanel.Instance.ShowCaIcon(npcCar.position);
            Audio.AudioPlayer.PlayAudio(Audio.AudioNameConst.ChaX(chaTimes));
        }

        protected virtual void CheckFrontCar()
        {
            // dis_y is the lengthwise gap between the bodies and dis_x the sideways gap; a
            // negative value means overlap on that axis.
            float dis_y = Distance - BodyLen;
            float dis_x = WDistance - BodyWidth;

            if (dis_x > 0)
            {
                // Side by side without sideways contact: Chaaa plus a bonus of CheckChaLen minus
                // MinDistance, truncated, e.g. 9 - 3.4 adds 5.
                if (dis_y < 0 && !npcCar.HadCha && npcCar.MinDistance < CheckChaLen)
                {
                    Chaaa();
                    GlobalData.getRoundData().score += (int)(CheckChaLen - npcCar.MinDistance);
                    npcCar.HadCha = true;
                }
            }
            else if (dis_y > 0)
            {
                // Same lane, ahead with a gap: MinDistance records the centre distance, which is
                // later compared with CheckChaLen, and the player gets a small speed-up.
                npcCar.MinDistance = Distance;
                Player.SpeedUp(0.1f);
            }
            else
            {
                // Overlapping on both axes while jumping: landing less than a quarter of the NPC's
                // length into it counts as a head-on hit. A deeper landing knocks the NPC away and
                // shows five times the pass score.
                if (Player.isJumping)
                {
                    if (dis_y * (-1) < npcCar.HalfLength / 2)
                    {
                        OnHit(npcCar);
                    }
                    else
                    {
                        npcCar.HitFly();
                        GamePagePanel.Instance.ShowCharNum(getPassScore() * 5);
                    }
                }
                else if(dis_y < dis_x)
                {
                    // Not jumping: a deeper overlap lengthwise than sideways (dis_y more negative)
                    // means contact along the side, otherwise it is head-on.
                    OnHitSide(npcCar);
                }
                else
                {
                    OnHit(npcCar);
                }
                return;
            }

            // Reached only from the first two branches, so this acts only when the lanes overlap
            // and the gap ahead is between 0 and 0.5, which counts as head-on.
            if (dis_y < 0)
            {
                if (dis_x < 0)
                {
                    OnHitSide(npcCar);
                }
            }else if(dis_y < 0.5)
            {
                if (dis_x <= 0)
                {
                    OnHit(npcCar);
                }
            }
        }

        protected virtual void CheckBackCar(NpcCarControler car)
        {
            // Needs sideways overlap. A faster NPC from behind puts the player 0.25 ahead of its
            // nose at 1.5 times its speed and makes it change lane.
            if (WDistance - BodyWidth < 0)
            {
                if (car.velocity > Player.velocity)
                {
                    Player.position.z = CarPosition.z + car.HalfLength + Player.HalfLength + 0.25f;
                    Player.velocity = car.velocity * 1.5f;
                    car.changeLane();
                }
                else
                {
                    if (Player.isJumping)
                    {
                        car.HitFly();
                        GamePagePanel.Instance.ShowCharNum(getPassScore() * 5);
                    }
                    else
                    {
                        OnHitSide(car);    
                    }
                }
            }
        }

        protected virtual void OnHit(NpcCarControler car)
        {
            // Example with scale about 6, initVelocity 10, velocity 10, NPC weight 2 and player
            // weight 1: 10 + (60 - 20) * 0.5 = 30, divided by 6 gives 5. The floor of 10 keeps the
            // result at least about 1.67.
            float horVelocity = 10 + (Player.initVelocity * VelocityScale - (car.Weight - Player.Weight) * Player.velocity * VelocityScale / (car.Weight + Player.Weight)) * 0.5f;
            if (horVelocity < 10)
            {
                horVelocity = 10;
            }
            horVelocity /= VelocityScale;

            float threshold = Player.tailThreshold;
            // With a tail NPC the threshold is its z distance times (1 - 0.1 * its velocity), e.g.
            // 20 and 5 give 10; negative values are passed as 0.
            if (Player.tailNpc)
            {
                float TailNpcZDis = Player.ZDistanceFromPlayer(Player.tailNpc);
                threshold = TailNpcZDis - TailNpcZDis * 0.1f * Player.tailNpc.velocity;
            }

            Player.OutofControl(Player.velocity, horVelocity, threshold < 0 ? 0 : threshold);
            
            car.additionSpeed = 6;
            car.HitArse();
            var obj = ParticalControl.GetParticalInstance("HitParticle");
            var pos = Player.position;
            pos.z = Player.CarHead + 0.4f;
            obj.position = pos;
            // The hit particle object is destroyed 2 s later.
            UnityEngine.Object.Destroy(obj.gameObject, 2);

            Audio.AudioPlayer.PlayAudio("HitCar");

            // A head-on hit lowers the combo levels through updateHitData.
            updateHitData();
        }

        protected virtual void OnHitSide(NpcCarControler car)
        {
            // md is the sideways overlap, capped by horizonVelocity. dir is 1 when the NPC is at
            // larger x, and the player is pushed the other way. The NPC gets dir and a push of
            // deltaTime times the weight ratio.
            float md = Mathf.Abs(BodyWidth - Mathf.Abs(CarPosition.x - Player.position.x));
            md = md > Player.horizonVelocity ? Player.horizonVelocity : md;
            int dir = (Player.position.x < car.position.x ? 1 : -1);
            Player.position.x -= (md * dir);
            float md2 = Time.deltaTime * Player.Weight / car.Weight;
            car.MoCha(dir, md2);
            Player.ShowMocha(dir);
        }
    }

    /// <summary>
    /// Base-level checker that gives back half the speed lost in a head-on hit.
    /// </summary>
    class LessLossHitChecker : DynamicHitChecker
    {
        public LessLossHitChecker() : base()
        {
            _level = Level_Base;
        }

        protected override void OnHit(NpcCarControler car)
        {
            float pureVelocity = Player.velocity;
            base.OnHit(car);
            // Example: 20 before and 8 after base.OnHit ends at 14.
            Player.velocity += (pureVelocity - Player.velocity) * 0.5f;
        }
    }
}
