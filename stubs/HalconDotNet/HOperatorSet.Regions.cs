// Part of the HalconDotNet stand-in: region, image, geometry and tuple operators, following
// HALCON's conventions (rows before columns, radians, counter-clockwise positive, objects
// counted from 1).
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        /// <summary>
        /// Only the first value of each argument is read, so one rectangle results, whereas
        /// HALCON's gen_rectangle1 also takes tuples and then makes one rectangle per entry.
        /// </summary>
        public static void GenRectangle1(out HObject rectangle, HTuple row1, HTuple column1, HTuple row2, HTuple column2)
        {
            rectangle = new HObject(Region.Rectangle((int)Math.Round(row1.D), (int)Math.Round(column1.D), (int)Math.Round(row2.D), (int)Math.Round(column2.D)));
        }

        /// <summary>
        /// Rectangle of half lengths length1 along phi and length2 across it.
        /// </summary>
        public static void GenRectangle2(out HObject rectangle, HTuple row, HTuple column, HTuple phi, HTuple length1, HTuple length2)
        {
            // Only the first value of each tuple is read here, whereas HALCON's gen_rectangle2
            // makes one rectangle per set of tuple entries.
            rectangle = new HObject(Rectangle2(row.D, column.D, phi.D, length1.D, length2.D));
        }

        internal static Region Rectangle2(double row, double col, double phi, double len1, double len2)
        {
            // Main axis (row, col) = (-sin, cos); second axis (cos, sin).
            double s = Math.Sin(phi), c = Math.Cos(phi);
            var corners = new[] { new[] { -1.0, -1.0 }, new[] { 1.0, -1.0 }, new[] { 1.0, 1.0 }, new[] { -1.0, 1.0 } }
                .Select(k => new[] { row - k[0] * len1 * s + k[1] * len2 * c, col + k[0] * len1 * c + k[1] * len2 * s }).ToArray();
            int r1 = (int)Math.Floor(corners.Min(p => p[0])), r2 = (int)Math.Ceiling(corners.Max(p => p[0]));
            return Region.FromRowIntervals(r1, r2, r =>
            {
                double lo = double.MaxValue, hi = double.MinValue;
                for (int i = 0; i < 4; i++)
                {
                    double[] a = corners[i], b = corners[(i + 1) % 4];
                    if ((r < Math.Min(a[0], b[0]) - 1e-9) || (r > Math.Max(a[0], b[0]) + 1e-9))
                        continue;
                    double x = Math.Abs(b[0] - a[0]) < 1e-12 ? Math.Min(a[1], b[1]) : a[1] + (r - a[0]) / (b[0] - a[0]) * (b[1] - a[1]);
                    double x2 = Math.Abs(b[0] - a[0]) < 1e-12 ? Math.Max(a[1], b[1]) : x;
                    lo = Math.Min(lo, x);
                    hi = Math.Max(hi, x2);
                }
                return lo <= hi ? Tuple.Create(lo, hi) : null;
            });
        }

        /// <summary>
        /// Only the first row, column and radius are read, so one circle results, whereas HALCON's
        /// gen_circle makes one circle per entry of tuple arguments.
        /// </summary>
        public static void GenCircle(out HObject circle, HTuple row, HTuple column, HTuple radius)
        {
            double r0 = row.D, c0 = column.D, rad = radius.D;
            circle = new HObject(Region.FromRowIntervals((int)Math.Floor(r0 - rad), (int)Math.Ceiling(r0 + rad), r =>
            {
                double d = rad * rad - (r - r0) * (r - r0);
                return d < 0 ? null : Tuple.Create(c0 - Math.Sqrt(d), c0 + Math.Sqrt(d));
            }));
        }

        public static void GenRegionLine(out HObject regionLines, HTuple beginRow, HTuple beginCol, HTuple endRow, HTuple endCol)
        {
            int r0 = (int)Math.Round(beginRow.D), c0 = (int)Math.Round(beginCol.D), r1 = (int)Math.Round(endRow.D), c1 = (int)Math.Round(endCol.D);
            int n = Math.Max(Math.Abs(r1 - r0), Math.Abs(c1 - c0));
            var runs = new List<Run>();
            for (int i = 0; i <= n; i++)
            {
                int r = n == 0 ? r0 : (int)Math.Round(r0 + (r1 - r0) * (double)i / n);
                int c = n == 0 ? c0 : (int)Math.Round(c0 + (c1 - c0) * (double)i / n);
                runs.Add(new Run(r, c, c));
            }
            regionLines = new HObject(new Region(runs));
        }

        /// <summary>
        /// One cross a point: two lines of the given size, turned by angle.
        /// </summary>
        public static void GenCrossContourXld(out HObject cross, HTuple row, HTuple col, HTuple size, HTuple angle)
        {
            var items = new List<object>();
            // Size and angle come from their first value only and apply to every point, whereas
            // HALCON's gen_cross_contour_xld also accepts one size and one angle per point.
            double h = size.D / 2, a = angle.D;
            for (int i = 0; i < Math.Min(row.Length, col.Length); i++)
            {
                double r = row[i].D, c = col[i].D;
                foreach (double t in new[] { a, a + Math.PI / 2 })
                    items.Add(new Contour(new[] { r + h * Math.Sin(t), r - h * Math.Sin(t) }, new[] { c - h * Math.Cos(t), c + h * Math.Cos(t) }));
            }
            cross = new HObject(items);
        }

        public static void Difference(HObject region, HObject sub, out HObject regionDifference)
        {
            var s = Region.Union(sub.Regions());
            regionDifference = HObject.Of(region.Regions().Select(r => r.Difference(s)));
        }

        public static void Connection(HObject region, out HObject connectedRegions)
        {
            connectedRegions = HObject.Of(region.Regions().SelectMany(r => r.Connection()));
        }

        public static void ClosingCircle(HObject region, out HObject regionClosing, HTuple radius)
        {
            double rad = radius.D;
            regionClosing = HObject.Of(region.Regions().Select(r => r.DilationCircle(rad).ErosionCircle(rad)));
        }

        public static void OpeningCircle(HObject region, out HObject regionOpening, HTuple radius)
        {
            double rad = radius.D;
            regionOpening = HObject.Of(region.Regions().Select(r => r.ErosionCircle(rad).DilationCircle(rad)));
        }

        public static void FillUp(HObject region, out HObject regionFillUp)
        {
            regionFillUp = HObject.Of(region.Regions().Select(r => r.FillUp()));
        }

        /// <summary>
        /// Keeps the regions whose features lie in [min, max]; "max" stands for no upper bound.
        /// Only the "area" feature and the "and" operation are known.
        /// </summary>
        public static void SelectShape(HObject regions, out HObject selectedRegions, HTuple features, HTuple operation, HTuple min, HTuple max)
        {
            for (int i = 0; i < features.Length; i++)
                if (features[i].S != "area")
                    throw new HOperatorException("select_shape: unknown feature " + features[i].S);
            if (operation.S != "and")
                throw new HOperatorException("select_shape: unknown operation " + operation.S);
            Func<HTuple, int, double> bound = (t, i) => t.IsString(i) ? (t[i].S == "max" ? double.MaxValue : double.MinValue) : t[i].D;
            selectedRegions = HObject.Of(regions.Regions().Where(r => Enumerable.Range(0, features.Length)
                .All(i => r.Area >= bound(min, i) && r.Area <= bound(max, i))));
        }

        public static void CountObj(HObject objects, out HTuple number)
        {
            number = objects.Items.Count;
        }

        public static void SelectObj(HObject objects, out HObject objectSelected, HTuple index)
        {
            // Only a single index is read, whereas HALCON's select_obj also takes a tuple of
            // indices and returns all of those objects.
            int i = index.I;
            if (i < 1 || i > objects.Items.Count)
                throw new HOperatorException("select_obj: index " + i + " out of range");
            objectSelected = new HObject(objects.Items[i - 1]);
        }

        public static void AreaCenter(HObject regions, out HTuple area, out HTuple row, out HTuple column)
        {
            var list = regions.Regions().ToList();
            var rows = new double[list.Count];
            var cols = new double[list.Count];
            for (int i = 0; i < list.Count; i++)
                list[i].Center(out rows[i], out cols[i]);
            area = new HTuple(list.Select(r => (object)r.Area));
            row = rows;
            column = cols;
        }

        public static void SmallestRectangle1(HObject regions, out HTuple row1, out HTuple column1, out HTuple row2, out HTuple column2)
        {
            var b = regions.Regions().Select(r =>
            {
                int r1, c1, r2, c2;
                r.Bounds(out r1, out c1, out r2, out c2);
                return new[] { r1, c1, r2, c2 };
            }).ToList();
            row1 = b.Select(x => x[0]).ToArray();
            column1 = b.Select(x => x[1]).ToArray();
            row2 = b.Select(x => x[2]).ToArray();
            column2 = b.Select(x => x[3]).ToArray();
        }

        public static void HomMat2dIdentity(out HTuple homMat2DIdentity)
        {
            homMat2DIdentity = new HTuple(1.0, 0.0, 0.0, 0.0, 1.0, 0.0);
        }

        private static HTuple Compose(double[] m, double[] t)
        {
            // t * m for 2x3 matrices [a b c; d e f].
            return new HTuple(
                t[0] * m[0] + t[1] * m[3], t[0] * m[1] + t[1] * m[4], t[0] * m[2] + t[1] * m[5] + t[2],
                t[3] * m[0] + t[4] * m[3], t[3] * m[1] + t[4] * m[4], t[3] * m[2] + t[4] * m[5] + t[5]);
        }

        public static void HomMat2dRotate(HTuple homMat2D, HTuple phi, HTuple px, HTuple py, out HTuple homMat2DRotate)
        {
            double c = Math.Cos(phi.D), s = Math.Sin(phi.D), x = px.D, y = py.D;
            homMat2DRotate = Compose(homMat2D.DArr, new[] { c, -s, x - c * x + s * y, s, c, y - s * x - c * y });
        }

        public static void HomMat2dTranslate(HTuple homMat2D, HTuple tx, HTuple ty, out HTuple homMat2DTranslate)
        {
            homMat2DTranslate = Compose(homMat2D.DArr, new[] { 1, 0, tx.D, 0, 1, ty.D });
        }

        public static void AffineTransPoint2d(HTuple homMat2D, HTuple px, HTuple py, out HTuple qx, out HTuple qy)
        {
            var m = homMat2D.DArr;
            var xs = px.DArr;
            var ys = py.DArr;
            qx = xs.Select((x, i) => m[0] * x + m[1] * ys[i] + m[2]).ToArray();
            qy = xs.Select((x, i) => m[3] * x + m[4] * ys[i] + m[5]).ToArray();
        }

        public static void TupleSortIndex(HTuple tuple, out HTuple indices)
        {
            var v = tuple.DArr;
            indices = Enumerable.Range(0, v.Length).OrderBy(i => v[i]).ToArray();
        }
    }
}
