/*
 * Carries a play request under the event name "Play". It is built either from explicit values or
 * from a JSON string read by fixed keys. Only the JSON constructor sets IsOutsideLaunch and
 * Language.
 */
using LitJson;

public class VideoPlayEventArgs : CustomEventArgs
{
    public const string EventName = "Play";

    public VideoPlayEventArgs(string videoName, string path, int startTime, bool isOnline, bool isPanorama) : base(EventName)
    {
        VideoName = videoName;
        Path = path;
        StartTime = startTime;
        IsOnline = isOnline;
        IsPanorama = isPanorama;
    }

    public VideoPlayEventArgs(string json) : base(EventName)
    {
        // Every key must be present. A missing key, or a value that does not parse as int or bool,
        // throws. Values are parsed from their text, so quoted and unquoted numbers and booleans
        // both work.
        JsonData jd = JsonMapper.ToObject(json);
        Path = jd["key_video_url"].ToString();
        VideoName = jd["key_video_name"].ToString();
        StartTime = int.Parse(jd["key_video_position"].ToString());
        IsOnline = bool.Parse(jd["key_video_online"].ToString());
        IsPanorama = bool.Parse(jd["key_video_ispanorama"].ToString());
        IsOutsideLaunch = bool.Parse (jd ["key_isoutside"].ToString());
        // The integer is cast straight to Languages with no range check.
        Language = (Languages)(int.Parse(jd["key_language"].ToString()));
    }

    public string VideoName { get; private set; }
    public string Path { get; private set; }
    /// <summary>
    /// VideoController copies this into CurrentPosition, which the views treat as milliseconds.
    /// </summary>
    public int StartTime { get; private set; }
    public bool IsOnline { get; private set; }
    public bool IsPanorama { get; private set; }
    public bool IsOutsideLaunch { get; set; }
    public Languages Language { get; set; }
}
