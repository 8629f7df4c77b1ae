/*
 * Returns fixed configuration values for desktop runs, except the version, which comes from
 * Application.version.
 */
using UnityEngine;

public class WindowsConfigService : IConfigService
{
    public string GetPlatform()
    {
        return "1";
    }

    public string GetVersion()
    {
        return Application.version;
    }

    public string GetDevice()
    {
        return "pc";
    }

    public string GetUUid()
    {
        return "test";
    }
    public string GetHmasha1Key()
    {
        return "1";
    }
    public string GetReportUrl()
    {
        return "http://203.0.113.10:8401/server/web/v1_08/logger/logger.html";
    }
}
