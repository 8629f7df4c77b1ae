/*
 * Provides the scene-wide App component, which owns the event, controller and view managers and
 * calls the preference saver every frame. The Instance getter first searches the scene and creates
 * a new "App" GameObject only when none is found. Awake registers the first instance, keeps it
 * across scene loads, sets the frame rate and adds the three manager components to the same
 * GameObject.
 */
using UnityEngine;

public class App : MonoBehaviour
{
    private static App _instance;
    public static App Instance
    {
        get
        {
            if (_instance == null)
            {
                App app = FindObjectOfType(typeof(App)) as App;
                if (app == null)
                {
                    GameObject gameObject = new GameObject("App");
                    app = gameObject.AddComponent<App>();
                }
                _instance = app;
            }
            return _instance;
        }
    }

    public EventManager EventManager
    {
        get;
        private set;
    }

    public ControllerManager ControllerManager
    {
        get;
        private set;
    }

    public ViewManager ViewManager
    {
        get;
        private set;
    }

    protected virtual void Awake()
    {
        // A second App returns here without initializing, so its manager properties stay null. It
        // is not destroyed.
        if (_instance != null)
        {
            return;
        }

        _instance = this;
        DontDestroyOnLoad(this);

        Application.targetFrameRate = 60;

        Initialize();
    }

    protected virtual void Start()
    {

    }

    protected virtual void Initialize()
    {
        EventManager = gameObject.AddComponent<EventManager>();
        ControllerManager = gameObject.AddComponent<ControllerManager>();
        ViewManager = gameObject.AddComponent<ViewManager>();
    }

    protected virtual void Update()
    {
        // Runs every frame. Whether anything is actually written is left to PlayerPrefsProxy.
        PlayerPrefsProxy.CheckAndSave();
    }
}
