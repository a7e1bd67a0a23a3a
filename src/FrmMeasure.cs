using System;

namespace iCamera
{
    /// <summary>
    /// Sets up one measurement of a window: its name, its rectangle through FormRectangle2 and its
    /// settings through FormMeasureSetting. Every edit goes straight into the measure, so the
    /// debug view shows it at once.
    /// </summary>
    public partial class FrmMeasure : ControlLib.BaseDragWindow
    {
        private InspectionWindow Window;
        private int measureIndex;
        private Action<InspectionWindow> ParChange;
        private Action<InspectionWindow> ParSave;
        private Func<double> GetOrgLength;
        private MeasureRec2MinMax orgMeasure;

        public FrmMeasure(InspectionWindow Window, int measureIndex, Action<InspectionWindow> ParChange, Action<InspectionWindow> ParSave, Func<double> GetOrgLength)
        {
            InitializeComponent();
            this.Window = Window;
            this.measureIndex = measureIndex;
            this.ParChange = ParChange;
            this.ParSave = ParSave;
            this.GetOrgLength = GetOrgLength;
            orgMeasure = Window.MeasureList[measureIndex].Clone();
            txtName.Text = orgMeasure.Name;
        }

        private MeasureRec2MinMax Measure
        {
            get { return Window.MeasureList[measureIndex]; }
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            Measure.Name = txtName.Text;
        }

        private void btnRec2_Click(object sender, EventArgs e)
        {
            FormRectangle2 frm = new FormRectangle2(Measure.Rec2, rec2 => Measure.Rec2 = rec2, rec2 => Measure.Rec2 = rec2);
            frm.Show(this);
        }

        private void btnMeasurePar_Click(object sender, EventArgs e)
        {
            FormMeasureSetting frm = new FormMeasureSetting(Measure.MeasurePar, par => Measure.MeasurePar = par, par => Measure.MeasurePar = par, GetOrgLength);
            frm.Show(this);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (ParSave != null)
                ParSave(Window);
            if (ParChange != null)
                ParChange(Window);
            this.Close();
        }

        /// <summary>
        /// Puts the measure back as it was when the dialog opened.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Window.MeasureList[measureIndex] = orgMeasure;
            this.Close();
        }
    }
}
