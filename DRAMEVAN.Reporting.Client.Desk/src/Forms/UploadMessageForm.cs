#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;

#endregion

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
	/// <summary>
	/// Форма отправки сообщения на сервер
	/// </summary>
	internal partial class UploadMessageForm : XtraForm
	{
		// контроллер для Unit Of Work
		private DevExpress.Xpo.UnitOfWork _uow;
		// Сообщение, которое отправляется на сервер
		private Message _message;

		// Метаданные
		private int _totalPartsCount;
		private int _totalTransferredPartsCount;

		/// <summary>
		/// Конструктор
		/// </summary>
		public UploadMessageForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Открытие формы
		/// </summary>
		/// <param name="owner">Owner</param>
		/// <param name="messageGuid">Сообщение, которое надо отправить</param>
		/// <returns>True, если форма закрыта кнопкой OK</returns>
		public static bool Execute(IWin32Window owner, string messageGuid)
		{
			// The wait cursor is set but never restored in this method.
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// _LoadData already starts the worker before ShowDialog, so progress events can
				// arrive before the form is shown.
				using (UploadMessageForm form = new UploadMessageForm())
				{
					// Загружаем данные
					form._LoadData(messageGuid);

					// Показываем форму
					return form.ShowDialog(owner) == DialogResult.OK;
				}
			}
			catch (Exception e)
			{
				ApplicationLogger.Error(Errors.FormatError(e));

				// Сообщаем пользователю об ошибке
				MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы отправки сообщения на сервер.", e);
			}

			return false;
		}

		/// <summary>
		/// Загрузка данных в контролы формы
		/// </summary>
		/// <param name="messageGuid">Сообщение, которое надо отправить</param>
		private void _LoadData(string messageGuid)
		{
			// Открываем юнит оф ворк
			_uow = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork();

			// Получаем загружаемое сообщение
			_message = MainForm.Global.DataAccess.LoadObject<Message>(_uow, messageGuid);
			// A guid that is not found throws here. Execute catches it, shows the error, and
			// returns false without showing the dialog.
			if (_message == null)
			{
				throw new ArgumentException("Передано неизвестное сообщение.");
			}

			// Выводим в контрол тему сообщения
			m_edMessageSubject.Text = _message.Subject;

			// Включаем/выключаем контролы
			EditorHelpers.EnableEditControl(false, m_edMessageSubject);

			// Метаданные
			_CalcTotals(_message);

			// Обновляем контролы
			_UpdateControls(_message);

			// Текущий прогресс
			m_progressBar.Position = _GetCurrentProgress();

			// Начинаем закачку файла
			_BeginStartUpload();
		}

		/// <summary>
		/// Подсчет общего и переданного количества частей файлов
		/// </summary>
		private void _CalcTotals(Message message)
		{
			_totalTransferredPartsCount = _totalPartsCount = 0;
			foreach (MessageFile mf in message.Files)
			{
				// Parts of a CRPT file are left out of the transferred count because they will be
				// sent again, but they still count toward the total.
				if (mf.Transfer.State != "CRPT")
				{
					_totalTransferredPartsCount += mf.Transfer.DonePartsCount;
				}

				_totalPartsCount += mf.Transfer.TotalPartsCount;
			}
		}

		private int _GetCurrentProgress()
		{
			if (_totalPartsCount <= 0)
				return 0;
			// Integer percent: 7 of 9 parts gives 700 / 9 = 77. A zero total yields 0 instead of
			// dividing by zero.
			return (_totalTransferredPartsCount * 100) / _totalPartsCount;
		}

		/// <summary>
		/// Обновление состояния контролов формы
		/// </summary>
		private void _UpdateControls(Message message)
		{
			// The order of these checks matters. IsBusy is tested before CancellationPending, so
			// while the worker runs a pending cancel still shows the sending state.
			if (m_backgroundWorker.IsBusy)
			{
				// Пользователь сказал об отправке
				m_lblProgress.Text = "Отправка сообщения";
				// The leading spaces leave room for the button image, which is aligned to the
				// left.
				m_btnCancel.Text = @"   Отменить";
				m_btnCancel.BackColor = Color.DarkRed;
				m_btnCancel.Enabled = true;
				m_btnOK.Enabled = false;
			}
			else if (m_backgroundWorker.CancellationPending)
			{
				m_lblProgress.Text = "Отмена отправки сообщения";
				m_btnCancel.Enabled = m_btnOK.Enabled = false;
			}
			else if (message.TransferState == "DONE" && message.MessageType == "SENT")
			{
				// Передача выполнена подтверждение выполнения не требуется
				m_lblProgress.Text = "Сообщение отправлено.";
				// A finished and sent message closes the dialog by itself with Cancel, so Execute
				// returns false even though the send succeeded.
				DialogResult = DialogResult.Cancel;
				Close();
			}
			else
			{
				if (message.TransferState == "NONE" ||
				    (message.TransferState == "FAIL" && _totalTransferredPartsCount == 0))
				{
					// Файл не передавался 
					m_lblProgress.Text = "Сообщение не отправлено.";
				}
				else if (message.TransferState == "INPR" ||
				         message.TransferState == "FAIL" && _totalTransferredPartsCount > 0 ||
				         message.MessageType == "DRFT")
				{
					// Файл передан не полностью 
					m_lblProgress.Text = "Сообщение отправлено не полностью.";
				}
				else if (message.TransferState == "CRPT")
				{
					// Файл передан с ошибкой 
					m_lblProgress.Text = "Сообщение отправлено с ошибкой.";
				}

				m_btnOK.Enabled = true;
				m_btnCancel.Enabled = true;
				m_btnCancel.Text = @"   Закрыть";
				m_btnCancel.BackColor = PageHelper.DefaultButtonBackColor;
			}
		}

		#region Работа с сообщением

		private void m_btnOK_Click(object sender, EventArgs e)
		{
			// A message that is already DONE only closes the dialog with OK. Any other state
			// starts or resumes the upload.
			if (_message.TransferState != "DONE")
			{
				_StartUpload();
				_UpdateControls(_message);
			}
			else
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Запуск передачи файла 
		/// </summary>
		private void _BeginStartUpload()
		{
			// Запускаем передачу
			if (_message.TransferState != "DONE")
			{
				_StartUpload();
				_UpdateControls(_message);
			}
		}

		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			if (m_backgroundWorker.IsBusy)
			{
				// Отменяем передачу
				if (MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить отправку данного файла?", false))
				{
					_StopUpload();
					_UpdateControls(_message);
				}
			}
			else
			{
				// Закрываем форму
				DialogResult = DialogResult.Cancel;
				Close();
			}
		}

		/// <summary>
		/// Запуск передачи файла 
		/// </summary>
		private void _StartUpload()
		{
			if (m_backgroundWorker.IsBusy)
				return;

			// Запускаем передачу
			m_backgroundWorker.RunWorkerAsync();
		}

		private void _StopUpload()
		{
			if (m_backgroundWorker.IsBusy)
			{
				// Останавливаем передачу
				m_backgroundWorker.CancelAsync();
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			// Освобождаем ресурсы если можем закрыть форму
			if (!e.Cancel)
			{
				// While a cancel is pending, closing is refused. RunWorkerCompleted with Cancelled
				// returns early, so the user has to close again after the worker stops.
				if (m_backgroundWorker.CancellationPending)
				{
					// подождем отмены передачи
					e.Cancel = true;
					return;
				}
				else
				{
					if (DialogResult != DialogResult.OK && m_backgroundWorker.IsBusy)
					{
						// Пользователь не дал команду OK а передача данных все еще продолжается, 
						// значит она была отменена через системное меню (нажата кнопка закрыть)
						// В таком случае выдаем запрос на отмену
						if (!MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить отправку данного сообщения?", false))
						{
							// Не дают отменить передачу - запрещаем закрывать форму
							e.Cancel = true;
							return;
						}

						// Останавливаем передачу
						_StopUpload();

						// Ждем пока она будет отменена
						while (m_backgroundWorker.IsBusy)
						{
							// DoEvents pumps messages so the worker's completion and progress
							// callbacks can run while this loop waits. The loop ends only when
							// IsBusy turns false.
							Application.DoEvents();
						}

						// Обновляем контролы
						_UpdateControls(_message);

						// Разрешаем закрыть форму
						e.Cancel = false;
					}
				}
			}

			// Закрываем Unit Of Work
			if (_uow != null)
			{
				// Changes are committed on every close that is not cancelled, including after an
				// error or a user cancel.
				_uow.CommitChanges();
				_uow.Dispose();
				_uow = null;
			}
		}

		/// <summary>
		/// Фоновый процесс отправки сообщения
		/// </summary>
		private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Метаданные
				_CalcTotals(_message);

				// UserState carries the label text. An empty string, as sent per part, updates
				// only the bar.
				m_backgroundWorker.ReportProgress(_GetCurrentProgress(), "Отправка сообщения...");

				// Начало передачи сообщения на сервер
				_UploadMessageStart(_message);

				// Выходим, если была отмена передачи
				if (m_backgroundWorker.CancellationPending)
					return;

				foreach (MessageFile mf in _message.Files)
				{
					_UploadMessageFile(_message, mf);

					// Выходим, если была отмена передачи
					if (m_backgroundWorker.CancellationPending)
						return;
				}

				// Конец передачи сообщения на сервер
				_UploadMessageEnd(_message);
			}
			catch (Exception ex)
			{
				// Возвращаем исключение
				e.Result = ex;
			}
		}

		private void m_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			m_progressBar.Position = e.ProgressPercentage;

			var message = SafeConvert.ToString(e.UserState);
			if (!Utils.IsEmpty(message))
			{
				m_lblProgress.Text = message;
			}
		}

		private void m_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// On cancellation the controls and UnitOfWork are left untouched here, but each
			// completed part was already committed inside the loop.
			if (e.Cancelled)
				return;

			// Errors arrive through e.Result rather than e.Error, because DoWork catches every
			// exception itself.
			_uow.CommitChanges();

			// Подправляем состояние файла
			_message.AdjustTransferState();

			// Отразим состояние соединения с сервером
			var exception = e.Result as Exception;
			// The connection state is updated on both success and failure, so it receives a null
			// exception after a clean run.
			MainForm.Global.ServerManager.UpdateConnectionState(exception);
			if (exception != null)
			{
				ApplicationLogger.Error(Errors.FormatError(exception));

				// Сообщаем пользователю об ошибке
				MsgBox.ShowErrorBox(this, "Ошибка при отправке сообщения на сервер.", exception);
			}

			// Обновляем контролы
			_UpdateControls(_message);
		}

		/// <summary>
		/// Начало передачи сообщения на сервер
		/// </summary>
		private void _UploadMessageStart(Message message)
		{
			var messageInfo = new MessageInfo
			{
				MessageId = new Guid(message.Guid),
				ParentMessageId = Utils.IsEmpty(message.ParentGuid) ? Guid.Empty : new Guid(message.ParentGuid),
				Subject = message.Subject
			};
			// The returned server timestamp is committed right away, before any file is sent.
			message.ServerTimeStamp = MainForm.Global.ServerManager.UploadMessageStart(message.ServerGuid, messageInfo);

			// Отражаем изменение в таймстэмпе сервера для данного сообщения и его вложения
			_uow.CommitChanges();
		}

		/// <summary>
		/// Окончание передачи сообщения на сервер
		/// </summary>
		/// <param name="message">Сообщение</param>
		private void _UploadMessageEnd(Message message)
		{
			var receiversInfo = new ReceiversInfo
			{
				MessageId = new Guid(message.Guid),
				Receivers = (from user in message.Receivers select new Guid(User.GetSimpleGuid(user.Guid))).ToList()
			};
			MainForm.Global.ServerManager.UploadMessageEnd(message.ServerGuid, receiversInfo);

			// MessageType is set to SENT only after every file and the end call have succeeded. A
			// cancel or exception earlier leaves the message unsent.
			_message.MessageType = "SENT"; // Типа отправленное сообщение
			_uow.CommitChanges();
		}

		#endregion

		#region Работа с вложенными файлами

		/// <summary>
		/// Закачка файла 
		/// </summary>
		private void _UploadMessageFile(Message message, MessageFile mf)
		{
			// Only files in state SIGN are sent, and the others are skipped silently.
			if (mf.State != "SIGN")
				return;

			m_backgroundWorker.ReportProgress(_GetCurrentProgress(), mf.FileType == "BODY" ? "Отправка сообщения" : "Отправка файла '" + mf.FileName + "'...");

			// Тикет загрузки
			Ticket ticket;
			bool tryToRefreshTicket = false;
			// A CRPT file or one with no saved ticket starts over with a new ticket. Otherwise the
			// saved ticket is reused to resume.
			if (mf.Transfer.State == "CRPT" || Utils.IsEmpty(mf.Transfer.Ticket))
			{
				ticket = _InitTransferTicket(message, mf);
			}
			else
			{
				// Инициализируем с указанным тикетом
				ticket = new Ticket() { TicketId = new Guid(mf.Transfer.Ticket) };
				tryToRefreshTicket = true;
			}

			// Загружаем содержимое
			_UploadContent(message, mf, ref ticket, ref tryToRefreshTicket);

			// Выходим, если была отмена передачи
			if (m_backgroundWorker.CancellationPending)
				return;

			// При ошибке отправки подписи делаем повторную попытку
			if (mf.Transfer.DonePartsCount == mf.Transfer.TotalPartsCount)
			{
				// Должна быть выполнена последняя процедура передачи - подпись всего файла
				Boolean fileCorrupted;
				// The signature is sent only once every part is done. Its result decides DONE or
				// CRPT, and a failure retries the whole file only if a ticket refresh is still
				// allowed.
				if (!_UploadSignature(message, ticket, mf, out fileCorrupted))
				{
					if (!tryToRefreshTicket)
					{
						throw new Exception("Ошибка при попытке отправки подписи.");
					}

					// Делаем повторную отправку всех частей файла и тикет
					ticket = _InitTransferTicket(message, mf);
					tryToRefreshTicket = false;

					// Загружаем содержимое
					_UploadContent(message, mf, ref ticket, ref tryToRefreshTicket);

					// Выходим, если была отмена передачи
					if (m_backgroundWorker.CancellationPending)
						return;

					// Делаем повторную отправку подписи
					if (!_UploadSignature(message, ticket, mf, out fileCorrupted))
					{
						throw new Exception("Ошибка при попытке отправки подписи.");
					}
				}

				// Состояние всего файла на сервере (Файл передан полностью и подпись подходит)
				try
				{
					if (!fileCorrupted)
					{
						mf.Transfer.State = "DONE";
					}
					else
					{
						mf.Transfer.State = "CRPT";
						// CRPT is set before this throw. On the next run the file gets a new
						// ticket, and its done parts no longer count toward progress.
						throw new Exception("Файл передан с ошибкой.");
					}
				}
				finally
				{
					// The file state is committed and the message state readjusted even when a
					// corrupted file throws, so CRPT is persisted before the error reaches DoWork.
					_uow.CommitChanges();
					message.AdjustTransferState();
				}
			}
		}

		private Ticket _InitTransferTicket(Message message, MessageFile mf)
		{
			try
			{
				// PartSize keeps its stored value once it is nonzero, so resumed offsets stay
				// consistent with the parts already sent.
				if (mf.Transfer.PartSize == 0)
				{
					mf.Transfer.PartSize = API.Misc.AppSettings.Global.Common.FileUploadPartSize;
				}

				// The local state is reset and committed before the server call, so a failed start
				// still leaves DonePartsCount at 0 and the state at FAIL.
				mf.Transfer.DonePartsCount = 0;
				mf.Transfer.State = "INPR"; // Файл передается
			}
			finally
			{
				// Фиксируем Unit Of Work
				_uow.CommitChanges();
			}

			var mfInfo = new MessageFileInfo
			{
				MessageId = new Guid(message.Guid),
				FileId = new Guid(mf.Guid),
				FileType = mf.FileType,
				FileName = mf.FileName,
			};
			try
			{
				// The local file hash is passed along with the file info. The returned file
				// timestamp is stored so that a later sync does not download the file again.
				var transferInfo = MainForm.Global.ServerManager.StartMessageFileUpload(message.ServerGuid, mfInfo, mf.Transfer.Hash);

				// С сервера можно получить таймстэмп для файла - подкоректируем в соответствии с серверным, чтобы не загружать повторно файл при синхронизации
				mf.ServerTimeStamp = transferInfo.TimestampFile;

				// Фиксируем Unit Of Work как только могли получить 
				_uow.CommitChanges();

				// Возвращаем фозвращенный тикет
				return transferInfo.Ticket;
			}
			catch (Exception e)
			{
				ApplicationLogger.Error(Errors.FormatError(e));

				// В случае ошибки отмечаем состояние файла
				mf.Transfer.State = "FAIL"; // Не смогли инициализировать передачу

				_uow.CommitChanges();

				throw;
			}
		}

		private void _UploadContent(Message message, MessageFile mf, ref Ticket ticket, ref bool tryToRefreshTicket)
		{
			// Контент файла
			var bytes = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(mf.Transfer.Guid);

			// Файл передается
			if (mf.Transfer.DonePartsCount < mf.Transfer.TotalPartsCount)
			{
				mf.Transfer.State = "INPR";
				_uow.CommitChanges();
			}

			// Отправляем все части
			while (mf.Transfer.DonePartsCount < mf.Transfer.TotalPartsCount)
			{
				// Размер текущей части
				int bytesCount = mf.Transfer.PartSize;
				// Начальный байт части
				int byteOffset = mf.Transfer.PartSize * mf.Transfer.DonePartsCount;
				// Корректируем размер последней части (если файл не кратен размеру части)
				if (bytes.Length - byteOffset < bytesCount)
				{
					bytesCount = bytes.Length - byteOffset;
				}
				// Сами байты
				var bytesChunk = new byte[bytesCount];
				// Copies one part: offset = PartSize * DonePartsCount, and the last part is
				// trimmed to what remains. With 1000 bytes and PartSize 300, parts are 300, 300,
				// 300 and 100 at offsets 0, 300, 600 and 900.
				Buffer.BlockCopy(bytes, byteOffset, bytesChunk, 0, bytesCount);

				if (!MainForm.Global.ServerManager.UploadMessageFilePart(message.ServerGuid, ticket, bytesChunk))
				{
					if (!tryToRefreshTicket)
					{
						// This is reached when the flag is false, which is the case for a newly
						// issued ticket or once the single refresh of a saved ticket is used.
						throw new Exception("Ошибка при попытке отправки части файла.");
					}

					// Выходим, если была отмена передачи
					if (m_backgroundWorker.CancellationPending)
						return;

					// Реинициализируем тикет передачи само-собой далее начинается передача заново с начала
					ticket = _InitTransferTicket(message, mf);

					// Выходим, если была отмена передачи
					if (m_backgroundWorker.CancellationPending)
						return;

					// Повторно тикет больше не обновляем
					tryToRefreshTicket = false;

					// Продолжаем передачу с начала
					continue;
				}

				try
				{
					// Меняем процент
					mf.Transfer.DonePartsCount++;
				}
				finally
				{
					_uow.CommitChanges();
				}

				_totalTransferredPartsCount++;

				m_backgroundWorker.ReportProgress(_GetCurrentProgress(), string.Empty);

				// Выходим, если была отмена передачи
				if (m_backgroundWorker.CancellationPending)
					return;
			}
		}

		/// <summary>
		/// Подтверждаем окончание передачи файла (передаем в сервис подпись)
		/// </summary>
		private bool _UploadSignature(Message message, Ticket ticket, MessageFile mf, out bool fileCorrupted)
		{
			try
			{
				// Any exception marks the file FAIL and commits before it is rethrown. A false
				// result is left for the caller to handle.
				return MainForm.Global.ServerManager.EndMessageFileUpload(message.ServerGuid, ticket, mf.Signature, out fileCorrupted);
			}
			catch
			{
				// В случае ошибки отмечаем состояние файла
				mf.Transfer.State = "FAIL";

				_uow.CommitChanges();

				throw;
			}
		}

		#endregion
	}
}
