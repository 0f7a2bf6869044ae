/*
 * Page popup showing one texture. The static Display instantiates it, sets the image and stores a
 * callback. A click on the page runs that callback and then destroys the popup.
 */
using UnityEngine;

public class PopupPageInfo : MonoBehaviour
{
		public UITexture TexContent;
		public UITexture TexBg;
	
		void Start ()
		{
		}
	
		void Update ()
		{
	
		}
		
		private string _imgContentName;
		public string ImgContentName {
				set {
						_imgContentName = value;
						// Resources.Load returns null for a missing path, and the as-cast yields
						// null for anything that is not a texture, so no texture is shown.
						Texture2D t = Resources.Load (_imgContentName) as Texture2D;
						TexContent.mainTexture = t;
						TexContent.MakePixelPerfect ();
						TexBg.MakePixelPerfect();
				}
		}

		public delegate void OnOkBtnClick();
		
		void OnClick ()
		{
				// The callback runs before the popup is destroyed.
				if(OnPageClick != null){
						OnPageClick();
				}
				GlobalUtils.DestroyGameObject (gameObject ,true);
		}

		public OnOkBtnClick OnPageClick;
		public static void Display (string imgContentName,OnOkBtnClick callBack)
		{	
				
				GameObject GoBidOut = (GameObject)Instantiate(Resources.Load("PopupWindow/PageInfoPopup"));
				GoBidOut.transform.parent = GlobalUtils.GetStretchGameObject().transform;
				GoBidOut.transform.localPosition = Constants.POPUP_WINDOW_CENTER3;
				GoBidOut.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
				GlobalUtils.DisplayGameObject(GoBidOut);		
				PopupPageInfo popupPageInfo = GoBidOut.GetComponent<PopupPageInfo> ();
				popupPageInfo.ImgContentName = imgContentName;
				popupPageInfo.OnPageClick = callBack;
		}
   
}
