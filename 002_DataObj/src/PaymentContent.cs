/*
 * Builds the payment item list from config: the current platform picks an item array, and each
 * entry gets a clone of the hidden Item template. Each clone is registered as a tab in TabColl and
 * is given its entry, which draws its label. The first entry is then sent upward and selected as
 * the tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using fastJSON;

public class PaymentContent : MonoBehaviour
{
		public GameObject Item ;
		public TabButtonCollection TabColl;
	
		void Start ()
		{
				Item.SetActive(false);
				Init();

		}
	
		void Update ()
		{
	
		}
		
		private void Init()
		{
				IDictionary config = ConfigUtil.Instance.Config;
				// Both platform branches read from the StoreBuying.cup_android node; ChinaMobile
				// uses its "item" array and MM its "item_mm" array.
				IDictionary payment = config.GetValue<IDictionary>("StoreBuying").GetValue<IDictionary>("cup_android");
				IList	list = null;
				if(GlobalData.PLATFORM == GlobalData.PlatformType.PlatformChinaMobile)
				{
						list = payment.GetValue<IList>("item");
				}
				else if( GlobalData.PLATFORM == GlobalData.PlatformType.PlatformMM)
				{
						list = payment.GetValue<IList>("item_mm");
				}
				// Any other platform leaves list null, so no items or tabs are built.
				if(list == null){
						return;
				}
				TabColl.tabBtnList = new TabButton[list.Count];
				for (int i = 0; i < list.Count; i++) {
						GameObject GoItem   = (GameObject)Instantiate(Item);
						GoItem.transform.parent = this.transform;
						GoItem.transform.localPosition = Vector3.zero;
						GoItem.transform.localScale = Vector3.one;
						GoItem.SetActive(true);
						TabButton btn = GoItem.GetComponent<TabButton>();
						TabColl.tabBtnList[i] = btn;
						PaymentItem item = GoItem.GetComponent<PaymentItem>();
						item.PaymentInfo= list[i] as IDictionary; 
				}
				// Sends the first entry to OnItemClick handlers on this object and its ancestors,
				// such as WindowPayment.OnItemClick, so an entry is selected before any click.
				base.SendMessageUpwards("OnItemClick",list[0] as IDictionary);
				TabColl.Navigate(0);
				GetComponent<UIGrid>().repositionNow = true;
		}

}
