/*
 * A VR view for panoramic video that raises a control panel when playback is paused or the head
 * pitches into a band, and hides it again when the head leaves a wider band. The panel's
 * visibility drives IsControlPanelVisible and the cursor. It also colours the current play-mode
 * item and shrinks message boxes for world-space display.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

public class DSPanoVideoPlayView : VideoPlayViewBase
{
	/// <summary>
	/// Cached from CameraHelper.VrHead; Update retries while it is null, and the panel logic runs
	/// only once it is found.
	/// </summary>
	private GameObject _vrHead;
	/// <summary>
	/// 菜单面板
	/// </summary>
	public GameObject ControlPanel;
    /// <summary>
    /// 播放操作按钮
    /// </summary>
    public OperatableItem PlayPanelMask;
    /// <summary>
    /// 画布
    /// </summary>
    public Canvas Canvas;
    /// <summary>
    /// 按钮选择颜色
    /// </summary>
    public Color SelColor;

    protected override void Awake()
    {
        base.Awake();
        // Clicking the progress bar calls ProgressSliderSelect. Focus leaving PlayPanelMask closes
        // the play-mode panel through PlayPanelLostFocus.
        EventTriggerListener.Get(_progressbar.gameObject).onClick += ProgressSliderSelect;
        PlayPanelMask.LostFocusCallback = PlayPanelLostFocus;
    }

    protected override void Start()
    {
        base.Start();
		// The world-space canvas uses the center eye camera.
		Canvas.worldCamera = CameraHelper.CenterCamera.GetComponent<Camera>();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Cursor input is switched off and comes back 1.5 seconds later through EnableCursor,
        // which is invoked by string name, so renaming that method stops the call.
        InputManager.Instance.CursorInputModule.Disable = true;
        InputManager.Instance.CursorInputModule.ShowCursor = false;

        Invoke("EnableCursor", 1.5f);
    }

    public override void SetplayModelPanelFocus()
    {
        // Every item is unfocused first. The item whose Id equals the play mode's integer value
        // plus one gets SelColor on its normal and focused text, and all others get white. For
        // example, play mode 0 highlights Id 1.
        for (int i = 0; i < _playModelPanel.Items.Count; i++)
        {
            _playModelPanel.Items[i].LostFocus();
            if (_playModelPanel.Items[i].Id == (int)Parameters.PlayMode + 1)
            {
                if (_playModelPanel.Items[i].NormalObject != null &&
                    _playModelPanel.Items[i].NormalObject.GetComponent<Text>() != null)
                {
                    _playModelPanel.Items[i].NormalObject.GetComponent<Text>().color = SelColor;
                }
                if (_playModelPanel.Items[i].FocusedObject != null &&
                    _playModelPanel.Items[i].FocusedObject.GetComponentInChildren<Text>() != null)
                {
                    _playModelPanel.Items[i].FocusedObject.GetComponentInChildren<Text>().color = SelColor;
                }
            }
            else
            {
                if (_playModelPanel.Items[i].NormalObject != null &&
                    _playModelPanel.Items[i].NormalObject.GetComponent<Text>() != null)
                {
                    _playModelPanel.Items[i].NormalObject.GetComponent<Text>().color = Color.white;
                }
                if (_playModelPanel.Items[i].FocusedObject != null &&
                    _playModelPanel.Items[i].FocusedObject.GetComponentInChildren<Text>() != null)
                {
                    _playModelPanel.Items[i].FocusedObject.GetComponentInChildren<Text>().color = Color.white;
                }
            }
            
        }
    }

	private void Update() {
		if (_vrHead == null){
			_vrHead = CameraHelper.VrHead;
		}

		if (_vrHead != null){
            var eulerAngle = _vrHead.transform.localEulerAngles;
			// Pausing forces the panel open and turns it to the head's yaw so it appears in front.
			if (Parameters.Paused){
				if (!ControlPanel.activeSelf) {
					ControlPanel.SetActive (true);
					ControlPanel.transform.localEulerAngles = new Vector3 (0f, eulerAngle.y, 0f);
                    IsControlPanelVisible = true;
                    ShowCursor();
                }
			} else {
				if (ControlPanel.activeSelf) {
                    if (!_playModelPanel.gameObject.activeSelf)
                    {
					    // The panel opens only at a pitch of 30–42 degrees but closes only outside
					    // 20–50, so small movements near an edge do not toggle it. It stays open
					    // while the play-mode panel is shown. localEulerAngles runs from 0 to 360,
					    // so a slightly upward pitch reads near 360 and counts as outside.
					    if (eulerAngle.x < 20f || eulerAngle.x > 50f) {
						    ControlPanel.SetActive (false);
                            IsControlPanelVisible = false;
                            HideCursor();
                        }
                    }
				} else {
					if (eulerAngle.x > 30f && eulerAngle.x < 42f) {
						ControlPanel.SetActive (true);
						ControlPanel.transform.localEulerAngles = new Vector3 (0f, eulerAngle.y, 0f);
                        IsControlPanelVisible = true;
                        ShowCursor();
                    }
				}
			}
		}
	}

    private void PlayPanelLostFocus(OperatableItem obj)
    {
        _playModelPanel.gameObject.SetActive(false);
    }

    public override MessageBox ShowPromptMessageBox(string title, string content, string okButton)
    {
        var box = base.ShowPromptMessageBox(title, content, okButton);
        // Prompt and confirm boxes are both scaled to a fifth of their size.
        box.GetComponent<RectTransform>().localScale = Vector3.one * 0.2f;
        return box;
    }

    public override MessageBox ShowConfirmMessageBox(string title, string content, string yesButton, string noButton)
    {
        var box = base.ShowConfirmMessageBox(title, content, yesButton, noButton);
        box.GetComponent<RectTransform>().localScale = Vector3.one * 0.2f;
        return box;
    }
}
