/*
 * Shows at most one of the gos objects, picked by speed, while the light is open. Closing hides
 * them all, and reopening reapplies the last speed.
 */
using UnityEngine;

public class LightController : MonoBehaviour
{
    public GameObject[] gos;
    private bool isOpen = false;
    private float _speed;
    private int currIdx;
    private int oldIdx = -1;

    void Start()
    {

    }

    void Update()
    {

    }

    public bool IsOpen
    {
        set
        {
            isOpen = value;
            if (!isOpen)
            {
                display(-1);
            }
            else
            {
                Speed = _speed;
            }
        }
    }

    public float Speed
    {
        set
        {
            _speed = value;
            if (!isOpen)
            {
                return;
            }
            // One object per 5 speed units starting at 5, e.g. 17 gives index 2; below 5 gives -1,
            // which hides all, and high speeds cap at the last object. The display is redrawn only
            // when the index changes.
            var idx = ((int)_speed) / 5;
            currIdx = idx - 1;
            currIdx = Mathf.Min(currIdx, gos.Length - 1);
            if (currIdx == oldIdx)
            {
                return;
            }
            display(currIdx);
        }
    }

    private void display(int idx)
    {
        oldIdx = idx;
        for (int i = 0; i < gos.Length; i++)
        {
            if (idx == i)
            {
                NGUITools.SetActive(gos[i], true);
            }
            else
            {
                NGUITools.SetActive(gos[i], false);
            }
        }
    }

    private void setInActive()
    {
        NGUITools.SetActive(gos[oldIdx], false);
    }
}
