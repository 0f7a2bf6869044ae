/*
 * Store page header that shows the player's cash and coin counts and routes button messages to
 * NavigationPanel pages.
 */
using UnityEngine;
using Common;

public class StoreHandler : MonoBehaviour
{
    public UILabel CupNumLabel;
    public UILabel CoinNumLabel;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RefreshValue()
    {
        // The cup label shows cash and the coin label shows coin.
        CupNumLabel.text = GlobalData.Player.cash.ToString();
        CoinNumLabel.text = GlobalData.Player.coin.ToString();
    }

    void DisplayAddCup()
    {
        NavigationPanel.Instance.DisplayCupExchange(null);
    }

    void DisplayAddCoin()
    {
        NavigationPanel.Instance.DisplayCoinExchange();
    }

    void OnHomeBtnClick()
    {
        NavigationPanel.Instance.DisplayMainPage();
    }

    void OnAchievementBtnClick()
    {
        // The waiting indicator stays up until the achievement reply comes back, and the window
        // opens only from that callback.
        Waiting.Display();
        RemoteClient.Instance.GetAchievement(delegate(DataObj.AchievementObj result)
        {
            Waiting.RemoveAll();
            NavigationPanel.Instance.DisplayAchievementWindow();
        });
    }
}
