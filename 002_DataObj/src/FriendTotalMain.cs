/*
 * Entry point of the friend page. On Start it runs the page guide, shows the new-friend panel and
 * opens the navigation window. Each switch activates one panel, deactivates the other and then
 * initialises the one shown.
 */
using UnityEngine;
public class FriendTotalMain : MonoBehaviour
{
	public FriendMaintainPanel MaintainPanel;
	public FriendNewPanel NewPanel;

	private void Start()
	{
		UserGuide.DoGuide("friendPage");
		this.DisplayNewFriendPanel();
		NavigationPanel.Instance.DisplayInteractiveWindow();
	}

	private void Update()
	{
	}

	private void DisplayNewFriendPanel()
	{
		// The panel is activated before StartInit, because its server callbacks drop their replies
		// while it is inactive.
		NGUITools.SetActive(this.NewPanel.gameObject, true);
		NGUITools.SetActive(this.MaintainPanel.gameObject, false);
		this.NewPanel.StartInit();
	}

	/// <summary>
	/// Reached by a message from the UI; no code calls it.
	/// </summary>
	private void DisplayMaintainFriendPanel()
	{
		NGUITools.SetActive(this.NewPanel.gameObject, false);
		NGUITools.SetActive(this.MaintainPanel.gameObject, true);
		this.MaintainPanel.StartInit();
	}
}
