// Unity engine stand-in (engine code that cannot be had here): Camera with Unity's screen/viewport/world
// conversions (camera looking down +z, rotation ignored) over Screen.width x Screen.height; nothing renders.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Camera() { }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        float? m_Aspect;
        public float aspect { get { return m_Aspect ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); } set { m_Aspect = value; } }

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                var cams = allCameras;
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); } }

        // Half the visible height in world units at distance z in front of the camera.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : Math.Abs(z) * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            float hh = HalfHeight(v.z), hw = hh * aspect;
            return new Vector3(p.x + (v.x * 2f - 1f) * hw, p.y + (v.y * 2f - 1f) * hh, p.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            float z = w.z - p.z, hh = HalfHeight(z), hw = hh * aspect;
            if (hh == 0f) return new Vector3(0.5f, 0.5f, z);
            return new Vector3(((w.x - p.x) / hw + 1f) * 0.5f, ((w.y - p.y) / hh + 1f) * 0.5f, z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
    }
}
