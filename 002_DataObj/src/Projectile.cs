/*
 * Flies a firework shell forward each frame. It bends its pitch by an amount inversely
 * proportional to velocity and jitters its angles by up to inaccuracy degrees. When the randomized
 * timer runs out, it stops any particle emitter, spawns boom at its position, passes its color
 * index on, detaches its children and stops updating.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

	public float timer;
	public float timerRandom;
	public float velocityChange;
	public float velocity;
	public float dropFactor;
	public float inaccuracy;
	public GameObject boom;
	private bool negative;
	private bool done;
	
	public bool passColor = true;
	
	// Use this for initialization
	void Start () {
	
		if(transform.eulerAngles.x < 90)
		{
			negative = false;
		}
		// Example: timer 2 with timerRandom 0.5 fires after 1.5 to 2.5 seconds.
		timer += Random.Range(-timerRandom, timerRandom);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(done == false)
		{
		timer -= Time.deltaTime;
		if(timer <= 0)
		{
			if(particleEmitter)
			{
				particleEmitter.emit = false;
			}
			
	        GameObject BOOM = Object.Instantiate( boom ) as GameObject;
			BOOM.transform.parent = transform.transform;

			// The burst starts where the shell is.
			BOOM.transform.position = transform.position;
			BOOM.transform.localScale = Vector3.one;
			
			ColorCarry _ColorCarry = this.GetComponent<ColorCarry>();
			ColorCarry _ColorCarry2 = BOOM.GetComponent<ColorCarry>();
			
			if(_ColorCarry && _ColorCarry2)
			{
				// The boom's Start has not run yet, so its ColorCarry forwards this index to the
				// boom's ColorScript.
				_ColorCarry2.index = _ColorCarry.index;
			}
			
			transform.DetachChildren();	
			done = true;
		}
		
		
		if(velocity > 0)
		{
			velocity += velocityChange * Time.deltaTime;
		}
		
		// Example: dropFactor 1 and velocity 20 give 0.05, which times 40 turns the pitch by 2
		// degrees per second.
		float drop = dropFactor/velocity;
		
		drop *= 40;
		
		transform.Translate(0,0, velocity * Time.deltaTime);
	
		if(negative==false){
			transform.Rotate(new Vector3(drop*Time.deltaTime,0,0) );
		}
		if(negative==true){
			transform.Rotate(new Vector3(-drop*Time.deltaTime,0,0) );
		}
		
		float tX = transform.eulerAngles.x + Random.Range(-inaccuracy, inaccuracy);
		
		float tY = transform.eulerAngles.y + Random.Range(-inaccuracy, inaccuracy);
		
		transform.eulerAngles = new Vector3(tX, tY, 0);
		
		}
	}
	
}
