// Unity engine stand-in (engine code that cannot be had here): Canvas, CanvasGroup, CanvasRenderer and the
// UI's CanvasScaler. Nothing is laid out or drawn; the Canvas does not drive its RectTransform.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        static Material s_DefaultMaterial;

        public Canvas() { }

        public RenderMode renderMode { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;

        public bool isRootCanvas { get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }

        public static Material GetDefaultCanvasMaterial()
        {
            return s_DefaultMaterial ? s_DefaultMaterial : (s_DefaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" });
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public CanvasGroup() { }
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        public CanvasRenderer() { }
        public void SetAlpha(float alpha) { }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Works out the scale factor as Unity does and hands it to the Canvas (OnEnable and Update).</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public float referencePixelsPerUnit = 100f;
        public float scaleFactor = 1f;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight;

        protected override void OnEnable() { base.OnEnable(); Handle(); }
        protected virtual void Update() { Handle(); }

        protected virtual void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
            float sf = scaleFactor;
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize && referenceResolution.x > 0f && referenceResolution.y > 0f)
            {
                float w = Screen.width, h = Screen.height;
                switch (screenMatchMode)
                {
                    case ScreenMatchMode.Expand: sf = Math.Min(w / referenceResolution.x, h / referenceResolution.y); break;
                    case ScreenMatchMode.Shrink: sf = Math.Max(w / referenceResolution.x, h / referenceResolution.y); break;
                    default:
                        float lw = (float)Math.Log(w / referenceResolution.x, 2), lh = (float)Math.Log(h / referenceResolution.y, 2);
                        sf = (float)Math.Pow(2, lw + (lh - lw) * matchWidthOrHeight);
                        break;
                }
            }
            canvas.scaleFactor = sf;
            canvas.referencePixelsPerUnit = referencePixelsPerUnit;
        }
    }
}
