using UnityEngine;
using Common;

/// <summary>
/// Switches between the login and register pages and receives LoginSuccess from both.
/// </summary>
public class LoginAndRigsterContontroller : MonoBehaviour
{
	public GameObject LoginGo,RegisterGo;
	// Use this for initialization
	void Start ()
    {
        NavigateToLoginPage();
        // AudioListener.volume is global, so turning music off mutes every sound.
        if(GlobalData.IsMusicOn)
            AudioListener.volume = 1;
        else
            AudioListener.volume = 0;
    }

	// Update is called once per frame
	void Update ()
    {
		
	}

	/// <summary>
	/// 进入注册页面
	/// </summary>
	public void NavigateToRigster()
	{
		NGUITools.SetActive(RegisterGo.gameObject,true);
		NGUITools.SetActive(LoginGo.gameObject,false);
	}

	/// <summary>
	/// 进入登录页面
	/// </summary>
	public void NavigateToLoginPage()
	{
		NGUITools.SetActive(RegisterGo.gameObject,false);
		NGUITools.SetActive(LoginGo.gameObject,true);
		// Clears any old error text when returning to the login page.
		LoginGo.GetComponent<Login>().Reset();
	}

	/// <summary>
	/// 登录输入验证成功
	/// </summary>
	public void LoginSuccess()
	{
		LevelLoadFade.FadeAndLoadLevel("Navigation",0.3f);
	}
}
