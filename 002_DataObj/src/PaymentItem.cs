/*
 * Displays one payment entry's quantity and reports the entry upward when clicked.
 */
using Common;
using UnityEngine;
using System.Collections;
using fastJSON;

public class PaymentItem : MonoBehaviour
{
		public UILabel LabelNum;
		private IDictionary _paymentInfo;
	
		void Start ()
		{
		}
	
		void Update ()
		{
	
		}
		
		public IDictionary PaymentInfo{
				get{
						return _paymentInfo;
				}
				set{
						_paymentInfo = value;
						// Assigning the dictionary redraws the label, e.g. a "num" of 50 shows
						// "x50".
						RefreshVal();
				}
		}
		private void RefreshVal()
		{
				int num = PaymentInfo.GetValue<int>("num");
				LabelNum.text = "x" + num;
		}
		
		private void OnClick()
		{
				base.SendMessageUpwards("OnItemClick",PaymentInfo);
		}
}
