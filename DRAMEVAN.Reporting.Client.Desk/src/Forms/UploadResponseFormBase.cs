/*
 * Uploads a response and its signed files to the server in fixed-size parts from a background
 * worker. The per-file transfer state is kept in the local store, so an interrupted upload can
 * resume. UploadFile drives each file: it gets or reuses a transfer ticket and sends the remaining
 * parts through _UploadContent and _UploadFilePart. The network calls for those parts go through
 * the retry loop in _UploadFilePartDo, and UploadFile then sends the signature and records the
 * outcome. Every state change is committed through the shared Uow, and the counters filled by
 * CalcTotals feed GetCurrentProgress for each progress report.
 */
using System;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTab;
using DevExpress.Xpo;
using DRAMEVAN.Tools.Common.Forms;
using PELMEDOR.Tools.Client.CoreForms;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using log4net;
using DRAMEVAN.Reporting.Client.Proxy;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    internal class UploadResponseFormBase : XtraForm
    {
        /// <summary>
        /// Unit of work shared by every upload step. It is committed after each transfer state
        /// change so that progress survives a failure or cancellation, and a derived form must
        /// assign it before any upload method runs.
        /// </summary>
        protected UnitOfWork Uow;
        /// <summary>
        /// Sum of parts across all files taking part in the upload, set by CalcTotals; zero makes
        /// GetCurrentProgress report 0.
        /// </summary>
        protected int TotalPartsCount = 0;
        /// <summary>
        /// Parts already confirmed across all files; CalcTotals seeds it from stored progress and
        /// _UploadFilePart increments it after each confirmed part.
        /// </summary>
        protected int TotalTransferredPartsCount = 0;

        private System.ComponentModel.IContainer components = null;
        protected DevExpress.XtraEditors.LabelControl m_lblRequestName;
        protected DevExpress.XtraEditors.TextEdit m_edtRequestName;
        protected DevExpress.XtraEditors.LabelControl m_lblComments;
        protected DevExpress.XtraEditors.TextEdit m_edtComments;
        protected DevExpress.XtraEditors.ProgressBarControl m_progressBar;
        protected DevExpress.XtraEditors.LabelControl m_lblProgress;
        protected DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnCancel;
        /// <summary>
        /// The upload methods report progress and poll CancellationPending on this worker, relying
        /// on the progress and cancellation flags set in InitializeComponent.
        /// </summary>
        protected System.ComponentModel.BackgroundWorker m_backgroundWorker;

        #region - Compose Methods and Events-

        /// <summary>
        /// Registers the response itself with the server that owns its request, stores the returned
        /// server timestamp on the response and commits it. A server error propagates before the
        /// commit.
        /// </summary>
        protected void UploadResponse(Response response)
        {
            var ri = new ResponseInfo
            {
                ResponseId = new Guid(response.Guid),
                RequestId = new Guid(response.Request.Guid),
                Comments = response.Comments,
                Expired = false
            };

            response.ServerTimeStamp = MainForm.Global.ServerManager.UploadResponse(_GetServerId(response), ri);

            Uow.CommitChanges();
        }

        /// <summary>
        /// Only the recent version in state "SIGN" is sent. Content goes in parts, then the
        /// signature; on success the version becomes "DONE" with a "SENT" history entry, and on a
        /// server-reported corruption it becomes "CRPT" and an exception is raised. A reused ticket
        /// may be replaced once if the server rejects it.
        /// </summary>
        protected void UploadFile(Response response, ResponseFile rf)
        {
            // определяем версию файла для передачи, данные передаем только для этой версии
            FileVersion fv = rf.RecentFileVersion;

            // если файла нет вообще, или его состояние не соответствует состоянию передачи
            if (fv == null || fv.RecentState != "SIGN")
                return;

            m_backgroundWorker.ReportProgress(GetCurrentProgress(), "Отправка файла '" + fv.FileName + "'...");

            Ticket ticket;
            var tryToRefreshTicket = false;

            // A "CRPT" transfer, or one without a stored ticket, starts over with a new ticket,
            // which zeroes DonePartsCount. Otherwise the stored ticket is tried, and
            // tryToRefreshTicket allows one replacement later.
            if (fv.Transfer.State == "CRPT" || Tools.Common.Helpers.Utils.IsEmpty(fv.Transfer.Ticket))
            {
                // (пере)создаем тикет для передачи файла
                ticket = _InitTransferTicket(response, rf, fv);
            }
            else
            {
                // используем имеющийся тикет
                ticket = new Ticket { TicketId = new Guid(fv.Transfer.Ticket) };
                tryToRefreshTicket = true;
            }

            // передача данных файла
            _UploadContent(response, rf, fv, ref ticket, ref tryToRefreshTicket);

            // Cancelling here leaves the committed part count in place, so a later run resumes
            // from it.
            if (m_backgroundWorker.CancellationPending)
                return;

            // если все данные успешно переданы - отправляем подпись
            if (fv.Transfer.DonePartsCount == fv.Transfer.TotalPartsCount)
            {
                bool fileCurrupted;

                // A false result from the server, not an exception, leads here. With a reused
                // ticket a fresh one is created, which resets DonePartsCount to 0, so every part
                // is sent again before the second signature attempt.
                if (!_UploadSignature(response, ticket, fv, out fileCurrupted))
                {
                    if (tryToRefreshTicket)
                    {
                        // создание нового тикета с сохранением текущих данных передачи
                        ticket = _InitTransferTicket(response, rf, fv);
                        tryToRefreshTicket = false;

                        // передача данных файла заново, с новым тикетом
                        _UploadContent(response, rf, fv, ref ticket, ref tryToRefreshTicket);

                        if (m_backgroundWorker.CancellationPending)
                            return;

                        // повторная попытка отправка подписи
                        if (!_UploadSignature(response, ticket, fv, out fileCurrupted))
                            throw new Exception("Ошибка при попытке отправки подписи файла.");
                    }
                    else
                        throw new Exception("Ошибка при попытке отправки подписи файла.");
                }

                // The finally block commits the new state even when the "CRPT" branch throws, so
                // the corrupted state is stored before the exception leaves the method.
                try
                {
                    if (fileCurrupted == false)
                    {
                        fv.Transfer.State = "DONE";

                        var state = new FileStateHistory(response.Session) { State = "SENT", StateDate = MainForm.GetServerTime(response), Comments = "Успешно отправлен" };
                        fv.StateHistory.Add(state);
                    }
                    else
                    {
                        fv.Transfer.State = "CRPT";
                        throw new Exception("Файл передан с ошибкой.");
                    }
                }
                finally
                {
                    // сохраняем состояние данных файла
                    Uow.CommitChanges();

                    // должного изменения состояния происходит в транзакции, чтобы состояние было
                    // получено актуальное - отдельно перегружаем данные ответа
                    if (!response.Session.InTransaction && !response.Session.IsObjectsLoading && !response.Session.IsObjectsSaving)
                    {
                        // перезагружаем данные ответа
                        response.Reload();
                        // After the reload the response recomputes its own state and its transfer
                        // state from the committed file data. This runs only while the session is
                        // idle; otherwise the reload is skipped and the response keeps its
                        // in-memory state.
                        response.AdjustState(false);
                        response.AdjustTransferState();

                        // сохраняем полученные изменения
                        response.Session.CommitTransaction();
                    }
                }
            }
        }

        /// <summary>
        /// Finishes the upload on the server by sending the version's signature against the ticket.
        /// The server returns the result, whether the stored content is corrupted, and a receipt
        /// XML with its signature, and the XML is kept compressed on the version. Any exception
        /// marks the transfer "FAIL", commits, and is rethrown unchanged.
        /// </summary>
        bool _UploadSignature(Response response, Ticket ticket, FileVersion fv, out bool fileCurrupted)
        {
            try
            {
                // контент передан полностью, инициируем использование контент файла
                string claimCheckXml;
                byte[] claimCheckSignature;

                bool result = MainForm.Global.ServerManager.EndFileUpload(_GetServerId(response), ticket, fv.Signature,
                    out fileCurrupted, out claimCheckXml, out claimCheckSignature);

                // сохраняем описание квитка
                fv.ClaimCheckCompressedXML = Tools.Common.Helpers.Utils.CompressString(claimCheckXml);
                fv.ClaimCheckSignature = claimCheckSignature;

                return result;
            }
            catch
            {
                // состояние передачи - "Ошибка передачи"
                fv.Transfer.State = "FAIL";
                Uow.CommitChanges();

                // проскакиваем исключение на более высокий уровень
                throw;
            }
        }

        /// <summary>
        /// Resets the transfer to "INPR" with zero confirmed parts and asks the server for a ticket
        /// covering the whole file. The part size comes from settings only while it is still 0, so
        /// an existing transfer keeps its size and the offsets computed from it. The reset is
        /// committed even if reading the settings throws.
        /// </summary>
        Ticket _InitTransferTicket(Response response, ResponseFile rf, FileVersion fv)
        {
            try
            {
                // первый размер пакета берем из конфига
                if (fv.Transfer.PartSize == 0)
                    fv.Transfer.PartSize = AppSettings.Global.Common.FileUploadPartSize;

                // текущее количество переданных пакетов
                fv.Transfer.DonePartsCount = 0;

                // состояние передачи - "В прогрессе"
                fv.Transfer.State = "INPR";
            }
            finally
            {
                Uow.CommitChanges();
            }

            // создаем тикет для передачи всего файла целиком
            var rfi = new ResponseFileInfo
            {
                ResponseId = new Guid(response.Guid),
                TemplateId = rf.Template == null ? Guid.Empty : new Guid(rf.Template.Guid),
                ResponseFileId = new Guid(rf.Guid),
                FileId = new Guid(fv.Guid),
                FileType = rf.FileType,
                FileName = fv.FileName,
                FileDate = fv.FileDate.Ticks,
                MimeType = fv.MimeType,
                Version = fv.Version,
                Comments = rf.Comments,
            };

            // A file without a template sends Guid.Empty as its template id. A server error here
            // sets "FAIL", commits and rethrows.
            try
            {
                // стартуем transfer, закачивать данные можно только тикет
                StartTransferInfo sti = MainForm.Global.ServerManager.StartFileUpload(_GetServerId(response), rfi, fv.Transfer.Hash);
                // The transfer hash is what opens the upload, while the returned ticket is given
                // the version's own hash.
                sti.Ticket.FileHash = fv.Hash;

                // сохраняем отметки времени фалйа и отправки ответа
                rf.ServerTimeStamp = sti.TimestampResponseFile;
                fv.ServerTimeStamp = sti.TimestampFile;

                // Both server timestamps are committed before the ticket is handed back, so they
                // persist even if the content upload later fails.
                Uow.CommitChanges();
                return sti.Ticket;
            }
            catch
            {
                // состояние передачи - "Ошибка передачи"
                fv.Transfer.State = "FAIL";
                Uow.CommitChanges();

                // проскакиваем исключение на более высокий уровень
                throw;
            }
        }

        /// <summary>
        /// Sends all remaining parts of the version's transfer content, read once from the local
        /// transfer store by the transfer's Guid. The state is set to "INPR" only when parts
        /// remain, so a fully sent transfer keeps its state and goes straight to the signature
        /// step.
        /// </summary>
        void _UploadContent(Response response, ResponseFile rf, FileVersion fv, ref Ticket ticket, ref bool tryToRefreshTicket)
        {
            byte[] transferContent = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(fv.Transfer.Guid);

            // переход в состояние "В процессе"
            if (fv.Transfer.DonePartsCount < fv.Transfer.TotalPartsCount)
            {
                fv.Transfer.State = "INPR";
                Uow.CommitChanges();
            }

            var server = MainForm.GetServer(response);

            // отправляем пакеты данных файла до тех пор, пока все пакеты не будут подтверждены как принятые сервером
            while (fv.Transfer.DonePartsCount < fv.Transfer.TotalPartsCount)
            {
                // _UploadFilePart loops by itself. This outer loop re-enters it only after it
                // breaks out, and the cancellation check ends both loops.
                _UploadFilePart(server, response, rf, fv, transferContent, ref ticket, ref tryToRefreshTicket);

                if (m_backgroundWorker.CancellationPending)
                    return;
            }
        }

        /// <summary>
        /// Sends parts one at a time from the position given by the committed DonePartsCount, so it
        /// resumes where a previous run stopped. A false server answer with a reusable ticket
        /// creates a new one, which sets DonePartsCount to 0 and restarts from the first part; a
        /// later false answer throws.
        /// </summary>
        void _UploadFilePart(RemoteServerBase server, Response response, ResponseFile rf, FileVersion fv, byte[] transferContent, 
            ref Ticket ticket, ref bool tryToRefreshTicket)
        {
            while (fv.Transfer.DonePartsCount < fv.Transfer.TotalPartsCount)
            {
                // определяем размер пакета данных переданного файла отправляемого на сервер
                int partSize = fv.Transfer.PartSize;
                // Offsets are multiples of PartSize. For example, with 2500 bytes, PartSize 1000
                // and DonePartsCount 2, the offset is 2000 and the last part shrinks to 500 bytes.
                int offset = fv.Transfer.PartSize * fv.Transfer.DonePartsCount;

                // если пакет данных будет меньше размером, меняем его размер
                if ((transferContent.Length - offset) < partSize)
                    partSize = transferContent.Length - offset;

                // создаем массив для хранения пакета данных
                var buffer = new byte[partSize];

                // копируем данные в массив
                Buffer.BlockCopy(transferContent, offset, buffer, 0, partSize);

                // отправляем пакет данных на сервер
                bool sendResult = _UploadFilePartDo(server, response, ref ticket, buffer);

                // если отправка неудачна делаем попытку отправить первый пакет заново
                if (!sendResult)
                {
                    if (tryToRefreshTicket)
                    {
                        if (m_backgroundWorker.CancellationPending)
                            break;

                        // создание нового тикета с сохранением текущих данных передачи
                        ticket = _InitTransferTicket(response, rf, fv);

                        if (m_backgroundWorker.CancellationPending)
                            break;

                        tryToRefreshTicket = false;
                    }
                    else
                        throw new Exception("Ошибка при попытке отправки части файла.");
                }
                else
                {
                    // Committing after every confirmed part lets a restart after a crash or
                    // cancellation skip parts the server already accepted.
                    try
                    {
                        // увеличиваем счетчик подтвержденных пакетов данных
                        fv.Transfer.DonePartsCount++;
                    }
                    finally
                    {
                        Uow.CommitChanges();
                    }

                    // A cancellation here leaves the part stored as done but not added to the
                    // global counter; CalcTotals recomputes the counter from stored counts the
                    // next time.
                    if (m_backgroundWorker.CancellationPending)
                        break;

                    // увеличиваем глобальный счетчик подтвержденных пакетов данных
                    TotalTransferredPartsCount++;
                    m_backgroundWorker.ReportProgress(GetCurrentProgress(), String.Empty);
                }
            }
        }

        /// <summary>
        /// Sends one part with retries and returns the server's answer; failures end in exceptions,
        /// not false. The attempt count is at least 1 and the pause at least 1000 ms. With 3
        /// attempts the counter reads 2, 1 and 0 inside the loop, and a general error at 0 is
        /// rethrown after the pause.
        /// </summary>
        bool _UploadFilePartDo(RemoteServerBase server, Response response, ref Ticket ticket, byte[] buffer)
        {
            int attemptsOnFail = AppSettings.Global.Common.UploadFileAttemptsOnFailCount; 
            if (attemptsOnFail < 1)
                attemptsOnFail = 1;

            int attemptsTimeout = AppSettings.Global.Common.UploadFileAttemptsTimeout;
            if (attemptsTimeout < 1000)
                attemptsTimeout = 1000;

            while (attemptsOnFail-- > 0)
            {
                try
                {
                    bool result = MainForm.Global.ServerManager.UploadFilePart(server.ServerId, ticket, buffer);
                    m_backgroundWorker.ReportProgress(GetCurrentProgress(), String.Empty);
                    return result;
                }
                catch (FaultException<SecurityFault> ex)
                {
                    Logger.Communication.Error(Tools.Common.Helpers.Errors.FormatError(ex, "Application"));

                    m_backgroundWorker.ReportProgress(GetCurrentProgress(), "Ошибка подключения, попытка переподключения...");

                    // Only a missing or committed ticket triggers a new login. When the login
                    // connects, the attempt is given back, so reconnects are not counted. Other
                    // security faults fall through without a pause and use up an attempt.
                    if (ex.Detail.Errcode == SecurityErrorCode.ERR_SERVER_AUTHENTICATE_REQUEST_NOT_FOUND_TICKET
                        || ex.Detail.Errcode == SecurityErrorCode.ERR_SERVER_AUTHENTICATE_REQUEST_TICKET_COMMITTED)
                    {
                        // при ошибках передачи - сброс тикета
                        server.LoginSynchronously(server.LoginUserData, true);

                        // если подключение прошло - продолжаем процесс передачи
                        if (server.IsConnected)
                        {
                            m_backgroundWorker.ReportProgress(GetCurrentProgress(), "Продолжение отправки ответа после ошибки подключения...");
                            attemptsOnFail++;
                        }
                        else
                        {
                            // If the login failed and no attempts remain, the fault is rethrown;
                            // otherwise the loop retries at once without waiting.
                            if (attemptsOnFail == 0)
                            {
                                m_backgroundWorker.ReportProgress(GetCurrentProgress(), "Ошибка подключения!");
                                throw;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Communication.Error(Tools.Common.Helpers.Errors.FormatError(ex, "Application"));
                    m_backgroundWorker.ReportProgress(GetCurrentProgress(), "Ошибка подключения, попытка переподключения...");
                    Thread.Sleep(attemptsTimeout);

                    if (attemptsOnFail == 0)
                    {
                        m_backgroundWorker.ReportProgress(GetCurrentProgress(), "Ошибка подключения!");
                        throw;
                    }

                    m_backgroundWorker.ReportProgress(GetCurrentProgress(), "Продолжение отправки ответа после ошибки подключения...");
                }
            }

            // Reached only when security faults use up every attempt without being rethrown.
            throw new Exception("Не удалось отправить данные файла");
        }

        /// <summary>
        /// A busy worker shows the sending text and an enabled dark red cancel button; a finished
        /// one shows a close button and a message taken from the response state. isRequest picks
        /// the response wording when true and the application wording when false.
        /// </summary>
        protected void UpdateControls(Response response, bool isRequest)
        {
            if (m_backgroundWorker.IsBusy)
            {
                m_lblProgress.Text = "Отправка " + (isRequest ? "ответа..." : "заявления...");

                m_btnCancel.Text = "   Отменить";
                m_btnCancel.BackColor = Color.DarkRed;
                m_btnCancel.Enabled = true;
            }
            else if (m_backgroundWorker.CancellationPending)
            {
                // This branch runs only when the worker is no longer busy but the cancel flag is
                // still set, and it leaves the button unchanged.
                m_lblProgress.Text = "Отмена отправки " + (isRequest ? "ответа..." : "заявления...");
            }
            else
            {
                // если состояние - "Отправлен", "Получен" - показываем
                if (response.StrictState == "SENT" || response.StrictState == "RECV")
                {
                    m_lblProgress.Text = response.StrictState == "SENT" ? (isRequest ? "Ответ отправлен." : "Заявление отправлено.") : (isRequest ? "Ответ получен сервером." : "Заявление получено сервером.");

                    m_btnCancel.Text = "   Закрыть";
                    m_btnCancel.BackColor = Desk.Controls.Pages.PageHelper.DefaultButtonBackColor;
                    m_btnCancel.Enabled = true;
                }
                else
                {
                    // && binds tighter than ||, so this reads "NONE", or "FAIL" with no parts
                    // counted. For example, "FAIL" with 4 parts counted falls to the next branch.
                    // Any other transfer state, such as "DONE", leaves the label text as it was.
                    if (response.TransferState == "NONE" || response.TransferState == "FAIL" && TotalTransferredPartsCount == 0)
                    {
                        m_lblProgress.Text = (isRequest ? "Ответ не отправлен." : "Заявление не отправлено.");
                    }
                    else if (response.TransferState == "INPR" || response.TransferState == "FAIL" && TotalTransferredPartsCount > 0)
                    {
                        m_lblProgress.Text = isRequest ? "Ответ отправлен не полностью." : "Заявление отправлено не полностью.";
                    }
                    else if (response.TransferState == "CRPT")
                    {
                        m_lblProgress.Text = isRequest ? "Ответ отправлен с ошибкой." : "Заявление отправлено с ошибкой.";
                    }

                    m_btnCancel.Text = "   Закрыть";
                    m_btnCancel.BackColor = Desk.Controls.Pages.PageHelper.DefaultButtonBackColor;
                    m_btnCancel.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Recomputes both counters from stored transfer data for each file that UploadFile would
        /// send. Done parts of a "CRPT" transfer are left out because UploadFile restarts such a
        /// file with a new ticket and zero parts, but its total still counts.
        /// </summary>
        protected void CalcTotals(Response response)
        {
            TotalTransferredPartsCount = TotalPartsCount = 0;
            foreach (var rf in response.Files.Cast<ResponseFile>())
            {
                FileVersion fv = rf.RecentFileVersion;

                if (fv != null && fv.RecentState == "SIGN")
                {
                    if (fv.Transfer.State != "CRPT")
                        TotalTransferredPartsCount += fv.Transfer.DonePartsCount;

                    TotalPartsCount += fv.Transfer.TotalPartsCount;
                }
            }
        }

        protected int GetCurrentProgress()
        {
            // Integer percent, multiplied before dividing so it does not truncate to 0: 7 of 20
            // parts gives 700 / 20 = 35.
            return TotalPartsCount > 0 ? TotalTransferredPartsCount * 100 / TotalPartsCount : 0;
        }

        /// <summary>
        /// The server is the one recorded on the response's request; a response without a request
        /// throws before any server call.
        /// </summary>
        string _GetServerId(Response response)
        {
            Request request = response.Request;
            if (request == null)
                throw new Exception("Не найден запрос, которому принадлежит ответ");

            return request.ServerGuid;
        }

        #endregion

        #region - Forms Methods and Events -

        public UploadResponseFormBase()
        {
            InitializeComponent();
        }

        #endregion

        #region - Designer -

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The worker is set to report progress and to support cancellation, which every
        /// ReportProgress call and CancellationPending check in the upload methods depends on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadResponseFormBase));
            this.m_lblRequestName = new DevExpress.XtraEditors.LabelControl();
            this.m_edtRequestName = new DevExpress.XtraEditors.TextEdit();
            this.m_lblComments = new DevExpress.XtraEditors.LabelControl();
            this.m_edtComments = new DevExpress.XtraEditors.TextEdit();
            this.m_progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.m_lblProgress = new DevExpress.XtraEditors.LabelControl();
            this.m_btnCancel = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_backgroundWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblRequestName
            // 
            this.m_lblRequestName.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblRequestName.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lblRequestName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblRequestName.Location = new System.Drawing.Point(12, 12);
            this.m_lblRequestName.Name = "m_lblRequestName";
            this.m_lblRequestName.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.m_lblRequestName.Size = new System.Drawing.Size(88, 22);
            this.m_lblRequestName.TabIndex = 0;
            this.m_lblRequestName.Text = "Мониторинг:";
            // 
            // m_edtRequestName
            // 
            this.m_edtRequestName.EditValue = "";
            this.m_edtRequestName.Location = new System.Drawing.Point(100, 12);
            this.m_edtRequestName.Name = "m_edtRequestName";
            this.m_edtRequestName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtRequestName.Properties.Appearance.Options.UseFont = true;
            this.m_edtRequestName.Size = new System.Drawing.Size(441, 22);
            this.m_edtRequestName.TabIndex = 2;
            // 
            // m_lblComments
            // 
            this.m_lblComments.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblComments.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lblComments.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblComments.Location = new System.Drawing.Point(12, 40);
            this.m_lblComments.Name = "m_lblComments";
            this.m_lblComments.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.m_lblComments.Size = new System.Drawing.Size(88, 22);
            this.m_lblComments.TabIndex = 8;
            this.m_lblComments.Text = "Комментарии:";
            // 
            // m_edtComments
            // 
            this.m_edtComments.EditValue = "";
            this.m_edtComments.Location = new System.Drawing.Point(100, 40);
            this.m_edtComments.Name = "m_edtComments";
            this.m_edtComments.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtComments.Properties.Appearance.Options.UseFont = true;
            this.m_edtComments.Size = new System.Drawing.Size(441, 22);
            this.m_edtComments.TabIndex = 3;
            // 
            // m_progressBar
            // 
            this.m_progressBar.Location = new System.Drawing.Point(12, 92);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Properties.AllowFocused = false;
            this.m_progressBar.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_progressBar.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
            this.m_progressBar.Properties.ShowTitle = true;
            this.m_progressBar.Properties.Step = 1;
            this.m_progressBar.Size = new System.Drawing.Size(528, 22);
            this.m_progressBar.TabIndex = 4;
            // 
            // m_lblProgress
            // 
            this.m_lblProgress.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblProgress.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblProgress.Location = new System.Drawing.Point(12, 68);
            this.m_lblProgress.Name = "m_lblProgress";
            this.m_lblProgress.Size = new System.Drawing.Size(528, 22);
            this.m_lblProgress.TabIndex = 11;
            this.m_lblProgress.Text = "Отправка ответа...";
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.BackColor = System.Drawing.Color.DarkRed;
            this.m_btnCancel.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnCancel.Flag")));
            this.m_btnCancel.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnCancel.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_cancel_20_75;
            this.m_btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnCancel.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnCancel.Location = new System.Drawing.Point(416, 124);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnCancel.Size = new System.Drawing.Size(124, 26);
            this.m_btnCancel.TabIndex = 1;
            this.m_btnCancel.Text = "   Закрыть";
            // 
            // m_backgroundWorker
            // 
            this.m_backgroundWorker.WorkerReportsProgress = true;
            this.m_backgroundWorker.WorkerSupportsCancellation = true;
            // 
            // UploadResponseFormBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(552, 159);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_progressBar);
            this.Controls.Add(this.m_edtComments);
            this.Controls.Add(this.m_lblComments);
            this.Controls.Add(this.m_edtRequestName);
            this.Controls.Add(this.m_lblRequestName);
            this.Controls.Add(this.m_lblProgress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UploadResponseFormBase";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Отправка ответа";
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
