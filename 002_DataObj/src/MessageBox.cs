using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows one short pop-up message at a time; earlier pop-ups still on screen are sent off before a
/// new one appears.
/// </summary>
public class MessageBox : MonoBehaviour {

    /// <summary>
    /// Static, so it holds the newest pop-up across scenes; each new message sends it off and
    /// drops it, and a destroyed entry is skipped by the null check.
    /// </summary>
    private static IList<GameObject> msgBoxList = new List<GameObject>();

    void Awake() {
   
    }

	// Use this for initialization
	void Start () {	
      
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public static void PopupMessage(string msg) {
        // An empty or null message shows nothing.
        if (string.IsNullOrEmpty(msg)) {
            return;
        }

        if (msgBoxList.Count > 0)
        {
            foreach (GameObject go in msgBoxList)
            {
                if (go != null && go.activeInHierarchy)
                {
                    MessageBoxClose mbc = go.GetComponent<MessageBoxClose>();
                    mbc.Remove();
                }
            }
            msgBoxList.Clear();
        }

        GameObject o = GameObject.Instantiate(Resources.Load("MessageBox/MessagePopup")) as GameObject;
        o.transform.parent = GlobalUtils.GetStretchGameObject().transform;
        o.transform.localScale = Vector3.one;
        o.gameObject.transform.localPosition = Constants.MESSAGE_BOX_VECTOR3;

        UILabel ul = o.GetComponentInChildren<UILabel>();
        ul.text = msg;

        UISprite us = o.GetComponentInChildren<UISprite>();
        if(us){
            // Width grows 40 per character beyond ten: a 10-character message gives 500, a
            // 15-character one gives 700, a 3-character one gives 220.
            us.gameObject.transform.localScale = new Vector3(500f + (msg.Length - 10) * 40, 60f, 1f);
        }

        // Slides in from 200 below to the configured position over 0.3 seconds.
        TweenPosition tween = o.AddComponent<TweenPosition>();
		tween.from = new Vector3(0, -200, Constants.MESSAGE_BOX_VECTOR3.z);
		tween.to = Constants.MESSAGE_BOX_VECTOR3;
        tween.method = UITweener.Method.BounceIn;
		tween.duration = 0.3f;
		tween.enabled = true;

        msgBoxList.Add(o);
    }

}
