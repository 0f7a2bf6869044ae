/*
 * Shows a full-image guide page. Show looks up the step's config entry, loads the texture named by
 * its target field and makes it pixel perfect. It then either places the close button near the
 * top-right corner or hides it. If the entry sets pause, time stops and, while a game page exists,
 * audio is paused; UserGuide's OnClick undoes both.
 */
using UnityEngine;
using System.Collections;
using Common;

public class GuidePageType : MonoBehaviour {


    public UITexture Tex;
    public UIButton BtnClose;

    private string _guideStep;
    private System.Collections.IDictionary _guideInfo;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public string GuideStep
    {
        get
        {
            return this._guideStep;
        }
        set
        {
            this._guideStep = value;
        }
    }

    private System.Collections.IDictionary GuideInfo
    {
        get
        {
            return this._guideInfo;
        }
        set
        {
            this._guideInfo = value;
        }
    }

    public void Show()
    {
        System.Collections.IDictionary guideInfo = UserGuide.GuideConfig.GetValue<System.Collections.IDictionary>(this.GuideStep);
        this.GuideInfo = guideInfo;

        Texture2D texPage = Resources.Load(this._guideInfo.GetValue<string>("target")) as Texture2D;
        this.Tex.mainTexture = texPage;
        this.Tex.MakePixelPerfect();

        bool addCloseBtn = guideInfo.GetValue<bool>("addCloseBtn");
        if (addCloseBtn)
        {
            // Half the texture's scale is the corner offset from center; a 400 by 300 texture puts
            // the button at 160, 110, with z -2.
            float width = this.Tex.transform.localScale.x / 2;
            float height = this.Tex.transform.localScale.y / 2;

            width -= 40;
            height -= 40;
            this.BtnClose.transform.localPosition = new Vector3(width, height, -2);
        }
        else
        {
            this.BtnClose.gameObject.SetActive(false);
        }

        bool isPause = guideInfo.GetValue<bool>("pause");
        if (isPause)
        {
            Time.timeScale = 0;

			if(null != GamePagePanel.Instance)
			{
				Audio.AudioPlayer.Pause(true);
			}
        }
    }
}
