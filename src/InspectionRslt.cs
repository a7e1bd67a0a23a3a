/*
 * Holds the results of a placement inspection, one entry per window index in parallel arrays, plus
 * a list of measured lengths that starts empty.
 */
using System.Collections.Generic;

namespace iCamera
{
    /// <summary>
    /// 贴片检测的结果
    /// </summary>
    public struct InspectionRslt
    {
        public bool[] IsPartOK;                 //焊盘漏贴判定
        public bool[] IsPartMix;              //焊盘混料                                                                                                                                                                                                  
        public iPt[] PartPos;                 //只在当前轨道下用于调试显示，不提供真正的贴片位置信息
        public double[] Angle;
        public double[] Score;
        public List<double[]> MeasureLength;  //在寻找最小外接矩形中用于纪录测量最小外接矩形的长宽
        /// <summary>
        /// Every array gets WindowCount entries: parts start as not OK and not mixed, with zero
        /// position, angle and score. A WindowCount of 0 gives empty arrays.
        /// </summary>
        public InspectionRslt(int WindowCount)
        {
            PartPos = new iPt[WindowCount];
            Score = new double[WindowCount];
            IsPartMix = new bool[WindowCount];
            IsPartOK = new bool[WindowCount];
            Angle = new double[WindowCount];
            for (int n = 0; n <= WindowCount - 1; n++)
            {
                PartPos[n] = new iPt(0, 0);
                Score[n] = 0;
                IsPartMix[n]=false;
                IsPartOK[n] = false;
                Angle[n] = 0;
            }
            MeasureLength = new List<double[]>();
        }
    }
}
