/*
 * Popup showing the race activity rules. Display instantiates the prefab under the stretch root.
 * On Start the RuleContent label is filled from the RACE_ACTIVITY_RULE config string, and the
 * close button destroys the popup.
 */
using UnityEngine;
using Common;

public class PopupWindowRaceActivityRule:MonoBehaviour
{
		public UILabel RuleTitle;
		public UILabel RuleContent;

		void Start ()
		{
				RefreshVal();
		}
	
		void Update ()
		{
	
		}
		

		private void RefreshVal ()
		{ 
				string ruleContent =ConfigUtil.Instance.Config.GetValue<string>("RACE_ACTIVITY_RULE");
				RuleContent.text = ruleContent;
				
		}
		public static void Display ()
		{	
				
				GameObject GoBidOut = (GameObject)Instantiate(Resources.Load("PopupWindow/RaceActivityRulePopup"));
				GoBidOut.transform.parent = GlobalUtils.GetStretchGameObject().transform;
				GoBidOut.transform.localPosition = Constants.POPUP_WINDOW_CENTER3;
				// Starts at ZERO_SCREEN_VECTOR3 scale before it is handed to
				// GlobalUtils.DisplayGameObject.
				GoBidOut.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
				GlobalUtils.DisplayGameObject(GoBidOut);		
		}
	
		void OnCloseBtnClick ()
		{
				GlobalUtils.DestroyGameObject (gameObject, true);
		}
}
