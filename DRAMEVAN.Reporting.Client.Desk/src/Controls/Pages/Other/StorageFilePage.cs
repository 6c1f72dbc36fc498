/*
 * Shows the user's stored files in a DevExpress grid and lets them add, comment on, open, sign,
 * delete, upload and export those files. Init creates an XPO collection over the page's unit of
 * work, and LoadData must follow it: an async task reloads and filters that collection into a
 * list, and the completion callback binds the list to the grid. Files added through the add-row
 * control and files deleted from the grid are changed directly in that bound list, and are written
 * to storage only when the unit of work commits. The add control's state-change event, the upload
 * button and data-update notifications commit, reload and refresh the grid. Selection changes
 * recompute which action buttons are visible from the states of every chosen row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.Desk.Misc.Helpers;
using DRAMEVAN.Tools.Client;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using Logging = DRAMEVAN.Tools.Common.Helpers.Logging;
using Logger = DRAMEVAN.Reporting.Client.API.Misc.Logger;
using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;
using XtraGlassButton = DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other
{
    /// <summary>
    /// The grid page for the file store. Row coloring, display, saving and the view-only flag are
    /// virtual, so a derived page can change them without touching the button handlers.
    /// </summary>
    internal class StorageFilePage : BasePageControl
    {
        /// <summary>
        /// Created in Init over Uow and reloaded by LoadFiles, by the upload flow and by the
        /// file-state handler. The upload button counts signed files from this collection, not from
        /// the rows shown.
        /// </summary>
        private XPCollection<StorageFile> _storageFiles;
        /// <summary>
        /// The list the grid is bound to. The add handler appends new files and the delete handler
        /// removes deleted ones directly, so until the next load it can differ from the collection.
        /// </summary>
        private List<StorageFile> _storageFilesToShow;

        /// <summary>
        /// Set only when the comments button opens the popup, and cleared on close-up or when the
        /// editor loses focus. The Leave handler closes the popup only while this is true.
        /// </summary>
        private bool _commentsAreShown;
        /// <summary>
        /// Guid of the last file added through the add control. FocusStorageFileRow reads it after
        /// the next file-state change and clears it.
        /// </summary>
        private string _fileGuidToFocus;

        /// <summary>
        /// Becomes true after the first successful load, so the add control's event handlers are
        /// attached only once.
        /// </summary>
        private bool _mfaControlInited;

        /// <summary>
        /// Owns the components created with it, including toolTipController1. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraGrid.GridControl m_gd;
        private DevExpress.XtraGrid.Views.Grid.GridView m_gv;
        private DevExpress.XtraGrid.Columns.GridColumn m_gc_id;
        private DevExpress.XtraGrid.Columns.GridColumn m_gc_region;
        private DevExpress.XtraGrid.Columns.GridColumn m_gc_name;
        private DevExpress.XtraGrid.Columns.GridColumn m_gc_size;
        private DevExpress.XtraGrid.Columns.GridColumn m_gc_state;
        private DevExpress.XtraGrid.Columns.GridColumn m_gc_date;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private DevExpress.XtraEditors.PanelControl m_panel_adding;
        private DevExpress.XtraEditors.PanelControl m_panel_buttons;
        private XtraGlassButton m_btnComments;
        private XtraGlassButton m_btnSign;
        private XtraGlassButton m_btnDelete;
        private XtraGlassButton m_btnOpen;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected XtraGlassButton m_btnExport;
        /// <summary>
        /// Unbound object column. Its cells are the file-type icons supplied by
        /// m_gv_CustomUnboundColumnData.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn m_gc_mime;
        private DevExpress.XtraEditors.PopupContainerControl m_popComments;
        private DevExpress.XtraEditors.MemoEdit m_edtComments;
        /// <summary>
        /// Zero-width popup editor that hosts m_popComments. The comments button opens and closes
        /// it.
        /// </summary>
        private DevExpress.XtraEditors.PopupContainerEdit m_pop;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraGrid.Columns.GridColumn m_gc_author;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        /// <summary>
        /// Add-row control. Its NewFilesAdded and FileStateChanged events are attached after the
        /// first load, not in the designer code.
        /// </summary>
        private MultupleStorageFileAddRow m_msfr_add;
        /// <summary>
        /// Updated from the grid's RowCountChanged event.
        /// </summary>
        private DevExpress.XtraEditors.LabelControl m_lbl_Count;

        /// <summary>
        /// Shared by every instance of the page and returned by ThisNavItem, so navigation code can
        /// identify this page without creating one.
        /// </summary>
        internal static readonly NavigationItem NavItem = new NavigationItem("FileStoragePage"
            , "Хранилище документов"
            , "Здесь вы можете загрузить в хранилище любой документ или просмотреть ранее добавленные документы."
            , Properties.Resources.filestorage_64
            );

        /// <summary>
        /// ChoosenRows always includes the focused row, so this is true only when at least two
        /// distinct rows take part. One selected row with the focus on another row gives a count of
        /// 2 and counts as multi-select.
        /// </summary>
        private bool IsMultiSelect
        {
            get { return ChoosenRows.Count > 1; }
        }

        /// <summary>
        /// Always false here. A derived page can override it, and nothing in this class reads it.
        /// </summary>
        internal virtual bool ViewOnly
        {
            get { return false; }
        }

        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        /// <summary>
        /// Null when Init was given data of another type. Init throws in that case before the other
        /// members use it.
        /// </summary>
        private FileStoragePageData PageData
        {
            get { return base.PageData as FileStoragePageData; }
        }

        internal override Color RightBottomButtonBackColor
        {
            get { return Color.Green; }
        }
        #region Initialisation

        /// <summary>
        /// Casts the grid's focused row. UpdateButtonsState treats a null result as "nothing
        /// focused" and hides every action button.
        /// </summary>
        private StorageFile FocusedStorageFile
        {
            get { return (StorageFile) m_gv.GetFocusedRow(); }
        }

        /// <summary>
        /// Returns the selected row handles plus the focused handle if it was not already among
        /// them. So a focused row that is not highlighted still counts, and the list is never empty
        /// while a row is focused.
        /// </summary>
        private List<int> ChoosenRows
        {
            get
            {
                // Works on a copy, so adding the focused handle does not change the grid's own
                // selection.
                var choosenRows = new List<int>(m_gv.GetSelectedRows());
                if (!choosenRows.Contains(m_gv.FocusedRowHandle))
                    choosenRows.Add(m_gv.FocusedRowHandle);

                return choosenRows;
            }
        }

        /// <summary>
        /// The page data must be FileStoragePageData. Any other type throws before the unit of work
        /// is used.
        /// </summary>
        internal override void Init(object pageData)
        {
            // base.Init runs first, because the PageData cast below reads the value that base.Init
            // stores.
            base.Init(pageData);

            if (PageData == null) throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

            // The collection uses the same unit of work as the objects the add handler creates.
            // One commit of Uow therefore saves new files, deletions, comment edits and state
            // changes together.
            _storageFiles = new XPCollection<StorageFile>(Uow);

            m_msfr_add.UseFocusedColor = false;

            // The designer creates the export button disabled, and it is enabled here once the
            // page has its data.
            m_btnExport.Enabled = true;

            // Each action button gets its own background color, which overrides the colors set in
            // the designer.
            m_btnOpen.BackColor = PageHelper.DefaultButtonBackColor;
            m_btnSign.BackColor = Color.DarkOrange;
            m_btnDelete.BackColor = Color.DarkRed;
            m_btnComments.BackColor = Color.MediumPurple;

            m_btnComments.Image = Properties.Resources.symbol_attach_20_75;
            m_btnOpen.Text = "   Открыть...";

            // Field names are set in code and must match StorageFile property names exactly. A
            // name that does not match leaves that column's cells empty without raising an error.
            m_gc_id.FieldName = "Guid";
            m_gc_name.FieldName = "FileName";
            m_gc_region.FieldName = "ServerName";
            m_gc_size.FieldName = "DisplayFileLength";
            m_gc_date.FieldName = "CreationTime";
            m_gc_state.FieldName = "DisplayFileState";
            m_gc_author.FieldName = "DisplayCreatorName";

            // These settings override the designer's row height and font, and add a visible
            // separator color between rows.
            m_gv.RowHeight = 26;
            m_gv.Appearance.RowSeparator.BackColor = Color.WhiteSmoke;
            m_gv.Appearance.RowSeparator.Options.UseBackColor = true;
            m_gv.Appearance.Row.Font = new Font("Tahoma", 8.75f, FontStyle.Regular, GraphicsUnit.Point, 204);

            // Newest uploads come first by default.
            m_gc_date.SortIndex = 0;
            // Together with SortIndex 0, this makes creation time the primary sort key, newest
            // first. The user can still re-sort by clicking a header.
            m_gc_date.SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
        }

        public override void LoadData()
        {
            // A second load is ignored while any async operation is running, so a refresh asked
            // for during that time is dropped.
            if (AsyncManager.IsOperationProcessingNow)
                return;

            // LoadFiles runs inside the task. Any exception is stored on taskdata so the manager
            // reports it with errorMessage, and Done in finally always signals completion, even on
            // failure.
            AsyncManager.StartAsyncTask(false, (taskdata =>
                                                   {
                                                       try
                                                       {
                                                           LoadFiles(taskdata);
                                                       }
                                                       catch (Exception ex)
                                                       {
                                                           taskdata.ResultException = ex;
                                                       }
                                                       finally
                                                       {
                                                           taskdata.Done();
                                                       }
                                                   }),
                                        _DataLoadingDone
                                        , null
                                        , errorMessage: "Ошибка при загрузке списка файлов хранилища"
                                        , failMessageAction: (r =>
                                        {
                                              // If loading fails, the page navigates back instead
                                              // of showing an empty grid.
                                              MainForm.Global.NavigateBack();
                                        }));
        }

        /// <summary>
        /// Runs after a load has finished. The grid is bound before the add control is set up, so
        /// the add handler's appends always go to a list that already exists.
        /// </summary>
        private void _DataLoadingDone(TaskData taskData)
        {
            ShowStorage();
            _InitMultiplyFileAddControl();
        }

        /// <summary>
        /// Called after every load, but the guard makes everything below run only once per page
        /// instance.
        /// </summary>
        private void _InitMultiplyFileAddControl()
        {
            // Runs once after the first successful load. Without this guard the event handlers
            // would be attached again on every reload and fire several times.
            if (_mfaControlInited) return;

            // Group index and size are set before Init, so the control sets itself up with them.
            m_msfr_add.RadioGroupIndex = 1;
            m_msfr_add.Size = new Size(700, 30);
            m_msfr_add.Init();
            // New files go into the bound list without a reload. A state change commits, reloads
            // and focuses the last added file.
            m_msfr_add.NewFilesAdded += m_fileRow_NewFilesAdded;
            m_msfr_add.FileStateChanged += m_storageFiles_FileListChanged;
            _mfaControlInited = true;
        }

        /// <summary>
        /// Runs on the async task's thread. Binding to the grid happens later in _DataLoadingDone.
        /// </summary>
        private void LoadFiles(TaskData taskData)
        {
            // Reload fetches the collection again through Uow. This runs inside the async task,
            // before any binding.
            _storageFiles.Reload();

            // The list is replaced as a whole, and ShowStorage binds it after the task completes.
            _storageFilesToShow = _GetStorageFilesToShow(taskData, _storageFiles);
        }

        /// <summary>
        /// Virtual, so a derived page can change how the loaded list is shown. It prepares creator
        /// names, decides if the region column is shown, binds the list, then refreshes the bottom
        /// buttons.
        /// </summary>
        protected virtual void ShowStorage()
        {
            // An empty string means "no server seen yet". With server guids A, A, B, the first
            // file sets lastRegion to A, the second matches, and B sets differs. A file whose
            // ServerGuid is empty never changes the result.
            var lastRegion = "";
            var differs = false;
            // This must run before binding, so rows with no creator name show the current user's
            // description.
            StorageFile.SetEmptyCreatorNameString(MainForm.Global.ServerManager.UserDescription);

            // Stops at the second distinct server. The region column is shown only when the list
            // mixes servers, and an empty list keeps it hidden.
            foreach (var storageFile in _storageFilesToShow)
            {
                if (storageFile.ServerGuid != lastRegion)
                {
                    if (lastRegion == "")
                        lastRegion = storageFile.ServerGuid;
                    else
                    {
                        differs = true;
                        break;
                    }
                }
            }

            try
            {
                // BeginUpdate/EndUpdate batch the column change and the rebinding into one
                // repaint. The finally block makes EndUpdate run even if binding throws.
                m_gd.BeginUpdate();

                m_gc_region.Visible = differs;
                m_gd.DataSource = _storageFilesToShow;
            }
            finally
            {
                m_gd.EndUpdate();
            }

            // Bottom buttons are refreshed only after binding, so they reflect the new data.
            UpdateBottomButtons();
        }


        /// <summary>
        /// The empty string and the task data are passed to the shared filter helper, and its
        /// result is the list the grid shows.
        /// </summary>
        private List<StorageFile> _GetStorageFilesToShow(TaskData taskData, XPCollection<StorageFile> filesCollection)
        {
            return PageHelper.FilterCustomStorageFiles(filesCollection, "", taskData);
        }

        #endregion

        /// <summary>
        /// Only StorageFilesChanged reloads, and every other update type is ignored. The reload
        /// goes through LoadData, so it is dropped while another async operation is running.
        /// </summary>
        public override void ProcessDataUpdates(UpdateType type)
        {
            if (type == UpdateType.StorageFilesChanged)
                LoadData();
        }

        /// <summary>
        /// Проверка может ли пользователь покинуть эту страницу (проверка вводимых данных).
        /// </summary>
        /// <returns>Возвращает true, если может покинуть эту страницу</returns>
        public override bool CanLeave()
        {
            try
            {
                // Leaving is blocked only when saving returns false. An exception is logged, and
                // the user is still allowed to leave.
                if (!SaveData())
                    return false;
            }
            catch (Exception e)
            {
                Logging.ApplicationLogger.Error(e);
            }

            return true;
        }

        /// <summary>
        /// Always true. A derived page can override it, and nothing in this class calls it.
        /// </summary>
        internal virtual bool CheckData()
        {
            return true;
        }

        /// <summary>
        /// Commits only when a transaction is open. Otherwise it does nothing and reports success.
        /// </summary>
        protected virtual bool SaveData()
        {
            // New files, deletions and comment edits made through this page sit in Uow until this
            // commit.
            if (Uow.InTransaction)
                Uow.CommitTransaction();

            return true;
        }
        
        /// <summary>
        /// Called on selection change, after a file-state change and after signing. The flags start
        /// from the focused file and are then widened by every chosen row. For example, a focused
        /// "RECV" file plus a chosen "ADDD" file gives multi-select with isNew set: sign reads
        /// "Подписать", delete is shown and open is hidden.
        /// </summary>
        protected void UpdateButtonsState()
        {
            var selectedFile = FocusedStorageFile;
            if (selectedFile == null)
            {
                m_btnComments.Visible = false;
                m_btnSign.Visible = false;
                m_btnDelete.Visible = false;
                m_btnOpen.Visible = false;
                return;
            }

            // These start from the focused file only. The loop below can only set them, never
            // clear them.
            var recievedFile = (selectedFile.State == "RECV");
            var canBeSigned = (selectedFile.State == "ADDD" || selectedFile.State == "SIGN");
            var isNew = (selectedFile.State == "ADDD");

            // The flags only ever go from false to true. The buttons show an action if any chosen
            // row allows it, and the click handlers skip rows that do not fit.
            foreach (var handle in ChoosenRows)
            {
                // Rows are read by handle, so a handle that the grid returns no row for would make
                // the state checks below throw.
                var file = (StorageFile)m_gv.GetRow(handle);

                // "ACTI" counts as received here, but the single-row branches below test only
                // "RECV".
                if (file.State == "RECV" || file.State == "ACTI")
                    recievedFile = true;
                if (file.State == "ADDD" || file.State == "SIGN")
                    canBeSigned = true;

                if (file.State == "ADDD")
                    isNew = true;

                // Every flag is already true, so the rest of the rows cannot change the result.
                if (recievedFile && canBeSigned && isNew)//если в выбранных файлах уже все варианты встречались
                    break;
            }

            // Set to visible first, then overwritten by the combined condition a few steps below.
            m_btnSign.Visible = true;
            // Open works on one file only. It is hidden in multi-select and for an "ACTI" focused
            // file.
            m_btnOpen.Visible = !IsMultiSelect && selectedFile.State != "ACTI";

            // Delete is enabled and visible if any chosen row is "ADDD" or "SIGN". The delete
            // handler skips the rows that are not.
            m_btnDelete.Enabled = canBeSigned;
            m_btnDelete.Visible = canBeSigned;
            // A single received file reuses the sign button as "Copy link". In multi-select it is
            // shown only when at least one new file is chosen.
            m_btnSign.Enabled = m_btnSign.Visible = isNew || (!IsMultiSelect && selectedFile.State == "RECV");
            // Comments are edited for one new file at a time only.
            m_btnComments.Visible = !IsMultiSelect && selectedFile.State == "ADDD";
            // The popup editor stays hidden and zero-width. It is only used as the anchor for the
            // comments popup.
            m_pop.Visible = !IsMultiSelect && (selectedFile.State == "ADDD");

            // In multi-select the sign button always signs, and it takes the delete button's size
            // so the two line up.
            if (IsMultiSelect)
            {
                m_btnSign.Text = "    Подписать";
                m_btnSign.Size = m_btnDelete.Size;
            }
            else
            {
                // For a single "RECV" file, open becomes "Скачать" and sign becomes "Копировать
                // ссылку", widened to 170 for the longer text. Every other state puts back the
                // normal labels and the designer width of 116, so moving focus back restores the
                // layout.
                if(selectedFile.State == "RECV")
                {
                    m_btnOpen.Text = "Скачать";
                    m_btnOpen.Image = Properties.Resources.symbol_download_20_75;
                    m_btnSign.Text = "    Копировать ссылку";
                    m_btnSign.Width = 170;
                }
                else
                {
                    m_btnOpen.Text = "   Открыть...";
                    m_btnOpen.Image = Properties.Resources.symbol_document_20_75;
                    m_btnSign.Text = "    Подписать";
                    m_btnSign.Width = 116;
                }

            }

            // The comments label is reset on every call, whatever the earlier branches did.
            m_btnComments.Text = "    Комментарий";
        }

        /// <summary>
        /// Builds a new version object in Uow for one local file. Its content goes into the
        /// persistent store under a new Guid, it is version 1 with no transfer started, and its
        /// first history entry is "ADDD" with an undated timestamp that the caller fills in.
        /// </summary>
        private FileVersion _CreateNewFileVersion(RemoteServerBase srv, string fileName)
        {
            var fi = new FileInfo(fileName);

            // The quota check runs before the file is read, so oversized files are never loaded
            // into memory. Returning null makes the caller skip the file.
            if (fi.Length > srv.StorageFileQuota)
            {
                // Bytes are converted to megabytes for the message: 10485760 bytes shows as 10.
                var quota = srv.StorageFileQuota / 1048576.0;
                MsgBox.ShowWarningBox(MainForm.Global, String.Format("Файл \"{0}\" не будет загружен, поскольку его размер превышает {1:00} Мб", fi.Name, quota));
                return null;
            }

            // GetExtension keeps the leading dot, so "report.pdf" gives ".pdf", and a file with no
            // extension gives an empty string.
            var ext = Path.GetExtension(fileName);
            // The "D" format gives a 36-character lowercase guid with hyphens. The persistent
            // store uses it as the content key.
            var result = new FileVersion(Uow)
            {
                Guid = Guid.NewGuid().ToString("D"),
                FileName = Path.GetFileName(fileName),
                MimeType = MimeType.GetMimeType(ext.IsEmpty() ? "none" : ext),
            };


            // This fallback is used when no MIME type is found for the extension, including files
            // with no extension, which are looked up as "none".
            if (result.MimeType.IsEmpty()) result.MimeType = "application/text";

            // The whole file is read into memory at once, and only after the quota check has
            // passed.
            var content = File.ReadAllBytes(fileName);

            // Content is stored under the version's Guid before anything is committed. Open and
            // sign later read it back under the same key.
            MainForm.Global.FileStoreRepository.PersistentFileStore.SetContent(result.Guid, content);
            result.IsContentLoaded = true;

            result.Version = 1;
            result.FileLength = content.Length;
            // A transfer state of "NONE" means no upload has been prepared. Signing later fills in
            // the part count, hash and ticket.
            result.Transfer.State = "NONE";

            // DateTime.MinValue marks this history entry as undated. The add handler finds entries
            // with that value and stamps them with server time.
            var stateHistory = new FileStateHistory(Uow)
            {                
                State = "ADDD",
                StateDate = DateTime.MinValue,
                Comments = string.Empty
            };

            result.StateHistory.Add(stateHistory);

            return result;
        }

        #region Grid Events

        /// <summary>
        /// Called for every painted cell. The state color is applied first, and the selection
        /// adjustment below then works from that color.
        /// </summary>
        protected virtual void OnRowCellStyle(RowCellStyleEventArgs e)
        {
            // The auto-filter row and invalid handles keep their default look.
            if ((!m_gv.IsValidRowHandle(e.RowHandle)) || ((e.RowHandle == GridControl.AutoFilterRowHandle)))
                return;
           
            // Only data rows have a StorageFile behind them. Other row kinds keep their default
            // colors.
            if (m_gv.IsDataRow(e.RowHandle))
            {
                var currentReport = (StorageFile)m_gv.GetRow(e.RowHandle);
                if (currentReport != null)
                {
                    AdjustRowAppearance(currentReport.State, e.Appearance);
                }
            }
            // Selected or focused rows take the state color made stronger and darker instead of
            // the grid's own selection color, so the state can still be seen.
            if (m_gv.IsRowSelected(e.RowHandle) || m_gv.FocusedRowHandle == e.RowHandle)
            {
                e.Appearance.BackColor = ColorHelper.SetColorMoreIntensive(e.Appearance.BackColor, 200);
                e.Appearance.BackColor = ColorHelper.SetColorDarker(e.Appearance.BackColor, 10);
            }
        }

        /// <summary>
        /// Virtual, so a derived page can use its own colors. "ADDD", "SIGN" and "RECV" each have a
        /// color, and every other state gets the NotImportant color. The text color is always the
        /// dark default.
        /// </summary>
        protected virtual void AdjustRowAppearance(string state, AppearanceObject appearance)
        {            
            // Every state falls into the switch below, so the default grid color is always
            // replaced.
            appearance.BackColor = ColorHelper.DefaultGridColor;

            switch (state)
            {
                case "ADDD":
                    appearance.BackColor = ColorHelper.DefaulLightChemeColors.Ok;
                    break;
                case "SIGN":
                    appearance.BackColor = ColorHelper.DefaulLightChemeColors.NotTotalError;
                    break;
                case "RECV":
                    appearance.BackColor = ColorHelper.DefaulLightChemeColors.Recieved;
                    break;
                default:
                    appearance.BackColor = ColorHelper.DefaulLightChemeColors.NotImportant;
                    break;
            }
            
            appearance.ForeColor = ColorHelper.DefaultFontDarkColor;
        }
        
        #endregion

        #region Events

        #region Multiple Files Add Control

        /// <summary>
        /// Creates one StorageFile in Uow for each accepted local file and appends it to the bound
        /// list. Nothing is committed here, so the new rows exist only in the unit of work until
        /// the next SaveData.
        /// </summary>
        private void m_fileRow_NewFilesAdded(object sender, MultupleStorageFileAddRow.NewFilesAddedEventArgs e)
        {
            StorageFile addedFile = null;
            // The server is looked up by id. If it is not found, the ?. below leaves UserLogin
            // null instead of throwing.
            var currentServerInfo = MainForm.Global.ServerManager.GetServer(e.Server.ServerId);
            // Files that are over quota come back as null and are dropped here. Because the
            // sequence is lazy, each file is read only as the loop reaches it.
            var newFileVersions = e.FileNames.Select(n => _CreateNewFileVersion(e.Server, n)).Where(fv => !Utils.IsNull(fv));
            foreach (var newFileVersion in newFileVersions)
            {
                // The StorageFile gets its own Guid, separate from the version's content Guid, so
                // the two must not be used in place of each other.
                addedFile = new StorageFile(Uow)
                                {
                                    ServerGuid = e.Server.ServerId,
                                    ServerName = e.Server.ServerName,
                                    Guid = Guid.NewGuid().ToString("D"),
                                    State = "ADDD",
                                    FileVersion = newFileVersion,
                                    UserLogin = currentServerInfo?.Login,
                                };
                // The file date, creation time and first history entry all use server time, not
                // local time.
                addedFile.FileVersion.FileDate = addedFile.CreationTime = MainForm.GetServerTime(addedFile);

                // ставим время перехода в состояние 'ADDD'
                foreach (var item in addedFile.FileVersion.StateHistory.Where(item => item.StateDate == DateTime.MinValue))
                {
                    item.StateDate = MainForm.GetServerTime(addedFile); // по аналогии присваивания StorageFile.CreationTime
                }

                // New files are added to the list the grid shows without a reload. They become
                // persistent only when the unit of work is committed.
                _storageFilesToShow.Add(addedFile);
            }

            // выделение только последнего добавленного файла
            if (addedFile != null) _fileGuidToFocus = addedFile.Guid;

            // The grid is bound to a plain list, which does not notify the grid of changes, so the
            // appended rows appear only after this refresh.
            m_gv.RefreshData();
        }

        /// <summary>
        /// Without an argument this uses the pending guid. Unless told otherwise, the pending guid
        /// is cleared whether or not a matching row was found.
        /// </summary>
        private void FocusStorageFileRow(string guid = null, bool resetFileToFocus = true)
        {
            if (string.IsNullOrEmpty(guid))
                guid = _fileGuidToFocus;

            if (string.IsNullOrEmpty(guid))
                return;

            // Returns when the grid is not bound to a list, for example before the first load has
            // finished.
            var files = m_gv.DataSource as List<StorageFile>;
            if (files == null)
                return;

            // Walks every visible row, so a file that the auto-filter hides cannot be focused and
            // the pending guid is dropped.
            for (var rowHandle = 0; rowHandle < m_gv.RowCount; rowHandle++)
            {
                // Visible row handles follow the grid's sort order, so the handle is mapped back
                // to an index in the bound list before that index is used.
                var fileIndex = m_gv.GetDataSourceRowIndex(rowHandle);
                StorageFile file = files[fileIndex];

                if (file.Guid == guid)
                {
                    // The found row becomes the focused row and the only selected row, so the
                    // action buttons then act on that single file.
                    m_gv.FocusedRowHandle = rowHandle;
                    m_gv.ClearSelection();
                    m_gv.SelectRow(rowHandle);
                    if (resetFileToFocus) _fileGuidToFocus = null;
                    return;
                }
            }
            // The guid is cleared even when no row matched, so an old value cannot move the focus
            // on some later change.
            if (resetFileToFocus) _fileGuidToFocus = null;
        }

        #endregion

        #region Buttons & Custom Grid's Columns

        /// <summary>
        /// Leaves the page without committing here. CanLeave is where pending changes get saved.
        /// </summary>
        protected override void OnLeftButtonClick()
        {
            MainForm.Global.NavigateBack();
        }

        /// <summary>
        /// Counts the files to upload, commits, runs the upload form, commits again and reloads.
        /// BeginDataUpdate holds grid updates until the finally block, even when an error cuts the
        /// sequence short.
        /// </summary>
        protected override void OnRightButtonClick()
        {
            // Only signed files on active servers are counted. This check runs against the whole
            // collection, not only the rows shown.
            if (_getFilesToUpload(_storageFiles) == 0)
            {
                MsgBox.ShowErrorBox(ParentForm, "Нет ни одного файла со статусом \"Подписан\".");
                return;
            }

            // A false result stops the upload before the form opens.
            if (!SaveData())
                return;

            try
            {
                m_gv.BeginDataUpdate();
                // Execute runs the upload form, which works from the stored data, so the commit
                // above must come first for new signatures to be included.
                UploadStorageFilesForm.Execute(ParentForm);
                // Saves again after the upload form, then reloads, so any state changes it made
                // show up in the grid.
                SaveData();
                _storageFiles.Reload();
                // This goes through LoadData, which runs as an async task, so the bound list is
                // replaced after that task finishes, not before the refresh below.
                ProcessDataUpdates(UpdateType.StorageFilesChanged);
                m_gv.RefreshData();
            }
            catch (Exception error)
            {
                Logging.ApplicationLogger.Error(Errors.FormatError(error, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении состояния репозитория.", error);
                return;
            }
            finally
            {
                m_gv.EndDataUpdate();
            }
        }

        /// <summary>
        /// MainForm.GetServer is called for each signed file. The &amp;&amp; means servers are
        /// looked up only for files in state "SIGN".
        /// </summary>
        private int _getFilesToUpload(IEnumerable<StorageFile> storageFiles)
        {
            return storageFiles.Count(file => file.State == "SIGN" && MainForm.GetServer(file).IsActive);
        }

        /// <summary>
        /// Pending changes are committed before the reload, so newly added files are not lost and
        /// come back with their stored state.
        /// </summary>
        private void m_storageFiles_FileListChanged(object sender, EventArgs e)
        {
            SaveData();
            _storageFiles.Reload();
            // Called after the reload, so it works on the reloaded objects.
            UpdateStates();
            try
            {
                m_gv.BeginDataUpdate();
                m_gv.RefreshData();
            }
            finally
            {
                m_gv.EndDataUpdate();
            }
            // Focus goes to the pending row first, so the bottom and action buttons below reflect
            // the row just added.
            FocusStorageFileRow();
            UpdateBottomButtons();
            UpdateButtonsState();
        }

        /// <summary>
        /// The button toggles: a second click while the popup is open closes it and does nothing
        /// else.
        /// </summary>
        private void m_btnComments_Click(object sender, EventArgs e)
        {
            if (m_pop.IsPopupOpen)
            {
                m_pop.ClosePopup();
                return;
            }

            // This assumes a focused file. The button is only visible when a single new file is
            // focused.
            m_edtComments.Text = FocusedStorageFile.Comment;
            // The editor gets focus after the popup opens, so clicking elsewhere fires Leave and
            // closes the popup again.
            m_pop.ShowPopup();
            m_edtComments.Focus();
            _commentsAreShown = true;
        }

        private void m_btnOpen_Click(object sender, EventArgs e)
        {
            // Assumes a focused file. The button is shown only when exactly one row is focused and
            // its state is not "ACTI".
            var storageFile = FocusedStorageFile;

            var fileVersion = storageFile.FileVersion;
            if (fileVersion == null)
                return;

            // The version is reloaded from the session before its content is checked, so the
            // content check uses current data.
            fileVersion.Reload();
           
            // With no local content the file is opened through its storage link, which starts the
            // default handler for that link.
            if (MainForm.Global.FileStoreRepository.PersistentFileStore.GetContent(fileVersion.Guid) == null)
            {
                Process.Start(Helper.GetStorageFileLink(storageFile));
            }
            else
            {
                // When local content exists it is written out and opened through the shared helper
                // instead of through the link.
                PageHelper.SaveAndOpenFile(ParentForm, fileVersion);
            }
        }

        /// <summary>
        /// Signs every chosen "ADDD" file, or copies the link for a single "RECV" file. In
        /// multi-select, rows that cannot be signed are counted, reported once and skipped.
        /// </summary>
        private void m_btnSign_Click(object sender, EventArgs e)
        {
            // No chosen rows means nothing to act on.
            if (ChoosenRows.Count == 0)
                return;

            // A single non-new file follows the link-copy path. Only a received file gets its link
            // copied, and every other state returns without doing anything.
            if (!IsMultiSelect && FocusedStorageFile.State != "ADDD")
            {
                var firstStorageFile = FocusedStorageFile;
                if (firstStorageFile.State != "RECV") return;

                try
                {
                    // The link is the same one the open button uses for files with no local
                    // content.
                    Clipboard.SetText(Helper.GetStorageFileLink(firstStorageFile));

                    var args = new SuperToolTipSetupArgs();
                    args.Contents.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
                    args.Contents.Text = string.Format("<size=12>Ссылка успешно скопирована</size>");
                    args.Contents.Image = new Bitmap(Properties.Resources.info_32, new Size(20, 20));

                    var superTip = new SuperToolTip();
                    superTip.Setup(args);

                    DevExpress.Utils.ToolTipControllerShowEventArgs showArgs = new DevExpress.Utils.ToolTipControllerShowEventArgs();
                    showArgs.SuperTip = superTip;
                    showArgs.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
                    showArgs.AutoHide = true;

                    // A new tooltip controller is created for each copy and shown with auto-hide
                    // after 3000 ms, separately from the grid's own tooltip controller.
                    var toolTip = new DevExpress.Utils.ToolTipController();
                    toolTip.CloseOnClick = DevExpress.Utils.DefaultBoolean.True;
                    toolTip.ToolTipLocation = DevExpress.Utils.ToolTipLocation.RightBottom;
                    toolTip.ShowShadow = true;
                    toolTip.AutoPopDelay = 3000;
                    toolTip.ShowHint(showArgs);
                }
                catch (Exception exc)
                {
                    Logger.Application.Error(exc);
                }
                return;
            }

            // The counters feed the summary shown after a batch. In single mode the messages are
            // shown inside the loop.
            var successfulSignsCount = 0;
            // The multi-select flag is captured once, because the message boxes and the grid
            // refresh below can change the selection while the loop is running.
            var multiSelect = IsMultiSelect;
            var unsuccessfulSignsCount = 0;

            if (multiSelect)
            {
                // Counts the chosen rows that are not "ADDD". With three chosen rows of which one
                // is "SIGN", the warning reports 1 and signing goes on with the other two.
                var invalidItems = ChoosenRows.Select(handle => ((StorageFile)m_gv.GetRow(handle))).Where(file => file.State != "ADDD").Count();

                if (invalidItems > 0)
                    MsgBox.ShowWarningBox(ParentForm,
                                          string.Format("Среди выделеных файлов есть ({0}) файлов, которые подписать нельзя. Они будут пропущены",
                                                        invalidItems));
            }

            // The wait cursor stays on for the whole loop, including the per-file certificate
            // checks.
            Cursor.Current = Cursors.WaitCursor;
            
            // ChoosenRows is read again here, so the set of rows is taken when the loop starts.
            foreach (var rowHandle in ChoosenRows)
            {
                var innerFile = (StorageFile)m_gv.GetRow(rowHandle);
                if (innerFile.State != "ADDD")
                    continue;
                var itemToSign = innerFile.FileVersion;

                // The check is made at both levels: the row's own state and the version's latest
                // state must both be "ADDD".
                if (Utils.IsNull(itemToSign) || itemToSign.RecentState != "ADDD")
                    continue;


                // Each file is signed with the credentials of its own server, so one batch can use
                // different certificates.
                var currentServerInfo = MainForm.GetServer(innerFile.ServerGuid);

                #region sign section

                    // The certificate is checked again for each file. A failure only counts as
                    // unsuccessful, and the loop goes on with the next file.
                    if (!CryptoHelper.CheckCertificate(ParentForm, true, currentServerInfo.ClientCertificateCredentials, currentServerInfo.SysTime))
                    {
                        unsuccessfulSignsCount++;
                    }
                    else
                    {
                        try
                        {
                            // Content is read by the version's Guid, the same key it was stored
                            // under when the file was added.
                            var content = MainForm.Global.FileStoreRepository.PersistentFileStore.GetContent(itemToSign.Guid);

                            if (content != null)
                            {
                                // On servers that allow signing without a certificate the
                                // signature is an empty array, not null. The certificate check
                                // above still runs first.
                                var signature = (currentServerInfo.CanSignWithoutCert) ? new byte[0] : CryptoHelper.SignContent(content, currentServerInfo.ClientCertificateCredentials);

                                // The compressed bytes are what get put in the transfer store,
                                // split into parts and hashed. The part count and hash must always
                                // be computed from this same array.
                                var compressedContent = Compression.CompressData(content);

                                // The transfer store uses the transfer's Guid as its key, not the
                                // version's Guid, so the upload reads the compressed copy.
                                MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(itemToSign.Transfer.Guid, compressedContent);

                                // The signature covers the uncompressed content, while the hash
                                // and part count below use the compressed bytes.
                                itemToSign.Signature = signature;

                                // The part size is taken from the application settings at signing
                                // time and stored with the transfer, so later changes to the
                                // setting do not affect files already signed.
                                itemToSign.Transfer.PartSize = AppSettings.Global.Common.FileUploadPartSize;
                                // Ceiling division, so a partial last part counts as a whole one:
                                // 2,500,000 bytes with a 1,000,000 part size gives 2 + 1 = 3
                                // parts. A part size of zero makes this throw, and the catch below
                                // counts the file as unsuccessful.
                                itemToSign.Transfer.TotalPartsCount = compressedContent.Length / itemToSign.Transfer.PartSize
                                                              +
                                                              (compressedContent.Length %
                                                               itemToSign.Transfer.PartSize > 0 ? 1
                                                                    : 0);
                                // Resetting the done count and ticket makes the next upload start
                                // from the first part.
                                itemToSign.Transfer.DonePartsCount = 0;
                                itemToSign.Transfer.Ticket = String.Empty;

                                // The hash is taken over the same compressed array that was stored
                                // and split into parts.
                                itemToSign.Transfer.Hash = Hashing.GetHash(compressedContent);

                                // Used only for the message. A null certificate selects the
                                // message text without a subject.
                                var clientCertificate = CryptoHelper.GetLocalCertificate(currentServerInfo.ClientCertificateCredentials);

                                // Only single mode reports success per file. A batch gets one
                                // summary after the loop.
                                if (!multiSelect)
                                    MsgBox.ShowInfoBox(ParentForm, Utils.IsNull(clientCertificate) ? string.Format(Properties.Resources.SignDoneMessageNoCert, itemToSign.FileName) : string.Format(Properties.Resources.SignDoneMessage, itemToSign.FileName, clientCertificate.Subject));

                                // This state change is what makes the file count toward the upload
                                // button and changes its row color.
                                innerFile.State = "SIGN";

                                // Repaints the parent so the row shows its new state color before
                                // the grid refresh below.
                                Parent.Invalidate();

                                // The state change is committed and the object reloaded right
                                // away, so each signed file is saved even if a later file in the
                                // same loop fails.
                                if (innerFile.Session.InTransaction)
                                {
                                    innerFile.Session.CommitTransaction();
                                    innerFile.Reload();
                                }

                                // Counted only after the commit has gone through.
                                successfulSignsCount++;
                            }
                            else
                            {
                                // In single mode the user is told directly. In a batch the file
                                // only counts as unsuccessful.
                                if (!multiSelect)
                                    MsgBox.ShowErrorBox(ParentForm, "Содержимое файла отсутствует.");

                                unsuccessfulSignsCount++;
                            }
                        }
                        catch (Exception error)
                        {
                            Logging.ApplicationLogger.Error(Errors.FormatError(error, "Application"));

                            if (!multiSelect)
                                MsgBox.ShowErrorBox(ParentForm, "Ошибка при подписании файла.", error);

                            unsuccessfulSignsCount++;
                        }
                    }
                #endregion
            }

            // The normal cursor comes back before the grid refresh and any summary message.
            Cursor.Current = Cursors.Default;

            try
            {
                // The grid is refreshed once after the whole loop, not for each file.
                m_gv.BeginDataUpdate();
                m_gv.RefreshData();
            }
            finally
            {
                m_gv.EndDataUpdate();
            }

            // The buttons are recomputed because signed rows now have state "SIGN".
            UpdateButtonsState();

            // With one file, success and errors were already shown inside the loop. Only a batch
            // gets a summary here, and only if at least one file was tried.
            if (multiSelect)
            {
                // With 2 signed and 1 failed the warning shows both counts, and with 0 signed and
                // some failed an error is shown. If every chosen row was skipped, no message
                // appears.
                if(unsuccessfulSignsCount > 0)
                {
                    if (successfulSignsCount > 0)
                    {
                        MsgBox.ShowWarningBox(ParentForm, string.Format("Не все файлы были подписаны. Подписано: {0}; Ошибки при подписывании: {1}", successfulSignsCount, unsuccessfulSignsCount));
                    }
                    else
                    {
                        MsgBox.ShowErrorBox(ParentForm, "Ошибки при подписании файлов. Файлы не были подписаны.");
                    }
                }
                else if (successfulSignsCount > 0)
                {
                    MsgBox.ShowInfoBox(ParentForm, "Все файлы были успешно подписаны");
                }
            }
        }

        /// <summary>
        /// Deletes the chosen "ADDD" and "SIGN" files after one confirmation. A first pass only
        /// counts the rows, for the warning and the question text.
        /// </summary>
        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            if (ChoosenRows.Count == 0)
                return;

            // This pass only counts. Nothing is deleted before the user confirms.
            var deletedCount = 0;
            var invalidCount = 0;
            foreach (var rowHandle in ChoosenRows)
            {
                var file = (StorageFile) m_gv.GetRow(rowHandle);
                // Можно удалять только новые и подписанные файлы
                if (file == null || (file.State != "ADDD" && file.State != "SIGN"))
                    invalidCount++;
                else
                    deletedCount++;
            }

            if (invalidCount > 0)
                MsgBox.ShowWarningBox(ParentForm, string.Format("Среди выделеных файлов есть ({0}) файлов, которые удалить нельзя. Они будут пропущены", invalidCount));


            // In multi-select this counts only deletable files. A single focused file is named in
            // the message even if it cannot be deleted.
            var fileName = IsMultiSelect
                                   ? string.Format("Удалить ({0}) файлов?", deletedCount)
                                   : "Удалить файл \"" + FocusedStorageFile.FileName + "\"?";
            // Captured before the confirmation dialog, so the mode used in the loop is the one the
            // question was asked for.
            var multiSelect = IsMultiSelect;

            // Answering no leaves every file and the grid unchanged.
            if (MsgBox.ShowYesNoConfirmBox(this, fileName))
            {
                Cursor.Current = Cursors.WaitCursor;
                var failedCount = 0;
                var successedCount = 0;
                // The rows are copied to a list first, because removing files from the bound list
                // changes the grid's row handles while the loop runs.
                foreach (var file in ChoosenRows.Select(handle => (StorageFile) m_gv.GetRow(handle)).ToList())
                {
                    try
                    {
                        // The state is checked again at delete time, so rows counted as invalid
                        // above are skipped here and do not count as failures.
                        if (file.FileVersion == null || (file.State != "ADDD" && file.State != "SIGN"))
                            continue;

                        // The delete goes through the object's own session. The grid is not bound
                        // to the collection, so it is updated separately below.
                        file.Delete();


                        // The row is removed from the bound list by hand, because the grid is
                        // bound to this list and not to the XPO collection.
                        _storageFilesToShow.Remove(file);

                        successedCount++;
                    }
                    catch (Exception error)
                    {
                        failedCount++;
                        Logging.ApplicationLogger.Error(Errors.FormatError(error, "Application"));

                        if (!multiSelect)
                            MsgBox.ShowErrorBox(ParentForm, "Ошибка при удалении файла.", error);
                    }
                }

                // Refreshing once after the loop makes the removed rows disappear together.
                m_gv.RefreshData();

                Cursor.Current = Cursors.Default;
                
                // A single failure was already reported inside the loop. Only a batch gets a
                // summary, and only when something failed.
                if (multiSelect && failedCount > 0)
                {
                    if (successedCount == 0)
                    {
                        MsgBox.ShowErrorBox(ParentForm, "Ошибки при удалении файлов. Файлы не были удалены.");
                    }
                    else
                    {
                        MsgBox.ShowWarningBox(ParentForm, string.Format("Не все файлы были удалены. Удалено: {0}; Ошибки при удалении: {1}", successedCount, failedCount));
                    }
                }
            }
        }

        #endregion

        #region Excel Export

        /// <summary>
        /// Asks for a target file on the UI thread, then runs the export as an async task. The
        /// outer catch handles failures in the dialog and in starting the task, and the task
        /// reports its own errors through taskdata.
        /// </summary>
        private void _ExportFiles()
        {
            try
            {
                using (var sfd = new SaveFileDialog())
                {
                    // FilterIndex 1 picks the Excel entry, the first pair in the filter string.
                    sfd.Filter = "Книга Microsoft Office Excel (*.xls)|*.xls|Все файлы (*.*)|*.*";
                    sfd.FilterIndex = 1;
                    sfd.RestoreDirectory = true;
                    sfd.CheckPathExists = true;
                    sfd.OverwritePrompt = true;
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        // Export work runs in the task body. The second lambda runs after
                        // completion and reports the result before offering to open the file.
                        AsyncManager.StartAsyncTask(false, taskdata =>
                        {
                            try
                            {
                                taskdata.SetStatus("Экспорт файлов...");
                                // The export takes the grid's filtered rows in their displayed
                                // order. The dialog's file name is still read after the dialog has
                                // been disposed.
                                var filteredFiles = m_gv.GetFilteredDataObjects().Cast<StorageFile>().Where(file => file != null).ToList();
                                
                                OfficeHelpers.ExportStorageFilesReport(taskdata, sfd.FileName, filteredFiles);
                            }
                            catch (Exception excExportToPdf)
                            {
                                taskdata.ResultException = excExportToPdf;
                            }
                            finally
                            {
                                taskdata.Done();
                            }
                        },
                        result =>
                        {
                            // ProcessResult runs before the confirmation, so the result of the
                            // export is handled before the user is asked to open the file.
                            result.ProcessResult();
                            AsyncManager.ShowYesNoConfirmMessage("Данные успешно экспортированы в файл \"" +
                                                                 sfd.FileName +
                                                                 "\" \nОткрыть файл?", dr =>
                                                                 {
                                                                     if (dr == DialogResult.Yes)
                                                                         Process.Start(sfd.FileName);
                                                                 });
                        },null,errorMessage: "Ошибка при экспорте списка файлов хранилища");
                    }
                }
            }
            catch (Exception e)
            {
                // Errors before the task starts are logged to the storage-files logger and shown
                // through the async manager.
                Logger.StoreFiles.Error("Ошибка при экспорте файлов хранилища в excel", e);
                AsyncManager.ShowErrorMessage(e);
            }
        }
        #endregion

        /// <summary>
        /// The only entry point to the export. The button is enabled in Init.
        /// </summary>
        private void m_btnExport_Click(object sender, EventArgs e)
        {
            _ExportFiles();
        }

        /// <summary>
        /// Clicking away from the editor closes the popup, but only if the comments button opened
        /// it.
        /// </summary>
        private void m_edtComments_Leave(object sender, EventArgs e)
        {
            if (_commentsAreShown)
            {
                m_pop.ClosePopup();
                _commentsAreShown = false;
            }
        }

        private void m_edtComments_EditValueChanged(object sender, EventArgs e)
        {
            // Each edit is written straight to the focused file. Leading and trailing spaces are
            // trimmed, and the value is saved with the next commit.
            if (FocusedStorageFile != null)
                FocusedStorageFile.Comment = m_edtComments.Text.Trim();
        }

        /// <summary>
        /// Any close clears the flag, so a later Leave does not try to close the popup again.
        /// </summary>
        private void m_pop_CloseUp(object sender, CloseUpEventArgs e)
        {
            _commentsAreShown = false;
        }

        /// <summary>
        /// Supplies the icon for the unbound type column. Other columns and set requests are
        /// ignored.
        /// </summary>
        private void m_gv_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            if (e.Column == m_gc_mime && e.IsGetData)
            {
                // The list index is turned into a row handle first, because GetRow works with
                // handles.
                var file = (StorageFile)m_gv.GetRow(m_gv.GetRowHandle(e.ListSourceRowIndex));
                var fileVersion = file.FileVersion;

                // The icon comes from the extension registered for the version's MIME type, at 16
                // pixels.
                e.Value = FileIcon.GetIconByExtension(MimeType.GetExtension(fileVersion.MimeType), FileIconSize.Size16);
            }
        }

        /// <summary>
        /// Every selection change recomputes the action buttons.
        /// </summary>
        private void m_gv_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            UpdateButtonsState();
        }

        /// <summary>
        /// RowCount counts only the rows left after the auto-filter, so the label shows the
        /// filtered number.
        /// </summary>
        private void m_gv_RowCountChanged(object sender, EventArgs e)
        {
            m_lbl_Count.Text = string.Format("   Всего файлов: {0}", m_gv.RowCount);
        }

        /// <summary>
        /// Forwards to the virtual method, so a derived page changes the styling by overriding
        /// OnRowCellStyle.
        /// </summary>
        private void m_gv_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            OnRowCellStyle(e);
        }

        #region ToolTips

        /// <summary>
        /// Shows a file's comment as a tooltip over its cells, with the file name as title and a
        /// 48-pixel icon.
        /// </summary>
        private void toolTipController1_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Tooltips are only shown for grid cells. Everything else keeps the default tooltip.
            if (e.SelectedControl != m_gd)
                return;

            DevExpress.Utils.ToolTipControlInfo info = null;

            //Check whether the mouse cursor is over a row in a View
            GridView view = m_gd.GetViewAt(e.ControlMousePosition) as GridView;

            if (view == null)
                return;

            // Hit info is computed from the mouse position, so headers, the filter row and empty
            // space give no tooltip.
            GridHitInfo hitInfo = view.CalcHitInfo(e.ControlMousePosition);

            // Only data cells get a tooltip.
            if (hitInfo.HitTest == GridHitTest.RowCell)
            {
                StorageFile storageFile = (StorageFile)m_gv.GetRow(hitInfo.RowHandle);

                if (storageFile == null)
                    return;

                // The file itself is the tooltip's object, so all cells of one row share one
                // tooltip. An empty comment shows a placeholder text.
                info = new DevExpress.Utils.ToolTipControlInfo(storageFile
                    , storageFile.Comment.IsEmpty() ? "(комментарии не указаны)" : storageFile.Comment
                    );

                // The title and icon come from the file version, so this assumes every listed file
                // has one.
                info.Title = storageFile.FileVersion.FileName;
                info.ToolTipImage = FileIcon.GetIconByExtension(MimeType.GetExtension(storageFile.FileVersion.MimeType), FileIconSize.Size48);
            }
            if (info != null)
            {
                e.Info = info;
            }
        }
        #endregion

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the controls only. Init and LoadData must run before the page shows any data.
        /// </summary>
        public StorageFilePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the components container, which owns the tooltip controller, and then lets the
        /// base page dispose the controls.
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
        /// Designer layout. The grid fills the content panel, with the add panel and the button
        /// panel docked at the top and the count label at the bottom, and the order in which they
        /// are added decides the docking order. Grid, tooltip, button and comment-editor events are
        /// wired here, while the add control's events are attached after the first load. The right
        /// bottom button is labeled "Отправить..." and starts the upload flow.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StorageFilePage));
            this.m_gd = new DevExpress.XtraGrid.GridControl();
            this.m_gv = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.m_gc_id = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_gc_region = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_gc_mime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.m_gc_name = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_gc_size = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_gc_state = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_gc_date = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_gc_author = new DevExpress.XtraGrid.Columns.GridColumn();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.m_panel_adding = new DevExpress.XtraEditors.PanelControl();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.m_msfr_add = new MultupleStorageFileAddRow();
            this.m_panel_buttons = new DevExpress.XtraEditors.PanelControl();
            this.m_btnExport = new XtraGlassButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.m_pop = new DevExpress.XtraEditors.PopupContainerEdit();
            this.m_popComments = new DevExpress.XtraEditors.PopupContainerControl();
            this.m_edtComments = new DevExpress.XtraEditors.MemoEdit();
            this.m_btnComments = new XtraGlassButton();
            this.m_btnOpen = new XtraGlassButton();
            this.m_btnSign = new XtraGlassButton();
            this.m_btnDelete = new XtraGlassButton();
            this.m_lbl_Count = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_panel_adding)).BeginInit();
            this.m_panel_adding.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panel_buttons)).BeginInit();
            this.m_panel_buttons.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pop.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_popComments)).BeginInit();
            this.m_popComments.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_gd);
            this.m_panelContent.Controls.Add(this.m_lbl_Count);
            this.m_panelContent.Controls.Add(this.m_popComments);
            this.m_panelContent.Controls.Add(this.m_panel_buttons);
            this.m_panelContent.Controls.Add(this.m_panel_adding);
            // 
            // m_btnRight
            // 
            this.m_btnRight.Image = ((System.Drawing.Image)(resources.GetObject("m_btnRight.Image")));
            this.m_btnRight.Text = "Отправить...";
            // 
            // m_gd
            // 
            this.m_gd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_gd.Location = new System.Drawing.Point(0, 110);
            this.m_gd.MainView = this.m_gv;
            this.m_gd.Name = "m_gd";
            this.m_gd.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPictureEdit1});
            this.m_gd.Size = new System.Drawing.Size(904, 309);
            this.m_gd.TabIndex = 0;
            this.m_gd.ToolTipController = this.toolTipController1;
            this.m_gd.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_gv});
            // 
            // m_gv
            // 
            this.m_gv.ColumnPanelRowHeight = 26;
            this.m_gv.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.m_gc_id,
            this.m_gc_region,
            this.m_gc_mime,
            this.m_gc_name,
            this.m_gc_size,
            this.m_gc_state,
            this.m_gc_date,
            this.m_gc_author});
            this.m_gv.GridControl = this.m_gd;
            this.m_gv.Name = "m_gv";
            this.m_gv.OptionsBehavior.Editable = false;
            this.m_gv.OptionsCustomization.AllowColumnMoving = false;
            this.m_gv.OptionsCustomization.AllowColumnResizing = false;
            this.m_gv.OptionsCustomization.AllowGroup = false;
            this.m_gv.OptionsCustomization.AllowQuickHideColumns = false;
            this.m_gv.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.m_gv.OptionsSelection.MultiSelect = true;
            this.m_gv.OptionsView.ShowAutoFilterRow = true;
            this.m_gv.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.m_gv.OptionsView.ShowGroupPanel = false;
            this.m_gv.OptionsView.ShowIndicator = false;
            this.m_gv.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.m_gv.RowHeight = 26;
            this.m_gv.RowSeparatorHeight = 2;
            this.m_gv.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.m_gv_RowCellStyle);
            this.m_gv.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.m_gv_SelectionChanged);
            this.m_gv.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.m_gv_CustomUnboundColumnData);
            this.m_gv.RowCountChanged += new System.EventHandler(this.m_gv_RowCountChanged);
            // 
            // m_gc_id
            // 
            this.m_gc_id.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_id.AppearanceCell.Options.UseFont = true;
            this.m_gc_id.AppearanceCell.Options.UseTextOptions = true;
            this.m_gc_id.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_id.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_id.AppearanceHeader.Options.UseFont = true;
            this.m_gc_id.AppearanceHeader.Options.UseTextOptions = true;
            this.m_gc_id.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_id.Name = "m_gc_id";
            this.m_gc_id.OptionsFilter.AllowFilter = false;
            this.m_gc_id.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            // 
            // m_gc_region
            // 
            this.m_gc_region.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_region.AppearanceCell.Options.UseFont = true;
            this.m_gc_region.AppearanceCell.Options.UseTextOptions = true;
            this.m_gc_region.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_region.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_region.AppearanceHeader.Options.UseFont = true;
            this.m_gc_region.AppearanceHeader.Options.UseTextOptions = true;
            this.m_gc_region.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_region.Caption = "Регион";
            this.m_gc_region.MaxWidth = 160;
            this.m_gc_region.MinWidth = 10;
            this.m_gc_region.Name = "m_gc_region";
            this.m_gc_region.OptionsFilter.AllowFilter = false;
            this.m_gc_region.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            this.m_gc_region.Visible = true;
            this.m_gc_region.VisibleIndex = 0;
            this.m_gc_region.Width = 72;
            // 
            // m_gc_mime
            // 
            this.m_gc_mime.AppearanceCell.Options.UseTextOptions = true;
            this.m_gc_mime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_mime.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.m_gc_mime.AppearanceHeader.Options.UseFont = true;
            this.m_gc_mime.Caption = "Тип";
            this.m_gc_mime.ColumnEdit = this.repositoryItemPictureEdit1;
            this.m_gc_mime.FieldName = "Image";
            this.m_gc_mime.FieldNameSortGroup = "Image";
            this.m_gc_mime.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.m_gc_mime.MinWidth = 10;
            this.m_gc_mime.Name = "m_gc_mime";
            this.m_gc_mime.OptionsColumn.FixedWidth = true;
            this.m_gc_mime.OptionsFilter.AllowAutoFilter = false;
            this.m_gc_mime.OptionsFilter.AllowFilter = false;
            this.m_gc_mime.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            this.m_gc_mime.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.m_gc_mime.Visible = true;
            this.m_gc_mime.VisibleIndex = 1;
            this.m_gc_mime.Width = 30;
            // 
            // repositoryItemPictureEdit1
            // 
            this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            // 
            // m_gc_name
            // 
            this.m_gc_name.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_name.AppearanceCell.Options.UseFont = true;
            this.m_gc_name.AppearanceCell.Options.UseTextOptions = true;
            this.m_gc_name.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.m_gc_name.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_name.AppearanceHeader.Options.UseFont = true;
            this.m_gc_name.AppearanceHeader.Options.UseTextOptions = true;
            this.m_gc_name.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_name.Caption = "Имя файла";
            this.m_gc_name.Name = "m_gc_name";
            this.m_gc_name.OptionsFilter.AllowFilter = false;
            this.m_gc_name.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            this.m_gc_name.OptionsFilter.ShowEmptyDateFilter = true;
            this.m_gc_name.Visible = true;
            this.m_gc_name.VisibleIndex = 2;
            this.m_gc_name.Width = 315;
            // 
            // m_gc_size
            // 
            this.m_gc_size.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_size.AppearanceCell.Options.UseFont = true;
            this.m_gc_size.AppearanceCell.Options.UseTextOptions = true;
            this.m_gc_size.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_size.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_size.AppearanceHeader.Options.UseFont = true;
            this.m_gc_size.AppearanceHeader.Options.UseTextOptions = true;
            this.m_gc_size.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_size.Caption = "Размер";
            this.m_gc_size.MinWidth = 10;
            this.m_gc_size.Name = "m_gc_size";
            this.m_gc_size.OptionsColumn.FixedWidth = true;
            this.m_gc_size.OptionsFilter.AllowFilter = false;
            this.m_gc_size.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            this.m_gc_size.Visible = true;
            this.m_gc_size.VisibleIndex = 3;
            // 
            // m_gc_state
            // 
            this.m_gc_state.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_state.AppearanceCell.Options.UseFont = true;
            this.m_gc_state.AppearanceCell.Options.UseTextOptions = true;
            this.m_gc_state.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_state.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_state.AppearanceHeader.Options.UseFont = true;
            this.m_gc_state.AppearanceHeader.Options.UseTextOptions = true;
            this.m_gc_state.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_state.Caption = "Состояние файла";
            this.m_gc_state.MinWidth = 10;
            this.m_gc_state.Name = "m_gc_state";
            this.m_gc_state.OptionsColumn.FixedWidth = true;
            this.m_gc_state.OptionsFilter.AllowFilter = false;
            this.m_gc_state.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            this.m_gc_state.Visible = true;
            this.m_gc_state.VisibleIndex = 4;
            this.m_gc_state.Width = 125;
            // 
            // m_gc_date
            // 
            this.m_gc_date.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_date.AppearanceCell.Options.UseFont = true;
            this.m_gc_date.AppearanceCell.Options.UseTextOptions = true;
            this.m_gc_date.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_date.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_gc_date.AppearanceHeader.Options.UseFont = true;
            this.m_gc_date.AppearanceHeader.Options.UseTextOptions = true;
            this.m_gc_date.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_date.Caption = "Дата загрузки";
            this.m_gc_date.MinWidth = 10;
            this.m_gc_date.Name = "m_gc_date";
            this.m_gc_date.OptionsColumn.FixedWidth = true;
            this.m_gc_date.OptionsFilter.AllowFilter = false;
            this.m_gc_date.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            this.m_gc_date.Visible = true;
            this.m_gc_date.VisibleIndex = 5;
            this.m_gc_date.Width = 115;
            // 
            // m_gc_author
            // 
            this.m_gc_author.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.m_gc_author.AppearanceHeader.Options.UseFont = true;
            this.m_gc_author.AppearanceHeader.Options.UseTextOptions = true;
            this.m_gc_author.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_gc_author.Caption = "Автор";
            this.m_gc_author.Name = "m_gc_author";
            this.m_gc_author.OptionsColumn.FixedWidth = true;
            this.m_gc_author.OptionsFilter.AllowFilter = false;
            this.m_gc_author.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            this.m_gc_author.Visible = true;
            this.m_gc_author.VisibleIndex = 6;
            this.m_gc_author.Width = 190;
            // 
            // toolTipController1
            // 
            this.toolTipController1.Rounded = true;
            this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
            // 
            // m_panel_adding
            // 
            this.m_panel_adding.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_panel_adding.Controls.Add(this.groupControl1);
            this.m_panel_adding.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panel_adding.Location = new System.Drawing.Point(0, 0);
            this.m_panel_adding.Name = "m_panel_adding";
            this.m_panel_adding.Padding = new System.Windows.Forms.Padding(2);
            this.m_panel_adding.Size = new System.Drawing.Size(904, 74);
            this.m_panel_adding.TabIndex = 2;
            // 
            // groupControl1
            // 
            this.groupControl1.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.groupControl1.AppearanceCaption.Options.UseFont = true;
            this.groupControl1.Controls.Add(this.m_msfr_add);
            this.groupControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupControl1.Location = new System.Drawing.Point(2, 2);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.groupControl1.Size = new System.Drawing.Size(900, 66);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "Загрузка файлов";
            // 
            // m_msfr_add
            // 
            this.m_msfr_add.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_msfr_add.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_msfr_add.Location = new System.Drawing.Point(2, 25);
            this.m_msfr_add.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.m_msfr_add.Name = "m_msfr_add";
            this.m_msfr_add.RadioGroupIndex = 1;
            this.m_msfr_add.Size = new System.Drawing.Size(896, 39);
            this.m_msfr_add.TabIndex = 0;
            this.m_msfr_add.UseFocusedColor = false;
            // 
            // m_panel_buttons
            // 
            this.m_panel_buttons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_panel_buttons.Controls.Add(this.m_btnExport);
            this.m_panel_buttons.Controls.Add(this.flowLayoutPanel1);
            this.m_panel_buttons.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panel_buttons.Location = new System.Drawing.Point(0, 74);
            this.m_panel_buttons.Name = "m_panel_buttons";
            this.m_panel_buttons.Size = new System.Drawing.Size(904, 36);
            this.m_panel_buttons.TabIndex = 3;
            // 
            // m_btnExport
            // 
            this.m_btnExport.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
            this.m_btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnExport.BackColor = System.Drawing.Color.Green;
            this.m_btnExport.Enabled = false;
            this.m_btnExport.Flag = null;
            this.m_btnExport.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnExport.Image = Properties.Resources.file_xls_16;
            this.m_btnExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnExport.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnExport.Location = new System.Drawing.Point(704, 5);
            this.m_btnExport.Name = "m_btnExport";
            this.m_btnExport.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnExport.ShowToolTips = false;
            this.m_btnExport.Size = new System.Drawing.Size(193, 26);
            this.m_btnExport.TabIndex = 33;
            this.m_btnExport.Text = "Выгрузить в Excel";
            this.m_btnExport.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
            this.m_btnExport.Click += new System.EventHandler(this.m_btnExport_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.m_pop);
            this.flowLayoutPanel1.Controls.Add(this.m_btnComments);
            this.flowLayoutPanel1.Controls.Add(this.m_btnOpen);
            this.flowLayoutPanel1.Controls.Add(this.m_btnSign);
            this.flowLayoutPanel1.Controls.Add(this.m_btnDelete);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(2, 2);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(692, 31);
            this.flowLayoutPanel1.TabIndex = 32;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // m_pop
            // 
            this.m_pop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pop.Location = new System.Drawing.Point(3, 3);
            this.m_pop.Name = "m_pop";
            this.m_pop.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_pop.Properties.PopupControl = this.m_popComments;
            this.m_pop.Size = new System.Drawing.Size(0, 20);
            this.m_pop.TabIndex = 32;
            this.m_pop.Visible = false;
            this.m_pop.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.m_pop_CloseUp);
            // 
            // m_popComments
            // 
            this.m_popComments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_popComments.Controls.Add(this.m_edtComments);
            this.m_popComments.Location = new System.Drawing.Point(11, 109);
            this.m_popComments.Name = "m_popComments";
            this.m_popComments.Size = new System.Drawing.Size(360, 226);
            this.m_popComments.TabIndex = 27;
            this.m_popComments.UseDisabledStatePainter = false;
            // 
            // m_edtComments
            // 
            this.m_edtComments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_edtComments.EditValue = "";
            this.m_edtComments.Location = new System.Drawing.Point(0, 0);
            this.m_edtComments.Name = "m_edtComments";
            this.m_edtComments.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.m_edtComments.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_edtComments.Properties.Appearance.Options.UseBackColor = true;
            this.m_edtComments.Properties.Appearance.Options.UseFont = true;
            this.m_edtComments.Properties.AppearanceDisabled.BackColor = System.Drawing.Color.White;
            this.m_edtComments.Properties.AppearanceDisabled.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_edtComments.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.Black;
            this.m_edtComments.Properties.AppearanceDisabled.Options.UseBackColor = true;
            this.m_edtComments.Properties.AppearanceDisabled.Options.UseFont = true;
            this.m_edtComments.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.m_edtComments.Properties.MaxLength = 2000;
            this.m_edtComments.Properties.NullValuePrompt = "Введите комментарий к загруженному файлу";
            this.m_edtComments.Properties.NullValuePromptShowForEmptyValue = true;
            this.m_edtComments.Size = new System.Drawing.Size(360, 226);
            this.m_edtComments.TabIndex = 1;
            this.m_edtComments.UseOptimizedRendering = true;
            this.m_edtComments.EditValueChanged += new System.EventHandler(this.m_edtComments_EditValueChanged);
            this.m_edtComments.Leave += new System.EventHandler(this.m_edtComments_Leave);
            // 
            // m_btnComments
            // 
            this.m_btnComments.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
            this.m_btnComments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnComments.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnComments.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnComments.Flag")));
            this.m_btnComments.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnComments.Image = ((System.Drawing.Image)(resources.GetObject("m_btnComments.Image")));
            this.m_btnComments.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnComments.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnComments.Location = new System.Drawing.Point(9, 3);
            this.m_btnComments.Name = "m_btnComments";
            this.m_btnComments.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnComments.ShowToolTips = false;
            this.m_btnComments.Size = new System.Drawing.Size(116, 26);
            this.m_btnComments.TabIndex = 31;
            this.m_btnComments.TabStop = false;
            this.m_btnComments.Text = "   Комментарий";
            this.m_btnComments.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
            this.m_btnComments.Visible = false;
            this.m_btnComments.Click += new System.EventHandler(this.m_btnComments_Click);
            // 
            // m_btnOpen
            // 
            this.m_btnOpen.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
            this.m_btnOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnOpen.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnOpen.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnOpen.Flag")));
            this.m_btnOpen.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("m_btnOpen.Image")));
            this.m_btnOpen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnOpen.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnOpen.Location = new System.Drawing.Point(131, 3);
            this.m_btnOpen.Name = "m_btnOpen";
            this.m_btnOpen.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnOpen.ShowToolTips = false;
            this.m_btnOpen.Size = new System.Drawing.Size(116, 26);
            this.m_btnOpen.TabIndex = 28;
            this.m_btnOpen.TabStop = false;
            this.m_btnOpen.Text = "   Открыть...";
            this.m_btnOpen.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
            this.m_btnOpen.Visible = false;
            this.m_btnOpen.Click += new System.EventHandler(this.m_btnOpen_Click);
            // 
            // m_btnSign
            // 
            this.m_btnSign.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
            this.m_btnSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnSign.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnSign.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnSign.Flag")));
            this.m_btnSign.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnSign.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSign.Image")));
            this.m_btnSign.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnSign.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnSign.Location = new System.Drawing.Point(253, 3);
            this.m_btnSign.Name = "m_btnSign";
            this.m_btnSign.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnSign.ShowToolTips = false;
            this.m_btnSign.Size = new System.Drawing.Size(116, 26);
            this.m_btnSign.TabIndex = 29;
            this.m_btnSign.TabStop = false;
            this.m_btnSign.Text = "    Подписать...";
            this.m_btnSign.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
            this.m_btnSign.Visible = false;
            this.m_btnSign.Click += new System.EventHandler(this.m_btnSign_Click);
            // 
            // m_btnDelete
            // 
            this.m_btnDelete.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
            this.m_btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnDelete.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnDelete.Flag")));
            this.m_btnDelete.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("m_btnDelete.Image")));
            this.m_btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnDelete.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnDelete.Location = new System.Drawing.Point(375, 3);
            this.m_btnDelete.Name = "m_btnDelete";
            this.m_btnDelete.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnDelete.ShowToolTips = false;
            this.m_btnDelete.Size = new System.Drawing.Size(116, 26);
            this.m_btnDelete.TabIndex = 30;
            this.m_btnDelete.TabStop = false;
            this.m_btnDelete.Text = "   Удалить...";
            this.m_btnDelete.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
            this.m_btnDelete.Visible = false;
            this.m_btnDelete.Click += new System.EventHandler(this.m_btnDelete_Click);
            // 
            // m_lbl_Count
            // 
            this.m_lbl_Count.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lbl_Count.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_lbl_Count.Location = new System.Drawing.Point(0, 419);
            this.m_lbl_Count.Name = "m_lbl_Count";
            this.m_lbl_Count.Size = new System.Drawing.Size(904, 17);
            this.m_lbl_Count.TabIndex = 28;
            this.m_lbl_Count.Text = "Всего файлов: 0";
            // 
            // StorageFilePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "StorageFilePage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_panel_adding)).EndInit();
            this.m_panel_adding.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panel_buttons)).EndInit();
            this.m_panel_buttons.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pop.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_popComments)).EndInit();
            this.m_popComments.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
