/*
 * Shows a modal dialog that uploads a template's local files in state "SIGN" to the server for one
 * request. It sends each file in parts on a BackgroundWorker, then sends a signature to finish it.
 * Execute builds the form, and _LoadData opens a unit of work, loads the request and template,
 * computes part totals and starts the worker before the dialog is shown. DoWork runs each file
 * through _UploadLocalFile, which gets a ticket (new or stored), sends the remaining parts with
 * _UploadContent and finishes with _UploadSignature. DonePartsCount is committed after every part,
 * so a later run with a stored ticket continues from there. _UpdateControls sets the UI from the
 * aggregate state that _GetTransState returns, and closing commits and disposes the unit of work.
 */
using System;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using Logging = DRAMEVAN.Tools.Common.Helpers.Logging;
using DevExpress.XtraEditors;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    internal class UploadLocalFileForm : XtraForm
    {
        /// <summary>
        /// Unit of work shared by the UI thread and the worker; every change to a file or its
        /// Transfer is committed through it, and OnClosing commits and disposes it.
        /// </summary>
        private UnitOfWork _uow;
        private Request _request;
        /// <summary>
        /// Sum of TotalPartsCount over signed files; the denominator for the progress percentage.
        /// </summary>
        private int _totalPartsCount;
        /// <summary>
        /// Parts already sent; _CalcTotals sets it and _UploadContent increments it for each
        /// accepted part.
        /// </summary>
        private int _totalTransferredPartsCount;
        /// <summary>
        /// The template's local files, filtered in _LoadData to those in state "SIGN".
        /// </summary>
        private XPCollection<LocalFileXLS> _XLSfiles;

        private System.ComponentModel.IContainer components;
        protected DevExpress.XtraEditors.TextEdit m_edMessageSubject;
        protected DevExpress.XtraEditors.LabelControl m_lblRequestName;
        protected DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnOK;
        protected DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnCancel;
        protected DevExpress.XtraEditors.ProgressBarControl m_progressBar;
        protected DevExpress.XtraEditors.LabelControl m_lblProgress;
        private System.ComponentModel.BackgroundWorker m_backgroundWorker;

        public UploadLocalFileForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true only when the dialog ends with OK; any exception during loading or showing
        /// is logged and shown to the user, and the method returns false.
        /// </summary>
        public static bool Execute(System.Windows.Forms.IWin32Window owner, string requestGuid, string templateGuid)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try {
                using (var dlg = new UploadLocalFileForm()) {
                    dlg._LoadData(requestGuid, templateGuid);
                    return (dlg.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK);
                }
            }
            catch (System.Exception exc) {
                Logging.ApplicationLogger.Error(Errors.FormatError(exc, "Application"));
                MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы отправки сообщения на сервер.", exc);
            }
            return false;
        }

        private void _LoadData(string requestGuid, string templateGuid)
        {

            // Created first because every load below and every later commit goes through this unit
            // of work.
            _uow = MainForm.Global.DataAccess.CreateUnitOfWork();

            _request = MainForm.Global.DataAccess.LoadObject<Request>(_uow, requestGuid);
            if (_request == null) {
                throw new System.ArgumentException("Передан неизвестный запрос.");
            }
            Template template = MainForm.Global.DataAccess.LoadObject<Template>(_uow, templateGuid);
            _XLSfiles = template.LocalFiles;
            // A null State counts as "ACTI", so files without a state are excluded; only "SIGN"
            // files pass.
            _XLSfiles.Filter = DevExpress.Data.Filtering.CriteriaOperator.Parse("isnull([<LocalFileXLS>State],'ACTI')= ?", new object[] { "SIGN" });
            if (_XLSfiles == null) {
                throw new System.ArgumentException("Передан неопределенный набор файлов репозитория.");
            }


            m_edMessageSubject.Text = _request.Name;

            EditorHelpers.EnableEditControl(false, m_edMessageSubject);

            // Totals must exist before the progress position is computed two steps later.
            _CalcTotals(_XLSfiles);

            _UpdateControls("NONE");

            m_progressBar.Position = _GetCurrentProgress();

            // Starts the worker at once, so the upload is already running when ShowDialog displays
            // the form.
            _BeginStartUpload();
        }

        /// <summary>
        /// Counts parts over "SIGN" files only. Parts of a "CRPT" transfer are left out of the
        /// transferred count, because such a transfer restarts with a new ticket at part 0.
        /// Example: file A has 10 parts, 4 done, state INPR; file B has 10 parts, 7 done, state
        /// CRPT; the result is total 20, transferred 4.
        /// </summary>
        private void _CalcTotals(XPCollection<LocalFileXLS> xlsFiles)
        {
            _totalTransferredPartsCount = _totalPartsCount = 0;
            foreach (LocalFileXLS lf in xlsFiles)
            {
                if (lf.State == "SIGN")
                {
                    if (lf.Transfer.State != "CRPT")
                    {
                        _totalTransferredPartsCount += lf.Transfer.DonePartsCount;
                    }
                    _totalPartsCount += lf.Transfer.TotalPartsCount;
                }
            }
        }

        /// <summary>
        /// Integer percentage that truncates, e.g. 4 * 100 / 20 = 20. A zero total returns 0
        /// instead of dividing by zero.
        /// </summary>
        private int _GetCurrentProgress()
        {
            if (_totalPartsCount <= 0) return 0;
            return (_totalTransferredPartsCount * 100) / _totalPartsCount;
        }

        /// <summary>
        /// Runs three cases in order: worker busy, cancellation pending after the worker stopped,
        /// then the given transfer state. A state matching none of the labels keeps the current
        /// text but still re-enables the buttons.
        /// </summary>
        private void _UpdateControls(string TransState)
        {
            if (m_backgroundWorker.IsBusy)
            {
                m_lblProgress.Text = "Отправка файла";
                m_btnCancel.Text = "   Отменить";
                m_btnCancel.BackColor = System.Drawing.Color.DarkRed;
                m_btnCancel.Enabled = true;
                m_btnOK.Enabled = false;
            }
            else
            {
                // Between a cancel request and completion, both buttons stay disabled so the form
                // cannot be acted on mid-cancel.
                if (m_backgroundWorker.CancellationPending)
                {
                    m_lblProgress.Text = "Отмена отправки файла"; 
                    m_btnCancel.Enabled = m_btnOK.Enabled = false;
                }
                else
                {
                    // Every signed file is finished, so the dialog closes immediately.
                    if (TransState=="DONE")
                    {
                        m_lblProgress.Text = "Файл отправлен.";
                        this.DialogResult = System.Windows.Forms.DialogResult.Cancel; 
                        this.Close(); 
                    }
                    else
                    {
                        if (TransState=="NONE" || (TransState=="FAIL" && _totalTransferredPartsCount==0))
                        {
                            m_lblProgress.Text = "Файл не отправлен.";
                        }
                        else
                            if (TransState=="INPR" || (TransState=="FAIL" && _totalTransferredPartsCount>0))
                            {
                                m_lblProgress.Text = "Файл отправлен не полностью.";
                            }
                            else
                                if (TransState=="CRPT")
                                {
                                    m_lblProgress.Text = "Файл отправлен с ошибкой.";
                                }
                        m_btnOK.Enabled = true; 
                        m_btnCancel.Text = "   Закрыть";
                        m_btnCancel.BackColor = DRAMEVAN.Reporting.Client.Desk.Controls.Pages.PageHelper.DefaultButtonBackColor;
                        m_btnCancel.Enabled = true; 
                    }
                }
            }
        }

        private void m_btnOK_Click(object sender, EventArgs e)
        {
            // OK closes the dialog only when every signed file's transfer is DONE.
            if (_GetTransState(_XLSfiles) == "DONE")
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Returns the transfer state of the first signed file not yet DONE, or "DONE" when there
        /// is none, including an empty collection. Files already set to "SENT" are skipped by the
        /// State check.
        /// </summary>
        private string _GetTransState(XPCollection<LocalFileXLS> xlsFiles)
        {
            foreach (LocalFileXLS lf in xlsFiles)
            {
                if ((lf.State == "SIGN") && lf.Transfer.State != "DONE")
                {
                    return lf.Transfer.State;
                }
            }
            return "DONE";
        }

        private void _BeginStartUpload()
        {
            string state = _GetTransState(_XLSfiles);
            // When everything is already DONE the worker never starts, and the labels keep what
            // the "NONE" call set.
            if (state != "DONE")
            {
                _StartUpload();
                _UpdateControls(state);
            }
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // While uploading, this button cancels after a confirmation; otherwise it closes the
            // dialog.
            if (m_backgroundWorker.IsBusy)
            {
                if (MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить отправку данного файла?", false))
                {
                    _StopUpload();
                    _UpdateControls(_GetTransState(_XLSfiles));
                }
            }
            else
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Close();
            }
        }

        private void _StartUpload()
        {
            // RunWorkerAsync throws InvalidOperationException when the worker is already busy, so
            // a second start is ignored.
            if (m_backgroundWorker.IsBusy) return;
            m_backgroundWorker.RunWorkerAsync();
        }

        private void _StopUpload()
        {
            if (m_backgroundWorker.IsBusy)
            {
                m_backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Blocks closing while a cancellation is in progress. A non-OK close during an upload asks
        /// first, then waits for the worker to stop.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (! e.Cancel)
            {
                if (m_backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    if (this.DialogResult != System.Windows.Forms.DialogResult.OK && m_backgroundWorker.IsBusy)
                    {
                        if (MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить отправку данного сообщения?", false))
                        {
                            _StopUpload();
                            // Pumps messages because the worker's completion is delivered on this
                            // thread; without DoEvents, IsBusy would never turn false and this
                            // loop would hang.
                            while (m_backgroundWorker.IsBusy)
                            {
                                System.Windows.Forms.Application.DoEvents();
                            }
                            _UpdateControls(_GetTransState(_XLSfiles));
                            e.Cancel = false;
                        }
                        else
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
            // Saves the last transfer state and releases the unit of work; setting it to null
            // keeps this from running twice.
            if (_uow != null)
            {
                _uow.CommitChanges();
                _uow.Dispose();
                _uow = null;
            }
        }

        /// <summary>
        /// Runs on the worker thread. Cancellation is checked only between files and inside the
        /// part loop. e.Cancel is never set, so RunWorkerCompleted always takes its full path.
        /// </summary>
        private void m_backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try {
                // Recomputes totals so the first report reflects the current persisted counts.
                _CalcTotals(_XLSfiles);
                m_backgroundWorker.ReportProgress(_GetCurrentProgress(), "Отправка локального файла...");
                if (m_backgroundWorker.CancellationPending) {
                    return;
                }

                foreach (LocalFileXLS lf in _XLSfiles) {
                    
                    _UploadLocalFile(_request, lf);
                    if (m_backgroundWorker.CancellationPending) {
                        return;
                    }
                }

            }
            catch (System.Exception exc) {
                // An exception is stored as the Result rather than rethrown, so RunWorkerCompleted
                // reads it from e.Result and not from e.Error.
                e.Result = exc;
            }
        }

        private void m_backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            m_progressBar.Position = e.ProgressPercentage;
            string stage = SafeConvert.ToString(e.UserState);
            // Part-level reports pass an empty stage, which keeps the file name shown earlier.
            if (! Utils.IsEmpty(stage)) {
                m_lblProgress.Text = stage;
            }
        }

        private void m_backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled) return;
            _uow.CommitChanges();
            System.Exception err = e.Result as System.Exception;
            // Receives the error or null, so a successful run is reported to the server manager as
            // well.
            MainForm.Global.ServerManager.UpdateConnectionState(err);
            if (err != null) {
                MsgBox.ShowErrorBox(this, "Ошибка при отправке сообщения на сервер.", err);
            }
            _UpdateControls(_GetTransState(_XLSfiles));
        }

        /// <summary>
        /// Files not in state "SIGN" are skipped. A stored ticket is reused and allows one refresh;
        /// a new ticket allows none, since it is already fresh. After a refresh, DonePartsCount is
        /// back at 0, so all parts are sent again under the new ticket.
        /// </summary>
        private void _UploadLocalFile(Request request, LocalFileXLS lf)
        {
            if (lf.State != "SIGN")
            {
                return;
            }
            m_backgroundWorker.ReportProgress(_GetCurrentProgress(), "Отправка файла '" + lf.FileName + "'...");
            Proxy.CommonService.Ticket ticket = null;
            bool tryToRefreshTicket = false;
            // A corrupted transfer or a missing stored ticket needs a new ticket, which also
            // resets the part count.
            if ((lf.Transfer.State == "CRPT") || Utils.IsEmpty(lf.Transfer.Ticket))
            {
                ticket = _InitTransferTicket(request, lf);
                tryToRefreshTicket = false;
            }
            else
            {
                ticket = new Proxy.CommonService.Ticket();
                ticket.TicketId = new Guid(lf.Transfer.Ticket);
                tryToRefreshTicket = true;
            }
            _UploadContent(request, lf, ref ticket, ref tryToRefreshTicket);
            if (m_backgroundWorker.CancellationPending)
            {
                return;
            }
            // Skips the signature when parts remain, e.g. after _UploadContent stopped early on
            // cancellation.
            if (lf.Transfer.DonePartsCount == lf.Transfer.TotalPartsCount)
            {
                bool transCorrupted;
                if (! _UploadSignature(request, ticket, lf, out transCorrupted))
                {
                    // A signature failure under a stored ticket retries once with a new ticket.
                    // This resends every part, because _InitTransferTicket resets DonePartsCount.
                    if (! tryToRefreshTicket)
                    {
                        throw new System.Exception("Ошибка при попытке отправки подписи.");
                    }
                    ticket = _InitTransferTicket(request, lf);
                    tryToRefreshTicket = false;
                    _UploadContent(request, lf, ref ticket, ref tryToRefreshTicket);
                    if (m_backgroundWorker.CancellationPending)
                    {
                        return;
                    }
                    if (! _UploadSignature(request, ticket, lf, out transCorrupted))
                    {
                        throw new System.Exception("Ошибка при попытке отправки подписи.");
                    }
                }
                // The finally commits the outcome, DONE and SENT or CRPT, even when a corrupted
                // transfer throws.
                try
                {
					if (! transCorrupted)
					{
						lf.Transfer.State = "DONE";
                        lf.State = "SENT";
					}
					else
					{
						lf.Transfer.State = "CRPT";
						throw new System.Exception("Файл передан с ошибкой.");
					}
                }
                finally
                {
                    _uow.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Resets the transfer to part 0 in state INPR and commits before calling the server, so
        /// the reset persists even if the call fails. On success, the method stores the server
        /// timestamp and returns the new ticket. On failure, it marks the transfer FAIL, commits
        /// and rethrows.
        /// </summary>
        private Proxy.CommonService.Ticket _InitTransferTicket(Request request, LocalFileXLS lf)
        {
            try
            {
                // A zero part size takes the value from the application settings; an existing size
                // is kept so part offsets stay consistent.
                if (lf.Transfer.PartSize == 0)
                {
                    lf.Transfer.PartSize = AppSettings.Global.Common.FileUploadPartSize;
                }
                lf.Transfer.DonePartsCount = 0;
                lf.Transfer.State = "INPR";
            }
            finally
            {
                _uow.CommitChanges();
            }
            Proxy.CommonService.LocalFileInfo fileInfo = new DRAMEVAN.Reporting.Client.Proxy.CommonService.LocalFileInfo();
            fileInfo.FileId = new Guid(lf.Guid);
            fileInfo.TemplateId = new Guid(lf.Template.Guid);
            fileInfo.RequestId = new Guid(request.Guid);
            fileInfo.Comments = lf.Comment;
            fileInfo.FileDate = Utils.ToUtcTicks(lf.FileDate);
            // The length is narrowed to int for the service call.
            fileInfo.FileLength = (int)(lf.FileLength);
            fileInfo.FileName = lf.FileName;
            fileInfo.FileStatus = "ACTI";
            fileInfo.MimeType = lf.MimeType;
            try
            {
                Proxy.CommonService.StartTransferInfo tinfo = MainForm.Global.ServerManager.StartLocalFileUpload(request.ServerGuid, fileInfo, lf.Transfer.Hash);

                lf.ServerTimeStamp = tinfo.TimestampFile;
                _uow.CommitChanges();
                return tinfo.Ticket;
            }
            catch (System.Exception ex)
            {
                Logging.ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                lf.Transfer.State = "FAIL";
                _uow.CommitChanges();
                throw ;
            }
        }

        /// <summary>
        /// Sends the remaining parts from the stored content. Each part starts at PartSize *
        /// DonePartsCount, and the last one is shorter. Example: 2500 bytes, PartSize 1000, 3
        /// parts; the offsets are 0, 1000 and 2000, and the last part is 500 bytes.
        /// </summary>
        private void _UploadContent(Request request, LocalFileXLS lf, ref Proxy.CommonService.Ticket ticket, ref bool tryToRefreshTicket)
        {
            byte[] contentData = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(lf.Transfer.Guid);
            if (lf.Transfer.DonePartsCount < lf.Transfer.TotalPartsCount)
            {
                lf.Transfer.State = "INPR";
                _uow.CommitChanges();
            }
            while (lf.Transfer.DonePartsCount < lf.Transfer.TotalPartsCount)
            {
                int curSize = lf.Transfer.PartSize;
                int offset = lf.Transfer.PartSize * lf.Transfer.DonePartsCount;
                if ((contentData.Length - offset) < curSize)
                {
                    curSize = contentData.Length - offset;
                }
                byte[] partData = new byte [curSize];
                Buffer.BlockCopy(contentData, offset, partData, 0, curSize);
                if (!MainForm.Global.ServerManager.UploadLocalFilePart(request.ServerGuid, ticket, partData))
                {
                    // Without a refresh left, a rejected part ends the upload with an exception.
                    if (! tryToRefreshTicket)
                    {
                        throw new System.Exception("Ошибка при попытке отправки части файла.");
                    }
                    if (m_backgroundWorker.CancellationPending)
                    {
                        break;
                    }
                    // A new ticket resets DonePartsCount to 0, so the loop continues from offset 0
                    // with no further refresh allowed.
                    ticket = _InitTransferTicket(request, lf);
                    if (m_backgroundWorker.CancellationPending)
                    {
                        return;
                    }
                    tryToRefreshTicket = false;
                }
                else
                {
                    try
                    {
                        // Each accepted part is counted and committed right away, so an
                        // interrupted upload continues from this part later.
                        lf.Transfer.DonePartsCount++;
                    }
                    finally
                    {
                        _uow.CommitChanges();
                    }
                    _totalTransferredPartsCount++;
                    m_backgroundWorker.ReportProgress(_GetCurrentProgress(), string.Empty);
                    if (m_backgroundWorker.CancellationPending)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the file signature with the ticket. The server's result is returned, and
        /// transCorrupted reports whether the received content was damaged. A thrown error marks
        /// the transfer FAIL, commits and rethrows.
        /// </summary>
        private bool _UploadSignature(Request request, Proxy.CommonService.Ticket ticket, LocalFileXLS lf, out bool transCorrupted)
        {
            try
            {
                return MainForm.Global.ServerManager.EndLocalFileUpload(request.ServerGuid, ticket, lf.Signature, out transCorrupted);
            }
            catch
            {
                lf.Transfer.State = "FAIL";
                _uow.CommitChanges();
                throw ;
            }
        }

        /// <summary>
        /// Disposes the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The worker is configured here to report progress and accept
        /// cancellation, and its three handlers are wired. The OK button starts hidden.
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
            this.m_btnOK.Image = DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_upload_20_75;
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
            this.m_btnCancel.Image = DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_cancel_20_75;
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
            // UploadLocalFileForm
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
    }
}
