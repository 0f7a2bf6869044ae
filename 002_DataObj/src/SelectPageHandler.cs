using UnityEngine;

public class SelectPageHandler : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// These handlers are invoked by name through NGUI messages and pass all navigation to
	/// NavigationPanel.
	/// </summary>
	void GoHome(){
		NavigationPanel.Instance.DisplayMainPage();
	}

   void DisplayAddCup(){
      NavigationPanel.Instance.DisplayCupExchange(null);
   }

   void DisplayAddCoin(){
      NavigationPanel.Instance.DisplayCoinExchange();
   }

   void OnActivityBtnClick(){
       NavigationPanel.Instance.DisplayActivityWindow();
   }
}
