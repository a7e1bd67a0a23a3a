/*
 * UI tests run VisionCamera and MV_hCamera on folder cameras that TestFolder makes from stored
 * frames. They check the live view, drawing rectangles, teaching a part and closing a frame
 * grabber view. Frames are stored turned 180 degrees wherever the test then expects the view to
 * show Frame unturned. SetRoi and SetPart block until the drawing ends, so Ui.Script queues the
 * mouse steps first. Its background thread posts each step to the form's thread while those calls
 * pump messages.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using HalconDotNet;
using Xunit;

namespace iCamera.Tests
{
    public class ViewTests
    {
        /// <summary>
        /// The part at (120, 160), unturned, is what every view check compares against.
        /// </summary>
        private static readonly byte[] Frame = TestImages.Board(120, 160, 0);

        private static void AssertShowsFrame(Control view)
        {
            // The points cover the part's centre, spots on its body and the plain board, and the
            // painted red value must equal the frame's gray at the same coordinates.
            using (Bitmap shown = Ui.Shown(view))
                foreach (var p in new[] { new Point(160, 120), new Point(175, 115), new Point(40, 40), new Point(145, 105) })
                    Assert.Equal(Frame[p.Y * TestImages.Width + p.X], shown.GetPixel(p.X, p.Y).R);
        }

        [Fact]
        public void LiveViewsShowTheCameraFrames()
        {
            // The frame is stored turned, because the comparison expects the view to show Frame
            // itself.
            TestFolder.MakeCameras(TestImages.Turned(Frame));
            var camera = new VisionCamera(0);
            Panel panel;
            using (Form form = Ui.FormWithPanel(out panel))
            {
                camera.SetCurrentWnd(panel);
                // Gives the live view time to paint before it is compared.
                Ui.Pump(300);
                AssertShowsFrame(Ui.View(panel));
                var window = new InspectionWindow { PartName = "C1", Roi = new iRectangle1 { iRow = 60, iCol = 60, iWidth = 41, iHeight = 21 } };
                camera.SetRoiShowWnd(panel, new[] { window });
                Ui.Pump(300);
                using (Bitmap shown = Ui.Shown(Ui.View(panel)))
                {
                    // The window's rectangle is outlined over the frame.
                    Assert.Equal(Color.Green.ToArgb(), shown.GetPixel(60, 50).ToArgb());
                    // Inside the outline, the frame still shows through unchanged.
                    Assert.Equal(Frame[60 * TestImages.Width + 60], shown.GetPixel(60, 60).R);
                }
            }
        }
    
        [Fact]
        public void DrawingARectangleTakesThePressThenTheDragAndClosingKeepsTheOriginal()
        {
            TestFolder.MakeCameras(Frame);
            var camera = new VisionCamera(0);
            var org = new InspectionWindow { PartName = "R1", Roi = new iRectangle1 { iRow = 50, iCol = 50, iWidth = 20, iHeight = 10 } };
            var others = new[] { new InspectionWindow { PartName = "R0" } };
            Panel panel;
            InspectionWindow result;
            using (Form form = Ui.FormWithPanel(out panel))
            {
                // Press at x 160, y 120, drag by 40 and 30, release, then a right click ends the
                // drawing.
                Ui.Script(form,
                    () => Ui.Mouse(Ui.View(panel), "Down", MouseButtons.Left, 160, 120),
                    () => Ui.Mouse(Ui.View(panel), "Move", MouseButtons.Left, 200, 150),
                    () => Ui.Mouse(Ui.View(panel), "Up", MouseButtons.Left, 200, 150),
                    () => Ui.Mouse(Ui.View(panel), "Down", MouseButtons.Right, 10, 10));
                // SetRoi returns only after that right click, because its own loop pumps the
                // queued steps.
                camera.SetRoi(panel, others, org, out result);
            }
            // The new window's row and column come from the press point, and its size is the
            // original one grown by the drag: 20 + 40 wide and 10 + 30 high.
            Assert.Equal(120, result.Roi.iRow);
            Assert.Equal(160, result.Roi.iCol);
            Assert.Equal(20 + 40, result.Roi.iWidth);
            Assert.Equal(10 + 30, result.Roi.iHeight);
            var kept = new InspectionWindow { PartName = "R2", Roi = new iRectangle1 { iRow = 70, iCol = 80, iWidth = 30, iHeight = 20 } };
            using (Form form = Ui.FormWithPanel(out panel))
            {
                // Closing the form instead of right-clicking ends the drawing without a change.
                Ui.Script(form, () => Ui.Mouse(Ui.View(panel), "Down", MouseButtons.Left, 100, 100), () => form.Close());
                camera.SetRoi(panel, others, kept, out result);
            }
            // The result is the very object passed in, with its values unchanged.
            Assert.Same(kept, result);
            Assert.Equal(70, result.Roi.iRow);
            Assert.Equal(30, result.Roi.iWidth);
            iRectangle1 roi;
            using (Form form = Ui.FormWithPanel(out panel))
            {
                // There is no release here, so the move happens with the left button still held
                // before the right click.
                Ui.Script(form,
                    () => Ui.Mouse(Ui.View(panel), "Down", MouseButtons.Left, 30, 40),
                    () => Ui.Mouse(Ui.View(panel), "Move", MouseButtons.Left, 35, 60),
                    () => Ui.Mouse(Ui.View(panel), "Down", MouseButtons.Right, 35, 60));
                camera.SetRoi(panel, new iRectangle1(true), out roi);
            }
            // The row and column come from the press at y 40, x 30.
            Assert.Equal(new iRectangle1 { iRow = 40, iCol = 30, iWidth = 15, iHeight = 30 }, roi);
            using (Form form = Ui.FormWithPanel(out panel))
            {
                Ui.Script(form, () => form.Close());
                // Closing before any press leaves the out rectangle equal to a default
                // iRectangle1.
                camera.SetRoi(panel, new iRectangle1(true), out roi);
            }
            Assert.Equal(new iRectangle1(), roi);
        }

        /// <summary>
        /// Teaches one side of a part from the camera's frame: press at the part's centre, drag to
        /// 80 x 60, right click.
        /// </summary>
        internal static bool TeachSide(VisionCamera camera, bool opposite, ref PartPO part)
        {
            Panel panel;
            using (Form form = Ui.FormWithPanel(out panel))
            {
                // The press lands on the part's centre, and the drag adds 70 columns and 50 rows.
                Ui.Script(form,
                    () => Ui.Mouse(Ui.View(panel), "Down", MouseButtons.Left, 160, 120),
                    () => Ui.Mouse(Ui.View(panel), "Move", MouseButtons.Left, 230, 170),
                    () => Ui.Mouse(Ui.View(panel), "Down", MouseButtons.Right, 230, 170));
                // The form is closed and disposed only after SetPart returns.
                return camera.SetPart(panel, opposite, ref part);
            }
        }

        [Fact]
        public void TeachingBothSidesFillsThePartSoItSavesAllItsFiles()
        {
            TestFolder.MakeCameras(TestImages.Turned(Frame));
            // Camera 1 shows the part turned 180 degrees, which is what the opposite side is
            // taught from.
            TestFolder.AddCamera(1, TestImages.Turned(TestImages.Board(120, 160, 180)));
            var part = new PartPO { Name = "T1" };
            Assert.True(TeachSide(new VisionCamera(0), false, ref part));
            // With only one side taught, the test expects saving to fail.
            Assert.False(part.SavePart());
            Assert.True(TeachSide(new VisionCamera(1), true, ref part));
            Assert.True(part.SavePart());
            // With both sides taught, saving writes six files into the part's folder.
            Assert.Equal(6, Directory.GetFiles("D:/PcbParts/T1").Length);
            HTuple width, height;
            HOperatorSet.GetImageSize(part.PartImg, out width, out height);
            Assert.Equal(81, width.I);
            double row, col, angle, score;
            var search = new iRectangle1 { iRow = 120, iCol = 160, iWidth = 200, iHeight = 150 };
            // The opposite model, taught at 180 degrees, must find the part at 185 degrees, so the
            // expected angle is 5, within one, and the row is 100.
            Assert.True(BaseAction.Instance.FindModel(part.OppositeShapeModel, TestImages.ToHObject(TestImages.Board(100, 150, 185)), search, 0.5, out row, out col, out angle, out score, true));
            Assert.InRange(row, 99, 101);
            Assert.InRange(angle, 4, 6);
        }

        [Fact]
        public void FrameGrabberCameraShowsItsFramesUntilClosed()
        {
            TestFolder.MakeCameras(TestImages.Turned(Frame));
            var camera = new MV_hCamera();
            int width, height;
            // The camera is opened by its folder name.
            Assert.True(camera.OpenCamera("Camera0", 1000, out width, out height));
            Panel panel;
            using (Form form = Ui.FormWithPanel(out panel))
            {
                System.Action close;
                camera.SetCurrentImageWnd(panel, out close, true);
                Ui.Pump(300);
                HWindowControl view = Ui.View(panel);
                AssertShowsFrame(view);
                // Calling the delegate handed back by SetCurrentImageWnd must dispose the view.
                close();
                Assert.True(view.IsDisposed);
            }
        }
    }
}
