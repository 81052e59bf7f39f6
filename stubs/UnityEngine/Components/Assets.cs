// Unity engine stand-in (engine code that cannot be had here): the art assets - textures kept as plain pixel
// arrays, sprites, materials, shaders, fonts and audio clips - with no GPU or decoder behind them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20,
        PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ETC2_RGB = 45, ETC2_RGBA8 = 47
    }

    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum SpriteMeshType { FullRect, Tight }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, ARGBFloat = 11 }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { throw new NotSupportedException("Texture.width is read-only"); } }
        public virtual int height { get { return m_Height; } set { throw new NotSupportedException("Texture.height is read-only"); } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
    }

    /// <summary>A CPU-side texture. Pixels (row 0 at the bottom, as in Unity) are made on first use, white.</summary>
    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D() : this(100, 100) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = Math.Max(1, width); m_Height = Math.Max(1, height);
            format = textureFormat;
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(m_Width, m_Height), 2)) : 1;
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }
        public bool isReadable { get; private set; } = true;
        public bool alphaIsTransparency { get; set; }

        static Texture2D s_White, s_Black;
        public static Texture2D whiteTexture { get { return s_White ? s_White : (s_White = Solid("UnityWhite", Color.white)); } }
        public static Texture2D blackTexture { get { return s_Black ? s_Black : (s_Black = Solid("UnityBlack", new Color(0, 0, 0, 0))); } }
        static Texture2D Solid(string n, Color c) { var t = new Texture2D(4, 4) { name = n }; t.SetPixels(Fill(16, c)); return t; }
        static Color[] Fill(int n, Color c) { var a = new Color[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }

        Color[] Pixels { get { return m_Pixels ?? (m_Pixels = Fill(m_Width * m_Height, Color.white)); } }

        int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat) return ((v % size) + size) % size;
            return v < 0 ? 0 : v >= size ? size - 1 : v;
        }

        public Color GetPixel(int x, int y) { return Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)]; }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
            int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
            float tx = fx - x, ty = fy - y;
            return Color.Lerp(Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx), Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx), ty);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public Color[] GetPixels(int miplevel) { return GetPixels(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public Color32[] GetPixels32()
        {
            var p = Pixels; var r = new Color32[p.Length];
            for (int i = 0; i < p.Length; i++) r[i] = p[i];
            return r;
        }

        public void SetPixels32(Color32[] colors)
        {
            var p = Pixels;
            for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
        }

        /// <summary>Copies from the screen, which here is always blank (opaque black).</summary>
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++) SetPixel(destX + i, destY + j, Color.black);
        }

        public void Apply() { Apply(true, false); }
        public void Apply(bool updateMipmaps) { Apply(updateMipmaps, false); }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { if (makeNoLongerReadable) isReadable = false; }

        public bool Resize(int width, int height)
        {
            m_Width = Math.Max(1, width); m_Height = Math.Max(1, height); m_Pixels = null;
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }

        /// <summary>Not a real JPEG: a short header ("JPG", width, height) then the raw RGB bytes.</summary>
        public byte[] EncodeToJPG(int quality) { return Encode("JPG", false); }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        /// <summary>Not a real PNG: a short header ("PNG", width, height) then the raw RGBA bytes.</summary>
        public byte[] EncodeToPNG() { return Encode("PNG", true); }

        byte[] Encode(string kind, bool alpha)
        {
            int stride = alpha ? 4 : 3;
            var p = Pixels;
            var bytes = new byte[11 + p.Length * stride];
            bytes[0] = (byte)kind[0]; bytes[1] = (byte)kind[1]; bytes[2] = (byte)kind[2];
            BitConverter.GetBytes(m_Width).CopyTo(bytes, 3);
            BitConverter.GetBytes(m_Height).CopyTo(bytes, 7);
            for (int i = 0; i < p.Length; i++)
            {
                Color32 c = p[i];
                int o = 11 + i * stride;
                bytes[o] = c.r; bytes[o + 1] = c.g; bytes[o + 2] = c.b;
                if (alpha) bytes[o + 3] = c.a;
            }
            return bytes;
        }

        /// <summary>Reads back what EncodeToPNG/EncodeToJPG wrote; other bytes leave a blank 8x8 texture.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data != null && data.Length >= 11 && (data[0] == 'P' || data[0] == 'J'))
            {
                int w = BitConverter.ToInt32(data, 3), h = BitConverter.ToInt32(data, 7), stride = data[0] == 'P' ? 4 : 3;
                if (w > 0 && h > 0 && data.Length >= 11 + w * h * stride)
                {
                    Resize(w, h);
                    var p = Pixels;
                    for (int i = 0; i < p.Length; i++)
                    {
                        int o = 11 + i * stride;
                        p[i] = new Color32(data[o], data[o + 1], data[o + 2], stride == 4 ? data[o + 3] : (byte)255);
                    }
                    return true;
                }
            }
            Resize(8, 8);
            return data != null && data.Length > 0;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width; m_Height = height; this.depth = depth; this.format = format;
        }

        public override int width { get { return m_Width; } set { m_Width = value; } }
        public override int height { get { return m_Height; } set { m_Height = value; } }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }
        public bool IsCreated() { return m_Created; }
        bool m_Created;
        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        /// <summary>A blank 100x100 sprite (1x1 unit), as the placeholder for missing art.</summary>
        public Sprite() : this(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f) { }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0,
                                    SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default(Vector4))
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
            return new Sprite(texture, rect, pivot, pixelsPerUnit) { border = border };
        }

        public Texture2D texture { get; private set; }
        public Texture2D associatedAlphaSplitTexture { get { return null; } }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 textureRectOffset { get { return Vector2.zero; } }
        /// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }
        public bool packed { get { return false; } }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        public Shader() { }

        /// <summary>Every shader name is found (there is no renderer to lack one).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!s_Shaders.TryGetValue(name, out var s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        internal static string IdToName(int id)
        {
            foreach (var p in s_Ids) if (p.Value == id) return p.Key;
            return "#" + id;
        }

        public bool isSupported { get { return true; } }
        public int renderQueue { get { return 2000; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public string[] shaderKeywords { get { return new List<string>(m_Keywords).ToArray(); } set { m_Keywords.Clear(); foreach (var k in value) m_Keywords.Add(k); } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetVector("_MainTex_ST_Offset"); } set { SetVector("_MainTex_ST_Offset", value); } }
        public Vector2 mainTextureScale
        {
            get { return HasProperty("_MainTex_ST_Scale") ? (Vector2)GetVector("_MainTex_ST_Scale") : Vector2.one; }
            set { SetVector("_MainTex_ST_Scale", value); }
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var p in mat.m_Props) m_Props[p.Key] = p.Value;
            foreach (var k in mat.m_Keywords) m_Keywords.Add(k);
        }

        T Get<T>(string n, T fallback) { return m_Props.TryGetValue(n, out var v) && v is T t ? t : fallback; }

        public bool HasProperty(string n) { return m_Props.ContainsKey(n) || n == "_Color" || n == "_MainTex"; }
        public bool HasProperty(int id) { return HasProperty(Shader.IdToName(id)); }
        public void SetFloat(string n, float value) { m_Props[n] = value; }
        public void SetFloat(int id, float value) { SetFloat(Shader.IdToName(id), value); }
        public float GetFloat(string n) { var v = m_Props.TryGetValue(n, out var o) ? o : null; return v is float f ? f : v is int i ? i : 0f; }
        public float GetFloat(int id) { return GetFloat(Shader.IdToName(id)); }
        public void SetInt(string n, int value) { m_Props[n] = (float)value; }
        public void SetInt(int id, int value) { SetInt(Shader.IdToName(id), value); }
        public int GetInt(string n) { return (int)GetFloat(n); }
        public int GetInt(int id) { return GetInt(Shader.IdToName(id)); }
        public void SetColor(string n, Color value) { m_Props[n] = value; }
        public void SetColor(int id, Color value) { SetColor(Shader.IdToName(id), value); }
        public Color GetColor(string n) { return Get(n, n == "_Color" ? Color.white : new Color(0, 0, 0, 0)); }
        public Color GetColor(int id) { return GetColor(Shader.IdToName(id)); }
        public void SetVector(string n, Vector4 value) { m_Props[n] = value; }
        public void SetVector(int id, Vector4 value) { SetVector(Shader.IdToName(id), value); }
        public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
        public Vector4 GetVector(int id) { return GetVector(Shader.IdToName(id)); }
        public void SetTexture(string n, Texture value) { m_Props[n] = value; }
        public void SetTexture(int id, Texture value) { SetTexture(Shader.IdToName(id), value); }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public Texture GetTexture(int id) { return GetTexture(Shader.IdToName(id)); }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        public bool dynamic { get { return true; } }
        public int fontSize { get; set; } = 16;
        public int lineHeight { get { return (int)Math.Round(fontSize * 1.15f); } }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
        public bool HasCharacter(char c) { return true; }
    }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    /// <summary>A sound with no samples behind it; placeholders last one second.</summary>
    public sealed class AudioClip : Object
    {
        public AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }

        public int samples { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        /// <summary>Seconds. Settable here (not in Unity) so tests can give a clip a duration.</summary>
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } set { samples = (int)Math.Round(value * frequency); } }
        public bool preloadAudioData { get { return true; } }
        public bool loadInBackground { get { return false; } }
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
        public bool GetData(float[] data, int offsetSamples) { Array.Clear(data, 0, data.Length); return true; }
        public bool SetData(float[] data, int offsetSamples) { return true; }
    }
}
