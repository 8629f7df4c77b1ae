/*
 * Base class for play views. It binds the title, time labels, progress slider, play/pause button,
 * play-mode panel and VR button to one shared VideoPlayViewParameters object, and drives playback
 * through the BraneTroManager singleton. Initialize must run before anything reads Parameters,
 * because it is null until then. While the view is enabled, UpdateCurrentPosition polls the
 * position every second unless paused or seeking, and UpdateProgress turns millisecond positions
 * into a slider fraction and hh:mm:ss text. The mode and VR buttons change Parameters in place and
 * then fire callbacks so the owner can rebuild the view; subclasses fill in ShowControlPanel and
 * may replace ProgressSliderSelect.
 */
using System;
using System.IO;

using I2.Loc;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VideoPlayViewBase : ViewBase
{

    #region 从animator迁移过来的ui相关
    [SerializeField]
    protected Text _titleLabel;
    [SerializeField]
    protected Text _curTimeLabel;
    [SerializeField]
    protected Text _totalTimeLabel;
    [SerializeField]
    protected Text _currentPlayModeLabel;
    [SerializeField]
    protected Text _currentPlayModeFocusLabel;
    [SerializeField]
    protected Text _vrModelLabel;
    [SerializeField]
    protected OperatableButton _backButton;
    [SerializeField]
    protected OperatableButton _playButton;
    /// <summary>
    /// The button shows _pauseImage while playing and _playImage while paused; UpdatePauseButton
    /// swaps both its normal and focused images.
    /// </summary>
    [SerializeField]
    protected Sprite _playImage;
    [SerializeField]
    protected Sprite _pauseImage;
    [SerializeField]
    protected OperatableButton _showPlayModePanelButton;
    [SerializeField]
    protected OperatablePanel _playModelPanel;
    [SerializeField]
    protected OperatableButton _vrModelButton;
    /// <summary>
    /// Holds the position as a fraction of Duration, from 0 to 1.
    /// </summary>
    [SerializeField]
    protected Slider _progressbar;
    [SerializeField]
    protected GameObject _loadingFlag;
    #endregion

    #region 从stage上拖过来的
    /// <summary>
    /// Each callback is null-checked before use; VideoController sets the play-mode and VR-mode
    /// ones and clears them when it replaces the view.
    /// </summary>
    public Action PlayModeChangedCallback;
    public Action VrModeChangedCallback;
    public Action PauseCallback;
    public Action ContinueCallback;
    public Action BackCallback;


    #endregion

    #region 就这两个公用
    /// <summary>
    /// EnableCursor reads this, so the cursor shows only while the control panel is visible.
    /// </summary>
    protected bool IsControlPanelVisible
    {
        get;
        set;
    }

    /// <summary>
    /// The same object is passed from view to view on a switch, so playback state and settings
    /// carry over.
    /// </summary>
    public VideoPlayViewParameters Parameters
    {
        get;
        private set;
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        _backButton.SelectCallback = OnBackClick;
        _playButton.SelectCallback = OnPlayClick;
        _showPlayModePanelButton.SelectCallback = OnShowPlayModePanelButtonClick;
        _playModelPanel.ItemSelected = OnPlayModeItemSelected;
        _vrModelButton.SelectCallback = OnVrModeClick;
    }

    #region 从sriptmanager上迁移过来
    public virtual void OnEnable()
    {
        if (_playModelPanel)
        {
            _playModelPanel.gameObject.SetActive(false);
        }
        // InvokeRepeating finds UpdateCurrentPosition by its name as a string; the first call
        // comes after 1 s and then once a second until OnDisable cancels it.
        InvokeRepeating("UpdateCurrentPosition", 1f, 1f);
    }
    protected void EnableCursor()
    {
        InputManager.Instance.CursorInputModule.Disable = false;
        InputManager.Instance.CursorInputModule.ShowCursor = IsControlPanelVisible;
    }

    protected void ShowCursor()
    {
        // Does nothing while the cursor module is disabled, so it cannot bring the cursor back
        // after input was turned off.
        if (!InputManager.Instance.CursorInputModule.Disable)
        {
            InputManager.Instance.CursorInputModule.ShowCursor = true;
        }
    }

    protected void HideCursor()
    {
        InputManager.Instance.CursorInputModule.ShowCursor = false;
    }

    public virtual void OnDisable()
    {
        if (_playModelPanel)
        {
            _playModelPanel.gameObject.SetActive(false);
        }
        CancelInvoke("UpdateCurrentPosition");
    }

    public virtual void OnApplicationPause(bool paused)
    {
        // Going to the background pauses playback unless it is already paused. Coming back in VR
        // resets the sensor orientation. The mode panel closes when the app goes to the
        // background.
        if (paused && !Parameters.Paused)
        {
            Pause();
        }
        if (!paused && Parameters.IsVrMode)
        {
            MojingSDK.Unity_ResetSensorOrientation();
        }
        if (paused && _playModelPanel.gameObject.activeInHierarchy)
        {
            _playModelPanel.gameObject.SetActive(false);
        }
    }
    #endregion

    public virtual void Initialize(VideoPlayViewParameters parameters)
    {
        Parameters = parameters;
        string videoName = Parameters.PlayEventArgs.VideoName;
        // Path.GetExtension gives an empty string when there is no extension. The check also
        // covers null, so the Substring below always has a length to subtract.
        string extension = Path.GetExtension(videoName);
        if (string.IsNullOrEmpty(extension))
        {
            extension = string.Empty;
        }
        // Only the stem is passed to StringHelper.Truncate with 36, and the extension is added
        // back after it: "holiday.mp4" splits into "holiday" and ".mp4".
        _titleLabel.text = string.Format("{0}{1}", StringHelper.Truncate(videoName.Substring(0, videoName.Length - extension.Length), 36), extension);
        _vrModelLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_Switch");
        // ShowLoading and Paused come from Parameters, so a view that replaces another restores
        // the loading tip and the panel.
        ToggleLoadingTip(Parameters.ShowLoading);
        UpdateProgress();
        UpdatePauseButton();
        UpdatePlayMode();
        if (Parameters.Paused)
        {
            ShowControlPanel();
        }
    }

    public virtual void Pause()
    {
        // Playback is paused first and the state recorded before the callback runs;
        // ShowControlPanel comes last.
        AlvoMex.BraneTroManager.Instance.Pause();
        Parameters.Paused = true;
        UpdatePauseButton();
        ToggleLoadingTip(false);
        if (PauseCallback != null)
        {
            PauseCallback();
        }
        ShowControlPanel();
    }

    public virtual void Continue()
    {
        // The control panel is not hidden here; a subclass decides when it goes away.
        AlvoMex.BraneTroManager.Instance.Resume();
        Parameters.Paused = false;
        UpdatePauseButton();
        if (ContinueCallback != null)
        {
            ContinueCallback();
        }
    }

    public virtual void ToggleLoadingTip(bool show)
    {
        _loadingFlag.SetActive(show);
        // Storing the flag keeps it across view switches, since Initialize reads it back.
        Parameters.ShowLoading = show;
    }

    protected virtual void OnVrModeClick(OperatableItem operatableItem)
    {
        operatableItem.LostFocus();
        // The flag changes before the callback, because the owner picks the next view from this
        // value.
        Parameters.IsVrMode = !Parameters.IsVrMode;
        if (VrModeChangedCallback != null)
        {
            VrModeChangedCallback();
        }
    }

    private void OnShowPlayModePanelButtonClick(OperatableItem operatableItem)
    {
        _playModelPanel.gameObject.SetActive(true);
        SetplayModelPanelFocus();
    }

    protected virtual void OnPlayModeItemSelected(OperatableItem operatableItem)
    {
        // Ids 1 to 6 map to the modes. Any other id leaves the mode unchanged, but the labels,
        // camera event and callback below still run.
        switch (operatableItem.Id)
        {
            case 1:
                Parameters.PlayMode = PlayMode.Normal;
                break;
            case 2:
                Parameters.PlayMode = PlayMode.NormalLR;
                break;
            case 3:
                Parameters.PlayMode = PlayMode.Panorama360;
                break;
            case 4:
                Parameters.PlayMode = PlayMode.Panorama360UD;
                break;
            case 5:
                Parameters.PlayMode = PlayMode.Panorama180LR;
                break;
            case 6:
                Parameters.PlayMode = PlayMode.Cube;
                break;
        }
        UpdatePlayMode();
        SetplayModelPanelFocus();
        // The callback may replace this view, and the panel is hidden only after it returns.
        if (PlayModeChangedCallback != null)
        {
            PlayModeChangedCallback();
        }
        _playModelPanel.gameObject.SetActive(false);
    }

    protected virtual void OnPlayClick(OperatableItem operatableItem)
    {
        if (Parameters.Paused)
        {
            Continue();
        }
        else
        {
            Pause();
        }
        UpdatePauseButton();
    }

    protected virtual void OnBackClick(OperatableItem operatableItem)
    {
        if (BackCallback!=null)
        {
            BackCallback();
        }
        if (operatableItem != null)
        {
            operatableItem.LostFocus();
        }
    }

    public override void OnBackButtonUp()
    {
        // Any open message box closes first, so back dismisses it and the view together.
        MessageBox.CloseCurrent();
        OnBackClick(null);
    }

    protected virtual void Seek(float pos)
    {
        // The fraction scales the player's duration and is truncated to an int. For example, 0.25
        // of 600000 ms gives 150000.
        int seekPos = (int)(pos * AlvoMex.BraneTroManager.Instance.GetDuration());
        AlvoMex.BraneTroManager.Instance.SeekTo(seekPos);
        // IsSeeking stops the once-a-second poll from moving the slider back; it stays set until
        // ToggleSeekStatus(false) is called.
        Parameters.IsSeeking = true;
        Parameters.CurrentPosition = seekPos;
        UpdateProgress();
    }

    protected virtual void UpdateCurrentPosition()
    {
        if (Parameters.Paused || Parameters.IsSeeking)
        {
            return;
        }
        Parameters.CurrentPosition = AlvoMex.BraneTroManager.Instance.GetSeekPosition();
        // Duration is fetched only while it is 0 or less, and fetched again each tick until it
        // becomes positive.
        if (Parameters.Duration <= 0)
        {
            Parameters.Duration = AlvoMex.BraneTroManager.Instance.GetDuration();
        }
        UpdateProgress();
    }

    protected virtual void UpdateProgress()
    {
        // When Duration is 0 or less the slider is left alone, except that position 0 always
        // resets it to 0. The float cast avoids integer division: 150000 / 600000 gives 0.25.
        if (Parameters.Duration > 0)
        {
            _progressbar.value = Parameters.CurrentPosition / (float)Parameters.Duration;
        }
        if (Parameters.CurrentPosition == 0)
        {
            _progressbar.value = 0;
        }
        _curTimeLabel.text = string.Format("{0}", FormatIntToTimeStr(Parameters.CurrentPosition));
        _totalTimeLabel.text = string.Format("/{0}", FormatIntToTimeStr(Parameters.Duration));
    }

    protected virtual void UpdatePauseButton()
    {
        if (!Parameters.Paused)
        {
            _playButton.NormalObject.GetComponent<Image>().sprite = _pauseImage;
            _playButton.FocusedObject.GetComponent<Image>().sprite = _pauseImage;
        }
        else
        {
            _playButton.NormalObject.GetComponent<Image>().sprite = _playImage;
            _playButton.FocusedObject.GetComponent<Image>().sprite = _playImage;
        }

    }

    protected virtual void UpdatePlayMode()
    {
        switch (Parameters.PlayMode)
        {
            case PlayMode.Normal:
                _currentPlayModeLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_Normal");
                _currentPlayModeFocusLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_Normal");
                break;
            case PlayMode.NormalLR:
                _currentPlayModeLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_NormalLR");
                _currentPlayModeFocusLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_NormalLR");
                break;
            case PlayMode.Panorama360:
                _currentPlayModeLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_360");
                _currentPlayModeFocusLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_360");
                break;
            case PlayMode.Panorama360UD:
                _currentPlayModeLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_360UD");
                _currentPlayModeFocusLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_360UD");
                break;
            case PlayMode.Panorama180LR:
                _currentPlayModeLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_180LR");
                _currentPlayModeFocusLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_180LR");
                break;
            case PlayMode.Cube:
                _currentPlayModeLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_Cube");
                _currentPlayModeFocusLabel.text = LocalizationManager.GetTermTranslation("Play_Mode_Cube");
                break;
            default:
                break;
        }
        App.Instance.EventManager.SendEvent(new CustomEventArgs(EventNames.SetCamera.ToString()) { Data = Parameters.PlayMode });
    }

    protected string FormatIntToTimeStr(int nSeek)
    {
        int nHours = 0, nMinute = 0;
        // Takes milliseconds. For example, 3725000 gives 3725 s, then 62 min 5 s, then 1 h 2 min,
        // so "01:02:05". Hours are padded to two digits but not capped.
        int nSecond = nSeek / 1000;
        if (nSecond >= 60)
        {
            nMinute = nSecond / 60;
            nSecond = nSecond % 60;
        }

        if (nMinute >= 60)
        {
            nHours = nMinute / 60;
            nMinute = nMinute % 60;
        }

        string strH = nHours < 10 ? "0" + nHours : nHours.ToString();
        string strM = nMinute < 10 ? "0" + nMinute : nMinute.ToString();
        string strS = nSecond < 10 ? "0" + nSecond : nSecond.ToString();

        return strH + ":" + strM + ":" + strS;
    }

    protected virtual void ProgressSliderSelect(GameObject go, PointerEventData eventData)
    {
        Camera cam = eventData.enterEventCamera;
        // Finds the point along the camera's forward ray at the hit distance plus the near clip
        // plane. That point is taken into the slider's local space, whose x is centred, so half
        // the width is added. For example, with width 400 and local x -100: (−100+200)/400 = 0.25.
        float dis = eventData.pointerCurrentRaycast.distance + cam.nearClipPlane;
        Vector3 endWorld = cam.transform.position + cam.transform.forward * dis;
        float width = _progressbar.GetComponent<RectTransform>().rect.width;
        float eventX = _progressbar.transform.InverseTransformPoint(endWorld).x + width * 0.5f;
        float pos = eventX / width;
        Seek(pos);
    }

    /// <summary>
    /// methord for whole app use
    /// always modal
    /// </summary>
    public virtual MessageBox ShowPromptMessageBox(string title, string content, string okButton)
    {
        return MessageBox.ShowPromptMessage(title, content, okButton);
    }

    public virtual MessageBox ShowConfirmMessageBox(string title, string content, string yesButton, string noButton)
    {
        return MessageBox.ShowConfirmMessage(title, content, yesButton, noButton);
    }

    public virtual Message ShowmMessage(string content, Vector3 size, float showTime = 2.0f)
    {
        return Message.Show(content, size, showTime);
    }

    public virtual void SetplayModelPanelFocus()
    {
        for (int i = 0; i < _playModelPanel.Items.Count; i++)
        {
            _playModelPanel.Items[i].LostFocus();
            // The item focused is the one whose Id equals the PlayMode integer plus one. Every
            // other item loses focus.
            if (_playModelPanel.Items[i].Id == (int)Parameters.PlayMode + 1)
            {
                _playModelPanel.Items[i].GotFocus();
            }
        }
    }

    /// <summary>
    /// Empty here; Pause and Initialize call it, and subclasses fill it in to show their bars.
    /// </summary>
    protected virtual void ShowControlPanel()
    {
    }

    /// <summary>
    /// 给继承实现的view设定拖动状态
    /// </summary>
    public void ToggleSeekStatus(bool isSeeking)
    {
        // Subclasses set this true while the slider is held, so UpdateCurrentPosition does not
        // fight the drag.
        Parameters.IsSeeking = isSeeking;
    }

}
