using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DataDefineLib;
using Xunit;

namespace iCamera.Tests
{
    public class InspectionTests : IDisposable
    {
        private readonly Form form;
        private readonly Panel panel;
        /// <summary>
        /// The taught part and the window are instance fields, so each test gets fresh copies that
        /// the setup tests may change.
        /// </summary>
        private readonly PartPO[] parts = { PartTests.Teach("I1") };
        /// <summary>
        /// The window is centred at row 120, column 160, which is where the inspections below find
        /// the part.
        /// </summary>
        private readonly InspectionWindow[] windows = { new InspectionWindow { PartName = "I1", Roi = new iRectangle1 { iRow = 120, iCol = 160, iWidth = 120, iHeight = 100 } } };

        /// <summary>
        /// Cameras 0, 1 and 2 serve the part in place, the part turned by 180 degrees and an empty
        /// board. The window measures the part's back end across (40 long) and has a circle and a
        /// rectangle cell on the part's dark dot.
        /// </summary>
        public InspectionTests()
        {
            TestFolder.MakeCameras(TestImages.Turned(TestImages.Board(120, 160, 0)));
            TestFolder.AddCamera(1, TestImages.Turned(TestImages.Board(120, 160, 180)));
            TestFolder.AddCamera(2, TestImages.Turned(TestImages.Board(120, 160, 0, false)));
            // Tool offsets are relative to the found part: with the part at about (120, 160) and
            // angle 0, this rectangle is centred near (120, 135).
            var measure = new MeasureRec2MinMax("width");
            measure.Rec2 = new iRectangle2 { iRow = 0, iCol = -25, iWidth = 30, iHeight = 3, Angle = 90 };
            measure.MeasurePar.Sigma = 1;
            measure.MeasurePar.OrgLength = 40;
            windows[0].MeasureList.Add(measure);
            // Both cells sit at offsets (-5, 15) on the part's dark dot, so each finds exactly one
            // defect there.
            windows[0].CellInspectionCircleList.Add(new CellInspectionParCircleRoi { Circle = new iCircle { iRow = -5, iCol = 15, iRadius = 4.5 } });
            windows[0].CellInspectionRec2List.Add(new CellInspectionParRec2Roi { Rec2 = new iRectangle2 { iRow = -5, iCol = 15, iWidth = 4, iHeight = 4 } });
            form = Ui.FormWithPanel(out panel);
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private VisionCamera Camera(int index)
        {
            var camera = new VisionCamera(index);
            // Gives the camera this test's panel to draw its results on.
            camera.SetResltWnd(panel);
            return camera;
        }

        [Fact]
        public void EachWindowIsJudgedOkReversedOrMixed()
        {
            iPt[] pts;
            double[] angle, score;
            bool[] ok, mix;
            List<double[]> lengths;
            // The verdicts are told apart by ok and mix: in place is (true, false), turned round
            // is (false, false), and an empty board is (false, true) with score 0 and point (0,
            // 0).
            Assert.True(Camera(0).InspectPartPO(windows, parts, out pts, out angle, out ok, out mix, out score, out lengths));
            Assert.True(ok[0]);
            Assert.False(mix[0]);
            Assert.InRange(pts[0].iRow, 119, 121);
            Assert.InRange(pts[0].iCol, 159, 161);
            Assert.InRange(angle[0], -1, 1);
            Assert.InRange(score[0], 0.7, 1);
            Assert.InRange(lengths[0][0], 39, 41);
            // The turned part is still found at the window's centre, but no lengths are given for
            // a window judged this way.
            Assert.True(Camera(1).InspectPartPO(windows, parts, out pts, out angle, out ok, out mix, out score, out lengths));
            Assert.False(ok[0]);
            Assert.False(mix[0]);
            Assert.InRange(pts[0].iRow, 119, 121);
            Assert.Null(lengths[0]);
            Assert.True(Camera(2).InspectPartPO(windows, parts, out pts, out angle, out ok, out mix, out score, out lengths));
            Assert.False(ok[0]);
            Assert.True(mix[0]);
            Assert.Equal(0, score[0]);
            Assert.Equal(new iPt(0, 0), pts[0]);
        }

        private static void WithinSeconds(int seconds, Action action)
        {
            // Task.Wait with a time-out only stops waiting, so a call that hangs keeps running on
            // its pool thread after the test fails.
            Assert.True(Task.Run(action).Wait(seconds * 1000), "did not return in time");
        }

        [Fact]
        public void TriggeredCycleInspectsOneFramePerTrigger()
        {
            // The cycle starts straight after the camera opens, with no image taken before.
            VisionCamera camera = Camera(0);
            camera.StartInspection(2, windows, parts);
            camera.WaitForPhotoFrame();
            camera.SoftTrig();
            // Camera 0 holds a single frame, so both triggers deliver the same image and both
            // results should be OK.
            Thread.Sleep(300);
            camera.SoftTrig();
            WithinSeconds(10, camera.WaitForInspectionDone);
            InspectionRslt[] results = camera.GetInspectionResult();
            Assert.Equal(2, results.Length);
            Assert.True(results[0].IsPartOK[0] && results[1].IsPartOK[0]);
            Assert.InRange(results[1].PartPos[0].iCol, 159, 161);
            // Polls up to 100 times at 10 ms, about one second, for capture to report done once
            // the results are in.
            for (int i = 0; i < 100 && !camera.IsVisionCaptureDone(); i++)
                Thread.Sleep(10);
            Assert.True(camera.IsVisionCaptureDone());
            // A three-frame cycle with no trigger at all must still end on a break within two
            // seconds.
            camera.StartInspection(3, windows, parts);
            camera.WaitForPhotoFrame();
            WithinSeconds(2, camera.BreakInspection);
        }

        [Fact]
        public void BreakWaitsForTheFrameStillBeingInspected()
        {
            VisionCamera camera = Camera(0);
            // Twenty copies of the window make one frame slow to inspect, so the break below lands
            // while that frame is still in progress.
            InspectionWindow[] many = Enumerable.Repeat(windows[0], 20).ToArray();
            camera.StartInspection(2, many, Enumerable.Repeat(parts[0], 20).ToArray());
            camera.WaitForPhotoFrame();
            camera.SoftTrig();
            Thread.Sleep(100);
            WithinSeconds(30, camera.BreakInspection);
            // Every window of the first frame is OK, which shows that the break let its inspection
            // finish rather than dropping it.
            Assert.All(camera.GetInspectionResult()[0].IsPartOK, Assert.True);
        }

        [Fact]
        public void AFrameWhoseTriggerNeverComesIsReleasedAfterTheTimeOut()
        {
            VisionCamera camera = Camera(0);
            // A single-window inspection runs first, so, unlike the triggered test, this cycle
            // starts after an image has already been taken.
            Assert.True(camera.InspectPartPO(windows[0], parts[0]));
            camera.StartInspection(2, windows, parts);
            camera.WaitForPhotoFrame();
            // Only one trigger is sent for a two-frame cycle, so the second result is the
            // timed-out one, failed with score 0.
            camera.SoftTrig();
            WithinSeconds(10, camera.WaitForInspectionDone);
            InspectionRslt[] results = camera.GetInspectionResult();
            Assert.True(results[0].IsPartOK[0]);
            Assert.False(results[1].IsPartOK[0]);
            Assert.Equal(0, results[1].Score[0]);
        }

        [Fact]
        public void AsyncInspectionFillsTheCamerasBoardRecord()
        {
            // The record is built from an empty window list and this window list; with camera
            // index 1 the result lands in entry 1, while entry 0 reports its camera as not
            // enabled.
            var record = new InlinePart(new InspectionWindow[0], windows);
            // The call returns before the work is done, so completion is read from
            // isInspectionDone, polled up to 500 times at 10 ms, about 5 s.
            Assert.True(Camera(0).AsyncInspectPart(windows, parts, 1, ref record));
            for (int i = 0; i < 500 && !record.InspectionResultArr[1].isInspectionDone; i++)
                Thread.Sleep(10);
            CameraInspectionResult result = record.InspectionResultArr[1];
            Assert.True(result.isInspectionDone && result.isInspectionSuccesed && result.isCameraEnabled);
            Assert.False(record.InspectionResultArr[0].isCameraEnabled);
            WindowResult window = result.windowResultArr[0];
            Assert.InRange(window.measureResultArr[0].MeasureActualLength, 39, 41);
            Assert.Equal(1, window.defectResultArrCircleCell[0].DefectCount);
            Assert.InRange(window.defectResultArrCircleCell[0].DefectArea[0], 20, 40);
            Assert.Equal(1, window.defectResultArrRec2Cell[0].DefectCount);
        }
    
        /// <summary>
        /// Whether the dialog's debug view shows green (a drawn outline) at an image row within a
        /// few columns; the view scales the image to its panel. The view redraws in the
        /// background, so a wait may be given for the green to show.
        /// </summary>
        private static bool DebugShowsGreen(Form dialog, int row, int col, int waitMilliseconds = 0)
        {
            // Each poll calls this method with no wait, so a 3000 ms wait makes up to 150 checks
            // 20 ms apart before the final check below.
            for (int i = 0; i < waitMilliseconds / 20 && !DebugShowsGreen(dialog, row, col); i++)
                Thread.Sleep(20);
            using (var shown = Ui.Shown(Ui.View(Ui.Field<Panel>(dialog, "panel"))))
            {
                // Example: a view twice the image's width gives scale 2, so image point (145, 182)
                // is checked at y 291 across x 362 to 367, which covers three image columns around
                // 182.
                double scale = (double)shown.Width / TestImages.Width;
                return Enumerable.Range((int)((col - 1) * scale), (int)(3 * scale))
                    .Any(c => shown.GetPixel(c, (int)((row + 0.5) * scale)).ToArgb() == System.Drawing.Color.Green.ToArgb());
            }
        }

        [Fact]
        public void MeasurementSetupShowsEditsLiveThenSavesOrPutsBack()
        {
            VisionCamera camera = Camera(0);
            InspectionWindow saved = null;
            bool before = true, after = false;
            string orgLength = null;
            // The steps are given before SetMeasureRec2, which opens FrmMeasure and the dialogs
            // the steps act on.
            Ui.Script(form,
                () => Ui.Handle(Ui.Open<FrmMeasure>(), "btnRec2_Click"),
                () =>
                {
                    // At column offset -25 the rectangle is centred near (120, 135), away from
                    // image point (145, 182); moving it to offset 25 centres it near (120, 185),
                    // and the outline should then pass through that point.
                    before = DebugShowsGreen(Ui.Open<FrmMeasure>(), 145, 182);
                    var rect = Ui.Open<FormRectangle2>();
                    Ui.Field<TrackBar>(rect, "trackCol").Value = 25;
                    Ui.Handle(rect, "trackCol_Scroll");
                },
                () => after = DebugShowsGreen(Ui.Open<FrmMeasure>(), 145, 182, 3000),
                () =>
                {
                    Ui.Handle(Ui.Open<FormRectangle2>(), "btnSave_Click");
                    Ui.Handle(Ui.Open<FrmMeasure>(), "btnMeasurePar_Click");
                },
                () =>
                {
                    var settings = Ui.Open<FormMeasureSetting>();
                    Ui.Field<TextBox>(settings, "txtOrgLength").Text = "1";
                    // The typed 1 is replaced by the measured length of about 40, which the save
                    // keeps in MeasurePar.OrgLength.
                    Ui.Handle(settings, "btnGetOrgLength_Click");
                    orgLength = Ui.Field<TextBox>(settings, "txtOrgLength").Text;
                    Ui.Handle(settings, "btnSave_Click");
                },
                () => Ui.Handle(Ui.Open<FrmMeasure>(), "btnSave_Click"));
            camera.SetMeasureRec2(windows[0], parts[0], 0, w => saved = w);
            Assert.Same(windows[0], saved);
            Assert.False(before);
            Assert.True(after);
            Assert.InRange(double.Parse(orgLength), 39, 41);
            MeasureRec2MinMax measure = windows[0].MeasureList[0];
            Assert.Equal(25, measure.Rec2.iCol);
            Assert.InRange(measure.MeasurePar.OrgLength, 39, 41);
            saved = null;
            // In the second run the rename is cancelled, so the save callback is not called and
            // the window keeps its name and the column saved before.
            Ui.Script(form,
                () => Ui.Field<TextBox>(Ui.Open<FrmMeasure>(), "txtName").Text = "renamed",
                () => Ui.Handle(Ui.Open<FrmMeasure>(), "btnCancel_Click"));
            camera.SetMeasureRec2(windows[0], parts[0], 0, w => saved = w);
            Assert.Null(saved);
            Assert.Equal("width", windows[0].MeasureList[0].Name);
            Assert.Equal(25, windows[0].MeasureList[0].Rec2.iCol);
        }

        [Fact]
        public void DefectCellSetupShowsEditsLiveThenSavesOrPutsBack()
        {
            VisionCamera camera = Camera(0);
            InspectionWindow saved = null;
            bool before = true, after = false;
            Ui.Script(form,
                () =>
                {
                    var dialog = Ui.Open<FrmCellInspectionSetting>();
                    // With the part at about (120, 160) and angle 0, offsets (-5, -15) put the
                    // circle's centre near (115, 145), so its left edge, 4.5 away, falls near
                    // column 141; at the old offset 15 the circle sat near column 175.
                    before = DebugShowsGreen(dialog, 115, 141);
                    Ui.Field<NumericUpDown>(dialog, "numCol").Value = -15;
                    Ui.Field<NumericUpDown>(dialog, "numMinArea").Value = 50;
                },
                () => after = DebugShowsGreen(Ui.Open<FrmCellInspectionSetting>(), 115, 141, 3000),
                () => Ui.Handle(Ui.Open<FrmCellInspectionSetting>(), "btnSave_Click"));
            // false selects the circle cells and true the rectangle cells, as the lists checked
            // after each call show.
            camera.SetRec2CircleInspection(false, windows[0], parts[0], 0, w => saved = w);
            Assert.Same(windows[0], saved);
            Assert.False(before);
            Assert.True(after);
            CellInspectionParCircleRoi circle = windows[0].CellInspectionCircleList[0];
            Assert.Equal(new iCircle { iRow = -5, iCol = -15, iRadius = 4.5 }, circle.Circle);
            Assert.Equal(50, circle.MinArea);
            // DynThreshold was not edited in the dialog and reads 15 after saving.
            Assert.Equal(15, circle.DynThreshold);
            saved = null;
            double width = 0;
            Ui.Script(form,
                () => Ui.Handle(Ui.Open<FrmCellInspectionSetting>(), "btnRec2_Click"),
                () =>
                {
                    var rect = Ui.Open<FormRectangle2>();
                    Ui.Field<TrackBar>(rect, "trackLen1").Value = 10;
                    Ui.Handle(rect, "trackLen1_Scroll");
                    // The width is read while the dialog is still open, so it shows the live edit
                    // of 10, which Cancel then puts back to 4.
                    width = windows[0].CellInspectionRec2List[0].Rec2.iWidth;
                    Ui.Handle(Ui.Open<FrmCellInspectionSetting>(), "btnCancel_Click");
                });
            camera.SetRec2CircleInspection(true, windows[0], parts[0], 0, w => saved = w);
            Assert.Null(saved);
            Assert.Equal(10, width);
            Assert.Equal(4, windows[0].CellInspectionRec2List[0].Rec2.iWidth);
        }
    }
}
