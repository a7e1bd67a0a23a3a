using ControlLib;

namespace iCamera
{
    partial class FormRectangle2 : BaseDragWindow
    {
        /// <summary>
        /// Required designer variable.
        ///需要设计方法 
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
            this.trackLen1 = new System.Windows.Forms.TrackBar();
            this.trackLen2 = new System.Windows.Forms.TrackBar();
            this.trackAngle = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.trackRow = new System.Windows.Forms.TrackBar();
            this.label5 = new System.Windows.Forms.Label();
            this.trackCol = new System.Windows.Forms.TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.trackLen1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackLen2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackCol)).BeginInit();
            this.SuspendLayout();
            // 
            // trackLen1
            // 
            this.trackLen1.Location = new System.Drawing.Point(12, 23);
            this.trackLen1.Maximum = 3000;
            this.trackLen1.Name = "trackLen1";
            this.trackLen1.Size = new System.Drawing.Size(644, 45);
            this.trackLen1.TabIndex = 0;
            this.trackLen1.Scroll += new System.EventHandler(this.trackLen1_Scroll);
            // 
            // trackLen2
            // 
            this.trackLen2.Location = new System.Drawing.Point(12, 86);
            this.trackLen2.Maximum = 3000;
            this.trackLen2.Name = "trackLen2";
            this.trackLen2.Size = new System.Drawing.Size(644, 45);
            this.trackLen2.TabIndex = 1;
            this.trackLen2.Scroll += new System.EventHandler(this.trackLen2_Scroll);
            // 
            // trackAngle
            // 
            this.trackAngle.Location = new System.Drawing.Point(12, 317);
            this.trackAngle.Maximum = 180;
            this.trackAngle.Name = "trackAngle";
            this.trackAngle.Size = new System.Drawing.Size(644, 45);
            this.trackAngle.TabIndex = 2;
            this.trackAngle.Scroll += new System.EventHandler(this.trackAngle_Scroll);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "Len1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "Len2";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 302);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "Angle";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(478, 368);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(581, 368);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 122);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(23, 12);
            this.label4.TabIndex = 9;
            this.label4.Text = "Row";
            // 
            // trackRow
            // 
            this.trackRow.Location = new System.Drawing.Point(13, 137);
            this.trackRow.Maximum = 1500;
            this.trackRow.Minimum = -1500;
            this.trackRow.Name = "trackRow";
            this.trackRow.Size = new System.Drawing.Size(644, 45);
            this.trackRow.TabIndex = 8;
            this.trackRow.Scroll += new System.EventHandler(this.trackRow_Scroll);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(11, 185);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(23, 12);
            this.label5.TabIndex = 11;
            this.label5.Text = "Col";
            // 
            // trackCol
            // 
            this.trackCol.Location = new System.Drawing.Point(13, 207);
            this.trackCol.Maximum = 1500;
            this.trackCol.Minimum = -1500;
            this.trackCol.Name = "trackCol";
            this.trackCol.Size = new System.Drawing.Size(644, 45);
            this.trackCol.TabIndex = 10;
            this.trackCol.Scroll += new System.EventHandler(this.trackCol_Scroll);
            // 
            // FormRectangle2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(669, 403);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.trackCol);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.trackRow);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.trackAngle);
            this.Controls.Add(this.trackLen2);
            this.Controls.Add(this.trackLen1);
            this.Name = "FormRectangle2";
            this.Text = "FormRectangle2";
            this.Load += new System.EventHandler(this.FormRectangle2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.trackLen1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackLen2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackRow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackCol)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TrackBar trackLen1;
        private System.Windows.Forms.TrackBar trackLen2;
        private System.Windows.Forms.TrackBar trackAngle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TrackBar trackRow;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TrackBar trackCol;
    }
}
