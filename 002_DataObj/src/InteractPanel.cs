using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

/// <summary>
/// Same layout as GiftExchangePanel but reads BONUS-2 and starts at x -250; like it, it receives
/// RefreshBonus from its GiftComp children.
/// </summary>
public class InteractPanel : MonoBehaviour
{

    public UILabel LabelCurrInfo;

    private IList<object> list;

    private Vector3 origentPos = new Vector3(-250, -118, 0);

    private int offX = 165;
    // Use this for initialization
    void Start()
    {
        IDictionary dic = Common.ConfigUtil.Instance.Config.GetValue<IDictionary>("BONUS-2");
        list = dic.GetValue<IList<object>>("items");

        InitVal();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void InitVal()
    {
        RefreshBonus();

        for (int i = 0; i < list.Count; i++)
        {
            GameObject giftitem = Instantiate(Resources.Load("Interaction/GiftComp")) as GameObject;
            giftitem.transform.parent = transform;
            giftitem.transform.localScale = Vector3.one;
            giftitem.transform.localPosition = new Vector3(origentPos.x + i * offX, origentPos.y, origentPos.z);
            GiftComp gift = giftitem.GetComponent<GiftComp>();
            gift.GiftInfo = (IDictionary)list[i];
        }
    }

    private void RefreshBonus()
    {
        LabelCurrInfo.text = string.Format("当前累计积分为: {0}", Common.GlobalData.Player.SnsPoint);
    }
}
