// Plain stand-in for the device's native alert dialog: records and reports each alert ("title | msg").
using System.Collections.Generic;
using UnityEngine;

public class NativeUIPlugin
{
    /// <summary>
    /// Alerts shown, in order, each as "title | message".
    /// </summary>
    public readonly List<string> alerts = new List<string>();

    public void ShowAlert(string title, string message, string button)
    {
        string alert = title + " | " + message;
        alerts.Add(alert);
        EngineHost.Report("alert: " + alert);
    }
}
