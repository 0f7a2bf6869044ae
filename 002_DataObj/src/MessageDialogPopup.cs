/*
 * Builds a message dialog. Callers set Msg, OnOkClick, Pos, Target and the mask size, then call
 * Open. Open instantiates the "PopupWindow/MessageDialog" prefab under Target and hands these
 * values to its ConfirmDialog component. Clicking OK destroys the dialog first and then runs the
 * caller's callback. CloseDialog destroys the instance that Open created most recently.
 */
using UnityEngine;

using Common;

public class MessageDialogPopup
{
    private string _msg;

    private ConfirmDialog.OnOkClick _okClick;

    private GameObject _target;

    /// <summary>
    /// Set by Open and used by CloseDialog.
    /// </summary>
    GameObject confirmDialog = null;


    /// <summary>
    /// The mask stays at 960 by 640 unless it is set before Open.
    /// </summary>
    private float _maskWidth = 960f;
    private float _maskHeight = 640f;

    public Vector3 Pos = Constants.CONFIRM_WINDOW_CENTER;

    public string Msg{
        set{
            _msg = value;
        }
    }

    public ConfirmDialog.OnOkClick OnOkClick { 
        set{
            _okClick = value;
        }
    }

    public GameObject Target { 
        get{
			// Looked up on the first read, so a Target set before Open overrides the default.
			if(_target == null){ // Stretch Mask by default
				_target = GlobalUtils.GetStretchGameObject();
			}
            return _target;
        }
        set{
            _target = value;
        }
    }

    public float MaskWidth { 
        get {
            return _maskWidth;
        }
        set{
            _maskWidth = value;
        }
    }

    public float MaskHeight { 
        get {
            return _maskHeight;
        }
        set{
            _maskHeight = value;
        }
    }

    public void Open() {
        confirmDialog = GameObject.Instantiate(Resources.Load("PopupWindow/MessageDialog")) as GameObject;

        confirmDialog.transform.parent = Target.transform;
        confirmDialog.transform.localPosition = Pos;

        GlobalUtils.DisplayGameObject(confirmDialog);

        ConfirmDialog dialog = confirmDialog.GetComponent<ConfirmDialog>();

        dialog.SetMaskWidthAndHeight(MaskWidth, MaskHeight);

        dialog.SetMsg(_msg);

        // The dialog calls this wrapper, so the dialog is closed before the caller's code runs.
        dialog.onOkClick = OnOkBtnClicked;
    }

    private void OnOkBtnClicked() {
        CloseDialog();

        // The OK callback is optional.
        if (_okClick != null)
        {
            _okClick.Invoke();
        }
    }

    public void CloseDialog()
    {
        GlobalUtils.DestroyGameObject(confirmDialog, true);
    }

}
