/*
 * Switches an information page between a system-message tab and a PK-message tab, and shows a
 * count badge for each. Awake hides the PK tab before the first frame, so the system tab is the
 * default. Start runs the page guide and fills the badges from the global gift and PK lists.
 * TabSelected receives a button name and toggles both panels and their tip objects.
 */
using UnityEngine;
using Common;

public class InformationPage : MonoBehaviour
{
    public GameObject SysInfoTipsGo;
    public GameObject PkInfoTipsGo;
    public SysInformationPanel SysInfoPanel;
    public PkInformationPanel PkInfoPanel;
    public TipMsgComponent SysNumTips;
    public TipMsgComponent PkNumTips;

    private string TabNameSysInfo = "ButtonSysInfo";
    private string TabNamePkInfo = "ButtonPkInfo";

    // Use this for initialization
    void Start()
    {
        UserGuide.DoGuide("infoPage");

        RefreshNumTip();
    }

    void Awake()
    {
        PkInfoTipsGo.SetActive(false);
        PkInfoPanel.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Also reached by name from gift rows after a gift is handled, so the badges follow the
    /// shrinking lists.
    /// </summary>
    private void RefreshNumTip()
    {
        // The system badge counts entries in the global gift list; a count of zero hides the badge
        // instead of showing 0.
        int sysNum = GlobalData.GiftList.Count;
        if (sysNum > 0)
        {
            SysNumTips.gameObject.SetActive(true);
            SysNumTips.Msg = sysNum.ToString();
        }
        else
        {
            SysNumTips.gameObject.SetActive(false);
        }

        int pkNum = GlobalData.PkInfoList.Count;
        if (pkNum > 0)
        {
            PkNumTips.gameObject.SetActive(true);
            PkNumTips.Msg = pkNum.ToString();
        }
        else
        {
            PkNumTips.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Names other than the two tab button names leave the current tab unchanged.
    /// </summary>
    private void TabSelected(string tabName)
    {
        if (tabName == TabNamePkInfo)
        {
            SysInfoTipsGo.SetActive(false);
            SysInfoPanel.gameObject.SetActive(false);

            PkInfoTipsGo.SetActive(true);
            PkInfoPanel.gameObject.SetActive(true);
        }
        else if (tabName == TabNameSysInfo)
        {
            PkInfoTipsGo.SetActive(false);
            PkInfoPanel.gameObject.SetActive(false);

            SysInfoTipsGo.SetActive(true);
            SysInfoPanel.gameObject.SetActive(true);
        }
    }
}
