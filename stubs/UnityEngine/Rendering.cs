// Stand-in for Unity's rendering: inert stores (Material colours read back, Renderer, TextMesh,
// ParticleSystem, textures, GUI, Shader, Sprite, Font, TextAsset); Texture2D.EncodeToPNG writes a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture;
        public Material() { }
        public Material(Material source)
        {
            m_name = source.m_name;
            mainTexture = source.mainTexture;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }
        public void SetColor(string name, Color value) => colors[name] = value;
        // A colour never set reads as opaque white.
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : new Color(1, 1, 1, 1);
        /// <summary>
        /// Both texture setters ignore their arguments in this stub, whereas Unity stores the
        /// offset or scale on the material.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 value) { }
        public void SetTextureScale(string name, Vector2 value) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material m_Material;
        bool instanced;
        // As in Unity, the renderer gets its own copy of the material on first access.
        public Material material
        {
            get
            {
                if (!instanced) { m_Material = m_Material == null ? new Material() : new Material(m_Material); instanced = true; }
                return m_Material;
            }
            set { m_Material = value; instanced = false; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Color color = new Color(1, 1, 1, 1); public Sprite sprite; }

    public class TextMesh : Component
    {
        public string text;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        /// <summary>
        /// Emit, Play and Clear do nothing here, unlike Unity, where they create, start and remove
        /// particles.
        /// </summary>
        public void Emit(int count) { }
        public void Play() { }
        public void Clear() { }
    }

    public class Sprite : Object { }
    public class Font : Object { }
    public class TextAsset : Object
    {
        public string text;
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
    }
    public class Shader : Object
    {
        public static void SetGlobalFloat(string name, float value) { }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        readonly TextureFormat format;
        byte[] pixels;   // rows bottom-up, blank by default

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.format = format;
            Resize(width, height);
        }
        int Bpp => format == TextureFormat.RGB24 ? 3 : 4;
        void Resize(int w, int h) { width = w; height = h; pixels = new byte[w * h * Bpp]; }

        /// <summary>
        /// Copies nothing in this stub, so the texture keeps its blank bytes; Unity reads the
        /// active render target into it.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // Reads the size from a PNG header; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted here, whereas Unity's LoadImage also takes JPG.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }
        static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];

        /// <summary>
        /// No method here writes pixels, so the encoded image is the blank buffer made by Resize,
        /// while Unity encodes the texture's actual contents.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            int row = width * Bpp;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = height - 1; y >= 0; y--) { z.WriteByte(0); z.Write(pixels, y * row, row); }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            Put(ihdr, 0, width); Put(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = (byte)(Bpp == 3 ? 2 : 6);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            Put(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            Put(b, 8 + data.Length, (int)Crc(b, 4, 4 + data.Length));
            s.Write(b);
        }

        static uint[] crcTable;
        static uint Crc(byte[] b, int start, int count)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    crcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFF;
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFF;
        }
    }

    public static class GUI
    {
        public static Color color = new Color(1, 1, 1, 1);
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
    }
}
