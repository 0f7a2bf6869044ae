using UnityEngine;

//prod server for iphone
public class ProdEntry : MonoBehaviour
{
    public string UmengChanelId = string.Empty;
    public string GatewayUrl = "http://carprod.example/carrush/service.php";

    // Use this for initialization
    void Start()
    {
        // Gateway and analytics channel are both set before the fade starts, so the Login scene's
        // first request uses that gateway.
        Common.RemoteClient.Instance.GateWayUrl = GatewayUrl;
        MobclickAgent.InitUMeng(UmengChanelId);

        LevelLoadFade.FadeAndLoadLevel("Login", 0.3f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
