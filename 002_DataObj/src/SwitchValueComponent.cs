/*
 * Value picker that steps through a list of ints with left and right buttons, wraps at both ends
 * and shows the current entry in LabelValue. SetValues must be called before SelectedIdx, the
 * clicks or CurrValue are used, because they all index val. Available swaps the enabled and
 * disabled button sprites and gates the clicks.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitchValueComponent : MonoBehaviour {

    public UISprite LeftBtnEnabled;
    public UISprite LeftBtnDisabled;
    public UISprite RightBtnEnabled;
    public UISprite RightBtnDisabled;
    public UILabel LabelValue;

    private IList<int> val;
    private int selIdx = 0;
    /// <summary>
    /// Starts false, so clicks are ignored until Available is set to true.
    /// </summary>
    private bool available = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // Set value list ,in ascending order
    public void SetValues(IList<int> list) {
        val = list;
        SelectedIdx = 0;
    }

    public int SelectedIdx { 
        get {
            return selIdx;
        }
        set{
            selIdx = value;
            // An empty list makes l zero, and the modulo below throws DivideByZeroException.
            int l = val.Count;
            if (selIdx < 0) {
                // Wraps negative indexes: with four values, -1 becomes 4 + (-1) = 3, and -4
                // becomes 4 + 0 = 4, which the next line turns into 0.
                selIdx = l + selIdx % l;
            }

            // Wraps past the end: with four values, index 4 becomes 0.
            selIdx = selIdx % l;

            LabelValue.text = "" + val[selIdx];
        }
    }

    public int CurrValue { 
        get {
            return val[selIdx];
        }
        set{
            // Changes only the label; selIdx and the getter still refer to the list entry.
            LabelValue.text = "" + value;
        }
    }

    public void OnRightClick() {
        if (Available) {
            SelectedIdx = SelectedIdx + 1;
        }
    }

    public void OnLeftClick() {
        if (Available) {
            SelectedIdx = SelectedIdx - 1;
        }
    }

    public bool Available { 
        set{
            available = value;
            LeftBtnEnabled.gameObject.SetActive(available);
            LeftBtnDisabled.gameObject.SetActive(!available);

            RightBtnEnabled.gameObject.SetActive(available);
            RightBtnDisabled.gameObject.SetActive(!available);
        }
        get{
            return available;
        }
    }
}
