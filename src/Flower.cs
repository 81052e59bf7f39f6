/*
 * Grows a flower in two visual steps as its value rises, swapping sprites chosen by the
 * GameObject's name and removing the collider once the flower is full. Sprites come from
 * BasePageManager's sprite cache, or are loaded from streaming assets and then cached.
 */
using System.Collections;
using UnityEngine;

public class Flower : MonoBehaviour {

    private float m_value;
    private SpriteRenderer m_render;

    public float value {
        get {
            return m_value;
        }
        set {
            // Sprite 2 appears when the value crosses 0.5 upward; sprite 1 at 1 or more, and the
            // collider is then removed so the flower can't be tended further. One assignment may
            // cross both.
            if (m_value < 0.5f && value > 0.5f) {
                ChangeSprite(2);
            }
            if (m_value < 1 && value >= 1) {
                ChangeSprite(1);
                Collider2D collider = GetComponent<Collider2D>();
                if (collider) {
                    Destroy(collider);
                }
            }
            m_value = value;
        }
    }

    private void Start() {
        m_render = GetComponent<SpriteRenderer>();
    }
    /// <summary>
    /// Only the names red, yellow and blue map to a path; index 2 is the half-way sprite and 1 the
    /// full one, so a full red flower uses hong1-1.png.
    /// </summary>
    void ChangeSprite(int index) {
        string path = string.Empty;
        if (name.Equals("red")) {
            path = "Housework5/flower/hong1-" + index + ".png";
        } else if (name.Equals("yellow")) {
            path = "Housework5/flower/huang1-" + index + ".png";
        } else if (name.Equals("blue")) {
            path = "Housework5/flower/lan1-" + index + ".png";
        }

        if (BasePageManager.cacheSprite.ContainsKey(path)) {
            m_render.sprite = BasePageManager.cacheSprite[path];
        } else {
            this.StartCoroutine(LoadAndReplaceSprite(path, m_render));
        }
    }

    /// <summary>
    /// The loaded texture is clamped and wrapped in a sprite with a centred pivot; caching it under
    /// the same relative path lets later calls skip the load.
    /// </summary>
    IEnumerator LoadAndReplaceSprite(string url, SpriteRenderer render) {
        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone) {
            var t = www.textureNonReadable;
            t.wrapMode = TextureWrapMode.Clamp;
            var s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f);
            render.sprite = s;
            BasePageManager.cacheSprite[url] = s;
        }
        www.Dispose();
    }

}
