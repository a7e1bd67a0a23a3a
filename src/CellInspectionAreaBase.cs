/*
 * Detects dark defects inside a region of interest that follows the part's current pose.
 * Subclasses supply the ROI shape through GetRoi, which maps a ROI stored relative to the part
 * origin into image coordinates using the part's row, column and angle. DoInspection then
 * binarizes the reduced image, cleans the regions morphologically and filters them by area,
 * returning each remaining region as one defect. The public fields are the tuning parameters.
 * SetVisionPar copies them from another instance while keeping the receiver's name, and each
 * subclass's Clone copies both the parameters and the ROI geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HalconDotNet;
using System.Drawing;
namespace iCamera
{
    public class CellInspectionAreaBase
    {
        public bool IsDoDynThreshold;
        public double BinaryThresh;
        public double MeanSigma;
        public double DynThreshold;//动态二值化阈值，越小说明二值化出来的结果越完整
        public double MinArea;//最小面积阈值
        public double ClosingCircle;//闭圆运算半径
        public double OpeningCircle;
        public string InspectionName;
        public CellInspectionAreaBase()
        {
            IsDoDynThreshold = true;
            BinaryThresh = 128;
            MeanSigma = 9;
            DynThreshold = 15;
            MinArea = 10;
            ClosingCircle = 3.5;
            OpeningCircle = 1.5;
            InspectionName = "未定义检测";
        }
        /// <summary>
        /// Copies every tuning field, including the name; SetBasePar reads its values from this
        /// copy rather than from the source directly.
        /// </summary>
        private CellInspectionAreaBase ClonePar()
        {
            CellInspectionAreaBase cell = new CellInspectionAreaBase();
            cell.BinaryThresh = BinaryThresh;
            cell.IsDoDynThreshold = IsDoDynThreshold;
            cell.MeanSigma = MeanSigma;
            cell.DynThreshold = DynThreshold;
            cell.MinArea = MinArea;
            cell.ClosingCircle = ClosingCircle;
            cell.OpeningCircle = OpeningCircle;
            cell.InspectionName = InspectionName;
            return cell;
        }
        protected void SetBasePar(CellInspectionAreaBase InspectionPar)
        {
            CellInspectionAreaBase sP = InspectionPar.ClonePar();
            BinaryThresh = sP.BinaryThresh;
            IsDoDynThreshold = sP.IsDoDynThreshold;
            MeanSigma = sP.MeanSigma;
            DynThreshold = sP.DynThreshold;
            MinArea = sP.MinArea;
            ClosingCircle = sP.ClosingCircle;
            OpeningCircle = sP.OpeningCircle;
            InspectionName = sP.InspectionName;
        }
        public void SetVisionPar(CellInspectionAreaBase InspectionPar)
        {
            // The name is saved and restored because SetBasePar overwrites InspectionName with the
            // source's name.
            string name = InspectionName;
            SetBasePar(InspectionPar);
            InspectionName = name;
        }
        /// <summary>
        /// 给出工件在当前位置下的ROI区域
        /// </summary>
        /// <param name="currentRow"></param>
        /// <param name="currentCol"></param>
        /// <param name="currentAngle"></param>
        /// <param name="Roi"></param>
        virtual internal void GetRoi(double currentRow, double currentCol, double currentAngle, out HObject Roi)
        {
            Roi = null;
        }
        /// <summary>
        /// Returns the top-left corner of the ROI's axis-aligned bounding box, truncated to whole
        /// pixels, with x as the column and y as the row. The ROI comes from a subclass's GetRoi
        /// override.
        /// </summary>
        internal Point RoiLeftUpPt(double currentRow, double currentCol, double currentAngle)
        {
            HObject Roi;
            GetRoi(currentRow, currentCol, currentAngle, out Roi);
            HTuple R1, R2, C1, C2;
            HOperatorSet.SmallestRectangle1(Roi, out R1, out C1, out R2, out C2);
            int ix = (int)Math.Min(C1.D, C2.D);
            int iy = (int)Math.Min(R1.D, R2.D);
            return new Point(ix, iy);
        }
        /// <summary>
        /// 基础检测方法
        /// </summary>
        /// <param name="currentRow">工件的位置</param>
        /// <param name="currentCol"></param>
        /// <param name="currentAngle"></param>
        /// <param name="img">图像</param>
        /// <param name="roi">ROI区域</param>
        /// <param name="Defects">缺陷区域，用辅助信息显示是否OK</param>
        internal void DoInspection(double currentRow, double currentCol, double currentAngle, HObject img, out HObject roi, out List<HObject> Defects)
        {
            //先获取ROI区域
            GetRoi(currentRow, currentCol, currentAngle, out roi);
            //初始化缺陷列表
            Defects = new List<HObject>();
            HObject objReduced, GrayFeature;
            // Restricting the domain keeps thresholding inside the ROI, while region coordinates
            // stay in full-image pixels.
            HOperatorSet.ReduceDomain(img, roi, out objReduced);
            HObject ThresholdRlt;
            //动态二值化
            if (IsDoDynThreshold)
            {
                // The mean filter size is clamped to 2..64: 9 stays 9, 100 becomes 64 and 1
                // becomes 2.
                double s = MeanSigma;
                if (s >= 64)
                    s = 64;
                if (s <= 2)
                    s = 2;
                HOperatorSet.MeanImage(objReduced, out GrayFeature, s, s);
                // With "dark", a pixel is kept when its gray value is at most the local mean minus
                // DynThreshold: with the default 15, a pixel of 100 beside a mean of 120 is kept,
                // since 100 <= 105.
                HOperatorSet.DynThreshold(objReduced, GrayFeature, out ThresholdRlt, DynThreshold, "dark");
            }
            //固定阈值二值化
            else
                HOperatorSet.Threshold(objReduced, out ThresholdRlt, 0, BinaryThresh);
            // The fixed-threshold branch keeps gray values 0..BinaryThresh. Connection splits the
            // result into separate regions, so each blob is cleaned, filtered and reported on its
            // own.
            HOperatorSet.Connection(ThresholdRlt, out ThresholdRlt);
            //形态学闭运算
            if (ClosingCircle >= 1.5)
                HOperatorSet.ClosingCircle(ThresholdRlt, out ThresholdRlt, ClosingCircle);
            //形态学开运算
            if (OpeningCircle >= 1.5)
                HOperatorSet.OpeningCircle(ThresholdRlt, out ThresholdRlt, OpeningCircle);
            // Closing (default radius 3.5) bridges small gaps and opening (default 1.5) removes
            // thin spurs; a radius below 1.5 skips that step. FillUp fills holes, so the area test
            // counts each whole blob.
            HOperatorSet.FillUp(ThresholdRlt, out ThresholdRlt);
            //面积筛选
            HOperatorSet.SelectShape(ThresholdRlt, out ThresholdRlt, "area", "and", MinArea, "max");
            HTuple DefectCount;
            // By this point SelectShape has dropped regions smaller than MinArea; there is no
            // upper area limit.
            HOperatorSet.CountObj(ThresholdRlt, out DefectCount);
            if (DefectCount > 0)
            {
                for (int n = 0; n <= DefectCount - 1; n++)
                {
                    HObject Defect;
                    // HALCON object indices start at 1, so loop index n selects object n + 1.
                    // Three regions give three Defects entries, and none gives an empty list.
                    HOperatorSet.SelectObj(ThresholdRlt, out Defect, n + 1);
                    Defects.Add(Defect);
                }
            }
        }
        /// <summary>
        /// The base returns null; each subclass returns a copy of its own type.
        /// </summary>
        public virtual CellInspectionAreaBase Clone()
        {
            return null;
        }
    }
    /// <summary>
    /// ROI is a circle whose center is stored relative to the part origin.
    /// </summary>
    public class CellInspectionParCircleRoi:CellInspectionAreaBase
    {
        public iCircle Circle;
        public CellInspectionParCircleRoi():base()
        {
            // Default circle: radius 16 centered on the part origin.
            Circle = new iCircle();
            Circle.iRow = 0;
            Circle.iCol = 0;
            Circle.iRadius = 16;
            InspectionName = "未定义圆区域";
        }
        internal override void GetRoi(double currentRow, double currentCol, double currentAngle, out HObject roi)
        {
            //构造仿射变换矩阵
            HTuple homography;
            // The matrix rotates by the part angle about the origin and then translates to the
            // part position; the stored center is mapped through it. With angle 0, a center offset
            // of (5, 10) and a part at (100, 200) gives (105, 210).
            HOperatorSet.HomMat2dIdentity(out homography);
            //旋转变换
            HOperatorSet.HomMat2dRotate(homography, currentAngle / 180 * Math.PI, 0, 0, out homography);
            HOperatorSet.HomMat2dTranslate(homography, currentRow, currentCol, out homography);
            //仿射变换
            HTuple x, y;
            HOperatorSet.AffineTransPoint2d(homography, this.Circle.iRow, this.Circle.iCol, out x, out y);
            //roi位置,可能会超区域
            HOperatorSet.GenCircle(out roi, x, y, this.Circle.iRadius);
        }
        public override CellInspectionAreaBase Clone()
        {
            CellInspectionParCircleRoi Par = new CellInspectionParCircleRoi();
            Par.SetBasePar(this);
            Par.Circle = this.Circle;
            return Par;
        }
    }
    /// <summary>
    /// ROI is a rotated rectangle whose center and angle are stored relative to the part.
    /// </summary>
    public class CellInspectionParRec2Roi : CellInspectionAreaBase
    {
        public iRectangle2 Rec2;
        public CellInspectionParRec2Roi()
            : base()
        {
            Rec2 = new iRectangle2();
            Rec2.iRow = 0;
            Rec2.iCol = 0;
            // GenRectangle2 treats width and height as half-lengths, so the default rectangle is
            // 128 by 64 pixels.
            Rec2.iWidth = 64;
            Rec2.iHeight = 32;
            Rec2.Angle = 0;
            InspectionName = "未定义矩形区域";
        }
        internal override void GetRoi(double currentRow, double currentCol, double currentAngle, out HObject roi)
        {
            //构造仿射变换矩阵
            HTuple homography;
            HOperatorSet.HomMat2dIdentity(out homography);
            //旋转变换
            HOperatorSet.HomMat2dRotate(homography, currentAngle / 180 * Math.PI, 0, 0, out homography);
            HOperatorSet.HomMat2dTranslate(homography, currentRow, currentCol, out homography);
            //仿射变换
            HTuple T1, T2;
            // The center is mapped with the same rotate-then-translate transform as the circle
            // ROI.
            HOperatorSet.AffineTransPoint2d(homography, this.Rec2.iRow, this.Rec2.iCol, out T1,out T2);
            //roi位置,可能会超区域
            HOperatorSet.GenRectangle2(out roi, T1, T2,(Rec2.Angle + currentAngle) / 180 * Math.PI, Rec2.iWidth, Rec2.iHeight);
        }
        public override CellInspectionAreaBase Clone()
        {
            CellInspectionParRec2Roi Par = new CellInspectionParRec2Roi();
            Par.SetBasePar(this);
            // iRectangle2 is a struct, so this assignment copies the rectangle rather than sharing
            // it.
            Par.Rec2 = this.Rec2;
            return Par;
        }
    }
}
