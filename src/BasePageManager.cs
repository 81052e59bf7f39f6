using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every page (scene) manager. Holds the data passed between pages and the images the
/// current page loaded from streaming assets, keyed by their relative path
/// (e.g. "Housework4/BathtubDirty.png").
/// </summary>
public abstract class BasePageManager : MonoBehaviour
{
    /// <summary>
    /// Values handed from one page to the next, e.g. "UnlockedMap" (int), "LevelComplete" (bool).
    /// </summary>
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

    public static Dictionary<string, Sprite> cacheSprite = new Dictionary<string, Sprite>();
    public static Dictionary<string, Texture2D> cacheTexture2D = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Images under the streaming assets folder that the page needs before it starts; each one is
    /// cached both as a texture and as a sprite under its path.
    /// </summary>
    public List<string> preLoadImages = new List<string>();

    /// <summary>
    /// Loads preLoadImages, then calls PreLoadComplete.
    /// </summary>
    protected void StartPreLoad()
    {
        StartCoroutine(PreLoad());
    }

    IEnumerator PreLoad()
    {
        if (preLoadImages != null)
        {
            foreach (string path in preLoadImages)
            {
                if (string.IsNullOrEmpty(path)
                    || (cacheSprite.ContainsKey(path) && cacheTexture2D.ContainsKey(path)))
                {
                    continue;
                }

                WWW www = new WWW(FileUtil.streamingAssetPath + path);
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogWarning("PreLoad " + path + ": " + www.error);
                }

                // Readable, so painters can use it as their source; a file that cannot be read
                // gives the placeholder texture.
                Texture2D texture = www.texture;
                if (texture)
                {
                    texture.wrapMode = TextureWrapMode.Clamp;
                    cacheTexture2D[path] = texture;
                    cacheSprite[path] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
                }
                www.Dispose();
            }
        }

        PreLoadComplete();
    }

    /// <summary>
    /// Called once the page's images are in the caches.
    /// </summary>
    protected virtual void PreLoadComplete()
    {
    }

    /// <summary>
    /// The cached images belong to the page: they are freed with it, and the next page loads its
    /// own.
    /// </summary>
    protected virtual void OnDestroy()
    {
        foreach (Sprite sprite in cacheSprite.Values)
        {
            if (sprite)
            {
                Destroy(sprite);
            }
        }

        foreach (Texture2D texture in cacheTexture2D.Values)
        {
            if (texture)
            {
                Destroy(texture);
            }
        }

        cacheSprite.Clear();
        cacheTexture2D.Clear();
    }
}
