/*
 * Shows one response file and lets the user upload, open, sign or delete its latest version. The
 * row can also be an empty row for adding an additional file. Init stores the response context and
 * calls UpdateFileData, which renders the caption, icon, state and tooltip and recomputes the
 * buttons. Each button handler edits XPO objects in the response's Session, calls
 * Response.AdjustState and refreshes the row. Version content is kept in the persistent store
 * keyed by FileVersion.Guid; after signing, the compressed content also goes to the transfer store
 * keyed by Transfer.Guid. Changes are reported through NewFileAdded, FileDeleted and the inherited
 * _OnFileStateChanged; saving is left to the host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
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
    /// Строка файла ответа: файл шаблона или дополнительный материал и его состояние; в выбранной
    /// строке - кнопки загрузки (замены), открытия, подписания и удаления файла. Строка без файла
    /// служит для добавления дополнительного материала.
    /// </summary>
    public class ResponseFileRow : BaseFileRow, IXtraResizableControl
    {
        /// <summary>
        /// Owning response, never null after Init. Its Session creates every new ResponseFile,
        /// FileVersion and FileStateHistory in this row.
        /// </summary>
        private Response _response;
        /// <summary>
        /// Null for the add row; after the first upload into that row it holds the newly created
        /// additional file.
        /// </summary>
        private ResponseFile _responseFile;
        /// <summary>
        /// Together with _viewOnly and the request status, decides whether loading, signing and
        /// deleting are allowed (see canChange).
        /// </summary>
        private bool _allowAdd;
        /// <summary>
        /// Used only while the response has no Request of its own.
        /// </summary>
        private string _requestGuid;
        private bool _viewOnly;

        private IContainer components;
        private XtraGlassButton m_btnLoadFile;
        private XtraGlassButton m_btnOpen;
        private XtraGlassButton m_btnSign;
        private XtraGlassButton m_btnDelete;

        public ResponseFileRow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Инициализация данными.
        /// </summary>
        /// <param name="response">Ответ, которому принадлежит файл; не может быть null.</param>
        /// <param name="responseFile">Файл ответа; null - строка добавления файла.</param>
        /// <param name="allowAdd">Можно ли загружать файлы.</param>
        /// <param name="requestGuid">Запрос ответа.</param>
        /// <param name="viewOnly">Только просмотр (ответ другого пользователя).</param>
        internal void Init(Response response, ResponseFile responseFile, bool allowAdd, string requestGuid, bool viewOnly)
        {
            // Every later member dereferences _response, so a missing response is rejected here
            // with an ArgumentException.
            if (response == null)
                throw new ArgumentException("Не переданы данные ответа.");

            _response = response;
            _responseFile = responseFile;
            _allowAdd = allowAdd;
            _requestGuid = requestGuid;
            _viewOnly = viewOnly;

            UpdateFileData();
        }

        /// <summary>
        /// Выбрать строку: она раскрывается и показывает кнопки.
        /// </summary>
        public new void Select()
        {
            // Checked is set before focusing, so the row expands and UpdateButtonsState can enable
            // its buttons.
            Checked = true;
            base.Select();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in the designer; at run time the four buttons get their colours here.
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
        /// Cache for the request loaded by _requestGuid.
        /// </summary>
        private Request _request;

        /// <summary>
        /// Запрос ответа; у нового ответа, еще не связанного с запросом, - запрос requestGuid.
        /// </summary>
        private Request _Request
        {
            get
            {
                // Once the response is linked to a request, that request wins over the cached one.
                if (_response.Request != null)
                    return _response.Request;
                // Loaded lazily into the response's own Session. A null load result is not cached,
                // so the lookup is retried on the next access.
                if (_request == null && !string.IsNullOrEmpty(_requestGuid))
                    _request = MainForm.Global.DataAccess.LoadObject<Request>(_response.Session, _requestGuid);
                return _request;
            }
        }

        private FileVersion _RecentVersion
        {
            // Null both for the add row and for a file that has no versions yet.
            get { return _responseFile == null ? null : _responseFile.RecentFileVersion; }
        }

        /// <summary>
        /// Файл еще на клиенте: новый или подписанный, но не отправленный.
        /// </summary>
        private bool _IsLocalVersion
        {
            get
            {
                var fv = _RecentVersion;
                // Only these two states let a version be deleted or replaced in place on upload;
                // any other state counts as already sent.
                return fv != null && (fv.RecentState == "ADDD" || fv.RecentState == "SIGN");
            }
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
            var fv = _RecentVersion;
            if (_responseFile == null)
            {
                m_edtFile.Text = @"<b>(Добавить файл дополнительных материалов)</b>";
                m_lblState.Text = string.Empty;
                m_edtFile.Properties.PictureChecked = m_edtFile.Properties.PictureUnchecked = FileIcon.GetIconByExtension(string.Empty, FileIconSize.Size16);
                m_edtFile.SuperTip = _CreateSuperTip("Добавить файл", string.Empty, "Вы можете добавить к ответу файл дополнительных материалов произвольного формата.");
                return;
            }

            // A main file with a template is captioned "Code: Name"; any other file uses the name
            // of its file type.
            string caption = _responseFile.IsMainFile && _responseFile.Template != null
                ? _responseFile.Template.Code + ": " + _responseFile.Template.Name
                : FileTypes.GetFileTypeName(_responseFile.FileType);
            m_edtFile.Text = fv == null
                ? "<b>" + caption + "</b> (файл не загружен)"
                : "<b>" + caption + "</b>: " + fv.FileName;

            // Example: "report.v2.xlsx" gives ".xlsx" from GetExtension and "xlsx" after the dot
            // is removed. A name without a dot gives an empty extension and the default icon.
            string ext = fv != null && fv.FileName != null && fv.FileName.Contains(".")
                ? Path.GetExtension(fv.FileName).Remove(0, 1)
                : string.Empty;
            m_edtFile.Properties.PictureChecked = m_edtFile.Properties.PictureUnchecked = FileIcon.GetIconByExtension(ext, FileIconSize.Size16);

            if (fv == null)
            {
                m_lblState.Text = string.Empty;
                m_edtFile.SuperTip = _CreateSuperTip(caption, ext, "Загрузите, пожалуйста, заполненный файл.");
            }
            else
            {
                // The state date is left out when it is DateTime.MinValue; otherwise it is shown
                // as "dd.MM.yyyy HH:mm".
                m_lblState.Text = "<b>" + _responseFile.GetRecentFileVersionStateHtmlName("регулятором") + "</b> " +
                                  (fv.RecentStateDate == DateTime.MinValue ? string.Empty : fv.RecentStateDate.ToString("dd.MM.yyyy HH:mm"));
                string comment = _responseFile.RecentFileVersionComments;
                m_edtFile.SuperTip = _CreateSuperTip(caption, ext,
                    fv.FileName + ", " + fv.FileLengthName + (string.IsNullOrEmpty(comment) ? string.Empty : "\r\n" + comment));
            }
        }

        protected override void UpdateButtonsState()
        {
            var fv = _RecentVersion;
            // Reading _Request here may load the request from the data source on first use. A
            // request with status CNCL blocks all changes.
            bool canChange = !_viewOnly && _allowAdd && _Request != null && _Request.RequestStatus != "CNCL";

            m_btnLoadFile.Text = fv != null ? @"    Заменить..." : @"    Загрузить...";
            m_btnOpen.Text = ViewCustomizationSettings.ResponseFileRowBtnOpenText;

            // An unchecked (collapsed) row has all four buttons disabled whatever the file state.
            if (m_edtFile.Checked)
            {
                m_btnLoadFile.Enabled = canChange;
                m_btnOpen.Enabled = fv != null;
                // Only an ADDD version can be signed; a SIGN version is already signed.
                m_btnSign.Enabled = canChange && fv != null && fv.RecentState == "ADDD";
                m_btnDelete.Enabled = canChange && _IsLocalVersion;
            }
            else
            {
                m_btnLoadFile.Enabled = m_btnOpen.Enabled = m_btnSign.Enabled = m_btnDelete.Enabled = false;
            }
        }

        #endregion

        #region Загрузка файла

        /// <summary>
        /// Загружает выбранный файл: в новую строку - как дополнительный материал, в строку файла - как
        /// новую версию файла (версия, которая еще не отправлена, заменяется).
        /// </summary>
        private void m_btnLoadFile_Click(object sender, EventArgs e)
        {
            try
            {
                bool isNew = _responseFile == null;
                bool isMain = !isNew && _responseFile.IsMainFile;
                bool isDramevan = _Request != null && _Request.IsDRAMEVAN;

                using (var ofd = new OpenFileDialog())
                {
                    // Main files get a filter that depends on whether the request is a DRAMEVAN
                    // one; additional files accept any file.
                    ofd.Filter = isMain
                        ? (isDramevan ? Resources.PageHelper_SaveAndOpenFile_файл_DRAMEVAN_Все_файлы : Resources.Книга_Microsoft_Office_Excel_xls_xlsb_xlsm_Все_файлы)
                        : @"Все файлы (*.*)|*.*";
                    ofd.FilterIndex = 1;
                    ofd.Multiselect = false;
                    ofd.RestoreDirectory = true;
                    ofd.CheckFileExists = true;
                    ofd.CheckPathExists = true;

                    // Cancelling the dialog, or failing the main-file check below, returns without
                    // refreshing the row.
                    if (ofd.ShowDialog(ParentForm) != DialogResult.OK)
                        return;

                    string fileName = ofd.FileName;
                    if (isMain && !_CheckMainFile(fileName, isDramevan))
                        return;

                    Cursor.Current = Cursors.WaitCursor;

                    var session = _response.Session;
                    if (isNew)
                    {
                        // The new file is not attached to the response until its first version has
                        // been built below, so a failure while reading the file leaves the
                        // response unchanged.
                        _responseFile = new ResponseFile(session)
                        {
                            Guid = Guid.NewGuid().ToString("D"),
                            FileType = FileTypes.Other
                        };
                    }

                    // A version that never left the client is replaced rather than kept as history.
                    var old = _RecentVersion;
                    // Example: if the latest version 3 was already sent, the new one is 4. If
                    // version 3 is still ADDD or SIGN, it is deleted and the new one takes number
                    // 3. With no versions, it is 1.
                    int version = old == null ? 1 : old.Version + 1;
                    if (old != null && _IsLocalVersion)
                    {
                        version = old.Version;
                        _DeleteVersion(old);
                    }

                    // _CreateFileVersion reads the file and stores its content before the version
                    // joins the collection.
                    _responseFile.FileVersions.Add(_CreateFileVersion(fileName, version));

                    if (isNew)
                    {
                        // For the add row, Tag now holds the new ResponseFile.
                        _response.Files.Add(_responseFile);
                        Tag = _responseFile;
                    }
                    _response.AdjustState(false);

                    // NewFileAdded is raised only for uploads into the add row; the state change
                    // is reported for every upload.
                    if (isNew)
                        _OnNewFileAdded();
                    _OnFileStateChanged();

                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при загрузке файла.", ex);
            }

            // Reached after success and after a caught error, so the row shows the current data
            // either way.
            UpdateFileData();
        }

        /// <summary>
        /// Файл шаблона должен быть файлом того же шаблона: для шаблонов DRAMEVAN - с расширением
        /// dramevan, для остальных - с кодом шаблона в свойстве "Version" книги.
        /// </summary>
        private bool _CheckMainFile(string fileName, bool isDramevan)
        {
            // Example: "form.dramevan" gives "DRAMEVAN" and "data.xlsb" gives "XLSB"; a null
            // extension becomes empty.
            string ext = (Path.GetExtension(fileName) ?? string.Empty).Replace(".", string.Empty).ToUpperInvariant();
            if (isDramevan)
            {
                if (ext != "DRAMEVAN")
                {
                    MsgBox.ShowWarningBox(ParentForm, "Файл шаблона должен иметь расширение *.dramevan.");
                    return false;
                }
                return true;
            }

            var template = _responseFile.Template;
            // A main file that has no template is accepted without any check.
            if (template == null)
                return true;

            // The "Version" property is read the Excel way when the setting is on or the file is
            // XLSB or XLSM, and the generic way otherwise. It must equal Template.Code exactly.
            string code = (Properties.Settings.Default.UseExcelFileVeryfication || ext == "XLSB" || ext == "XLSM")
                ? OfficeHelpers.GetCustomPropertyExcel(this, fileName, "Version")
                : OfficeHelpers.GetCustomProperty(this, fileName, "Version");
            if (template.Code != code)
            {
                MsgBox.ShowWarningBox(ParentForm, string.Format(
                    "Код шаблона файла \"{0}\" не соответствует коду шаблона запроса ({1}).\r\n\r\nПожалуйста, загрузите файл шаблона, который соответствует коду шаблона запроса.",
                    Path.GetFileName(fileName), template.Code));
                return false;
            }
            return true;
        }

        private FileVersion _CreateFileVersion(string fileName, int version)
        {
            var session = _response.Session;
            // The Guid assigned here is also the key under which the content is stored just below.
            var fv = new FileVersion(session)
            {
                Guid = Guid.NewGuid().ToString("D"),
                FileName = Path.GetFileName(fileName),
                MimeType = MimeType.GetMimeType(Path.GetExtension(fileName))
            };

            // The whole file is read into memory; FileLength comes from the byte count, not from
            // the file system.
            byte[] content = File.ReadAllBytes(fileName);
            MainForm.Global.FileStoreRepository.PersistentFileStore.SetContent(fv.Guid, content);

            fv.IsContentLoaded = true;
            fv.Version = version;
            fv.FileLength = content.Length;
            fv.FileDate = File.GetLastWriteTime(fileName);
            // Transfer stays NONE until signing prepares the compressed upload.
            fv.Transfer.State = "NONE";

            var history = new FileStateHistory(session)
            {
                State = "ADDD",
                StateDate = _Request != null ? MainForm.GetServerTime(_Request) : DateTime.Now,
                Comments = string.Empty
            };
            fv.StateHistory.Add(history);
            return fv;
        }

        private void _DeleteVersion(FileVersion fv)
        {
            // The version leaves the collection first, then its content is removed from both
            // stores, then the XPO object is deleted.
            _responseFile.FileVersions.Remove(fv);
            MainForm.Global.FileStoreRepository.PersistentFileStore.Delete(fv.Guid);
            MainForm.Global.FileStoreRepository.TranferFileStore.Delete(fv.Transfer.Guid);
            fv.Delete();
        }

        /// <summary>
        /// Возникает при добавлении нового файла в ответ.
        /// </summary>
        public event EventHandler NewFileAdded;

        private void _OnNewFileAdded()
        {
            NewFileAdded?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Открытие файла

        private void m_btnOpen_Click(object sender, EventArgs e)
        {
            var fv = _RecentVersion;
            if (fv == null)
                return;

            try
            {
                bool loaded = fv.IsContentLoaded;
                // Content not yet on the client is downloaded first. The state change is reported
                // after every download attempt, whether or not it succeeded.
                if (!loaded)
                {
                    // The server comes from the request, or is derived from the version when there
                    // is no request.
                    string serverId = _Request != null ? _Request.ServerGuid : PageHelper.GetServerId(fv);
                    loaded = DownloadFileForm.Execute(ParentForm, fv, serverId);
                    _OnFileStateChanged();
                }
                if (loaded)
                    PageHelper.SaveAndOpenFile(ParentForm, fv);
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при открытии файла.", ex);
            }
            UpdateFileData();
        }

        #endregion

        #region Подписание файла

        /// <summary>
        /// Подписывает содержимое новой версии файла и готовит ее к передаче: сжатое содержимое кладется в
        /// хранилище передачи, версия переходит в состояние SIGN.
        /// </summary>
        private void m_btnSign_Click(object sender, EventArgs e)
        {
            var fv = _RecentVersion;
            // Repeats the button's ADDD and request conditions because the handler can also run
            // when button states are stale.
            if (fv == null || fv.RecentState != "ADDD" || _Request == null)
                return;

            var server = MainForm.GetServer(_Request);
            // The certificate is checked before any content is touched; a failed check returns
            // without refreshing the row.
            if (!CryptoHelper.CheckCertificate(ParentForm, true, server.ClientCertificateCredentials, server.SysTime))
                return;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                byte[] content = MainForm.Global.FileStoreRepository.PersistentFileStore.GetContent(fv.Guid);
                if (content == null)
                {
                    Cursor.Current = Cursors.Default;
                    MsgBox.ShowErrorBox(ParentForm, "Содержимое файла отсутствует.");
                    return;
                }

                // Servers that allow signing without a certificate get an empty signature.
                var signature = server.CanSignWithoutCert ? new byte[0] : CryptoHelper.SignContent(content, server.ClientCertificateCredentials);
                // The signature and fv.Hash cover the uncompressed content, while Transfer.Hash
                // covers the compressed bytes that will be uploaded.
                var compressed = Compression.CompressData(content);
                MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(fv.Transfer.Guid, compressed);

                fv.Signature = signature;
                fv.Hash = Hashing.GetHash(content);
                fv.Transfer.PartSize = AppSettings.Global.Common.FileUploadPartSize;
                // Parts are rounded up. Example: 2,500,000 compressed bytes with a part size of
                // 1,000,000 give 2 + 1 = 3 parts; exactly 2,000,000 bytes give 2.
                fv.Transfer.TotalPartsCount = compressed.Length / fv.Transfer.PartSize + (compressed.Length % fv.Transfer.PartSize > 0 ? 1 : 0);
                // Progress and ticket are reset so the upload starts again from the first part.
                fv.Transfer.DonePartsCount = 0;
                fv.Transfer.Ticket = string.Empty;
                fv.Transfer.Hash = Hashing.GetHash(compressed);

                fv.StateHistory.Add(new FileStateHistory(_response.Session)
                {
                    State = "SIGN",
                    StateDate = MainForm.GetServerTime(_Request),
                    Comments = string.Empty
                });
                _response.AdjustState(false);
                // Saved (through the page) before the message: a data update that reloads the page meanwhile keeps the signature.
                _OnFileStateChanged();

                Cursor.Current = Cursors.Default;

                // When a certificate is used, its subject is included in the confirmation message.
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

            // Runs after the try block, so it is reported again after success and also after a
            // caught error. The early returns above skip it.
            _OnFileStateChanged();
            UpdateFileData();
        }

        #endregion

        #region Удаление файла

        /// <summary>
        /// Удаляет неотправленную версию файла. Если других версий нет, дополнительный материал удаляется
        /// из ответа, а у файла шаблона остается пустое место для загрузки.
        /// </summary>
        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            var fv = _RecentVersion;
            if (fv == null || !_IsLocalVersion)
                return;

            try
            {
                // Declining the confirmation returns without refreshing the row.
                if (!MsgBox.ShowYesNoConfirmBox(ParentForm, "Удалить файл '" + fv.FileName + "' из ответа?"))
                    return;

                Cursor.Current = Cursors.WaitCursor;

                _DeleteVersion(fv);

                // Only an additional file whose versions are all gone is removed; a template file
                // keeps its row as an empty upload slot.
                bool removeRow = !_responseFile.IsMainFile && !_responseFile.FileVersions.Any();
                if (removeRow)
                {
                    _response.Files.Remove(_responseFile);
                    _responseFile.Delete();
                }
                _response.AdjustState(false);

                Cursor.Current = Cursors.Default;

                // A removed row raises FileDeleted and returns without UpdateFileData, because the
                // host removes the row from the list.
                if (removeRow)
                {
                    _OnFileDeleted();
                    return;
                }
                _OnFileStateChanged();
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при удалении файла.", ex);
            }
            UpdateFileData();
        }

        /// <summary>
        /// Возникает при удалении файла из ответа (строку нужно убрать из списка).
        /// </summary>
        public event EventHandler FileDeleted;

        private void _OnFileDeleted()
        {
            FileDeleted?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The four buttons sit on a second line at y = 30, and SetChildIndex
        /// brings them in front of the inherited background, file editor and state label.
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
            // ResponseFileRow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnSign);
            this.Controls.Add(this.m_btnOpen);
            this.Controls.Add(this.m_btnLoadFile);
            this.Name = "ResponseFileRow";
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
