using UnityEngine;

/// <summary>
/// Describes one web request; Url and UseCache are fixed at construction, and the other fields can
/// be set afterwards.
/// </summary>
public class RequestData
{
    public RequestData(string url, bool useCache = true)
    {
        this.Url = url;
        this.UseCache = useCache;
    }

    public string Url { get; private set; }

    public bool UseCache { get; private set; }

    public object PostData { get; set; }

    /// <summary>
    /// Request Callback 
    /// </summary>
    public System.Action<RequestData, string> Callback { get; set; }

    /// <summary>
    /// number of retries on an unreliable network
    /// </summary>
    public int RetryTimes { get; set; }

    public object Parameter { get; set; }
}
