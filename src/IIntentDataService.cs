/// <summary>
/// Contract for reading and clearing intent data, lifecycle calls and mobile-network permission.
/// </summary>
public interface IIntentDataService
{
    VideoPlayEventArgs GetIntentData();
    void ClearIntentData();
    void Quit();
    void Resume();
    void Stop();
    bool IsMobileNetworkAllowed();
    void SetMobileNetworkAllowed();
}
