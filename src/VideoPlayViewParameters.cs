/// <summary>
/// Holds the mutable playback state and settings that play views read and write, kept with the Play
/// request it came from; CurrentPosition and Duration are in milliseconds.
/// </summary>
public class VideoPlayViewParameters
{
    public VideoPlayViewParameters(VideoPlayEventArgs args)
    {
        PlayEventArgs = args;
    }

    public VideoPlayEventArgs PlayEventArgs { get; private set; }

    public PlayMode PlayMode { get; set; }

    public bool IsVrMode { get; set; }

    public bool Paused { get; set; }

    public int CurrentPosition { get; set; }

    public bool IsSeeking { get; set; }

    public int Duration { get; set; }

    public bool ShowLoading { get; set; }
}
