/*
 * Image point stored as row and column in pixels, in HALCON's row-first order.
 */
namespace iCamera
{
    public struct iPt
    {
        public double iRow, iCol;
        public iPt(double row, double col)
        {
            iRow = row;
            iCol = col;
        }
    }

}
