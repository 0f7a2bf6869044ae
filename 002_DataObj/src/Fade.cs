/*
 * Once secondsTillFade has passed, or when fadeOut is set directly, and only if fade is set,
 * lowers the material's alpha linearly over fadeSeconds. With darken set, red, green and blue are
 * set to that same falling value.
 */
using UnityEngine;

//this script when attached to an object makes it fade after time has elapsed

public class Fade : MonoBehaviour {

	public bool darken;
	public bool fade;
	public float secondsTillFade;
	public bool fadeOut;
	public float fadeSeconds;
	
	private float timer;
	private float timer2;
	
	void Start () {
	
	}
	
	void Update () {
	
		timer2 += Time.deltaTime;
		if(timer2 >= secondsTillFade)
		{
			fadeOut = true;
		}
	
		if(fadeOut == true)
		{
			timer += Time.deltaTime;
			Color finalColor = renderer.material.color;
			if(fade == true)
			{
				// Example: with fadeSeconds 2, one second into the fade gives alpha 0.5.
				finalColor.a = 1 - (timer/fadeSeconds);
				renderer.material.color = finalColor;
				
				if(darken == true)
				{
					finalColor.r = 1 - (timer/fadeSeconds);
					finalColor.g = 1 - (timer/fadeSeconds);
					finalColor.b = 1 - (timer/fadeSeconds);
					renderer.material.color = finalColor;
				}
			}
		}
	}
}
