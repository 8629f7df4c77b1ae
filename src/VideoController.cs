/*
 * Runs one playback session at a time. A Play event builds view parameters, creates the screen
 * geometry, attaches an online or local sub-controller component to the app object, shows the
 * matching play view and starts playback after 0.2 s. A Play event that arrives during a session
 * is parked in _nextPlayArgs and the current view is asked to go back. OnEnd, set as the
 * sub-controller's end callback, tears the session down and then starts the parked request or
 * quits. Play-mode and VR-mode changes from the view swap the view and rebuild the screen.
 */
using System.Collections;
using UnityEngine;

public class VideoController : ControllerBase
{
    /// <summary>
    /// One screen controller lasts as long as this controller, while a new sub-controller component
    /// is made for each session.
    /// </summary>
    private readonly VideoScreenSubController _screenSubController;
    private VideoSubControllerBase _videoSubController;

    /// <summary>
    /// Non-null while a session runs; HandlePlayEvent uses it to choose between starting and
    /// parking.
    /// </summary>
    private VideoPlayEventArgs _playArgs;
    /// <summary>
    /// Holds at most one waiting request, so a newer Play event replaces an older one that has not
    /// started yet.
    /// </summary>
    private CustomEventArgs _nextPlayArgs;

    private VideoPlayViewBase _currentPlayView;
    public VideoController()
    {

        _screenSubController = new VideoScreenSubController();
        App.Instance.EventManager.RegisterHandler(EventNames.Play.ToString(), HandlePlayEvent);

        // The three names registered here are the only views SwitchPlayView picks from.
        RegisterView((ViewNames.NormalPlayView).ToString());
        RegisterView((ViewNames.VrPanoPlayView).ToString());
        RegisterView((ViewNames.VrNormalPlayView).ToString());
        Init_SDK_ENV();
    }

    private void Init_SDK_ENV()
    {
        AndroidJavaClass PlayCheckUtil = new AndroidJavaClass("com.storm.smart.play.utils.PlayCheckUtil");
        // Calls the static checkLibs method on the Android Java class, passing the current context
        // from AndroidUtility and null.
        PlayCheckUtil.CallStatic("checkLibs", AlvoMex.AndroidUtility.Current(), null);
    }

    private void HandlePlayEvent(CustomEventArgs customEventArgs)
    {
        if (_playArgs != null)
        {
            _nextPlayArgs = customEventArgs;
            _currentPlayView.OnBackButtonUp();
            return;
        }

        // The cast throws if a Play event carries any other CustomEventArgs type. IsVrMode stays
        // false here, so every session starts outside VR, and a panoramic video always starts as
        // Panorama360.
        _playArgs = (VideoPlayEventArgs)customEventArgs;
        var playViewParam = new VideoPlayViewParameters(_playArgs)
        {
            CurrentPosition = _playArgs.StartTime,
            PlayMode = _playArgs.IsPanorama ? PlayMode.Panorama360 : PlayMode.Normal
        };
        _screenSubController.SwitchScreen(playViewParam.PlayMode, playViewParam.IsVrMode);
        // The sub-controller must exist before SwitchPlayView, which hands it the new view through
        // SetPlayView.
        CreateSubVideoController();
        SwitchPlayView(false, playViewParam);
        App.Instance.StartCoroutine(DelayStartPlay());
    }

    IEnumerator DelayStartPlay()
    {
        // The coroutine runs on App.Instance, where HandlePlayEvent starts it, and waits 0.2 s
        // before starting playback.
        yield return new WaitForSeconds(0.2f);
        _videoSubController.StartPlay();
    }

    private void CreateSubVideoController()
    {
        if (_playArgs.IsOnline)
        {
            // A new component is added for each session; OnEnd destroys it, so only one exists at
            // a time.
            _videoSubController = App.Instance.gameObject.AddComponent<OnlineVideoSubController>();
        }
        else
        {
            _videoSubController = App.Instance.gameObject.AddComponent<LocalVideoSubController>();
        }
        _videoSubController.PlayArgs = _playArgs;
        _videoSubController.EndCallback = OnEnd;
    }

    private void SwitchPlayView(bool removePreviousview, VideoPlayViewParameters parameter)
    {
        ViewNames viewId = ViewNames.NormalPlayView;
        bool addToui = false;
        // Outside VR the view is always NormalPlayView under the UI root. In VR, Normal and
        // NormalLR use VrNormalPlayView under the UI root, and every other mode uses
        // VrPanoPlayView outside it.
        if (parameter.IsVrMode)
        {
            switch (parameter.PlayMode)
            {
                case PlayMode.NormalLR:
                case PlayMode.Normal:
                    viewId = ViewNames.VrNormalPlayView;
                    addToui = true;
                    break;
                default:
                    viewId = ViewNames.VrPanoPlayView;
                    addToui = false;
                    break;
            }
        }
        else
        {
            addToui = true;
        }
        // If the same view is already showing, nothing else runs: it is not reinitialized and no
        // SwitchScreen event goes out. Moving from Panorama360 to Cube in VR, for example, keeps
        // VrPanoPlayView.
        if (_currentPlayView != null && viewId.ToString() == _currentPlayView.Name)
        {
            return;
        }
        if (_currentPlayView != null)
        {
            // The old view's callbacks are detached before the switch so it cannot trigger another
            // view change.
            _currentPlayView.PlayModeChangedCallback = null;
            _currentPlayView.VrModeChangedCallback = null;
        }
        App.Instance.EventManager.SendEvent(new CustomEventArgs(EventNames.SwitchScreen.ToString()) { Data = parameter.IsVrMode, IsSynced = true });
        _currentPlayView = (VideoPlayViewBase)App.Instance.ViewManager.ShowView(new ShowViewEventArgs(viewId.ToString(), true, removePreviousview, false, false) { AddToUiRoot = addToui });
        _currentPlayView.Initialize(parameter);
        _currentPlayView.PlayModeChangedCallback = OnPlayModeChanged;
        _currentPlayView.VrModeChangedCallback = OnVrModeChanged;
        _videoSubController.SetPlayView(_currentPlayView);
    }

    private void OnVrModeChanged()
    {
        // Passes the view's own Parameters object, which the view already changed in place, and
        // asks for the previous view to be removed.
        SwitchPlayView(true, _currentPlayView.Parameters);
        _screenSubController.SwitchScreen(_currentPlayView.Parameters.PlayMode, _currentPlayView.Parameters.IsVrMode);
    }

    private void OnPlayModeChanged()
    {
        SwitchPlayView(true, _currentPlayView.Parameters);
        _screenSubController.SwitchScreen(_currentPlayView.Parameters.PlayMode, _currentPlayView.Parameters.IsVrMode);
    }

    private void OnEnd()
    {
        // The callback is cleared first, and DestroyImmediate removes the component now instead of
        // at frame end, so a parked request can add a fresh one.
        _videoSubController.EndCallback = null;
        GameObject.DestroyImmediate(_videoSubController);
        _videoSubController = null;
        _screenSubController.HideScreen();
        _currentPlayView.Hide();
        _currentPlayView = null;
        // _playArgs must be null before the replay below, or HandlePlayEvent would park the
        // request again instead of starting it.
        _playArgs = null;
        if (_nextPlayArgs != null)
        {
            HandlePlayEvent(_nextPlayArgs);
            _nextPlayArgs = null;
        }
        else {
            Services.IntentDataService.Quit();
        }
    }
}
