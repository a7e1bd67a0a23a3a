namespace iCamera
{
    partial class FormMeasureSetting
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
            this.label1 = new System.Windows.Forms.Label();
            this.trackMinLenth = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.trackSigma = new System.Windows.Forms.TrackBar();
            this.cbxXDirection = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancle = new System.Windows.Forms.Button();
            this.txtOrgLength = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnGetOrgLength = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.txtMaxOffSet = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.trackMinLenth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackSigma)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "MinLength";
            // 
            // trackMinLenth
            // 
            this.trackMinLenth.Location = new System.Drawing.Point(14, 24);
            this.trackMinLenth.Maximum = 200;
            this.trackMinLenth.Name = "trackMinLenth";
            this.trackMinLenth.Size = new System.Drawing.Size(592, 45);
            this.trackMinLenth.TabIndex = 4;
            this.trackMinLenth.Scroll += new System.EventHandler(this.trackMinLenth_Scroll);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "Sigma";
            // 
            // trackSigma
            // 
            this.trackSigma.Location = new System.Drawing.Point(14, 87);
            this.trackSigma.Maximum = 20;
            this.trackSigma.Name = "trackSigma";
            this.trackSigma.Size = new System.Drawing.Size(592, 45);
            this.trackSigma.TabIndex = 6;
            this.trackSigma.Scroll += new System.EventHandler(this.trackSigma_Scroll);
            // 
            // cbxXDirection
            // 
            this.cbxXDirection.AutoSize = true;
            this.cbxXDirection.Location = new System.Drawing.Point(552, 138);
            this.cbxXDirection.Name = "cbxXDirection";
            this.cbxXDirection.Size = new System.Drawing.Size(54, 16);
            this.cbxXDirection.TabIndex = 8;
            this.cbxXDirection.Text = "X方向";
            this.cbxXDirection.UseVisualStyleBackColor = true;
            this.cbxXDirection.CheckedChanged += new System.EventHandler(this.cbxXDirection_CheckedChanged);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(423, 164);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 9;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(531, 164);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 10;
            this.btnCancle.Text = "Cancel";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // txtOrgLength
            // 
            this.txtOrgLength.Location = new System.Drawing.Point(14, 147);
            this.txtOrgLength.Name = "txtOrgLength";
            this.txtOrgLength.Size = new System.Drawing.Size(100, 21);
            this.txtOrgLength.TabIndex = 11;
            this.txtOrgLength.TextChanged += new System.EventHandler(this.txtOrgLength_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 123);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 12);
            this.label3.TabIndex = 12;
            this.label3.Text = "OrgLength";
            // 
            // btnGetOrgLength
            // 
            this.btnGetOrgLength.Location = new System.Drawing.Point(120, 145);
            this.btnGetOrgLength.Name = "btnGetOrgLength";
            this.btnGetOrgLength.Size = new System.Drawing.Size(44, 23);
            this.btnGetOrgLength.TabIndex = 13;
            this.btnGetOrgLength.Text = "Get";
            this.btnGetOrgLength.UseVisualStyleBackColor = true;
            this.btnGetOrgLength.Click += new System.EventHandler(this.btnGetOrgLength_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(199, 123);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 12);
            this.label4.TabIndex = 15;
            this.label4.Text = "MaxOffSet";
            // 
            // txtMaxOffSet
            // 
            this.txtMaxOffSet.Location = new System.Drawing.Point(201, 147);
            this.txtMaxOffSet.Name = "txtMaxOffSet";
            this.txtMaxOffSet.Size = new System.Drawing.Size(100, 21);
            this.txtMaxOffSet.TabIndex = 14;
            this.txtMaxOffSet.TextChanged += new System.EventHandler(this.txtMaxOffSet_TextChanged);
            // 
            // FormMeasureSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(618, 196);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtMaxOffSet);
            this.Controls.Add(this.btnGetOrgLength);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtOrgLength);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.cbxXDirection);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.trackSigma);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.trackMinLenth);
            this.Name = "FormMeasureSetting";
            this.Text = "FormMeasureSetting";
            this.Load += new System.EventHandler(this.FormMeasureSetting_Load);
            ((System.ComponentModel.ISupportInitialize)(this.trackMinLenth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackSigma)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TrackBar trackMinLenth;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TrackBar trackSigma;
        private System.Windows.Forms.CheckBox cbxXDirection;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancle;
        private System.Windows.Forms.TextBox txtOrgLength;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnGetOrgLength;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtMaxOffSet;
    }
}
