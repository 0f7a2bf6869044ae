/*
 * Prepares and runs the change from the loading screen into a race. On start it first builds the
 * loading view, which is either a PK intro page or a tips page. It then fills the shared round
 * data, either locally in trial mode or after the server accepts the race start. Only then does a
 * timed coroutine switch on objects tagged Gaming, clear the spinner and objects tagged Loading,
 * and finally activate the game panel and main camera. If the server refuses the race start, the
 * player goes back to the Navigation scene on the car selection page.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Common;
using RemoteService;
using DataObj;

namespace CarControl
{

    public class LoadMainHandler : MonoBehaviour
    {
        public LoadTipsHandler TipsHandler;
        public GameObject target;
        public UILabel labelLoading;
        public MainCamera mainCam;
        public GamePagePanel gamePanel;
        public GameObject BGTips;
        public GameObject BGPk;
        public GameObject BGBlack;
        // Use this for initialization
		void Start ()
        {
            // Runs before either branch so the loading view is already up while the server call is
            // pending.
            StartLoad();
            // Trial mode skips the server: the round uses the car set up before the scene load and
            // a high score of 0.
            if(GlobalData.IsOnTrail)
            {
                RoundData data = GlobalData.getRoundData(true);
                data.carId = GlobalData.Player.lastCarId;
                data.carObj = GlobalData.Player.cars[data.carId];
                data.hightScore = 0;
                StartCoroutine(StartLoadGame());
            }
            else
            {
                RemoteClient.Instance.StartRace(GlobalData.Player.lastCarId, startGame);
            }

        }

        /// <summary>
        /// Callback for StartRace; on success the round also gets the player's last score and
        /// current rank before loading goes on.
        /// </summary>
        private void startGame(RemoteServiceResponseResult result)
        {
            if(result.IsSuccess)
            {
                RoundData data = GlobalData.getRoundData(true);
                data.carId = GlobalData.Player.lastCarId;
                data.carObj = GlobalData.Player.cars[data.carId];
                data.hightScore = GlobalData.Player.lastScore;
                data.playerCurrentRank = GlobalUtils.GetPlayerCurrentRank(GlobalData.Player._id);
                StartCoroutine(StartLoadGame());
            }else{
                NavigationPanel.DefaultPage = NavigationPanel.Pages.CarSelectionPage;
                LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3F);
            }
        }

        // Ready   
        public void StartLoad()
        {
            Color loadColor = Color.white;
            if (GlobalData.IsOnPkStatus)
            {
                //Get PK Panel 
                GameObject pkPage = Instantiate(Resources.Load("PKPage/PKPage")) as GameObject;
                pkPage.transform.parent = this.gameObject.transform;
                pkPage.transform.localPosition = Vector3.zero;
                pkPage.transform.localScale = Vector3.one;
                
                PKPageHandler pk = pkPage.GetComponent<PKPageHandler>();
                NGUITools.SetActive (TipsHandler.gameObject, false);
                NGUITools.SetActive (BGTips, false);
                NGUITools.SetActive (BGPk, true);
                NGUITools.SetActive (BGBlack, false);

                loadColor = Color.black;
                pk.DisplayReadyToGamePage();
                
                //PK page 淡淡出来
                TweenAlpha ta = pkPage.AddComponent<TweenAlpha>();
                ta.from = 1F;
                ta.to = 0F;
                ta.delay = 1.8F;
                ta.duration = 2.5F;
                ta.enabled = true;

            }
            else
            {
                NGUITools.SetActive (TipsHandler.gameObject, true);  
                NGUITools.SetActive (BGTips, true);
                NGUITools.SetActive (BGPk, false);              
            }
            // The label and spinner share one colour: black over the PK background, white over the
            // tips background.
            labelLoading.color = loadColor;
            Waiting.Display(target.gameObject, Constants.FULL_SCREEN_VECTOR3, new Vector3(390, 110, 1), loadColor, 2);
        }

        // Start Load Game
        IEnumerator StartLoadGame()
        {
            // FindObjectsOfTypeAll also returns inactive objects, which is what lets the hidden
            // Gaming objects be found and switched on.
            GameObject[] items = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
            foreach (GameObject item in items)
            {
                if (item.tag == "Gaming")
                {
                    item.SetActive(true);
                }
            }
            
            // Delay
            yield return new WaitForSeconds(2);
            
            
            // Remove Loading Animation 
            RemoveLoadingAnimation();
            
            // Remove Loading Window    
            foreach (GameObject item in items)
            {
                // The first check skips entries already destroyed. Each Loading object goes 0.4 s
                // after this point, about 2.4 s after the coroutine starts, while the panel and
                // camera turn on at about 2.2 s.
                if (item && item.tag == "Loading")
                {
                    Destroy(item, 0.4F);
                }
            }
            
            // Delay
            yield return new WaitForSeconds(0.2F);
            
            // Show Player Panel & Camera
            this.gamePanel.Activate();
            this.mainCam.Activate();
        }


        // Remove Loading Animation
        void RemoveLoadingAnimation(){
            Waiting.RemoveAll();
            Destroy (GetComponent<TweenAlpha>());
            labelLoading.text = string.Empty;
        }

    }
} 
