/*
 * Spawns a burst of fireworks over the UI camera. PlayFirework first loads a Pallet prefab so that
 * color scripts can find it, then creates num holder objects at the popup center, each with its
 * own Firework component. Each holder waits a random 0.1 to 1 second in a coroutine, then puts a
 * small explosion prefab at a random point within half the screen size of its center and plays the
 * bang sound.
 */
using UnityEngine;
using System.Collections;

public class Firework : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
		
	//play a set number of firworks
	public static void PlayFirework(int num = 3)
	{
		
		//load the Pallet to show colors
		GameObject pallet = Object.Instantiate(Resources.Load("Firework/Pallet")) as GameObject;
        // ColorScript.PickColor looks the pallet up by this exact name.
        pallet.name = "Pallet";

		for (int i = 0; i < num; i++)
		{
			GameObject firework = new GameObject("firework" + i);
            firework.transform.parent = UICamera.mainCamera.transform;
			firework.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
			firework.transform.localScale = Vector3.one;

            Firework fireObj = firework.AddComponent<Firework>();
            fireObj.InitFirework();
			
		}
	}
	
	//initialize an instance of firework
	public   void InitFirework()
	{
        float delay = Random.Range(0.1f,1.0f);
        this.StartCoroutine(InitFirework(delay));
	}

    private IEnumerator InitFirework(float delay)
    {
        yield return new WaitForSeconds(delay);

        GameObject goA = Object.Instantiate(Resources.Load("Firework/SmallAboom")) as GameObject;

        goA.transform.parent = this.gameObject.transform;
        float xPos = Random.Range(-Screen.width / 2, Screen.width / 2);
        float yPos = Random.Range(-Screen.height / 2, Screen.height / 2);
        goA.transform.localPosition = new Vector3(xPos, yPos, 0.0f);
        goA.transform.localScale = Vector3.one;

        GlobalUtils.PlaySound("Audios/CommonAudio/FireworkBang");
    }
}
