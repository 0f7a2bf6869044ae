using UnityEngine;
using DataObj;

/// <summary>
/// One row of the achievement list: title, next target, level and points of one achievement.
/// </summary>
public class AchievementItem : MonoBehaviour
{
    public UILabel LabelTitle;
    public UILabel LabelTarget;
    public UILabel LabelLevel;
    public UILabel LabelPoint;
    public UILabel LabelNextPoint;

    /// <summary>
    /// Setting the item draws the row; the target and next point are empty at the top level.
    /// </summary>
    public AchievementItemObj Item
    {
        set
        {
            LabelTitle.text = value.CurrentTitle;
            LabelTarget.text = value.NextTarget ?? string.Empty;
            LabelLevel.text = string.Format("{0}/{1}", value.Level, value.MaxLevel);
            LabelPoint.text = string.Format("{0}/{1}", value.MyPoint, value.SumPoint);
            LabelNextPoint.text = value.NextPoint > 0 ? "+" + value.NextPoint : string.Empty;
        }
    }
}
