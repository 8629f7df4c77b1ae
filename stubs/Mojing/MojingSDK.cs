// Stand-in for the Mojing VR SDK (global MojingSDK, Mojing.SDK): a device that records what it is told.
public static class MojingSDK
{
    // How many times the head sensor was re-centred.
    public static int ResetCount { get; private set; }

    // The last overlay drawn (the gaze cursor): eye, texture id (0 = none), size and distance.
    public static int OverlayEyeType { get; private set; }
    public static int OverlayTextureId { get; private set; }
    public static float OverlayWidth { get; private set; }
    public static float OverlayHeight { get; private set; }
    public static float OverlayDistance { get; private set; }

    public static void Unity_ResetSensorOrientation()
    {
        ResetCount++;
    }

    public static void Unity_SetOverlay3D(int eyeType, int textureId, float width, float height, float distance)
    {
        OverlayEyeType = eyeType;
        OverlayTextureId = textureId;
        OverlayWidth = width;
        OverlayHeight = height;
        OverlayDistance = distance;
    }
}

namespace Mojing
{
    public static class SDK
    {
        public static bool VRModeEnabled { get; set; }
    }
}
