using UnityEngine;

/// <summary>
/// One upgrade row. setValue writes the current and next values with a unit suffix plus the coin
/// cost, and SetMaxLevel switches between two panes.
/// </summary>
public class UpgradeContent : MonoBehaviour {

    public UILabel _coinNum;
    public UILabel _valueFrom;
    public UILabel _valueTo;
    public GameObject canUpgradePane;
    public GameObject cannotUpgradePane;


	// Use this for initialization
	void Start () {
        
     }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setValue(float valueFrom,float valueTo,int coinNum,string suffix)
    {
        this._valueFrom.text = valueFrom.ToString() + suffix;
        this._valueTo.text = valueTo.ToString() + suffix;
        this._coinNum.text = coinNum.ToString();
    }

    public void SetMaxLevel(bool isMax)
    {
        // True shows canUpgradePane and false shows cannotUpgradePane; UpgradePanel passes whether
        // the next value is positive.
        if(isMax)
        {
            NGUITools.SetActive(canUpgradePane, true);
            NGUITools.SetActive(cannotUpgradePane, false);
        }
        else
        {
            NGUITools.SetActive(canUpgradePane, false);
            NGUITools.SetActive(cannotUpgradePane, true);
        }
    }
}
