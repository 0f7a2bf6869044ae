using UnityEngine;

namespace GamePage
{
    class CheckPointEffert : global::UnityEngine.MonoBehaviour
    {
        public global::UILabel ScoreLabel;
        /// <summary>
        /// Shows the checkpoint score as plain digits.
        /// </summary>
        public void setScore(int val)
        {
            this.ScoreLabel.text = val.ToString();
           
        }
    }
}
