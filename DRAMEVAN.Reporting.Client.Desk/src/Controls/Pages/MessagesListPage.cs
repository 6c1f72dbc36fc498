/*
 * Holds two list pages. MessagesListPage opens a messages unit of work in Init and binds a Message
 * collection over it to the MessagesPanel. On a panel click, the right button or navigation with a
 * Message as page data, it downloads the body if needed and then navigates to MessagePage with the
 * message id and server. ChildrenRequestArchiveListPage limits Requests to one participant's
 * request guids and to cancelled or out-of-date requests, sorted by period end. It drops cancelled
 * requests without responses and opens a clicked request in ChildrenRequestForFillPage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using PELMEDOR.Tools.Client.CoreForms;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;

using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Messages;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal class MessagesListPage : BasePageControl
    {
        #region Member variables and constants

        internal static NavigationItem NavItem = new NavigationItem("MessagesListPage", "Переписка", "Отправка и получение сообщений.", DRAMEVAN.Reporting.Client.Desk.Properties.Resources.mail_up_64);

        private XPCollection<Message> _messages;
        /// <summary>
        /// Owned by this page; _LoadMessageBody and the list-changed handler commit through it.
        /// </summary>
        private UnitOfWork _messagesUoW;

        private System.ComponentModel.IContainer components = null;
        private MessagesPanel m_messagesPanel;

        #endregion

        #region Constructors and destructor

        public MessagesListPage() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Base class redefinition

        internal override NavigationItem ThisNavItem {
            get { return NavItem; }
        }
        #endregion

        internal override void Init(object pageData) {
            base.Init(pageData);


            // The unit of work must exist before the collection, and the collection before
            // _FillMessagesList hands it to the panel.
            _messagesUoW = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork(); ;
            _messages = new XPCollection<Message>(_messagesUoW);

            _FillMessagesList();

            UpdateBottomRightButton();
        }

        #region Event handlers

        /// <summary>
        /// Other page data is ignored, and a message whose server cannot be resolved is skipped
        /// without a message.
        /// </summary>
        public override void AfterPageNavigationProcecessed() {
            Message message = PageData as Message;
            if (message != null) {
                RemoteServerBase server = DRAMEVAN.Reporting.Client.Desk.Forms.MainForm.GetServer(message);
                if (server == null) {
                    return;
                }
                _DownloadMessage(server, message.Guid);
            }
        }

        #endregion


        private void m_messagesPanel_MessageClick(object sender, MessageClickEventArgs e) {
            // The panel's selected server takes precedence; otherwise the server is looked up by
            // ServerId, and an exception is thrown when neither gives one.
            var server = m_messagesPanel.CurrentSelectedServer ?? MainForm.GetServer(e.MessageData.ServerId);
            if (server == null) throw new Exception("Нет выбранного сервера");
            _DownloadMessage(server, e.MessageData.MessageId);
        }

        private void _DownloadMessage( RemoteServerBase server, string messageId) {
            // An empty id or the Guid.Empty string skips loading and downloading, but navigation
            // to MessagePage still happens with that id.
            if ((messageId != string.Empty) && (messageId != Guid.Empty.ToString())) {
                var message = MainForm.Global.DataAccess.LoadObject<Message>(_messagesUoW, messageId);
                if (message == null) throw new Exception("Сообщение не найдено");
                if (!_LoadMessageBody(message))
                    return;
            }

            MainForm.Global.NavigateTo(MessagePage.NavItem, true, new MessagePageData(messageId,server));
        }

        protected override void OnRightButtonClick()
        {
            // Unlike _DownloadMessage, navigation happens only when IsEmpty reports the id as
            // non-empty. The server falls back to a lookup from the loaded message.
            var messageId = m_messagesPanel.FocusedObjectGuid; 
            Message message = null;

            if ((messageId != string.Empty) && (messageId != Guid.Empty.ToString()))
            {
                message = MainForm.Global.DataAccess.LoadObject<Message>(_messagesUoW, messageId);
                if (message == null) throw new Exception("Сообщение не найдено");
                if (!_LoadMessageBody(message))
                    return;
            }

            var server = m_messagesPanel.CurrentSelectedServer ?? MainForm.GetServer(message);
            if (!messageId.IsEmpty())
                MainForm.Global.NavigateTo(MessagePage.NavItem, true, new MessagePageData(messageId, server));
        }

        private bool _LoadMessageBody(Message message) {
            // A DWNL action is recorded on every call, before it is known whether a download is
            // needed.
            MainForm.Global.ServerManager.InfoUserManager.SaveUserAction(MainForm.GetServer(message), "MESG","DWNL",message.Guid);
            // Only a body with null Content is downloaded. Any open transaction is committed
            // whatever the form returned, and DWLD is recorded only when it returned true.
            if (message.Body.Content == null) {
                var res = DownloadMessageFileForm.Execute(ParentForm, message.Body);
                if (_messagesUoW.InTransaction) _messagesUoW.CommitTransaction();
                if (res)
                    MainForm.Global.ServerManager.InfoUserManager.SaveUserAction(MainForm.GetServer(message), "MESG", "DWLD", message.Guid);
                return res;
            }
            return true;
        }

        private void m_messagesPanel_MessageListChanged(object sender, EventArgs e) {
            // Pending changes are committed before the panel is re-initialised with the same
            // collection.
            _messagesUoW.CommitChanges();
            _FillMessagesList();
        }

        #region Helper methods

        private void _FillMessagesList() {
            m_messagesPanel.Init(_messages);
        }

        /// <summary>
        /// Empty body, so the calls from Init and ServerChanged leave the bottom right button
        /// unchanged.
        /// </summary>
        protected override void UpdateBottomRightButton() {
        }

        private void m_messagesPanel_ServerChanged(object sender, ServerMessageChangedEventArgs e) {
            UpdateBottomRightButton();
        }
        #endregion

        private void InitializeComponent() {
            this.m_messagesPanel = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.MessagesPanel();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            this.SuspendLayout();
            // m_panelContent
            this.m_panelContent.Controls.Add(this.m_messagesPanel);
            // m_messagesPanel
            this.m_messagesPanel.Location = new System.Drawing.Point(0, 0);
            this.m_messagesPanel.Name = "m_messagesPanel";
            this.m_messagesPanel.Size = new System.Drawing.Size(904, 436);
            this.m_messagesPanel.TabIndex = 0;
            this.m_messagesPanel.ServerChanged += new DRAMEVAN.Reporting.Client.Desk.Controls.Content.MessagesPanel.ServerChangeEventHandler(this.m_messagesPanel_ServerChanged);
            this.m_messagesPanel.MessageClick += new DRAMEVAN.Reporting.Client.Desk.Controls.Content.MessagesPanel.MessageClickEventHandler(this.m_messagesPanel_MessageClick);
            this.m_messagesPanel.MessageListChanged += new DRAMEVAN.Reporting.Client.Desk.Controls.Content.MessagesPanel.MessageListChangedEventHandlet(this.m_messagesPanel_MessageListChanged);
            // MessagesListPage
            this.Name = "MessagesListPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }



    /// <summary>
    /// Страница со списком запросов архива дочерней организации
    /// </summary>
    internal class ChildrenRequestArchiveListPage : DRAMEVAN.Reporting.Client.Desk.Controls.Pages.BaseRequestListPage
    {
        /// <summary>
        /// Страница
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem("ChildrenRequestArchiveListPage", "Архив запросов дочерней организации", "Выберите, пожалуйста, мониторинг для просмотра подробной информации.", DRAMEVAN.Reporting.Client.Desk.Properties.Resources.invoice_down_64);

        private System.ComponentModel.IContainer components = null;

        internal RequestArchiveListPageData PageData { get { return base.PageData as RequestArchiveListPageData; } }

        #region Base class redefinition

        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        #endregion

        #region Constructors and destructor
        public ChildrenRequestArchiveListPage() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Base class redefinition

        internal override void Init(object pageData) {

            // Read before base.Init is called. The direct cast throws for page data of another
            // type, and null page data fails on the property access before the later check.
            ParticipantGuid = ((RequestArchiveListPageData)pageData).ParticipantGuid;

            base.Init(pageData);

            if (PageData == null)
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
        }

        protected override void FilterRequests(ref List<Request> requests) {
            DefaultFilterRequests(ref requests);
        }

        protected override void ApplyRequestsFilterAndSorting()
        {
            // Gathers the request guids linked to this participant; the link collection is
            // disposed once they are copied.
            List<string> guidlist = new List<string>();
            using (var rpLinks = new XPCollection<RequestParticipantLink>(Uow, new BinaryOperator("ParticipantGuid", ParticipantGuid, BinaryOperatorType.Equal)))
            {
                foreach (RequestParticipantLink q in rpLinks) {
                    guidlist.Add(q.RequestGuid);
                }
            }

            var inOperator = new InOperator("Guid", guidlist);
            // Keeps requests of kind RQST, where a null kind counts as RQST. Each must also be
            // cancelled (a null status counts as CNCL), past its period end or end date, or before
            // its period start, each date compared with ServTime. Example: kind RQST, a status
            // other than CNCL and PeriodEndDate before ServTime passes.
            var q2 = CriteriaOperator.Parse("isnull([<Request>RequestKind],'RQST')='RQST' and  (isnull([<Request>RequestStatus],'CNCL')='CNCL' or ([<Request>PeriodEndDate] < [<Request>ServTime]) or ([<Request>EndDate] < [<Request>ServTime]) or ([<Request>PeriodStartDate] > [<Request>ServTime]))");
            //фильтр : запросы, которые отменены или закрыты по сроку или завершены по дате
            Requests.Filter = new GroupOperator(GroupOperatorType.And, q2, inOperator);
            Requests.Sorting.Add(new SortProperty("<Request>PeriodEndDate", SortingDirection.Ascending));
        }

        protected override void OnRequestClick(Request request)
        {
            // The participant guid travels with the request guid so the fill page opens the
            // request for the same participant.
            MainForm.Global.NavigateTo(ChildrenRequestForFillPage.NavItem, true, new RequestPageData(request.Guid, ParticipantGuid));
        }

        protected override List<Request> _GetRequestsToShow(XPCollection<Request> requests) {
            // Keeps a request that has a response or is not cancelled, whose server is active, and
            // that is REGU or for which CheckIfPeriodicRequestShouldBeShowed returns false.
            // Example: a cancelled REGU request with two responses is kept; a cancelled one with
            // none is dropped.
            List<Request> result = requests
               .Where(request => (request.Responses != null && (request.Responses.Count != 0)) || (request.RequestStatus != RequestStatus.CNCL.ToString()))
               .Where(request => MainForm.GetServer(request).IsActive && ((request.Periodicity == Periodicity.REGU.ToString()) || !PageHelper.CheckIfPeriodicRequestShouldBeShowed(request)))
               .ToList();
            return result;
        }
        #endregion

        private void InitializeComponent() {
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            this.SuspendLayout();
            // RequestArchiveListPage
            this.Name = "RequestArchiveListPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

}
