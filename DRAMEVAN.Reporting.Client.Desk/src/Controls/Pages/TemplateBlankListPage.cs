/*
 * Shows the template blanks from the page's unit of work, newest Year first, narrowed by the
 * search box, and opens the detail page for the focused row. Init must run before the page is
 * used: it checks the page data, binds the list and restores the saved filter text, focused row
 * and scroll position. Before it navigates away, the page writes the list position back into
 * PageData, so a later Init can restore it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using DRAMEVAN.Tools.Common.Resources;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.XPO;

using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Document;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.DataSource;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal partial class TemplateBlankListPage: BasePageControl
    {
        internal static NavigationItem NavItem = new NavigationItem(
            "TemplateBlankListPage",
            "Библиотека шаблонов",
            "Выберите, пожалуйста, шаблон для просмотра подробной информации.",
            Properties.Resources.library_64
        );

        public TemplateBlankListPage()
        {
            InitializeComponent();
        }

        internal override NavigationItem ThisNavItem
        {
            get { return TemplateBlankListPage.NavItem; }
        }

        /// <summary>
        /// Null whenever the data given to Init is not a TemplateBlankListPageData, because of the
        /// "as" cast.
        /// </summary>
        internal TemplateBlankListPageData PageData
        {
            get { return base.PageData as TemplateBlankListPageData; }
        }

        internal override Color RightBottomButtonBackColor
        {
            get { return Color.Green; }
        }

        internal override void Init(object pageData)
        {
            // Первое, данные.
            // Контроль типа данных. Интерфейс общий.
            base.Init(pageData);
            // Turns a page-data object of the wrong type into an error here, instead of a null
            // reference later.
            if (PageData == null)
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
            XPCollection<TemplateBlank> XPCItems = new XPCollection<TemplateBlank>(Uow);
            if (XPCItems == null)
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
            XPCItems.Sorting = new SortingCollection(
                new SortProperty("<TemplateBlank>Year", SortingDirection.Descending)
            );

            m_list.Init(XPCItems);
            // The list is bound first, so if this text change fires TextChanged, the filter goes
            // to a list that already has data. The row handles are set after it, so they refer to
            // the filtered rows.
            m_edtFindString.Text = PageData.RowFilter;
            m_list.FocusedRowHandle = PageData.FocusedRowHandle;
            m_list.FirstVisibleRowHandle = PageData.FirstVisibleRowHandle;
            UpdateBottomButtons();
        }

        private void _textEdit_Enter(object sender, EventArgs e)
        {
            if (sender is DevExpress.XtraEditors.TextEdit)
                ((DevExpress.XtraEditors.TextEdit)sender).DeselectAll();
        }

        protected override void UpdateBottomLeftButton()
        {
            m_btnLeft.Enabled = false;
        }

        /// <summary>
        /// Lets the detail page open only while the focused row has a non-empty guid.
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            m_btnRight.Enabled =
                !Utils.IsEmpty(
                    m_list.FocusedObjectGuid
                );
        }

        protected override void OnRightButtonClick()
        {
            string guid = m_list.FocusedObjectGuid;
            if (!Utils.IsEmpty(guid))
            {
                // Saves the list position so that returning to this page can restore it in Init.
                PageData.FocusedRowHandle = m_list.FocusedRowHandle;
                PageData.FirstVisibleRowHandle = m_list.FirstVisibleRowHandle;
                MainForm.Global.NavigateTo(TemplateBlankPage.NavItem, true, new TemplateBlankPageData(guid));
            }
        }

        private void m_edtFindString_TextChanged(object sender, EventArgs e)
        {
            PageData.SetFilter(m_edtFindString.Text);
            m_list.SetFilter(PageData.Filter);
        }

        private void m_list_FocusedRowChanged(object sender, EventArgs e)
        {
            UpdateBottomRightButton();
        }

        /// <summary>
        /// A double-click follows the same path as the right button, including the empty-guid
        /// check.
        /// </summary>
        private void m_list_FocusedRowDoubleClick(object sender, EventArgs e)
        {
            OnRightButtonClick();
        }
    }
}
