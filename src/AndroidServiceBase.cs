/*
 * Gets the current Android activity from UnityPlayer's static currentActivity field, or returns
 * null on any other platform.
 */
using UnityEngine;


public class AndroidServiceBase
{
    public AndroidJavaObject GetCurrentActivity()
    {
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            return jc.GetStatic<AndroidJavaObject>("currentActivity");
        }

        return null;
    }
}
