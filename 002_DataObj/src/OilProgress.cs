/*
 * Drives a fuel gauge by sliding a mask along x between EmptyX, which means no oil, and FullX,
 * which means a full tank, using one TweenPosition that is reconfigured for each phase. Start
 * caches the components and calls InitOil, which computes the tank size and animates a fill.
 * AddOil tops the gauge up and then chains into OilStartUse, which drains toward EmptyX over a
 * time derived from the remaining oil. LateUpdate starts looping warning sound, blink and leak
 * effects near empty, and OnOilRunout reports the empty tank through onOilEmptyFun.
 */
using UnityEngine;
using DataObj;
using Common;

public class OilProgress : MonoBehaviour {
    public GameObject OilMask;
    public UISprite OilSprite;
    public UISprite OilLeakEffSprite;

    /// <summary>
    /// Default positions span 592 - 263 = 329 units, the width that DistanceX takes in Start and
    /// that every oil-to-x conversion divides by.
    /// </summary>
    public Vector3 EmptyX = new Vector3(263, -252, -2);
    public Vector3 FullX = new Vector3(592, -252,-2);
    
    float DistanceX;

    TweenPosition maskTween;
    public OnOilEmpty onOilEmptyFun;

    public delegate void OnOilEmpty();

    float MaxOil;
    /// <summary>
    /// Warnings start once the mask drops below x 295, which with the default positions is 32 of
    /// 329 units, about 10% of a tank.
    /// </summary>
    float warningX = 295;
    
    bool isWarning = false;

    Transform maskTransform;

    TweenAlpha warningAlpha;
    TweenAlpha effectAlpha;

    /// <summary>
    /// Seconds between warning sounds, starting point of the blink duration, and the leak effect's
    /// starting alpha; each shrinks or grows on every repeat and StopWarning restores them.
    /// </summary>
    float soundGap = 1.6f;
    float alphaGap = 0.5f;
    float effGap = 0.2f;

    /// <summary>
    /// Oil units left as last computed by InitOil or AddOil; it is not lowered while draining, only
    /// converted back from the mask position on a refill.
    /// </summary>
    float currentOil;

    bool isUsingOil = false;

	// Use this for initialization
	public void Start () {
        maskTween = OilMask.GetComponent<TweenPosition>();
        maskTween.ignoreTimeScale = false;
        DistanceX = FullX.x - EmptyX.x;
        maskTransform = OilMask.transform;
        warningAlpha = OilSprite.gameObject.GetComponent<TweenAlpha>();
        effectAlpha = OilLeakEffSprite.gameObject.GetComponent<TweenAlpha>();
        NGUITools.SetActive(effectAlpha.gameObject, false);
        InitOil(); 
	}

    private void InitOil() { 
        this.isUsingOil = false;
        // A missing last car falls back to "CAR-1", and a car absent from the player's cars keeps
        // the default tank of 20.
        string carId = GlobalData.Player.lastCarId;
        if (string.IsNullOrEmpty(carId))
        {
            carId = "CAR-1";
        }
        this.MaxOil = 20;
        if (GlobalData.Player.cars.ContainsKey(carId))
        {
            CarObj car = GlobalData.Player.cars[carId];
            MaxOil = (float)car.Oil;
        }
        else {
            Debug.LogWarning("not find carId in Player"+carId);
        }
        // Consuming the refine-oil package item enlarges the tank by 10%, so 20 becomes 22.
        if (GlobalData.Player.UsePackageItem(ItemConfig.ITEM_ID_REFINE_OIL))
        {
            GamePagePanel.Instance.RefineOilEnabled = true;
            MaxOil += MaxOil*0.1f;
        }
        Debug.Log("maxOil=" + MaxOil);
        // Fill animation from empty to full over 0.6 s.
        maskTween.from = EmptyX;
        maskTween.to = FullX;
        maskTween.duration = 0.6f;
        maskTween.enabled = true;
        currentOil = MaxOil;
    }

	// Update is called once per frame
	public void LateUpdate () {
        if (!isUsingOil)
        {
            return;
        }

        // Only the bottom band is handled: above warningX nothing happens, below EmptyX the
        // warnings stop, and in between they start.
        if(maskTransform.localPosition.x > warningX)
            return;

        if (maskTransform.localPosition.x < EmptyX.x)
        {
            StopWarning();
        }
        else if (maskTransform.localPosition.x < warningX)
        {
            PlayWarning();
        }	
	}

    private void PlayWarning()
    {
        // The isWarning flag keeps repeated LateUpdate calls from stacking more Invoke loops.
        if (isWarning)
            return;

        isWarning = true;
        warningAlpha.enabled = true;
        NGUITools.SetActive(this.effectAlpha.gameObject, true);
        PlayWarningAlpha();
        PlayWarningSound();
        PlayWarningEffect();
    }

    private void PlayWarningSound()
    {
        Audio.AudioPlayer.PlayAudio("OilWarning");
        // Each call shortens the next gap by 0.2 s before rescheduling, so sounds come after 1.4,
        // 1.2, 1.0, 0.8, 0.6 s and then every 0.52 s.
        this.soundGap -= 0.2f; 
        soundGap = Mathf.Max(soundGap, 0.52f);
        Invoke("PlayWarningSound", soundGap);
    }

    private void PlayWarningAlpha()
    {
        // The blink tween takes the current gap as its duration and the next call comes 0.01 s
        // sooner, from 0.5 s down to a 0.2 s floor.
        this.warningAlpha.duration = alphaGap;
        alphaGap -= 0.01f;
        alphaGap = Mathf.Max(alphaGap, 0.2f);
        Invoke("PlayWarningAlpha", alphaGap);
    }

    private void PlayWarningEffect()
    {
        // Every 0.2 s the leak effect's starting alpha rises by 0.025 until it reaches 0.6, so the
        // leak grows more visible over time.
        this.effectAlpha.from = effGap;
        this.effGap += 0.025f;
        effGap = Mathf.Min(effGap, 0.6f);
        Invoke("PlayWarningEffect", 0.2f);
    }

    private void StopWarning()
    {
        // All Invoke loops are cancelled and the gaps restored here; isUsingOil is cleared only
        // when a warning was running.
        if (!isWarning)
            return;

        CancelInvoke("PlayWarningSound");
        CancelInvoke("PlayWarningAlpha");
        CancelInvoke("PlayWarningEffect");
        soundGap = 1.6f;
        alphaGap = 0.5f;
        effGap = 0.1f;
        NGUITools.SetActive(this.OilLeakEffSprite.gameObject, false);
        warningAlpha.Reset();
        warningAlpha.enabled = false;
        OilSprite.alpha = 1;
        isWarning = false;
        isUsingOil = false; 
    }

    /// <summary>
    /// Used as the tween's finish callback after a refill, so the drain starts where the fill
    /// ended.
    /// </summary>
    public void OilStartUse(UITweener t)
    {
        this.isUsingOil = true;
        maskTween.enabled = false;
        maskTween.onFinished = null;
        // Reset can move the mask back to the tween's start, so the current position is saved
        // first and restored afterwards; the same pattern appears in ClearOil and AddOil.
        Vector3 currenOil = maskTransform.localPosition;
        maskTween.Reset();
        maskTransform.localPosition = currenOil;
        maskTween.from = currenOil;
        maskTween.to = this.EmptyX;
        // Drain time comes from the stored oil volume, and finishing the drain runs OnOilRunout.
        float duration = GlobalUtils.GetDurationByOilVolume(currentOil);
        maskTween.duration = duration;
        maskTween.onFinished = OnOilRunout;
        maskTween.enabled = true;
            
    }

    private void OilLessWarning()
    {
        Vector3 currentOil = maskTransform.localPosition;
        float distanceX = currentOil.x - EmptyX.x;
        if (distanceX > 0.05)
        {
            Invoke("OilLessWarning", 1);
        }
        if (distanceX / DistanceX < 0.1)
        {
            Audio.AudioPlayer.PlayAudio("OilWarning");
        }
    }

    private void OnOilRunout(UITweener t)
    {
        StopWarning();
        // onOilEmptyFun is expected to be assigned before a drain or ClearOil can finish.
        this.onOilEmptyFun();
    }

    public void AddOilByRate(float rate)
    {
        // Rate is a fraction of the tank, so 0.5 with MaxOil 20 adds 10 units.
        AddOil(MaxOil * rate);
    }

    /// <summary>
    /// Empties the gauge in 0.1 s and then reports it through OnOilRunout, as a normal run-out
    /// would.
    /// </summary>
    public void ClearOil()
    {
        maskTween.enabled = false;
        Vector3 currentOil = maskTransform.localPosition;
        maskTween.Reset();
        maskTransform.localPosition = currentOil;
        maskTween.from = currentOil;
        maskTween.to = EmptyX;
        maskTween.duration = 0.1f;
        maskTween.onFinished = OnOilRunout;
        maskTween.enabled = true;
    }

    public void AddOil(float value)
    {
        StopWarning();
        maskTween.enabled = false;
        // The finish callback is cleared before Reset so a callback cannot fire for the drain
        // being interrupted.
        maskTween.onFinished = null;
        Vector3 currentOil = maskTransform.localPosition;
        maskTween.Reset();
        maskTransform.localPosition = currentOil;

        Audio.AudioPlayer.PlayAudio("EndPointAddOil");
        // Oil units become x distance: with MaxOil 20 and 329 units of width, adding 10 moves the
        // mask 164.5 units, capped at FullX.
        float gapByPercent = value * DistanceX / MaxOil;
        float addX = currentOil.x + gapByPercent;
        if (addX > FullX.x)
        {
            addX = FullX.x;
        }

        // Recomputes stored oil from the clamped position, so a mask at x 464.5 holds (464.5 -
        // 263) * 20 / 329 ≈ 12.25 units.
        this.currentOil = (addX - EmptyX.x) * MaxOil / DistanceX;
        maskTween.from = this.maskTransform.localPosition;
        maskTween.to = new Vector3(addX, EmptyX.y, EmptyX.z);
        maskTween.duration = 0.6f;
        maskTween.enabled = true;
        // When the 0.6 s refill ends, OilStartUse begins draining from the new level.
        maskTween.onFinished = OilStartUse;
    }
}
