/*
 * Shows a checkpoint score as text on its label.
 */
using UnityEngine;

namespace GamePage
{
    class CheckPointEffert : MonoBehaviour
    {
        public UILabel ScoreLabel;
        public void setScore(int val)
        {
            this.ScoreLabel.text = val.ToString();
           
        }
    }
}
