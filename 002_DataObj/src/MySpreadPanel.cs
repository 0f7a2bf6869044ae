/*
 * Opens a share dialog with the same text and share URL on one of two share platforms, and reports
 * success or failure in a message box when the share callback returns.
 */
using UnityEngine;

public class MySpreadPanel : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnSinaWeiboShareBtnClick()
    {
        Debug.Log("weibo click");
		// The two handlers differ only in the platform passed here and the log text.
		var shareInfo = new UMShareInfo(UMShareApi.SharePlatform.SINA_WEIBO, false, null);
		shareInfo.Content = "这里有条赛道能让你一直横冲直撞，能让你有多爽？";
		shareInfo.ClickUrl = GlobalUtils.GetShareUrl();
		UMShareApi.Instance.OpenShare(shareInfo, delegate(UMShareResult result)
		{
			MessageBox.PopupMessage(result.Result ? "分享成功" : "分享失败");
		});
    }

    private void OnQQWeiXinShareBtnClick()
    {
        Debug.Log("OnQQWeiXinShareBtnClick click");
        var shareInfo = new UMShareInfo(UMShareApi.SharePlatform.QQWEIXIN, false, null);
		shareInfo.Content = "这里有条赛道能让你一直横冲直撞，能让你有多爽？";
		shareInfo.ClickUrl = GlobalUtils.GetShareUrl();		
		UMShareApi.Instance.OpenShare(shareInfo, delegate(UMShareResult result)
		{
			MessageBox.PopupMessage(result.Result ? "分享成功" : "分享失败");
		});
    }
}
