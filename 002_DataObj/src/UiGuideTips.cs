/*
 * Shows the in-game UI guide only the first time, recording a local flag so it is skipped later.
 * The shown tip fades from full to 0.1 alpha after 2 s, then runs the onFinished callback and
 * destroys itself. When the guide was already seen, Display calls the callback at once.
 */
using UnityEngine;

public class UiGuideTips : MonoBehaviour
{
    public delegate void OnFinshed();

    public OnFinshed onFinished;

	// Use this for initialization
	void Start () {
        // The fade is created at runtime, and its finish leads to the same path as OnClick.
        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.from = 1f;
        ta.to = 0.1f;
        ta.delay = 2;
        ta.onFinished = delegate(UITweener tween)
        {
            OnClick();
        };
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnClick() {
        if (onFinished != null)
        {
            onFinished();
            // The tip is destroyed only after a callback has run.
            Destroy(gameObject);
        }
    }

    public static void Display(GameObject target,OnFinshed onFinish)
    {
        string flag = LocalConfigUtil.Instance.GetNode("guide", "gameUiGuide");
        // An empty flag means the guide was never shown; it is set to 1 before creating the tip so
        // it will not appear again.
        if (string.IsNullOrEmpty(flag))
        {
            LocalConfigUtil.Instance.SetNode("guide", "gameUiGuide", 1);
            GameObject uiGuide = GameObject.Instantiate(Resources.Load("GamePage/UiGuideTips")) as GameObject;
            // Tip is placed under target at its origin with unit scale.
            uiGuide.transform.parent = target.transform;
            uiGuide.transform.localPosition = Vector3.zero;
            uiGuide.transform.localScale = Vector3.one;
            UiGuideTips tips = uiGuide.GetComponent<UiGuideTips>();
            tips.onFinished = onFinish;
        }
        else {
            onFinish();
        }
        
    }
}
