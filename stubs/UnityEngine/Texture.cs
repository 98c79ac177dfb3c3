// Stand-in for the Unity engine (UnityEngine.dll): textures hold their size and settings; Texture2D keeps its pixels.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }

        public Texture()
        {
        }
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_pixels;

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            base.width = width;
            base.height = height;
            this.format = format;
            mipmapCount = mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            m_pixels = new Color[width * height];
        }

        public override int width { get { return base.width; } set { throw new InvalidOperationException("Texture2D width is read-only"); } }
        public override int height { get { return base.height; } set { throw new InvalidOperationException("Texture2D height is read-only"); } }

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0)
                return Color.clear;
            // Coordinates off the texture are always clamped here; Unity clamps or repeats them
            // according to wrapMode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return m_pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
                return;
            m_pixels[y * width + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])m_pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture");
            m_pixels = (Color[])colors.Clone();
        }

        /// <summary>
        /// Unity uploads the pixels to the GPU on Apply; in this stub both overloads do nothing.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public bool Resize(int width, int height)
        {
            base.width = width;
            base.height = height;
            m_pixels = new Color[width * height];
            return true;
        }

        // Reads the size from a PNG or JPEG header; the pixels are not decoded (nothing is drawn).
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ReadImageSize(data, out w, out h))
                return false;
            Resize(w, h);
            return true;
        }

        static bool ReadImageSize(byte[] d, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (d == null)
                return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                        return false;
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }
}
