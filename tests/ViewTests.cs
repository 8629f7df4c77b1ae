/*
 * Tests the player scene's views, play-mode screens, confirm boxes and fading messages by
 * launching it with host JSON, tapping objects by their hierarchy path and checking the screens
 * and labels that result. Launch resets the engine's static state and sends console output into a
 * fresh log. NoExceptions restores the console and fails if the log mentions an exception, so each
 * test calls Launch before NoExceptions. Tap advances one frame so that the handlers' effects and
 * destructions are visible to the assertions that follow.
 */
using System;
using System.IO;
using AlvoMex;
using com.mj.govrpro.unity;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The views, screens and message boxes from their prefabs, in the start's player scene.
/// </summary>
public class ViewTests
{
    /// <summary>
    /// Keeps the real console writer so that NoExceptions can restore it after Launch redirects
    /// output.
    /// </summary>
    private static readonly TextWriter Stdout = Console.Out;
    /// <summary>
    /// Replaced on every Launch, so it holds only the current launch's output.
    /// </summary>
    private static StringWriter _log;

    // The player scene, launched by the host with a local file, as the start does.
    private static VideoPlayViewBase Launch(string name, bool panorama)
    {
        // Both resets are needed because engine and intent state are static and would carry over
        // between tests.
        Engine.Reset();
        UnityIntentData.Reset();
        // The engine logs script exceptions and goes on: they are collected to be checked.
        Console.SetOut(_log = new StringWriter());
        // A sample video copied beside the test binaries.
        string path = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "3.mp4");
        // Every value is a JSON string, including the booleans. The panorama flag decides which
        // view the scene builds, as the VR test checks.
        UnityIntentData.SetLaunchJson("{\"key_video_url\":\"file://" + path + "\",\"key_video_name\":\"" + name
            + "\",\"key_video_position\":\"0\",\"key_video_online\":\"false\",\"key_video_ispanorama\":\"" + (panorama ? "true" : "false")
            + "\",\"key_isoutside\":\"true\",\"key_language\":\"0\"}");
        Scenes.Register();
        SceneManager.LoadScene("player");
        // Half a second of frames lets the scene start and build its view before it is searched
        // for.
        Engine.Run(0.5f);
        return Object.FindObjectOfType<VideoPlayViewBase>();
    }

    private static void NoExceptions()
    {
        Console.SetOut(Stdout);
        Assert.DoesNotContain("Exception", _log.ToString());
    }

    private static void Tap(Component view, string path)
    {
        // A wrong path makes Find return null, and the test then fails with a null reference.
        EventSystem.Tap(view.transform.Find(path).gameObject);
        Engine.Step();
    }

    private static string Label(Component view, string path)
    {
        return view.transform.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void EachPlayModeFromThePanelLoadsItsScreenAndSetsTheLabel()
    {
        VideoPlayViewBase view = Launch("flat.mp4", false);
        Assert.IsType<SsVideoPlayView>(view);
        Assert.IsType<NormalScreen>(BFScreenManager.CurrentScreen);
        // Each tuple holds the child name under Modes, the screen that choice should load and the
        // localization term for the mode label. Normal comes last, so the loop ends back on the
        // starting screen.
        var modes = new[]
        {
            ("NormalLR", typeof(NormalLRScreen), "Play_Mode_NormalLR"), ("Pano360", typeof(Pano360Screen), "Play_Mode_360"),
            ("Pano360UD", typeof(Pano360UDScreen), "Play_Mode_360UD"), ("Pano180LR", typeof(Pano180LRScreen), "Play_Mode_180LR"),
            ("Cube", typeof(CubeScreen), "Play_Mode_Cube"), ("Normal", typeof(NormalScreen), "Play_Mode_Normal"),
        };
        foreach ((string item, Type screen, string term) in modes)
        {
            Tap(view, "Down/Mode");
            Assert.True(view.transform.Find("Modes").gameObject.activeSelf);
            // Only the current mode shows its focused look.
            Assert.Single(view.transform.Find("Modes").GetComponentsInChildren<OperatableItem>(), i => i.Focused);
            Tap(view, "Modes/" + item);
            Assert.IsType(screen, BFScreenManager.CurrentScreen);
            Assert.Equal(LocalizationManager.GetTermTranslation(term), Label(view, "Down/Mode/Label"));
            Assert.False(view.transform.Find("Modes").gameObject.activeSelf);
        }
        // One screen at a time: the replaced ones are gone, the view stays.
        Assert.Single(Object.FindObjectsOfType<IBFScreen>());
        Assert.Equal(view, Object.FindObjectOfType<VideoPlayViewBase>());
        // After the loop the mode is Normal again, so the label shows its "2D" text.
        Assert.Equal("2D", Label(view, "Down/Mode/Label"));
        NoExceptions();
    }

    [Theory]
    [InlineData(false, typeof(DSNormalVideoPlayView), typeof(NormalScreen))]
    [InlineData(true, typeof(DSPanoVideoPlayView), typeof(Pano360Screen))]
    public void VrButtonSwitchesToTheVrViewForTheVideo(bool panorama, Type vrView, Type screen)
    {
        VideoPlayViewBase view = Launch("video.mp4", panorama);
        Assert.Equal("VR Mode", Label(view, "Down/Vr/Label"));
        Tap(view, "Down/Vr");

        // Unity's overloaded == treats a destroyed object as null, so this passes only if the flat
        // view was destroyed.
        Assert.True(view == null);
        VideoPlayViewBase vr = Object.FindObjectOfType<VideoPlayViewBase>();
        Assert.IsType(vrView, vr);
        Assert.True(vr.Parameters.IsVrMode);
        Assert.IsType(screen, BFScreenManager.CurrentScreen);
        Assert.True(GameObject.Find("DoubleScreen").activeSelf);
        // GameObject.Find returns only active objects, so SingleScreen is either inactive or gone.
        Assert.Null(GameObject.Find("SingleScreen"));
        // The flat VR view sits in the headset's UI root; the panorama one is a world canvas of its own.
        Assert.Equal(!panorama, vr.transform.parent != null && vr.transform.parent.name == "UiRoot");
        Assert.Equal("video.mp4", Label(vr, panorama ? "ControlPanel/Body/Title" : "Panel/Title"));
        Engine.Step();
        // The world camera check runs only after the extra frame above.
        Assert.Equal(panorama, vr.GetComponent<Canvas>() != null && vr.GetComponent<Canvas>().worldCamera.name == "VrCenterCamera");
        NoExceptions();
    }

    [Fact]
    public void ConfirmBoxAnswersYesAndNoAndASecondBoxClosesTheFirst()
    {
        Launch("video.mp4", false);
        bool? answer = null;
        // In the four-argument form the box uses the Yes and No buttons, so the single Ok button
        // stays hidden.
        MessageBox box = MessageBox.ShowConfirmMessage("Title", "Sure?", "Yes", "No");
        box.ConfirmCallback = yes => answer = yes;
        Assert.Equal("UiRoot", box.transform.parent.name);
        Assert.False(box.transform.Find("Buttons/Ok").gameObject.activeSelf);
        Assert.Equal("Sure?", Label(box, "Content"));
        Assert.Equal("Yes", Label(box, "Buttons/Yes/Text"));
        Tap(box, "Buttons/Yes");
        Assert.True(answer);
        Assert.True(box == null);
        Assert.Null(MessageBox.Current);

        MessageBox first = MessageBox.ShowConfirmMessage("One?");
        MessageBox second = MessageBox.ShowConfirmMessage("Two?");
        second.ConfirmCallback = yes => answer = yes;
        // Unity's Destroy takes effect at the end of a frame, so the first box reads as null only
        // after this step.
        Engine.Step();
        Assert.True(first == null);
        Assert.Equal(second, MessageBox.Current);
        Assert.False(second.transform.Find("Title").gameObject.activeSelf);
        Tap(second, "Buttons/No");
        Assert.False(answer);
        Assert.True(second == null);
        NoExceptions();
    }

    [Fact]
    public void MessageFadesOutThenCallsOnMessageHide()
    {
        Launch("video.mp4", false);
        // The message is shown for 1 second.
        Message message = Message.Show("Hello", 1f);
        bool hidden = false;
        message.OnMessageHide = () => hidden = true;
        CanvasGroup group = message.GetComponent<CanvasGroup>();
        Assert.Equal("Hello", Label(message, "Label"));

        // At 0.5 s the alpha is part-way through its fade.
        Engine.Run(0.5f);
        Assert.InRange(group.alpha, 0.1f, 0.9f);
        Assert.False(hidden);
        // At 1.05 s the alpha has reached 0, but the hide callback has not yet run.
        Engine.Run(0.55f);
        Assert.Equal(0f, group.alpha, 3);
        Assert.False(hidden);
        // By 1.15 s the callback has run and the message object has been destroyed.
        Engine.Run(0.1f);
        Assert.True(hidden);
        Assert.True(message == null);
        NoExceptions();
    }

    [Fact]
    public void TitleCutsALongNameButKeepsItsExtension()
    {
        // A 50-character name, 30 a's followed by 20 b's, before the extension.
        string name = new string('a', 30) + new string('b', 20);
        VideoPlayViewBase view = Launch(name + ".mp4", false);
        // The first 36 characters are kept, then "..." is added, then ".mp4", so the extension
        // survives the cut.
        Assert.Equal(new string('a', 30) + "bbbbbb....mp4", Label(view, "Top/Title"));
        NoExceptions();

        // Launch resets everything again, so this second view is a fresh one. A name this short is
        // left unchanged.
        view = Launch("short name.mkv", false);
        Assert.Equal("short name.mkv", Label(view, "Top/Title"));
        NoExceptions();
    }
}
