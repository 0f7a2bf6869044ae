using UnityEngine;
using Common;
using RemoteService;

public class StartEnterGame : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	void OnClick()
	{
        // Only the PP platform loads a scene; on any other platform the click does nothing.
        switch (GlobalData.PLATFORM) {
            case GlobalData.PlatformType.PlatformPP:
                LevelLoadFade.FadeAndLoadLevel ("EntryPP", 0.3F);
                break;
        }
	}
}
