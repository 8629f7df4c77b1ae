using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named events: several handlers a name, called in the order they registered. A synced event is
/// handled at once; any other waits for this manager's next Update.
/// </summary>
public class EventManager : MonoBehaviour
{
    private readonly Dictionary<string, List<Action<CustomEventArgs>>> _handlers = new Dictionary<string, List<Action<CustomEventArgs>>>();
    private readonly Queue<CustomEventArgs> _pendingEvents = new Queue<CustomEventArgs>();

    public void RegisterHandler(string eventName, Action<CustomEventArgs> handler)
    {
        List<Action<CustomEventArgs>> handlers;
        if (!_handlers.TryGetValue(eventName, out handlers))
        {
            handlers = new List<Action<CustomEventArgs>>();
            _handlers.Add(eventName, handlers);
        }
        handlers.Add(handler);
    }

    public void SendEvent(CustomEventArgs customEventArgs)
    {
        if (customEventArgs.IsSynced)
        {
            Dispatch(customEventArgs);
        }
        else
        {
            _pendingEvents.Enqueue(customEventArgs);
        }
    }

    private void Update()
    {
        // Events sent by the handlers below wait for the next frame.
        for (int count = _pendingEvents.Count; count > 0; count--)
        {
            Dispatch(_pendingEvents.Dequeue());
        }
    }

    private void Dispatch(CustomEventArgs customEventArgs)
    {
        List<Action<CustomEventArgs>> handlers;
        if (_handlers.TryGetValue(customEventArgs.Name, out handlers))
        {
            // A copy, so a handler may register another while this runs.
            foreach (var handler in handlers.ToArray())
            {
                handler(customEventArgs);
            }
        }
    }
}
