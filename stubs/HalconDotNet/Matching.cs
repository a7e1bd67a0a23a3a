// Part of the HalconDotNet stand-in: shape and NCC matching with rotation, searched coarse to
// fine over an image pyramid. The shape model compares gradient directions at the template's
// edge points ("use_polarity"); the NCC model correlates normalised gray values. A model's
// origin is the centre of its template region.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HalconDotNet
{
    internal class ModelLevel
    {
        public double[] Dy, Dx, Gy, Gx, T;
        public double AngleStep, Radius;
    }

    internal class MatchModel
    {
        private const string FileTag = "HalconDotNet stand-in model 1";
        public bool IsShape;
        public double AngleStart, AngleExtent, Contrast;
        public int RequestedLevels, W, H;
        public byte[] Data;
        public bool[] Mask;
        public double OriginRow, OriginCol;
        public List<ModelLevel> Levels;

        public static MatchModel Create(Image template, bool isShape, HTuple numLevels, double angleStart, double angleExtent, HTuple contrast)
        {
            var domain = template.Domain.Clip(template.Width, template.Height);
            if (domain.Area < 9)
                throw new HOperatorException("create model: template region too small");
            int r1, c1, r2, c2;
            domain.Bounds(out r1, out c1, out r2, out c2);
            var m = new MatchModel { IsShape = isShape, AngleStart = angleStart, AngleExtent = angleExtent };
            m.RequestedLevels = numLevels.IsString(0) ? 0 : numLevels.I;
            m.Contrast = contrast == null || contrast.IsString(0) ? 0 : contrast.D;
            m.W = c2 - c1 + 1;
            m.H = r2 - r1 + 1;
            m.Data = new byte[m.W * m.H];
            m.Mask = new bool[m.W * m.H];
            for (int r = 0; r < m.H; r++)
                for (int c = 0; c < m.W; c++)
                {
                    m.Data[r * m.W + c] = template[r + r1, c + c1];
                    m.Mask[r * m.W + c] = domain.Contains(r + r1, c + c1);
                }
            double orow, ocol;
            domain.Center(out orow, out ocol);
            m.OriginRow = orow - r1;
            m.OriginCol = ocol - c1;
            m.Build();
            return m;
        }

        private static double[] Downsample(double[] img, int w, int h, out int w2, out int h2)
        {
            w2 = w / 2;
            h2 = h / 2;
            var result = new double[w2 * h2];
            for (int r = 0; r < h2; r++)
                for (int c = 0; c < w2; c++)
                    result[r * w2 + c] = (img[2 * r * w + 2 * c] + img[2 * r * w + 2 * c + 1] + img[(2 * r + 1) * w + 2 * c] + img[(2 * r + 1) * w + 2 * c + 1]) / 4;
            return result;
        }

        /// <summary>
        /// Sobel derivatives scaled to gray values per pixel; zero at the border.
        /// </summary>
        private static void Gradient(double[] img, int w, int h, out double[] gy, out double[] gx)
        {
            gy = new double[w * h];
            gx = new double[w * h];
            for (int r = 1; r < h - 1; r++)
                for (int c = 1; c < w - 1; c++)
                {
                    int p = r * w + c;
                    gx[p] = (img[p - w + 1] + 2 * img[p + 1] + img[p + w + 1] - img[p - w - 1] - 2 * img[p - 1] - img[p + w - 1]) / 8;
                    gy[p] = (img[p + w - 1] + 2 * img[p + w] + img[p + w + 1] - img[p - w - 1] - 2 * img[p - w] - img[p - w + 1]) / 8;
                }
        }

        private void Build()
        {
            int maxLevels = RequestedLevels > 0 ? RequestedLevels : 6;
            double[] img = Data.Select(b => (double)b).ToArray();
            double[] mask = Mask.Select(b => b ? 1.0 : 0.0).ToArray();
            int w = W, h = H;
            Levels = new List<ModelLevel>();
            for (int level = 0; level < maxLevels; level++)
            {
                if (level > 0)
                {
                    int w2, h2;
                    if (Math.Min(w / 2, h / 2) < (RequestedLevels > 0 ? 2 : 8))
                        break;
                    img = Downsample(img, w, h, out w2, out h2);
                    mask = Downsample(mask, w, h, out w2, out h2);
                    w = w2;
                    h = h2;
                }
                var lv = BuildLevel(img, mask, w, h, 1 << level);
                if (lv.Dy.Length < 8 && level > 0)
                    break;
                Levels.Add(lv);
            }
        }

        private ModelLevel BuildLevel(double[] img, double[] mask, int w, int h, int scale)
        {
            double or = (OriginRow + 0.5) / scale - 0.5, oc = (OriginCol + 0.5) / scale - 0.5;
            Func<int, bool> inside = p => mask[p] > 0.999;
            var pts = new List<int>();
            double[] gy = null, gx = null;
            if (IsShape)
            {
                Gradient(img, w, h, out gy, out gx);
                var mag = new double[w * h];
                for (int r = 1; r < h - 1; r++)
                    for (int c = 1; c < w - 1; c++)
                    {
                        int p = r * w + c;
                        bool full = true;
                        for (int dr = -1; dr <= 1; dr++)
                            for (int dc = -1; dc <= 1; dc++)
                                full &= inside(p + dr * w + dc);
                        if (full)
                            mag[p] = Math.Sqrt(gy[p] * gy[p] + gx[p] * gx[p]);
                    }
                double thr = Contrast > 0 ? Contrast / 2 : Math.Max(3, 0.3 * mag.Max());
                pts = Enumerable.Range(0, w * h).Where(p => mag[p] >= thr).ToList();
                for (int p = 0; p < gy.Length; p++)
                    if (mag[p] > 0)
                    {
                        gy[p] /= mag[p];
                        gx[p] /= mag[p];
                    }
            }
            else
            {
                pts = Enumerable.Range(0, w * h).Where(inside).ToList();
            }
            int stride = Math.Max(1, pts.Count / (IsShape ? 600 : 3000));
            pts = pts.Where((p, i) => i % stride == 0).ToList();
            var lv = new ModelLevel
            {
                Dy = pts.Select(p => p / w - or).ToArray(),
                Dx = pts.Select(p => p % w - oc).ToArray()
            };
            if (IsShape)
            {
                lv.Gy = pts.Select(p => gy[p]).ToArray();
                lv.Gx = pts.Select(p => gx[p]).ToArray();
            }
            else
            {
                var t = pts.Select(p => img[p]).ToArray();
                double mean = t.Length > 0 ? t.Average() : 0;
                double norm = Math.Sqrt(t.Sum(v => (v - mean) * (v - mean)));
                lv.T = t.Select(v => norm > 1e-9 ? (v - mean) / norm : 0).ToArray();
            }
            lv.Radius = Math.Max(1, lv.Dy.Select((d, i) => Math.Sqrt(d * d + lv.Dx[i] * lv.Dx[i])).DefaultIfEmpty(1).Max());
            lv.AngleStep = Math.Atan(1.0 / lv.Radius);
            return lv;
        }

        /// <summary>
        /// The file uses this code's own layout, marked by FileTag, and reading it rebuilds the
        /// pyramid from the stored template pixels. HALCON model files cannot be read here, and
        /// files written here are not HALCON model files.
        /// </summary>
        public void Write(string path)
        {
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(FileTag);
                w.Write(IsShape);
                w.Write(AngleStart);
                w.Write(AngleExtent);
                w.Write(Contrast);
                w.Write(RequestedLevels);
                w.Write(W);
                w.Write(H);
                w.Write(OriginRow);
                w.Write(OriginCol);
                w.Write(Data);
                w.Write(Mask.Select(b => b ? (byte)1 : (byte)0).ToArray());
            }
        }

        public static MatchModel Read(string path, bool isShape)
        {
            if (!File.Exists(path))
                throw new HOperatorException("read model: file not found " + path);
            using (var r = new BinaryReader(File.OpenRead(path)))
            {
                if (r.ReadString() != FileTag || r.ReadBoolean() != isShape)
                    throw new HOperatorException("read model: wrong file type " + path);
                var m = new MatchModel { IsShape = isShape, AngleStart = r.ReadDouble(), AngleExtent = r.ReadDouble(), Contrast = r.ReadDouble() };
                m.RequestedLevels = r.ReadInt32();
                m.W = r.ReadInt32();
                m.H = r.ReadInt32();
                m.OriginRow = r.ReadDouble();
                m.OriginCol = r.ReadDouble();
                m.Data = r.ReadBytes(m.W * m.H);
                m.Mask = r.ReadBytes(m.W * m.H).Select(b => b != 0).ToArray();
                m.Build();
                return m;
            }
        }

        private class Level
        {
            public int W, H;
            public double[] Img, Gy, Gx;
        }

        private struct Candidate
        {
            public double Score, Angle;
            public int Row, Col;
        }

        /// <summary>
        /// Rotated offsets (rounded) and directions of a level's points.
        /// </summary>
        private static void Rotate(ModelLevel lv, double angle, out int[] dy, out int[] dx, out double[] gy, out double[] gx)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            int n = lv.Dy.Length;
            dy = new int[n];
            dx = new int[n];
            gy = new double[n];
            gx = new double[n];
            for (int i = 0; i < n; i++)
            {
                dy[i] = (int)Math.Round(c * lv.Dy[i] - s * lv.Dx[i]);
                dx[i] = (int)Math.Round(s * lv.Dy[i] + c * lv.Dx[i]);
                if (lv.Gy != null)
                {
                    gy[i] = c * lv.Gy[i] - s * lv.Gx[i];
                    gx[i] = s * lv.Gy[i] + c * lv.Gx[i];
                }
            }
        }

        private double Score(ModelLevel lv, Level img, int row, int col, int[] dy, int[] dx, double[] gy, double[] gx)
        {
            int n = dy.Length;
            if (n == 0)
                return 0;
            if (IsShape)
            {
                double sum = 0;
                for (int i = 0; i < n; i++)
                {
                    int r = row + dy[i], c = col + dx[i];
                    if (r < 0 || c < 0 || r >= img.H || c >= img.W)
                        continue;
                    int p = r * img.W + c;
                    sum += gy[i] * img.Gy[p] + gx[i] * img.Gx[p];
                }
                return sum / n;
            }
            double st = 0, sv = 0, svv = 0;
            for (int i = 0; i < n; i++)
            {
                int r = Math.Min(Math.Max(row + dy[i], 0), img.H - 1), c = Math.Min(Math.Max(col + dx[i], 0), img.W - 1);
                double v = img.Img[r * img.W + c];
                st += lv.T[i] * v;
                sv += v;
                svv += v * v;
            }
            double var = svv - sv * sv / n;
            return var <= 1e-9 ? 0 : st / Math.Sqrt(var);
        }

        private double Score(int level, Level img, int row, int col, double angle)
        {
            int[] dy, dx;
            double[] gy, gx;
            Rotate(Levels[level], angle, out dy, out dx, out gy, out gx);
            return Score(Levels[level], img, row, col, dy, dx, gy, gx);
        }

        /// <summary>
        /// Matches whose origin lies in the image's domain, best first, at most numMatches.
        /// Returns row, column, angle and score per match.
        /// </summary>
        public List<double[]> Find(Image image, double angleStart, double angleExtent, double minScore, int numMatches)
        {
            var found = new List<double[]>();
            var domain = image.Domain.Clip(image.Width, image.Height);
            if (domain.IsEmpty)
                return found;
            int top = Levels.Count - 1, s = 1 << top;
            int r1, c1, r2, c2;
            domain.Bounds(out r1, out c1, out r2, out c2);
            double radius = Levels[0].Radius;
            int margin = (int)Math.Ceiling(radius) + 2 * s + 2;
            int R0 = Math.Max(0, r1 - margin), C0 = Math.Max(0, c1 - margin);
            int Hc = Math.Min(image.Height, r2 + margin + 1) - R0, Wc = Math.Min(image.Width, c2 + margin + 1) - C0;
            var levels = new Level[Levels.Count];
            var crop = new double[Wc * Hc];
            for (int r = 0; r < Hc; r++)
                for (int c = 0; c < Wc; c++)
                    crop[r * Wc + c] = image[r + R0, c + C0];
            levels[0] = new Level { W = Wc, H = Hc, Img = crop };
            for (int l = 1; l <= top; l++)
            {
                int w2, h2;
                var d = Downsample(levels[l - 1].Img, levels[l - 1].W, levels[l - 1].H, out w2, out h2);
                levels[l] = new Level { W = w2, H = h2, Img = d };
            }
            if (IsShape)
                foreach (var lv in levels)
                {
                    Gradient(lv.Img, lv.W, lv.H, out lv.Gy, out lv.Gx);
                    for (int p = 0; p < lv.Img.Length; p++)
                    {
                        double m = Math.Sqrt(lv.Gy[p] * lv.Gy[p] + lv.Gx[p] * lv.Gx[p]);
                        lv.Gy[p] = m > 1 ? lv.Gy[p] / m : 0;
                        lv.Gx[p] = m > 1 ? lv.Gx[p] / m : 0;
                    }
                }
            // Exhaustive search on the top level over the domain's positions and all angles.
            var tl = levels[top];
            var positions = new HashSet<int>();
            foreach (var run in domain.Runs)
                for (int c = run.C1; c <= run.C2; c++)
                {
                    int rr = (int)Math.Round((run.Row - R0 + 0.5) / s - 0.5), cc = (int)Math.Round((c - C0 + 0.5) / s - 0.5);
                    if (rr >= 0 && cc >= 0 && rr < tl.H && cc < tl.W)
                        positions.Add(rr * tl.W + cc);
                }
            double coarse = minScore * 0.6;
            var cands = new List<Candidate>();
            double step = Levels[top].AngleStep;
            int nAngles = Math.Max(1, (int)Math.Ceiling(angleExtent / step) + 1);
            for (int a = 0; a < nAngles; a++)
            {
                double angle = nAngles == 1 ? angleStart : angleStart + angleExtent * a / (nAngles - 1);
                int[] dy, dx;
                double[] gy, gx;
                Rotate(Levels[top], angle, out dy, out dx, out gy, out gx);
                foreach (int p in positions)
                {
                    double sc = Score(Levels[top], tl, p / tl.W, p % tl.W, dy, dx, gy, gx);
                    if (sc >= coarse)
                        cands.Add(new Candidate { Score = sc, Row = p / tl.W, Col = p % tl.W, Angle = angle });
                }
            }
            // Best candidates, apart from each other by a quarter of the model's size.
            double apart = Math.Max(2, radius / s / 2);
            var kept = new List<Candidate>();
            foreach (var cd in cands.OrderByDescending(x => x.Score))
            {
                if (kept.Any(k => Math.Abs(k.Row - cd.Row) < apart && Math.Abs(k.Col - cd.Col) < apart))
                    continue;
                kept.Add(cd);
                if (kept.Count >= 2 * numMatches + 4)
                    break;
            }
            // Refinement level by level, then in fine angle steps with sub-pixel interpolation.
            foreach (var start in kept)
            {
                var cd = start;
                for (int l = top - 1; l >= -1; l--)
                {
                    int lev = Math.Max(l, 0);
                    double span = Levels[Math.Min(lev + 1, top)].AngleStep;
                    double fine = l >= 0 ? Levels[lev].AngleStep : Math.Min(Levels[0].AngleStep, 0.2 * Math.PI / 180);
                    int rc = l >= 0 ? cd.Row * 2 : cd.Row, cc = l >= 0 ? cd.Col * 2 : cd.Col, win = l >= 0 ? 2 : 1;
                    var best = new Candidate { Score = double.MinValue };
                    for (double angle = cd.Angle - span; angle <= cd.Angle + span + 1e-9; angle += fine)
                    {
                        if (angle < angleStart - 1e-9 || angle > angleStart + angleExtent + 1e-9)
                            continue;
                        int[] dy, dx;
                        double[] gy, gx;
                        Rotate(Levels[lev], angle, out dy, out dx, out gy, out gx);
                        for (int r = rc - win; r <= rc + win + (l >= 0 ? 1 : 0); r++)
                            for (int c = cc - win; c <= cc + win + (l >= 0 ? 1 : 0); c++)
                            {
                                double sc = Score(Levels[lev], levels[lev], r, c, dy, dx, gy, gx);
                                if (sc > best.Score)
                                    best = new Candidate { Score = sc, Row = r, Col = c, Angle = angle };
                            }
                    }
                    cd = best;
                    if (cd.Score < (l >= 0 ? coarse : minScore))
                        break;
                }
                if (cd.Score < minScore)
                    continue;
                Func<double, double, double, double> vertex = (m, z, p) =>
                {
                    double den = m - 2 * z + p;
                    return Math.Abs(den) < 1e-12 ? 0 : Math.Max(-0.5, Math.Min(0.5, (m - p) / (2 * den)));
                };
                double row = cd.Row + vertex(Score(0, levels[0], cd.Row - 1, cd.Col, cd.Angle), cd.Score, Score(0, levels[0], cd.Row + 1, cd.Col, cd.Angle)) + R0;
                double col = cd.Col + vertex(Score(0, levels[0], cd.Row, cd.Col - 1, cd.Angle), cd.Score, Score(0, levels[0], cd.Row, cd.Col + 1, cd.Angle)) + C0;
                if (!domain.Contains((int)Math.Round(row), (int)Math.Round(col)))
                    continue;
                if (found.Any(f => Math.Abs(f[0] - row) < apart * s && Math.Abs(f[1] - col) < apart * s))
                    continue;
                found.Add(new[] { row, col, cd.Angle, Math.Min(1, cd.Score) });
            }
            // A numMatches of 0 gives at most one match here, whereas HALCON returns every match
            // found when numMatches is 0.
            return found.OrderByDescending(f => f[3]).Take(Math.Max(1, numMatches)).ToList();
        }
    }

    public static partial class HOperatorSet
    {
        /// <summary>
        /// angleStep, optimization, metric and minContrast are ignored, whereas HALCON honours
        /// them. The model always compares signed gradient directions as under "use_polarity",
        /// while HALCON also offers "ignore_global_polarity" and "ignore_local_polarity". Only the
        /// first value of a contrast tuple is read, so HALCON's hysteresis pair and minimum
        /// component size have no effect.
        /// </summary>
        public static void CreateShapeModel(HObject template, HTuple numLevels, HTuple angleStart, HTuple angleExtent, HTuple angleStep, HTuple optimization, HTuple metric, HTuple contrast, HTuple minContrast, out HTuple modelID)
        {
            modelID = Handles.Add(MatchModel.Create(template.FirstImage(), true, numLevels, angleStart.D, angleExtent.D, contrast));
        }

        /// <summary>
        /// angleStep and metric are ignored, and the correlation keeps its sign, as HALCON does
        /// only for "use_polarity". HALCON's "ignore_global_polarity" would also accept a template
        /// with inverted contrast.
        /// </summary>
        public static void CreateNccModel(HObject template, HTuple numLevels, HTuple angleStart, HTuple angleExtent, HTuple angleStep, HTuple metric, out HTuple modelID)
        {
            modelID = Handles.Add(MatchModel.Create(template.FirstImage(), false, numLevels, angleStart.D, angleExtent.D, null));
        }

        private static void FindModel(HObject image, HTuple modelID, bool isShape, HTuple angleStart, HTuple angleExtent, HTuple minScore, HTuple numMatches, out HTuple row, out HTuple column, out HTuple angle, out HTuple score)
        {
            var model = Handles.Get<MatchModel>(modelID);
            if (model.IsShape != isShape)
                throw new HOperatorException("wrong model type");
            var found = model.Find(image.FirstImage(), angleStart.D, angleExtent.D, minScore.D, numMatches.I);
            row = found.Select(f => f[0]).ToArray();
            column = found.Select(f => f[1]).ToArray();
            angle = found.Select(f => f[2]).ToArray();
            score = found.Select(f => f[3]).ToArray();
        }

        /// <summary>
        /// maxOverlap, subPixel, numLevels and greediness are ignored, whereas HALCON honours them
        /// all. Here, sub-pixel interpolation always runs, and overlapping matches are instead
        /// dropped when they lie within half the model radius of a better one in both row and
        /// column.
        /// </summary>
        public static void FindShapeModel(HObject image, HTuple modelID, HTuple angleStart, HTuple angleExtent, HTuple minScore, HTuple numMatches, HTuple maxOverlap, HTuple subPixel, HTuple numLevels, HTuple greediness, out HTuple row, out HTuple column, out HTuple angle, out HTuple score)
        {
            FindModel(image, modelID, true, angleStart, angleExtent, minScore, numMatches, out row, out column, out angle, out score);
        }

        /// <summary>
        /// maxOverlap, subPixel and numLevels are ignored, whereas HALCON's find_ncc_model honours
        /// them. Matches are thinned and refined the same way as for shape models.
        /// </summary>
        public static void FindNccModel(HObject image, HTuple modelID, HTuple angleStart, HTuple angleExtent, HTuple minScore, HTuple numMatches, HTuple maxOverlap, HTuple subPixel, HTuple numLevels, out HTuple row, out HTuple column, out HTuple angle, out HTuple score)
        {
            FindModel(image, modelID, false, angleStart, angleExtent, minScore, numMatches, out row, out column, out angle, out score);
        }

        public static void WriteShapeModel(HTuple modelID, HTuple fileName)
        {
            Handles.Get<MatchModel>(modelID).Write(fileName.S);
        }

        public static void WriteNccModel(HTuple modelID, HTuple fileName)
        {
            Handles.Get<MatchModel>(modelID).Write(fileName.S);
        }

        public static void ReadShapeModel(HTuple fileName, out HTuple modelID)
        {
            modelID = Handles.Add(MatchModel.Read(fileName.S, true));
        }

        public static void ReadNccModel(HTuple fileName, out HTuple modelID)
        {
            modelID = Handles.Add(MatchModel.Read(fileName.S, false));
        }

        public static void ClearShapeModel(HTuple modelID)
        {
            Handles.Remove(modelID);
        }

        public static void ClearNccModel(HTuple modelID)
        {
            Handles.Remove(modelID);
        }
    }
}
