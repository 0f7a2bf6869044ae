using Common;
using DataObj;
using UnityEngine;

public class AssetBundleTexture : UITexture {

    public string AssetBundleUrl;
    public string AssetName;
    public bool Show { private get; set; }
    private AssetBundle assetBundle;
    public int Version;
    public OnFinished onFinished;

    private void Start () {
        shader = Shader.Find("Unlit/Transparent Colored");
	}

    private void LateUpdate() {
        if (Show) {
            ShowImg();
        }
    }

    public void Clear() {
    }

    public delegate void OnFinished();

    public void ShowImg(Vector3? waitingPos) {
        if (!gameObject.activeInHierarchy) {
            Show = true;
            return;
        }

        Show = false;
        if (string.IsNullOrEmpty(AssetBundleUrl)) {
            return;
        }

        if (AssetBundleUrl.IndexOf("http://") < 0) {
            string baseUrl = RemoteClient.Instance.ServerUrl;
            string platformStr = string.Empty;
#if UNITY_ANDROID
            platformStr = "android";
#elif UNITY_IPHONE
            platformStr = "ios";
#endif
            if (!baseUrl.EndsWith("/"))
            {
                baseUrl += "/";
            }
            baseUrl += "img/";
            baseUrl += platformStr;
            if (AssetBundleUrl.StartsWith("/"))
            {
                baseUrl += AssetBundleUrl;
            }
            else
            {
                baseUrl += "/" + AssetBundleUrl;
            }
            AssetBundleUrl = baseUrl;
        }
        GameObject waitingParent = gameObject.transform.parent.gameObject;
        if (!waitingPos.HasValue) {
            waitingPos = gameObject.transform.localPosition;
        }

        Waiting.Display(waitingParent, waitingPos.Value);
        StartCoroutine(LoadImg());
    }

    private System.Collections.IEnumerator LoadImg()
    {
        WWW www = WWW.LoadFromCacheOrDownload(AssetBundleUrl, Version);
        yield return www;

        Waiting.Remove(gameObject.transform.parent.gameObject);
        if (string.IsNullOrEmpty(www.error)) {
            assetBundle = www.assetBundle;
            if (string.IsNullOrEmpty(AssetName)) {
                mainTexture = assetBundle.mainAsset as Texture2D;
            } else {
                mainTexture = assetBundle.Load(AssetName) as Texture2D;
            }
        }

        if (onFinished != null) {
            onFinished();
        }
    }

    public void ShowImg() {
        ShowImg(null);
    }

    private void OnDestroy() {
        if (assetBundle != null) {
            assetBundle.Unload(true);
        }
    }
}
