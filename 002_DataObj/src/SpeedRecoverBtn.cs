/*
 * Shows the player's count of speed-recover items and spends one per use. Init reads the package
 * count and hides the button at zero; Awake, OnEnable and SetActive(true) run it again. OnUseItem
 * lowers the local count and reports success at once, then asks the server to consume the item and
 * reports failure through the same callback if that request fails.
 */
using UnityEngine;
using Common;

public class SpeedRecoverBtn : MonoBehaviour
{
    public UILabel NumLabel;
    private int speedRecoverNum = -1;
    public OnSpeedRecoverItemUsed onUsed;

    public delegate void OnSpeedRecoverItemUsed(bool isSuccess);
	// Use this for initialization
	void Start () {
	
	}

    void Awake()
    {
        Init();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private void Init() {
        speedRecoverNum = GlobalUtils.GetPackageItemNum(ItemConfig.ITEM_ID_SPEEDRECOVER);
        if (speedRecoverNum <= 0)
        {
            NGUITools.SetActive(gameObject, false);
        }
        else
        {
            NGUITools.SetActive(gameObject, true);
            // Scale goes back to one because DestoryBtn shrinks it to 0.1 before hiding.
            transform.localScale = Vector3.one;
            NumLabel.text = "X"+speedRecoverNum;
        }
    }

    private void OnEnable()
    {
        Init();
    }

    private void OnUseItem() {
        if (speedRecoverNum <= 0) {
            DestoryBtn();
            return;
        }

        // The local count and label change before the server answers, and a failed request does
        // not restore them.
        speedRecoverNum--;
        NumLabel.text = "X" + speedRecoverNum;

        if (speedRecoverNum <= 0)
        {
            DestoryBtn();
        }

        if (onUsed != null) {
            onUsed(true);
        }

        RemoteClient.Instance.UseItemFromPackage(ItemConfig.ITEM_ID_SPEEDRECOVER, 1, (RemoteService.RemoteServiceResponseResult result) =>
        {
            if (!result.IsSuccess && onUsed != null) {
                onUsed(false);
            }
        });
    }

    /// <summary>
    /// Reuses or adds a TweenScale, shrinks the button from 1 to 0.1 in 0.2 s with a bounce, then
    /// hides it.
    /// </summary>
    private void DestoryBtn() {
        TweenScale ts = gameObject.GetComponent<TweenScale>();
        if (ts == null)
        {
            ts = gameObject.AddComponent<TweenScale>();
        }
        ts.method = UITweener.Method.BounceOut;  
        ts.from = new Vector3(1, 1, 1);
        ts.to = new Vector3(0.1f, 0.1f, 1);
        ts.duration = 0.2f;
        ts.Reset();
        ts.enabled = true;
        ts.onFinished = delegate(UITweener tweener)
        {
            SetActive(false);
        };
    }

    public void SetActive(bool active)
    {
        if (!active)
        {
            // The this != null test uses Unity's overloaded equality, which is false once the
            // component has been destroyed, so the finish callback can still run safely after
            // that.
            if (this != null && gameObject != null && gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
            }
        } else {
            Init();
        }
    }
}
