using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AlvoMex;
using com.mj.govrpro.unity;
using com.storm.smart.core;
using StandIns;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// From the host's launch JSON through SuperPlayerManager, VideoController and the decoder
/// stand-in, local, http:// and qstp:// videos play, pause, seek, end, fail and report to the logger.
/// </summary>
public class PlaybackTests : IDisposable
{
    private static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sp-playback")).FullName;
    private readonly TextWriter _stdout = Console.Out;
    private readonly StringWriter _log = new StringWriter();
    private readonly CancellationTokenSource _hold = new CancellationTokenSource();
    private HttpListener _server;
    private SsVideoPlayView _view;

    public PlaybackTests()
    {
        Engine.Reset();
        UnityIntentData.Reset();
        ReportLogger.Start();
        ReportLogger.Clear();
        Console.SetOut(_log);
    }

    public void Dispose()
    {
        _hold.Cancel();
        _server?.Close();
        P2PProxy.Folder = null;
        Console.SetOut(_stdout);
        // The engine logs script exceptions and goes on: there must be none.
        Assert.DoesNotContain(_log.ToString().Split('\n'), line => line.StartsWith("Exception"));
    }

    // ---- media, host and helpers ----

    // A header-only MP4: ftyp, moov (duration; one video track of that size and codec), an empty mdat.
    private static byte[] Mp4(int seconds, int width, int height, string codec = "avc1")
    {
        byte[] stbl = Box("stbl", Box("stsd", Ints(0, 1), Box(codec, new byte[78])));
        byte[] mdia = Box("mdia", Box("hdlr", Ints(0, 0), Encoding.ASCII.GetBytes("vide"), new byte[12]), Box("minf", stbl));
        byte[] trak = Box("trak", Box("tkhd", Ints(3, 0, 0, 1, 0, seconds * 1000), new byte[52], Ints(width << 16, height << 16)), mdia);
        byte[] moov = Box("moov", Box("mvhd", Ints(0, 0, 0, 1000, seconds * 1000), new byte[80]), trak);
        return Box("ftyp", Encoding.ASCII.GetBytes("isom"), Ints(0x200)).Concat(moov).Concat(Box("mdat")).ToArray();
    }

    private static byte[] Box(string type, params byte[][] parts)
    {
        byte[] body = parts.SelectMany(p => p).ToArray();
        return Ints(body.Length + 8).Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
    }

    private static byte[] Ints(params int[] values)
    {
        return values.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }).ToArray();
    }

    private static string Save(string name, byte[] data)
    {
        string path = Path.Combine(Dir, name);
        File.WriteAllBytes(path, data);
        return path;
    }

    // Serves data at an http:// URL on 127.0.0.1; with a larger length it announces that many bytes
    // and, after data, stalls until the test ends.
    private string Serve(string name, byte[] data, long length = 0)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = new HttpListener();
        _server.Prefixes.Add($"http://127.0.0.1:{port}/");
        _server.Start();
        HttpListener server = _server;
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext c = await server.GetContextAsync();
                c.Response.ContentLength64 = Math.Max(length, data.Length);
                await c.Response.OutputStream.WriteAsync(data);
                await c.Response.OutputStream.FlushAsync();
                if (length > data.Length)
                {
                    await Task.WhenAny(Task.Delay(Timeout.Infinite, _hold.Token));
                    c.Response.Abort();
                    return;
                }
                c.Response.Close();
            }
        });
        return $"http://127.0.0.1:{port}/{name}";
    }

    private static string Json(string url, string name, bool online)
    {
        return $$"""{"key_video_url":"{{url}}","key_video_name":"{{name}}","key_video_position":"0","key_video_online":"{{(online ? "true" : "false")}}","key_video_ispanorama":"false","key_isoutside":"true","key_language":"0"}""";
    }

    // The host launches the player scene with a play request, as the start does.
    private SsVideoPlayView Launch(string url, string name, bool online = false)
    {
        UnityIntentData.SetLaunchJson(Json(url, name, online));
        Scenes.Register();
        SceneManager.LoadScene("player");
        Engine.Step();
        return _view = Object.FindObjectOfType<SsVideoPlayView>();
    }

    // Runs until the first frame is on the screen and the video plays.
    private static bool Playing(float max = 2)
    {
        return Engine.RunUntil(() => BraneTroManager.Instance.IsPlaying(), max);
    }

    private static int Position => BraneTroManager.Instance.GetSeekPosition();

    private GameObject Loading => _view.transform.Find("Loading").gameObject;

    private string Label(string path)
    {
        return _view.transform.Find(path).GetComponent<Text>().text;
    }

    private static void Tap(Component target)
    {
        EventSystem.Tap(target.gameObject);
        Engine.Step();
    }

    // The signed view report of that type for the path, once the logger has it (reports go in the background).
    private static Report Reported(string type, string path)
    {
        string url = Convert.ToBase64String(Encoding.UTF8.GetBytes(path));
        for (int i = 0; i < 500; i++, Thread.Sleep(20))
        {
            Report report = ReportLogger.Reports.FirstOrDefault(r => r.Fields.GetValueOrDefault("type") == type && r.Fields.GetValueOrDefault("vv_list_url") == url);
            if (report != null)
            {
                Assert.True(report.SignatureValid);
                Assert.Equal("govv", report.Fields["logtype"]);
                return report;
            }
        }
        throw new Xunit.Sdk.XunitException("no report " + type + " for " + path);
    }

    private static void AssertTexture(int width, int height)
    {
        Texture texture = BFScreenManager.CurrentScreen.TextureInstance;
        Assert.Same(BraneTroManager.Instance.VideoTexture, texture);
        Assert.Equal((width, height), (texture.width, texture.height));
    }

    // ---- local files ----

    [Fact]
    public void LocalFilePlaysWithViewReportsTextureAndTimeLabels()
    {
        string path = Save("local.mp4", Mp4(95, 1280, 720));
        Launch("file://" + path, "local.mp4");
        Assert.True(Engine.RunUntil(() => Loading.activeSelf, 0.5f));

        Assert.True(Playing());
        Assert.False(Loading.activeSelf);
        AssertTexture(1280, 720);
        Assert.Equal("local.mp4", Label("Top/Title"));
        Assert.Equal(("local", "mp4", "1"), (Reported("1", path).Fields["vv_list_frompage"], Reported("2", path).Fields["vv_list_format"], Reported("2", path).Fields["vv_list_movietype"]));
        // The labels follow the decoder's clock: the current time once a second, the total from the file.
        Assert.True(Engine.RunUntil(() => Label("Down/CurTime") == "00:00:03", 4));
        Assert.InRange(Position, 3000, 4000);
        Assert.Equal("/00:01:35", Label("Down/TotalTime"));
    }

    [Fact]
    public void PlayButtonPausesAndContinuesAndTheBackgroundPauses()
    {
        string path = Save("pause.mp4", Mp4(60, 640, 360));
        Launch("file://" + path, "pause.mp4");
        Assert.True(Playing());

        Tap(_view.transform.Find("Down/Play"));
        int at = Position;
        Engine.Run(1);
        Assert.True(_view.Parameters.Paused);
        Assert.Equal(at, Position);

        Tap(_view.transform.Find("Down/Play"));
        Engine.Run(1);
        Assert.False(_view.Parameters.Paused);
        Assert.InRange(Position, at + 900, at + 1100);

        Engine.SendApplicationPause(true);
        Assert.False(UnityIntentData.Resumed);
        at = Position;
        Engine.Run(1);
        Assert.True(_view.Parameters.Paused);
        Assert.Equal(at, Position);
        // Back in front it stays paused until the user continues.
        Engine.SendApplicationPause(false);
        Engine.Run(1);
        Assert.True(UnityIntentData.Resumed);
        Assert.Equal(at, Position);

        // Paused, the background adds no play time: only the two played phases, each rounded up.
        Engine.Run(5);
        Engine.SendApplicationPause(true);
        Engine.SendApplicationPause(false);
        Tap(_view.transform.Find("Top/Back"));
        Assert.Equal("3", Reported("7", path).Fields["vv_list_utime"]);
    }

    [Fact]
    public void ProgressBarSeeksTheDecoder()
    {
        Launch("file://" + Save("seek.mp4", Mp4(100, 640, 360)), "seek.mp4");
        Assert.True(Playing());
        Slider bar = _view.transform.Find("Down/Progress").GetComponent<Slider>();

        // A finger drag on the bar: down, the value moves with the finger, up.
        var data = new PointerEventData(EventSystem.current) { pointerPress = bar.gameObject };
        ExecuteEvents.ExecuteHierarchy(bar.gameObject, data, ExecuteEvents.pointerDownHandler);
        bar.value = 0.5f;
        Engine.Run(1.1f);
        ExecuteEvents.ExecuteHierarchy(bar.gameObject, data, ExecuteEvents.pointerUpHandler);
        Engine.Step();

        Assert.InRange(Position, 50000, 50100);
        Assert.True(Engine.RunUntil(() => Label("Down/CurTime") == "00:00:50", 1.1f));
        Assert.InRange(bar.value, 0.5f, 0.51f);
    }

    [Fact]
    public void EndOfVideoReportsPlayTimeAndGoesBackToTheHost()
    {
        string path = Save("end.mp4", Mp4(3, 640, 360));
        Launch("file://" + path, "end.mp4");

        Assert.True(Engine.RunUntil(() => UnityIntentData.WentBack, 5));
        Assert.InRange(int.Parse(Reported("7", path).Fields["vv_list_utime"]), 3, 4);
        Assert.False(BraneTroManager.Instance.HasPlaying);
        Assert.True(_view == null);
    }

    [Fact]
    public void SecondLaunchDuringPlaybackEndsTheFirstAndPlaysTheSecond()
    {
        string first = Save("first.mp4", Mp4(60, 640, 360)), second = Save("second.mp4", Mp4(30, 1920, 1080));
        Launch("file://" + first, "first.mp4");
        Assert.True(Playing());

        // The host brings the app back to the front with a new request.
        UnityIntentData.SetLaunchJson(Json("file://" + second, "second.mp4", false));
        Engine.SendApplicationPause(true);
        Engine.SendApplicationPause(false);
        Engine.Step();
        Reported("7", first);
        Assert.False(UnityIntentData.WentBack);

        Assert.True(Playing());
        _view = Object.FindObjectOfType<SsVideoPlayView>();
        Assert.Equal("second.mp4", Label("Top/Title"));
        AssertTexture(1920, 1080);
        Reported("2", second);
        Assert.True(Engine.RunUntil(() => Label("Down/TotalTime") == "/00:00:30", 1.1f));

        // The second video's end is handled too.
        Assert.True(Engine.RunUntil(() => UnityIntentData.WentBack, 31));
        Reported("7", second);
    }

    [Fact]
    public void MissingFileFallsBackToCpuShowsPlayFailedThenEnds()
    {
        string path = Path.Combine(Dir, "missing.mp4");
        Launch("file://" + path, "missing.mp4");

        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Message>() != null, 1));
        Assert.Equal(BraneTroType.CPU_PLAYER, BraneTroManager.Instance.CurrentPlayerType);
        string log = _log.ToString();
        Assert.InRange(log.IndexOf(">>> BFGPUPlayer"), 0, log.IndexOf(">>> BFCPUPlayer"));
        Assert.Equal("Playback failed", Object.FindObjectOfType<Message>().Label.text);
        Reported("3", path);
        Assert.False(UnityIntentData.WentBack);

        // The message hides after 2 s and the playback ends.
        Assert.True(Engine.RunUntil(() => UnityIntentData.WentBack, 2.5f));
        Reported("7", path);
    }

    [Fact]
    public void CodecTheGpuLacksPlaysOnTheCpu()
    {
        Launch("file://" + Save("mpeg4.mp4", Mp4(20, 720, 576, "mp4v")), "mpeg4.mp4");

        Assert.True(Playing());
        Assert.Equal(BraneTroType.CPU_PLAYER, BraneTroManager.Instance.CurrentPlayerType);
        AssertTexture(720, 576);
        Assert.Null(Object.FindObjectOfType<Message>());
    }

    // ---- online: http:// and qstp:// ----

    [Fact]
    public void HttpVideoPlaysUnderWifi()
    {
        string url = Serve("wifi.mp4", Mp4(20, 1280, 720));
        Launch(url, "wifi.mp4", true);

        Assert.True(Playing(3));
        Assert.False(Loading.activeSelf);
        AssertTexture(1280, 720);
        Assert.Equal(("stream", "mp4"), (Reported("2", url).Fields["vv_list_frompage"], Reported("2", url).Fields["vv_list_format"]));
        Assert.True(Engine.RunUntil(() => Label("Down/CurTime") == "00:00:02", 3));
        Assert.Equal("/00:00:20", Label("Down/TotalTime"));
    }

    [Fact]
    public void HttpVideoUnderMobileDataAsksAndYesPlaysAndIsRemembered()
    {
        string url = Serve("mobile.mp4", Mp4(20, 1280, 720));
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Launch(url, "mobile.mp4", true);
        Engine.Run(0.3f);
        MessageBox box = MessageBox.Current;
        Assert.Equal(("You are on mobile data, keep playing?", "Yes", "No"), (box.ContentLabel.text, box.YesLabel.text, box.NoLabel.text));
        Assert.False(BraneTroManager.Instance.HasPlaying);

        Tap(box.YesButton);
        Assert.True(UnityIntentData.MobileDataAllowed);
        Assert.True(Playing(3));
        // The network is checked each second while playing; the consent keeps it from asking again.
        Engine.Run(2);
        Assert.Null(MessageBox.Current);
        Assert.True(BraneTroManager.Instance.IsPlaying());
        // Nor does it close a box the view shows meanwhile.
        MessageBox prompt = _view.ShowPromptMessageBox("", "Hello", "OK");
        Engine.Run(2);
        Assert.Equal(prompt, MessageBox.Current);
    }

    [Fact]
    public void HttpVideoWithNoNetworkOffersRetryAndQuit()
    {
        string url = Serve("none.mp4", Mp4(20, 1280, 720));
        Application.internetReachability = NetworkReachability.NotReachable;
        Launch(url, "none.mp4", true);
        Engine.Run(0.3f);
        MessageBox box = MessageBox.Current;
        Assert.Equal(("Network connection failed, please check your network.", "Retry", "Quit"), (box.ContentLabel.text, box.YesLabel.text, box.NoLabel.text));
        Assert.False(BraneTroManager.Instance.HasPlaying);

        // Retry once the network is back plays.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Tap(box.YesButton);
        Assert.True(Playing(3));

        // The network goes away during playback: paused, asked again; Quit ends and goes back.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.True(Engine.RunUntil(() => MessageBox.Current != null, 1.1f));
        Assert.True(_view.Parameters.Paused);
        Tap(MessageBox.Current.NoButton);
        Assert.True(UnityIntentData.WentBack);
        Reported("7", url);
    }

    [Fact]
    public void StalledHttpVideoShowsLoadingAfter3sAndTheNetworkErrorAfter40s()
    {
        // The server announces 10 MB but sends only the header: the decoder's clock can't move.
        string url = Serve("stall.mp4", Mp4(10, 1280, 720), 10_000_000);
        Launch(url, "stall.mp4", true);
        Assert.True(Playing(3));
        Assert.False(Loading.activeSelf);

        // Time paused is no stall: the rule counts from the last check while paused, up to 1 s
        // before the resume.
        Tap(_view.transform.Find("Down/Play"));
        Engine.Run(45);
        Tap(_view.transform.Find("Down/Play"));
        float start = Time.time;
        Assert.True(Engine.RunUntil(() => Loading.activeSelf, 6));
        Assert.InRange(Time.time - start, 2f, 4.5f);
        Assert.Null(MessageBox.Current);
        Assert.True(Engine.RunUntil(() => MessageBox.Current != null, 42));
        Assert.InRange(Time.time - start, 39f, 41.5f);
        Assert.Equal("Network connection failed, please check your network.", MessageBox.Current.ContentLabel.text);
        Assert.True(_view.Parameters.Paused);
        Assert.Equal(0, Position);
    }

    [Fact]
    public void QstpVideoPlaysThroughTheP2PProxy()
    {
        P2PProxy.Folder = Dir;
        Save("p2p.mp4", Mp4(40, 3840, 1920));
        Launch("qstp://p2p.mp4", "p2p.mp4", true);

        Assert.True(Playing(3));
        AssertTexture(3840, 1920);
        Assert.Equal(("stream", "none"), (Reported("2", "qstp://p2p.mp4").Fields["vv_list_frompage"], Reported("2", "qstp://p2p.mp4").Fields["vv_list_format"]));
        Assert.True(Engine.RunUntil(() => Label("Down/CurTime") == "00:00:02", 3));
        Assert.Equal("/00:00:40", Label("Down/TotalTime"));

        // Another P2P path played through the SDK gets a P2P task of its own; stopped, none is active.
        Save("p2p2.mp4", Mp4(30, 1280, 720));
        BraneTroManager.Instance.Play(BraneTroType.GPU_PLAYER, "qstp://p2p2.mp4");
        Assert.True(Engine.RunUntil(() => BraneTroManager.Instance.GetDuration() == 30000, 2));
        IP2PServices.Instance.P2PStopPlay();
        Assert.False(IP2PServices.Instance.P2PActive());
    }
}
