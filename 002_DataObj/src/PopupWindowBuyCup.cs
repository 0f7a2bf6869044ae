/*
 * Cup purchase window built on PopupWindowConsume. Its items come from the StoreBuying.cup_ios
 * config node, and a confirmed click runs a payment through the gateway type of
 * GlobalData.PLATFORM; the result is shown as a message. It repeats PaymentHandler's platform
 * switch, but passes the player id to most gateways and has no completion callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using Payment;
using fastJSON;

/// <summary>
/// 兑换奖杯弹出页
/// </summary>
public class PopupWindowBuyCup : PopupWindowConsume
{
		public UILabel LabelTips;
		/// <summary>
		/// This field initializer reads the StoreBuying node when the component is created, so the
		/// config must be loaded by then.
		/// </summary>
		private readonly IDictionary config = ConfigUtil.Instance.Config.GetValue<IDictionary>("StoreBuying");
		private string playerId = null;	
		
		int MaxIdx = 6;

		void Start ()
		{
				SetData ();
				Init ();
		}
		
		void SetData ()
		{
				TitleName = "兑换奖杯";
				StoreItemPrefab = "PopupWindow/StoreItem_Cup";
				TipsName = "BlueBtnBG";
				OnItemClick = OnCupItemClick;
				InitItemInfo ();
		}

		public string PlayerId {
				get {
						// Falls back to GlobalData.Player._id when no id or an empty one was set,
						// and keeps that value for later reads.
						if (string.IsNullOrEmpty(playerId)) {
								playerId = GlobalData.Player._id;
						}
						return playerId;
				}
				set {
			playerId = value;
				}
		}
		
		private void OnCupItemClick (string itemId)
		{
				ConfirmDialogPopup dialog = new ConfirmDialogPopup () {
						Msg = "您确定要购买这组奖杯吗？",
						OnOkClick = delegate() {
								Debug.Log("buying the item: " + itemId);
								ConfirmToPay (itemId);
						}
				};

				dialog.Open ();
		}

		
		private void ConfirmToPay (string _itemId)
		{
				// PlayerId goes to every gateway except Platform91, and PlatformPP only shows a
				// notice. The waiting indicator is shown only for Default, AppStore, ChinaMobile
				// and Tongbu.
				switch (GlobalData.PLATFORM) {
				case GlobalData.PlatformType.PlatformPP:
						MessageBox.PopupMessage ("支付功能未开放，敬请期待!");
						break;
				case GlobalData.PlatformType.Default:
						Waiting.Display ();
						PaymentGateway.Payment (PaymentType.Alipay, _itemId.ToString (), PaymentResultHandler, PlayerId);
						break;
				case GlobalData.PlatformType.Platform91:
						PaymentGateway.Payment (PaymentType.Sns91, _itemId, PaymentResultHandler);
						break;
				case GlobalData.PlatformType.PlatformAppStore:
						Debug.Log ("_item id is: " + _itemId);
						Waiting.Display ();
						PaymentGateway.Payment (PaymentType.AppStore, _itemId, PaymentResultHandler, PlayerId);
						break;
				case GlobalData.PlatformType.PlatformChinaMobile:
						Waiting.Display ();
						PaymentGateway.Payment (PaymentType.CmGame, _itemId, PaymentResultHandler, PlayerId);
						break;
						
				case GlobalData.PlatformType.PlatformTongbu:
						Waiting.Display ();
						PaymentGateway.Payment (PaymentType.Tongbu, _itemId, PaymentResultHandler, PlayerId);
						break;
				case GlobalData.PlatformType.PlatformQihoo360:
						PaymentGateway.Payment (PaymentType.Qihoo360, _itemId, PaymentResultHandler, PlayerId);
						break;
				case GlobalData.PlatformType.PlatformMM:
						PaymentGateway.Payment (PaymentType.MmGame, _itemId, PaymentResultHandler, PlayerId);
						break;
				}
		}
		
		private void PaymentResultHandler (PaymentResult result)
		{
				// Removes the waiting indicator whether or not this platform showed it.
				Waiting.RemoveAll ();
				if (result.Result == PaymentResultCode.Success) {
						MessageBox.PopupMessage ("支付成功!");
						Debug.Log ("支付成功");
				} else {
						MessageBox.PopupMessage (result.ErrorMessage);
						Debug.Log ("支付失败: " + result.ErrorMessage);
				}
		}
		void Update ()
		{
		}
		
		void InitItemInfo ()
		{
				IDictionary cup_item = this.config.GetValue<IDictionary>("cup_ios");
				ItemList = new BetterList<StoreItemObj> ();
				for (int i=0; i<MaxIdx; i++) {
						StoreItemObj item = new StoreItemObj ();
						
						// Keys run from CASH-1 to CASH-6; e.g. i = 2 reads CASH-3, where a money
						// of 6 becomes "6￥" and a num of 60 becomes "X60".
						IDictionary cupSubItem = cup_item.GetValue<IDictionary> ("CASH-" + (i + 1));
						item.Num = "X" + cupSubItem.GetValue<string> ("num");
						item.Money = cupSubItem.GetValue<string> ("money") + "￥";
						item.ImgName = cupSubItem.GetValue<string> ("img");
						item.ItemId = cupSubItem.GetValue<string> ("id");
						ItemList.Add (item);
				}
				// The node's info text fills the tips label.
				string payment_info = cup_item.GetValue<string> ("info");
				LabelTips.text = payment_info;
		}
}
