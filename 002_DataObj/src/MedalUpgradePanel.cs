using UnityEngine;
using System.Collections;
using Common;

/// <summary>
/// "Medal level up" popup. It opens when the player's achievement points reach the next medal
/// level of config ACHIEVE-MEDAL (levels.lvN.point); its OK button asks the server to raise the
/// level.
/// </summary>
public class MedalUpgradePanel : MonoBehaviour
{
    public UILabel LabelMedalName;
    public UISprite SpriteMedalIcon;

    /// <summary>
    /// The open panel, so the frequent calls to Display open only one.
    /// </summary>
    private static MedalUpgradePanel _current;

    /// <summary>
    /// Opens the panel when the next medal level is reached and no panel is open yet.
    /// </summary>
    public static void Display()
    {
        if (_current != null)
        {
            return;
        }
        int nextLevel = GlobalData.Player.AchievementLevel + 1;
        IDictionary nextConfig = ConfigUtil.Instance.Config.GetValue<IDictionary>("ACHIEVE-MEDAL")
            .GetValue<IDictionary>("levels").GetValue<IDictionary>("lv" + nextLevel);
        if (nextConfig == null || GlobalData.Player.AchievementPoint < nextConfig.GetValue<int>("point"))
        {
            return;
        }
        GameObject go = Instantiate(Resources.Load("PopupWindow/MedalUpgradePanel")) as GameObject;
        go.transform.parent = GlobalUtils.GetStretchGameObject().transform;
        go.transform.localPosition = Constants.POPUP_WINDOW_CENTER3;
        go.transform.localScale = Constants.ZERO_SCREEN_VECTOR3;
        _current = go.GetComponent<MedalUpgradePanel>();
        _current.LabelMedalName.text = nextConfig.GetValue<string>("title");
        _current.SpriteMedalIcon.spriteName = string.Format("Icon_Medal_{0}", nextLevel);
        GlobalUtils.DisplayGameObject(go);
    }

    void OnOkBtnClick()
    {
        Waiting.Display();
        RemoteClient.Instance.AchieveLevelUpgrade(delegate(RemoteService.RemoteServiceResponseResult result)
        {
            Waiting.RemoveAll();
            if (!result.IsSuccess)
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
            GlobalUtils.DestroyGameObject(gameObject, true);
        });
    }
}
