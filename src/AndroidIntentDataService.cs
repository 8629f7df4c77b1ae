/*
 * Forwards launch-data and control calls to an Android Java object that a static getInstance call
 * returns when given the current activity. The object is fetched on first use of Java and cached,
 * and each method sends one call to it.
 */
using UnityEngine;//手机端实现

public class AndroidIntentDataService : AndroidServiceBase, IIntentDataService
{
    private AndroidJavaObject _java;
    public AndroidJavaObject Java
    {
        get
        {
            if (_java == null)
            {
                var unityIntentData = new AndroidJavaClass("com.mj.govrpro.unity.UnityIntentData");
                // getInstance receives the activity from GetCurrentActivity, which is null outside
                // Android.
                _java = unityIntentData.CallStatic<AndroidJavaObject>("getInstance", GetCurrentActivity());
            }

            return _java;
        }
    }

    public VideoPlayEventArgs GetIntentData()
    {
        var json = Java.Call<string>("getIntentJson");
        Debug.Log("play parameter:" + json);

        // A null or empty JSON string gives null, so callers such as CheckOutsideLaunch can treat
        // null as no launch data.
        if (!string.IsNullOrEmpty(json))
        {
            return new VideoPlayEventArgs(json);
        }
        return null;
    }

    public void ClearIntentData()
    {
        Java.Call("cleanJson");
    }

    public void Quit()
    {
        Java.Call("goBack");
    }

    public void Resume()
    {
        Java.Call("resumeData");
    }

    public void Stop()
    {
        Java.Call("stopData");
    }

    public bool IsMobileNetworkAllowed()
    {
        return Java.Call<bool>("getIsCan34G");
    }

    public void SetMobileNetworkAllowed()
    {
        Java.Call("setIsCan34G");
    }
}
