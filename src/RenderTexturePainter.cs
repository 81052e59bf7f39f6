using UnityEngine;

/// <summary>
/// A layer drawn over a surface (dirt, water) that a tool wipes away with a round brush. The layer is
/// sourceTex, copied into a canvas texture that this object's SpriteRenderer shows; Drawing erases the
/// canvas under the brush at the screen points given, joining the points of one stroke until EndDraw.
/// Everything is kept as pixels on the CPU.
/// </summary>
public class RenderTexturePainter : MonoBehaviour {

    // The picture of the layer; Init copies it into the canvas.
    public Texture2D sourceTex;
    // Brush radius in world units.
    public float brushRadius = 0.3f;
    // Size of a canvas pixel when this object has no sprite to fit the canvas to.
    public float pixelsPerUnit = 100f;

    private SpriteRenderer m_render;
    private Texture2D m_canvas;
    private Sprite m_canvasSprite;
    private Color[] m_source;
    private float m_canvasAlpha = 1f;

    private bool m_hasLast;
    private Vector2 m_lastPixel;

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
    /// wiped yet. When a sprite is already shown, the canvas takes its place at its size and pivot.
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

        float ppu = pixelsPerUnit;
        Vector2 pivot = new Vector2(0.5f, 0.5f);
        if (shown != null && shown.rect.width > 0 && shown.rect.height > 0) {
            float shownWidth = shown.rect.width / shown.pixelsPerUnit;
            if (shownWidth > 0) {
                ppu = width / shownWidth;
            }
            pivot = new Vector2(shown.pivot.x / shown.rect.width, shown.pivot.y / shown.rect.height);
        }

        m_canvasSprite = Sprite.Create(m_canvas, new Rect(0, 0, width, height), pivot, ppu);
        m_canvasSprite.name = source.name;
        render.sprite = m_canvasSprite;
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

        Vector3 local = transform.InverseTransformPoint(cam.ScreenToWorldPoint(screenPos));
        Bounds area = m_canvasSprite.bounds;
        float ppu = m_canvasSprite.pixelsPerUnit;
        Vector2 pixel = new Vector2((local.x - area.min.x) * ppu, (local.y - area.min.y) * ppu);

        float scale = Mathf.Abs(transform.lossyScale.x);
        if (scale < 0.0001f) {
            scale = 1;
        }
        float radius = brushRadius / scale * ppu;

        if (m_hasLast) {
            float distance = Vector2.Distance(m_lastPixel, pixel);
            float step = Mathf.Max(1f, radius * 0.5f);
            int count = Mathf.CeilToInt(distance / step);
            for (int i = 1; i <= count; i++) {
                Stamp(Vector2.Lerp(m_lastPixel, pixel, i / (float)count), radius);
            }
        } else {
            Stamp(pixel, radius);
        }

        m_lastPixel = pixel;
        m_hasLast = true;
        m_canvas.Apply();
    }

    void Stamp(Vector2 center, float radius) {
        int width = m_canvas.width;
        int height = m_canvas.height;
        int minX = Mathf.Max(0, Mathf.FloorToInt(center.x - radius));
        int maxX = Mathf.Min(width - 1, Mathf.CeilToInt(center.x + radius));
        int minY = Mathf.Max(0, Mathf.FloorToInt(center.y - radius));
        int maxY = Mathf.Min(height - 1, Mathf.CeilToInt(center.y + radius));
        float radius2 = radius * radius;

        for (int y = minY; y <= maxY; y++) {
            for (int x = minX; x <= maxX; x++) {
                // Pixel centres are at half pixels.
                float dx = x + 0.5f - center.x;
                float dy = y + 0.5f - center.y;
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
