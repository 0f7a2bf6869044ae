/*
 * Eases a preview bar's width toward a target slider value by 0.02 per frame, scaling it against
 * the background's original width.
 */
using UnityEngine;

public class ComplexScollBarHandler : MonoBehaviour {

    public UISlicedSprite PreviewScollBar;
    public UISlicedSprite Background;

    private bool _enabled;
    private Vector3 origentScale;
    private Vector3 backGroundOrigentScale;
    private float stepVal = 0.02f;
    private float _oldValue = 0.01f;
    private float _newValue = 0.01f;
    // Use this for initialization
    void Start () {

    }

    /// <summary>
    /// Original scales are captured once here, and every width is computed from them.
    /// </summary>
    void Awake() {
        origentScale = PreviewScollBar.gameObject.transform.localScale;
        backGroundOrigentScale = Background.gameObject.transform.localScale;
    }

    void InitOrigentVal() {
        UISlider slider = gameObject.GetComponent<UISlider>();
        _oldValue = slider.sliderValue;
        _newValue = slider.sliderValue;
    }

	// Update is called once per frame
	void Update () {
        if (_oldValue == _newValue) {
            return;
        }
	    // Within one step the bar snaps to the target: easing 0.50 to 0.57 shows 0.52, 0.54, 0.56,
	    // then 0.57.
	    if (Mathf.Abs(_newValue - _oldValue) <= stepVal) {
	        RefreshScale(_newValue);
            _oldValue = _newValue;
	        return;
	    }

        if (_newValue > _oldValue) {
            _oldValue += stepVal;
        } else {
            _oldValue -= stepVal;
        }
	    RefreshScale(_oldValue);
	}

    public float SliderValue {
        get { return _newValue; }
        set { 
            // The ease starts from the UISlider's current value, not from where a previous ease
            // stopped.
            InitOrigentVal();
            _newValue = value;
        }
    }

    void RefreshScale(float val) {
        // A value of 1 makes the bar as wide as the background's original width.
        PreviewScollBar.transform.localScale = new Vector3((val) * backGroundOrigentScale.x, origentScale.y, origentScale.z);
    }

    public bool DisplayEnabled {
        get {
            return _enabled;
        }
        set {
            _enabled = value;
            NGUITools.SetActive(PreviewScollBar.gameObject, _enabled);
        }

    }
}
