/*
 * Shows one normative document read-only: Init loads it by the guid in NormDocPageData through the
 * page's Uow, fills the text fields, and rebuilds a two-column grid of file buttons inside
 * m_layoutFiles. Each button carries its file in Tag; a click downloads missing content through
 * DownloadNormDocFileForm, commits the Uow and opens the file through PageHelper.
 * ProcessDataUpdates simply repeats Init, so the file grid must be cleared before every rebuild.
 * Grid positions come from the current item count of m_layoutFiles.Root, so buttons must be added
 * first and fillers after them. The left bottom button navigates back, and the right one is kept
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DevExpress.XtraLayout;
using DRAMEVAN.Tools.Client.Controls;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Exceptions;
using DRAMEVAN.Reporting.Client.Desk.Forms;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    ///     Страница с данными по нормативному документу
    /// </summary>
    internal class NormDocPage : BasePageControl
    {
        /// <summary>
        ///     Подробности
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem("NormDocDetailPage", "Нормативный документ",
            "Подробная информация по нормативному документу", DRAMEVAN.Reporting.Client.Desk.Properties.Resources.lesson_planning_info_64);

        /// <summary>
        ///     Рабочий документ
        /// </summary>
        DRAMEVAN.Reporting.Client.DataSource.NormDocument _normDocument;

        /// <summary>
        ///     Количество столбцов в таблице отображения файлов
        /// </summary>
        private const int _filesColumnsCount = 2;

        /// <summary>
        ///     Количество строк в таблице отображения файлов
        /// </summary>
        private const int _filesRowsCount = 2;

        private IContainer components;
        private LayoutControl m_layout;
        private LayoutControlGroup m_layoutRoot;
        private TextEdit m_edtDocTitle;
        private LayoutControlItem layoutControlItem1;
        private TextEdit m_edtDateSubscription;
        private LayoutControlItem layoutControlItem2;
        private TextEdit m_edtDocNumber;
        private LayoutControlItem layoutControlItem3;
        private TextEdit m_edtDocName;
        private LayoutControlItem layoutControlItem4;
        private MemoEdit m_edtShortContent;
        private LayoutControlItem layoutControlItem5;
        private TextEdit m_edtVidType;
        private TextEdit m_edtDateOutForce;
        private TextEdit m_edtDateInForce;
        private LayoutControlItem layoutControlItem7;
        private LayoutControlItem layoutControlItem8;
        private LayoutControlItem layoutControlItem6;
        private TextEdit m_edtRegulationType;
        private LayoutControlItem lci_regulationType;
        private LabelControl m_lblDivider;
        /// <summary>
        /// Group box whose caption _ShowFiles rewrites with the file count; it hosts m_layoutFiles,
        /// whose root group is emptied and refilled on each Init, unlike the fixed fields above.
        /// </summary>
        private GroupControl m_groupFiles;
        private LayoutControl m_layoutFiles;
        private LayoutControlGroup m_layoutFilesRoot;

        /// <summary>
        ///     Этот пункт навигации
        /// </summary>
        internal override NavigationItem ThisNavItem { get { return NavItem; } }

        /// <summary>
        ///     Данные страницы
        /// </summary>
        internal NormDocPageData PageData { get { return base.PageData as NormDocPageData; } }

        /// <summary>
        /// Only builds the controls; nothing is shown until Init is called with page data.
        /// </summary>
        public NormDocPage()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Цвет правой нижней кнопки
        /// </summary>
        internal override Color RightBottomButtonBackColor
        {
            // Same green as the file buttons built in _CreateFileSelectButton.
            get { return Color.Green; }
        }
        
        /// <summary>
        ///     Инициализация страницы
        /// </summary>
        /// <param name="pageData">Данные</param>
        internal override void Init(object pageData)
        {
            // Runs before the check below, because PageData reads base.PageData.
            base.Init(pageData);
            // PageData is null both when no data was passed and when the data is not a
            // NormDocPageData, because it is cast with as.
            if (PageData == null)
            {
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
            }
            // Loaded through the page's Uow, so the same unit of work later commits the file
            // contents that are downloaded on click.
            _normDocument = MainForm.Global.DataAccess.LoadObject<DataSource.NormDocument>(Uow, PageData.NormDocGuid);
            // A null result throws before any field or file button is touched, so the page keeps
            // whatever it showed before.
            if (_normDocument == null)
            {
                throw new ArgumentException("Передан неизвестный запрос.");
            }
            // The fields and files are filled first, and only then are the bottom button states
            // refreshed.
            _ShowNormDoc();
            UpdateBottomButtons();
        }

        /// <summary>
        /// Обновление данных страницы
        /// </summary>
        public override void ProcessDataUpdates(DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer.UpdateType type)
        {
            // Any kind of update reloads the document and redraws the whole page, so the update
            // type is not used.
            Init(PageData);
        }

        /// <summary>
        ///     Отображение нормативного документа
        /// </summary>
        void _ShowNormDoc()
        {
            m_edtDocTitle.Text = _normDocument.DocTitle;
            // ToShortDateString uses the current culture's short date pattern, and the same format
            // is used for the in-force and out-of-force dates.
            m_edtDateSubscription.Text = _normDocument.DateSubscription.ToShortDateString();
            m_edtDocNumber.Text = _normDocument.DocNumber;
            m_edtDocName.Text = _normDocument.DocName;
            m_edtShortContent.Text = _normDocument.ShortContent;
            // The memo row is held at 64 px by layoutControlItem5, so the super tip gives a way to
            // read the full annotation.
            m_edtShortContent.SuperTip = _CreateSuperTip("Аннотация", _normDocument.ShortContent);
            // DateTime.MinValue means the date is not set, and the field is left empty instead of
            // showing that date. The signing date has no such check.
            m_edtDateInForce.Text = (_normDocument.DateInForce == DateTime.MinValue)
                ? "" : _normDocument.DateInForce.ToShortDateString();
            m_edtDateOutForce.Text = (_normDocument.DateOutForce == DateTime.MinValue)
                ? "" : _normDocument.DateOutForce.ToShortDateString();
            m_edtVidType.Text = _normDocument.VidType;
            m_edtRegulationType.Text = _normDocument.RegulationType;
            // The file grid is rebuilt last, after all text fields are set.
            _ShowFiles();
        }

        /// <summary>
        ///     Отображение прикрепленных файлов
        /// </summary>
        void _ShowFiles()
        {
            try
            {
                // The whole rebuild runs inside BeginUpdate/EndUpdate so the layout is
                // recalculated once. The finally makes sure EndUpdate runs even if loading a file
                // or building a button throws.
                m_layoutFiles.BeginUpdate();
                // Removes the previous buttons or label before rebuilding, because Init is called
                // again on every data update and the items would otherwise pile up.
                m_layoutFiles.Clear();
                // Files are added in collection order, so grid position and tab order follow the
                // order of Files.
                foreach (var file in _normDocument.Files)
                {
                    _AddFileButton(file);
                }
                // At this point Root.Count holds only buttons, because Clear emptied the root and
                // no filler has been added yet.
                if (m_layoutFiles.Root.Count > 0)
                {
                    // The number uses the d0 format, and the noun is picked by RusNumberCore.Case
                    // from the three forms passed to it.
                    m_groupFiles.Text = string.Format(@"Файлы нормативнного документа ({0:d0} {1})", 
                        m_layoutFiles.Root.Count, RusNumberCore.Case(m_layoutFiles.Root.Count, "файл", "файла", "файлов"));
                    // Tops the grid up with empty cells so the button count becomes even and the
                    // last button doesn't stretch across both columns. With 3 files, 3 % 2 = 1, so
                    // one filler is added and the grid is 2x2. With an even count, nothing is
                    // added.
                    for (int i = 0; i < m_layoutFiles.Root.Count % 2; i++)
                    {
                        _AddEmptyFileSpace();
                    }
                }
                else
                {
                    // The zero-count caption is written in by hand and not built through Case. It
                    // has a double space before the bracket.
                    m_groupFiles.Text = "Файлы нормативнного документа  (0 файлов)";
                    // The label takes the top row of the otherwise empty grid.
                    _AddNoFilesLabel("(К документу не прикреплен ни один файл)");
                }
            }
            finally
            {
                // Paired with BeginUpdate above, so the layout recalculates once with all the new
                // items.
                m_layoutFiles.EndUpdate();
            }

        }

        /// <summary>
        ///     Добавление кнопки загрузки файла
        /// </summary>
        /// <param name="file">Файл</param>
        void _AddFileButton(DataSource.NormDocumentFile file)
        {
            // Cell size is taken from the current layout size, so files always get the same grid
            // whatever their number. With more than four files, the rows go below the visible
            // height, since the row height is still a half.
            int colWidth = m_layoutFiles.Width / _filesColumnsCount;
            // Integer division; on the 892x211 design size each cell is 446x105, and any odd pixel
            // is dropped.
            int rowHeight = m_layoutFiles.Height / _filesRowsCount;
            // The position in the grid is the number of items already in the root, so the calls
            // must be made one after another after Clear, and fillers go only after every button.
            int index = m_layoutFiles.Root.Count;
            // BeginInit/EndInit bracket the property setup so the item applies its settings
            // together once it is added.
            LayoutControlItem item = new LayoutControlItem();
            item.BeginInit();
            // The button is added to the layout's own controls and gets a TabIndex equal to its
            // grid position, so Tab moves through the files in order.
            Control ctrl = _CreateFileSelectButton(file);
            m_layoutFiles.Controls.Add(ctrl);
            ctrl.TabIndex = index;
            item.Control = ctrl;
            // Places items row by row into two columns; the column is index % 2 and the row is
            // index / 2. On an 892x211 layout, cell 3 ends up at (446, 105), the right cell of the
            // second row.
            item.Location = new Point(colWidth * (index % 2), rowHeight * (index / 2));
            // With Custom constraints the height is pinned to rowHeight by both MinSize and
            // MaxSize, while the width may shrink to zero but never grows past one cell.
            item.MaxSize = new Size(colWidth, rowHeight);
            item.MinSize = new Size(0, rowHeight);
            item.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            item.Size = new Size(colWidth, rowHeight);
            item.SizeConstraintsType = SizeConstraintsType.Custom;
            item.TextLocation = DevExpress.Utils.Locations.Left;
            // Caption text is hidden and sized zero, so the button fills the whole cell except the
            // 2 px padding.
            item.TextSize = new Size(0, 0);
            item.TextToControlDistance = 0;
            item.TextVisible = false;
            // Adding the item raises Root.Count, which the next call uses as its index.
            m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { item });
            item.EndInit();
        }

        /// <summary>
        ///     Создание кнопки загрузки файла
        /// </summary>
        /// <param name="fv">Файл</param>
        /// <returns>Кнопка</returns>

        Control _CreateFileSelectButton(DataSource.NormDocumentFile fv)
        {
            Controls.Misc.XtraGlassButton fbBtn = new Controls.Misc.XtraGlassButton();
            fbBtn.Cursor = Cursors.Hand;
            fbBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // Starting size only; once the button sits in a layout item, the item sizes it.
            fbBtn.Size = new Size(256, 64);
            // Overwritten by _AddFileButton with the grid position.
            fbBtn.TabIndex = 0;
            // The file object travels with the button and is read back in _btnFile_Click.
            fbBtn.Tag = fv;
            fbBtn.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            fbBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            fbBtn.AllowHtmlString = true;
            // AllowHtmlString is on, so the comment is shown in bold on the first line and the
            // file name on the second. Any markup characters in either value are read as markup
            // too.
            fbBtn.Text =
                "<b>" + fv.Comments + "</b>" + Environment.NewLine +
                fv.FileName;
            fbBtn.BackColor = Color.Green;
            // The 32 px icon is chosen by the extension that MimeType.GetExtension derives from
            // the file's MIME type.
            fbBtn.Image = FileIcon.GetIconByExtension(DRAMEVAN.Tools.Common.Helpers.MimeType.GetExtension(fv.MimeType), FileIconSize.Size32);
            // One handler serves every file button; which file was clicked is decided by Tag.
            fbBtn.Click += new EventHandler(_btnFile_Click);
            return fbBtn;
        }

        /// <summary>
        ///     Обработчик события нажатия кнопки загрузки файла
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Параметры события</param>
        void _btnFile_Click(object sender, EventArgs e)
        {
            if (sender is Control)
            {
                // The file is taken from the button's Tag, set in _CreateFileSelectButton. A
                // sender without a file in its Tag is ignored.
                DataSource.NormDocumentFile fv = (sender as Control).Tag as DataSource.NormDocumentFile;
                if (fv == null) return;
                // Starts as true, so a file whose content is already loaded opens straight away
                // without the download form.
                bool bOpen = true;
                // A null Content means the file has not been loaded into the local object yet; it
                // is downloaded first, and the page opens the file only if the download form
                // returns true.
                if (fv.Content == null)
                {
                    // The form receives the parent form and the file, and its boolean result alone
                    // decides whether the file is opened afterwards.
                    bOpen = Forms.DownloadNormDocFileForm.Execute(ParentForm, fv);
                    try
                    {
                        // The changes are committed even when the download did not go through. A
                        // commit error is only logged and shown, and the file is still opened if
                        // the download succeeded.
                        Uow.CommitChanges();
                    }
                    catch (Exception ex)
                    {
                        // The error is logged under "Application" and shown to the user without
                        // being rethrown, so the click handler always finishes.
                        ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                        MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении файла.", ex);
                    }
                }
                // PageHelper.OpenFile receives the same file object, with whatever content the
                // download left in it.
                if (bOpen) PageHelper.OpenFile(ParentForm, fv);
            }
        }

        /// <summary>
        ///     Добавление заполнителя пустоты в разметку страницы
        /// </summary>
        void _AddEmptyFileSpace()
        {
            // Uses the same cell size and index math as _AddFileButton, so the filler lands in the
            // next free cell; with three buttons, index 3 puts it at (446, 105) on an 892x211
            // layout.
            int colWidth = m_layoutFiles.Width / _filesColumnsCount;
            int rowHeight = m_layoutFiles.Height / _filesRowsCount;
            int index = m_layoutFiles.Root.Count;
            EmptySpaceItem item = new EmptySpaceItem();
            item.BeginInit();
            item.Location = new Point(colWidth * (index % 2), rowHeight * (index / 2));
            item.Size = new Size(colWidth, rowHeight);
            item.TextSize = new Size(0, 0);
            m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { item });
            // Like the buttons, the filler raises Root.Count once it is added.
            item.EndInit();
        }

        /// <summary>
        ///     Добавление метки отсутствия файлов
        /// </summary>
        /// <param name="text">Текст метки</param>
        void _AddNoFilesLabel(string text)
        {
            // One row high; on the 211 px design height that is 105 px.
            int rowHeight = m_layoutFiles.Height / _filesRowsCount;
            SimpleLabelItem item = new SimpleLabelItem();
            item.BeginInit();
            item.AppearanceItemCaption.Options.UseTextOptions = true;
            // The caption is centred both ways inside the label item.
            item.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            item.AppearanceItemCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            item.Location = new Point(0, 0);
            item.MaxSize = Size.Empty;
            item.MinSize = new Size(0, rowHeight);
            // The width is fixed at 700; the label sits centred in the one-row area at the top of
            // the file layout.
            item.Size = new Size(700, rowHeight);
            item.SizeConstraintsType = SizeConstraintsType.Custom;
            item.Text = text;
            m_layoutFiles.Root.Items.AddRange(new BaseLayoutItem[] { item });
            item.EndInit();
        }

        /// <summary>
        ///     Текстбокс получает фокус
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Параметры события</param>
        private void _textEdit_Enter(object sender, EventArgs e)
        {
            // Drops the text selection on entering a field, so the read-only text isn't shown as
            // selected.
            if (sender is TextEdit)
            {
                (sender as TextEdit).DeselectAll();
            }
        }



        /// <summary>
        ///     Обновление правой нижней кнопки
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            // The right button is always disabled, because this page can only go back.
            m_btnRight.Enabled = false;
        }

        /// <summary>
        ///     Нажатие левой нижней кнопки
        /// </summary>
        protected override void OnLeftButtonClick()
        {
            // Goes back through the main form's navigation rather than to a fixed page.
            MainForm.Global.NavigateBack();
        }

        /// <summary>
        ///     Событие загрузки
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Base loading runs first, and the runtime setup below follows it.
            base.OnLoad(e);
            // The runtime setup is skipped in the designer, where no document is loaded.
            if (!DesignMode)
            {
                // Disables the right button at load time as well, before Init has run
                // UpdateBottomButtons.
                m_btnRight.Enabled = false;
                // Every field is read-only; the page only shows the document. The annotation field
                // is listed twice.
                EditorHelpers.EnableEditControl(false,
                    m_edtDocTitle, m_edtDateSubscription, m_edtDocNumber, m_edtDocName,
                    m_edtShortContent, m_edtShortContent, m_edtDateInForce, m_edtDateOutForce,
                    m_edtVidType, m_edtRegulationType);
                _ViewCustomizations();
            }
        }

        /// <summary>
        /// Called only from OnLoad outside design mode.
        /// </summary>
        private void _ViewCustomizations()
        {
            // The regulation area row is always shown on load, whatever visibility the designer
            // gave it.
            lci_regulationType.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
        }

        /// <summary>
        ///     Освобождение ресурсов
        /// </summary>
        /// <param name="disposing">Освобождать управляемые ресурсы</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on explicit disposal and only when it exists;
            // base.Dispose is called in every case.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Создание элементов управления страницы
        /// </summary>
        private void InitializeComponent()
        {
            m_layout = new LayoutControl();
            m_edtRegulationType = new TextEdit();
            m_edtVidType = new TextEdit();
            m_edtDateOutForce = new TextEdit();
            m_edtDateInForce = new TextEdit();
            m_edtShortContent = new MemoEdit();
            m_edtDocName = new TextEdit();
            m_edtDocNumber = new TextEdit();
            m_edtDateSubscription = new TextEdit();
            m_edtDocTitle = new TextEdit();
            m_layoutRoot = new LayoutControlGroup();
            layoutControlItem2 = new LayoutControlItem();
            layoutControlItem1 = new LayoutControlItem();
            layoutControlItem3 = new LayoutControlItem();
            layoutControlItem4 = new LayoutControlItem();
            layoutControlItem5 = new LayoutControlItem();
            layoutControlItem7 = new LayoutControlItem();
            layoutControlItem8 = new LayoutControlItem();
            layoutControlItem6 = new LayoutControlItem();
            lci_regulationType = new LayoutControlItem();
            m_lblDivider = new LabelControl();
            m_groupFiles = new GroupControl();
            m_layoutFiles = new LayoutControl();
            m_layoutFilesRoot = new LayoutControlGroup();
            ((ISupportInitialize)m_panelContent).BeginInit();
            m_panelContent.SuspendLayout();
            ((ISupportInitialize)m_panelButtons).BeginInit();
            m_panelButtons.SuspendLayout();
            ((ISupportInitialize)m_layout).BeginInit();
            m_layout.SuspendLayout();
            ((ISupportInitialize)m_edtRegulationType.Properties).BeginInit();
            ((ISupportInitialize)m_edtVidType.Properties).BeginInit();
            ((ISupportInitialize)m_edtDateOutForce.Properties).BeginInit();
            ((ISupportInitialize)m_edtDateInForce.Properties).BeginInit();
            ((ISupportInitialize)m_edtShortContent.Properties).BeginInit();
            ((ISupportInitialize)m_edtDocName.Properties).BeginInit();
            ((ISupportInitialize)m_edtDocNumber.Properties).BeginInit();
            ((ISupportInitialize)m_edtDateSubscription.Properties).BeginInit();
            ((ISupportInitialize)m_edtDocTitle.Properties).BeginInit();
            ((ISupportInitialize)m_layoutRoot).BeginInit();
            ((ISupportInitialize)layoutControlItem2).BeginInit();
            ((ISupportInitialize)layoutControlItem1).BeginInit();
            ((ISupportInitialize)layoutControlItem3).BeginInit();
            ((ISupportInitialize)layoutControlItem4).BeginInit();
            ((ISupportInitialize)layoutControlItem5).BeginInit();
            ((ISupportInitialize)layoutControlItem7).BeginInit();
            ((ISupportInitialize)layoutControlItem8).BeginInit();
            ((ISupportInitialize)layoutControlItem6).BeginInit();
            ((ISupportInitialize)lci_regulationType).BeginInit();
            ((ISupportInitialize)m_groupFiles).BeginInit();
            m_groupFiles.SuspendLayout();
            ((ISupportInitialize)m_layoutFiles).BeginInit();
            ((ISupportInitialize)m_layoutFilesRoot).BeginInit();
            SuspendLayout();
            // 
            // m_panelContent
            // 
            m_panelContent.Controls.Add(m_groupFiles);
            m_panelContent.Controls.Add(m_lblDivider);
            m_panelContent.Controls.Add(m_layout);
            m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            m_panelContent.TabIndex = 0;
            // 
            // m_btnRight
            // 
            m_btnRight.Image = DRAMEVAN.Reporting.Client.Desk.Properties.Resources.arrow_forward_24_75;
            // 
            // m_layout
            // 
            m_layout.AllowCustomization = false;
            m_layout.Controls.Add(m_edtRegulationType);
            m_layout.Controls.Add(m_edtVidType);
            m_layout.Controls.Add(m_edtDateOutForce);
            m_layout.Controls.Add(m_edtDateInForce);
            m_layout.Controls.Add(m_edtShortContent);
            m_layout.Controls.Add(m_edtDocName);
            m_layout.Controls.Add(m_edtDocNumber);
            m_layout.Controls.Add(m_edtDateSubscription);
            m_layout.Controls.Add(m_edtDocTitle);
            m_layout.Dock = DockStyle.Top;
            m_layout.Location = new Point(4, 4);
            m_layout.Name = "m_layout";
            m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            m_layout.OptionsItemText.TextAlignMode = TextAlignMode.AlignInGroupsRecursive;
            m_layout.OptionsView.HighlightFocusedItem = true;
            m_layout.Root = m_layoutRoot;
            m_layout.Size = new Size(896, 189);
            m_layout.TabIndex = 0;
            m_layout.Text = "layoutControl1";
            // 
            // m_edtRegulationType
            // 
            m_edtRegulationType.Location = new Point(162, 158);
            m_edtRegulationType.Name = "m_edtRegulationType";
            m_edtRegulationType.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtRegulationType.Properties.Appearance.Options.UseFont = true;
            m_edtRegulationType.Size = new Size(730, 22);
            m_edtRegulationType.StyleController = m_layout;
            m_edtRegulationType.TabIndex = 12;
            // 
            // m_edtVidType
            // 
            m_edtVidType.Location = new Point(638, 128);
            m_edtVidType.Name = "m_edtVidType";
            m_edtVidType.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtVidType.Properties.Appearance.Options.UseFont = true;
            m_edtVidType.Size = new Size(254, 22);
            m_edtVidType.StyleController = m_layout;
            m_edtVidType.TabIndex = 11;
            // 
            // m_edtDateOutForce
            // 
            m_edtDateOutForce.Location = new Point(471, 128);
            m_edtDateOutForce.Name = "m_edtDateOutForce";
            m_edtDateOutForce.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtDateOutForce.Properties.Appearance.Options.UseFont = true;
            m_edtDateOutForce.Size = new Size(121, 22);
            m_edtDateOutForce.StyleController = m_layout;
            m_edtDateOutForce.TabIndex = 10;
            // 
            // m_edtDateInForce
            // 
            m_edtDateInForce.Location = new Point(162, 128);
            m_edtDateInForce.Name = "m_edtDateInForce";
            m_edtDateInForce.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtDateInForce.Properties.Appearance.Options.UseFont = true;
            m_edtDateInForce.Size = new Size(113, 22);
            m_edtDateInForce.StyleController = m_layout;
            m_edtDateInForce.TabIndex = 9;
            // 
            // m_edtShortContent
            // 
            m_edtShortContent.Location = new Point(82, 64);
            m_edtShortContent.Name = "m_edtShortContent";
            m_edtShortContent.Size = new Size(810, 56);
            m_edtShortContent.StyleController = m_layout;
            m_edtShortContent.TabIndex = 8;
            m_edtShortContent.UseOptimizedRendering = true;
            // 
            // m_edtDocName
            // 
            m_edtDocName.Location = new Point(82, 34);
            m_edtDocName.Name = "m_edtDocName";
            m_edtDocName.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtDocName.Properties.Appearance.Options.UseFont = true;
            m_edtDocName.Size = new Size(810, 22);
            m_edtDocName.StyleController = m_layout;
            m_edtDocName.TabIndex = 7;
            // 
            // m_edtDocNumber
            // 
            m_edtDocNumber.Location = new Point(755, 4);
            m_edtDocNumber.Name = "m_edtDocNumber";
            m_edtDocNumber.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtDocNumber.Properties.Appearance.Options.UseFont = true;
            m_edtDocNumber.Size = new Size(137, 22);
            m_edtDocNumber.StyleController = m_layout;
            m_edtDocNumber.TabIndex = 6;
            // 
            // m_edtDateSubscription
            // 
            m_edtDateSubscription.Location = new Point(599, 4);
            m_edtDateSubscription.Name = "m_edtDateSubscription";
            m_edtDateSubscription.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtDateSubscription.Properties.Appearance.Options.UseFont = true;
            m_edtDateSubscription.Size = new Size(120, 22);
            m_edtDateSubscription.StyleController = m_layout;
            m_edtDateSubscription.TabIndex = 5;
            // 
            // m_edtDocTitle
            // 
            m_edtDocTitle.Location = new Point(82, 4);
            m_edtDocTitle.Name = "m_edtDocTitle";
            m_edtDocTitle.Properties.Appearance.Font = new Font("Tahoma", 13F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            m_edtDocTitle.Properties.Appearance.Options.UseFont = true;
            m_edtDocTitle.Size = new Size(481, 22);
            m_edtDocTitle.StyleController = m_layout;
            m_edtDocTitle.TabIndex = 4;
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
            m_layoutRoot.CustomizationFormText = "Root";
            m_layoutRoot.GroupBordersVisible = false;
            m_layoutRoot.Items.AddRange(new BaseLayoutItem[] {
                layoutControlItem2,
                layoutControlItem1,
                layoutControlItem3,
                layoutControlItem4,
                layoutControlItem5,
                layoutControlItem7,
                layoutControlItem8,
                layoutControlItem6,
                lci_regulationType});
            m_layoutRoot.Location = new Point(0, 0);
            m_layoutRoot.Name = "Root";
            m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            m_layoutRoot.Size = new Size(896, 189);
            m_layoutRoot.Text = "Root";
            m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = m_edtDateSubscription;
            layoutControlItem2.CustomizationFormText = "От";
            layoutControlItem2.Location = new Point(567, 0);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem2.Size = new Size(156, 30);
            layoutControlItem2.Text = "От";
            layoutControlItem2.TextSize = new Size(20, 20);
            layoutControlItem2.TextToControlDistance = 8;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = m_edtDocTitle;
            layoutControlItem1.CustomizationFormText = "Документ";
            layoutControlItem1.Location = new Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem1.Size = new Size(567, 30);
            layoutControlItem1.Text = "Документ";
            layoutControlItem1.TextSize = new Size(70, 20);
            layoutControlItem1.TextToControlDistance = 8;
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = m_edtDocNumber;
            layoutControlItem3.CustomizationFormText = "№";
            layoutControlItem3.Location = new Point(723, 0);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem3.Size = new Size(173, 30);
            layoutControlItem3.Text = "№";
            layoutControlItem3.TextSize = new Size(20, 20);
            layoutControlItem3.TextToControlDistance = 8;
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = m_edtDocName;
            layoutControlItem4.CustomizationFormText = "О чем";
            layoutControlItem4.Location = new Point(0, 30);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem4.Size = new Size(896, 30);
            layoutControlItem4.Text = "О чем";
            layoutControlItem4.TextSize = new Size(70, 20);
            layoutControlItem4.TextToControlDistance = 8;
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = m_edtShortContent;
            layoutControlItem5.CustomizationFormText = "Аннотация:";
            layoutControlItem5.Location = new Point(0, 60);
            layoutControlItem5.MaxSize = new Size(0, 64);
            layoutControlItem5.MinSize = new Size(96, 64);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem5.Size = new Size(896, 64);
            layoutControlItem5.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem5.Text = "Аннотация";
            layoutControlItem5.TextSize = new Size(70, 20);
            layoutControlItem5.TextToControlDistance = 8;
            // 
            // layoutControlItem7
            // 
            layoutControlItem7.Control = m_edtDateOutForce;
            layoutControlItem7.CustomizationFormText = "Дата прекращения действия:";
            layoutControlItem7.Location = new Point(279, 124);
            layoutControlItem7.Name = "layoutControlItem7";
            layoutControlItem7.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem7.Size = new Size(317, 30);
            layoutControlItem7.Text = "Дата прекращения действия";
            layoutControlItem7.TextSize = new Size(180, 20);
            layoutControlItem7.TextToControlDistance = 8;
            // 
            // layoutControlItem8
            // 
            layoutControlItem8.Control = m_edtVidType;
            layoutControlItem8.CustomizationFormText = "Вид";
            layoutControlItem8.Location = new Point(596, 124);
            layoutControlItem8.Name = "layoutControlItem8";
            layoutControlItem8.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem8.Size = new Size(300, 30);
            layoutControlItem8.Text = "Вид";
            layoutControlItem8.TextSize = new Size(30, 20);
            layoutControlItem8.TextToControlDistance = 8;
            // 
            // layoutControlItem6
            // 
            layoutControlItem6.Control = m_edtDateInForce;
            layoutControlItem6.CustomizationFormText = "Дата вступления в силу:";
            layoutControlItem6.Location = new Point(0, 124);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem6.Size = new Size(279, 30);
            layoutControlItem6.Text = "Дата вступления в силу";
            layoutControlItem6.TextSize = new Size(150, 20);
            layoutControlItem6.TextToControlDistance = 8;
            // 
            // lci_regulationType
            // 
            lci_regulationType.Control = m_edtRegulationType;
            lci_regulationType.CustomizationFormText = "Сфера регулирования:";
            lci_regulationType.Location = new Point(0, 154);
            lci_regulationType.Name = "lci_regulationType";
            lci_regulationType.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            lci_regulationType.Size = new Size(896, 35);
            lci_regulationType.Text = "Сфера регулирования";
            lci_regulationType.TextSize = new Size(150, 20);
            lci_regulationType.TextToControlDistance = 8;
            // 
            // m_lblDivider
            // 
            m_lblDivider.AutoSizeMode = LabelAutoSizeMode.None;
            m_lblDivider.Dock = DockStyle.Top;
            m_lblDivider.Location = new Point(4, 193);
            m_lblDivider.Name = "m_lblDivider";
            m_lblDivider.Size = new Size(896, 2);
            m_lblDivider.TabIndex = 5;
            // 
            // m_groupFiles
            // 
            m_groupFiles.AppearanceCaption.Font = new Font("Tahoma", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            m_groupFiles.AppearanceCaption.Options.UseFont = true;
            m_groupFiles.Controls.Add(m_layoutFiles);
            m_groupFiles.Dock = DockStyle.Fill;
            m_groupFiles.Location = new Point(4, 195);
            m_groupFiles.Name = "m_groupFiles";
            m_groupFiles.Size = new Size(896, 237);
            m_groupFiles.TabIndex = 6;
            m_groupFiles.Text = "Файлы с нормативными документами";
            // 
            // m_layoutFiles
            // 
            m_layoutFiles.AllowCustomization = false;
            m_layoutFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_layoutFiles.Location = new Point(2, 22);
            m_layoutFiles.Name = "m_layoutFiles";
            m_layoutFiles.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            m_layoutFiles.OptionsFocus.AllowFocusTabbedGroups = false;
            m_layoutFiles.OptionsItemText.TextAlignMode = TextAlignMode.AlignInLayoutControl;
            m_layoutFiles.Root = m_layoutFilesRoot;
            m_layoutFiles.Size = new Size(892, 211);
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
            m_layoutFilesRoot.Location = new Point(0, 0);
            m_layoutFilesRoot.Name = "m_layoutFilesRoot";
            m_layoutFilesRoot.OptionsItemText.TextToControlDistance = 8;
            m_layoutFilesRoot.Size = new Size(892, 211);
            m_layoutFilesRoot.Text = "m_layoutFilesRoot";
            m_layoutFilesRoot.TextVisible = false;
            // 
            // NormDocPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            Name = "NormDocPage";
            ((ISupportInitialize)m_panelContent).EndInit();
            m_panelContent.ResumeLayout(false);
            ((ISupportInitialize)m_panelButtons).EndInit();
            m_panelButtons.ResumeLayout(false);
            ((ISupportInitialize)m_layout).EndInit();
            m_layout.ResumeLayout(false);
            ((ISupportInitialize)m_edtRegulationType.Properties).EndInit();
            ((ISupportInitialize)m_edtVidType.Properties).EndInit();
            ((ISupportInitialize)m_edtDateOutForce.Properties).EndInit();
            ((ISupportInitialize)m_edtDateInForce.Properties).EndInit();
            ((ISupportInitialize)m_edtShortContent.Properties).EndInit();
            ((ISupportInitialize)m_edtDocName.Properties).EndInit();
            ((ISupportInitialize)m_edtDocNumber.Properties).EndInit();
            ((ISupportInitialize)m_edtDateSubscription.Properties).EndInit();
            ((ISupportInitialize)m_edtDocTitle.Properties).EndInit();
            ((ISupportInitialize)m_layoutRoot).EndInit();
            ((ISupportInitialize)layoutControlItem2).EndInit();
            ((ISupportInitialize)layoutControlItem1).EndInit();
            ((ISupportInitialize)layoutControlItem3).EndInit();
            ((ISupportInitialize)layoutControlItem4).EndInit();
            ((ISupportInitialize)layoutControlItem5).EndInit();
            ((ISupportInitialize)layoutControlItem7).EndInit();
            ((ISupportInitialize)layoutControlItem8).EndInit();
            ((ISupportInitialize)layoutControlItem6).EndInit();
            ((ISupportInitialize)lci_regulationType).EndInit();
            ((ISupportInitialize)m_groupFiles).EndInit();
            m_groupFiles.ResumeLayout(false);
            ((ISupportInitialize)m_layoutFiles).EndInit();
            ((ISupportInitialize)m_layoutFilesRoot).EndInit();
            ResumeLayout(false);
        }

    }
}
