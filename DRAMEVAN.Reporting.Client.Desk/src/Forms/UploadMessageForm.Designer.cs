namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
	partial class UploadMessageForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadMessageForm));
			this.m_edMessageSubject = new DevExpress.XtraEditors.TextEdit();
			this.m_lblRequestName = new DevExpress.XtraEditors.LabelControl();
			this.m_btnOK = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			this.m_btnCancel = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			this.m_progressBar = new DevExpress.XtraEditors.ProgressBarControl();
			this.m_lblProgress = new DevExpress.XtraEditors.LabelControl();
			this.m_backgroundWorker = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.m_edMessageSubject.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// m_edMessageSubject
			// 
			this.m_edMessageSubject.EditValue = "";
			this.m_edMessageSubject.Location = new System.Drawing.Point(67, 12);
			this.m_edMessageSubject.Name = "m_edMessageSubject";
			this.m_edMessageSubject.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edMessageSubject.Properties.Appearance.Options.UseFont = true;
			this.m_edMessageSubject.Size = new System.Drawing.Size(474, 22);
			this.m_edMessageSubject.TabIndex = 4;
			// 
			// m_lblRequestName
			// 
			this.m_lblRequestName.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_lblRequestName.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_lblRequestName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.m_lblRequestName.Location = new System.Drawing.Point(12, 12);
			this.m_lblRequestName.Name = "m_lblRequestName";
			this.m_lblRequestName.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
			this.m_lblRequestName.Size = new System.Drawing.Size(49, 22);
			this.m_lblRequestName.TabIndex = 3;
			this.m_lblRequestName.Text = "Тема:";
			// 
			// m_btnOK
			// 
			this.m_btnOK.BackColor = System.Drawing.Color.DarkGreen;
			this.m_btnOK.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnOK.Flag")));
			this.m_btnOK.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_btnOK.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_upload_20_75;
			this.m_btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnOK.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnOK.Location = new System.Drawing.Point(287, 93);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_btnOK.Size = new System.Drawing.Size(124, 26);
			this.m_btnOK.TabIndex = 12;
			this.m_btnOK.Text = "   Отправить";
			this.m_btnOK.Visible = false;
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.BackColor = System.Drawing.Color.DarkRed;
			this.m_btnCancel.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnCancel.Flag")));
			this.m_btnCancel.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_btnCancel.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_cancel_20_75;
			this.m_btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnCancel.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnCancel.Location = new System.Drawing.Point(415, 93);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_btnCancel.Size = new System.Drawing.Size(124, 26);
			this.m_btnCancel.TabIndex = 13;
			this.m_btnCancel.Text = "   Закрыть";
			this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
			// 
			// m_progressBar
			// 
			this.m_progressBar.Location = new System.Drawing.Point(11, 61);
			this.m_progressBar.Name = "m_progressBar";
			this.m_progressBar.Properties.AllowFocused = false;
			this.m_progressBar.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_progressBar.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
			this.m_progressBar.Properties.ShowTitle = true;
			this.m_progressBar.Properties.Step = 1;
			this.m_progressBar.Size = new System.Drawing.Size(528, 22);
			this.m_progressBar.TabIndex = 14;
			// 
			// m_lblProgress
			// 
			this.m_lblProgress.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_lblProgress.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.m_lblProgress.Location = new System.Drawing.Point(11, 37);
			this.m_lblProgress.Name = "m_lblProgress";
			this.m_lblProgress.Size = new System.Drawing.Size(528, 22);
			this.m_lblProgress.TabIndex = 15;
			this.m_lblProgress.Text = "Отправка сообщения...";
			// 
			// m_backgroundWorker
			// 
			this.m_backgroundWorker.WorkerReportsProgress = true;
			this.m_backgroundWorker.WorkerSupportsCancellation = true;
			this.m_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.m_backgroundWorker_DoWork);
			this.m_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.m_backgroundWorker_RunWorkerCompleted);
			this.m_backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.m_backgroundWorker_ProgressChanged);
			// 
			// UploadMessageForm
			// 
			this.AcceptButton = this.m_btnOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(550, 128);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_progressBar);
			this.Controls.Add(this.m_lblProgress);
			this.Controls.Add(this.m_edMessageSubject);
			this.Controls.Add(this.m_lblRequestName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UploadMessageForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Отправка сообщения";
			((System.ComponentModel.ISupportInitialize)(this.m_edMessageSubject.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		protected DevExpress.XtraEditors.TextEdit m_edMessageSubject;
		protected DevExpress.XtraEditors.LabelControl m_lblRequestName;
		protected DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnOK;
		protected DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnCancel;
		protected DevExpress.XtraEditors.ProgressBarControl m_progressBar;
		protected DevExpress.XtraEditors.LabelControl m_lblProgress;
		private System.ComponentModel.BackgroundWorker m_backgroundWorker;
	}
}
