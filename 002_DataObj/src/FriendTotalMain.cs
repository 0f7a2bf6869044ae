using UnityEngine;
/// <summary>
/// Root of the friends screen. It always opens on the new friend panel.
/// </summary>
public class FriendTotalMain : global::UnityEngine.MonoBehaviour
{
	public global::FriendMaintainPanel MaintainPanel;
	public global::FriendNewPanel NewPanel;

	private void Start()
	{
		global::UserGuide.DoGuide("friendPage");
		this.DisplayNewFriendPanel();
		global::NavigationPanel.Instance.DisplayInteractiveWindow();
	}

	private void Update()
	{
	}

	private void DisplayNewFriendPanel()
	{
		global::NGUITools.SetActive(this.NewPanel.gameObject, true);
		global::NGUITools.SetActive(this.MaintainPanel.gameObject, false);
		this.NewPanel.StartInit();
	}

	/// <summary>
	/// Neither this method nor DisplayNewFriendPanel is called from code shown here, so they must
	/// be reached by message or through the UI.
	/// </summary>
	private void DisplayMaintainFriendPanel()
	{
		global::NGUITools.SetActive(this.NewPanel.gameObject, false);
		global::NGUITools.SetActive(this.MaintainPanel.gameObject, true);
		this.MaintainPanel.StartInit();
	}
}
