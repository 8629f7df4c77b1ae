/// <summary>
/// Five audio cue identifiers, implicitly numbered from zero: Focus 0, StartBackground 4.
/// </summary>
public enum AudioType
{
    Focus,
    Ok,
    Next,
    Previous,
    StartBackground,
}
