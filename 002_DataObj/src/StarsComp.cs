/*
 * Shows a rating as a row of star sprites: setting StarNum stores it and redraws, making the first
 * StarNum icons active and the rest inactive. Example: StarNum 2 with five icons lights icons 0
 * and 1.
 */
using UnityEngine;
using Common;

public class StarsComp : MonoBehaviour
{
    private const string InactiveStarSpriteName = "StarInactive";
    private const string ActiveStarSpriteName = "StarActive";

    public UISprite[] StarsIcon;
    private int _starNum = 0;

    public int StarNum
    {
        set
        {
            this._starNum = value;
            this.UpdateUi();
        }
        get { return this._starNum; }
    }

    public void UpdateUi()
    {
        for (var i = 0; i < StarsIcon.Length; i++)
        {
            StarsIcon[i].spriteName = i < StarNum ? ActiveStarSpriteName : InactiveStarSpriteName;
        }
    }

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }
}
