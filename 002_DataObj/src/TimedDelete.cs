/*
 * Destroys its object after deleteTimeOut seconds, and when emitter is set it stops particle
 * emission after emitTimeOut first. With fadeOut set, it fades the renderer's alpha and dims any
 * light over fadeSeconds. With onlyFadeIfNoParent set, the fade waits until the object has no
 * parent. On deletion it can detach its children, and it also destroys an active parent.
 */
using UnityEngine;

public class TimedDelete : MonoBehaviour {

	public bool emitter;
	public bool detachChildren;
	public bool fadeOut;
	public float fadeSeconds;
	public bool onlyFadeIfNoParent;

	private float timer;
	private float originalAlpha;
	private float originalR;
	private float originalG;
	private float originalB;

    public float emitTimeOut = 0.5f;
    public float deleteTimeOut = 1f;
    // Use this for initialization
    void Start ()
    {
		
		//handle flames and other particles
		if(emitter)
		{
			Invoke("StopNow", emitTimeOut);
		}
		
		Invoke("DestroyNow", deleteTimeOut);
    	
		if(light)
		{
			originalR = light.color.r;
			originalG = light.color.g;
			originalB = light.color.b;
		}
		if(this.renderer != null)
		{
			originalAlpha = this.renderer.material.color.a;
		}
    }

    // Update is called once per frame
    void Update()
    {
		timer += Time.deltaTime;
	
		if(fadeOut == true && onlyFadeIfNoParent == false)
		{	
			if(this.renderer != null)
			{
				Color finalColor = this.renderer.material.color;
				// Example: starting alpha 1 and fadeSeconds 2 give (1 - 0.5) / 2 = 0.25 at half a
				// second.
				finalColor.a = (originalAlpha - timer)/fadeSeconds;
				this.renderer.material.color = finalColor;
			}
			if(light)
			{
				// Each channel drops from its starting value by timer divided by fadeSeconds.
				light.color = new Color(originalR - (timer/fadeSeconds), originalG - (timer/fadeSeconds), originalB - (timer/fadeSeconds));
			}
		}
		
		if(fadeOut == true && !transform.parent && onlyFadeIfNoParent == true)
		{
			if(this.renderer != null)
			{
				Color finalColor = this.renderer.material.color;
				finalColor.a = (originalAlpha - timer)/fadeSeconds;
				this.renderer.material.color = finalColor;
			}
			if(light)
			{
				light.color = new Color(originalR - (timer/fadeSeconds), originalG - (timer/fadeSeconds), originalB - (timer/fadeSeconds));
			}
		}
		
    }
	
	//stop emitting particles
	void StopNow()
	{
		particleEmitter.emit = false;
	}
	
	//destroy the gameobject now
	void DestroyNow()
	{
		
		if(detachChildren == true)
		{
			transform.DetachChildren();
		}
		Transform parent = gameObject.transform.parent;
		// The parent is read first; destruction is deferred to the end of the frame, so the parent
		// is still reachable below.
		GameObject parentObj = parent != null ? parent.gameObject : null;
		DestroyObject(gameObject);
		if(null != parentObj && parentObj.activeInHierarchy)
		{
			Destroy(parentObj);
		}
	}
}
