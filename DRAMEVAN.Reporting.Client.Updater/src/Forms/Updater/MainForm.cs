/*
 * Shows a server update's version, date, type and description, then downloads the update file in
 * parts on a BackgroundWorker and launches it once complete. Init must run before the form is
 * shown, because every handler reads _updateInfo. DownloadedPartsCount in _updateInfo is the
 * shared progress state: the worker thread increments it, and the UI thread reads it to choose
 * button captions and actions. Download resumes from the first missing part, and the parts are
 * combined into one file only after all of them are saved. The OK button either starts the
 * download or runs the combined file, depending on how many parts are present.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;

using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.Updater.DataSource;
using DRAMEVAN.Reporting.Client.Updater.Misc;

namespace DRAMEVAN.Reporting.Client.Forms.Updater
{
	/// <summary>
	/// Главная форма приложения DRAMEVAN.Reporting.Client.Updater.
	/// </summary>
	internal partial class MainForm : Form
	{
		#region Private Members
		/// <summary>
		/// Информация об обновлении, полученном с сервера.
		/// </summary>
		private UpdateFileInfo _updateInfo;
		#endregion

		#region Constructor
		/// <summary>
		/// Конструктор.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Инициализация формы.
		/// </summary>
		/// <param name="updateInfo">Информация о текущем обновлении.</param>
		internal void Init(UpdateFileInfo updateInfo)
		{
			// Rejects null here rather than failing later in one of the handlers.
			if (updateInfo == null)
			{
				throw new ArgumentNullException("Не указана информация по текущему обновлению.");
			}
			_updateInfo = updateInfo;
			// ToString(3) shows only the major, minor and build numbers.
			m_lblVersion.Text = _updateInfo.ServerUpdateInfo.Version.ToString(3);
			m_lblDate.Text = _updateInfo.ServerUpdateInfo.FileDate.ToString("D");

			// REGL and any unrecognised type code both get the "regular" caption and keep the
			// label's default colour.
			switch (_updateInfo.ServerUpdateInfo.UpdateType)
			{
				case "RECM":
					m_lblType.Text = "Рекомендуемое";
					m_lblType.ForeColor = Color.Green;
					break;
				case "IMPR":
					m_lblType.Text = "Важное";
					m_lblType.ForeColor = Color.MediumBlue;
					break;
				case "REQU":
					m_lblType.Text = "Обязательное";
					m_lblType.ForeColor = Color.Crimson;
					break;
				case "REGL":
				default:
					m_lblType.Text = "Очередное";
					break;
			}
			m_lblDescription.Text = _updateInfo.ServerUpdateInfo.Description;
			m_toolTip.SetToolTip(m_lblDescription, m_lblDescription.Text);

			_UpdateControls();
			// Shows progress kept from earlier runs, e.g. 3 of 12 parts gives 3*100/12 = 25; the
			// zero check avoids dividing by zero.
			m_progressBar.Value = _updateInfo.PartsCount > 0 ? _updateInfo.DownloadedPartsCount * 100 / _updateInfo.PartsCount : 0;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Обновление состояния элементов управления.
		/// </summary>
		private void _UpdateControls()
		{
			// The order matters: a running download wins, then a pending cancellation, and only
			// then the part counts.
			if (m_backgroundWorker.IsBusy) // Выполняется загрузка файлов обновления
			{
				m_lblProgress.Text = "Загрузка обновления...";
				m_btnOK.Enabled = false;
				m_btnCancel.Text = "   Отменить";
				return;
			}

			// Both buttons are disabled so that no new download, install or close starts while the
			// worker winds down.
			if (m_backgroundWorker.CancellationPending)
			{
				m_lblProgress.Text = "Отмена загрузки обновления...";
				m_btnCancel.Enabled = m_btnOK.Enabled = false;
				return;
			}

			// Also true when PartsCount is zero, which offers installation straight away.
			if (_updateInfo.DownloadedPartsCount == _updateInfo.PartsCount)
			{
				m_lblProgress.Text = "Обновление загружено.";
				m_btnOK.Text = "   Установить обновление";
				m_btnOK.Enabled = true;
				m_btnCancel.Text = "   Закрыть";
			}
			else
			{
				if (_updateInfo.DownloadedPartsCount == 0)
				{
					m_lblProgress.Text = "Обновление не загружено.";
					m_btnOK.Text = "   Загрузить обновление";
				}
				else if (_updateInfo.DownloadedPartsCount > 0 && _updateInfo.DownloadedPartsCount < _updateInfo.PartsCount)
				{
					m_lblProgress.Text = "Обновление загружено не полностью.";
					m_btnOK.Text = "   Продолжить загрузку";
				}
				m_btnCancel.Text = "   Закрыть";
				m_btnOK.Enabled = true;
			}
		}

		private void m_btnOK_Click(object sender, EventArgs e)
		{
			// Reads the shared count to decide whether this click downloads or installs.
			if (_updateInfo.DownloadedPartsCount < _updateInfo.PartsCount)
			{
				_StartDownload();
				_UpdateControls();
			}
			else
			{
				try
				{
					// The combined file is started as a process; only on success does the form
					// close with OK, otherwise the error is logged and shown and the form stays
					// open.
					Process.Start(_updateInfo.UpdateFilePath);
					this.DialogResult = DialogResult.OK;
					Close();
				}
				catch (Exception exc)
				{
					Logger.Application.Error("Ошибка при запуске установки обновления '" + _updateInfo.UpdateFilePath + "'.", exc);
					MessageBox.Show(this, "Ошибка при запуске установки обновления.\r\n" + exc.Message);
				}
			}
		}

		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			if (m_backgroundWorker.IsBusy)
			{
				// While downloading, the button cancels after confirmation; otherwise it closes
				// the form with Cancel.
				if (MessageBox.Show(this, "Отменить загрузку обновления?", "Отмена загрузки", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					_StopDownload();
					_UpdateControls();
				}
			}
			else
			{
				this.DialogResult = DialogResult.Cancel;
				Close();
			}
		}

		private void _StartDownload()
		{
			// RunWorkerAsync throws if the worker is already busy, so it is guarded.
			if (!m_backgroundWorker.IsBusy)
			{
				m_backgroundWorker.RunWorkerAsync();
			}
		}

		private void _StopDownload()
		{
			if (m_backgroundWorker.IsBusy)
			{
				// CancelAsync only raises a flag that DoWork polls between its steps.
				m_backgroundWorker.CancelAsync();
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			if (!e.Cancel)
			{
				// Closing is refused while a requested cancellation has not yet finished.
				if (m_backgroundWorker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
				// An OK result means installation was launched, so no confirmation prompt is
				// shown.
				if ((DialogResult != DialogResult.OK) && m_backgroundWorker.IsBusy)
				{
					if (MessageBox.Show(this, "Отменить загрузку обновления?", "Отмена загрузки", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
					{
						e.Cancel = true;
					}
					else
					{
						_StopDownload();
						// Pumps messages until the worker stops, so its completion handler can run
						// before the form goes away.
						while (m_backgroundWorker.IsBusy)
						{
							Application.DoEvents();
						}
						_UpdateControls();
						e.Cancel = false;
					}
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread and stores any exception in e.Result instead of letting it
		/// propagate.
		/// </summary>
		private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				using (RemoteServer server = new RemoteServer(AppSettings.Global.SessionKey, AppSettings.Global.AlternateServerSettingsTraits))
				{
					while (_updateInfo.DownloadedPartsCount < _updateInfo.PartsCount)
					{
						// Byte ranges are inclusive, e.g. PartSize 1000, part index 2 gives
						// 2000..2999; with FileLength 2500 and 3 parts the last range is
						// 2000..2499.
						int downloadStart = _updateInfo.DownloadedPartsCount * _updateInfo.PartSize;
						int downloadEnd = (_updateInfo.DownloadedPartsCount + 1) * _updateInfo.PartSize - 1;
						if (_updateInfo.DownloadedPartsCount == _updateInfo.PartsCount - 1) // Это последняя часть, её размер может быть меньше, чем _updateInfo.PartSize
						{
							downloadEnd = _updateInfo.ServerUpdateInfo.FileLength - 1;
						}

						byte[] downloadData = server.DownloadUpdatePart(_updateInfo.ServerUpdateInfo.Guid, downloadStart, downloadEnd);
						if ((downloadData == null) || (downloadData.Length == 0))
						{
							throw new Exception("Сервер не вернул данные по части файла обновления.");
						}
						// Cancellation is polled after each step, and the count rises only after a
						// part file is written, so an interrupted part is downloaded again.
						if (m_backgroundWorker.CancellationPending)
						{
							break;
						}

						// FileMode.Create overwrites any leftover file for this part index.
						string partFileName = _updateInfo.GetPartFileName(_updateInfo.DownloadedPartsCount);
						try
						{
							using (FileStream partFile = new FileStream(partFileName, FileMode.Create, FileAccess.Write))
							{
								partFile.Write(downloadData, 0, downloadData.Length);
								partFile.Flush();
							}
						}
						catch (Exception exc)
						{
							throw new Exception("Ошибка сохранения данных по части файла обновления '" + partFileName + "': " + exc.Message);
						}
						if (m_backgroundWorker.CancellationPending)
						{
							break;
						}

						_updateInfo.DownloadedPartsCount += 1;
						// The empty state string leaves the progress label text unchanged.
						m_backgroundWorker.ReportProgress(_updateInfo.DownloadedPartsCount * 100 / _updateInfo.PartsCount, string.Empty);
						if (m_backgroundWorker.CancellationPending)
						{
							break;
						}
					}
				}
				// Skipped after a cancelled loop, since the count is then below PartsCount.
				if (_updateInfo.DownloadedPartsCount == _updateInfo.PartsCount)
				{
					m_backgroundWorker.ReportProgress(_updateInfo.DownloadedPartsCount * 100 / _updateInfo.PartsCount, "Проверка закаченного обновления...");
					_updateInfo.CombineDownloadedParts();
				}
			}
			catch (Exception exc)
			{
				e.Result = exc;
			}
		}

		private void m_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			m_progressBar.Value = e.ProgressPercentage;
			// Only a non-empty state string replaces the label text.
			string userState = SafeConvert.ToString(e.UserState);
			if (!Tools.Common.Helpers.Utils.IsEmpty(userState))
			{
				m_lblProgress.Text = userState;
			}
		}

		private void m_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// When the completion is flagged as cancelled, it returns without reporting errors or
			// refreshing the controls.
			if (e.Cancelled)
			{
				return;
			}

			// Exceptions caught in DoWork arrive here through Result.
			Exception exc = e.Result as Exception;
			if (exc != null)
			{
				Logger.Application.Error("Ошибка при запуске установки обновления.", exc);
				MessageBox.Show(this, "Ошибка при получении обновления с сервера.\r\n" + exc.Message);
			}
			_UpdateControls();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!this.DesignMode)
			{
				// The window is flashed only at run time, not in the designer.
				FlashWindow.Flash(this.Handle);
			}
		}
		#endregion
	}
}
