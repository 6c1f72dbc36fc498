/*
 * Shows active monitoring requests on a read-only timeline scheduler and offers Excel exports of
 * requests for each connected server. Init checks the page data, then _ShowScheduler rebuilds the
 * storage from RequestCalendar rows, resolving each row to its Request and creating one
 * appointment per row that passes the filters. Each appointment's LabelKey stores its row index in
 * _requestsCalendar. The edit-form handler and the right button use that index to reload the
 * request and open its fill page. OnLoad swaps the appointment format-string service, replaces the
 * timeline scales and builds the export menu, and UpdateMenus rebuilds that menu on demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Services;
using DevExpress.XtraScheduler.UI;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraTab;
using DevExpress.Utils;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Planner.Localization;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Misc;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal partial class MonitoringSchedulePage : BasePageControl
    {
        /// <summary>
        /// Static navigation entry returned by ThisNavItem. The identifier, title, hint text and
        /// 64-pixel icon are passed to NavigationItem.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem("MonitoringSchedulePage", "График мониторингов",
            "Выберите, пожалуйста, мониторинг для просмотра дополнительной информации по нему.",
            Resources.calendar_64);

        /// <summary>
        /// Replaced on each _ShowScheduler call. Appointment LabelKeys are indexes into this
        /// collection, so they are only valid against the instance loaded in the same call.
        /// </summary>
        private XPCollection<RequestCalendar> _requestsCalendar;

        public MonitoringSchedulePage()
        {
            InitializeComponent();
        }

        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        internal MonitoringSchedulePageData PageData
        {
            get { return base.PageData as MonitoringSchedulePageData; }
        }

        internal override Color RightBottomButtonBackColor
        {
            get { return Color.Green; }
        }

        /// <summary>
        /// PageData casts the stored payload with "as", so a payload of any other type yields null
        /// and raises ArgumentException. Failures here are logged and rethrown, while errors inside
        /// _ShowScheduler are logged there and not rethrown.
        /// </summary>
        internal override void Init(object pageData)
        {
            try
            {
                base.Init(pageData);
                if (PageData == null)
                {
                    throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
                }
                _ShowScheduler();
            } 
            catch(Exception ex)
            {
                ApplicationLogger.Error(DRAMEVAN.Tools.Common.Helpers.Errors.FormatError(ex));
                throw;
            }
        }

        public override void ProcessDataUpdates(DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer.UpdateType type)
        {
            // Any update type causes a full rebuild by re-running Init with the current page data.
            Init(PageData);
        }

        private void _ShowScheduler()
        {
            try
            {
                // BeginUpdate is paired with EndUpdate in the finally block, so the storage
                // changes are applied as one batch and the scheduler is released even if loading
                // fails partway.
                m_scheduler.BeginUpdate();
                m_scheduler.Start = PageData.StartDate;
                m_storage.Appointments.Clear();
                m_storage.Resources.Items.Clear();
                // Resources are added on every call. ProcessDataUpdates re-runs Init, so both
                // Appointments and Resources are cleared here before they are added again.
                m_storage.Resources.Add(m_storage.CreateResource("ENRG", "ЭЭ"));
                m_storage.Resources.Add(m_storage.CreateResource("JKHA", "ЖКХ"));
                m_storage.Resources.Add(m_storage.CreateResource("GASA", "Газ"));
                m_storage.Resources.Add(m_storage.CreateResource("OTHR", "Другое"));
                // All four sector resources start hidden. The loop below shows a resource only
                // when it receives at least one appointment, so sectors without appointments stay
                // hidden.
                foreach (Resource res in m_storage.Resources.Items)
                {
                    res.Visible = false;
                }
                // Positional "?" parameters give the filter: IsMonitoring equals 1 and PermStatus
                // is not "DELD".
                _requestsCalendar = new XPCollection<RequestCalendar>(Uow)
                                        {
                                            Criteria = CriteriaOperator.Parse("[<RequestCalendar>IsMonitoring] = ? && [<RequestCalendar>PermStatus] != ?", 1, "DELD")
                                        };
                // The loop index, not a running count, becomes LabelKey. If row 1 is skipped, the
                // appointments carry keys 0 and 2, and each still points at its own row.
                for (int i = 0; i <= _requestsCalendar.Count - 1; i++)
                {
                    Request r = _GetRequestCalendarStatus(_requestsCalendar[i]);
                    // The null check comes first, so the status and server checks never see a
                    // missing request. Rows are skipped when no Request exists for the Guid, when
                    // the status is "CNCL", or when the request's server is not active.
                    if (r==null || r.RequestStatus == "CNCL" || !MainForm.GetServer(r).IsActive) continue;
                    DateTime start = r.PeriodStartDate;
                    DateTime end = r.PeriodEndDate;
                    // A zero-length period is stretched by 1439 minutes (23 h 59 min). For
                    // example, a start and end of 5 June 00:00 becomes 5 June 00:00 to 23:59, so
                    // the appointment has visible width.
                    if (start == end)
                        end = end.AddMinutes(1439);
                    Appointment apt = m_storage.CreateAppointment(AppointmentType.Normal,
                                                                    start, end, _requestsCalendar[i].Name);
                    apt.ResourceId = _requestsCalendar[i].SectorResourceId;
                    apt.LabelKey = i;
                    apt.Description = String.Format("{0} ({1})", _requestsCalendar[i].Description, _requestsCalendar[i].SectorName);
                    m_storage.Appointments.Add(apt);
                    m_storage.Resources.Items.GetResourceById(apt.ResourceId).Visible = true;
                }
            }
            catch(Exception ex)
            {
                // The error is only logged. Appointments added before the failure stay in the
                // storage.
                ApplicationLogger.Error(DRAMEVAN.Tools.Common.Helpers.Errors.FormatError(ex));
            }
            finally
            {
                m_scheduler.EndUpdate();
            }
        }

        private void m_scheduler_PreparePopupMenu(object sender, PopupMenuShowingEventArgs e)
        {
            // A null menu suppresses the scheduler's right-click popup.
            e.Menu = null;
        }

        private void m_scheduler_EditAppointmentFormShowing(object sender, AppointmentFormEventArgs e)
        {
            // Marking the event handled stops the built-in form. Instead, LabelKey selects the
            // row, the Request is reloaded by Guid, and the page navigates to RequestForFillPage
            // only when the request still exists.
            e.Handled = true;
            RequestCalendar rc = _requestsCalendar[e.Appointment.LabelKey.To<int>()];
            Request request = MainForm.Global.DataAccess.LoadObject<Request>(Uow, rc.Guid);
            if (request != null)
            {
                MainForm.Global.NavigateTo(RequestForFillPage.NavItem, true, new RequestPageData(request.Guid));
            }
        }

        private void m_scheduler_InitAppointmentImages(object sender, AppointmentImagesEventArgs e)
        {
            AppointmentImageInfo aii = new AppointmentImageInfo();
            // The icon colour depends on the sector resource id. Any other value, including
            // "OTHR", gets the yellow star.
            switch (SafeConvert.ToString(e.Appointment.ResourceId))
            {
                case "JKHA":
                    aii.Image = Resources.star_red_16;
                    break;
                case "GASA":
                    aii.Image = Resources.star_green_16;
                    break;
                case "ENRG":
                    aii.Image = Resources.star_blue_16;
                    break;
                default:
                    aii.Image = Resources.star_yellow_16;
                    break;
            }
            e.ImageInfoList.Add(aii);
        }

        private void m_toolTip_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Only the scheduler is handled. Hit-testing the mouse position enables the tooltip
            // only over appointment content.
            if (e.SelectedControl != m_scheduler) return;
            SchedulerHitInfo hitInfo = m_scheduler.ActiveView.ViewInfo.CalcHitInfo(e.ControlMousePosition, false);
            if (hitInfo.HitTest == SchedulerHitTest.AppointmentContent)
            {
                hitInfo.ViewInfo.ShouldShowToolTip = true; 
            }
        }

        private void m_toolTip_BeforeShow(object sender, ToolTipControllerShowEventArgs e)
        {
            // ActiveObject is an AppointmentViewInfo only when the pointer is over an appointment.
            // In any other case the handler leaves the tooltip unchanged.
            AppointmentViewInfo vi = m_toolTip.ActiveObject as AppointmentViewInfo;
            if (vi == null) return;
            e.SuperTip = _CreateSuperTip(vi.Appointment);
        }

        private SuperToolTip _CreateSuperTip(Appointment apt)
        {
            SuperToolTip sTip = new SuperToolTip();
            SuperToolTipSetupArgs args = new SuperToolTipSetupArgs();
            // The title puts the subject on the first line and the date range on the second, for
            // example "Name" then "1 June 2009 - 30 June 2009" with month names from the current
            // culture.
            args.Title.Text = String.Format("{0}\r\n{1:d MMMM yyyy} - {2:d MMMM yyyy}", apt.Subject, apt.Start, apt.End);
            args.Contents.Image = DRAMEVAN.Reporting.Client.Desk.Properties.Resources.invoice_down_64;
            args.Contents.Text = apt.Description;
            sTip.Setup(args);
            return sTip;
        }

        /// <summary>
        /// Replaces the seven designer scales with month, week and day scales only, using wider
        /// week (115) and day (38) cells. Day headers read like "5 Fri". Called from OnLoad.
        /// </summary>
        private void _InitTimelineViewScales()
        {
            m_scheduler.TimelineView.Scales.Clear();
            TimeScaleMonth ts1 = new TimeScaleMonth();
            ts1.DisplayFormat = "MMMM yyyy";
            m_scheduler.TimelineView.Scales.Add(ts1);
            TimeScaleWeek ts2 = new TimeScaleWeek();
            ts2.DisplayFormat = "d.MM";
            ts2.Width = 115;
            m_scheduler.TimelineView.Scales.Add(ts2);
            TimeScaleDay ts3 = new TimeScaleDay();
            ts3.DisplayFormat = "d ddd";
            ts3.Width = 38;
            m_scheduler.TimelineView.Scales.Add(ts3);
        }

        protected override void UpdateBottomRightButton()
        {
            // The right button is enabled only when exactly one appointment is selected, because
            // OnRightButtonClick opens a single request.
            m_btnRight.Enabled = m_scheduler.SelectedAppointments.Count == 1;
        }

        protected override void OnRightButtonClick()
        {
            // Follows the same path as the edit-form handler: selected appointment's LabelKey,
            // then the _requestsCalendar row, then the Request reloaded by Guid, then navigation
            // if the request exists.
            if (m_scheduler.SelectedAppointments.Count == 1)
            {
                RequestCalendar rc = _requestsCalendar[m_scheduler.SelectedAppointments[0].LabelKey.To<int>()];
                Request request = MainForm.Global.DataAccess.LoadObject<Request>(Uow, rc.Guid);
                if (request != null)
                {
                    MainForm.Global.NavigateTo(RequestForFillPage.NavItem, true, new RequestPageData(request.Guid));
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The service swap, scale rebuild and menu build run only at run time and are skipped
            // in the designer.
            if (!DesignMode)
            {
                // The current format-string service is fetched before it is unregistered, and it
                // is handed to the wrapper that replaces it under the same service type.
                IAppointmentFormatStringService oldService = (IAppointmentFormatStringService)m_scheduler.GetService(typeof(IAppointmentFormatStringService));
                m_scheduler.RemoveService(typeof(IAppointmentFormatStringService));
                m_scheduler.AddService(typeof(IAppointmentFormatStringService), new AppointmentFormatStringServiceWrapperEx(oldService));
                _InitTimelineViewScales();
                UpdateMenus();
            }
        }

        private void m_scheduler_SelectionChanged(object sender, EventArgs e)
        {
            // Calls the base UpdateBottomButtons on every selection change, so the right button's
            // state follows the selection.
            UpdateBottomButtons();
        }

        private Request _GetRequestCalendarStatus(RequestCalendar requestCalendar)
        {
            // Loads the Request with the row's Guid through the page's Uow and returns the request
            // itself, or null when none is found.
            return MainForm.Global.DataAccess.LoadObject<Request>(Uow, requestCalendar.Guid);
        }

        private void m_btnRequestsExport_Click(object sender, EventArgs e)
        {
            // Opens the export menu directly below the clicked button: x offset 0, y offset equal
            // to the button's height.
            m_mnuRequest.Show(sender.To<Control>(), 0, sender.To<Control>().Height);
        }

        public override void UpdateMenus()
        {
            // The menu is rebuilt from scratch on each call, because _SetupContextMenus clears it
            // first.
            _SetupContextMenus();
        }
        
        /// <summary>
        /// Создание контекстных меню
        /// </summary>
        private void _SetupContextMenus()
        {
            m_mnuRequest.Items.Clear();

            _AddContextMenuForServers();
        }

        private void _AddContextMenuForServers()
        {
            // Creates one top-level item per connected server. Its Tag initially holds the server
            // with no request list, and the period-report item's Tag holds the bare server for
            // _OnMenuRequestsForPeriodCommand.
            foreach (RemoteServerBase server in MainForm.Global.ServerManager.GetConnectedServers())
            {
                var item = new ToolStripMenuItem(server.ServerName ?? "", Resources.invoice_down_16)
                                    {
                                        Tag = new MainMenuRequestCommandData(server, null)
                                    };
                _AddContextMenuForActiveRequests(item);

                var miForPeriod = item.DropDownItems.Add("Отчет по запросам за выбранный период", Resources.file_xls_16,
                                  _OnMenuRequestsForPeriodCommand);
                miForPeriod.Tag = (item.Tag as MainMenuRequestCommandData).Server;

                m_mnuRequest.Items.Add(item);
            }
        }

        private void _AddContextMenuForActiveRequests(ToolStripMenuItem item)
        {
            try
            {
                // Reads active requests for the server through a separate UnitOfWork that is
                // disposed afterwards. When any are found, the caption gains a count, for example
                // "Server (3)", the Tag is replaced by data carrying the list, and an export entry
                // is added. When none are found, the item keeps its original Tag and gets no
                // export entry.
                var server = (item.Tag as MainMenuRequestCommandData)?.Server;
                if (server == null)
                {
                    return;
                }
                using (UnitOfWork uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                {
                    List<Request> requests = PageHelper.GetRequests(uow, true, server.ServerId);
                    if (requests.Count > 0)
                    {
                        item.Text += String.Format(" ({0})", requests.Count);
                        item.Tag = new MainMenuRequestCommandData(server, requests);
                        _AddRequestsContextItems(item);
                        m_mnuRequest.Items.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and leave the menu item as it was before the call.
                ApplicationLogger.Error(DRAMEVAN.Tools.Common.Helpers.Errors.FormatError(ex));
            }
        }

        private void _AddContextMenuForAllRequests(DateTime startPeriodDate, DateTime endPeriodDate)
        {
            // Builds menu items for the requests PageHelper returns for the given dates. Only
            // servers with at least one such request get an item, each with its own export entry.
            foreach (RemoteServerBase server in MainForm.Global.ServerManager.GetConnectedServers())
            {
                using (UnitOfWork uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                {
                    List<Request> requests = PageHelper.GetRequestsForPeriod(uow, true, startPeriodDate, endPeriodDate,
                                                                                server.ServerId);
                    if (requests.Count > 0)
                    {
                        var item = new ToolStripMenuItem(server.ServerName ?? "", Resources.invoice_down_16)
                                        {
                                            Tag = new MainMenuRequestCommandData(server, requests)
                                        };
                        _AddRequestsContextItems(item);
                        m_mnuRequest.Items.Add(item);
                    }
                }
            }
        }

        private void _AddRequestsContextItems(ToolStripMenuItem item)
        {
            ToolStripItem miItem = item.DropDownItems.Add("Выгрузить активные запросы в Excel", Resources.file_xls_16,
                                                              _OnMenuRequestsCommand);
            // The export entry shares its parent's Tag, which is the MainMenuRequestCommandData
            // with the request list that _OnMenuRequestsCommand exports.
            miItem.Tag = item.Tag;
        }

        private void _OnMenuRequestsCommand(object sender, EventArgs args)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            // A sender that is not a ToolStripItem is ignored. A Tag of the wrong type throws
            // before the try block, so that exception is not logged or shown here.
            if (menuItem == null) return;
            MainMenuRequestCommandData mainMenuData = menuItem.Tag as MainMenuRequestCommandData;
            if (mainMenuData == null) throw new Exception("Неверный формат данных");
            try
            {
                using (SaveFileDialog fileDialog = new SaveFileDialog())
                {
                    fileDialog.Filter = Resources.PageHelper_SaveAndOpenFile_Книга_Microsoft_Office_Excel_Все_файлы;
                    fileDialog.FilterIndex = 1;
                    fileDialog.RestoreDirectory = true;
                    fileDialog.CheckPathExists = true;
                    // With OverwritePrompt off, choosing an existing file does not ask for
                    // confirmation before ExportRequestsData receives its name.
                    fileDialog.OverwritePrompt = false;
                    if (fileDialog.ShowDialog(ParentForm) == DialogResult.OK)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        OfficeHelpers.ExportRequestsData(fileDialog.FileName, mainMenuData);
                        // The success message is shown only after ExportRequestsData returns, and
                        // any exception goes to the log and to an error box instead.
                        MsgBox.ShowInfoBox(ParentForm, "Данные успешно экспортированы в файл \"" + fileDialog.FileName + "\"");
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(DRAMEVAN.Tools.Common.Helpers.Errors.FormatError(ex));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при экспорте данных.", ex);
            }
        }

        private void _OnMenuRequestsForPeriodCommand(object sender, EventArgs args)
        {
            // The Tag is the RemoteServerBase set in _AddContextMenuForServers. The filter form
            // opens modally, owned by this page.
            new FilterRequestsReportForm((sender as ToolStripItem).Tag as RemoteServerBase).ShowDialog(this);
        }
    }
}
