/*
 * Serves as the desktop client's main menu: a grid of nine glass buttons whose click handlers ask
 * the global main form to navigate to another page, each passing a page-data object that sets that
 * page's starting state. On load the page recolours the buttons, builds the requests button's
 * right-click menu, may show an update hint and switches on the main form's certificate-expiry
 * timer. The context menu lists the connected servers. A server with active requests gets a count
 * in its caption and an Excel export entry, and every server gets a period-report entry that opens
 * a filter form. Menu item Tags carry either a MainMenuRequestCommandData or, for the period
 * entry, the server itself, and the click handlers read them back. UpdateStates refreshes the
 * unread-message count shown on the messages button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Misc.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.Desk;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.CommonData.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    /// Главное меню.
    /// </summary>
    internal class MainMenuPage : BasePageControl
    {
        #region Properties

        /// <summary>
        /// Returns the shared static NavItem, so every instance of this page reports the same
        /// navigation item.
        /// </summary>
        internal override NavigationItem ThisNavItem { get { return NavItem; } }

        #endregion

        #region Construction

        /// <summary>
        /// Only designer-built controls are created here; setup that needs MainForm.Global waits
        /// for OnLoad, which skips it in design mode.
        /// </summary>
        public MainMenuPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Each list page gets a fresh page-data object with 0 as its constructor argument, and
        /// true as the second NavigateTo argument.
        /// </summary>
        private void m_btnRequests_Click(object sender, EventArgs e)
        {
            MainForm.Global.NavigateTo(RequestForFillListPage.NavItem, true, new RequestListPageData(0));
        }

        private void m_btnSendResponse_Click(object sender, EventArgs e)
        {
            // The limited edition is view-only, so sending reports is refused before navigation.
            if (AppSettings.Global.Common.LimitedEdition)
            {
                MsgBox.ShowWarningBox(ParentForm,
                    "Данная редакция модуля предназначена только для просмотра.\r\n" +
                    "У вас нет доступа к данному разделу.");
                return;
            }

            MainForm.Global.NavigateTo(RequestForSendListPage.NavItem, true, new RequestListPageData(0));
        }

        private void m_btnResponseStatus_Click(object sender, EventArgs e)
        {
            MainForm.Global.NavigateTo(SentRequestListPage.NavItem, true, new RequestListPageData(0));
        }

        private void m_btnRequestsCalendar_Click(object sender, EventArgs e)
        {
            // The time zone is set on a shared scheduler helper instance before the schedule page
            // opens, so the page is built against this zone rather than whatever zone was set
            // earlier.
            SchedulerTimeZoneHelper.Instance.CurrentTimeZone.Id = ScheduleTimeZoneId;
            // DateTime.Today carries the date with its time part zeroed, so the schedule page
            // receives the current day.
            MainForm.Global.NavigateTo(MonitoringSchedulePage.NavItem, true, new MonitoringSchedulePageData(DateTime.Today));
        }

        private void m_btnNormDocs_Click(object sender, EventArgs e)
        {
            MainForm.Global.NavigateTo(NormDocListPage.NavItem, true, new NormDocListPageData());
        }

        private void m_btnArchive_Click(object sender, EventArgs e)
        {
            MainForm.Global.NavigateTo(RequestArchiveListPage.NavItem, true, new RequestArchiveListPageData(0));
        }

        /// <summary>
        /// Unlike the list pages, the messages page and the other-operations menu are opened with
        /// null page data.
        /// </summary>
        private void m_btnMessages_Click(object sender, EventArgs e)
        {
            MainForm.Global.NavigateTo(MessagesListPage.NavItem, true, null);
        }

        private void m_btnFileStorage_Click(object sender, EventArgs e)
        {
            MainForm.Global.NavigateTo(StorageFilePage.NavItem, true, new FileStoragePageData());
        }

        private void m_btnOtherMenu_Click(object sender, EventArgs e)
        {
            MainForm.Global.NavigateTo(OtherOperationsMenuPage.NavItem, true, null);
        }

        #endregion

        #region IPage Members

        /// <summary>
        /// The caption is rebuilt from a fresh count on each call, so the number on the button is
        /// only as current as the last call.
        /// </summary>
        public override void UpdateStates()
        {
            // With 4 unread messages the caption becomes "    Сообщения (4)"; with 0 the count is
            // dropped and the plain padded caption is used.
            int notOpendMessageCount = PageHelper.GetNotOpenedMessagesCount();
            // The two captions are padded differently so the text lines up with the button image
            // whether or not the count is shown.
            string strMessageBtnText = notOpendMessageCount > 0 ? string.Format("    Сообщения ({0})", notOpendMessageCount) : "       Сообщения";
            m_btnMessages.Text = strMessageBtnText;

            // Handler subscription only: nothing here starts the worker, and each call adds one
            // more handler to the same worker.
            bw.DoWork += (s, e) => { MainForm.Global.UpdateNotifyIcons(); };
        }

        /// <summary>
        /// The order matters: base loading runs first, then the buttons are styled and captioned,
        /// then the menu is built and the hint and timer are started.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in the designer so the page can be opened there without the running
            // application's global objects.
            if (!DesignMode)
            {
                // Only controls whose exact type is XtraGlassButton are recoloured; subclasses of
                // it are skipped because the type is compared, not tested with "is".
                foreach (Control ctrlButton in m_layout.Controls)
                {
                    if (ctrlButton.GetType() == typeof(XtraGlassButton))
                    {
                        ((XtraGlassButton)ctrlButton).BackColor = PageHelper.DefaultButtonBackColor;
                    }
                }

                // Replaces the caption set in InitializeComponent, and uses a bare "\n" line break
                // where the designer caption used "\r\n".
                m_btnRequests.Text = "       Запросы\n       регулятора";
                // Building the menu queries every connected server synchronously, so OnLoad does
                // not return until those lookups finish.
                UpdateMenus();

                // The hint is anchored to the requests button's position, so it must run after
                // layout has placed that button.
                if (MainForm.AvaibleUpdateHint(true))
                {
                    MainForm.Global.ShowUpdateHint(m_btnRequests.Location);
                }

                _ShowCertificatesExpireHints();                
            }
        }

        /// <summary>
        /// Показывает сообщения об истечении срока действия ЭЦП.
        /// </summary>
        private void _ShowCertificatesExpireHints()
        {
            // Expiry hints are shown by the main form's timer; this only enables it, so calling it
            // again while it runs has no further effect.
            MainForm.Global.m_timerCheckCerts.Enabled = true;            
        }

        /// <summary>
        /// Calling this again rebuilds the server menu from whichever servers are connected at that
        /// moment.
        /// </summary>
        public override void UpdateMenus()
        {
            _SetupContextMenus();
        }

        #endregion

        #region Helpers
        private void _SetupContextMenus()
        {
            // Items are cleared first because the menu is rebuilt on every call; without this each
            // UpdateMenus would append another full set of server items.
            m_mnuRequest.Items.Clear();

            _AddContextMenuForServers();
        }

        private void _AddContextMenuForServers()
        {
            // The server list is read once per rebuild, so a server that connects later appears
            // only after UpdateMenus runs again.
            List<RemoteServerBase> servers = MainForm.Global.ServerManager.GetConnectedServers();

            foreach (var server in servers)
            {
                // string.Format turns a null ServerName into an empty caption rather than
                // throwing.
                ToolStripMenuItem serverItem = new ToolStripMenuItem(string.Format("{0}", server.ServerName), Resources.invoice_down_16);
                // The Tag starts with a null request list and keeps it for a server with no active
                // requests; _AddContextMenuForActiveRequests reads Server from this Tag.
                serverItem.Tag = new MainMenuRequestCommandData(server, null);
                
                // On success this call replaces serverItem.Tag with data carrying the found
                // requests and adds the item to the menu; the period item below therefore reads
                // Server from whichever Tag is current, which always has the same server.
                _AddContextMenuForActiveRequests(serverItem);

                // The period entry is added for every server, with or without active requests, and
                // comes after the export entry when there is one.
                var item = serverItem.DropDownItems.Add("Отчет по запросам за выбранный период", Resources.file_xls_16, _OnMenuRequestsForPeriodCommand);
                // Its Tag is the RemoteServerBase itself rather than command data, which is what
                // _OnMenuRequestsForPeriodCommand casts it back to.
                item.Tag = (serverItem.Tag as MainMenuRequestCommandData).Server;

                // A server with active requests was already added to the menu inside
                // _AddContextMenuForActiveRequests, so this adds the same item a second time.
                m_mnuRequest.Items.Add(serverItem);
            }
        }

        /// <summary>
        /// Reads the server from the item's Tag and queries its active requests in a unit of work
        /// that is disposed on exit. On a non-empty result it updates the caption and Tag, adds the
        /// export entry and puts the item into the menu.
        /// </summary>
        private void _AddContextMenuForActiveRequests(ToolStripMenuItem item)
        {
            try
            {
                // The Tag must be a MainMenuRequestCommandData here; any exception, including a
                // failed lookup, is logged and swallowed so one server's error does not stop the
                // menu being built for the others.
                RemoteServerBase server = (item.Tag as MainMenuRequestCommandData).Server;
                using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                {
                    // The filter array holds only this server's id, so the count covers this
                    // server alone.
                    List<Request> foundRequests = PageHelper.GetRequests(uow, true, new string[] { server.ServerId });
                    // With no active requests the item keeps its plain server name and a Tag with
                    // no request list, and gets no export entry.
                    if (foundRequests.Count > 0)
                    {
                        // The count is appended to the caption, so a server named "A" with 3
                        // active requests shows as "A (3)".
                        item.Text += string.Format(" ({0})", foundRequests.Count);
                        // The Tag must be replaced before _AddRequestsContextItems runs, because
                        // that method copies the parent's Tag; in the other order the export entry
                        // would get a Tag with no request list.
                        item.Tag = new MainMenuRequestCommandData(server, foundRequests);

                        _AddRequestsContextItems(item);

                        m_mnuRequest.Items.Add(item);
                    }
                }
            }
            catch (Exception err)
            {
                // The error is only logged, not shown to the user, and the item keeps whatever
                // caption and Tag it had when the exception was thrown.
                ApplicationLogger.Error(Errors.FormatError(err));
            }
        }

        /// <summary>
        /// Builds one menu item per connected server that has requests in the given period, with a
        /// separate unit of work per server; servers with none get no item.
        /// </summary>
        private void _AddContextMenuForAllRequests(DateTime startPeriodDate, DateTime endPeriodDate)
        {
            List<RemoteServerBase> servers = MainForm.Global.ServerManager.GetConnectedServers();

            foreach (var server in servers)
            {
                // There is no try block here, so an exception for one server stops the loop and
                // propagates to the caller, unlike the active-requests path.
                using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                {
                    List<Request> foundRequests = PageHelper.GetRequestsForPeriod(uow, true, startPeriodDate, endPeriodDate, new string[] { server.ServerId });
                    if (foundRequests.Count > 0)
                    {
                        // The caption here is the plain server name, with no request count
                        // appended.
                        ToolStripMenuItem item = new ToolStripMenuItem(string.Format("{0}", server.ServerName), Resources.invoice_down_16);
                        item.Tag = new MainMenuRequestCommandData(server, foundRequests);

                        _AddRequestsContextItems(item);

                        // The menu is not cleared first, so these items are appended after any
                        // items already present.
                        m_mnuRequest.Items.Add(item);
                    }
                }
            }
        }

        private void _AddRequestsContextItems(ToolStripMenuItem item)
        {
            // The export entry shares its parent's Tag, so it carries the same server and request
            // list.
            var subItem1 = item.DropDownItems.Add("Выгрузить активные запросы в Excel", Resources.file_xls_16, _OnMenuRequestsCommand);
            // Both items now reference the same command data object; it is not copied.
            subItem1.Tag = item.Tag;
        }

        /// <summary>
        /// Выгружает запросы из контекстного меню
        /// </summary>
        private void _OnMenuRequestsCommand(object sender, EventArgs args)
        {
            // A sender that is not a ToolStripItem is ignored silently.
            ToolStripItem item = sender as ToolStripItem;
            if (item == null)
                return;

            MainMenuRequestCommandData command = item.Tag as MainMenuRequestCommandData;
            // A missing or wrong Tag throws outside the try block, so it is not turned into the
            // export error message below.
            if (command == null)
                throw new Exception("Неверный формат данных");

            try
            {
                // The dialog is disposed when the using block ends, after the export and the
                // success message.
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    // FilterIndex is 1-based, so 1 preselects the first pair, the .xls filter.
                    dlg.Filter = "Книга Microsoft Office Excel (*.xls)|*.xls|Все файлы (*.*)|*.*";
                    dlg.FilterIndex = 1;
                    dlg.RestoreDirectory = true;
                    dlg.CheckPathExists = true;
                    // Overwrite prompting is off, so choosing an existing file replaces it without
                    // asking.
                    dlg.OverwritePrompt = false;

                    // On Cancel nothing is exported and no message is shown.
                    if (dlg.ShowDialog(ParentForm) == DialogResult.OK)
                    {
                        // The wait cursor is not restored here; it stays until Windows Forms
                        // resets it on the next message.
                        Cursor.Current = Cursors.WaitCursor;
                        // The export runs on the UI thread, and any exception it throws lands in
                        // the catch below.
                        OfficeHelpers.ExportRequestsData(dlg.FileName, command);

                        MsgBox.ShowInfoBox(ParentForm, string.Format("Данные успешно экспортированы в файл \"{0}\"", dlg.FileName));
                    }
                }
            }
            catch (Exception err)
            {
                // The failure is both logged and shown to the user, whereas menu building only
                // logs.
                ApplicationLogger.Error(Errors.FormatError(err));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при экспорте данных.", err);
            }
        }

        /// <summary>
        /// Выгружает запросы из контекстного меню за выбранный период
        /// </summary>
        private void _OnMenuRequestsForPeriodCommand(object sender, EventArgs args)
        {
            // The "as" cast yields null when the Tag holds anything other than a RemoteServerBase,
            // and that null is what the filter form receives.
            ToolStripItem item = sender as ToolStripItem;

            // The Tag holds the server itself, set when the period item was created; the filter
            // form does the export for that server.
            FilterRequestsReportForm filterForm = new FilterRequestsReportForm(item.Tag as RemoteServerBase);
            // Modal with this page as owner, so the handler returns only after the filter form
            // closes.
            filterForm.ShowDialog(this);
        }

        #endregion

        #region fields
        /// <summary>
        /// Belongs to the page instance; the handlers UpdateStates attaches call
        /// MainForm.Global.UpdateNotifyIcons whenever the worker runs.
        /// </summary>
        internal System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
        #endregion        

        #region Statics

        /// <summary>
        /// The value is cast with unchecked because it lies outside the range the enum constant
        /// would otherwise accept at compile time; keep it unchanged, since the calendar button
        /// writes it into the scheduler's current time zone before navigating.
        /// </summary>
        private const TimeZoneId ScheduleTimeZoneId = unchecked((TimeZoneId)(-2147483568));

        /// <summary>
        /// Static, so one instance is created per type and shared by every page instance through
        /// ThisNavItem.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem(
            "MainMenuPage",
            "Начало работы",
            "Выберите, пожалуйста, операцию, которую хотите выполнить.",
            ViewCustomizationSettings.MainMenuImage);

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The context menu strip is created with this container, so disposing components also
        /// disposes the menu.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnRequests;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnSendResponse;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnRequestsCalendar;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnResponseStatus;
        /// <summary>
        /// Despite its name, this button is wired to m_btnOtherMenu_Click and captioned as other
        /// operations.
        /// </summary>
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnLogoff;
        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnMessages;
        /// <summary>
        /// This button is wired to m_btnNormDocs_Click.
        /// </summary>
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnStandards;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private System.Windows.Forms.ContextMenuStrip m_mnuRequest;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnArchive;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnFileStorage;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;

        /// <summary>
        /// Disposes the designer container, and with it the context menu, before the base class
        /// releases its own resources.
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
        /// Property setup is bracketed by BeginInit/SuspendLayout and EndInit/ResumeLayout so
        /// layout is computed once at the end. The nine layout items form a three-by-three grid.
        /// Only m_btnRequests is given the ContextMenuStrip, so the server menu appears only when
        /// that button is right-clicked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainMenuPage));
            this.m_btnLogoff = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnRequestsCalendar = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnResponseStatus = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnSendResponse = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnRequests = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_mnuRequest = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_btnArchive = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnMessages = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnStandards = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnFileStorage = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_layout);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4, 4, 4, 5);
            // 
            // m_panelButtons
            // 
            this.m_panelButtons.Visible = false;
            // 
            // m_btnLogoff
            // 
            this.m_btnLogoff.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnLogoff.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnLogoff.Flag")));
            this.m_btnLogoff.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnLogoff.Image = ((System.Drawing.Image)(resources.GetObject("m_btnLogoff.Image")));
            this.m_btnLogoff.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnLogoff.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnLogoff.Location = new System.Drawing.Point(603, 291);
            this.m_btnLogoff.Name = "m_btnLogoff";
            this.m_btnLogoff.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.m_btnLogoff.Size = new System.Drawing.Size(287, 130);
            this.m_btnLogoff.TabIndex = 6;
            this.m_btnLogoff.Text = "       Другие\r\n      операции";
            this.m_btnLogoff.Click += new System.EventHandler(this.m_btnOtherMenu_Click);
            // 
            // m_btnRequestsCalendar
            // 
            this.m_btnRequestsCalendar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnRequestsCalendar.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnRequestsCalendar.Flag")));
            this.m_btnRequestsCalendar.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnRequestsCalendar.Image = ((System.Drawing.Image)(resources.GetObject("m_btnRequestsCalendar.Image")));
            this.m_btnRequestsCalendar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnRequestsCalendar.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnRequestsCalendar.Location = new System.Drawing.Point(6, 144);
            this.m_btnRequestsCalendar.Name = "m_btnRequestsCalendar";
            this.m_btnRequestsCalendar.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.m_btnRequestsCalendar.Size = new System.Drawing.Size(287, 135);
            this.m_btnRequestsCalendar.TabIndex = 4;
            this.m_btnRequestsCalendar.Text = "       Посмотреть\r\n       график\r\n       мониторингов";
            this.m_btnRequestsCalendar.Click += new System.EventHandler(this.m_btnRequestsCalendar_Click);
            // 
            // m_btnResponseStatus
            // 
            this.m_btnResponseStatus.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnResponseStatus.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnResponseStatus.Flag")));
            this.m_btnResponseStatus.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnResponseStatus.Image = ((System.Drawing.Image)(resources.GetObject("m_btnResponseStatus.Image")));
            this.m_btnResponseStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnResponseStatus.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnResponseStatus.Location = new System.Drawing.Point(603, 6);
            this.m_btnResponseStatus.Name = "m_btnResponseStatus";
            this.m_btnResponseStatus.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.m_btnResponseStatus.Size = new System.Drawing.Size(287, 126);
            this.m_btnResponseStatus.TabIndex = 3;
            this.m_btnResponseStatus.Text = "       Узнать\r\n       результат\r\n       рассмотрения";
            this.m_btnResponseStatus.Click += new System.EventHandler(this.m_btnResponseStatus_Click);
            // 
            // m_btnSendResponse
            // 
            this.m_btnSendResponse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnSendResponse.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnSendResponse.Flag")));
            this.m_btnSendResponse.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnSendResponse.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSendResponse.Image")));
            this.m_btnSendResponse.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnSendResponse.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnSendResponse.Location = new System.Drawing.Point(305, 6);
            this.m_btnSendResponse.Name = "m_btnSendResponse";
            this.m_btnSendResponse.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.m_btnSendResponse.Size = new System.Drawing.Size(286, 126);
            this.m_btnSendResponse.TabIndex = 2;
            this.m_btnSendResponse.Text = "       Отправить\r\n       отчет";
            this.m_btnSendResponse.Click += new System.EventHandler(this.m_btnSendResponse_Click);
            // 
            // m_btnRequests
            // 
            this.m_btnRequests.ContextMenuStrip = this.m_mnuRequest;
            this.m_btnRequests.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnRequests.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnRequests.Flag")));
            this.m_btnRequests.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnRequests.Image = ((System.Drawing.Image)(resources.GetObject("m_btnRequests.Image")));
            this.m_btnRequests.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnRequests.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnRequests.Location = new System.Drawing.Point(6, 6);
            this.m_btnRequests.Name = "m_btnRequests";
            this.m_btnRequests.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.m_btnRequests.Size = new System.Drawing.Size(287, 126);
            this.m_btnRequests.TabIndex = 1;
            this.m_btnRequests.Text = "       Получить\r\n       запрос";
            this.m_btnRequests.Click += new System.EventHandler(this.m_btnRequests_Click);
            // 
            // m_mnuRequest
            // 
            this.m_mnuRequest.Name = "m_mnuRequest";
            this.m_mnuRequest.Size = new System.Drawing.Size(61, 4);
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomizationMenu = false;
            this.m_layout.Controls.Add(this.m_btnArchive);
            this.m_layout.Controls.Add(this.m_btnMessages);
            this.m_layout.Controls.Add(this.m_btnStandards);
            this.m_layout.Controls.Add(this.m_btnRequests);
            this.m_layout.Controls.Add(this.m_btnFileStorage);
            this.m_layout.Controls.Add(this.m_btnLogoff);
            this.m_layout.Controls.Add(this.m_btnSendResponse);
            this.m_layout.Controls.Add(this.m_btnResponseStatus);
            this.m_layout.Controls.Add(this.m_btnRequestsCalendar);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(4, 4);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(2293, 247, 250, 350);
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 427);
            this.m_layout.TabIndex = 7;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_btnArchive
            // 
            this.m_btnArchive.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnArchive.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnArchive.Flag")));
            this.m_btnArchive.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnArchive.Image = ((System.Drawing.Image)(resources.GetObject("m_btnArchive.Image")));
            this.m_btnArchive.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnArchive.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnArchive.Location = new System.Drawing.Point(603, 144);
            this.m_btnArchive.Name = "m_btnArchive";
            this.m_btnArchive.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.m_btnArchive.Size = new System.Drawing.Size(287, 135);
            this.m_btnArchive.TabIndex = 7;
            this.m_btnArchive.Text = "       Посмотреть\r\n       архив\r\n       запросов";
            this.m_btnArchive.Click += new System.EventHandler(this.m_btnArchive_Click);
            // 
            // m_btnMessages
            // 
            this.m_btnMessages.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnMessages.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnMessages.Flag")));
            this.m_btnMessages.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnMessages.Image = ((System.Drawing.Image)(resources.GetObject("m_btnMessages.Image")));
            this.m_btnMessages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnMessages.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnMessages.Location = new System.Drawing.Point(6, 291);
            this.m_btnMessages.Name = "m_btnMessages";
            this.m_btnMessages.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.m_btnMessages.Size = new System.Drawing.Size(287, 130);
            this.m_btnMessages.TabIndex = 6;
            this.m_btnMessages.Text = "      Сообщения";
            this.m_btnMessages.Click += new System.EventHandler(this.m_btnMessages_Click);
            // 
            // m_btnStandards
            // 
            this.m_btnStandards.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnStandards.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnStandards.Flag")));
            this.m_btnStandards.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnStandards.Image = ((System.Drawing.Image)(resources.GetObject("m_btnStandards.Image")));
            this.m_btnStandards.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnStandards.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnStandards.Location = new System.Drawing.Point(305, 144);
            this.m_btnStandards.Name = "m_btnStandards";
            this.m_btnStandards.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.m_btnStandards.Size = new System.Drawing.Size(286, 135);
            this.m_btnStandards.TabIndex = 5;
            this.m_btnStandards.Text = "         Посмотреть\r\n         нормативные\r\n         документы";
            this.m_btnStandards.Click += new System.EventHandler(this.m_btnNormDocs_Click);
            // 
            // m_btnFileStorage
            // 
            this.m_btnFileStorage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnFileStorage.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnFileStorage.Flag")));
            this.m_btnFileStorage.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnFileStorage.Image = ((System.Drawing.Image)(resources.GetObject("m_btnFileStorage.Image")));
            this.m_btnFileStorage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnFileStorage.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnFileStorage.Location = new System.Drawing.Point(305, 291);
            this.m_btnFileStorage.Name = "m_btnFileStorage";
            this.m_btnFileStorage.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.m_btnFileStorage.Size = new System.Drawing.Size(286, 130);
            this.m_btnFileStorage.TabIndex = 8;
            this.m_btnFileStorage.Text = "           Хранилище\r\n           документов";
            this.m_btnFileStorage.Click += new System.EventHandler(this.m_btnFileStorage_Click);
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AllowDrawBackground = false;
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.layoutControlItem6,
            this.layoutControlItem3,
            this.layoutControlItem4,
            this.layoutControlItem9,
            this.layoutControlItem8,
            this.layoutControlItem10,
            this.layoutControlItem5});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "m_layoutRoot";
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 427);
            this.m_layoutRoot.Text = "m_layoutRoot";
            this.m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_btnRequests;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            this.layoutControlItem1.Size = new System.Drawing.Size(299, 138);
            this.layoutControlItem1.Text = "layoutControlItem1";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.m_btnSendResponse;
            this.layoutControlItem2.CustomizationFormText = "layoutControlItem2";
            this.layoutControlItem2.Location = new System.Drawing.Point(299, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            this.layoutControlItem2.Size = new System.Drawing.Size(298, 138);
            this.layoutControlItem2.Text = "layoutControlItem2";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextToControlDistance = 0;
            this.layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.m_btnLogoff;
            this.layoutControlItem6.CustomizationFormText = "layoutControlItem6";
            this.layoutControlItem6.Location = new System.Drawing.Point(597, 285);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            this.layoutControlItem6.Size = new System.Drawing.Size(299, 142);
            this.layoutControlItem6.Text = "layoutControlItem6";
            this.layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem6.TextToControlDistance = 0;
            this.layoutControlItem6.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.m_btnResponseStatus;
            this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            this.layoutControlItem3.Location = new System.Drawing.Point(597, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            this.layoutControlItem3.Size = new System.Drawing.Size(299, 138);
            this.layoutControlItem3.Text = "layoutControlItem3";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextToControlDistance = 0;
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.m_btnRequestsCalendar;
            this.layoutControlItem4.CustomizationFormText = "layoutControlItem4";
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 138);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            this.layoutControlItem4.Size = new System.Drawing.Size(299, 147);
            this.layoutControlItem4.Text = "layoutControlItem4";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextToControlDistance = 0;
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.m_btnMessages;
            this.layoutControlItem9.CustomizationFormText = "layoutControlItem9";
            this.layoutControlItem9.Location = new System.Drawing.Point(0, 285);
            this.layoutControlItem9.Name = "layoutControlItem9";
            this.layoutControlItem9.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            this.layoutControlItem9.Size = new System.Drawing.Size(299, 142);
            this.layoutControlItem9.Text = "layoutControlItem9";
            this.layoutControlItem9.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem9.TextToControlDistance = 0;
            this.layoutControlItem9.TextVisible = false;
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.m_btnStandards;
            this.layoutControlItem8.CustomizationFormText = "layoutControlItem8";
            this.layoutControlItem8.Location = new System.Drawing.Point(299, 138);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            this.layoutControlItem8.Size = new System.Drawing.Size(298, 147);
            this.layoutControlItem8.Text = "layoutControlItem8";
            this.layoutControlItem8.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem8.TextToControlDistance = 0;
            this.layoutControlItem8.TextVisible = false;
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.m_btnArchive;
            this.layoutControlItem10.CustomizationFormText = "layoutControlItem10";
            this.layoutControlItem10.Location = new System.Drawing.Point(597, 138);
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            this.layoutControlItem10.Size = new System.Drawing.Size(299, 147);
            this.layoutControlItem10.Text = "layoutControlItem10";
            this.layoutControlItem10.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem10.TextToControlDistance = 0;
            this.layoutControlItem10.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.m_btnFileStorage;
            this.layoutControlItem5.CustomizationFormText = "layoutControlItem5";
            this.layoutControlItem5.Location = new System.Drawing.Point(299, 285);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            this.layoutControlItem5.Size = new System.Drawing.Size(298, 142);
            this.layoutControlItem5.Text = "layoutControlItem5";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextToControlDistance = 0;
            this.layoutControlItem5.TextVisible = false;
            // 
            // MainMenuPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "MainMenuPage";
            this.Controls.SetChildIndex(this.m_panelButtons, 0);
            this.Controls.SetChildIndex(this.m_panelContent, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }

}
