/*
 * Starts local file playback through the GPU player. If an error arrives while the CPU player is
 * current, it shows a localized failure message that ends playback.
 */
using AlvoMex;
using UnityEngine;
using UnityEngine.UI;

public class LocalVideoSubController : VideoSubControllerBase
{
    public override void StartPlay()
    {
        base.StartPlay();
        BraneTroManager.Instance.Play(BraneTroType.GPU_PLAYER, PlayArgs.Path, PlayArgs.StartTime, true, true);
		CurrentPlayView.ToggleLoadingTip(true);
		CurrentPlayView.ToggleSeekStatus(true);
    }

    protected override void OnError()
    {
        base.OnError();
        if (BraneTroManager.Instance.CurrentPlayerType == BraneTroType.CPU_PLAYER)
        {
            ShowDecodeError();
        }
    }

    private void ShowDecodeError()
    {
        // The two-second message calls OnEnd when it hides; the view stays paused until then.
        var message = Message.Show(I2.Loc.LocalizationManager.GetTermTranslation("Play_Failed"), 2f);
        message.OnMessageHide = OnEnd;
        CurrentPlayView.Pause();
    }
}
