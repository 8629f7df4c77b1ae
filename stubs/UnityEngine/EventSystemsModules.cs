// Stand-in for the Unity engine: UnityEngine.EventSystems input modules (BaseInputModule, StandaloneInputModule); the standalone module takes the host's taps.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
        private EventSystem m_EventSystem;

        protected EventSystem eventSystem
        {
            get { return m_EventSystem; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystem = GetComponent<EventSystem>();
        }

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (RaycastResult candidate in candidates)
            {
                if (candidate.gameObject != null)
                {
                    return candidate;
                }
            }
            return new RaycastResult();
        }

        public abstract void Process();

        public virtual void UpdateModule()
        {
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void DeactivateModule()
        {
        }

        public virtual bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }

    /// <summary>
    /// Delivers each host tap as a touch that begins and ends on the object: enter, down, up,
    /// click (when released over what was pressed), exit.
    /// </summary>
    public class StandaloneInputModule : BaseInputModule
    {
        public override void Process()
        {
            foreach (GameObject target in EventSystem.PendingTaps.ToArray())
            {
                if (target != null && target.activeInHierarchy)
                {
                    Tap(target);
                }
            }
        }

        private void Tap(GameObject target)
        {
            var data = new PointerEventData(eventSystem);
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
            data.pointerEnter = target;
            SendToParents(target, data, ExecuteEvents.pointerEnterHandler);

            data.eligibleForClick = true;
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);

            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target) && data.eligibleForClick)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;

            SendToParents(target, data, ExecuteEvents.pointerExitHandler);
            data.pointerEnter = null;
        }

        // Enter and exit go to the object and each of its parents, as the pointer is over all of them.
        private static void SendToParents<T>(GameObject target, PointerEventData data, ExecuteEvents.EventFunction<T> functor) where T : IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, functor);
            }
        }
    }
}
