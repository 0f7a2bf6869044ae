/*
 * Shows tyre energy on a label: "X" plus the count while any energy is left, otherwise a mm:ss
 * countdown to the next tyre, which adds one energy locally when it reaches zero. Awake keeps the
 * component alive across scene loads.
 */
using UnityEngine;
using Common;

public class TimeDown : MonoBehaviour
{
    UILabel timeLable;
    float currTime;
    // Use this for initialization
    void Start()
    {
        int timeDown = GlobalUtils.GetTimeDown();
        timeLable = gameObject.GetComponent<UILabel>();
        timeLable.text = GetText(timeDown);
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {
        if (GlobalData.Player.energy >= 1) {
            timeLable.text = "X" + GlobalData.Player.energy;
        }
        else
        {
            float realTime = Time.realtimeSinceStartup;
            // Polls once per real second; currTime starts at 0, so polling begins once one second
            // has passed since startup.
            if (realTime - currTime >= 1)
            {
                int timeDown = GlobalUtils.GetTimeDown();
                currTime = realTime;
                timeLable.text = GetText(timeDown < 0 ? 0 : timeDown);

                if (timeDown <= 0)
                {
                    GlobalData.Player.energy += 1;
                    GlobalData.Player.lastEnergyUpdated = RemoteService.RemoteServiceManager.Instance.GetCurrServerTimestamp();

                    if (NavigationPanel.Instance != null)
                    {
                        NavigationPanel.Instance.RefreshTyreInfo();
                    }
                }
            }
        }
    }

    string GetText(int timeDown)
    {
        // For example, 125 seconds gives "02:05".
        return string.Format("{0:D2}:{1:D2}", timeDown / 60, timeDown % 60);
    }

}
