/*
 * Coin exchange window built on PopupWindowConsume: it fills six store items from the COIN-1 to
 * COIN-6 config entries. On a confirmed click it buys the item with cups through the remote
 * client. When the player lacks cups it offers the cup purchase dialog instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

/// <summary>
/// 兑换金币弹出页
/// </summary>
public class PopupWindowBuyCoin : PopupWindowConsume
{
		int MaxIdx = 6;
		Dictionary<string,object> config = Common.ConfigUtil.Instance.Config;
	void Start ()
	{
			// SetData must come first, because Init reads the title, prefab, tip sprite, click
			// handler and ItemList that it sets.
			SetData ();
			Init ();
	}
	void SetData(){
			TitleName = "兑换金币";
			StoreItemPrefab = "PopupWindow/StoreItem";
			TipsName = "CoinExchangeInfo";
			OnItemClick = OnCoinItemClick;
			InitItemInfo ();
	}
	private void OnCoinItemClick(string itemId){
			new ConfirmDialogPopup () {
					Msg = "您确定要兑换这组金币吗？",
					OnOkClick = delegate() {
							Debug.Log("buying the item: " + itemId);
							// Not having enough cups closes this window before the buy-cup
							// confirmation opens.
							if(!GlobalUtils.HasPlayerEnoughCupToBuy(itemId)){
									OnClose();
									DisplayBuyCupDialog();
							}else{
									Debug.Log("buying the item: " + itemId);
									Waiting.Display(UICamera.currentCamera.gameObject, Constants.FULL_SCREEN_VECTOR3);
									Common.RemoteClient.Instance.BuyItem(itemId,1, delegate (RemoteService.RemoteServiceResponseResult hander) {
												Waiting.RemoveAll();
												if(hander.IsSuccess){
															MessageBox.PopupMessage("购买成功!");
												}else{
														MessageBox.PopupMessage(hander.ErrorMessage);
												}
									
								});
							}
					}
	
			}.Open ();

	}
	void Update ()
	{
	}
	void InitItemInfo(){
				ItemList = new BetterList<StoreItemObj> ();
				for (int i=0; i<MaxIdx; i++) {
						StoreItemObj item = new StoreItemObj ();
					IDictionary coin_item = config.GetValue<IDictionary>("COIN-" + (i+1));
						item.Num = coin_item.GetValue<string>("num");
						// Money is "X" followed by the cash value, e.g. a cash of 20 gives "X20".
						item.Money = "X" + coin_item ["cash"];
						item.ImgName = coin_item.GetValue<string>("img");
						item.ItemId=coin_item.GetValue<string>("id");
								ItemList.Add (item);
				}
	}

}
