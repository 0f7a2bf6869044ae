/*
 * Draws a car moving along a 150-unit progress bar toward an oil sprite, one segment at a time.
 * Each time TotalDistance is set, a new segment starts: the previous total becomes the segment
 * start and the warning is cleared. CurrentDistance places the car within the latest segment, so
 * TotalDistance must be set first. LateUpdate starts both fade tweens once the on-screen gap
 * between car and oil falls below WarningDistance.
 */
using UnityEngine;

public class CarProgress : MonoBehaviour
{
    private const float startPoint = 30f;

    private const float progressBarWidth = 150f;

    public UISprite CarProgressBG;

    public UISprite CarSprite;

    public UISprite OilSprite;

    private Transform carTransform;

    private Transform oilTransform;

    /// <summary>
    /// Gap in local x units between the oil sprite and the car below which both sprites start
    /// flashing.
    /// </summary>
    private float WarningDistance = 47f;

    /// <summary>
    /// Latches the warning so the tweens are switched on once per segment; only the TotalDistance
    /// setter clears it.
    /// </summary>
    private bool isWarning;

    private TweenAlpha carAlpha;

    private TweenAlpha oilAlpha;

    private float _Distance;

    private float _totalDistance;

    private float _lastCheckPosition;

    private float _currentDistance;

    private void Awake()
    {
        this.carTransform = this.CarSprite.gameObject.transform;
        this.oilTransform = this.OilSprite.gameObject.transform;
        this.carAlpha = this.CarSprite.gameObject.GetComponent<TweenAlpha>();
        this.oilAlpha = this.OilSprite.gameObject.GetComponent<TweenAlpha>();
        // The tweens start disabled so neither sprite fades before the warning fires.
        this.carAlpha.enabled = false;
        this.oilAlpha.enabled = false;
    }

    private void Start()
    {
    }

    private void LateUpdate()
    {
        // Compares sprite positions, not distances, so the warning follows wherever
        // CurrentDistance last put the car.
        if (!this.isWarning && this.oilTransform.localPosition.x - this.carTransform.localPosition.x < this.WarningDistance)
        {
            this.isWarning = true;
            this.carAlpha.enabled = true;
            this.oilAlpha.enabled = true;
        }
    }

    public float TotalDistance
    {
        get
        {
            return this._totalDistance;
        }
        set
        {
            // Starting a segment stops any flashing and restores full opacity, since a disabled
            // tween leaves the alpha wherever it stopped.
            this.isWarning = false;
            this.carAlpha.enabled = false;
            this.oilAlpha.enabled = false;
            this.CarSprite.alpha = 1f;
            this.OilSprite.alpha = 1f;
            this._lastCheckPosition = this._totalDistance;
            this._totalDistance = value;
            // Setting 1000 and then 1600 gives a segment start of 1000 and a length of 600.
            this._Distance = this._totalDistance - this._lastCheckPosition;
        }
    }

    public float CurrentDistance
    {
        get
        {
            return this._currentDistance;
        }
        set
        {
            this._currentDistance = value;
            // The car's position is scaled to the segment. At 1300 in the 1000 to 1600 segment,
            // offset is 300 × 150 / 600 = 75, so x is 105. A segment length of zero divides by zero.
            float offset = (this._currentDistance - this._lastCheckPosition) * 150f / this._Distance;
            this.carTransform.localPosition = new Vector3(30f + offset, 0f, 0f);
        }
    }
}
