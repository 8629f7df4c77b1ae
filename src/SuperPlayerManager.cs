/*
 * Switches the player scene between single-screen and dual-screen VR layouts and reacts to app
 * events. Awake registers the video controller and the event handlers. Start sets the camera
 * aspects, forces non-VR mode, reads any launch data and resumes the intent service. Camera and
 * play events choose mono or stereo cameras and zero their orientation, while drag events rotate
 * the center camera's rig. Pausing the app stops the intent service, and returning resumes it and
 * checks again for an outside launch.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Mojing;

public class SuperPlayerManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _singleScreen;
    [SerializeField]
    private GameObject _doubleScreen;
    [SerializeField]
    private CursorInputModule _cursorInputModule;
    [SerializeField]
    private StandaloneInputModule _standaloneInputModule;
    [SerializeField]
    private Camera _leftCameraForSS;
    [SerializeField]
    private Camera _rightCameraForSS;
    [SerializeField]
    private Camera _centerCameraForSS;

    [SerializeField]
    private PlayMode _curPlayMode;

    /// <summary>
    /// Null until the first SwitchVrMode call, so that call applies its settings even when it
    /// passes false.
    /// </summary>
    private bool? _isVrMode;

    private void Awake()
    {
        RegisterControllers();

        // The SwitchScreen event data must be a bool, because any other type throws in the cast.
        App.Instance.EventManager.RegisterHandler(EventNames.SwitchScreen.ToString(), (p) => { SwitchVrMode((bool)p.Data); });
        App.Instance.EventManager.RegisterHandler(EventNames.SetCamera.ToString(), OnSetCameraHandler);
        App.Instance.EventManager.RegisterHandler(EventNames.Play.ToString(), OnPlayHandler);
        App.Instance.EventManager.RegisterHandler(EventNames.OnSSPlayViewDrag.ToString(), OnDragSSPlayView);

        Languages lanuage = PlayerData.Lanuage;
    }

    private void Start()
    {
        // The float cast avoids integer division: 1920x1080 gives about 1.78 instead of 1.
        _leftCameraForSS.aspect = (float)Screen.width / Screen.height;
        _rightCameraForSS.aspect = _leftCameraForSS.aspect;
        _centerCameraForSS.aspect = _leftCameraForSS.aspect;

        // Input modules and screens are set before CheckOutsideLaunch can send a play event.
        SwitchVrMode(false);
        CheckOutsideLaunch();
        Services.IntentDataService.Resume();
    }

    private void OnDestroy()
    {
        Services.IntentDataService.Stop();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Services.IntentDataService.Stop();
        }
        else
        {
            Services.IntentDataService.Resume();
            // Reads the intent again on return, so data delivered while the app was in the
            // background is played.
            CheckOutsideLaunch();
        }
    }

    private void RegisterControllers()
    {
        var manager = App.Instance.ControllerManager;
        List<ControllerBase> controllers = new List<ControllerBase>();
        controllers.Add(new VideoController());
        manager.AddControllers(controllers);
    }

    private void SwitchVrMode(bool enable)
    {
        // A call with the current mode returns early, so the sensor reset is not repeated.
        if (enable == _isVrMode)
        {
            return;
        }
        _isVrMode = enable;

        _standaloneInputModule.enabled = !enable;
        _cursorInputModule.enabled = enable;
        if (enable)
        {
            _cursorInputModule.ActivateModule();
        }
        else
        {
            _cursorInputModule.DeactivateModule();
        }

        _singleScreen.SetActive(!enable);
        _doubleScreen.SetActive(enable);

        OperatableItem.IsVrMode = enable;
        //放在__vr__存在是为了防止陀螺仪缺失导致的异常
        try
        {
            if (enable)
            {
                MojingSDK.Unity_ResetSensorOrientation();
            }


            Mojing.SDK.VRModeEnabled = enable;
        }
        catch(System.Exception e) { Debug.Log(e.Message); }
    }

    private void OnSetCameraHandler(CustomEventArgs customEventArgs)
    {
        _curPlayMode = (PlayMode)customEventArgs.Data;
        // NormalLR, Panorama360UD, Panorama180LR and any other mode not named here get the left
        // and right cameras. Normal, Panorama360 and Cube use the center camera.
        var enable = _curPlayMode != PlayMode.Normal && _curPlayMode != PlayMode.Panorama360 && _curPlayMode != PlayMode.Cube;
        _leftCameraForSS.gameObject.SetActive(enable);
        _rightCameraForSS.gameObject.SetActive(enable);
        _centerCameraForSS.gameObject.SetActive(!enable);
        ResetCamerasOrientation();
    }

	private void ResetCamerasOrientation()
	{
		// Dragging puts pitch on the parent and yaw on the grandparent, so both are zeroed.
		_centerCameraForSS.transform.parent.localEulerAngles = Vector3.zero;
		_centerCameraForSS.transform.parent.parent.localEulerAngles = Vector3.zero;
        // The sensor is reset only while VR mode is on; a null mode counts as off.
        if (_isVrMode.HasValue && _isVrMode.Value)
        {
            MojingSDK.Unity_ResetSensorOrientation();
        }
	}

    private void OnPlayHandler(CustomEventArgs customEventArgs)
    {
        ResetCamerasOrientation();
    }

    private void OnDragSSPlayView(CustomEventArgs customEventArgs)
    {
        var delta = (Vector2)customEventArgs.Data;
        // A drag of (10, -5) gives a yaw of -3 degrees and a pitch of -1.5 degrees. Yaw is applied
        // to the outer transform and pitch to the inner one, so yaw stays about the rig's vertical
        // axis.
        var toRotation = Quaternion.Euler(0, -delta.x * 0.3f, 0);
        var verticalRotation = Quaternion.Euler((delta.y * 0.3f), 0, 0);
        var panoramaTransform = _centerCameraForSS.transform.parent;
        panoramaTransform.localRotation *= verticalRotation;
        panoramaTransform.parent.localRotation *= toRotation;
    }

    private void CheckOutsideLaunch()
    {
        var args = Services.IntentDataService.GetIntentData();

        if (args != null)
        {
            // The data is cleared before it is handled, so the next resume does not replay the
            // same launch.
            Services.IntentDataService.ClearIntentData();

            PlayerData.Lanuage = args.Language;

            if (!string.IsNullOrEmpty(args.Path))
            {
                string path = args.Path.Replace("file://", string.Empty);
                path = WWW.UnEscapeURL(path);
                App.Instance.EventManager.SendEvent(new VideoPlayEventArgs(args.VideoName, path, args.StartTime, args.IsOnline, args.IsPanorama) { IsOutsideLaunch = true });
            }
        }
    }
}
