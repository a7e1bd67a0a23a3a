// Stand-in for HALCON's HObject: a tuple of iconic objects (gray images with their domain,
// regions, contours) held in plain managed memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    public class HObject : IDisposable
    {
        private List<object> items;
        /// <summary>
        /// The objects; a disposed HObject is uninitialized, and using it throws.
        /// </summary>
        internal List<object> Items
        {
            get { return items ?? throw new HOperatorException("uninitialized object"); }
        }

        public HObject()
        {
            items = new List<object>();
        }
        internal HObject(IEnumerable<object> items)
        {
            this.items = items.ToList();
        }
        internal HObject(object item) : this(new[] { item })
        {
        }

        public void Dispose()
        {
            items = null;
        }

        internal Image FirstImage()
        {
            var img = Items.FirstOrDefault() as Image;
            if (img == null)
                throw new HOperatorException("object is not an image");
            return img;
        }
        internal IEnumerable<Image> Images()
        {
            return Items.Select(i => i as Image ?? throw new HOperatorException("object is not an image"));
        }
        /// <summary>
        /// Regions of the tuple; for an image its domain.
        /// </summary>
        internal IEnumerable<Region> Regions()
        {
            foreach (var i in Items)
            {
                if (i is Region)
                    yield return (Region)i;
                else if (i is Image)
                    yield return ((Image)i).Domain;
                else
                    throw new HOperatorException("object is not a region");
            }
        }
        internal static HObject Of(IEnumerable<Region> regions)
        {
            return new HObject(regions.Cast<object>());
        }
    }

    /// <summary>
    /// 8-bit gray image with its domain.
    /// </summary>
    internal class Image
    {
        public readonly int Width, Height;
        public readonly byte[] Data;
        public Region Domain;

        public Image(int width, int height, byte[] data)
        {
            Width = width;
            Height = height;
            Data = data ?? new byte[width * height];
            Domain = Region.Rectangle(0, 0, height - 1, width - 1);
        }
        public byte this[int row, int col] { get { return Data[row * Width + col]; } }

        public Image WithDomain(Region domain)
        {
            return new Image(Width, Height, Data) { Domain = domain };
        }
        /// <summary>
        /// Gray value with the image mirrored at its borders.
        /// </summary>
        public byte Mirrored(int row, int col)
        {
            return Data[Reflect(row, Height) * Width + Reflect(col, Width)];
        }
        private static int Reflect(int v, int n)
        {
            if (n == 1)
                return 0;
            while (v < 0 || v >= n)
                v = v < 0 ? -v - 1 : 2 * n - v - 1;
            return v;
        }
        /// <summary>
        /// Bilinear gray value, or -1 outside the image.
        /// </summary>
        public double Bilinear(double row, double col)
        {
            if (row < 0 || col < 0 || row > Height - 1 || col > Width - 1)
                return -1;
            int r = Math.Min((int)row, Height - 2 < 0 ? 0 : Height - 2), c = Math.Min((int)col, Width - 2 < 0 ? 0 : Width - 2);
            double fr = row - r, fc = col - c;
            int r1 = Math.Min(r + 1, Height - 1), c1 = Math.Min(c + 1, Width - 1);
            return (1 - fr) * ((1 - fc) * this[r, c] + fc * this[r, c1]) + fr * ((1 - fc) * this[r1, c] + fc * this[r1, c1]);
        }
    }

    /// <summary>
    /// Contour (XLD): a polyline in row and column coordinates.
    /// </summary>
    internal class Contour
    {
        public readonly double[] Rows, Cols;
        public Contour(double[] rows, double[] cols)
        {
            Rows = rows;
            Cols = cols;
        }
    }
}
