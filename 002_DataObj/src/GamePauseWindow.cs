/*
 * Pause overlay created by GamePagePanel.DisplayPauseGameWindow. Continue returns the play state
 * through the callback the panel sets, then destroys the window. Back restores the time scale and
 * loads another scene: a trail run goes to a platform-specific entry scene, any other run goes to
 * the Navigation main page.
 */
using UnityEngine;

public class GamePauseWindow : MonoBehaviour
{
	public delegate void OnContinueGame(int pauseStatus);
	public OnContinueGame onContinueGame;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnContinueGameBtnClick()
	{
		// Without a callback the button does nothing and the window stays open.
		if(onContinueGame!=null)
		{
			onContinueGame(Constants.PLAY_BTN_STATE_PLAY);
			GlobalUtils.DestroyGameObject(this.gameObject,true);
			
		}
	}
	
	void OnBackToMainpageBtnClick()
	{
		Time.timeScale = 1;
		if(Common.GlobalData.IsOnTrail)
		{
			switch(Common.GlobalData.PLATFORM)
			{
				case Common.GlobalData.PlatformType.Default:
					LevelLoadFade.FadeAndLoadLevel("EntryAndroidNormal",0.3f);
					break;
				case Common.GlobalData.PlatformType.PlatformChinaMobile:
					LevelLoadFade.FadeAndLoadLevel("EntryAndroidCM",0.3f);				
					break;
				case Common.GlobalData.PlatformType.PlatformMM:
					LevelLoadFade.FadeAndLoadLevel("EntryAndroidMM",0.3f);
					break;
				case Common.GlobalData.PlatformType.PlatformAppStore:				
					LevelLoadFade.FadeAndLoadLevel("EntryAppStore",0.3f);
					break;
				case Common.GlobalData.PlatformType.PlatformPP:
					LevelLoadFade.FadeAndLoadLevel("EntryPP",0.3f);
					break;
				case Common.GlobalData.PlatformType.PlatformTongbu:
					LevelLoadFade.FadeAndLoadLevel("EntryTongbu",0.3f);
					break;
				case Common.GlobalData.PlatformType.PlatformQihoo360:
					LevelLoadFade.FadeAndLoadLevel("EntryAndroid360",0.3f);
					break;
			}
			// The trail path stops here and skips the audio and flag resets below; a platform not
			// listed loads no scene.
			return;
		}
		else
		{
			Common.GlobalData.IsOnRaceActivity = false;
			
			NavigationPanel.DefaultPage = NavigationPanel.Pages.MainPage;	
			LevelLoadFade.FadeAndLoadLevel("Navigation",0.3f);
		}
		
		Audio.AudioPlayer.PlayMusic(null);
		Audio.AudioPlayer.PlayCarState(null);
		
		Common.GlobalData.IsPlaying = false;
		
		CarControl.MainCamera.isPause = true;
		Time.timeScale=1;
	}
}
