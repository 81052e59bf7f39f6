// Unity engine stand-in (engine code that cannot be had here): the game's orthographic Camera with Unity's
// screen/viewport/world conversions (camera looking down +z, rotation ignored) over Screen.width x
// Screen.height; nothing renders.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Camera() { }

        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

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

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            float hh = orthographicSize, hw = hh * aspect;
            return new Vector3(p.x + (v.x * 2f - 1f) * hw, p.y + (v.y * 2f - 1f) * hh, p.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            float z = w.z - p.z, hh = orthographicSize, hw = hh * aspect;
            return new Vector3(((w.x - p.x) / hw + 1f) * 0.5f, ((w.y - p.y) / hh + 1f) * 0.5f, z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
    }
}
