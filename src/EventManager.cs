using System.Collections.Generic;

public delegate void EventHandler();
public delegate void EventHandlerArg(object arg);
public delegate void Callback();

/// <summary>
/// Static event bus. Each event name holds a multicast delegate of each kind, so a listener is
/// removed by delegate equality (same target and method). Invoke calls the one-argument listeners
/// with the payload and the no-argument listeners too.
/// </summary>
public static class EventManager
{
    static readonly Dictionary<string, EventHandler> listeners = new Dictionary<string, EventHandler>();
    static readonly Dictionary<string, EventHandlerArg> argListeners = new Dictionary<string, EventHandlerArg>();

    public static void AddListener(string eventName, EventHandler handler)
    {
        EventHandler d;
        listeners.TryGetValue(eventName, out d);
        listeners[eventName] = d + handler;
    }

    public static void AddListener(string eventName, EventHandlerArg handler)
    {
        EventHandlerArg d;
        argListeners.TryGetValue(eventName, out d);
        argListeners[eventName] = d + handler;
    }

    public static void RemoveListener(string eventName, EventHandler handler)
    {
        EventHandler d;
        if (!listeners.TryGetValue(eventName, out d)) return;
        d -= handler;
        if (d == null) listeners.Remove(eventName);
        else listeners[eventName] = d;
    }

    public static void RemoveListener(string eventName, EventHandlerArg handler)
    {
        EventHandlerArg d;
        if (!argListeners.TryGetValue(eventName, out d)) return;
        d -= handler;
        if (d == null) argListeners.Remove(eventName);
        else argListeners[eventName] = d;
    }

    public static void Invoke(string eventName)
    {
        Invoke(eventName, null);
    }

    /// <summary>
    /// The delegates are taken before the first call, so a listener may add or remove listeners while
    /// the event runs.
    /// </summary>
    public static void Invoke(string eventName, object arg)
    {
        EventHandlerArg withArg;
        EventHandler noArg;
        argListeners.TryGetValue(eventName, out withArg);
        listeners.TryGetValue(eventName, out noArg);

        if (withArg != null) withArg(arg);
        if (noArg != null) noArg();
    }

    public static void ClearManager()
    {
        listeners.Clear();
        argListeners.Clear();
    }
}
