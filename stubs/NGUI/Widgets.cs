// Stands in for NGUI 2.x widgets, buttons, inputs, panels, grids, tables and the UI camera (project build with UISlider.NeedProgress).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot { Left, Center }

    public Color color = Color.white;
    public int depth;
    public Pivot pivot = Pivot.Center;

    public float alpha { get { return color.a; } set { color.a = value; } }

    // Nothing is drawn here, so pixel-perfect means whole-pixel positions.
    public void MakePixelPerfect() { transform.localPosition = NGUITools.Round(transform.localPosition); }
}

public class UILabel : UIWidget
{
    public string text = "";
    public bool shrinkToFit;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UITexture : UIWidget
{
    public Shader shader;
    public Texture mainTexture;
}

// Whether the button takes clicks (NGUI also greys a disabled button).
public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIInput : MonoBehaviour
{
    public string text = "";
}

public class UISlider : MonoBehaviour
{
    float value;

    // Project addition: false makes the slider a display-only progress bar that the code drives.
    public bool NeedProgress = true;

    public float sliderValue { get { return value; } set { this.value = Mathf.Clamp01(value); } }
}

public class UIScrollBar : MonoBehaviour
{
    float value;

    public float scrollValue { get { return value; } set { this.value = Mathf.Clamp01(value); } }
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector4 clipRange;

    // Nothing is batched for drawing here, so there is nothing to rebuild.
    public void Refresh() { }
}

// The camera that sees the UI; NGUI sets currentCamera while it delivers an input event.
public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> list = new List<UICamera>();

    public static Camera currentCamera;

    public static Camera mainCamera { get { return list.Count > 0 ? list[0].camera : null; } }

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }
}

// Lays the active children out one under another, cellHeight apart, in child order.
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;
    public bool repositionNow;

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        List<Transform> rows = NGUITools.ActiveChildren(transform);
        for (int i = 0; i < rows.Count; i++) rows[i].localPosition = new Vector3(0f, -cellHeight * i, rows[i].localPosition.z);
    }
}

// Stacks the active children downwards, each taking the height of its widgets.
public class UITable : MonoBehaviour
{
    public void Reposition()
    {
        float y = 0f;
        foreach (Transform t in NGUITools.ActiveChildren(transform))
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t);
            t.localPosition = new Vector3(b.extents.x - b.center.x, y - b.center.y - b.extents.y, t.localPosition.z);
            y -= b.size.y;
        }
    }
}

public class UIDragPanelContents : MonoBehaviour { }

public class UIDragObject : MonoBehaviour { }

public class UISpriteAnimation : MonoBehaviour { }

public class UIButtonOffset : MonoBehaviour { }
