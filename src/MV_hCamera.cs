/*
 * Runs a camera through Halcon's MindVision_X64 frame grabber interface, with a background thread
 * that grabs frames continuously. OpenCamera opens the grabber, reads the frame size, creates
 * imgLock and CaptureDone and starts CaptureScan, so it must succeed before any other member is
 * used. CaptureScan mirrors each grabbed frame, replaces CurrentImg under imgLock and sets
 * CaptureDone; the capture methods reset CaptureDone, wait for the next frame and copy CurrentImg
 * under the same lock. SetCurrentImageWnd adds a Halcon window to a panel and redraws CurrentImg
 * from its own thread until the form closes or the returned CloseAction runs.
 */
using System;
using System.Linq;
using HalconDotNet;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using BaseFunction;
using ViewPro;

namespace iCamera
{
    public class MV_hCamera:HCamera
    {
        /// <summary>
        /// Grabber handle from OpenFramegrabber, used by every parameter call and by CaptureScan.
        /// </summary>
        HTuple m_CameraHandle;
        Thread CaptureTh;
        /// <summary>
        /// Keeps CaptureScan looping; set true in OpenCamera just before the thread starts.
        /// </summary>
        bool IsCapture;
        /// <summary>
        /// Set by CaptureScan after each published frame and reset by the waiting methods; it is
        /// shared by all waiters, so one frame releases them all.
        /// </summary>
        ManualResetEventSlim CaptureDone;
        /// <summary>
        /// Created in OpenCamera; it keeps CaptureScan from freeing CurrentImg while the image is
        /// being copied or drawn.
        /// </summary>
        object imgLock;
        HObject CurrentImg;
        /// <summary>
        /// Both flags default to true, so frames are flipped both ways, a 180 degree turn, until
        /// SetMirror changes them; CaptureScan reads them for each frame.
        /// </summary>
        bool isRowMirror = true;
        bool isColMirror = true;

        public void SetMirror(bool isRowMirror,bool isColMirror)
        {
            // Applies from the next grabbed frame; the frame already stored keeps its orientation.
            this.isRowMirror = isRowMirror;
            this.isColMirror = isColMirror;
        }

        /// <summary>
        /// 打开相机
        /// </summary>
        /// <param name="CameraName">相机名称</param>
        /// <param name="Shutter">快门值</param>
        /// <param name="Width">相机宽度</param>
        /// <param name="Height">相机高度</param>
        /// <returns></returns>
        virtual public bool OpenCamera(string CameraName, int Shutter, out int Width, out int Height)
        {
            HTuple halcon_CameraName = new HTuple(CameraName);
            HTuple halcon_Shutter = new HTuple(Shutter);
            Width = 0;
            Height = 0;

            try
            {
                HOperatorSet.OpenFramegrabber("MindVision_X64", 1, 1, 0, 0, 0, 0, new HTuple("progressive"), 8,
                                            new HTuple("Gray"), -1, new HTuple("false"), new HTuple("auto"), halcon_CameraName,
                                            0, -1, out m_CameraHandle);

                // Exposure mode, trigger mode and frame speed are fixed before the requested
                // shutter is applied.
                HOperatorSet.SetFramegrabberParam(m_CameraHandle, "exposure_mode", 0);
                HOperatorSet.SetFramegrabberParam(m_CameraHandle, "trigger_mode", 0);
                HOperatorSet.SetFramegrabberParam(m_CameraHandle, "frame_speed", 1);
                HOperatorSet.SetFramegrabberParam(m_CameraHandle, "shutter", halcon_Shutter);

                HTuple htWidth;
                HTuple htHeight;
                //先设置宽度和高度
                HOperatorSet.GetFramegrabberParam(m_CameraHandle, "width", out htWidth);
                HOperatorSet.GetFramegrabberParam(m_CameraHandle, "height", out htHeight);

                //初始化参数
                imgLock = new object();
                // The size is read back as a double and truncated; iWidth and iHeight keep it for
                // full-size display windows.
                Width = (int)htWidth.D;
                Height = (int)htHeight.D;
                iWidth = Width;
                iHeight = Height;

                IsCapture = true;

                //开始捕获
                HOperatorSet.GrabImageStart(m_CameraHandle, -1);
                // CaptureDone is created before the thread starts, so CaptureScan can set it from
                // its first frame.
                CaptureDone = new ManualResetEventSlim(false);
                CaptureDone.Reset();
                CaptureTh = new Thread(CaptureScan);
                CaptureTh.IsBackground = true;
                CaptureTh.Start();

                //预留4路相机输出
                SetCameraOutPut(0, false);
                // Outputs 0 to 3 are each written with IsUp false, which SetCameraOutPut sends as
                // 1.
                SetCameraOutPut(1, false);
                SetCameraOutPut(2, false);
                SetCameraOutPut(3, false);

                return true;
            }
            catch
            {
                // Any exception, from opening the grabber through the output setup, returns false.
                return false;
            }
        }

        /// <summary>
        /// 获取图像捕获完成句柄
        /// </summary>
        /// <returns>等待句柄</returns>
        public ManualResetEventSlim GetImageCaptureWaitHandle()
        {
            // Null until OpenCamera reaches the point where it creates the handle.
            return CaptureDone;
        }

        /// <summary>
        /// 获取相机图像获取保护临界段
        /// </summary>
        /// <returns>获取临界段</returns>
        public object GetImageCaptureLock()
        {
            return imgLock;
        }

        public bool GetCurrentImage(out HalconDotNet.HObject img)
        {
            img = null;
            bool bResult = true;
            // Returns the newest frame immediately without waiting, or false before the first
            // frame is stored.
            if (CurrentImg == null)
            {
                return false;
            }

            bool bOrginLock = false;

            try
            {
                Monitor.Enter(imgLock, ref bOrginLock);

                try
                {
                    HOperatorSet.CopyImage(CurrentImg, out img);
                }
                catch
                {
                    img = null;
                    bResult = false;
                }
            }
            finally
            {
                if (bOrginLock)
                {
                    Monitor.Exit(imgLock);
                }
            }

            return bResult;
        }

        public bool GetImage(out Bitmap img, int Shutter = 0, bool IsFromCopy = false)
        {
            img = null;
            return true;
        }

        /// <summary>
        /// 采图线程
        /// </summary>
        void CaptureScan()
        {
            HObject ho_Image = null;

            // Loops while IsCapture is true; a grab that throws just starts the next attempt
            // without touching CurrentImg or CaptureDone.
            while (IsCapture)
            {
                bool bReadResult = true;

                try
                {
                    HOperatorSet.GrabImageAsync(out ho_Image, m_CameraHandle, 1);
                }
                catch
                {
                    bReadResult = false;
                }

                if (bReadResult)
                {
                    bool bOrginLock = false;
                    try
                    {
                        Monitor.Enter(imgLock, ref bOrginLock);

                        // Each mirror step makes a new image and frees its input, so only the
                        // final result is published.
                        if (isRowMirror)
                        {
                            HObject ho_Grabbed = ho_Image;
                            HOperatorSet.MirrorImage(ho_Grabbed, out ho_Image, "row");
                            ho_Grabbed.Dispose();
                        }

                        if (isColMirror)
                        {
                            HObject ho_Grabbed = ho_Image;
                            HOperatorSet.MirrorImage(ho_Grabbed, out ho_Image, "column");
                            ho_Grabbed.Dispose();
                        }
                        
                        // Published only after mirroring, so readers only ever receive mirrored
                        // frames; the previous frame is freed under the same lock.
                        if (CurrentImg != null)
                        {
                            CurrentImg.Dispose();
                        }
                        CurrentImg = ho_Image;//显示当前采到的图像
                    }
                    finally
                    {
                        if (bOrginLock)
                        {
                            Monitor.Exit(imgLock);
                        }
                    }
                    // Set after the lock is released, so a woken waiter can take imgLock for its
                    // copy at once.
                    CaptureDone.Set();//图像捕获完成
                }
            }
        }

        /// <summary>
        /// 从相机获取图像
        /// </summary>
        /// <param name="img">halcon相机图像</param>
        /// <param name="Shutter">快门值</param>
        /// <param name="IsFromCopy">是否从当前图像获取 true：是   false：不是</param>
        /// <param name="IsAutoTrig">是否自动触发 true:不用传统的代码触发，改用stra line </param>
        /// <returns>捕获结果</returns>
        public bool GetImage(out HObject img, int Shutter = 0, bool IsFromCopy = false, bool IsAutoTrig = false)
        {
            // Shutter 0 keeps the current exposure; IsAutoTrig is not read, so no soft trigger is
            // sent here.
            if (Shutter != 0)
            {
                SetShutter(Shutter);
            }

            img = null;
            bool bResult;

            if (IsFromCopy)
            {
                // Copy mode returns the newest frame without waiting, or false before any frame
                // exists.
                if (CurrentImg != null)
                {
                    bool bOrginLock = false;
                    try
                    {

                        Monitor.Enter(imgLock, ref bOrginLock);

                        try
                        {
                            HOperatorSet.CopyImage(CurrentImg, out img);
                            bResult = true;
                        }
                        catch
                        {
                            bResult = false;
                        }
                    }
                    finally
                    {
                        if (bOrginLock)
                        {
                            Monitor.Exit(imgLock);
                        }
                    }
                    return bResult;
                }
                else
                {
                    return false;
                }
            }

            // The reset comes first, so only a frame published after this call counts; the call
            // returns false if none arrives within 5000 ms.
            CaptureDone.Reset();//设置为不终止
            bResult = CaptureDone.Wait(5000);//等待捕获图像完成

            if (!bResult)
            {
                return false;
            }

            bool bWaitLock = false;
            try
            {
                Monitor.Enter(imgLock, ref bWaitLock);
                try
                {
                    // The copy outlives CaptureScan freeing CurrentImg on the next frame.
                    HOperatorSet.CopyImage(CurrentImg, out img);
                    bResult = true;
                }
                catch
                {
                    bResult = false;
                }
            }
            finally
            {
                if (bWaitLock)
                {
                    Monitor.Exit(imgLock);
                }
            }

            return bResult;

        }

        /// <summary>
        /// 打断不等待图像捕获阻塞
        /// </summary>
        public void BreakNoWaitImageWait()
        {
            // Only sets the flag: GetImageNoWait sees it after its next 1 ms timeout, and
            // CaptureDone is not set here.
            IsBreakImageWait = true;
        }

        /// <summary>
        /// 捕获图像繁忙打断
        /// </summary>
        public void CancelNoWaitImageBreak()
        {
            // Clears a break that no waiting call consumed.
            IsBreakImageWait = false;
        }

        /// <summary>
        /// Shared by BreakNoWaitImageWait, CancelNoWaitImageBreak and the polling loop in
        /// GetImageNoWait.
        /// </summary>
        bool IsBreakImageWait;
        /// <summary>
        /// 捕获一张图像，无需等待直接拍照
        /// </summary>
        /// <param name="img">捕获图像结果</param>
        /// <param name="Shutter">快门值</param>
        /// <returns>捕获结果</returns>
        public bool GetImageNoWait(out HObject img, int Shutter = 0)
        {
            bool bResult = true;
            if (Shutter != 0)
            {
                SetShutter(Shutter);
            }

            img = null;
            CaptureDone.Reset();//设置为非终止状态
            // Polls in 1 ms waits so a break can end the call. The flag is checked only after a
            // timeout, so a frame arriving first wins and leaves any pending break set for the
            // next call.
            while (true)
            {
                if (!CaptureDone.Wait(1))
                {//等待1ms
                    if (IsBreakImageWait)
                    {
                        IsBreakImageWait = false;
                        bResult = false;
                        break;
                    }
                }
                else
                {
                    break;//捕获到图像
                }
            }

            if (bResult)
            {
                bool bOrginLock = false;
                try
                {
                    Monitor.Enter(imgLock, ref bOrginLock);

                    try
                    {
                        HOperatorSet.CopyImage(CurrentImg, out img);
                        bResult = true;
                    }
                    catch
                    {
                        bResult = false;
                    }
                }
                finally
                {
                    if (bOrginLock)
                    {
                        Monitor.Exit(imgLock);
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// 重置等待句柄
        /// </summary>
        public void ResetWaitHandle()
        {
            // Lets outside callers time a capture: reset, then WaitCaptureDone.
            CaptureDone.Reset();
        }

        /// <summary>
        /// 阻塞等待拍照完成
        /// </summary>
        /// <returns></returns>
        public bool WaitCaptureDone()
        {
            // Gives up after 1000 ms; the handle stays set until the next reset.
            return CaptureDone.Wait(1000);
        }

        /// <summary>
        /// 设置相机输出
        /// </summary>
        /// <param name="Index">序号</param>
        /// <param name="IsUp">输出高电平</param>
        public void SetCameraOutPut(int Index, bool IsUp)
        {
            // Index 2 names output GPO2; IsUp true writes 0 and false writes 1. Exceptions from
            // the grabber are not caught here.
            string OutPutName = "GPO" + Index.ToString();
            int value = 1;
            if (IsUp)
                value = 0;
            HOperatorSet.SetFramegrabberParam(m_CameraHandle, OutPutName, value);
        }


        /// <summary>
        /// 设置相机触发模式
        /// </summary>
        /// <param name="IsTrig">模式：True：硬件触发；False：软件触发</param>
        public void SetCameraTrigg(bool IsTrig)
        {
            // True writes trigger mode 2 and false writes 0; no trigger flag is kept, so the
            // capture methods never send soft triggers themselves.
            int value = 0;
            if (IsTrig)
                value = 2;
            HOperatorSet.SetFramegrabberParam(m_CameraHandle, "trigger_mode", value);
        }

        /// <summary>
        /// Last shutter sent, as text; "###" matches no integer's text, so the first SetShutter
        /// always applies.
        /// </summary>
        string bShutter = "###";
        /// <summary>
        /// 相机快门
        /// </summary>
        /// <param name="Shutter">快门值</param>
        public void SetShutter(int Shutter)
        {
            // For example, 500 is compared as "500"; a repeat of the same value is skipped without
            // calling the grabber.
            if (Shutter.ToString().Trim() != bShutter)
            {
                HTuple halcon_Shutter = new HTuple(Shutter);
                HOperatorSet.SetFramegrabberParam(m_CameraHandle, "shutter", halcon_Shutter);
                bShutter = Shutter.ToString();
            }
        }

        /// <summary>
        /// 相机软触发
        /// </summary>
        public void TrigSoft()
        {
            // Each call writes 1 to the grabber's software_trig parameter.
            HOperatorSet.SetFramegrabberParam(m_CameraHandle, "software_trig", 1);
        }
        
        public void SetGain(double gain)
        {
         // 相机增益，新相机可能没有设置增益，故不用修改
        }

        /// <summary>
        /// Frame size stored by OpenCamera; both stay 0 before it, and a full-size window would
        /// then take that size.
        /// </summary>
        int iWidth;
        int iHeight;
        /// <summary>
        /// 添加相机视图
        /// </summary>
        /// <param name="panel">放当前图像图像 容器</param>
        /// <param name="CloseAction">图像关闭委托</param>
        /// <param name="IsFullSize">是否全尺寸显示</param>
        public void SetCurrentImageWnd(Panel panel, out Action CloseAction, bool IsFullSize = false)
        {
            ViewControl17 mView;
            HWindowControl CurrentWnd;
            // Controls are created and added under IViewControl.ViewStaticLock, the same lock that
            // both close paths take.
            lock (IViewControl.ViewStaticLock)
            {
                mView = new ViewControl17();
                CurrentWnd = new HWindowControl();

                //设置显示窗体大小
                if (IsFullSize)
                {
                    CurrentWnd.Size = new Size(iWidth, iHeight);
                }
                else
                {
                    CurrentWnd.Size = panel.Size;
                }

                CurrentWnd.Location = new Point(0, 0);
                panel.Controls.Add(CurrentWnd);
                CurrentWnd.Show();
            }

            // The view is set up for the frame size, and regions are drawn as red margins.
            mView.IntialView(CurrentWnd, iWidth, iHeight);
            mView.SetDraw("red", "margin");//设置ROI

            // Captured by the thread and by both close paths; setting it false ends the loop after
            // the current pass.
            bool IsShowing = true;
            // The redraw thread repaints about every 10 ms plus drawing time; any exception ends
            // it for good.
            Thread ShowCurrentTh = new Thread((m_val) =>
                {
                    while (IsShowing)
                    {
                        try
                        {
                            // Drawn under imgLock, so the capture thread cannot free the frame
                            // while it is shown.
                            lock (imgLock)
                            {
                                mView.AddViewImage(CurrentImg);
                                mView.Repaint(true);
                            }
                        }
                        catch
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(10);
                    }
                });
            ShowCurrentTh.IsBackground = true;
            ShowCurrentTh.Start();

            // Walks up the parents to the first Form and hooks its FormClosing once, so the panel
            // must sit inside a Form.
            Control TempWndParent = panel;
            Form FatherForm = null;
            while (true)
            {
                FatherForm = TempWndParent.Parent as Form;
                if (FatherForm != null)
                {
                    FatherForm.FormClosing += (sender, e) =>
                        {
                            // The loop is stopped and joined before disposing, so the thread is
                            // not drawing into a window being freed.
                            IsShowing = false;
                            ShowCurrentTh.Join();
                            lock (IViewControl.ViewStaticLock)
                            {
                                if (CurrentWnd != null)
                                {
                                    CurrentWnd.Dispose();
                                }
                                if (mView != null)
                                {
                                    mView.Repaint(true);
                                    mView.Clear();
                                    mView = null;
                                }
                            }
                        };
                    break;
                }
                TempWndParent = TempWndParent.Parent;
            }

            // Same teardown as on form closing, for callers that remove the view earlier; mView is
            // nulled, so a second run skips clearing it.
            CloseAction = () =>
                {
                    IsShowing = false;
                    ShowCurrentTh.Join();
                    lock (IViewControl.ViewStaticLock)
                    {
                        if (CurrentWnd != null)
                        {
                            CurrentWnd.Dispose();
                        }
                        if (mView != null)
                        {
                            mView.Repaint(true);
                            mView.Clear();
                            mView = null;
                        }
                    }
                };
        }
    }
}
