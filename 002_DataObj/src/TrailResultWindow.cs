/*
 * Shows the stats of a trial round, always with the record-breaking sound and fireworks, and on a
 * click loads the entry scene that matches GlobalData.PLATFORM.
 */
using UnityEngine;
using DataObj;
using Prime31;
using Common;

public class TrailResultWindow : MonoBehaviour {

    public UILabel CoinLabel;
    public UILabel DistanceLabel;
    public UILabel RuntimeScoreLabel;
    public UILabel CaCheScoreLabel;
    public UILabel TotalLabel;


    private RoundData data; 

	// Use this for initialization
	void Start () {
        Init();
	}
    
    private void Init()
    {
        data = GlobalData.getRoundData();
        CoinLabel.text = data.gold.ToString();
        DistanceLabel.text = data.runLength.ToString();
        CaCheScoreLabel.text = data.TotalCha + "[ff0000]x1000";
        RuntimeScoreLabel.text = data.score.ToString();
        // Same total as RoundResultWindow: TotalCha times 1000 plus the run score.
        TotalLabel.text = (data.TotalCha * 1000 + data.score).ToString();

        Firework2.PlayFirework(4);
        GlobalUtils.PlaySound("Audios/CommonAudio/RoundResultBreakRecord");
    }

    private void OnUIClick() {
        // Every platform maps to its own entry scene with a 0.3 s fade; a value not listed does
        // nothing.
        switch (GlobalData.PLATFORM)
        {
            case GlobalData.PlatformType.PlatformPP:
                LevelLoadFade.FadeAndLoadLevel("EntryPP", 0.3f);
                break;
            case GlobalData.PlatformType.PlatformAppStore:
                LevelLoadFade.FadeAndLoadLevel("EntryAppStore", 0.3f);
                break;
            case GlobalData.PlatformType.PlatformChinaMobile:
                LevelLoadFade.FadeAndLoadLevel("EntryAndroidCM", 0.3f);
                break;
            case GlobalData.PlatformType.PlatformMM:
                LevelLoadFade.FadeAndLoadLevel("EntryAndroidMM", 0.3f);
                break;
            case GlobalData.PlatformType.PlatformTongbu:
                LevelLoadFade.FadeAndLoadLevel("EntryTongbu", 0.3f);
                break;
            case GlobalData.PlatformType.PlatformQihoo360:
                LevelLoadFade.FadeAndLoadLevel("EntryAndroid360", 0.3f);
                break;
            case GlobalData.PlatformType.Default:
                LevelLoadFade.FadeAndLoadLevel("EntryAndroidNormal", 0.3f);
                break;
            default:
                break;
        }
    }
    
    // Update is called once per frame
    void Update () {
	
	}
}
