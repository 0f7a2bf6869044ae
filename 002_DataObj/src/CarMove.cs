/*
 * Turns a horizontal drag on this object into a click message for its parent. OnDrag records one
 * direction per gesture in the flags, and OnPress reads them, forwards the message and clears them
 * so the next gesture starts fresh.
 */
using UnityEngine;
using Common;

public class CarMove : MonoBehaviour
{
    bool isTouch;
    bool isRight;
    bool isLeft;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update()
    {
        
    }


    void OnDrag(Vector2 delta)
    {
        Debug.Log("----------------OnDrag---------------");
        // Only the first drag event after a press decides the direction. With a delta.x of 0.3 no
        // direction is set, yet isTouch still blocks the later events of the same gesture.
        if(!isTouch)
        {
            if (delta.x > 0.5)
            {
                isRight = true;
            }
            else if (delta.x < -0.5)
            {
                isLeft = true;
            }

            isTouch = true;
        }
        
        Debug.Log("dragging");
    }

    void OnPress()
    {
        Debug.Log("----------------OnPress---------------");
        isTouch = false;

        GameObject parent = gameObject.transform.parent.gameObject;
        if(isLeft)
        {
            Debug.Log("SendMessage： OnRightClick");
            parent.SendMessage("OnRightClick");
        }
        else if (isRight)
        {
            Debug.Log("SendMessage： OnLeftClick");
            parent.SendMessage("OnLeftClick");
        }

        isLeft = false;
        isRight = false;
    }
}
