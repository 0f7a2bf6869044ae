/*
 * Switches the screen background between three sprites so that exactly one is visible at a time,
 * chosen through the write-only TypeOfBg property; Start puts it into the normal background.
 */
using UnityEngine;

public class BG : MonoBehaviour {

    public enum BGType {BgNormal,BgSelectCar, PKBg}

    public UISprite BGNormalSprite;
    public UISprite BGSelectCarSprite;
    public UISprite BGPkSprite;
    // Use this for initialization
    void Start () {
        TypeOfBg = BGType.BgNormal;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// There is no getter, so the current choice is not stored anywhere; each assignment activates
    /// the matching sprite and deactivates the other two, and all three sprite references must be
    /// assigned.
    /// </summary>
    public BGType TypeOfBg
    {
        set
        {
            switch (value)
            {
                case BGType.BgNormal:
                    NGUITools.SetActive(BGNormalSprite.gameObject, true);
                    NGUITools.SetActive(BGSelectCarSprite.gameObject, false);
                    NGUITools.SetActive(BGPkSprite.gameObject, false);
                    break;
                case BGType.BgSelectCar:
                    NGUITools.SetActive(BGNormalSprite.gameObject, false);
                    NGUITools.SetActive(BGSelectCarSprite.gameObject, true);
                    NGUITools.SetActive(BGPkSprite.gameObject, false);
                    break;
                case BGType.PKBg:
                    NGUITools.SetActive(BGNormalSprite.gameObject, false);
                    NGUITools.SetActive(BGSelectCarSprite.gameObject, false);
                    NGUITools.SetActive(BGPkSprite.gameObject, true);
                    break;
            }
        }
    }
}
