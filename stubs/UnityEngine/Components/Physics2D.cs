// Unity engine stand-in (engine code that cannot be had here): 2D colliders as plain shapes and the
// Physics2D point/ray queries over them; there is no simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Base of the 2D colliders. World shapes ignore rotation (boxes stay axis-aligned).</summary>
    public class Collider2D : Behaviour
    {
        public Collider2D() { }

        public Vector2 offset { get; set; }

        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }

        internal Vector2 AbsScale
        {
            get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        internal virtual bool Contains(Vector2 p) { return false; }

        /// <summary>Distance along the (normalized) ray where it enters the shape, 0 when it starts inside;
        /// null when it misses.</summary>
        internal virtual float? RayEnter(Vector2 origin, Vector2 dir) { return null; }

        public virtual Bounds bounds { get { return new Bounds(WorldCenter, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public BoxCollider2D() { }

        public Vector2 size { get; set; } = Vector2.one;

        Vector2 HalfExtents { get { var s = AbsScale; return new Vector2(size.x * s.x * 0.5f, size.y * s.y * 0.5f); } }

        public override Bounds bounds { get { var h = HalfExtents; return new Bounds(WorldCenter, new Vector3(h.x * 2f, h.y * 2f, 0f)); } }

        internal override bool Contains(Vector2 p)
        {
            var c = WorldCenter; var h = HalfExtents;
            return Math.Abs(p.x - c.x) <= h.x && Math.Abs(p.y - c.y) <= h.y;
        }

        internal override float? RayEnter(Vector2 o, Vector2 d)
        {
            var c = WorldCenter; var h = HalfExtents;
            float tmin = 0f, tmax = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float oc = axis == 0 ? o.x : o.y, dc = axis == 0 ? d.x : d.y, lo = (axis == 0 ? c.x - h.x : c.y - h.y), hi = (axis == 0 ? c.x + h.x : c.y + h.y);
                if (Math.Abs(dc) < 1e-9f) { if (oc < lo || oc > hi) return null; continue; }
                float t1 = (lo - oc) / dc, t2 = (hi - oc) / dc;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return null;
            }
            return tmin;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public CircleCollider2D() { }

        public float radius { get; set; } = 0.5f;

        float WorldRadius { get { var s = AbsScale; return radius * Math.Max(s.x, s.y); } }

        public override Bounds bounds { get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(r * 2f, r * 2f, 0f)); } }

        internal override bool Contains(Vector2 p) { var c = WorldCenter; float r = WorldRadius; return (p - c).sqrMagnitude <= r * r; }

        internal override float? RayEnter(Vector2 o, Vector2 d)
        {
            var m = o - WorldCenter; float r = WorldRadius;
            float c = Vector2.Dot(m, m) - r * r;
            if (c <= 0f) return 0f;
            float b = Vector2.Dot(m, d), disc = b * b - c;
            if (b > 0f || disc < 0f) return null;
            return -b - (float)Math.Sqrt(disc);
        }
    }

    /// <summary>
    /// Only collider and distance are kept here, unlike Unity's RaycastHit2D, which also reports
    /// point, normal, fraction, rigidbody and transform.
    /// </summary>
    public struct RaycastHit2D
    {
        public float distance { get; set; }
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>Queries over every enabled Collider2D on an active object (Object.FindObjectsOfType).</summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.isActiveAndEnabled) continue;
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                yield return c;
            }
        }

        /// <summary>The colliders containing the point, in increasing z order.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers,
                                                   float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Candidates(layerMask, minDepth, maxDepth).Where(c => c.Contains(point)).OrderBy(c => c.transform.position.z).ToArray();
        }

        /// <summary>Every collider the ray meets within distance, nearest first; a zero direction is a point test.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
                                                int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            bool pointTest = direction.sqrMagnitude < 1e-12f;
            var dir = pointTest ? Vector2.zero : direction.normalized;
            foreach (var c in Candidates(layerMask, minDepth, maxDepth).OrderBy(c => c.transform.position.z))
            {
                float? t = pointTest ? (c.Contains(origin) ? 0f : (float?)null) : c.RayEnter(origin, dir);
                if (t == null || t.Value > distance) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = t.Value });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
