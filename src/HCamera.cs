using System;
using HalconDotNet;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using BaseFunction;

namespace iCamera
{
    /// <summary>
    /// Sequential layout keeps the fields in declared order, as row, column, radius.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct iCircle
    {
        /// <summary>
        /// Row coordinate of the circle centre.
        /// </summary>
        public double iRow;
        /// <summary>
        /// Column coordinate of the circle centre.
        /// </summary>
        public double iCol;
        /// <summary>
        /// Radius in the same units as the row and column.
        /// </summary>
        public double iRadius;
    }

    /// <summary>
    /// 相机接口
    /// </summary>
    public interface HCamera
    {
        /// <summary>
        /// 打开相机
        /// </summary>
        /// <param name="CameraName">相机名称</param>
        /// <param name="Shutter">快门值</param>
        /// <param name="Width">相机宽度</param>
        /// <param name="Height">相机高度</param>
        /// <returns></returns>
        bool OpenCamera(string CameraName, int Shutter, out int Width, out int Height);

        /// <summary>
        /// 设置快门值
        /// </summary>
        /// <param name="Shutter">快门值</param>
        void SetShutter(int Shutter);

        /// <summary>
        /// 从相机获取图像
        /// </summary>
        /// <param name="img">halcon相机图像</param>
        /// <param name="Shutter">快门值</param>
        /// <param name="IsFromCopy">是否从当前图像获取 true：是   false：不是</param>
        /// <param name="IsAutoTrig">是否自动触发 true:不用传统的代码触发，改用stra line </param>
        /// <returns>捕获结果</returns>
        bool GetImage(out HObject img, int Shutter = 0, bool IsFromCopy = false, bool IsAutoTrig = false);

        /// <summary>
        /// 获取相机捕获图像阻塞句柄
        /// </summary>
        /// <returns></returns>
        ManualResetEventSlim GetImageCaptureWaitHandle();

        /// <summary>
        /// 获取相机图像获取保护临界段
        /// </summary>
        /// <returns></returns>
        object GetImageCaptureLock();

        /// <summary>
        /// 获取相机当前图像
        /// </summary>
        /// <param name="img">相机图像</param>
        /// <returns>结果</returns>
        bool GetCurrentImage(out HObject img);

        /// <summary>
        /// 从相机获取实时图像
        /// </summary>
        /// <param name="img">相机图像</param>
        /// <param name="Shutter">快门值</param>
        /// <param name="IsFromCopy"> 是否从当前图像获取 true：是   false：不是</param>
        /// <returns>执行结果</returns>
        bool GetImage(out Bitmap img, int Shutter = 0, bool IsFromCopy = false);

        /// <summary>
        /// 设置当前图像显示到指定面板
        /// </summary>
        /// <param name="panel">放当前图像图像 容器</param>
        /// <param name="CloseAction">关闭图像窗口</param>
        /// <param name="IsFullSize">原始图像尺寸显示</param>
        void SetCurrentImageWnd(Panel panel, out Action CloseAction, bool IsFullSize = false);

        /// <summary>
        /// 捕获一张图像，无需等待直接拍照
        /// </summary>
        /// <param name="img">捕获图像结果</param>
        /// <param name="Shutter">快门值</param>
        /// <returns>捕获结果</returns>
        bool GetImageNoWait(out HObject img, int Shutter = 0);


        /// <summary>
        /// 设置相机输出
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="IsUp"></param>
        void SetCameraOutPut(int Index, bool IsUp);

        /// <summary>
        /// 设置相机触发模式
        /// </summary>
        /// <param name="IsTrig">模式：True：硬件触发；False：软件触发</param>
        void SetCameraTrigg(bool IsTrig);

        /// <summary>
        /// 设置相机软触发
        /// </summary>
        void TrigSoft();

        /// <summary>
        /// 重置等待句柄
        /// </summary>
        void ResetWaitHandle();

        /// <summary>
        /// 阻塞等待拍照完成
        /// </summary>
        /// <returns></returns>
        bool WaitCaptureDone();

        /// <summary>
        /// 打断不等待图像捕获阻塞
        /// </summary>
        void BreakNoWaitImageWait();

        /// <summary>
        /// 取消图像等待打断
        /// </summary>
        void CancelNoWaitImageBreak();

        /// <summary>
        /// 设置相机增益
        /// </summary>
        /// <param name="gain">增益大小</param>
        void SetGain(double gain);

        
        /// <summary>
        /// 设置镜像模式row行  col--列
        /// </summary>
        /// <param name="isRowMirror">是否行镜像</param>
        /// <param name="isColMirror">是否列镜像</param>
        void SetMirror(bool isRowMirror,bool isColMirror);
    }
}
