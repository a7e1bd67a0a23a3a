// Part of the HalconDotNet stand-in: a region as sorted runs of pixels (row, first and last
// column), with the set operations, morphology and features that the operators need.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    internal struct Run
    {
        public int Row, C1, C2;
        public Run(int row, int c1, int c2)
        {
            Row = row;
            C1 = c1;
            C2 = c2;
        }
    }

    internal class Region
    {
        public readonly Run[] Runs;

        public Region(IEnumerable<Run> runs)
        {
            Runs = Normalize(runs);
        }

        /// <summary>
        /// Sorts the runs and merges those that overlap or touch on the same row.
        /// </summary>
        private static Run[] Normalize(IEnumerable<Run> runs)
        {
            var sorted = runs.Where(r => r.C2 >= r.C1).OrderBy(r => r.Row).ThenBy(r => r.C1).ToList();
            var result = new List<Run>(sorted.Count);
            foreach (var r in sorted)
            {
                if (result.Count > 0)
                {
                    var last = result[result.Count - 1];
                    if (last.Row == r.Row && r.C1 <= last.C2 + 1)
                    {
                        result[result.Count - 1] = new Run(last.Row, last.C1, Math.Max(last.C2, r.C2));
                        continue;
                    }
                }
                result.Add(r);
            }
            return result.ToArray();
        }

        public static Region Rectangle(int r1, int c1, int r2, int c2)
        {
            var runs = new List<Run>();
            for (int r = r1; r <= r2; r++)
                runs.Add(new Run(r, c1, c2));
            return new Region(runs);
        }

        /// <summary>
        /// Pixels whose centres satisfy a test, scanned row by row over a bounding box: the test
        /// gives for a row the column interval that lies inside, or null.
        /// </summary>
        public static Region FromRowIntervals(int r1, int r2, Func<int, Tuple<double, double>> interval)
        {
            var runs = new List<Run>();
            for (int r = r1; r <= r2; r++)
            {
                var iv = interval(r);
                if (iv == null)
                    continue;
                int c1 = (int)Math.Ceiling(iv.Item1 - 1e-9), c2 = (int)Math.Floor(iv.Item2 + 1e-9);
                if (c2 >= c1)
                    runs.Add(new Run(r, c1, c2));
            }
            return new Region(runs);
        }

        public long Area { get { return Runs.Sum(r => (long)(r.C2 - r.C1 + 1)); } }
        public bool IsEmpty { get { return Runs.Length == 0; } }

        public void Center(out double row, out double col)
        {
            double a = 0, sr = 0, sc = 0;
            foreach (var r in Runs)
            {
                int n = r.C2 - r.C1 + 1;
                a += n;
                sr += (double)r.Row * n;
                sc += (r.C1 + r.C2) / 2.0 * n;
            }
            row = a > 0 ? sr / a : 0;
            col = a > 0 ? sc / a : 0;
        }

        public void Bounds(out int r1, out int c1, out int r2, out int c2)
        {
            if (IsEmpty)
            {
                r1 = c1 = r2 = c2 = 0;
                return;
            }
            r1 = Runs[0].Row;
            r2 = Runs[Runs.Length - 1].Row;
            c1 = Runs.Min(r => r.C1);
            c2 = Runs.Max(r => r.C2);
        }

        public bool Contains(int row, int col)
        {
            int lo = 0, hi = Runs.Length - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                var r = Runs[mid];
                if (r.Row < row || (r.Row == row && r.C2 < col))
                    lo = mid + 1;
                else if (r.Row > row || r.C1 > col)
                    hi = mid - 1;
                else
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Mask over the bounding box grown by a margin; index (row - r0) * w + (col - c0).
        /// </summary>
        public bool[] ToMask(int margin, out int r0, out int c0, out int w, out int h)
        {
            int r1, c1, r2, c2;
            Bounds(out r1, out c1, out r2, out c2);
            r0 = r1 - margin;
            c0 = c1 - margin;
            w = c2 - c1 + 1 + 2 * margin;
            h = r2 - r1 + 1 + 2 * margin;
            var mask = new bool[w * h];
            foreach (var r in Runs)
                for (int c = r.C1; c <= r.C2; c++)
                    mask[(r.Row - r0) * w + c - c0] = true;
            return mask;
        }

        public static Region FromMask(bool[] mask, int r0, int c0, int w, int h)
        {
            var runs = new List<Run>();
            for (int y = 0; y < h; y++)
            {
                int x = 0;
                while (x < w)
                {
                    if (!mask[y * w + x])
                    {
                        x++;
                        continue;
                    }
                    int start = x;
                    while (x < w && mask[y * w + x])
                        x++;
                    runs.Add(new Run(y + r0, start + c0, x - 1 + c0));
                }
            }
            return new Region(runs);
        }

        public static Region Union(IEnumerable<Region> regions)
        {
            return new Region(regions.SelectMany(r => r.Runs));
        }

        public Region Intersection(Region other)
        {
            var result = new List<Run>();
            int j = 0;
            foreach (var a in Runs)
            {
                while (j < other.Runs.Length && (other.Runs[j].Row < a.Row || (other.Runs[j].Row == a.Row && other.Runs[j].C2 < a.C1)))
                    j++;
                for (int k = j; k < other.Runs.Length && other.Runs[k].Row == a.Row && other.Runs[k].C1 <= a.C2; k++)
                    result.Add(new Run(a.Row, Math.Max(a.C1, other.Runs[k].C1), Math.Min(a.C2, other.Runs[k].C2)));
            }
            return new Region(result);
        }

        public Region Difference(Region other)
        {
            if (IsEmpty || other.IsEmpty)
                return this;
            int r0, c0, w, h;
            var mask = ToMask(0, out r0, out c0, out w, out h);
            foreach (var r in other.Runs)
            {
                if (r.Row < r0 || r.Row >= r0 + h)
                    continue;
                for (int c = Math.Max(r.C1, c0); c <= Math.Min(r.C2, c0 + w - 1); c++)
                    mask[(r.Row - r0) * w + c - c0] = false;
            }
            return FromMask(mask, r0, c0, w, h);
        }

        /// <summary>
        /// Half widths of a circular structuring element per row offset.
        /// </summary>
        private static int[] CircleHalfWidths(double radius)
        {
            int n = (int)Math.Floor(radius);
            var half = new int[2 * n + 1];
            for (int dy = -n; dy <= n; dy++)
                half[dy + n] = (int)Math.Floor(Math.Sqrt(radius * radius - dy * dy) + 1e-9);
            return half;
        }

        public Region DilationCircle(double radius)
        {
            var half = CircleHalfWidths(radius);
            int n = half.Length / 2;
            var runs = new List<Run>();
            foreach (var r in Runs)
                for (int dy = -n; dy <= n; dy++)
                    runs.Add(new Run(r.Row + dy, r.C1 - half[dy + n], r.C2 + half[dy + n]));
            return new Region(runs);
        }

        public Region ErosionCircle(double radius)
        {
            if (IsEmpty)
                return this;
            var half = CircleHalfWidths(radius);
            int n = half.Length / 2;
            int r0, c0, w, h;
            var mask = ToMask(n + 1, out r0, out c0, out w, out h);
            var result = new bool[w * h];
            for (int y = n; y < h - n; y++)
                for (int x = 0; x < w; x++)
                {
                    if (!mask[y * w + x])
                        continue;
                    bool inside = true;
                    for (int dy = -n; dy <= n && inside; dy++)
                        for (int dx = -half[dy + n]; dx <= half[dy + n]; dx++)
                        {
                            int xx = x + dx;
                            if (xx < 0 || xx >= w || !mask[(y + dy) * w + xx])
                            {
                                inside = false;
                                break;
                            }
                        }
                    result[y * w + x] = inside;
                }
            return FromMask(result, r0, c0, w, h);
        }

        /// <summary>
        /// Connected components, 8-neighbourhood.
        /// </summary>
        public List<Region> Connection()
        {
            // The neighbourhood is always 8 here; HALCON's connection follows the 'neighborhood'
            // system setting, which can also be 4.
            int n = Runs.Length;
            var parent = Enumerable.Range(0, n).ToArray();
            Func<int, int> find = i =>
            {
                while (parent[i] != i)
                    i = parent[i] = parent[parent[i]];
                return i;
            };
            int prevStart = 0, prevEnd = 0, rowStart = 0;
            for (int i = 0; i < n; i++)
            {
                if (i == 0 || Runs[i].Row != Runs[i - 1].Row)
                {
                    if (i > 0 && Runs[i].Row == Runs[i - 1].Row + 1)
                    {
                        prevStart = rowStart;
                        prevEnd = i;
                    }
                    else
                    {
                        prevStart = prevEnd = i;
                    }
                    rowStart = i;
                }
                for (int k = prevStart; k < prevEnd; k++)
                    if (Runs[k].C1 <= Runs[i].C2 + 1 && Runs[i].C1 <= Runs[k].C2 + 1)
                        parent[find(k)] = find(i);
            }
            return Enumerable.Range(0, n).GroupBy(find).OrderBy(g => g.Min())
                .Select(g => new Region(g.Select(i => Runs[i]))).ToList();
        }

        /// <summary>
        /// Fills the holes: background parts that do not reach the bounding box border.
        /// </summary>
        public Region FillUp()
        {
            if (IsEmpty)
                return this;
            int r0, c0, w, h;
            var mask = ToMask(1, out r0, out c0, out w, out h);
            var outside = new bool[w * h];
            var stack = new Stack<int>();
            stack.Push(0);
            outside[0] = true;
            while (stack.Count > 0)
            {
                int p = stack.Pop(), x = p % w, y = p / w;
                foreach (var q in new[] { x > 0 ? p - 1 : -1, x < w - 1 ? p + 1 : -1, y > 0 ? p - w : -1, y < h - 1 ? p + w : -1 })
                    if (q >= 0 && !mask[q] && !outside[q])
                    {
                        outside[q] = true;
                        stack.Push(q);
                    }
            }
            for (int i = 0; i < mask.Length; i++)
                mask[i] = !outside[i];
            return FromMask(mask, r0, c0, w, h);
        }

        /// <summary>
        /// Pixels on the region's border (with a neighbour outside it).
        /// </summary>
        public Region Boundary()
        {
            if (IsEmpty)
                return this;
            int r0, c0, w, h;
            var mask = ToMask(1, out r0, out c0, out w, out h);
            var border = new bool[w * h];
            for (int y = 1; y < h - 1; y++)
                for (int x = 1; x < w - 1; x++)
                {
                    int p = y * w + x;
                    border[p] = mask[p] && !(mask[p - 1] && mask[p + 1] && mask[p - w] && mask[p + w]);
                }
            return FromMask(border, r0, c0, w, h);
        }

        public Region Clip(int width, int height)
        {
            return Intersection(Rectangle(0, 0, height - 1, width - 1));
        }
    }
}
