// Stands in for Unity's Texture, Texture2D (RGBA32 pixels held in memory), ImageConversion (a real PNG codec) and ScreenCapture.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each Texture2D's pixels in memory as RGBA bytes, which GetPixels and SetPixels convert
    /// to and from Color and which ImageConversion writes out as PNG bytes and reads back from
    /// them. It does the zlib framing, checksums and row filters itself around the library's
    /// DeflateStream. No graphics device is involved.
    /// </summary>
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        internal byte[] data;   // RGBA, rows from the bottom up as in Unity

        public Texture2D(int width, int height)
        {
            name = "";
            Resize(width, height);
        }

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            data = new byte[w * h * 4];
        }

        public Color[] GetPixels() { return GetPixels(0, 0, width, height); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                {
                    int p = ((y + j) * width + x + i) * 4;
                    result[j * blockWidth + i] = new Color(data[p] / 255f, data[p + 1] / 255f, data[p + 2] / 255f, data[p + 3] / 255f);
                }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < width * height; i++)
            {
                Color c = colors[i];
                data[i * 4] = Byte(c.r);
                data[i * 4 + 1] = Byte(c.g);
                data[i * 4 + 2] = Byte(c.b);
                data[i * 4 + 3] = Byte(c.a);
            }
        }

        static byte Byte(float f) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f); }

        // The pixels live in memory only; there is no graphics card to upload them to.
        public void Apply() { }
    }

    public static class ImageConversion
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // 8-bit RGBA, every row with filter 0, one zlib stream in one IDAT chunk.
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int stride = tex.width * 4;
            var raw = new byte[(stride + 1) * tex.height];
            for (int y = 0; y < tex.height; y++)
                Buffer.BlockCopy(tex.data, (tex.height - 1 - y) * stride, raw, y * (stride + 1) + 1, stride);
            var z = new MemoryStream();
            z.WriteByte(0x78);
            z.WriteByte(0x9C);
            using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(raw, 0, raw.Length);
            uint a = 1, b = 0;
            foreach (byte x in raw) { a = (a + x) % 65521; b = (b + a) % 65521; }
            z.Write(Big((b << 16) | a), 0, 4);
            var ihdr = new byte[13];
            Big((uint)tex.width).CopyTo(ihdr, 0);
            Big((uint)tex.height).CopyTo(ihdr, 4);
            ihdr[8] = 8;
            ihdr[9] = 6;
            var png = new MemoryStream();
            png.Write(Signature, 0, 8);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Reads 8-bit, non-interlaced grey, grey+alpha, RGB and RGBA PNGs with any row filters; false for anything else.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // Unity's LoadImage also reads JPG files and palette PNGs, and these give false in
            // this stub.
            try
            {
                if (!data.Take(8).SequenceEqual(Signature)) return false;
                int w = 0, h = 0, ch = 0;
                var idat = new MemoryStream();
                for (int p = 8; p + 8 <= data.Length; p += Int(data, p) + 12)
                {
                    string type = Encoding.ASCII.GetString(data, p + 4, 4);
                    if (type == "IHDR")
                    {
                        w = Int(data, p + 8);
                        h = Int(data, p + 12);
                        ch = new[] { 1, 0, 3, 0, 2, 0, 4 }[data[p + 17]];
                        if (data[p + 16] != 8 || data[p + 20] != 0 || ch == 0) return false;
                    }
                    else if (type == "IDAT") idat.Write(data, p + 8, Int(data, p));
                }
                int stride = w * ch;
                var raw = new byte[(stride + 1) * h];
                using (var d = new DeflateStream(new MemoryStream(idat.ToArray(), 2, (int)idat.Length - 2), CompressionMode.Decompress))
                    for (int n = 0, r; n < raw.Length; n += r)
                        if ((r = d.Read(raw, n, raw.Length - n)) == 0) return false;
                for (int y = 0; y < h; y++)
                {
                    int o = y * (stride + 1) + 1, f = raw[o - 1];
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= ch ? raw[o + i - ch] : 0, b = y > 0 ? raw[o + i - stride - 1] : 0;
                        int c = i >= ch && y > 0 ? raw[o + i - ch - stride - 1] : 0;
                        int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
                        int add = f == 0 ? 0 : f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2
                            : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : -1;
                        if (add < 0) return false;
                        raw[o + i] = (byte)(raw[o + i] + add);
                    }
                }
                tex.Resize(w, h);
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        int s = y * (stride + 1) + 1 + x * ch, t = ((h - 1 - y) * w + x) * 4;
                        bool grey = ch < 3;
                        tex.data[t] = raw[s];
                        tex.data[t + 1] = raw[grey ? s : s + 1];
                        tex.data[t + 2] = raw[grey ? s : s + 2];
                        tex.data[t + 3] = ch == 2 || ch == 4 ? raw[s + ch - 1] : (byte)255;
                    }
                return true;
            }
            catch (Exception) { return false; }
        }

        static void Chunk(Stream s, string type, byte[] body)
        {
            var b = new byte[body.Length + 12];
            Big((uint)body.Length).CopyTo(b, 0);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            body.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            Big(~crc).CopyTo(b, b.Length - 4);
            s.Write(b, 0, b.Length);
        }

        static byte[] Big(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static int Int(byte[] b, int p) { return b[p] << 24 | b[p + 1] << 16 | b[p + 2] << 8 | b[p + 3]; }
    }

    public static class ScreenCapture
    {
        // Nothing is drawn here, so the screen is a blank texture of the screen's size.
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
    }
}
