/*
 * Popup that closes by destroying its own game object on OK.
 */
using UnityEngine;

public class AboutPk1v1Popup : MonoBehaviour
{


    void Start()
    {
    }
    void Update()
    {
    }

    void OnOkBtnClick()
    {
        GlobalUtils.DestroyGameObject(gameObject, true);
    }
}
