/// <summary>
/// 服务管理类
/// </summary>
public static class Services
{
    /// <summary>
    /// Runs before either field is first used, so both fields start out holding the Android
    /// implementations.
    /// </summary>
    static Services()
    {
        RegisterAndroidSevices();
    }


    public static IIntentDataService IntentDataService;
    public static IConfigService ConfigService;


    private static void RegisterAndroidSevices()
    {
        IntentDataService = new AndroidIntentDataService();
        ConfigService = new AndroidConfigService();
    }

    /// <summary>
    /// Assigns the desktop implementations, which return fixed values and do nothing on clear, stop
    /// or resume.
    /// </summary>
    private static void RegisterWindowsSevices()
    {
        IntentDataService = new WindowsIntentDataService();
        ConfigService = new WindowsConfigService();
    }

    private static void RegisterIOSSevices()
    {
    }    
}
