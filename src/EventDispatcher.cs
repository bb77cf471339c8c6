using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes EventID events from senders to listeners. It lives on its own object in the current
/// scene, made on first use; a scene change destroys it together with its listeners, so a reloaded
/// level never calls the listeners of the one before.
/// </summary>
public class EventDispatcher : MonoBehaviour
{
    //************************************** PRIVATE PROPERTIES **************************************//
    private static EventDispatcher _instance;
    private readonly Dictionary<EventID, System.Action<object>> _listeners = new Dictionary<EventID, System.Action<object>>();

    //************************************** PUBLIC PROPERTIES ***************************************//
    public static EventDispatcher Instance
    {
        get
        {
            // A destroyed dispatcher tests as null, so the first use in a new scene makes a new one.
            if (!_instance)
            {
                _instance = new GameObject(nameof(EventDispatcher)).AddComponent<EventDispatcher>();
            }

            return _instance;
        }
    }

    //**************************************** PUBLIC METHODS ****************************************//
    public void RegisterListener(EventID id, System.Action<object> callback)
    {
        _listeners.TryGetValue(id, out var listeners);
        _listeners[id] = listeners + callback;
    }

    public void PostEvent(EventID id)
    {
        if (_listeners.TryGetValue(id, out var listeners) && listeners != null)
        {
            listeners(null);
        }
    }
}

/// <summary>
/// Lets any MonoBehaviour write this.RegisterListener(...) and this.PostEvent(...).
/// </summary>
public static class EventDispatcherExtension
{
    public static void RegisterListener(this MonoBehaviour listener, EventID id, System.Action<object> callback)
    {
        EventDispatcher.Instance.RegisterListener(id, callback);
    }

    public static void PostEvent(this MonoBehaviour sender, EventID id)
    {
        EventDispatcher.Instance.PostEvent(id);
    }
}
