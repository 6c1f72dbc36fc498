/*
 * Page listing requests that can be sent, built on BasePageControl. Init checks the page data,
 * builds a filtered and sorted request collection from the unit of work, then refreshes the bottom
 * buttons. The left button stays disabled, and both the right button and a row double-click lead
 * to the request list page.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal partial class TariffSetBlankListPage : BasePageControl
    {
        internal static NavigationItem NavItem = new NavigationItem(
            @"TariffSetBlankListPage",
            @"Доступные для отправки шаблоны",
            @"Выберите, пожалуйста, шаблон для просмотра подробной информации.",
            Resources.invoice_up_64);

        internal override NavigationItem ThisNavItem { get { return NavItem; } }

        internal TariffSetBlankListPageData PageData { get { return base.PageData as TariffSetBlankListPageData; } }

        internal override System.Drawing.Color RightBottomButtonBackColor { get { return System.Drawing.Color.Green; } }

        public TariffSetBlankListPage()
        {
            InitializeComponent();
        }

        internal override void Init(object pageData)
        {
            base.Init(pageData);
            // base.Init must run first because PageData casts base.PageData; the cast yields null
            // for any other data type, which is rejected here.
            if (PageData == null) throw new ArgumentException(@"Данные для страницы имеют неизвестный формат.");
            XPCollection<Request> col = new XPCollection<Request>(Uow);
            if (col == null) throw new ArgumentException(@"Данные для страницы имеют неизвестный формат.");

            // isnull supplies defaults for empty columns: a null RequestKind counts as 'RQST' and
            // is excluded, while null RequestStatus or ReceiverStatus count as 'ACTI' and pass.
            // Only 'TSET' requests match.
            col.Filter = CriteriaOperator.Parse("isnull([<Request>RequestKind],'RQST')='TSET' and isnull([<Request>RequestStatus],'ACTI')='ACTI' and isnull([<Request>ReceiverStatus],'ACTI')='ACTI'");
            // Newest year first; rows within the same year are ordered by name A to Z.
            col.Sorting = new DevExpress.Xpo.SortingCollection(new SortProperty("<Request>Year", DevExpress.Xpo.DB.SortingDirection.Descending), new SortProperty("<Request>Name", DevExpress.Xpo.DB.SortingDirection.Ascending));
            UpdateBottomButtons();
        }

        public override void ProcessDataUpdates(UpdateType type)
        {
        }

        private void _textEdit_Enter(object sender, EventArgs e)
        {
            // Clears any selection in a text editor as it gets focus; other senders are ignored.
            if (sender is TextEdit)
                ((TextEdit)sender).DeselectAll();
        }

        protected override void UpdateBottomLeftButton()
        {
            m_btnLeft.Enabled = false;
        }

        protected override void UpdateBottomRightButton()
        {
        }

        protected override void OnRightButtonClick()
        {
            // Navigation passes new RequestListPageData built with 0.
            Forms.MainForm.Global.NavigateTo(RequestForFillListPage.NavItem, true,
                new RequestListPageData(
                           0));
        }

        private void m_edtFindString_TextChanged(object sender, EventArgs e)
        {
        }

        private void m_list_FocusedRowChanged(object sender, EventArgs e)
        {
            UpdateBottomRightButton();
        }

        private void m_list_FocusedRowDoubleClick(object sender, EventArgs e)
        {
            // Double-clicking a row does the same as pressing the right button.
            OnRightButtonClick();
        }
    }
}
