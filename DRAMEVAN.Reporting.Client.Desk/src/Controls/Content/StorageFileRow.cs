/*
 * Shows one storage file as a row with its name, size, icon, state and creation time, and, when
 * the row is checked, the open, sign and delete buttons. Init stores the file and view-only flag
 * and then calls UpdateFileData, which draws the text and sets which buttons are enabled from the
 * checked state and the file's State code. Signing signs and compresses the content, puts it in
 * the transfer store, fills the version's upload fields and moves State from "ADDD" to "SIGN".
 * Deleting raises FileDeleted so the owner can remove the row.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Строка файла хранилища: имя, размер, автор и состояние файла; в выбранной строке - кнопки
    /// открытия, подписания и удаления файла.
    /// </summary>
    public class StorageFileRow : BaseFileRow, IXtraResizableControl
    {
        /// <summary>
        /// Null until Init, and every data member and button handler reads it, so Init must come
        /// before any of them.
        /// </summary>
        private StorageFile _file;
        /// <summary>
        /// Turns off only the sign and delete buttons; opening is still allowed.
        /// </summary>
        private bool _viewOnly;

        private IContainer components;
        private XtraGlassButton m_btnOpen;
        private XtraGlassButton m_btnSign;
        private XtraGlassButton m_btnDelete;

        public StorageFileRow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Инициализация данными.
        /// </summary>
        /// <param name="file">Файл хранилища; не может быть null.</param>
        /// <param name="viewOnly">Только просмотр: подписывать и удалять нельзя.</param>
        internal void Init(StorageFile file, bool viewOnly)
        {
            // A null file throws ArgumentException before any field is set, so the row keeps its
            // previous data.
            if (file == null)
                throw new ArgumentException("Не переданы данные файла хранилища.");

            _file = file;
            _viewOnly = viewOnly;

            // Draws the row right away, so the controls from InitializeComponent must already
            // exist.
            UpdateFileData();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Colours are set only at run time, so in the designer the buttons keep their designer
            // colours.
            if (!this.DesignMode)
            {
                m_btnOpen.BackColor = PageHelper.DefaultButtonBackColor;
                m_btnSign.BackColor = Color.DarkOrange;
                m_btnDelete.BackColor = Color.DarkRed;
            }
        }

        #region Данные

        /// <summary>
        /// Файл еще не отправлен на сервер: новый или подписанный.
        /// </summary>
        private bool _IsLocalFile
        {
            // Used both to enable the delete button and to guard the delete handler.
            get { return _file.State == "ADDD" || _file.State == "SIGN"; }
        }

        /// <summary>
        /// Обновить отображение данных файла и кнопок.
        /// </summary>
        internal void UpdateFileData()
        {
            _ShowFileData();
            UpdateButtonsState();
        }

        private void _ShowFileData()
        {
            string fileName = _file.FileName ?? string.Empty;
            // With a dot, the leading dot is stripped from the extension, so "report.xlsx" gives
            // "xlsx"; a null, empty or dotless name falls back to "dat".
            string ext = fileName.Contains(".") ? Path.GetExtension(fileName).Remove(0, 1) : "dat";

            m_edtFile.Text = "<b>" + fileName + "</b> (" + _file.DisplayFileLength + ")";
            m_edtFile.Properties.PictureChecked = m_edtFile.Properties.PictureUnchecked = FileIcon.GetIconByExtension(ext, FileIconSize.Size16);
            // The time is shown to the minute in day.month.year order.
            m_lblState.Text = "<b>" + _file.DisplayFileState + "</b> " + _file.CreationTime.ToString("dd.MM.yyyy HH:mm");
            m_edtFile.SuperTip = _CreateSuperTip(fileName, ext,
                "Автор: " + _file.DisplayCreatorName + "\r\nСервер: " + _file.ServerName +
                (string.IsNullOrEmpty(_file.Comment) ? string.Empty : "\r\n" + _file.Comment));
        }

        /// <summary>
        /// The buttons work only in the checked row. For example, a file in "SIGN" state that is
        /// not view-only and has a version gets open and delete but not sign, because signing needs
        /// "ADDD".
        /// </summary>
        protected override void UpdateButtonsState()
        {
            if (m_edtFile.Checked)
            {
                m_btnOpen.Enabled = _file.FileVersion != null;
                m_btnSign.Enabled = !_viewOnly && _file.FileVersion != null && _file.State == "ADDD";
                m_btnDelete.Enabled = !_viewOnly && _file.FileVersion != null && _IsLocalFile;
            }
            else
            {
                m_btnOpen.Enabled = m_btnSign.Enabled = m_btnDelete.Enabled = false;
            }
        }

        #endregion

        #region Открытие файла

        /// <summary>
        /// Открывает файл; файл, которого нет на клиенте, открывается по ссылке хранилища.
        /// </summary>
        private void m_btnOpen_Click(object sender, EventArgs e)
        {
            var fileVersion = _file.FileVersion;
            if (fileVersion == null)
                return;

            try
            {
                // If the persistent store has no content for this version, the file is opened
                // through its storage link by the shell. Otherwise a local copy is saved and
                // opened.
                if (MainForm.Global.FileStoreRepository.PersistentFileStore.GetContent(fileVersion.Guid) == null)
                    Process.Start(Helper.GetStorageFileLink(_file));
                else
                    PageHelper.SaveAndOpenFile(ParentForm, fileVersion);
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при открытии файла.", ex);
            }
        }

        #endregion

        #region Подписание файла

        /// <summary>
        /// Подписывает новый файл и готовит его к отправке в хранилище: сжатое содержимое кладется в
        /// хранилище передачи, файл переходит в состояние SIGN.
        /// </summary>
        private void m_btnSign_Click(object sender, EventArgs e)
        {
            var fv = _file.FileVersion;
            // Signing needs "ADDD" on both the file and its version's RecentState, which is
            // stricter than the button's enable rule.
            if (fv == null || _file.State != "ADDD" || fv.RecentState != "ADDD")
                return;

            var server = MainForm.GetServer(_file.ServerGuid);
            // If the certificate check fails, the method returns with no state change and no
            // refresh.
            if (!CryptoHelper.CheckCertificate(ParentForm, true, server.ClientCertificateCredentials, server.SysTime))
                return;

            try
            {
                // Each exit path below resets the cursor: missing content, success, and the catch
                // block.
                Cursor.Current = Cursors.WaitCursor;

                var content = MainForm.Global.FileStoreRepository.PersistentFileStore.GetContent(fv.Guid);
                if (content == null)
                {
                    Cursor.Current = Cursors.Default;
                    MsgBox.ShowErrorBox(ParentForm, "Содержимое файла отсутствует.");
                    // This return skips the notification and refresh at the end, so the row stays
                    // as it was.
                    return;
                }

                // On servers that allow signing without a certificate, the signature is an empty
                // array and no certificate is read.
                var signature = server.CanSignWithoutCert ? new byte[0] : CryptoHelper.SignContent(content, server.ClientCertificateCredentials);
                var compressed = Compression.CompressData(content);
                MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(fv.Transfer.Guid, compressed);

                fv.Signature = signature;
                fv.Transfer.PartSize = AppSettings.Global.Common.FileUploadPartSize;
                // This is ceiling division. For 2,500,000 compressed bytes with a part size of
                // 1,048,576, the result is 2 + 1 = 3 parts; for exactly 2,097,152 bytes it is 2. A
                // part size of 0 throws DivideByZeroException, which the catch below reports.
                fv.Transfer.TotalPartsCount = compressed.Length / fv.Transfer.PartSize + (compressed.Length % fv.Transfer.PartSize > 0 ? 1 : 0);
                // Upload progress restarts from zero with an empty ticket, and the hash is taken
                // over the compressed bytes that will be sent.
                fv.Transfer.DonePartsCount = 0;
                fv.Transfer.Ticket = string.Empty;
                fv.Transfer.Hash = Hashing.GetHash(compressed);

                // State changes only after every step above succeeds; an exception before this
                // line leaves State at "ADDD".
                _file.State = "SIGN";

                Cursor.Current = Cursors.Default;

                // With no certificate, the message without a subject is shown.
                var certificate = server.CanSignWithoutCert ? null : CryptoHelper.GetLocalCertificate(server.ClientCertificateCredentials);
                MsgBox.ShowInfoBox(ParentForm, certificate == null
                    ? string.Format(Resources.SignDoneMessageNoCert, fv.FileName)
                    : string.Format(Resources.SignDoneMessage, fv.FileName, certificate.Subject));
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при подписании файла.", ex);
            }

            // Runs after success and after a caught error, so the owner is notified and the row is
            // redrawn either way.
            _OnFileStateChanged();
            UpdateFileData();
        }

        #endregion

        #region Удаление файла

        /// <summary>
        /// Данные события удаления файла хранилища.
        /// </summary>
        public class FileDeletedEventArgs : EventArgs
        {
            /// <summary>
            /// The file that was deleted, so the owner can find and remove its row.
            /// </summary>
            public readonly StorageFile StorageFile;

            public FileDeletedEventArgs(StorageFile storageFile)
            {
                StorageFile = storageFile;
            }
        }

        public delegate void FileDeletedEventHandler(object sender, FileDeletedEventArgs e);

        /// <summary>
        /// Возникает при удалении файла (строку нужно убрать из списка).
        /// </summary>
        public event FileDeletedEventHandler FileDeleted;

        /// <summary>
        /// Удаляет файл, который еще не отправлен в хранилище.
        /// </summary>
        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            // Only files that have a version and are still "ADDD" or "SIGN" can be deleted.
            if (_file.FileVersion == null || !_IsLocalFile)
                return;

            try
            {
                // Answering No returns without deleting and without raising the event.
                if (!MsgBox.ShowYesNoConfirmBox(ParentForm, "Удалить файл \"" + _file.FileName + "\"?"))
                    return;

                // If Delete throws, the event is not raised and the row stays in the list.
                _file.Delete();
                FileDeleted?.Invoke(this, new FileDeletedEventArgs(_file));
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при удалении файла.", ex);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three buttons share the second line at y = 30, 116 px wide and 120 px apart (424,
        /// 544, 664), and are anchored right. Each SetChildIndex(…, 0) call brings its control to
        /// the front, so the delete button, placed last, ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btnOpen = new XtraGlassButton();
            this.m_btnSign = new XtraGlassButton();
            this.m_btnDelete = new XtraGlassButton();
            ((ISupportInitialize)(this.m_edtFile.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_edtFile
            // 
            this.m_edtFile.Size = new Size(418, 26);
            // 
            // m_lblState
            // 
            this.m_lblState.Location = new Point(424, 1);
            this.m_lblState.Size = new Size(360, 26);
            // 
            // m_btnOpen
            // 
            this.m_btnOpen.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_btnOpen.Cursor = Cursors.Hand;
            this.m_btnOpen.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnOpen.Image = Resources.symbol_document_20_75;
            this.m_btnOpen.ImageAlign = ContentAlignment.MiddleLeft;
            this.m_btnOpen.ImageAlignToText = ImageAlignToText.None;
            this.m_btnOpen.Location = new Point(424, 30);
            this.m_btnOpen.Name = "m_btnOpen";
            this.m_btnOpen.Padding = new Padding(0, 0, 0, 1);
            this.m_btnOpen.Size = new Size(116, 26);
            this.m_btnOpen.TabIndex = 21;
            this.m_btnOpen.TabStop = false;
            this.m_btnOpen.Text = "   Открыть...";
            this.m_btnOpen.Click += new EventHandler(this.m_btnOpen_Click);
            // 
            // m_btnSign
            // 
            this.m_btnSign.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_btnSign.Cursor = Cursors.Hand;
            this.m_btnSign.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnSign.Image = Resources.symbol_key_24_75;
            this.m_btnSign.ImageAlign = ContentAlignment.MiddleLeft;
            this.m_btnSign.ImageAlignToText = ImageAlignToText.None;
            this.m_btnSign.Location = new Point(544, 30);
            this.m_btnSign.Name = "m_btnSign";
            this.m_btnSign.Padding = new Padding(0, 0, 0, 1);
            this.m_btnSign.Size = new Size(116, 26);
            this.m_btnSign.TabIndex = 22;
            this.m_btnSign.TabStop = false;
            this.m_btnSign.Text = "    Подписать";
            this.m_btnSign.Click += new EventHandler(this.m_btnSign_Click);
            // 
            // m_btnDelete
            // 
            this.m_btnDelete.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_btnDelete.Cursor = Cursors.Hand;
            this.m_btnDelete.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnDelete.Image = Resources.symbol_cancel_20_75;
            this.m_btnDelete.ImageAlign = ContentAlignment.MiddleLeft;
            this.m_btnDelete.ImageAlignToText = ImageAlignToText.None;
            this.m_btnDelete.Location = new Point(664, 30);
            this.m_btnDelete.Name = "m_btnDelete";
            this.m_btnDelete.Padding = new Padding(0, 0, 0, 1);
            this.m_btnDelete.Size = new Size(116, 26);
            this.m_btnDelete.TabIndex = 23;
            this.m_btnDelete.TabStop = false;
            this.m_btnDelete.Text = "   Удалить...";
            this.m_btnDelete.Click += new EventHandler(this.m_btnDelete_Click);
            // 
            // StorageFileRow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnSign);
            this.Controls.Add(this.m_btnOpen);
            this.Name = "StorageFileRow";
            this.Controls.SetChildIndex(this.m_lblBackground, 0);
            this.Controls.SetChildIndex(this.m_edtFile, 0);
            this.Controls.SetChildIndex(this.m_lblState, 0);
            this.Controls.SetChildIndex(this.m_btnOpen, 0);
            this.Controls.SetChildIndex(this.m_btnSign, 0);
            this.Controls.SetChildIndex(this.m_btnDelete, 0);
            ((ISupportInitialize)(this.m_edtFile.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
