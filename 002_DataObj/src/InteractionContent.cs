/*
 * Switches among three child panels (gift exchange, interact, spread) by tab button name, keeping
 * one of them active. Start opens the spread panel first.
 */
using UnityEngine;

public class InteractionContent : MonoBehaviour
{

    public GiftExchangePanel GiftExcPanel;
	
    public InteractPanel InterPanel;
    public MySpreadPanel SpreadPanel;

    // Use this for initialization
    void Start()
    {
        TabSelected("ButtonSpread");
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void TabSelected(string tabName)
    {
        Debug.Log("tabname is: " + tabName);
        // An unknown tab name matches no case and changes nothing.
        switch (tabName)
        {
            // This tab pops a notice message but still activates the gift exchange panel.
            case "ButtonGiftExchange":
                MessageBox.PopupMessage("功能即将开放");
                GiftExcPanel.gameObject.SetActive(true);
                InterPanel.gameObject.SetActive(false);
                SpreadPanel.gameObject.SetActive(false);
                break;
            case "ButtonInteract":
                GiftExcPanel.gameObject.SetActive(false);
                InterPanel.gameObject.SetActive(true);
                SpreadPanel.gameObject.SetActive(false);
                break;
            case "ButtonSpread":
                GiftExcPanel.gameObject.SetActive(false);
                InterPanel.gameObject.SetActive(false);
                SpreadPanel.gameObject.SetActive(true);
                break;

        }
    }
}
