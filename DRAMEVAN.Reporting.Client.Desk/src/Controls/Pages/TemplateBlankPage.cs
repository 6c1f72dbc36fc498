/*
 * Displays one template blank in a read-only view. Init loads the object by the guid in the page
 * data, fills the header editors and then rebuilds a grid of file buttons, three per row. There is
 * one button for each file that has a recent version. Clicking a button downloads that version's
 * content if it is not yet loaded, commits the unit of work, and then saves and opens the file.
 * ProcessDataUpdates reruns Init with the same page data, so the whole view is rebuilt. The
 * editors are disabled at load, and the bottom-right button stays disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DRAMEVAN.Reporting.Client.API.DAL;
using DRAMEVAN.Reporting.Client.CommonData;
using DRAMEVAN.Reporting.Client.CommonData.Properties;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Forms.MainForm;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal class TemplateBlankPage : BasePageControl
    {
        /// <summary>
        /// Shared static navigation entry for every instance of this page; ThisNavItem returns it.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem("TemplateBlankPage", "Шаблон",
            "Выберите, пожалуйста, шаблон или дополнительные материалы для просмотра.", Resources.library_64);

        /// <summary>
        /// Количество колонок для размещения файлов.
        /// </summary>
        private const int _filesColumnsCount = 3;

        /// <summary>
        /// Количество строк для размещения файлов.
        /// </summary>
        private const int _filesRowsCount = 3;

        private IContainer components;
        private LayoutControl m_layout;
        private LayoutControlGroup m_layoutRoot;
        private MemoEdit m_edtFullName;
        private LayoutControlItem layoutControlItem1;
        private TextEdit m_edtCode;
        private LayoutControlItem layoutControlItem5;
        private LayoutControl m_layoutFiles;
        private LayoutControlGroup m_layoutFilesRoot;
        private GroupControl m_groupFiles;
        private LabelControl m_lblDivider;
        private TextEdit m_edtName;
        private LayoutControlItem layoutControlItem2;
        private TextEdit m_edtYear;
        private TextEdit m_edtSector;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlItem layoutControlItem4;
        private TextEdit m_edtInfoType;
        private LayoutControlItem layoutControlItem6;
        private TextEdit m_edtPeriodEnd;
        private TextEdit m_edtPeriodBegin;
        private LayoutControlItem layoutControlItem13;
        private LayoutControlItem layoutControlItem14;

        /// <summary>
        /// Set by Init and cleared by CanLeave. _ShowTemplateBlank and the file-layout methods read
        /// it without a null check, so they must run only after a successful load.
        /// </summary>
        protected TemplateBlank _templateBlank;

        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        internal TemplateBlankPageData PageData
        {
            get { return base.PageData as TemplateBlankPageData; }
        }

        public TemplateBlankPage()
        {
            InitializeComponent();
        }

        internal override Color RightBottomButtonBackColor
        {
            get { return Color.Green; }
        }

        /// <summary>
        /// base.Init must run first, because PageData casts base.PageData. The method throws
        /// ArgumentException if the page data is not a TemplateBlankPageData, or if no object is
        /// loaded for its guid.
        /// </summary>
        internal override void Init(object pageData)
        {
            base.Init(pageData);
            if (PageData == null)
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
            _templateBlank = MainForm.Global.DataAccess.LoadObject<TemplateBlank>(Uow, PageData.TemplateBlankGuid);
            if (_templateBlank == null)
                throw new ArgumentException("Передан неизвестный запрос.");
            _ShowTemplateBlank();
        }

        /// <summary>
        /// Passes the current PageData back into Init, which reloads the object through Uow and
        /// rebuilds every editor and file button.
        /// </summary>
        public override void ProcessDataUpdates()
        {
            Init(PageData);
        }

        private void _ShowTemplateBlank()
        {
            m_edtCode.Text = _templateBlank.Code;
            m_edtName.Text = _templateBlank.Name;
            m_edtFullName.Text = _templateBlank.FullName;
            m_edtSector.Text = _templateBlank.SectorName;
            m_edtYear.Text = _templateBlank.Year.ToString();           
            m_edtInfoType.Text = _templateBlank.InfoTypeName;
            // A date whose Date equals DateTime.MinValue is shown as an empty editor instead of
            // being formatted; the period end on the next line follows the same rule.
            m_edtPeriodBegin.Text = _templateBlank.PeriodBegin.Date == DateTime.MinValue ? string.Empty : _templateBlank.PeriodBegin.ToShortDateString();
            m_edtPeriodEnd.Text = _templateBlank.PeriodEnd.Date == DateTime.MinValue ? string.Empty : _templateBlank.PeriodEnd.ToShortDateString();
            _ShowFiles();
        }

        /// <summary>
        /// EndUpdate sits in finally, so the layout resumes even if adding a button throws. Clear
        /// first removes the previous buttons, so a repeated Init does not duplicate them.
        /// </summary>
        private void _ShowFiles()
        {
            try
            {
                m_layoutFiles.BeginUpdate();
                m_layoutFiles.Clear();
                foreach (var file in _templateBlank.Files)
                {
                    _AddFileButton(file);
                }
                // Root.Count counts buttons only, not Files. A file with no recent version adds
                // nothing, so three files with one lacking a version give a count of two.
                if (m_layoutFiles.Root.Count > 0)
                {
                    // The caption is built before any padding cells are added, so the number shown
                    // is the number of buttons. RusNumberCore.Case picks the word form for that
                    // count.
                    m_groupFiles.Text = String.Format("Шаблон и дополнительные материалы ({0:d0} {1})",
                        m_layoutFiles.Root.Count, RusNumberCore.Case(m_layoutFiles.Root.Count, "файл", "файла", "файлов"));
                    // Root.Count is re-read on every pass and grows with each empty cell, which
                    // fills the last row. For 4 buttons: 0<4%3 adds one (count 5), then 1<5%3 adds
                    // another (count 6), then 2<6%3=0 stops. For 5 buttons one cell is added; for
                    // 3 none.
                    for (int i = 0; i < m_layoutFiles.Root.Count % _filesColumnsCount; i++)
                    {
                        _AddEmptyFileSpace();
                    }
                }
                else
                {
                    m_groupFiles.Text = "Шаблон и дополнительные материалы (0 файлов)";
                    _AddNoFilesLabel("(в шаблоне нет ни одного файла)");
                }
            }
            finally
            {
                m_layoutFiles.EndUpdate();
            }
        }

        /// <summary>
        /// Places the new item at index Root.Count, taken before it is added: column index%3, row
        /// index/3. With a 892×240 area, a cell is 297×80, so index 4 lands at (297, 80).
        /// </summary>
        private void _AddFileButton(TemplateBlankFile file)
        {
            TemplateBlankFileVersion fileVersion = file.RecentFileVersion;
            if (fileVersion == null)
                return;
            // Divides by the literal 3, which has the same value as _filesColumnsCount. The width
            // and height are read from the control's size at the moment of the call.
            int width = m_layoutFiles.Width/3;
            int height = m_layoutFiles.Height/_filesRowsCount;
            int columnCount = m_layoutFiles.Root.Count;
            var layout = new LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(layout)).BeginInit();
            var button = _CreateFileSelectButton(fileVersion);
            m_layoutFiles.Controls.Add(button);
            // Using the grid index as TabIndex makes the tab order follow the button order.
            button.TabIndex = columnCount;
            layout.Control = button;
            layout.Location = new System.Drawing.Point(width*(columnCount%_filesColumnsCount),
                height*(columnCount/_filesColumnsCount));
            layout.MaxSize = new System.Drawing.Size(width, height);
            layout.MinSize = new System.Drawing.Size(0, height);
            layout.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            layout.Size = new System.Drawing.Size(width, height);
            layout.SizeConstraintsType = SizeConstraintsType.Custom;
            layout.TextLocation = DevExpress.Utils.Locations.Left;
            layout.TextSize = new System.Drawing.Size(0, 0);
            layout.TextToControlDistance = 0;
            layout.TextVisible = false;
            m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { layout });
            ((System.ComponentModel.ISupportInitialize)(layout)).EndInit();
        }

        /// <summary>
        /// Used only when there are no buttons. It adds one centered caption at the top-left, one
        /// row tall and 700 wide.
        /// </summary>
        private void _AddNoFilesLabel(string text)
        {
            int height = m_layoutFiles.Height / _filesRowsCount;
            var item = new SimpleLabelItem();
            ((ISupportInitialize)(item)).BeginInit();
            item.AppearanceItemCaption.Options.UseTextOptions = true;
            item.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            item.AppearanceItemCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            item.Location = new System.Drawing.Point(0, 0);
            item.MaxSize = Size.Empty;
            item.MinSize = new System.Drawing.Size(0, height);
            item.Size = new System.Drawing.Size(700, height);
            item.SizeConstraintsType = SizeConstraintsType.Custom;
            item.Text = text;
            m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { item });
            ((ISupportInitialize)(item)).EndInit();
        }

        /// <summary>
        /// Uses the same cell arithmetic as _AddFileButton, so a padding cell sits exactly where
        /// the next button would go.
        /// </summary>
        private void _AddEmptyFileSpace()
        {
            int width = m_layoutFiles.Width / 3;
            int height = m_layoutFiles.Height / _filesRowsCount;
            int columnCount = m_layoutFiles.Root.Count;
            var item = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(item)).BeginInit();
            item.Location = new System.Drawing.Point(width*(columnCount%_filesColumnsCount), height*(columnCount/_filesColumnsCount));
            item.Size = new System.Drawing.Size(width, height);
            item.TextSize = new System.Drawing.Size(0, 0);
            m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { item });
            ((System.ComponentModel.ISupportInitialize)(item)).EndInit();
        }

        /// <summary>
        /// Tag holds the file version, and _btnFile_Click reads it back from there. The main file
        /// gets a green button captioned with the template name; other files use the default color
        /// and their file type name. The file name is bolded through HTML text, and the icon is
        /// chosen from the extension that maps to the version's MIME type.
        /// </summary>
        private Control _CreateFileSelectButton(TemplateBlankFileVersion fv)
        {
            XtraGlassButton _xtoFileSelect = new XtraGlassButton();
            _xtoFileSelect.Cursor = Cursors.Hand;
            _xtoFileSelect.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _xtoFileSelect.Size = new System.Drawing.Size(256, 64);
            _xtoFileSelect.TabIndex = 0;
            _xtoFileSelect.Tag = fv;
            _xtoFileSelect.ImageAlignToText = ImageAlignToText.LeftCenter;
            _xtoFileSelect.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _xtoFileSelect.AllowHtmlString = true;
            if (fv.TemplateBlankFile.IsMainFile)
            {
                _xtoFileSelect.Text = String.Format("<b>{0}</b>\r\n{1}", fv.FileName, fv.TemplateBlankFile.TemplateBlank.Name);
                _xtoFileSelect.BackColor = Color.Green;
            }
            else
            {
                _xtoFileSelect.Text = string.Format("<b>{0}</b>\r\n{1}", fv.FileName, fv.TemplateBlankFile.FileTypeName);
                _xtoFileSelect.BackColor = PageHelper.DefaultButtonBackColor;
            }
            _xtoFileSelect.Image = FileIcon.GetIconByExtension(MimeType.GetExtension(fv.MimeType), FileIconSize.Size32);
            _xtoFileSelect.Click += _btnFile_Click;
            return _xtoFileSelect;
        }

        /// <summary>
        /// Wired to the code and full-name editors, so entering them does not leave their text
        /// selected.
        /// </summary>
        private void _textEdit_Enter(object sender, EventArgs e)
        {
            var edit = sender as TextEdit;
            if (edit != null)
            {
                edit.DeselectAll();
            }
        }

        /// <summary>
        /// Only buttons whose Tag is a TemplateBlankFileVersion are handled. When Content is null,
        /// the download dialog's result decides whether the file is opened. The commit runs
        /// whatever that result is; a commit error is logged and shown, but it does not change
        /// selectFileSucceeded.
        /// </summary>
        private void _btnFile_Click(object sender, EventArgs e)
        {
            var control = sender as Control;
            if (control == null)
                return;
            var fv = control.Tag as TemplateBlankFileVersion;
            if (fv == null)
                return;
            bool selectFileSucceeded = true;
            if (fv.Content == null)
            {
                selectFileSucceeded = DownloadTemplateBlankFileForm.Execute(ParentForm, fv);
                try
                {
                    Uow.CommitChanges();
                }
                catch (Exception ex)
                {
                    ApplicationLogger.Error(Errors.FormatError(ex));
                    MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении файла.", ex);
                }
            }
            if (!selectFileSucceeded) 
                return;
            // Reached when the content was already present, or when the download dialog returned
            // true.
            PageHelper.SaveAndOpenFile(ParentForm, fv);
        }

        /// <summary>
        /// Keeps the bottom-right button disabled, so the empty OnRightButtonClick below is never
        /// meant to act.
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            m_btnRight.Enabled = false;
        }

        /// <summary>
        /// Drops the loaded object and always lets the user leave; a later visit must call Init
        /// again before anything is shown.
        /// </summary>
        public override bool CanLeave()
        {
            _templateBlank = null;
            return true;
        }

        protected override void OnRightButtonClick()
        {
        }

        /// <summary>
        /// Editors are disabled only at run time (when DesignMode is false), so they stay editable
        /// in design mode.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode)
            {

                EditorHelpers.EnableEditControl(false, m_edtCode, m_edtName, m_edtFullName, m_edtSector,
                    m_edtYear, m_edtInfoType, m_edtPeriodBegin, m_edtPeriodEnd);
            }
        }

        /// <summary>
        /// Disposes the components container, if present, before the base control cleans up.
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
        /// Builds both layouts inside BeginInit/SuspendLayout and EndInit/ResumeLayout pairs.
        /// m_layout is docked to the top and holds the eight header editors. m_groupFiles fills the
        /// rest and hosts m_layoutFiles, which is anchored on all sides so it resizes with the
        /// page; _ShowFiles reads that size when it computes cells.
        /// </summary>
        private void InitializeComponent()
        {
            m_layout = new LayoutControl();
            m_edtPeriodEnd = new TextEdit();
            m_edtPeriodBegin = new TextEdit();
            m_edtInfoType = new TextEdit();
            m_edtYear = new TextEdit();
            m_edtName = new TextEdit();
            m_edtCode = new TextEdit();
            m_edtFullName = new MemoEdit();
            m_edtSector = new TextEdit();
            m_layoutRoot = new LayoutControlGroup();
            layoutControlItem1 = new LayoutControlItem();
            layoutControlItem5 = new LayoutControlItem();
            layoutControlItem2 = new LayoutControlItem();
            layoutControlItem3 = new LayoutControlItem();
            layoutControlItem4 = new LayoutControlItem();
            layoutControlItem13 = new LayoutControlItem();
            layoutControlItem14 = new LayoutControlItem();
            layoutControlItem6 = new LayoutControlItem();
            m_layoutFiles = new LayoutControl();
            m_layoutFilesRoot = new LayoutControlGroup();
            m_groupFiles = new GroupControl();
            m_lblDivider = new LabelControl();
            ((ISupportInitialize)(m_panelContent)).BeginInit();
            m_panelContent.SuspendLayout();
            ((ISupportInitialize)(m_panelButtons)).BeginInit();
            m_panelButtons.SuspendLayout();
            ((ISupportInitialize)(m_layout)).BeginInit();
            m_layout.SuspendLayout();
            ((ISupportInitialize)(m_edtPeriodEnd.Properties)).BeginInit();
            ((ISupportInitialize)(m_edtPeriodBegin.Properties)).BeginInit();
            ((ISupportInitialize)(m_edtInfoType.Properties)).BeginInit();
            ((ISupportInitialize)(m_edtYear.Properties)).BeginInit();
            ((ISupportInitialize)(m_edtName.Properties)).BeginInit();
            ((ISupportInitialize)(m_edtCode.Properties)).BeginInit();
            ((ISupportInitialize)(m_edtFullName.Properties)).BeginInit();
            ((ISupportInitialize)(m_edtSector.Properties)).BeginInit();
            ((ISupportInitialize)(m_layoutRoot)).BeginInit();
            ((ISupportInitialize)(layoutControlItem1)).BeginInit();
            ((ISupportInitialize)(layoutControlItem5)).BeginInit();
            ((ISupportInitialize)(layoutControlItem2)).BeginInit();
            ((ISupportInitialize)(layoutControlItem3)).BeginInit();
            ((ISupportInitialize)(layoutControlItem4)).BeginInit();
            ((ISupportInitialize)(layoutControlItem13)).BeginInit();
            ((ISupportInitialize)(layoutControlItem14)).BeginInit();
            ((ISupportInitialize)(layoutControlItem6)).BeginInit();
            ((ISupportInitialize)(m_layoutFiles)).BeginInit();
            ((ISupportInitialize)(m_layoutFilesRoot)).BeginInit();
            ((ISupportInitialize)(m_groupFiles)).BeginInit();
            m_groupFiles.SuspendLayout();
            SuspendLayout();
            // 
            // m_panelContent
            // 
            m_panelContent.Controls.Add(m_groupFiles);
            m_panelContent.Controls.Add(m_lblDivider);
            m_panelContent.Controls.Add(m_layout);
            m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            // 
            // m_btnRight
            // 
            m_btnRight.Enabled = false;
            // 
            // m_layout
            // 
            m_layout.AllowCustomizationMenu = false;
            m_layout.Appearance.DisabledLayoutGroupCaption.ForeColor = SystemColors.GrayText;
            m_layout.Appearance.DisabledLayoutGroupCaption.Options.UseForeColor = true;
            m_layout.Appearance.DisabledLayoutItem.ForeColor = SystemColors.GrayText;
            m_layout.Appearance.DisabledLayoutItem.Options.UseForeColor = true;
            m_layout.Controls.Add(m_edtPeriodEnd);
            m_layout.Controls.Add(m_edtPeriodBegin);
            m_layout.Controls.Add(m_edtInfoType);
            m_layout.Controls.Add(m_edtYear);
            m_layout.Controls.Add(m_edtName);
            m_layout.Controls.Add(m_edtCode);
            m_layout.Controls.Add(m_edtFullName);
            m_layout.Controls.Add(m_edtSector);
            m_layout.Dock = DockStyle.Top;
            m_layout.Location = new System.Drawing.Point(4, 4);
            m_layout.Name = "m_layout";
            m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            m_layout.OptionsItemText.TextAlignMode = TextAlignMode.AutoSize;
            m_layout.OptionsView.HighlightFocusedItem = true;
            m_layout.Root = m_layoutRoot;
            m_layout.Size = new System.Drawing.Size(896, 160);
            m_layout.TabIndex = 0;
            m_layout.Text = "layoutControl1";
            // 
            // m_edtPeriodEnd
            // 
            m_edtPeriodEnd.Location = new System.Drawing.Point(777, 131);
            m_edtPeriodEnd.Name = "m_edtPeriodEnd";
            m_edtPeriodEnd.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtPeriodEnd.Properties.Appearance.Options.UseFont = true;
            m_edtPeriodEnd.Size = new System.Drawing.Size(115, 22);
            m_edtPeriodEnd.StyleController = m_layout;
            m_edtPeriodEnd.TabIndex = 11;
            // 
            // m_edtPeriodBegin
            // 
            m_edtPeriodBegin.Location = new System.Drawing.Point(515, 131);
            m_edtPeriodBegin.Name = "m_edtPeriodBegin";
            m_edtPeriodBegin.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtPeriodBegin.Properties.Appearance.Options.UseFont = true;
            m_edtPeriodBegin.Size = new System.Drawing.Size(115, 22);
            m_edtPeriodBegin.StyleController = m_layout;
            m_edtPeriodBegin.TabIndex = 11;
            // 
            // m_edtInfoType
            // 
            m_edtInfoType.Location = new System.Drawing.Point(120, 131);
            m_edtInfoType.Name = "m_edtInfoType";
            m_edtInfoType.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtInfoType.Properties.Appearance.Options.UseFont = true;
            m_edtInfoType.Size = new System.Drawing.Size(271, 22);
            m_edtInfoType.StyleController = m_layout;
            m_edtInfoType.TabIndex = 11;
            // 
            // m_edtYear
            // 
            m_edtYear.Location = new System.Drawing.Point(827, 6);
            m_edtYear.Name = "m_edtYear";
            m_edtYear.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtYear.Properties.Appearance.Options.UseFont = true;
            m_edtYear.Size = new System.Drawing.Size(64, 22);
            m_edtYear.StyleController = m_layout;
            m_edtYear.TabIndex = 10;
            // 
            // m_edtName
            // 
            m_edtName.Location = new System.Drawing.Point(120, 36);
            m_edtName.Name = "m_edtName";
            m_edtName.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtName.Properties.Appearance.Options.UseFont = true;
            m_edtName.Size = new System.Drawing.Size(772, 22);
            m_edtName.StyleController = m_layout;
            m_edtName.TabIndex = 8;
            // 
            // m_edtCode
            // 
            m_edtCode.EditValue = "";
            m_edtCode.Location = new System.Drawing.Point(120, 5);
            m_edtCode.Name = "m_edtCode";
            m_edtCode.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtCode.Properties.Appearance.Options.UseFont = true;
            m_edtCode.Size = new System.Drawing.Size(431, 22);
            m_edtCode.StyleController = m_layout;
            m_edtCode.TabIndex = 7;
            m_edtCode.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtFullName
            // 
            m_edtFullName.EditValue = "";
            m_edtFullName.Location = new System.Drawing.Point(120, 67);
            m_edtFullName.Name = "m_edtFullName";
            m_edtFullName.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtFullName.Properties.Appearance.Options.UseFont = true;
            m_edtFullName.Size = new System.Drawing.Size(772, 55);
            m_edtFullName.StyleController = m_layout;
            m_edtFullName.TabIndex = 4;
            m_edtFullName.Enter += new EventHandler(_textEdit_Enter);
            // 
            // m_edtSector
            // 
            m_edtSector.Location = new System.Drawing.Point(618, 5);
            m_edtSector.Name = "m_edtSector";
            m_edtSector.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtSector.Properties.Appearance.Options.UseFont = true;
            m_edtSector.Size = new System.Drawing.Size(151, 22);
            m_edtSector.StyleController = m_layout;
            m_edtSector.TabIndex = 9;
            // 
            // m_layoutRoot
            // 
            m_layoutRoot.AllowDrawBackground = false;
            m_layoutRoot.AllowHide = false;
            m_layoutRoot.AppearanceGroup.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            m_layoutRoot.AppearanceItemCaption.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            m_layoutRoot.GroupBordersVisible = false;
            m_layoutRoot.Items.AddRange(new BaseLayoutItem[] {
                layoutControlItem1,
                layoutControlItem5,
                layoutControlItem2,
                layoutControlItem3,
                layoutControlItem4,
                layoutControlItem13,
                layoutControlItem14,
                layoutControlItem6});
            m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            m_layoutRoot.Name = "m_layoutRoot";
            m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            m_layoutRoot.Size = new System.Drawing.Size(896, 160);
            m_layoutRoot.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            m_layoutRoot.Text = "m_layoutRoot";
            m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = m_edtFullName;
            layoutControlItem1.CustomizationFormText = "Название:";
            layoutControlItem1.Location = new System.Drawing.Point(0, 62);
            layoutControlItem1.MaxSize = new System.Drawing.Size(0, 64);
            layoutControlItem1.MinSize = new System.Drawing.Size(145, 64);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem1.Size = new System.Drawing.Size(896, 64);
            layoutControlItem1.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem1.Text = "Полное название:";
            layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Left;
            layoutControlItem1.TextSize = new System.Drawing.Size(107, 20);
            layoutControlItem1.TextToControlDistance = 8;
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = m_edtCode;
            layoutControlItem5.CustomizationFormText = "Мониторинг:";
            layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem5.Size = new System.Drawing.Size(555, 31);
            layoutControlItem5.Text = "Код:";
            layoutControlItem5.TextLocation = DevExpress.Utils.Locations.Left;
            layoutControlItem5.TextSize = new System.Drawing.Size(107, 20);
            layoutControlItem5.TextToControlDistance = 8;
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = m_edtName;
            layoutControlItem2.CustomizationFormText = "Название:";
            layoutControlItem2.Location = new System.Drawing.Point(0, 31);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem2.Size = new System.Drawing.Size(896, 31);
            layoutControlItem2.Text = "Название:";
            layoutControlItem2.TextLocation = DevExpress.Utils.Locations.Left;
            layoutControlItem2.TextSize = new System.Drawing.Size(107, 20);
            layoutControlItem2.TextToControlDistance = 8;
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = m_edtSector;
            layoutControlItem3.CustomizationFormText = "Сектор:";
            layoutControlItem3.Location = new System.Drawing.Point(555, 0);
            layoutControlItem3.MaxSize = new System.Drawing.Size(0, 29);
            layoutControlItem3.MinSize = new System.Drawing.Size(175, 29);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem3.Size = new System.Drawing.Size(218, 31);
            layoutControlItem3.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem3.Text = "Сектор:";
            layoutControlItem3.TextLocation = DevExpress.Utils.Locations.Left;
            layoutControlItem3.TextSize = new System.Drawing.Size(50, 20);
            layoutControlItem3.TextToControlDistance = 8;
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = m_edtYear;
            layoutControlItem4.CustomizationFormText = "Год:";
            layoutControlItem4.Location = new System.Drawing.Point(773, 0);
            layoutControlItem4.MaxSize = new System.Drawing.Size(0, 31);
            layoutControlItem4.MinSize = new System.Drawing.Size(100, 31);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Size = new System.Drawing.Size(123, 31);
            layoutControlItem4.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem4.Text = "Год:";
            layoutControlItem4.TextLocation = DevExpress.Utils.Locations.Left;
            layoutControlItem4.TextSize = new System.Drawing.Size(40, 20);
            layoutControlItem4.TextToControlDistance = 8;
            // 
            // layoutControlItem13
            // 
            layoutControlItem13.Control = m_edtPeriodBegin;
            layoutControlItem13.CustomizationFormText = "Начало периода:";
            layoutControlItem13.Location = new System.Drawing.Point(395, 126);
            layoutControlItem13.Name = "layoutControlItem13";
            layoutControlItem13.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem13.Size = new System.Drawing.Size(239, 34);
            layoutControlItem13.Text = "Начало периода:";
            layoutControlItem13.TextLocation = DevExpress.Utils.Locations.Left;
            layoutControlItem13.TextSize = new System.Drawing.Size(107, 20);
            layoutControlItem13.TextToControlDistance = 8;
            // 
            // layoutControlItem14
            // 
            layoutControlItem14.Control = m_edtPeriodEnd;
            layoutControlItem14.CustomizationFormText = "Окончание периода:";
            layoutControlItem14.Location = new System.Drawing.Point(634, 126);
            layoutControlItem14.Name = "layoutControlItem14";
            layoutControlItem14.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem14.Size = new System.Drawing.Size(262, 34);
            layoutControlItem14.Text = "Окончание периода:";
            layoutControlItem14.TextLocation = DevExpress.Utils.Locations.Left;
            layoutControlItem14.TextSize = new System.Drawing.Size(130, 20);
            layoutControlItem14.TextToControlDistance = 8;
            // 
            // layoutControlItem6
            // 
            layoutControlItem6.Control = m_edtInfoType;
            layoutControlItem6.CustomizationFormText = "layoutControlItem6";
            layoutControlItem6.Location = new System.Drawing.Point(0, 126);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem6.Size = new System.Drawing.Size(395, 34);
            layoutControlItem6.Text = "Тип информации:";
            layoutControlItem6.TextLocation = DevExpress.Utils.Locations.Left;
            layoutControlItem6.TextSize = new System.Drawing.Size(107, 20);
            layoutControlItem6.TextToControlDistance = 8;
            // 
            // m_layoutFiles
            // 
            m_layoutFiles.AllowCustomizationMenu = false;
            m_layoutFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_layoutFiles.Appearance.DisabledLayoutGroupCaption.ForeColor = SystemColors.GrayText;
            m_layoutFiles.Appearance.DisabledLayoutGroupCaption.Options.UseForeColor = true;
            m_layoutFiles.Appearance.DisabledLayoutItem.ForeColor = SystemColors.GrayText;
            m_layoutFiles.Appearance.DisabledLayoutItem.Options.UseForeColor = true;
            m_layoutFiles.Location = new System.Drawing.Point(2, 22);
            m_layoutFiles.Name = "m_layoutFiles";
            m_layoutFiles.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            m_layoutFiles.OptionsFocus.AllowFocusTabbedGroups = false;
            m_layoutFiles.OptionsItemText.TextAlignMode = TextAlignMode.AlignInLayoutControl;
            m_layoutFiles.Root = m_layoutFilesRoot;
            m_layoutFiles.Size = new System.Drawing.Size(892, 240);
            m_layoutFiles.TabIndex = 1;
            m_layoutFiles.Text = "layoutControl1";
            // 
            // m_layoutFilesRoot
            // 
            m_layoutFilesRoot.AllowDrawBackground = false;
            m_layoutFilesRoot.AllowHide = false;
            m_layoutFilesRoot.AppearanceGroup.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_layoutFilesRoot.AppearanceGroup.Options.UseFont = true;
            m_layoutFilesRoot.AppearanceItemCaption.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_layoutFilesRoot.AppearanceItemCaption.Options.UseFont = true;
            m_layoutFilesRoot.CustomizationFormText = "m_layoutRoot";
            m_layoutFilesRoot.GroupBordersVisible = false;
            m_layoutFilesRoot.Location = new System.Drawing.Point(0, 0);
            m_layoutFilesRoot.Name = "m_layoutFilesRoot";
            m_layoutFilesRoot.OptionsItemText.TextToControlDistance = 8;
            m_layoutFilesRoot.Size = new System.Drawing.Size(892, 240);
            m_layoutFilesRoot.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            m_layoutFilesRoot.Text = "m_layoutFilesRoot";
            m_layoutFilesRoot.TextVisible = false;
            // 
            // m_groupFiles
            // 
            m_groupFiles.AppearanceCaption.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_groupFiles.AppearanceCaption.Options.UseFont = true;
            m_groupFiles.Controls.Add(m_layoutFiles);
            m_groupFiles.Dock = DockStyle.Fill;
            m_groupFiles.Location = new System.Drawing.Point(4, 166);
            m_groupFiles.Name = "m_groupFiles";
            m_groupFiles.Size = new System.Drawing.Size(896, 266);
            m_groupFiles.TabIndex = 1;
            m_groupFiles.Text = " Шаблон и дополнительные материалы ";
            // 
            // m_lblDivider
            // 
            m_lblDivider.AutoSizeMode = LabelAutoSizeMode.None;
            m_lblDivider.Dock = DockStyle.Top;
            m_lblDivider.Location = new System.Drawing.Point(4, 164);
            m_lblDivider.Name = "m_lblDivider";
            m_lblDivider.Size = new System.Drawing.Size(896, 2);
            m_lblDivider.TabIndex = 4;
            // 
            // TemplateBlankPage
            // 
            Name = "TemplateBlankPage";
            ((ISupportInitialize)(m_panelContent)).EndInit();
            m_panelContent.ResumeLayout(false);
            ((ISupportInitialize)(m_panelButtons)).EndInit();
            m_panelButtons.ResumeLayout(false);
            ((ISupportInitialize)(m_layout)).EndInit();
            m_layout.ResumeLayout(false);
            ((ISupportInitialize)(m_edtPeriodEnd.Properties)).EndInit();
            ((ISupportInitialize)(m_edtPeriodBegin.Properties)).EndInit();
            ((ISupportInitialize)(m_edtInfoType.Properties)).EndInit();
            ((ISupportInitialize)(m_edtYear.Properties)).EndInit();
            ((ISupportInitialize)(m_edtName.Properties)).EndInit();
            ((ISupportInitialize)(m_edtCode.Properties)).EndInit();
            ((ISupportInitialize)(m_edtFullName.Properties)).EndInit();
            ((ISupportInitialize)(m_edtSector.Properties)).EndInit();
            ((ISupportInitialize)(m_layoutRoot)).EndInit();
            ((ISupportInitialize)(layoutControlItem1)).EndInit();
            ((ISupportInitialize)(layoutControlItem5)).EndInit();
            ((ISupportInitialize)(layoutControlItem2)).EndInit();
            ((ISupportInitialize)(layoutControlItem3)).EndInit();
            ((ISupportInitialize)(layoutControlItem4)).EndInit();
            ((ISupportInitialize)(layoutControlItem13)).EndInit();
            ((ISupportInitialize)(layoutControlItem14)).EndInit();
            ((ISupportInitialize)(layoutControlItem6)).EndInit();
            ((ISupportInitialize)(m_layoutFiles)).EndInit();
            ((ISupportInitialize)(m_layoutFilesRoot)).EndInit();
            ((ISupportInitialize)(m_groupFiles)).EndInit();
            m_groupFiles.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
