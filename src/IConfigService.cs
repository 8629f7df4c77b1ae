/// <summary>
/// Contract supplying six configuration strings, from platform and version to report URL.
/// </summary>
public interface IConfigService
{
    string GetPlatform();
    string GetVersion();
    string GetDevice();
    string GetUUid();
    string GetHmasha1Key();
    string GetReportUrl();
}
