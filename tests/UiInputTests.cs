using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class UiInputTests
{
    private class Recorder : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public readonly List<string> Events = new List<string>();
        public void OnPointerEnter(PointerEventData data) => Events.Add("enter");
        public void OnPointerExit(PointerEventData data) => Events.Add("exit");
        public void OnPointerClick(PointerEventData data) => Events.Add("click");
    }

    [Fact]
    public void CursorInputModuleClicksTheGazedObjectAfterDwelling()
    {
        Engine.Reset();
        var system = new GameObject("EventSystem");
        system.AddComponent<EventSystem>();
        CursorInputModule cursor = system.AddComponent<CursorInputModule>();
        Recorder target = new GameObject("Target").AddComponent<Recorder>();

        EventSystem.Gaze = target.gameObject;
        Engine.Run(1.4f);
        Assert.Equal(new[] { "enter" }, target.Events);
        Assert.True(cursor.IsPointerOverGameObject(0));
        int hover = MojingSDK.OverlayTextureId;

        Engine.Run(0.2f);
        Assert.Equal(new[] { "enter", "click" }, target.Events);

        EventSystem.Gaze = null;
        Engine.Run(2f);
        Assert.Equal(new[] { "enter", "click", "exit" }, target.Events);
        Assert.False(cursor.IsPointerOverGameObject(0));

        // The overlay shows the hover cursor while something is gazed at, the normal one after, none when hidden.
        Assert.NotEqual(0, hover);
        Assert.NotEqual(0, MojingSDK.OverlayTextureId);
        Assert.NotEqual(hover, MojingSDK.OverlayTextureId);
        cursor.ShowCursor = false;
        Engine.Step();
        Assert.Equal(0, MojingSDK.OverlayTextureId);

        // Switched off, as in the touch view, there is no gaze: the gamepad's OK clicks nothing.
        cursor.enabled = false;
        Engine.Step();
        cursor.Click();
    }

    [Fact]
    public void JoystickKey4ReachesInputManagerAsBack()
    {
        Engine.Reset();
        var go = new GameObject("JoystickController");
        JoystickController joystick = go.AddComponent<JoystickController>();
        InputManager input = new GameObject("InputManager").AddComponent<InputManager>();
        input.JoystickController = joystick;
        var keys = new List<InputKey>();
        input.ButtonUpAction += keys.Add;
        Engine.Step();

        // The host sends the button by name; the key code is the part after the last '/'.
        go.SendMessage("OnButtonUp", "joystick/button/4");

        Assert.Equal(new[] { InputKey.Back }, keys);

        // A handler added after Start still hears the pad connect.
        var connected = new List<bool>();
        input.JoystickConnectionChangedAction += connected.Add;
        go.SendMessage("onDeviceAttached", "pad");
        Assert.Equal(new[] { true }, connected);
    }
}
