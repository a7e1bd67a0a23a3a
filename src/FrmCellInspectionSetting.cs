/*
 * Edits one cell held in the window's rectangle or circle list at index, with IsRec2 choosing the
 * list. The Cell property looks the cell up in that list on each access, and each control's change
 * handler writes its value into it. A clone taken in the constructor keeps the cell as it was
 * before editing. Cancel puts that clone back into the list slot. Save passes the whole window to
 * the save callback, then the change callback, and closes.
 */
using System;
using System.Windows.Forms;

namespace iCamera
{
    /// <summary>
    /// Sets up one defect cell of a window, a rotated rectangle or a circle. Every edit goes
    /// straight into the cell, so the debug view shows it at once.
    /// </summary>
    public partial class FrmCellInspectionSetting : ControlLib.BaseDragWindow
    {
        private bool IsRec2;
        private InspectionWindow Window;
        private int index;
        private Action<InspectionWindow> ParChange;
        private Action<InspectionWindow> ParSave;
        private CellInspectionAreaBase orgCell;

        public FrmCellInspectionSetting(bool IsRec2, InspectionWindow Window, int index, Action<InspectionWindow> ParChange, Action<InspectionWindow> ParSave)
        {
            InitializeComponent();
            this.IsRec2 = IsRec2;
            this.Window = Window;
            this.index = index;
            this.ParChange = ParChange;
            this.ParSave = ParSave;
            // Cloned before any control is filled, so the copy holds the cell as it was on
            // opening.
            orgCell = Cell.Clone();
            txtName.Text = Cell.InspectionName;
            cbxDynThreshold.Checked = Cell.IsDoDynThreshold;
            // SetValue clamps to each control's range, so a stored value outside it is shown at
            // the nearest limit.
            SetValue(numBinaryThresh, Cell.BinaryThresh);
            SetValue(numMeanSigma, Cell.MeanSigma);
            SetValue(numDynThreshold, Cell.DynThreshold);
            SetValue(numMinArea, Cell.MinArea);
            SetValue(numClosingCircle, Cell.ClosingCircle);
            SetValue(numOpeningCircle, Cell.OpeningCircle);
            // A rectangle's geometry is edited in a separate window behind btnRec2; a circle's
            // row, column and radius are edited here.
            btnRec2.Visible = IsRec2;
            grpCircle.Visible = !IsRec2;
            if (!IsRec2)
            {
                iCircle circle = Window.CellInspectionCircleList[index].Circle;
                SetValue(numRow, circle.iRow);
                SetValue(numCol, circle.iCol);
                SetValue(numRadius, circle.iRadius);
            }
        }

        private CellInspectionAreaBase Cell
        {
            get
            {
                if (IsRec2)
                    return Window.CellInspectionRec2List[index];
                return Window.CellInspectionCircleList[index];
            }
        }

        private static void SetValue(NumericUpDown num, double value)
        {
            // Clamps after the cast to decimal; with Minimum 0 and Maximum 255, a value of 300.7
            // becomes 255 and -4 becomes 0.
            num.Value = Math.Min(num.Maximum, Math.Max(num.Minimum, (decimal)value));
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            Cell.InspectionName = txtName.Text;
        }

        private void cbxDynThreshold_CheckedChanged(object sender, EventArgs e)
        {
            Cell.IsDoDynThreshold = cbxDynThreshold.Checked;
        }

        private void num_ValueChanged(object sender, EventArgs e)
        {
            CellInspectionAreaBase cell = Cell;
            double value = (double)((NumericUpDown)sender).Value;
            // One handler serves the six parameter controls, matched by reference; any other
            // sender changes nothing.
            if (sender == numBinaryThresh)
                cell.BinaryThresh = value;
            else if (sender == numMeanSigma)
                cell.MeanSigma = value;
            else if (sender == numDynThreshold)
                cell.DynThreshold = value;
            else if (sender == numMinArea)
                cell.MinArea = value;
            else if (sender == numClosingCircle)
                cell.ClosingCircle = value;
            else if (sender == numOpeningCircle)
                cell.OpeningCircle = value;
        }

        private void numCircle_ValueChanged(object sender, EventArgs e)
        {
            if (IsRec2)
                return;
            // Builds a fresh iCircle from all three controls whenever any one changes, and
            // replaces the cell's circle with it.
            iCircle circle = new iCircle();
            circle.iRow = (double)numRow.Value;
            circle.iCol = (double)numCol.Value;
            circle.iRadius = (double)numRadius.Value;
            Window.CellInspectionCircleList[index].Circle = circle;
        }

        private void btnRec2_Click(object sender, EventArgs e)
        {
            CellInspectionParRec2Roi cell = Window.CellInspectionRec2List[index];
            // Both the change callback and the save callback assign the new rectangle to the cell,
            // so the edit reaches it either way.
            FormRectangle2 frm = new FormRectangle2(cell.Rec2, rec2 => cell.Rec2 = rec2, rec2 => cell.Rec2 = rec2);
            frm.Show(this);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The save callback runs before the change callback; each receives the whole window,
            // and a null callback is skipped.
            if (ParSave != null)
                ParSave(Window);
            if (ParChange != null)
                ParChange(Window);
            this.Close();
        }

        /// <summary>
        /// Puts the cell back as it was when the dialog opened.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The clone replaces the list entry rather than having its values copied back, so the
            // edited object leaves the list.
            if (IsRec2)
                Window.CellInspectionRec2List[index] = (CellInspectionParRec2Roi)orgCell;
            else
                Window.CellInspectionCircleList[index] = (CellInspectionParCircleRoi)orgCell;
            this.Close();
        }
    }
}
