/*
 * Yes/no dialog: the caller sets the message, mask scale and both callbacks, and each button runs
 * its callback and then destroys the dialog.
 */
using UnityEngine;

public class ConfirmDialog : MonoBehaviour
{
    public UILabel MsgLabel;
    public GameObject Mask;
    public OnOkClick onOkClick;
    public OnCancelClick onCancelClick;

    void Start()
    {
    }
    void Update()
    {
    }

    public void SetMsg(string Msg)
    {
        MsgLabel.text = Msg;
    }

    public void SetMaskWidthAndHeight(float width, float height)
    {
        // The mask is sized through its scale, with z kept at 1.
        Mask.transform.localScale = new Vector3(width, height, 1f);
    }

    void onOkBtnClicked()
    {
        onOkClick();
        GlobalUtils.DestroyGameObject(gameObject, true);
    }

    void onCancelBtnClicked()
    {
        onCancelClick();
        GlobalUtils.DestroyGameObject(gameObject, true);
    }

    public delegate void OnCancelClick();
    public delegate void OnOkClick();
}
