// The start: plays the host's part. It loads a scene, hands the launch JSON to the host, runs the
// report logger, and drives the frame loop from commands on stdin until the app goes back to the host.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using AlvoMex;
using com.mj.govrpro.unity;
using Lean;
using StandIns;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    private const float TimeCap = 600f;
    private static string _home;

    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: dotnet run --project example -- player|list|demo|basics|sequences [launch.json]");
            return 1;
        }
        _home = Directory.GetCurrentDirectory();
        ReportLogger.Start();
        if (args.Length > 1)
        {
            UnityIntentData.SetLaunchJson(File.ReadAllText(args[1]));
        }
        EnterStreamingAssets();
        Scenes.Register();
        SceneManager.LoadScene(args[0]);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                Do(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("start: " + e.Message);
            }
        }
        if (!Engine.RunUntil(() => UnityIntentData.WentBack, TimeCap))
        {
            Console.WriteLine("start: " + TimeCap + " s passed without going back to the host");
        }
        Engine.Quit();
        // Reports are posted in the background: the logger gets a moment to print the last ones.
        for (int count = -1; count != ReportLogger.Reports.Length;)
        {
            count = ReportLogger.Reports.Length;
            Thread.Sleep(300);
        }
        ReportLogger.Stop();
        return 0;
    }

    // The app runs in its StreamingAssets folder, so the bare file names the demo plays (and looks
    // for side subtitles beside) are found there.
    public static void EnterStreamingAssets()
    {
        Directory.SetCurrentDirectory(Directory.CreateDirectory(Application.streamingAssetsPath).FullName);
    }

    public static void Do(string line)
    {
        if (line.Length == 0)
        {
            return;
        }
        Console.WriteLine("> " + line);
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                Engine.Run(Number(arg));
                break;
            case "tap":
                // A finger on the screen: Lean Touch sees it go down and up around the tap.
                var finger = new LeanFinger();
                LeanTouch.OnFingerDown?.Invoke(finger);
                EventSystem.Tap(Find(arg));
                LeanTouch.OnFingerUp?.Invoke(finger);
                Engine.Step();
                break;
            case "slide":
                Slide(Find(arg.Substring(0, arg.LastIndexOf(' '))), Number(arg.Substring(arg.LastIndexOf(' ') + 1)));
                break;
            case "look":
                Look(arg.Length > 0 ? Find(arg, true) : null);
                break;
            case "key":
                JoystickController pad = Object.FindObjectOfType<JoystickController>();
                pad.OnButtonDown("gamepad/" + arg);
                Engine.Step();
                pad.OnButtonUp("gamepad/" + arg);
                Engine.Step();
                break;
            case "drag":
                string[] d = arg.Split(' ');
                Drag(new Vector2(Number(d[0]), Number(d[1])));
                break;
            case "gui":
                GUI.Press(arg);
                Engine.Step();
                break;
            case "net":
                Application.internetReachability = arg == "wifi" ? NetworkReachability.ReachableViaLocalAreaNetwork
                    : arg == "mobile" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.NotReachable;
                break;
            case "background":
                Engine.SendApplicationPause(true);
                break;
            case "foreground":
                if (arg.Length > 0)
                {
                    UnityIntentData.SetLaunchJson(File.ReadAllText(Path.Combine(_home, arg)));
                }
                Engine.SendApplicationPause(false);
                break;
            case "screen":
                PrintScreen();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    // An active object by path; with hidden, also an inactive one under an active root object.
    private static GameObject Find(string path, bool hidden = false)
    {
        GameObject go = GameObject.Find(path);
        string[] parts = path.Split('/', 2);
        if (go == null && hidden && parts.Length == 2 && GameObject.Find(parts[0]) != null)
        {
            Transform t = GameObject.Find(parts[0]).transform.Find(parts[1]);
            go = t == null ? null : t.gameObject;
        }
        if (go == null)
        {
            Console.WriteLine("no object " + path);
        }
        return go;
    }

    // A finger drag on the progress bar: down, the value moves with the finger, up.
    private static void Slide(GameObject go, float value)
    {
        var data = new PointerEventData(EventSystem.current) { pointerPress = go };
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
        Engine.Step();
        go.GetComponent<Slider>().value = value;
        Engine.Step();
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
        Engine.Step();
    }

    // The user looks at target: in the headset the head turns to face it (a hidden VR panel shows
    // when the head points at it), and the gaze is on it.
    private static void Look(GameObject target)
    {
        EventSystem.Gaze = target;
        GameObject head = CameraHelper.VrHead;
        if (target != null && head != null)
        {
            Vector3 d = target.transform.position - CameraHelper.CenterCamera.transform.position;
            float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
            head.transform.localEulerAngles = new Vector3(pitch, (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
        }
        Engine.Step();
    }

    // One finger down at the screen centre, moved by delta over 10 frames, then lifted.
    private static void Drag(Vector2 delta)
    {
        var finger = new LeanFinger { ScreenPosition = new Vector2(Screen.width / 2, Screen.height / 2) };
        finger.LastScreenPosition = finger.ScreenPosition;
        LeanTouch.OnFingerDown?.Invoke(finger);
        for (int i = 0; i < 10; i++)
        {
            finger.LastScreenPosition = finger.ScreenPosition;
            finger.ScreenPosition += delta / 10;
            LeanTouch.OnSoloDrag?.Invoke(finger.DeltaScreenPosition);
            Engine.Step();
        }
        LeanTouch.OnFingerUp?.Invoke(finger);
        Engine.Step();
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    private static void PrintScreen()
    {
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            if (!string.IsNullOrEmpty(text.text))
            {
                Console.WriteLine("text " + PathOf(text.transform) + ": " + text.text);
            }
        }
        foreach (string label in GUI.Labels)
        {
            Console.WriteLine("label " + label);
        }
        foreach (MeshRenderer mesh in Object.FindObjectsOfType<MeshRenderer>())
        {
            Transform t = mesh.transform;
            Texture texture = mesh.sharedMaterial == null ? null : mesh.sharedMaterial.mainTexture;
            Console.WriteLine("mesh " + PathOf(t) + " at " + t.position + " turned " + t.eulerAngles + " scale " + t.lossyScale
                + (texture == null ? "" : " texture " + texture.width + "x" + texture.height));
        }
        foreach (Camera camera in Object.FindObjectsOfType<Camera>())
        {
            Console.WriteLine("camera " + PathOf(camera.transform) + " looks " + camera.transform.eulerAngles);
        }
        if (Object.FindObjectOfType<BFScreenManager>() != null && BFScreenManager.CurrentScreen != null)
        {
            IBFScreen screen = BFScreenManager.CurrentScreen;
            Texture texture = screen.TextureInstance;
            Console.WriteLine("video " + screen.name + (texture == null ? " no texture" : " " + texture.width + "x" + texture.height)
                + " rotated " + screen.GetScreenRotator());
        }
        if (Mojing.SDK.VRModeEnabled)
        {
            Console.WriteLine("cursor overlay texture " + MojingSDK.OverlayTextureId + " size " + MojingSDK.OverlayWidth + " at " + MojingSDK.OverlayDistance);
        }
    }
}
