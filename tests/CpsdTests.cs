/*
 * Builds tiny PSD files with WritePsd, loads each one through CPSD and compares the reported size
 * and the bitmap's pixels with hand-worked colours. WritePsd writes the big-endian header through
 * Write16 and Write32 and, for compression 1, packs each row with PackBits first; the Load helper
 * deletes every temporary file afterwards. The cases cover raw and run-length RGB, CMYK, 16-bit
 * gray, indexed colour, and inputs that must give a nonzero result.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using SimplePsd;
using Xunit;

namespace TELLAFEN.PhotoView.Tests
{
    public class CpsdTests
    {
        /// <summary>
        /// Colour mode numbers as they are written into the PSD header.
        /// </summary>
        const int Grayscale = 1, Indexed = 2, Rgb = 3, Cmyk = 4, Lab = 9;

        [Fact]
        public void Load_RawRgb_GivesSizeAndColours()
        {
            var psd = new CPSD();
            Assert.Equal(0, Load(psd, WritePsd(Rgb, 8, 2, 0, new byte[0], new byte[] { 255, 0 }, new byte[] { 0, 128 }, new byte[] { 0, 255 })));
            Assert.Equal(2, psd.GetWidth());
            Assert.Equal(1, psd.GetHeight());
            AssertPixels(psd, Color.FromArgb(255, 0, 0), Color.FromArgb(0, 128, 255));
        }

        [Fact]
        public void Load_RleRgb_UnpacksRepeatAndLiteralRuns()
        {
            var psd = new CPSD();
            // Width 2 over four bytes per plane gives two rows: the first row of each plane packs
            // as a repeat run, the second as a literal run.
            Assert.Equal(0, Load(psd, WritePsd(Rgb, 8, 2, 1, new byte[0], new byte[] { 10, 10, 1, 2 }, new byte[] { 20, 20, 3, 4 }, new byte[] { 30, 30, 5, 6 })));
            Assert.Equal(2, psd.GetHeight());
            AssertPixels(psd, Color.FromArgb(10, 20, 30), Color.FromArgb(10, 20, 30), Color.FromArgb(1, 3, 5), Color.FromArgb(2, 4, 6));
        }

        [Fact]
        public void Load_Cmyk_TurnsInvertedInkIntoRgb()
        {
            var psd = new CPSD();
            // Full magenta, then no ink but half black.
            Assert.Equal(0, Load(psd, WritePsd(Cmyk, 8, 2, 0, new byte[0], new byte[] { 255, 255 }, new byte[] { 0, 255 }, new byte[] { 255, 255 }, new byte[] { 255, 128 })));
            // Ink is stored inverted, with 255 meaning none, so a 0 in the magenta plane leaves no
            // green and 128 in black leaves 128 in every channel.
            AssertPixels(psd, Color.FromArgb(255, 0, 255), Color.FromArgb(128, 128, 128));
        }

        [Fact]
        public void Load_SixteenBitGray_TakesTheHighByte()
        {
            var psd = new CPSD();
            // Two bytes per sample make rowLength 2*16/8 = 4, so 0x1234 is one pixel and must read
            // back as 0x12.
            Assert.Equal(0, Load(psd, WritePsd(Grayscale, 16, 2, 0, new byte[0], new byte[] { 0x12, 0x34, 0xFF, 0x00 })));
            AssertPixels(psd, Color.FromArgb(0x12, 0x12, 0x12), Color.FromArgb(255, 255, 255));
        }

        [Fact]
        public void Load_Indexed_LooksUpThePalette()
        {
            // The palette holds 256 reds, then 256 greens, then 256 blues.
            var palette = new byte[768];
            palette[1] = 40;
            palette[256 + 1] = 50;
            palette[512 + 1] = 60;
            var psd = new CPSD();
            Assert.Equal(0, Load(psd, WritePsd(Indexed, 8, 2, 0, palette, new byte[] { 1, 0 })));
            AssertPixels(psd, Color.FromArgb(40, 50, 60), Color.FromArgb(0, 0, 0));
        }

        [Fact]
        public void Load_RefusesWhatItCannotRead()
        {
            var notPsd = Path.GetTempFileName();
            File.WriteAllText(notPsd, "not a picture");
            Assert.NotEqual(0, Load(new CPSD(), notPsd));
            // Load deleted it: now the file is missing.
            Assert.NotEqual(0, new CPSD().Load(notPsd));
            // Lab mode has a valid header yet must still be rejected.
            Assert.NotEqual(0, Load(new CPSD(), WritePsd(Lab, 8, 1, 0, new byte[0], new byte[] { 1 }, new byte[] { 2 }, new byte[] { 3 })));
            // Compression 2 is ZIP.
            Assert.NotEqual(0, Load(new CPSD(), WritePsd(Grayscale, 8, 1, 2, new byte[0], new byte[] { 1 })));
        }

        static int Load(CPSD psd, string path)
        {
            int result = psd.Load(path);
            File.Delete(path);
            return result;
        }

        static void AssertPixels(CPSD psd, params Color[] expected)
        {
            using (var bitmap = Image.FromHbitmap(psd.GetHBitmap()))
            {
                // Pixels are read row by row: index i sits at x = i % width and y = i / width, so
                // in a 2x2 picture i = 2 is (0, 1).
                var actual = Enumerable.Range(0, expected.Length).Select(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb());
                Assert.Equal(expected.Select(c => c.ToArgb()), actual);
            }
        }

        /// <summary>
        /// Writes a version 1 PSD with no image resources and no layers; each channel is given as
        /// its rows one after another.
        /// </summary>
        static string WritePsd(int mode, int depth, int width, int compression, byte[] colorModeData, params byte[][] channels)
        {
            // Height comes from the first plane, e.g. 4 bytes at width 2 and depth 8 give 2 rows.
            int rowLength = width * depth / 8;
            int height = channels[0].Length / rowLength;
            var rows = new List<byte[]>();
            foreach (var channel in channels)
            {
                for (int y = 0; y < height; y++)
                {
                    var row = channel.Skip(y * rowLength).Take(rowLength).ToArray();
                    rows.Add(compression == 1 ? PackBits(row) : row);
                }
            }
            var path = Path.GetTempFileName();
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("8BPS"));
                Write16(writer, 1);
                writer.Write(new byte[6]);
                Write16(writer, channels.Length);
                Write32(writer, height);
                Write32(writer, width);
                Write16(writer, depth);
                Write16(writer, mode);
                Write32(writer, colorModeData.Length);
                writer.Write(colorModeData);
                Write32(writer, 0);
                Write32(writer, 0);
                Write16(writer, compression);
                // Run-length data first lists each row's packed length as 16 bits, in the same
                // plane-by-plane order as the rows.
                if (compression == 1)
                    rows.ForEach(row => Write16(writer, row.Length));
                rows.ForEach(writer.Write);
            }
            return path;
        }

        /// <summary>
        /// A row of one repeated byte becomes a repeat run, any other row one literal run.
        /// </summary>
        static byte[] PackBits(byte[] row)
        {
            // A header of 1 - n repeats the next byte n times, so a 2-byte row starts with 255
            // (-1); otherwise n - 1 announces n literal bytes, so {1, 2} becomes {1, 1, 2}.
            if (row.All(b => b == row[0]))
                return new[] { (byte)(1 - row.Length), row[0] };
            return new[] { (byte)(row.Length - 1) }.Concat(row).ToArray();
        }

        static void Write16(BinaryWriter writer, int value)
        {
            writer.Write(new[] { (byte)(value >> 8), (byte)value });
        }

        static void Write32(BinaryWriter writer, int value)
        {
            // The high half goes first; Write16's byte casts drop higher bits, so 70000 is written
            // as 0x00, 0x01, 0x11, 0x70.
            Write16(writer, value >> 16);
            Write16(writer, value);
        }
    }
}
