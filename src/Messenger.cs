using System;
using System.Collections.Generic;

/// <summary>
/// Global named events without arguments, e.g. "event_unlock_all".
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Action> m_events = new Dictionary<string, Action>();

    public static void AddListener(string eventName, Action listener)
    {
        Action listeners;
        m_events.TryGetValue(eventName, out listeners);
        m_events[eventName] = listeners + listener;
    }

    public static void RemoveListener(string eventName, Action listener)
    {
        Action listeners;
        if (m_events.TryGetValue(eventName, out listeners))
        {
            listeners -= listener;
            if (listeners == null)
            {
                m_events.Remove(eventName);
            }
            else
            {
                m_events[eventName] = listeners;
            }
        }
    }

    public static void DispatchEvent(string eventName)
    {
        // The delegate is a snapshot, so listeners may add or remove themselves while it runs.
        Action listeners;
        if (m_events.TryGetValue(eventName, out listeners) && listeners != null)
        {
            listeners();
        }
    }
}
