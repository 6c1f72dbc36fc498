/*
 * Shows the active child organizations of the participants this client is logged in as, either as
 * a 3x3 paged grid of buttons or as a scrollable list. Init opens a fresh unit of work and builds
 * the filtered collection in ApplyParticipantsFilterAndSorting. It then restores the search text
 * and view style and calls ShowParticipants, which renders whichever view the check box selects.
 * PageData carries the page number, search filter and list focus across refreshes, and _isLoading
 * keeps the search box handler quiet during Init. Clicking a button or double-clicking a list row
 * opens the request list page for that organization.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.ReportControl
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using DevExpress.XtraEditors;
    using DevExpress.XtraLayout;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
    using DRAMEVAN.Reporting.Client.DataSource;
    using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
    using DRAMEVAN.Tools.Client.Helpers;
    using DRAMEVAN.Tools.Common.Helpers;
    using DRAMEVAN.Tools.Common.Helpers.Logging;
    using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
    using DRAMEVAN.Reporting.Client.Desk.Forms;
    using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
    using DRAMEVAN.Reporting.Client.API.Misc;
    using DRAMEVAN.Reporting.Client.Desk.Properties;

    /// <summary>
    /// Форма списка филиалов.
    /// </summary>
    internal class ChildrenParticipantListPage : BasePageControl
    {
        /// <summary>
        /// Shared navigation entry, returned through ThisNavItem.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem("ChildrenParticipantListPage", "Дочерние организации", @"Выберите, пожалуйста, организацию для просмотра списка запрошенных мониторингов.", Resources.invoice_down_64);

        #region ==================== ВСПОМОГАТЕЛЬНОЕ =================================
        /// <summary>
        /// Recomputed by every ShowParticipants call; the right paging button and
        /// OnRightButtonClick read it.
        /// </summary>
        protected int PageCount;
        /// <summary>
        /// Stays null until Init reaches a server that has children; ShowParticipants returns early
        /// while it is null.
        /// </summary>
        protected XPCollection<Participant> Participants;
        /// <summary>
        /// Grid geometry: AddItem and _AddEmptySpace divide the layout's width and height by these
        /// to size and place cells.
        /// </summary>
        const int ColumnsCount = 3;
        const int RowsCount = 3;
        /// <summary>
        /// True while Init assigns the search box text, so m_edtFindString_TextChanged does not
        /// reset the page number or re-render halfway through Init.
        /// </summary>
        bool _isLoading;
        /// <summary>
        /// Replaced on every Init; both the participant collection and the per-server user lookups
        /// read through it.
        /// </summary>
        UnitOfWork _messagesUoW;
        System.ComponentModel.IContainer components;


        internal override NavigationItem ThisNavItem => NavItem;
        #endregion

        #region Перегрузка свойст

        #region ======================= ВИДИМЫЕ РЕСУРСЫ ========================
        /// <summary>
        /// Host of the grid view; m_layoutRoot.Count is used throughout as the number of cells
        /// placed so far.
        /// </summary>
        protected LayoutControl m_layout;
        protected LayoutControlGroup m_layoutRoot;

        LayoutControl m_layoutViewStyle;
        TextEdit m_edtFindString;
        LayoutControlGroup m_lcgViewFilterAndStyle;
        LayoutControlItem m_lciFilterField;
        LayoutControlItem m_lciViewStyle;
        /// <summary>
        /// List-mode view; it gets the whole filtered set, not one page.
        /// </summary>
        ParticipantsList m_participantBlankList;
        /// <summary>
        /// Checked means list mode; it decides which view is visible and disables grid paging.
        /// </summary>
        CheckEdit m_chkViewStyle;
        #endregion

        /// <summary>
        /// Null when the page was given data of another type; Init throws in that case.
        /// </summary>
        internal ParticipantListPageData PageData => base.PageData as ParticipantListPageData;

        /// <summary>
        /// Equals ColumnsCount times RowsCount, so one page fills the grid exactly.
        /// </summary>
        protected int PageItemsCount => 9;

        #endregion

        #region ======================= КОНСТРУКТОР ========================
        /// <summary>
        /// Конструктор.
        /// </summary>
        public ChildrenParticipantListPage()
        {
            InitializeComponent();
        }
        #endregion

        #region ================= РАБОТА С ДАННЫМИ ===========================

        internal override void Init(object pageData)
        {
            base.Init(pageData);

            if (PageData == null)
            {
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
            }

            // Without child organizations the filter bar is hidden and a message replaces the
            // grid; Participants keeps whatever value it had before.
            if (!MainForm.Global.ServerManager.IsChildrenExists)
            {
                m_lcgViewFilterAndStyle.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                ShowNoDataInfo();
                return;
            }
            _isLoading = true;


            m_lcgViewFilterAndStyle.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

            // A new unit of work on each Init, including the reruns from ProcessDataUpdates, so
            // the data is reloaded from the source.
            _messagesUoW = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork();
            Participants = new XPCollection<Participant>(_messagesUoW);

            // Must run before ShowParticipants, because the collection has no filter until this
            // call.
            ApplyParticipantsFilterAndSorting();

            // The TextChanged handler ignores this assignment because _isLoading is set, so the
            // saved PageNumber survives.
            m_edtFindString.Text = PageData.RowFilter;
            // If the stored style differs from the current state, CheckedChanged fires here and
            // already saves the style and renders once before the explicit call below.
            m_chkViewStyle.Checked = GetListViewStyle();

            ShowParticipants();

            _isLoading = false;
        }

        /// <summary>
        /// Применить фильтр и сортировку.
        /// </summary>
        protected virtual void ApplyParticipantsFilterAndSorting()
        {
            // Collects the Guids of the participants this client logs in as, one per active,
            // connected server, by matching a User on the server Guid and on Code equal to the
            // login.
            var participantServerList = MainForm.Global.ServerManager.ServersList;

            List<string> parentParticipantsList = new List<string>();

            foreach (RemoteServerBase participantServer in participantServerList)
            {
                try
                {
                    if (participantServer.IsActive && participantServer.IsConnected)
                    {
                        using (XPCollection<User> serverParticipantUsers = new XPCollection<User>(_messagesUoW, new GroupOperator(GroupOperatorType.And, new BinaryOperator("ServerGuid", participantServer.ServerId, BinaryOperatorType.Equal), new BinaryOperator("Code", participantServer.Login, BinaryOperatorType.Equal))))
                        {
                            // When several users match, only the first one's participant is used;
                            // when none match, the server adds nothing.
                            if (serverParticipantUsers.Count > 0)
                            {
                                parentParticipantsList.Add(serverParticipantUsers[0].Participant.Guid);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // A failure on one server is logged and the loop goes on, so the other servers
                    // still contribute parents.
                    Logger.Application.Error("Не найден пользователь сервера с идентификатором " + participantServer.ServerId + " (" + participantServer.ServerName + ")", ex);
                }
            }

            // A null Status counts as active.
            CriteriaOperator statusFilterCriteriaOperator = CriteriaOperator.Parse(@"isnull([Status],'ACTI')='ACTI'");

            CriteriaOperator parentFilterCriteriaOperator = new InOperator("ParentGuid", parentParticipantsList);

            // Keeps participants whose ParentGuid is one of the collected Guids and whose status
            // is active.
            Participants.Filter = GroupOperator.Combine(GroupOperatorType.And, parentFilterCriteriaOperator, statusFilterCriteriaOperator);

            // Init creates a new collection each time, so this sort property is added only once
            // per collection.
            Participants.Sorting.Add(new SortProperty("<Participant>Name", DevExpress.Xpo.DB.SortingDirection.Ascending));
        }

        public override void ProcessDataUpdates(UpdateType type)
        {
            // Every update type triggers a full Init, while PageData keeps the page number, filter
            // and list focus.
            Init(PageData);
        }

        /// <summary>
        /// Добавить дополнительные кнопки в список до отображения найденных участников.
        /// </summary>
        protected virtual void AddCustomButtons()
        {
        }

        /// <summary>
        /// Создание кнопки "Обзор".
        /// </summary>
        protected Control _CreateOverviewButton(EventHandler handler)
        {
            // A 256x64 button with an HTML caption; the caller's handler is attached and the
            // caller places the returned control, for example with AddItem.
            var btn = new XtraGlassButton
            {
                Cursor = Cursors.Hand,
                Font = EditorHelpers.DefaultBoldFont,
                ImageAlign = ContentAlignment.MiddleLeft,
                Size = new Size(256, 64),
                TabIndex = 0,
                AllowHtmlString = true,
                Text = @"<b>КОНТРОЛЬ</b><br>(статистика сбора отчетности)",
                ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter,
            };
            btn.Click += handler;
            btn.BackColor = Color.Indigo;
            return btn;
        }

        /// <summary>
        /// Отобразить найденных участников.
        /// </summary>
        protected void ShowParticipants()
        {
            if (Participants == null)
            {
                return;
            }
            // Goes through the overridable _GetParticipantsToShow, so subclasses can change the
            // selection.
            List<Participant> participantsToShow = _GetParticipantsToShow(Participants, m_edtFindString.Text);

            int itemsCount = participantsToShow.Count;
            // Ceiling of the item count over 9, with a minimum of 1: 0 items give floor(0/9)+1=1,
            // 9 give floor(8/9)+1=1, 10 give floor(10/9)+1=2.
            PageCount = (int)(Math.Floor(1m * (itemsCount > 0 && itemsCount % PageItemsCount == 0 ? itemsCount - 1 : itemsCount) / PageItemsCount)) + 1;

            if (!m_chkViewStyle.Checked)
            {
                try
                {
                    m_layout.BeginUpdate();
                    // Clearing removes the previous page's cells, so m_layoutRoot.Count starts
                    // again from zero.
                    m_layout.Clear();

                    // Starts at PageNumber*9 and stops at 9 cells or at the end of the list; page
                    // 1 of 12 items places items 9 to 11. A page number beyond the list places
                    // nothing.
                    for (int i = PageData.PageNumber * PageItemsCount; i < participantsToShow.Count && m_layoutRoot.Count < PageItemsCount; i++)
                    {
                        AddItem(CreateParticipantControl(participantsToShow[i]));
                    }

                    // Runs after the participant buttons, so custom buttons take the next free
                    // cells.
                    AddCustomButtons();

                    // The bound is re-evaluated as cells are added, which completes the last row.
                    // With 4 cells, 4%3=1 adds one and gives 5, then 5%3=2 with i=1 adds one and
                    // gives 6, then 6%3=0 stops.
                    for (int i = 0; i < m_layoutRoot.Count % ColumnsCount; i++)
                    {
                        // заполняем остаток пустым местом
                        _AddEmptySpace();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a participant with no server from
                    // CreateParticipantControl, ends the filling early; the finally block still
                    // ends the update.
                    ApplicationLogger.Error(Tools.Common.Helpers.Errors.FormatError(ex, "Application"));
                }
                finally
                {
                    m_layout.EndUpdate();
                }
            }
            else
            {
                m_participantBlankList.Init(participantsToShow);
                // Restores the focus and scroll position that the double-click handler saved
                // before navigating away.
                m_participantBlankList.FocusedRowHandle = PageData.FocusedRowHandle;
                m_participantBlankList.FirstVisibleRowHandle = PageData.FirstVisibleRowHandle;
            }
            // Called last, once PageCount holds the value for the current filter.
            UpdateBottomButtons();
        }

        /// <summary>
        /// Показать сообщение об указании главного офиса организации
        /// </summary>
        protected void ShowNoDataInfo()
        {
            try
            {
                m_layout.BeginUpdate();
                // The message fully replaces any grid content.
                m_layout.Clear();

                LabelControl lbl = new LabelControl
                {
                    Text = @"Ни одна организация не указала Вашу своей головной компанией",
                    AutoSizeMode = LabelAutoSizeMode.None,
                };

                lbl.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                lbl.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
                // Keeps the label's font family and sets the size to 12.
                lbl.Appearance.Font = new Font(lbl.Appearance.Font.FontFamily, 12);

                LayoutControlItem liItem = new LayoutControlItem();
                liItem.BeginInit();

                m_layout.Controls.Add(lbl);
                lbl.TabIndex = m_layoutRoot.Count;

                liItem.Control = lbl;
                liItem.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
                liItem.SizeConstraintsType = SizeConstraintsType.Custom;
                liItem.TextLocation = DevExpress.Utils.Locations.Left;
                liItem.TextSize = new Size(0, 0);
                liItem.TextToControlDistance = 0;
                liItem.TextVisible = false;

                m_layout.Root.Items.AddRange(new BaseLayoutItem[] {
                liItem });
                liItem.EndInit();
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Tools.Common.Helpers.Errors.FormatError(ex, "Application"));
            }
            finally
            {
                m_layout.EndUpdate();
            }
        }


        /// <summary>
        /// Получить список найденных участников.
        /// </summary>
        protected virtual List<Participant> _GetParticipantsToShow(XPCollection<Participant> participants, string filterText)
        {
            // Default selection: the search text is applied through
            // PageHelper.FilterCustomParticipants.
            return PageHelper.FilterCustomParticipants(participants, filterText);
        }


        /// <summary>
        /// Добавить элемент на слой и установить его расположение.
        /// </summary>
        protected void AddItem(Control ctl)
        {
            // Integer cell size; with the designer's 896x398 layout a cell is 298x132.
            var width = m_layout.Width / ColumnsCount;
            var height = m_layout.Height / RowsCount;
            var chCount = m_layoutRoot.Count;

            LayoutControlItem lci = new LayoutControlItem();
            lci.BeginInit();
            m_layout.Controls.Add(ctl);
            // The tab order follows placement order.
            ctl.TabIndex = chCount;
            lci.Control = ctl;
            // The cell index maps to its column and row: index 4 lands in column 1, row 1, at
            // (298,132) in the example above.
            lci.Location = new Point(width * (chCount % ColumnsCount), height * (chCount / ColumnsCount));
            // The height is fixed to one row, and the width may shrink but never exceeds one
            // column.
            lci.MaxSize = new Size(width, height);
            lci.MinSize = new Size(0, height);
            lci.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            lci.Size = new Size(width, height);
            lci.SizeConstraintsType = SizeConstraintsType.Custom;
            lci.TextLocation = DevExpress.Utils.Locations.Left;
            lci.TextSize = new Size(0, 0);
            lci.TextToControlDistance = 0;
            lci.TextVisible = false;

            m_layout.Root.Items.AddRange(new BaseLayoutItem[] {
                lci });
            lci.EndInit();
        }

        /// <summary>
        /// Создать элемент для участника.
        /// </summary>
        protected virtual Control CreateParticipantControl(Participant participant)
        {
            XtraGlassButton btn = new XtraGlassButton
            {
                Cursor = Cursors.Hand,
                Font = EditorHelpers.DefaultBoldFont,
                ImageAlign = ContentAlignment.TopLeft,
                Size = new Size(256, 130), // размер кнопки
                TabIndex = 0,
            };

            // A participant whose server is unknown throws, which stops ShowParticipants from
            // filling the rest of the page.
            var serv = MainForm.Global.ServerManager.GetServer(participant.ServerGuid);

            if (serv == null)
                throw new Exception("Не найден сервер для участника " + participant.Name);

            Image img = serv.ServerImage;

            if (img != null)
            {
                // The server's image is set as Flag only when the server has one.
                btn.Flag = img;
            }

            btn.AllowHtmlString = true;
            // An HTML caption: the name in bold, then placeholder {4} as the label for the server
            // name, then the tax codes.
            btn.Text = string.Format("<b>{0}</b>\r\n{4}: <b>{1}</b>\r\nИНН: {2} КПП: {3}", participant.Name, participant.ServerName, participant.TaxCode, participant.KppCode, "Регулятор");
            // m_btnParticipant_Click reads the participant back from Tag.
            btn.Tag = participant;
            btn.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            btn.ImageAlign = ContentAlignment.MiddleLeft;
            btn.Click += new EventHandler(m_btnParticipant_Click);

            // Only these three codes change the color and icon; any other value, including null,
            // keeps the default look.
            switch (participant.ResponcesCoordinationState)
            {
                case "CRDN":
                    btn.BackColor = PageHelper.DefaultButtonBackColor;
                    btn.Image = Properties.Resources.symbol_star_20_75;
                    break;
                case "YCRD":
                    btn.BackColor = Color.SeaGreen;
                    btn.Image = Properties.Resources.symbol_ok_20_75;
                    break;
                case "RWRK":
                    btn.BackColor = Color.Firebrick;
                    btn.Image = Properties.Resources.symbol_cancel_20_75;
                    break;
            }

            return btn;
        }

        /// <summary>
        /// Добавить пустое пространство.
        /// </summary>
        void _AddEmptySpace()
        {
            // Uses the same geometry as AddItem, so the placeholder fills the next free cell
            // without adding a control.
            int width = m_layout.Width / ColumnsCount;
            int height = m_layout.Height / RowsCount;
            int chCount = m_layoutRoot.Count;

            var es = new EmptySpaceItem();
            es.BeginInit();

            es.Location = new Point(width * (chCount % ColumnsCount), height * (chCount / ColumnsCount));
            es.Size = new Size(width, height);
            es.TextSize = new Size(0, 0);

            m_layout.Root.Items.AddRange(new BaseLayoutItem[] {
                es });

            es.EndInit();
        }

        #endregion

        internal void OnParticipantClick(Participant participant)
        {
            // Opens the request list at page 0 for the clicked organization.
            MainForm.Global.NavigateTo(ChildrenRequestForFillListPage.NavItem, true, new RequestListPageData(0, participant.Guid));
        }

        void m_btnParticipant_Click(object sender, EventArgs e)
        {
            // Clicks from a sender with no participant in Tag are ignored.
            Participant participant = (sender as Control)?.Tag as Participant;

            if (participant != null)
            {
                OnParticipantClick(participant);
            }
        }

        #region БАЗОВЫЕ ОБРАБОТЧИКИ СОБЫТИЙ
        /// <summary>
        /// Обновление кнопки слева.
        /// </summary>
        protected override void UpdateBottomLeftButton()
        {
            // Grid paging only: enabled past page 0 and not in list mode.
            m_btnLeft.Enabled = PageData != null && PageData.PageNumber > 0 && !m_chkViewStyle.Checked;
        }

        /// <summary>
        /// Обновление кнопки справа.
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            // Enabled while later pages remain, again only in grid mode.
            m_btnRight.Enabled = PageData != null && PageData.PageNumber < PageCount - 1 && !m_chkViewStyle.Checked;
        }

        /// <summary>
        /// Центральная кнопка нажата.
        /// </summary>
        protected override void OnCenterButtonClick()
        {
            MainForm.Global.NavigateTo(MainMenuPage.NavItem, false);
        }

        /// <summary>
        /// Кнопка слева нажата.
        /// </summary>
        protected override void OnLeftButtonClick()
        {
            if (PageData.PageNumber > 0)
            {
                // Paging only changes PageData and re-renders in place.
                PageData.PageNumber--;
                //навигация происходит в панели 
                ShowParticipants();
            }
        }

        /// <summary>
        /// Кнопка справа нажата.
        /// </summary>
        protected override void OnRightButtonClick()
        {
            if (PageData.PageNumber < PageCount - 1)
            {
                PageData.PageNumber++;
                //навигация происходит в панели 
                ShowParticipants();
            }
        }

        private void BaseParticipantListPage_Load(object sender, EventArgs e)
        {
            // If the box was checked, this fires m_chkViewStyle_CheckedChanged, which also saves
            // the grid style to the settings.
            m_chkViewStyle.Checked = false;
        }
        #endregion

        private void m_edtFindString_TextChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                // A new search always restarts from the first page; the list view gets the same
                // filter that PageData keeps.
                PageData.SetFilter(m_edtFindString.Text);
                PageData.PageNumber = 0;
                m_participantBlankList.SetFilter(PageData.Filter);
                ShowParticipants();
            }
        }

        private void m_participantBlankList_FocusedRowDoubleClick(object sender, EventArgs e)
        {
            string guid = m_participantBlankList.FocusedObjectGuid;

            // Rows with an empty Guid are ignored.
            if (!Utils.IsEmpty(guid))
            {
                // Saved before navigating, so that the list branch of ShowParticipants can restore
                // the position later.
                PageData.FocusedRowHandle = m_participantBlankList.FocusedRowHandle;
                PageData.FirstVisibleRowHandle = m_participantBlankList.FirstVisibleRowHandle;

                try
                {
                    // Looks up the participant in the current collection; failures are logged and
                    // also shown to the user.
                    var participant = Participants.Lookup(guid);
                    OnParticipantClick(participant);
                }
                catch (Exception ex)
                {
                    ApplicationLogger.Error(Tools.Common.Helpers.Errors.FormatError(ex, "Application"));
                    MsgBox.ShowErrorBox(MainForm.Global, ex);
                }

            }
        }

        private void m_chkViewStyle_CheckedChanged(object sender, EventArgs e)
        {
            CheckEdit sndr = sender as CheckEdit;
            // A sender that is not a CheckEdit gives null, which is treated as grid mode.
            bool? isList = sndr?.Checked;

            if (isList == true)
            {
                m_panelContent.Visible = false;
                m_participantBlankList.Visible = true;
            }
            else
            {
                m_panelContent.Visible = true;
                m_participantBlankList.Visible = false;
            }

            try
            {
                // Saved before rendering, so the setting persists even if rendering throws.
                SaveListViewStyle(isList == true);
                UpdateBottomButtons();
                ShowParticipants();
            }
            catch (Exception ex)
            {
                Logger.Application.Error(Tools.Common.Helpers.Errors.FormatError(ex, "Application"));
            }
        }

        /// <summary>
        /// Получить параметры представления, которыем мы должны сохранить.
        /// </summary>
        /// <returns></returns>
        private bool GetListViewStyle()
        {
            // Reloads the settings before reading, so the latest saved value is returned.
            AppSettings.Global.UserView.Load();
            return AppSettings.Global.UserView.RequestsRepresentationStyleList;
        }

        /// <summary>
        /// Сохранить параметры представления.
        /// </summary>
        /// <param name="asList">Представление в виде списка.</param>
        private void SaveListViewStyle(bool asList)
        {
            AppSettings.Global.UserView.RequestsRepresentationStyleList = asList;
            // Written to storage immediately on every toggle.
            AppSettings.Global.UserView.Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: the filter bar is docked at the top, the grid panel at the bottom, and
        /// the list starts hidden. The TextChanged and CheckedChanged handlers wired here can fire
        /// during Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_layoutViewStyle = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtFindString = new DevExpress.XtraEditors.TextEdit();
            this.m_chkViewStyle = new DevExpress.XtraEditors.CheckEdit();
            this.m_lcgViewFilterAndStyle = new DevExpress.XtraLayout.LayoutControlGroup();
            this.m_lciFilterField = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_lciViewStyle = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_participantBlankList = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.ParticipantsList();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutViewStyle)).BeginInit();
            this.m_layoutViewStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkViewStyle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lcgViewFilterAndStyle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciFilterField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciViewStyle)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_layout);
            this.m_panelContent.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_panelContent.Location = new System.Drawing.Point(0, 30);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            this.m_panelContent.Size = new System.Drawing.Size(904, 406);
            // 
            // m_btnRight
            // 
            this.m_btnRight.Text = "Следующие";
            // 
            // m_btnLeft
            // 
            this.m_btnLeft.Text = "Предыдущие";
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AllowCustomizeChildren = false;
            this.m_layoutRoot.AllowDrawBackground = false;
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.CustomizationFormText = "Root";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "Root";
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 398);
            this.m_layoutRoot.Text = "Root";
            this.m_layoutRoot.TextVisible = false;
            // 
            // m_layout
            // 
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(4, 4);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(704, 178, 250, 350);
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 398);
            this.m_layout.TabIndex = 7;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_layoutViewStyle
            // 
            this.m_layoutViewStyle.AllowCustomization = false;
            this.m_layoutViewStyle.Controls.Add(this.m_edtFindString);
            this.m_layoutViewStyle.Controls.Add(this.m_chkViewStyle);
            this.m_layoutViewStyle.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_layoutViewStyle.Location = new System.Drawing.Point(0, 0);
            this.m_layoutViewStyle.Name = "m_layoutViewStyle";
            this.m_layoutViewStyle.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layoutViewStyle.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layoutViewStyle.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInLayoutControl;
            this.m_layoutViewStyle.OptionsView.HighlightFocusedItem = true;
            this.m_layoutViewStyle.Root = this.m_lcgViewFilterAndStyle;
            this.m_layoutViewStyle.Size = new System.Drawing.Size(904, 33);
            this.m_layoutViewStyle.TabIndex = 4;
            this.m_layoutViewStyle.Text = "layoutControl1";
            // 
            // m_edtFindString
            // 
            this.m_edtFindString.Location = new System.Drawing.Point(47, 4);
            this.m_edtFindString.Name = "m_edtFindString";
            this.m_edtFindString.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtFindString.Properties.Appearance.Options.UseFont = true;
            this.m_edtFindString.Size = new System.Drawing.Size(750, 22);
            this.m_edtFindString.StyleController = this.m_layoutViewStyle;
            this.m_edtFindString.TabIndex = 4;
            this.m_edtFindString.TextChanged += new System.EventHandler(this.m_edtFindString_TextChanged);
            // 
            // m_chkViewStyle
            // 
            this.m_chkViewStyle.EditValue = null;
            this.m_chkViewStyle.Location = new System.Drawing.Point(805, 4);
            this.m_chkViewStyle.Name = "m_chkViewStyle";
            this.m_chkViewStyle.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.m_chkViewStyle.Properties.Caption = "В виде списка";
            this.m_chkViewStyle.Size = new System.Drawing.Size(95, 19);
            this.m_chkViewStyle.StyleController = this.m_layoutViewStyle;
            this.m_chkViewStyle.TabIndex = 7;
            this.m_chkViewStyle.CheckedChanged += new System.EventHandler(this.m_chkViewStyle_CheckedChanged);
            // 
            // m_lcgViewFilterAndStyle
            // 
            this.m_lcgViewFilterAndStyle.AllowDrawBackground = false;
            this.m_lcgViewFilterAndStyle.AllowHide = false;
            this.m_lcgViewFilterAndStyle.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lcgViewFilterAndStyle.AppearanceGroup.Options.UseFont = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Options.UseFont = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lcgViewFilterAndStyle.CustomizationFormText = "m_layoutRoot";
            this.m_lcgViewFilterAndStyle.GroupBordersVisible = false;
            this.m_lcgViewFilterAndStyle.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.m_lciFilterField,
            this.m_lciViewStyle});
            this.m_lcgViewFilterAndStyle.Location = new System.Drawing.Point(0, 0);
            this.m_lcgViewFilterAndStyle.Name = "m_lcgViewFilterAndStyle";
            this.m_lcgViewFilterAndStyle.OptionsItemText.TextToControlDistance = 8;
            this.m_lcgViewFilterAndStyle.Size = new System.Drawing.Size(904, 33);
            this.m_lcgViewFilterAndStyle.Text = "m_lcgViewFilterAndStyle";
            this.m_lcgViewFilterAndStyle.TextVisible = false;
            // 
            // m_lciFilterField
            // 
            this.m_lciFilterField.Control = this.m_edtFindString;
            this.m_lciFilterField.CustomizationFormText = "Строка поиска";
            this.m_lciFilterField.Location = new System.Drawing.Point(0, 0);
            this.m_lciFilterField.Name = "m_lciFilterField";
            this.m_lciFilterField.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciFilterField.Size = new System.Drawing.Size(801, 33);
            this.m_lciFilterField.Text = "Найти";
            this.m_lciFilterField.TextSize = new System.Drawing.Size(35, 16);
            this.m_lciFilterField.TextToControlDistance = 8;
            // 
            // m_lciViewStyle
            // 
            this.m_lciViewStyle.Control = this.m_chkViewStyle;
            this.m_lciViewStyle.CustomizationFormText = "Вид: ";
            this.m_lciViewStyle.Location = new System.Drawing.Point(801, 0);
            this.m_lciViewStyle.Name = "m_lciViewStyle";
            this.m_lciViewStyle.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciViewStyle.Size = new System.Drawing.Size(103, 33);
            this.m_lciViewStyle.Text = "Вид: ";
            this.m_lciViewStyle.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.m_lciViewStyle.TextSize = new System.Drawing.Size(0, 0);
            this.m_lciViewStyle.TextToControlDistance = 0;
            this.m_lciViewStyle.TextVisible = false;
            // 
            // m_participantBlankList
            // 
            this.m_participantBlankList.Location = new System.Drawing.Point(4, 36);
            this.m_participantBlankList.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.m_participantBlankList.Name = "m_participantBlankList";
            this.m_participantBlankList.Size = new System.Drawing.Size(896, 396);
            this.m_participantBlankList.TabIndex = 5;
            this.m_participantBlankList.Visible = false;
            this.m_participantBlankList.FocusedRowDoubleClick += new System.EventHandler(this.m_participantBlankList_FocusedRowDoubleClick);
            // 
            // ChildrenParticipantListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.m_layoutViewStyle);
            this.Controls.Add(this.m_participantBlankList);
            this.Name = "ChildrenParticipantListPage";
            this.Load += new System.EventHandler(this.BaseParticipantListPage_Load);
            this.Controls.SetChildIndex(this.m_participantBlankList, 0);
            this.Controls.SetChildIndex(this.m_layoutViewStyle, 0);
            this.Controls.SetChildIndex(this.m_panelButtons, 0);
            this.Controls.SetChildIndex(this.m_panelContent, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutViewStyle)).EndInit();
            this.m_layoutViewStyle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkViewStyle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lcgViewFilterAndStyle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciFilterField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciViewStyle)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
