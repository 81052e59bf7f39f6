using UnityEngine;

/// <summary>
/// Paths of the game's files.
/// </summary>
public static class FileUtil
{
    /// <summary>
    /// WWW url of the streaming assets folder, ending in "/". On Android the path already is a
    /// url ("jar:file://..."); elsewhere it is a plain path and gets "file://".
    /// </summary>
    public static string streamingAssetPath
    {
        get
        {
            string path = Application.streamingAssetsPath;
            if (!path.Contains("://"))
            {
                path = "file://" + path;
            }

            if (!path.EndsWith("/"))
            {
                path += "/";
            }

            return path;
        }
    }
}
