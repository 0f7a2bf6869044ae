/*
 * A guide callout; setting TxtInfo writes the label and widens the background with text length, to
 * no less than 250.
 */
using UnityEngine;

public class GuideStyle : MonoBehaviour
{

    public UILabel LabelTxt;
    public UISprite LabelBg;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public string TxtInfo
    {
        set
        {
            this.LabelTxt.text = value;

            Vector3 scale = this.LabelBg.transform.localScale;
            int valMin = 250;
            // Example: 12 characters at label x scale 10 give 100 + 10 * 10 = 200, so the minimum
            // of 250 wins.
            int valReal = 100 + (int)((value.Length - 2) * this.LabelTxt.transform.localScale.x);
            scale.x = Mathf.Max(valMin, valReal);

            this.LabelBg.transform.localScale = scale;
        }
    }
}
