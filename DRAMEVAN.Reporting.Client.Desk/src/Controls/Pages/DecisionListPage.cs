/*
 * Shows a list of Decision records loaded through the page's unit of work, sorted newest first,
 * with a search box that filters the list. Init checks the page data, fills the list, then
 * restores the saved filter text, focused row and scroll position from that data. Edits to the
 * search text go into the page data first, and the list then applies the filter derived there. The
 * right button, or a double-click on a row, saves the focus and scroll position into the page data
 * and opens the decision's detail page in place of this one.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Common.Helpers;
using System.Drawing;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal partial class DecisionListPage : BasePageControl
    {
        internal static NavigationItem NavItem =
            new NavigationItem(
                "DecisionListPage",
                "Принятые решения",
                "Выберите, пожалуйста, принятое решение для просмотра подробной информации.",
                Resources.stamp_paper_ok_64);

        public DecisionListPage()
        {
            InitializeComponent();
        }

        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        internal DecisionListPageData PageData
        {
            get { return base.PageData as DecisionListPageData; }
        }

        internal override Color RightBottomButtonBackColor
        {
            get { return Color.Green; }
        }

        internal override void Init(object pageData)
        {
            base.Init(pageData);

            // base.PageData is cast with "as", so data of any other type gives null here and is
            // rejected.
            if (PageData == null)
                throw new System.ArgumentException("Данные для страницы имеют неизвестный формат.");

            var decisions = new DevExpress.Xpo.XPCollection<Decision>(Uow);
            if (decisions == null)
                throw new System.ArgumentException("Данные для страницы имеют неизвестный формат.");

            // Orders by DesDate descending, with ties broken by DesYear descending.
            decisions.Sorting = new DevExpress.Xpo.SortingCollection(
                new DevExpress.Xpo.SortProperty(
                    "<Decision>DesDate",
                        DevExpress.Xpo.DB.SortingDirection.Descending),
                new DevExpress.Xpo.SortProperty(
                    "<Decision>DesYear",
                        DevExpress.Xpo.DB.SortingDirection.Descending)
                        );

            m_list.Init(decisions);

            // The list must already be initialised here, because a changed text raises
            // TextChanged, which pushes the filter into the list.
            m_edtFindString.Text = PageData.RowFilter;
            m_list.FocusedRowHandle = PageData.FocusedRowHandle;
            m_list.FirstVisibleRowHandle = PageData.FirstVisibleRowHandle;

            UpdateBottomButtons();
        }

        #region - обработчики событий -
        private void _textEdit_Enter(object sender, System.EventArgs e)
        {
            if (sender is TextEdit)
                ((TextEdit)sender).DeselectAll();
        }
        #endregion // - обработчики событий -

        #region - нижние кнопки -
        protected override void UpdateBottomLeftButton()
        {
            // This page offers no backward action, so the left button stays disabled.
            m_btnLeft.Enabled = false;
        }

        protected override void UpdateBottomRightButton()
        {
            // Enabled only while the focused row carries a non-empty GUID.
            m_btnRight.Enabled = !Utils.IsEmpty(m_list.FocusedObjectGuid);
        }

        protected override void OnRightButtonClick()
        {
            var selectedDecisionGuid = m_list.FocusedObjectGuid;            
            if (false == Utils.IsEmpty(selectedDecisionGuid))
            {
                // Stored before leaving so that Init can restore the focus and scroll position
                // when this page data is passed in again.
                PageData.FocusedRowHandle = m_list.FocusedRowHandle;
                PageData.FirstVisibleRowHandle = m_list.FirstVisibleRowHandle;
                MainForm.Global.NavigateTo(
                    DecisionPage.NavItem, 
                    replaceCurrent: true,
                    data: new DecisionPageData(selectedDecisionGuid));
            }
        }
        #endregion // - нижние кнопки -

        private void m_edtFindString_TextChanged(object sender, System.EventArgs e)
        {
            // PageData derives Filter from the raw text, and the list receives that derived value
            // rather than the text itself.
            PageData.SetFilter(m_edtFindString.Text);
            m_list.SetFilter(PageData.Filter);
        }

        private void m_list_FocusedRowChanged(object sender, System.EventArgs e)
        {
            UpdateBottomRightButton();
        }

        private void m_list_FocusedRowDoubleClick(object sender, System.EventArgs e)
        {
            // A double-click acts exactly like the right button, including its empty-GUID check.
            OnRightButtonClick();
        }
    }
}
