/*
 * Drives the playback control panel's visibility through its CanvasGroup alpha. Focus entering the
 * panel fades it in and cancels any pending hide, while focus leaving schedules a "HideUi" call 2
 * seconds later. Start-up schedules the same call, so the panel hides by itself unless focus
 * reaches it first. Pause blocks both the fade-in and the rescheduled hide. IsControlPanelVisible
 * and the cursor are switched together with each fade, and the play-mode list is coloured to mark
 * the current mode.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class DSNormalVideoPlayView : VideoPlayViewBase
{
    public OperatableItem Panel;
    public CanvasGroup CanvasGroup;
    public OperatableItem PlayPanelMask;
    public Color SelColor;

    protected override void Awake()
    {
        base.Awake();
        EventTriggerListener.Get(_progressbar.gameObject).onClick += ProgressSliderSelect;
        Panel.GotFocuseCallback = PanelEnter;
        Panel.LostFocusCallback = PanelExit;
        // Without focus reaching the panel within 2 seconds, the controls fade out on their own.
        Invoke("HideUi", 2f);
        PlayPanelMask.LostFocusCallback = PlayPanelLostFocus;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Pointer input is disabled and hidden on enable, and only the "EnableCursor" call queued
        // 1.5 seconds later can bring it back.
        InputManager.Instance.CursorInputModule.Disable = true;
        InputManager.Instance.CursorInputModule.ShowCursor = false;
        Invoke("EnableCursor", 1.5f);
    }

    private void PlayPanelLostFocus(OperatableItem obj)
    {
        _playModelPanel.gameObject.SetActive(false);
    }

    public override void SetplayModelPanelFocus()
    {
        for (int i = 0; i < _playModelPanel.Items.Count; i++)
        {
            // Every item is unfocused first, so the colours below are the only mark of the current
            // mode.
            _playModelPanel.Items[i].LostFocus();
            // Items are numbered from one, so PlayMode 0 matches Id 1 and PlayMode 2 matches Id 3;
            // every other item gets white text.
            if (_playModelPanel.Items[i].Id == (int)Parameters.PlayMode + 1)
            {
                if (_playModelPanel.Items[i].NormalObject != null && _playModelPanel.Items[i].NormalObject.GetComponent<Text>() != null)
                {
                    _playModelPanel.Items[i].NormalObject.GetComponent<Text>().color = SelColor;
                }

                if (_playModelPanel.Items[i].FocusedObject != null && _playModelPanel.Items[i].FocusedObject.GetComponentInChildren<Text>() != null)
                {
                    _playModelPanel.Items[i].FocusedObject.GetComponentInChildren<Text>().color = SelColor;
                }
            }
            else
            {
                if (_playModelPanel.Items[i].NormalObject != null && _playModelPanel.Items[i].NormalObject.GetComponent<Text>() != null)
                {
                    _playModelPanel.Items[i].NormalObject.GetComponent<Text>().color = Color.white;
                }

                if (_playModelPanel.Items[i].FocusedObject != null && _playModelPanel.Items[i].FocusedObject.GetComponentInChildren<Text>() != null)
                {
                    _playModelPanel.Items[i].FocusedObject.GetComponentInChildren<Text>().color = Color.white;
                }
            }
        }
    }

    private void PanelExit(OperatableItem go)
    {
        // While paused, no hide is queued and the panel stays as it is.
        if (Parameters.Paused)
        {
            return;
        }
        Invoke("HideUi", 2f);
    }

    void HideUi()
    {
        // The alpha fades over 0.2 seconds, but the play-mode panel, visibility flag and cursor
        // change at once.
        DOTween.To(
            () => { return CanvasGroup.alpha; },
            x => CanvasGroup.alpha = x, 0, 0.2f);
        _playModelPanel.gameObject.SetActive(false);
        IsControlPanelVisible = false;
        HideCursor();
    }

    void PanelEnter(OperatableItem obj)
    {
        if (Parameters.Paused)
        {
            return;
        }
        // The pending hide is dropped, or it would undo this fade-in 2 seconds later.
        CancelInvoke("HideUi");
        DOTween.To(
            () => { return CanvasGroup.alpha; },
            x => CanvasGroup.alpha = x, 1f, 0.2f);
        IsControlPanelVisible = true;
        ShowCursor();
    }

    protected override void ShowControlPanel()
    {
        CancelInvoke("HideUi");
        // Alpha is set directly with no tween, so the panel appears at once.
        CanvasGroup.alpha = 1f;
        IsControlPanelVisible = true;
        ShowCursor();
    }

    public override MessageBox ShowPromptMessageBox(string title, string content, string okButton)
    {
        var box = base.ShowPromptMessageBox(title, content, okButton);
        // The box is shrunk to a fifth of the size the base method gives it.
        box.transform.localScale = Vector3.one * 0.2f;
        return box;
    }

    public override MessageBox ShowConfirmMessageBox(string title, string content, string yesButton, string noButton)
    {
        var box = base.ShowConfirmMessageBox(title, content, yesButton, noButton);
        box.transform.localScale = Vector3.one * 0.2f;
        return box;
    }
}
