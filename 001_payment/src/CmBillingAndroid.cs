/*
 * Declares a MonoBehaviour with a static receiver object, a receiver name and an instance slot,
 * read through a read-only Instance property.
 */
using UnityEngine;

public class CmBillingAndroid : MonoBehaviour
{
    public static GameObject InstanceGameObject;

    private static CmBillingAndroid _instance;

    private static string _receiverGameobject = "_cmgameApi_";

    public static CmBillingAndroid Instance
    {
        get
        {
            return _instance;
        }
    }
}
