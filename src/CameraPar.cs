using BaseFunction;

namespace iCamera
{
    /// <summary>
    /// 摄像头参数
    /// </summary>
    public class CameraPar
    {
        /// <summary>
        /// Exposure value in the same units that SetShutter passes on to the camera.
        /// </summary>
        public int Shutter;//快门值
    }
}
