using ControlLib;

namespace iCamera
{
    partial class FrmCellInspectionSetting : BaseDragWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel = new System.Windows.Forms.Panel();
            this.txtName = new System.Windows.Forms.TextBox();
            this.cbxDynThreshold = new System.Windows.Forms.CheckBox();
            this.numBinaryThresh = new System.Windows.Forms.NumericUpDown();
            this.numMeanSigma = new System.Windows.Forms.NumericUpDown();
            this.numDynThreshold = new System.Windows.Forms.NumericUpDown();
            this.numMinArea = new System.Windows.Forms.NumericUpDown();
            this.numClosingCircle = new System.Windows.Forms.NumericUpDown();
            this.numOpeningCircle = new System.Windows.Forms.NumericUpDown();
            this.btnRec2 = new System.Windows.Forms.Button();
            this.grpCircle = new System.Windows.Forms.GroupBox();
            this.numRow = new System.Windows.Forms.NumericUpDown();
            this.numCol = new System.Windows.Forms.NumericUpDown();
            this.numRadius = new System.Windows.Forms.NumericUpDown();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numBinaryThresh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMeanSigma)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDynThreshold)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinArea)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numClosingCircle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numOpeningCircle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRadius)).BeginInit();
            this.grpCircle.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Location = new System.Drawing.Point(12, 12);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(640, 480);
            this.panel.TabIndex = 0;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(670, 30);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(160, 21);
            this.txtName.TabIndex = 1;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // cbxDynThreshold
            // 
            this.cbxDynThreshold.Location = new System.Drawing.Point(670, 60);
            this.cbxDynThreshold.Name = "cbxDynThreshold";
            this.cbxDynThreshold.Size = new System.Drawing.Size(160, 16);
            this.cbxDynThreshold.TabIndex = 2;
            this.cbxDynThreshold.AutoSize = true;
            this.cbxDynThreshold.Text = "Dynamic threshold";
            this.cbxDynThreshold.UseVisualStyleBackColor = true;
            this.cbxDynThreshold.CheckedChanged += new System.EventHandler(this.cbxDynThreshold_CheckedChanged);
            // 
            // numBinaryThresh
            // 
            this.numBinaryThresh.Location = new System.Drawing.Point(760, 90);
            this.numBinaryThresh.Name = "numBinaryThresh";
            this.numBinaryThresh.Size = new System.Drawing.Size(70, 21);
            this.numBinaryThresh.TabIndex = 3;
            this.numBinaryThresh.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numBinaryThresh.ValueChanged += new System.EventHandler(this.num_ValueChanged);
            // 
            // numMeanSigma
            // 
            this.numMeanSigma.Location = new System.Drawing.Point(760, 120);
            this.numMeanSigma.Name = "numMeanSigma";
            this.numMeanSigma.Size = new System.Drawing.Size(70, 21);
            this.numMeanSigma.TabIndex = 4;
            this.numMeanSigma.Maximum = new decimal(new int[] { 64, 0, 0, 0 });
            this.numMeanSigma.ValueChanged += new System.EventHandler(this.num_ValueChanged);
            // 
            // numDynThreshold
            // 
            this.numDynThreshold.Location = new System.Drawing.Point(760, 150);
            this.numDynThreshold.Name = "numDynThreshold";
            this.numDynThreshold.Size = new System.Drawing.Size(70, 21);
            this.numDynThreshold.TabIndex = 5;
            this.numDynThreshold.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numDynThreshold.ValueChanged += new System.EventHandler(this.num_ValueChanged);
            // 
            // numMinArea
            // 
            this.numMinArea.Location = new System.Drawing.Point(760, 180);
            this.numMinArea.Name = "numMinArea";
            this.numMinArea.Size = new System.Drawing.Size(70, 21);
            this.numMinArea.TabIndex = 6;
            this.numMinArea.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numMinArea.ValueChanged += new System.EventHandler(this.num_ValueChanged);
            // 
            // numClosingCircle
            // 
            this.numClosingCircle.Location = new System.Drawing.Point(760, 210);
            this.numClosingCircle.Name = "numClosingCircle";
            this.numClosingCircle.Size = new System.Drawing.Size(70, 21);
            this.numClosingCircle.TabIndex = 7;
            this.numClosingCircle.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            this.numClosingCircle.DecimalPlaces = 1;
            this.numClosingCircle.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            this.numClosingCircle.ValueChanged += new System.EventHandler(this.num_ValueChanged);
            // 
            // numOpeningCircle
            // 
            this.numOpeningCircle.Location = new System.Drawing.Point(760, 240);
            this.numOpeningCircle.Name = "numOpeningCircle";
            this.numOpeningCircle.Size = new System.Drawing.Size(70, 21);
            this.numOpeningCircle.TabIndex = 8;
            this.numOpeningCircle.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            this.numOpeningCircle.DecimalPlaces = 1;
            this.numOpeningCircle.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            this.numOpeningCircle.ValueChanged += new System.EventHandler(this.num_ValueChanged);
            // 
            // btnRec2
            // 
            this.btnRec2.Location = new System.Drawing.Point(670, 270);
            this.btnRec2.Name = "btnRec2";
            this.btnRec2.Size = new System.Drawing.Size(160, 23);
            this.btnRec2.TabIndex = 9;
            this.btnRec2.Text = "Rectangle";
            this.btnRec2.UseVisualStyleBackColor = true;
            this.btnRec2.Click += new System.EventHandler(this.btnRec2_Click);
            // 
            // grpCircle
            // 
            this.grpCircle.Location = new System.Drawing.Point(670, 270);
            this.grpCircle.Name = "grpCircle";
            this.grpCircle.Size = new System.Drawing.Size(160, 110);
            this.grpCircle.TabIndex = 10;
            this.grpCircle.Text = "Circle";
            this.grpCircle.Controls.Add(this.numRow);
            this.grpCircle.Controls.Add(this.numCol);
            this.grpCircle.Controls.Add(this.numRadius);
            this.grpCircle.Controls.Add(this.label8);
            this.grpCircle.Controls.Add(this.label9);
            this.grpCircle.Controls.Add(this.label10);
            // 
            // numRow
            // 
            this.numRow.Location = new System.Drawing.Point(84, 20);
            this.numRow.Name = "numRow";
            this.numRow.Size = new System.Drawing.Size(70, 21);
            this.numRow.TabIndex = 11;
            this.numRow.Maximum = new decimal(new int[] { 1500, 0, 0, 0 });
            this.numRow.Minimum = new decimal(new int[] { 1500, 0, 0, -2147483648 });
            this.numRow.DecimalPlaces = 1;
            this.numRow.ValueChanged += new System.EventHandler(this.numCircle_ValueChanged);
            // 
            // numCol
            // 
            this.numCol.Location = new System.Drawing.Point(84, 50);
            this.numCol.Name = "numCol";
            this.numCol.Size = new System.Drawing.Size(70, 21);
            this.numCol.TabIndex = 12;
            this.numCol.Maximum = new decimal(new int[] { 1500, 0, 0, 0 });
            this.numCol.Minimum = new decimal(new int[] { 1500, 0, 0, -2147483648 });
            this.numCol.DecimalPlaces = 1;
            this.numCol.ValueChanged += new System.EventHandler(this.numCircle_ValueChanged);
            // 
            // numRadius
            // 
            this.numRadius.Location = new System.Drawing.Point(84, 80);
            this.numRadius.Name = "numRadius";
            this.numRadius.Size = new System.Drawing.Size(70, 21);
            this.numRadius.TabIndex = 13;
            this.numRadius.Maximum = new decimal(new int[] { 1500, 0, 0, 0 });
            this.numRadius.DecimalPlaces = 1;
            this.numRadius.ValueChanged += new System.EventHandler(this.numCircle_ValueChanged);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(670, 469);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 14;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(755, 469);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(668, 12);
            this.label1.Name = "label1";
            this.label1.TabIndex = 16;
            this.label1.Text = "Name";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(668, 93);
            this.label2.Name = "label2";
            this.label2.TabIndex = 17;
            this.label2.Text = "BinaryThresh";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(668, 123);
            this.label3.Name = "label3";
            this.label3.TabIndex = 18;
            this.label3.Text = "MeanSigma";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(668, 153);
            this.label4.Name = "label4";
            this.label4.TabIndex = 19;
            this.label4.Text = "DynThreshold";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(668, 183);
            this.label5.Name = "label5";
            this.label5.TabIndex = 20;
            this.label5.Text = "MinArea";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(668, 213);
            this.label6.Name = "label6";
            this.label6.TabIndex = 21;
            this.label6.Text = "ClosingCircle";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(668, 243);
            this.label7.Name = "label7";
            this.label7.TabIndex = 22;
            this.label7.Text = "OpeningCircle";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 23);
            this.label8.Name = "label8";
            this.label8.TabIndex = 23;
            this.label8.Text = "Row";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 53);
            this.label9.Name = "label9";
            this.label9.TabIndex = 24;
            this.label9.Text = "Col";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 83);
            this.label10.Name = "label10";
            this.label10.TabIndex = 25;
            this.label10.Text = "Radius";
            // 
            // FrmCellInspectionSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(842, 504);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.grpCircle);
            this.Controls.Add(this.btnRec2);
            this.Controls.Add(this.numOpeningCircle);
            this.Controls.Add(this.numClosingCircle);
            this.Controls.Add(this.numMinArea);
            this.Controls.Add(this.numDynThreshold);
            this.Controls.Add(this.numMeanSigma);
            this.Controls.Add(this.numBinaryThresh);
            this.Controls.Add(this.cbxDynThreshold);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.panel);
            this.Name = "FrmCellInspectionSetting";
            this.Text = "FrmCellInspectionSetting";
            ((System.ComponentModel.ISupportInitialize)(this.numBinaryThresh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMeanSigma)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDynThreshold)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinArea)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numClosingCircle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numOpeningCircle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRadius)).EndInit();
            this.grpCircle.ResumeLayout(false);
            this.grpCircle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Panel panel;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.CheckBox cbxDynThreshold;
        private System.Windows.Forms.NumericUpDown numBinaryThresh;
        private System.Windows.Forms.NumericUpDown numMeanSigma;
        private System.Windows.Forms.NumericUpDown numDynThreshold;
        private System.Windows.Forms.NumericUpDown numMinArea;
        private System.Windows.Forms.NumericUpDown numClosingCircle;
        private System.Windows.Forms.NumericUpDown numOpeningCircle;
        private System.Windows.Forms.Button btnRec2;
        private System.Windows.Forms.GroupBox grpCircle;
        private System.Windows.Forms.NumericUpDown numRow;
        private System.Windows.Forms.NumericUpDown numCol;
        private System.Windows.Forms.NumericUpDown numRadius;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
    }
}
