/*
 * Builds the 3D screen for the current play mode. SwitchScreen destroys the previous screen, loads
 * a prefab named after the mode from Resources/PlayerScreens, instantiates it and registers it
 * with BFScreenManager. A single cinema object exists only for flat modes (Normal and NormalLR) in
 * VR; it is kept across calls while that holds and destroyed otherwise. HideScreen destroys both
 * when a session ends.
 */
using UnityEngine;

using AlvoMex;

public class VideoScreenSubController
{
    private IBFScreen _curScreen;
    private GameObject _cinema;

    public void SwitchScreen(PlayMode playMode, bool isVrMode)
    {
        if (_curScreen != null)
        {
            // Destroy takes effect at the end of the frame, so the old and new screens exist
            // together until then.
            GameObject.Destroy(_curScreen.gameObject);
        }
        string screenName;
        switch (playMode)
        {
            case PlayMode.NormalLR:
                screenName = "NormalLRScreen";
                break;
            case PlayMode.Panorama360:
                screenName = "Pano360Screen";
                break;
            case PlayMode.Panorama360UD:
                screenName = "Pano360UDScreen";
                break;
            case PlayMode.Panorama180LR:
                screenName = "Pano180LRScreen";
                break;
            case PlayMode.Cube:
                screenName = "CubeScreen";
                break;
            default:
                // Normal, and any mode not listed above, uses NormalScreen.
                screenName = "NormalScreen";
                break;
        }
        var screenPrefab = Resources.Load<GameObject>(string.Format("PlayerScreens/{0}", screenName));
        _curScreen = Object.Instantiate(screenPrefab).GetComponent<IBFScreen>();

        // Every mode except Cube is turned 180 degrees about Z.
        if (playMode != PlayMode.Cube)
        {
            _curScreen.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        
        if (playMode == PlayMode.NormalLR)
        {
            (_curScreen as NormalLRScreen).IsVrMode = isVrMode;

        }
        BFScreenManager.Instance.SetScreen(_curScreen);
        if (isVrMode && (playMode == PlayMode.NormalLR || playMode == PlayMode.Normal))
        {
            // The cinema is created only if it is missing, so switching between Normal and
            // NormalLR in VR reuses it.
            if (_cinema == null)
            {
                var cinemaPrefab = Resources.Load<GameObject>("PlayerScreens/Cinema");
                _cinema = GameObject.Instantiate(cinemaPrefab);
            }
        }
        else if (_cinema != null)
        {
            GameObject.Destroy(_cinema.gameObject);
            _cinema = null;
        }
        if (!isVrMode && (playMode == PlayMode.NormalLR || playMode == PlayMode.Normal))
        {
            // Flat screens outside VR sit 2.2 units forward and set _AAFactor to 0.001 on both eye
            // meshes.
            _curScreen.transform.localPosition = new Vector3(0, 0, 2.2f);
            _curScreen.GetLeftScrren().GetComponent<MeshRenderer>().material.SetFloat("_AAFactor", 0.001f);
            _curScreen.GetRightScrren().GetComponent<MeshRenderer>().material.SetFloat("_AAFactor", 0.001f);
        }
    }

    public void HideScreen()
    {
        if (_curScreen)
        {
            GameObject.Destroy(_curScreen.gameObject);
        }
        if (_cinema)
        {
            GameObject.Destroy(_cinema);
        }
    }
}
