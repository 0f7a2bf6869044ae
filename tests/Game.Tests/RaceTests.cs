/*
 * Plays races end to end through the game's own buttons and checks car position, speed, items and
 * the server's records of coins, cups, tyres and distance. Most tests reach a running race through
 * NewUserInMenu and Race, while the trial tests start from the entry's trial button. Traffic is
 * either moved off the road every frame by DriveAlone, through TrafficOffTheRoad, or a traffic car
 * is placed next to the player by hand. The hit-checker tests use reflection to reach the internal
 * DynamicHitChecker type and its static instances, and compare them with the one the player is
 * currently using.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CarControl;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 6: the race (E1-E4), the trial race (A5) and the lane, scraping and bumper rules.</summary>
    public class RaceTests : GameTest
    {
        static PlayerControler Car
        {
            // This is read again on every use, so it follows the car of the current scene and may
            // be null outside a race.
            get { return BaseCar.player; }
        }

        /// <summary>A new user, the guide done, enters through the entry's quick enter and reaches the menu; returns the login name.</summary>
        static string NewUserInMenu()
        {
            GuidesDone();
            ReadyEntry();
            Send("AndroidNormalEntry", "OnEnterGameExpressClick");
            // The wait needs both the scene and the player data, because the player's login name
            // is read at the end.
            Assert.True(RunUntil(() => Application.loadedLevelName == "Navigation" && GlobalData.Player != null, 10));
            Engine.Run(0.5f);
            // After the half-second wait, any daily task window that has come up is dismissed so
            // that later sends reach the menu.
            if (Find<DailyTask>() != null)
            {
                Send("DailyTask", "OnOkBtnClick");
            }
            return GlobalData.Player.loginName;
        }

        /// <summary>From the menu into a race, until the countdown has ended and the car speeds up.</summary>
        internal static void Race()
        {
            Send("NavigationPanel", "DisplayLoadingGamePage");
            // Car can still be null shortly after the scene loads, so it is checked before its
            // velocity is read.
            Assert.True(RunUntil(() => Application.loadedLevelName == "GamePage" && Car != null && Car.velocity > 12, 10));
        }

        static string StartRace()
        {
            string name = NewUserInMenu();
            Race();
            return name;
        }

        /// <summary>A new user tries the game from the entry scene.</summary>
        static void Trial()
        {
            ReadyEntry();
            Send("AndroidNormalEntry", "OnTrailBtnClick");
            // Unlike Race, only the car's presence is awaited here; the trial tests wait for speed
            // themselves.
            Assert.True(RunUntil(() => Application.loadedLevelName == "GamePage" && Car != null, 5));
        }

        static int Int(string name, string key)
        {
            // The unboxing cast needs the stored value to be an int, so any other stored type
            // throws here.
            return (int)Server.FindPlayer(name).Data[key];
        }

        /// <summary>Drives until the oil is gone, the car has stopped and the daily task window is up.</summary>
        internal static void DriveToTheEnd(Action eachFrame = null)
        {
            // eachFrame runs before each check, so a steering helper acts once per polled frame
            // until the end is reached or the bound of 20 runs out.
            Assert.True(RunUntil(() =>
            {
                if (eachFrame != null)
                {
                    eachFrame();
                }
                return GlobalData.getRoundData().runLength > 0 && Find<DailyTask>() != null;
            }, 20));
        }

        static int Lane(float x)
        {
            // The cast truncates toward zero, e.g. x 5 gives lane 2, x 3 gives lane 1 and x 9
            // gives lane 4.
            return (int)(x / 2);
        }

        [Fact]
        public void E1_ARaceStartsAfterCarStartRaceAndSpendsATyre()
        {
            string name = NewUserInMenu();
            int energy = Server.FindPlayer(name).Energy;
            Race();

            // Each race start costs one unit of energy on the server, and the car starts at x 5.
            Assert.Equal(energy - 1, Server.FindPlayer(name).Energy);
            Assert.Equal(5f, Car.position.x);
            Assert.Equal("CAR-1", GlobalData.getRoundData().carId);
            Assert.NotEqual("0", Find<GamePagePanel>().Speed.text);
        }

        [Fact]
        public void E1_AFailedStartRaceGoesBackToTheCarPage()
        {
            string name = NewUserInMenu();
            // The energy is drained through direct StartRace calls, so the next start made from
            // the menu is refused by the server.
            while (Server.FindPlayer(name).Energy > 0)
            {
                Assert.True(Call(h => RemoteClient.Instance.StartRace("CAR-1", h)).IsSuccess);
            }
            Send("NavigationPanel", "DisplayLoadingGamePage");

            // The game scene must load first and then fall back to Navigation, with the car page
            // as default and the round data cleared.
            Assert.True(RunUntil(() => Application.loadedLevelName == "GamePage", 5));
            Assert.True(RunUntil(() => Application.loadedLevelName == "Navigation", 10));
            Assert.Equal(NavigationPanel.Pages.CarSelectionPage, NavigationPanel.DefaultPage);
            Assert.Null(GlobalData.getRoundData());
        }

        [Fact]
        public void E1_NoTyresGivesItsMessageOnTheCarPage()
        {
            string name = NewUserInMenu();
            Send("MainPageHandler", "OnStartBtnClick");
            // The energy is drained after the car page has opened, so the start buttons below meet
            // the refusal on that page.
            while (Server.FindPlayer(name).Energy > 0)
            {
                Assert.True(Call(h => RemoteClient.Instance.StartRace("CAR-1", h)).IsSuccess);
            }
            Send("CarListSelection", "OnStartBtnClick");
            Send("CarListSelection", "OnStartBtnClick");

            // The message must be on screen right away, and after a second the game must still be
            // on Navigation.
            Assert.Contains("您的轮胎数不足，请等待几分钟，或者去商店购买轮胎", Screen());
            Engine.Run(1f);
            Assert.Equal("Navigation", Application.loadedLevelName);
        }

        [Fact]
        public void E2_SteerJumpPauseContinueAndBackToTheMenu()
        {
            string name = StartRace();
            // Holding left for half a second and then letting go must settle the car at x 3, one
            // lane left of the start at 5.
            Send("GamePagePanel", "OnLeftBtnPress");
            DriveAlone(0.5f);
            Send("GamePagePanel", "OnLeftBtnRelease");
            DriveAlone(1f);
            Assert.Equal(3f, Car.position.x);

            Send("GamePagePanel", "OnJumpBtnClick");
            Engine.Run(0.3f);
            // 0.3 seconds after the jump the car must be above 1; the next 1.5 seconds let it land
            // before the pause.
            Assert.True(Car.position.y > 1);
            Engine.Run(1.5f);

            Send("SwitchButton", "OnClick");
            Engine.Run(0.2f);
            // z is sampled 0.2 seconds after pausing, and it must not change over the following
            // half second.
            float z = Car.transform.position.z;
            Engine.Run(0.5f);
            Assert.True(Find<GamePauseWindow>() != null);
            Assert.Equal(z, Car.transform.position.z);

            Send("GamePauseWindow", "OnContinueGameBtnClick");
            Engine.Run(0.5f);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Car.transform.position.z > z);

            Send("SwitchButton", "OnClick");
            Send("GamePauseWindow", "OnBackToMainpageBtnClick");
            Assert.True(RunUntil(() => Application.loadedLevelName == "Navigation", 5));
            // Leaving a race from the pause window must record no distance for the day.
            Assert.Equal(0, Int(name, "todayDist"));
        }

        [Fact]
        public void E2_OnATrialThePauseWindowGoesBackToTheEntry()
        {
            Trial();
            Assert.True(RunUntil(() => Car.velocity > 12, 10));
            Send("SwitchButton", "OnClick");
            Send("GamePauseWindow", "OnBackToMainpageBtnClick");
            Assert.True(RunUntil(() => Application.loadedLevelName == "EntryAndroidNormal", 5));
        }

        [Fact]
        public void E3_SpeedRecoverAndTheOilTankBoughtWithCoins()
        {
            string name = NewUserInMenu();
            Assert.True(Call(h => RemoteClient.Instance.BuyItem(ItemConfig.ITEM_ID_SPEEDRECOVER, 1, h)).IsSuccess);
            Race();
            int coin = Server.FindPlayer(name).Coin;
            // The single purchased speed recover item shows as X1, and using it must bring the
            // server count back to 0.
            Assert.Equal("X1", Find<SpeedRecoverBtn>().NumLabel.text);

            Send("SpeedRecoverBtn", "OnUseItem");
            Assert.True(RunUntil(() => Server.FindPlayer(name).Items.GetValueOrDefault(ItemConfig.ITEM_ID_SPEEDRECOVER) == 0, 5));

            Assert.True(RunUntil(() => Find<UseItemBtn>() != null, 20));
            Send("UseItemBtn", "OnClick");
            Assert.Contains("购买1个油桶", Screen());
            // When no oil tank is owned, the tank is bought for 800 coins, and the car must then
            // speed up again.
            Assert.True(RunUntil(() => Server.FindPlayer(name).Coin == coin - 800, 5));
            Assert.True(RunUntil(() => Car.velocity > 12, 5));
        }

        [Fact]
        public void E3_AnOwnedOilTankIsTakenFromThePackage()
        {
            string name = NewUserInMenu();
            Assert.True(Call(h => RemoteClient.Instance.BuyItem(ItemConfig.ITEM_ID_OILTANK, 1, h)).IsSuccess);
            int coin = Server.FindPlayer(name).Coin;
            Race();

            Assert.True(RunUntil(() => Find<UseItemBtn>() != null, 20));
            Send("UseItemBtn", "OnClick");
            Assert.True(RunUntil(() => Server.FindPlayer(name).Items[ItemConfig.ITEM_ID_OILTANK] == 0, 5));
            // An owned tank is used up from the package and leaves the coins untouched.
            Assert.Equal(coin, Server.FindPlayer(name).Coin);
            Assert.True(RunUntil(() => Car.velocity > 12, 5));
        }

        [Fact]
        public void E3_WithoutCoinsForATankTheOfferTakesCups()
        {
            string name = NewUserInMenu();
            // Six precise navigation items must leave too few coins for the tank, so the offer
            // switches to cups.
            Assert.True(Call(h => RemoteClient.Instance.BuyItem(ItemConfig.ITEM_ID_PRECISENAVIGATION, 6, h)).IsSuccess);
            int cups = Server.FindPlayer(name).Cash;
            Race();

            Assert.True(RunUntil(() => Find<UseItemBtn>() != null, 20));
            Send("UseItemBtn", "OnClick");
            Assert.Contains("消费10奖杯继续游戏", Screen());
            // Continuing costs 10 cups on the server.
            Assert.True(RunUntil(() => Server.FindPlayer(name).Cash == cups - 10, 5));
            Assert.True(RunUntil(() => Car.velocity > 12, 5));
        }

        /// <summary>Holds left or right while the nearest coin ahead is in another lane, as a player going for the coins.</summary>
        static Action TowardsTheCoins()
        {
            // held is captured by the closure and so lasts between frames: -1 means left is held,
            // 1 means right is held, 0 means nothing is held.
            int held = 0;
            return () =>
            {
                if (Car == null)
                {
                    return;
                }
                // Only coins ahead of the car are considered, and the nearest one by z is chosen.
                GameObject coin = Engine.AllGameObjects().Where(go => go.name == "Gold(Clone)" && go.transform.position.z > Car.position.z)
                    .OrderBy(go => go.transform.position.z).FirstOrDefault();
                // E.g. with the car in lane 2 and the coin at x 7 (lane 3), side is 1 and right is
                // pressed; side is 0 when there is no coin or it is in the car's lane.
                int side = coin == null ? 0 : Math.Sign(Lane(coin.transform.position.x) - Car.GetLane());
                if (side == held)
                {
                    return;
                }
                // A button is sent only when the direction changes, and the old button is released
                // before the new one is pressed.
                if (held != 0)
                {
                    Send("GamePagePanel", held < 0 ? "OnLeftBtnRelease" : "OnRightBtnRelease");
                }
                if (side != 0)
                {
                    Send("GamePagePanel", side < 0 ? "OnLeftBtnPress" : "OnRightBtnPress");
                }
                held = side;
            };
        }

        [Fact]
        public void E4_TheRaceEndsWithoutOilAndTheResultShowsWhatWasCredited()
        {
            string name = StartRace();
            int coin = Server.FindPlayer(name).Coin;
            DriveToTheEnd(TowardsTheCoins());
            DataObj.RoundData round = GlobalData.getRoundData();

            Assert.True(round.gold > 0);
            Assert.Equal(round.gold.ToString(), Find<GamePagePanel>().CoinNum.text);
            Assert.True(round.runLength > 0);
            // The server's distance for the day must reach the round's run length, and the last
            // score and the coins must match the round.
            Assert.True(RunUntil(() => Int(name, "todayDist") == round.runLength, 5));
            Assert.Equal(round.score, Int(name, "lastScore"));
            Assert.Equal(coin + round.gold, Int(name, "coin"));

            Send("DailyTask", "OnOkBtnClick");
            Assert.True(RunUntil(() => Find<RoundResultWindow>() != null, 5));
            // One step lets the window fill its labels before they are read.
            Engine.Step();
            RoundResultWindow result = Find<RoundResultWindow>();
            Assert.Equal(round.runLength.ToString(), result.DistanceLabel.text);
            Assert.Equal(round.score.ToString(), result.RuntimeScoreLabel.text);
            Assert.Equal(round.gold.ToString(), result.CoinLabel.text);
            // E.g. a TotalCha of 2 and a score of 350 must show "2350".
            Assert.Equal((round.TotalCha * 1000 + round.score).ToString(), result.TotalLabel.text);
        }

        [Fact]
        public void A5_TheTrialRaceEndsInItsOwnWindowAndGoesBackToTheEntry()
        {
            Trial();
            // The trial always drives CAR-6.
            Assert.Equal("CAR-6", GlobalData.getRoundData().carId);

            Assert.True(RunUntil(() => Find<TrailResultWindow>() != null, 30));
            Engine.Step();
            TrailResultWindow window = Find<TrailResultWindow>();
            Assert.Equal(GlobalData.getRoundData().runLength.ToString(), window.DistanceLabel.text);

            Send("TrailResultWindow", "OnUIClick");
            Assert.True(RunUntil(() => Application.loadedLevelName == "EntryAndroidNormal", 5));
        }

        [Fact]
        public void Lanes_SteeringMovesOneLaneAtAUnitASecondTimesThreeAndStopsAtTheEdge()
        {
            StartRace();
            // A 0.2-second tap must leave the car in its lane at 5, while the half-second hold in
            // E2 moved it a full lane.
            Send("GamePagePanel", "OnLeftBtnPress");
            DriveAlone(0.2f);
            Send("GamePagePanel", "OnLeftBtnRelease");
            DriveAlone(0.5f);
            Assert.Equal(5f, Car.position.x);

            Send("GamePagePanel", "OnRightBtnPress");
            DriveAlone(0.5f);
            // After half a second the car is at 5 plus horizonVelocity times 0.5, within 0.2; e.g.
            // a horizonVelocity of 3 gives a range of 6.3 to 6.7.
            Assert.InRange(Car.position.x, 5 + Car.horizonVelocity * 0.5f - 0.2f, 5 + Car.horizonVelocity * 0.5f + 0.2f);
            // Holding on must stop at the right edge at x 9, lane 4, and releasing there must not
            // move the car.
            DriveAlone(3f);
            Assert.Equal(9f, Car.position.x);
            Assert.Equal(4, Car.GetLane());
            Send("GamePagePanel", "OnRightBtnRelease");
            Assert.Equal(9f, Car.position.x);
        }

        [Fact]
        public void Speed_PastSixtyAndThenEightyPercentOfTopSpeedTheAccelerationDropsToItsSecondAndThirdStage()
        {
            StartRace();
            // acceleration is a private instance field, so it is read through reflection.
            FieldInfo acceleration = typeof(PlayerControler).GetField("acceleration", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<float, bool> past = share =>
            {
                // The traffic is kept off the road, so no crash slows the car down.
                TrafficOffTheRoad();
                // The margin of 0.1 makes the car clearly exceed the share of its top speed.
                return Car.velocity > Car.maxVelocity * share + 0.1f;
            };
            Assert.True(RunUntil(() => past(0.6f), 20));
            // Just past 60% of top speed the acceleration is 1, and just past 80% it is 0.5.
            Assert.Equal(1f, acceleration.GetValue(Car));
            Assert.True(RunUntil(() => past(0.8f), 20));
            Assert.Equal(0.5f, acceleration.GetValue(Car));
        }

        static void TrafficOffTheRoad()
        {
            // Destroyed cars compare equal to null under Unity's equality and are skipped; the
            // others move to x -10 and keep their z.
            foreach (NpcCarControler npc in Find<MainCamera>().cars.Where(npc => npc != null))
            {
                npc.transform.position = new Vector3(-10, 0, npc.transform.position.z);
            }
        }

        /// <summary>Drives with the traffic kept off the road, so no car alongside pushes the player out of its lane.</summary>
        static void DriveAlone(float seconds)
        {
            // Whole frames are run, so the total can overrun seconds by less than one frame; e.g.
            // 0.5 seconds at a frame time of 0.02 runs 25 frames.
            for (float time = 0; time < seconds; time += Engine.FrameTime)
            {
                TrafficOffTheRoad();
                Engine.Run(Engine.FrameTime);
            }
        }

        static object Checker(string name)
        {
            // The checkers are static fields of an internal type, so the field is looked up by
            // name and read with a null target.
            return typeof(PlayerControler).Assembly.GetType("CarControl.DynamicHitChecker").GetField(name).GetValue(null);
        }

        static object CurrentChecker()
        {
            // DynamicHitChecker is a non-public instance property of the player.
            return typeof(PlayerControler).GetProperty("DynamicHitChecker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Car);
        }

        /// <summary>Puts a traffic car right ahead of the player in its lane and lets the hit test run.</summary>
        static NpcCarControler CarAhead(float gap)
        {
            NpcCarControler npc = Find<MainCamera>().cars.First();
            Vector3 p = Car.position;
            // The traffic car is placed gap beyond touching, so a negative gap such as -0.2
            // overlaps the two by 0.2; its velocity is set to 0 so it stands still.
            p.z += Car.HalfLength + npc.HalfLength + gap;
            npc.transform.position = p;
            npc.velocity = 0;
            return npc;
        }

        [Fact]
        public void Bumper_AChargeTurnsOneCrashIntoKnockingTheCarAway()
        {
            StartRace();
            object bumper = Checker("BumperChecker");
            // One charge is added, and the player must switch to the bumper checker at once.
            bumper.GetType().GetMethod("AddBumper").Invoke(bumper, new object[] { 1 });
            Assert.Same(bumper, CurrentChecker());

            NpcCarControler npc = CarAhead(-0.2f);
            Engine.Step();
            Engine.Step();
            // The first overlap knocks the traffic car away or destroys it, the player keeps
            // control and the spent charge returns the player to the default checker.
            Assert.True(npc == null || npc.IsFly);
            Assert.False(Car.isOutControl);
            Assert.Same(Checker("DefaultChecker"), CurrentChecker());

            CarAhead(-0.2f);
            Engine.Step();
            Engine.Step();
            // With no charge left, the same crash puts the player out of control.
            Assert.True(Car.isOutControl);
        }

        [Fact]
        public void Ghost_TheBodyRisesInTheLastSecondAndComesBackWhenTheTimeRunsOut()
        {
            StartRace();
            object ghost = Checker("GhostChecker");
            Transform body = Car.transform.FindChild("CarBody");
            float y = body.localPosition.y;
            // Two seconds of ghost time are added, and the player must switch to the ghost
            // checker.
            ghost.GetType().GetMethod("AddTime").Invoke(ghost, new object[] { 2f });
            Assert.Same(ghost, CurrentChecker());

            Engine.Run(1.5f);
            // After 1.5 seconds the body has to be above y - height - 3; 0.6 seconds later the
            // time has run out and the body must be back at y.
            Assert.True(body.localPosition.y > y - Car.height - 3);
            Engine.Run(0.6f);
            Assert.Equal(y, body.localPosition.y);
            Assert.Same(Checker("DefaultChecker"), CurrentChecker());
        }

        [Fact]
        public void Ghost_TakenAgainUnderACrazyGasAfterItRanOutTheBodyStillComesBack()
        {
            StartRace();
            object ghost = Checker("GhostChecker");
            MethodInfo addTime = ghost.GetType().GetMethod("AddTime");
            Transform body = Car.transform.FindChild("CarBody");
            float y = body.localPosition.y;
            // One second of ghost time is followed by crazy gas, started through the base type's
            // static GetNGas, and then a 2-second run outlasts the ghost time before it is added
            // again.
            addTime.Invoke(ghost, new object[] { 1f });
            ghost.GetType().BaseType.GetMethod("GetNGas").Invoke(null, null);
            Engine.Run(2f);
            addTime.Invoke(ghost, new object[] { 1f });

            // The wait ends once the player has left both the ghost checker and the gas checker,
            // and the body must then be at its starting height.
            Assert.True(RunUntil(() => CurrentChecker() != ghost && CurrentChecker().GetType().Name != "NGasHitChecker", 20));
            Assert.Equal(y, body.localPosition.y);
        }

        [Fact]
        public void Scraping_ACarAlongsideGivesSparksTheScrapeSoundAndPushesItAway()
        {
            StartRace();
            NpcCarControler npc = Find<MainCamera>().cars.First();
            Vector3 p = Car.position;
            // The traffic car is placed to the right so that the two cars overlap sideways by 0.1,
            // shifted forward by the player's half length and driving at 80% of the player's
            // speed.
            p.x += Car.HalfWidth + npc.HalfWidth - 0.1f;
            p.z += Car.HalfLength;
            npc.transform.position = p;
            npc.velocity = Car.velocity * 0.8f;
            Engine.Step();
            Engine.Step();

            // The private AudioState field must name the MoCha state, and the player must be
            // pushed left of its lane at 5.
            Assert.Equal("MoCha", typeof(PlayerControler).GetField("AudioState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Car).ToString());
            Assert.True(Car.position.x < 5f);
            // The traffic car must not be knocked away within 0.1 seconds, but it must be knocked
            // away or gone within 2.
            Engine.Run(0.1f);
            Assert.False(npc.IsFly);
            Assert.True(RunUntil(() => npc == null || npc.IsFly, 2));
        }
    }
}
