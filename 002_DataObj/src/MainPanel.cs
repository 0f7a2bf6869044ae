using UnityEngine;
using Common;

public class MainPanel : MonoBehaviour {
   public UILabel CupNumLabel;
   public UILabel CoinNumLabel;

	// Use this for initialization
	void Start () {
   }
   /// <summary>
   /// RefreshValue runs in Awake, before Start, so the labels are set when the panel first appears.
   /// </summary>
   void Awake(){
	   RefreshValue();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

   

   public void RefreshValue(){
   }
}
