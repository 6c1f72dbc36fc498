/*
 * Shows a modal dialog that fetches one server-held file in numbered parts on a BackgroundWorker,
 * and can resume a transfer that stopped part way. Execute builds the form and _LoadData binds it
 * to a LocalFileXLS. The OK button then either starts the worker or, once Transfer.State is
 * "DONE", closes the dialog with OK. The worker gets or reuses a ticket, and _DownloadContent
 * appends parts to the transfer store. EndLocalFileDownload then yields a signature, and
 * _DecryptTransferContent verifies it, checks the hash, decompresses the bytes and stores them.
 * The worker thread writes the state in _lf.Transfer and the UI thread reads it, and
 * _UpdateControls redraws the labels and buttons after each change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
	/// <summary>
	/// Each instance serves one LocalFileXLS, and _LoadData must run before the form is shown,
	/// because every handler reads _lf.
	/// </summary>
	internal class DownloadLocalFileForm : XtraForm
	{
	    #region Элементы управления

        private LabelControl labelControl1;
        private TextEdit m_edtFileName;

        private LabelControl labelControl2;
        private TextEdit m_edtDescription;

        private ProgressBarControl m_progressBar;
        private LabelControl m_lblProgress;

        private XtraGlassButton m_btnCancel;
        private XtraGlassButton m_btnOK;
        
        /// <summary>
        /// The designer turns on progress reporting and cancellation for this worker. Its IsBusy
        /// and CancellationPending flags are the only way the UI tells downloading, cancelling and
        /// idle apart.
        /// </summary>
        private BackgroundWorker m_backgroundWorker;

        #endregion Элементы управления

        #region Переменные класса

        /// <summary>
        /// The caller's object is changed in place (counters, ticket, state and signature), so
        /// opening the dialog again with it resumes a partial transfer.
        /// </summary>
        private LocalFileXLS _lf;
        
        #endregion Переменные класса

        #region Инициализация формы
        
        /// <summary>
		/// Конструктор формы
		/// </summary>
		public DownloadLocalFileForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Открытие формы
		/// </summary>
		public static bool Execute(IWin32Window owner, LocalFileXLS lfx)
		{
			// Failures from construction, _LoadData or the dialog itself are logged and shown, and
			// false is returned, the same as a non-OK close.
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				using (var form = new DownloadLocalFileForm())
				{
				    // Binding happens before ShowDialog so the first paint already shows the
				    // transfer state; a null lfx throws here and is caught below.
				    form._LoadData(lfx);
					// The result is true only when the user presses "Open..." after the state
					// reached "DONE", because that is the only place that sets DialogResult.OK.
					return (form.ShowDialog(owner) == DialogResult.OK);
				}
			}
			catch (Exception ex)
			{
				ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
				MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы получения файла с сервера.", ex);
				return false;
			}
		}       
        
        private void _LoadData(LocalFileXLS lfx)
        {
            if (lfx == null)
            {
                throw new ArgumentException(@"Не передан файл.");
            }

            _lf = lfx;

            m_edtFileName.Text = _lf.FileName + ", " + _lf.FileLengthName;
            // Template may be null, in which case the description stays empty; _GetServerId still
            // needs it later for any download.
            if (_lf.Template != null)
            {
                m_edtDescription.Text = _lf.Template.Name + " (" + _lf.Template.Code + ")";
            }
            EditorHelpers.EnableEditControl(false, m_edtFileName, m_edtDescription);

            _UpdateControls();

            // Progress comes from the persisted counters: 3 of 8 parts done gives 3*100/8 = 37
            // with integer division. A zero total gives 0, which avoids dividing by zero.
            m_progressBar.Position = (_lf.Transfer.TotalPartsCount > 0) ? _lf.Transfer.DonePartsCount*100 / _lf.Transfer.TotalPartsCount : 0;
        }

		#endregion Инициализация формы

        #region Обновление состояния элементов управления

        /// <summary>
        /// Picks one of three modes from the worker flags. In the idle mode the label and OK text
        /// follow Transfer.State: "FAIL" with 0 parts done reads as not received, and "FAIL" with 2
        /// parts done reads as partially received.
        /// </summary>
        private void _UpdateControls()
        {
            if (m_backgroundWorker.IsBusy)
            {
                // Идёт процесс получения файла

                m_lblProgress.Text = @"Получение файла...";

                m_btnOK.Enabled = false;

                m_btnCancel.Text = "   Отменить";
                m_btnCancel.BackColor = Color.DarkRed;
            }
            else if (m_backgroundWorker.CancellationPending)
            {
                // Отменяется процесс получения файла

                m_lblProgress.Text = @"Отмена получения файла...";

                // Both buttons are locked while a cancel is pending, and OnClosing also refuses to
                // close in this mode.
                m_btnCancel.Enabled = m_btnOK.Enabled = false;

            }
            else
            {
                // Процесс получения файла завершен

                if (_lf.Transfer.State == "DONE")
                {
                    // The return skips the download-icon setup below, so OK becomes an Open
                    // button.
                    m_lblProgress.Text = @"Файл получен.";

                    m_btnOK.Text = "   Открыть...";
                    m_btnOK.Image = Resources.symbol_document_20_75;
                    m_btnOK.Enabled = true;

                    m_btnCancel.Text = "   Закрыть";
                    m_btnCancel.BackColor = DRAMEVAN.Reporting.Client.Desk.Controls.Pages.PageHelper.DefaultButtonBackColor;
                    return;
                }

                if ((_lf.Transfer.State == "NONE") ||
                    ((_lf.Transfer.State == "FAIL") && (_lf.Transfer.DonePartsCount == 0)))
                {
                    m_lblProgress.Text = @"Файл не получен.";

                    m_btnOK.Text = "   Получить";
                }
                else if ((_lf.Transfer.State == "INPR") ||
                         ((_lf.Transfer.State == "FAIL") && (_lf.Transfer.DonePartsCount > 0)))
                {
                    m_lblProgress.Text = @"Файл получен не полностью.";

                    m_btnOK.Text = "   Получить";
                }
                else if (_lf.Transfer.State == "CRPT")
                {
                    m_lblProgress.Text = @"Файл повреждён.";

                    m_btnOK.Text = "   Получить снова";
                }

                // A state matching none of the branches keeps the old label text but still gets
                // the download button.
                m_btnOK.Image = Resources.symbol_download_20_75;
                m_btnOK.Enabled = true;

                m_btnCancel.Text = "   Закрыть";
                m_btnCancel.BackColor = DRAMEVAN.Reporting.Client.Desk.Controls.Pages.PageHelper.DefaultButtonBackColor;
            }
        }

        #endregion Обновление состояния элементов управления

        #region Обработка событий элементов управления

        /// <summary>
        /// RunWorkerAsync sets IsBusy before it returns, so the _UpdateControls call right after it
        /// already shows the busy, red Cancel look.
        /// </summary>
        private void m_btnOK_Click(object sender, EventArgs e)
        {
            if (_lf.Transfer.State != "DONE")
            {
                _StartDownload();

                _UpdateControls();
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// While busy, a confirmed cancel only requests a stop and the dialog stays open. The
        /// worker ends at its next CancellationPending check and RunWorkerCompleted then redraws
        /// the buttons.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            if (m_backgroundWorker.IsBusy)
            {
                var processingAbord = MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить получение данного файла?", false);
                if (processingAbord)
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

        #endregion Обработка событий элементов управления

        #region Получение файла
        
        /// <summary>
        /// BackgroundWorker throws InvalidOperationException if RunWorkerAsync is called while it
        /// is busy, hence the guard.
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

        #endregion Получение файла

        /// <summary>
        /// Handles both the Cancel button and the window's close box. A pending cancel blocks
        /// closing, and a running download needs the user's confirmation unless the close is the OK
        /// close.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (!e.Cancel)
            {
                if (m_backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                }
                else if ((this.DialogResult != DialogResult.OK) && m_backgroundWorker.IsBusy)
                {
                    var processingAbord = MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить получение данного файла?", false);
                    if (!processingAbord)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        _StopDownload();
                        // The worker's completion comes through the UI message loop, so without
                        // pumping it here IsBusy would never turn false. Waiting here lets the
                        // finally block in _DownloadContent save the buffer before the form goes
                        // away.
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
        /// Runs on the worker thread. Errors are not rethrown: they go to e.Result and
        /// Transfer.State, and RunWorkerCompleted reports them on the UI thread.
        /// </summary>
        private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Ticket ticket;
                // Allows one ticket renewal per run; a freshly issued ticket uses up that
                // allowance, so a second failure becomes an error.
                bool tryToRefreshTicket = true;

                // A new ticket is requested for a corrupted file or when no ticket was saved;
                // otherwise the saved id is reused, and if the server rejects it, it is renewed
                // once.
                if ((_lf.Transfer.State == "CRPT") || Utils.IsEmpty(_lf.Transfer.Ticket))
                {
                    if (_lf.Transfer.State == "CRPT")
                    {
                        // При получении файла с сервера произошла ошибка его декодирования 
                        // На всякий случай на начнаем его получение заново с начала
                        _lf.Transfer.DonePartsCount = 0;
                    }

                    ticket = _InitTransferTicket();
                    tryToRefreshTicket = false;
                }
                else
                {
                    ticket = new Ticket() { TicketId = new Guid(_lf.Transfer.Ticket) };
                }

                _DownloadContent(ref ticket, ref tryToRefreshTicket);
                // A cancelled run returns with Transfer.State unchanged, so the counters show how
                // far it got.
                if (m_backgroundWorker.CancellationPending)
                {
                    return;
                }

                // The signature is requested only after every part is in; otherwise the state
                // falls to "INPR" below.
                if (_lf.Transfer.DonePartsCount == _lf.Transfer.TotalPartsCount)
                {
                    var serverGuid = _GetServerId(_lf);

                    byte[] signature;
                    // On failure, a new ticket resets DonePartsCount to 0, so the whole content is
                    // downloaded again under that ticket before the signature is asked for a
                    // second time.
                    if (!MainForm.Global.ServerManager.EndLocalFileDownload(serverGuid, ticket, out signature))
                    {
                        if (!tryToRefreshTicket)
                        {
                            throw new Exception("Ошибка при попытке получения подписи файла.");
                        }

                        ticket = _InitTransferTicket();
                        tryToRefreshTicket = false;

                        if (_lf.Transfer.DonePartsCount == 0)
                        {
                            _DownloadContent(ref ticket, ref tryToRefreshTicket);
                        }
                        if (m_backgroundWorker.CancellationPending)
                        {
                            return;
                        }

                        if (!MainForm.Global.ServerManager.EndLocalFileDownload(serverGuid, ticket, out signature))
                        {
                            throw new Exception("Ошибка при попытке получения подписи файла.");
                        }
                    }

                    _lf.Signature = signature;
                }
            } 
            catch (Exception ex)
            {
                // Any failure in download or signing marks "FAIL" and keeps DonePartsCount, so the
                // label can still tell "not received" from "partially received".
                _lf.Transfer.State = "FAIL";
                e.Result = ex;
                return;
            }
                
            // Verification needs both the full part count and a signature; either one missing
            // leaves the transfer "INPR".
            if ((_lf.Transfer.DonePartsCount == _lf.Transfer.TotalPartsCount) && (_lf.Signature != null))
            {
                try
                {
                    _DecryptTransferContent();
                }
                catch (Exception ex)
                {
                    // "CRPT" makes the next run start again from the first part with a new ticket.
                    _lf.Transfer.State = "CRPT";
                    e.Result = ex;
                }
            }
            else
            {
                _lf.Transfer.State = "INPR";
            }
        }
        
        /// <summary>
        /// Rebuilds the transfer buffer in memory and fetches part number DonePartsCount until the
        /// count reaches TotalPartsCount. Each part is appended and the counter raised, and the
        /// finally block writes the whole buffer back even on error or cancel, so the stored bytes
        /// stay in step with the counter.
        /// </summary>
        private void _DownloadContent(ref Ticket ticket, ref bool tryToRefreshTicket)
        {
            // Nothing is fetched when all parts are already in, for example when a previous run
            // failed only at the signature step.
            if (_lf.Transfer.DonePartsCount == _lf.Transfer.TotalPartsCount)
            {
                return;
            }

            using (var serverContentStream = new System.IO.MemoryStream())
            {
                // On resume, the store holds exactly the first DonePartsCount parts, so new parts
                // append after them.
                if (_lf.Transfer.DonePartsCount > 0)
                {
                    var transferContent = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(_lf.Transfer.Guid);
                    serverContentStream.Write(transferContent, 0, transferContent.Length);
                }

                try
                {
                    while (_lf.Transfer.DonePartsCount < _lf.Transfer.TotalPartsCount)
                    {
                        var serverGuid = _GetServerId(_lf);

                        byte[] transferPartContent;
                        if (
                            !MainForm.Global.ServerManager.DownloadLocalFilePart(serverGuid, ticket,
                                                                                 _lf.Transfer.DonePartsCount,
                                                                                 out transferPartContent))
                        {
                            // A failed part is retried once with a new ticket; a second failure in
                            // the same run throws.
                            if (!tryToRefreshTicket)
                            {
                                throw new Exception("Ошибка при попытке получения части файла.");
                            }

                            if (m_backgroundWorker.CancellationPending)
                            {
                                return;
                            }
                            
                            // The new ticket resets DonePartsCount to 0, so the buffer is cleared
                            // and the loop restarts at part 0 instead of mixing parts from two
                            // tickets.
                            ticket = _InitTransferTicket();

                            if (_lf.Transfer.DonePartsCount == 0)
                            {
                                serverContentStream.SetLength(0);
                            }

                            if (m_backgroundWorker.CancellationPending)
                            {
                                return;
                            }

                            tryToRefreshTicket = false;
                        }
                        else
                        {
                            serverContentStream.Write(transferPartContent, 0, transferPartContent.Length);

                            _lf.Transfer.DonePartsCount++;
                            // 5 of 20 parts reports 25 percent; the empty user state leaves the
                            // progress label unchanged.
                            m_backgroundWorker.ReportProgress(_lf.Transfer.DonePartsCount*100/_lf.Transfer.TotalPartsCount, string.Empty);
                            if (m_backgroundWorker.CancellationPending)
                            {
                                return;
                            }
                        }
                    }
                }
                finally
                {
                    // An empty buffer is not written, so a run that fetched nothing leaves the
                    // stored content as it was.
                    if (serverContentStream.Length > 0)
                    {
                        MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(_lf.Transfer.Guid, serverContentStream.ToArray());
                    }
                }
           }
        }

        /// <summary>
        /// Asks the server for a new ticket, using the configured part size when none was set
        /// before. It then stores the ticket id, hash, server-chosen part size and part count, and
        /// restarts the count at 0.
        /// </summary>
        private Ticket _InitTransferTicket()
        {
            if (_lf.Transfer.PartSize == 0)
            {
                _lf.Transfer.PartSize = AppSettings.Global.Common.FileDownloadPartSize;
            }

            var serverGuid = _GetServerId(_lf);
            var ticket = MainForm.Global.ServerManager.StartLocalFileDownload(serverGuid,
                                                                              _lf.Guid, _lf.Transfer.PartSize);
            // Format "D" is the hyphenated Guid form, which the new Guid call in DoWork parses
            // back.
            _lf.Transfer.Ticket = ticket.TicketId.ToString("D");
            _lf.Transfer.DonePartsCount = 0;
            _lf.Transfer.Hash = ticket.FileHash;
            _lf.Transfer.PartSize = ticket.PartSize;
            if (_lf.Transfer.PartSize <= 0)
            {
                throw new Exception("Сервер вернул недопустимый размер блока файла.");
            }

            _lf.Transfer.TotalPartsCount = ticket.PartsCount;
            if (_lf.Transfer.PartSize <= 0)
            {
                throw new Exception("Сервер вернул недопустимое количество блоков файла.");
            }

            return ticket;
        }

        /// <summary>
        /// Checks the stored transfer bytes against the detached signature, then compares their
        /// hash with the ticket's hash, decompresses them and saves the result under the file's own
        /// Guid. Only full success sets "DONE" and IsContentLoaded; every failure is thrown, and
        /// DoWork turns it into "CRPT".
        /// </summary>
        private void _DecryptTransferContent()
        {
            byte[] transferContent;
            try
            {
                transferContent = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(_lf.Transfer.Guid);
                CryptoHelper.VerifyDetachedSignature(transferContent, _lf.Signature);

                MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(_lf.Transfer.Guid, transferContent);
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка при проверке подписи полученного файла.", ex);
            }
            if (transferContent == null)
            {
                throw new NullReferenceException("transferContent");
            }

            // The hash is taken over the transfer bytes, which are the still-compressed content.
            if (!Hashing.CompareHashes(Hashing.GetHash(transferContent), _lf.Transfer.Hash))
            {
                throw new Exception("Хэш-код полученного файла не совпадает с ожидаемым.");
            }

            try
            {
                var serverContent = Compression.DecompressData(transferContent);

                MainForm.Global.FileStoreRepository.PersistentFileStore.SetContent(_lf.Guid, serverContent);
                _lf.IsContentLoaded = true;

                _lf.Transfer.State = "DONE";
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка при распаковке полученного файла.", ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread, so controls can be updated here directly.
        /// </summary>
        private void m_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            m_progressBar.Position = e.ProgressPercentage;

            var text = SafeConvert.ToString(e.UserState);
            if (!Utils.IsEmpty(text))
            {
                m_lblProgress.Text = text;
            }
        }

        /// <summary>
        /// DoWork stores its exception in e.Result, so a null result means success, and both cases
        /// are passed to UpdateConnectionState. _UpdateControls then redraws with IsBusy already
        /// false.
        /// </summary>
        private void m_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled) return;

            var ex = e.Result as Exception;

            MainForm.Global.ServerManager.UpdateConnectionState(ex);

            if (ex != null)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(this, "Ошибка при получении файла с сервера.", ex);
            }

            _UpdateControls();
        }

        /// <summary>
        /// Получение Guid файла на сервере
        /// </summary>
        /// <param name="lf"></param>
        /// <returns></returns>
        private string _GetServerId(LocalFileXLS lf)
        {
            // Every server call for this file uses the ServerGuid of the template's first request.
            if (lf.Template.Requests.Count == 0)
                throw new Exception("Файл не принадлежит ни одному запросу");

            var request = lf.Template.Requests[0];
            if (request == null)
                throw new Exception("Не найден запрос, которому принадлежит файл");

            return request.ServerGuid;
        }
        
        #region Auto-generated

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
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
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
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
            this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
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
            this.m_lblProgress.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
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
            // DownloadFileForm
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
            this.Name = "DownloadFileForm";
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
        
        #endregion Auto-generated
	}
}
