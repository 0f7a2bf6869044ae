/*
 * Shows or hides the send-gift button once, at start, based on the boolean "exchangeCup" entry in
 * the player's system configuration; a missing configuration or key hides the button.
 */
using System;
using UnityEngine;
using Common;

public class Page1Handler : MonoBehaviour
{
    public Transform BtnRacingNavigate;
    public Transform BtnSendGift;
    // Use this for initialization
    void Start()
    {
        RefreshVal();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void RefreshVal()
    {
        bool bl = false;
        if (GlobalData.Player.SystemConf != null && GlobalData.Player.SystemConf.Contains("exchangeCup"))
        {
            bl = GlobalData.Player.SystemConf.GetValue<bool>("exchangeCup");
        }
        if (bl)
        {
            BtnSendGift.gameObject.SetActive(true);
        }
        else
        {
            BtnSendGift.gameObject.SetActive(false);
        }
    }
}
