// Stand-in for the Unity engine (textures; pixels kept, PNG written for real): not the engine; enough for the game's scripts to run.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; }

        public static RenderTexture active { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool generateMips { get; set; }
    }

    // Pixels as RGBA bytes, rows from the bottom as in Unity.
    public class Texture2D : Texture
    {
        byte[] rgba;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The format and mipChain arguments are ignored, so every pixel is kept as four RGBA
        /// bytes, whereas in Unity the format decides the pixel layout.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            w = width; h = height;
            rgba = new byte[Math.Max(0, width * height * 4)];
        }

        // Nothing is rendered, so the frame read back is opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px < 0 || py < 0 || px >= w || py >= h) continue;
                    int i = (py * w + px) * 4;
                    rgba[i] = rgba[i + 1] = rgba[i + 2] = 0;
                    rgba[i + 3] = 255;
                }
        }

        /// <summary>
        /// The empty body uploads nothing, since pixels live only in the byte array, whereas
        /// Unity's Apply copies the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        // Takes the size from a PNG header; the pixels stay blank.
        internal bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted, and other data, such as JPG, which Unity also loads,
            // gives false and leaves the size unchanged.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            rgba = new byte[w * h * 4];
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                raw.Write(rgba, y * w * 4, w * 4);
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            Put32(ihdr, 0, w); Put32(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put32(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Put32(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            var tail = new byte[4];
            Put32(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }
}
