using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// A view for the ViewManager test only; its prefab is written at run time.
public class AppCoreTestView : ViewBase
{
    /// <summary>
    /// Counts back presses routed to this view, so the test can tell which of several shown views
    /// received one.
    /// </summary>
    public int BackCount;

    public override void OnBackButtonUp()
    {
        BackCount++;
    }
}

public class AppCoreTests
{
    [Fact]
    public void NotSyncedEventReachesHandlersNextFrameSyncedAtOnce()
    {
        Engine.Reset();
        EventManager events = App.Instance.EventManager;
        var calls = new List<string>();
        events.RegisterHandler("Test", e => calls.Add("a" + e.Data));
        events.RegisterHandler("Test", e => calls.Add("b" + e.Data));

        // A not-synced event is queued: no handler runs until the next Step, and then both run in
        // registration order, a before b.
        events.SendEvent(new CustomEventArgs("Test", 1));
        Assert.Empty(calls);
        Engine.Step();
        Assert.Equal(new[] { "a1", "b1" }, calls);

        // A synced event reaches both handlers inside SendEvent, and the later Step must not
        // deliver it again, so the count stays at 4.
        events.SendEvent(new CustomEventArgs("Test", 2) { IsSynced = true });
        Assert.Equal(new[] { "a1", "b1", "a2", "b2" }, calls);
        Engine.Step();
        Assert.Equal(4, calls.Count);
    }

    [Fact]
    public void ShowViewReplacesOrKeepsThePreviousAndBackReachesTheShownView()
    {
        Engine.Reset();
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Views");
        Directory.CreateDirectory(dir);
        // Resources.Load reads a .json file as a prefab, so this file supplies a root named
        // AppCoreTestView that carries the AppCoreTestView component.
        File.WriteAllText(Path.Combine(dir, "AppCoreTestView.json"), "{\"name\": \"AppCoreTestView\", \"components\": [{\"type\": \"AppCoreTestView\"}]}");
        // Two objects share the name UiRoot; CurrentUiRoot is expected to be the active one, not
        // the inactive one.
        var uiRoot = new GameObject("UiRoot");
        var inactiveRoot = new GameObject("UiRoot");
        inactiveRoot.SetActive(false);
        // The joystick controller is wired into an InputManager so the button-up at the end can
        // reach the views.
        var input = new GameObject("InputManager");
        JoystickController joystick = input.AddComponent<JoystickController>();
        input.AddComponent<InputManager>().JoystickController = joystick;
        ViewManager views = App.Instance.ViewManager;
        views.RegisterView("AppCoreTestView");
        Assert.Same(uiRoot, views.CurrentUiRoot);

        // With AddToUiRoot the new view is parented under the active UiRoot, and its Name and
        // object name both come from the registered view name.
        var first = (AppCoreTestView)views.ShowView(new ShowViewEventArgs("AppCoreTestView", true, false, false, false) { AddToUiRoot = true });
        Assert.Equal("AppCoreTestView", first.Name);
        Assert.Equal("AppCoreTestView", first.gameObject.name);
        Assert.Same(uiRoot.transform, first.transform.parent);

        // Without AddToUiRoot the view stays at the scene root, and after a Step both earlier
        // views are still alive.
        var second = (AppCoreTestView)views.ShowView(new ShowViewEventArgs("AppCoreTestView", true, false, false, false));
        Assert.Null(second.transform.parent);
        Engine.Step();
        Assert.True(first);
        Assert.True(second);

        // With the third argument true, the next Step destroys the previously shown view (second)
        // but not first; a destroyed Object converts to false.
        var third = (AppCoreTestView)views.ShowView(new ShowViewEventArgs("AppCoreTestView", true, true, false, false) { AddToUiRoot = true });
        Engine.Step();
        Assert.True(first);
        Assert.False(second);
        Assert.True(third);

        // Only the most recently shown view handles the back press: third counts 1 and first stays
        // at 0.
        joystick.OnButtonUp("joystick/button/4");
        Assert.Equal(1, third.BackCount);
        Assert.Equal(0, first.BackCount);
    }

    [Fact]
    public void ClickSelectsAnItemInItsPanelUnlessSelectedAndNotReSelectable()
    {
        Engine.Reset();
        var system = new GameObject("EventSystem");
        system.AddComponent<EventSystem>();
        system.AddComponent<StandaloneInputModule>();
        var panelObject = new GameObject("Panel");
        // The items are added while the panel object is inactive and it is activated afterwards;
        // item sits at index 1, behind Other.
        panelObject.SetActive(false);
        OperatablePanel panel = panelObject.AddComponent<OperatablePanel>();
        OperatableItem item = new GameObject("Item").AddComponent<OperatableButton>();
        item.transform.SetParent(panelObject.transform);
        item.FocusedObject = new GameObject("Focused");
        item.NormalObject = new GameObject("Normal");
        panel.Items.Add(new GameObject("Other").AddComponent<OperatableItem>());
        panel.Items.Add(item);
        panelObject.SetActive(true);
        var calls = new List<string>();
        item.SelectCallback = i => calls.Add("callback");
        panel.ItemSelected = i => calls.Add("panel " + i.name);
        Assert.Equal(-1, panel.FocusedItemIndex);

        // Null event data is accepted; entering focuses the item, shows FocusedObject and hides
        // NormalObject, and exiting sets the index back to -1.
        item.OnPointerEnter(null);
        Assert.True(item.Focused);
        Assert.Equal(1, panel.FocusedItemIndex);
        Assert.True(item.FocusedObject.activeSelf);
        Assert.False(item.NormalObject.activeSelf);
        item.OnPointerExit(null);
        Assert.Equal(-1, panel.FocusedItemIndex);
        Assert.False(item.FocusedObject.activeSelf);

        // A tap takes effect on the next Step: the item callback runs before the panel's
        // ItemSelected, and focus is then cleared.
        EventSystem.Tap(item.gameObject);
        Engine.Step();
        Assert.Equal(new[] { "callback", "panel Item" }, calls);
        Assert.False(item.Focused);

        // An already selected item that is not ReSelectable fires neither callback on a tap, yet
        // it shows its focused look again.
        item.Selected = true;
        EventSystem.Tap(item.gameObject);
        Engine.Step();
        Assert.Equal(2, calls.Count);
        Assert.True(item.FocusedObject.activeSelf);

        // Once ReSelectable, a tap on a selected item fires both callbacks again, so the count
        // goes from 2 to 4.
        item.ReSelectable = true;
        EventSystem.Tap(item.gameObject);
        Engine.Step();
        Assert.Equal(4, calls.Count);
    }

    [Fact]
    public async Task ReporterPostsPairsConfigAndAValidSignature()
    {
        Engine.Reset();
        // Binding to port 0 lets the OS pick a free port; the socket is stopped so that
        // HttpListener can take that port.
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // The report URL comes from this environment variable; the previous value is restored in
        // finally.
        string previous = Environment.GetEnvironmentVariable("SUPERPLAYER_REPORT_URL");
        Environment.SetEnvironmentVariable("SUPERPLAYER_REPORT_URL", "http://127.0.0.1:" + port + "/report");
        try
        {
            Task<HttpListenerContext> request = listener.GetContextAsync();
            // The string array alternates keys and values, and each pair is expected to arrive as
            // its own form field.
            Reporter.Report("govv", new[] { "type", "7", "vv_list_url", CodingHelper.EncodeBase64("/v/a b+c.mp4"), "vv_list_format", "mp4" });
            HttpListenerContext context = await request.WaitAsync(TimeSpan.FromSeconds(10));
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            context.Response.Close();
            Assert.Equal("POST", context.Request.HttpMethod);
            Assert.Equal("/report", context.Request.Url.AbsolutePath);

            // The body is split on & and = and each part is URL-decoded, so the Base64 value must
            // come through form encoding unchanged.
            Dictionary<string, string> fields = body.Split('&').Select(p => p.Split('=')).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));
            IConfigService config = Services.ConfigService;
            Assert.Equal("7", fields["type"]);
            Assert.Equal("L3YvYSBiK2MubXA0", fields["vv_list_url"]);
            Assert.Equal("mp4", fields["vv_list_format"]);
            // Besides the given pairs, the post carries logtype (the first argument) and platform,
            // version, device and uuid from the config service.
            Assert.Equal("govv", fields["logtype"]);
            Assert.Equal(config.GetPlatform(), fields["platform"]);
            Assert.Equal(config.GetVersion(), fields["version"]);
            Assert.Equal(config.GetDevice(), fields["device"]);
            Assert.Equal(config.GetUUid(), fields["uuid"]);

            // The signature is rebuilt from every field except sign, sorted by key in ordinal
            // order, joined as key=value with &, hashed with HMAC-SHA1 under the config key and
            // written as lowercase hex.
            string signed = string.Join("&", fields.Where(f => f.Key != "sign").OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value));
            byte[] hash = HMACSHA1.HashData(Encoding.UTF8.GetBytes(config.GetHmasha1Key()), Encoding.UTF8.GetBytes(signed));
            Assert.Equal(Convert.ToHexStringLower(hash), fields["sign"]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("SUPERPLAYER_REPORT_URL", previous);
            listener.Close();
        }
    }

    [Fact]
    public void TruncateCutsAt36AndAddsDots()
    {
        // A 40-character name cut at 36 keeps its first 36 characters (30 x plus abcdef) and
        // appends "...", giving 39 characters; a name of exactly 36 characters comes back
        // unchanged.
        string name = new string('x', 30) + "abcdefghij";
        Assert.Equal(new string('x', 30) + "abcdef...", StringHelper.Truncate(name, 36));
        Assert.Equal(name.Substring(0, 36), StringHelper.Truncate(name.Substring(0, 36), 36));
    }
}
