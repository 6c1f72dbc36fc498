/*
 * Shows the storage-file page: an XPO collection of StorageFile bound to the page's unit of work
 * is filtered by state, sorted by the field chosen in the combo, narrowed by the search text
 * through PageHelper, and handed to the StorageFileList control. Init must run first, because it
 * fills the sort combo with SortParam items and creates the collection that every other handler
 * reads. Search edits re-filter the rows, sort changes re-sort and then re-filter, and list events
 * commit the unit of work and reload the collection. The right button commits, opens the upload
 * form for signed files, then commits and reloads again.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    using DRAMEVAN.Reporting.Client.CommonData.Properties;
    using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
    using DRAMEVAN.Reporting.Client.Desk.Controls.Content.StorageFileRow;
    using DRAMEVAN.Reporting.Client.Desk.Forms;
    using DRAMEVAN.Reporting.Client.Desk.Helpers.StorageProvider;
    using DRAMEVAN.Reporting.Client.Desk.Helpers.StorageProvider.Actions;
    using DRAMEVAN.Reporting.Client.Desk.Helpers.StorageProvider.ServerHelpers;
    using DRAMEVAN.Reporting.Client.Desk.Interfaces;
    using DRAMEVAN.Reporting.Client.Desk.Interfaces.Processing;
    using DRAMEVAN.Reporting.Client.Desk.Processors;
    using DRAMEVAN.Reporting.Client.Desk.XPO;
    using DRAMEVAN.Reporting.Client.DataSource;
    using DRAMEVAN.Reporting.Client.Proxy.ProxyAPI.StorageActions;
    using DRAMEVAN.Tools.Client.Helpers;
    using DRAMEVAN.Tools.Common.Entities;
    using DRAMEVAN.Tools.Common.Helpers;
    using DevExpress.Data.Filtering;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraLayout;
    using DevExpress.XtraLayout.Utils;
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class StorageFilePage : BasePageControl
    {
        private System.ComponentModel.IContainer components;
        protected DRAMEVAN.Reporting.Client.Desk.Controls.Content.StorageFileList m_storageFiles;
        protected LabelControl m_lblDivider;
        private LayoutControl m_layoutViewStyle;
        private TextEdit m_edtFindString;
        private LayoutControlGroup m_lcgViewFilterAndStyle;
        private LayoutControlItem m_lciFilterField;
        private ComboBoxEdit m_editSortOrderCombo;
        private LayoutControlItem m_lciSortOrder;
        /// <summary>
        /// Created in Init and null until then. Filter and sorting are applied to this collection,
        /// so the list control only ever receives rows already in the chosen order.
        /// </summary>
        protected DevExpress.Xpo.XPCollection<DRAMEVAN.Reporting.Client.DataSource.StorageFile> _storageFiles;
        /// <summary>
        /// Guard that the two editor handlers check, set while Init rebuilds the combo and while
        /// the search text is cleared in code.
        /// </summary>
        private bool _isLoading;
        internal static NavigationItem NavItem = new NavigationItem("FileStoragePage", "Хранилище документов", "Здесь вы можете загрузить в хранилище любой документ или просмотреть ранее добавленные документы.", Resources.filestorage_64);

        public StorageFilePage()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a single row above the file list, holding the search box and the sort combo.
        /// The sort items added here are replaced with SortParam items in Init.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StorageFilePage));
            this.m_storageFiles = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.StorageFileList();
            this.m_lblDivider = new DevExpress.XtraEditors.LabelControl();
            this.m_layoutViewStyle = new DevExpress.XtraLayout.LayoutControl();
            this.m_editSortOrderCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_edtFindString = new DevExpress.XtraEditors.TextEdit();
            this.m_lcgViewFilterAndStyle = new DevExpress.XtraLayout.LayoutControlGroup();
            this.m_lciFilterField = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_lciSortOrder = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutViewStyle)).BeginInit();
            this.m_layoutViewStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_editSortOrderCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lcgViewFilterAndStyle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciFilterField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciSortOrder)).BeginInit();
            base.SuspendLayout();
            this.m_panelContent.Controls.Add(this.m_layoutViewStyle);
            this.m_panelContent.Controls.Add(this.m_storageFiles);
            this.m_panelContent.Controls.Add(this.m_lblDivider);
            this.m_btnRight.Image = (Image)resources.GetObject("m_btnRight.Image");
            this.m_btnRight.Text = "Отправить...";
            this.m_storageFiles.Dock = DockStyle.Bottom;
            this.m_storageFiles.Location = new Point(0, 0x22);
            this.m_storageFiles.Name = "m_storageFiles";
            this.m_storageFiles.Size = new Size(0x388, 0x192);
            this.m_storageFiles.TabIndex = 2;
            this.m_storageFiles.FileDeleted += new DRAMEVAN.Reporting.Client.Desk.Controls.Content.StorageFileList.FileDeletedEventHandler(this.m_storageFiles_FileDeleted);
            this.m_storageFiles.FileListAdded += new EventHandler(this.m_storageFiles_FileListAdded);
            this.m_storageFiles.FileListChanged += new EventHandler(this.m_storageFiles_FileListChanged);
            this.m_lblDivider.AutoSizeMode = LabelAutoSizeMode.None;
            this.m_lblDivider.Dock = DockStyle.Top;
            this.m_lblDivider.Location = new Point(0, 0);
            this.m_lblDivider.Name = "m_lblDivider";
            this.m_lblDivider.Size = new Size(0x388, 2);
            this.m_lblDivider.TabIndex = 4;
            this.m_layoutViewStyle.AllowCustomizationMenu = false;
            this.m_layoutViewStyle.Controls.Add(this.m_editSortOrderCombo);
            this.m_layoutViewStyle.Controls.Add(this.m_edtFindString);
            this.m_layoutViewStyle.Dock = DockStyle.Fill;
            this.m_layoutViewStyle.Location = new Point(0, 2);
            this.m_layoutViewStyle.Name = "m_layoutViewStyle";
            this.m_layoutViewStyle.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layoutViewStyle.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layoutViewStyle.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroups;
            this.m_layoutViewStyle.OptionsView.HighlightFocusedItem = true;
            this.m_layoutViewStyle.Root = this.m_lcgViewFilterAndStyle;
            this.m_layoutViewStyle.Size = new Size(0x388, 0x20);
            this.m_layoutViewStyle.TabIndex = 5;
            this.m_layoutViewStyle.Text = "layoutControl1";
            this.m_editSortOrderCombo.Location = new Point(0x2e2, 4);
            this.m_editSortOrderCombo.Name = "m_editSortOrderCombo";
            this.m_editSortOrderCombo.Properties.Appearance.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 0xcc);
            this.m_editSortOrderCombo.Properties.Appearance.Options.UseFont = true;
            this.m_editSortOrderCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.m_editSortOrderCombo.Properties.Items.AddRange(new object[] { "Имя файла", "Размер", "Регион", "Дата загрузки", "Состояние" });
            this.m_editSortOrderCombo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.m_editSortOrderCombo.Size = new Size(0xa2, 0x16);
            this.m_editSortOrderCombo.StyleController = this.m_layoutViewStyle;
            this.m_editSortOrderCombo.TabIndex = 8;
            this.m_editSortOrderCombo.SelectedIndexChanged += new EventHandler(this.m_editSortOrderCombo_SelectedIndexChanged);
            this.m_edtFindString.Location = new Point(0x31, 4);
            this.m_edtFindString.Name = "m_edtFindString";
            this.m_edtFindString.Properties.Appearance.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 0xcc);
            this.m_edtFindString.Properties.Appearance.Options.UseFont = true;
            this.m_edtFindString.Size = new Size(0x241, 0x16);
            this.m_edtFindString.StyleController = this.m_layoutViewStyle;
            this.m_edtFindString.TabIndex = 4;
            this.m_edtFindString.EditValueChanged += new EventHandler(this.m_edtFindString_EditValueChanged);
            this.m_lcgViewFilterAndStyle.AllowDrawBackground = false;
            this.m_lcgViewFilterAndStyle.AllowHide = false;
            this.m_lcgViewFilterAndStyle.AppearanceGroup.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 0xcc);
            this.m_lcgViewFilterAndStyle.AppearanceGroup.Options.UseFont = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 0xcc);
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Options.UseFont = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.TextOptions.HAlignment = HorzAlignment.Far;
            this.m_lcgViewFilterAndStyle.CustomizationFormText = "m_layoutRoot";
            this.m_lcgViewFilterAndStyle.GroupBordersVisible = false;
            this.m_lcgViewFilterAndStyle.Items.AddRange(new BaseLayoutItem[] { this.m_lciFilterField, this.m_lciSortOrder });
            this.m_lcgViewFilterAndStyle.Location = new Point(0, 0);
            this.m_lcgViewFilterAndStyle.Name = "m_lcgViewFilterAndStyle";
            this.m_lcgViewFilterAndStyle.OptionsItemText.TextToControlDistance = 8;
            this.m_lcgViewFilterAndStyle.Size = new Size(0x388, 0x20);
            this.m_lcgViewFilterAndStyle.Text = "m_lcgViewFilterAndStyle";
            this.m_lcgViewFilterAndStyle.TextVisible = false;
            this.m_lciFilterField.Control = this.m_edtFindString;
            this.m_lciFilterField.CustomizationFormText = "Строка поиска:";
            this.m_lciFilterField.Location = new Point(0, 0);
            this.m_lciFilterField.Name = "m_lciFilterField";
            this.m_lciFilterField.Padding = new DevExpress.XtraLayout.Utils.Padding(4);
            this.m_lciFilterField.Size = new Size(630, 0x20);
            this.m_lciFilterField.Text = "Найти:";
            this.m_lciFilterField.TextAlignMode = TextAlignModeItem.AutoSize;
            this.m_lciFilterField.TextSize = new Size(40, 0x10);
            this.m_lciFilterField.TextToControlDistance = 5;
            this.m_lciSortOrder.Control = this.m_editSortOrderCombo;
            this.m_lciSortOrder.CustomizationFormText = "Сортировать по:";
            this.m_lciSortOrder.Location = new Point(630, 0);
            this.m_lciSortOrder.Name = "m_lciSortOrder";
            this.m_lciSortOrder.Padding = new DevExpress.XtraLayout.Utils.Padding(4);
            this.m_lciSortOrder.Size = new Size(0x112, 0x20);
            this.m_lciSortOrder.Text = "Сортировать по:";
            this.m_lciSortOrder.TextAlignMode = TextAlignModeItem.AutoSize;
            this.m_lciSortOrder.TextSize = new Size(0x63, 0x10);
            this.m_lciSortOrder.TextToControlDistance = 5;
            base.Name = "StorageFilePage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutViewStyle)).EndInit();
            this.m_layoutViewStyle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_editSortOrderCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lcgViewFilterAndStyle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciFilterField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciSortOrder)).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Each call replaces the filter outright and clears the sorting, so the collection never
        /// holds more than one sort property.
        /// </summary>
        protected void ApplyFilesFilterAndSorting()
        {
            // Files in state "DELD" are always kept out of the collection, whatever the search
            // text or sort order.
            this._storageFiles.Filter = new BinaryOperator("State", "DELD", BinaryOperatorType.NotEqual);
            // Without this Clear, each combo change would append another SortProperty, and earlier
            // choices would keep ordering ahead of the new one.
            this._storageFiles.Sorting.Clear();
            // Upload date sorts newest first and every other field sorts ascending. The cast
            // assumes that Init has already replaced the designer's plain strings with SortParam
            // items, so this must not run before Init.
            if (((SortParam) this.m_editSortOrderCombo.SelectedItem).SortFieldName == "CreationTime")
            {
                // The field name gets the "<StorageFile>" prefix so that XPO resolves it as a
                // member of StorageFile. For example, "FileSize" becomes "<StorageFile>FileSize".
                this._storageFiles.Sorting.Add(new SortProperty(string.Format("<StorageFile>{0}", ((SortParam) this.m_editSortOrderCombo.SelectedItem).SortFieldName), DevExpress.Xpo.DB.SortingDirection.Descending));
            }
            else
            {
                this._storageFiles.Sorting.Add(new SortProperty(string.Format("<StorageFile>{0}", ((SortParam) this.m_editSortOrderCombo.SelectedItem).SortFieldName), DevExpress.Xpo.DB.SortingDirection.Ascending));
            }
        }

        /// <summary>
        /// Rebuilds the visible rows from the current collection and search text first, and then
        /// asks the list control to refresh its files.
        /// </summary>
        public override void ProcessDataUpdates()
        {
            this.ShowStorage(false);
            this.m_storageFiles.UpdateFiles();
        }

        /// <summary>
        /// isInit is true only from Init, where the list control also receives the page's unit of
        /// work. Later calls just replace the shown rows. Either way the bottom buttons are updated
        /// afterwards, since the visible rows have changed.
        /// </summary>
        protected virtual void ShowStorage(bool isInit)
        {
            // Besides the search text, PageHelper drops files whose server is missing or inactive.
            // An empty search box therefore still hides those files.
            List<DRAMEVAN.Reporting.Client.DataSource.StorageFile> storageFilesToShow = this._GetStorageFilesToShow(this._storageFiles, this.m_edtFindString.Text);
            if (isInit)
            {
                this.m_storageFiles.Init(storageFilesToShow, base.Uow);
            }
            else
            {
                this.m_storageFiles._ShowMultipleFiles(storageFilesToShow);
            }
            this.UpdateBottomButtons();
        }

        /// <summary>
        /// No TaskData is passed, so this filtering cannot be cancelled part-way and always walks
        /// the whole collection.
        /// </summary>
        private List<DRAMEVAN.Reporting.Client.DataSource.StorageFile> _GetStorageFilesToShow(XPCollection<DRAMEVAN.Reporting.Client.DataSource.StorageFile> filesCollection, string filterText) =>
            PageHelper.FilterCustomStorageFiles(filesCollection, filterText);
        internal override NavigationItem ThisNavItem =>
            NavItem;
        internal FileStoragePageData PageData =>
            base.PageData as FileStoragePageData;
        internal override Color RightBottomButtonBackColor =>
            Color.Green;
        internal virtual bool ViewOnly =>
            false;

        /// <summary>
        /// Clears the selection of a TextEdit that gains focus. Any other sender is ignored.
        /// </summary>
        protected void OnTextEditEnter(object sender)
        {
            if (sender is TextEdit)
            {
                ((TextEdit) sender).DeselectAll();
            }
        }

        public override bool CanLeave()
        {
            // A save failure is logged and shown, and leaving proceeds. Only an explicit false
            // result from _SaveData keeps the user here.
            try
            {
                if (!this._SaveData())
                {
                    return false;
                }
            }
            catch (Exception exception)
            {
                Logging.ApplicationLogger.Error(Errors.FormatError(exception));
                MsgBox.ShowErrorBox(base.ParentForm, "Ошибка при сохранении состояния репозитория.", exception);
            }
            return true;
        }

        /// <summary>
        /// base.Init runs first because PageData reads the data it stores. Any payload other than
        /// FileStoragePageData makes the cast yield null, and the page then throws.
        /// </summary>
        internal override void Init(object pageData)
        {
            base.Init(pageData);
            if (this.PageData == null)
            {
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
            }
            // _isLoading stays set while the combo items are rebuilt. This keeps
            // SelectedIndexChanged from sorting a collection that does not exist yet.
            this._isLoading = true;
            // The designer adds plain string items, and ApplyFilesFilterAndSorting cannot cast
            // those to SortParam, so they are cleared first.
            this.m_editSortOrderCombo.Properties.Items.Clear();
            this.m_editSortOrderCombo.Properties.Items.Add(new SortParam("Дата загрузки", "CreationTime"));
            this.m_editSortOrderCombo.Properties.Items.Add(new SortParam("Имя файла", "DisplayFileName"));
            this.m_editSortOrderCombo.Properties.Items.Add(new SortParam("Размер файла", "FileSize"));
            this.m_editSortOrderCombo.Properties.Items.Add(new SortParam("Регион", "DisplayServerName"));
            this.m_editSortOrderCombo.Properties.Items.Add(new SortParam("Состояние файла", "DisplayFileState"));
            // Index 0 is upload date, so a fresh page opens sorted newest first.
            this.m_editSortOrderCombo.SelectedIndex = 0;
            // The collection is bound to the page's unit of work. Commits in _SaveData and
            // deletions from the list therefore act on the same session.
            this._storageFiles = new XPCollection<DRAMEVAN.Reporting.Client.DataSource.StorageFile>(base.Uow);
            // Sorting is set before the first ShowStorage, so the list opens already ordered
            // newest first.
            this.ApplyFilesFilterAndSorting();
            // The only call with isInit true, which binds the list control to this page's unit of
            // work.
            this.ShowStorage(true);
            // Reset only on the normal path. If anything above throws, the flag stays set and the
            // two editor handlers keep doing nothing.
            this._isLoading = false;
        }

        /// <summary>
        /// Always reports the data as valid.
        /// </summary>
        internal virtual bool CheckData() =>
            true;

        /// <summary>
        /// Commits only when a transaction is open. Otherwise it does nothing and returns true.
        /// Exceptions from CommitTransaction reach the caller, and CanLeave and the right button
        /// catch them.
        /// </summary>
        protected virtual bool _SaveData()
        {
            if (base.Uow.InTransaction)
            {
                base.Uow.CommitTransaction();
            }
            return true;
        }

        /// <summary>
        /// Goes back with no save of its own.
        /// </summary>
        protected override void OnLeftButtonClick()
        {
            MainForm.Global.NavigateBack();
        }

        protected override void OnRightButtonClick()
        {
            // The upload is offered only when at least one file is signed and its server is
            // active. Otherwise the user gets an error and nothing is saved.
            if (this._getFilesToUpload(this._storageFiles) == 0)
            {
                MsgBox.ShowErrorBox(base.ParentForm, "Нет ни одного файла со статусом \"Подписан\".");
            }
            else if (this._SaveData())
            {
                try
                {
                    UploadStorageFilesForm.Execute(base.ParentForm);
                    // The page commits again after the upload form closes and then reloads the
                    // collection, so the list shows the states the upload changed.
                    this._SaveData();
                    this._storageFiles.Reload();
                    this.ProcessDataUpdates();
                }
                catch (Exception exception)
                {
                    Logging.ApplicationLogger.Error(Errors.FormatError(exception));
                    MsgBox.ShowErrorBox(base.ParentForm, "Ошибка при сохранении состояния репозитория.", exception);
                }
            }
        }

        /// <summary>
        /// This counts files in state "SIGN" whose regional server is active. It is the same set
        /// the right button sends.
        /// </summary>
        private int _getFilesToUpload(XPCollection<DRAMEVAN.Reporting.Client.DataSource.StorageFile> storageFiles)
        {
            // Counts matching files instead of stopping at the first one. For example, with three
            // files where two are "SIGN" and one of those is on an inactive server, the result is
            // 1 and the upload is offered.
            int num = 0;
            using (IEnumerator<DRAMEVAN.Reporting.Client.DataSource.StorageFile> enumerator = storageFiles.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DRAMEVAN.Reporting.Client.DataSource.StorageFile current = enumerator.Current;
                    // State is checked first, so GetServer is called only for signed files.
                    if ((current.State == "SIGN") && MainForm.Global.ServerManager.GetServer(current.ServerGuid).IsActive)
                    {
                        num++;
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Empty hook, called from FileListChanged after the reload and before UpdateStates, so
        /// derived pages can fix data states on freshly loaded objects.
        /// </summary>
        protected virtual void AdjustDataStates()
        {
        }

        /// <summary>
        /// Order matters here: commit, reload, adjust states, then refresh states and buttons, so
        /// each step sees the result of the one before.
        /// </summary>
        private void m_storageFiles_FileListChanged(object sender, EventArgs e)
        {
            // Pending changes are committed before Reload so that reloading does not discard them.
            this._SaveData();
            this._storageFiles.Reload();
            this.AdjustDataStates();
            this.UpdateStates();
            this.UpdateBottomButtons();
        }

        private void m_storageFiles_FileDeleted(object sender, DRAMEVAN.Reporting.Client.Desk.Controls.Content.StorageFileRow.FileDeletedEventArgs e)
        {
            // This only removes the file from the in-memory collection. It is persisted by the
            // next _SaveData.
            this._storageFiles.Remove(e.StorageFile);
        }

        private void m_storageFiles_FileListAdded(object sender, EventArgs e)
        {
            // Clearing the search text raises EditValueChanged. The flag stops that handler from
            // re-filtering, because the list is already updated by the code that added the files.
            this._isLoading = true;
            this.m_edtFindString.Text = string.Empty;
            this._isLoading = false;
        }

        private void m_edtFindString_EditValueChanged(object sender, EventArgs e)
        {
            // Typing re-filters on every change without re-sorting. Focus is restored afterwards
            // because rebuilding the list can move it.
            if (!this._isLoading)
            {
                this.ShowStorage(false);
                this.m_edtFindString.Focus();
            }
        }

        private void m_editSortOrderCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._isLoading)
            {
                // The sort is reapplied to the collection before the rows are rebuilt. Otherwise
                // the list would still show the old order.
                this.ApplyFilesFilterAndSorting();
                // ShowStorage re-applies the current search text, so changing the sort keeps the
                // filter.
                this.ShowStorage(false);
            }
        }
    }
}
