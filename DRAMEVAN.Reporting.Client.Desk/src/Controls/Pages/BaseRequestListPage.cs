/*
 * Shows a page of requests in a RequestBlankList, with a search box and an optional export
 * drop-down menu. Init binds an XPCollection to the page's unit of work and lets subclasses set
 * its filter and sorting. ShowRequests then narrows it through the overridable _GetRequestsToShow
 * and FilterRequests, loads the result into the list and restores the focused and first visible
 * rows from PageData. PageData holds the search text and row positions, so a reload or a return to
 * the page restores them, and _isLoading keeps the search handler quiet while Init writes the
 * text. Tile clicks and list double-clicks end in OnRequestClick, which subclasses must override.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraLayout.Utils;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Properties;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API.Properties;
using Resources = DRAMEVAN.Reporting.Client.Desk.Properties.Resources;
using DRAMEVAN.Tools.Common.Misc;
using DRAMEVAN.Tools.Client.Helpers.EditorUtils.Documents;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    /// Базовая страница для списка запросов.
    /// </summary>
    internal partial class BaseRequestListPage : BasePageControl
    {
        #region Constants and Fields

        /// <summary>
        /// Запросы.
        /// </summary>
        protected XPCollection<Request> Requests;

        /// <summary>
        /// Количество столбцов.
        /// </summary>
        private const Int32 ColumnsCount = 3;

        /// <summary>
        /// Количество строк.
        /// </summary>
        private const Int32 RowsCount = 3;

        /// <summary>
        /// Выполняется ли загрузка страницы.
        /// </summary>
        private Boolean _isLoading;

        #endregion

        #region Properties

        /// <summary>
        /// Данные страницы.
        /// </summary>
        internal RequestListPageData PageData
        {
            // The `as` cast yields null when the page was given data of another type; Init checks
            // for this right after base.Init and throws.
            get { return base.PageData as RequestListPageData; }
        }

        /// <summary>
        /// Отображать ли меню экспорта данных
        /// </summary>
        protected virtual Boolean ShowExportMenu
        {
            // With the default false, OnLoad hides the export layout item and never builds the
            // export menu; a subclass overrides this to show it.
            get { return false; }
        }

        /// <summary>
        /// Количество элементов страницы запросов.
        /// </summary>
        protected Int32 PageItemsCount
        {
            // Three columns times three rows gives 9 items.
            get { return ColumnsCount * RowsCount; }
        }

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public BaseRequestListPage()
        {
            // InitializeComponent only creates the controls; Requests and PageData are set later
            // in Init, so the page is not usable before Init runs.
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Init can run more than once, because ProcessDataUpdates calls it again with the current
        /// PageData; each call replaces Requests with a new collection.
        /// </summary>
        internal override void Init(Object pageData)
        {
            base.Init(pageData);

            // The check comes after base.Init because the PageData property casts the data stored
            // by the base class.
            if (PageData == null)
            {
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
            }

            // Writing the search text below raises TextChanged. The flag makes the handler skip
            // that event, and the stored filter is applied once at the end of Init instead.
            _isLoading = true;

            Requests = new XPCollection<Request>(Uow);
            // подгрузка настроек

            m_edtFindString.Text = PageData.RowFilter;

            ApplicationLogger.Debug(String.Format("_requests count: {0}", Requests.Count));
            // This hook runs before ShowRequests so that a subclass can set the filter or sorting
            // of Requests before _GetRequestsToShow reads it.
            ApplyRequestsFilterAndSorting();
            ShowRequests();

            // The filter is applied after ShowRequests has given the list its rows, using the
            // filter string that the search handler saved in PageData.
            m_requestBlankList.SetFilter(PageData.Filter);

            // From here on, search box edits filter the list again.
            _isLoading = false;
        }

        /// <summary>
        /// The empty default leaves Requests unfiltered and unsorted.
        /// </summary>
        protected virtual void ApplyRequestsFilterAndSorting()
        {
            
        }

        /// <summary>
        /// Every update type causes a full reload, and the reload keeps the search text and row
        /// positions held in PageData.
        /// </summary>
        public override void ProcessDataUpdates(UpdateType type)
        {
            Init(PageData);
        }

        /// <summary>
        /// Количество кнопок в нижней линейке.
        /// </summary>
        protected virtual Int32 CustomButtonsCount
        {
            // The default of zero goes with AddCustomButtons, whose default adds nothing.
            get { return 0; }
        }

        protected virtual void AddCustomButtons()
        {

        }

        /// <summary>
        /// Доп.фильтрация запросов
        /// </summary>
        /// <param name="requests"></param>
        protected virtual void FilterRequests(ref List<Request> requests)
        {
        }

        /// <summary>
        /// Фильтрация ответов клиентов
        /// </summary>
        /// <param name="requests"></param>
        protected void DefaultFilterRequests(ref List<Request> requests)
        {
            // For each request, a response is removed when no User is found under the key
            // ResponderGuid + "_" + ServerGuid and the responder guid is neither empty nor the
            // all-zero string. It is also removed when a User is found whose participant Guid is
            // non-empty and differs from ParticipantGuid.
            for (int i = 0; i < requests.Count; i++)
            {
                for (int j = 0; j < requests[i].Responses.Count; j++)
                {
                    var userResponder = MainForm.Global.DataAccess.LoadObject<User>(Uow,requests[i].Responses[j].ResponderGuid + "_" + requests[i].ServerGuid);
                    if ((userResponder == null && !String.IsNullOrEmpty(requests[i].Responses[j].ResponderGuid) && requests[i].Responses[j].ResponderGuid != "00000000-0000-0000-0000-000000000000") ||
                        (userResponder != null && userResponder.Participant.Guid != "" && ParticipantGuid != userResponder.Participant.Guid))
                    {
                        // Removing at index j shifts later responses down by one, so j-- makes the
                        // loop's j++ look at the same index again. For responses [A, B] with A
                        // removed at j=0, j becomes -1 and then 0, so B is still checked.
                        requests[i].Responses.Remove(requests[i].Responses[j]);
                        j--;
                    }
                }
                // A request left with no responses is removed from the list only when its
                // RequestStatus is "CNCL"; requests with any other status stay even when empty.
                if (requests[i].Responses == null || requests[i].Responses.Count == 0)
                {
                    if (requests[i].RequestStatus == "CNCL")
                    {
                        requests.Remove(requests[i]);
                        // The same index step-back as for responses, so the request after a
                        // removed one is not skipped.
                        i--;
                    }
                }
            }
            // Only the requests that survive the filtering get AdjustState(true).
            foreach (Request request in requests)
            {
                request.AdjustState(true);
            }
        }

        /// <summary>
        /// Вывести запросы.
        /// </summary>
        protected void ShowRequests()
        {
            // The stopwatch covers only _GetRequestsToShow, so the logged time leaves out
            // FilterRequests and loading the list.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            List<Request> requests = _GetRequestsToShow(Requests);
            stopwatch.Stop();

            // In the message, {0} is the selected count, {3} the total in Requests, {1} a line
            // break and {2} the elapsed milliseconds.
            ApplicationLogger.Info(String.Format(
                "Запросов для отображения: {0} из {3}{1}Отобрано за {2} мс.",
                requests.Count, Environment.NewLine, stopwatch.ElapsedMilliseconds, Requests.Count));

            //доп.фильтрация
            FilterRequests(ref requests);

            // Subclass filtering through the ref parameter happens before this line, so a list
            // that FilterRequests replaces or shortens is the one that gets shown.
            m_requestBlankList.Init(requests);

            // Row positions are restored after Init of the list; the double-click handler saves
            // them in PageData before leaving the page.
            m_requestBlankList.FocusedRowHandle = PageData.FocusedRowHandle;
            m_requestBlankList.FirstVisibleRowHandle = PageData.FirstVisibleRowHandle;

            // The bottom buttons are refreshed after every reload of the list.
            UpdateBottomButtons();
        }

        /// <summary>
        /// The base version throws, so any page that reaches Init without overriding this fails
        /// inside ShowRequests.
        /// </summary>
        protected virtual List<Request> _GetRequestsToShow(XPCollection<Request> requests)
        {
            throw new NotImplementedException(CommonResources.ErrorMethodNotRealized);
        }

        /// <summary>
        /// Создать элемент управления для запроса
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        protected virtual Control CreateRequestControl(Request request)
        {
            // Builds a 256×130 tile whose Tag is the request. It throws when MainForm.GetServer
            // finds no server, so one request without a server stops the caller.
            var btnRequest = new XtraGlassButton();
            btnRequest.Cursor = Cursors.Hand;
            btnRequest.Font = EditorHelpers.DefaultBoldFont;
            btnRequest.ImageAlign = ContentAlignment.TopLeft;
            btnRequest.Size = new Size(256, 130);
            btnRequest.TabIndex = 0;
            var server = MainForm.GetServer(request);
            if (server == null)
            {
                throw new Exception("Не найден сервер для запроса " + request.Name);
            }
            var image = server.ServerImage;
            if (image != null)
            {
                btnRequest.Flag = image;
            }
            btnRequest.AllowHtmlString = true;

            request.CustomServerName = "ФАС";
            // In the request format, {4} is a literal label, {6} the period start date, {2} the
            // end-date HTML, {3} the state and status text and {5} the last responder text. The
            // other format has no dates.
            if (request.IsRequest)
                btnRequest.Text = String.Format("<b>{0}</b>\r\n{4}: <b>{1}</b>\r\nСрок {6} {2} \r\n{3}{5}", request.Name, request.ServerName, request.EndDateHtmlDescription, request.GetStateAndStatusName("регулятором"), "Регулятор", _GetLastResponderString(request), request.PeriodStartDate.ToShortDateString());
            else 
                btnRequest.Text = String.Format("<b>{0}</b>\r\n{3}: <b>{1}</b>\r\n{2}{4}", request.Name, request.ServerName, request.GetStateAndStatusName("регулятором"), "Регулятор", _GetLastResponderString(request));
            
            // The click handler reads the request back from Tag.
            btnRequest.Tag = request;
            btnRequest.ImageAlignToText = ImageAlignToText.LeftCenter;
            btnRequest.ImageAlign = ContentAlignment.MiddleLeft;
            btnRequest.Click += m_btnRequest_Click;
            // StatePersistent picks the base color and icon, and every base color passes through
            // _GetRequestControlColor, so a "CNCL" request is gray whatever its state. "SGND" sets
            // a color but no icon, and unknown states get the default color with no icon.
            switch (request.StatePersistent)
            {
                case "DWNL":
                case "CMPL":
                case "FFIL":
                    btnRequest.BackColor = _GetRequestControlColor(request, PageHelper.DefaultButtonBackColor);
                    if (request.IsRequest)
                    {
                        // Reaching the server date counts as expired because the test uses <=.
                        // With EndDate and server date on the same instant the burn icon is shown,
                        // one tick later it is the star.
                        if (request.EndDate <= MainForm.GetServerDate(request))
                            btnRequest.Image = Resources.symbol_burn_20_75;
                        else
                            btnRequest.Image = Resources.symbol_star_20_75;
                    }
                    else
                        btnRequest.Image = Resources.symbol_star_20_75;
                    break;
                case "SGND":
                    btnRequest.BackColor = _GetRequestControlColor(request, Color.Orange);
                    break;
                case "SENT":
                    btnRequest.BackColor = _GetRequestControlColor(request, PageHelper.DefaultButtonBackColor);
                    btnRequest.Image = Resources.symbol_ok_20_75;
                    break;
                case "WSGN":
                    btnRequest.BackColor = _GetRequestControlColor(request, Color.OrangeRed);
                    btnRequest.Image = Resources.symbol_exclamation_20_75;
                    break;
                case "RECV":
                case "PROC":
                case "PRDN":
                    btnRequest.BackColor = _GetRequestControlColor(request, PageHelper.DefaultButtonBackColor);
                    btnRequest.Image = Resources.symbol_ok_20_75;
                    break;
                case "APPR":
                    btnRequest.BackColor = _GetRequestControlColor(request, Color.Green);
                    btnRequest.Image = Resources.symbol_ok_20_75;
                    break;
                case "ERRS":
                case "RJCT":
                    btnRequest.BackColor = _GetRequestControlColor(request, Color.DarkRed);
                    btnRequest.Image = Resources.symbol_forbidden_20_75;
                    break;
                default:
                    btnRequest.BackColor = _GetRequestControlColor(request, PageHelper.DefaultButtonBackColor);
                    break;
            }
            return btnRequest;
        }

        /// <summary>
        /// Only RequestStatus decides the override; every other status keeps the color chosen by
        /// state.
        /// </summary>
        private Color _GetRequestControlColor(Request request, Color impliedColor)
        {
            if (request.RequestStatus == "CNCL")
            {
                return Color.Gray;
            }
            return impliedColor;
        }

        /// <summary>
        /// Щелчок по ячейке с запросом.
        /// </summary>
        protected virtual void OnRequestClick(Request request)
        {
            // The base version throws, so both tile clicks and list double-clicks need an
            // override. Only the double-click path catches the exception.
            throw new Exception(CommonResources.ErrorMethodNotRealized);
        }

        /// <summary>
        /// Щелчок по кнопке с запросом.
        /// </summary>
        private void m_btnRequest_Click(object sender, EventArgs e)
        {
            // Senders that are not controls, or whose Tag is not a Request, are ignored without
            // logging.
            if (sender is Control)
            {
                Request request = (sender as Control).Tag as Request;

                if (request != null)
                {
                    // The open action is recorded through SaveUserAction before the subclass
                    // handles the click, so it is saved even if OnRequestClick throws.
                    MainForm.Global.ServerManager.InfoUserManager.SaveUserAction(MainForm.GetServer(request), "RQST", "OPND", request.Guid);
                    OnRequestClick(request);
                }
            }
        }

        /// <summary>
        /// Обновить левую кнопку.
        /// </summary>
        protected override void UpdateBottomLeftButton()
        {
            // On this page the left button is always disabled.
            m_btnLeft.Enabled = false;
        }

        /// <summary>
        /// Обновить правую кнопку.
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            // On this page the right button is always disabled.
            m_btnRight.Enabled = false;
        }

        /// <summary>
        /// Щелчок по центральной кнопке.
        /// </summary>
        protected override void OnCenterButtonClick()
        {
            // The center button returns to the main menu page.
            MainForm.Global.NavigateTo(MainMenuPage.NavItem, false);
        }

        /// <summary>
        /// Щелчок по левой кнопке.
        /// </summary>
        protected override void OnLeftButtonClick()
        {
            MainForm.Global.NavigateBack();
        }

        /// <summary>
        /// Щелчок по правой кнопке.
        /// </summary>
        protected override void OnRightButtonClick()
        {
            MainForm.Global.NavigateForward();
        }

        /// <summary>
        /// Создать кнопку, показывающую количество запросов, срок которых истек.
        /// </summary>
        protected virtual Control _CreateExpiredRequestsNotificationButton(EventHandler handler, Int32 expiredRequestsCount)
        {
            // A 256×64 gray tile whose count is wrapped in an HTML color tag and whose click
            // handler comes from the caller.
            var btnExpiredRequestsNotification = new XtraGlassButton();
            btnExpiredRequestsNotification.Cursor = Cursors.Hand;
            btnExpiredRequestsNotification.Font = EditorHelpers.DefaultBoldFont;
            btnExpiredRequestsNotification.ImageAlign = ContentAlignment.MiddleLeft;
            btnExpiredRequestsNotification.Size = new Size(256, 64);
            btnExpiredRequestsNotification.TabIndex = 0;
            btnExpiredRequestsNotification.AllowHtmlString = true;
            btnExpiredRequestsNotification.Text = String.Format("<b>В архиве <color=255, 0, 0>{0}</color> запросов</b>\r\nс истекшим сроком\r\n\r\nНажмите, чтобы перейти в архив", expiredRequestsCount);
            btnExpiredRequestsNotification.ImageAlignToText = ImageAlignToText.LeftCenter;
            btnExpiredRequestsNotification.ImageAlign = ContentAlignment.MiddleLeft;
            btnExpiredRequestsNotification.Click += handler;
            btnExpiredRequestsNotification.BackColor = Color.Gray;
            return btnExpiredRequestsNotification;
        }

        /// <summary>
        /// Щелчок по кнопке с количеством запросов с истекшим сроком. 
        /// </summary>
        private void m_btnExpiredRequestsNotification_Click(object sender, EventArgs e)
        {
            // Any control sender opens the archive list page with RequestArchiveListPageData(0).
            if (sender is Control)
            {
                MainForm.Global.NavigateTo(RequestArchiveListPage.NavItem, true, new RequestArchiveListPageData(0));
            }
        }

        /// <summary>
        /// Получить количество запросов, срок отправки которых истек.
        /// </summary>
        protected int _GetExpiredRequestsCount()
        {
            // Собираем серверы и их дату
            var serverDates = new Dictionary<string, DateTime>();
            // Reads every request once to find the distinct server keys. A null ServerGuid is
            // replaced by the all-zero string so that it matches the isnull default in the filter,
            // and GetServer is called once per key.
            var allRequests = new XPCollection<Request>(Uow);
            foreach (Request request in allRequests)
            {
                var serverGuid = request.ServerGuid ?? "00000000-0000-0000-0000-000000000000";
                if (!serverDates.ContainsKey(serverGuid))
                {
                    serverDates.Add(serverGuid, MainForm.GetServer(serverGuid).SysDate);
                }
            }
            // Формируем фильтр для серверов и их дат
            var dataFilter = "";
            var parameters = new List<Object>();
            foreach (var item in serverDates)
            {
                if (dataFilter != "")
                {
                    dataFilter += " or ";
                }
                dataFilter += "((isnull([<Request>ServerGuid], '00000000-0000-0000-0000-000000000000') = ?) and (" +
                    "([<Request>PeriodEndDate] < ?) or " +
                    "([<Request>EndDate] < ?) or " +
                    "([<Request>PeriodStartDate] > ? and ([<Request>PeriodStartDate] <> [<Request>SendDate]))" +
                                       ") )";
                parameters.Add(item.Key);
                parameters.Add(item.Value.Date);
                parameters.Add(item.Value.Date);
                parameters.Add(item.Value.Date);
            }

            // RequestKind defaults to 'RQST' and ReceiverStatus to 'ACTI'. A request matches if
            // its status is "CNCL" (null counts as such) or if any per-server date clause holds.
            // With no requests, dataFilter is empty and only the status test remains, with no
            // parameters.
            string filter = "isnull([<Request>RequestKind],'RQST')='RQST' and isnull([<Request>ReceiverStatus],'ACTI')='ACTI' and " +
                            " (isnull([<Request>RequestStatus],'CNCL')='CNCL'" + (dataFilter != "" ? " or (" + dataFilter + ")" : "") + ")";
            // Parameters bind by position, so their order must follow the ? marks in the built
            // string.
            allRequests.Filter = CriteriaOperator.Parse(filter, parameters.ToArray());
            
            // The count is taken after PageHelper.FilterCustomRequests has run with an empty
            // string.
            return PageHelper.FilterCustomRequests(allRequests, "").Count;
        }

        /// <summary>
        /// Unlike _GetExpiredRequestsCount, the dates here are compared with each request's own
        /// [ServTime] field, ReceiverStatus is not tested, and only requests linked to the
        /// participant through RequestParticipantLink are counted.
        /// </summary>
        protected Int32 _GetExpiredChildRequestsCount(String participantGuid)
        {
            using (XPCollection<Request> allRequest = new XPCollection<Request>(Uow))
            {
                List<String> guids = new List<String>();
                // Collects the RequestGuid of every link for the participant; the Guid InOperator
                // below limits requests to these.
                using (XPCollection<RequestParticipantLink> links = new XPCollection<RequestParticipantLink>(Uow, new BinaryOperator("ParticipantGuid", participantGuid), new SortProperty[0]))
                {
                    foreach (RequestParticipantLink link in links)
                    {
                        guids.Add(link.RequestGuid);
                    }
                }

                CriteriaOperator requestToStateFilter = CriteriaOperator.Parse(String.Empty
                    + "isnull([<Request>RequestKind],'RQST')='RQST' and ("
                    + "isnull([<Request>RequestStatus],'CNCL')='CNCL' or "
                    + "([<Request>PeriodEndDate] < [<Request>ServTime]) or "
                    + "([<Request>EndDate] < [<Request>ServTime]) or ([<Request>PeriodStartDate] > [<Request>ServTime] and ([<Request>PeriodStartDate] <> [<Request>SendDate])))");
                allRequest.Filter = new GroupOperator(GroupOperatorType.And, new CriteriaOperator[]
                {
                    requestToStateFilter,
                    new InOperator("Guid", guids)
                });

                List<Request> list = PageHelper.FilterCustomRequests(allRequest, "");

                // DefaultFilterRequests can drop "CNCL" requests that have no responses left, so
                // this count can be lower than the number of matching rows.
                DefaultFilterRequests(ref list);

                return list.Count;
            }
        }

        /// <summary>
        /// Returns an empty string when the user setting is off, when there is no last response, or
        /// when a server is needed and not found.
        /// </summary>
        private String _GetLastResponderString(Request request)
        {
            if (!AppSettings.Global.UserView.ShowResponsesFromAll)
            {
                return String.Empty;
            }

            var response = request.LastResponse;

            if (response == null)
            {
                return String.Empty;
            }

            string responseName;
            // A responder guid equal to Guid.Empty in "D" format is shown with the server's
            // UserDescription instead of ResponderName.
            if (response.ResponderGuid == Guid.Empty.ToString("D"))
            {
                var server = MainForm.GetServer(request);
                if (server == null)
                {
                    return String.Empty;
                }
                responseName = server.UserDescription;
            }
            else
            {
                responseName = response.ResponderName;
            }

            // The leading line break puts the responder on its own line, right after the last line
            // of the tile text.
            return "\r\nОтветил: " + responseName;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// During Init this handler does nothing. Otherwise it stores the text in PageData, which
        /// turns it into the Filter string, applies that filter to the list and logs the time
        /// taken.
        /// </summary>
        private void m_edtFindString_TextChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {

                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();

                PageData.SetFilter(m_edtFindString.Text);
                m_requestBlankList.SetFilter(PageData.Filter);

                stopwatch.Stop();
                ApplicationLogger.Info(String.Format(
                    "Применение фильтра \"{1}\" над запросами: {0} мс.",
                    stopwatch.ElapsedMilliseconds, m_edtFindString.Text));
            }
        }

        /// <summary>
        /// An empty focused guid does nothing. Row positions are saved first, so ShowRequests can
        /// restore them when the page is shown again.
        /// </summary>
        private void m_requestBlankList_FocusedRowDoubleClick(Object sender, EventArgs e)
        {
            //открываем на просмотр
            var guid = m_requestBlankList.FocusedObjectGuid;

            if (!Utils.IsEmpty(guid))
            {
                PageData.FocusedRowHandle = m_requestBlankList.FocusedRowHandle;
                PageData.FirstVisibleRowHandle = m_requestBlankList.FirstVisibleRowHandle;
                try
                {
                    // The request is looked up in Requests by guid. Errors from the lookup or from
                    // OnRequestClick, including the base version's exception, are logged and shown
                    // to the user instead of being thrown on.
                    var request = Requests.Lookup(guid);

                    this.OnRequestClick(request);
                }
                catch (Exception ex)
                {
                    ApplicationLogger.Error(Errors.FormatError(ex));
                    MsgBox.ShowErrorBox(MainForm.Global, ex);
                }
            }

        }

        private void m_btnRequestExport_Click(object sender, EventArgs e)
        {
            // The menu opens at the bottom-left corner of the button, using the button's height as
            // the y offset.
            m_mnuRequest.Show(sender.To<Control>(), 0, sender.To<Control>().Height);
        }

        #region Context menu for requests export into Excel

        /// <summary>
        /// Rebuilds the export menu from scratch; OnLoad calls it only when ShowExportMenu is true.
        /// </summary>
        public override void UpdateMenus()
        {
            _SetupContextMenus();
        }

        private void _SetupContextMenus()
        {
            // Clearing first keeps a rebuild from adding each server's entries again.
            m_mnuRequest.Items.Clear();

            // Меню по серверам.
            _AddContextMenuForServers();
        }

        private void _AddContextMenuForServers()
        {
            // Each connected server gets an item that starts with no request list.
            // _AddContextMenuForActiveRequests replaces that when the server has active requests.
            foreach (var server in MainForm.Global.ServerManager.GetConnectedServers())
            {
                var item = new ToolStripMenuItem(server.ServerName ?? "", Resources.invoice_down_16);
                item.Tag = new MainMenuRequestCommandData(server, null);
                _AddContextMenuForActiveRequests(item);
                // The period report entry's Tag is the server itself, because
                // _OnMenuRequestsForPeriodCommand reads it as RemoteServerBase.
                item.DropDownItems.Add("Отчет по запросам за выбранный период", Resources.file_xls_16, _OnMenuRequestsForPeriodCommand).Tag =
                                                                                                                                             (item.Tag as MainMenuRequestCommandData).Server;
                m_mnuRequest.Items.Add(item);
            }
        }

        /// <summary>
        /// Добавить пункт в контекстном меню со списком активных запросов.
        /// </summary>
        private void _AddContextMenuForActiveRequests(ToolStripMenuItem item)
        {
            try
            {

                // An item whose Tag is not MainMenuRequestCommandData is left as it is.
                var itemData = item.Tag as MainMenuRequestCommandData;

                if (itemData != null)
                {
                    var server = itemData.Server;
                    using (var unitOfWork = MainForm.Global.DataAccess.CreateUnitOfWork())
                    {
                        var requests = PageHelper.GetRequests(unitOfWork, true, server.ServerId);

                        // Непосредственно добавляем информацию в пункт меню
                        if (requests.Count > 0)
                        {
                            // Five active requests turn "Name" into "Name (5)". An item with no
                            // requests gets no count and no export entry.
                            item.Text += String.Format(" ({0})", requests.Count);
                            item.Tag = new MainMenuRequestCommandData(server, requests);
                            // Добавление доп.пунктов меню для запросов
                            _AddRequestsContextItems(item);
                            m_mnuRequest.Items.Add(item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged, so a server whose requests fail to load keeps an
                // item with no count and no export entry.
                ApplicationLogger.Error(Errors.FormatError(e));
            }
        }

        /// <summary>
        /// Builds one item for each connected server that has requests in the period, each loaded
        /// in its own unit of work.
        /// </summary>
        private void _AddContextMenuForAllRequests(DateTime startPeriodDate, DateTime endPeriodDate)
        {
            foreach (var server in MainForm.Global.ServerManager.GetConnectedServers())
            {
                // Работаем в отдельной транзакции
                using (var unitOfWork = MainForm.Global.DataAccess.CreateUnitOfWork())
                {
                    var requests = PageHelper.GetRequestsForPeriod(unitOfWork, true, startPeriodDate, endPeriodDate, server.ServerId);

                    // Непосредственно добавляем информацию в пункт меню
                    if (requests.Count > 0)
                    {
                        var item = new ToolStripMenuItem(server.ServerName ?? "", Resources.invoice_down_16);
                        item.Tag = new MainMenuRequestCommandData(server, requests);
                        // Добавление доп.пунктов меню для запросов
                        _AddRequestsContextItems(item);
                        m_mnuRequest.Items.Add(item);
                    }
                }
            }
        }

        private void _AddRequestsContextItems(ToolStripMenuItem item)
        {
            // The entry copies the parent's Tag, so _OnMenuRequestsCommand gets both the server
            // and its request list.
            item.DropDownItems.Add("Выгрузить активные запросы в Excel",
                                   Resources.file_xls_16, _OnMenuRequestsCommand).Tag = item.Tag;
        }

        private void _OnMenuRequestsCommand(object sender, EventArgs args)
        {
            // Senders that are not tool strip items are ignored. A wrong Tag throws before the try
            // block, so that exception is not caught here.
            var item = sender as ToolStripItem;
            if (item == null)
            {
                return;
            }

            var commandData = item.Tag as MainMenuRequestCommandData;
            if (commandData == null)
            {
                throw new Exception("Неверный формат данных");
            }

            try
            {
                using (var saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Filter = Resources.PageHelper_SaveAndOpenFile_Книга_Microsoft_Office_Excel_Все_файлы;
                    saveFileDialog.FilterIndex = 1;
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.CheckPathExists = true;
                    // With OverwritePrompt off, the dialog asks no confirmation when an existing
                    // file is chosen.
                    saveFileDialog.OverwritePrompt = false;

                    // Export runs only after OK; cancelling the dialog does nothing.
                    if (saveFileDialog.ShowDialog(ParentForm) == DialogResult.OK)
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        // Выгружаем данные
                        OfficeHelpers.ExportRequestsData(
                            saveFileDialog.FileName, commandData);

                        MsgBox.ShowInfoBox(ParentForm, "Данные успешно экспортированы в файл \"" + saveFileDialog.FileName + "\"");
                    }
                }
            }
            catch (Exception exc)
            {
                // Export errors are logged and shown to the user instead of being thrown on.
                ApplicationLogger.Error(Errors.FormatError(exc));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при экспорте данных.", exc);
            }
        }

        private void _OnMenuRequestsForPeriodCommand(object sender, EventArgs args)
        {
            var mitem = sender as ToolStripItem;
            if (mitem != null)
            {
                // A Tag that is not RemoteServerBase makes the `as` cast pass null to the form.
                var form = new FilterRequestsReportForm(mitem.Tag as RemoteServerBase);
                form.ShowDialog(this);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// The export item's visibility and the menu build both follow ShowExportMenu, so a page
        /// that hides the item never queries servers for the menu.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Меню для выгрузки данных
            m_lciExportMenu.Visibility = ShowExportMenu ? LayoutVisibility.Always : LayoutVisibility.Never;
            if (ShowExportMenu)
            {
                UpdateMenus();
            }
        }
    }
}
