/*
 * Unlock button display: MoneyType picks which currency icon shows, and MoneyValue sets the amount
 * text.
 */
using UnityEngine;

public class UnlockCarBtn : MonoBehaviour {
    public UISprite CoinIcon;
    public UISprite CashIcon;
    public UILabel MoneyNum;
    public string MoneyType
    {
        set
        {
            // Only the exact string "cash" shows the cash icon; any other value shows the coin
            // icon.
            if (value.Equals("cash"))
            {
                NGUITools.SetActive(CoinIcon.gameObject, false);
                NGUITools.SetActive(CashIcon.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(CoinIcon.gameObject, true);
                NGUITools.SetActive(CashIcon.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Write-only; the number is shown as plain text.
    /// </summary>
    public int MoneyValue
    {
        set
        {
            MoneyNum.text = value.ToString();
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
