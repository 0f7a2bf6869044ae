/*
 * A second firework launcher. It puts num holder objects under the GlobalUtils stretch object.
 * Each holder waits a random 0.1 to 1 second, instantiates the Fireworks prefab at a random offset
 * within a third of the screen size, plays the bang sound and destroys itself two seconds later.
 * The effect, which is parented to the holder, goes with it. It loads no Pallet.
 */
using UnityEngine;
using System.Collections;
using Audio;

public class Firework2 : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

    private void DestoryFirework()
    {
        Object.Destroy(this.gameObject);
    }

	//play a set number of firworks
	public static void PlayFirework(int num = 3)
	{
		for (int i = 0; i < num; i++)
		{
			GameObject firework = new GameObject("firework");
            firework.transform.parent = GlobalUtils.GetStretchGameObject().transform;
            firework.transform.localScale = Vector3.one;
            firework.transform.localPosition = Vector3.zero;
            Firework2 fireObj = firework.AddComponent<Firework2>();
            float delay = Random.Range(0.1f, 1.0f);
            fireObj.StartFirework(delay);

		}
	}

    public void StartFirework(float delay)
    {
        this.StartCoroutine(InitFirework(delay));
    }

    private IEnumerator InitFirework(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameObject go = Object.Instantiate(Resources.Load("Firework/Fireworks")) as GameObject;
        go.transform.parent = this.transform;
        go.transform.localPosition = Constants.POPUP_WINDOW_CENTER2;
        go.transform.localScale = Vector3.one;

        // Integer division picks the int overload of Range, whose upper bound is excluded; a
        // 1024-wide screen gives x from -341 to 340.
        float xPos = Random.Range(-Screen.width / 3, Screen.width / 3);
        float yPos = Random.Range(-Screen.height / 3, Screen.height / 3);
        go.transform.localPosition = new Vector3(xPos, yPos, 0.0f);

        GlobalUtils.PlaySound("Audios/CommonAudio/FireworkBang");

        // Destroying the holder also removes the Fireworks effect parented to it.
        Invoke("DestoryFirework", 2.0f);
    }

}
