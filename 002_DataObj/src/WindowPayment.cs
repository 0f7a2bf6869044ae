/*
 * Payment window. Selecting an entry through OnItemClick, as sent by PaymentItem or
 * PaymentContent, stores it and shows its price. The pay button sends the entry's id to a new
 * PaymentHandler. The payment type and service phone text appear only on the ChinaMobile platform.
 */
using UnityEngine;
using System.Collections;
using Common;
using Payment;
using fastJSON;

public class WindowPayment : MonoBehaviour
{
	public UILabel LabelMoney;
		public UILabel LabelPaymentType;
		public UILabel LabelContactTel;
		private IDictionary _itemDict = null;

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start ()
		{
				InitVal ();
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update ()
		{

		}

		private void InitVal ()
		{
				IDictionary config = ConfigUtil.Instance.Config;
				if(GlobalData.PLATFORM == GlobalData.PlatformType.PlatformChinaMobile){
						// Both values come from config: StoreBuying.cup_android.cmPaymentType and
						// contact.tel.
						string payType = config.GetValue<IDictionary>("StoreBuying").GetValue<IDictionary>("cup_android").GetValue<string>("cmPaymentType");
						LabelPaymentType.text = payType;
						IDictionary contact = config.GetValue<IDictionary>("contact");
						LabelContactTel.text = "客服电话:"+contact.GetValue<string>("tel");
				}else{
						LabelPaymentType.text = string.Empty;
						LabelContactTel.text = string.Empty;
				}
	}


		/// <summary>
		/// 付款按钮点击事件处理
		/// </summary>
		private void OnPaymentBtnClick ()
		{
				// No entry has been selected yet, so the click does nothing.
				if (_itemDict == null) {
						
						return;
				}
				string pId =_itemDict.GetValue<string> ("id");
				Debug.Log("p id is:  " + pId);
				PaymentHandler paymentHandler = new PaymentHandler ();
				// The callback is empty; PaymentHandler still shows the result message itself.
				paymentHandler.ConfirmToPay (pId,delegate(PaymentResult result) {
						
				});
		}

		private void OnItemClick (IDictionary itemDict)
		{
				_itemDict = itemDict;
				// Read as a float, so a money of 6 shows as "6".
				float money =itemDict.GetValue<float>("money");
				LabelMoney.text = money.ToString ();
		}
	
	private void OnClose ()
	{
		
		GlobalUtils.DestroyGameObject (gameObject, true);
	}
		
	
}
