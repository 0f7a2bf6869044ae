/*
 * Runs a lane-based endless driving game from the camera object. Awake spawns the player car,
 * loads the NPC and pickup prefabs and places the opening traffic. LateUpdate then moves the
 * camera forward behind the player. On each frame the camera advances, checkZ turns the player's z
 * into gold, items, NPCs, speed-up pads and checkpoints, and HitTest resolves collisions against
 * the tracked NPC list. scaleZ multiplies all distances by GlobalData.ZScale once before use.
 * Static members give other code access to the single live instance for view changes, pausing,
 * spawn mode and world-to-screen conversion.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using Audio;
using ItemProps;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace CarControl
{
    public class MainCamera : MonoBehaviour
    {
        /// <summary>
        /// Downward tilt in degrees about the x axis for view A and view B, applied by changeView.
        /// </summary>
        private const float rotatinA = 35.5f;
        private const float rotatinB = 30;

        /// <summary>
        /// NPC prefab names under Resources/NpcCars, loaded in order into npcCars slots 0 to 6;
        /// only the first npcTypeNum slots are picked by CreateNpcCar.
        /// </summary>
        static readonly string[] npcCarCfg = new[] {"NPCCar-2", "NPCCar-3", "NPCCar-5", "NPCCar-6", "NPCCar-10", "NPCCar-9", "NPCCar-7"};

        /// <summary>
        /// Player spawn point; positionA and positionB are camera offsets from the player, and
        /// their z part is added to the player's z each frame.
        /// </summary>
        readonly Vector3 startPostion = new Vector3(4, 0, 5);
        readonly Vector3 positionA = new Vector3(5, 7.5f, -7);
        readonly Vector3 positionB = new Vector3(5, 4, -5);
        

        private Vector3 currentPostion;
        GameObject playerCar;
        PlayerControler player;
        Transform[] npcCars;
        Transform gold;
        Transform item;
        private AudioPlayer audioPlayer;

        /// <summary>
        /// Gold and item transforms still in play; checkZ destroys those left behind and drops
        /// entries already destroyed elsewhere.
        /// </summary>
        public static BetterList<Transform> props;
        public RoadChangeControler roadCtrl;
        /// <summary>
        /// The single live instance used by the static helpers; they dereference it, so they only
        /// work between Awake and OnDestroy.
        /// </summary>
        static MainCamera instance;
        public static bool ViewTypeA = true;
        public static bool Running = true;
        private const int goldNum = 5;
        /// <summary>
        /// Spawn strategy that checkZ calls when the player passes _nextNpcPostion; the static
        /// switches swap it between CreateNpcCar and CreateVastNpc.
        /// </summary>
        private DVoidNoParams NpcCreater;
        /// <summary>
        /// Exclusive upper bound on the prefab slots CreateNpcCar picks from; Awake leaves it at 4,
        /// so slots 0 to 3 are used until openNewNpcs widens it.
        /// </summary>
        private int npcTypeNum;

        float minNpcPostion = 40;
        float maxNpcPostion = 80;
        float _nextPropPosition;
        float _nextGoldPosition;
        public static float CVNpc;
        
        float _nextNpcPostion;
        float _checkPointLen;
        /// <summary>
        /// Distance thresholds along z; scaleZ multiplies these and the C-named step lengths by
        /// ZScale, so the literals are in unscaled units.
        /// </summary>
        float _nextCheckPoint = 2100;
        float _nextSpeedUpPoint = 400;
        float _next100;
        float _next10;
        float lastCz;
        float C10 = 10;
        float C100 = 100;
        float C150 = 150;
        float C1000 = 1000;
        float C500 = 500;
        float C600 = 600;
        float C200 = 200;
        float C15 = 15;
        float C80 = 80;
        float goldZ = 5;
        
        public List<NpcCarControler> cars;
        public float maxDistinc = 2;
        public float upSpeed = 5;
        public float downSpeed = 5;
        public static bool isPause = false;
        public static void ChangeView(int type) {
            instance.changeView(type);
        }
        /// <summary>
        /// Percent threshold for the item-versus-gold-brick roll in checkZ, kept within 0 to 100.
        /// </summary>
        int dynamicRdmRate = 50;

        public static void CreateAlotNpc()
        {
            instance.NpcCreater = instance.CreateVastNpc;
        }
        public static void CreateNormalNpc()
        {
            instance.NpcCreater = instance.CreateNpcCar;
        }

        public static Vector3 getScrenPosition(Vector3 pv) {
            return instance.camera.WorldToScreenPoint(pv);
        }



        /// <summary>
        /// Widens the NPC prefab pool after a checkpoint: level 2 gives six types and levels 1 and
        /// 3 give all seven, while levels above 3 return without change. Example: passing the first
        /// checkpoint raises Level to 2 and npcTypeNum to 6.
        /// </summary>
        private void openNewNpcs()
        {
            if (player.Level > 3)
                return;
            if (player.Level == 2)
                npcTypeNum = 6;
            else
                npcTypeNum = 7;

        }

        private Transform _checkPointTransform;
        private Transform[] _speedUpTransforms;
        /// <summary>
        /// Converts every distance and step from unscaled units by multiplying it by ZScale in
        /// place, so it must run exactly once, before anything is spawned. _checkPointLen starts
        /// equal to the scaled first checkpoint distance, and the first prop threshold is one
        /// scaled C200.
        /// </summary>
        private void scaleZ()
        {
            minNpcPostion *= Common.GlobalData.ZScale;
            maxNpcPostion *= Common.GlobalData.ZScale;
            _nextCheckPoint *= Common.GlobalData.ZScale;
            _nextSpeedUpPoint *= Common.GlobalData.ZScale;
            _checkPointLen = _nextCheckPoint;
            C10 *= Common.GlobalData.ZScale;
            C100 *= Common.GlobalData.ZScale;
            C150 *= Common.GlobalData.ZScale;
            C1000 *= Common.GlobalData.ZScale;
            C500 *= Common.GlobalData.ZScale;
            C600 *= Common.GlobalData.ZScale;
            C200 *= Common.GlobalData.ZScale;
            C15 *= Common.GlobalData.ZScale;
            C80 *= Common.GlobalData.ZScale;
            goldZ *= Common.GlobalData.ZScale;

            CVNpc = Common.GlobalData.NpcSpeed * Common.GlobalData.ZScale;
            _nextPropPosition = C200;
        }

        /// <summary>
        /// Sets up the run; scaleZ must come before the spawns below because they read the scaled
        /// values. If the car prefab cannot be loaded, the component disables itself and nothing
        /// else is created.
        /// </summary>
        public void Awake()
        {
            GlobalData.IsPlaying = true;
            Debug.Log("camera Awake");
            instance = this;
            useGUILayout = false;
            NpcCreater = CreateNpcCar;
            scaleZ();

            // Passes whether no round data exists yet; the returned round supplies the car to
            // load.
            DataObj.RoundData round = Common.GlobalData.getRoundData(null == Common.GlobalData.getRoundData());
            var carObj = round.carObj;
            Debug.Log("car is :" + carObj.carId);
            var pf = Resources.Load(carObj.CurrentCarPrefabFile);
            if(pf == null) {
                Debug.LogError("loadCar failed:" +carObj.carId);
                enabled = false;
                return;
            }
            props = new BetterList<Transform>();
            playerCar = Instantiate(pf, startPostion, Quaternion.identity) as GameObject;
            player = playerCar.GetComponent("PlayerControler") as PlayerControler;
            player.init();

            //NpcCars初始化：
            npcCars = new Transform[16];
            // npcTypeNum is still 0 here and serves as the fill index, so the seven prefabs land
            // in slots 0 to 6 before it is reset to 4.
            foreach (var carType in npcCarCfg)
            {
                npcCars[npcTypeNum] = (Resources.Load("NpcCars/" + carType) as GameObject).transform;
                npcTypeNum++;
            }
            npcTypeNum = 4;
            //NpcCars初始化完成
            gold = (Resources.Load("PropItems/Gold") as GameObject).transform;
            item = (Resources.Load("PropItems/PropItem") as GameObject).transform;

            ItemRandom.ResetVal();

            if (cars == null)
            {
                cars = new List<NpcCarControler>();
            }

            foreach (var car in cars)
            {
                car.init();
            }

            currentPostion = positionA;
            roadCtrl.init();

            // Five speed-up pads are created once, one per lane at x 1, 3, 5, 7 and 9, and stay
            // hidden until checkZ positions them ahead of a speed-up point.
            _speedUpTransforms = new Transform[5];
            Vector3 pos = Vector3.zero;
            var speedUpPf = Resources.Load("PropItems/SpeedUp");
            for (int i = 0; i < 5; i++)
            {
                GameObject go = Instantiate(speedUpPf) as GameObject;
                pos.x = i*2 + 1;
                go.SetActive(false);
                go.transform.position = pos;
                _speedUpTransforms[i] = go.transform;
            }

            // Opening traffic: five slow cars at unscaled z 80, 90 up to 120 with velocity 1.8,
            // where a car whose GetLane returns 2 moves to x 7, then two faster cars at z 160 and
            // 200 with velocity 2.4, all scaled by ZScale.
            Vector3 v2;
            //先创建5个Npc Car(向前开）
            for (int i = 0; i < 5; i++)
            {
                CreateNpcCar();

                v2 = cars[i].position;
                v2.z = i*10 + 80;
                cars[i].velocity = 1.8000001f;

                v2.z = v2.z*GlobalData.ZScale;

                if (cars[i].GetLane() == 2)
                {
                    v2.x = 7;
                }
                cars[i].transform.position = v2;
                cars[i].init();
            }
            for(int i = 5; i < 7; i++)
            {
                CreateNpcCar();
                v2 = cars[i].position;
                v2.z = (i - 1)*40*GlobalData.ZScale;
                cars[i].velocity = 2.4f;
                cars[i].transform.position = v2;
                cars[i].init();
            }

            // Resets the spawn threshold, because each CreateNpcCar call above advanced it.
            _nextNpcPostion = 0;

            Running = true;
            // Starts paused through the raw flag, without touching Time.timeScale; Activate clears
            // it.
            isPause = true;
           
        }
        

        public void Start() 
        {
            Debug.Log("camera Start");
            roadCtrl.start();
            // Shows the scaled first checkpoint distance in the HUD.
            GamePagePanel.Instance.NextDistance = _nextCheckPoint;


            AudioPlayer.PlayMusic(Common.GlobalData.getRoundData().rateType =="PK"? "PKBgMusic" : "BGMusic");
            
            


        }
        public void Activate() {
            isPause = false;
        }

        /// <summary>
        /// Runs the player's per-frame collision pass over the NPC list, walking backwards so
        /// RemoveAt does not skip the next car. Flying cars are dropped from tracking; cars the
        /// player hits are destroyed and dropped. PreCheckHit and EndCheckHit bracket the pass, and
        /// tailNpc is cleared before it ends.
        /// </summary>
        void HitTest()
        {
            player.PreCheckHit();

            for (int i = cars.Count - 1; i >= 0; i--)
            {
                NpcCarControler car = cars[i];
                if (car.IsFly)
                {
                    cars.RemoveAt(i);
                    continue;
                }
                if(player.CheckHit(car))
                {
                    car.Destroy();
                    cars.RemoveAt(i);
                }
            }
            player.tailNpc = null;
            player.EndCheckHit();
        }

        /// <summary>
        /// Type 0 selects the lower, closer view B; any other value selects view A. The new offset
        /// takes effect on the next LateUpdate.
        /// </summary>
        public void changeView(int type) {
            if (type == 0) {
                ViewTypeA = false;
                currentPostion = positionB;
                transform.rotation = Quaternion.AngleAxis(rotatinB, Vector3.right);
            } else {
                ViewTypeA = true;
                currentPostion = positionA;
                transform.rotation = Quaternion.AngleAxis(rotatinA, Vector3.right);
            }

        }

        public float DistinctWithPlayer;
        /// <summary>
        /// Places the camera at the current offset from the player, minus a lag that widens while
        /// the player has extra acceleration and shrinks otherwise. The camera only moves forward,
        /// and spawning, scene switching and hit tests run only on frames where it does.
        /// </summary>
        public void LateUpdate() {
            var cp = currentPostion;
            if(Running) {
                if(player.additionAcceleration > 0.1) {
                    // A strong boost (above 10% of acceleration0) widens the lag at double rate up
                    // to 3; a weaker boost widens it up to maxDistinc. Example: with upSpeed 5 at
                    // 60 fps, a strong boost adds about 0.17 per frame.
                    if(player.additionAcceleration > player.acceleration0 * 0.1) {
                        if(DistinctWithPlayer < 3)
                            DistinctWithPlayer += upSpeed * Time.deltaTime * 2;
                    }
                    else if(DistinctWithPlayer < maxDistinc)
                        DistinctWithPlayer += upSpeed * Time.deltaTime;
                } else if(DistinctWithPlayer > 0) {
                    DistinctWithPlayer -= downSpeed * Time.deltaTime;
                }
                cp.z += (player.position.z - DistinctWithPlayer);
            } else {
                // When not running, the camera keeps its own position and creeps forward one unit
                // per second while it is behind the follow point. The lag is recomputed so that,
                // on resuming, the follow position equals the camera's current z.
                cp = transform.position;
                DistinctWithPlayer = player.position.z + currentPostion.z -cp.z;
                if(DistinctWithPlayer > 0)
                    cp.z += Time.deltaTime;
            }
            if(cp.z > transform.position.z) {
                transform.position = cp;
                checkZ(player.position.z);
                // When the road controller reports that the trigger distance was reached, scene
                // switching is handed to a coroutine.
                if(roadCtrl.ReachSceneTrigger(cp.z)) {
                    StartCoroutine(roadCtrl.SwitchSceneAsyc());
                }
                HitTest();
            }
        }

        /// <summary>
        /// Turns player progress into spawns and events, with nested checks so the work runs at
        /// most once per C10 and the checkpoint and speed-up checks once per C100. The branches
        /// form an else-if chain: passing or nearing a checkpoint takes precedence over speed-up
        /// handling in that step.
        /// </summary>
        void checkZ(float z) {
            if(z > _next10) {
                _next10 += C10;
                if(z > _next100) {
                    _next100 +=C100;
                    if(z > _nextCheckPoint) {
                        // Checkpoint gaps grow by C200 + C100 each time; unscaled, checkpoints
                        // fall at 2100, 4500 (gap 2400), 7200 (gap 2700) and so on. The score is
                        // 15000 plus 5000 per level before the increment, so level 1 earns 20000.
                        _checkPointLen += C200 + C100;
                        _nextCheckPoint += _checkPointLen;
                        int score = 15000 + player.Level * 5000;
                        Common.GlobalData.getRoundData().score += score;
                        GamePagePanel.Instance.AddOilByRate(0.4f);
                        GamePagePanel.Instance.NextDistance = _nextCheckPoint;
                        GamePagePanel.Instance.AddScore();
                        GamePagePanel.Instance.ShowPassCheckPoint(score);
                        roadCtrl.PassCheckPoint();
                        player.Level++;
                        player.addOil();
                        openNewNpcs();
                        UserGuide.DoGuide("meetCheckPoint");
                    }
                    else if(z > _nextCheckPoint - C200) {
                        // Within C200 of the next checkpoint, the single gate object is created
                        // once and moved to the checkpoint's z.
                        if(_checkPointTransform == null) {
                            var go = Instantiate(Resources.Load("PropItems/CheckPoint")) as GameObject;
                            _checkPointTransform = go.transform;
                        }
                        Vector3 pos = Vector3.zero;
                        pos.z = _nextCheckPoint;
                        _checkPointTransform.position = pos;
                    }
                    else if (z > _nextSpeedUpPoint)
                    {
                        player.IntoSpeedUpCheckPoint(C15);
                        _nextSpeedUpPoint += C1000;
                    }
                    else if (z > _nextSpeedUpPoint - C200)
                    {
                        // A random parity picks alternating lanes: 0 shows pads at x 1, 5 and 9,
                        // and 1 shows x 3 and 7. The player is told which set is live.
                        int evenOdd = UnityEngine.Random.Range(0, 100);
                        evenOdd %= 2;
                        Vector3 pos = Vector3.zero;
                        for (int i = 0; i < 5; i++)
                        {
                            pos.z = _nextSpeedUpPoint;
                            pos.x = i * 2 + 1;
                            _speedUpTransforms[i].position = pos;
                            _speedUpTransforms[i].gameObject.SetActive(i%2 == evenOdd);
                        }
                        player.SetSpeedUpRndLane(evenOdd);
                    }
                }

                if(z > _nextGoldPosition) {
                    _nextGoldPosition += C100;

                    // Backward sweep: entries already destroyed elsewhere compare false and are
                    // dropped, and those more than C10 behind the player are destroyed.
                    for(int i = props.size-1; i >= 0; i--) {
                        var tr = props[i];
                        if(!tr) {
                            props.RemoveAt(i);
                            continue;
                        }
                        if(tr.position.z < z - C10) {
                            props.RemoveAt(i);
                            Destroy(tr.gameObject);
                        }
                    }
                    // New pickups go C100 ahead of the player at a random lane x.
                    Transform t = null;
                    Vector3 pv = player.position;
                    pv.z += C100;
                    pv.y = 0;
                    pv.x = BaseCar.GetRandomXPosition();
                    // Every C600, starting at C200, a single item or gold brick replaces the coin
                    // row.
                    if(z > _nextPropPosition) {
                        _nextPropPosition += C600;

                        // Adaptive roll: Range(1, 100) gives 1 to 99. At rate 50, a roll of 70
                        // spawns an item and raises the rate to 70, which makes items rarer next
                        // time; a brick lowers the rate by 20 instead.
                        if (UnityEngine.Random.Range(1, 100) > dynamicRdmRate)
                        {
                            t = Instantiate(item) as Transform;
                            dynamicRdmRate += 20;
                            dynamicRdmRate = Mathf.Min(dynamicRdmRate, 100);
                        }
                        else
                        {
                            dynamicRdmRate -= 20;
                            dynamicRdmRate = Mathf.Max(dynamicRdmRate, 0);
                            // Brick tiers: above 90 uses the 50 brick worth 50, above 70 the 30
                            // brick worth 30, above 35 the 10 brick worth 20, and otherwise the 10
                            // brick worth 10.
                            int rdm = UnityEngine.Random.Range(1, 100);
                            int goldSuffix = 10;
                            if (rdm > 90)
                            {
                                goldSuffix = 50;
                                rdm = 50;
                            }
                            else if (rdm > 70)
                            {
                                goldSuffix = 30;
                                rdm = 30;
                            }
                            else if (rdm > 35)
                            {
                                goldSuffix = 10;
                                rdm = 20;
                            }
                            else
                            {
                                rdm = 10;
                            }

                            var go = Instantiate(Resources.Load("PropItems/GoldBrik_" + goldSuffix)) as GameObject;
                            var goldItem = go.GetComponent<ItemProps.ItemGold>();
                            goldItem.gold = rdm;

                            t = go.transform;
                            Transform t2 = ParticalControl.GetParticalInstance("ItemParticle");
                            t2.parent = t;
                        }
                        t.position = pv;
                        props.Add(t);
                    }
                    else
                    {
                        // Otherwise a row of goldNum coins, each goldZ further ahead and turned 36
                        // degrees more than the last, from 0 to 144.
                        int angle = 0;
                        for (int i = 0; i < goldNum; i++)
                        {
                            t = Instantiate(gold) as Transform;
                            pv.z += goldZ;
                            t.position = pv;
                            t.Rotate(Vector3.up, angle);
                            props.Add(t);
                            angle += 36;
                        }
                    }
                    
                }
                // NPC spawning uses whichever creator is set; each creator advances
                // _nextNpcPostion itself.
                if (z > _nextNpcPostion)
                {
                    NpcCreater();
                    
                }
            }
        }
        
        /// <summary>
        /// Advances the next spawn distance by a random amount between minNpcPostion and
        /// maxNpcPostion even when no car is made, and spawns only while fewer than 12 NPCs are
        /// tracked. The car appears C150 ahead on an odd lane x: Range(0, 9) gives 0 to 8, which is
        /// halved, truncated, doubled and increased by one, so 6 becomes 7 and 8 becomes 9.
        /// </summary>
        void CreateNpcCar()
        {
            _nextNpcPostion += UnityEngine.Random.Range(minNpcPostion, maxNpcPostion);
            if(cars.Count < 12) {
                Transform t = Instantiate(npcCars[UnityEngine.Random.Range(0, npcTypeNum)]) as Transform;
                NpcCarControler npc = t.GetComponent("NpcCarControler") as NpcCarControler;
                npc.velocity = CVNpc;
                Vector3 v3 = player.position;
                v3.z += C150;
                v3.y = 0;

                v3.x = UnityEngine.Random.Range(0, 9);
                v3.x = (int)(v3.x * 0.5) * 2 + 1;
                
                t.position = v3;
                npc.init();
                cars.Add(npc);
            }
        }

        /// <summary>
        /// Dense traffic mode: the next spawn comes after only 2 * C10, up to 20 NPCs are tracked,
        /// and each call places one or two cars from the first five prefab slots, between C80 and
        /// C100 ahead. The lane list 1, 3, 5, 7, 9 is permuted by swapping each entry with one of
        /// the first four, and cars take lanes from its front, so two cars in one call never share
        /// a lane.
        /// </summary>
        void CreateVastNpc()
        {
            _nextNpcPostion += C10 *2;
            Transform[] normalNpcs = new Transform[16];
            for (int i = 0; i < 5; i++)
            {
                normalNpcs[i] = npcCars[i];
            }

            if (cars.Count < 20)
            {
                int npcs = UnityEngine.Random.Range(1, 3);
                int[] indexList = new[] { 1, 3, 5, 7, 9 };
                for(int i = 0; i < indexList.Length; i++)
                {
                    int sus = indexList[i];
                    int index = UnityEngine.Random.Range(0, indexList.Length - 1);
                    indexList[i] = indexList[index];
                    indexList[index] = sus;
                }

                for(int i = 0; i < npcs; i++)
                {
                    Transform t = Instantiate(normalNpcs[UnityEngine.Random.Range(0, 5)]) as Transform;
                    NpcCarControler npc = t.GetComponent("NpcCarControler") as NpcCarControler;
                    npc.velocity = CVNpc;
                    Vector3 v3 = player.position;
                    v3.z += UnityEngine.Random.Range(C80, C100);
                    v3.y = 0;

                    v3.x = indexList[i];

                    t.position = v3;
                    npc.init();
                    cars.Add(npc);
                }
            }
        }

        /// <summary>
        /// Clears the static instance so the static helpers no longer refer to the destroyed
        /// camera.
        /// </summary>
        public void OnDestroy() {
            instance = null;
            Debug.Log("MainCamera destroy");
        }

        public void OnApplicationPause() {
        }

        public void OnApplicationFocus(bool focus) {
        }
        /// <summary>
        /// Setting Pause freezes or resumes game time through Time.timeScale and pauses or resumes
        /// audio; writing isPause directly changes neither.
        /// </summary>
        public static bool Pause {
            get { return isPause; }
            set {
                isPause = value;
                if(isPause)
                    Time.timeScale = 0;
                else 
                    Time.timeScale = 1;

                AudioPlayer.Pause(isPause);
            }
        }
    }
}
