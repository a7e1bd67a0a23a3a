/*
 * Center-based rectangle types: iRectangle1 is axis-aligned and can build its HALCON region, while
 * iRectangle2 adds a rotation angle in degrees.
 */
using HalconDotNet;
namespace iCamera
{
    public struct iRectangle1
    {
        public double iRow;
        public double iCol;
        public double iWidth;
        public double iHeight;
        internal HObject GetRectangle1()
        {
            HObject Roi;
            // Each edge lies half the size from the center: center row 50 with height 10 gives
            // rows 45 to 55.
            HOperatorSet.GenRectangle1(out Roi, iRow - iHeight / 2, iCol - iWidth / 2, iRow + iHeight / 2, iCol + iWidth / 2);
            return Roi;
        }
        public iRectangle1(bool bIsInitial=true)
        {
            iRow = 0;
            iCol = 0;
            iWidth = 10;
            iHeight = 10;
        }
    }
    public struct iRectangle2
    {
        public double iRow;
        public double iCol;
        public double iWidth;
        public double iHeight;
        public double Angle;//相对旋转角度
        /// <summary>
        /// Defaults: 100 by 100 at the origin with no rotation.
        /// </summary>
        public iRectangle2(bool IsInitial=true)
        {
            iRow = 0;
            iCol = 0;
            iWidth = 100;
            iHeight = 100;
            Angle = 0;
        }
    }

}
