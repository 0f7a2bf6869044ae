/*
 * Displays one ranking row from a RankUserObj and manages its PK buttons. CurrType must be set
 * before UserInfo, since assigning UserInfo refreshes labels and sprites at once and picks button
 * visibility by type. CanPk comes afterwards and changes buttons only for rows that are neither in
 * the top list nor the player's own. OnPkBtnClick forwards the row's user up the hierarchy as a
 * PkBtnClick message.
 */
using UnityEngine;
using DataObj;

public class RankItem : MonoBehaviour
{
	public UILabel LabelRank;
	public UITexture TexUserImg;
	public UISprite DriverImg;
	public UILabel LabelName;	
	public UILabel LabelScore;
	public UISprite CarImg;
	public UILabel LabelRepute;
	public UISprite Bg;
	public UIButton BtnPkAvalilable;
	public UIButton BtnPkNotAvalilable;
	public UILabel LabelPkNotAvailable;
	public string PlayerId;

	private RankUserObj _userInfo;
	private RankType _currType;
	private bool _canPk = false;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/// <summary>
	/// SendMessageUpwards calls PkBtnClick on components of this object and of each ancestor.
	/// </summary>
	private void OnPkBtnClick() {
		SendMessageUpwards("PkBtnClick", _userInfo);
	}


	public RankUserObj UserInfo {
		set{
			_userInfo = value;
			RefreshVal();
		}
	}

	public RankType CurrType {
		get {
			return _currType;
		}
		set {
			_currType = value;
		}
	}

	void RefreshVal()
	{
		this.LabelRank.text = this._userInfo.Sn.ToString();
		this.DriverImg.spriteName = GlobalUtils.GetDriverSpriteName(this._userInfo.DriverId, this._userInfo.CarId);
		this.CarImg.spriteName = this._userInfo.CarId;
		this.LabelName.text = this._userInfo.Name;
		this.LabelScore.text = this._userInfo.Score.ToString();
		this.LabelRepute.text = this._userInfo.Repute.ToString();
		// The player's own row gets the highlight background and the not-available label and shows
		// no PK button. Top-list rows show no PK button. Other rows start with the unavailable
		// button until CanPk changes it.
		bool highLight = (_userInfo.UserId == Common.GlobalData.Player._id);
		Bg.gameObject.SetActive(highLight);
		LabelPkNotAvailable.gameObject.SetActive(highLight);
		if (highLight || CurrType == RankType.RankScoreTop) {
			this.BtnPkAvalilable.gameObject.SetActive(false);
			this.BtnPkNotAvalilable.gameObject.SetActive(false);
		} else {
			this.BtnPkAvalilable.gameObject.SetActive(false);
			this.BtnPkNotAvalilable.gameObject.SetActive(true);
		}
	}

	public bool CanPk {
		get {
			return _canPk;
		}
		set {
			// Ignored for top-list rows and for the player's own row, so _canPk stays false there
			// and the buttons chosen by RefreshVal remain. UserInfo must be set first, since
			// _userInfo is read.
			if (CurrType == RankType.RankScoreTop) {
				return;
			}
			bool highLight = (_userInfo.UserId == Common.GlobalData.Player._id);
			if (highLight) {
				return;
			}
			
			_canPk = value;
			this.BtnPkAvalilable.gameObject.SetActive(_canPk);
			this.BtnPkNotAvalilable.gameObject.SetActive(!_canPk);
			_canPk = value;
		}
	}
}
