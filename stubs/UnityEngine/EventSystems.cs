// Stand-in for the Unity engine: UnityEngine.EventSystems (UIBehaviour, EventSystem, event data, RaycastResult, ExecuteEvents, pointer handlers). The host's gaze and taps stand for the screen and the head.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Each frame: UpdateModule on its active modules, ActivateModule/DeactivateModule as they come
    /// and go, then Process on each. Host API: Gaze and Tap.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        /// <summary>Host: the object the host's gaze is on; RaycastAll reports it.</summary>
        public static GameObject Gaze;

        internal static readonly List<GameObject> PendingTaps = new List<GameObject>();

        private readonly List<BaseInputModule> m_Modules = new List<BaseInputModule>();

        public static EventSystem current { get; set; }

        /// <summary>
        /// Host: a tap on target, delivered by an enabled StandaloneInputModule in the next frame
        /// (enter, down, up, click, exit); dropped when none is enabled.
        /// </summary>
        public static void Tap(GameObject target)
        {
            if (current == null)
            {
                Debug.LogWarning("Tap: there is no EventSystem");
                return;
            }
            PendingTaps.Add(target);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
            base.OnDisable();
        }

        protected virtual void Update()
        {
            List<BaseInputModule> modules = GetComponents<BaseInputModule>().Where(m => m.IsActive()).ToList();
            foreach (BaseInputModule module in modules)
            {
                module.UpdateModule();
            }
            foreach (BaseInputModule module in m_Modules.Where(m => m != null && !modules.Contains(m)))
            {
                module.DeactivateModule();
            }
            foreach (BaseInputModule module in modules.Where(m => !m_Modules.Contains(m)))
            {
                module.ActivateModule();
            }
            m_Modules.Clear();
            m_Modules.AddRange(modules);
            foreach (BaseInputModule module in modules)
            {
                module.Process();
            }
            PendingTaps.Clear();
        }

        /// <summary>
        /// The gazed object if it is active, as a canvas's raycaster would find it at the screen
        /// centre: its canvas's world camera (else Camera.main), and the distance along that
        /// camera's forward ray (from the near plane) to the object's plane.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (Gaze == null || !Gaze.activeInHierarchy)
            {
                return;
            }
            var result = new RaycastResult { gameObject = Gaze };
            for (Transform t = Gaze.transform; t != null && result.eventCamera == null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                result.eventCamera = canvas != null ? canvas.worldCamera : null;
            }
            if (result.eventCamera == null)
            {
                // A canvas without a world camera uses Camera.main: the first enabled camera tagged MainCamera.
                result.eventCamera = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
            }
            Camera cam = result.eventCamera;
            if (cam != null)
            {
                Transform target = Gaze.transform;
                Vector3 origin = cam.transform.position + cam.transform.forward * cam.nearClipPlane;
                // Local z is affine along the ray, so where it is 0 is where the ray meets the plane.
                float z0 = target.InverseTransformPoint(origin).z;
                float z1 = target.InverseTransformPoint(origin + cam.transform.forward).z;
                result.distance = z0 / (z0 - z1);
            }
            raycastResults.Add(result);
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        // Stands for module.eventCamera: the camera of the canvas that was hit.
        internal Camera eventCamera;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }

        public virtual void Reset()
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public bool eligibleForClick { get; set; }
        public float clickTime { get; set; }
        public Vector2 position { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }

        public Camera enterEventCamera
        {
            get { return pointerCurrentRaycast.eventCamera; }
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);

        /// <summary>
        /// Calls every active and enabled T on target; true if there was one.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>
        /// Executes on the first object from root upwards that handles T, and returns it.
        /// </summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            Execute(handler, eventData, callbackFunction);
            return handler;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy)
            {
                return new List<T>();
            }
            return go.GetComponents<Component>().OfType<T>().Where(c => !(c is Behaviour) || ((Behaviour)(object)c).isActiveAndEnabled).ToList();
        }
    }
}
