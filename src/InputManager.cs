/*
 * Relays joystick input to subscribers through its own events. Start assigns the
 * JoystickController's delegate fields to private handlers, which raise ButtonDownAction,
 * ButtonUpAction, LongPressAction and JoystickConnectionChangedAction in turn. Releasing Ok is
 * handled differently: it clicks through the CursorInputModule instead of raising ButtonUpAction.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public event System.Action<InputKey> ButtonDownAction;
    public event System.Action<InputKey> ButtonUpAction;
    public event System.Action<InputKey> LongPressAction;
    public event System.Action<bool> JoystickConnectionChangedAction;

    private static InputManager _instance;
    public static InputManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Only searches the scene. Unlike App it never creates one, so Instance is null
                // when no InputManager exists.
                _instance = FindObjectOfType(typeof(InputManager)) as InputManager;
            }
            return _instance;
        }
    }

    public JoystickController JoystickController;
    public CursorInputModule CursorInputModule;

    private void Awake()
    {
        if (CursorInputModule == null)
        {
            // Falls back to a scene search when not set in the inspector; OnButtonUp needs it for
            // Ok releases.
            CursorInputModule = FindObjectOfType<CursorInputModule>();
        }
    }

    private void Start()
    {
        InitCursor();
        InitJoystick();
        InitGesture();
    }

    private void Update()
    {
        
    }

    private void InitCursor()
    { 
    
    }

    private void InitJoystick()
    {
        // Plain assignment replaces any handler already on the controller. JoystickController must
        // be set before Start runs.
        JoystickController.ButtonDownAction = OnButtonDown;
        JoystickController.ButtonUpAction = OnButtonUp;
        JoystickController.LongPressAction = OnLongPress;
        JoystickController.ConnectionChanged = OnConnectionChanged;
    }

    private void InitGesture()
    { 
    
    }

    private void OnButtonDown(InputKey key)
    {
        if (ButtonDownAction != null)
        {
            ButtonDownAction(key);
        }
    }

    private void OnButtonUp(InputKey key)
    {
        // Subscribers never get ButtonUpAction for Ok, only its ButtonDownAction and
        // LongPressAction.
        if (key == InputKey.Ok)
        {
            CursorInputModule.Click();
        }
        else
        { 
            if (ButtonUpAction != null)
            {
                ButtonUpAction(key);
            }
        }
    }

    private void OnLongPress(InputKey key)
    {
        if (LongPressAction != null)
        {
            LongPressAction(key);
        }
    }

    private void OnConnectionChanged(bool connected)
    {
        if (JoystickConnectionChangedAction != null)
        {
            JoystickConnectionChangedAction(connected);
        }
    }
}
