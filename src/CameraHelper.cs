using UnityEngine;

/// <summary>
/// The VR rig's objects, found by name among the active objects and kept until destroyed.
/// </summary>
public static class CameraHelper
{
    private static GameObject _centerCamera;
    private static GameObject _vrHead;

    /// <summary>
    /// The center eye camera, named "VrCenterCamera"; null while the rig is inactive.
    /// </summary>
    public static GameObject CenterCamera
    {
        get
        {
            if (_centerCamera == null)
            {
                _centerCamera = GameObject.Find("VrCenterCamera");
            }
            return _centerCamera;
        }
    }

    /// <summary>
    /// The object the headset's rotation turns, named "VrHead".
    /// </summary>
    public static GameObject VrHead
    {
        get
        {
            if (_vrHead == null)
            {
                _vrHead = GameObject.Find("VrHead");
            }
            return _vrHead;
        }
    }
}
