/*
 * Downloads a normative document's file from the server in fixed-size parts on a background worker
 * and shows the progress in a modal dialog. A download can resume from the parts already kept in a
 * transfer file store. Execute builds the form, and _LoadData binds the file record. The buttons
 * start or cancel the worker, which runs _InitTransfer, _DownloadContent and _SaveTransferContent
 * on the shared record. The record's Transfer.State string and part counters then decide what
 * _UpdateControls shows. Closing while a download runs asks for confirmation and waits for the
 * worker to finish.
 */
using System;
using System.Windows.Forms;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.Proxy;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
	internal class DownloadNormDocFileForm : DevExpress.XtraEditors.XtraForm
	{
		#region Fields

		UnitOfWork _uow = null;

        NormDocumentFile _fnd = null;
		/// <summary>
		/// Remainder of FileLength divided by PartSize, set by _InitTransfer; when above zero the
		/// last part is shorter and _DownloadContent requests only this many bytes for it.
		/// </summary>
		long _devRem;

		private System.ComponentModel.IContainer components = null;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.TextEdit m_edtFileName;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.TextEdit m_edtDescription;
		private DevExpress.XtraEditors.ProgressBarControl m_progressBar;
		private DevExpress.XtraEditors.LabelControl m_lblProgress;
		private XtraGlassButton m_btnCancel;
		private XtraGlassButton m_btnOK;
		private System.ComponentModel.BackgroundWorker m_backgroundWorker;

		#endregion

		#region Constructors

		public DownloadNormDocFileForm()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns true only when the dialog closes with OK, which the OK handler does only once
		/// the transfer is DONE; any exception while building or showing the form is shown in an
		/// error box and yields false.
		/// </summary>
		public static bool Execute(System.Windows.Forms.IWin32Window owner, NormDocumentFile fnd)
		{
			Cursor.Current = Cursors.WaitCursor;

			try
			{
				using (DownloadNormDocFileForm frm = new DownloadNormDocFileForm())
				{
					frm._LoadData(fnd);
					return (frm.ShowDialog(owner) == DialogResult.OK);
				}
			}
			catch (Exception exc)
			{
				MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы получения файла с сервера.", exc);
				return false;
			}
		}

        /// <summary>
        /// A null record throws here and is caught by Execute. The initial bar position uses
        /// integer division: 3 of 8 parts gives 3*100/8 = 37.
        /// </summary>
        private void _LoadData(NormDocumentFile fnd)
        {
            if (fnd == null)
                throw new ArgumentException("Не передан файл.");

            _fnd = fnd;

            // контролы
            m_edtFileName.Text = _fnd.FileName + ", " + _fnd.FileLengthName;
            m_edtDescription.Text = _fnd.Comments;
            EditorHelpers.EnableEditControl(false, m_edtFileName, m_edtDescription);

            // кнопки
            this._UpdateControls();

            // прогресс-бар
            m_progressBar.Position = (_fnd.Transfer.TotalPartsCount > 0) ? _fnd.Transfer.DonePartsCount * 100 / _fnd.Transfer.TotalPartsCount : 0;
        }

		/// <summary>
		/// Checks run in priority order: a running worker first, then a pending cancellation, then
		/// the stored transfer state, each returning early.
		/// </summary>
		private void _UpdateControls()
		{
			if (m_backgroundWorker.IsBusy)
			{
				m_lblProgress.Text = "Получение файла...";

				m_btnOK.Enabled = false;
				m_btnCancel.Text = "   Отменить";
				m_btnCancel.BackColor = System.Drawing.Color.DarkRed;

				return;
			}

			if (m_backgroundWorker.CancellationPending)
			{
				m_lblProgress.Text = "Отмена получения файла...";

				m_btnCancel.Enabled = m_btnOK.Enabled = false;

				return;
			}

            if (_fnd.Transfer.State == "DONE")
			{
				m_lblProgress.Text = "Файл получен.";

				m_btnOK.Text = "   Открыть...";
				m_btnOK.Image = Properties.Resources.symbol_document_20_75;

				m_btnOK.Enabled = true;
				m_btnCancel.Text = "   Закрыть";
				m_btnCancel.BackColor = PageHelper.DefaultButtonBackColor;

				return;
			}

			// FAIL with no finished parts is shown like NONE, and FAIL with some parts like INPR.
			if (_fnd.Transfer.State == "NONE" || (_fnd.Transfer.State == "FAIL" && _fnd.Transfer.DonePartsCount == 0))
			{
				m_lblProgress.Text = "Файл не получен.";
				m_btnOK.Text = "   Получить";
			}
			else if (_fnd.Transfer.State == "INPR" || (_fnd.Transfer.State == "FAIL" && _fnd.Transfer.DonePartsCount > 0))
			{
				m_lblProgress.Text = "Файл получен не полностью.";
				m_btnOK.Text = "   Получить";
			}
			else if (_fnd.Transfer.State == "CRPT")
			{
				m_lblProgress.Text = "Файл повреждён.";
				m_btnOK.Text = "   Получить снова";
			}

			// Reached for every state except DONE; a state matching no branch above keeps the
			// previous label text.
			m_btnOK.Image = Properties.Resources.symbol_download_20_75;
			m_btnCancel.Text = "   Закрыть";
			m_btnCancel.BackColor = PageHelper.DefaultButtonBackColor;
			m_btnOK.Enabled = true;
		}

		#endregion

		#region Handlers

		/// <summary>
		/// Any state other than DONE starts a download; DONE closes with OK so Execute returns
		/// true.
		/// </summary>
		private void m_btnOK_Click(object sender, EventArgs e)
		{
            if (_fnd.Transfer.State != "DONE")
			{
				this._StartDownload();
				this._UpdateControls();

				return;
			}
            
            this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// While running, only a confirmed answer requests cancellation; the worker stops at its
		/// next CancellationPending check.
		/// </summary>
		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			if (m_backgroundWorker.IsBusy)
			{
				if (MsgBox.ShowYesNoConfirmBox(this.ParentForm, "Отменить получение данного файла?", false))
				{
					this._StopDownload();
					this._UpdateControls();
				}
			}
			else
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// RunWorkerAsync throws if the worker is already busy, so it is guarded.
		/// </summary>
		private void _StartDownload()
		{
			if (!m_backgroundWorker.IsBusy)
			{
				m_backgroundWorker.RunWorkerAsync();
			}
		}

		private void _StopDownload()
		{
			if (m_backgroundWorker.IsBusy)
			{
				m_backgroundWorker.CancelAsync();
			}
		}
		
		#endregion

		#region Protected Methods

		/// <summary>
		/// Refuses to close while a cancellation is still pending; closing without OK during a
		/// download needs confirmation, then cancels and waits.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);

			if (!e.Cancel)
			{
				if (m_backgroundWorker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}

				if (this.DialogResult != DialogResult.OK && m_backgroundWorker.IsBusy)
				{
					if (!MsgBox.ShowYesNoConfirmBox(this.ParentForm, "Отменить получение данного файла?", false))
					{
						e.Cancel = true;
						return;
					}

					this._StopDownload();

					// IsBusy clears only when the completion callback posted to the UI thread
					// runs, so messages must be pumped here or the loop never ends.
					while (m_backgroundWorker.IsBusy)
					{
						Application.DoEvents();
					}

					this._UpdateControls();

					e.Cancel = false;
				}
			}

			if (_uow != null)
			{
				_uow.CommitChanges();
				_uow.Dispose();
				_uow = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Handlers Background Worker

		/// <summary>
		/// Runs on the worker thread. CRPT or NONE restarts from part zero with no retry; other
		/// states resume, and the first failed part may restart the download once from zero.
		/// </summary>
		private void m_backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			try
			{
				bool tryToRefresh = true;
				this._InitTransfer();

                if (_fnd.Transfer.State == "CRPT" ||
                    _fnd.Transfer.State == "NONE")
				{
					_fnd.Transfer.DonePartsCount = 0;
					tryToRefresh = false;
				}
                _DownloadContent(ref tryToRefresh);
				if (m_backgroundWorker.CancellationPending)
				{
					// A cancelled run with some parts done is left as INPR so a later run resumes
					// it.
					if (_fnd.Transfer.DonePartsCount > 0)
						_fnd.Transfer.State = "INPR";
					return;
				}
			}
			catch (Exception exc)
			{
                // Errors go back through e.Result, which RunWorkerCompleted logs and shows.
                _fnd.Transfer.State = "FAIL";
				e.Result = exc;
				return; // останавливаем выполнение потока
			}

            // Only a complete set of parts is assembled; a failure while saving marks the content
            // CRPT, so the next run starts over.
            if (_fnd.Transfer.DonePartsCount == _fnd.Transfer.TotalPartsCount)
			{
				try
				{
					this._SaveTransferContent();
				}
				catch (Exception exc)
				{
                    _fnd.Transfer.State = "CRPT";
					e.Result = exc;
				}
			}
			else
			{
                _fnd.Transfer.State = "INPR";
			}
		}

		/// <summary>
		/// Byte ranges are inclusive. With FileLength 2500 and PartSize 1000 there are 3 parts:
		/// 0–999, 1000–1999, and 2000–2499 for the last, shorter one.
		/// </summary>
		private void _DownloadContent(ref bool tryToRefresh)
		{
            if (_fnd.Transfer.DonePartsCount > _fnd.Transfer.TotalPartsCount - 1)
				return;

			using (System.IO.MemoryStream msTransfer = new System.IO.MemoryStream())
			{
				// When resuming, the stored bytes are loaded first so new parts append after them.
				if (_fnd.Transfer.DonePartsCount > 0)
				{
                    byte[] content = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(_fnd.Transfer.Guid);
					msTransfer.Write(content, 0, content.Length);
				}

				try
				{
                    while (_fnd.Transfer.DonePartsCount <= _fnd.Transfer.TotalPartsCount - 1)
					{
						byte[] partContent;
						bool isOkey;

                        if (_fnd.Transfer.DonePartsCount == _fnd.Transfer.TotalPartsCount - 1 && _devRem > 0)
                            isOkey = MainForm.Global.ServerManager.DownloadFilePartNormDoc(_fnd.NormDocument.ServerGuid, out partContent, _fnd.Guid, 
                                _fnd.Transfer.DonePartsCount * _fnd.Transfer.PartSize, (_fnd.Transfer.DonePartsCount * _fnd.Transfer.PartSize) + _devRem - 1);
						else
                            isOkey = MainForm.Global.ServerManager.DownloadFilePartNormDoc(_fnd.NormDocument.ServerGuid, out partContent, _fnd.Guid,
                                _fnd.Transfer.DonePartsCount * _fnd.Transfer.PartSize, (_fnd.Transfer.DonePartsCount * _fnd.Transfer.PartSize) + _fnd.Transfer.PartSize - 1);

						if (!isOkey)
						{
							// A failed part throws unless the single retry is still available; the
							// retry clears the counter and buffer and loops from part zero.
							if (!tryToRefresh)
								throw new Exception("Ошибка при попытке получения части файла.");
							else
							{
								if (m_backgroundWorker.CancellationPending)
									return;
                                _fnd.Transfer.DonePartsCount = 0;
								msTransfer.SetLength(0);
								if (m_backgroundWorker.CancellationPending)
									return;

                                tryToRefresh = false;
							}
						}
						else
						{
							msTransfer.Write(partContent, 0, partContent.Length);
                            _fnd.Transfer.DonePartsCount++;
                            // Percent uses integer division: 2 of 3 parts reports 66.
                            m_backgroundWorker.ReportProgress(_fnd.Transfer.DonePartsCount * 100 / _fnd.Transfer.TotalPartsCount, string.Empty);
							if (m_backgroundWorker.CancellationPending)
								return;
						}
					}
				}
				finally
				{
					// Whatever was gathered is stored even on exception or cancellation, so a
					// later run can resume; an empty buffer is not written.
					if (msTransfer.Length > 0)
					{
                        MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(_fnd.Transfer.Guid, msTransfer.ToArray());
					}
				}
			}
		}

		/// <summary>
		/// A PartSize of zero takes the application setting. TotalPartsCount rounds up: 2500/1000
		/// gives 2 with remainder 500, so 3 parts.
		/// </summary>
		private void _InitTransfer()
		{
            if (_fnd.Transfer.PartSize == 0)
                _fnd.Transfer.PartSize = AppSettings.Global.Common.FileDownloadPartSize;

            Math.DivRem(_fnd.FileLength, _fnd.Transfer.PartSize, out _devRem);
            if (_devRem > 0)
                _fnd.Transfer.TotalPartsCount = SafeConvert.ToInt32((Math.DivRem(_fnd.FileLength, _fnd.Transfer.PartSize, out _devRem)) + 1);
            else
                _fnd.Transfer.TotalPartsCount = SafeConvert.ToInt32(Math.DivRem(_fnd.FileLength, _fnd.Transfer.PartSize, out _devRem));
		}

		/// <summary>
		/// Reads the assembled bytes back from the transfer store into the record and marks it
		/// DONE; failures are rethrown with a message.
		/// </summary>
		private void _SaveTransferContent()
		{
			byte[] content = null;

			try
			{
                content = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(_fnd.Transfer.Guid);
                _fnd.Content = content;
                _fnd.Transfer.State = "DONE";
			}
			catch (Exception exc)
			{
				throw new Exception("Ошибка при сохранениии файла.", exc);
			}
		}

		/// <summary>
		/// Runs on the UI thread. DoWork passes an empty string, so only the bar moves and the
		/// label keeps its text.
		/// </summary>
		private void m_backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			this.m_progressBar.Position = e.ProgressPercentage;

			string message = SafeConvert.ToString(e.UserState);
			if (!Utils.IsEmpty(message))
				this.m_lblProgress.Text = message;
		}

		/// <summary>
		/// Runs on the UI thread after DoWork ends; an exception in Result is logged and shown
		/// before the controls are refreshed from the new state.
		/// </summary>
		private void m_backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled)
				return;

			Exception excResult = e.Result as Exception;
			if (excResult != null)
			{
				ApplicationLogger.Error(Errors.FormatError(excResult, "Application"));
                MsgBox.ShowErrorBox(this, "Ошибка при получении файла с сервера.", excResult);
			}

			this._UpdateControls();
		}

		#endregion

		#region Designer

		/// <summary>
		/// The worker must report progress and support cancellation, or ReportProgress and
		/// CancelAsync would throw.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.m_edtFileName = new DevExpress.XtraEditors.TextEdit();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.m_edtDescription = new DevExpress.XtraEditors.TextEdit();
			this.m_progressBar = new DevExpress.XtraEditors.ProgressBarControl();
			this.m_lblProgress = new DevExpress.XtraEditors.LabelControl();
			this.m_btnOK = new XtraGlassButton();
			this.m_btnCancel = new XtraGlassButton();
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
			this.m_btnOK.Image = Properties.Resources.symbol_download_20_75;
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
			this.m_btnCancel.Image = Properties.Resources.symbol_cancel_20_75;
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
			// DownloadNormDocFileForm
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
			this.Name = "DownloadNormDocFileForm";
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

	}
}
