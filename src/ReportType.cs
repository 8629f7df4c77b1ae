/// <summary>
/// Six report kinds numbered zero to five; ToString returns each lowercase name as written.
/// </summary>
public enum ReportType
{
    mjclick,
    mjpv,
    mjvv,
    error,
    mjactive,
    share,
}
