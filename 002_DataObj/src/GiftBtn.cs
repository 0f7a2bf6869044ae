/*
 * Button that holds a friend's player id; on click it asks for confirmation, naming that friend,
 * and on OK opens the cup exchange for that id.
 */
using UnityEngine;

public class GiftBtn : MonoBehaviour
{

	string playerId ;
	public string PlayerId {

		get {
			return playerId;
		}

		set {
			playerId = value;
		}
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnClick()
	{

		new ConfirmDialogPopup()
        {
            Msg =  "您确定要帮好友: " + GlobalUtils.GetFriendNameById(playerId) + " 购买奖杯吗?",
            OnOkClick = delegate() 
            {
				NavigationPanel.Instance.DisplayCupExchange(playerId);
            }
        }.Open();
	}
}
