/*
 * Shows the player's cup and coin totals from GlobalData.Player. Its buttons route to
 * NavigationPanel.Instance, either opening the store-buying window with index 1, 2 or 0, or
 * returning to the main page.
 */
using UnityEngine;
using Common;

public class TitlePanel : MonoBehaviour {
	
	public UILabel CupLabel;
	
	public UILabel CoinLabel;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Called through NavigationPanel.RefreshMoney; the cup label shows the player's cash.
	/// </summary>
	public void RefreshMoney()
	{
		CupLabel.text = GlobalData.Player.cash.ToString();
		CoinLabel.text = GlobalData.Player.coin.ToString();
	}
	
	public void AddCoinBtnClicked()
	{
		NavigationPanel.Instance.DisplayStoreBuying(1);
	}
	
	public void AddCupBtnClicked()
	{
		NavigationPanel.Instance.DisplayStoreBuying(2);
	}
	
	public void AddTyreBtnClick()
	{
		NavigationPanel.Instance.DisplayStoreBuying(0);
	}
	
	public void GoHome()
	{
		NavigationPanel.Instance.DisplayMainPage();
	}
}
