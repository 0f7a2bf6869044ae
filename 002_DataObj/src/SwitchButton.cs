/*
 * Cycles through btns and keeps only the selected one active. A click advances the index with
 * wrap-around and fires onStageChange, while SetSelectedValue jumps to an index without firing it.
 */
using UnityEngine;

public class SwitchButton : MonoBehaviour {

    public OnStageChange onStageChange;
    public UIButton[] btns;
    public int selectedIdx = 0;

    private int length;

	// Use this for initialization
	void Start () {
        // Refresh loops over this cached count, so before Start runs it changes nothing.
        length = btns.Length;
        Refresh(false);
	}

    public void OnClick() {
        // Uses MonoBehaviour.enabled, so a disabled component ignores clicks.
        if (!enabled)
        {
            return;
        }

        // With three buttons, index 2 wraps to 0.
        selectedIdx = (selectedIdx + 1) % btns.Length;
        Refresh(true);
    }

    public void SetSelectedValue(int idx) {
        selectedIdx = (idx) % btns.Length;
        Refresh(false);
    }

    private void Refresh(bool needEvent) {

        for (int i = 0; i < length; i++)
        {
            if (selectedIdx == i)
            {
                NGUITools.SetActive(btns[i].gameObject, true);

                if(needEvent && onStageChange != null){
                    // Fires once per click, on the loop pass for the newly active button.
                    onStageChange(selectedIdx);
                }
            }
            else
            {
                NGUITools.SetActive(btns[i].gameObject, false);
            }
        }
    }

    // delegate function
    public delegate void OnStageChange(int idx);
}
