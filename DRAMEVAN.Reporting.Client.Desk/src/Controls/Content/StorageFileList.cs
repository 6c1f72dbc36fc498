/*
 * Shows a paged list of storage-file rows inside a DevExpress layout. Each page has at most 50
 * rows, plus an add-files row unless _viewOnly is set, and previous/next buttons. Init stores the
 * list and rebuilds the layout, placing each item one row height below the one before it. Row
 * events change _Files and _filesCount, refresh the group caption and raise FileListAdded or
 * FileDeleted followed by the list-changed notification. Added files are read from disk, checked
 * against a size limit and stored in the persistent file store, then wrapped in FileVersion and
 * StorageFile objects created in the same unit of work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;

using DevExpress.XtraLayout.Utils;
using Padding = DevExpress.XtraLayout.Utils.Padding;


namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    internal class StorageFileList : BaseStorageFileList
    {
        #region Constants

        // количество документов, отображаемых на странице об объекте, если их число более этого значения
        private const int filesOnPage = 50;

        #endregion

        #region Storage fields

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The list being shown; it is the same object the caller passed in, so later Add and
        /// Remove calls also change the caller's list.
        /// </summary>
        private List<StorageFile> _Files;
        
        // строка добавления документов к объекту
        private MultupleStorageFileAddRow _mutiRow;

        /// <summary>
        /// Index in _Files of the first row on the current page.
        /// </summary>
        private int _firstFileIndex;
        /// <summary>
        /// Exclusive end index of the current page, recomputed on every rebuild.
        /// </summary>
        private int _lastFileIndex;
        /// <summary>
        /// Total file count, kept apart from _Files and adjusted on add and delete; the caption and
        /// the next-button text read it.
        /// </summary>
        private int _filesCount;

        #endregion

        #region Control methods

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base class
        /// release the rest.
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
        /// Sets fonts and focus options on the layout controls inherited from the base class;
        /// suspends layout until all settings are applied.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).BeginInit();
            this.m_groupFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            this.SuspendLayout();
            // 
            // m_groupFiles
            // 
            this.m_groupFiles.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_groupFiles.AppearanceCaption.Options.UseFont = true;
            // 
            // m_layout
            // 
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInControl;
            this.m_layout.OptionsView.UseSkinIndents = false;
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            // 
            // StorageFileList
            // 
            this.Name = "StorageFileList";
            ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).EndInit();
            this.m_groupFiles.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public StorageFileList()
        {
            InitializeComponent();
        }

        #region Public methods

        /// <summary>
        /// Must run before the list is shown, because building the add row and the caption both
        /// read _uow and _filesCount.
        /// </summary>
        internal void Init(List<StorageFile> files, DevExpress.Xpo.UnitOfWork uow)
        {
            _uow = uow;
            _filesCount = files.Count;
            _ShowMultipleFiles(files);
        }

        /// <summary>
        /// Обновление файлов на форме.
        /// </summary>
        internal void UpdateFiles()
        {
            // Only StorageFileRow controls are refreshed; buttons and the add row are skipped, and
            // rows of other pages are not in the layout at all.
            foreach (Control ctl in m_layout.Controls)
            {
                var fr = ctl as StorageFileRow;
                if(fr != null) fr.UpdateFileData();
            }
        }

        #endregion

        #region Utils

        /// <summary>
        /// Replaces the shown list and always returns to the first page.
        /// </summary>
        internal void _ShowMultipleFiles(List<StorageFile> files)
        {
            _Files = files;
            _UpdateMultipleFilesGroupText(files.Count);
            _firstFileIndex = 0;
            _ShowMultipleFiles();
        }

        private void _ShowMultipleFiles()
        {
            try
            {
                m_layout.BeginInit();
                m_layout.Root.BeginUpdate();
                // Clearing removes every item, so the filler reference is reset below to avoid
                // keeping a removed item.
                m_layout.Clear();

                _lciEmpty = null;

                if (!_viewOnly)
                {
                    // Added first so the add row takes index 0 and sits at the top.
                    _AddMultipleFileAddButton();
                }

                //Если смещение!=0
                if (_firstFileIndex > 0)
                {
                    //Добавляем кнопу листания
                    _AddPreviousNextButton(true);
                }

                //Обработка записи, на последней странице списка
                _lastFileIndex = _Files.Count > _firstFileIndex + filesOnPage
                                      ? _firstFileIndex + filesOnPage
                                      : _Files.Count;

                //Добавляем документы текущей страницы
                for (int i = _firstFileIndex; i < _lastFileIndex; i++)
                {
                    // Example: with 120 files and _firstFileIndex 50, _lastFileIndex is 100, so
                    // rows 50 to 99 are shown between a previous and a next button.
                    _AddFileButton(_Files[i]);
                }

                //Если след. страница не последняя, отображаем кнопочку листания
                if (_lastFileIndex < _Files.Count)
                {
                    // Shown only when files remain after this page.
                    _AddPreviousNextButton(false);
                }

                // если файлов мало, и они не занимают область вертикально, то заполняем пустое пространство данными формы
                if (m_layout.Root.Count < (1m*m_layout.Height/_fileItemHeight))
                {
                    // The 1m factor makes the division decimal; e.g. height 300 and row height 30
                    // fit 10 rows, so 4 items get a filler item for the leftover space.
                    _lciEmpty = _AddEmptyFileSpace();
                }
            }
            finally
            {
                m_layout.Root.EndUpdate();
                m_layout.EndInit();
                // Runs even if building fails, so layout updates are always resumed and focus
                // returns to the main panel.
                m_panel_main.Focus();
            }
        }

        /// <summary>
        /// When showCount equals _filesCount the caption shows only the total, otherwise "shown of
        /// total"; the word form is chosen by RusNumberCore.Case from the count.
        /// </summary>
        private void _UpdateMultipleFilesGroupText(int showCount)
        {
            if (showCount == _filesCount)
            {
                m_groupFiles.Text = String.Format("Файлы в хранилище ({0:d0} {1})", _filesCount,
                                                  RusNumberCore.Case(_filesCount, "файл", "файла", "файлов"));
            }
            else
            {
                m_groupFiles.Text = String.Format("Файлы в хранилище ({0:d0} из {1:d0} {2})", showCount, _filesCount,
                                                  RusNumberCore.Case(_filesCount, "файла", "файлов", "файлов"));
            }
        }

        /// <summary>
        /// добавление строки с файлом
        /// </summary>
        /// <param name="storageFile"></param>
        private void _AddFileButton(StorageFile storageFile)
        {
            // The current item count is both the tab order and the vertical slot of the new row.
            var index = m_layout.Root.Count;

            var lci = new LayoutControlItem();
            ((ISupportInitialize)lci).BeginInit();

            StorageFileRow fileRow = _CreateFileControl(storageFile);
            m_layout.Controls.Add(fileRow);
            fileRow.TabIndex = index;

            fileRow.FileStateChanged += _OnFileStateChanged;
            fileRow.MouseWheel += ctl_MouseWheel;

            lci.Control = fileRow;
            // Example: index 2 with a row height of 30 gives y = 60.
            lci.Location = new Point(0, index * _fileItemHeight);
            lci.Padding = new Padding(1);
            lci.Size = new Size(700, _fileItemHeight);
            lci.TextVisible = false;
            m_layout.Root.Items.AddRange(new BaseLayoutItem[] { lci });
            ((ISupportInitialize)lci).EndInit();
        }

        /// <summary>
        /// Moving focus to the main panel on a wheel event over a row lets the panel receive the
        /// scrolling.
        /// </summary>
        private void ctl_MouseWheel(object sender, MouseEventArgs e)
        {
            m_panel_main.Focus();
            Console.WriteLine(m_panel_main.Focused);
        }

        /// <summary>
        /// добавляет строку добавления файлов.
        /// </summary>
        private void _AddMultipleFileAddButton()
        {
            var index = m_layout.Root.Count;

            var lci = new LayoutControlItem();
            ((ISupportInitialize)lci).BeginInit();

            var fileRow = _CreateMultipleFileAddContorl();
            // Kept so a deletion can push the new total to the add row.
            _mutiRow = fileRow;
            fileRow.MouseWheel += ctl_MouseWheel;

            m_layout.Controls.Add(fileRow);
            fileRow.TabIndex = index;

            lci.Control = fileRow;
            lci.Location = new Point(0, index * _fileItemHeight);
            lci.Padding = new Padding(1);
            lci.Size = new Size(700, _fileItemHeight);
            lci.TextVisible = false;
            m_layout.Root.Items.AddRange(new BaseLayoutItem[] { lci });
            ((ISupportInitialize)lci).EndInit();
        }

        /// <summary>
        /// добавляет кнопку перелистывания файлов.
        /// </summary>
        private void _AddPreviousNextButton(bool isPrevious)
        {
            int index = m_layout.Root.Count;

            var lci = new LayoutControlItem();
            ((ISupportInitialize)lci).BeginInit();

            // Fixed at 800 by 30 so the button cannot be resized by the layout.
            var button = new XtraGlassButton {Size = new Size(800, 30)};
            button.MaximumSize = new Size(800, 30);
            button.MinimumSize = new Size(800, 30);
            button.BackColor = CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default).Colors.GetColor(CommonColors.Control);
            button.ForeColor = Color.Black;
            button.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            
            if (isPrevious)
            {
                button.Text = "Отобразить предыдущие 50 документов ...";
                button.Click += (sender, e) => {
                                                   // Steps back one page, clamped at zero; e.g. 120
                                                   // becomes 70, while 30 becomes 0.
                                                   _firstFileIndex = _firstFileIndex <= filesOnPage
                                                                         ? 0
                                                                         : _firstFileIndex - filesOnPage;
                                                   _ShowMultipleFiles();
                };
            }
            else
            {
                // Number of files on the next page, capped at 50; e.g. _filesCount 120 and
                // _lastFileIndex 100 give 20.
                int i = (_filesCount - _lastFileIndex) < filesOnPage ? (_filesCount - _lastFileIndex) : filesOnPage;
                string s1 = RusNumberCore.Case(i, "документ", "документа", "документов");
                string s2 = RusNumberCore.Case(i, "следующий", "следующие", "следующие");
                button.Text = String.Format("Отобразить {0} {1} {2} ...", s2, i, s1);
                button.Click += (sender, e) => {
                                                   // No upper clamp is needed here, since the rebuild
                                                   // limits _lastFileIndex to _Files.Count.
                                                   _firstFileIndex = _firstFileIndex + filesOnPage;
                                                   _ShowMultipleFiles();
                                               };
            }

            m_layout.Controls.Add(button);
            button.TabIndex = index;

            lci.Control = button;
            lci.Location = new Point(0, index*_fileItemHeight);
            lci.Padding = new DevExpress.XtraLayout.Utils.Padding(1);
            lci.Size = new Size(700, _fileItemHeight);
            lci.TextVisible = false;
            lci.ControlAlignment = ContentAlignment.MiddleCenter;
            m_layout.Root.Items.AddRange(new BaseLayoutItem[] {lci});

            ((ISupportInitialize)lci).EndInit();
        }

        private StorageFileRow _CreateFileControl(StorageFile file)
        {
            // The file is stored in Tag and the view-only flag is passed on, so the row knows its
            // file and whether it may be edited.
            var newFileRow = new StorageFileRow { RadioGroupIndex = 1 };
            newFileRow.Size = new Size(700, 30);
            newFileRow.Tag = file;
            newFileRow.Init(file, _viewOnly);
            newFileRow.FileStateChanged += _fileRow_FileStateChanged;
            newFileRow.FileDeleted += _fileRow_FileDeleted;
            return newFileRow;
        }

        private MultupleStorageFileAddRow _CreateMultipleFileAddContorl()
        {
            MultupleStorageFileAddRow newFileRow = new MultupleStorageFileAddRow {RadioGroupIndex = 1};
            newFileRow.Size = new Size(700, 30);
            // The add row gets the unit of work and the current total, which is later updated
            // through UpdateFilesCount.
            newFileRow.Init(_uow, _filesCount);
            newFileRow.NewFilesAdded += _fileRow_NewFilesAdded;
            newFileRow.FileStateChanged += _fileRow_FileStateChanged;
            return newFileRow;
        }

        private void _fileRow_FileStateChanged(object sender, EventArgs e)
        {
            _OnFileListChanged();
        }

        /// <summary>
        /// Removes a deleted row in place without rebuilding, so the page shows one row fewer until
        /// the next rebuild.
        /// </summary>
        private void _fileRow_FileDeleted(object sender, StorageFileRow.FileDeletedEventArgs e)
        {
            var sfr = sender as Control;
            if (sfr == null) return;

            // A sender that is not in this layout is ignored.
            var lci = m_layout.GetItemByControl(sfr);
            if (lci == null) return;

            try
            {
                m_layout.BeginUpdate();
                m_layout.Controls.Remove(sfr);
                m_layout.Root.Remove(lci);
                _Files.Remove(e.StorageFile);
                // Both counts drop together, keeping the add row and the caption in step with the
                // list.
                _filesCount--;
                _mutiRow.UpdateFilesCount(_filesCount);
                _UpdateMultipleFilesGroupText(_Files.Count);
                // The control is disposed after it leaves the layout, and listeners are notified
                // last.
                sfr.Dispose();
                sfr = null;
                _OnFileDeleted(e.StorageFile);
            }
            finally
            {
                m_layout.EndUpdate();
            }
        }

        /// <summary>
        /// Turns each selected path into a new StorageFile marked "ADDD" and appends it to _Files;
        /// the list is then rebuilt from the first page.
        /// </summary>
        private void _fileRow_NewFilesAdded(object sender, MultupleStorageFileAddRow.NewFilesAddedEventArgs e)
        {

            foreach (string filename in e.FileNames)
            {
                FileVersion fv = _CreateNewFileVersion(filename);
                // Files rejected by _CreateNewFileVersion, for example over the size limit, are
                // skipped without changing the count.
                if (!fv.IsNull())
                {
                    var sf = new StorageFile(_uow);
                    sf.ServerGuid = e.Server.ServerId;
                    sf.ServerName = e.Server.ServerName;
                    sf.CreationTime = DateTime.Now;
                    sf.Guid = Guid.NewGuid().ToString("D");
                    sf.State = "ADDD";
                    sf.FileVersion = fv;

                    _Files.Add(sf);

                    _filesCount++;
                }
            }
            // Raised once for the whole batch, even if every file was skipped.
            _OnFileListAdded();

            _ShowMultipleFiles(_Files);
        }

        #endregion

        #region FileListAdded

        // Определяем член данных.
        public event EventHandler FileListAdded;
        
        /// <summary>
        /// FileListAdded is raised only when handlers exist, but the list-changed notification
        /// always follows.
        /// </summary>
        protected void _OnFileListAdded()
        {
            // Если есть какие-либо объекты, зарегистрировавшиеся для получения уведомлений ...
            if (FileListAdded != null)
            {
                // ... вызываем событие.
                FileListAdded(this, EventArgs.Empty);
            }

            _OnFileListChanged();
        }

        #endregion

        #region File Deleted

        // Объявляем делегат для типа события.
        internal delegate void FileDeletedEventHandler(object sender, StorageFileRow.FileDeletedEventArgs e);

        // Определяем член данных.
        public event FileDeletedEventHandler FileDeleted;

        /// <summary>
        /// Forwards the deleted file to subscribers as a new FileDeletedEventArgs, then raises the
        /// list-changed notification.
        /// </summary>
        private void _OnFileDeleted(StorageFile file)
        {
            // Если есть какие-либо объекты, зарегистрировавшиеся для получения уведомлений ...
            if (FileDeleted != null)
            {
                // ... вызываем событие.
                FileDeleted(this, new StorageFileRow.FileDeletedEventArgs(file));
            }

            _OnFileListChanged();
        }

        #endregion

        #region File State Changed

        /// <summary>
        /// Any row's state change is reported as a list change.
        /// </summary>
        private void _OnFileStateChanged(object sender, EventArgs e)
        {
            _OnFileListChanged();
        }

        #endregion

        /// <summary>
        /// Builds version 1 of a new file, with its bytes stored in the persistent file store under
        /// the version's Guid.
        /// </summary>
        private FileVersion _CreateNewFileVersion(string fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            // 41943040 bytes is 40 * 1024 * 1024, the 40 MB named in the warning; larger files
            // return null.
            if (fileInfo.Length > 41943040)
            {
                MsgBox.ShowWarningBox(MainForm.Global, String.Format("Файл \"{0}\" не будет загружен, поскольку его размер превышает 40 Мб", fileInfo.Name));
                return null;
            }

            string fileExtension = Path.GetExtension(fileName);
            
            var fv = new FileVersion(_uow);
            fv.Guid = Guid.NewGuid().ToString("D");
            fv.FileName = Path.GetFileName(fileName);
            // A path with no extension is looked up as "none", and an empty result falls back to
            // "application/text".
            fv.MimeType = MimeType.GetMimeType(fileExtension.IsEmpty() ? "none" : fileExtension);
            if(fv.MimeType.IsEmpty()) fv.MimeType = "application/text";

            // The whole file is read into memory, and its byte count becomes FileLength.
            byte[] data = File.ReadAllBytes(fileName);
            MainForm.Global.FileStoreRepository.PersistentFileStore.SetContent(fv.Guid, data);
            fv.IsContentLoaded = true;

            fv.Version = 1;
            fv.FileLength = data.Length;
            fv.FileDate = DateTime.Now;
            fv.Transfer.State = "NONE";
            // The initial history entry records the same "ADDD" state given to the StorageFile.
            var fsh = new FileStateHistory(_uow);
            fsh.State = "ADDD";
            fsh.StateDate = DateTime.Now;
            fsh.Comments = String.Empty;
            fv.StateHistory.Add(fsh);
            return fv;
        }

    }
}
