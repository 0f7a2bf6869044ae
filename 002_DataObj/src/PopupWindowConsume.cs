/*
 * Base for the store exchange windows. A subclass fills the protected title, prefab path, tip
 * sprite name, item list and click handler, then Init lays out six store items in a grid.
 * StoreItemObj carries one item's display strings.
 */
using UnityEngine;
using Common;

public class PopupWindowConsume : MonoBehaviour
{
		public UILabel Title;
		public UISprite TipSprite;
		public GameObject Container;
		protected string TitleName;
		protected string StoreItemPrefab;
		protected string TipsName;
		protected BetterList<StoreItemObj>  ItemList;
		Vector3 firstPos = new Vector3 (-163, 100, 0);
		float offsetWidth = 160;
		float offsetHeight = 165;
		
		protected StoreItem.OnItemClick OnItemClick;
		protected  void Start ()
		{
	
		}
	
		void Update ()
		{
	
		}
		
		protected void SetData ()
		{
	
		}
		
		protected void Init ()
		{
				Title.text = TitleName;
				TipSprite.spriteName = TipsName;
				// Six items are always built, so ItemList must hold at least six entries.
				for (int i=0; i<6; i++) {
						GameObject GoBidOut = (GameObject)Instantiate(Resources.Load(StoreItemPrefab));
						GoBidOut.transform.parent = Container.transform;
						GoBidOut.transform.localScale = Vector3.one;
						// Three columns 160 apart, with rows 165 down from (-163, 100); e.g. i = 4
						// sits in column 1, row 1, at (-3, -65).
						GoBidOut.transform.localPosition = new Vector3 (firstPos.x + offsetWidth * (i % 3), firstPos.y - offsetHeight * (i / 3), 0);
						StoreItem storeItem = GoBidOut.GetComponent<StoreItem> ();
						storeItem.Img = ItemList[i].ImgName;
						storeItem.Num = ItemList[i].Num;
						storeItem.Money = ItemList[i].Money;
						storeItem.ItemID = ItemList[i].ItemId;
						// Every item shares the subclass's handler, which receives the item's
						// ItemID.
						storeItem.onItemClick = OnItemClick;
				}
	}
	
		protected void OnClose ()
		{
	
				GlobalUtils.DestroyGameObject (gameObject,true);
		}
	protected void DisplayBuyCupDialog(){
			new ConfirmDialogPopup () {
					Msg = "奖杯不足，是否购买?",
					OnOkClick = delegate() {
							// OK opens the cup exchange screen through NavigationPanel.
							NavigationPanel.Instance.DisplayCupExchange(null);
					}
	
			}.Open ();
	}
}

public class StoreItemObj
{
		public string ItemId;
		public string Num;
		public string Money;
		public string ImgName;

		public  StoreItemObj (string _Num, string _Money, string _ImgName, string _ItemId)
		{
				Num = _Num;
				Money = _Money;
				ImgName = _ImgName;
				ItemId = _ItemId;
		}
	
		public StoreItemObj ()
		{
		}
		
}
