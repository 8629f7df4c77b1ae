/*
 * Reads configuration values on Android from a Java class through Unity's JNI bridge. The class
 * handle is created on first use of Java and then reused. Each getter calls the Java static method
 * with the matching name and returns its string unchanged.
 */
using UnityEngine;//手机端实现

public class AndroidConfigService : AndroidServiceBase, IConfigService
{
    private AndroidJavaClass _java;

    public AndroidJavaClass Java
    {
        get
        {
            if (_java == null)
            {
                _java = new AndroidJavaClass("com.mj.govrpro.unity.UnityConfig");
            }

            return _java;
        }
    }

    public string GetPlatform()
    {
        return Java.CallStatic<string>("getPlatform");
    }

    public string GetVersion()
    {
        return Java.CallStatic<string>("getVersion");
    }

    public string GetDevice()
    {
        return Java.CallStatic<string>("getDevice");
    }

    public string GetUUid()
    {
        return Java.CallStatic<string>("getUUid");
    }
    public string GetHmasha1Key()
    {
        return Java.CallStatic<string>("getHmasha1Key");
    }
    public string GetReportUrl()
    {
        return Java.CallStatic<string>("getReportUrl");
    }
}
