/*
 * Closes a pop-up after three seconds, or earlier on a click, by tweening it upward and destroying
 * it when the tween ends. Remove is public so that MessageBox can dismiss an older pop-up early.
 */
using UnityEngine;
using System.Collections;

public class MessageBoxClose : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(WaitForClose(3.0f));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator WaitForClose(float time) {
        yield return new WaitForSeconds(time);
        Remove();
    }

    void OnClick() {
        Remove();
    }

    public void Remove() {
        TweenPosition tween = gameObject.AddComponent<TweenPosition>();
        tween.from = Constants.MESSAGE_BOX_VECTOR3;
        tween.to = new Vector3(0, 300, Constants.MESSAGE_BOX_VECTOR3.z);
        tween.method = UITweener.Method.BounceOut;
        tween.duration = 0.2f;
        tween.delay = 0.1f;
        tween.enabled = true;

        // The object is destroyed only after the exit tween finishes, so the slide-out stays
        // visible.
        tween.onFinished = delegate(UITweener uuu) {
            GameObject.Destroy(gameObject);
        };
    }
}
