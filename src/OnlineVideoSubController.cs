/*
 * Streams online video after checking network reachability, then polls CheckPlayStatus every
 * second to catch stalls and network loss. _stuckPosition and _stuckStartTime hold the last seen
 * position and when it last changed. Errors and mobile data raise confirm boxes whose answers
 * either replay and resume or end playback.
 */
using AlvoMex;
using UnityEngine;

public class OnlineVideoSubController : VideoSubControllerBase
{
	private float _stuckStartTime;
	private int _stuckPosition;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Cancels the repeating stall check that Play starts.
        CancelInvoke("CheckPlayStatus");
    }

    public override void StartPlay()
    {
        base.StartPlay();

        // CheckNetwork returns false on mobile data even when it is allowed, because
        // ShowMobileNetworkTip then calls Play itself; this avoids a second Play.
        if (CheckNetwork(true))
        {
            Play(PlayArgs.StartTime);
        }
	}

    protected override void OnError()
    {
        base.OnError();
        // Only CPU player errors are reported, as a mid-play network error that pauses first.
        if (BraneTroManager.Instance.CurrentPlayerType == BraneTroType.CPU_PLAYER)
        {
            ShowNetworkError(false);
        }
    }

    protected override void OnVideoFirstFrameReadyCallBack()
    {
        base.OnVideoFirstFrameReadyCallBack();
        // Resumes after the first frame unless the user paused in the meantime.
        if (!CurrentPlayView.Parameters.Paused)
        {
            CurrentPlayView.Continue();
        }
    }

    private bool CheckNetwork(bool isStarting)
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                ShowNetworkError(isStarting);
                return false;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                ShowMobileNetworkTip(isStarting);
                return false;
            default:
                return true;
        }
    }

	private void CheckPlayStatus(){
		// Paused time does not count toward a stall, because the timer restarts on each paused
		// tick.
		if (CurrentPlayView.Parameters.Paused) {
			_stuckStartTime = Time.time;
			return;
		}

		int currentPosition = CurrentPlayView.Parameters.CurrentPosition;
		if (currentPosition != _stuckPosition) {
			_stuckPosition = currentPosition;
			_stuckStartTime = Time.time;
			CurrentPlayView.ToggleLoadingTip (false);
		} else {
			// If the position stops changing at time 10, ticks after 13 show the loading tip, and
			// the first tick after 50 opens the network error and skips the network check.
			if (Time.time - _stuckStartTime > 3f) {
				CurrentPlayView.ToggleLoadingTip (true);
			}
			if (Time.time - _stuckStartTime > 40f) {
				ShowNetworkError (false);
				return;
			}
		}

		// Each tick re-checks reachability, so losing the network mid-play pauses playback and
		// prompts.
		CheckNetwork (false);
	}

    private void Play(int startTime)
	{
        BraneTroManager.Instance.Play(BraneTroType.GPU_PLAYER, PlayArgs.Path, startTime, true, false);
        // Stall tracking starts from the requested position; polling begins after one second and
        // repeats every second.
        _stuckPosition = startTime;
		_stuckStartTime = Time.time;
		InvokeRepeating ("CheckPlayStatus", 1f, 1f);
		CurrentPlayView.ToggleLoadingTip (true);
		CurrentPlayView.ToggleSeekStatus (true);
	}

    private void Pause()
    {
        CurrentPlayView.Pause();
        CancelInvoke("CheckPlayStatus");
    }

    private void Continue()
    {
        CurrentPlayView.Continue();
        _stuckStartTime = Time.time;
        // Play may have started the check already; only one may run.
        CancelInvoke("CheckPlayStatus");
        InvokeRepeating("CheckPlayStatus", 1f, 1f);
    }

    private void ShowNetworkError(bool isStarting)
    {
        // Any open box is closed first so only one prompt shows. Mid-play the video is paused; at
        // start nothing is playing yet.
        MessageBox.CloseCurrent();

        if (!isStarting)
        {
            Pause();
        }

        var messageBox =
            CurrentPlayView.ShowConfirmMessageBox(I2.Loc.LocalizationManager.GetTermTranslation("Network_Title"),
                I2.Loc.LocalizationManager.GetTermTranslation("Network_Error"),
                I2.Loc.LocalizationManager.GetTermTranslation("Retry"),
                I2.Loc.LocalizationManager.GetTermTranslation("Quit"));

        messageBox.ConfirmCallback = p => {
            if (p)
            {
                // A retry at start replays from the original start time, and otherwise from the
                // current position. Continue then resumes the view and restarts the single stall
                // check.
                if (isStarting)
                {
                    Play(PlayArgs.StartTime);
                }
                else
                {
                    Play(CurrentPlayView.Parameters.CurrentPosition);
                }

                Continue();
            }
            else
            {
                OnEnd();
            }
        };
    }

    private void ShowMobileNetworkTip(bool isStarting)
    {
        // With mobile data already allowed, a start plays directly and a mid-play check does
        // nothing.
        if (Services.IntentDataService.IsMobileNetworkAllowed())
        {
            if (isStarting)
            {
                Play(PlayArgs.StartTime);
            }
            return;
        }

        MessageBox.CloseCurrent();

        if (!isStarting)
        {
            Pause();
        }

        var messageBox = CurrentPlayView.ShowConfirmMessageBox(I2.Loc.LocalizationManager.GetTermTranslation("Network_Title"),
            I2.Loc.LocalizationManager.GetTermTranslation("Network_MobileTip"), I2.Loc.LocalizationManager.GetTermTranslation("Yes"),
            I2.Loc.LocalizationManager.GetTermTranslation("No"));

        messageBox.ConfirmCallback = b =>
        {
            if (b)
            {
				if (isStarting) {
					Play (PlayArgs.StartTime);
				}
                Continue();
                // Accepting stores the permission, so later checks take the early branch.
                // Mid-play, Yes resumes the paused view without calling Play.
                Services.IntentDataService.SetMobileNetworkAllowed();
            }
            else
            {
                OnEnd();
            }
        };
    }
}
