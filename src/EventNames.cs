/// <summary>
/// Four event identifiers, implicitly numbered zero through three in declared order.
/// </summary>
public enum EventNames
{
    SwitchScreen,
    Play,
    SetCamera,
    OnSSPlayViewDrag,
}
