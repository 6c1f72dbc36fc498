/*
 * Shows regulator requests that are active and whose send-to-end window covers their server's
 * current date. It keeps only requests whose server is active and connected and whose login
 * matches the request's user, and opens a clicked request on its own page.
 * ApplyRequestsFilterAndSorting builds the collection criteria, _GetRequestsToShow narrows the
 * loaded requests by server state, and CustomButtonsCount counts expired requests and stores the
 * count for AddCustomButtons.
 */
using System;

using System.Collections.Generic;




using DRAMEVAN.Tools.Common.Helpers.DateAndTime;


using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Common.Helpers.User;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	/// <summary>
	/// Страница списка файлов мониторингов.
	/// </summary>
	internal partial class RequestForFillListPage : BaseRequestListPage
	{
		private int _expiredRequestsCount;

		#region Свойства
		internal static NavigationItem NavItem = new NavigationItem("RequestForFillListPage", "Запросы регулятора", "Выберите, пожалуйста, мониторинг для просмотра подробной информации.", Resources.invoice_down_64);

		internal override NavigationItem ThisNavItem
		{
			get { return NavItem; }
		}

		/// <summary>
		/// Показывать ли в меню Работа команду Печать - в меню PrintingMenu
		/// </summary>
		protected override bool ShowExportMenu
		{
			get 
			{
				return true;
			}
		}
		#endregion

		#region Конструкторы
		public RequestForFillListPage()
		{
			InitializeComponent();
		}

		#endregion

		#region Методы

		protected override void ApplyRequestsFilterAndSorting()
		{
			
			// Each server date is fetched once per distinct server guid. A request with a null
			// guid is grouped under the same fallback string that isnull uses in the criteria, so
			// both sides match it the same way.
			Dictionary<string, DateTime> serverDates = new Dictionary<string, DateTime>();
			foreach(Request request in Requests)
			{
				string serverGuid = request.ServerGuid ?? "00000000-0000-0000-0000-000000000000";
				if(!serverDates.ContainsKey(serverGuid))
				{
					serverDates.Add(serverGuid, MainForm.GetServer(serverGuid).SysDate);
				}
			}
			string CommonPart = "";
			List<object> filterParameters = new List<object>();
			// Each server adds one clause and three parameters, in the order guid, date, date, to
			// match its three ? placeholders. For example, two servers give "(...) or (...)" with
			// six parameters. A request passes when EndDate is on or after the server's date and
			// SendDate is on or before it.
			foreach(KeyValuePair<string, DateTime> pair in serverDates)
			{
				if(CommonPart != "")
					CommonPart += " or ";
				CommonPart += "(" +
					"(isnull([<Request>ServerGuid], '00000000-0000-0000-0000-000000000000') = ?)" + " and " +
					"([<Request>EndDate] >= ?)" + " and " +
					"([<Request>SendDate] <= ?)" + ")";
				filterParameters.Add(pair.Key);
				filterParameters.Add(pair.Value.Date);
				filterParameters.Add(pair.Value.Date);
			}
			// With no requests, CommonPart stays empty and "1 = 0" makes the filter match nothing.
			string request_filter = "isnull([<Request>RequestKind],'RQST')='RQST' and " +
									"isnull([<Request>RequestStatus],'ACTI')='ACTI' and " +
									"isnull([<Request>ReceiverStatus],'ACTI')='ACTI' and " +
									"(" + (CommonPart != "" ? CommonPart : "1 = 0") +")"
			;
			Requests.Filter = CriteriaOperator.Parse(request_filter, filterParameters.ToArray());

			Requests.Sorting.Add(new DevExpress.Xpo.SortProperty("<Request>EndDate", DevExpress.Xpo.DB.SortingDirection.Ascending));

		}

		protected override List<Request> _GetRequestsToShow(XPCollection<Request> requests)
		{
			List<Request> requestsToShow = new List<Request>();
			foreach (Request request in requests)
			{
				try
				{
					// If GetServer throws, the request is silently left out, unless its Responses
					// are already loaded, in which case the exception is rethrown.
					RemoteServerBase server = MainForm.GetServer(request);
					if(server.IsActive && server.IsConnected == true && server.Login == request.UserLogin)
						requestsToShow.Add(request);
				}
				catch(Exception)
				{
					if(request.Responses != null && request.Responses.IsLoaded)
						throw;
				}
			}

			return requestsToShow;
		}
		#endregion
		#region Обработчики событий
		/// <summary>
		/// Вызывается при клике по запросу. Открывает запрос в новом окне.
		/// </summary>
		/// <param name="request">Запрос.</param>
		protected override void OnRequestClick(Request request)
		{
			MainForm.Global.NavigateTo(RequestForFillPage.NavItem, true, new RequestPageData(request.Guid));
		}
		#endregion

		protected override int CustomButtonsCount
		{
			get
			{
				// Reading this property recounts expired requests and stores the result, which
				// AddCustomButtons later passes to the notification button.
				_expiredRequestsCount = _GetExpiredRequestsCount();
				if (_expiredRequestsCount > 0)
					return 1;
				return 0;
			}
		}

		protected override void AddCustomButtons()
		{
			_CreateExpiredRequestsNotificationButton(_btnExpiredRequestsNotification_Click, _expiredRequestsCount);
		}

		private void _btnExpiredRequestsNotification_Click(object sender, EventArgs e)
		{
			// Only a sender that is a Control opens the archive list.
			if(sender is Control)
				MainForm.Global.NavigateTo(RequestArchiveListPage.NavItem, true, new RequestArchiveListPageData(0, true));
		}
	}
}
