/*
 * Shows one request on a read-only header page and sends the user on from its right-hand button.
 * ShowRequest copies fields of the base class's _request into the five editors, and attaches a
 * state tooltip only when the state comment is not empty. OnLoad disables every editor, outside
 * design mode only. The right button opens a response page when a single response is expected, and
 * otherwise a send page.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraLayout.Utils;

using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal partial class RequestForFillPage : BaseRequestForFillPage
    {
        #region Instance members

        internal static NavigationItem NavItem = new NavigationItem("RequestForFillPage", "Мониторинг",
          "Выберите, пожалуйста, шаблон для заполнения или дополнительные материалы для просмотра.",
            Resources.invoice_down_64);

        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        internal override bool IsRequest
        {
            get { return true; }
        }

        protected override void ShowRequest()
        {
            m_edtName.Text = _request.Name;
            m_edtDescription.Text = _request.Description;
            m_edtEndDate.Text = _request.EndDateDescription;
            m_edtServer.Text = _request.ServerName;
            m_edtState.Text = _request.GetStateName("Регулятором".ToLower());

            if (!Utils.IsEmpty(_request.StateComment))
            {
                m_edtState.SuperTip = _CreateSuperTip("Состояние мониторинга",
                _request.StateComment, Resources.comments_32);
            }
        }

        /// <summary>
        /// The name, state, end-date and description editors route their Enter event here; the
        /// server editor does not.
        /// </summary>
        private void _textEdit_Enter(object sender, EventArgs e)
        {
            OnTextEditEnter(sender);
        }

        protected override void OnRightButtonClick()
        {
            if (_request.SingleResponseExpected)
            {
                // Uses the first response's Guid when the request already has responses, and
                // string.Empty when the list is empty.
                MainForm.Global.NavigateTo(ResponsePage.NavItem, true,
                  new ResponsePageData(_request.Guid, _request.Responses.Count > 0 ? _request.Responses[0].Guid : string.Empty));
            }
            else
            {
                MainForm.Global.NavigateTo(RequestForSendPage.NavItem, true,
                  new RequestPageData(_request.Guid));
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in design mode, so the designer shows the editors enabled and leaves the
            // server caption alone.
            if (!DesignMode)
            {
                EditorHelpers.EnableEditControl(false, m_edtName, m_edtDescription, m_edtEndDate,
                   m_edtState, m_edtServer);

                _ViewCustomizations();
            }
        }

        private void _ViewCustomizations()
        {
            // Repeats, at runtime, the caption the designer already gives this item.
            m_lciServer.Text = "Регулятор";
        }

        #endregion

        #region Initialization

        public RequestForFillPage()
        {
            InitializeComponent();
        }
        #endregion

    }
}//end of namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
