using System;
using System.Collections.Generic;
using System.Linq;
using HalconDotNet;
using Xunit;

namespace iCamera.Tests
{
    public class CellInspectionTests
    {
        private const double PoseRow = 100, PoseCol = 100, PoseAngle = 30;

        /// <summary>
        /// A point given relative to the part (row, column offsets at angle 0) placed at the pose.
        /// </summary>
        private static double[] AtPose(double dRow, double dCol)
        {
            double a = PoseAngle / 180 * Math.PI;
            return new[] { PoseRow + Math.Cos(a) * dRow - Math.Sin(a) * dCol, PoseCol + Math.Sin(a) * dRow + Math.Cos(a) * dCol };
        }

        private static HObject BoardWithBlobs()
        {
            // Bright board; dark blobs: a large one in the rectangle cell, a small one in it, and a
            // large one outside it that the circle cell holds.
            var blobs = new[] { Tuple.Create(AtPose(0, 20), 5.0), Tuple.Create(AtPose(0, 40), 3.0), Tuple.Create(AtPose(0, -30), 5.0) };
            var data = new byte[200 * 200];
            for (int r = 0; r < 200; r++)
                for (int c = 0; c < 200; c++)
                    data[r * 200 + c] = (byte)(blobs.Any(b => Math.Pow(r - b.Item1[0], 2) + Math.Pow(c - b.Item1[1], 2) <= b.Item2 * b.Item2) ? 40 : 180);
            return TestImages.ToHObject(data, 200, 200);
        }

        private static List<double> Areas(CellInspectionAreaBase cell, HObject img)
        {
            HObject roi;
            List<HObject> defects;
            cell.DoInspection(PoseRow, PoseCol, PoseAngle, img, out roi, out defects);
            return defects.Select(d =>
            {
                HTuple area, row, col;
                HOperatorSet.AreaCenter(d, out area, out row, out col);
                return area.D;
            }).ToList();
        }

        [Fact]
        public void DefectsInsideTheCellAtThePartPoseAreFoundByBothThresholdsAndShapes()
        {
            HObject img = BoardWithBlobs();
            var rec2 = new CellInspectionParRec2Roi { MinArea = 40 };
            rec2.Rec2 = new iRectangle2 { iRow = 0, iCol = 20, iWidth = 30, iHeight = 12, Angle = 0 };
            foreach (bool dynamic in new[] { true, false })
            {
                rec2.IsDoDynThreshold = dynamic;
                rec2.BinaryThresh = 100;
                var areas = Areas(rec2, img);
                Assert.Single(areas);
                Assert.InRange(areas[0], 70, 95);
            }
            var circle = new CellInspectionParCircleRoi { MinArea = 40 };
            circle.Circle = new iCircle { iRow = 0, iCol = -30, iRadius = 12 };
            Assert.InRange(Areas(circle, img).Single(), 70, 95);
            // The circle's bounding box starts at its centre less the radius.
            var centre = AtPose(0, -30);
            var corner = circle.RoiLeftUpPt(PoseRow, PoseCol, PoseAngle);
            Assert.InRange(corner.X, centre[1] - 13, centre[1] - 11);
            Assert.InRange(corner.Y, centre[0] - 13, centre[0] - 11);
        }
    }
}
