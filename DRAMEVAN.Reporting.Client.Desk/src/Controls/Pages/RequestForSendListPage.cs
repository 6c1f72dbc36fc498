/*
 * Lists monitoring requests that can currently be answered and sends the user to the fill page for
 * the one clicked. The base page's request collection is narrowed by a criteria filter and sorted
 * by EndDate ascending. _GetRequestsToShow then keeps only requests whose server is active,
 * connected and logged in as the request's user. When expired requests exist, one extra button is
 * added that opens the archive list.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;

#endregion

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	internal class RequestForSendListPage : BaseRequestListPage
	{
		#region Variables

		internal static NavigationItem NavItem = new NavigationItem(
			"RequestForSendListPage",
			"Отправить отчет",
			"Выберите, пожалуйста, мониторинг для отправки ответа.",
			Resources.mail_up_64
		);

		private int _expiredRequestsCount;

		private System.ComponentModel.IContainer components;

		#endregion

		#region Constructors

		public RequestForSendListPage()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		internal override NavigationItem ThisNavItem
		{
			get
			{
				return NavItem;
			}
		}

		#endregion

		#region Methods

		protected override void ApplyRequestsFilterAndSorting()
		{
			// Missing kind or statuses count as RQST and ACTI. ServDate must lie between
			// PeriodStartDate and PeriodEndDate and not after EndDate: with ServDate on day 10, a
			// period of days 1 to 15 and EndDate on day 12 the request is kept, while an EndDate
			// on day 9 drops it.
			Requests.Filter = CriteriaOperator.Parse(
				"isnull([<Request>RequestKind],'RQST')='RQST' and " +
				"isnull([<Request>RequestStatus],'ACTI')='ACTI' and " +
				"isnull([<Request>ReceiverStatus],'ACTI')='ACTI' and " +
				"[<Request>PeriodEndDate] >= [<Request>ServDate] and " +
				"[<Request>EndDate] >= [<Request>ServDate] and " +
				"[<Request>PeriodStartDate] <= [<Request>ServDate]"
			);

			// Earliest deadline first.
			Requests.Sorting.Add(new SortProperty("<Request>EndDate", DevExpress.Xpo.DB.SortingDirection.Ascending));
		}

		protected override void OnRequestClick(Request request)
		{
			MainForm.Global.NavigateTo(RequestForFillPage.NavItem, true, new RequestPageData(request.Guid));
		}

		protected override int CustomButtonsCount
		{
			get
			{
				// The count is cached in the field because AddCustomButtons reads it rather than
				// querying again, so the button shows the count from the latest read of this
				// property.
				_expiredRequestsCount = _GetExpiredRequestsCount();

				if (_expiredRequestsCount > 0)
				{
					return 1;
				}

				return 0;
			}
		}

		protected override void AddCustomButtons()
		{
			_CreateExpiredRequestsNotificationButton(
				new EventHandler(_btnExpiredRequestsNotification_Click),
				_expiredRequestsCount
			);
		}

		private void _btnExpiredRequestsNotification_Click(object sender, EventArgs e)
		{
			if (sender is Control)
			{
				MainForm.Global.NavigateTo(
					RequestArchiveListPage.NavItem,
					true,
					new RequestArchiveListPageData(0)
				);
			}
		}

		protected override List<Request> _GetRequestsToShow(XPCollection<Request> requests)
		{
			// Pairs each request with its server so a request is kept only when that server is
			// active, connected and logged in under the request's UserLogin.
			return requests
				.Select(request => new { request = request, server = MainForm.GetServer(request) })
				.Where(b => b.server.IsActive && b.server.IsConnected && b.server.Login == b.request.UserLogin)
				.Select(b => b.request)
				.ToList();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(m_panelContent)).BeginInit();
			m_panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(m_panelButtons)).BeginInit();
			m_panelButtons.SuspendLayout();
			SuspendLayout();
			// 
			// RequestForSendListPage
			// 
			Name = "RequestForSendListPage";
			((System.ComponentModel.ISupportInitialize)(m_panelContent)).EndInit();
			m_panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(m_panelButtons)).EndInit();
			m_panelButtons.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
