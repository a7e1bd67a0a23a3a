/*
 * Finds the two outermost edges along a rectangle that is stored relative to the part origin and
 * moved to the part's current pose. GenRec2 returns the moved rectangle and its center. Measure
 * builds a HALCON measure handle over the same rectangle, collects every edge along it and returns
 * the first and last edge after sorting by row or column. The handle is created and closed within
 * each Measure call, so no measurement state is kept between calls.
 */
using System;
using System.Linq;
using HalconDotNet;
namespace iCamera
{
    /// <summary>
    /// 通过矩形寻找点对的提取参数
    /// </summary>
    public struct MeasureMinMaxPar
    {
        public double measureMinWidth;         //测量边界宽度
        public double Sigma;         //检测边界高斯核大小
        public bool XDirection;      //最大投影方向
        public double OrgLength;      //测量工件的参考长度
        public double MaxOffSet;      //最大的偏移矩离
        /// <summary>
        /// Defaults shared by both MeasureRec2MinMax constructors.
        /// </summary>
        public MeasureMinMaxPar(bool IsInitial=true)//初始化
        {
            measureMinWidth = 5;
            Sigma = 5;
            XDirection = false;
            OrgLength = 64;
            MaxOffSet = 10;
        }
    }
    /// <summary>
    /// 通过矩形寻找点对的类
    /// </summary>
    public class MeasureRec2MinMax
    {
        //寻找区域
        public iRectangle2 Rec2;
        //搜索的参数
        public MeasureMinMaxPar MeasurePar;
        public string Name = "";//矩形检测的名称，它决定了该矩形寻找点对的意义
        public MeasureRec2MinMax()
        {
            Rec2 = new iRectangle2(true);
            MeasurePar = new MeasureMinMaxPar(true);
        }
        public MeasureRec2MinMax(string Name)
        {
            this.Name = Name;
            Rec2 = new iRectangle2(true);
            MeasurePar = new MeasureMinMaxPar(true);
        }
        /// <summary>
        /// Moves the stored rectangle to the part pose with the same rotate-then-translate
        /// transform as the inspection ROIs. It also returns the new center; angles are in degrees.
        /// </summary>
        public void GenRec2(double row, double col, double angle, out HObject rec2,out iPt currentCenterPt)
        {
            HTuple homography;
            HTuple RotateAngle = angle / 180 * Math.PI;
            //现将齐次矩阵归一化为单位阵
            HOperatorSet.HomMat2dIdentity(out homography);
            //旋转变换
            HOperatorSet.HomMat2dRotate(homography, RotateAngle, 0, 0, out homography);
            HOperatorSet.HomMat2dTranslate(homography, row, col, out homography);
            //仿真换矩阵构造2
            HTuple T1, T2;
            HOperatorSet.AffineTransPoint2d(homography, this.Rec2.iRow, this.Rec2.iCol, out T1, out T2);
            HTuple angle1 = (Rec2.Angle + angle) / 180 * Math.PI;
            //roi位置,可能会超区域
            HOperatorSet.GenRectangle2(out rec2, T1, T2, angle1, Rec2.iWidth, Rec2.iHeight);
            currentCenterPt=new iPt(T1.D,T2.D);
        }
        private void GenMeasureHandle(double row,double col,double angle,int iWidth,int iHeight,out HTuple MeasureHandle)
        {
            // The image size is clamped to 1..1024 in each direction before it is passed to the
            // measure handle.
            iWidth=System.Math.Min(iWidth,1024);
            iHeight=System.Math.Min(iHeight,1024);
            if(iWidth<=0)
                iWidth=1;
            if(iHeight<=0)
                iHeight=1;
            HTuple homography;
            HTuple RotateAngle = angle / 180 * Math.PI;
            //现将齐次矩阵归一化为单位阵
            HOperatorSet.HomMat2dIdentity(out homography);
            //旋转变换
            HOperatorSet.HomMat2dRotate(homography, RotateAngle, 0, 0, out homography);
            HOperatorSet.HomMat2dTranslate(homography, row, col, out homography);
            //仿真换矩阵构造2
            HTuple T1, T2;
            HOperatorSet.AffineTransPoint2d(homography, this.Rec2.iRow, this.Rec2.iCol, out T1, out T2);
            HTuple angle1 = (Rec2.Angle + angle) / 180 * Math.PI;
            //roi位置,可能会超区域
            HOperatorSet.GenMeasureRectangle2(T1, T2, angle1, Math.Max(Rec2.iWidth, 1), Math.Max(Rec2.iHeight, 1), iWidth, iHeight, "nearest_neighbor", out MeasureHandle);
        }
        public bool Measure(double row, double col, double angle, HObject img, out iPt[] Pts)
        {

            Pts = null;
            
            HTuple MeasureHandle;
            HTuple width, heigh;
            // The image size is read first because the measure handle needs the image dimensions.
            HOperatorSet.GetImageSize(img, out width, out heigh);
            GenMeasureHandle(row, col, angle, (int)width, (int)heigh, out MeasureHandle);
            HTuple RowEdge, ColEdge;
            HTuple Amplitude, Distance;
            try
            {
                // Sigma smooths the gray profile and measureMinWidth is passed as the minimum edge
                // amplitude. Both transition directions and all edges are kept.
                HOperatorSet.MeasurePos(img, MeasureHandle, MeasurePar.Sigma, MeasurePar.measureMinWidth, "all", "all", out RowEdge, out ColEdge, out Amplitude, out Distance);
            }
            catch
            {
                // Once the handle exists, it is closed on every return path.
                HOperatorSet.CloseMeasure(MeasureHandle);
                return false;
            }
            // Fewer than two edges cannot form a pair.
            if (RowEdge.TupleLength() <= 1)
            {
                HOperatorSet.CloseMeasure(MeasureHandle);
                return false;
            }
            HTuple SortIndex;
            // The sort key, column or row, decides which edges count as outermost.
            if (MeasurePar.XDirection)//在x方向移动搜索
            {
                HOperatorSet.TupleSortIndex(ColEdge, out SortIndex);
            }
            else//在y方向移动搜索
            {
                HOperatorSet.TupleSortIndex(RowEdge, out SortIndex);
            }
            Pts = new iPt[2];
            // The first and last entries in the sort order are the extremes: edges at rows 40, 12
            // and 75 give Pts[0] at row 12 and Pts[1] at row 75.
            double R0 = RowEdge[(int)(SortIndex[0]).D].D;
            double C0 = ColEdge[(int)(SortIndex[0]).D].D;
            double R1 = RowEdge[(int)(SortIndex[SortIndex.TupleLength() - 1].D)].D;
            double C1 = ColEdge[(int)(SortIndex[SortIndex.TupleLength() - 1].D)].D;
            Pts[0] = new iPt(R0, C0);
            Pts[1] = new iPt(R1, C1);
            HOperatorSet.CloseMeasure(MeasureHandle);
            return true;
        }
        public MeasureRec2MinMax Clone()
        {
            MeasureRec2MinMax clone = new MeasureRec2MinMax();
            clone.Name = this.Name;
            // Rec2 is a struct, so the clone gets its own copy.
            clone.Rec2 = this.Rec2;
            clone.MeasurePar.measureMinWidth = this.MeasurePar.measureMinWidth;
            clone.MeasurePar.Sigma = this.MeasurePar.Sigma;
            clone.MeasurePar.OrgLength = this.MeasurePar.OrgLength;
            clone.MeasurePar.XDirection = this.MeasurePar.XDirection;
            clone.MeasurePar.MaxOffSet = this.MeasurePar.MaxOffSet;
            return clone;
        }
    }
}
