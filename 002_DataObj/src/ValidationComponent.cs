/*
 * Shows a validation result as one of two icons, driven by a string status.
 */
using UnityEngine;

public class ValidationComponent : MonoBehaviour
{
	public UISprite validSprite;
	public UISprite invalidSprite;
	
	/// <summary>
	/// 图标验证成功
	/// </summary>
	public const string VALIDATION_SUCCESS="VALIDATION_SUCCESS";

	/// <summary>
	/// 图标验证失败
	/// </summary>
	public const string VALIDATION_FAIL="VALIDATION_FAIL";

	/// <summary>
	/// 图标隐藏
	/// </summary>
	public const string VALIDATION_HIDE="VALIDATION_HIDE";

	private string status;

	/// <summary>
	/// 状态VALIDATION_SUCCESS，VALIDATION_FAIL，VALIDATION_HIDE
	/// </summary>
	public string Status
	{
		get
		{
			return status;
		}
		
		set
		{
			status=value;
			// Any string other than the success or fail constants, including null, hides both
			// icons; the value is stored either way.
			switch(value)
				{
					case VALIDATION_SUCCESS:
						NGUITools.SetActive(validSprite.gameObject,true);
						NGUITools.SetActive(invalidSprite.gameObject,false);
						break;
					
					case VALIDATION_FAIL:
						NGUITools.SetActive(validSprite.gameObject,false);
						NGUITools.SetActive(invalidSprite.gameObject,true);
						break;

					default:
						NGUITools.SetActive(validSprite.gameObject,false);
						NGUITools.SetActive(invalidSprite.gameObject,false);
						break;
				}
		}
	}

	// Use this for initialization
	void Start ()
    {
		// Starts hidden so no icon shows before the first check.
		Status=VALIDATION_HIDE;
	}

	// Update is called once per frame
	void Update ()
    {
		
	}
}
