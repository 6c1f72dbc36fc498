/*
 * Shows a filterable journal of history items read through the history-data unit of work. Init
 * builds an XPCollection over that unit of work and hands it to the history panel. It then fills
 * the type combo, picks a date range and applies the filter once, while a flag keeps the date and
 * combo change handlers idle. After loading, every date or combo edit re-applies the filter,
 * rewrites the panel caption with the visible count, and shows the empty label when that count is
 * zero. Double-clicking a row opens the page that matches the item's type.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Messages;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other
{
    /// <summary>
    /// Страница с историей уведомлений.
    /// </summary>
    internal partial class HistoryPage : BasePageControl
    {
        /// <summary>
        /// Идентификатор страницы уведомлений.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem("HistoryPage", "Журнал уведомлений", "Журнал уведомлений", Resources.key_ok_64);

        /// <summary>
        /// Навигационный обьект для данной страницы
        /// </summary>
        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        #region Ctor, init

        /// <summary>
        /// Создаёт новый обьект типа <see cref="HistoryPage"/>.
        /// </summary>
        public HistoryPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by Init, _SetDates and the history panel; it is created once per Init call.
        /// </summary>
        XPCollection<HistoryItem> _historyItems;
        /// <summary>
        /// True only while Init runs, so that setting the dates and the combo selection does not
        /// trigger _SetFilter early or repeatedly.
        /// </summary>
        bool _isLoadingNow;

        internal override void Init(object pageData)
        {
            base.Init(pageData);

            // The order below matters: _SetFilter reads the combo's selected item and both dates,
            // so those must be set first.
            _isLoadingNow = true;

            UnitOfWork uow = MainForm.Global.DataAccess.GetHistoryDataUnitOfWork();
            _historyItems = new XPCollection<HistoryItem>(uow);

            _FillHistoryList();
            _InitFilterComboValues();
            _SetDates();
            _SetFilter();

            _isLoadingNow = false;
        }

        /// <summary>
        /// Заполняет список элементов истории.
        /// </summary>
        private void _FillHistoryList()
        {
            m_historyPanel.Init(_historyItems);
        }

        private void _SetFilter()
        {
            long start = Utils.ToUtcTicks(m_dateStart.DateTime);
            // An empty end date (DateTime.MinValue) means no upper bound; otherwise 1439 minutes
            // are added, so an end date at midnight covers the whole day up to 23:59.
            long end = Utils.ToUtcTicks(m_dateEnd.DateTime == DateTime.MinValue ? DateTime.MaxValue : m_dateEnd.DateTime.AddMinutes(24 * 60 - 1));

            // The "Все" item is a ComboBoxKeyValuePair of a server type, not of string, so this
            // cast yields null for it. That null becomes a null type key (no type filter) and the
            // "Все записи" caption.
            ComboBoxKeyValuePair<string> selectedFilter = m_cmbFilter.Properties.Items[m_cmbFilter.SelectedIndex] as ComboBoxKeyValuePair<string>;
            m_historyPanel.SetFilter(start, end, selectedFilter == null ? null : selectedFilter.Key);
            // The caption reads the count after SetFilter, so it reflects the filtered rows.
            m_historyPanel.SetText(String.Format("{0} ({1})", selectedFilter == null ? "Все записи" : selectedFilter.Value, m_historyPanel.Count));

            m_noItemsLabel.Visible = m_historyPanel.Count == 0;
            
        }

        #endregion

        #region Bottom buttons

        /// <summary>
        /// On this page the left button is always enabled, while the center and right buttons are
        /// always disabled.
        /// </summary>
        protected override void UpdateBottomLeftButton()
        {
            m_btnLeft.Enabled = true;
        }

        protected override void UpdateBottomCenterButton()
        {
            m_btnCenter.Enabled = false;
        }

        protected override void UpdateBottomRightButton()
        {
            m_btnRight.Enabled = false;
        }

        #endregion

        private void m_dateStart_EditValueChanged(object sender, EventArgs e)
        {
            if (_isLoadingNow) return;
            _SetFilter();
        }

        private void m_dateEnd_EditValueChanged(object sender, EventArgs e)
        {
            if (_isLoadingNow) return;

            // Keeps the range ordered by pulling an end date that falls before the start up to the
            // start date.
            if (m_dateEnd.DateTime < m_dateStart.DateTime)
            {
                m_dateEnd.DateTime = m_dateStart.DateTime;
            }

            _SetFilter();
        }

        private void m_historyPanel_FocusedRowDoubleClick(object sender, EventArgs e)
        {
            HistoryItem hi = m_historyPanel.GetFocusedHistoryItem();
            if (hi == null) return;

            // Rows are opened only when the event comes from a control.
            if (!(sender is System.Windows.Forms.Control)) return;

            switch (hi.HistoryItemType)
            {
                // Received messages open only after the body is available locally, either already
                // stored or downloaded now. The server passed along is looked up from the item's
                // history group.
                case "MESG_GOT":
                {
                    if (_LoadMessageBody(hi))
                    {
                        MainForm.Global.NavigateTo(MessagePage.NavItem, true, 
                            new MessagePageData(hi.Guid, MainForm.GetServer(hi.HistoryGroup.ServerGuid)));
                    }
                    break;
                }
                case "RQST_GOT":
                {
                    MainForm.Global.NavigateTo(RequestForFillPage.NavItem, true, new RequestPageData(hi.Guid));
                    break;
                }
                // Any other type is treated as a response: the item's Guid is loaded as a
                // Response. Nothing opens if no such response exists.
                default:
                {
                    using (UnitOfWork uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                    {
                        Response resp = MainForm.Global.DataAccess.LoadObject<Response>(uow, hi.Guid);
                        if (resp != null)
                        {
                            // A request that expects a single response opens that response
                            // directly; otherwise the request's send page opens.
                            if (resp.Request.SingleResponseExpected)
                            {
                                MainForm.Global.NavigateTo(ResponsePage.NavItem, true, new ResponsePageData(resp.Request.Guid, resp.Guid));
                            }
                            else
                            {
                                MainForm.Global.NavigateTo(RequestForSendPage.NavItem, true, new RequestPageData(resp.Request.Guid));
                            }
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Загружает тело сообщения.
        /// </summary>
        /// <param name="hi">Элемент истории ассоциированный с сообщением.</param>
        /// <returns>Возвращает <c>true</c> если тело сообщения было получено или уже есть в локальной базе,
        /// в противном случаее возвращает <c>false</c>.</returns>
        private bool _LoadMessageBody(HistoryItem hi)
        {
            using (UnitOfWork uow = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork())
            {
                Message msg = MainForm.Global.DataAccess.LoadObject<Message>(uow, hi.Guid);
                // The download form runs only when the body content is null; its result decides
                // whether the message page opens.
                if (msg.Body.Content == null)
                {
                    bool result = DownloadMessageFileForm.Execute(ParentForm, msg.Body);

                    // Commits any transaction left open in this unit of work before it is disposed
                    // by the using block.
                    if (uow.InTransaction)
                    {
                        uow.CommitTransaction();
                    }
                    return result;
                }
            }
            // The body was already present, so the message page can open without a download.
            return true;
        }

        private void _InitFilterComboValues()
        {
            try
            {
                m_cmbFilter.Properties.BeginUpdate();
                m_cmbFilter.Properties.Items.Clear();

                // Selecting this item here gives the combo a valid SelectedIndex before _SetFilter
                // first reads it.
                ComboBoxKeyValuePair<DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer.RemoteServerBase> allItemsKeyValuePair = new ComboBoxKeyValuePair<DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer.RemoteServerBase>(null, "Все");
                m_cmbFilter.Properties.Items.Add(allItemsKeyValuePair);
                m_cmbFilter.SelectedItem = allItemsKeyValuePair;

                ComboBoxKeyValuePair<string> msgsKeyValuePair = new ComboBoxKeyValuePair<string>("MESG_GOT", "Сообщения");
                m_cmbFilter.Properties.Items.Add(msgsKeyValuePair);

                ComboBoxKeyValuePair<string> reqKeyValuePair = new ComboBoxKeyValuePair<string>("RQST_GOT", "Запросы");
                m_cmbFilter.Properties.Items.Add(reqKeyValuePair);

                ComboBoxKeyValuePair<string> respKeyValuePair = new ComboBoxKeyValuePair<string>("RESP_ACPT", "Ответы");
                m_cmbFilter.Properties.Items.Add(respKeyValuePair);               
            }
            finally
            {
                // Runs even if filling fails, so the combo's update lock is always released.
                m_cmbFilter.Properties.EndUpdate();
            }
        }


        private void m_cmbFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isLoadingNow) return;
            _SetFilter();
        }

        /// <summary>
        /// With existing items, the range runs from the earliest item's timestamp (converted from
        /// UTC ticks) to now. With no items, it defaults to the last year up to now.
        /// </summary>
        private void _SetDates()
        {
            if (_historyItems.Any())
            {
                // Sorts the whole collection by Timestamp and takes the first element to find the
                // oldest entry.
                HistoryItem hi = _historyItems.OrderBy(hitem => hitem.Timestamp).First();
                m_dateStart.DateTime = Utils.FromUtcTicks(hi.Timestamp);
                m_dateEnd.DateTime = DateTime.Now;
            }
            else
            {
                m_dateStart.DateTime = DateTime.Now.AddYears(-1);
                m_dateEnd.DateTime = DateTime.Now;
            }
        }


    }
}
