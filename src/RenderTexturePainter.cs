using UnityEngine;

/// <summary>
/// A layer drawn over a surface (dirt, water) that a tool wipes away with a round brush. The layer is
/// sourceTex, copied into a canvas texture that this object's SpriteRenderer shows over the surface's
/// area (its BoxCollider2D's box when it has one, else its sprite); Drawing erases the canvas under
/// the brush at the screen points given, joining the points of one stroke until EndDraw. Everything is
/// kept as pixels on the CPU.
/// </summary>
public class RenderTexturePainter : MonoBehaviour {

    // The picture of the layer; Init copies it into the canvas.
    public Texture2D sourceTex;
    // Brush radius in world units.
    public float brushRadius = 0.3f;
    // Size of a canvas pixel when the surface has neither a box nor a sprite to give its area.
    public float pixelsPerUnit = 100f;

    private SpriteRenderer m_render;
    private Texture2D m_canvas;
    private Color[] m_source;
    // The surface in local units.
    private Bounds m_area;
    private float m_canvasAlpha = 1f;

    private bool m_hasLast;
    private Vector2 m_last;

    SpriteRenderer Render {
        get {
            if (m_render == null) {
                m_render = GetComponent<SpriteRenderer>();
                if (m_render == null) {
                    m_render = gameObject.AddComponent<SpriteRenderer>();
                }
            }
            return m_render;
        }
    }

    /// <summary>
    /// Starts a fresh canvas from sourceTex (or, without one, from the sprite shown here), nothing
    /// wiped yet, stretched over the surface's area.
    /// </summary>
    public void Init() {
        SpriteRenderer render = Render;
        Sprite shown = render.sprite;
        Texture2D source = sourceTex;
        if (source == null && shown != null) {
            source = shown.texture;
        }
        if (source == null) {
            return;
        }

        int width = source.width;
        int height = source.height;
        m_source = source.GetPixels();
        m_canvas = new Texture2D(width, height);
        m_canvas.name = source.name;
        m_canvas.SetPixels(m_source);
        m_canvas.Apply();

        BoxCollider2D box = GetComponent<BoxCollider2D>();
        if (box) {
            m_area = new Bounds(box.offset, box.size);
        } else if (shown != null) {
            m_area = shown.bounds;
        } else {
            m_area = new Bounds(Vector3.zero, Vector3.zero);
        }
        if (m_area.size.x <= 0 || m_area.size.y <= 0) {
            m_area = new Bounds(Vector3.zero, new Vector3(width / pixelsPerUnit, height / pixelsPerUnit, 0));
        }

        // The canvas sprite takes the area's width and centre.
        float ppu = width / m_area.size.x;
        Vector2 pivot = new Vector2(0.5f - m_area.center.x / m_area.size.x, 0.5f - m_area.center.y / m_area.size.y);
        Sprite canvasSprite = Sprite.Create(m_canvas, new Rect(0, 0, width, height), pivot, ppu);
        canvasSprite.name = source.name;
        render.sprite = canvasSprite;
        m_hasLast = false;
        ApplyAlpha();
    }

    /// <summary>
    /// Wipes the canvas under the brush at this screen point, and along the line from the previous
    /// point of the stroke.
    /// </summary>
    public void Drawing(Vector3 screenPos) {
        Camera cam = Camera.main;
        if (m_canvas == null || cam == null) {
            return;
        }

        Vector2 local = transform.InverseTransformPoint(cam.ScreenToWorldPoint(screenPos));
        float scale = Mathf.Abs(transform.lossyScale.x);
        if (scale < 0.0001f) {
            scale = 1;
        }
        float radius = brushRadius / scale;

        if (m_hasLast) {
            float distance = Vector2.Distance(m_last, local);
            float step = Mathf.Max(radius * 0.5f, 0.0001f);
            int count = Mathf.Min(Mathf.CeilToInt(distance / step), 1000);
            for (int i = 1; i <= count; i++) {
                Stamp(Vector2.Lerp(m_last, local, i / (float)count), radius);
            }
        } else {
            Stamp(local, radius);
        }

        m_last = local;
        m_hasLast = true;
        m_canvas.Apply();
    }

    /// <summary>
    /// Erases the canvas pixels whose centres lie within radius (local units) of the point.
    /// </summary>
    void Stamp(Vector2 center, float radius) {
        int width = m_canvas.width;
        int height = m_canvas.height;
        // Local units to canvas pixels, on each axis.
        float toPixelX = width / m_area.size.x;
        float toPixelY = height / m_area.size.y;
        float cx = (center.x - m_area.min.x) * toPixelX;
        float cy = (center.y - m_area.min.y) * toPixelY;

        int minX = Mathf.Max(0, Mathf.FloorToInt(cx - radius * toPixelX));
        int maxX = Mathf.Min(width - 1, Mathf.CeilToInt(cx + radius * toPixelX));
        int minY = Mathf.Max(0, Mathf.FloorToInt(cy - radius * toPixelY));
        int maxY = Mathf.Min(height - 1, Mathf.CeilToInt(cy + radius * toPixelY));
        float radius2 = radius * radius;

        for (int y = minY; y <= maxY; y++) {
            for (int x = minX; x <= maxX; x++) {
                // Distance measured in local units, from the pixel's centre.
                float dx = (x + 0.5f) / toPixelX + m_area.min.x - center.x;
                float dy = (y + 0.5f) / toPixelY + m_area.min.y - center.y;
                if (dx * dx + dy * dy <= radius2) {
                    Color c = m_source[y * width + x];
                    c.a = 0;
                    m_canvas.SetPixel(x, y, c);
                }
            }
        }
    }

    /// <summary>
    /// Ends the stroke, so the next Drawing starts a new one instead of joining the last point.
    /// </summary>
    public void EndDraw() {
        m_hasLast = false;
    }

    /// <summary>
    /// The whole layer's alpha as last set; it may go above 1 (the sprite shows it capped).
    /// </summary>
    public float GetCanvasAlpha() {
        return m_canvasAlpha;
    }

    public void SetCanvasAlpha(float alpha) {
        m_canvasAlpha = alpha;
        ApplyAlpha();
    }

    void ApplyAlpha() {
        SpriteRenderer render = Render;
        Color c = render.color;
        c.a = Mathf.Clamp01(m_canvasAlpha);
        render.color = c;
    }
}
