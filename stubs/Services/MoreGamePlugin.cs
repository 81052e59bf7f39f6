// Plain stand-in for the more-games (cross-promotion) service: it has no games; refresh finds no images, paths are empty, show is recorded and its panel closes at once.
using System.Collections.Generic;
using UnityEngine;

public class MoreGamePlugin
{
    private PluginManager m_manager;

    /// <summary>
    /// Name of the object that gets the service's callbacks (IMoreGameInterface).
    /// </summary>
    public string gameObjectName;

    public int refreshCount;

    /// <summary>
    /// Each show asked for, with its orientation.
    /// </summary>
    public readonly List<MGMManager.MGM_ORIENTATION> shows = new List<MGMManager.MGM_ORIENTATION>();

    public MoreGamePlugin(PluginManager manager)
    {
        m_manager = manager;
    }

    public void setGameObjectNameForMGM(string name)
    {
        gameObjectName = name;
    }

    /// <summary>
    /// Asks for the games' images; there are none, which the registered object is told on the
    /// next frame.
    /// </summary>
    public void refresh()
    {
        refreshCount++;
        EngineHost.Report("moregame: refresh, no images");
        Tell("OnMoreGameDownloadImagesFinished", "no images");
    }

    /// <summary>
    /// Sends the registered object the callback on the next frame.
    /// </summary>
    void Tell(string callback, string message)
    {
        string target = gameObjectName;
        m_manager.RunNextFrame(() => {
            GameObject receiver = string.IsNullOrEmpty(target) ? null : GameObject.Find(target);
            if (receiver)
            {
                receiver.SendMessage(callback, message, SendMessageOptions.DontRequireReceiver);
            }
        });
    }

    public string getSmallButtonImagePath()
    {
        return string.Empty;
    }

    public string getFirstAppIconPath()
    {
        return string.Empty;
    }

    public string getButtonImagePath()
    {
        return string.Empty;
    }

    public List<string> getIconsPath()
    {
        return new List<string>();
    }

    /// <summary>
    /// Shows the panel; it has no games, so the registered object is told that it appeared and
    /// was closed.
    /// </summary>
    public void show(MGMManager.MGM_ORIENTATION orientation)
    {
        shows.Add(orientation);
        EngineHost.Report("moregame: show " + orientation);
        Tell("OnMoreGameDidAppear", "no games");
        Tell("OnMoreGameDidDisappear", "closed");
    }
}
