/*
 * Shows one file of a request template's local repository as a row, and performs its load, open,
 * sign and delete actions. Init stores the template, request, file and permission, then
 * UpdateFileData redraws the text and sets which buttons work; a null file turns the row into an
 * "add file" row. Loading checks the workbook's "Version" property against the template code,
 * writes the bytes to the persistent file store and resets the file to ADDD. Signing puts
 * compressed bytes in the transfer store, fills the transfer's part data and sets SIGN.
 * Subscribers learn of changes through NewFileAdded, FileDeleted and the base class's state-change
 * notice.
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
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Строка файла репозитория (локального буфера) шаблона запроса: имя, размер и состояние файла; в
    /// выбранной строке - кнопки загрузки, открытия, подписания и удаления. Строка без файла служит для
    /// добавления файла в репозиторий.
    /// </summary>
    public class LocalFileRow : BaseFileRow, IXtraResizableControl
    {
        /// <summary>
        /// Set in Init and never null afterwards; its Session and LocalFiles receive new files.
        /// </summary>
        private Template _template;
        private Request _request;
        /// <summary>
        /// Null means the row adds a file; loading fills it in, after which the row shows that
        /// file.
        /// </summary>
        private LocalFileXLS _file;
        private bool _allowAdd;

        private IContainer components;
        private XtraGlassButton m_btnLoadFile;
        private XtraGlassButton m_btnOpen;
        private XtraGlassButton m_btnSign;
        private XtraGlassButton m_btnDelete;

        public LocalFileRow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Инициализация данными.
        /// </summary>
        /// <param name="template">Шаблон, в репозиторий которого входит файл; не может быть null.</param>
        /// <param name="request">Запрос шаблона.</param>
        /// <param name="file">Файл репозитория; null - строка добавления файла.</param>
        /// <param name="allowAdd">Можно ли загружать файлы.</param>
        internal void Init(Template template, Request request, LocalFileXLS file, bool allowAdd)
        {
            // The check comes before any field is set, so a failing call leaves the row's earlier
            // data as it was.
            if (template == null)
                throw new ArgumentException("Не указан шаблон файла репозитория.");

            _template = template;
            _request = request;
            _file = file;
            _allowAdd = allowAdd;

            UpdateFileData();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The colors are applied only at run time, so the designer keeps its own look.
            if (!this.DesignMode)
            {
                m_btnLoadFile.BackColor = Color.Green;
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
            // Only ADDD and SIGN count as not yet sent; states set by the server, or a null file,
            // make this false.
            get { return _file != null && (_file.State == "ADDD" || _file.State == "SIGN"); }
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
            if (_file == null)
            {
                m_edtFile.Text = @"<b>(Добавить файл в репозиторий)</b>";
                m_lblState.Text = string.Empty;
                m_edtFile.Properties.PictureChecked = m_edtFile.Properties.PictureUnchecked = FileIcon.GetIconByExtension(string.Empty, FileIconSize.Size16);
                m_edtFile.SuperTip = _CreateSuperTip("Добавить файл", string.Empty,
                    "Вы можете добавить в репозиторий заполненный файл шаблона " + _template.Code + ".");
                return;
            }

            // Takes the extension without its dot: "a.b.xlsm" gives "xlsm". A null name or one
            // with no dot falls back to "xls".
            string ext = _file.FileName != null && _file.FileName.Contains(".")
                ? Path.GetExtension(_file.FileName).Remove(0, 1)
                : "xls";
            m_edtFile.Text = "<b>" + _file.FileName + "</b> (" + _file.FileLengthName + ")";
            m_edtFile.Properties.PictureChecked = m_edtFile.Properties.PictureUnchecked = FileIcon.GetIconByExtension(ext, FileIconSize.Size16);
            m_lblState.Text = "<b>" + _GetStateName(_file.State) + "</b> " + _file.FileDate.ToString("dd.MM.yyyy HH:mm");
            m_edtFile.SuperTip = _CreateSuperTip(_file.FileName, ext,
                LocalFileTypes.GetFileTypeName(_file.FileType) +
                (string.IsNullOrEmpty(_file.CreatorName) ? string.Empty : "\r\nАвтор: " + _file.CreatorName) +
                (string.IsNullOrEmpty(_file.Comment) ? string.Empty : "\r\n" + _file.Comment));
        }

        /// <summary>
        /// ADDD, SIGN, DELD and empty codes are named here; other codes go to
        /// ResponseStates.GetState with no organisation name, so APPR reads "Принят". The empty
        /// case has to come first, because GetState would call it "Новый".
        /// </summary>
        private static string _GetStateName(string state)
        {
            switch (state)
            {
                case "ADDD": return "Новый";
                case "SIGN": return "Подписан";
                case "DELD": return "Удален";
                case null:
                case "": return "(не указано)";
                default: return ResponseStates.GetState(state, string.Empty);
            }
        }

        protected override void UpdateButtonsState()
        {
            // Changing needs permission to add and a request that is absent or not in status
            // "CNCL".
            bool canChange = _allowAdd && (_request == null || _request.RequestStatus != "CNCL");

            m_btnLoadFile.Text = _file != null ? @"    Заменить..." : @"    Загрузить...";

            // Buttons work only in the checked row; every other row has all four disabled.
            if (m_edtFile.Checked)
            {
                // Open needs only a file, even when changes are not allowed. For a file in RECV
                // with changes allowed, only Open is enabled. Sign needs ADDD; load and delete
                // need ADDD or SIGN.
                m_btnLoadFile.Enabled = canChange && (_file == null || _IsLocalFile);
                m_btnOpen.Enabled = _file != null;
                m_btnSign.Enabled = canChange && _file != null && _file.State == "ADDD";
                m_btnDelete.Enabled = canChange && _IsLocalFile;
            }
            else
            {
                m_btnLoadFile.Enabled = m_btnOpen.Enabled = m_btnSign.Enabled = m_btnDelete.Enabled = false;
            }
        }

        #endregion

        #region Загрузка файла

        /// <summary>
        /// Загружает файл шаблона в репозиторий (или заменяет еще не отправленный файл). В репозиторий
        /// берутся только файлы этого шаблона: код шаблона - в свойстве "Version" книги.
        /// </summary>
        private void m_btnLoadFile_Click(object sender, EventArgs e)
        {
            try
            {
                // Captured before the dialog because _file is assigned further down.
                bool isNew = _file == null;

                using (var ofd = new OpenFileDialog())
                {
                    ofd.Filter = Resources.Книга_Microsoft_Office_Excel_xls_xlsb_xlsm_Все_файлы;
                    ofd.FilterIndex = 1;
                    ofd.Multiselect = false;
                    ofd.RestoreDirectory = true;
                    ofd.CheckFileExists = true;
                    ofd.CheckPathExists = true;

                    if (ofd.ShowDialog(ParentForm) != DialogResult.OK)
                        return;

                    string fileName = ofd.FileName;
                    // The workbook's "Version" custom property must equal the template code. On a
                    // mismatch a warning is shown and nothing is changed.
                    string code = OfficeHelpers.GetCustomProperty(this, fileName, "Version");
                    if (_template.Code != code)
                    {
                        MsgBox.ShowWarningBox(ParentForm, string.Format(
                            "Код шаблона файла \"{0}\" не соответствует коду шаблона запроса ({1}).\r\n\r\nПожалуйста, загружайте файлы шаблона, которые соответствуют коду шаблона запроса и являются файлами Excel.",
                            Path.GetFileName(fileName), _template.Code));
                        return;
                    }

                    Cursor.Current = Cursors.WaitCursor;

                    if (isNew)
                    {
                        // A new file gets a 36-character "D"-format Guid in the template's
                        // session; that Guid is also its key in the persistent store.
                        _file = new LocalFileXLS(_template.Session)
                        {
                            Guid = Guid.NewGuid().ToString("D"),
                            FileType = LocalFileTypes.MainExcel,
                            Comment = string.Empty
                        };
                        var server = _request != null ? MainForm.GetServer(_request) : null;
                        if (server != null)
                            _file.CreatorName = server.UserDescription;
                    }

                    byte[] content = File.ReadAllBytes(fileName);
                    // The bytes are stored first; the metadata below then describes them.
                    MainForm.Global.FileStoreRepository.PersistentFileStore.SetContent(_file.Guid, content);
                    _file.FileName = Path.GetFileName(fileName);
                    _file.MimeType = MimeType.GetMimeType(Path.GetExtension(fileName));
                    _file.FileLength = content.Length;
                    _file.FileDate = File.GetLastWriteTime(fileName);
                    _file.IsContentLoaded = true;
                    // Replacing clears the old signature and sets ADDD with transfer "NONE", so a
                    // replaced SIGN file has to be signed again.
                    _file.Signature = null;
                    _file.State = "ADDD";
                    _file.Transfer.State = "NONE";

                    if (isNew)
                    {
                        // Only a new file is added to the template, stored in Tag and announced
                        // through NewFileAdded.
                        _template.LocalFiles.Add(_file);
                        Tag = _file;
                        _OnNewFileAdded();
                    }
                    _OnFileStateChanged();

                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception ex)
            {
                // On any error the cursor is reset and the error is logged and shown.
                // UpdateFileData below then runs on both paths, unless the dialog was cancelled or
                // the code check failed, which return earlier.
                Cursor.Current = Cursors.Default;
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при загрузке файла.", ex);
            }

            UpdateFileData();
        }

        /// <summary>
        /// Возникает при добавлении нового файла в репозиторий.
        /// </summary>
        public event EventHandler NewFileAdded;

        private void _OnNewFileAdded()
        {
            NewFileAdded?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Открытие файла

        /// <summary>
        /// Открывает файл; содержимое, которого нет на клиенте, сначала загружается с сервера.
        /// </summary>
        private void m_btnOpen_Click(object sender, EventArgs e)
        {
            if (_file == null)
                return;

            try
            {
                // Stored content is read only when IsContentLoaded is set. Otherwise, or if the
                // store returns null, the file is fetched through DownloadLocalFileForm and the
                // state notice goes out whether or not that succeeded.
                byte[] content = _file.IsContentLoaded ? MainForm.Global.FileStoreRepository.PersistentFileStore.GetContent(_file.Guid) : null;
                if (content == null)
                {
                    bool loaded = DownloadLocalFileForm.Execute(ParentForm, _file);
                    _OnFileStateChanged();
                    // A failed download returns at once, so the row is not redrawn here.
                    if (!loaded)
                        return;
                    content = MainForm.Global.FileStoreRepository.PersistentFileStore.GetContent(_file.Guid);
                }
                _SaveAndOpen(content);
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при открытии файла.", ex);
            }
            UpdateFileData();
        }

        /// <summary>
        /// The user picks a path, the bytes are written there, and Process.Start opens the file
        /// with its associated program. Null content only shows a warning, and a cancelled dialog
        /// writes nothing.
        /// </summary>
        private void _SaveAndOpen(byte[] content)
        {
            if (content == null)
            {
                MsgBox.ShowWarningBox(ParentForm, "Содержимое файла \"" + _file.FileName + "\" не получено.");
                return;
            }
            using (var dlg = new SaveFileDialog())
            {
                dlg.Filter = Resources.PageHelper_SaveAndOpenFile_Книга_Microsoft_Office_Excel_Все_файлы;
                dlg.FileName = _file.FileName;
                dlg.RestoreDirectory = true;
                dlg.OverwritePrompt = true;
                if (dlg.ShowDialog(ParentForm) != DialogResult.OK)
                    return;
                File.WriteAllBytes(dlg.FileName, content);
                Process.Start(dlg.FileName);
            }
        }

        #endregion

        #region Подписание файла

        /// <summary>
        /// Подписывает новый файл и готовит его к отправке: сжатое содержимое кладется в хранилище
        /// передачи, файл переходит в состояние SIGN (его отправляет страница репозитория).
        /// </summary>
        private void m_btnSign_Click(object sender, EventArgs e)
        {
            // Only a new (ADDD) file of a request can be signed.
            if (_file == null || _file.State != "ADDD" || _request == null)
                return;

            var server = MainForm.GetServer(_request);
            // The server's client certificate is checked before any work; if the check fails the
            // file is left unchanged.
            if (!CryptoHelper.CheckCertificate(ParentForm, true, server.ClientCertificateCredentials, server.SysTime))
                return;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                byte[] content = MainForm.Global.FileStoreRepository.PersistentFileStore.GetContent(_file.Guid);
                if (content == null)
                {
                    Cursor.Current = Cursors.Default;
                    MsgBox.ShowErrorBox(ParentForm, "Содержимое файла отсутствует.");
                    return;
                }

                // A server that signs without a certificate gets an empty signature. Otherwise the
                // uncompressed content is signed.
                var signature = server.CanSignWithoutCert ? new byte[0] : CryptoHelper.SignContent(content, server.ClientCertificateCredentials);
                var compressed = Compression.CompressData(content);
                // The transfer store is keyed by the transfer's Guid, not the file's, and holds
                // the compressed bytes.
                MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(_file.Transfer.Guid, compressed);

                _file.Signature = signature;
                _file.Transfer.PartSize = AppSettings.Global.Common.FileUploadPartSize;
                // Rounds up: 2,500,000 compressed bytes with 1,048,576-byte parts give 2 + 1 = 3
                // parts.
                _file.Transfer.TotalPartsCount = compressed.Length / _file.Transfer.PartSize + (compressed.Length % _file.Transfer.PartSize > 0 ? 1 : 0);
                _file.Transfer.DonePartsCount = 0;
                // No parts done and an empty ticket, so sending starts from the first part. The
                // hash is taken over the compressed bytes.
                _file.Transfer.Ticket = string.Empty;
                _file.Transfer.Hash = Hashing.GetHash(compressed);
                _file.State = "SIGN";
                // Saved (through the page) before the message: a data update that reloads the page meanwhile keeps the signature.
                _OnFileStateChanged();

                Cursor.Current = Cursors.Default;

                // With no certificate, the message omits the certificate subject.
                var certificate = server.CanSignWithoutCert ? null : CryptoHelper.GetLocalCertificate(server.ClientCertificateCredentials);
                MsgBox.ShowInfoBox(ParentForm, certificate == null
                    ? string.Format(Resources.SignDoneMessageNoCert, _file.FileName)
                    : string.Format(Resources.SignDoneMessage, _file.FileName, certificate.Subject));
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при подписании файла.", ex);
            }

            // Runs after both success and error; the early returns above skip it.
            _OnFileStateChanged();
            UpdateFileData();
        }

        #endregion

        #region Удаление файла

        /// <summary>
        /// Удаляет из репозитория файл, который еще не отправлен.
        /// </summary>
        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            // Only unsent files (ADDD or SIGN) can be deleted.
            if (!_IsLocalFile)
                return;

            try
            {
                if (!MsgBox.ShowYesNoConfirmBox(ParentForm, "Удалить файл '" + _file.FileName + "' из репозитория?"))
                    return;

                Cursor.Current = Cursors.WaitCursor;

                // The file leaves the template's list, its content is removed from both stores
                // (the transfer store under the transfer's Guid), and then the XPO object is
                // deleted.
                _template.LocalFiles.Remove(_file);
                MainForm.Global.FileStoreRepository.PersistentFileStore.Delete(_file.Guid);
                MainForm.Global.FileStoreRepository.TranferFileStore.Delete(_file.Transfer.Guid);
                _file.Delete();

                Cursor.Current = Cursors.Default;

                // The row does not redraw itself; FileDeleted subscribers remove it from the list.
                _OnFileDeleted();
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при удалении файла.", ex);
            }
        }

        /// <summary>
        /// Возникает при удалении файла из репозитория (строку нужно убрать из списка).
        /// </summary>
        public event EventHandler FileDeleted;

        private void _OnFileDeleted()
        {
            FileDeleted?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Releases the designer container before the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: four 116-pixel buttons, anchored top-right, at x = 304, 424, 544 and
        /// 664 on y = 30. The file editor and state label come from BaseFileRow and are only
        /// resized here.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btnLoadFile = new XtraGlassButton();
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
            // m_btnLoadFile
            // 
            this.m_btnLoadFile.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_btnLoadFile.Cursor = Cursors.Hand;
            this.m_btnLoadFile.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnLoadFile.Image = Resources.symbol_attach_20_75;
            this.m_btnLoadFile.ImageAlign = ContentAlignment.MiddleLeft;
            this.m_btnLoadFile.ImageAlignToText = ImageAlignToText.None;
            this.m_btnLoadFile.Location = new Point(304, 30);
            this.m_btnLoadFile.Name = "m_btnLoadFile";
            this.m_btnLoadFile.Padding = new Padding(0, 0, 0, 1);
            this.m_btnLoadFile.Size = new Size(116, 26);
            this.m_btnLoadFile.TabIndex = 20;
            this.m_btnLoadFile.TabStop = false;
            this.m_btnLoadFile.Text = "    Загрузить...";
            this.m_btnLoadFile.Click += new EventHandler(this.m_btnLoadFile_Click);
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
            // LocalFileRow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnSign);
            this.Controls.Add(this.m_btnOpen);
            this.Controls.Add(this.m_btnLoadFile);
            this.Name = "LocalFileRow";
            this.Controls.SetChildIndex(this.m_lblBackground, 0);
            this.Controls.SetChildIndex(this.m_edtFile, 0);
            this.Controls.SetChildIndex(this.m_lblState, 0);
            this.Controls.SetChildIndex(this.m_btnLoadFile, 0);
            this.Controls.SetChildIndex(this.m_btnOpen, 0);
            this.Controls.SetChildIndex(this.m_btnSign, 0);
            this.Controls.SetChildIndex(this.m_btnDelete, 0);
            ((ISupportInitialize)(this.m_edtFile.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
