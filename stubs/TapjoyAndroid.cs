// Stand-in for the ad plug-in's Android bridge: an ad service is not rebuilt, so init only says that it was
// called.
using UnityEngine;

public static class TapjoyAndroid
{
    public static void init(string appId, string secretKey, bool enableLogging)
    {
        Debug.Log("TapjoyAndroid.init " + appId);
    }
}
