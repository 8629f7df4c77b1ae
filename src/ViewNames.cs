/// <summary>
/// Three view identifiers: NormalPlayView at zero through VrPanoPlayView at two.
/// </summary>
public enum ViewNames
{
    NormalPlayView,
    VrNormalPlayView,
    VrPanoPlayView,
}
