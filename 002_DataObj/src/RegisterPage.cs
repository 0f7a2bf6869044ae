/*
 * Checks the registration form and, if it passes, registers the account on the server, saves the
 * pair locally and signals LoginSuccess to the parent object.
 */
using UnityEngine;
using Common;
using RemoteService;

public class RegisterPage : MonoBehaviour
{
	/// <summary>
	/// 验证图标
	/// </summary>
	public ValidationComponent[] validations;
	/// <summary>
	/// 账号
	/// </summary>
	public UIInput accInput;
	/// <summary>
	/// 密码
	/// </summary>
	public UIInput passwordInput;
	/// <summary>
	/// 密码2
	/// </summary>
	public UIInput password2Input;
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// 重置验证图标
	/// </summary>
	void ResetValidation()
	{
		// Expects at least three validation icons, in this order: account, password and repeated
		// password.
		validations[0].Status=ValidationComponent.VALIDATION_HIDE;
		validations[1].Status=ValidationComponent.VALIDATION_HIDE;
		validations[2].Status=ValidationComponent.VALIDATION_HIDE;
	}

	/// <summary>
	/// 提交注册
	/// </summary>
	public void SubmitReigsiter()
	{
		ResetValidation();

		string acc =  accInput.text;
		string password = passwordInput.text;
		string password2 = password2Input.text;
		bool isValid=true;

		//检测是否2次密码是否一致（不一致的时候，高亮密码和验证密码的背景，并且清除输入框）
		if(string.IsNullOrEmpty(acc))
		{
			isValid=false;
			validations[0].Status = ValidationComponent.VALIDATION_FAIL;
			return;
		}
		
		// The checks stop at the first failure, so only one field is marked at a time. Both
		// passwords need at least 6 characters; for example, 'abc12' fails here.
		if(string.IsNullOrEmpty(password)||password.Length<6)
		{
			isValid=false;
			validations[1].Status = ValidationComponent.VALIDATION_FAIL;
			return;
		}
		
		if(string.IsNullOrEmpty(password2)||password2.Length<6)
		{
			isValid=false;
			validations[2].Status = ValidationComponent.VALIDATION_FAIL;
			return;
		}

		// On a mismatch both fields are marked and emptied, so the user retypes both.
		if(!string.IsNullOrEmpty(password)&&!string.IsNullOrEmpty(password2)&&!password.Equals(password2))
		{
			isValid=false;
			validations[1].Status = ValidationComponent.VALIDATION_FAIL;
			validations[2].Status = ValidationComponent.VALIDATION_FAIL;
			passwordInput.text=string.Empty;
			password2Input.text=string.Empty;
			MessageBox.PopupMessage("密码不一致");
			return;
		}

		ResetValidation();
		System.Collections.Generic.Dictionary<string, object> userInfo = new System.Collections.Generic.Dictionary<string, object>();
		userInfo.Add("loginName", acc);
		userInfo.Add("password", password);
		
		Waiting.Display(UICamera.currentCamera.gameObject,Constants.FULL_SCREEN_VECTOR3);
		// The spinner is removed on either reply. On success the inputs are read again, so they
		// hold the values that were sent unless they were edited in the meantime.
		RemoteClient.Instance.Register(userInfo, delegate(RemoteServiceResponseResult result) {
			Waiting.RemoveAll();
			
			if(!result.IsSuccess){
				MessageBox.PopupMessage(result.ErrorMessage);
			}else{
				LocalConfigUtil.Instance.SetConfigValue("acc", accInput.text);
				LocalConfigUtil.Instance.SetConfigValue("pswd", passwordInput.text);
                // Zero marks a user-chosen account, unlike the auto-register path in Login.
                LocalConfigUtil.Instance.SetConfigValue("autoRegister", "0");
				this.gameObject.transform.parent.SendMessage("LoginSuccess");
			}
		});

	}

	/// <summary>
	/// 验证输入是否有效
	/// </summary>
	public void Valition(string str)
	{
		Debug.Log("here"+str);
	}
}
