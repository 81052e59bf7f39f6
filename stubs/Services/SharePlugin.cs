// Plain stand-in for the device's picture saving: writes the bytes to a file under Application.persistentDataPath and records the name.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SharePlugin
{
    private PluginManager m_manager;

    /// <summary>
    /// Names of the pictures saved, in order.
    /// </summary>
    public readonly List<string> savedNames = new List<string>();

    /// <summary>
    /// Full path of the last picture written.
    /// </summary>
    public string lastSavedPath;

    public SharePlugin(PluginManager manager)
    {
        m_manager = manager;
    }

    /// <summary>
    /// Saves the first length bytes of data (a JPEG) as name.jpg.
    /// </summary>
    public void SaveImage(string name, byte[] data, int length)
    {
        string path = Path.Combine(Application.persistentDataPath, name + ".jpg");
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                file.Write(data, 0, Math.Min(length, data.Length));
            }
        }
        catch (Exception e)
        {
            EngineHost.Report("share: save failed " + name + " (" + e.Message + ")");
            m_manager.SendMessage("OnSaveImageFailed", SendMessageOptions.DontRequireReceiver);
            return;
        }

        savedNames.Add(name);
        lastSavedPath = path;
        EngineHost.Report("share: saved " + name);
    }
}
