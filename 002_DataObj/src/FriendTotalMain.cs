using UnityEngine;
/// <summary>
/// Root of the friends screen. It always opens on the new friend panel.
/// </summary>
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
		NGUITools.SetActive(this.NewPanel.gameObject, true);
		NGUITools.SetActive(this.MaintainPanel.gameObject, false);
		this.NewPanel.StartInit();
	}

	/// <summary>
	/// Neither this method nor DisplayNewFriendPanel is called from code shown here, so they must
	/// be reached by message or through the UI.
	/// </summary>
	private void DisplayMaintainFriendPanel()
	{
		NGUITools.SetActive(this.NewPanel.gameObject, false);
		NGUITools.SetActive(this.MaintainPanel.gameObject, true);
		this.MaintainPanel.StartInit();
	}
}
