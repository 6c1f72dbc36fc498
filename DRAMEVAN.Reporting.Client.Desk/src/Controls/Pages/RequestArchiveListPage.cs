/*
 * Shows requests whose dates fall outside their service date and lets the user open one.
 * ApplyRequestsFilterAndSorting sets the criteria and order on the Requests collection.
 * _GetRequestsToShow then drops cancelled requests that have no responses, and requests whose
 * server is not active, not connected or logged in as another user. A click opens
 * RequestForFillPage for the request's Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DevExpress.Xpo.DB;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    
    internal partial class RequestArchiveListPage : BaseRequestListPage
    {
        internal static NavigationItem NavItem = new NavigationItem
        (
            "RequestAtchiveListPage",
            "Отозванные запросы и запросы с истекшим сроком",
            "Выберите, пожалуйста, мониторинг для просмотра подробной информации.",
            Resources.library_64
        );

        internal override NavigationItem ThisNavItem => NavItem;

        public RequestArchiveListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Deliberately empty, so no list-level filtering happens here; selection comes from the
        /// criteria below and _GetRequestsToShow.
        /// </summary>
        protected override void FilterRequests(ref List<Request> requests)
        {
        }

        protected override void ApplyRequestsFilterAndSorting()
        {
            // isnull treats a missing kind or status as RQST or ACTI, so such rows pass. Example:
            // EndDate 1st and ServDate 5th passes; EndDate 10th and SendDate 3rd with ServDate 5th
            // fails both date tests.
            Requests.Filter = CriteriaOperator.Parse(@"isnull([<Request>RequestKind],'RQST')='RQST' and isnull([<Request>ReceiverStatus],'ACTI')='ACTI' and isnull([<Request>RequestStatus],'ACTI')='ACTI' and (([<Request>EndDate] < [<Request>ServDate]) or ([<Request>SendDate] > [<Request>ServDate]))");
            // Latest end date comes first.
            Requests.Sorting.Add(new SortProperty("<Request>EndDate", SortingDirection.Descending));
        }

        protected override void OnRequestClick(Request request)
        {
            // PageData is a cast that yields null unless the page was opened with
            // RequestArchiveListPageData.
            if(PageData.DownloadRequest)
            {
                this._NavigateForFill(request);
                return;
            }
            this._NavigateResponse(request);
        }

        internal void _NavigateResponse(Request request)
        {
            MainForm.Global.NavigateTo(RequestForFillPage.NavItem, true, new RequestPageData(request.Guid));
        }
        internal void _NavigateForFill(Request request)
        {
            MainForm.Global.NavigateTo(RequestForFillPage.NavItem, true, new RequestPageData(request.Guid));
        }
        
        protected override List<Request> _GetRequestsToShow(XPCollection<Request> requests)
        {
            // Example: a CNCL request with zero responses is dropped, while a CNCL request with
            // one response is kept.
            return requests
                .Where(request => (request.Responses != null && request.Responses.Count != 0 || request.RequestStatus != "CNCL")).Where(request =>
                {
                    // Looked up per request; the request is kept only if its server is active and
                    // connected, and its Login equals the request's UserLogin.
                    var server = MainForm.GetServer(request);
                    return server.IsActive && server.IsConnected && server.Login == request.UserLogin;
                })
                .ToList();
        }
    }
}
