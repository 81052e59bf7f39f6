using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits beside a RenderTexturePainter and tells how much of it has been wiped: it follows the same
/// strokes with the painter's brush and marks the check points the brush covers. The check points come
/// from checkData, in this object's local units; without it, a grid over the surface (its BoxCollider2D's
/// box when it has one, else its sprite), one brush radius apart.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour {

    public ScribbleCheckData checkData;

    // Brush radius in world units when no painter is beside this checker.
    private const float DefaultBrushRadius = 0.3f;

    private List<Vector2> m_points;
    private bool[] m_covered;
    private int m_coveredCount;

    private bool m_hasLast;
    private Vector2 m_last;

    /// <summary>
    /// The share of check points covered so far, 0 to 1; 0 while there are none.
    /// </summary>
    public float Progress {
        get {
            if (m_points == null || m_points.Count == 0) {
                return 0;
            }
            return m_coveredCount / (float)m_points.Count;
        }
    }

    // The points are laid while the surface's collider is there: a game may destroy it before wiping.
    void Start() {
        BuildPoints();
    }

    public void Drawing(Vector3 screenPos) {
        Drawing(screenPos, null, true);
    }

    /// <summary>
    /// Marks the check points under the brush at this screen point, seen through the camera given (the
    /// main camera when null); with drawLine, also those along the line from the stroke's previous
    /// point.
    /// </summary>
    public void Drawing(Vector3 screenPos, Camera cam, bool drawLine) {
        if (cam == null) {
            cam = Camera.main;
        }
        if (cam == null || !BuildPoints()) {
            return;
        }

        Vector2 local = transform.InverseTransformPoint(cam.ScreenToWorldPoint(screenPos));
        float radius = BrushRadiusLocal();
        Vector2 from = (drawLine && m_hasLast) ? m_last : local;

        for (int i = 0; i < m_points.Count; i++) {
            if (!m_covered[i] && DistanceToSegment(m_points[i], from, local) <= radius) {
                m_covered[i] = true;
                m_coveredCount++;
            }
        }

        m_last = local;
        m_hasLast = true;
    }

    /// <summary>
    /// Ends the stroke; covered points stay covered.
    /// </summary>
    public void EndDraw() {
        m_hasLast = false;
    }

    bool BuildPoints() {
        if (m_points != null && m_points.Count > 0) {
            return true;
        }

        ScribbleCheckData data = checkData;
        if (data == null || data.checkPoints == null || data.checkPoints.Count == 0) {
            Bounds area;
            BoxCollider2D box = GetComponent<BoxCollider2D>();
            SpriteRenderer render = GetComponent<SpriteRenderer>();
            if (box) {
                area = new Bounds(box.offset, box.size);
            } else if (render && render.sprite) {
                area = render.sprite.bounds;
            } else {
                return false;
            }
            // gridSize is in pixels at 100 a unit.
            float spacing = BrushRadiusLocal() * 100f;
            data = ScribbleCheckData.CreateGrid(area, new Vector2(spacing, spacing));
        }

        m_points = new List<Vector2>(data.checkPoints);
        m_covered = new bool[m_points.Count];
        m_coveredCount = 0;
        return m_points.Count > 0;
    }

    float BrushRadiusLocal() {
        RenderTexturePainter painter = GetComponent<RenderTexturePainter>();
        float radius = painter ? painter.brushRadius : DefaultBrushRadius;
        float scale = Mathf.Abs(transform.lossyScale.x);
        if (scale < 0.0001f) {
            scale = 1;
        }
        return radius / scale;
    }

    static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b) {
        Vector2 ab = b - a;
        float length2 = ab.sqrMagnitude;
        if (length2 < 0.000001f) {
            return Vector2.Distance(p, a);
        }
        float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / length2);
        return Vector2.Distance(p, a + ab * t);
    }
}
