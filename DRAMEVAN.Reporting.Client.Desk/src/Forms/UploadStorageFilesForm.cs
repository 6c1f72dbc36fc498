/*
 * Loads every storage file in state "SIGN" whose server is active, then uploads them in order on a
 * BackgroundWorker while the dialog shows the overall progress. Each file's content is sent in
 * parts under a server ticket and finished by sending its signature; the transfer state and the
 * count of sent parts are committed through the form's one UnitOfWork after each step, so an
 * interrupted upload resumes from the last committed part. The worker thread calls
 * _UploadStorageFile, _UploadContent, _InitTransferTicket and _UploadSignature. Progress and
 * completion events come back to the UI thread, and _UpdateControls sets the labels and buttons
 * from the worker's status and the first unfinished transfer state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.Xpo;

using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;

using StorageFile = DRAMEVAN.Reporting.Client.DataSource.StorageFile;
using AppSettings = DRAMEVAN.Reporting.Client.API.Misc.AppSettings;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    /// <summary>
    /// Форма отправки документов в хранилище
    /// </summary>
    internal partial class UploadStorageFilesForm : XtraForm
    {
        /// <summary>
        /// Files chosen by _LoadData; the worker goes through them in this order.
        /// </summary>
        readonly List<StorageFile> _storageFiles = new List<StorageFile>();

        /// <summary>
        /// Sum of TotalPartsCount over the signed files; it is the denominator of the progress
        /// percentage.
        /// </summary>
        private int _totalPartsCount = 0;
        /// <summary>
        /// Parts already sent. _CalcTotals sets it, and _UploadContent adds one for each part that
        /// succeeds.
        /// </summary>
        private int _totalTransferredPartsCount = 0;

        /// <summary>
        /// One unit of work serves every load and commit on this form, on both the UI and the
        /// worker thread. It stays open until the form closes.
        /// </summary>
        private UnitOfWork _uow = MainForm.Global.DataAccess.CreateUnitOfWork();

        public UploadStorageFilesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Открыть форму.
        /// </summary>
        public static bool Execute(IWin32Window owner)
        {
            // Shows the wait cursor while the files are read and the upload starts.
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                using (var frm = new UploadStorageFilesForm())
                {
                    // Loading also starts the upload, so sending begins before the dialog appears.
                    frm._LoadData();
                    // The result is true only when the form closes with DialogResult.OK, which
                    // m_btnOk_Click sets only after every transfer is "DONE".
                    return frm.ShowDialog(owner) == DialogResult.OK;
                }
            }
            catch (Exception e)
            {
                // Any failure while loading or showing the form is logged and reported here, and
                // the method then returns false.
                ApplicationLogger.Error(Errors.FormatError(e, "Application"));
                MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы отправки сообщения на сервер.", e);
            }

            return false;
        }

        /// <summary>
        /// Загрузить данные из переданных документов.
        /// </summary>
        private void _LoadData()
        {
            _storageFiles.Clear();
            // The collection is enumerated first, and the state and server-activity filter then
            // runs in memory over the loaded objects.
            foreach (var storageFile in new XPCollection<StorageFile>(_uow).Where(sf => sf.State == "SIGN" && MainForm.GetServer(sf).IsActive))
                _storageFiles.Add(storageFile);

            if (_storageFiles == null)
                throw new ArgumentException("Передан неопределенный набор файлов репозитория.");

            m_edMessageSubject.Text = "Выгрузка файлов в хранилище";
            EditorHelpers.EnableEditControl(false, m_edMessageSubject);

            // The totals are computed before the first progress value, so the bar opens at the
            // share already sent in earlier sessions.
            _CalcTotals(_storageFiles);
            _UpdateControls("NONE");

            m_progressBar.Position = _GetCurrentProgress();

            // This must come last: it starts the worker only when some transfer is unfinished.
            _BeginStartUpload();
        }

        /// <summary>
        /// Расчет объемов документов для передачи на сервер.
        /// </summary>
        private void _CalcTotals(IEnumerable<StorageFile> storageFiles)
        {
            // Both counters are reset so that repeated calls, from _LoadData and again from
            // DoWork, do not add up.
            _totalTransferredPartsCount = _totalPartsCount = 0;
            foreach (var lfile in storageFiles.Where(lfile => lfile.State == "SIGN"))
            {
                // A "CRPT" transfer is restarted from part zero by _InitTransferTicket, so its
                // done parts do not count. Example: file A with 2 of 4 parts done and file B
                // "CRPT" with 5 of 6 parts done give 2 of 10 parts, which is 20%.
                if (lfile.Transfer.State != "CRPT")
                    _totalTransferredPartsCount += lfile.Transfer.DonePartsCount;

                _totalPartsCount += lfile.Transfer.TotalPartsCount;
            }
        }

        private int _GetCurrentProgress()
        {
            // With no parts at all, for example an empty file list, the result is 0 and there is
            // no division by zero.
            if (_totalPartsCount <= 0)
                return 0;

            // Integer percentage, rounded down: 3 of 8 parts gives 300 / 8 = 37.
            return (_totalTransferredPartsCount * 100) / _totalPartsCount;
        }

        /// <summary>
        /// Изменение состояния данных и вывод сообщений
        /// </summary>
        private void _UpdateControls(string transState)
        {
            // The worker's status is checked before transState. While the worker runs, the state
            // string is ignored and only cancelling is offered.
            if (m_backgroundWorker.IsBusy)
            {
                m_lblProgress.Text = "Отправка файла";

                m_btnCancel.Text = @"   Отменить";
                m_btnCancel.BackColor = Color.DarkRed;
                m_btnCancel.Enabled = true;
                m_btnOK.Enabled = false;
            }
            else if (m_backgroundWorker.CancellationPending)
            {
                m_lblProgress.Text = "Отмена отправки файла";

                m_btnCancel.Enabled = m_btnOK.Enabled = false;
            }
            else
            {
                if (transState == "DONE")
                {
                    m_lblProgress.Text = "Файл отправлен.";

                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }

                // "FAIL" is split on whether any part was sent overall: none gives the "not sent"
                // text, and some gives the "partly sent" text.
                if (transState == "NONE" || (transState == "FAIL" && _totalTransferredPartsCount == 0))
                    m_lblProgress.Text = "Файл не отправлен.";

                else
                    if (transState == "INPR" || (transState == "FAIL" && _totalTransferredPartsCount > 0))
                        m_lblProgress.Text = "Файл отправлен не полностью.";

                    else
                        if (transState == "CRPT")
                            m_lblProgress.Text = "Файл отправлен с ошибкой.";

                // Every finished state other than "DONE" lands here. Labels are set for "NONE",
                // "INPR", "FAIL" and "CRPT", and any other state leaves the previous text.
                m_btnOK.Enabled = true;
                m_btnCancel.Text = @"   Закрыть";
                m_btnCancel.BackColor = PageHelper.DefaultButtonBackColor;
                m_btnCancel.Enabled = true;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (_GetTransState(_storageFiles) != "DONE")
                return;

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Получить текущее состояние отправки документов на сервер.
        /// </summary>
        private static string _GetTransState(IEnumerable<StorageFile> stFiles)
        {
            // Returns the transfer state of the first signed file that is not "DONE". If there is
            // none, including an empty list, it returns "DONE".
            foreach (var lfile in stFiles.Where(sf => sf.State == "SIGN").Where(sf => sf.Transfer.State != "DONE"))
                return lfile.Transfer.State;

            return "DONE";
        }

        private void _BeginStartUpload()
        {
            var transState = _GetTransState(_storageFiles);
            // Nothing is pending, so the worker is not started and the controls keep their initial
            // layout.
            if (transState == "DONE")
                return;

            // The worker is started before _UpdateControls so that IsBusy is already true and the
            // busy layout is shown.
            _StartUpload();
            _UpdateControls(transState);
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // While sending, Cancel asks for confirmation and then only requests cancellation.
            // When idle, it closes the form.
            if (m_backgroundWorker.IsBusy)
            {
                if (MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить отправку данного файла?", false))
                {
                    _StopUpload();
                    // Right after CancelAsync the worker is usually still busy, so this normally
                    // shows the busy layout again. RunWorkerCompleted refreshes the controls
                    // later.
                    _UpdateControls(_GetTransState(_storageFiles));
                }
            }
            else
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void _StartUpload()
        {
            // RunWorkerAsync on a busy worker throws, so a second start is ignored.
            if (m_backgroundWorker.IsBusy)
                return;

            m_backgroundWorker.RunWorkerAsync();
        }

        private void _StopUpload()
        {
            if (m_backgroundWorker.IsBusy)
                m_backgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Перегрузка обработчика закрытия формы.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                // Closing is refused while a cancellation is still in progress.
                if (m_backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                if (DialogResult != DialogResult.OK && m_backgroundWorker.IsBusy)
                {
                    if (MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить отправку данного сообщения?", false))
                    {
                        _StopUpload();
                        // Messages are pumped until the worker stops, so the form does not close
                        // while the worker is still using _uow and the controls.
                        while (m_backgroundWorker.IsBusy)
                            Application.DoEvents();

                        _UpdateControls(_GetTransState(_storageFiles));
                        e.Cancel = false;
                    }
                    else
                        e.Cancel = true;
                }
            }

            // When the form does close, pending changes are committed, and the unit of work is
            // released once. After that _uow is null.
            if (!e.Cancel && _uow != null)
            {
                _uow.CommitChanges();
                _uow.Dispose();
                _uow = null;
            }
        }

        #region Фоновое обновление
        /// <summary>
        /// Обработчик фонового обновления.
        /// </summary>
        private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Exceptions are caught and stored in e.Result rather than thrown. RunWorkerCompleted
            // therefore reads the error from Result, not from e.Error.
            try
            {
                // Recomputed here from the committed transfer counters before sending starts.
                _CalcTotals(_storageFiles);
                m_backgroundWorker.ReportProgress(_GetCurrentProgress(), "Отправка файлов в хранилище...");

                // Returning on cancellation leaves e.Cancel unset, so RunWorkerCompleted sees
                // Cancelled as false and still commits and refreshes the controls.
                if (m_backgroundWorker.CancellationPending)
                    return;

                // One file's failure throws and stops the loop, so later files wait for the next
                // run.
                foreach (var lfile in _storageFiles)
                {
                    _UploadStorageFile(lfile);

                    if (m_backgroundWorker.CancellationPending)
                        return;
                }
            }
            catch (Exception exc)
            {
                e.Result = exc;
            }
        }

        /// <summary>
        /// Обработчик изменения состояния фонового обновления.
        /// </summary>
        private void m_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            m_progressBar.Position = e.ProgressPercentage;
            var obj = SafeConvert.ToString(e.UserState);
            // Per-part reports pass an empty string, so only the bar moves and the label keeps the
            // current file name.
            if (!Utils.IsEmpty(obj))
                m_lblProgress.Text = obj;
        }

        /// <summary>
        /// Обработчик окончания фонового обновления данных.
        /// </summary>
        private void m_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Nothing is committed when the worker reports a cancelled run.
            if (e.Cancelled)
                return;

            _uow.CommitChanges();

            var error = e.Result as Exception;
            // Called on every completion, including success with a null error.
            MainForm.Global.ServerManager.UpdateConnectionState(error);

            if (error != null)
                MsgBox.ShowErrorBox(this, "Ошибка при отправке сообщения на сервер.", error);

            _UpdateControls(_GetTransState(_storageFiles));
        }
        #endregion

        /// <summary>
        /// Отправка документа из хранилища на сервер
        /// </summary>
        private void _UploadStorageFile(StorageFile sf)
        {
            // Files that have already reached "RECV" are skipped.
            if (sf.State != "SIGN")
                return;

            m_backgroundWorker.ReportProgress(_GetCurrentProgress(), "Отправка файла '" + sf.FileName + "'...");

            Ticket ticket;
            var tryToRefreshTicket = false;
            // A corrupted transfer, or one without a saved ticket, starts over with a new ticket.
            // A saved ticket is reused once, and a failure may then renew it a single time.
            if ((sf.Transfer.State == "CRPT") || (Utils.IsEmpty(sf.Transfer.Ticket)))
            {
                ticket = _InitTransferTicket(sf);
            }
            else
            {
                ticket = new Ticket { TicketId = new Guid(sf.Transfer.Ticket) };
                tryToRefreshTicket = true;
            }

            // This call may replace the ticket and clear tryToRefreshTicket when the server
            // rejects a part.
            _UploadContent(sf, ref ticket, ref tryToRefreshTicket);

            if (m_backgroundWorker.CancellationPending)
                return;

            // The signature is sent only once all parts are confirmed. An empty file also reaches
            // this point, because _UploadContent marks all its parts as done.
            if (sf.Transfer.DonePartsCount == sf.Transfer.TotalPartsCount)
            {
                bool fileCorrupted;
                var r = _UploadSignature(ticket, sf, out fileCorrupted);
                // The server rejected the end of the upload. If the ticket may still be renewed,
                // the whole content is sent again under a new ticket and the signature is tried
                // once more; otherwise an exception is thrown.
                if (!r)
                {
                    if (!tryToRefreshTicket)
                        throw new Exception("Ошибка при попытке отправки подписи.");

                    ticket = _InitTransferTicket(sf);
                    tryToRefreshTicket = false;
                    _UploadContent(sf, ref ticket, ref tryToRefreshTicket);

                    if (m_backgroundWorker.CancellationPending)
                        return;

                    r = _UploadSignature(ticket, sf, out fileCorrupted);
                    if (!r)
                        throw new Exception("Ошибка при попытке отправки подписи.");
                }

                try
                {
                    // On success the local copies in the transfer store and the persistent store
                    // are deleted, and the version is marked as not loaded.
                    if (fileCorrupted == false)
                    {
                        sf.Transfer.State = "DONE";
                        sf.State = "RECV";

                        MainForm.Global.FileStoreRepository.TranferFileStore.Delete(sf.Transfer.Guid);
                        MainForm.Global.FileStoreRepository.PersistentFileStore.Delete(sf.FileVersion.Guid);
                        sf.FileVersion.IsContentLoaded = false;
                        sf.FileVersion.Save();
                    }
                    else
                    {
                        sf.Transfer.State = "CRPT";
                        // Marked "CRPT" so that the next run starts the file over with a new
                        // ticket. The commit in finally saves this state before the exception
                        // reaches DoWork.
                        throw new Exception("Файл передан с ошибкой.");
                    }
                }
                finally
                {
                    _uow.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Инициализация передачи документа на сервер.
        /// </summary>
        private Ticket _InitTransferTicket(StorageFile sf)
        {
            try
            {
                // A part size of 0 is replaced by the configured upload part size before any
                // offsets are computed from it.
                if (sf.Transfer.PartSize == 0)
                    sf.Transfer.PartSize = AppSettings.Global.Common.FileUploadPartSize;

                // The part count is reset and committed before the server call, so the next run
                // resends from offset 0 even if the call fails.
                sf.Transfer.DonePartsCount = 0;
                sf.Transfer.State = "INPR";
            }
            finally
            {
                _uow.CommitChanges();
            }

            var finfo = new StoreFileInfo
            {
                FileId = new Guid(sf.Guid),
                Comments = sf.Comment,
                FileDate = sf.FileVersion.FileDate.Ticks,
                FileLength = (int)sf.FileVersion.FileLength,
                FileName = sf.FileName,
                FileStatus = "ACTI",
                MimeType = sf.FileVersion.MimeType
            };

            try
            {
                // Transfer is re-read from the data store, and its Hash is sent with the upload
                // request.
                sf.Transfer.Reload();
                var st = MainForm.Global.ServerManager.StartStorageFileUpload(sf.ServerGuid, finfo, sf.Transfer.Hash);
                // The server's timestamp is saved together with the new ticket's start.
                sf.ServerTimeStamp = st.TimestampFile;
                _uow.CommitChanges();
                return st.Ticket;
            }
            catch(Exception e)
            {
                ApplicationLogger.Error(Errors.FormatError(e, "Application"));
                // The transfer is committed as "FAIL" and the exception is rethrown, so DoWork
                // ends the run with the error.
                sf.Transfer.State = "FAIL";
                _uow.CommitChanges();
                throw;
            }
        }

        /// <summary>
        /// Выгрузка содержимого документа на сервер.
        /// </summary>
        private void _UploadContent(StorageFile sf, ref Ticket ticket, ref bool tryToRefreshTicket)
        {
            var content = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(sf.Transfer.Guid);
            var dataLength = (content != null) ? content.Length : 0;
            // A missing or empty content counts as fully sent, so the signature step still runs
            // for this file. The warning is marshalled to the UI thread when called from the
            // worker.
            if (dataLength == 0)
            {
                sf.Transfer.State = "DONE";
                sf.Transfer.DonePartsCount = sf.Transfer.TotalPartsCount;
                if (InvokeRequired)
                {
                    Invoke(new Action<int>(i => MsgBox.ShowWarningBox(this, "Содержимое файла " + sf.FileName + " отсутствует или повреждено. Удалите файл из хранилища и загрузите снова.")), 0);
                }
                else
                {
                    MsgBox.ShowWarningBox(this, "Содержимое файла " + sf.FileName + " отсутствует или повреждено. Удалите файл из хранилища и загрузите снова.");
                }

                return;
            }

            if (sf.Transfer.DonePartsCount < sf.Transfer.TotalPartsCount)
            { 
                sf.Transfer.State = "INPR";
                _uow.CommitChanges();
            }

            while (sf.Transfer.DonePartsCount < sf.Transfer.TotalPartsCount)
            {
                var currPartSize = sf.Transfer.PartSize;

                //последняя часть может быть уменьшеного размера.
                var currOffsetSize = sf.Transfer.PartSize * sf.Transfer.DonePartsCount;
                // The last part is cut to the remaining bytes. Example: length 2500, PartSize
                // 1024, three parts; the third part starts at offset 2048 and holds 452 bytes.
                if ((dataLength - currOffsetSize) < currPartSize)
                    currPartSize = dataLength - currOffsetSize;

                var fileData = new byte[currPartSize];
                Buffer.BlockCopy(content, currOffsetSize, fileData, 0, currPartSize);

                var r = MainForm.Global.ServerManager.UploadStorageFilePart(sf.ServerGuid, ticket, fileData);
                if (!r)
                {
                    // Only one ticket renewal is allowed per upload. A second failure, or a
                    // failure with no renewal allowed, throws.
                    if (!tryToRefreshTicket)
                        throw new Exception("Ошибка при попытке отправки части файла.");

                    if (m_backgroundWorker.CancellationPending)
                        return;

                    // A new ticket resets DonePartsCount to 0, so the loop sends the content again
                    // from the first part.
                    ticket = _InitTransferTicket(sf);

                    if (m_backgroundWorker.CancellationPending)
                        break;

                    tryToRefreshTicket = false;
                    continue;
                }

                try
                {
                    // Each confirmed part is committed at once, so a resumed run continues from
                    // the next part.
                    sf.Transfer.DonePartsCount++;
                }
                finally
                {
                    _uow.CommitChanges();
                }

                // Only the form's in-memory counter changes here, and it feeds the next progress
                // report.
                _totalTransferredPartsCount++;

                m_backgroundWorker.ReportProgress(_GetCurrentProgress(), string.Empty);

                if (m_backgroundWorker.CancellationPending)
                    return;
            }
        }

        /// <summary>
        /// Завершение передачи документа на сервер.
        /// </summary>
        private bool _UploadSignature(Ticket ticket, StorageFile sf, out bool fileCorrupted)
        {
            try
            {
                // A false result means the server rejected the end of the upload. fileCorrupted
                // reports whether the server found the received file damaged.
                return MainForm.Global.ServerManager.EndStorageFileUpload(sf.ServerGuid, ticket, sf.FileVersion.Signature, out fileCorrupted);
            }
            catch // важно сразу завершить транзакцию!
            {
                // The transfer is committed as "FAIL" before the exception is rethrown to the
                // caller.
                sf.Transfer.State = "FAIL";
                _uow.CommitChanges();
                throw;
            }
        }
    }
}
