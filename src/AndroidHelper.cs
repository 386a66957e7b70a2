using UnityEngine;

public class AndroidHelper
{
    const string IapManagerClass = "com.pelrivik.iap.IapManager";

    /// <summary>
    /// The device's store-manager class; its static platformCode names the store the app came from.
    /// </summary>
    public static AndroidJavaClass getIapManagerAndroidObject()
    {
        return new AndroidJavaClass(IapManagerClass);
    }
}
