/*
 * Subclasses override the empty hooks, and Awake calls at most one of them, once, from the
 * width-to-height ratio.
 */
using UnityEngine;

// calls the handler matching the screen's aspect ratio
public class ScreenRateHandler : MonoBehaviour
{

    void Awake()
    {
        float w = Screen.width;
        float h = Screen.height;

        float rate = w / h;

        Debug.Log("hwrate is: " + rate);

        // 1024x768 gives 1.33 (4:3), 960x640 gives exactly 1.5 and so reaches 3:2, and 1920x1080
        // gives 1.78 (16:9). Ratios of 1.8 or more call no hook, and portrait screens fall into
        // 4:3.
        if (rate < 1.5f)
        {
            Debug.Log("4:3 screen rate");
            On4x3Rate();
        }
        else if (rate < 1.6f)
        {
            Debug.Log("3:2 screen rate");
            On3x2Rate();
        }
        else if (rate < 1.7f)
        {
            Debug.Log("5:3 screen rate");
            On5x3Rate();
        }
        else if (rate < 1.8f)
        {
            Debug.Log("16:9 screen rate");
            On16x9Rate();
        }
    }

    protected virtual void On16x9Rate()
    {

    }

    protected virtual void On5x3Rate()
    {

    }

    protected virtual void On3x2Rate()
    {

    }

    protected virtual void On4x3Rate()
    {

    }

}
