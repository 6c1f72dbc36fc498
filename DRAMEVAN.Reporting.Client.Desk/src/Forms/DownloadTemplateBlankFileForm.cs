/*
 * Downloads one template-blank file version from the server in fixed-size byte ranges on a
 * background worker, resuming from bytes already kept in the transfer file store. Execute builds
 * the form and calls _LoadData, which fills the read-only fields and the starting progress. The OK
 * button starts the worker, or closes with OK once the transfer state is "DONE". The worker runs
 * _InitTransfer, then _DownloadContent, then _SaveTransferContent when every part is present.
 * _UpdateControls maps the worker's status and the transfer state onto the label and buttons after
 * each start, cancel and completion.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;

#endregion

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
	internal partial class DownloadTemplateBlankFileForm : XtraForm
	{
		private UnitOfWork _uow;
		/// <summary>
		/// The version being downloaded; its Transfer record holds state, part size and part
		/// counts, which both the UI thread and the worker thread read and change.
		/// </summary>
		private TemplateBlankFileVersion _fv;
        /// <summary>
        /// Remainder of FileLength divided by PartSize, set by _InitTransfer; when nonzero the last
        /// part is shorter. Example: 2500 bytes with PartSize 1000 gives 500.
        /// </summary>
        private Int64 _devRem;

		public DownloadTemplateBlankFileForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns true only when the dialog closes with OK, which happens after a finished
		/// download; any exception from loading or showing is reported and yields false.
		/// </summary>
		public static Boolean Execute(IWin32Window owner, TemplateBlankFileVersion fv)
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				using (DownloadTemplateBlankFileForm form = new DownloadTemplateBlankFileForm())
				{
					form._LoadData(fv);
					return (form.ShowDialog(owner) == DialogResult.OK);
				}
			}
			catch (Exception ex)
			{
                MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы получения файла с сервера.", ex);
			}
			return false;

		}

		private void _LoadData(TemplateBlankFileVersion fv)
		{
			if (fv == null)
			{
				throw new ArgumentException("Не передан файл.");
			}
			_fv = fv;

            m_edtFileName.Text = _fv.FileName + ", " + _fv.FileLengthName;

            if (_fv.TemplateBlankFile != null)
            {
                // A main file is described by its blank's name, any other file by its file type
                // name.
                m_edtDescription.Text = _fv.TemplateBlankFile.IsMainFile ? _fv.TemplateBlankFile.TemplateBlank.Name : _fv.TemplateBlankFile.FileTypeName;
            }

            EditorHelpers.EnableEditControl(false,
                m_edtFileName, m_edtDescription);

			_UpdateControls();
			// Example: 3 of 12 parts done gives 25; a zero total shows 0 instead of dividing by
			// zero.
			m_progressBar.Position = _fv.Transfer.TotalPartsCount > 0 ? Convert.ToInt32((_fv.Transfer.DonePartsCount * 100) / _fv.Transfer.TotalPartsCount) : 0;

		}

		/// <summary>
		/// The order of checks matters: a busy worker wins over a pending cancellation, which wins
		/// over the stored transfer state.
		/// </summary>
		private void _UpdateControls()
		{
			if (m_backgroundWorker.IsBusy)
			{
				m_lblProgress.Text = "Получение файла...";

				m_btnOK.Enabled = false;
				m_btnCancel.Text = "   Отменить";
				m_btnCancel.BackColor = Color.DarkRed;
				return;
			}
			if (m_backgroundWorker.CancellationPending)
			{
				m_lblProgress.Text = "Отмена получения файла...";

				m_btnCancel.Enabled = m_btnOK.Enabled = false;
				return;
			}
			if (_fv.Transfer.State == "DONE")
			{
				m_lblProgress.Text = "Файл получен.";

				m_btnOK.Text = "   Открыть...";
				m_btnOK.Image = Properties.Resources.symbol_document_20_75;
				m_btnOK.Enabled = true;
				m_btnCancel.Text = "   Закрыть";
				m_btnCancel.BackColor = PageHelper.DefaultButtonBackColor;
				return;
			}
            // A failure with no parts done counts as nothing received, while a failure with some
            // parts counts as a partial file; a state matching no branch still gets the shared
            // reset below.
            if ((_fv.Transfer.State == "NONE")
                    || ((_fv.Transfer.State == "FAIL") && (_fv.Transfer.DonePartsCount == 0)))
            {
                m_lblProgress.Text = "Файл не получен.";

                m_btnOK.Text = "   Получить";
			}
            else if ((_fv.Transfer.State == "INPR")
                || ((_fv.Transfer.State == "FAIL") && (_fv.Transfer.DonePartsCount > 0)))
            {
                m_lblProgress.Text = "Файл получен не полностью.";

                m_btnOK.Text = "   Получить";
			}
			else if (_fv.Transfer.State == "CRPT")
			{
                m_lblProgress.Text = "Файл повреждён.";

                m_btnOK.Text = "   Получить снова";
			}
			m_btnOK.Image = Properties.Resources.symbol_download_20_75;
			m_btnCancel.Text = "   Закрыть";
			m_btnCancel.BackColor = PageHelper.DefaultButtonBackColor;
			m_btnOK.Enabled = true;
		}

		private void m_btnOK_Click(Object sender, EventArgs e)
		{
			if (_fv.Transfer.State != "DONE")
			{
				_StartDownload();
				_UpdateControls();
			}
			else
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// While the worker runs this only requests cancellation after confirmation; otherwise it
		/// closes with Cancel.
		/// </summary>
		private void m_btnCancel_Click(Object sender, EventArgs e)
		{
			if (m_backgroundWorker.IsBusy)
			{
				if (MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить получение данного файла?", false))
				{
					_StopDownload();
					_UpdateControls();
				}
			}
			else
			{
				DialogResult = DialogResult.Cancel;
				Close();
			}
		}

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

		/// <summary>
		/// Closing is refused while a cancellation is pending; closing without OK during a download
		/// asks first, then waits for the worker to stop.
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
				else
				{
					if ((DialogResult != DialogResult.OK) && m_backgroundWorker.IsBusy)
					{
						if (!MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить получение данного файла?", false))
						{
							e.Cancel = true;
							return;
						}
						_StopDownload();
						// The worker's completion and progress events run on the UI thread, so
						// messages must be pumped here or IsBusy would not turn false.
						while (m_backgroundWorker.IsBusy)
						{
							Application.DoEvents();
						}
						_UpdateControls();
                        e.Cancel = false;
                    }
                }
            }

			if (_uow != null)
			{
				_uow.CommitChanges();
				_uow.Dispose();
				_uow = null;
			}
		}

		/// <summary>
		/// Runs on the worker thread; errors are returned through e.Result instead of thrown, so
		/// RunWorkerCompleted can show them.
		/// </summary>
		private void m_backgroundWorker_DoWork(Object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			try
			{
				Boolean refresh = true;

				_InitTransfer();

                // Corrupt or never-started transfers restart from part 0, and the single restart
                // inside _DownloadContent is turned off.
                if ((_fv.Transfer.State == "CRPT")
                        || (_fv.Transfer.State == "NONE"))
				{
					_fv.Transfer.DonePartsCount = 0;
                    refresh = false;
				}

                _DownloadContent(ref refresh);
				if (m_backgroundWorker.CancellationPending)
				{
					// A cancelled run marks the transfer partial only if at least one part
					// arrived.
					if (_fv.Transfer.DonePartsCount > 0)
					{
						_fv.Transfer.State = "INPR";
					}
					return;
				}
			}
			catch (Exception ex)
			{
				_fv.Transfer.State = "FAIL";
				e.Result = ex;
				return;
			}
			// Only a complete set of parts is copied into the version; a failure there marks the
			// file corrupt.
			if (_fv.Transfer.DonePartsCount == _fv.Transfer.TotalPartsCount)
			{
				try
				{
					_SaveTransferContent();
				}
				catch (Exception ex)
				{
					_fv.Transfer.State = "CRPT";
                    e.Result = ex;
                }
            }
			else
			{
				_fv.Transfer.State = "INPR";
			}
		}

		/// <summary>
		/// Returns at once when all parts are already done.
		/// </summary>
		private void _DownloadContent(ref Boolean tryToRefresh)
		{
			if (_fv.Transfer.DonePartsCount > (_fv.Transfer.TotalPartsCount - 1))
			{
				return;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				// Resuming: bytes from earlier runs are reloaded so new parts are appended after
				// them.
				if (_fv.Transfer.DonePartsCount > 0)
				{
					Byte[] sourceContent = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(_fv.Transfer.Guid);
					stream.Write(sourceContent, 0, sourceContent.Length);
				}

				try
				{
					while (_fv.Transfer.DonePartsCount <= (_fv.Transfer.TotalPartsCount - 1))
					{
						Byte[] content;
                        Boolean result = false;
                        //Последняя порция может быть меньше стандартной,
                        //поэтому ее обрабатываем отдельно 
                        if ((_fv.Transfer.DonePartsCount == _fv.Transfer.TotalPartsCount - 1) && (_devRem > 0))
                        {
                            // Byte ranges are inclusive. Example: PartSize 1000, 2500 bytes, part
                            // 2 requests 2000 through 2499 using the 500-byte remainder.
                            result = MainForm.Global.ServerManager.DownloadFilePartTemplateBlank(_fv.TemplateBlankFile.TemplateBlank.ServerGuid, out content, _fv.Guid, _fv.Transfer.DonePartsCount * _fv.Transfer.PartSize,
                                (_fv.Transfer.DonePartsCount * _fv.Transfer.PartSize) + _devRem - 1);
                        }
                        else
                        {
                            result = MainForm.Global.ServerManager.DownloadFilePartTemplateBlank(_fv.TemplateBlankFile.TemplateBlank.ServerGuid, out content, _fv.Guid, _fv.Transfer.DonePartsCount * _fv.Transfer.PartSize,
                                (_fv.Transfer.DonePartsCount * _fv.Transfer.PartSize) + _fv.Transfer.PartSize - 1);
                        }

                        // The first failed part, when a restart is allowed, discards everything
                        // and starts again from part 0; a second failure throws.
                        if (!result)
						{
							if (!tryToRefresh)
							{
								throw new Exception("Ошибка при попытке получения части файла.");
							}
							if (m_backgroundWorker.CancellationPending)
							{
								return;
							}
							_fv.Transfer.DonePartsCount = 0;
							stream.SetLength(0);
							if (m_backgroundWorker.CancellationPending)
							{
								return;
							}
							tryToRefresh = false;
						}
						else
						{
							stream.Write(content, 0, content.Length);
							_fv.Transfer.DonePartsCount++;
							// Integer percent: 2 of 3 parts reports 66.
							m_backgroundWorker.ReportProgress(_fv.Transfer.DonePartsCount * 100 / _fv.Transfer.TotalPartsCount, String.Empty);
							if (m_backgroundWorker.CancellationPending)
							{
								return;
							}
						}
					}
				}
				finally
				{
					// Runs on success, cancellation and exceptions alike, so a later run can
					// resume from what was saved; an empty stream is not written.
					if (stream.Length > 0)
					{
						MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(_fv.Transfer.Guid, stream.ToArray());
					}
				}
			}
		}

		private void _InitTransfer()
		{
			// A zero part size means the transfer was never set up, so the application setting is
			// used.
			if (_fv.Transfer.PartSize == 0)
			{
                _fv.Transfer.PartSize = DRAMEVAN.Reporting.Client.API.Misc.AppSettings.Global.Common.FileDownloadPartSize;
			}
            Math.DivRem(_fv.FileLength, Convert.ToInt64(_fv.Transfer.PartSize), out _devRem);
            if (_devRem > 0)
            {
                // Example: 2500 bytes with PartSize 1000 gives 2 full parts plus one short part, 3
                // in all.
                _fv.Transfer.TotalPartsCount = SafeConvert.ToInt32(Math.DivRem(_fv.FileLength, Convert.ToInt64(_fv.Transfer.PartSize), out _devRem) + 1);
            }
            else
            {
                _fv.Transfer.TotalPartsCount = SafeConvert.ToInt32(Math.DivRem(_fv.FileLength, Convert.ToInt64(_fv.Transfer.PartSize), out _devRem));
			}
			
		}

		/// <summary>
		/// Copies the assembled bytes from the transfer store into the version and marks it DONE;
		/// errors are wrapped with a message.
		/// </summary>
		private void _SaveTransferContent()
		{
			Byte[] content = null;
			try
			{
				content = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(_fv.Transfer.Guid);
				_fv.Content = content;
				_fv.Transfer.State = "DONE";
			}
			catch (Exception ex)
			{
                throw new Exception("Ошибка при сохранениии файла.", ex);
			}
		}

		private void m_backgroundWorker_ProgressChanged(Object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			m_progressBar.Position = e.ProgressPercentage;
			String message = SafeConvert.ToString(e.UserState);
			// DoWork reports an empty state, so only the bar moves unless a message is supplied.
			if (!Utils.IsEmpty(message))
			{
				m_lblProgress.Text = message;
			}
		}

		private void m_backgroundWorker_RunWorkerCompleted(Object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled)
			{
				return;
			}
			// An exception passed back by DoWork is logged and shown before the controls refresh.
			Exception ex = e.Result as Exception;
			if (ex != null)
			{
				ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(this, "Ошибка при получении файла с сервера.", ex);
			}
			_UpdateControls();
		}
	}
}
