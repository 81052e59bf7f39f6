// Plain stand-in for the device's permission request (saving pictures): records it and answers granted.
using UnityEngine;

public class PermissionPlugin
{
    private PluginManager m_manager;

    /// <summary>
    /// How many times permission was asked for.
    /// </summary>
    public int requestCount;

    /// <summary>
    /// The answer the device gives; granted unless a test says otherwise.
    /// </summary>
    public bool granted = true;

    public PermissionPlugin(PluginManager manager)
    {
        m_manager = manager;
    }

    public void RequestPermission()
    {
        requestCount++;
        EngineHost.Report("permission: " + (granted ? "granted" : "denied"));
        m_manager.PermissionAnswered(granted);
    }
}
