/*
 * Singleton that toggles a quit confirmation. A call while no dialog is tracked opens a
 * full-screen ConfirmDialogPopup, and a call while one is open closes it instead. OK, Cancel and
 * the closing toggle all clear dialog, so the next call opens a fresh one.
 */
using UnityEngine;

public class QuitConfirm
{
    ConfirmDialogPopup dialog;

    private static QuitConfirm confirm = new QuitConfirm();
    public static QuitConfirm Instance
    {
        get{
            return confirm;
        }
    }

    public void PopupQuitConfirm() {
        if (dialog != null)
        {
            dialog.CloseDialog();
            dialog = null;
            return;
        }

        Waiting.RemoveAll(); // Remove waiting during dialog displayed

        dialog = new ConfirmDialogPopup();
        dialog.Pos = Constants.QUIT_CONFIRM_WINDOW_CENTER;
        dialog.Msg = "确定要退出吗?";
        // The mask is sized to the screen in pixels, so it covers the whole view.
        dialog.MaskWidth = Screen.width;
        dialog.MaskHeight = Screen.height;
        dialog.OnOkClick = delegate()
        {
            dialog = null;
            Application.Quit();
        };
        dialog.OnCancelClick = delegate()
        {
            dialog = null;
        };
        dialog.Open();
    }
}
