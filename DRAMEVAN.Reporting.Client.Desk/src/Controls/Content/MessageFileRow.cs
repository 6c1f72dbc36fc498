/*
 * A Windows Forms row that shows one attachment of a message, or, when it has no file, an offer to
 * attach one. Init must run first: it stores the owning message and the file, then refreshes the
 * text, icon and button states. Loading reads a chosen file from disk and compresses it, then
 * either updates the current file or creates one that is added to the message's Files and
 * announced through NewFileAdded. Opening downloads missing content before passing the file to
 * PageHelper, and deleting, after confirmation, removes the file from the message and raises
 * FileDeleted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Представляет строку вложенного файла сообщения.
    /// </summary>
    public class MessageFileRow : BaseFileRow, IXtraResizableControl
    {
        /// <summary>
        /// Owning message, set by Init and not null afterwards; its MessageType decides whether
        /// loading and deleting are allowed.
        /// </summary>
        private Message _message;
        /// <summary>
        /// Attached file shown by this row; null means the row is an empty slot for attaching a new
        /// file.
        /// </summary>
        private MessageFile _messageFile;

        private IContainer components;
        private XtraGlassButton m_btnDelete;
        private XtraGlassButton m_btnOpen;
        private XtraGlassButton m_btnLoadFile;

        /// <summary>
        /// Производит инициализацию объекта.
        /// </summary>
        public MessageFileRow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Производит инициализацию данных.
        /// </summary>
        /// <param name="message">Сообщение, которому принадлежит файл, не может быть null.</param>
        /// <param name="messageFile">Файл сообщения.</param>
        internal void Init(Message message, MessageFile messageFile)
        {
            // Only the message is checked, because a null file is the valid empty-row case.
            if (message == null)
                throw new ArgumentException("Не переданы данные сообщения.");

            _message = message;
            _messageFile = messageFile;

            // Runs after both fields are set, since the button logic reads _message.MessageType.
            this.UpdateFileData();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Repaints the row once focus moves away.
            this.Invalidate();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Инициализируем окраску элементов управления
            if (!this.DesignMode)
            {
                // Runtime colours are skipped in design mode.
                m_btnLoadFile.BackColor = Color.Green;
                m_btnOpen.BackColor = PageHelper.DefaultButtonBackColor;
                m_btnDelete.BackColor = Color.DarkRed;
            }
        }

        #region Загрузка данных

        /// <summary>
        /// Обновляет данные о файле.
        /// </summary>
        internal void UpdateFileData()
        {
            _ShowFileData();
            UpdateButtonsState();
        }

        /// <summary>
        /// Отображает данные о файле.
        /// </summary>
        private void _ShowFileData()
        {
            // Если данные о файле не указаны, отображаем строку для добавления файла
            if (_messageFile != null)
            {
                // After a load this is the compressed size, because the loading handler sets
                // FileLength from the compressed Content.
                m_lblState.Text = string.Format("{0}", _messageFile.FileLength);
                m_edtFile.Text = @"<b>" + _messageFile.FileName + @"</b>";
                // The icon key is the extension without its dot, for example "report.pdf" gives
                // ".pdf" and then "pdf". A name with no dot falls back to "dat".
                var ext = (_messageFile.FileName.Contains(".")
                               ? Path.GetExtension(_messageFile.FileName).Remove(0, 1)
                               : "dat");
                // Checked and unchecked states share one icon.
                m_edtFile.Properties.PictureChecked = m_edtFile.Properties.PictureUnchecked = FileIcon.GetIconByExtension(ext, FileIconSize.Size16);
            }
            else
            {
                m_edtFile.Text = @"<b>(Прикрепить файл)</b>";
                m_lblState.Text = string.Empty;

                // The empty row gets the icon for an empty extension, and a tooltip that explains
                // attaching.
                m_edtFile.Properties.PictureChecked = m_edtFile.Properties.PictureUnchecked = FileIcon.GetIconByExtension(string.Empty, FileIconSize.Size16);
                m_edtFile.SuperTip = _CreateSuperTip("Прикрепить файл", string.Empty, "Вы можете прикрепить к сообщению файл произвольного формата.");
            }
        }

        /// <summary>
        /// Обновляет состояние доступности элементов управления.
        /// </summary>
        protected override void UpdateButtonsState()
        {
            // The leading spaces leave room for the button image, which is aligned to the middle
            // left.
            m_btnLoadFile.Text = _messageFile != null ? @"    Заменить..." : @"    Загрузить...";
            // An unchecked editor disables all three buttons, whatever the file and message state.
            if (m_edtFile.Checked)
            {
                // Loading is allowed only for messages of type "DRFT", while opening only needs a
                // file to exist.
                m_btnLoadFile.Enabled = _message.MessageType == "DRFT";
                m_btnOpen.Enabled = _messageFile != null;
                m_btnDelete.Enabled = _messageFile != null && _message.MessageType == "DRFT";
            }
            else
            {
                m_btnOpen.Enabled = m_btnLoadFile.Enabled = m_btnDelete.Enabled = false;
            }
        }

        /// <summary>
        /// Обработчик события нажатии кнопки 'Загрузить'.
        /// </summary>
        private void m_btnLoadFile_Click(object sender, EventArgs e)
        {
            try
            {
                // This is captured before the dialog because _messageFile is assigned later, and
                // both branches below must know whether the row started empty.
                bool isNew = (_messageFile == null);

                using (OpenFileDialog ofdMain = new OpenFileDialog())
                {
                    ofdMain.Filter = @"Все файлы (*.*)|*.*";
                    ofdMain.FilterIndex = 1;
                    ofdMain.Multiselect = false;
                    ofdMain.RestoreDirectory = true;
                    ofdMain.CheckFileExists = true;
                    ofdMain.CheckPathExists = true;

                    if (ofdMain.ShowDialog(ParentForm) == DialogResult.OK)
                    {
                        // Процесс пошел!
                        Cursor.Current = Cursors.WaitCursor;

                        // The whole file is read into memory and compressed before any field
                        // changes. A read or compression failure therefore leaves the row's file
                        // as it was.
                        byte[] content = Compression.CompressData(File.ReadAllBytes(ofdMain.FileName));

                        // Если файл еще не добавлен
                        if (isNew)
                        {
                            // A new file is bound to the message's Session and gets a fresh GUID
                            // in "D" format, 32 hex digits with hyphens.
                            _messageFile = new MessageFile(_message.Session);
                            _messageFile.Guid = Guid.NewGuid().ToString("D");
                            _messageFile.FileType = "ATCH";
                        }

                        _messageFile.FileName = Path.GetFileName(ofdMain.FileName);
                        _messageFile.Content = content;
                        _messageFile.FileLength = _messageFile.Content.Length;
                        // Each load, new or replacement, resets the transfer state to "NONE" and
                        // marks the file "ADDD".
                        _messageFile.Transfer.State = "NONE";
                        _messageFile.State = "ADDD";

                        // Если файл еще не добавлен
                        if (isNew)
                        {
                            // Only new files join the message's collection and raise NewFileAdded.
                            // A replaced file is already in the collection and is updated in
                            // place.
                            _message.Files.Add(_messageFile);
                            _OnNewFileAdded();
                        }

                        // Все получилось :)
                        Cursor.Current = Cursors.Default;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown, and the display refresh below still runs.
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при загрузке файла.", ex);
            }

            // Обновляем данные о файле
            _ShowFileData();
            // Обновляем состояние кнопок
            UpdateButtonsState();
        }

        /// <summary>
        /// Возникает при загрузке нового файла.
        /// </summary>
        public event EventHandler NewFileAdded;

        private void _OnNewFileAdded()
        {
            if (NewFileAdded != null)
                NewFileAdded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Обработчик события нажатии кнопки 'Открыть'.
        /// </summary>
        private void m_btnOpen_Click(object sender, EventArgs e)
        {
            // Если файл указан
            if (_messageFile != null)
            {
                // Starts true so that content already in memory opens straight away. Missing
                // content is opened only if the download form reports success.
                bool result = true;
                if (_messageFile.Content == null)
                {
                    result = DownloadMessageFileForm.Execute(ParentForm, _messageFile);
                    // The file-state change is raised after every download attempt, including a
                    // failed one.
                    _OnFileStateChanged();
                }
                // Если файл загружен, открываем его
                if (result)
                    PageHelper.SaveAndOpenFile(ParentForm, _messageFile);
            }
        }

        /// <summary>
        /// Обработчик события нажатии кнопки 'Удалить'.
        /// </summary>
        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            // This guard reads the type through the file's own Message, not _message.
            if ((_messageFile == null) || (_messageFile.Message == null) || (_messageFile.Message.MessageType != "DRFT"))
                return;

            try
            {
                // Спрашиваем подтверждение на удаление файла сообщения
                bool result = MsgBox.ShowYesNoConfirmBox(ParentForm, "Удалить файл '" + _messageFile.FileName + "' из прикрепленных к сообщению?");
                if (!result)
                    return;

                // Процесс пошел!
                Cursor.Current = Cursors.WaitCursor;

                // The file leaves the collection first, is then deleted, and then the message's
                // transfer state is adjusted without it.
                _message.Files.Remove(_messageFile);
                _messageFile.Delete();
                _message.AdjustTransferState();

                // Вызываем событие об удалении файла
                _OnFileDeleted();

                // Все получилось :)
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при удалении файла.", ex);
            }
        }

        /// <summary>
        /// Возникает при удалении вложенных файлов.
        /// </summary>
        public event EventHandler FileDeleted;

        private void _OnFileDeleted()
        {
            // Handlers are invoked only when at least one is attached.
            if (FileDeleted != null)
                FileDeleted(this, EventArgs.Empty);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout code. The three buttons are 116 pixels wide at x 424, 544 and 664,
        /// leaving 4-pixel gaps, and are anchored top-right. Each SetChildIndex(…, 0) call brings a
        /// control to the front, so m_btnDelete, set last, ends up on top.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageFileRow));
            this.m_btnDelete = new XtraGlassButton();
            this.m_btnOpen = new XtraGlassButton();
            this.m_btnLoadFile = new XtraGlassButton();
            ((ISupportInitialize)(this.m_edtFile.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_edtFile
            // 
            this.m_edtFile.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtFile.Properties.Appearance.Options.UseFont = true;
            this.m_edtFile.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtFile.Properties.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            this.m_edtFile.Size = new Size(418, 26);
            // 
            // m_lblState
            // 
            this.m_lblState.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblState.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            this.m_lblState.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            this.m_lblState.Visible = false;
            // 
            // m_btnDelete
            // 
            this.m_btnDelete.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_btnDelete.Cursor = Cursors.Hand;
            this.m_btnDelete.Flag = ((Image)(resources.GetObject("m_btnDelete.Flag")));
            this.m_btnDelete.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnDelete.Image = Properties.Resources.symbol_cancel_20_75;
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
            // m_btnOpen
            // 
            this.m_btnOpen.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_btnOpen.Cursor = Cursors.Hand;
            this.m_btnOpen.Flag = ((Image)(resources.GetObject("m_btnOpen.Flag")));
            this.m_btnOpen.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnOpen.Image = Properties.Resources.symbol_document_20_75;
            this.m_btnOpen.ImageAlign = ContentAlignment.MiddleLeft;
            this.m_btnOpen.ImageAlignToText = ImageAlignToText.None;
            this.m_btnOpen.Location = new Point(424, 30);
            this.m_btnOpen.Name = "m_btnOpen";
            this.m_btnOpen.Padding = new Padding(0, 0, 0, 1);
            this.m_btnOpen.Size = new Size(116, 26);
            this.m_btnOpen.TabIndex = 20;
            this.m_btnOpen.TabStop = false;
            this.m_btnOpen.Text = "   Открыть...";
            this.m_btnOpen.Click += new EventHandler(this.m_btnOpen_Click);
            // 
            // m_btnLoadFile
            // 
            this.m_btnLoadFile.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_btnLoadFile.Cursor = Cursors.Hand;
            this.m_btnLoadFile.Flag = ((Image)(resources.GetObject("m_btnLoadFile.Flag")));
            this.m_btnLoadFile.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnLoadFile.Image = Properties.Resources.symbol_attach_20_75;
            this.m_btnLoadFile.ImageAlign = ContentAlignment.MiddleLeft;
            this.m_btnLoadFile.ImageAlignToText = ImageAlignToText.None;
            this.m_btnLoadFile.Location = new Point(544, 30);
            this.m_btnLoadFile.Name = "m_btnLoadFile";
            this.m_btnLoadFile.Padding = new Padding(0, 0, 0, 1);
            this.m_btnLoadFile.Size = new Size(116, 26);
            this.m_btnLoadFile.TabIndex = 21;
            this.m_btnLoadFile.TabStop = false;
            this.m_btnLoadFile.Text = "    Загрузить...";
            this.m_btnLoadFile.Click += new EventHandler(this.m_btnLoadFile_Click);
            // 
            // MessageFileRow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnOpen);
            this.Controls.Add(this.m_btnLoadFile);
            this.Name = "MessageFileRow";
            this.Controls.SetChildIndex(this.m_lblBackground, 0);
            this.Controls.SetChildIndex(this.m_edtFile, 0);
            this.Controls.SetChildIndex(this.m_lblState, 0);
            this.Controls.SetChildIndex(this.m_btnLoadFile, 0);
            this.Controls.SetChildIndex(this.m_btnOpen, 0);
            this.Controls.SetChildIndex(this.m_btnDelete, 0);
            ((ISupportInitialize)(this.m_edtFile.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
