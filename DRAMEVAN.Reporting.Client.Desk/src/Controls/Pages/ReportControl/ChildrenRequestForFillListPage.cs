/*
 * Shows the requests linked to one participant that are currently open for filling, in a desktop
 * list page built on the BaseRequestListPage hooks. Init stores the participant guid first, and
 * the filter, the expired-request count and every navigation target rely on it.
 * ApplyRequestsFilterAndSorting narrows Requests to the participant's active, in-period requests.
 * _GetRequestsToShow then keeps only those whose server is active. When expired requests exist, an
 * extra button links to the participant's archive. The CustomButtonsCount getter fills
 * _expiredRequestsCount, which AddCustomButtons reads afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using System.Drawing;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.ReportControl
{
    internal class ChildrenRequestForFillListPage : BaseRequestListPage
    {
        /// <summary>
        /// Written only by the CustomButtonsCount getter and read by AddCustomButtons, so that
        /// getter has to run first or the button shows a stale count.
        /// </summary>
        int _expiredRequestsCount;

        private System.ComponentModel.IContainer components;

        internal static readonly NavigationItem NavItem 
            = new NavigationItem("ChildrenRequestForFillListPage", "Запросы контролируемой организации", "Выберите, пожалуйста, мониторинг для просмотра подробной информации.", Resources.invoice_down_64);

        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        public ChildrenRequestForFillListPage()
        {
            InitializeComponent();
        }

        internal override void Init(object pageData)
        {
            // Assigned before base.Init so that anything the base initialization triggers already
            // sees this page's participant.
            ParticipantGuid = ((RequestListPageData)pageData).ParticipantGuid;
            base.Init(pageData);
        }

        protected override List<Request> _GetRequestsToShow(XPCollection<Request> requests)
        {
            var res = new List<Request>();
            // Keeps a request only when MainForm.GetServer reports its server as IsActive.
            foreach (var request in requests)
            {
                try
                {
                    if (MainForm.GetServer(request).IsActive)
                    {
                        res.Add(request);
                    }
                }
                catch (Exception)
                {
                    // A failed server lookup silently drops the request, unless its Responses
                    // collection is already loaded, in which case the exception propagates to the
                    // caller.
                    if (request.Responses != null && request.Responses.IsLoaded)
                        throw;
                }
            }
            return res;
        }

        protected override void ApplyRequestsFilterAndSorting()
        {
            List<string> toShowReqs = new List<string>();
            // Collects the guids of every request linked to the participant, then disposes the
            // link collection once the guids are copied into the list.
            using (var reqLinks = new XPCollection<RequestParticipantLink>(Uow, new BinaryOperator("ParticipantGuid", ParticipantGuid, BinaryOperatorType.Equal)))
            {
                toShowReqs.AddRange(reqLinks.Select(link => link.RequestGuid));
            }

            var finalFilter1 = new InOperator("Guid", toShowReqs);
            // Null kind and status count as RQST and ACTI, so rows with unset values still pass;
            // ServTime must lie between PeriodStartDate and PeriodEndDate and not after EndDate,
            // so a request whose period has started but whose EndDate is before ServTime is
            // excluded.
            var finalFilter2 = CriteriaOperator.Parse("isnull([<Request>RequestKind],'RQST')='RQST' and isnull([<Request>RequestStatus],'ACTI')='ACTI' and [<Request>PeriodEndDate] >= [<Request>ServTime] and [<Request>EndDate] >= [<Request>ServTime] and [<Request>PeriodStartDate] <= [<Request>ServTime]");
            Requests.Filter = new GroupOperator(GroupOperatorType.And, finalFilter2, finalFilter1);
            // Ascending period end puts the requests whose period closes soonest at the top.
            Requests.Sorting.Add(new SortProperty("<Request>PeriodEndDate", DevExpress.Xpo.DB.SortingDirection.Ascending));
        }

        protected override void OnRequestClick(Request request)
        {
            // Passes the participant guid along with the request guid, so the detail page stays
            // scoped to the same participant.
            MainForm.Global.NavigateTo(ChildrenRequestForFillPage.NavItem, true, new RequestPageData(request.Guid, ParticipantGuid));
        }

        protected override int CustomButtonsCount
        {
            get
            {
                _expiredRequestsCount = _GetExpiredChildRequestsCount(ParticipantGuid);
                // For example, 3 expired requests returns 1 (one button), and 0 returns 0 (no
                // button).
                return _expiredRequestsCount > 0 ? 1 : 0;
            }
        }

        protected override void AddCustomButtons()
        {
            _CreateExpiredRequestsNotificationButton(
                 new EventHandler(m_btnExpiredRequestsNotification_Click), _expiredRequestsCount);
        }

        void m_btnExpiredRequestsNotification_Click(object sender, EventArgs e)
        {
            // Navigates only when the click came from a control.
            if (sender is Control)
            {
                // Opens the archive list scoped to the same participant.
                MainForm.Global.NavigateTo(
                    ChildrenRequestArchiveListPage.NavItem, 
                    true
                    , new RequestArchiveListPageData(0, true, ParticipantGuid));
            }
        }

        protected override Control _CreateExpiredRequestsNotificationButton(EventHandler handler, int expiredRequestsCount)
        {
            var res = new XtraGlassButton();
            res.Cursor = Cursors.Hand;
            res.Font = EditorHelpers.DefaultBoldFont;
            res.ImageAlign = ContentAlignment.MiddleLeft;
            res.Size = new Size(256, 64);
            res.TabIndex = 0;
            res.AllowHtmlString = true;
            // AllowHtmlString makes the tags render, so the count appears in red inside bold text.
            res.Text = string.Format("<b>В архиве <color=255, 0, 0>{0}</color> запросов</b>\r\nс истекшим сроком\r\n\r\nНажмите, чтобы перейти в архив", expiredRequestsCount);
            res.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            res.ImageAlign = ContentAlignment.MiddleLeft;
            res.BackColor = Color.Gray;
            res.Click += handler;
            return res;
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so this null check keeps Dispose from
            // failing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.CustomizationFormText = "Строка поиска:";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(896, 33);
            this.layoutControlItem1.Text = "Найти:";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(40, 16);
            this.layoutControlItem1.TextToControlDistance = 8;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.CustomizationFormText = "Строка поиска:";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem1";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem2.Size = new System.Drawing.Size(896, 33);
            this.layoutControlItem2.Text = "Найти:";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(40, 16);
            this.layoutControlItem2.TextToControlDistance = 8;
            // 
            // ChildrenRequestForFillListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ChildrenRequestForFillListPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
    }
}
