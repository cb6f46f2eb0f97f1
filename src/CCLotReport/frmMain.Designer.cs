namespace CCLotReport {
    partial class frmMain {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (frmMain));
            this.btnExport = new System.Windows.Forms.Button ();
            this.cmbLot = new System.Windows.Forms.ComboBox ();
            this.lblReportOnLot = new System.Windows.Forms.Label ();
            this.dtpETime = new System.Windows.Forms.DateTimePicker ();
            this.dtpEDate = new System.Windows.Forms.DateTimePicker ();
            this.lblReportEndingDate = new System.Windows.Forms.Label ();
            this.dtpSTime = new System.Windows.Forms.DateTimePicker ();
            this.dtpSDate = new System.Windows.Forms.DateTimePicker ();
            this.lblStartingDate = new System.Windows.Forms.Label ();
            this.btnReport = new System.Windows.Forms.Button ();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog ();
            this.btnExportCards = new System.Windows.Forms.Button ();
            this.SuspendLayout ();
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point (324, 97);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size (112, 23);
            this.btnExport.TabIndex = 20;
            this.btnExport.Text = "Export Report";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler (this.btnExport_Click);
            // 
            // cmbLot
            // 
            this.cmbLot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLot.FormattingEnabled = true;
            this.cmbLot.Location = new System.Drawing.Point (124, 70);
            this.cmbLot.Name = "cmbLot";
            this.cmbLot.Size = new System.Drawing.Size (194, 21);
            this.cmbLot.TabIndex = 19;
            // 
            // lblReportOnLot
            // 
            this.lblReportOnLot.AutoSize = true;
            this.lblReportOnLot.Location = new System.Drawing.Point (40, 73);
            this.lblReportOnLot.Name = "lblReportOnLot";
            this.lblReportOnLot.Size = new System.Drawing.Size (74, 13);
            this.lblReportOnLot.TabIndex = 18;
            this.lblReportOnLot.Text = "Report On Lot";
            // 
            // dtpETime
            // 
            this.dtpETime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpETime.Location = new System.Drawing.Point (324, 44);
            this.dtpETime.Name = "dtpETime";
            this.dtpETime.ShowUpDown = true;
            this.dtpETime.Size = new System.Drawing.Size (112, 20);
            this.dtpETime.TabIndex = 17;
            // 
            // dtpEDate
            // 
            this.dtpEDate.Location = new System.Drawing.Point (124, 44);
            this.dtpEDate.Name = "dtpEDate";
            this.dtpEDate.Size = new System.Drawing.Size (194, 20);
            this.dtpEDate.TabIndex = 16;
            // 
            // lblReportEndingDate
            // 
            this.lblReportEndingDate.AutoSize = true;
            this.lblReportEndingDate.Location = new System.Drawing.Point (17, 47);
            this.lblReportEndingDate.Name = "lblReportEndingDate";
            this.lblReportEndingDate.Size = new System.Drawing.Size (101, 13);
            this.lblReportEndingDate.TabIndex = 15;
            this.lblReportEndingDate.Text = "Report Ending Date";
            // 
            // dtpSTime
            // 
            this.dtpSTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpSTime.Location = new System.Drawing.Point (324, 18);
            this.dtpSTime.Name = "dtpSTime";
            this.dtpSTime.ShowUpDown = true;
            this.dtpSTime.Size = new System.Drawing.Size (112, 20);
            this.dtpSTime.TabIndex = 14;
            // 
            // dtpSDate
            // 
            this.dtpSDate.Location = new System.Drawing.Point (124, 18);
            this.dtpSDate.Name = "dtpSDate";
            this.dtpSDate.Size = new System.Drawing.Size (194, 20);
            this.dtpSDate.TabIndex = 13;
            // 
            // lblStartingDate
            // 
            this.lblStartingDate.AutoSize = true;
            this.lblStartingDate.Location = new System.Drawing.Point (11, 21);
            this.lblStartingDate.Name = "lblStartingDate";
            this.lblStartingDate.Size = new System.Drawing.Size (104, 13);
            this.lblStartingDate.TabIndex = 12;
            this.lblStartingDate.Text = "Report Starting Date";
            // 
            // btnReport
            // 
            this.btnReport.Location = new System.Drawing.Point (324, 68);
            this.btnReport.Name = "btnReport";
            this.btnReport.Size = new System.Drawing.Size (112, 23);
            this.btnReport.TabIndex = 0;
            this.btnReport.Text = "Export and Open";
            this.btnReport.UseVisualStyleBackColor = true;
            this.btnReport.Click += new System.EventHandler (this.btnReport_Click);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.FileName = "report.csv";
            this.saveFileDialog1.Filter = "CSV Files|*.csv";
            // 
            // btnExportCards
            // 
            this.btnExportCards.Location = new System.Drawing.Point (206, 97);
            this.btnExportCards.Name = "btnExportCards";
            this.btnExportCards.Size = new System.Drawing.Size (112, 23);
            this.btnExportCards.TabIndex = 21;
            this.btnExportCards.Text = "Export Cards";
            this.btnExportCards.UseVisualStyleBackColor = true;
            this.btnExportCards.Click += new System.EventHandler (this.btnExportCards_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size (450, 135);
            this.Controls.Add (this.btnExportCards);
            this.Controls.Add (this.btnExport);
            this.Controls.Add (this.cmbLot);
            this.Controls.Add (this.lblReportOnLot);
            this.Controls.Add (this.dtpETime);
            this.Controls.Add (this.dtpEDate);
            this.Controls.Add (this.lblReportEndingDate);
            this.Controls.Add (this.dtpSTime);
            this.Controls.Add (this.dtpSDate);
            this.Controls.Add (this.lblStartingDate);
            this.Controls.Add (this.btnReport);
            this.Icon = ((System.Drawing.Icon) (resources.GetObject ("$this.Icon")));
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Lot Count Report";
            this.Load += new System.EventHandler (this.frmMain_Load);
            this.ResumeLayout (false);
            this.PerformLayout ();

        }

        #endregion
        private System.Windows.Forms.ComboBox cmbLot;
        private System.Windows.Forms.Label lblReportOnLot;
        private System.Windows.Forms.DateTimePicker dtpETime;
        private System.Windows.Forms.DateTimePicker dtpEDate;
        private System.Windows.Forms.Label lblReportEndingDate;
        private System.Windows.Forms.DateTimePicker dtpSTime;
        private System.Windows.Forms.DateTimePicker dtpSDate;
        private System.Windows.Forms.Label lblStartingDate;
        private System.Windows.Forms.Button btnReport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnExportCards;
    }
}
