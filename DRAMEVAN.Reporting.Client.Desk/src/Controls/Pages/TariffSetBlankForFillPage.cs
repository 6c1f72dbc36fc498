using System;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    /// Страница выбора типовых отчетов для заполнения предприятием участником.
    /// </summary>
    internal partial class TariffSetBlankForFillPage : BaseRequestForFillPage
    {
        #region Статические поля

        /// <summary>
        /// Информация о странице типового отчета для заполнения предприятием участником.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem("TariffSetBlankForFillPage",
                                                                      "Шаблон",
                                                                      "Выберите, пожалуйста, шаблон для заполнения или дополнительные материалы для просмотра.",
                                                                      Resources.invoice_up_64);

        #endregion

        #region Переопределенные свойства

        /// <summary>
        /// Возвращает информацию о текущей странице от имени страницы.
        /// </summary>
        internal override NavigationItem ThisNavItem
        {
            // Returns the shared static item, so every instance of this page reports the same
            // navigation entry.
            get { return NavItem; }
        }

        /// <summary>
        /// Возвращает признак того, что это страница запроса, а не отчета.
        /// </summary>
        internal override Boolean IsRequest
        {
            // Returning false marks this page as a report page, not a request page.
            get { return false; }
        }

        #endregion

        #region Переопределенные методы

        /// <summary>
        /// Отобразить на странице запрос.
        /// </summary>
        protected override void ShowRequest()
        {
            //Название
            m_edtName.Text = _request.Name;
            //Описание
            m_edtDescription.Text = _request.Description;

            //Сфера деятельности
            m_edtSector.Text = _request.SectorName + ", " + _request.DisplayYear;

            //Регулятор
            if (MainForm.GetServer(_request).IsMainServer)
                m_edtServer.Text = "Центральный регулятор";
            else
                m_edtServer.Text = _request.ServerName;

            //Состояние запроса
            m_edtState.Text = _request.GetStateName("Регулятором".ToLower());
            // The tooltip is set only when a state comment exists, so an empty comment shows no
            // tip; a tip set earlier is not cleared here.
            if (!Utils.IsEmpty(_request.StateComment))
                m_edtState.SuperTip = _CreateSuperTip("Состояние шаблона", _request.StateComment, Resources.comments_32);

        }

        /// <summary>
        /// Обработка нажатия на кнопку перемещения вправо.
        /// </summary>
        protected override void OnRightButtonClick()
        {
            // Не для всех отчетов может быть определен Response для заполнения участников
            if (_request.SingleResponseExpected)
            {
                // When the request expects a single response, the response page opens on its first
                // existing response; with no responses yet, String.Empty is passed in place of a
                // response Guid.
                MainForm.Global.NavigateTo(TariffSetResponsePage.NavItem, true, new ResponsePageData(_request.Guid, _request.Responses.Count > 0 ? _request.Responses[0].Guid : String.Empty));
            }
            else
            {
                // Requests that do not expect a single response go to the sending page, which is
                // built from the request Guid alone.
                MainForm.Global.NavigateTo(TariffSetBlankForSendPage.NavItem, true, new RequestPageData(_request.Guid));
            }
        }

        /// <summary>
        /// Обработчик события загрузки страницы.
        /// </summary>
        /// <param name="e">Данные о событии.</param>        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The editors are made read-only only at run time, so the designer can still work with
            // them.
            if (!DesignMode)
            {
                // Не разрешаем редактировать элементы управления
                EditorHelpers.EnableEditControl(false, m_edtName, m_edtDescription, m_edtSector, m_edtState, m_edtServer);
            }
        }
        #endregion

        #region Конструкторы

        /// <summary>
        /// Создает новый экземпляр класса.
        /// </summary>
        public TariffSetBlankForFillPage()
        {
            // The designer texts, such as the regulator, sector and state, are only placeholders
            // until ShowRequest overwrites them.
            InitializeComponent();
        }
        #endregion

        #region Обработка событий

        // НЕ УДАЛЯТЬ! Убирает окантовку при входе в справочник
        private void _textEdit_Enter(object sender, EventArgs e)
        {
            // The designer wires this handler to every editor's Enter event, so removing it breaks
            // InitializeComponent.
            OnTextEditEnter(sender);
        }

        #endregion

    }
}
