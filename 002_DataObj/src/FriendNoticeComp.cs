/*
 * Rotates short notice messages on a label, fading out and back in every 9 seconds. Awake reads
 * the NOTICE config and keeps the object hidden. DisplayNotice then picks the friends list or the
 * normal list and a random starting entry, and Update drives the timed cycle from there.
 */
using UnityEngine;
using System.Collections;
using Common;

public class FriendNoticeComp : MonoBehaviour 
{
    
    public UILabel LabelMsg;

    private TweenAlpha ta;

    private IList friendsNoticeList;
    private IList normalNoticeList;
    private float deltaTime = 0f;

    private bool _isFriendInfo;

    private int idx;
    private int peroidTime = 9; // 9s

    // Use this for initialization
    void Start()
    {
        
    }
    
    void Awake()
    {
        gameObject.SetActive(false);
        
        IDictionary noticeDic = IDictionaryExtention.GetValue<IDictionary>(ConfigUtil.Instance.Config, "NOTICE");
        
        friendsNoticeList = IDictionaryExtention.GetValue<IList>(noticeDic, "friends");
        normalNoticeList = IDictionaryExtention.GetValue<IList>(noticeDic, "normal");
        
        // The normal list gets the friends entries appended, so normal mode cycles through both
        // sets.
        foreach(object item in friendsNoticeList)
        {
            normalNoticeList.Add(item);
        }

        ta = GetComponent<TweenAlpha>();
    }

    // Update is called once per frame
    void Update()
    {
        deltaTime += Time.deltaTime;
        if (deltaTime >= peroidTime)
        {
            FadeOut();

            deltaTime = 0f;
        }
    }

    public void DisplayNotice(bool isFriendsInfo)
    {
        gameObject.SetActive(true);

        _isFriendInfo = isFriendsInfo;

        int count = friendsNoticeList.Count;

        if(!_isFriendInfo)
        {
            count = normalNoticeList.Count;
        }

        this.idx = NGUITools.RandomRange(0, count - 1);

        DisplayMsg();
    }

    private void DisplayMsg()
    {
        IList curList = friendsNoticeList;
        
        if(!_isFriendInfo)
        {
            curList = normalNoticeList;
        }

        if(curList == null)
        {
            return;
        }

        // Wraps the index before use and advances it after. With 3 entries, idx 2 shows the last
        // one and the next call shows entry 0.
        idx = (idx) % curList.Count;
        string notice = "[ffff00]小提示: [-]" + curList[idx].ToString();
        LabelMsg.text = notice;
        idx++;
    }

    private void FadeOut()
    {
        ta.Reset();
        ta.from = 1f;
        ta.to = 0f;
        ta.duration = 0.5f;
        ta.enabled = true;
        // The next message is swapped in while the label is fully faded out. The callback then
        // removes itself so the end of the fade-in does not trigger it again.
        ta.onFinished = delegate(UITweener tween) 
        {
            DisplayMsg();
            ta.onFinished = null;
            FadeIn();
        };
    }

    private void FadeIn()
    {
        ta.Reset();
        ta.from = 0f;
        ta.to = 1f;
        ta.duration = 0.5f;
        ta.enabled = true;
    }
}
