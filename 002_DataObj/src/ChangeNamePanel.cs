/*
 * Lets the player rename. OnEnable fills the input from GlobalData.Player, and the confirm handler
 * checks the name locally before asking the server. The panel closes itself on success, on the
 * same-name and short-of-cash cases, and on cancel.
 */
using UnityEngine;
using Common;

public class ChangeNamePanel : MonoBehaviour {
    public UIInput InputName;
    public UILabel LabelDesc;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        InputName.text = GlobalData.Player.name;
        // The cost notice is written only when ChangeNameNum is positive; otherwise LabelDesc
        // keeps whatever text it had.
        if (GlobalData.Player.ChangeNameNum > 0)
        {
            LabelDesc.text = "修改昵称将消耗您30奖杯";
        }
    }

    void OnConfirmBtnClick()
    {
        string newName = InputName.text;
        if (string.IsNullOrEmpty(newName))
        {
            MessageBox.PopupMessage("请输入昵称");
            return;
        }
        else if(newName.Length > 10)
        {
            MessageBox.PopupMessage("名字过长, 请控制在10字以内");
            return;
        }
        else if (newName == GlobalData.Player.name)
        {
            MessageBox.PopupMessage("新昵称和当前昵称一样, 不需修改");
            this.gameObject.SetActive(false);
            return;
        }
        else if (GlobalData.Player.ChangeNameNum > 0 && GlobalData.Player.cash < 30)
        {
            MessageBox.PopupMessage("奖杯不足");
            this.gameObject.SetActive(false);
            return;
        }
        
        RemoteClient.Instance.ChangePlayerName(newName, delegate(RemoteService.RemoteServiceResponseResult result)
        {
            if (result.IsSuccess)
            {
                // Notifies this object and its ancestors that the name changed, then hides the
                // panel.
                SendMessageUpwards("ChangeNameFinished");
                this.gameObject.SetActive(false);
                MessageBox.PopupMessage("修改成功");
            }
            else
            {
                MessageBox.PopupMessage(result.ErrorMessage);
            }
        });
    }

    void OnCancelBtnClick()
    {
        this.gameObject.SetActive(false);
    }
}
