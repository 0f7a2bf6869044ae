/*
 * Runs a hand-style guide step. Show reads the step's entry from UserGuide.GuideConfig, picks a
 * callout style and its text, places the callout beside Target and moves Target to the guide
 * content z. If the entry names an event, a GlobalEvent listener is registered. When that event
 * fires, OnFinished is called, Target's position is restored, the step is recorded as done in
 * local config and the parent object is destroyed. OnDestroy removes the listener. Target and
 * GuideStep must be set before Show.
 */
using UnityEngine;
using System.Collections;
using Common;

public class GuideHandType : MonoBehaviour {

    public GuideStyle[] StyleArr;

    private int _style;
    private GameObject _target;
    private string _guideStep;
    private System.Collections.IDictionary _guideInfo;

    private UIPanel addedPanel;
    private Vector3 origentPos;
    private string eventName;


    public Common.Eventlistener OnFinished;

    private int Style
    {
        get
        {
            return this._style;
        }
        set
        {
            this._style = value;
        }
    }

    /// <summary>
    /// 引导文字。
    /// </summary>
    private string Txt
    {
        set
        {
            // Wraps the configured style into the array range, so style 3 with two styles becomes
            // 1, and only the chosen style is left active.
            this.Style = this.Style % StyleArr.Length;
            for (int i = 0; i < StyleArr.Length; i++)
            {
                StyleArr[i].gameObject.SetActive(this.Style == i);
            }

            this.StyleArr[this.Style].TxtInfo = value;
        }
    }

    public GameObject Target
    {
        get
        {
            return this._target;
        }
        set
        {
            this._target = value;
        }
    }

    public string GuideStep
    {
        get
        {
            return this._guideStep;
        }
        set
        {
            this._guideStep = value;
        }
    }

    private System.Collections.IDictionary GuideInfo
    {
        set
        {
            this._guideInfo = value;
            // Style must be set before Txt, because the Txt setter uses it to choose which callout
            // gets the text.
            this.Style = this._guideInfo.GetValue<int>("style");
            this.Txt = this._guideInfo.GetValue<string>("txt");
        }
    }

    private void ChangePos()
    {
        if (this._target == null || this._guideInfo == null)
        {
            return;
        }

        GuideStyle guideStyle = this.StyleArr[this.Style];
        // Gives the target's world position in this object's local space, so the offsets below
        // apply in the callout's frame.
        Vector3 pos = this.transform.worldToLocalMatrix.MultiplyPoint3x4(this._target.transform.position);
        Bounds targetBounds = NGUIMath.CalculateRelativeWidgetBounds(this.Target.transform, this.Target.transform);
        Bounds styleBounds = NGUIMath.CalculateRelativeWidgetBounds(guideStyle.transform, guideStyle.transform);

        pos.z = 0;

        // Style 0 puts the callout to the left of the target and style 1 above it; other styles
        // get no side offset. Example: a callout half-width of 100 and a target half-width of 50
        // move x left by 150.
        if (this.Style == 0)
        {
            pos.x -= (styleBounds.extents + targetBounds.extents).x;
            pos.y -= targetBounds.extents.y;
        }
        else if (this.Style == 1)
        {
            pos.x -= targetBounds.extents.x;
            pos.y += (styleBounds.extents + targetBounds.extents).y;
        }
        
        pos.x += this._guideInfo.GetValue<int>("x");
        pos.y += this._guideInfo.GetValue<int>("y");

        this.StyleArr[this.Style].transform.localPosition = pos;

        SwitchTargetZPos();
    }

    private void SwitchTargetZPos()
    {
        // Reuses a UIPanel already on the target or adds one, remembering only an added one, so
        // RevertTargetZPos destroys nothing it did not create.
        UIPanel panel = this.Target.GetComponent<UIPanel>();
        if (panel == null)
        {
            panel = this.Target.AddComponent<UIPanel>();
            this.addedPanel = panel;
        }

        Vector3 pos = this.Target.transform.localPosition;
        this.origentPos = pos;
        pos.z = Constants.USER_GUIDE_CONTENT_CENTER.z;
        this.Target.transform.localPosition = pos;

        // Switching the target off and on runs its components' OnDisable and OnEnable again after
        // the move.
        this.Target.SetActive(false);
        this.Target.SetActive(true);

        this.InitEvent();
    }


    private void RevertTargetZPos()
    {
        if (this == null || !NGUITools.GetActive(this.gameObject))
        {
            return;
        }

        if (this.addedPanel != null)
        {
            UnityEngine.Object.Destroy(this.addedPanel);
        }

        this.Target.transform.localPosition = this.origentPos;
    }

    private void Remove()
    {
        // The step is recorded before the liveness check, so it counts as done even when this
        // object is already gone.
        LocalConfigUtil.Instance.SetNode<int>("guide", this._guideStep, 1);
        if (this == null || !NGUITools.GetActive(this.gameObject))
        {
            return;
        }

        UnityEngine.Object.Destroy(this.transform.parent.gameObject);
    }

    private void OnDestroy()
    {
        if (!string.IsNullOrEmpty(this.eventName))
        {
            Common.GlobalEvent.Instance.removeEventListener(this.eventName);
        }
    }

    private void InitEvent()
    {
        this.eventName = this._guideInfo.GetValue<string>("event");

        if (string.IsNullOrEmpty(this.eventName))
        {
            return;
        }

        Common.GlobalEvent.Instance.addEventListener(this.eventName, (Common.EventObj evt) =>
        {
            Debug.Log("evt type is: " + evt.type);
            if (this.OnFinished != null)
            {
                this.OnFinished(evt);
            }

            this.RevertTargetZPos();
            this.Remove();
        });
    }

    public void Show()
    {
        System.Collections.IDictionary guideInfo = UserGuide.GuideConfig.GetValue<System.Collections.IDictionary>(this.GuideStep);
        this.GuideInfo = guideInfo;

        this.ChangePos();
    }
}
