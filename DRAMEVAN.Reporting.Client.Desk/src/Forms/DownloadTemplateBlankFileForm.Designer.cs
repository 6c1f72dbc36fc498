namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
	partial class DownloadTemplateBlankFileForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.m_edtFileName = new DevExpress.XtraEditors.TextEdit();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.m_edtDescription = new DevExpress.XtraEditors.TextEdit();
			this.m_progressBar = new DevExpress.XtraEditors.ProgressBarControl();
			this.m_lblProgress = new DevExpress.XtraEditors.LabelControl();
			this.m_btnOK = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			this.m_btnCancel = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			this.m_backgroundWorker = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.m_edtFileName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// labelControl1
			// 
			this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.labelControl1.Appearance.Options.UseFont = true;
			this.labelControl1.Appearance.Options.UseTextOptions = true;
			this.labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl1.Location = new System.Drawing.Point(12, 12);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(63, 22);
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "Файл:";
			// 
			// m_edtFileName
			// 
			this.m_edtFileName.EditValue = "";
			this.m_edtFileName.Location = new System.Drawing.Point(84, 12);
			this.m_edtFileName.Name = "m_edtFileName";
			this.m_edtFileName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtFileName.Properties.Appearance.Options.UseFont = true;
			this.m_edtFileName.Size = new System.Drawing.Size(457, 22);
			this.m_edtFileName.TabIndex = 2;
			// 
			// labelControl2
			// 
			this.labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.labelControl2.Appearance.Options.UseFont = true;
			this.labelControl2.Appearance.Options.UseTextOptions = true;
			this.labelControl2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl2.Location = new System.Drawing.Point(12, 40);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(63, 22);
			this.labelControl2.TabIndex = 8;
			this.labelControl2.Text = "Описание:";
			// 
			// m_edtDescription
			// 
			this.m_edtDescription.EditValue = "";
			this.m_edtDescription.Location = new System.Drawing.Point(84, 40);
			this.m_edtDescription.Name = "m_edtDescription";
			this.m_edtDescription.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtDescription.Properties.Appearance.Options.UseFont = true;
			this.m_edtDescription.Size = new System.Drawing.Size(457, 22);
			this.m_edtDescription.TabIndex = 3;
			// 
			// m_progressBar
			// 
			this.m_progressBar.EditValue = 40;
			this.m_progressBar.Location = new System.Drawing.Point(12, 92);
			this.m_progressBar.Name = "m_progressBar";
			this.m_progressBar.Properties.AllowFocused = false;
			this.m_progressBar.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_progressBar.Properties.Appearance.Options.UseFont = true;
			this.m_progressBar.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
			this.m_progressBar.Properties.ShowTitle = true;
			this.m_progressBar.Properties.Step = 1;
			this.m_progressBar.Size = new System.Drawing.Size(528, 22);
			this.m_progressBar.TabIndex = 4;
			// 
			// m_lblProgress
			// 
			this.m_lblProgress.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_lblProgress.Appearance.Options.UseFont = true;
			this.m_lblProgress.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.m_lblProgress.Location = new System.Drawing.Point(12, 68);
			this.m_lblProgress.Name = "m_lblProgress";
			this.m_lblProgress.Size = new System.Drawing.Size(528, 22);
			this.m_lblProgress.TabIndex = 11;
			this.m_lblProgress.Text = "Получение файла...";
			// 
			// m_btnOK
			// 
			this.m_btnOK.BackColor = System.Drawing.Color.DarkGreen;
			this.m_btnOK.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_btnOK.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_download_20_75;
			this.m_btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnOK.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnOK.Location = new System.Drawing.Point(248, 124);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_btnOK.Size = new System.Drawing.Size(144, 26);
			this.m_btnOK.TabIndex = 0;
			this.m_btnOK.Text = "   Получить";
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.BackColor = System.Drawing.Color.DarkRed;
			this.m_btnCancel.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_btnCancel.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_cancel_20_75;
			this.m_btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnCancel.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnCancel.Location = new System.Drawing.Point(396, 124);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_btnCancel.Size = new System.Drawing.Size(144, 26);
			this.m_btnCancel.TabIndex = 1;
			this.m_btnCancel.Text = "   Закрыть";
			this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
			// 
			// m_backgroundWorker
			// 
			this.m_backgroundWorker.WorkerReportsProgress = true;
			this.m_backgroundWorker.WorkerSupportsCancellation = true;
			this.m_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.m_backgroundWorker_DoWork);
			this.m_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.m_backgroundWorker_RunWorkerCompleted);
			this.m_backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.m_backgroundWorker_ProgressChanged);
			// 
			// DownloadTemplateBlankFileForm
			// 
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(552, 159);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_progressBar);
			this.Controls.Add(this.m_edtDescription);
			this.Controls.Add(this.labelControl2);
			this.Controls.Add(this.m_edtFileName);
			this.Controls.Add(this.labelControl1);
			this.Controls.Add(this.m_lblProgress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DownloadTemplateBlankFileForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Получение файла";
			((System.ComponentModel.ISupportInitialize)(this.m_edtFileName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.TextEdit m_edtFileName;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.TextEdit m_edtDescription;
		private DevExpress.XtraEditors.ProgressBarControl m_progressBar;
		private DevExpress.XtraEditors.LabelControl m_lblProgress;
		private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnCancel;
		private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnOK;
		private System.ComponentModel.BackgroundWorker m_backgroundWorker;
	}
}
