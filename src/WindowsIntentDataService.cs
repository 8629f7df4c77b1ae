/*
 * Desktop version with no launch data, so CheckOutsideLaunch does nothing. Controls do nothing and
 * mobile network use is always allowed.
 */
using UnityEngine;

public class WindowsIntentDataService : IIntentDataService
{
    public VideoPlayEventArgs GetIntentData()
    {
        return null;
    }

    public void ClearIntentData()
    {

    }

    public void Quit()
    {

    }

    public void Resume()
    {
    }

    public void Stop()
    {
    }

    public bool IsMobileNetworkAllowed()
    {
        return true;
    }

    public void SetMobileNetworkAllowed() { }
}
