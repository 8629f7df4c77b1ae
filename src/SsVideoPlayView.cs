/*
 * Adds an auto-hiding control bar and touch-drag handling to the base play view. Awake wires the
 * slider's press, release and click and the full-screen mask's tap to ToggleUi, then starts a
 * 3-second countdown that Update runs down each frame; when it expires while _fadeOut is set, the
 * top and bottom bars tween to transparent and are deactivated. A finger down stops the countdown
 * and a finger up restarts it, so the bars stay up while the screen is touched. Solo drags are
 * forwarded as a synced event in panoramic and cube modes outside VR, and a real drag blocks
 * tap-to-toggle until 0.1 s after release.
 */
using DG.Tweening;
using Lean;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SsVideoPlayView : VideoPlayViewBase
{
    #region fade ui animator
    /// <summary>
    /// Seconds left before the bars hide on their own; BeginFade sets it to 3 and Update subtracts
    /// the frame time.
    /// </summary>
    private float _fadeTime;
    private bool _beginFade = false;
    /// <summary>
    /// 上控制条
    /// </summary>
    public CanvasGroup TopCanvas;
    /// <summary>
    /// 下控制条
    /// </summary>
    public CanvasGroup DownCanvas;
    /// <summary>
    /// 这个一定要有一个透明的mask盖在面板上
    /// </summary>
    public OperatableButton ColliderMask;

    /// <summary>
    /// Direction of the next ToggleUi: true means the next toggle hides the bars. ToggleUi flips it
    /// after each toggle it actually applies, and ShowControlPanel and Continue force it back to
    /// true.
    /// </summary>
    private bool _fadeOut = true;
    #endregion

    #region Ss手势，底部拖拽判断
    /// <summary>
    /// Set between press and release on the slider; while set, solo drags are ignored so scrubbing
    /// does not also rotate the view.
    /// </summary>
    private bool _isDraggingProgressbar = false;
    /// <summary>
    /// Set by a drag past the threshold and cleared 0.1 s after the finger lifts, so the release at
    /// the end of a drag is not taken as a tap by ToggleUi.
    /// </summary>
    private bool _isDragging = false;
    #endregion

    public Action<bool> OnProgressSelected;
    public Action<float> OnProgressValueChange;

    protected override void Awake()
    {
        base.Awake();
        // Press marks seeking, release seeks and clears it, and click seeks too; the countdown
        // below lets the bars hide 3 s after the view wakes if nothing touches it.
        EventTriggerListener.Get(_progressbar.gameObject).onDown += OnProgressbarDown;
        EventTriggerListener.Get(_progressbar.gameObject).onUp += OnProgressbarUp;
        EventTriggerListener.Get(_progressbar.gameObject).onClick += ProgressSliderSelect;

        ColliderMask.SelectCallback = ToggleUi;
        BeginFade();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // LeanTouch events are static, so OnDisable must remove exactly these handlers, or a
        // disabled view keeps reacting to touches.
        LeanTouch.OnSoloDrag += OnSsPlayViewDrag;
        LeanTouch.OnFingerUp += OnFingerUp;
        LeanTouch.OnFingerDown += OnFingerDown;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        LeanTouch.OnSoloDrag -= OnSsPlayViewDrag;
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnFingerDown -= OnFingerDown;
    }

    private void Update()
    {
        // The timer fires once per BeginFade: on expiry it hides the bars only if they are
        // showing, and StopFade runs either way.
        if (_beginFade)
        {
            _fadeTime -= Time.deltaTime;
            if (_fadeTime <= 0)
            {
                if (_fadeOut)
                {
                    ToggleUi(null);
                }
                StopFade();
            }
        }
    }

    private void OnSsPlayViewDrag(Vector2 vector2)
    {
        if (_isDraggingProgressbar)
        {
            return;
        }
        // Squared length above 9 means longer than 3 units: a delta of (2,2) gives 8 and is not a
        // drag, (3,1) gives 10 and is.
        if (vector2.sqrMagnitude > 9)
        {
            _isDragging = true;
        }
        if (!Parameters.IsVrMode)
        {
            // Normal and NormalLR are not listed, so flat video never forwards drags; the delta
            // goes out as the event data.
            if (Parameters.PlayMode == PlayMode.Panorama180LR || Parameters.PlayMode == PlayMode.Panorama360 || Parameters.PlayMode == PlayMode.Panorama360UD || Parameters.PlayMode == PlayMode.Cube)
            {
                App.Instance.EventManager.SendEvent(new CustomEventArgs(EventNames.OnSSPlayViewDrag.ToString()) { Data = vector2, IsSynced = true });
            }
        }
    }

    private void OnProgressbarDown(GameObject go)
    {
        _isDraggingProgressbar = true;
        // Sets Parameters.IsSeeking so the base class's once-a-second position poll stops
        // overwriting the slider while it is held.
        ToggleSeekStatus(true);
    }

    private void OnProgressbarUp(GameObject go, PointerEventData pData)
    {
        _isDraggingProgressbar = false;
        // Seek sets IsSeeking itself, so clearing it afterwards is what lets the periodic position
        // updates resume.
        ProgressSliderSelect(go, pData);
        ToggleSeekStatus(false);
    }

    private void OnFingerDown(LeanFinger finger)
    {
        StopFade();
    }

    private void OnFingerUp(LeanFinger finger)
    {
        BeginFade();
        // Invoke finds DisableDrag by its name as a string, so renaming that method silently stops
        // _isDragging from being cleared.
        Invoke("DisableDrag", 0.1f);
    }

    private void DisableDrag()
    {
        _isDragging = false;

    }

    private void ToggleUi(OperatableItem obj)
    {
        // While paused the bars stay up, since Pause shows them through ShowControlPanel.
        if (_isDragging || Parameters.Paused)
        {
            return;
        }
        if (_fadeOut)
        {
            IsControlPanelVisible = false;
            _playModelPanel.gameObject.SetActive(false);
            DOTween.To(() => TopCanvas.alpha, (x) => TopCanvas.alpha = x, 0f, 0.2f);
            // The canvases are deactivated only when the bottom bar's 0.2 s fade completes, so the
            // fade stays visible.
            DOTween.To(() => DownCanvas.alpha, (x) => DownCanvas.alpha = x, 0f, 0.2f).OnComplete(DisableUi);
        }
        else
        {
            IsControlPanelVisible = true;
            // The canvases are activated before the alpha tweens begin, because a hidden object
            // would not show the fade-in.
            TopCanvas.gameObject.SetActive(true);
            DownCanvas.gameObject.SetActive(true);
            DOTween.To(() => TopCanvas.alpha, (x) => TopCanvas.alpha = x, 1f, 0.2f);
            DOTween.To(() => DownCanvas.alpha, (x) => DownCanvas.alpha = x, 1f, 0.2f);
        }
        _fadeOut = !_fadeOut;
    }

    private void DisableUi()
    {
        TopCanvas.gameObject.SetActive(false);
        DownCanvas.gameObject.SetActive(false);


    }

    protected override void ProgressSliderSelect(GameObject go, PointerEventData eventData)
    {
        // Uses the slider's own 0..1 value instead of the base class's ray projection; eventData
        // is ignored, so the release handler can pass its own data.
        Seek(_progressbar.value);
    }

    public override void Continue()
    {
        base.Continue();
        // Pause forced the bars visible; resetting _fadeOut and the timer lets them hide 3 s after
        // playback resumes.
        _fadeOut = true;
        BeginFade();

    }

    #region fade控制

    private void BeginFade()
    {
        _beginFade = true;
        // Every call restarts the full 3 seconds, so each finger-up pushes the hide time back.
        _fadeTime = 3;
    }

    private void StopFade()
    {
        _beginFade = false;
    }
    #endregion

    protected override void ShowControlPanel()
    {
        base.ShowControlPanel();
        // Alpha is set at once rather than tweened, which cancels the look of any fade in
        // progress.
        TopCanvas.alpha = 1f;
        DownCanvas.alpha = 1f;
        TopCanvas.gameObject.SetActive(true);
        DownCanvas.gameObject.SetActive(true);
        _fadeOut = true;
        // The countdown stops so the panel stays up while paused; Continue starts it again.
        StopFade();
        IsControlPanelVisible = true;
    }
}
