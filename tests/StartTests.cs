using System;
using System.IO;
using AlvoMex;
using com.mj.govrpro.unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The jobs the start joins, driven through its scenes and commands.
public class StartTests
{
    private static GameObject Find(string path)
    {
        return GameObject.Find(path);
    }

    // The player scene launched with StreamingAssets/3.mp4 (30 s, 1920x1080), run for 1 s.
    private static void Launch(bool panorama)
    {
        Engine.Reset();
        UnityIntentData.Reset();
        Scenes.Register();
        string path = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "3.mp4");
        UnityIntentData.SetLaunchJson("{\"key_video_url\": \"file://" + path + "\", \"key_video_name\": \"Sample\", \"key_video_position\": 0, "
            + "\"key_video_online\": false, \"key_video_ispanorama\": " + (panorama ? "true" : "false") + ", \"key_isoutside\": true, \"key_language\": 0}");
        SceneManager.LoadScene("player");
        Engine.Run(1f);
    }

    private static void TurnHeadTo(Vector3 point)
    {
        Vector3 d = point - Find("DoubleScreen/VrHead/VrCenterCamera").transform.position;
        float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
        Find("DoubleScreen/VrHead").transform.localEulerAngles = new Vector3(pitch, (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
    }

    [Fact]
    public void DragLooksAroundA360Video()
    {
        Launch(true);
        Program.Do("drag 100 -50");
        // 0.3 degrees a pixel: yaw on the outer pivot, pitch on the inner one.
        Assert.Equal(330f, Find("SingleScreen/Yaw").transform.localEulerAngles.y, 1);
        Assert.Equal(345f, Find("SingleScreen/Yaw/Pitch").transform.localEulerAngles.x, 1);
        Assert.Equal(0f, Find("SingleScreen/Yaw").transform.localEulerAngles.x, 1);
        Assert.True(Find("SingleScreen/Yaw/Pitch/CenterCamera").activeInHierarchy);
    }

    [Fact]
    public void VrPanoPanelFollowsHeadPitch()
    {
        Launch(true);
        Program.Do("tap SingleScreen/UiRoot/NormalPlayView/Down/Vr");
        Engine.Run(0.5f);
        Assert.Null(Find("SingleScreen"));
        GameObject panel = Find("VrPanoPlayView").transform.Find("ControlPanel").gameObject;
        Transform head = Find("DoubleScreen/VrHead").transform;
        Assert.False(panel.activeSelf);

        head.localEulerAngles = new Vector3(35, 40, 0);
        Engine.Step();
        Assert.True(panel.activeSelf);
        Assert.Equal(40f, panel.transform.localEulerAngles.y, 1);
        // Between the show band (30-42) and the hide limits (20, 50) it stays.
        head.localEulerAngles = new Vector3(45, 60, 0);
        Engine.Step();
        Assert.True(panel.activeSelf);
        Assert.Equal(40f, panel.transform.localEulerAngles.y, 1);
        head.localEulerAngles = new Vector3(10, 60, 0);
        Engine.Step();
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void TouchControlsFadeAfterThreeSeconds()
    {
        Launch(false);
        var view = UnityEngine.Object.FindObjectOfType<SsVideoPlayView>();
        Engine.Run(1.5f);
        Assert.True(view.DownCanvas.gameObject.activeSelf);
        Assert.Equal(1f, view.DownCanvas.alpha);
        Engine.Run(1f);
        Assert.False(view.DownCanvas.gameObject.activeSelf);
        Assert.False(view.TopCanvas.gameObject.activeSelf);
        Assert.Equal(0f, view.TopCanvas.alpha);

        // A tap on the screen brings them back, and they fade again 3 s after the finger is up.
        Program.Do("tap SingleScreen/UiRoot/NormalPlayView/Mask");
        Engine.Run(0.5f);
        Assert.True(view.DownCanvas.gameObject.activeSelf);
        Assert.Equal(1f, view.DownCanvas.alpha);
        Engine.Run(3f);
        Assert.False(view.DownCanvas.gameObject.activeSelf);

        // Hidden by a tap, they stay hidden.
        Program.Do("tap SingleScreen/UiRoot/NormalPlayView/Mask");
        Program.Do("tap SingleScreen/UiRoot/NormalPlayView/Mask");
        Engine.Run(4f);
        Assert.False(view.DownCanvas.gameObject.activeSelf);
    }

    [Fact]
    public void GazeOnTheVrProgressBarSeeks()
    {
        Launch(true);
        Program.Do("tap SingleScreen/UiRoot/NormalPlayView/Down/Vr");
        Engine.Run(2f);
        // Looking at the bar brings the panel up; then the gaze rests at three quarters of the bar.
        Program.Do("look VrPanoPlayView/ControlPanel/Body/Progress");
        Transform bar = Find("VrPanoPlayView/ControlPanel/Body/Progress").transform;
        TurnHeadTo(bar.TransformPoint(new Vector3(300, 0, 0)));
        Engine.Run(1f);
        int before = BraneTroManager.Instance.GetSeekPosition();
        Assert.InRange(before, 2000, 5000);
        // The dwell click comes 1.5 s after the gaze entered.
        Engine.Run(1f);
        Assert.InRange(BraneTroManager.Instance.GetSeekPosition(), 22500, 23500);
        EventSystem.Gaze = null;
    }

    [Fact]
    public void DemoSeeksSwitchesDecoderRotatesAndShowsSubtitles()
    {
        Engine.Reset();
        Scenes.Register();
        string home = Directory.GetCurrentDirectory();
        Program.EnterStreamingAssets();
        try
        {
            BraneTroDemo.sPath = "3.mp4";
            SceneManager.LoadScene("Demo");
            Engine.Run(1f);
            // Two presses add up to +10 s, applied once 2 s have passed since the last one. The
            // side subtitle (3.srt) follows the decoder's own position: 0.5-9 s, then 9-20 s.
            Program.Do("gui 快进");
            Program.Do("gui 快进");
            Engine.Run(1.9f);
            Assert.Contains("Hello from the side subtitle", GUI.Labels);
            Engine.Run(0.7f);
            Assert.Contains("The middle of the video", GUI.Labels);
            // +10 s from where the first press was (about 0.9 s), then 0.6 s more of playing.
            int position = BraneTroManager.Instance.GetSeekPosition();
            Assert.InRange(position, 11000, 12000);

            // Software decoding takes over at the current position.
            Program.Do("gui 软解");
            Engine.Run(1f);
            Assert.Equal(BraneTroType.CPU_PLAYER, BraneTroManager.Instance.CurrentPlayerType);
            Assert.InRange(BraneTroManager.Instance.GetSeekPosition(), position, position + 1500);
            Assert.EndsWith(" / 00:00:30", GUI.Labels[0]);
            Assert.Contains("The middle of the video", GUI.Labels);

            Program.Do("gui 旋转屏幕");
            Assert.Equal(90, BFScreenManager.CurrentScreen.GetScreenRotator());
            GameObject right = UnityEngine.Object.FindObjectOfType<BraneTroDemo>().rightmesh.gameObject;
            Assert.False(right.activeSelf);
            Program.Do("gui 3D/2D");
            Assert.True(right.activeSelf);
            Assert.Equal(LayerMask.NameToLayer("layer_right"), right.layer);
            Program.Do("gui 3D/2D");
            Assert.False(right.activeSelf);
        }
        finally
        {
            BraneTroDemo.sPath = string.Empty;
            Directory.SetCurrentDirectory(home);
        }
    }
}
