using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using HalconDotNet;

namespace iCamera.Tests
{
    /// <summary>
    /// Made gray images: a board (gray 100) with a part, a 60 x 40 body along its angle printed
    /// with dark and bright blocks, with a dark dot (radius 3) in a bright block near its front, at a given centre and angle (degrees, counter-clockwise).
    /// </summary>
    internal static class TestImages
    {
        public const int Width = 320, Height = 240;

        public static byte[] Board(double row, double col, double angle, bool withPart = true)
        {
            var data = new byte[Width * Height];
            double a = angle / 180 * Math.PI, cos = Math.Cos(a), sin = Math.Sin(a);
            for (int r = 0; r < Height; r++)
                for (int c = 0; c < Width; c++)
                {
                    double sum = 0;
                    for (int k = 0; k < 9; k++)
                    {
                        // Part coordinates: v across, u along the part's axis.
                        double dr = r + (k / 3 - 1) / 3.0 - row, dc = c + (k % 3 - 1) / 3.0 - col;
                        double v = cos * dr + sin * dc, u = -sin * dr + cos * dc;
                        sum += withPart ? PartGray(u, v) : 100;
                    }
                    data[r * Width + c] = (byte)Math.Round(sum / 9);
                }
            return data;
        }

        /// <summary>
        /// Printed blocks of the part, 10 x 10 each, back end first: 1 bright, 0 dark.
        /// </summary>
        private static readonly int[,] Blocks = { { 1, 0, 1, 1, 0, 0 }, { 0, 1, 0, 1, 1, 0 }, { 1, 1, 0, 0, 1, 0 }, { 0, 0, 1, 0, 1, 1 } };

        private static double PartGray(double u, double v)
        {
            if (Math.Abs(u) >= 30 || Math.Abs(v) >= 20)
                return 100;
            if ((u - 15) * (u - 15) + (v + 5) * (v + 5) <= 9)
                return 10;
            return Blocks[Math.Min(3, (int)((v + 20) / 10)), Math.Min(5, (int)((u + 30) / 10))] == 1 ? 160 : 40;
        }

        /// <summary>
        /// The frame turned by 180 degrees, as the cameras' default mirroring gives it.
        /// </summary>
        public static byte[] Turned(byte[] frame)
        {
            return frame.Reverse().ToArray();
        }

        public static HObject ToHObject(byte[] data, int width = Width, int height = Height)
        {
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                HObject img;
                HOperatorSet.GenImage1(out img, "byte", width, height, handle.AddrOfPinnedObject());
                return img;
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// The gray values of an image, read back from the 8-bit BMP that WriteImage makes.
        /// </summary>
        public static byte[] Pixels(HObject img)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            HOperatorSet.WriteImage(img, "bmp", 0, file);
            byte[] bytes = File.ReadAllBytes(file + ".bmp");
            File.Delete(file + ".bmp");
            int offset = BitConverter.ToInt32(bytes, 10), w = BitConverter.ToInt32(bytes, 18), h = BitConverter.ToInt32(bytes, 22);
            var data = new byte[w * h];
            for (int r = 0; r < h; r++)
                Array.Copy(bytes, offset + (h - 1 - r) * ((w + 3) / 4 * 4), data, r * w, w);
            return data;
        }

        /// <summary>
        /// Writes a frame as an 8-bit gray PNG (through a 24-bit bitmap).
        /// </summary>
        public static void SaveFrame(string file, byte[] data, int width = Width, int height = Height)
        {
            using (var bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                var bd = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                var row = new byte[bd.Stride];
                for (int r = 0; r < height; r++)
                {
                    for (int c = 0; c < width; c++)
                        row[3 * c] = row[3 * c + 1] = row[3 * c + 2] = data[r * width + c];
                    Marshal.Copy(row, 0, bd.Scan0 + r * bd.Stride, bd.Stride);
                }
                bmp.UnlockBits(bd);
                bmp.Save(file, ImageFormat.Png);
            }
        }
    }
}
