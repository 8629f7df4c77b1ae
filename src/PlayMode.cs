/// <summary>
/// Six play modes: Normal at value zero through Cube at five.
/// </summary>
public enum PlayMode
{
    Normal,
    NormalLR,
    Panorama360,
    Panorama360UD,
    Panorama180LR,
    Cube,
}
