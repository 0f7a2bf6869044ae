/*
 * Plain holder for one player's race entry, exposing private fields through get and set
 * properties. Only Name changes the value it is given.
 */
using UnityEngine;

public class RaceScoreObj
{
    private string _id;
    private string _name;
    private int _score;
    private int _rank;
    private string _raceCar;
    private string _photo;
    private string _toString;
    private bool _tyreOpened;
    private bool _pkOpened;

    public RaceScoreObj() { }

    public string Photo
    {
        set { this._photo = value; }
        get { return this._photo; }
    }

    public bool PkOpened
    {
        set { this._pkOpened = value; }
        get { return this._pkOpened; }
    }

    public bool TyreOpened
    {
        set { this._tyreOpened = value; }
        get { return this._tyreOpened; }
    }

	public string PlayerId
    {
        set { this._id = value; }
        get { return this._id; }
    }

    public string Name
    {
        set
        {
            // A null or empty name is stored as string.Empty, so Name returns null only if it was
            // never set.
            if (string.IsNullOrEmpty(value))
            {
                this._name = string.Empty;
            }
            else
            {
                this._name = value;
            }
        }
        get { return this._name; }
    }

    public string RaceCar
    {
        set { this._raceCar = value; }
        get { return this._raceCar; }
    }

    public int Rank
    {
        set { this._rank = value; }
        get { return this._rank; }
    }

    public int Score
    {
        set { this._score = value; }
        get { return this._score; }
    }

    /// <summary>
    /// Builds a debug line from name, score, rank and car only, for example name is: A, _score is:
    /// 10, _rank is: 2, _raceCar is: CAR-1. The id, photo and both flags are left out.
    /// </summary>
    public override string ToString()
    {
        string str = "name is: " + _name;
        str += ", _score is: " + _score;
        str += ", _rank is: " + _rank;
        str += ", _raceCar is: " + _raceCar;
        return str;
    }
}
