/*
 * Downloads one message file or message body from the server in parts on a background worker,
 * showing progress in a modal dialog and resuming where an earlier attempt stopped. Execute builds
 * the form and loads the file; if its transfer is already done it returns true without showing
 * anything. Each worker run works through the file's Transfer record: it gets or reuses a ticket,
 * fetches the missing parts into the transfer store, fetches the signature, then decompresses the
 * content and checks its hash. The Transfer state string (NONE, INPR, FAIL, CRPT, DONE) is the
 * shared state that _UpdateControls reads after each step to set the label and buttons, and the
 * dialog closes with OK once it reads DONE.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using FileManagement = DRAMEVAN.Tools.Common.FileManagement;
    using Helpers = DRAMEVAN.Tools.Common.Helpers;
    using Proxy = DRAMEVAN.Reporting.Client.Proxy;

    internal class DownloadMessageFileForm : XtraForm
    {
        /// <summary>
        /// The file being received. Its Transfer record is read and written both on the worker
        /// thread and by the UI handlers, and it keeps the resume point (ticket, parts done, part
        /// size, hash) between runs.
        /// </summary>
        private DataSource.MessageFile _mf;

        #region Формирование формы



        private IContainer components;

        protected Controls.Misc.XtraGlassButton m_btnOK;
        protected Controls.Misc.XtraGlassButton m_btnCancel;
        protected ProgressBarControl m_progressBar;
        protected LabelControl m_lblProgress;
        protected TextEdit m_edtFileName;
        protected LabelControl m_lblRequestName;
        /// <summary>
        /// Apart from _mf.Transfer, its IsBusy and CancellationPending flags are the only download
        /// state that the buttons and the closing logic consult.
        /// </summary>
        private BackgroundWorker m_backgroundWorker;

        public DownloadMessageFileForm()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Статические методы

        /// <summary>
        /// Returns true when the file is already downloaded, without showing the dialog, or when
        /// the dialog closes with OK. Any error while loading or showing, a null mf included, is
        /// shown to the user and yields false.
        /// </summary>
        public static bool Execute(IWin32Window owner, DataSource.MessageFile mf)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                using (DownloadMessageFileForm form = new DownloadMessageFileForm())
                {
                    form._LoadData(mf);
                    // _LoadData calls _UpdateControls, which sets DialogResult to OK and closes
                    // when the state is already DONE, so the dialog is never shown in that case.
                    if (form.DialogResult == DialogResult.OK)
                    {
                        return true;
                    }
                    return (form.ShowDialog(owner) == DialogResult.OK);
                }
            }
            catch (Exception exception)
            {
                Tools.Client.Helpers.MsgBox.ShowErrorBox(owner,
                    "Ошибка при открытии формы получения файла с сервера.", exception);
            }
            return false;
        }


        private void _LoadData(DataSource.MessageFile mf)
        {
            if (mf == null)
            {
                throw new ArgumentException("Не передан файл.");
            }
            this._mf = mf;

            m_edtFileName.Text = (this._mf.IsBody ? "Cообщение" : this._mf.FileName) + ", " +
                this._mf.FileLengthName;
            Tools.Client.Helpers.EditorHelpers.EnableEditControl(false, m_edtFileName);

            this._UpdateControls();
            // Integer percentage of the parts already saved: 3 of 8 parts gives 37. A zero total
            // gives 0 and avoids a division by zero.
            m_progressBar.Position = this._mf.Transfer.TotalPartsCount > 0 ?
                this._mf.Transfer.DonePartsCount * 100 / this._mf.Transfer.TotalPartsCount : 0;
        }

        #endregion

        #region Внутренние методы

        /// <summary>
        /// Sets the label and buttons from the worker flags first and then from the transfer state.
        /// A state matched by no branch keeps the previous label and OK text but still gets the
        /// idle buttons.
        /// </summary>
        private void _UpdateControls()
        {
            if (m_backgroundWorker.IsBusy)
            {
                m_lblProgress.Text =
                    "Получение " + (this._mf.IsBody ? "сообщения" : "файла") + "...";
                m_btnOK.Enabled = false;
                m_btnCancel.Text = "   Отменить";
                m_btnCancel.BackColor = Color.DarkRed;
            }
            else if (m_backgroundWorker.CancellationPending)
            {
                m_lblProgress.Text =
                    "Отмена получения " + (this._mf.IsBody ? "сообщения" : "файла") + "...";
                m_btnCancel.Enabled = m_btnOK.Enabled = false;
            }
            else
            {
                // Reached only while the worker is idle, so a finished transfer closes the dialog
                // with OK, either right after loading or after a worker run.
                if (this._mf.Transfer.State == "DONE")
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                    return;
                }
                else if (this._mf.Transfer.State == "NONE" || (this._mf.Transfer.State == "FAIL" &&
                    this._mf.Transfer.DonePartsCount == 0))
                {
                    m_lblProgress.Text = (this._mf.IsBody ? "Cообщение не получено." :
                        "Файл не получен.");
                    m_btnOK.Text = "   Получить";
                }
                else if (this._mf.Transfer.State == "INPR" || (this._mf.Transfer.State == "FAIL" &&
                    this._mf.Transfer.DonePartsCount > 0))
                {
                    m_lblProgress.Text = (this._mf.IsBody ? "Cообщение получено не полностью." :
                        "Файл получен не полностью.");
                    m_btnOK.Text = "   Получить";
                }
                else if (this._mf.Transfer.State == "CRPT")
                {
                    m_lblProgress.Text = (this._mf.IsBody ? "Сообщение повреждено." :
                        "Файл поврежден.");
                    m_btnOK.Text = "   Получить снова";
                }
                // The designer gives the OK button an upload image and send text; the idle states
                // replace them with download ones.
                m_btnOK.Image = Desk.Properties.Resources.symbol_download_20_75;
                m_btnCancel.Text = "   Закрыть";
                m_btnCancel.BackColor = Desk.Controls.Pages.PageHelper.DefaultButtonBackColor;
                m_btnOK.Enabled = true;
            }
        }

        #endregion

        #region Обработчики событий формы

        /// <summary>
        /// RunWorkerAsync makes IsBusy true at once, so the following _UpdateControls shows the
        /// busy layout.
        /// </summary>
        private void m_btnOK_Click(object sender, EventArgs e)
        {
            if (this._mf.Transfer.State != "DONE")
            {
                this._StartDownload();
                this._UpdateControls();
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// While the worker runs, this button only asks whether to cancel and never closes the
        /// form. When the worker is idle it clears the global navigation flag and closes with
        /// Cancel.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            if (m_backgroundWorker.IsBusy)
            {
                if (Tools.Client.Helpers.MsgBox.ShowYesNoConfirmBox(this.ParentForm,
                    "Отменить получение данного " + (this._mf.IsBody ? "сообщения" : "файла") +
                    "?"))
                {
                    // CancelAsync only sets a flag. The worker keeps running until it checks
                    // CancellationPending, so IsBusy stays true for now.
                    this._StopDownload();
                    this._UpdateControls();
                }
                return;
            }
            MainForm.Global.IsNavigatedFromHighImportanceMessage = false;
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A running download is first cancelled, on the user's word as with the cancel button,
            // and waited for, so the worker never outlives its controls. Closing is refused while
            // an earlier cancel is still under way.
            if (m_backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
            }
            else if (m_backgroundWorker.IsBusy)
            {
                this.m_btnCancel_Click(this, EventArgs.Empty);
                // Worker completion reaches this thread through its message queue, so messages are
                // pumped here until the worker stops. If the user declined, CancellationPending is
                // false and the loop ends at once.
                while (m_backgroundWorker.IsBusy && m_backgroundWorker.CancellationPending)
                {
                    Application.DoEvents();
                }
                if (m_backgroundWorker.IsBusy)
                {
                    e.Cancel = true;
                }
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// The IsBusy check keeps a second click from calling RunWorkerAsync on a running worker,
        /// which would throw.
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

        #region Обработчики событий backgroundWorker

        /// <summary>
        /// Runs on the worker thread. A ticket reused from an earlier run is allowed one refresh,
        /// while a ticket just issued gets no retry. Exceptions are caught and stored in e.Result
        /// with state FAIL, so none escapes the worker.
        /// </summary>
        private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Proxy.CommonService.Ticket ticket;
                bool tryToRefreshTicket = true;
                // A corrupted transfer, or one with no stored ticket, needs a fresh ticket, and
                // that also restarts the part count at zero.
                if (this._mf.Transfer.State == "CRPT" || Tools.Common.Helpers.Utils.IsEmpty(
                    this._mf.Transfer.Ticket))
                {
                    if (this._mf.Transfer.State == "CRPT")
                    {
                        this._mf.Transfer.DonePartsCount = 0;
                    }
                    ticket = this._InitTransferTicket();
                    tryToRefreshTicket = false;
                }
                else
                {
                    ticket = new Proxy.CommonService.Ticket
                    {
                        TicketId = new Guid(this._mf.Transfer.Ticket)
                    };
                }
                this._DownloadContent(ref ticket, ref tryToRefreshTicket);
                // A cancelled run returns without changing the state, so the saved parts and
                // counts are kept for the next attempt.
                if (m_backgroundWorker.CancellationPending)
                {
                    return;
                }

                if (this._mf.Transfer.DonePartsCount >= this._mf.Transfer.TotalPartsCount)
                {
                    byte[] signature;
                    if (!MainForm.Global.ServerManager.EndMessageFileDownload(this._mf.Message.ServerGuid,
                        ticket, out signature))
                    {
                        // If the signature call fails with a reused ticket, one retry is made
                        // under a new ticket. _InitTransferTicket sets DonePartsCount to zero, so
                        // the content is downloaded again before the signature is requested a
                        // second time.
                        if (!tryToRefreshTicket)
                        {
                            throw new Exception("Ошибка при попытке получения подписи файла.");
                        }
                        ticket = this._InitTransferTicket();
                        tryToRefreshTicket = false;
                        if (this._mf.Transfer.DonePartsCount == 0)
                        {
                            this._DownloadContent(ref ticket, ref tryToRefreshTicket);
                        }
                        if (m_backgroundWorker.CancellationPending)
                        {
                            return;
                        }
                        if (!MainForm.Global.ServerManager.EndMessageFileDownload(
                            this._mf.Message.ServerGuid, ticket, out signature))
                        {
                            throw new Exception("Ошибка при попытке получения подписи файла.");
                        }
                    }
                    this._mf.Signature = signature;
                }
            }
            catch (Exception ex)
            {
                this._mf.Transfer.State = "FAIL";
                e.Result = ex;
                return;
            }

            // Only a complete download that has a signature is decompressed and checked; anything
            // else is marked INPR.
            if (this._mf.Transfer.DonePartsCount >= this._mf.Transfer.TotalPartsCount &&
                this._mf.Signature != null)
            {
                try
                {
                    this._DecryptTransferContent();
                }
                catch (Exception ex)
                {
                    // A failed decompression or hash check marks the transfer corrupted, so the
                    // next run starts from part zero.
                    this._mf.Transfer.State = "CRPT";
                    e.Result = ex;
                }
            }
            else
            {
                this._mf.Transfer.State = "INPR";
            }
        }

        /// <summary>
        /// Runs on the UI thread. _DownloadContent passes an empty status, so only the bar moves
        /// and the label keeps the busy text.
        /// </summary>
        private void m_backgroundWorker_ProgressChanged(object sender,
            ProgressChangedEventArgs e)
        {
            m_progressBar.Position = e.ProgressPercentage;
            string status = Helpers.SafeConvert.ToString(e.UserState);
            if (!Helpers.Utils.IsEmpty(status))
            {
                m_lblProgress.Text = status;
            }
        }

        /// <summary>
        /// DoWork never sets e.Cancel, so cancelled runs also pass this check, with a null Result.
        /// On success UpdateConnectionState receives null.
        /// </summary>
        private void m_backgroundWorker_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                return;
            }

            Exception ex = e.Result as Exception;
            MainForm.Global.ServerManager.UpdateConnectionState(ex);
            if (ex != null)
            {
                Tools.Common.Helpers.Logging.ApplicationLogger.Error(
                    Tools.Common.Helpers.Errors.FormatError(ex, "Application"));
                Tools.Client.Helpers.MsgBox.ShowErrorBox(this, "Ошибка при получении " +
                    (this._mf.IsBody ? "сообщения" : "файла") + " с сервера.", ex);
            }
            // If the run left the state DONE, this closes the dialog with OK.
            this._UpdateControls();
        }

        #endregion

        #region Взаимодействие с сервером

        /// <summary>
        /// Asks the server for a new ticket and rewrites the resume point from its answer: ticket
        /// id, hash, part size and part count, with DonePartsCount set back to zero. A stored part
        /// size of zero is first replaced by the configured default.
        /// </summary>
        private Proxy.CommonService.Ticket _InitTransferTicket()
        {
            if (this._mf.Transfer.PartSize == 0)
            {
                this._mf.Transfer.PartSize = API.Misc.AppSettings.Global.Common.FileDownloadPartSize;
            }
            Proxy.CommonService.Ticket ticket = MainForm.Global.ServerManager.StartMessageFileDownload(
                this._mf.Message.ServerGuid, this._mf.Guid, this._mf.Transfer.PartSize);

            // The "D" format is the hyphenated form that new Guid parses back in DoWork.
            this._mf.Transfer.Ticket = ticket.TicketId.ToString("D");
            this._mf.Transfer.DonePartsCount = 0;
            this._mf.Transfer.Hash = ticket.FileHash;
            this._mf.Transfer.PartSize = ticket.PartSize;
            // The ticket fields are stored before these checks, so an answer that is rejected
            // still leaves the new ticket saved in Transfer.
            if (this._mf.Transfer.PartSize <= 0)
            {
                throw new Exception("Сервер вернул недопустимый размер блока файла.");
            }
            this._mf.Transfer.TotalPartsCount = ticket.PartsCount;
            if (this._mf.Transfer.TotalPartsCount <= 0)
            {
                throw new Exception("Сервер вернул недопустимое количество блоков файла.");
            }
            return ticket;
        }

        /// <summary>
        /// Fetches parts from index DonePartsCount up to TotalPartsCount and appends them to the
        /// bytes already in the store. When a part fails and tryToRefreshTicket is set, it takes
        /// one new ticket, which restarts from part zero, and clears the flag so a second failure
        /// throws. The caller sees the new ticket and the cleared flag through the ref parameters.
        /// </summary>
        private void _DownloadContent(ref Proxy.CommonService.Ticket ticket,
            ref bool tryToRefreshTicket)
        {
            if (this._mf.Transfer.DonePartsCount == this._mf.Transfer.TotalPartsCount)
            {
                // Файл уже закачан полностью.
                return;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // The store holds every part saved so far, one after another, so a resumed
                // download starts from those bytes.
                if (this._mf.Transfer.DonePartsCount > 0)
                {
                    byte[] content = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(
                        this._mf.Transfer.Guid);
                    ms.Write(content, 0, content.Length);
                }

                try
                {
                    while (this._mf.Transfer.DonePartsCount < this._mf.Transfer.TotalPartsCount)
                    {
                        byte[] partData;
                        if (!MainForm.Global.ServerManager.DownloadMessageFilePart(this._mf.Message.ServerGuid,
                            ticket, this._mf.Transfer.DonePartsCount, out partData))
                        {
                            if (!tryToRefreshTicket)
                            {
                                throw new Exception(
                                    "Ошибка при попытке получения части файла.");
                            }
                            if (m_backgroundWorker.CancellationPending)
                            {
                                return;
                            }
                            ticket = this._InitTransferTicket();
                            // A new ticket always resets the count to zero, so the earlier bytes
                            // are dropped to keep the stream in step with the part indices.
                            if (this._mf.Transfer.DonePartsCount == 0)
                            {
                                ms.SetLength(0);
                            }
                            if (m_backgroundWorker.CancellationPending)
                            {
                                return;
                            }
                            tryToRefreshTicket = false;
                        }
                        else
                        {
                            ms.Write(partData, 0, partData.Length);
                            this._mf.Transfer.DonePartsCount++;
                            // Percentage of parts done: part 5 of 20 reports 25.
                            m_backgroundWorker.ReportProgress(
                                this._mf.Transfer.DonePartsCount * 100 /
                                this._mf.Transfer.TotalPartsCount, string.Empty);
                            if (m_backgroundWorker.CancellationPending)
                            {
                                return;
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on normal end, on cancel and on an exception alike, so every part
                    // received is saved for resuming. An empty stream, such as one just cleared
                    // after a new ticket, leaves the store as it was.
                    if (ms.Length > 0)
                    {
                        MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(
                            this._mf.Transfer.Guid, ms.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Decompresses the stored bytes, writes the result back over the stored content, then
        /// compares the hash of the bytes as received with the hash from the ticket. The file gets
        /// its content and state DONE only when both steps succeed; every failure is thrown so that
        /// DoWork marks it CRPT.
        /// </summary>
        private void _DecryptTransferContent()
        {
            byte[] transferContent;
            byte[] originalContent;
            try
            {
                originalContent = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(
                    this._mf.Transfer.Guid);
                transferContent = FileManagement.Compression.DecompressData(originalContent);
                MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(
                    this._mf.Transfer.Guid, transferContent);
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка при проверке подписи полученного файла.", ex);
            }
            if (transferContent == null)
            {
                throw new NullReferenceException("transferContent");
            }
            // The hash is taken over the compressed bytes as downloaded, not over the decompressed
            // result.
            if (!FileManagement.Hashing.CompareHashes(FileManagement.Hashing.GetHash(
                originalContent), this._mf.Transfer.Hash))
            {
                throw new Exception("Хэш-код полученного файла не совпадает с ожидаемым.");
            }

            try
            {
                this._mf.Content = transferContent;
                this._mf.Transfer.State = "DONE";
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка при распаковке полученного файла.", ex);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The worker must report progress and support cancellation because
        /// ReportProgress and CancelAsync are called on it. Enter triggers the OK button.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btnOK = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnCancel = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.m_lblProgress = new DevExpress.XtraEditors.LabelControl();
            this.m_edtFileName = new DevExpress.XtraEditors.TextEdit();
            this.m_lblRequestName = new DevExpress.XtraEditors.LabelControl();
            this.m_backgroundWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFileName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOK
            // 
            this.m_btnOK.BackColor = System.Drawing.Color.DarkGreen;
            this.m_btnOK.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnOK.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_upload_20_75;
            this.m_btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnOK.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnOK.Location = new System.Drawing.Point(286, 92);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnOK.Size = new System.Drawing.Size(124, 26);
            this.m_btnOK.TabIndex = 18;
            this.m_btnOK.Text = "   Отправить";
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.BackColor = System.Drawing.Color.DarkRed;
            this.m_btnCancel.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnCancel.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_cancel_20_75;
            this.m_btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnCancel.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnCancel.Location = new System.Drawing.Point(414, 92);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnCancel.Size = new System.Drawing.Size(124, 26);
            this.m_btnCancel.TabIndex = 19;
            this.m_btnCancel.Text = "   Закрыть";
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_progressBar
            // 
            this.m_progressBar.Location = new System.Drawing.Point(10, 60);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Properties.AllowFocused = false;
            this.m_progressBar.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_progressBar.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
            this.m_progressBar.Properties.ShowTitle = true;
            this.m_progressBar.Properties.Step = 1;
            this.m_progressBar.Size = new System.Drawing.Size(528, 22);
            this.m_progressBar.TabIndex = 20;
            // 
            // m_lblProgress
            // 
            this.m_lblProgress.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblProgress.Appearance.Options.UseFont = true;
            this.m_lblProgress.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblProgress.Location = new System.Drawing.Point(10, 36);
            this.m_lblProgress.Name = "m_lblProgress";
            this.m_lblProgress.Size = new System.Drawing.Size(528, 22);
            this.m_lblProgress.TabIndex = 21;
            this.m_lblProgress.Text = "Получение сообщения...";
            // 
            // m_edtFileName
            // 
            this.m_edtFileName.EditValue = "";
            this.m_edtFileName.Location = new System.Drawing.Point(66, 11);
            this.m_edtFileName.Name = "m_edtFileName";
            this.m_edtFileName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtFileName.Properties.Appearance.Options.UseFont = true;
            this.m_edtFileName.Size = new System.Drawing.Size(474, 22);
            this.m_edtFileName.TabIndex = 17;
            // 
            // m_lblRequestName
            // 
            this.m_lblRequestName.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblRequestName.Appearance.Options.UseFont = true;
            this.m_lblRequestName.Appearance.Options.UseTextOptions = true;
            this.m_lblRequestName.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lblRequestName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblRequestName.Location = new System.Drawing.Point(11, 11);
            this.m_lblRequestName.Name = "m_lblRequestName";
            this.m_lblRequestName.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.m_lblRequestName.Size = new System.Drawing.Size(49, 22);
            this.m_lblRequestName.TabIndex = 16;
            this.m_lblRequestName.Text = "Файл:";
            // 
            // m_backgroundWorker
            // 
            this.m_backgroundWorker.WorkerReportsProgress = true;
            this.m_backgroundWorker.WorkerSupportsCancellation = true;
            this.m_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.m_backgroundWorker_DoWork);
            this.m_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.m_backgroundWorker_RunWorkerCompleted);
            this.m_backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.m_backgroundWorker_ProgressChanged);
            // 
            // DownloadMessageFileForm
            // 
            this.AcceptButton = this.m_btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(548, 126);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_progressBar);
            this.Controls.Add(this.m_lblProgress);
            this.Controls.Add(this.m_edtFileName);
            this.Controls.Add(this.m_lblRequestName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadMessageFileForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Получение сообщения";
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFileName.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
