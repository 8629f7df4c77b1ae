using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Passes a GameObject's pointer down, up and click to plain delegates.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    /// <summary>
    /// onDown gets only the object; onUp and onClick also get the pointer data.
    /// </summary>
    public Action<GameObject> onDown;
    public Action<GameObject, PointerEventData> onUp;
    public Action<GameObject, PointerEventData> onClick;

    /// <summary>
    /// The object's listener, added on first use.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        // One listener per object: later Get calls return the same component, so assigning a
        // delegate replaces what an earlier caller set, while += adds to it.
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(gameObject);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject, eventData);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject, eventData);
        }
    }
}
