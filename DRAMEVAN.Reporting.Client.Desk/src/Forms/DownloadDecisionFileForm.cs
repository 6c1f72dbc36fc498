/*
 * Shows a modal dialog that downloads a decision file from the server in fixed-size byte ranges on
 * a BackgroundWorker, with progress, cancellation, resume and save. Execute builds the form,
 * _LoadData fills the read-only fields, and _UpdateControls maps the worker's activity and
 * Transfer.State (NONE, INPR, FAIL, CRPT, DONE) to the label and buttons. On the worker thread,
 * _InitTransfer must run first to set part size, part count and the last-part remainder; then
 * _DownloadContent appends parts to bytes kept in the transfer file store under Transfer.Guid, and
 * _SaveTransferContent copies the finished bytes into Content. _fnd and _devRem are shared by the
 * UI thread and the worker.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
	/////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Форма получения файла.
	/// </summary>
	/////////////////////////////////////////////////////////////////////////////
	internal class DownloadDecisionFileForm : DevExpress.XtraEditors.XtraForm
	{

		#region Поля

		/// <summary>
		/// File being downloaded, set once by _LoadData; the worker thread changes its Transfer
		/// record while the UI handlers read it.
		/// </summary>
		private DecisionFile _fnd = null;
		/// <summary>
		/// Byte length of the final short part, FileLength modulo PartSize; 0 means the file splits
		/// into whole parts. Recomputed by every _InitTransfer.
		/// </summary>
		private long _devRem = 0;

		#endregion

		#region Методы

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public DownloadDecisionFileForm() : base()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Показывает форму получения файла.
		/// </summary>
		/// <param name="owner">Владелец.</param>
		/// <param name="fnd">Файл.</param>
		/// <returns>Признак подтверждения.</returns>
		public static bool Execute(IWin32Window owner, DecisionFile fnd)
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				using (DownloadDecisionFileForm frm = new DownloadDecisionFileForm())
				{
					// _LoadData throws on a null file; the catch below logs and shows that error,
					// and Execute returns false.
					frm._LoadData(fnd);
					// True only when the dialog closed with OK, which m_btnOK_Click sets only
					// while Transfer.State is DONE.
					return (frm.ShowDialog(owner) == DialogResult.OK);
				}
			}
			catch (Exception e)
			{
				ApplicationLogger.Error(Errors.FormatError(e, "Application"));
				MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы получения файла с сервера.", e);
			}
			// Reached only after an exception.
			return false;
		}
		/// <summary>
		/// Загружает данные.
		/// </summary>
		/// <param name="fnd">Файл.</param>
		private void _LoadData(DecisionFile fnd)
		{
			if (fnd == null) throw new ArgumentException("Не передан файл.");
			_fnd = fnd;

			m_edtFileName.Text = string.Concat(_fnd.FileName, ", ", _fnd.FileLengthName);
			m_edtDescription.Text = _fnd.Comments;
			EditorHelpers.EnableEditControl(false, m_edtFileName, m_edtDescription);

			_UpdateControls();
			// Opens the bar at the stored progress so a resumed transfer shows its saved
			// percentage, e.g. 3 of 8 parts gives 3*100/8 = 37 by integer division; a zero part
			// count avoids dividing by zero.
			m_progressBar.Position = _fnd.Transfer.TotalPartsCount > 0 ? _fnd.Transfer.DonePartsCount * 100 / _fnd.Transfer.TotalPartsCount : 0;
		}
		/// <summary>
		/// While the worker runs, the cancel button turns into a red abort button. When the worker
		/// is idle but a cancel is flagged, both buttons are disabled. Otherwise the label follows
		/// Transfer.State: DONE returns early because OK becomes a save button with its own icon,
		/// and every other state falls through to the shared download setup at the end.
		/// </summary>
		private void _UpdateControls()
		{
			if (m_backgroundWorker.IsBusy == true)
			{
				m_lblProgress.Text = "Получение файла...";
				m_btnOK.Enabled = false;
				m_btnCancel.Text = "   Отменить";
				m_btnCancel.BackColor = Color.DarkRed;
			}
			else if (m_backgroundWorker.CancellationPending == true)
			{
				m_lblProgress.Text = "Отмена получения файла...";
				m_btnCancel.Enabled = m_btnOK.Enabled = false;
			}
			else
			{
				if (_fnd.Transfer.State == "DONE")
				{
					m_lblProgress.Text = "Файл получен.";
					m_btnOK.Text = "   Сохранить...";
					m_btnOK.Image = Properties.Resources.symbol_document_20_75;
					m_btnOK.Enabled = true;
					m_btnCancel.Text = "   Закрыть";
					m_btnCancel.BackColor = Desk.Controls.Pages.PageHelper.DefaultButtonBackColor;
					return;
				}
				else if (_fnd.Transfer.State == "NONE" || (_fnd.Transfer.State == "FAIL" && _fnd.Transfer.DonePartsCount == 0))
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
				// Shared by all non-DONE states; a state not listed above keeps the previous label
				// text.
				m_btnOK.Image = Properties.Resources.symbol_download_20_75;
				m_btnCancel.Text = "   Закрыть";
				m_btnCancel.BackColor = Desk.Controls.Pages.PageHelper.DefaultButtonBackColor;
				m_btnOK.Enabled = true;
			}
		}
		#region События

		#region Панели инструментов

		/// <summary>
		/// Starts or resumes the download until the file is DONE; after that the same button closes
		/// with OK so the caller can save the content.
		/// </summary>
		private void m_btnOK_Click(object sender, EventArgs e)
		{
			if (_fnd.Transfer.State != "DONE")
			{
				// запускаем скачивание.
				_StartDownload();
				// IsBusy is already true once RunWorkerAsync returns, so this switches the buttons
				// to abort mode at once.
				_UpdateControls();
			}
			else
			{
				base.DialogResult = DialogResult.OK;
				base.Close();
			}
		}
		/// <summary>
		/// While busy, asks before requesting cancellation; otherwise closes the dialog with
		/// Cancel.
		/// </summary>
		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			if (m_backgroundWorker.IsBusy == true)
			{
				if (MsgBox.ShowYesNoConfirmBox(base.ParentForm, "Отменить получение данного файла?", false) == true)
				{
					_StopDownload();
					_UpdateControls();
				}
			}
			else
			{
				base.DialogResult = DialogResult.Cancel;
				base.Close();
			}
		}
		private void _StartDownload()
		{
			if (m_backgroundWorker.IsBusy == false)
			{
				// RunWorkerAsync throws if the worker is already running, hence the IsBusy check.
				m_backgroundWorker.RunWorkerAsync();
			}
		}
		private void _StopDownload()
		{
			if (m_backgroundWorker.IsBusy == true)
			{
				// CancelAsync only raises a flag; DoWork checks CancellationPending between parts,
				// so the current part finishes first.
				m_backgroundWorker.CancelAsync();
			}
		}

		#endregion
		#region Формы

		/// <summary>
		/// Blocks closing while a cancel is pending. Closing without OK during a download, e.g.
		/// from the title bar, asks first; on yes it cancels and pumps messages with DoEvents until
		/// the worker stops, so the worker's callbacks still run on the UI thread.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (e.Cancel == false)
			{
				if (m_backgroundWorker.CancellationPending == true)
				{
					e.Cancel = true;
				}
				else if (base.DialogResult != DialogResult.OK && m_backgroundWorker.IsBusy == true)
				{
					if (MsgBox.ShowYesNoConfirmBox(base.ParentForm, "Отменить получение данного файла?", false) == true)
					{
						// отмена закачки.
						_StopDownload();
						// ждём выполнения отмены.
						while (m_backgroundWorker.IsBusy == true)
						{
							Application.DoEvents();
						}
						_UpdateControls();
						e.Cancel = false;
					}
					else
					{
						e.Cancel = true;
					}
				}
			}
		}

		#endregion
		#region m_backgroundWorker

		/// <summary>
		/// Runs on the worker thread. Exceptions are caught and put into e.Result for
		/// RunWorkerCompleted to show, and the state set here drives the next _UpdateControls.
		/// </summary>
		private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				bool tryToRefresh = true;
				_InitTransfer();
				// Corrupt or new transfers restart at part 0 with no retry; a resumed transfer
				// keeps tryToRefresh so one failed part can restart it from zero.
				if (_fnd.Transfer.State == "CRPT" || _fnd.Transfer.State == "NONE")
				{
					_fnd.Transfer.DonePartsCount = 0;
					tryToRefresh = false;
				}
				_DownloadContent(ref tryToRefresh);
				// A cancel after some parts marks the transfer in progress, so the next start
				// resumes from the stored parts.
				if (m_backgroundWorker.CancellationPending == true)
				{
					if (_fnd.Transfer.DonePartsCount > 0)
					{
						_fnd.Transfer.State = "INPR";
					}
					return;
				}
			}
			catch (Exception err)
			{
				_fnd.Transfer.State = "FAIL";
				e.Result = err;
				return;
			}
			// All parts present means the stored bytes can become the file content; otherwise the
			// transfer stays INPR for a later resume.
			if (_fnd.Transfer.DonePartsCount == _fnd.Transfer.TotalPartsCount)
			{
				try
				{
					_SaveTransferContent();
				}
				catch (Exception err)
				{
					// A failed copy marks the file CRPT, so the next start downloads it again from
					// zero.
					_fnd.Transfer.State = "CRPT";
					e.Result = err;
				}
			}
			else
			{
				_fnd.Transfer.State = "INPR";
			}
		}
		/// <summary>
		/// Requests inclusive byte ranges. With PartSize 1000 and FileLength 2500 there are 3 parts
		/// and _devRem is 500: part 0 is 0–999, part 1 is 1000–1999, and the last is 2000–2499.
		/// </summary>
		private void _DownloadContent(ref bool tryToRefresh)
		{
			if (_fnd.Transfer.DonePartsCount > _fnd.Transfer.TotalPartsCount - 1)
				return;
			using (MemoryStream ms = new MemoryStream())
			{
				byte[] buffer = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(_fnd.Transfer.Guid);
				// Stored bytes are reloaded only when resuming, so new parts append after them; a
				// fresh start ignores them and the finally block overwrites them.
				if (_fnd.Transfer.DonePartsCount > 0)
					ms.Write(buffer, 0, buffer.Length);
				try
				{
					while (_fnd.Transfer.DonePartsCount <= _fnd.Transfer.TotalPartsCount - 1)
					{
						bool res = false;
						byte[] filePartBuffer;
						if (_fnd.Transfer.DonePartsCount == _fnd.Transfer.TotalPartsCount - 1 && _devRem > 0)
						{
							res = MainForm.Global.ServerManager.DownloadFilePartDecision(_fnd.Decision.ServerGuid, out filePartBuffer, _fnd.Guid, (_fnd.Transfer.DonePartsCount * _fnd.Transfer.PartSize), (_fnd.Transfer.DonePartsCount * _fnd.Transfer.PartSize) + _devRem - 1);
						}
						else
						{
							res = MainForm.Global.ServerManager.DownloadFilePartDecision(_fnd.Decision.ServerGuid, out filePartBuffer, _fnd.Guid, (_fnd.Transfer.DonePartsCount * _fnd.Transfer.PartSize), (_fnd.Transfer.DonePartsCount * _fnd.Transfer.PartSize) + _fnd.Transfer.PartSize - 1);
						}

						// The first failure with tryToRefresh set drops all progress and restarts
						// at part 0 once; a second failure throws.
						if (res == false)
						{
							if (tryToRefresh == false)
								throw new Exception("Ошибка при попытке получения части файла.");
							else
							{
								if (m_backgroundWorker.CancellationPending == true)
								{
									return;
								}
								_fnd.Transfer.DonePartsCount = 0;
								ms.SetLength(0);
								if (m_backgroundWorker.CancellationPending == true)
								{
									return;
								}
								tryToRefresh = false;
							}
						}
						else
						{
							ms.Write(filePartBuffer, 0, filePartBuffer.Length);
							_fnd.Transfer.DonePartsCount++;
							// Percentage by integer division, e.g. 2 of 3 parts reports 66.
							m_backgroundWorker.ReportProgress(_fnd.Transfer.DonePartsCount * 100 / _fnd.Transfer.TotalPartsCount, string.Empty);
							if (m_backgroundWorker.CancellationPending == true)
							{
								return;
							}
						}
					}
				}
				finally
				{
					// Saves whatever was assembled even on cancel or exception, so the store stays
					// in step with DonePartsCount for a resume; an empty stream writes nothing.
					if (ms.Length > 0)
					{
						MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(_fnd.Transfer.Guid, ms.ToArray());
					}
				}
			}
		}
		private void _InitTransfer()
		{
			// A zero part size takes the default from application settings.
			if (_fnd.Transfer.PartSize == 0)
				_fnd.Transfer.PartSize = AppSettings.Global.Common.FileDownloadPartSize;
			// FileLength 2500 with PartSize 1000 gives quotient 2 and remainder 500, so 3 parts;
			// FileLength 2000 gives 2 parts and _devRem 0.
			Math.DivRem(_fnd.FileLength, _fnd.Transfer.PartSize, out _devRem);
			if (_devRem > 0)
				_fnd.Transfer.TotalPartsCount = SafeConvert.ToInt32(Math.DivRem(_fnd.FileLength, _fnd.Transfer.PartSize, out _devRem) + 1);
			else
				_fnd.Transfer.TotalPartsCount = SafeConvert.ToInt32(Math.DivRem(_fnd.FileLength, _fnd.Transfer.PartSize, out _devRem));
		}
		private void _SaveTransferContent()
		{
			try
			{
				// Errors are logged and rethrown wrapped; DoWork turns them into CRPT.
				_fnd.Content = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(_fnd.Transfer.Guid);
				_fnd.Transfer.State = "DONE";
			}
			catch (Exception e)
			{
				ApplicationLogger.Error(Errors.FormatError(e, "Application"));
				throw new Exception("Ошибка при сохранениии файла.", e);
			}
		}
		/// <summary>
		/// Runs on the UI thread. DoWork always passes an empty message, so only the bar moves and
		/// the label keeps its text.
		/// </summary>
		private void m_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			m_progressBar.Position = e.ProgressPercentage;
			string msg = SafeConvert.ToString(e.UserState);
			if (Utils.IsEmpty(msg) == false)
			{
				m_lblProgress.Text = msg;
			}
		}
		private void m_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// DoWork returns on cancellation without setting e.Cancel, so a cancelled run also
			// goes on to _UpdateControls.
			if (e.Cancelled == true)
			{
				return;
			}
			// DoWork catches its own exceptions, so errors arrive in e.Result rather than e.Error.
			Exception err = e.Result as Exception;
			if (err != null)
			{
				MsgBox.ShowErrorBox(this, "Ошибка при получении файла с сервера.", err);
			}
			_UpdateControls();
		}

		#endregion

		#endregion

		#endregion

		#region Конец

		#region Автоматический код

		#region Dispose

		/// <summary>
		/// Очистка всех используемых ресурсов.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Components Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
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
			this.m_progressBar.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Solid;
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
			// DownloadDecisionFileForm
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
			this.Name = "DownloadDecisionFileForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Получение файла";
			((System.ComponentModel.ISupportInitialize)(this.m_edtFileName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).EndInit();
			this.ResumeLayout(false);
		}
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.TextEdit m_edtFileName;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.TextEdit m_edtDescription;
		private DevExpress.XtraEditors.ProgressBarControl m_progressBar;
		private DevExpress.XtraEditors.LabelControl m_lblProgress;
		private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnCancel;
		private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnOK;
		private System.ComponentModel.BackgroundWorker m_backgroundWorker;
		#endregion

		#endregion

		#endregion

	}
}
