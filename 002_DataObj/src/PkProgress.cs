/*
 * Shows a race progress bar against a PK opponent's score, moving a car sprite along x from 30 to
 * 180. Awake hides the bar and shows it only for a pending friend PK or a ranked opponent, taking
 * the opponent's score from that source. The MyRaceScore setter places the car and, the first time
 * the player passes the opponent, plays a success effect and sound. Three seconds later Disappear
 * fades the panel through a chain of alpha tweens until it is nearly invisible and then
 * deactivates it.
 */
using UnityEngine;
using Common;

public class PkProgress : MonoBehaviour
{
    public UISprite CarSprite;
    public UISprite FlagSprite;
    public GameObject SuccessfulEff;
    public GameObject ParticalEff;
    private Transform CarTransform;
    private const float startPoint = 30;
    private const float endPoint = 180;
    private const float progressBarWidth = 150;

    private UIPanel panel;

    // Use this for initialization
    void Start()
    {
        panel = GetComponent<UIPanel>();
    }

    void Awake()
    {
        CarTransform = CarSprite.gameObject.transform;
        // Hidden by default; only the two PK cases below show it again.
        gameObject.SetActive(false);
        SuccessfulEff.SetActive(false);

        if (GlobalData.IsOnPkStatus)
        {
            DataObj.PkInfo pkInfo = GlobalUtils.GetUnCompletePkInfoRequestedByFriend(GlobalData.PkFriendId);
            if (pkInfo != null)
            {
                gameObject.SetActive(true);
                // A friend PK records its id in the round data, which RoundResultWindow later uses
                // to fill in the PK result.
                DataObj.RoundData roundData = GlobalData.getRoundData(GlobalData.getRoundData() == null);
                roundData.pkId = pkInfo.Id;
                pkScore = pkInfo.Sender.Score;
            }
        }
        else if (GlobalData.RankPkUserInfo != null)
        {
            gameObject.SetActive(true);
            pkScore = GlobalData.RankPkUserInfo.Score;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 需要显示的属性
    /// </summary>
    private int pkScore = 0;
    private bool alreadySuccess = false;
    private int myScore = 0;

    public int MyRaceScore
    {
        set
        {
            myScore = value;
            float newPosition = 0;
            if (pkScore <= 0)
            {
                newPosition = endPoint;
            }
            else {
                // Car x grows in proportion to the score ratio: with pkScore 2000, a score of 1000
                // gives 30 + 1000 * 150 / 2000 = 105.
                newPosition = startPoint + myScore * progressBarWidth / pkScore;
            }
            // Passing the opponent pins the car at the end, and alreadySuccess lets the effect
            // play only once per component; with no opponent score any positive score counts as
            // passing.
            if (myScore > pkScore)
            {
                newPosition = endPoint;
                if (!alreadySuccess) {
                    alreadySuccess = true;
                    OnSuccessPk();
                }
            }
            CarTransform.localPosition = new Vector3(newPosition, CarTransform.localPosition.y, CarTransform.localPosition.z);
        }
    }

    private void OnSuccessPk()
    {
        SuccessfulEff.SetActive(true);
        ParticalEff.SetActive(true);
        GlobalUtils.PlaySound("Audios/CommonAudio/PromptSound");

        Invoke("Disappear", 3);
    }

    private float to;
    private float from = 1;
    private float dua = 1;

    private void Disappear() {
        TweenAlpha tweenAlpha = GetComponent<TweenAlpha>();
        tweenAlpha.enabled = true;

        // With the start values from 1 and to 0, the first pass fades from 1 to 0 over 1 s.
        if (from > to && to < 0.4f)
        {
            to = 0;
            dua = 1;
        }

        tweenAlpha.from = this.from;
        tweenAlpha.to = to;
        tweenAlpha.duration = dua;

        // Each pass shortens the duration and lowers the starting alpha by 0.015, lowers the
        // target by 0.1 with a floor of 0, then swaps the two so the next pass runs in the other
        // direction.
        dua -= 0.015f;
        from -= 0.015f;
        from = Mathf.Max(from, 0);

        to -= 0.1f;
        to = Mathf.Max(to, 0);

        float temp = from;
        from = to;
        to = temp;

        tweenAlpha.Reset();
        
        // The chain ends once the panel alpha is 0.1 or less; otherwise Disappear runs again with
        // the swapped values.
        tweenAlpha.onFinished = delegate(UITweener tween)
        {
            if (panel.alpha <= 0.1f)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Disappear();
            }
        };
    }

    private void OnEffectFinished()
    {
        ParticalEff.SetActive(false);
    }
}
