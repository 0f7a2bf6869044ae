using UnityEngine;

/// <summary>
/// Holds an inspector-set index. It has no behaviour of its own.
/// </summary>
public class TyreSprite : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }
    public int idx;
    // Update is called once per frame
    void Update()
    {

    }
}
