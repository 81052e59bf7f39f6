// Unity engine stand-in (engine code that cannot be had here): the UI graphics - Graphic, Image, RawImage,
// Text - and LayoutUtility. They hold their settings; nothing is drawn. Text sizes come from a rough
// character-width estimate (half the font size per Latin character, the full size for CJK).
using System;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum HorizontalWrapMode { Wrap, Overflow }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float preferredWidth { get; }
        float preferredHeight { get; }
        int layoutPriority { get; }
    }

    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial { get { return Canvas.GetDefaultCanvasMaterial(); } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; } }
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public CanvasRenderer canvasRenderer
        {
            get { var cr = GetComponent<CanvasRenderer>(); return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>(); }
        }

        public virtual void SetNativeSize() { }

        /// <summary>Applied at once (no fade over time): sets the CanvasRenderer's alpha.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public Type type { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public float pixelsPerUnit
        {
            get
            {
                float spritePpu = overrideSprite != null ? overrideSprite.pixelsPerUnit : 100f;
                var c = canvas;
                return spritePpu / (c != null ? c.referencePixelsPerUnit : 100f);
            }
        }

        /// <summary>Sizes the rect to the sprite's pixel size (anchors collapse to anchorMin, as in Unity).</summary>
        public override void SetNativeSize()
        {
            var s = overrideSprite;
            var rt = rectTransform;
            if (s == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width / pixelsPerUnit, s.rect.height / pixelsPerUnit);
        }

        public float preferredWidth { get { return overrideSprite == null ? 0f : overrideSprite.rect.width / pixelsPerUnit; } }
        public float preferredHeight { get { return overrideSprite == null ? 0f : overrideSprite.rect.height / pixelsPerUnit; } }
        public int layoutPriority { get { return 0; } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public override void SetNativeSize()
        {
            var t = texture;
            var rt = rectTransform;
            if (t == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(t.width * uvRect.width, t.height * uvRect.height);
        }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        static readonly Regex s_Tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        [SerializeField] string m_Text = "";

        public Text() { color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f); }

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;
        public bool supportRichText { get; set; } = true;
        public HorizontalWrapMode horizontalOverflow { get; set; }

        string Visible { get { return supportRichText ? s_Tags.Replace(m_Text ?? "", "") : (m_Text ?? ""); } }
        static float CharWidth(char c, int size) { return c >= 0x2E80 ? size : size * 0.5f; }
        float LineHeight { get { return fontSize * 1.15f * lineSpacing; } }

        /// <summary>The number of lines the text takes: explicit line breaks, plus wrapping at the rect's width.</summary>
        public int lineCount
        {
            get
            {
                var rt = rectTransform;
                float width = horizontalOverflow == HorizontalWrapMode.Wrap && rt != null ? rt.rect.width : float.PositiveInfinity;
                int lines = 0;
                foreach (var line in Visible.Split('\n'))
                {
                    lines++;
                    float x = 0f;
                    foreach (char c in line)
                    {
                        float w = CharWidth(c, fontSize);
                        if (x > 0f && x + w > width) { lines++; x = 0f; }
                        x += w;
                    }
                }
                return lines;
            }
        }

        public float preferredWidth
        {
            get
            {
                float max = 0f;
                foreach (var line in Visible.Split('\n'))
                {
                    float x = 0f;
                    foreach (char c in line) x += CharWidth(c, fontSize);
                    max = Math.Max(max, x);
                }
                return max;
            }
        }
        public float preferredHeight { get { return lineCount * LineHeight; } }
        public int layoutPriority { get { return 0; } }
    }

    public static class LayoutUtility
    {
        static float Preferred(RectTransform rect, bool height)
        {
            if (rect == null) return 0f;
            float best = 0f;
            int priority = int.MinValue;
            foreach (var c in rect.GetComponents<Component>())
            {
                if (!(c is ILayoutElement e) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                float v = height ? e.preferredHeight : e.preferredWidth;
                if (e.layoutPriority > priority) { priority = e.layoutPriority; best = v; }
                else if (e.layoutPriority == priority) best = Math.Max(best, v);
            }
            return best;
        }

        public static float GetPreferredHeight(RectTransform rect) { return Preferred(rect, true); }
    }
}
