/*
 * Drives a camera through the MVSDK API and keeps the newest frame in two forms, a Halcon HObject
 * and an 8-bit gray Bitmap. OpenCamera must run first: InitCamera finds the camera by name, opens
 * it at full sensor resolution, allocates the native buffer and registers ImageCaptureCallback.
 * From then on each frame the SDK delivers is processed into that buffer, mirrored, and swapped
 * into h_Image and CameraBmp under ImageLock, and then ImageCapturedWaitHandle is set. The
 * GetImage variants reset that handle, may fire a soft trigger, wait for the callback and copy the
 * stored image under the same lock. The handle is shared by all waiters, so one frame releases
 * every waiter, and BreakNoWaitImageWait uses it to wake GetImageNoWait without a frame.
 */
using System;
using System.Linq;
using System.Text;
using MVSDK;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using HalconDotNet;
using System.Windows.Forms;
using BaseFunction;

namespace iCamera
{
    public class MVCameraSdk : HCamera
    {
        /// <summary>
        /// SDK handle of the open camera; 0 means none, and InitCamera treats any value above 0 as
        /// already connected.
        /// </summary>
        int m_hCamera;
        /// <summary>
        /// Both mirror flags start true, so frames are flipped in both directions until SetMirror
        /// changes them; the callback reads them on each frame.
        /// </summary>
        bool isRowMirror = true;
        bool isColMirror = true;
        /// <summary>
        /// Held in a field so the delegate passed to native code stays reachable and is not
        /// collected while the SDK can still call it.
        /// </summary>
        CAMERA_SNAP_PROC m_CaptureCallback;
        IntPtr m_iCaptureCallbackCtx;

        /// <summary>
        /// Native buffer sized in InitCamera for the largest frame; CameraImageProcess writes each
        /// frame here and both output images are built from it.
        /// </summary>
        IntPtr m_ImageBuffer;
        string bName;
        /// <summary>
        /// Guards h_Image and CameraBmp: the callback swaps them under it and every reader copies
        /// under it; GetImageCaptureLock hands out this same object.
        /// </summary>
        object ImageLock = new object();
        /// <summary>
        /// Set by the callback after each stored frame and reset by the waiting methods; OpenCamera
        /// replaces it, so a handle fetched before OpenCamera no longer receives signals.
        /// </summary>
        System.Threading.ManualResetEventSlim ImageCapturedWaitHandle = new System.Threading.ManualResetEventSlim(false);
        HObject h_Image;

        int bMaxSpeedIndex;
        /// <summary>
        /// Gray palette built once in InitCamera, entry i set to gray level i, and assigned to
        /// every Bitmap the callback makes.
        /// </summary>
        ColorPalette Palette;
        Bitmap CameraBmp;
        /// <summary>
        /// Minimum span between soft triggers, compared in TrigSoft against BaseSleep tick
        /// differences.
        /// </summary>
        int MIN_TRIG_SPAN = 1;

        /// <summary>
        /// Last exposure sent; -1 matches no shutter value a caller passes, so the first SetShutter
        /// always reaches the camera.
        /// </summary>
        double CurrentShutter = -1;
        object shutterLock = new object();
        /// <summary>
        /// Serializes callers of the HObject GetImage, so one caller's reset and wait do not
        /// interleave with another's.
        /// </summary>
        object imageCaptureLock = new object();

        /// <summary>
        /// 初始化摄像机
        /// </summary>
        /// <param name="Name">名称</param>
        /// <returns>成功与否</returns>
        bool InitCamera(string Name, out int Width, out int Height)
        {
            Width = 0;
            Height = 0;

            try
            {
                // A 1x1 indexed bitmap is made only to obtain its palette, which is then rewritten
                // to gray and kept; the bitmap itself is freed at once.
                Bitmap m_Bmp = new Bitmap(1, 1, PixelFormat.Format8bppIndexed);
                Palette = m_Bmp.Palette;
                //设置灰度图
                for(int i = 0; i < Palette.Entries.Length; i++)
                {
                    Palette.Entries[i] = Color.FromArgb(255, i, i, i);
                }
                m_Bmp.Dispose();

                //枚举相机
                //设备信息
                tSdkCameraDevInfo[] DevInfoList;
                Width = 0;
                Height = 0;

                CAMERA_SNAP_PROC F = null;

                // With a handle already open, this returns true without enumerating again, so
                // Width and Height stay 0 in that case.
                if(m_hCamera > 0)
                {
                    //相机已连接
                    LastTrigTime = BaseSleep.Instance.GetTickCount();
                    return true;
                }

                // A failed enumeration or a null device list returns false.
                CameraSdkStatus status = MvApi.CameraEnumerateDevice(out DevInfoList);
                if(status == CameraSdkStatus.CAMERA_STATUS_SUCCESS && DevInfoList != null)
                {
                    int Index = 0;//连接的摄像机索引
                    bool bFind = false;//是否找到对应的摄像机
                    // The first device whose friendly name, trimmed, starts with Name is chosen;
                    // for example, Name "Cam" matches "Cam01".
                    for(int i = 0; i <= DevInfoList.Length - 1; i++)
                    {
                        string strName = System.Text.Encoding.Default.GetString(DevInfoList[i].acFriendlyName);
                        if(strName.Trim().StartsWith(Name))
                        {
                            Index = i;
                            bFind = true;
                            break;
                        }
                    }

                    if(!bFind)
                    {
                        return false;//未找到想匹配的名称
                    }

                    //打开相机
                    status = MvApi.CameraInit(ref DevInfoList[Index], -1, -1, ref m_hCamera);

                    if(status == CameraSdkStatus.CAMERA_STATUS_SUCCESS)//打开相机成功
                    {
                        //查询相机能力
                        tSdkCameraCapbility sCameraInfo;    //相机能力
                        MvApi.CameraGetCapability(m_hCamera, out sCameraInfo);

                        // Example: a 2448x2048 sensor gives 2448*2048*3 + 1024 = 15,041,536 bytes.
                        m_ImageBuffer = Marshal.AllocHGlobal(sCameraInfo.sResolutionRange.iWidthMax *
                            sCameraInfo.sResolutionRange.iHeightMax * 3 + 1024);//申请内存

                        //输出全部分辨率参数
                        tSdkImageResolution mRes = new tSdkImageResolution();
                        mRes.uSkipMode = 0;
                        mRes.uBinAverageMode = 0;
                        mRes.uBinSumMode = 0;
                        mRes.uResampleMask = 0;
                        mRes.iVOffsetFOV = 0;
                        mRes.iHOffsetFOV = 0;
                        mRes.iWidthFOV = sCameraInfo.sResolutionRange.iWidthMax;
                        mRes.iHeightFOV = sCameraInfo.sResolutionRange.iHeightMax;
                        mRes.iWidth = mRes.iWidthFOV;
                        mRes.iHeight = mRes.iHeightFOV;
                        mRes.iIndex = 255;
                        mRes.acDescription = new byte[32];
                        mRes.iWidthZoomHd = 0;
                        mRes.iHeightZoomHd = 0;
                        mRes.iWidthZoomSw = 0;
                        mRes.iHeightZoomSw = 0;

                        Width = sCameraInfo.sResolutionRange.iWidthMax;
                        Height = sCameraInfo.sResolutionRange.iHeightMax;

                        MvApi.CameraSetResolutionForSnap(m_hCamera, ref mRes);
                        // Index of the last entry in the frame speed list; for example, 3 speeds
                        // give index 2. OpenCamera applies it.
                        bMaxSpeedIndex = sCameraInfo.iFrameSpeedDesc - 1;

                        m_CaptureCallback = ImageCaptureCallback;

                        // The callback is registered before CameraPlay, so frames produced once
                        // streaming starts reach ImageCaptureCallback.
                        MvApi.CameraSetCallbackFunction(m_hCamera, m_CaptureCallback, m_iCaptureCallbackCtx, ref F);
                        bName = Name;
                        MvApi.CameraPlay(m_hCamera);

                        // LastTrigTime is set on every return path, so TrigSoft always has a
                        // starting time.
                        LastTrigTime = BaseSleep.Instance.GetTickCount();

                        return true;
                    }
                    else
                    {
                        // A failed open leaves the handle at 0, so the next call enumerates again.
                        m_hCamera = 0;
                        LastTrigTime = BaseSleep.Instance.GetTickCount();
                        return false;
                    }
                }
                else
                {
                    LastTrigTime = BaseSleep.Instance.GetTickCount();
                    return false;
                }
            }
            catch
            {
                // Any exception during setup reports failure instead of propagating.
                LastTrigTime = BaseSleep.Instance.GetTickCount();
                return false;
            }
        }

        /// <summary>
        /// 图像获取回调函数
        /// </summary>
        /// <param name="hCamera">当前相机句柄</param>
        /// <param name="pFrameBuffer">图像缓冲区</param>
        /// <param name="pFrameHead">图像属性</param>
        /// <param name="pContext">用户自定义数据</param>
        public void ImageCaptureCallback(int hCamera, IntPtr pFrameBuffer, ref tSdkFrameHead pFrameHead, IntPtr pContext)
        {
            //图像获取回调函数
            if(hCamera != m_hCamera)
            {
                return;//判断是否是指定的摄像机
            }

            // CameraImageProcess converts the raw frame into m_ImageBuffer; its status is not
            // checked, so the following steps run either way.
            CameraSdkStatus status = MvApi.CameraImageProcess(hCamera, pFrameBuffer, m_ImageBuffer, ref pFrameHead);
            HObject bImage = null;
            Bitmap bmp = null;

            bool bSuccess = true;
            try
            {
                int width = pFrameHead.iWidth;
                int height = pFrameHead.iHeight;

                // The image is built from the processed frame in m_ImageBuffer at one byte per pixel,
                // using the width and height reported in the frame header.
                HOperatorSet.GenImage1(out bImage, "byte", width, height, m_ImageBuffer);

                // Each mirror step makes a new image and frees its input, so only the final result
                // survives; with both flags set the frame is turned 180 degrees.
                if (isRowMirror)
                {
                    HObject mImage = bImage;
                    HOperatorSet.MirrorImage(mImage, out bImage, "row");
                    mImage.Dispose();
                }
                if (isColMirror)
                {
                    HObject mImage = bImage;
                    HOperatorSet.MirrorImage(mImage, out bImage, "column");
                    mImage.Dispose();
                }

                // The Bitmap shows the same frame, mirrored alike, as gray levels through Palette.
                bmp = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
                BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                // Rows are copied one at a time because Bitmap rows are padded to Stride, while
                // buffer rows are exactly width bytes. With row mirroring, bitmap row r takes
                // source row height-1-r, so for height 4 row 0 reads source row 3; column
                // mirroring reverses each row.
                byte[] row = new byte[width];
                for (int r = 0; r < height; r++)
                {
                    Marshal.Copy(m_ImageBuffer + (isRowMirror ? height - 1 - r : r) * width, row, 0, width);
                    if (isColMirror)
                        Array.Reverse(row);
                    Marshal.Copy(row, 0, bmpData.Scan0 + r * bmpData.Stride, width);
                }
                bmp.UnlockBits(bmpData);
                bmp.Palette = Palette;
            }
            catch
            {
                // Any failure while building either image drops this frame: nothing is stored and
                // the wait handle is not set, so waiters time out.
                bSuccess = false;
            }

            if (bSuccess)
            {
                bool bOrginLock = false;
                try
                {
                    // The stored image is replaced, and the old one freed, under ImageLock, so readers
                    // copying under the same lock never see a half-updated pair or a freed image.
                    Monitor.Enter(ImageLock, ref bOrginLock);
                    if (h_Image != null)
                    {
                        h_Image.Dispose();
                    }
                    if (CameraBmp != null)
                    {
                        CameraBmp.Dispose();
                    }

                    // Parallel.For returns only after both iterations run, so both fields hold the
                    // new frame before ImageLock is released.
                    System.Threading.Tasks.Parallel.For(0, 2, (i) =>
                        {
                            if (i == 0)
                            {
                                h_Image = bImage;
                            }
                            else
                            {
                                CameraBmp = bmp;
                            }
                        });
                }
                finally
                {
                    if (bOrginLock)
                    {
                        Monitor.Exit(ImageLock);
                    }
                }

                //捕获动作完成
                ImageCapturedWaitHandle.Set();
            }
        }

        /// <summary>
        /// 设置镜像参数
        /// </summary>
        /// <param name="isRowMirror"></param>
        /// <param name="isColMirror"></param>
        public void SetMirror(bool isRowMirror, bool isColMirror)
        {
            // Takes effect from the next frame the callback processes; images already stored keep
            // their orientation.
            this.isRowMirror = isRowMirror;
            this.isColMirror = isColMirror;
        }

        /// <summary>
        /// 打开相机
        /// </summary>
        /// <param name="Name">相机名称</param>
        /// <param name="Shutter">快门值</param>
        /// <param name="Width">相机宽度</param>
        /// <param name="Height">相机高度</param>
        /// <returns></returns>
        public bool OpenCamera(string CameraName, int Shutter, out int Width, out int Height)
        {
            Width = 0;
            Height = 0;

            // A fresh, unset handle is made on every open, so a signal left from an earlier
            // session cannot release a waiter.
            ImageCapturedWaitHandle = new ManualResetEventSlim(false);
            ImageCapturedWaitHandle.Reset();

            bool b = InitCamera(CameraName, out Width, out Height);

            if (b)//初始化成功
            {
                //初始化状态设置
                MvApi.CameraSetAeState(m_hCamera, 0);
                // After auto exposure is turned off, trigger mode 0 is set, the same mode
                // SetCameraTrigg(false) selects, but bIsTrigMode is not changed here; gain is set
                // to 1 and frame speed to the last index.
                MvApi.CameraSetTriggerMode(m_hCamera, 0);
                MvApi.CameraSetAnalogGain(m_hCamera, 1);
                MvApi.CameraSetFrameSpeed(m_hCamera, bMaxSpeedIndex);

                MvApi.CameraSetAutoConnect(m_hCamera, 1);

                // Applies the requested exposure unless this instance already sent the same value.
                SetShutter(Shutter);

                return true;
            }
            else
            {
                return b;
            }

        }

        /// <summary>
        /// 设置快门
        /// </summary>
        /// <param name="Shutter">快门值</param>
        public void SetShutter(int Shutter)
        {
            // A value equal to the last one applied is skipped without calling the SDK.
            if (CurrentShutter == Shutter)
            {
                return;
            }

            //设置快门
            bool bOrginLock = false;
            try
            {
                Monitor.Enter(shutterLock, ref bOrginLock);

                try
                {
                    // SDK exceptions are swallowed and CurrentShutter is still updated, so the
                    // same value is not sent again later.
                    MvApi.CameraSetExposureTime(m_hCamera, Shutter);
                }
                catch
                { 
                }
                CurrentShutter = Shutter;
            }
            finally
            {
                if (bOrginLock)
                {
                    Monitor.Exit(shutterLock);
                }
            }
        }

        /// <summary>
        /// 从相机获取实时图像
        /// </summary>
        /// <param name="img">相机图像</param>
        /// <param name="Shutter">快门值</param>
        /// <returns>执行结果</returns>
        public bool GetImage(out Bitmap img, int Shutter = 0, bool IsFromCopy = false)
        {
            // Shutter 0 keeps the current exposure; any other value is applied before capturing.
            if (Shutter != 0)
            {
                SetShutter(Shutter);
            }

            img = null;

            //从内存中的新图像获取
            if (IsFromCopy)
            {
                // Copy mode returns the last stored frame without waiting, or false before any
                // frame has arrived.
                if (CameraBmp == null)
                {
                    return false;
                }
                bool bOrginLock = false;
                try
                {
                    Monitor.Enter(ImageLock, ref bOrginLock);
                    // Clone under ImageLock gives the caller its own Bitmap, so the callback can
                    // dispose CameraBmp on the next frame.
                    img = CameraBmp.Clone(new RectangleF(0, 0, CameraBmp.Width, CameraBmp.Height), CameraBmp.PixelFormat);
                }
                finally
                {
                    if (bOrginLock)
                    {
                        Monitor.Exit(ImageLock);
                    }
                }
            }
            else//等待新的图像采集完成
            {
                // The reset comes before the trigger, so only a frame stored after this point
                // releases the wait. In trigger mode a soft trigger is fired; otherwise the next
                // streamed frame is awaited.
                ImageCapturedWaitHandle.Reset();

                if (bIsTrigMode)
                {
                    TrigSoft();
                }

                // Waits up to 1000 ms and returns false, with img null, on timeout.
                if (!ImageCapturedWaitHandle.Wait(1000))
                {
                    return false;
                }
                
                if (CameraBmp == null)
                {
                    return false;
                }
                bool bOrginLock = false;
                try
                {
                    Monitor.Enter(ImageLock, ref bOrginLock);
                    img = CameraBmp.Clone(new RectangleF(0, 0, CameraBmp.Width, CameraBmp.Height), CameraBmp.PixelFormat);
                }
                finally
                {
                    if (bOrginLock)
                    {
                        Monitor.Exit(ImageLock);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 从相机获取实时图像(halcon)
        /// </summary>
        /// <param name="img">Halcon相机图像</param>
        /// <param name="Shutter">快门值</param>
        /// <param name="IsFromCopy">是否从当前图像获取 true：是   false：不是</param>
        /// <param name="IsAutoTrig">是否自动触发 true:不用传统的代码触发，改用stra line </param>
        /// <returns>捕获结果</returns>
        public bool GetImage(out HObject img, int Shutter = 0, bool IsFromCopy = false, bool IsAutoTrig = false)
        {
            if (Shutter != 0)
            {
                SetShutter(Shutter);
            }

            img = null;
            bool bResult = true;
            bool bOrginLock = false;
            try
            {
                // Held through the whole wait so concurrent callers take turns; ImageLock is taken
                // only briefly for the copy, so the callback can still store frames meanwhile.
                Monitor.Enter(imageCaptureLock, ref bOrginLock);

                // IsFromCopy is not read in this method, so each call waits for a frame stored
                // after this reset.
                ImageCapturedWaitHandle.Reset();//设置为非终止状态

                // A soft trigger is sent only when the caller asks for it and the camera is in
                // trigger mode; otherwise the wait relies on the camera producing a frame by
                // itself.
                if (IsAutoTrig && bIsTrigMode)
                {
                    TrigSoft();
                }

                // The 50 ms limit is far shorter than the 1000 ms of the Bitmap variant, so a
                // frame slower than that returns false.
                if (!ImageCapturedWaitHandle.Wait(50))//等待捕获图像完成
                {
                    bResult = false;
                }

                if (bResult)
                {
                    if (h_Image == null)
                    {
                        bResult = false;
                    }

                    if (bResult)
                    {
                        bool bSubOrignLock = false;
                        try
                        {
                            Monitor.Enter(ImageLock, ref bSubOrignLock);

                            try
                            {
                                // CopyImage gives the caller an independent image that outlives
                                // the callback freeing h_Image.
                                HOperatorSet.CopyImage(h_Image, out img);
                            }
                            catch
                            {
                                bResult = false;
                            }
                        }
                        finally
                        {
                            if (bSubOrignLock)
                            {
                                Monitor.Exit(ImageLock);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (bOrginLock)
                {
                    Monitor.Exit(imageCaptureLock);
                }
            }
            return bResult;
        }

        /// <summary>
        /// 获取图像捕获完成句柄
        /// </summary>
        /// <returns></returns>
        public ManualResetEventSlim GetImageCaptureWaitHandle()
        {
            return ImageCapturedWaitHandle;
        }

        /// <summary>
        /// 获取相机图像获取保护临界段
        /// </summary>
        /// <returns></returns>
        public object GetImageCaptureLock()
        {
            // Returns ImageLock, so an outside caller holding it delays the callback's swap of the
            // stored images.
            return ImageLock;
        }

        /// <summary>
        /// 获取当前图像
        /// </summary>
        /// <param name="img"></param>
        public bool GetCurrentImage(out HObject img)
        {
            img = null;

            bool bResult = true;
            // Returns the latest frame at once without touching the wait handle, or false before
            // the first frame.
            if (h_Image == null)
            {
                return false;
            }
            bool bOrginLock = false;
            try
            {
                Monitor.Enter(ImageLock, ref bOrginLock);

                try
                {
                    HOperatorSet.CopyImage(h_Image, out img);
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
                    Monitor.Exit(ImageLock);
                }
            }

            return bResult;
        }

        /// <summary>
        /// 设置当前图像显示窗体
        /// </summary>
        /// <param name="panel">父容器</param>
        /// <param name="CloseAction">关闭图像窗口</param>
        /// <param name="IsFullSize">是否实际显示</param>
        public void SetCurrentImageWnd(Panel panel, out Action CloseAction, bool IsFullSize = false)
        {
            // No view is created and CloseAction is always null, so callers must check it before
            // invoking.
            CloseAction = null;
        }

        /// <summary>
        /// 捕获一张图像，无需等待直接拍照
        /// </summary>
        /// <param name="img">捕获图像结果</param>
        /// <param name="Shutter">快门值</param>
        /// <returns>捕获结果</returns>
        public bool GetImageNoWait(out HObject img, int Shutter = 0)
        {
            img = null;

            if (Shutter != 0)
            {
                SetShutter(Shutter);
            }

            // Wait has no timeout: the call blocks until a frame is stored or BreakNoWaitImageWait
            // sets the handle.
            ImageCapturedWaitHandle.Reset();//设置为非终止状态
            ImageCapturedWaitHandle.Wait();//等待捕获图像完成

            // The break flag is consumed here, so one break ends one wait; a frame and a break
            // arriving together are reported as a break.
            if (IsQuitImageNoWait)
            {
                IsQuitImageNoWait = false;
                return false;
            }

            //使用当前的HObject
            bool bResult = true;

            bool bOrginLock = false;
            try
            {
                Monitor.Enter(ImageLock, ref bOrginLock);

                try
                {
                    // Copies under ImageLock; any CopyImage failure returns false.
                    HOperatorSet.CopyImage(h_Image, out img);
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
                    Monitor.Exit(ImageLock);
                }
            }

            return bResult;
        }

        /// <summary>
        /// 设置相机输出
        /// </summary>
        /// <param name="Index">索引值</param>
        /// <param name="IsUp">高低电平</param>
        public void SetCameraOutPut(int Index, bool IsUp)
        {
            // IsUp true writes 1 and false writes 0; the IO mode is set before the state on every
            // call, and SDK exceptions are ignored.
            uint value = 0;
            if (IsUp)
                value = 1;

            try
            {
                MvApi.CameraSetOutPutIOMode(m_hCamera, Index, 3);
                MvApi.CameraSetIOState(m_hCamera, Index, value);
            }
            catch
            { 
            }
            
        }

        /// <summary>
        /// Last trigger mode chosen; the GetImage variants read it to decide whether to send a soft
        /// trigger.
        /// </summary>
        bool bIsTrigMode;
        /// <summary>
        /// BaseSleep tick time of the last soft trigger, or of InitCamera's return.
        /// </summary>
        double LastTrigTime;
        /// <summary>
        /// 设置相机触发模式
        /// </summary>
        /// <param name="IsTrig">触发模式：True：硬件触发；False：软件触发</param>
        public void SetCameraTrigg(bool IsTrig)
        {
            // True selects trigger mode 2 and false selects mode 0; bIsTrigMode is updated even
            // when the SDK call throws.
            if (IsTrig)
            {
                try
                {
                    MvApi.CameraSetTriggerMode(m_hCamera, 2);
                }
                catch 
                { 
                }
            }
            else
            {
                try
                {
                    MvApi.CameraSetTriggerMode(m_hCamera, 0);
                }
                catch
                { 
                }
            }

            bIsTrigMode = IsTrig;
        }

        /// <summary>
        /// 设置相机软触发
        /// </summary>
        public void TrigSoft()
        {
            double TickNow = BaseSleep.Instance.GetTickCount();
            double TickSpan = TickNow - LastTrigTime;

            if (TickSpan <= MIN_TRIG_SPAN)
            {
                double Delta = Math.Abs(MIN_TRIG_SPAN - TickSpan);
                Delta = Math.Min(Delta, 50);
            }

            // SDK exceptions are ignored, and LastTrigTime is refreshed after each attempt.
            try
            {
                MvApi.CameraSoftTrigger(m_hCamera);
            }
            catch
            { 
            }

            LastTrigTime = BaseSleep.Instance.GetTickCount();
        }

        /// <summary>
        /// 重置等待句柄
        /// </summary>
        public void ResetWaitHandle()
        {
            // Used with TrigSoft and WaitCaptureDone by outside callers: reset first, then
            // trigger, then wait, so an earlier frame does not count.
            ImageCapturedWaitHandle.Reset();
        }

        /// <summary>
        /// 阻塞等待拍照完成
        /// </summary>
        /// <returns></returns>
        public bool WaitCaptureDone()
        {
            // True when a frame is stored within 1000 ms; the handle stays set until the next
            // reset, so repeated calls return at once.
            return ImageCapturedWaitHandle.Wait(1000);
        }

        /// <summary>
        /// 是否触发图像不等待图像流程
        /// </summary>
        bool IsQuitImageNoWait;
        /// <summary>
        /// 打断不等待图像捕获阻塞
        /// </summary>
        public void BreakNoWaitImageWait()
        {
            // The flag is set before the handle so the woken GetImageNoWait sees it; the handle
            // stays set, so other waiters on it are released too.
            IsQuitImageNoWait = true;
            ImageCapturedWaitHandle.Set();//打断相机等待拍照
        }

        /// <summary>
        /// 取消图像等待打断
        /// </summary>
        public void CancelNoWaitImageBreak()
        {
            // Clears a break that no GetImageNoWait consumed, so it does not end the next call at
            // once.
            IsQuitImageNoWait = false;
        }

        /// <summary>
        /// 设置相机增益
        /// </summary>
        /// <param name="gain">增益大小</param>
        public void SetGain(double gain)
        {
            // The gain is truncated to an int; for example, 2.7 becomes 2.
            MvApi.CameraSetAnalogGain(m_hCamera,(int)gain);
        }
    }
}
