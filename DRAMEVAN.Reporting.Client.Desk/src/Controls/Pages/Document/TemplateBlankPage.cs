/*
 * Shows a template's details in read-only fields and lays out one button per file of that template
 * in a three-column grid. Init checks the page data, loads the template through the page's unit of
 * work, fills the editors and then rebuilds the file grid; ProcessDataUpdates repeats the same
 * Init. A file button carries its file version in Tag, and a click downloads content that is
 * missing through a dialog, commits the unit of work and then saves and opens the file. CanLeave
 * drops the loaded template, so the page needs a new Init before it shows data again.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Document
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraLayout;

    using PELMEDOR.Tools.Client.CoreForms.Helpers;
    using MsgBox = DRAMEVAN.Tools.Client.Helpers.MsgBox;
    using EditorHelpers = DRAMEVAN.Tools.Client.Helpers.EditorHelpers;

    using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
    using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
    using DRAMEVAN.Reporting.Client.Desk.Forms;
    using DRAMEVAN.Reporting.Client.DataSource;
    using DRAMEVAN.Reporting.Client.Desk.Properties;
    using DRAMEVAN.Reporting.Client.API;
    using DRAMEVAN.Tools.Client.Helpers;
    using DRAMEVAN.Tools.Common.Helpers;
    using DRAMEVAN.Tools.Common.Helpers.Logging;

    /// <summary>
    /// Страница, отображающая детали отчетной формы
    /// и позволяющая принять участие в ее заполнении
    /// </summary>
    internal class TemplateBlankPage :BasePageControl
    {
        /// <summary>
        /// Шаблон
        /// </summary>
        protected TemplateBlank _templateBlank;

        /// <summary>
        /// Внутренний навигационный элемент этой страницы для BaseTabWindow
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem(
            "TemplateBlankPage",
            "Шаблон",
            "Выберите, пожалуйста, шаблон или дополнительные материалы для просмотра.",
            Resources.library_64);

        /// <summary>
        /// Every instance returns the same static NavItem, so the navigation entry is shared by all
        /// pages of this type.
        /// </summary>
        internal override NavigationItem ThisNavItem => NavItem;

        /// <summary>
        /// Свойство получения данных для текущей страницы
        /// (нужно для того, чтобы не было постоянных трюков с приведением типов в методах этого класса)
        /// </summary>
        internal TemplateBlankPageData PageData => base.PageData as TemplateBlankPageData;



        ///<summary>
        /// Конструктор
        ///</summary>
        public TemplateBlankPage()
        {
            // Builds the designer layout; no data is shown until Init is called.
            InitializeComponent();
        }

        /// <summary>
        /// Цвет заголовка правой кнопки
        /// </summary>
        internal override Color RightBottomButtonBackColor => Color.Green;

        /// <summary>
        /// Запуск загрузки данных для текущей страницы
        /// </summary>
        /// <param name="pageData"> Набор данных для страницы (зависит от конкретного типа страницы и переданных в нее данных) </param>
        internal override void Init(object pageData)
        {
            // base.Init must run first, because PageData reads the value that the base class
            // stores.
            base.Init(pageData);

            // PageData is null when the object passed in is not a TemplateBlankPageData, so other
            // data types are rejected here.
            if (PageData == null)
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

            // The template is loaded into this page's unit of work, so content downloaded later is
            // saved by committing that same Uow.
            _templateBlank = MainForm.Global.DataAccess.LoadObject<TemplateBlank>(Uow, PageData.TemplateBlankGuid);
            // A null result means no template with this Guid could be loaded.
            if (_templateBlank == null)
                throw new ArgumentException("Передан неизвестный запрос.");

            // Runs only after both checks pass, so _templateBlank is never null inside the display
            // methods.
            _ShowTemplateBlank();
        }

        /// <summary>
        /// The same page data object is passed back in, so the page reloads the template with the
        /// Guid it already had.
        /// </summary>
        public override void ProcessDataUpdates(UpdateType type)
        {
            // Any kind of update reloads the whole page, including a full rebuild of the file
            // grid.
            Init(PageData);
        }

        /// <summary>
        /// Заполняет поля на странице данными
        /// </summary>
        private void _ShowTemplateBlank()
        {
            // загнать данные шаблона в контролы
            m_edtCode.Text = _templateBlank.Code;
            // Values are copied into the editors once; later edits to the template object are not
            // reflected until the next Init.
            m_edtName.Text = _templateBlank.Name;
            m_edtFullName.Text = _templateBlank.FullName;
            
            // Invariant culture keeps the year as plain digits, whatever the user's regional
            // settings are.
            m_edtYear.Text = _templateBlank.Year.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // The info type is shown by its name, not by a key.
            m_edtInfoType.Text = _templateBlank.InfoTypeName;

            // A date equal to DateTime.MinValue is treated as "not set" and shown as an empty
            // field.
            m_edtPeriodBegin.Text = _templateBlank.PeriodBegin.Date == DateTime.MinValue ? string.Empty : _templateBlank.PeriodBegin.ToShortDateString();
            // The end date follows the same MinValue rule as the begin date.
            m_edtPeriodEnd.Text = _templateBlank.PeriodEnd.Date == DateTime.MinValue ? string.Empty : _templateBlank.PeriodEnd.ToShortDateString();

            // файлы
            _ShowFiles();
        }

        #region Файлы

        /// <summary>
        /// Количество кнопок с файлами в строке
        /// </summary>
        private const int FilesColumnsCount = 3;

        /// <summary>
        /// Количество строк с файлами
        /// </summary>
        private const int FilesRowsCount = 3;

        /// <summary>
        /// Заполняет группу с файлами шаблона
        /// </summary>
        private void _ShowFiles()
        {
            // All grid changes are made inside one BeginUpdate/EndUpdate pair, so the layout is
            // recalculated once rather than once per item.
            try
            {
                // BeginUpdate is paired with EndUpdate in the finally block, so the layout is
                // resumed even if adding a button throws.
                m_layoutFiles.BeginUpdate();
                // Clearing first matters: every item's grid position is computed from Root.Count,
                // so leftovers from a previous Init would shift all new buttons.
                m_layoutFiles.Clear();

                // Files are visited in collection order, and that order becomes both the grid
                // order and the tab order of the buttons.
                foreach (TemplateBlankFile file in _templateBlank.Files)
                {
                    // Each call reads Root.Count again, so this call depends on the items added by
                    // the calls before it.
                    _AddFileButton(file);
                }

                // Root.Count holds only the buttons actually added. A file without a version adds
                // nothing, so it is not counted here.
                if (m_layoutFiles.Root.Count > 0)
                {
                    // RusNumberCore.Case picks the word form that agrees with the count; for
                    // example, 1 gives "файл", 3 gives "файла" and 5 gives "файлов".
                    m_groupFiles.Text = string.Format("Шаблон и дополнительные материалы ({0:d0} {1})",
                        m_layoutFiles.Root.Count,
                        RusNumberCore.Case(m_layoutFiles.Root.Count, "файл", "файла", "файлов"));

                    // дополняем строку кнопок пустыми местами
                    for (int i = 0; i < m_layoutFiles.Root.Count % 3; i++)
                    {
                        _AddEmptyFileSpace();
                    }
                }
                else
                {
                    // The zero count is written literally here instead of going through
                    // RusNumberCore.Case.
                    m_groupFiles.Text = "Шаблон и дополнительные материалы (0 файлов)";
                    // With no files, a single centred label takes the place of the grid.
                    _AddNoFilesLabel("(в шаблоне нет ни одного файла)");
                }
            }
            finally
            {
                // Runs on both the normal path and the exception path.
                m_layoutFiles.EndUpdate();
            }
        }

        /// <summary>
        /// Добавляет кнопку файла в контрол дополнительных файлов
        /// </summary>
        /// <param name="file"> Файл </param>
        private void _AddFileButton(TemplateBlankFile file)
        {
            // добавить кнопку в LayoutControl
            TemplateBlankFileVersion fileVersion = file.RecentFileVersion;
            // Если нет версий файла (что было бы странно), то ничего не добавляем.
            if (fileVersion == null)
                return;

            // Cell size is taken from the control's current size, so the grid fits the area at the
            // moment Init runs; later resizing does not recompute it.
            int width = m_layoutFiles.Width/FilesColumnsCount;
            // With the design size of 240 pixels, each row is 80 pixels high and three rows fill
            // the area.
            int height = m_layoutFiles.Height / FilesRowsCount;

            // The number of items already in the root gives the next free grid cell and the tab
            // order, so buttons must be added one at a time, in order.
            int filesCount = m_layoutFiles.Root.Count;
            // BeginInit and EndInit bracket the item setup so its properties are applied together.
            LayoutControlItem fileButtonItem = new LayoutControlItem();
            fileButtonItem.BeginInit();
            Control fileButton = _CreateFileSelectButton(fileVersion);
            // The button must belong to the layout control's Controls before the item can host it.
            m_layoutFiles.Controls.Add(fileButton);
            // This overrides the TabIndex of 0 set in _CreateFileSelectButton, so tabbing follows
            // the order in which buttons are added.
            fileButton.TabIndex = filesCount;
            fileButtonItem.Control = fileButton;
            // The cell comes from column = count % 3 and row = count / 3. With a 892×240 area the
            // cell is 297×80, and the fifth item (count 4) lands at (297, 80).
            fileButtonItem.Location = new Point(width * (filesCount % FilesColumnsCount), height * (filesCount/FilesColumnsCount));
            // The cap keeps a button from growing past one cell, so a row holds at most three
            // buttons.
            fileButtonItem.MaxSize = new Size(width, height);
            // A zero minimum width lets the button shrink horizontally, while the row keeps its
            // full height.
            fileButtonItem.MinSize = new Size(0, height);
            // A 2-pixel margin on every side leaves a visible gap between neighbouring buttons.
            fileButtonItem.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            fileButtonItem.Size = new Size(width, height);
            fileButtonItem.SizeConstraintsType = SizeConstraintsType.Custom;
            fileButtonItem.TextLocation = Locations.Left;
            // The caption is hidden and given no size, so the whole cell goes to the button.
            fileButtonItem.TextSize = new Size(0, 0);
            fileButtonItem.TextToControlDistance = 0;
            fileButtonItem.TextVisible = false;
            // Adding the item raises Root.Count by one, which moves the next call to the following
            // cell.
            m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { fileButtonItem });
            fileButtonItem.EndInit();
        }

        /// <summary>
        /// Добавляет надпись "Нет файлов"
        /// </summary>
        /// <param name="text"> Надпись </param>
        private void _AddNoFilesLabel(string text)
        {
            // The label takes the height of one grid row, which is 80 pixels at the design size.
            int height = m_layoutFiles.Height / FilesRowsCount;

            SimpleLabelItem lblNoItems = new SimpleLabelItem();
            lblNoItems.BeginInit();
            lblNoItems.AppearanceItemCaption.Options.UseTextOptions = true;
            lblNoItems.AppearanceItemCaption.TextOptions.HAlignment = HorzAlignment.Center;
            lblNoItems.AppearanceItemCaption.TextOptions.VAlignment = VertAlignment.Center;
            // The label sits in the top-left corner, the cell a first button would use.
            lblNoItems.Location = new Point(0, 0);
            // An empty MaxSize sets no upper bound on the label's size.
            lblNoItems.MaxSize = Size.Empty;
            lblNoItems.MinSize = new Size(0, height);
            // The label width is fixed, not derived from the control width.
            lblNoItems.Size = new Size(700, height);
            lblNoItems.SizeConstraintsType = SizeConstraintsType.Custom;
            lblNoItems.Text = text;
            m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { lblNoItems });
            lblNoItems.EndInit();
        }

        /// <summary>
        /// Добавляет пустое место
        /// </summary>
        private void _AddEmptyFileSpace()
        {
            // Cell size is computed the same way as in _AddFileButton, so empty places line up
            // with the buttons.
            int width = m_layoutFiles.Width / FilesColumnsCount;
            int height = m_layoutFiles.Height / FilesRowsCount;

            // The count includes the buttons and any empty places already added.
            int filesCount = m_layoutFiles.Root.Count;
            EmptySpaceItem fileButtonItem = new EmptySpaceItem();
            fileButtonItem.BeginInit();
            // Empty places use the same cell formula as buttons, so they fill the next free cells
            // after the last button.
            fileButtonItem.Location = new Point(width * (filesCount % FilesColumnsCount), height * (filesCount / FilesColumnsCount));
            fileButtonItem.Size = new Size(width, height);
            fileButtonItem.TextSize = new Size(0, 0);
            m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { fileButtonItem });
            fileButtonItem.EndInit();
        }

        /// <summary>
        /// Создает кнопку выбора файла
        /// </summary>
        /// <param name="fv"> Файл </param>
        /// <returns> Кнопка </returns>
        private Control _CreateFileSelectButton(TemplateBlankFileVersion fv)
        {
            // A new button is created for every file each time the grid is rebuilt.
            XtraGlassButton fileButton = new XtraGlassButton();
            fileButton.Cursor = Cursors.Hand;
            fileButton.ImageAlign = ContentAlignment.MiddleLeft;
            fileButton.Size = new Size(256, 64);
            // This is a placeholder; _AddFileButton sets the real tab position.
            fileButton.TabIndex = 0;
            // The click handler reads the file version back from Tag; if Tag holds anything else,
            // the click does nothing.
            fileButton.Tag = fv;
            fileButton.ImageAlignToText = ImageAlignToText.LeftCenter;
            fileButton.ImageAlign = ContentAlignment.MiddleLeft;
            // HTML text is enabled so the <b> tags make the file name bold, with the second part
            // on its own line after the line break.
            fileButton.AllowHtmlString = true;
            // The main file is shown in green with the template name; other files use the default
            // color and show their file type.
            if (fv.TemplateBlankFile.IsMainFile)
            {
                // The second line shows the name of the template that owns the file.
                fileButton.Text = "<b>" + fv.FileName + "</b>\r\n" + fv.TemplateBlankFile.TemplateBlank.Name;
                fileButton.BackColor = Color.Green;
            }
            else
            {
                // The second line shows the name of the file's type.
                fileButton.Text = "<b>" + fv.FileName + "</b>\r\n" + fv.TemplateBlankFile.FileTypeName;
                fileButton.BackColor = PageHelper.DefaultButtonBackColor;
            }
            // The icon is chosen from the extension that matches the version's MIME type.
            fileButton.Image = FileIcon.GetIconByExtension(MimeType.GetExtension(fv.MimeType), FileIconSize.Size32);
            // All file buttons share one handler, which tells them apart only by their Tag.
            fileButton.Click += _btnFile_Click;
            return fileButton;
        }

        #endregion

        /// <summary>
        /// Focusing a read-only field deselects its text rather than leaving it highlighted.
        /// </summary>
        private void _textEdit_Enter(object sender, EventArgs e)
        {
            // Only the code and full-name editors are wired to this handler in
            // InitializeComponent.
            if (sender is TextEdit)
            {
                ((TextEdit)sender).DeselectAll();
            }
        }


        /// <summary>
        /// Обработчик нажатия кнопки с файлом
        /// </summary>
        /// <param name="sender"> Кнопка </param>
        /// <param name="e"> Нет данных </param>
        private void _btnFile_Click(object sender, EventArgs e)
        {
            // The type check guards the Tag read below; a sender that is not a Control is ignored.
            if (sender is Control)
            {
                TemplateBlankFileVersion fv = (sender as Control).Tag as TemplateBlankFileVersion;
                if (fv == null)
                    return;

                // Starts as true, so a version whose content is already stored is opened without
                // showing the dialog.
                bool download = true;
                // Null content means the file has not been stored yet, so it is downloaded first.
                // The dialog's result decides whether the file is then opened.
                if (fv.Content == null)
                {
                    // The dialog gets the parent form as its owner and receives the version whose
                    // content is missing.
                    download = DownloadTemplateBlankFileForm.Execute(this.ParentForm, fv);
                    try
                    {
                        // The commit runs whatever the dialog returned. If it fails, the error is
                        // logged and shown, but the file is still opened when the download
                        // succeeded.
                        Uow.CommitChanges();
                    }
                    catch (Exception ex)
                    {
                        // The error is logged before it is shown, so it is recorded even if the
                        // message box is dismissed.
                        ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                        MsgBox.ShowErrorBox(this.ParentForm, "Ошибка при сохранении файла.", ex);
                    }
                }

                // Opening is reached when the content existed already or when the dialog returned
                // true.
                if (download)
                    PageHelper.SaveAndOpenFile(this.ParentForm, fv);
            }
        }

        /// <summary>
        /// The designer also sets m_btnRight.Enabled to false, so the button starts disabled.
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            // This page never offers the right bottom button; it stays disabled on every update.
            m_btnRight.Enabled = false;
        }

        /// <summary>
        /// No unsaved state is checked; the user can always leave the page.
        /// </summary>
        public override bool CanLeave()
        {
            // Leaving always succeeds and drops the loaded template; Init must run again before
            // the page can be shown.
            _templateBlank = null;
            return true;
        }

        /// <summary>
        /// Nothing is done here; the right button this handles is kept disabled by
        /// UpdateBottomRightButton.
        /// </summary>
        protected override void OnRightButtonClick()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            // The base handler runs first, before the editors are disabled.
            base.OnLoad(e);
            // The editors are disabled only at run time, so the designer keeps them editable.
            if (!DesignMode)
            {
                // отключает все текстовые контролы на странице для того, чтобы метод RestoreState не нарушал их состояние
                EditorHelpers.EnableEditControl(false, m_edtCode, m_edtName, m_edtFullName, m_edtYear, m_edtInfoType, m_edtPeriodBegin, m_edtPeriodEnd);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"> true if managed resources should be disposed; otherwise, false. </param>
        protected override void Dispose( bool disposing )
        {
            // The components container is disposed only on an explicit Dispose, not from a
            // finalizer.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            // The base class disposes its own controls after this class's components.
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtPeriodEnd = new DevExpress.XtraEditors.TextEdit();
            this.m_edtPeriodBegin = new DevExpress.XtraEditors.TextEdit();
            this.m_edtInfoType = new DevExpress.XtraEditors.TextEdit();
            this.m_edtYear = new DevExpress.XtraEditors.TextEdit();
            this.m_edtName = new DevExpress.XtraEditors.TextEdit();
            this.m_edtCode = new DevExpress.XtraEditors.TextEdit();
            this.m_edtFullName = new DevExpress.XtraEditors.MemoEdit();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_layoutFiles = new DevExpress.XtraLayout.LayoutControl();
            this.m_layoutFilesRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.m_groupFiles = new DevExpress.XtraEditors.GroupControl();
            this.m_lblDivider = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtPeriodEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtPeriodBegin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtInfoType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtYear.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFullName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutFilesRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).BeginInit();
            this.m_groupFiles.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_groupFiles);
            this.m_panelContent.Controls.Add(this.m_lblDivider);
            this.m_panelContent.Controls.Add(this.m_layout);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            // 
            // m_btnRight
            // 
            this.m_btnRight.Enabled = false;
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Controls.Add(this.m_edtPeriodEnd);
            this.m_layout.Controls.Add(this.m_edtPeriodBegin);
            this.m_layout.Controls.Add(this.m_edtInfoType);
            this.m_layout.Controls.Add(this.m_edtYear);
            this.m_layout.Controls.Add(this.m_edtName);
            this.m_layout.Controls.Add(this.m_edtCode);
            this.m_layout.Controls.Add(this.m_edtFullName);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_layout.Location = new System.Drawing.Point(4, 4);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroupsRecursive;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 160);
            this.m_layout.TabIndex = 0;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_edtPeriodEnd
            // 
            this.m_edtPeriodEnd.Location = new System.Drawing.Point(776, 129);
            this.m_edtPeriodEnd.Name = "m_edtPeriodEnd";
            this.m_edtPeriodEnd.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtPeriodEnd.Properties.Appearance.Options.UseFont = true;
            this.m_edtPeriodEnd.Size = new System.Drawing.Size(116, 22);
            this.m_edtPeriodEnd.StyleController = this.m_layout;
            this.m_edtPeriodEnd.TabIndex = 11;
            // 
            // m_edtPeriodBegin
            // 
            this.m_edtPeriodBegin.Location = new System.Drawing.Point(514, 129);
            this.m_edtPeriodBegin.Name = "m_edtPeriodBegin";
            this.m_edtPeriodBegin.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtPeriodBegin.Properties.Appearance.Options.UseFont = true;
            this.m_edtPeriodBegin.Size = new System.Drawing.Size(116, 22);
            this.m_edtPeriodBegin.StyleController = this.m_layout;
            this.m_edtPeriodBegin.TabIndex = 11;
            // 
            // m_edtInfoType
            // 
            this.m_edtInfoType.Location = new System.Drawing.Point(119, 129);
            this.m_edtInfoType.Name = "m_edtInfoType";
            this.m_edtInfoType.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtInfoType.Properties.Appearance.Options.UseFont = true;
            this.m_edtInfoType.Size = new System.Drawing.Size(272, 22);
            this.m_edtInfoType.StyleController = this.m_layout;
            this.m_edtInfoType.TabIndex = 11;
            // 
            // m_edtYear
            // 
            this.m_edtYear.Location = new System.Drawing.Point(605, 2);
            this.m_edtYear.Name = "m_edtYear";
            this.m_edtYear.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtYear.Properties.Appearance.Options.UseFont = true;
            this.m_edtYear.Size = new System.Drawing.Size(289, 22);
            this.m_edtYear.StyleController = this.m_layout;
            this.m_edtYear.TabIndex = 10;
            // 
            // m_edtName
            // 
            this.m_edtName.Location = new System.Drawing.Point(119, 35);
            this.m_edtName.Name = "m_edtName";
            this.m_edtName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtName.Properties.Appearance.Options.UseFont = true;
            this.m_edtName.Size = new System.Drawing.Size(773, 22);
            this.m_edtName.StyleController = this.m_layout;
            this.m_edtName.TabIndex = 8;
            // 
            // m_edtCode
            // 
            this.m_edtCode.EditValue = "";
            this.m_edtCode.Location = new System.Drawing.Point(119, 4);
            this.m_edtCode.Name = "m_edtCode";
            this.m_edtCode.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtCode.Properties.Appearance.Options.UseFont = true;

            this.m_edtCode.Size = new System.Drawing.Size(432, 22);
            this.m_edtCode.StyleController = this.m_layout;
            this.m_edtCode.TabIndex = 7;
            this.m_edtCode.Enter += new System.EventHandler(this._textEdit_Enter);
            // 
            // m_edtFullName
            // 
            this.m_edtFullName.EditValue = "";
            this.m_edtFullName.Location = new System.Drawing.Point(119, 65);
            this.m_edtFullName.Name = "m_edtFullName";
            this.m_edtFullName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtFullName.Properties.Appearance.Options.UseFont = true;

            this.m_edtFullName.Size = new System.Drawing.Size(773, 56);
            this.m_edtFullName.StyleController = this.m_layout;
            this.m_edtFullName.TabIndex = 4;
            this.m_edtFullName.UseOptimizedRendering = true;
            this.m_edtFullName.Enter += new System.EventHandler(this._textEdit_Enter);
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AllowDrawBackground = false;
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem5,
            this.layoutControlItem2,
            this.layoutControlItem4,
            this.layoutControlItem13,
            this.layoutControlItem14,
            this.layoutControlItem6});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "m_layoutRoot";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 160);
            this.m_layoutRoot.Text = "m_layoutRoot";
            this.m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_edtFullName;
            this.layoutControlItem1.CustomizationFormText = "Название:";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 61);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(0, 64);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(145, 64);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(896, 64);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.Text = "Полное название";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(107, 20);
            this.layoutControlItem1.TextToControlDistance = 8;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.m_edtCode;
            this.layoutControlItem5.CustomizationFormText = "Мониторинг";
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem5.Size = new System.Drawing.Size(555, 31);
            this.layoutControlItem5.Text = "Код";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(107, 20);
            this.layoutControlItem5.TextToControlDistance = 8;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.m_edtName;
            this.layoutControlItem2.CustomizationFormText = "Название:";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 31);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem2.Size = new System.Drawing.Size(896, 30);
            this.layoutControlItem2.Text = "Название";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(107, 20);
            this.layoutControlItem2.TextToControlDistance = 8;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.m_edtYear;
            this.layoutControlItem4.CustomizationFormText = "Год";
            this.layoutControlItem4.Location = new System.Drawing.Point(555, 0);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(0, 31);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(100, 31);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(341, 31);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.Text = "Год";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(40, 20);
            this.layoutControlItem4.TextToControlDistance = 8;
            // 
            // layoutControlItem13
            // 
            this.layoutControlItem13.Control = this.m_edtPeriodBegin;
            this.layoutControlItem13.CustomizationFormText = "Начало периода:";
            this.layoutControlItem13.Location = new System.Drawing.Point(395, 125);
            this.layoutControlItem13.Name = "layoutControlItem13";
            this.layoutControlItem13.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem13.Size = new System.Drawing.Size(239, 35);
            this.layoutControlItem13.Text = "Начало периода";
            this.layoutControlItem13.TextSize = new System.Drawing.Size(107, 20);
            this.layoutControlItem13.TextToControlDistance = 8;
            // 
            // layoutControlItem14
            // 
            this.layoutControlItem14.Control = this.m_edtPeriodEnd;
            this.layoutControlItem14.CustomizationFormText = "Окончание периода:";
            this.layoutControlItem14.Location = new System.Drawing.Point(634, 125);
            this.layoutControlItem14.Name = "layoutControlItem14";
            this.layoutControlItem14.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem14.Size = new System.Drawing.Size(262, 35);
            this.layoutControlItem14.Text = "Окончание периода";
            this.layoutControlItem14.TextSize = new System.Drawing.Size(130, 20);
            this.layoutControlItem14.TextToControlDistance = 8;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.m_edtInfoType;
            this.layoutControlItem6.CustomizationFormText = "Тип информации";
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 125);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem6.Size = new System.Drawing.Size(395, 35);
            this.layoutControlItem6.Text = "Тип информации";
            this.layoutControlItem6.TextSize = new System.Drawing.Size(107, 20);
            this.layoutControlItem6.TextToControlDistance = 8;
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
            this.m_layoutFiles.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.CustomSize;
            this.m_layoutFiles.Root = this.m_layoutFilesRoot;
            this.m_layoutFiles.Size = new System.Drawing.Size(892, 240);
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
            this.m_layoutFilesRoot.Size = new System.Drawing.Size(892, 240);
            this.m_layoutFilesRoot.Text = "m_layoutFilesRoot";
            this.m_layoutFilesRoot.TextVisible = false;
            // 
            // m_groupFiles
            // 
            this.m_groupFiles.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_groupFiles.AppearanceCaption.Options.UseFont = true;
            this.m_groupFiles.Controls.Add(this.m_layoutFiles);
            this.m_groupFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_groupFiles.Location = new System.Drawing.Point(4, 166);
            this.m_groupFiles.Name = "m_groupFiles";
            this.m_groupFiles.Size = new System.Drawing.Size(896, 266);
            this.m_groupFiles.TabIndex = 1;
            this.m_groupFiles.Text = " Шаблон и дополнительные материалы ";
            // 
            // m_lblDivider
            // 
            this.m_lblDivider.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblDivider.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblDivider.Location = new System.Drawing.Point(4, 164);
            this.m_lblDivider.Name = "m_lblDivider";
            this.m_lblDivider.Size = new System.Drawing.Size(896, 2);
            this.m_lblDivider.TabIndex = 4;
            // 
            // TemplateBlankPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "TemplateBlankPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtPeriodEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtPeriodBegin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtInfoType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtYear.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFullName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutFilesRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).EndInit();
            this.m_groupFiles.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Holds the detail editors and is docked to the top of the content panel.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        /// <summary>
        /// The full name uses a multi-line editor, whose item is fixed at 64 pixels high.
        /// </summary>
        private DevExpress.XtraEditors.MemoEdit m_edtFullName;
        private LayoutControlItem layoutControlItem1;
        private TextEdit m_edtCode;
        private LayoutControlItem layoutControlItem5;
        /// <summary>
        /// Anchored on all sides inside m_groupFiles; its Width and Height at the time of Init set
        /// the cell size of the file grid.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControl m_layoutFiles;
        /// <summary>
        /// Every file button, empty place and no-files label is added to this group, and its item
        /// count drives the grid positions.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutFilesRoot;
        /// <summary>
        /// Fills the space below the divider; its design caption is replaced with the file count
        /// each time the grid is rebuilt.
        /// </summary>
        private DevExpress.XtraEditors.GroupControl m_groupFiles;
        /// <summary>
        /// A 2-pixel label docked to the top that separates the detail editors from the file group.
        /// </summary>
        private DevExpress.XtraEditors.LabelControl m_lblDivider;
        private TextEdit m_edtName;
        private LayoutControlItem layoutControlItem2;
        /// <summary>
        /// The year editor shares the top row with the code editor.
        /// </summary>
        private TextEdit m_edtYear;
        private LayoutControlItem layoutControlItem4;
        private TextEdit m_edtInfoType;
        private LayoutControlItem layoutControlItem6;
        private TextEdit m_edtPeriodEnd;
        /// <summary>
        /// The begin and end editors share the bottom row with the info-type editor.
        /// </summary>
        private TextEdit m_edtPeriodBegin;
        private LayoutControlItem layoutControlItem13;
        private LayoutControlItem layoutControlItem14;
        #endregion
    }
}
