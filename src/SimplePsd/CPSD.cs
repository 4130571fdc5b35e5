using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SimplePsd
{
    /// <summary>
    /// 读取Photoshop(.psd)文件的合并图像：8位或16位的RGB、灰度、索引和CMYK，未压缩或RLE压缩
    /// </summary>
    public class CPSD
    {
        /// <summary>
        /// 颜色模式
        /// </summary>
        const int ModeGrayscale = 1;
        const int ModeIndexed = 2;
        const int ModeRgb = 3;
        const int ModeCmyk = 4;

        int width;
        int height;

        /// <summary>
        /// The merged image as Format32bppArgb lays it out: B, G, R, A per pixel, top row first.
        /// </summary>
        byte[] pixels;

        /// <summary>
        /// 加载PSD文件
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <returns>0:成功; -1:文件不存在或无法读取; -2:不是PSD文件; -3:不支持的版本、颜色模式、位深或压缩方式</returns>
        public int Load(string fileName)
        {
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(fileName)))
                {
                    return this.Read(reader);
                }
            }
            catch (Exception)
            {
                // Missing, locked or cut-short files, and data that runs past its rows, end here.
                return -1;
            }
        }

        public int GetWidth()
        {
            return this.width;
        }

        public int GetHeight()
        {
            return this.height;
        }

        /// <summary>
        /// 返回图像的HBITMAP，每次调用创建一个新的
        /// </summary>
        public IntPtr GetHBitmap()
        {
            using (var bitmap = new Bitmap(this.width, this.height, PixelFormat.Format32bppArgb))
            {
                // A 32-bit row has no padding, so the pixels go in as one block.
                var data = bitmap.LockBits(new Rectangle(0, 0, this.width, this.height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                Marshal.Copy(this.pixels, 0, data.Scan0, this.pixels.Length);
                bitmap.UnlockBits(data);
                return bitmap.GetHbitmap();
            }
        }

        /// <summary>
        /// Reads the header and the colour-mode data (the palette of indexed files), skips the image
        /// resources and the layers, then reads the merged image that follows them.
        /// </summary>
        int Read(BinaryReader reader)
        {
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "8BPS")
                return -2;
            // Version 2 is the large document format (.psb).
            int version = ReadBigEndian16(reader);
            if (version != 1)
                return version == 2 ? -3 : -2;
            reader.ReadBytes(6);
            int channels = ReadBigEndian16(reader);
            int rows = ReadBigEndian32(reader);
            int columns = ReadBigEndian32(reader);
            int depth = ReadBigEndian16(reader);
            int mode = ReadBigEndian16(reader);
            // Channels that make the colour; any further ones (alpha, spot colours) are not read.
            int colorChannels = mode == ModeRgb ? 3 : mode == ModeCmyk ? 4 : mode == ModeGrayscale || mode == ModeIndexed ? 1 : 0;
            if (colorChannels == 0 || channels < colorChannels || (depth != 8 && depth != 16))
                return -3;

            // Indexed files hold their palette here: 256 reds, then 256 greens, then 256 blues.
            byte[] colorModeData = reader.ReadBytes(ReadBigEndian32(reader));
            reader.BaseStream.Seek(ReadBigEndian32(reader), SeekOrigin.Current);
            reader.BaseStream.Seek(ReadBigEndian32(reader), SeekOrigin.Current);

            int compression = ReadBigEndian16(reader);
            if (compression > 1)
                return -3;
            // RLE data starts with the compressed length of every row of every channel.
            int[] rowLengths = new int[compression == 1 ? channels * rows : 0];
            for (int i = 0; i < rowLengths.Length; i++)
                rowLengths[i] = ReadBigEndian16(reader);

            // Channels are stored one after another, each row by row; 16-bit samples are big-endian,
            // so their first byte is the 8-bit value.
            int sampleBytes = depth / 8;
            var planes = new byte[colorChannels][];
            var row = new byte[columns * sampleBytes];
            for (int c = 0; c < colorChannels; c++)
            {
                planes[c] = new byte[columns * rows];
                for (int y = 0; y < rows; y++)
                {
                    if (compression == 0)
                        row = reader.ReadBytes(row.Length);
                    else
                        UnpackBits(reader.ReadBytes(rowLengths[c * rows + y]), row);
                    for (int x = 0; x < columns; x++)
                        planes[c][y * columns + x] = row[x * sampleBytes];
                }
            }

            var image = new byte[columns * rows * 4];
            for (int i = 0; i < columns * rows; i++)
            {
                int r = planes[0][i], g = r, b = r;
                if (mode == ModeIndexed)
                {
                    g = colorModeData[256 + r];
                    b = colorModeData[512 + r];
                    r = colorModeData[r];
                }
                else if (mode == ModeRgb)
                {
                    g = planes[1][i];
                    b = planes[2][i];
                }
                else if (mode == ModeCmyk)
                {
                    // PSD stores CMYK inverted (255 is no ink), so each colour is its channel times K.
                    int k = planes[3][i];
                    r = r * k / 255;
                    g = planes[1][i] * k / 255;
                    b = planes[2][i] * k / 255;
                }
                image[i * 4] = (byte)b;
                image[i * 4 + 1] = (byte)g;
                image[i * 4 + 2] = (byte)r;
                image[i * 4 + 3] = 255;
            }
            this.width = columns;
            this.height = rows;
            this.pixels = image;
            return 0;
        }

        /// <summary>
        /// PackBits: a count byte n of 0 to 127 copies the next n+1 bytes, -1 to -127 repeats the next
        /// byte 1-n times, and -128 does nothing.
        /// </summary>
        static void UnpackBits(byte[] source, byte[] target)
        {
            int i = 0, o = 0;
            while (i < source.Length && o < target.Length)
            {
                int n = (sbyte)source[i++];
                if (n >= 0)
                {
                    Array.Copy(source, i, target, o, n + 1);
                    i += n + 1;
                    o += n + 1;
                }
                else if (n != -128)
                {
                    for (int k = 0; k < 1 - n; k++)
                        target[o++] = source[i];
                    i++;
                }
            }
        }

        static int ReadBigEndian16(BinaryReader reader)
        {
            return reader.ReadByte() << 8 | reader.ReadByte();
        }

        static int ReadBigEndian32(BinaryReader reader)
        {
            return ReadBigEndian16(reader) << 16 | ReadBigEndian16(reader);
        }
    }

    /// <summary>
    /// Pack = 1 gives the field offsets of the native BITMAPINFOHEADER, 40 bytes in all, which
    /// biSize is expected to hold.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BITMAPINFOHEADER
    {
        public int biSize;
        public int biWidth;
        public int biHeight;
        public short biPlanes;
        public short biBitCount;
        public int biCompression;
        public int biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public int biClrUsed;
        public int biClrImportant;
    }
    /// <summary>
    /// Fields are declared in the native order left, top, right, bottom, and sequential layout
    /// maps them to native memory in that order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BITMAPINFO
    {
        public BITMAPINFOHEADER bmiHeader;
        /// <summary>
        /// A single inline colour entry, as the native struct declares one element in bmiColors.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public int[] bmiColors;
    }
}
