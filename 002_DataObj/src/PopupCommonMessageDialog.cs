/*
 * Title-and-message popup. The static Display instantiates the prefab under the stretch root,
 * fills it and sets GlobalData.PopupOn. The close button clears that flag, empties both labels and
 * destroys the object.
 */
using UnityEngine;

public class PopupCommonMessageDialog : MonoBehaviour
{
		public UILabel LabelTitle;
		public UILabel LabelContent;
		private string _title;
		private string _content;
	

		void Start ()
		{
	
		}
	
		void Update ()
		{
	
		}
		
		public string Title {
				get{ return _title;}
				set{ _title = value;
						RefreshVal();}
		}
		public string Content {
				get{ return _content;}
				set{ _content = value;
						RefreshVal();}
		}

		private void RefreshVal ()
		{
		
				// Null or empty values leave the label as it was; Display sets Title before
				// Content, so the first refresh skips the content label.
				if (!string.IsNullOrEmpty (Title)) {
						LabelTitle.text = Title;
				}
				if (!string.IsNullOrEmpty (Content)) {
						
						LabelContent.text = Content;
				}
				
				// Refreshes the panel after the label changes.
				UIPanel panel = GetComponent<UIPanel>();
				panel.Refresh();
						
		}
	
		private void OnCloseBtnClick ()
		{
				Common.GlobalData.PopupOn = false;
				LabelTitle.text = string.Empty;
				LabelContent.text = string.Empty;
				GlobalUtils.DestroyGameObject (gameObject, true);
		}

		public static void Display (string title, string content, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
		{
				GameObject GoBidOut = (GameObject)Instantiate(Resources.Load("PopupWindow/CommonMessagePopup"));
		GoBidOut.transform.parent = GlobalUtils.GetStretchGameObject().transform;
		GoBidOut.transform.localPosition = Constants.POPUP_WINDOW_CENTER3;
		GoBidOut.transform.localScale = Vector3.one;
		PopupCommonMessageDialog popup = GoBidOut.GetComponent<PopupCommonMessageDialog> ();
				popup.Title = title;
				popup.Content = content;
				// The pivot is applied after the text and defaults to Center.
				popup.LabelContent.pivot = pivot;
				Common.GlobalData.PopupOn = true;
		}
	
	
}
