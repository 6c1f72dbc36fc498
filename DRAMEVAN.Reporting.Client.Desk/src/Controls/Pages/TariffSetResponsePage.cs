/*
 * Shows a tariff-set request and the response to it on one page. ShowResponse copies the request's
 * name, description, regulator, sector with year and server, plus the response comments, into the
 * editors, then calls UpdateStates to fill the two state fields. OnLoad passes every editor except
 * the comments box to EditorHelpers.EnableEditControl with false. SaveResponseParameters writes
 * the comments text back to the response. The _request and _response fields are dereferenced here
 * without null checks.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    #region Using Directives

    using System;
    using DRAMEVAN.Reporting.Client.Proxy;
    using DRAMEVAN.Reporting.Client.Desk.Forms;
    using DRAMEVAN.Tools.Client.Helpers;
    using DRAMEVAN.Tools.Common.Helpers;
    using DRAMEVAN.Reporting.Client.Desk.Properties;

    #endregion

    /// <summary>
    /// Контрол страницы для работы с ответом на одиночный запрос.
    /// </summary>
    internal partial class TariffSetResponsePage : BaseSingleResponsePage
    {
        #region Static Members                      ***************************

        /// <summary>
        /// Ссылка на элемент навигации.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem("TariffSetResponsePage",
            "Шаблон", "Создайте, пожалуйста, новый шаблон или выберите ранее отправленный для отправки изменений.",
            Resources.invoice_up_64);

        #endregion

        #region Properties                          ***********************

        /// <summary>
        /// Возвращает ссылку на соответствующий страницей элемент навигации.
        /// </summary>
        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        /// <summary>
        /// Always false for this page.
        /// </summary>
        internal override bool IsRequest
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Override Members              *****************************

        /// <summary>
        /// Выводит информацию о запросе и ответе на него.
        /// </summary>
        protected override void ShowResponse()
        {
            this.m_edtRequestName.Text = _request.Name;
            this.m_edtRequestDescription.Text = _request.Description;
            this.m_edtRegulator.Text = _request.Regulator;
            // Joins the sector name and display year with a comma, e.g. a sector name "X" and year
            // 2009 give "X, 2009".
            this.m_edtSector.Text = _request.SectorName + ", " + _request.DisplayYear;
            // When the server resolved for the request is the main server, a fixed caption is
            // shown instead of the request's own ServerName.
            if(MainForm.GetServer(_request).IsMainServer)
            {
                // ФАС
                this.m_edtServer.Text = "ФАС";                
            }
            else
            {
                // Региональный (муниципальный) сервер
                this.m_edtServer.Text = _request.ServerName;
            }
            this.m_edtComments.Text = _response.Comments;

            // The state fields are filled last, after all the descriptive fields.
            this.UpdateStates();
        }

        protected override void UpdateStates()
        {
            this.m_edtRequestState.Text = _request.GetStateName("Регулятором".ToLower());
            // With a persisted state date, the state name and the StateDate value go on two lines,
            // the date as dd.MM.yyyy HH:mm, e.g. "12.12.2008 18:30". Without it, only the name is
            // shown.
            if (!Utils.IsEmpty(_response.StateDatePersistent))
            {
                this.m_edtResponseState.Text = string.Format(
                    "{0}\r\n{1:dd.MM.yyyy HH:mm}",
                    _response.GetStateName("Регулятором".ToLower()),
                    _response.StateDate);
            }
            else
                this.m_edtResponseState.Text = _response.GetStateName("Регулятором".ToLower());

            // The request's state comment becomes a tooltip on the response state editor. An empty
            // comment does not reassign SuperTip, so an earlier tooltip stays in place.
            if (!Utils.IsEmpty(_request.StateComment))
                m_edtResponseState.SuperTip = _CreateSuperTip(
                    "Состояние шаблона",
                    _request.StateComment,
                    Resources.comments_32);
        }

        /// <summary>
        /// Сохраняет изменения протокола.
        /// </summary>
        protected override void SaveResponseParameters()
        {
            // Both sides are trimmed of trailing whitespace, so added trailing spaces alone never
            // count as a change. The property is assigned only when the trimmed text differs.
            if (_response.Comments != this.m_edtComments.Text.TrimEnd())
                _response.Comments = this.m_edtComments.Text.TrimEnd();
        }

        private void _textEdit_Enter(object sender, System.EventArgs e)
        {
            // The Enter event of every editor except the server field is wired here. The focused
            // editor is passed on to the base handler.
            this.OnTextEditEnter(sender);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runtime-only changes: these captions get line breaks that the designer's single-line
            // texts do not have.
            if (!this.DesignMode)
            {
                this.m_lciComments.Text = "Комментарии\r\nк заявлению:";
                this.m_lciResponseState.Text = "Состояние\r\nзаявления:";
                EditorHelpers.EnableEditControl(false,
                                                this.m_edtRequestName,
                                                this.m_edtRequestDescription,
                                                this.m_edtRegulator,
                                                this.m_edtSector,
                                                this.m_edtRequestState,
                                                this.m_edtResponseState,
                                                this.m_edtServer);
            }
        }                
        #endregion

        #region System                      ***********************************

        /// <summary>
        /// Конструктор класса <see cref="TariffSetResponsePage"/>.
        /// </summary>
        public TariffSetResponsePage()
        {
            InitializeComponent();
        }
        #endregion
    }
}
