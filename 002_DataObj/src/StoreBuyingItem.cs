/*
 * One store entry driven by a config dictionary. Assigning ItemInfo fills the image, count, price
 * and discount labels. A click asks for confirmation, then compares the price with the player's
 * cash. It either buys one unit on the server or offers to go to the cup tab.
 */
using UnityEngine;
using System.Collections;
using RemoteService;
using Common;
using System.Collections.Generic;

public class StoreBuyingItem : MonoBehaviour {
	public UISprite ItemImg;
	public UILabel LabelNum;
	public UILabel LabelPrice;
	public UILabel LabelDiscount;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private IDictionary _itemInfo;
	public IDictionary ItemInfo {
		get {
			return this._itemInfo;
		}
		set {
			this._itemInfo = value;
			this.RefreshVal();
		}
	}
	
	void RefreshVal() {
		this.ItemImg.spriteName = this.ItemInfo.GetValue<string>("img");
		this.LabelNum.text = this.ItemInfo.GetValue<string>("num");
		this.LabelPrice.text = "x" + this.ItemInfo.GetValue<int>("cash");
		this.LabelDiscount.text = this.ItemInfo.GetValue<string>("discount");
	}
	
	void OnClick() {
		
		ConfirmDialogPopup popup = new ConfirmDialogPopup();
		
		string title = this.ItemInfo.GetValue<string>("name");
		int needCash = this.ItemInfo.GetValue<int>("cash");
		popup.Msg = string.Format("你确定要{0}吗？", title);
		popup.OnOkClick = delegate() {
			// With a price of 500 and cash of 499, the cup prompt opens instead of the purchase.
			if(GlobalData.Player.cash < needCash) {
				DisplayBuyCupDialog();
			}
			else {
				string itemId = this.ItemInfo.GetValue<string>("id");
				
				Waiting.Display(UICamera.currentCamera.gameObject, Constants.FULL_SCREEN_VECTOR3);
				
				RemoteClient.Instance.BuyItem(itemId, 1, delegate(RemoteServiceResponseResult hander) {
					
					Waiting.RemoveAll();
					if(hander.IsSuccess) {
						MessageBox.PopupMessage("购买成功!");
						NavigationPanel.Instance.RefreshTyreInfo();
					}
					else {
						MessageBox.PopupMessage(hander.ErrorMessage);
					}
				});
			}
			
		};
		
		popup.Open();
	}
	
	protected void DisplayBuyCupDialog() {
		new ConfirmDialogPopup() {
			Msg = "奖杯不足，是否购买?",
			OnOkClick = delegate() {
				// Relies on an ancestor with a NavigateToIdx method. With none, SendMessageUpwards
				// under its default options logs an error.
				SendMessageUpwards("NavigateToIdx", 2);
			}
		}.Open();
	}
}
