/*
 * Builds the store tabs. A tab name selects tyre, coin or cup content, and each first destroys the
 * items built before. Tyre and coin clone the hidden GoItem template once per entry in their
 * StoreBuying config list, pass each clone its dictionary and ask the UIGrid to reposition. The
 * cup tab builds no items and only shows the cup page. The config is looked up once and cached.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;

public class StoreContent : MonoBehaviour {
	public UILabel LabelTitle;
	public UILabel LabelInfo;
	public GameObject GoItem;
	public GameObject GoCupPage;

	IList<GameObject> itemList = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
		// The template stays inactive; only its clones are shown.
		this.GoItem.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void TabSelected(string tabName) {
		// Unknown tab names leave the content unchanged.
		switch(tabName) {
		case "1.Button": {
			ShowTyreContent();
			break;
		}
		case "2.Button": {
			ShowCoinContent();
			break;
		}
		case "3.Button": {
			ShowCupContent();
			break;
		}
		}
	}
	
	private IDictionary _storeConfig;
	private IDictionary StoreBuyingConfig {
		get {
			if(this._storeConfig == null) {
				this._storeConfig = ConfigUtil.Instance.Config.GetValue<IDictionary>("StoreBuying");
			}
			return this._storeConfig;
		}
	}
	
	private void Clear() {
		
		// Deactivated first because Destroy only takes effect at the end of the frame, so old
		// items disappear at once.
		foreach(GameObject go in this.itemList) {
			go.SetActive(false);
			Destroy(go);
		}
		this.itemList.Clear();
	}
	
	private void ShowTyreContent() {
		
		this.Clear();
		this.GoCupPage.SetActive(false);
		
		this.LabelTitle.text = "购买轮胎";
		IDictionary column = this.StoreBuyingConfig.GetValue<IDictionary>("tyre");
		this.LabelInfo.text = column.GetValue<string>("info");
		IList items = column.GetValue<IList>("item");
		// Each clone starts at the template's position; the grid's reposition flag then arranges
		// them.
		for(int i = 0; i < items.Count; i ++) {
			GameObject go = (GameObject)Instantiate(this.GoItem);
			go.transform.parent = this.transform;
			go.transform.localPosition = this.GoItem.transform.localPosition;
			go.transform.localScale = Vector3.one;
			go.SetActive(true);
			StoreBuyingItem buyItem = go.GetComponent<StoreBuyingItem>();
			buyItem.ItemInfo = items[i] as IDictionary;
			this.itemList.Add(go);
		}
		
		this.GetComponent<UIGrid>().repositionNow = true;
	}
	
	private void ShowCoinContent() {
		this.Clear();
		this.GoCupPage.SetActive(false);
		
		this.LabelTitle.text = "购买金币";
		IDictionary column = this.StoreBuyingConfig.GetValue<IDictionary>("coin");
		this.LabelInfo.text = column.GetValue<string>("info");
		IList items = column.GetValue<IList>("item");
		for(int i = 0; i < items.Count; i ++) {
			GameObject go = (GameObject)Instantiate(this.GoItem);
			go.transform.parent = this.transform;
			go.transform.localPosition = this.GoItem.transform.localPosition;
			go.transform.localScale = Vector3.one;
			go.SetActive(true);
			StoreBuyingItem buyItem = go.GetComponent<StoreBuyingItem>();
			buyItem.ItemInfo = items[i] as IDictionary;
			this.itemList.Add(go);
		}
		
		this.GetComponent<UIGrid>().repositionNow = true;
	}
	
	private void ShowCupContent() {
		// No items are built here; only the title, info text and cup page change.
		this.Clear();
		
		this.LabelTitle.text = "购买奖杯";
		IDictionary column = this.StoreBuyingConfig.GetValue<IDictionary>("cup_android");
		this.LabelInfo.text = column.GetValue<string>("info");
		
		this.GoCupPage.SetActive(true);
	}
	
}
