/*
 * Tyre shop popup built on PopupWindowConsume. Start first sets the title, item prefab, tips key,
 * click handler and six item records from config, then calls the base Init and shows the window. A
 * clicked item asks for confirmation and checks the player's cups. It then either buys one unit on
 * the server or closes and offers to buy cups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using RemoteService;
using DataObj;

public class PopupWindowTyre : PopupWindowConsume {

	private Dictionary<string, object>   config = ConfigUtil.Instance.Config;	
	
	private int MaxIdx = 6;
	
	// Use this for initialization
	new void Start () {
		SetData();
		Init();
		GlobalUtils.DisplayGameObject(gameObject);
	}
	
	private void SetData() {
		this.TitleName = "购买轮胎";		
		this.StoreItemPrefab = "PopupWindow/StoreItem";
		this.TipsName = "TyreExchangeInfo";	
		this.OnItemClick = OnTyreItemClick;
		this.InitItemInfo();
	}
	
	private void OnTyreItemClick(string itemId) {
		Debug.Log("finially clicked, the id is: " + itemId);
		
		new ConfirmDialogPopup() {
			Msg = "你确定要购买这组轮胎吗？",
			OnOkClick = () =>{					
					//先查看自己还有多少奖杯
					if(GlobalUtils.HasPlayerEnoughCupToBuy(itemId)){
					Debug.Log("buying the item: " + itemId);
					//调服务端购买物品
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
				
					}else {
					// Closes this popup before the cup-buying prompt opens.
					OnClose();	
					DisplayBuyCupDialog();
					}
				}
			}.Open();
	}
	
	private void InitItemInfo() {
		this.ItemList = new BetterList<StoreItemObj>();
		for(int i = 0; i < this.MaxIdx; i ++) {
			StoreItemObj item = new StoreItemObj();
			// Keys run TYRE-1 through TYRE-6 for MaxIdx 6. Cash is read raw and prefixed with X,
			// so a cash of 30 shows as X30.
			IDictionary info = IDictionaryExtention.GetValue<IDictionary>(config, "TYRE-" + (i + 1));
			item.Num = IDictionaryExtention.GetValue<string>(info, "num");
			item.Money = "X" + info["cash"];
			item.ImgName = IDictionaryExtention.GetValue<string>(info, "img");	
			item.ItemId = IDictionaryExtention.GetValue<string>(info, "id");		
			this.ItemList.Add(item);
		}
	}
}
