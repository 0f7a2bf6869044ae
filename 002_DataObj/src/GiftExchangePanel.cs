/*
 * Builds a horizontal row of gift items from the "items" list of the BONUS-1 config entry and
 * shows the player's current points. Start loads the list and then InitVal lays it out.
 * RefreshBonus is also reached by name from child GiftComp objects after an exchange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

public class GiftExchangePanel : MonoBehaviour
{
    public UILabel LabelCurrInviteNum;

    public UILabel LabelCurrBonus;

    private IList<object> list;

    private Vector3 origentPos = new Vector3(-175, -118, 0);

    private int offX = 165;
    // Use this for initialization
    void Start()
    {
        IDictionary dic = Common.ConfigUtil.Instance.Config.GetValue<IDictionary>("BONUS-1");
        list = dic.GetValue<IList<object>>("items");

        InitVal();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void InitVal()
    {
        LabelCurrInviteNum.text = string.Format("当前邀请成功人数: {0}位", 0);
        RefreshBonus();

        for (int i = 0; i < list.Count; i++ )
        {
            GameObject giftitem = Instantiate(Resources.Load("Interaction/GiftComp")) as GameObject;
            giftitem.transform.parent = transform;
            giftitem.transform.localScale = Vector3.one;
            // Items step right by offX from origentPos: item 0 sits at x -175, item 1 at -10 and
            // item 2 at 155.
            giftitem.transform.localPosition = new Vector3(origentPos.x + i * offX, origentPos.y, origentPos.z);
            GiftComp gift = giftitem.GetComponent<GiftComp>();
            gift.GiftInfo = (IDictionary)list[i];
        }
    }

    private void RefreshBonus()
    {
        LabelCurrBonus.text = string.Format("当前积分为: {0}分", Common.GlobalData.Player.SnsPoint);
    }
}
