using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using System;

/// <summary>
/// Store page with a grid of item buttons and one detail area. Start builds the buttons from
/// ItemConfig.STORE_ITEMS, caches the detail widgets and then selects the refine-oil item. Clicking
/// an item fills the detail widgets and moves a highlight behind it. Buying sends the selected id
/// to the server and refreshes every button's count.
/// </summary>
public class ToolsPanel : MonoBehaviour
{
	public GameObject OperationPanel;
	
	private UILabel itemNameLabel;
	private UILabel itemDescLabel;
	private UISprite itemImgSprite;
	private UIButton itemBtn;
	private UILabel itemPriceLabel;
	
	/// <summary>
	/// Spacing between grid cells, used for both columns and rows.
	/// </summary>
	private float offset = 170; 
	/// <summary>
	/// Local position of the first cell; later columns move right and later rows move down from
	/// here.
	/// </summary>
	private Vector3 original = new Vector3(-372, 135, 0);
	
	/// <summary>
	/// Maps each item id to its button so that selection and the count refresh can find it.
	/// </summary>
	private IDictionary<string, GameObject> itemsTable = new Dictionary<string, GameObject>();
	
	private string currSelectedItemId;
	private GameObject currBgGo;
	private Vector3 selectedBGScale = new Vector3(180, 180, 0);
	
	void Start()
	{
		UserGuide.DoGuide("storePage");
		// Order matters: OnItemClicked needs itemsTable from Init and the widgets from
		// initOperationPanelComp.
		Init();
		initOperationPanelComp();
		OnItemClicked(ItemConfig.ITEM_ID_REFINE_OIL);
	}
	
	private void initOperationPanelComp()
	{
		// These paths are relative to OperationPanel, and the price label sits under the buy
		// button.
		itemNameLabel = OperationPanel.transform.FindChild("offset/ToolsName").gameObject.GetComponent<UILabel>();
		itemDescLabel = OperationPanel.transform.FindChild("offset/ToolsDesc").gameObject.GetComponent<UILabel>();
		itemImgSprite = OperationPanel.transform.FindChild("offset/imgSprite").gameObject.GetComponent<UISprite>();
		itemBtn = OperationPanel.transform.FindChild("offset/BuyBtn").gameObject.GetComponent<UIButton>();
		itemPriceLabel = itemBtn.transform.FindChild("CoinNum").gameObject.GetComponent<UILabel>();
	}

    void Update()
    {
    }
	
	private void Init(){
		for(int i = 0; i < ItemConfig.STORE_ITEMS.Count; i ++){
			GameObject itemGameObject = Instantiate(Resources.Load("Store/ToolsInfoBtn")) as GameObject;
			itemGameObject.transform.parent = gameObject.transform;
			itemGameObject.transform.localScale = Vector3.one;
			// Three buttons per row, so index 4 gives column 1 and row 1, with x = -372 + 170 =
			// -202 and y = 135 - 170 = -35.
			itemGameObject.transform.localPosition = new Vector3(original.x + i % 3 * offset, original.y - i / 3 * offset, 0);
			ToolsInfoBtn itemInfoBtn = itemGameObject.GetComponent<ToolsInfoBtn>();
			string itemId = ItemConfig.STORE_ITEMS[i];
			itemInfoBtn.ItemId = itemId;
			itemInfoBtn.Name = ItemConfig.ITEMS_NAME[itemId];
			itemInfoBtn.Desc = ItemConfig.ITEMS_DESC[itemId];
			itemInfoBtn.Img = ItemConfig.ITEMS_IMGNAME[itemId];
			itemInfoBtn.Num = GlobalUtils.GetPackageItemNum(itemId);
			itemsTable.Add(itemId, itemGameObject);
		}
	}
	
	private void AddSelectedBg(string itemId){
		// Clicking the already selected item keeps its highlight as it is.
		if( currSelectedItemId != null && currSelectedItemId.Equals(itemId) ){
			return;
		}
		Destroy(currBgGo);
		// The id must be a key in itemsTable, or the dictionary lookup throws.
		GameObject go = itemsTable[itemId];
		GameObject blueBgGo = Instantiate(Resources.Load("Store/SelectedBGPrefab")) as GameObject;
		blueBgGo.transform.parent = gameObject.transform;
		blueBgGo.transform.localScale = selectedBGScale;
		blueBgGo.transform.localPosition = go.transform.localPosition;
		blueBgGo.GetComponent<UISprite>().depth = 10;
		currSelectedItemId = itemId;
		currBgGo = blueBgGo;
	}
	
	private void OnItemClicked(string itemId){
		itemNameLabel.text = ItemConfig.ITEMS_NAME[itemId];
		itemDescLabel.text = ItemConfig.ITEMS_DESC[itemId];
		itemImgSprite.spriteName = ItemConfig.ITEMS_IMGNAME[itemId];
		int price = ItemConfig.ITEMS_PRICE[itemId];
		// A price of zero or less shows a buy caption instead of a number.
		if (price > 0){
			itemPriceLabel.text = price.ToString();
		}
		else {
			itemPriceLabel.text = "购买";
		}
		AddSelectedBg(itemId);
		
		// The coin and cup exchange items also open their exchange pages.
		if( ItemConfig.ITEM_ID_COINEXCHANGE.Equals(itemId) )
		{
			NavigationPanel.Instance.DisplayCoinExchange();
		}
		else if( ItemConfig.ITEM_ID_CUPEXCHANGE.Equals(itemId) )
		{
			NavigationPanel.Instance.DisplayCupExchange(null);
		}
	}
	
	public void OnBuyBtnClicked(){
		Debug.Log("buying the item: " + this.currSelectedItemId);
		// Buys one unit of whichever item was last selected.
		RemoteClient.Instance.BuyItem(currSelectedItemId, 1, OnBuyFinished);
		Waiting.Display(UICamera.currentCamera.gameObject, Constants.FULL_SCREEN_VECTOR3);
	}
	
	private void OnBuyFinished(RemoteService.RemoteServiceResponseResult result)
	{
		Debug.Log("this is OnBuyFinished");
		Waiting.RemoveAll();
		if(result.IsSuccess){
			MessageBox.PopupMessage("购买成功!");
			RefreshItemNum();
		}
		else {
			MessageBox.PopupMessage(result.ErrorMessage);
		}
	}
	
	private void RefreshItemNum(){
		// Every button's count is re-read, not just the one that was bought.
		foreach( GameObject itemInfoGo in itemsTable.Values ){
			ToolsInfoBtn itemInfoBtn = itemInfoGo.GetComponent<ToolsInfoBtn>();
			string itemId = itemInfoBtn.ItemId;
			itemInfoBtn.Num = GlobalUtils.GetPackageItemNum(itemId);
		}
	}
}
