using UnityEngine;
using UnityEngine.UI;

public class ShowFps : MonoBehaviour
{

	// Attach this script as a Component of a UI Text to display
	// frames per second in that Text.
	// The frame rate is calculated and displayed every
	// UpdateInterval, coloured by how high it is
	// ----------------------------------------------
	const float UpdateInterval = 0.5f; // The interval at which to update. In seconds

	private float _lastUpdateTime;
	private int _frameCount;
	private float _fps;

	private Text _label;

	// Use this for initialization
	private void Start ()
	{
		_label = transform.GetComponent<Text>();
        // Keeps the counter from catching clicks meant for controls beneath it.
        _label.raycastTarget = false;
    }

	// Update is called once per frame
	private void Update ()
	{
		++_frameCount;
		// realtimeSinceStartup ignores Time.timeScale, so the counter keeps updating while the
		// game is paused or slowed.
		if (Time.realtimeSinceStartup > _lastUpdateTime + UpdateInterval)
		{
			// Frames divided by real elapsed time. For example, 30 frames over 0.6 s gives 50,
			// which is not above 50, so the label shows yellow.
			_fps = _frameCount/(Time.realtimeSinceStartup - _lastUpdateTime);
			_frameCount = 0;
			_lastUpdateTime = Time.realtimeSinceStartup;
			DrawFps();
		}
	}

	void DrawFps()
	{
		if (_fps > 50f)
		{
			_label.color = new Color(0f, 1f, 0f);
		}
		else if (_fps > 40f)
		{
			_label.color = new Color(1f, 1f, 0f);
		}
		else
		{
			_label.color = new Color(1f, 0f, 0f);
		}
		_label.text = "Fps: " + Mathf.RoundToInt(_fps);
	}
}
