using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using HalconDotNet;
using Xunit;

namespace iCamera.Tests
{
    public class CameraTests
    {
        private static readonly byte[] FrameA = TestImages.Board(120, 160, 0);
        private static readonly byte[] FrameB = TestImages.Board(60, 80, 45);

        [Fact]
        public void VisionCameraOpensAtFrameSizeAndKeepsItsShutter()
        {
            TestFolder.MakeCameras(FrameA, FrameB);
            var camera = new VisionCamera(0);
            HObject img;
            Assert.True(camera.GetImage(out img));
            HTuple width, height;
            HOperatorSet.GetImageSize(img, out width, out height);
            Assert.Equal(TestImages.Width, width.I);
            Assert.Equal(TestImages.Height, height.I);
            CameraPar par;
            // The first camera stores a shutter of 1000 under Camera0 in C:/VisionSystem, and
            // SetShutter then saves 500 there.
            Assert.True(FileOperator.Read("Camera0", out par, "C:/VisionSystem"));
            Assert.Equal(1000, par.Shutter);
            camera.SetShutter(500);
            // A second camera reads the saved shutter instead of saving its default.
            Assert.Equal(0, new VisionCamera(0).GetCameraIndex());
            Assert.True(FileOperator.Read("Camera0", out par, "C:/VisionSystem"));
            Assert.Equal(500, par.Shutter);
            // In trigger mode a frame comes only with a trigger; continuous mode streams.
            Assert.False(camera.GetImage(out img, false));
            camera.SetTrig(false);
            int frames = 0;
            for (int i = 0; i < 3; i++)
                frames += camera.GetImage(out img, false) ? 1 : 0;
            Assert.NotEqual(0, frames);
        }

        [Fact]
        public void SdkCameraGivesMirroredFramesInTurnAsImagesAndBitmaps()
        {
            TestFolder.MakeCameras(FrameA, FrameB);
            var camera = new MVCameraSdk();
            int width, height;
            // There is no Camera9, so opening by that name fails.
            Assert.False(new MVCameraSdk().OpenCamera("Camera9", 1000, out width, out height));
            Assert.True(camera.OpenCamera("Camera0", 1000, out width, out height));
            Assert.Equal(TestImages.Width, width);
            camera.SetCameraTrigg(true);
            HObject a, b;
            // In trigger mode each of these grabs takes one frame in turn, A and then B, both
            // mirrored as TestImages.Turned gives them.
            Assert.True(camera.GetImage(out a, 0, false, true));
            Assert.True(camera.GetImage(out b, 0, false, true));
            Assert.Equal(TestImages.Turned(FrameA), TestImages.Pixels(a));
            Assert.Equal(TestImages.Turned(FrameB), TestImages.Pixels(b));
            Bitmap bmp;
            Assert.True(camera.GetImage(out bmp));
            Assert.Equal(PixelFormat.Format8bppIndexed, bmp.PixelFormat);
            Assert.Equal(Color.FromArgb(255, 77, 77, 77), bmp.Palette.Entries[77]);
            var bd = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
            var gray = new byte[width * height];
            // Rows are copied one at a time because a bitmap row's stride can be longer than its
            // width.
            for (int r = 0; r < height; r++)
                Marshal.Copy(bd.Scan0 + r * bd.Stride, gray, r * width, width);
            bmp.UnlockBits(bd);
            Assert.Equal(TestImages.Turned(FrameA), gray);
            camera.SetMirror(false, false);
            camera.SetGain(2);
            camera.SetCameraOutPut(1, true);
            Assert.True(camera.GetImage(out b, 0, false, true));
            Assert.Equal(FrameB, TestImages.Pixels(b));
            // With no trigger no frame comes, and only the break ends the wait.
            new Thread(() =>
            {
                Thread.Sleep(200);
                camera.BreakNoWaitImageWait();
            }).Start();
            Assert.False(camera.GetImageNoWait(out a));
        }

        [Fact]
        public void FrameGrabberCameraOpensByNameAndGrabsFrames()
        {
            TestFolder.MakeCameras(FrameA, FrameB);
            var camera = new MV_hCamera();
            int width, height;
            Assert.False(new MV_hCamera().OpenCamera("Camera9", 1000, out width, out height));
            Assert.True(camera.OpenCamera("Camera0", 1000, out width, out height));
            Assert.Equal(TestImages.Height, height);
            HObject img;
            Assert.True(camera.GetImage(out img));
            byte[] pixels = TestImages.Pixels(img);
            // Either frame is accepted because this grab does not fix which of the two comes
            // first.
            Assert.True(pixels.SequenceEqual(TestImages.Turned(FrameA)) || pixels.SequenceEqual(TestImages.Turned(FrameB)));
            Assert.True(camera.GetImageNoWait(out img));
        }
    }
}
