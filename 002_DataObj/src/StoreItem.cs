/*
 * Store cell whose write-only properties set its count, price and sprite. A click passes ItemID to
 * onItemClick, which must be assigned before the first click.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour {
	public string ItemID;
	public UILabel NumLabel;
	public UILabel MoneyLabel;
	public UISprite ImgSprite;
	
	public OnItemClick onItemClick;
	public delegate void OnItemClick(string itemId);
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public string Num {
		set {
			this.NumLabel.text = value;
		}
	}
	
	public string Money {
		set {
			this.MoneyLabel.text = value;
		}
	}
	
	public string Img {
		set {
			this.ImgSprite.spriteName = value;
		}
	}
	
	public void OnClick () {
		this.onItemClick(this.ItemID);
	}
}
