// Unity engine stand-in (engine code that cannot be had here): Canvas, CanvasGroup and the UI's CanvasScaler.
// Nothing is laid out or drawn; the Canvas does not drive its RectTransform, and the scaler only marks the
// Canvas that layers scale against.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Canvas() { }

        public float planeDistance { get; set; } = 100f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public CanvasGroup() { }
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
    }
}
