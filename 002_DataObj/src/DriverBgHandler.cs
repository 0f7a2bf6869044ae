/*
 * Shows a background sprite chosen from the player's current driver and last car; when Refresh
 * finds that the choice has changed, it plays a short fade-in sequence and swaps the sprite name.
 * Start must run before Refresh, because Start sets currentDriverId, which Refresh compares
 * against.
 */
using System;
using UnityEngine;
using Common;

public class DriverBgHandler : MonoBehaviour
{
    public UISprite BgSprite;
    private string currentDriverId;

    // Use this for initialization
    void Start()
    {
        currentDriverId = GlobalUtils.GetDriverSpriteName(GlobalData.Player.currDriverId, GlobalData.Player.lastCarId);
        BgSprite.spriteName = currentDriverId;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Refresh()
    {
        var spriteName = GlobalUtils.GetDriverSpriteName(GlobalData.Player.currDriverId, GlobalData.Player.lastCarId); ;
        if (!currentDriverId.Equals(spriteName))
        {
            Twinkle(2);
            currentDriverId = spriteName;
            BgSprite.spriteName = currentDriverId;
        }
    }

    /// <summary>
    /// Each fade takes 0.3 s from alpha 0 to 1, and the finished handler calls Twinkle again with
    /// one less; Twinkle(2) plays three fades (2, 1, 0), then pins alpha to 1 and disables the
    /// tween, which is reused with a new handler on each call.
    /// </summary>
    void Twinkle(int times)
    {
        TweenAlpha ta = gameObject.GetComponent<TweenAlpha>();
        if (ta == null)
        {
            ta = gameObject.AddComponent<TweenAlpha>();
        }
        ta.Reset();
        ta.from = 0;
        ta.to = 1;
        ta.method = UITweener.Method.EaseInOut;
        ta.duration = 0.3f;
        ta.style = UITweener.Style.Once;
        ta.enabled = true;
        ta.onFinished = delegate(UITweener tween)
        {
            if (times > 0)
            {
                times--;
                Twinkle(times);
            }
            else
            {
                BgSprite.alpha = 1;
                ta.enabled = false;
            }
        };


    }
}
