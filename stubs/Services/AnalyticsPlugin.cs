// Plain stand-in for the device's analytics service: records each screen event and reports it.
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsPlugin
{
    /// <summary>
    /// Screen events sent, in order.
    /// </summary>
    public readonly List<string> screenEvents = new List<string>();

    public void SendScreenEvent(string screenName)
    {
        screenEvents.Add(screenName);
        EngineHost.Report("screen: " + screenName);
    }
}
