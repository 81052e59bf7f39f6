// Unity engine stand-in (engine code that cannot be had here): the art assets - textures kept as plain pixel
// arrays, sprites, materials, shaders and audio clips - with no GPU or decoder behind them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public enum TextureWrapMode { Repeat, Clamp }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
        public TextureWrapMode wrapMode { get; set; }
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
        }

        static Color[] Fill(int n, Color c) { var a = new Color[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }

        Color[] Pixels { get { return m_Pixels ?? (m_Pixels = Fill(m_Width * m_Height, Color.white)); } }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        /// <summary>
        /// This stub does not read the screen: it only paints the destination block black, whereas
        /// Unity copies the pixels of the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++) SetPixel(destX + i, destY + j, Color.black);
        }

        /// <summary>
        /// Apply does nothing in this stub because the pixel array is already the only copy,
        /// whereas Unity uploads the changed pixels to the GPU here.
        /// </summary>
        public void Apply() { }

        /// <summary>Not a real JPEG: a short header ("JPG", width, height) then the raw RGB bytes.</summary>
        public byte[] EncodeToJPG(int quality) { return Encode("JPG", false); }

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
                                    SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
            return new Sprite(texture, rect, pivot, pixelsPerUnit);
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        /// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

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

        public Shader() { }

        /// <summary>Every shader name is found (there is no renderer to lack one).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!s_Shaders.TryGetValue(name, out var s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        T Get<T>(string n, T fallback) { return m_Props.TryGetValue(n, out var v) && v is T t ? t : fallback; }

        public void SetColor(string n, Color value) { m_Props[n] = value; }
        public Color GetColor(string n) { return Get(n, n == "_Color" ? Color.white : new Color(0, 0, 0, 0)); }
    }

    /// <summary>A sound with no samples behind it; placeholders last one second.</summary>
    public sealed class AudioClip : Object
    {
        public AudioClip() { }

        /// <summary>
        /// The channels and stream arguments are dropped in this stub, whereas Unity's clip keeps
        /// its channel count.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }

        public int samples { get; private set; } = 44100;
        public int frequency { get; private set; } = 44100;
        /// <summary>Seconds.</summary>
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
    }
}
