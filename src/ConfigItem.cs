/// <summary>
/// Global static switches with their defaults; nothing in this class reads or changes them.
/// </summary>
public class ConfigItem  {

    public static bool TW_STATE = true;
    public static bool MT_STATE = false;
    public static bool ScreenNeverSleep = true;

    public static bool AlroliaSDKActive = true;

}
