using UnityEngine;

// this class is for displaying tip messages
public class TipMsgComponent : MonoBehaviour
{
    public UILabel MsgLabel;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Write-only; the text is shown directly on the label.
    /// </summary>
    public string Msg
    {
        set
        {
            MsgLabel.text = value;
        }
    }
}
