/*
 * Builds a confirm dialog from the PopupWindow/ConfirmDialog prefab when Open is called, using the
 * message, callbacks, mask size and position set beforehand. OK destroys the dialog and then calls
 * the caller's OK callback. Cancel runs the caller's callback, or only closes the dialog when none
 * is set.
 */
using Common;
using UnityEngine;

public class ConfirmDialogPopup {

    private string _msg;
    private ConfirmDialog.OnOkClick _okClick;
    private ConfirmDialog.OnCancelClick _cancelClick;
    private GameObject _target;
    private float _maskWidth = 960; //这个值确保遮罩不会抖动
    private float _maskHeight = 640; //这个值确保遮罩不会抖动
    private GameObject confirmDialog;

    /// <summary>
    /// Local position of the dialog under Target.
    /// </summary>
    public Vector3 Pos = Constants.CONFIRM_WINDOW_CENTER;

    void Start() {
            
    }

	// Update is called once per frame
	void Update () {
	}

    public string Msg {
        set {
            _msg = value;
        }
    }

    public ConfirmDialog.OnOkClick OnOkClick {
        set {
            _okClick = value;
        }
    }

    public ConfirmDialog.OnCancelClick OnCancelClick {
        set {
            _cancelClick = value;
        }
    }

    /// <summary>
    /// Falls back lazily to the stretch object from GlobalUtils when no parent was given.
    /// </summary>
    public GameObject Target {
        get {
            if (_target == null) {
                _target = GlobalUtils.GetStretchGameObject();
            }
            return _target;
        }
        set {
            _target = value;
        }
    }

    public float MaskWidth {
        get { return _maskWidth; }
        set {
            _maskWidth = value;
        }
    }

    public float MaskHeight {
        get { return _maskHeight; }
        set {
            _maskHeight = value;
        }
    }

    public void Open() {
        confirmDialog = Resources.Load("PopupWindow/ConfirmDialog") as GameObject;
        confirmDialog = Object.Instantiate(confirmDialog) as GameObject;
        confirmDialog.transform.parent = Target.transform;
        confirmDialog.transform.localPosition = Pos;
        GlobalUtils.DisplayGameObject(confirmDialog);
        ConfirmDialog cd = confirmDialog.GetComponent<ConfirmDialog>();
        cd.SetMaskWidthAndHeight(MaskWidth, MaskHeight);
        cd.SetMsg(_msg);
        cd.onOkClick = OnOkBtnClicked;
        // A caller-supplied cancel callback replaces closing, so it must call CloseDialog itself
        // to remove the dialog.
        if (_cancelClick == null) {
            _cancelClick = CloseDialog;
        }
        cd.onCancelClick = _cancelClick;
    }

    void OnOkBtnClicked() {
        CloseDialog();
        if (_okClick != null) {
            _okClick();
        }
    }

    /// <summary>
    /// Destroys the instance created by the most recent Open call.
    /// </summary>
    public void CloseDialog() {
        GlobalUtils.DestroyGameObject(confirmDialog, true);
    }
}
