/*
 * Lets the user edit an iRectangle2 with five sliders for its two lengths, row, column and angle,
 * and reports each move to the caller. The constructor keeps the rectangle passed in as both
 * orgRec2 and currentRec2. Load places the sliders from orgRec2, and each Scroll handler writes
 * one field of currentRec2 and calls parChange. Save copies currentRec2 into orgRec2 and passes it
 * to parSave; Cancel passes orgRec2 as it stands; both then dispose the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace iCamera
{
    public partial class FormRectangle2 : ControlLib.BaseDragWindow
    {
        private iRectangle2 orgRec2;
        /// <summary>
        /// Called with currentRec2 after every slider move; may be null.
        /// </summary>
        private Action<iRectangle2> parChange;
        /// <summary>
        /// Called with orgRec2 on both Save and Cancel; may be null.
        /// </summary>
        private Action<iRectangle2> parSave;
        private iRectangle2 currentRec2;
        public FormRectangle2()
        {
            InitializeComponent();
        }
        public FormRectangle2(iRectangle2 Rectangle,Action<iRectangle2> parChange,Action<iRectangle2> parSave)
        {
            InitializeComponent();
            orgRec2 = Rectangle;
            currentRec2 = Rectangle;
            this.parChange = parChange;
            this.parSave = parSave;
        }
        private void TrigChange()
        {
            if(parChange!=null)
            {
                parChange(currentRec2);
            }
        }
        private void TrigSave()
        {
            if(parSave!=null)
            {
                parSave(this.orgRec2);
            }
        }

        /// <summary>
        /// This handler leaves orgRec2 alone and hands it to parSave.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            TrigSave();
            this.Dispose();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The copy must come before TrigSave, or parSave would receive the rectangle as it was
            // at open.
            this.orgRec2 = currentRec2;
            TrigSave();
            this.Dispose();
        }

        private void FormRectangle2_Load(object sender, EventArgs e)
        {
            // Assigning a TrackBar value outside its range throws ArgumentOutOfRangeException, so
            // each value is held to its slider's range: angle 0..180, lengths 0..3000, row and
            // column -1500..1500. The int casts drop the fraction, so 12.9 shows as 12.
            trackAngle.Value = Math.Min(Math.Max((int)this.orgRec2.Angle, trackAngle.Minimum), trackAngle.Maximum);
            trackLen1.Value = Math.Min(Math.Max((int)this.orgRec2.iWidth, trackLen1.Minimum), trackLen1.Maximum);
            trackLen2.Value = Math.Min(Math.Max((int)this.orgRec2.iHeight, trackLen2.Minimum), trackLen2.Maximum);
            trackRow.Value = Math.Min(Math.Max((int)(this.orgRec2.iRow), trackRow.Minimum), trackRow.Maximum);
            trackCol.Value = Math.Min(Math.Max((int)(this.orgRec2.iCol), trackCol.Minimum), trackCol.Maximum);
        }

        /// <summary>
        /// Setting Value in Load does not raise Scroll, so parChange first fires when the user
        /// moves a slider. From then on, the moved field holds a whole number within that slider's
        /// range.
        /// </summary>
        private void trackLen1_Scroll(object sender, EventArgs e)
        {
            currentRec2.iWidth = trackLen1.Value;
            this.TrigChange();
        }

        private void trackLen2_Scroll(object sender, EventArgs e)
        {
            currentRec2.iHeight = trackLen2.Value;
            this.TrigChange();
        }

        private void trackAngle_Scroll(object sender, EventArgs e)
        {
            currentRec2.Angle = trackAngle.Value;
            this.TrigChange();
        }

        private void trackRow_Scroll(object sender, EventArgs e)
        {
            currentRec2.iRow = trackRow.Value;
            this.TrigChange();
        }

        private void trackCol_Scroll(object sender, EventArgs e)
        {
            currentRec2.iCol = trackCol.Value;
            this.TrigChange();
        }
    }
}
