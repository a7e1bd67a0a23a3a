// Part of the HalconDotNet stand-in: 1D edge measuring along a rotated rectangle's main axis.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    internal class MeasureRect
    {
        public double Row, Col, Phi, Length1, Length2;
        public bool Nearest;
    }

    public static partial class HOperatorSet
    {
        /// <summary>
        /// The width and height arguments are ignored in this stub, while HALCON takes them as the
        /// size of the images the measure will be applied to. Only "nearest_neighbor" selects
        /// nearest sampling here; any other interpolation value, including HALCON's "bicubic",
        /// falls back to bilinear sampling.
        /// </summary>
        public static void GenMeasureRectangle2(HTuple row, HTuple column, HTuple phi, HTuple length1, HTuple length2, HTuple width, HTuple height, HTuple interpolation, out HTuple measureHandle)
        {
            measureHandle = Handles.Add(new MeasureRect { Row = row.D, Col = column.D, Phi = phi.D, Length1 = length1.D, Length2 = length2.D, Nearest = interpolation.S == "nearest_neighbor" });
        }

        public static void CloseMeasure(HTuple measureHandle)
        {
            Handles.Remove(measureHandle);
        }

        /// <summary>
        /// The gray profile along the main axis (from -Length1 to +Length1 at phi), averaged across
        /// Length2 and smoothed with a Gaussian of sigma; edges are where the derivative's magnitude
        /// has a local maximum of at least threshold.
        /// </summary>
        public static void MeasurePos(HObject image, HTuple measureHandle, HTuple sigma, HTuple threshold, HTuple transition, HTuple select, out HTuple rowEdge, out HTuple columnEdge, out HTuple amplitude, out HTuple distance)
        {
            var m = Handles.Get<MeasureRect>(measureHandle);
            var img = image.FirstImage();
            double ar = -Math.Sin(m.Phi), ac = Math.Cos(m.Phi), br = ac, bc = -ar;
            int n = (int)Math.Floor(m.Length1) * 2 + 1, k = (int)Math.Floor(m.Length2);
            double t0 = -(n - 1) / 2.0;
            var profile = new double[n];
            for (int i = 0; i < n; i++)
            {
                double sum = 0;
                int count = 0;
                for (int j = -k; j <= k; j++)
                {
                    double r = m.Row + (t0 + i) * ar + j * br, c = m.Col + (t0 + i) * ac + j * bc;
                    double v = m.Nearest ? NearestGray(img, r, c) : img.Bilinear(r, c);
                    if (v < 0)
                        continue;
                    sum += v;
                    count++;
                }
                profile[i] = count > 0 ? sum / count : 0;
            }
            // Derivative of the Gaussian-smoothed profile, the profile mirrored at its ends.
            double s = Math.Max(0.4, sigma.D);
            int half = (int)Math.Ceiling(4 * s);
            var deriv = new double[n];
            for (int i = 0; i < n; i++)
            {
                double d = 0;
                for (int x = -half; x <= half; x++)
                {
                    int idx = i - x;
                    while (idx < 0 || idx >= n)
                        idx = idx < 0 ? -idx : 2 * (n - 1) - idx;
                    d += profile[n == 1 ? 0 : idx] * x / (s * s * s * Math.Sqrt(2 * Math.PI)) * Math.Exp(-x * x / (2 * s * s));
                }
                deriv[i] = d;
            }
            string trans = transition.S;
            var edges = new List<double[]>();
            for (int i = 1; i < n - 1; i++)
            {
                double a = Math.Abs(deriv[i]);
                if (a < threshold.D || a < Math.Abs(deriv[i - 1]) || a <= Math.Abs(deriv[i + 1]))
                    continue;
                if ((trans == "positive" && deriv[i] < 0) || (trans == "negative" && deriv[i] > 0))
                    continue;
                double den = Math.Abs(deriv[i - 1]) - 2 * a + Math.Abs(deriv[i + 1]);
                double off = Math.Abs(den) < 1e-12 ? 0 : (Math.Abs(deriv[i - 1]) - Math.Abs(deriv[i + 1])) / (2 * den);
                double t = t0 + i + off;
                edges.Add(new[] { m.Row + t * ar, m.Col + t * ac, deriv[i] });
            }
            // A transition or select value other than the ones tested here acts as "all" in this
            // stub, whereas HALCON rejects unknown parameter values with an error.
            string sel = select.S;
            if (sel == "first" && edges.Count > 1)
                edges = edges.Take(1).ToList();
            else if (sel == "last" && edges.Count > 1)
                edges = edges.Skip(edges.Count - 1).ToList();
            rowEdge = edges.Select(e => e[0]).ToArray();
            columnEdge = edges.Select(e => e[1]).ToArray();
            amplitude = edges.Select(e => e[2]).ToArray();
            distance = edges.Skip(1).Select((e, i) => Math.Sqrt(Math.Pow(e[0] - edges[i][0], 2) + Math.Pow(e[1] - edges[i][1], 2))).ToArray();
        }

        private static double NearestGray(Image img, double row, double col)
        {
            int r = (int)Math.Round(row), c = (int)Math.Round(col);
            return r < 0 || c < 0 || r >= img.Height || c >= img.Width ? -1 : img[r, c];
        }
    }
}
