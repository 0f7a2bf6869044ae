/*
 * Holds the track cards and keeps them in step. Selection is exclusive, and RefreshTracks reads
 * the phase once from the main page and applies it to every card.
 */
using UnityEngine;
using DataObj;

public class TrackPanel : MonoBehaviour
{
    public TrackItem[] Items;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Reached by SendMessageUpwards from a clicked card. Only the card with the matching TrackId
    /// stays selected.
    /// </summary>
    private void OnTrackSelected(int id)
    {
        foreach (TrackItem item in Items)
        {
            if (item.TrackId == id)
            {
                item.CurrSelectedType = TrackItem.SelectType.Selected;
            }
            else
            {
                item.CurrSelectedType = TrackItem.SelectType.Unselected;
            }
        }
    }

    public void RefreshTracks() {
        RaceStatus status = RaceActivityMainPage.Instance.GetCurrStatus();
        foreach (TrackItem item in Items)
        {
			item.CurrStatus = status;
        }
    }

    private void BetSucess() {
        RefreshTracks();
    }
}
