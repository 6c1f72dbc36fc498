/*
 * Lists requests that have received at least one response, newest end date first, and shows only
 * those whose server is active, connected and logged in as the request's user. The base page calls
 * the overridden hooks to filter and sort, to pick the rows to show and to handle a click, which
 * opens the matching send page for that request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;

using PELMEDOR.Tools.Client.CoreForms;
using PELMEDOR.Tools.Client.DataSource;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;

using RequestListPageData = DRAMEVAN.Reporting.Client.Desk.Controls.Pages.RequestListPageData;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal class SentRequestListPage : BaseRequestListPage
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// One shared static item, which ThisNavItem returns for every instance of the page.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem(typeof(SentRequestListPage).Name,
            "Результат рассмотрения",
            "Выберите, пожалуйста, мониторинг для просмотра результата рассмотрения.",
            Resources.comparison_chart_help_64);

        internal override NavigationItem ThisNavItem { get { return SentRequestListPage.NavItem; } }

        public SentRequestListPage()
        {
            InitializeComponent();
        }

        protected override void ApplyRequestsFilterAndSorting()
        {
            // A null RequestKind counts as 'RQST', so requests with no kind set still pass;
            // requests with no responses are excluded.
            Requests.Filter = CriteriaOperator.Parse("isnull([<Request>RequestKind],'RQST')='RQST' and [<Request>Responses].Count > 0");
            Requests.Sorting.Add(new SortProperty("<Request>EndDate", SortingDirection.Descending));
        }

        protected override void OnRequestClick(Request request)
        {
            // IsRequest picks the target page; only the Guid is passed on, for that page to load
            // the request itself.
            MainForm.Global.NavigateTo(
                request.IsRequest ? RequestForSendPage.NavItem : TariffSetBlankForSendPage.NavItem,
                true, new RequestPageData(request.Guid));
        }

        /// <summary>
        /// Copies the sequence into a new list in its existing order, without re-sorting.
        /// </summary>
        private List<Request> _SortRequests(IEnumerable<Request> requests)
        {
            return new List<Request>(requests);
        }

        protected override List<Request> _GetRequestsToShow(XPCollection<Request> requests)
        {
            // Looks up each request's server once, then keeps only requests whose server is
            // active, connected and logged in with that request's UserLogin; the original order is
            // kept.
            return requests.Select(request => new
            {
                request = request,
                server = MainForm.GetServer(request)
            }).Where(b => b.server.IsActive && b.server.IsConnected && b.server.Login == b.request.UserLogin).Select(b => b.request).ToList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // SentRequestListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "SentRequestListPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
