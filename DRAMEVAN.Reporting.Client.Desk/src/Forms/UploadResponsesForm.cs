/*
 * Shows a modal dialog that sends a list of responses, given as GUID strings, to the server one
 * after another on a BackgroundWorker. Execute builds the form and calls _LoadData, which opens a
 * unit of work, shows the first response read-only and starts the worker before the dialog
 * appears. The worker reloads each response through that unit of work, uploads it and its files,
 * adjusts states and commits, reporting progress to the UI thread. _currentResponse and the
 * position counter are shared between the worker and the UI handlers; the cancel button either
 * stops the worker or closes the dialog.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;

#endregion


namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    /// <summary>
    ///    Форма для загрузки ответов на сервер.
    /// </summary>
    internal class UploadResponsesForm : UploadResponseFormBase
    {
        /// <summary>
        /// Set once in _LoadData; the worker indexes it by CurResponsePos.
        /// </summary>
        private List<string> _responsesGuids;
        /// <summary>
        /// The worker thread overwrites this on each iteration and the UI handlers read it to
        /// refresh controls, so after a run it holds the last response loaded.
        /// </summary>
        private Response _currentResponse;
        private object _lock = new object();
        private int _curResponsePos;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Each get and set takes _lock, because the worker thread writes the position while other
        /// code may read it.
        /// </summary>
        private int CurResponsePos
        {
            get { lock (_lock) return _curResponsePos; }
            set { lock (_lock) _curResponsePos = value; }
        }


        /// <summary>
        ///    Показать форму для загрузки указанных ответов на сервер.
        /// </summary>
        /// <returns> true если пользователь нажал OK. </returns>
        public static bool Execute(IWin32Window owner, List<string> responseGuids)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                using (UploadResponsesForm frm = new UploadResponsesForm())
                {
                    frm._LoadData(responseGuids);
                    return frm.ShowDialog(owner) == DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы отправки ответа на сервер.", ex);
            }
            // Reached only when creating, loading or showing the form threw, after the error box
            // has been shown.
            return false;
        }

        public UploadResponsesForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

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
            this.m_lblRequestName.Appearance.Options.UseFont = true;
            this.m_lblRequestName.Appearance.Options.UseTextOptions = true;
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
            this.m_lblComments.Appearance.Options.UseFont = true;
            this.m_lblComments.Appearance.Options.UseTextOptions = true;
            this.m_lblComments.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            // 
            // m_edtComments
            // 
            this.m_edtComments.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtComments.Properties.Appearance.Options.UseFont = true;
            // 
            // m_progressBar
            // 
            this.m_progressBar.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            // 
            // m_lblProgress
            // 
            this.m_lblProgress.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblProgress.Appearance.Options.UseFont = true;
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
            // UploadResponsesForm
            // 
            this.ClientSize = new System.Drawing.Size(552, 159);
            this.Name = "UploadResponsesForm";
            this.Text = "Отправка ответов";
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBar.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /*---------------work------------*/

        #region Load/Cancel

        private void _LoadData(List<string> responseGuids)
        {
            // The worker thread later uses this same unit of work and disconnects it when it ends.
            Uow = MainForm.Global.DataAccess.CreateUnitOfWork();

            if (responseGuids.Count == 0)
            {
                throw new ArgumentException("Не передано ни одного ответа.");
            }
            _responsesGuids = responseGuids;
            // Only the first GUID is loaded here, to fill the name and comments fields; the worker
            // reloads every response itself, starting again from index 0.
            _currentResponse = MainForm.Global.DataAccess.LoadObject<Response>(Uow, _responsesGuids[0]);

            m_edtRequestName.Text = _currentResponse.Request.Name;
            m_edtComments.Text = _currentResponse.Comments;
            EditorHelpers.EnableEditControl(false, m_edtRequestName, m_edtComments);

            CalcTotals(_currentResponse);
            UpdateControls(_currentResponse, _currentResponse.Request.IsRequest);
            m_progressBar.Position = GetCurrentProgress();

            // Uploading starts during loading, so the worker is already running when ShowDialog is
            // called.
            _BeginStartUpload();
        }

        private void _BeginStartUpload()
        {
            // CurResponsePos is still 0 here, so only the first response's transfer state is
            // checked; if it is "DONE", nothing starts and the dialog just shows its state.
            if (CurResponsePos < _responsesGuids.Count && _currentResponse.TransferState != "DONE")
            {
                _StartUpload();
                UpdateControls(_currentResponse, _currentResponse.Request.IsRequest);
            }
        }

        private void _StartUpload()
        {
            // Calling RunWorkerAsync while the worker is busy would throw
            // InvalidOperationException.
            if (m_backgroundWorker.IsBusy)
                return;

            m_backgroundWorker.RunWorkerAsync();
        }

        private void _StopUpload()
        {
            if (m_backgroundWorker.IsBusy)
            {
                // CancelAsync only sets CancellationPending; the worker stops at its next check,
                // after the current response or file upload finishes.
                m_backgroundWorker.CancelAsync();
            }
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            if (m_backgroundWorker.IsBusy)
            {
                if (MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить отправку данного файла?", false))
                {
                    _StopUpload();
                    UpdateControls(_currentResponse, _currentResponse.Request.IsRequest);
                }
            }
            else
            {
                // With no work running, the button closes the dialog with Cancel, so Execute
                // returns false.
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        #endregion

        #region Background Worker

        private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Starting from 0 means every run walks the whole list, including responses
                // committed in an earlier run.
                CurResponsePos = 0;
                while (true)
                {
                    Response response = _currentResponse = MainForm.Global.DataAccess.LoadObject<Response>(Uow, _responsesGuids[CurResponsePos]);
                    CalcTotals(response);

                    m_backgroundWorker.ReportProgress(
                      GetCurrentProgress(),
                      "Отправка " + (response.Request.IsRequest ? "ответа..." : "заявления...")
                    );

                    UploadResponse(response);
                    // Returning here leaves e.Result null, so the completion handler logs no error
                    // and only refreshes controls; the current response's changes are not
                    // committed.
                    if (m_backgroundWorker.CancellationPending)
                        return;

                    foreach (ResponseFile file in response.Files)
                    {
                        UploadFile(response, file);
                        if (m_backgroundWorker.CancellationPending)
                            return;
                    }

                    // States are adjusted and committed per response, so a later failure or
                    // cancellation keeps the responses already finished.
                    response.AdjustTransferState();
                    response.AdjustState(true);
                    response.Request.AdjustState(false);
                    Uow.CommitChanges();

                    // Все заявки загружены.
                    if (CurResponsePos == _responsesGuids.Count - 1)
                        break;

                    // A forced collection runs each time the position reaches a multiple of 5:
                    // with 12 GUIDs, after the responses at indexes 4 and 9 commit.
                    CurResponsePos++;
                    if (CurResponsePos % 5 == 0)
                    {
                        GC.Collect(2, GCCollectionMode.Forced);
                        GC.WaitForPendingFinalizers();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is passed to RunWorkerCompleted through e.Result instead of
                // propagating, and the loop stops at the current response.
                e.Result = ex;
            }
            finally
            {
                if (Uow != null)
                    Uow.Disconnect();
            }
        }

        private void m_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            m_progressBar.Position = e.ProgressPercentage;
            // Only non-empty text replaces the label, so a report without text keeps the previous
            // message.
            string message = SafeConvert.ToString(e.UserState);
            if (!Utils.IsEmpty(message))
                m_lblProgress.Text = message;
        }

        private void m_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
                return;

            Exception ex = e.Result as Exception;
            // The connection state is updated after every run that is not cancelled, with null
            // when it succeeded.
            MainForm.Global.ServerManager.UpdateConnectionState(ex);

            if (ex != null)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(this, "Ошибка при отправке файла на сервер.", ex);
            }
            // Runs after both success and failure, so the controls show the last response the
            // worker loaded.
            UpdateControls(_currentResponse, _currentResponse.Request.IsRequest);
        }
        #endregion

    } //class
}
