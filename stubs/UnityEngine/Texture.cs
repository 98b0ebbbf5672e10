// Stand-in for the Unity engine's textures: Texture2D keeps real 8-bit pixels and encodes PNG;
// render and movie textures only keep their settings, as nothing is drawn headless.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class Texture2D : Texture
    {
        readonly int w, h;
        readonly bool hasAlpha;
        readonly byte[] rgba;     // row 0 is the bottom row, as in Unity

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = width;
            h = height;
            hasAlpha = format != TextureFormat.RGB24;
            rgba = new byte[Math.Max(0, w * h) * 4];
            if (!hasAlpha) for (int i = 3; i < rgba.Length; i += 4) rgba[i] = 255;
        }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        // Coordinates outside the texture repeat, as with the default wrap mode.
        int Index(int x, int y) { return ((((y % h) + h) % h) * w + (((x % w) + w) % w)) * 4; }

        static byte ToByte(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }

        public void SetPixel(int x, int y, Color color)
        {
            if (rgba.Length == 0) return;
            int i = Index(x, y);
            rgba[i] = ToByte(color.r);
            rgba[i + 1] = ToByte(color.g);
            rgba[i + 2] = ToByte(color.b);
            rgba[i + 3] = hasAlpha ? ToByte(color.a) : (byte)255;
        }

        public Color GetPixel(int x, int y)
        {
            if (rgba.Length == 0) return default(Color);
            int i = Index(x, y);
            return new Color(rgba[i] / 255f, rgba[i + 1] / 255f, rgba[i + 2] / 255f, rgba[i + 3] / 255f);
        }

        /// <summary>
        /// Does nothing here, unlike Unity, whose Apply uploads the changed pixels to the graphics
        /// card; in this stub, GetPixel and EncodeToPNG read the stored bytes directly.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        // Nothing is rendered headless, so there are no screen pixels to read.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public byte[] EncodeToPNG()
        {
            int channels = hasAlpha ? 4 : 3;
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                for (int y = h - 1; y >= 0; y--)
                {
                    z.WriteByte(0);    // filter: none
                    for (int x = 0; x < w; x++) z.Write(rgba, (y * w + x) * 4, channels);
                }
            }
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, w);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), h);
            header[8] = 8;
            header[9] = (byte)(hasAlpha ? 6 : 2);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            byte[] number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            s.Write(number, 0, 4);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            s.Write(number, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        readonly int w, h;
        /// <summary>
        /// The depth argument is ignored here; Unity uses it as the bit count of the texture's
        /// depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { w = width; h = height; }
        public override int width { get { return w; } }
        public override int height { get { return h; } }
        public bool isPowerOfTwo { get; set; }
    }

    public class MovieTexture : Texture
    {
        public bool loop { get; set; }
        /// <summary>
        /// Play and Stop do nothing in this stub, while in Unity they start and stop the movie.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }
}
