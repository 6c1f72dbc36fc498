/*
 * Lists the requests linked to one participant that can still be filled today, and offers a button
 * to that participant's archive when it has expired requests. Init reads the participant guid from
 * the page data. ApplyRequestsFilterAndSorting uses that guid to collect the linked request guids
 * and filter _requests down to them. Clicking a request opens the fill page for that request and
 * participant. The CustomButtonsCount getter queries and caches the expired count, which
 * AddCustomButtons reads afterwards, so the getter must run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.CommonData.Interface;
using DRAMEVAN.Reporting.Client.CommonData.Properties;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Interface;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal partial class ChildrenRequestForFillListPage : BaseRequestListPage
    {
        internal static NavigationItem NavItem = new NavigationItem("ChildrenRequestForFillListPage",
                                                                     "Запросы контролируемой организации",
                                                                     "Выберите, пожалуйста, мониторинг для просмотра подробной информации.",
                                                                     DRAMEVAN.Reporting.Client.CommonData.Properties.Resources.invoice_down_64);
        /// <summary>
        /// Set only by the CustomButtonsCount getter and read by AddCustomButtons; it stays zero
        /// until that getter has run.
        /// </summary>
        int _expiredRequestsCount;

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
            // Throws InvalidCastException unless pageData is a RequestListPageData. The guid is
            // stored before base.Init runs.
            _participantGuid = ((RequestListPageData)(pageData)).ParticipantGuid;
            base.Init(pageData);
        }

        protected override void ApplyRequestsFilterAndSorting()
        {
            // Guids of every request linked to this participant, gathered through
            // RequestParticipantLink rows in the current Uow.
            List<string> requestGuids = new List<string>();
            using (
                XPCollection<RequestParticipantLink> requestParticipants =
                    new XPCollection<RequestParticipantLink>(Uow,
                                                             new BinaryOperator("ParticipantGuid", _participantGuid,
                                                                                BinaryOperatorType.Equal)))
            {
                foreach (RequestParticipantLink requestParticipant in requestParticipants)
                {
                    requestGuids.Add(requestParticipant.RequestGuid);
                }
            }

            CriteriaOperator idInOp = new InOperator("Guid", requestGuids);

            // A null kind counts as 'RQST' and a null status as 'ACTI'. Today must fall inside the
            // period and must not be past EndDate. Example: with today the 10th, a period of the
            // 1st to the 31st and an EndDate of the 15th, the request is shown; an EndDate of the
            // 9th hides it.
            CriteriaOperator notFilledFilterOp = CriteriaOperator.Parse("isnull([<Request>RequestKind],'RQST')='RQST' and isnull([<Request>RequestStatus],'ACTI')='ACTI' and [<Request>PeriodEndDate] >= ? and [<Request>EndDate] >= ? and [<Request>PeriodStartDate] <= ?", DateTime.Today, DateTime.Today, DateTime.Today);

            // Both conditions must hold, so a request has to be fillable and also linked to this
            // participant.
            _requests.Filter = new GroupOperator(GroupOperatorType.And,
                new CriteriaOperator[]{                                                          
                                                          notFilledFilterOp,
                                                          idInOp

             });
            // Puts the request whose period ends soonest at the top.
            _requests.Sorting.Add(new SortProperty("<Request>PeriodEndDate", DevExpress.Xpo.DB.SortingDirection.Ascending));

        }

        internal override void OnRequestClick(Request request)
        {
            // Passes the participant guid along with the request guid, so the fill page keeps the
            // same organization context.
            DRAMEVAN.Reporting.Client.Desk.Forms.MainForm.Global.NavigateTo(ChildrenRequestForFillPage.NavItem,
                                                true, new RequestPageData(request.Guid, _participantGuid));
        }

        protected override int CustomButtonsCount
        {
            get
            {
                // Every read of this property runs the count query again and overwrites the cached
                // value.
                _expiredRequestsCount
                    = _GetExpiredChildRequestsCount(_participantGuid);
                if (_expiredRequestsCount > 0)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        protected override void AddCustomButtons()
        {
            _CreateExpiredRequestsNotificationButton(new EventHandler(_btnExpiredRequestsNotification_Click),
                _expiredRequestsCount);
        }

        private void _btnExpiredRequestsNotification_Click(object sender, EventArgs e)
        {
            // Navigates only when the event comes from a Control.
            if (sender is Control)
            {
                MainForm.Global.NavigateTo(ChildrenRequestArchiveListPage.NavItem, true,
                    new RequestArchiveListPageData(0, true, _participantGuid));
            }
        }

        protected override Control _CreateExpiredRequestsNotificationButton(EventHandler handler,
                                                                            int expiredRequestsCount)
        {
            var btn = new XtraGlassButton();
            btn.Cursor = Cursors.Hand;
            btn.Font = EditorHelpers.DefaultBoldFont;
            btn.ImageAlign = ContentAlignment.MiddleLeft;
            btn.Size = new Size(256, 64);
            btn.TabIndex = 0;
            btn.AllowHtmlString = true;
            // The markup works because AllowHtmlString is true; it shows the expired count in red.
            btn.Text =
                string.Format("<b>В архиве <color=255, 0, 0>{0}</color> запросов</b>\r\nс истекшим сроком\r\n\r\nНажмите, чтобы перейти в архив", expiredRequestsCount);
            btn.ImageAlignToText = ImageAlignToText.LeftCenter;
            btn.ImageAlign = ContentAlignment.MiddleLeft;
            btn.Click += handler;
            btn.BackColor = Color.Gray;
            return btn;
        }
    }
}
