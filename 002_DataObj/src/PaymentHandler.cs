/*
 * Starts a payment for an item id through the gateway type that matches GlobalData.PLATFORM and
 * routes the result back. The caller's callback runs first, then a success or error message box is
 * shown. The callback is held in a field, so one instance tracks one pending payment.
 */
using UnityEngine;
using Common;
using Payment;

public class PaymentHandler {

		public delegate void OnFinished(PaymentResult result);

		private OnFinished _onFinished;

		public void ConfirmToPay (string _itemId, OnFinished onFinished)
		{
				// Stored before the switch because the gateway reports later through
				// PaymentResultHandler; a second call on the same instance replaces it.
				_onFinished = onFinished;
				switch (GlobalData.PLATFORM) {
				// PlatformPP only shows a notice; no payment starts and onFinished is not invoked.
				case GlobalData.PlatformType.PlatformPP:
						MessageBox.PopupMessage ("支付功能未开放，敬请期待!");
						break;
				case GlobalData.PlatformType.Default:
						Waiting.Display ();
						PaymentGateway.Payment (PaymentType.Alipay, _itemId.ToString (), PaymentResultHandler);
						break;
				case GlobalData.PlatformType.Platform91:
						PaymentGateway.Payment (PaymentType.Sns91, _itemId, PaymentResultHandler);
						break;
				case GlobalData.PlatformType.PlatformAppStore:
						Debug.Log ("_item id is: " + _itemId);
						Waiting.Display ();
						PaymentGateway.Payment (PaymentType.AppStore, _itemId, PaymentResultHandler);
						break;
				case GlobalData.PlatformType.PlatformChinaMobile:
						Waiting.Display ();
						PaymentGateway.Payment (PaymentType.CmGame, _itemId, PaymentResultHandler);
						break;

				case GlobalData.PlatformType.PlatformTongbu:
						Waiting.Display ();
						PaymentGateway.Payment (PaymentType.Tongbu, _itemId, PaymentResultHandler);
						break;
				case GlobalData.PlatformType.PlatformQihoo360:
						PaymentGateway.Payment (PaymentType.Qihoo360, _itemId, PaymentResultHandler);
						break;
				case GlobalData.PlatformType.PlatformMM:
						PaymentGateway.Payment (PaymentType.MmGame, _itemId, PaymentResultHandler);
						break;
				}
		}

		private void PaymentResultHandler (PaymentResult result)
		{
				// Clears any waiting indicator, including on platforms whose case did not display
				// one.
				Waiting.RemoveAll ();
				if (_onFinished != null) {
						_onFinished (result);
				}
				if (result.Result == PaymentResultCode.Success) {
						MessageBox.PopupMessage ("支付成功!");
						Debug.Log ("支付成功");
				} else {
						MessageBox.PopupMessage (result.ErrorMessage);
						Debug.Log ("支付失败: " + result.ErrorMessage);
				}
		}
}
