// Stand-in for the Unity engine: the frame loop (a stand-in-only API the host drives), Time, coroutines,
// Invoke, Debug, Application, Screen, PlayerPrefs and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace StandIns
{
    /// <summary>
    /// Settings of the stand-ins: the environment variable SUPERPLAYER_KEY, else the fallback.
    /// </summary>
    public static class Settings
    {
        public static string Get(string key, string fallback)
        {
            string value = Environment.GetEnvironmentVariable("SUPERPLAYER_" + key);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// The frame loop. One Step is one frame of 1/60 s: Start for new behaviours, Update, the stand-ins'
    /// Updated event, due invokes and coroutines, LateUpdate, OnGUI, then the end of the frame.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> AllObjects = new List<GameObject>();
        private static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static bool _inFrame;
        internal static Action PendingScene;

        /// <summary>
        /// Raised every frame after the scripts' Update; stand-ins advance on it.
        /// </summary>
        public static event Action Updated;

        /// <summary>
        /// Raised by Reset, so stand-ins can drop what they hold of the old world.
        /// </summary>
        public static event Action WorldReset;

        public static void Step()
        {
            _inFrame = true;
            foreach (Behaviour b in Live().Where(b => !b._started).ToList())
            {
                if (IsLive(b))
                {
                    b._started = true;
                    CallLifecycle(b, "Start");
                }
            }
            CallAll("Update", true);
            try
            {
                Updated?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            RunInvokes();
            RunCoroutines(false);
            CallAll("LateUpdate", true);
            GUI.BeginFrame();
            // OnGUI is called once per frame here, while Unity calls it once per GUI event, with
            // at least a layout pass and a repaint pass in each frame.
            CallAll("OnGUI", true);

            RunCoroutines(true);
            foreach (KeyValuePair<Object, float> pair in _destroys.Where(p => p.Value <= Time.time).ToList())
            {
                _destroys.Remove(pair);
                DestroyNow(pair.Key);
            }
            if (PendingScene != null)
            {
                Action load = PendingScene;
                PendingScene = null;
                load();
            }
            Time.Advance();
            _inFrame = false;
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--)
            {
                Step();
            }
        }

        /// <summary>
        /// Steps until done() holds or maxSeconds have passed; returns done().
        /// </summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (int i = Mathf.RoundToInt(maxSeconds / FrameTime); i > 0 && !done(); i--)
            {
                Step();
            }
            return done();
        }

        public static void SendApplicationPause(bool paused)
        {
            CallAll("OnApplicationPause", false, paused);
        }

        public static void Quit()
        {
            CallAll("OnApplicationQuit", false);
        }

        /// <summary>
        /// Destroys everything and forgets the scenes, invokes and coroutines (for tests).
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in AllObjects.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            AllObjects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            PendingScene = null;
            SceneManagement.SceneManager.Scenes.Clear();
            PlayerPrefs.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            WorldReset?.Invoke();
        }

        internal static void LoadScene(Action load)
        {
            if (_inFrame)
            {
                PendingScene = load;
            }
            else
            {
                load();
            }
        }

        private static bool IsLive(Behaviour b)
        {
            return !b._destroyed && b._enabled && b.gameObject.activeInHierarchy;
        }

        private static IEnumerable<Behaviour> Live()
        {
            return _behaviours.ToList().Where(IsLive);
        }

        private static void CallAll(string method, bool startedOnly, params object[] args)
        {
            foreach (Behaviour b in Live().Where(b => b._started || !startedOnly))
            {
                if (IsLive(b))
                {
                    CallLifecycle(b, method, args);
                }
            }
        }

        internal static void Activate(Component component)
        {
            Behaviour b = component as Behaviour;
            if (b == null)
            {
                return;
            }
            if (!b._awoken)
            {
                b._awoken = true;
                _behaviours.Add(b);
                CallLifecycle(b, "Awake");
            }
            if (IsLive(b))
            {
                CallLifecycle(b, "OnEnable");
            }
        }

        internal static void Deactivate(Component component)
        {
            Behaviour b = component as Behaviour;
            if (b != null && b._awoken && b._enabled)
            {
                CallLifecycle(b, "OnDisable");
                StopCoroutines(c => c.Owner == b);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            _destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is silently ignored here, while Unity also refuses but logs
            // an error.
            if (obj._destroyed || obj is Transform)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    go._components.ToList().ForEach(Deactivate);
                }
                go._components.ToList().ForEach(Destroyed);
                foreach (Transform child in go.transform._children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent._children.Remove(go.transform);
                }
                AllObjects.Remove(go);
            }
            else if (component != null)
            {
                if (component.gameObject.activeInHierarchy)
                {
                    Deactivate(component);
                }
                Destroyed(component);
                component.gameObject._components.Remove(component);
            }
            obj._destroyed = true;
        }

        private static void Destroyed(Component component)
        {
            Behaviour b = component as Behaviour;
            if (b != null && b._awoken)
            {
                CallLifecycle(b, "OnDestroy");
                _behaviours.Remove(b);
            }
            StopCoroutines(c => c.Owner == component);
            _invokes.RemoveAll(i => i.Owner == component);
            component._destroyed = true;
        }

        /// <summary>
        /// The most derived method of that name declared by the script's classes, whatever its access.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (!_methods.TryGetValue(key, out found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                _methods[key] = found;
            }
            return found;
        }

        /// <summary>
        /// A script's exception is logged and the frame goes on, as in the engine.
        /// </summary>
        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void CallLifecycle(Behaviour b, string name, params object[] args)
        {
            MethodInfo method = FindMethod(b.GetType(), name);
            if (method != null)
            {
                IEnumerator routine = Call(b, method, args) as IEnumerator;
                // Any lifecycle method that returns an IEnumerator runs as a coroutine here, Awake
                // included, while Unity does this for Start but does not let Awake be a coroutine.
                if (routine != null && b is MonoBehaviour)
                {
                    StartCoroutine((MonoBehaviour)b, routine, name);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            _coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in _coroutines.Where(c => match(c)).ToList())
            {
                c.Done = true;
                _coroutines.Remove(c);
            }
        }

        private static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || c.Done)
            {
                c.Done = true;
                _coroutines.Remove(c);
                return;
            }
            c.Waiting = c.Routine.Current;
            c.YieldFrame = _inFrame ? Time.frameCount : Time.frameCount - 1;
            c.YieldAtEndOfFrame = PendingEndOfFrame;
            WaitForSeconds wait = c.Waiting as WaitForSeconds;
            if (wait != null)
            {
                c.ResumeAt = Time.time + wait.Seconds;
            }
            IEnumerator nested = c.Waiting as IEnumerator;
            if (nested != null && !(c.Waiting is CustomYieldInstruction))
            {
                c.Waiting = StartCoroutine(c.Owner, nested, null);
            }
        }

        private static bool PendingEndOfFrame;

        private static bool IsReady(Coroutine c, bool endOfFrame)
        {
            object waiting = c.Waiting;
            if (waiting is WaitForEndOfFrame)
            {
                return endOfFrame && !(c.YieldAtEndOfFrame && c.YieldFrame == Time.frameCount);
            }
            if (endOfFrame || c.YieldFrame == Time.frameCount)
            {
                return false;
            }
            if (waiting is WaitForSeconds)
            {
                return Time.time >= c.ResumeAt - 1e-4f;
            }
            if (waiting is Coroutine)
            {
                return ((Coroutine)waiting).Done;
            }
            if (waiting is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)waiting).keepWaiting;
            }
            if (waiting is AsyncOperation)
            {
                return ((AsyncOperation)waiting).isDone;
            }
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            PendingEndOfFrame = endOfFrame;
            foreach (Coroutine c in _coroutines.ToList())
            {
                if (!c.Done && c.Owner != null && IsReady(c, endOfFrame))
                {
                    Advance(c);
                }
            }
            PendingEndOfFrame = false;
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            _invokes.Add(new Invocation { Owner = owner, MethodName = methodName, Due = Time.time + time, RepeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            _invokes.RemoveAll(i => i.Owner == owner && (methodName == null || i.MethodName == methodName));
        }

        private static void RunInvokes()
        {
            foreach (Invocation invocation in _invokes.ToList())
            {
                if (!_invokes.Contains(invocation) || Time.time < invocation.Due - 1e-4f)
                {
                    continue;
                }
                if (invocation.RepeatRate > 0)
                {
                    invocation.Due += invocation.RepeatRate;
                }
                else
                {
                    _invokes.Remove(invocation);
                }
                MethodInfo method = FindMethod(invocation.Owner.GetType(), invocation.MethodName);
                if (method != null)
                {
                    Call(invocation.Owner, method, null);
                }
            }
        }

        private class Invocation
        {
            public MonoBehaviour Owner;
            public string MethodName;
            public float Due;
            public float RepeatRate;
        }
    }

    public static class Time
    {
        private static float _time;
        private static float _realtime;

        public static float time { get { return _time; } }
        /// <summary>
        /// Every frame lasts exactly 1/60 s of game time, scaled by timeScale, whatever the wall
        /// clock does, while Unity measures the real duration of each frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float realtimeSinceStartup { get { return _realtime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            _time += deltaTime;
            // Real time also moves by exactly 1/60 s per Step here, not with the wall clock as in
            // Unity, so 60 Steps report one second however long they took.
            _realtime += Engine.FrameTime;
            frameCount++;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string MethodName;
        internal object Waiting;
        internal float ResumeAt;
        internal int YieldFrame;
        internal bool YieldAtEndOfFrame;
        internal bool Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Messages go only to standard output, with no stack trace or log file, while Unity
            // also writes them to its player log and console with a stack trace.
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Not Android: this is the editor-like build.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version { get { return StandIns.Settings.Get("APP_VERSION", "1.0.0"); } }
        /// <summary>
        /// This is always true here, while Unity returns false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// The value is stored but never used, since Step always advances 1/60 s, while Unity paces
        /// its frames by it.
        /// </summary>
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Set by the host: Wi-Fi, mobile data or none.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                string path = StandIns.Settings.Get("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "SuperPlayer"));
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return StandIns.Settings.Get("STREAMING_ASSETS_PATH", Path.Combine(AppContext.BaseDirectory, "StreamingAssets")); }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 here, while Unity reports the actual screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    /// <summary>
    /// Kept in memory and written to a file in persistentDataPath on Save.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        /// <summary>
        /// Only this call writes the file, while Unity also saves PlayerPrefs on application quit,
        /// which Engine.Quit does not do here.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Clear()
        {
            _values = new Dictionary<string, string>();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>
        /// Stand-in only: the host registers how each scene is built.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            Scenes[name] = build;
        }

        /// <summary>
        /// Destroys what is not kept across loads, then builds the scene; inside a frame, at its end.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // An unregistered name throws KeyNotFoundException here, while Unity logs an error
            // that the scene is not in the build and loads nothing.
            Action build = Scenes[sceneName];
            // Called outside a frame, the scene is built at once, and inside a frame it is built
            // at that frame's end before time advances, while Unity completes LoadScene in the
            // next frame and never immediately.
            Engine.LoadScene(() =>
            {
                foreach (GameObject go in Engine.AllObjects.Where(g => g.transform.parent == null && !g._dontDestroyOnLoad).ToList())
                {
                    Engine.DestroyNow(go);
                }
                build();
            });
        }
    }
}
