/*
 * Turns string-carrying button and device callbacks into InputKey notifications. The three button
 * handlers take the text after the last '/' as a key code and match it against fixed code strings.
 * Several codes can map to one key, and codes with no case or an empty case produce nothing.
 * Results go out through public delegate fields, which InputManager assigns; each Notify method
 * does nothing while its delegate is null. Attach and detach report only the connection state and
 * ignore the device name.
 */
using UnityEngine;

public class JoystickController : MonoBehaviour {

    public System.Action<InputKey> ButtonDownAction;
    public System.Action<InputKey> ButtonUpAction;
    public System.Action<InputKey> LongPressAction;
    public System.Action<bool> ConnectionChanged;

    public  void OnButtonDown(string currentButton)
    {
        string keyCode = GetKeyCode(currentButton);
        // Matching is on exact strings, so a code with extra characters reaches no case and is
        // dropped.
        switch (keyCode)
        {
            case "66":
            case "108":
            case "96":
                NotifyButtonDown(InputKey.Ok);
                break;
            case "4":
            case "109":
            case "97":
                NotifyButtonDown(InputKey.Back);
                break;
            // These codes are matched but produce no notification, the same outcome as an unlisted
            // code.
            case "82":
            case "99":
                break;
            case "19":
                NotifyButtonDown(InputKey.Up);
                break;
            case "20":
                NotifyButtonDown(InputKey.Down);
                break;
            case "21":
                NotifyButtonDown(InputKey.Left);
                break;
            case "22":
                NotifyButtonDown(InputKey.Right);
                break;
            case "23":
                break;
        }
    }

    public  void OnButtonUp(string currentButton)
    {
        string keyCode = GetKeyCode(currentButton);
        switch (keyCode)
        {
            case "66":
            case "108":
            case "96":
                NotifyButtonUp(InputKey.Ok);
                break;
            case "4":
            case "109":
            case "97":
                NotifyButtonUp(InputKey.Back);
                break;
            case "82":
            case "99":
                break;
            case "19":
                NotifyButtonUp(InputKey.Up);
                break;
            case "20":
                NotifyButtonUp(InputKey.Down);
                break;
            case "21":
                NotifyButtonUp(InputKey.Left);
                break;
            case "22":
                NotifyButtonUp(InputKey.Right);
                break;
            case "23":
                break;
        }
    }

    //long press button to do event
    public  void onButtonLongPress(string currentButton)
    {
        // Long press maps fewer codes than down and up: only the first code of the Ok and Back
        // groups is listed, so a long press reporting 108 is ignored.
        string keyCode = GetKeyCode(currentButton);
        switch (keyCode)
        {
            case "66":
                NotifyLongPress(InputKey.Ok);
                break;
            case "4":
                NotifyLongPress(InputKey.Back);
                break;
            case "82"://menu
                break;
            case "21":
                NotifyLongPress(InputKey.Left);
                break;
            case "22":
                NotifyLongPress(InputKey.Right);
                break;
            case "19":
                NotifyLongPress(InputKey.Up);
                break;
            case "20":
                NotifyLongPress(InputKey.Down);
                break;
            case "23":
                break;
        }
    }

    private string GetKeyCode(string currentBtn)
    {
        // For example, "a/b/66" gives "66"; a string without '/' is returned whole.
        string[] strVector = currentBtn.Split('/');
        return strVector[strVector.Length - 1];
    }

    /// <summary>
    /// Any attach reports connected=true, whatever device sent it.
    /// </summary>
    public void onDeviceAttached(string deviceName)
    {
        if (ConnectionChanged != null)
        {
            ConnectionChanged(true);
        }
    }

    public void onDeviceDetached(string deviceName)
    {
        if (ConnectionChanged != null)
        {
            ConnectionChanged(false);
        }
    }

    private void NotifyButtonDown(InputKey key)
    {
        if (ButtonDownAction != null)
        {
            ButtonDownAction(key);
        }
    }

    private void NotifyButtonUp(InputKey key)
    {
        if (ButtonUpAction != null)
        {
            ButtonUpAction(key);
        }
    }

    private void NotifyLongPress(InputKey key)
    { 
        if (LongPressAction != null)
        {
            LongPressAction(key);
        }
    }
}
