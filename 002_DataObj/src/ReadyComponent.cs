/*
 * Plays a countdown by showing the sprites in ReadySeq one at a time. StartReady stores the
 * callback, shows the component with all sprites hidden and calls DisplayNext. Each sprite's
 * TweenScale finish calls DisplayNext again, and after the last sprite the callback runs and the
 * component hides.
 */
using UnityEngine;

public class ReadyComponent : MonoBehaviour {

    public UISprite[] ReadySeq;
    public OnReady onReady;
    public delegate void OnReady();
	// Use this for initialization
	void Start () {
	
	}

    public void StartReady(OnReady readyFun)
    {
        this.onReady = readyFun;
        NGUITools.SetActive(gameObject, true);
        foreach (UISprite sprite in ReadySeq)
        {
            NGUITools.SetActive(sprite.gameObject, false);
        }

        DisplayNext(null);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private int idx = 0;

    /// <summary>
    /// Each sprite needs a TweenScale component; its finish event chains to the next step, and idx
    /// moves past the sprite being shown.
    /// </summary>
    void AddTweenComponent(UISprite sprite)
    {
        NGUITools.SetActive(sprite.gameObject, true);
        TweenScale ts = sprite.gameObject.GetComponent<TweenScale>();
        ts.enabled = true;
        ts.onFinished = DisplayNext;
        idx++;
    }

    private void DisplayNext(object o)
    {
        // With three sprites, idx reaches 3 after the third tween finishes, so onReady runs once
        // and the countdown hides.
        if (idx >= ReadySeq.Length)
        {
            if (onReady != null)
            {
                onReady();
            }
            NGUITools.SetActive(gameObject, false);
            return;
        }

        // Hides every earlier sprite so only the current one shows, and plays a tick sound for
        // each step.
        for (int i = 0; i < idx; i++)
        {
            NGUITools.SetActive(ReadySeq[i].gameObject, false);
        }
        AddTweenComponent(ReadySeq[idx]);
        GlobalUtils.PlaySound("Audios/CommonAudio/TimeDownSound");
    }
}
