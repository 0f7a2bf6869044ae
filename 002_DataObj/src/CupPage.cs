/*
 * Shows the cup store page. Each time it is enabled, it reads the cup_android entry of the
 * StoreBuying config and, when that entry has an imgbg entry, loads the background from its asset
 * bundle url and version. The payment click opens one of two navigation pages depending on the
 * platform.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;
using RemoteService;
using System;

public class CupPage : MonoBehaviour {
	public AssetBundleTexture AbTexture;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private IDictionary _storeConfig;
	/// <summary>
	/// Looked up once and cached, so later changes to the config are not seen by this page.
	/// </summary>
	private IDictionary StoreBuyingConfig {
		get {
			if(this._storeConfig == null) {
				this._storeConfig = ConfigUtil.Instance.Config.GetValue<IDictionary>("StoreBuying");
			}
			return this._storeConfig;
		}
	}
	
	void OnEnable() {
		IDictionary column = this.StoreBuyingConfig.GetValue<IDictionary>("cup_android");
		IDictionary imgbg = column.GetValue<IDictionary>("imgbg");
		if(imgbg != null) {
			this.AbTexture.AssetBundleUrl = imgbg.GetValue<string>("url");
			this.AbTexture.Version = imgbg.GetValue<int>("ver");
			
			this.AbTexture.ShowImg();
		}
	}
	
	//从面板传进来的
	void OnPaymentClick() {
		// 中国移动自己独有的模式,其它跳转到旧的购买界面来
		if(GlobalData.PLATFORM == GlobalData.PlatformType.PlatformChinaMobile || GlobalData.PLATFORM == GlobalData.PlatformType.PlatformMM) {
			NavigationPanel.Instance.DisplayCupPaymentPage();
		}
		else {
			NavigationPanel.Instance.DisplayCupExchange(null);
		}
	}
}
