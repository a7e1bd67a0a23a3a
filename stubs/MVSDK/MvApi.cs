// Stand-in for the MindVision camera SDK (MvApi and its types): a plain stand-in for the device,
// with only the members that iCamera calls. Each subfolder of $MVSDK_CAMERA_DIR (default
// "cameras" under the current folder) is one camera named after the folder; it serves its
// .png/.bmp files as 8-bit gray frames in name order, over and over. Continuous mode (trigger
// mode 0) streams frames; trigger modes deliver one frame per CameraSoftTrigger.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace MVSDK
{
    public enum CameraSdkStatus
    {
        CAMERA_STATUS_SUCCESS = 0,
        CAMERA_STATUS_FAILED = -1,
        CAMERA_STATUS_NO_DEVICE_FOUND = -16,
        CAMERA_STATUS_NOT_INITIALIZED = -5,
    }

    public struct tSdkCameraDevInfo
    {
        public byte[] acProductSeries;
        public byte[] acProductName;
        public byte[] acFriendlyName;
        public byte[] acSn;
    }

    public struct tSdkResolutionRange
    {
        public int iHeightMax;
        public int iHeightMin;
        public int iWidthMax;
        public int iWidthMin;
    }

    public struct tSdkCameraCapbility
    {
        public tSdkResolutionRange sResolutionRange;
        public int iFrameSpeedDesc;
    }

    public struct tSdkImageResolution
    {
        public int iIndex;
        public byte[] acDescription;
        public uint uBinSumMode;
        public uint uBinAverageMode;
        public uint uSkipMode;
        public uint uResampleMask;
        public int iHOffsetFOV;
        public int iVOffsetFOV;
        public int iWidthFOV;
        public int iHeightFOV;
        public int iWidth;
        public int iHeight;
        public int iWidthZoomHd;
        public int iHeightZoomHd;
        public int iWidthZoomSw;
        public int iHeightZoomSw;
    }

    public struct tSdkFrameHead
    {
        public uint uiMediaType;
        public uint uBytes;
        public int iWidth;
        public int iHeight;
        public uint uiTimeStamp;
    }

    public delegate void CAMERA_SNAP_PROC(int hCamera, IntPtr pFrameBuffer, ref tSdkFrameHead pFrameHead, IntPtr pContext);

    public static class MvApi
    {
        private const int FramePeriodMs = 20;

        private class Camera
        {
            public int Handle;
            public string Folder;
            public List<byte[]> Frames = new List<byte[]>();
            public int Width, Height, Next, TriggerMode;
            public CAMERA_SNAP_PROC Callback;
            public IntPtr Context;
            public bool Playing;
            public uint Time;
            public readonly object Lock = new object();
        }

        private static readonly Dictionary<int, Camera> cameras = new Dictionary<int, Camera>();
        private static int nextHandle = 1;

        private static string CameraDir
        {
            get { return Environment.GetEnvironmentVariable("MVSDK_CAMERA_DIR") ?? "cameras"; }
        }

        private static Camera Get(int hCamera)
        {
            lock (cameras)
            {
                Camera cam;
                // A handle that is not open throws here, whereas the SDK reports such an error
                // through the returned status.
                if (!cameras.TryGetValue(hCamera, out cam))
                    throw new InvalidOperationException("MVSDK: camera handle " + hCamera + " is not open");
                return cam;
            }
        }

        public static CameraSdkStatus CameraEnumerateDevice(out tSdkCameraDevInfo[] pCameraList)
        {
            pCameraList = null;
            if (!Directory.Exists(CameraDir))
                return CameraSdkStatus.CAMERA_STATUS_NO_DEVICE_FOUND;
            pCameraList = Directory.GetDirectories(CameraDir).OrderBy(d => d, StringComparer.Ordinal).Select(d => new tSdkCameraDevInfo
            {
                acFriendlyName = Encoding.Default.GetBytes(Path.GetFileName(d)),
                acProductName = Encoding.Default.GetBytes("MVSDK stand-in"),
                acProductSeries = new byte[0],
                acSn = new byte[0]
            }).ToArray();
            return pCameraList.Length > 0 ? CameraSdkStatus.CAMERA_STATUS_SUCCESS : CameraSdkStatus.CAMERA_STATUS_NO_DEVICE_FOUND;
        }

        public static CameraSdkStatus CameraInit(ref tSdkCameraDevInfo pCameraInfo, int emParamLoadMode, int emTeam, ref int pCameraHandle)
        {
            var cam = new Camera { Folder = Path.Combine(CameraDir, Encoding.Default.GetString(pCameraInfo.acFriendlyName)) };
            if (!Directory.Exists(cam.Folder))
                return CameraSdkStatus.CAMERA_STATUS_NO_DEVICE_FOUND;
            foreach (var file in Directory.GetFiles(cam.Folder).Where(f => f.EndsWith(".png", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal))
            {
                int w, h;
                var frame = ReadGray(file, out w, out h);
                if (cam.Frames.Count > 0 && (w != cam.Width || h != cam.Height))
                    continue;
                cam.Width = w;
                cam.Height = h;
                cam.Frames.Add(frame);
            }
            if (cam.Frames.Count == 0)
                return CameraSdkStatus.CAMERA_STATUS_FAILED;
            lock (cameras)
            {
                cam.Handle = nextHandle++;
                cameras[cam.Handle] = cam;
            }
            pCameraHandle = cam.Handle;
            var th = new Thread(() => Stream(cam)) { IsBackground = true, Name = "MVSDK stand-in " + cam.Folder };
            th.Start();
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        private static byte[] ReadGray(string file, out int w, out int h)
        {
            using (var bmp = new Bitmap(new MemoryStream(File.ReadAllBytes(file))))
            {
                w = bmp.Width;
                h = bmp.Height;
                var bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var px = new int[w];
                var gray = new byte[w * h];
                for (int r = 0; r < h; r++)
                {
                    Marshal.Copy(bd.Scan0 + r * bd.Stride, px, 0, w);
                    for (int c = 0; c < w; c++)
                        gray[r * w + c] = (byte)((((px[c] >> 16) & 255) * 299 + ((px[c] >> 8) & 255) * 587 + (px[c] & 255) * 114 + 500) / 1000);
                }
                bmp.UnlockBits(bd);
                return gray;
            }
        }

        /// <summary>
        /// Continuous mode: one frame every FramePeriodMs while playing.
        /// </summary>
        private static void Stream(Camera cam)
        {
            while (true)
            {
                Thread.Sleep(FramePeriodMs);
                if (cam.Playing && cam.TriggerMode == 0)
                    Deliver(cam);
            }
        }

        private static void Deliver(Camera cam)
        {
            lock (cam.Lock)
            {
                if (cam.Callback == null)
                    return;
                var frame = cam.Frames[cam.Next];
                cam.Next = (cam.Next + 1) % cam.Frames.Count;
                var head = new tSdkFrameHead { iWidth = cam.Width, iHeight = cam.Height, uBytes = (uint)frame.Length, uiTimeStamp = cam.Time++ };
                var handle = GCHandle.Alloc(frame, GCHandleType.Pinned);
                try
                {
                    cam.Callback(cam.Handle, handle.AddrOfPinnedObject(), ref head, cam.Context);
                }
                finally
                {
                    handle.Free();
                }
            }
        }

        public static CameraSdkStatus CameraGetCapability(int hCamera, out tSdkCameraCapbility pCameraInfo)
        {
            var cam = Get(hCamera);
            // The capability is fixed here, with frame speed 3 and a resolution range whose
            // minimum and maximum are both the frame size; the SDK fills these from the device.
            pCameraInfo = new tSdkCameraCapbility { iFrameSpeedDesc = 3 };
            pCameraInfo.sResolutionRange.iWidthMax = pCameraInfo.sResolutionRange.iWidthMin = cam.Width;
            pCameraInfo.sResolutionRange.iHeightMax = pCameraInfo.sResolutionRange.iHeightMin = cam.Height;
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        public static CameraSdkStatus CameraSetResolutionForSnap(int hCamera, ref tSdkImageResolution pImageResolution)
        {
            Get(hCamera);
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        public static CameraSdkStatus CameraSetCallbackFunction(int hCamera, CAMERA_SNAP_PROC pCallBack, IntPtr pContext, ref CAMERA_SNAP_PROC pCallbackOld)
        {
            var cam = Get(hCamera);
            lock (cam.Lock)
            {
                pCallbackOld = cam.Callback;
                cam.Callback = pCallBack;
                cam.Context = pContext;
            }
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        public static CameraSdkStatus CameraPlay(int hCamera)
        {
            Get(hCamera).Playing = true;
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        /// <summary>
        /// Frames are already 8-bit gray: the raw buffer is copied to the output.
        /// </summary>
        public static CameraSdkStatus CameraImageProcess(int hCamera, IntPtr pbyIn, IntPtr pbyOut, ref tSdkFrameHead pFrInfo)
        {
            Get(hCamera);
            // This copies width times height bytes unchanged; the SDK instead converts the raw
            // frame into the output format that was set.
            var buffer = new byte[pFrInfo.iWidth * pFrInfo.iHeight];
            Marshal.Copy(pbyIn, buffer, 0, buffer.Length);
            Marshal.Copy(buffer, 0, pbyOut, buffer.Length);
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        /// <summary>
        /// 0 continuous, 1 software trigger, 2 hardware trigger.
        /// </summary>
        public static CameraSdkStatus CameraSetTriggerMode(int hCamera, int iModeSel)
        {
            Get(hCamera).TriggerMode = iModeSel;
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        /// <summary>
        /// In a trigger mode, delivers the next frame before returning.
        /// </summary>
        public static CameraSdkStatus CameraSoftTrigger(int hCamera)
        {
            var cam = Get(hCamera);
            if (cam.Playing && cam.TriggerMode != 0)
                Deliver(cam);
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        /// <summary>
        /// This setter, like the exposure, gain, frame speed, auto-connect, IO and snap resolution
        /// calls, only checks the handle and changes nothing, unlike the SDK, which applies the
        /// setting to the device.
        /// </summary>
        public static CameraSdkStatus CameraSetAeState(int hCamera, int bAeState)
        {
            Get(hCamera);
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        public static CameraSdkStatus CameraSetAnalogGain(int hCamera, int iAnalogGain)
        {
            Get(hCamera);
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        public static CameraSdkStatus CameraSetFrameSpeed(int hCamera, int iFrameSpeed)
        {
            Get(hCamera);
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        public static CameraSdkStatus CameraSetAutoConnect(int hCamera, int bEnable)
        {
            Get(hCamera);
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        public static CameraSdkStatus CameraSetExposureTime(int hCamera, double fExposureTime)
        {
            Get(hCamera);
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        public static CameraSdkStatus CameraSetOutPutIOMode(int hCamera, int iOutputIOIndex, int iMode)
        {
            Get(hCamera);
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }

        public static CameraSdkStatus CameraSetIOState(int hCamera, int iOutputIOIndex, uint uState)
        {
            Get(hCamera);
            return CameraSdkStatus.CAMERA_STATUS_SUCCESS;
        }
    }
}
