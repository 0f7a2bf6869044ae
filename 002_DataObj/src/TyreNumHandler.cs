/*
 * Shows the tyre count as "X" followed by the number, for example "X3", refreshed at Start and on
 * request; a click opens car selection.
 */
using Common;
using UnityEngine;

public class TyreNumHandler : MonoBehaviour
{
    public UILabel tyreNumLabel;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        int tyreNum = GlobalUtils.GetTyreNum();
        tyreNumLabel.text = "X" + tyreNum;
    }

    public void OnClick()
    {
        NavigationPanel.Instance.DisplayCarSelectionPage();
    }
}
