/*
 * Handles the login page: restoring saved credentials, manual login, one-tap entry and trial play.
 * Start waits for PreResourceLoad before Init fills the inputs, so nothing reads saved values
 * earlier. Manual login saves the account and password locally after a successful reply, then
 * passes LoginSuccess to the parent object. One-tap entry either logs in with the saved pair or
 * auto-registers and saves the generated pair; both go straight to the Navigation scene.
 */
using UnityEngine;
using Common;
using RemoteService;
using DataObj;

public class Login : MonoBehaviour
{
    public UILabel loginResultLabel;
    public UIInput nameInput;
    public UIInput passwordInput;

    public UIButton BtnAutoRegister;

    // Use this for initialization
	void Start ()
    {
        Debug.Log("start to load config");
        PreResourceLoad.Start(()=>{
            Init();
        });
    }  

    void Init(){
        string acc = LocalConfigUtil.Instance.GetConfigValue("acc");
        string pswd = LocalConfigUtil.Instance.GetConfigValue("pswd");
        if(!string.IsNullOrEmpty(acc))
        {
            this.nameInput.text = acc;
        }

        if(!string.IsNullOrEmpty(pswd))
        {
            this.passwordInput.text = pswd;
        }

        // The auto-register button is offered only when either saved value is missing.
        if(!string.IsNullOrEmpty(acc) && !string.IsNullOrEmpty(pswd)){
            BtnAutoRegister.gameObject.SetActive(false);
        }else{
            BtnAutoRegister.gameObject.SetActive(true);
        }

        GlobalData.IsPlaying = false;
        
    }

	void Awake () 
    {
		
	}

	// Update is called once per frame
	void Update ()
    {
        // Confirm quit on back key
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape, which is also Android's back key, asks whether to quit.
            QuitConfirm.Instance.PopupQuitConfirm();
        }
	}


	//重置错误信息（切换页面的时候）
	public void Reset()
	{
		loginResultLabel.text = string.Empty;
	}

	public void OnStartLogin()
    {
        string acc = nameInput.text;
        string password = passwordInput.text;

        if(string.IsNullOrEmpty(acc) || string.IsNullOrEmpty(password))
        {
            loginResultLabel.text = "请输入账号和密码";
            return;
        }

        // The spinner stays up until the reply comes back. Only the failure path removes it here;
        // the success path hands off to the parent without removing it.
        RemoteClient.Instance.Login(nameInput.text,passwordInput.text, onLoginRequested);

        // Show Loading
        Waiting.Display();
    }
    
    void onLoginRequested(RemoteServiceResponseResult result){

        if(!result.IsSuccess){
            Waiting.RemoveAll();
            loginResultLabel.text = result.ErrorMessage;
            return;
        }

        StartEnter();
    }

    /// <summary>
    /// Credentials are stored only after the server accepts them, so a failed attempt keeps the
    /// previously saved pair.
    /// </summary>
    void StartEnter()
    {
        LocalConfigUtil.Instance.SetConfigValue("acc", nameInput.text);
        LocalConfigUtil.Instance.SetConfigValue("pswd", passwordInput.text);
        
        this.gameObject.transform.parent.SendMessage("LoginSuccess");
    }

    void OnEnterGameExpressClick()
    {
        string acc = LocalConfigUtil.Instance.GetConfigValue("acc");
        string pswd = LocalConfigUtil.Instance.GetConfigValue("pswd");
        if(!string.IsNullOrEmpty(acc) && !string.IsNullOrEmpty(pswd))
        {
            RemoteClient.Instance.Login(acc, pswd, delegate(RemoteServiceResponseResult result)
            {
                if(result.IsSuccess)
                {
                    LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
                }
                else
                {
                    MessageBox.PopupMessage(result.ErrorMessage);
                }
            });
        }
        else
        {
            RemoteClient.Instance.AutoRegister(delegate(RemoteServiceResponseResult result)
            {
                if(result.IsSuccess)
                {
                    LocalConfigUtil.Instance.SetConfigValue("acc", GlobalData.Player.loginName);
                    LocalConfigUtil.Instance.SetConfigValue("pswd", GlobalData.Player.password);
                    LocalConfigUtil.Instance.SetConfigValue("autoRegister", "1");
                    LevelLoadFade.FadeAndLoadLevel("Navigation", 0.3f);
                }
                else
                {
                    MessageBox.PopupMessage(result.ErrorMessage);
                }
            });
        }
    }

    /// <summary>
    /// Sets up a level-1 CAR-11 locally and loads GamePage without contacting the server.
    /// LoadMainHandler sees IsOnTrail and builds the round from this car.
    /// </summary>
    void OnTrailBtnClick()
    {
        GlobalData.IsOnTrail = true;
        string carId = "CAR-11";
        GlobalData.Player.lastCarId = carId;
        CarObj carObj = new CarObj();
        carObj.carId = carId;
        carObj.level = 1;
        carObj.oilLevel = 1;
        carObj.maxSpeedLevel = 1;
        carObj.accLevel = 1;
        GlobalData.Player.cars[carId] = carObj;
        LevelLoadFade.FadeAndLoadLevel("GamePage", 0.3f);
    }

    void OnDestroy()
    {
    }

}
