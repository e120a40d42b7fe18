// Stand-in for the engine's textures (Texture, Texture2D with PNG encoding, RenderTexture), Sprite
// and TextAsset: CPU-side pixel buffers, row 0 at the bottom as in the engine; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum TextureFormat
    {
        ARGB32,
        RGB24,
        RGBA32,
        RGBAHalf
    }

    public enum RenderTextureFormat
    {
        ARGB32,
        ARGBHalf
    }

    public enum RenderTextureReadWrite
    {
        Default,
        Linear,
        sRGB
    }

    public enum VRTextureUsage
    {
        None
    }

    public abstract class Texture : Object
    {
        private readonly int pixelWidth;
        private readonly int pixelHeight;

        /// <summary>width * height colours, row by row from the bottom row up.</summary>
        internal Color[] pixels;

        protected Texture(int width, int height)
        {
            // A zero size is accepted (such a texture holds no pixels), as the engine accepts it.
            if (width < 0 || height < 0)
                throw new ArgumentException($"Texture size must not be negative, was {width}x{height}.");
            pixelWidth = width;
            pixelHeight = height;
            pixels = new Color[width * height];
        }

        public int width => pixelWidth;

        public int height => pixelHeight;

        public TextureWrapMode wrapMode { get; set; }

        internal bool Contains(int x, int y) => x >= 0 && y >= 0 && x < pixelWidth && y < pixelHeight;
    }

    public class Texture2D : Texture
    {
        /// <summary>A new texture holds transparent black in every pixel.</summary>
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
            format = textureFormat;
            if (textureFormat == TextureFormat.RGB24)
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i].a = 1f;
        }

        public TextureFormat format { get; }

        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0)
                return new Color(0f, 0f, 0f, 0f);
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = Repeat(x, width);
                y = Repeat(y, height);
            }
            else
            {
                x = Math.Clamp(x, 0, width - 1);
                y = Math.Clamp(y, 0, height - 1);
            }
            return pixels[y * width + x];
        }

        /// <summary>Outside the texture nothing is written.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (Contains(x, y))
                pixels[y * width + x] = Store(color);
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        /// <summary>Writes a block whose bottom-left pixel is (x, y); colours go row by row from the block's bottom row.</summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (blockWidth < 0 || blockHeight < 0 || x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException($"Block ({x}, {y}, {blockWidth}x{blockHeight}) lies outside the {width}x{height} texture.");
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException($"Array size must be at least blockWidth*blockHeight ({blockWidth * blockHeight}), was {colors?.Length ?? 0}.");
            for (int row = 0; row < blockHeight; row++)
                for (int column = 0; column < blockWidth; column++)
                    pixels[(y + row) * width + x + column] = Store(colors[row * blockWidth + column]);
        }

        /// <summary>
        /// Copies the source rectangle (origin at the bottom left) of RenderTexture.active to (destX, destY).
        /// With no active render texture there is no screen to read, so transparent black is read.
        /// A rectangle reaching outside either texture is an error; the part inside is still copied.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var from = RenderTexture.active;
            int sourceX = (int)source.x, sourceY = (int)source.y;
            int readWidth = (int)source.width, readHeight = (int)source.height;
            bool outside = false;
            for (int row = 0; row < readHeight; row++)
            {
                for (int column = 0; column < readWidth; column++)
                {
                    int sx = sourceX + column, sy = sourceY + row, dx = destX + column, dy = destY + row;
                    bool inSource = from == null ? sx >= 0 && sy >= 0 && sx < Screen.width && sy < Screen.height : from.Contains(sx, sy);
                    if (!inSource || !Contains(dx, dy))
                    {
                        outside = true;
                        continue;
                    }
                    pixels[dy * width + dx] = Store(from == null ? new Color(0f, 0f, 0f, 0f) : from.pixels[sy * from.width + sx]);
                }
            }
            if (outside)
                Debug.LogError($"Trying to read pixel out of bounds (ReadPixels {source} into {width}x{height} at {destX}, {destY}).");
        }

        /// <summary>Fills the pixels from raw data in the texture's layout, bottom row first; the stand-in reads RGBAHalf (four halves a pixel) only.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            if (format != TextureFormat.RGBAHalf)
                throw new NotSupportedException("The stand-in loads raw RGBAHalf data only.");
            if (data.Length < pixels.Length * 8)
                throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color((float)BitConverter.ToHalf(data, i * 8), (float)BitConverter.ToHalf(data, i * 8 + 2), (float)BitConverter.ToHalf(data, i * 8 + 4), (float)BitConverter.ToHalf(data, i * 8 + 6));
        }

        /// <summary>Uploads to the graphics card in the engine; here the pixels are already where they are read from.</summary>
        public void Apply()
        {
            Apply(true, false);
        }

        public void Apply(bool updateMipmaps)
        {
            Apply(updateMipmaps, false);
        }

        /// <summary>makeNoLongerReadable is not enforced: the stand-in keeps the pixels readable so a host can check them.</summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        /// <summary>An 8-bit RGBA PNG of the pixels, top row first in the file as PNG requires.</summary>
        public byte[] EncodeToPNG() => Png.Encode(width, height, pixels);

        /// <summary>What the texture's format can hold: 8 bits per channel, no alpha, or half floats.</summary>
        private Color Store(Color c)
        {
            switch (format)
            {
                case TextureFormat.RGBAHalf:
                    return new Color((float)(Half)c.r, (float)(Half)c.g, (float)(Half)c.b, (float)(Half)c.a);
                case TextureFormat.RGB24:
                    return new Color(Quantize(c.r), Quantize(c.g), Quantize(c.b), 1f);
                default:
                    return new Color(Quantize(c.r), Quantize(c.g), Quantize(c.b), Quantize(c.a));
            }
        }

        private static float Quantize(float v) => Png.ToByte(v) / 255f;

        private static int Repeat(int v, int length) => ((v % length) + length) % length;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default)
        {
        }

        /// <summary>Starts transparent black; the stand-in draws nothing into it.</summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
            : base(width, height)
        {
            this.format = format;
            this.depth = depth;
            sRGB = readWrite == RenderTextureReadWrite.sRGB;
        }

        /// <summary>The target ReadPixels reads from; null stands for the screen.</summary>
        public static RenderTexture active { get; set; }

        public RenderTextureFormat format { get; }

        public int depth { get; }

        public bool sRGB { get; }

        public VRTextureUsage vrUsage { get; set; }

        public int antiAliasing { get; set; } = 1;

        /// <summary>Frees the contents; the texture stays usable and reads transparent black afterwards.</summary>
        public void Release()
        {
            Array.Clear(pixels, 0, pixels.Length);
        }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        private readonly byte[] content;

        public TextAsset(ReadOnlySpan<byte> bytes) => content = bytes.ToArray();

        /// <summary>A copy of the file's raw data.</summary>
        public byte[] bytes => (byte[])content.Clone();
    }

    /// <summary>PNG writing: signature, IHDR, one IDAT compressed with zlib, IEND; each chunk with its CRC-32.</summary>
    internal static class Png
    {
        private static readonly uint[] crcTable = MakeCrcTable();

        public static byte ToByte(float v) => (byte)Math.Round(Math.Clamp(float.IsNaN(v) ? 0f : v, 0f, 1f) * 255f);

        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            var output = new MemoryStream();
            output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });

            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bits per channel
            header[9] = 6;  // colour type: RGBA
            header[10] = 0; // deflate
            header[11] = 0; // adaptive filtering
            header[12] = 0; // no interlace
            WriteChunk(output, "IHDR", header);

            // Each row starts with filter type 0 (none); the top row of the image comes first.
            var raw = new byte[height * (1 + width * 4)];
            int at = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[at++] = 0;
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    raw[at++] = ToByte(c.r);
                    raw[at++] = ToByte(c.g);
                    raw[at++] = ToByte(c.b);
                    raw[at++] = ToByte(c.a);
                }
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                zlib.Write(raw, 0, raw.Length);
            WriteChunk(output, "IDAT", compressed.ToArray());

            WriteChunk(output, "IEND", Array.Empty<byte>());
            return output.ToArray();
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            output.Write(length);
            var typeAndData = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                typeAndData[i] = (byte)type[i];
            Array.Copy(data, 0, typeAndData, 4, data.Length);
            output.Write(typeAndData);
            var crc = new byte[4];
            WriteBigEndian(crc, 0, Crc32(typeAndData));
            output.Write(crc);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (var b in bytes)
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        private static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
