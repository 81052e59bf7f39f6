// Unity engine stand-in (engine code that cannot be had here): the UI graphics - Graphic, Image, RawImage,
// Text - and LayoutUtility. They hold their settings; nothing is drawn. Text sizes come from a rough
// character-width estimate (half the font size per Latin character, the full size for CJK).
using System;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float preferredHeight { get; }
        int layoutPriority { get; }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // The Canvas's reference pixels per unit are Unity's default, 100.
        public float pixelsPerUnit { get { return (sprite != null ? sprite.pixelsPerUnit : 100f) / 100f; } }

        /// <summary>Sizes the rect to the sprite's pixel size (anchors collapse to anchorMin, as in Unity).</summary>
        public void SetNativeSize()
        {
            var s = sprite;
            var rt = rectTransform;
            if (s == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width / pixelsPerUnit, s.rect.height / pixelsPerUnit);
        }

        public float preferredHeight { get { return sprite == null ? 0f : sprite.rect.height / pixelsPerUnit; } }
        public int layoutPriority { get { return 0; } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        static readonly Regex s_Tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        [SerializeField] string m_Text = "";

        public Text() { color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f); }

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get; set; } = 14;

        // Rich text is on: its tags take no room.
        string Visible { get { return s_Tags.Replace(m_Text ?? "", ""); } }
        static float CharWidth(char c, int size) { return c >= 0x2E80 ? size : size * 0.5f; }
        float LineHeight { get { return fontSize * 1.15f; } }

        /// <summary>The number of lines the text takes: explicit line breaks, plus wrapping at the rect's width.</summary>
        public int lineCount
        {
            get
            {
                var rt = rectTransform;
                float width = rt != null ? rt.rect.width : float.PositiveInfinity;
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

        public float preferredHeight { get { return lineCount * LineHeight; } }
        public int layoutPriority { get { return 0; } }
    }

    public static class LayoutUtility
    {
        public static float GetPreferredHeight(RectTransform rect)
        {
            if (rect == null) return 0f;
            float best = 0f;
            int priority = int.MinValue;
            foreach (var c in rect.GetComponents<Component>())
            {
                if (!(c is ILayoutElement e) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                float v = e.preferredHeight;
                if (e.layoutPriority > priority) { priority = e.layoutPriority; best = v; }
                else if (e.layoutPriority == priority) best = Math.Max(best, v);
            }
            return best;
        }
    }
}
