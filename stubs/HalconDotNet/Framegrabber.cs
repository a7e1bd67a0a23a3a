// Part of the HalconDotNet stand-in: HALCON's frame-grabber interface for "MindVision_X64",
// which, like the real interface, drives the camera through the MindVision SDK (here the MVSDK
// stand-in, so it serves the same camera folders).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using MVSDK;

namespace HalconDotNet
{
    internal class Framegrabber
    {
        public int Camera, Width, Height;
        public CAMERA_SNAP_PROC Callback;
        public Image Last;
        public readonly AutoResetEvent FrameReady = new AutoResetEvent(false);
    }

    public static partial class HOperatorSet
    {
        public static void OpenFramegrabber(HTuple name, HTuple horizontalResolution, HTuple verticalResolution, HTuple imageWidth, HTuple imageHeight, HTuple startRow, HTuple startColumn, HTuple field, HTuple bitsPerChannel, HTuple colorSpace, HTuple generic, HTuple externalTrigger, HTuple cameraType, HTuple device, HTuple port, HTuple lineIn, out HTuple acqHandle)
        {
            // Only this interface name is accepted here; HALCON itself loads whichever installed
            // acquisition interface is named.
            if (name.S != "MindVision_X64")
                throw new HOperatorException("open_framegrabber: unknown interface " + name.S);
            tSdkCameraDevInfo[] list;
            if (MvApi.CameraEnumerateDevice(out list) != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                throw new HOperatorException("open_framegrabber: no camera");
            int index = Array.FindIndex(list, d => Encoding.Default.GetString(d.acFriendlyName) == device.S);
            int handle = 0;
            if (index < 0 || MvApi.CameraInit(ref list[index], -1, -1, ref handle) != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                throw new HOperatorException("open_framegrabber: camera not found " + device.S);
            tSdkCameraCapbility cap;
            MvApi.CameraGetCapability(handle, out cap);
            // Image size is the camera's maximum resolution; the resolution, size and start
            // arguments are ignored here, unlike HALCON.
            var fg = new Framegrabber { Camera = handle, Width = cap.sResolutionRange.iWidthMax, Height = cap.sResolutionRange.iHeightMax };
            fg.Callback = (int h, IntPtr buffer, ref tSdkFrameHead head, IntPtr ctx) =>
            {
                var data = new byte[head.iWidth * head.iHeight];
                Marshal.Copy(buffer, data, 0, data.Length);
                fg.Last = new Image(head.iWidth, head.iHeight, data);
                fg.FrameReady.Set();
            };
            CAMERA_SNAP_PROC old = null;
            MvApi.CameraSetCallbackFunction(handle, fg.Callback, IntPtr.Zero, ref old);
            acqHandle = Handles.Add(fg);
        }

        /// <summary>
        /// Known: "trigger_mode", "shutter", "software_trig"; other names are accepted as camera
        /// settings without effect on the frames.
        /// </summary>
        public static void SetFramegrabberParam(HTuple acqHandle, HTuple param, HTuple value)
        {
            var fg = Handles.Get<Framegrabber>(acqHandle);
            switch (param.S)
            {
                case "trigger_mode":
                    MvApi.CameraSetTriggerMode(fg.Camera, value.I);
                    break;
                case "shutter":
                    MvApi.CameraSetExposureTime(fg.Camera, value.D);
                    break;
                case "software_trig":
                    MvApi.CameraSoftTrigger(fg.Camera);
                    break;
            }
        }

        public static void GetFramegrabberParam(HTuple acqHandle, HTuple param, out HTuple value)
        {
            var fg = Handles.Get<Framegrabber>(acqHandle);
            if (param.S == "width")
                value = fg.Width;
            else if (param.S == "height")
                value = fg.Height;
            else
                throw new HOperatorException("get_framegrabber_param: unknown parameter " + param.S);
        }

        public static void GrabImageStart(HTuple acqHandle, HTuple maxDelay)
        {
            MvApi.CameraPlay(Handles.Get<Framegrabber>(acqHandle).Camera);
        }

        /// <summary>
        /// Waits for the next frame (at most a second) and returns it.
        /// </summary>
        public static void GrabImageAsync(out HObject image, HTuple acqHandle, HTuple maxDelay)
        {
            var fg = Handles.Get<Framegrabber>(acqHandle);
            // maxDelay is ignored: this always waits for a new frame, whereas HALCON returns an
            // already grabbed image that is not older than maxDelay.
            if (!fg.FrameReady.WaitOne(1000))
                throw new HOperatorException("grab_image_async: timeout");
            image = new HObject(fg.Last);
        }
    }
}
