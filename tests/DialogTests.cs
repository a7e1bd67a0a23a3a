/*
 * Opens FormRectangle2 and FormMeasureSetting with callbacks and works their controls through Ui.
 * It checks that each edit reaches the change callback at once, and that closing hands the save
 * callback the edited value on Save and the starting value on Cancel. The rectangle form is also
 * opened with a rectangle outside its sliders' ranges, to show that the rectangle comes back as
 * given.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace iCamera.Tests
{
    public class DialogTests
    {
        [Fact]
        public void RectangleAndMeasureSettingsReportEditsOnSaveAndTheStartOnCancel()
        {
            var start = new iRectangle2 { iRow = 5, iCol = -7, iWidth = 30, iHeight = 8, Angle = 12 };
            iRectangle2 changed = start, saved = start;
            foreach (string button in new[] { "btnSave_Click", "btnCancel_Click" })
            {
                // The second argument receives each live edit, and the third receives the value
                // reported on closing.
                var frm = new FormRectangle2(start, r => changed = r, r => saved = r);
                frm.Show();
                Assert.Equal(30, Ui.Field<TrackBar>(frm, "trackLen1").Value);
                Ui.Field<TrackBar>(frm, "trackLen1").Value = 55;
                Ui.Handle(frm, "trackLen1_Scroll");
                Ui.Field<TrackBar>(frm, "trackCol").Value = 20;
                Ui.Handle(frm, "trackCol_Scroll");
                Assert.Equal(new iRectangle2 { iRow = 5, iCol = 20, iWidth = 55, iHeight = 8, Angle = 12 }, changed);
                Ui.Handle(frm, button);
                Assert.True(frm.IsDisposed);
                // On Cancel the reported rectangle is the one the form opened with, even though
                // the sliders moved.
                Assert.Equal(button == "btnSave_Click" ? changed : start, saved);
            }
            // A rectangle outside the sliders' ranges opens with the sliders at their ends and is
            // kept as it is until a slider moves.
            var outside = new iRectangle2 { iRow = 2000, iCol = -7, iWidth = 30, iHeight = 8, Angle = -30 };
            var far = new FormRectangle2(outside, null, r => saved = r);
            far.Show();
            // For example, row 2000 leaves the row slider at its top of 1500, and angle -30 leaves
            // the angle slider at 0.
            Assert.Equal(1500, Ui.Field<TrackBar>(far, "trackRow").Value);
            Assert.Equal(0, Ui.Field<TrackBar>(far, "trackAngle").Value);
            Ui.Handle(far, "btnSave_Click");
            Assert.Equal(outside, saved);
            var par = new MeasureMinMaxPar(true);
            MeasureMinMaxPar live = par, kept = par;
            foreach (string button in new[] { "btnSave_Click", "btnCancle_Click" })
            {
                // The last argument supplies the length that btnGetOrgLength_Click copies into the
                // setting, here 41.5.
                var frm = new FormMeasureSetting(par, p => kept = p, p => live = p, () => 41.5);
                frm.Show();
                Ui.Field<TrackBar>(frm, "trackSigma").Value = 2;
                Ui.Handle(frm, "trackSigma_Scroll");
                Ui.Field<CheckBox>(frm, "cbxXDirection").Checked = true;
                Ui.Handle(frm, "btnGetOrgLength_Click");
                // Setting the text alone, with no handler called, already updates the live
                // setting.
                Ui.Field<TextBox>(frm, "txtMaxOffSet").Text = "3";
                Assert.Equal(2, live.Sigma);
                Assert.True(live.XDirection);
                Assert.Equal(41.5, live.OrgLength);
                Assert.Equal(3, live.MaxOffSet);
                Ui.Handle(frm, button);
                Assert.Equal(button == "btnSave_Click" ? live : par, kept);
            }
        }
    }
}
