/*
 * Shows a small window that sends one stored response (or a statement, when its request says so)
 * and its files to the server on a BackgroundWorker. Execute builds the form. _LoadData loads the
 * record into a new unit of work and starts the worker unless the transfer is already marked done.
 * The worker's handlers drive the progress bar and, on completion, reload the record, recompute
 * its states and commit. Cancelling goes through CancelAsync, and closing waits for the worker
 * before the unit of work is committed and disposed; the static _isCanceled flag carries the
 * outcome back to Execute in auto-close mode.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Xpo;

using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;


using Application = System.Windows.Forms.Application;

#endregion Using Directives

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    internal class UploadResponseForm : UploadResponseFormBase
    {
        #region Methods

        /// <summary>
        /// Returns true when the modal dialog ends with OK, or, with autoClose, when the run was
        /// not marked cancelled or failed. Any exception from loading or showing is logged, shown
        /// to the user and turned into false.
        /// </summary>
        public static bool Execute(IWin32Window owner, string responseGuid, bool autoClose = false)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                using (var frm = new UploadResponseForm())
                {
                    frm._LoadData(responseGuid);
                    if (!autoClose)
                        return (frm.ShowDialog(owner) == DialogResult.OK);

                    // In auto-close mode the form is modeless, and this loop pumps messages by
                    // hand. That lets the worker's progress and completion handlers, which run on
                    // the UI thread, execute before the using block disposes the form.
                    frm.Show(owner);
                    while (frm.m_backgroundWorker.IsBusy)
                        Application.DoEvents();

                    // _isCanceled is static; each run resets it at its start and sets it on a
                    // cancel or an error.
                    return !_isCanceled;
                }
            }
            catch (Exception exc)
            {
                ApplicationLogger.Error(Errors.FormatError(exc, "Application"));
                MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы отправки ответа на сервер.", exc);
            }
            return false;
        }

        /// <summary>
        /// Throws ArgumentException when the guid matches no Response or the response has no
        /// Request, and Execute catches both. The unit of work created here stays open until
        /// OnClosing commits and disposes it.
        /// </summary>
        private void _LoadData(string responseGuid)
        {
            Uow = MainForm.Global.DataAccess.CreateUnitOfWork();

            _response = MainForm.Global.DataAccess.LoadObject<Response>(Uow, responseGuid);
            if (_response == null) throw new ArgumentException("Передан неизвестный ответ/заявление.");
            if (_response.Request == null)
                throw new ArgumentException("В ответе отсутствует ссылка на запрос/бланк заявления.");

            // _isRequest picks the wording: response captions stay by default, and statement
            // captions replace them when the linked request is not a request.
            _isRequest = _response.Request.IsRequest;
            if (!_isRequest)
            {
                Text = "Отправка заявления";
                m_lblRequestName.Text = "Заявление:";
            }

            m_edtRequestName.Text = _response.Request.Name;
            m_edtComments.Text = _response.Comments;

            EditorHelpers.EnableEditControl(false, m_edtRequestName, m_edtComments);

            CalcTotals(_response);
            UpdateControls(_response, _isRequest);

            // CalcTotals has run just above, so the bar starts at the share already sent instead
            // of at zero.
            m_progressBar.Position = GetCurrentProgress();
            _BeginStartUpload();
        }

        //--------------------------------------------------------------------------------
        private void _BeginStartUpload()
        {
            // A transfer already marked DONE starts no worker, so the form only shows the finished
            // state.
            if (_response.TransferState != "DONE")
            {
                _StartUpload();
                UpdateControls(_response, _isRequest);
            }
        }

        /// <summary>
        /// While the worker runs, the button asks before cancelling and leaves the form open. Once
        /// it is idle, the button closes the form with Cancel.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            if (m_backgroundWorker.IsBusy)
            {
                if (MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить отправку данного файла?"))
                {
                    _StopUpload();
                    UpdateControls(_response, _isRequest);
                }
            }
            else
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        //--------------------------------------------------------------------------------
        private void _StartUpload()
        {
            // RunWorkerAsync throws if the worker is already running, so a second start is
            // ignored.
            if (m_backgroundWorker.IsBusy) return;

            m_backgroundWorker.RunWorkerAsync();
        }

        private void _StopUpload()
        {
            if (m_backgroundWorker.IsBusy) m_backgroundWorker.CancelAsync();
        }

        //--------------------------------------------------------------------------------
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                // A cancel already requested is still winding down, so closing is refused until
                // the worker has stopped.
                if (m_backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                if (DialogResult != DialogResult.OK && m_backgroundWorker.IsBusy)
                {
                    if (
                        !MsgBox.ShowYesNoConfirmBox(ParentForm,
                            "Отменить отправку данного " + (_isRequest ? "ответа?" : "заявления?")))
                    {
                        e.Cancel = true;
                        return;
                    }

                    _StopUpload();
                    // Pumping messages lets the worker finish and its completion handler reload
                    // the record before the unit of work below is committed and disposed.
                    while (m_backgroundWorker.IsBusy)
                        Application.DoEvents();
                    UpdateControls(_response, _isRequest);
                    e.Cancel = false;
                }
            }
            if (Uow != null)
            {
                // With LockingOption.None, XPO skips its optimistic locking check, so the commit
                // does not fail on records the upload changed meanwhile.
                Uow.LockingOption = LockingOption.None;
                Uow.CommitChanges();
                Uow.Dispose();
                Uow = null;
            }
        }

        /// <summary>
        /// Runs on the worker thread, and cancellation is checked only between steps, so the
        /// response record or the current file finishes first. Errors come back in e.Result instead
        /// of being thrown, and cancellation is kept in _isCanceled rather than e.Cancel, so
        /// RunWorkerCompleted sees both as a normal completion.
        /// </summary>
        private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Each run starts as not cancelled; a cancel or an error below marks it.
                _isCanceled = false;
                CalcTotals(_response);
                m_backgroundWorker.ReportProgress(GetCurrentProgress(), "Отправка " + (_isRequest ? "ответа..." : "заявления..."));
                UploadResponse(_response);
                if (m_backgroundWorker.CancellationPending)
                {
                    _isCanceled = true;
                    return;
                }

                foreach (ResponseFile file in _response.Files)
                {
                    UploadFile(_response, file);
                    if (m_backgroundWorker.CancellationPending)
                    {
                        _isCanceled = true;
                        return;
                    }
                }
            }
            catch (Exception exc)
            {
                e.Result = exc;
            }
        }

        private void m_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            m_progressBar.Position = e.ProgressPercentage;
            string info = SafeConvert.ToString(e.UserState);
            // A progress report without text keeps the previous label.
            if (!Utils.IsEmpty(info)) m_lblProgress.Text = info;
        }

        private void m_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                _isCanceled = true;
                return;
            }
            // Reloading picks up what the upload changed on the server side; the transfer state
            // and the states of the response and its request are then recomputed from it.
            if (!_response.Session.IsObjectsLoading && !_response.Session.IsObjectsSaving)
            {
                _response.Reload();
                _response.AdjustTransferState();

                _response.AdjustState(false);

                _response.Request.AdjustState(false);
            }
            else
            {
                _response.Reload();
                _response.AdjustTransferState();

                _response.AdjustState(false);

                _response.Request.AdjustState(false);
            }

            Exception exc = e.Result as Exception;

            // сбрасываем данные о нарушении соединения
            MainForm.Global.ServerManager.UpdateConnectionState(exc);

            // A failure marks the run cancelled, so Execute returns false in auto-close mode, and
            // the error is also shown to the user.
            if (exc != null)
            {
                _isCanceled = true;
                MsgBox.ShowErrorBox(this, "Ошибка при отправке файла на сервер.", exc);
            }

            UpdateControls(_response, _isRequest);
            Uow.CommitTransaction();
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// Static, so it is shared by every instance of this form and read by Execute after the
        /// form's run ends.
        /// </summary>
        private static bool _isCanceled;

        /// <summary>
        /// Defaults to true, so response wording is used unless _LoadData finds a non-request.
        /// </summary>
        private bool _isRequest = true;

        private Response _response;

        private System.ComponentModel.IContainer components;

        #endregion Fields

        #region Constructors

        public UploadResponseForm()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Form Designer generated code

        /// <summary>
        /// Releases designer components along with the base form's resources when disposing
        /// explicitly.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblRequestName
            // 
            this.m_lblRequestName.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblRequestName.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            // 
            // m_edtRequestName
            // 
            this.m_edtRequestName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtRequestName.Properties.Appearance.Options.UseFont = true;
            // 
            // m_lblComments
            // 
            this.m_lblComments.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblComments.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            // 
            // m_edtComments
            // 
            this.m_edtComments.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtComments.Properties.Appearance.Options.UseFont = true;
            // 
            // m_lblProgress
            // 
            this.m_lblProgress.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            // 
            // m_progressBar
            // 
            this.m_progressBar.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_backgroundWorker
            // 
            this.m_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.m_backgroundWorker_DoWork);
            this.m_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.m_backgroundWorker_RunWorkerCompleted);
            this.m_backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.m_backgroundWorker_ProgressChanged);
            // 
            // UploadResponseForm
            // 
            this.ClientSize = new System.Drawing.Size(552, 159);
            this.Name = "UploadResponseForm";
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Form Designer generated code
    }
}
