/*
 * Drives a betting control's visibility from a race status: setting CurrStatus switches the whole
 * object, the value picker, the enabled or disabled bet button and one of two line graphics. Awake
 * fills the picker with four fixed coin amounts. BetValue reads and writes the picker's current
 * value directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BetComp : MonoBehaviour {
	public UIButton BtnBet;
	public UIButton BtnBetDisabled;
	public SwitchValueComponent ValueComp;
	public GameObject LineType1;
	public GameObject LineType2;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Awake() {
		// Runs in Awake, so the picker already holds 500, 2000, 5000 and 10000 before this
		// component's Start.
		this.ValueComp.SetValues(this.GetBetCoinList());
	}
	
	public enum BetStatus {
		NotStart = 0,
		WaitBet,
		AlreadyBet,
		OnRace,
		WaitingReward,
		NotAvailable,
		OtherTrackOnRace,
	}
	
	/// <summary>
	/// Write-only: the status is not stored. AlreadyBet, OnRace and WaitingReward only deactivate
	/// the object. NotStart and NotAvailable give the same locked layout. WaitBet is the only
	/// status that makes the picker available and shows the live bet button.
	/// </summary>
	public BetStatus CurrStatus {
		set {
			switch(value) {
			case BetStatus.NotStart: {
				this.gameObject.SetActive(true);
				this.ValueComp.Available = false;
				this.ValueComp.gameObject.SetActive(true);
				this.BtnBet.gameObject.SetActive(false);
				this.BtnBetDisabled.gameObject.SetActive(true);
				this.LineType1.SetActive(true);
				this.LineType2.SetActive(false);
				break;
			}
			case BetStatus.WaitBet: {
				this.gameObject.SetActive(true);
				this.ValueComp.Available = true;
				this.ValueComp.gameObject.SetActive(true);
				this.BtnBet.gameObject.SetActive(true);
				this.BtnBetDisabled.gameObject.SetActive(false);
				this.LineType1.SetActive(true);
				this.LineType2.SetActive(false);
				break;
			}
			case BetStatus.AlreadyBet: {
				this.gameObject.SetActive(false);
				break;
			}
			case BetStatus.NotAvailable: {
				this.gameObject.SetActive(true);
				this.ValueComp.Available = false;
				this.ValueComp.gameObject.SetActive(true);
				this.BtnBet.gameObject.SetActive(false);
				this.BtnBetDisabled.gameObject.SetActive(true);
				this.LineType1.SetActive(true);
				this.LineType2.SetActive(false);
				break;
			}
			case BetStatus.OnRace: {
				this.gameObject.SetActive(false);
				break;
			}
			case BetStatus.WaitingReward: {
				this.gameObject.SetActive(false);
				break;
			}
			case BetStatus.OtherTrackOnRace: {
				this.gameObject.SetActive(true);
				this.ValueComp.Available = false;
				// Only this case hides the value picker; the statuses that show the control show
				// it again.
				this.ValueComp.gameObject.SetActive(false);
				this.BtnBet.gameObject.SetActive(false);
				this.BtnBetDisabled.gameObject.SetActive(true);
				
				// Switches to the second line graphic, which no other status shows.
				this.LineType1.SetActive(false);
				this.LineType2.SetActive(true);
				break;
			}
			}
		}
	}
	
	public int BetValue {
		get {
			return this.ValueComp.CurrValue;
		}
		set {
			this.ValueComp.CurrValue = value;
		}
	}
	
	/// <summary>
	/// Builds a new list on each call, in ascending order.
	/// </summary>
	private IList<int> GetBetCoinList() {
		IList<int> list = new List<int>();
		list.Add(500);
		list.Add(2000);
		list.Add(5000);
		list.Add(10000);
		
		return list;
	}
}
