/*
 * Base class for video playback controllers that hook into the shared player manager, drive a play
 * view and report playback events. Awake points the manager's callbacks at this instance, and
 * OnDestroy clears them only if they are still its own. SetPlayView and PlayArgs must be set
 * before StartPlay, because each report reads the view's parameters and the play path. Play time
 * adds up from StartPlay through the pause and continue callbacks. OnEnd sends it in a report,
 * then pauses, stops and unloads the player and invokes EndCallback.
 */
using UnityEngine;
using AlvoMex;

/// <summary>
/// 视频播放界面控制器基类
/// </summary>
public abstract class VideoSubControllerBase : MonoBehaviour
{
    /// <summary>
    /// 视频播放参数
    /// </summary>
    public VideoPlayEventArgs PlayArgs { get; set; }

    /// <summary>
    /// 当前播放界面
    /// </summary>
    public VideoPlayViewBase CurrentPlayView { get; private set; }

    /// <summary>
    /// 播放结束回调
    /// </summary>
    public System.Action EndCallback { get; set; }

    /// <summary>
    /// Whole seconds played so far; each play phase is rounded up on its own.
    /// </summary>
    private int _totalPlayTime;

    /// <summary>
    /// Time.time at which the current play phase began, set by StartPlay and OnContinueCallback.
    /// </summary>
    private float _phaseStartTime;

    protected virtual void Awake()
    {
        // The manager is a singleton, so the controller that awoke last receives these callbacks.
        BraneTroManager.Instance.OnVideoFirstFrameReadyCallBack = OnVideoFirstFrameReadyCallBack;
        BraneTroManager.Instance.OnErrorCallback = OnError;
        BraneTroManager.Instance.OnEndCallBack = OnEnd;
        BraneTroManager.Instance.OnSeekComplateCallBack = OnSeekComplateCallBack;
    }

    protected virtual void OnDestroy()
    {
        // Cleared only while this controller still owns them; a later one may have taken them over.
        if (BraneTroManager.Instance.OnEndCallBack == (System.Action)OnEnd)
        {
            BraneTroManager.Instance.OnVideoFirstFrameReadyCallBack = null;
            BraneTroManager.Instance.OnErrorCallback = null;
            BraneTroManager.Instance.OnEndCallBack = null;
            BraneTroManager.Instance.OnSeekComplateCallBack = null;
        }
    }

    /// <summary>
    /// 设置视频播放界面
    /// </summary>
    /// <param name="playView"></param>
    public void SetPlayView(VideoPlayViewBase playView)
    {
        // Unhooks the previous view so its back, pause and continue actions no longer reach this
        // controller.
        if (CurrentPlayView != null)
        {
            CurrentPlayView.BackCallback = null;
            CurrentPlayView.PauseCallback = null;
            CurrentPlayView.ContinueCallback = null;
        }

        CurrentPlayView = playView;
        // The view's back action runs the same end sequence as the player finishing.
        CurrentPlayView.BackCallback = OnEnd;
        CurrentPlayView.ContinueCallback = OnContinueCallback;
        CurrentPlayView.PauseCallback = OnPauseCallback;
    }

    /// <summary>
    /// 开始播放
    /// </summary>
    public virtual void StartPlay()
    {
        ReportVV("1");
        _phaseStartTime = Time.time;
        // Resets the counter so a new play starts at zero.
        _totalPlayTime = 0;
    }

    /// <summary>
    /// 视频第一帧准备好时回调
    /// </summary>
    protected virtual void OnVideoFirstFrameReadyCallBack()
    {
        ReportVV("2");
        CurrentPlayView.ToggleLoadingTip(false);
        CurrentPlayView.ToggleSeekStatus(false);
    }

    private void OnSeekComplateCallBack()
    {
        CurrentPlayView.ToggleSeekStatus(false);
    }

    /// <summary>
    /// 播放器回调
    /// </summary>
    protected virtual void OnError()
    {
        // Errors are handled only while the CPU player is active; other player types are ignored
        // here.
        if(BraneTroManager.Instance.CurrentPlayerType == BraneTroType.CPU_PLAYER)
        {
            CurrentPlayView.ToggleSeekStatus(false);
            ReportVV("3");

        }
    }

    /// <summary>
    /// 暂停
    /// </summary>
    protected virtual void OnPauseCallback()
    {
        // Example: a phase that starts at 10.0 and is paused at 12.3 adds ceil(2.3) = 3 seconds.
        _totalPlayTime += Mathf.CeilToInt(Time.time - _phaseStartTime);
    }

    /// <summary>
    /// 播放
    /// </summary>
    protected virtual void OnContinueCallback()
    {
        _phaseStartTime = Time.time;
    }

    /// <summary>
    /// 播放结束
    /// </summary>
    protected virtual void OnEnd()
    {
        // A paused phase was already counted in OnPauseCallback, so only a running phase is added.
        // Continuing at 20.0 and ending at 25.5 adds 6, which gives 9 with the earlier 3.
        if (!CurrentPlayView.Parameters.Paused)
        {
            _totalPlayTime += Mathf.CeilToInt(Time.time - _phaseStartTime);
        }

        ReportVV("7");

        // The player is paused, stopped and unloaded before EndCallback runs, so the callback
        // finds it idle.
        BraneTroManager.Instance.Pause();
        BraneTroManager.Instance.Stop();
        BraneTroManager.Instance.UnLoad();
        if(EndCallback!=null)
            EndCallback();
    }

    protected void ReportVV(string _type)
    {
        string modeParam = "1";

        // Maps the view's play mode to a fixed code string; modes not listed keep "1".
        switch (CurrentPlayView.Parameters.PlayMode)
        {
            case PlayMode.Normal:
                modeParam = "1";
                break;
            case PlayMode.NormalLR:
                modeParam = "3";
                break;
            case PlayMode.Panorama360:
                modeParam = "2";
                break;
            case PlayMode.Panorama360UD:
                modeParam = "5";
                break;
            case PlayMode.Panorama180LR:
                modeParam = "4";
                break;
            case PlayMode.Cube:
                modeParam = "6";
                break;
            default:
                break;
        }

        string sourceParam = "none";
        string formateParam = "none";

        if (PlayArgs.IsOnline)
        {
            sourceParam = "stream";

            if (PlayArgs.Path.Contains("http://") || PlayArgs.Path.Contains("https://"))
            {
                formateParam = PlayArgs.Path.Substring(PlayArgs.Path.LastIndexOf('.') + 1, PlayArgs.Path.Length - PlayArgs.Path.LastIndexOf('.') - 1);
            }
            else if (PlayArgs.Path.Contains("qstp://"))
            {
                formateParam = "none";
            }
        }
        else
        {
            sourceParam = "local";
            formateParam = PlayArgs.Path.Substring(PlayArgs.Path.LastIndexOf('.') + 1, PlayArgs.Path.Length - PlayArgs.Path.LastIndexOf('.') - 1);
        }

        string modeTypeParam = string.Empty;

        if (CurrentPlayView.Parameters.IsVrMode)
        {
            modeTypeParam = "2";
        }
        else
        {
            modeTypeParam = "1";
        }

        // Only the "7" report sent from OnEnd carries the accumulated play time; other reports
        // leave that pair out.
        if (_type == "7")
        {
            // Values follow their keys in alternating order, and the path goes through
            // CodingHelper.EncodeBase64.
            Reporter.Report(ReportConstants.ReportType_VV, new string[] { "vv_list_frompage", sourceParam, "vv_list_movietype", modeParam, "vv_list_mode", modeTypeParam, "vv_list_format", formateParam, "vv_list_utime", _totalPlayTime.ToString(), "type", _type, "vv_list_url", CodingHelper.EncodeBase64(PlayArgs.Path) });
        }
        else
        {
            Reporter.Report(ReportConstants.ReportType_VV, new string[] { "vv_list_frompage", sourceParam, "vv_list_movietype", modeParam, "vv_list_mode", modeTypeParam, "vv_list_format", formateParam, "type", _type, "vv_list_url", CodingHelper.EncodeBase64(PlayArgs.Path) });
        }
    }
}
