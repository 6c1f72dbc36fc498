/*
 * Shows a request or application blank loaded by GUID, and lays out its template files as a
 * three-column grid of buttons that download and open them. Init checks the page data and loads
 * the request through the unit of work. It then calls ShowRequest, which subclasses supply, and
 * ShowFiles, which rebuilds the grid from scratch. ProcessDataUpdates repeats Init, so every
 * update reloads the request and redraws the page. A button click records a user action, downloads
 * missing content, commits pending transactions and opens the file, while CanLeave clears the
 * shared _request.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Common.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    /// Base page for filling a request or blank; derived pages must override IsRequest and
    /// ShowRequest, since both throw here.
    /// </summary>
    internal class BaseRequestForFillPage : BasePageControl
    {
        /// <summary>
        /// Each grid cell is the layout control's width divided by the column count and its height
        /// divided by the row count, and items wrap to a new row after every third.
        /// </summary>
        private const int _filesColumnsCount = 3;
        private const int _filesRowsCount = 3;

        private System.ComponentModel.IContainer components;
        protected DevExpress.XtraEditors.PanelControl m_panelTop;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutFilesRoot;
        private DevExpress.XtraEditors.LabelControl m_lblDivider;
        private DevExpress.XtraEditors.GroupControl m_groupFiles;
        private DevExpress.XtraLayout.LayoutControl m_layoutFiles;

        internal RequestPageData PageData => base.PageData as RequestPageData;
        internal override Color RightBottomButtonBackColor => Color.Green;

        /// <summary>
        /// Chooses the wording of captions and error messages: true for a request, false for an
        /// application blank.
        /// </summary>
        internal virtual bool IsRequest => throw new Exception(CommonResources.ErrorMethodNotRealized);

        /// <summary>
        /// Loaded in Init from the page's unit of work, then read and committed through by the
        /// click handler.
        /// </summary>
        protected Request _request;

        public BaseRequestForFillPage()
        {
            InitializeComponent();
        }

        internal override void Init(object pageData)
        {
            base.Init(pageData);

            // A base PageData that is not a RequestPageData casts to null and is rejected here.
            if (PageData == null)
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

            // An unknown GUID yields null, which is reported below with wording chosen by
            // IsRequest.
            _request = MainForm.Global.DataAccess.LoadObject<Request>(Uow, PageData.RequestGuid);
            if (_request == null)
                throw new ArgumentException("Передан " + (IsRequest ? "неизвестный запрос." : "неизвестный бланк заявления."));

            ShowRequest();
            ShowFiles();
        }

        public override void ProcessDataUpdates(UpdateType type)
        {
            // Re-running Init reloads the request and redraws the page; ShowFiles clears the grid
            // first, so buttons are not duplicated.
            Init(PageData);
        }

        /// <summary>
        /// Отображает запрос или бланк заявления.
        /// Переопределить в дочернем классе!
        /// </summary>
        protected virtual void ShowRequest()
        {
            throw new Exception(CommonResources.ErrorMethodNotRealized);
        }

        protected virtual void ShowFiles()
        {
            // BeginUpdate suspends layout recalculation while items are added, and the finally
            // block keeps EndUpdate paired even if loading throws.
            try
            {
                m_layoutFiles.BeginUpdate();

                m_layoutFiles.Clear();

                // The last Template.MainFile whose recent version status is not "DELD" is taken
                // first, then overridden below by any such file flagged IsMainFile in the
                // templates' file lists, the last match winning.
                TemplateFile mainFile = null;
                foreach (var t in _request.Templates)
                {
                    var tf = t.MainFile;
                    if (tf != null && tf.RecentFileVersionStatus != "DELD")
                        mainFile = tf;
                }
                // After the main file goes first, another pass adds every file that is neither
                // main, a system file type nor "DELD"; _AddFileButton drops any without a recent
                // version.
                foreach (var t in _request.Templates)
                    foreach (var tf in t.Files)
                        if (tf.IsMainFile && tf.RecentFileVersionStatus != "DELD")
                            mainFile = tf;

                // Добавляем главный файл первым.
                if (mainFile != null)
                    _AddFileButton(mainFile);

                // Добавляем остальные файлы.
                foreach (var t in _request.Templates)
                    foreach (var tf in t.Files)
                        if (!tf.IsMainFile && !FileTypes.SystemFiles.Contains(tf.FileType) && tf.RecentFileVersionStatus != "DELD")
                            _AddFileButton(tf);

                // Root.Count here counts only the file buttons actually added, so the caption
                // excludes the padding added below.
                if (m_layoutFiles.Root.Count > 0)
                {
                    m_groupFiles.Text =
                        $@"Шаблоны и дополнительные материалы ({m_layoutFiles.Root.Count:d0} {RusNumberCore.Case(m_layoutFiles.Root.Count, "файл", "файла", "файлов")})";

                    // Добавляем недостающее количество пустых областей.
                    for (var i = 0; i < m_layoutFiles.Root.Count % _filesColumnsCount; i++)
                    {
                        // The loop bound re-reads Root.Count each pass, so padding stops once the
                        // count is a multiple of three: with 4 buttons, 4%3=1 adds one (5), then
                        // 5%3=2 with i=1 adds another (6), then 6%3=0 ends the loop with the last
                        // row full.
                        _AddEmptyFileSpace();
                    }
                }
                else // Контролы файлов не добавлены.
                {
                    // With no buttons the caption is fixed, and a centred label takes the first
                    // row instead.
                    m_groupFiles.Text = "Шаблоны и дополнительные материалы (0 файлов)";
                    _AddNoFilesLabel("(в " + (IsRequest ? "запросе" : "бланке заявления") + " нет ни одного шаблона)");
                }
            }
            finally
            {
                m_layoutFiles.EndUpdate();
            }
        }

        #region Controls methods

        /// <summary>
        /// Adds one button cell at the next grid position, derived from the current item count.
        /// </summary>
        private void _AddFileButton(TemplateFile file)
        {
            var fv = file.RecentFileVersion;
            if (fv == null) return;

            var width = m_layoutFiles.Width / _filesColumnsCount;
            var height = m_layoutFiles.Height / _filesRowsCount;
            var count = m_layoutFiles.Root.Count;

            var item = new DevExpress.XtraLayout.LayoutControlItem();
            item.BeginInit();
            var button = _CreateFileSelectButton(fv);
            m_layoutFiles.Controls.Add(button);
            // Tab order follows insertion order, so the main file comes first.
            button.TabIndex = count;
            item.Control = button;
            // The column is count modulo three and the row is count divided by three: with an 892
            // by 273 layout, cells are 297 by 91, so the fifth item (count 4) sits at (297, 91).
            item.Location = new Point(width * (count % _filesColumnsCount), height * (count / _filesColumnsCount));
            item.MaxSize = new Size(width, height);
            item.MinSize = new Size(0, height);
            item.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            item.Size = new Size(width, height);
            item.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            item.TextLocation = DevExpress.Utils.Locations.Top;
            item.TextSize = new Size(0, 0);
            item.TextToControlDistance = 0;
            item.TextVisible = false;
            m_layoutFiles.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { item });
            item.EndInit();
        }

        /// <summary>
        /// Spans one row's height at the top left; its width of 700 is fixed rather than derived
        /// from the layout.
        /// </summary>
        private void _AddNoFilesLabel(string text)
        {
            var height = m_layoutFiles.Height / _filesRowsCount;

            var item = new DevExpress.XtraLayout.SimpleLabelItem();
            item.BeginInit();
            item.AppearanceItemCaption.Options.UseTextOptions = true;
            item.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            item.AppearanceItemCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            item.Location = new Point(0, 0);
            item.MaxSize = Size.Empty;
            item.MinSize = new Size(0, height);
            item.Size = new Size(700, height);
            item.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            item.Text = text;
            m_layoutFiles.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { item });
            item.EndInit();
        }

        /// <summary>
        /// Fills the same computed position a button would take, which keeps the grid rows aligned.
        /// </summary>
        private void _AddEmptyFileSpace()
        {
            var width = m_layoutFiles.Width / _filesColumnsCount;
            var height = m_layoutFiles.Height / _filesRowsCount;
            var count = m_layoutFiles.Root.Count;

            var item = new DevExpress.XtraLayout.EmptySpaceItem();
            item.BeginInit();
            item.Location = new Point(width * (count % _filesColumnsCount), height * (count / _filesColumnsCount));
            item.Size = new Size(width, height);
            item.TextSize = new Size(0, 0);
            m_layoutFiles.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { item });
            item.EndInit();
        }

        /// <summary>
        /// The FileVersion is stored in Tag so the click handler can recover it. Main-file buttons
        /// are green and show the template name, while other buttons show the file type name.
        /// </summary>
        private Control _CreateFileSelectButton(FileVersion fv)
        {
            var button = new XtraGlassButton
            {
                Image = FileIcon.GetIconByExtension(MimeType.GetExtension(fv.MimeType), FileIconSize.Size32),
                AllowHtmlString = true,
                ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter,
                ImageAlign = ContentAlignment.MiddleLeft,
                Cursor = System.Windows.Forms.Cursors.Hand,
                Size = new Size(256, 64),
                TabIndex = 0,
                Tag = fv,
            };
            if (fv.TemplateFile.IsMainFile)
            {
                button.Text = "<b>" + fv.FileName + "</b>\r\n" + fv.TemplateFile.Template.Name;
                button.BackColor = Color.Green;
            }
            else
            {
                button.Text = "<b>" + fv.FileName + "</b>\r\n" + fv.TemplateFile.FileTypeName;
                button.BackColor = PageHelper.DefaultButtonBackColor;
            }
            button.Click += _btnFile_Click;
            return button;
        }

        /// <summary>
        /// Clears the selection when a TextEdit gains focus; any other sender is ignored.
        /// </summary>
        protected void OnTextEditEnter(object sender)
        {
            if (sender is DevExpress.XtraEditors.TextEdit)
                ((DevExpress.XtraEditors.TextEdit)sender).DeselectAll();
        }

        /// <summary>
        /// Only controls whose Tag holds a FileVersion act, and other senders return silently.
        /// </summary>
        private void _btnFile_Click(object sender, EventArgs e)
        {
            if(sender is Control)
            {
                var fv = ((Control) sender).Tag as FileVersion;
                if (fv == null) return;

                // Stays true when the content is already loaded; otherwise it takes the download
                // dialog's result, and false skips opening the file.
                var saveState = true;
                if (!fv.IsContentLoaded)
                {
                    // For the main file, a "DWNL" user action is recorded against the request's
                    // server before the download; with no request, only an error is logged.
                    if (_request != null && fv.TemplateFile.IsMainFile)
                    {
                        MainForm.Global.ServerManager.InfoUserManager.SaveUserAction(MainForm.GetServer(_request), "RQST", "DWNL", _request.Guid);
                    }
                    else if (fv.TemplateFile.IsMainFile)
                    {
                        ApplicationLogger.Error("Не удалось записать состояние DWNL по файлу " + fv.FileName + ", не найден соответствующий запрос");
                    }

                    saveState = DownloadFileForm.Execute(ParentForm, fv, _request.ServerGuid);
                    try
                    {
                        // Commits any transaction the download left open; on failure the error is
                        // logged and shown, and the request state is left unadjusted.
                        if (Uow.InTransaction)
                            Uow.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                        MsgBox.ShowErrorBox(ParentForm, $"Ошибка при сохранении файла {(IsRequest ? "ответа на запрос." : "заявления.")}", ex);
                        return;
                    }
                }
                else
                {
                    // When the content is already present, "DWLD" is recorded instead and no
                    // download runs.
                    if (_request != null && fv.TemplateFile.IsMainFile)
                    {
                        MainForm.Global.ServerManager.InfoUserManager.SaveUserAction(MainForm.GetServer(_request), "RQST", "DWLD", _request.Guid);
                    }
                    else if (fv.TemplateFile.IsMainFile)
                    {
                        ApplicationLogger.Error("Не удалось записать состояние DWLD по файлу " + fv.FileName + ", не найден соответствующий запрос");
                    }
                }

                // In both paths, the state is adjusted and the request session committed before
                // the file is opened.
                _request.AdjustState(false);
                _request.Session.CommitTransaction();

                if(saveState)
                    PageHelper.SaveAndOpenFile(ParentForm, fv);
            }
        }

        /// <summary>
        /// The button is disabled in the limited edition and enabled otherwise.
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            m_btnRight.Enabled = !AppSettings.Global.Common.LimitedEdition;
        }

        /// <summary>
        /// Drops the loaded request and always allows leaving the page.
        /// </summary>
        public override bool CanLeave()
        {
            _request = null;
            return true;
        }
        #endregion Controls methods

        /// <summary>
        /// Releases the components container, if any, before the base cleanup runs.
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
        /// Builds the fixed layout: a top panel, a two-pixel divider below it, and the files group
        /// filling the rest of the content area, which holds the layout control that ShowFiles
        /// fills.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_panelTop = new DevExpress.XtraEditors.PanelControl();
            this.m_lblDivider = new DevExpress.XtraEditors.LabelControl();
            this.m_groupFiles = new DevExpress.XtraEditors.GroupControl();
            this.m_layoutFiles = new DevExpress.XtraLayout.LayoutControl();
            this.m_layoutFilesRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).BeginInit();
            this.m_groupFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutFilesRoot)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_groupFiles);
            this.m_panelContent.Controls.Add(this.m_lblDivider);
            this.m_panelContent.Controls.Add(this.m_panelTop);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            // 
            // m_panelTop
            // 
            this.m_panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panelTop.Location = new System.Drawing.Point(4, 4);
            this.m_panelTop.Name = "m_panelTop";
            this.m_panelTop.Size = new System.Drawing.Size(896, 127);
            this.m_panelTop.TabIndex = 1;
            // 
            // m_lblDivider
            // 
            this.m_lblDivider.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblDivider.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblDivider.Location = new System.Drawing.Point(4, 131);
            this.m_lblDivider.Name = "m_lblDivider";
            this.m_lblDivider.Size = new System.Drawing.Size(896, 2);
            this.m_lblDivider.TabIndex = 5;
            // 
            // m_groupFiles
            // 
            this.m_groupFiles.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_groupFiles.AppearanceCaption.Options.UseFont = true;
            this.m_groupFiles.Controls.Add(this.m_layoutFiles);
            this.m_groupFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_groupFiles.Location = new System.Drawing.Point(4, 133);
            this.m_groupFiles.Name = "m_groupFiles";
            this.m_groupFiles.Size = new System.Drawing.Size(896, 299);
            this.m_groupFiles.TabIndex = 4;
            this.m_groupFiles.Text = " Шаблоны и дополнительные материалы ";
            // 
            // m_layoutFiles
            // 
            this.m_layoutFiles.AllowCustomization = false;
            this.m_layoutFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_layoutFiles.Location = new System.Drawing.Point(2, 22);
            this.m_layoutFiles.Name = "m_layoutFiles";
            this.m_layoutFiles.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layoutFiles.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layoutFiles.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInLayoutControl;
            this.m_layoutFiles.Root = this.m_layoutFilesRoot;
            this.m_layoutFiles.Size = new System.Drawing.Size(892, 273);
            this.m_layoutFiles.TabIndex = 1;
            this.m_layoutFiles.Text = "layoutControl1";
            // 
            // m_layoutFilesRoot
            // 
            this.m_layoutFilesRoot.AllowDrawBackground = false;
            this.m_layoutFilesRoot.AllowHide = false;
            this.m_layoutFilesRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutFilesRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutFilesRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutFilesRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutFilesRoot.CustomizationFormText = "m_layoutRoot";
            this.m_layoutFilesRoot.GroupBordersVisible = false;
            this.m_layoutFilesRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutFilesRoot.Name = "m_layoutFilesRoot";
            this.m_layoutFilesRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutFilesRoot.Size = new System.Drawing.Size(892, 273);
            this.m_layoutFilesRoot.TextVisible = false;
            // 
            // BaseRequestForFillPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "BaseRequestForFillPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).EndInit();
            this.m_groupFiles.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutFilesRoot)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
