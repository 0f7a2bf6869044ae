/*
 * Slides the panel 1000 units left over 0.2 seconds and then destroys it. The close callback is
 * exposed as a public delegate field.
 */
using UnityEngine;

public class StoreToolPanel : MonoBehaviour {
    public OnCloseCallback onCloseCallback;
	// Use this for initialization
	void Start () {
   }
   
   // Update is called once per frame
   void Update () {

   }

   void QuitPanel(){
      TweenPosition tweenPos = this.gameObject.AddComponent<TweenPosition>();
      tweenPos.from = this.transform.localPosition;
      var endPos = this.transform.localPosition;
      endPos.x -= 1000;
      tweenPos.to = endPos;
      tweenPos.duration = 0.2f;
      tweenPos.enabled = true;
      tweenPos.onFinished = delegate( UITweener tween )
      {
          Destroy(this.gameObject);
      };

      // The callback runs right away, before the slide finishes and before the object is
      // destroyed.
      if (onCloseCallback != null)
      {
          onCloseCallback();
      }
   }


    public delegate void OnCloseCallback();
}
