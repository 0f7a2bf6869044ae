/*
 * Shows one child sprite per remaining tyre by making the first N numbered children opaque and the
 * rest transparent, with N clamped to 0..ENERGY_MAX.
 */
using UnityEngine;
using DataObj;
using Common;

public class PlayTimesSprite : MonoBehaviour
{
    UISprite[] sprites;
    // Use this for initialization
    void Start()
    {
        sprites = gameObject.GetComponentsInChildren<UISprite>();
        RefreshTimes();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RefreshTimes()
    {
        int num = GlobalUtils.GetTyreNum();
        if (num < 0)
        {
            num = 0;
        }
        if (num > Constants.ENERGY_MAX)
        {
            num = Constants.ENERGY_MAX;
        }
        foreach (var item in sprites)
        {
            item.alpha = 0;
            GameObject obj = item.gameObject;
            // Child object names must parse as integers; with num 3, children named 0, 1 and 2
            // show, and 3 onward are hidden.
            if (int.Parse(obj.name) < num)
            {
                item.alpha = 1;
            }
            else
            {
                item.alpha = 0;
            }
        }
    }
}
