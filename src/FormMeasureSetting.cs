/*
 * Lets the user edit a MeasureMinMaxPar through two sliders, a check box and two text boxes, and
 * reports each edit to the caller. The constructor keeps the parameter passed in as both
 * orgMeasurePar and currentMeasurePar and stores three optional callbacks. Load fills the controls
 * from orgMeasurePar, and each control handler writes one field of currentMeasurePar and then
 * calls ParChange. Save copies currentMeasurePar into orgMeasurePar before handing it to ParSave,
 * while Cancel hands orgMeasurePar to ParSave as it stands; both then dispose the form.
 */
using System;
using System.Windows.Forms;

namespace iCamera
{
    public partial class FormMeasureSetting : ControlLib.BaseDragWindow
    {
        private MeasureMinMaxPar orgMeasurePar;
        private MeasureMinMaxPar currentMeasurePar;
        /// <summary>
        /// Receives orgMeasurePar on both Save and Cancel; when null, TrigSave does nothing.
        /// </summary>
        private Action<MeasureMinMaxPar> ParSave;
        /// <summary>
        /// Receives currentMeasurePar after every edit; when null, TrigChange does nothing.
        /// </summary>
        private Action<MeasureMinMaxPar> ParChange;
        /// <summary>
        /// Supplies a length for the Get button; when null, getOrgLength returns -1, which the
        /// button handler ignores.
        /// </summary>
        private Func<double> GetOrgLength;
        /// <summary>
        /// Leaves the parameters and callbacks unset; only the four-argument constructor supplies
        /// them.
        /// </summary>
        public FormMeasureSetting()
        {
            InitializeComponent();
        }

        public FormMeasureSetting(MeasureMinMaxPar orgPar, Action<MeasureMinMaxPar> ParSave, Action<MeasureMinMaxPar> ParChange, Func<double> GetOrgLength)
        {
            InitializeComponent();
            this.orgMeasurePar = orgPar;
            this.currentMeasurePar = orgPar;
            this.ParSave = ParSave;
            this.ParChange = ParChange;
            this.GetOrgLength = GetOrgLength;
        }

        private void TrigChange()
        {
            if (ParChange != null)
            {
                ParChange(currentMeasurePar);
            }
        }

        private void TrigSave()
        {
            if (ParSave != null)
                ParSave(orgMeasurePar);
        }

        private double getOrgLength()
        {
            if (GetOrgLength == null)
                return -1;
            return GetOrgLength();
        }

        private void trackMinLenth_Scroll(object sender, EventArgs e)
        {
            // The slider gives whole numbers from 0 to 200, so this sets measureMinWidth only to
            // integer values.
            currentMeasurePar.measureMinWidth =trackMinLenth.Value ;
            this.TrigChange();
        }

        private void trackSigma_Scroll(object sender, EventArgs e)
        {
            // The slider gives whole numbers from 0 to 20.
            currentMeasurePar.Sigma = trackSigma.Value;
            this.TrigChange();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // This copy comes before TrigSave so that ParSave receives the edited values.
            this.orgMeasurePar = currentMeasurePar;
            this.TrigSave();
            this.Dispose();
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            // This handler leaves orgMeasurePar alone and passes it to ParSave.
            TrigSave();
            this.Dispose();
        }

        private void FormMeasureSetting_Load(object sender, EventArgs e)
        {
            // Each value must lie within its slider's range (0..200 and 0..20), or the TrackBar
            // throws; the cast drops the fraction, so 3.7 shows as 3. Setting Value does not raise
            // Scroll, so these two lines do not call ParChange.
            trackMinLenth.Value = (int)orgMeasurePar.measureMinWidth;
            trackSigma.Value = (int)orgMeasurePar.Sigma;
            // If this changes the check state, CheckedChanged copies it into currentMeasurePar and
            // ParChange fires during Load.
            cbxXDirection.Checked = this.orgMeasurePar.XDirection;
            // Setting Text raises TextChanged, so these lines also parse the shown text back into
            // currentMeasurePar. For example, 12.3456789 is shown as "12.3457", and OrgLength
            // becomes 12.3457.
            txtOrgLength.Text = orgMeasurePar.OrgLength.ToString("0.0000");
            txtMaxOffSet.Text = orgMeasurePar.MaxOffSet.ToString("0.0000");
        }

        private void cbxXDirection_CheckedChanged(object sender, EventArgs e)
        {
            currentMeasurePar.XDirection = cbxXDirection.Checked;
            this.TrigChange();
        }

        private void btnGetOrgLength_Click(object sender, EventArgs e)
        {
            double org = this.getOrgLength();
            // Only a positive length is shown, so the -1 returned when there is no delegate, and a
            // zero, leave the box alone. Writing the text runs txtOrgLength_TextChanged, which
            // updates OrgLength.
            if (org > 0)
            {
                this.txtOrgLength.Text = org.ToString("0.0000");
            }
        }

        private void txtOrgLength_TextChanged(object sender, EventArgs e)
        {
            if (this.txtOrgLength.Text == null)
                return;
            double org;
            // Text that does not parse, such as an empty box, leaves OrgLength at its last parsed
            // value and raises no change.
            if (!double.TryParse(this.txtOrgLength.Text, out org))
                return;
            this.currentMeasurePar.OrgLength = org;
            this.TrigChange();
            
        }

        private void txtMaxOffSet_TextChanged(object sender, EventArgs e)
        {
            if (this.txtMaxOffSet.Text == null)
                return;
            double org;
            // Same rule as for OrgLength: text that does not parse leaves MaxOffSet unchanged.
            if (!double.TryParse(this.txtMaxOffSet.Text, out org))
                return;
            this.currentMeasurePar.MaxOffSet = org;
            this.TrigChange();
        }
    }
}
