/*
 * Switches between two gift panel pages: it turns on one page, turns off the other, and tells the
 * friend score panel to show the matching button set on every row.
 */
using UnityEngine;

public class GiftPanelOperation : MonoBehaviour
{
    public GameObject Page1, Page2;
    public FriendScoreBehaviour FriendScorePanel;

    // Use this for initialization
    void Start()
    {
    
    }
    
    // Update is called once per frame
    void Update()
    {

    }

    void DisplayPage2()
    {
        NGUITools.SetActive(Page1, false);
        NGUITools.SetActive(Page2, true);
        FriendScorePanel.OnPage2Display();
    }

    void DisplayPage1()
    {
        NGUITools.SetActive(Page1, true);
        NGUITools.SetActive(Page2, false);
        FriendScorePanel.OnPage1Display();
    }

}
