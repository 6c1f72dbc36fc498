/*
 * Shows a modal dialog that downloads one file version from a server, part by part, on a
 * background worker, then unpacks it into local file stores. Execute builds the form and _LoadData
 * fills the read-only fields and the progress bar. The OK button either starts the worker or, once
 * the transfer state is "DONE", closes the dialog with OK. The worker gets or reuses a transfer
 * ticket, appends parts to the transfer store, asks EndFileDownload for a signature, then
 * decompresses the file and checks its hash. The FileVersion's Transfer record is shared state:
 * the worker thread changes it, and _UpdateControls reads it on the UI thread after each run.
 */
#region USING...
using System;
using System.ComponentModel;
using System.Windows.Forms;

using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Proxy;
using CommonService = DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Reporting.Client.API.Misc;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
#endregion

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
   /// <summary>
   /// Форма представления получения файла с сервера.
   /// </summary>
   internal class DownloadFileForm : XtraForm
   {
      /// <summary>
      /// The file being fetched. Its Transfer fields (State, DonePartsCount, TotalPartsCount,
      /// Ticket, Hash, PartSize) keep progress, so a later run can resume where this one stopped.
      /// </summary>
      private FileVersion _fv;
      /// <summary>
      /// Server id passed to every ServerManager call.
      /// </summary>
      private string _serverId;

      private System.ComponentModel.IContainer components = null;
      private LabelControl labelControl1;
      private TextEdit m_edtFileName;
      private LabelControl labelControl2;
      private TextEdit m_edtDescription;
      private ProgressBarControl m_progressBar;
      private LabelControl m_lblProgress;
      private XtraGlassButton m_btnCancel;
      private XtraGlassButton m_btnOK;
      /// <summary>
      /// Runs DoWork off the UI thread. Its IsBusy and CancellationPending flags decide how the
      /// buttons look.
      /// </summary>
      private System.ComponentModel.BackgroundWorker m_backgroundWorker;

      /// <summary>
      /// Конструктор формы.
      /// </summary>
      public DownloadFileForm()
      {
         InitializeComponent();
      }

      #region [Public] Methods: Static

      /// <summary>
      /// Выполняет обработку интерфейса.
      /// </summary>
      /// <param name="owner">Владелец-форма, модально которой должна быть эта форма.</param>
      /// <param name="fv">Получаемый файл.</param>
      /// <returns>OK</returns>
      public static bool Execute(IWin32Window owner, FileVersion fv, string serverId)
      {
         // The wait cursor covers building and loading the form. ShowDialog then blocks until the
         // form closes.
         Cursor.Current = Cursors.WaitCursor;
         try
         {
            using (var dlg = new DownloadFileForm())
            {
               dlg._LoadData(fv, serverId);
               // True only when m_btnOK_Click closed the form, which it does only after the
               // transfer reached "DONE".
               return dlg.ShowDialog(owner) == DialogResult.OK;
            }
         }
         catch (Exception exc)
         {
            // Any error from loading or showing the form is logged and shown, and the method falls
            // through to return false.
            ApplicationLogger.Error(Errors.FormatError(exc));
            MsgBox.ShowErrorBox(owner, "Ошибка при открытии формы получения файла с сервера.", exc);
         }

         return false;
      }

      /// <summary>
      /// Загружает данные.
      /// </summary>
      private void _LoadData(FileVersion fv, string serverId)
      {
         // A null file raises ArgumentException here, which Execute catches and reports.
         if (fv == null)
            throw new ArgumentException("Не передан файл.");

         _fv = fv;
         _serverId = serverId;

         m_edtFileName.Text = _fv.FileName + ", " + _fv.FileLengthName;

         // A main file shows its template name, any other file shows its type name, and the
         // description stays empty when there is no template file.
         if (_fv.TemplateFile != null)
            m_edtDescription.Text = _fv.TemplateFile.IsMainFile ? _fv.TemplateFile.Template.Name : _fv.TemplateFile.FileTypeName;

         EditorHelpers.EnableEditControl(false, m_edtFileName, m_edtDescription);

         _UpdateControls();

         // Example: 3 of 8 parts done gives 3*100/8 = 37 by integer division. The zero check
         // avoids dividing by zero before any ticket exists.
         m_progressBar.Position = _fv.Transfer.TotalPartsCount > 0 ? _fv.Transfer.DonePartsCount * 100 / _fv.Transfer.TotalPartsCount : 0;
      }

      private void _UpdateControls()
      {
         // A busy worker is checked first, so the cancel branch applies only when the worker is
         // idle but cancellation is still flagged.
         if (m_backgroundWorker.IsBusy)
         {
            m_lblProgress.Text = "Получение файла...";
            m_btnOK.Enabled = false;
            m_btnCancel.Text = "   Отменить";
            m_btnCancel.BackColor = System.Drawing.Color.DarkRed;
         }
         else if (m_backgroundWorker.CancellationPending)
         {
            m_lblProgress.Text = "Отмена получения файла...";
            m_btnCancel.Enabled = m_btnOK.Enabled = false;
         }
         else
         {
            // States are four-letter codes compared as literal strings.
            if (_fv.Transfer.State == "DONE")
            {
               m_lblProgress.Text = "Файл получен.";
               m_btnOK.Text = "   Сохранить...";
               m_btnOK.Image = Properties.Resources.symbol_document_20_75;
               m_btnOK.Enabled = true;
               m_btnCancel.Text = "   Закрыть";
               m_btnCancel.BackColor = PageHelper.DefaultButtonBackColor;
            }
            else
            {
               // FAIL with no parts counts as not received, while FAIL with some parts counts as
               // partial. That matches DoWork, which resumes from the stored parts.
               if ((_fv.Transfer.State == "NONE") || ((_fv.Transfer.State == "FAIL") && (_fv.Transfer.DonePartsCount == 0)))
               {
                  m_lblProgress.Text = "Файл не получен.";
                  m_btnOK.Text = "   Получить";
               }
               else if ((_fv.Transfer.State == "INPR") || ((_fv.Transfer.State == "FAIL") && (_fv.Transfer.DonePartsCount > 0)))
               {
                  m_lblProgress.Text = "Файл получен не полностью.";
                  m_btnOK.Text = "   Получить";
               }
               else if (_fv.Transfer.State == "CRPT")
               {
                  // A corrupt file makes DoWork discard its parts and fetch the file again under a
                  // new ticket.
                  m_lblProgress.Text = "Файл повреждён.";
                  m_btnOK.Text = "   Получить снова";
               }
               m_btnOK.Image = Properties.Resources.symbol_download_20_75;
               m_btnCancel.Text = "   Закрыть";
               m_btnCancel.BackColor = PageHelper.DefaultButtonBackColor;
               m_btnOK.Enabled = true;
            }
         }
      }

      private void m_btnOK_Click(object sender, EventArgs e)
      {
         // After "DONE" the button reads "Save..." and just closes the dialog with OK.
         if (_fv.Transfer.State == "DONE")
         {
            DialogResult = DialogResult.OK;
            Close();
         }
         else
         {
            // Otherwise starts or resumes the download, and switches the buttons to the busy look
            // at once, without waiting for progress.
            _StartDownload();
            _UpdateControls();
         }
      }

      private void m_btnCancel_Click(object sender, EventArgs e)
      {
         if (m_backgroundWorker.IsBusy)
         {
            if (MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить получение данного файла?", false))
            {
               // Cancellation is cooperative: DoWork checks CancellationPending after each part
               // and returns.
               _StopDownload();
               _UpdateControls();
            }
         }
         else
         {
            // When idle, this button closes the dialog, and Execute returns false.
            DialogResult = DialogResult.Cancel;
            Close();
         }
      }

      private void _StartDownload()
      {
         // The guard avoids the InvalidOperationException that RunWorkerAsync throws while the
         // worker is running.
         if (!m_backgroundWorker.IsBusy)
            m_backgroundWorker.RunWorkerAsync();
      }

      private void _StopDownload()
      {
         if (m_backgroundWorker.IsBusy)
            m_backgroundWorker.CancelAsync();
      }

      protected override void OnClosing(CancelEventArgs e)
      {
         // Closing handlers run first, and a cancel they set is respected below.
         base.OnClosing(e);
         if (!e.Cancel)
         {
            if (m_backgroundWorker.CancellationPending)
            {
               // Если уже идёт отмена загрузки, то переспрашивать ещё раз бессмысленно!
               e.Cancel = true;
            }
            else
            {
               // Closing with OK skips the prompt, since OK is only set while the worker is idle.
               if ((DialogResult != DialogResult.OK) && m_backgroundWorker.IsBusy)
               {
                  if (!MsgBox.ShowYesNoConfirmBox(ParentForm, "Отменить получение данного файла?", false))
                  {
                     e.Cancel = true;
                     return; // нет
                  }

                  // да!

                  _StopDownload();

                  // IsBusy clears only after completion is marshalled back to this UI thread, so
                  // without DoEvents this loop would never end.
                  while (m_backgroundWorker.IsBusy)
                  {
                     Application.DoEvents();
                  }

                  _UpdateControls();

                  // Lets the form close once the worker has stopped.
                  e.Cancel = false;
               }
            }
         }
      }
      #endregion

      #region [Private] Methods.Events: m_backgroundWorker

      private void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
      {
         try
         {
            CommonService.Ticket ticket;
            // Allows one new session when a request on the saved ticket fails. It becomes false
            // once this run has made a fresh ticket.
            bool tryToRefreshTicket = true;

            // A corrupt file restarts from zero, and a missing saved ticket needs a new session.
            // Otherwise the saved GUID string is turned back into a ticket to resume.
            if ((_fv.Transfer.State == "CRPT") || Utils.IsEmpty(_fv.Transfer.Ticket))
            {
               if (_fv.Transfer.State == "CRPT")
                  _fv.Transfer.DonePartsCount = 0;

               ticket = _InitTransferTicket();
               tryToRefreshTicket = false;
            }
            else
               ticket = new CommonService.Ticket { TicketId = new Guid(_fv.Transfer.Ticket)};
            
            // Both arguments are passed by ref, so a ticket renewed inside is the one
            // EndFileDownload uses below, and the retry allowance is shared.
            _DownloadContent(ref ticket, ref tryToRefreshTicket);

            // Returning here skips the state update at the end, so State keeps the value it had
            // before this run.
            if (m_backgroundWorker.CancellationPending) // если отменили получение файла
               return;

            // The signature is requested only when every part is stored locally. Otherwise the run
            // ends in "INPR".
            if (_fv.Transfer.DonePartsCount == _fv.Transfer.TotalPartsCount)
            {
               // всё получено

               string serverId = _serverId;
               byte[] signature;
               // On failure with a retry still allowed, a new ticket is made. _InitTransferTicket
               // resets DonePartsCount to 0, so the whole file is fetched again before the second
               // EndFileDownload.
               if (!MainForm.Global.ServerManager.EndFileDownload(serverId, ticket, out signature))
               {
                  if (!tryToRefreshTicket)
                     throw new Exception("Ошибка при попытке получения подписи файла.");


                  ticket = _InitTransferTicket();
                  tryToRefreshTicket = false;

                  if (_fv.Transfer.DonePartsCount == 0)
                     _DownloadContent(ref ticket, ref tryToRefreshTicket);

                  if (m_backgroundWorker.CancellationPending) // если отменили получение файла
                     return;


                  if (!MainForm.Global.ServerManager.EndFileDownload(serverId, ticket, out signature))
                     throw new Exception("Ошибка при попытке получения подписи файла.");
               }

               _fv.Signature = signature;
            }
         }
         catch (Exception exc)
         {
            // Errors are put into e.Result instead of being rethrown, so RunWorkerCompleted finds
            // them in Result and e.Error stays null.
            _fv.Transfer.State = "FAIL";
            e.Result = exc;
            return;
         }

         // Decompression runs only with all parts and a signature present. Anything else leaves
         // the transfer "INPR" for a later resume.
         if ((_fv.Transfer.DonePartsCount == _fv.Transfer.TotalPartsCount) && _fv.Signature != null)
         {
            // всё получено

            try
            {
               _DecryptTransferContent();
            }
            catch (Exception exc)
            {
               // An unpack or hash failure marks the file "CRPT", so the next run discards the
               // parts and starts over.
               _fv.Transfer.State = "CRPT";
               e.Result = exc;
            }
         }
         else
         {
            _fv.Transfer.State = "INPR";
         }
      }

      private void _DownloadContent(ref CommonService.Ticket ticket, ref bool tryToRefreshTicket)
      {
         // Nothing to fetch when the counts are equal, which includes 0 of 0.
         if (_fv.Transfer.DonePartsCount == _fv.Transfer.TotalPartsCount)
            return;

         using (var stream = new System.IO.MemoryStream())
         {
            // To resume, the stream starts with the bytes saved by an earlier run, and new parts
            // are appended after them.
            if (_fv.Transfer.DonePartsCount > 0)
            {
               // Уже что-то получено, поэтому продолжить получение файла.

               var pcont = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(_fv.Transfer.Guid);
               stream.Write(pcont, 0, pcont.Length);
            }

            try
            {
               // Постоянно получать части файла в цикле до тех пор, пока не получим весь файл целиком, либо не установят признак отмены загрузки файла.

               while (_fv.Transfer.DonePartsCount < _fv.Transfer.TotalPartsCount)
               {
                  // Получить часть файла с сервера.

                  byte[] partData;
                  string serverId = _serverId;
                  // The requested part index is DonePartsCount, counting from zero.
                  if (!MainForm.Global.ServerManager.DownloadFilePart(serverId, ticket, _fv.Transfer.DonePartsCount, out partData))
                  {
                     if (!tryToRefreshTicket)
                        throw new Exception("Ошибка при попытке получения части файла.");


                     // Если первый запрос к серверу вернул ошибку, попытаться пересоздать прерванный сеанс загрузки.

                     if (m_backgroundWorker.CancellationPending) // если отменили получение файла
                        return;


                     // A new session resets DonePartsCount to 0, so the loop asks again from part
                     // 0 and the stream is emptied to match.
                     ticket = _InitTransferTicket();

                     if (_fv.Transfer.DonePartsCount == 0)
                        stream.SetLength(0); // начать получение с начала, потому как сеанс был пересоздан

                     if (m_backgroundWorker.CancellationPending) // если отменили получение файла
                        return;

                     tryToRefreshTicket = false;
                  }
                  else
                  {
                     stream.Write(partData, 0, partData.Length);
                     // Example: with 8 parts in total, storing part index 2 makes the count 3 and
                     // reports 37 percent.
                     _fv.Transfer.DonePartsCount += 1;

                     m_backgroundWorker.ReportProgress(_fv.Transfer.DonePartsCount * 100 / _fv.Transfer.TotalPartsCount, string.Empty);

                     if (m_backgroundWorker.CancellationPending) // если отменили получение файла
                        return;
                  }
               }
            }
            finally
            {
               // Runs even on cancel or error, so every received part is saved and the next run
               // resumes from DonePartsCount. An empty stream is not written.
               if (stream.Length > 0)
                  MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(_fv.Transfer.Guid, stream.ToArray());
            }
         }
      }

      private CommonService.Ticket _InitTransferTicket()
      {
         // A zero part size takes the configured default. The size from the server's reply then
         // replaces it.
         if (_fv.Transfer.PartSize == 0)
            _fv.Transfer.PartSize = DRAMEVAN.Reporting.Client.API.Misc.AppSettings.Global.Common.FileDownloadPartSize;


         string serverId = _serverId;
         var ticket = MainForm.Global.ServerManager.StartFileDownload(serverId, _fv.Guid, _fv.Transfer.PartSize);

         // The ticket id is stored as a "D"-format GUID string, which DoWork parses with new Guid
         // to resume. The hash kept here is what _DecryptTransferContent checks against.
         _fv.Transfer.Ticket = ticket.TicketId.ToString("D");
         _fv.Transfer.DonePartsCount = 0;
         _fv.Transfer.Hash = ticket.FileHash;
         _fv.Transfer.PartSize = ticket.PartSize;
         if (_fv.Transfer.PartSize <= 0)
            throw new Exception("Сервер вернул недопустимый размер блока файла.");


         _fv.Transfer.TotalPartsCount = ticket.PartsCount;
         if (_fv.Transfer.PartSize <= 0)
            throw new Exception("Сервер вернул недопустимое количество блоков файла.");


         return ticket;
      }

      private void _DecryptTransferContent()
      {
         byte[] transferContent;
         try
         {
            // Reads the full compressed transfer bytes, decompresses them, and stores the result
            // under the file's own Guid in the persistent store. Any failure is wrapped in a new
            // exception.
            transferContent = MainForm.Global.FileStoreRepository.TranferFileStore.GetContent(_fv.Transfer.Guid);
            var content = Compression.DecompressData(transferContent);
            MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(_fv.Transfer.Guid, transferContent);
            MainForm.Global.FileStoreRepository.PersistentFileStore.SetContent(_fv.Guid, content);
         }
         catch (Exception exc)
         {
            throw new Exception("Ошибка при проверке подписи полученного файла.", exc);
         }


         // 2. Проверить хэш-сумму файла.

         if (transferContent == null)
            throw new NullReferenceException("transferContent");

         // The hash is computed over the transfer bytes as received and compared with the hash the
         // ticket carried.
         if (!Hashing.CompareHashes(Hashing.GetHash(transferContent), _fv.Transfer.Hash))
            throw new Exception("Хэш-код полученного файла не совпадает с ожидаемым.");


         try
         {
            // "DONE" is set only after the hash check passes, and _UpdateControls then offers
            // Save.
            _fv.IsContentLoaded = true;

            _fv.Transfer.State = "DONE"; // файл получен!
         }
         catch (Exception exc)
         {
            throw new Exception("Ошибка при распаковке полученного файла.", exc);
         }
      }

      private void m_backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
      {
         // The percentage comes from ReportProgress in _DownloadContent.
         m_progressBar.Position = e.ProgressPercentage;

         // An empty user state keeps the current label. DoWork always passes an empty string, so
         // only the bar moves.
         var lbl = SafeConvert.ToString(e.UserState);
         if (!Utils.IsEmpty(lbl))
            m_lblProgress.Text = lbl;
      }

      private void m_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         // Cancelled is true only if DoWork sets e.Cancel, which this DoWork never does, so
         // cancelled runs also continue below.
         if (e.Cancelled)
            return;

         var exc = e.Result as Exception;

         // Passes the run's error, or null on success, to the server manager.
         MainForm.Global.ServerManager.UpdateConnectionState(exc);

         if (exc != null)
         {
            ApplicationLogger.Error(Errors.FormatError(exc));
            MsgBox.ShowErrorBox(this, "Ошибка при получении файла с сервера.", exc);
         }

         _UpdateControls();
      }

      #endregion

      #region Component Designer generated code

      /// <summary>
      /// Disposes the designer component container, if one was created, before the base form is
      /// disposed.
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
      /// Builds the controls and wires the events. The worker gets progress reporting and
      /// cancellation support, which ReportProgress and CancelAsync require.
      /// </summary>
      private void InitializeComponent()
      {
         labelControl1 = new LabelControl();
         m_edtFileName = new TextEdit();
         labelControl2 = new LabelControl();
         m_edtDescription = new TextEdit();
         m_progressBar = new ProgressBarControl();
         m_lblProgress = new LabelControl();
         m_btnOK = new XtraGlassButton();
         m_btnCancel = new XtraGlassButton();
         m_backgroundWorker = new System.ComponentModel.BackgroundWorker();
         ((System.ComponentModel.ISupportInitialize)(m_edtFileName.Properties)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(m_edtDescription.Properties)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(m_progressBar.Properties)).BeginInit();
         SuspendLayout();
         // 
         // labelControl1
         // 
         labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
         labelControl1.Appearance.Options.UseFont = true;
         labelControl1.Appearance.Options.UseTextOptions = true;
         labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
         labelControl1.AutoSizeMode = LabelAutoSizeMode.None;
         labelControl1.Location = new System.Drawing.Point(12, 12);
         labelControl1.Name = "labelControl1";
         labelControl1.Size = new System.Drawing.Size(63, 22);
         labelControl1.TabIndex = 0;
         labelControl1.Text = "Файл:";
         // 
         // m_edtFileName
         // 
         m_edtFileName.EditValue = "";
         m_edtFileName.Location = new System.Drawing.Point(84, 12);
         m_edtFileName.Name = "m_edtFileName";
         m_edtFileName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
         m_edtFileName.Properties.Appearance.Options.UseFont = true;
         m_edtFileName.Size = new System.Drawing.Size(457, 22);
         m_edtFileName.TabIndex = 2;
         // 
         // labelControl2
         // 
         labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
         labelControl2.Appearance.Options.UseFont = true;
         labelControl2.Appearance.Options.UseTextOptions = true;
         labelControl2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
         labelControl2.AutoSizeMode = LabelAutoSizeMode.None;
         labelControl2.Location = new System.Drawing.Point(12, 40);
         labelControl2.Name = "labelControl2";
         labelControl2.Size = new System.Drawing.Size(63, 22);
         labelControl2.TabIndex = 8;
         labelControl2.Text = "Описание:";
         // 
         // m_edtDescription
         // 
         m_edtDescription.EditValue = "";
         m_edtDescription.Location = new System.Drawing.Point(84, 40);
         m_edtDescription.Name = "m_edtDescription";
         m_edtDescription.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
         m_edtDescription.Properties.Appearance.Options.UseFont = true;
         m_edtDescription.Size = new System.Drawing.Size(457, 22);
         m_edtDescription.TabIndex = 3;
         // 
         // m_progressBar
         // 
         m_progressBar.EditValue = 40;
         m_progressBar.Location = new System.Drawing.Point(12, 92);
         m_progressBar.Name = "m_progressBar";
         m_progressBar.Properties.AllowFocused = false;
         m_progressBar.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
         m_progressBar.Properties.Appearance.Options.UseFont = true;
         m_progressBar.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Solid;
         m_progressBar.Properties.ShowTitle = true;
         m_progressBar.Properties.Step = 1;
         m_progressBar.Size = new System.Drawing.Size(528, 22);
         m_progressBar.TabIndex = 4;
         // 
         // m_lblProgress
         // 
         m_lblProgress.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
         m_lblProgress.Appearance.Options.UseFont = true;
         m_lblProgress.AutoSizeMode = LabelAutoSizeMode.None;
         m_lblProgress.Location = new System.Drawing.Point(12, 68);
         m_lblProgress.Name = "m_lblProgress";
         m_lblProgress.Size = new System.Drawing.Size(528, 22);
         m_lblProgress.TabIndex = 11;
         m_lblProgress.Text = "Получение файла...";
         // 
         // m_btnOK
         // 
         m_btnOK.BackColor = System.Drawing.Color.DarkGreen;
         m_btnOK.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
         m_btnOK.Image = Properties.Resources.symbol_download_20_75;
         m_btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
         m_btnOK.ImageAlignToText = ImageAlignToText.None;
         m_btnOK.Location = new System.Drawing.Point(248, 124);
         m_btnOK.Name = "m_btnOK";
         m_btnOK.Padding = new Padding(0, 0, 0, 1);
         m_btnOK.Size = new System.Drawing.Size(144, 26);
         m_btnOK.TabIndex = 0;
         m_btnOK.Text = "   Получить";
         m_btnOK.Click += new EventHandler(m_btnOK_Click);
         // 
         // m_btnCancel
         // 
         m_btnCancel.BackColor = System.Drawing.Color.DarkRed;
         m_btnCancel.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
         m_btnCancel.Image = Properties.Resources.symbol_cancel_20_75;
         m_btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
         m_btnCancel.ImageAlignToText = ImageAlignToText.None;
         m_btnCancel.Location = new System.Drawing.Point(396, 124);
         m_btnCancel.Name = "m_btnCancel";
         m_btnCancel.Padding = new Padding(0, 0, 0, 1);
         m_btnCancel.Size = new System.Drawing.Size(144, 26);
         m_btnCancel.TabIndex = 1;
         m_btnCancel.Text = "   Закрыть";
         m_btnCancel.Click += new EventHandler(m_btnCancel_Click);
         // 
         // m_backgroundWorker
         // 
         m_backgroundWorker.WorkerReportsProgress = true;
         m_backgroundWorker.WorkerSupportsCancellation = true;
         m_backgroundWorker.DoWork += new DoWorkEventHandler(m_backgroundWorker_DoWork);
         m_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_backgroundWorker_RunWorkerCompleted);
         m_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(m_backgroundWorker_ProgressChanged);
         // 
         // DownloadFileForm
         // 
         AcceptButton = m_btnOK;
         AutoScaleMode = AutoScaleMode.Font;
         ClientSize = new System.Drawing.Size(552, 159);
         Controls.Add(m_btnOK);
         Controls.Add(m_btnCancel);
         Controls.Add(m_progressBar);
         Controls.Add(m_edtDescription);
         Controls.Add(labelControl2);
         Controls.Add(m_edtFileName);
         Controls.Add(labelControl1);
         Controls.Add(m_lblProgress);
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MaximizeBox = false;
         MinimizeBox = false;
         Name = "DownloadFileForm";
         ShowIcon = false;
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterParent;
         Text = "Получение файла";
         ((System.ComponentModel.ISupportInitialize)(m_edtFileName.Properties)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(m_edtDescription.Properties)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(m_progressBar.Properties)).EndInit();
         ResumeLayout(false);
      }

      #endregion
   }
}
