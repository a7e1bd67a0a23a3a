// Part of the HalconDotNet stand-in: image operators and image files (8-bit gray only).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        public static void GenImage1(out HObject image, HTuple type, HTuple width, HTuple height, HTuple pixelPointer)
        {
            // Only byte images are accepted; HALCON's gen_image1 also takes other pixel types.
            if (type.S != "byte")
                throw new HOperatorException("gen_image1: only byte images");
            int w = width.I, h = height.I;
            var data = new byte[w * h];
            Marshal.Copy(new IntPtr(pixelPointer.L), data, 0, data.Length);
            image = new HObject(new Image(w, h, data));
        }

        public static void GetImageSize(HObject image, out HTuple width, out HTuple height)
        {
            var img = image.FirstImage();
            width = img.Width;
            height = img.Height;
        }

        public static void CopyImage(HObject image, out HObject dupImage)
        {
            var img = image.FirstImage();
            dupImage = new HObject(new Image(img.Width, img.Height, (byte[])img.Data.Clone()) { Domain = img.Domain });
        }

        /// <summary>
        /// "row" mirrors at the horizontal axis (top becomes bottom), "column" at the vertical one.
        /// </summary>
        public static void MirrorImage(HObject image, out HObject imageMirror, HTuple mode)
        {
            var img = image.FirstImage();
            bool rows = mode.S == "row";
            // Only row and column are accepted; HALCON also mirrors along the diagonals.
            if (!rows && mode.S != "column")
                throw new HOperatorException("mirror_image: unknown mode " + mode.S);
            int w = img.Width, h = img.Height;
            var data = new byte[w * h];
            for (int r = 0; r < h; r++)
                for (int c = 0; c < w; c++)
                    data[r * w + c] = rows ? img[h - 1 - r, c] : img[r, w - 1 - c];
            var domain = new Region(img.Domain.Runs.Select(x => rows ? new Run(h - 1 - x.Row, x.C1, x.C2) : new Run(x.Row, w - 1 - x.C2, w - 1 - x.C1)));
            imageMirror = new HObject(new Image(w, h, data) { Domain = domain });
        }

        public static void ReduceDomain(HObject image, HObject region, out HObject imageReduced)
        {
            var r = Region.Union(region.Regions());
            imageReduced = new HObject(image.Images().Select(i => (object)i.WithDomain(i.Domain.Intersection(r))));
        }

        /// <summary>
        /// Cuts out the bounding box of the domain; the result has a full domain.
        /// </summary>
        public static void CropDomain(HObject image, out HObject imagePart)
        {
            var img = image.FirstImage();
            int r1, c1, r2, c2;
            img.Domain.Bounds(out r1, out c1, out r2, out c2);
            if (img.Domain.IsEmpty)
                throw new HOperatorException("crop_domain: empty domain");
            int w = c2 - c1 + 1, h = r2 - r1 + 1;
            var data = new byte[w * h];
            for (int r = 0; r < h; r++)
                Array.Copy(img.Data, (r + r1) * img.Width + c1, data, r * w, w);
            imagePart = new HObject(new Image(w, h, data));
        }

        public static void Threshold(HObject image, out HObject region, HTuple minGray, HTuple maxGray)
        {
            var img = image.FirstImage();
            double lo = minGray.D, hi = maxGray.D;
            region = new HObject(Select(img, (r, c) => img[r, c] >= lo && img[r, c] <= hi));
        }

        private static Region Select(Image img, Func<int, int, bool> test)
        {
            var runs = img.Domain.Clip(img.Width, img.Height).Runs.SelectMany(run => Enumerable.Range(run.C1, run.C2 - run.C1 + 1)
                .Where(c => test(run.Row, c)).Select(c => new Run(run.Row, c, c)));
            return new Region(runs);
        }

        /// <summary>
        /// Mean over a maskWidth x maskHeight window, the image mirrored at its borders.
        /// </summary>
        public static void MeanImage(HObject image, out HObject imageMean, HTuple maskWidth, HTuple maskHeight)
        {
            var img = image.FirstImage();
            int hw = Math.Max(0, (int)maskWidth.D / 2), hh = Math.Max(0, (int)maskHeight.D / 2);
            int w = img.Width, h = img.Height, W = w + 2 * hw + 1, H = h + 2 * hh + 1;
            var sum = new long[W * H];
            for (int r = 1; r < H; r++)
                for (int c = 1; c < W; c++)
                    sum[r * W + c] = img.Mirrored(r - 1 - hh, c - 1 - hw) + sum[(r - 1) * W + c] + sum[r * W + c - 1] - sum[(r - 1) * W + c - 1];
            int n = (2 * hw + 1) * (2 * hh + 1);
            var data = (byte[])img.Data.Clone();
            foreach (var run in img.Domain.Clip(w, h).Runs)
                for (int c = run.C1; c <= run.C2; c++)
                {
                    int r0 = run.Row, r1 = run.Row + 2 * hh + 1, c1 = c + 2 * hw + 1;
                    long s = sum[r1 * W + c1] - sum[r0 * W + c1] - sum[r1 * W + c] + sum[r0 * W + c];
                    data[run.Row * w + c] = (byte)Math.Round((double)s / n);
                }
            imageMean = new HObject(new Image(w, h, data) { Domain = img.Domain });
        }

        /// <summary>
        /// "dark": pixels at least offset darker than the threshold image; "light": brighter.
        /// </summary>
        public static void DynThreshold(HObject origImage, HObject thresholdImage, out HObject regionDynThresh, HTuple offset, HTuple lightDark)
        {
            var img = origImage.FirstImage();
            var thr = thresholdImage.FirstImage();
            double off = offset.D;
            string mode = lightDark.S;
            var inside = new Image(img.Width, img.Height, img.Data) { Domain = img.Domain.Intersection(thr.Domain) };
            regionDynThresh = new HObject(Select(inside, (r, c) =>
            {
                int g = img[r, c], t = thr[r, c];
                switch (mode)
                {
                    case "dark": return g <= t - off;
                    case "light": return g >= t + off;
                    case "equal": return Math.Abs(g - t) <= off;
                    // Any mode other than the three above acts as not_equal here, whereas HALCON
                    // rejects an unknown value.
                    default: return Math.Abs(g - t) > off;
                }
            }));
        }

        private static readonly string[] ImageExtensions = { "", ".bmp", ".png", ".tif", ".tiff", ".jpg", ".jpeg" };

        /// <summary>
        /// Reads an image file, found with or without its extension, as gray values.
        /// </summary>
        public static void ReadImage(out HObject image, HTuple fileName)
        {
            // HALCON also searches its image directories for the file; this stub looks only at the
            // given path.
            string path = ImageExtensions.Select(e => fileName.S + e).FirstOrDefault(File.Exists);
            if (path == null)
                throw new HOperatorException("read_image: file not found " + fileName.S);
            // Colour files are turned into one gray channel with 299/587/114 weights; HALCON reads
            // them as three-channel images.
            using (var bmp = new Bitmap(new MemoryStream(File.ReadAllBytes(path))))
                image = new HObject(FromBitmap(bmp));
        }

        internal static Image FromBitmap(Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height;
            var bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var px = new int[w * h];
            for (int r = 0; r < h; r++)
                Marshal.Copy(bd.Scan0 + r * bd.Stride, px, r * w, w);
            bmp.UnlockBits(bd);
            var data = new byte[w * h];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)((((px[i] >> 16) & 255) * 299 + ((px[i] >> 8) & 255) * 587 + (px[i] & 255) * 114 + 500) / 1000);
            return new Image(w, h, data);
        }

        /// <summary>
        /// Writes an 8-bit gray BMP; the extension is added when the name has none.
        /// </summary>
        public static void WriteImage(HObject image, HTuple format, HTuple fillColor, HTuple fileName)
        {
            // Only bmp is written, and fillColor is ignored; HALCON writes other formats and uses
            // fillColor for pixels outside the domain.
            if (format.S != "bmp")
                throw new HOperatorException("write_image: only bmp");
            var img = image.FirstImage();
            string path = Path.HasExtension(fileName.S) ? fileName.S : fileName.S + ".bmp";
            int stride = (img.Width + 3) / 4 * 4, offset = 14 + 40 + 1024;
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write((byte)'B');
                w.Write((byte)'M');
                w.Write(offset + stride * img.Height);
                w.Write(0);
                w.Write(offset);
                w.Write(40);
                w.Write(img.Width);
                w.Write(img.Height);
                w.Write((short)1);
                w.Write((short)8);
                w.Write(0);
                w.Write(stride * img.Height);
                w.Write(2835);
                w.Write(2835);
                w.Write(256);
                w.Write(256);
                for (int i = 0; i < 256; i++)
                    w.Write(new[] { (byte)i, (byte)i, (byte)i, (byte)0 });
                var row = new byte[stride];
                for (int r = img.Height - 1; r >= 0; r--)
                {
                    Array.Copy(img.Data, r * img.Width, row, 0, img.Width);
                    w.Write(row);
                }
            }
        }
    }
}
