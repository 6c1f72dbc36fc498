/*
 * Password-change page whose shown code only offers navigation and a link: its right (save) button
 * stays disabled. The center button is enabled unless the page was opened from the login page. The
 * left button returns to the login page or to the previous page on the same condition. Init
 * requires SettingsPageData and, when the main server's address equals a configured resource
 * value, shows the link panel.
 */
using System;
using DevExpress.XtraEditors.Controls;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Common.Web;
using System.Drawing;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other
{
    /// <summary>
    /// Страница смены пароля.
    /// </summary>
    internal partial class PassChagePage : BasePageControl
    {
        /// <summary>
        /// Идентификатор данной страницы.
        /// </summary>
        internal static readonly NavigationItem NavItem = new NavigationItem("PassChagePage",
            "Изменение пароля", "Укажите, пожалуйста, старый и новый пароль.",
            Resources.key_change_64);

        /// <summary>
        /// Навигационный обьект для данной страницы
        /// </summary>
        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        /// <summary>
        /// Null when the page data is not SettingsPageData; Init rejects that case, so later
        /// members can use it without a null check.
        /// </summary>
        private SettingsPageData PageData
        {
            get{ return base.PageData as SettingsPageData; }
        }

        #region Init, ctor

        /// <summary>
        /// Создаёт обьект типа <see cref="PassChagePage"/>.
        /// </summary>
        public PassChagePage()
        {
            this.InitializeComponent();
        }

        internal override Color RightBottomButtonBackColor
        {
            get { return Color.Green; }
        }


        internal override void Init(object pageData)
        {
            base.Init(pageData);
            if (PageData == null) throw new ArgumentException(string.Format("Данные для страницы имеют неизвестный формат."));

            // Called after the page data check because the center button's state depends on
            // PageData.FromLoginPage.
            UpdateBottomButtons();

            // The comparison is against a project resource string, not a hard-coded address.
            if (MainForm.Global.ServerManager.MainServer.ServerAddress == Resources.reporting_dramevan_ru)
            {
                _DisableControls();
            }
        }        

        #endregion

        #region Сохранение

        /// <summary>
        /// Этот метод вызывается перед выходом со страницы. 
        /// Если его результат false, переход на другую страницу не допускается.
        /// </summary>
        public override bool CanLeave()
        {
            // Leaving is never blocked, since the page holds no edits to save.
            return true;
        }

        #endregion Сохранение

        #region Bottom buttons

        protected override void UpdateBottomCenterButton()
        {
            m_btnCenter.Enabled = !PageData.FromLoginPage;
        }

        protected override void UpdateBottomRightButton()
        {
            m_btnRight.Enabled = false;
        }

        #endregion

        protected override void OnLeftButtonClick()
        {
            // From the login flow there is no previous page to go back to, so navigation goes to
            // the login page explicitly.
            if (PageData.FromLoginPage)
            {
                MainForm.Global.NavigateTo(LoginPage.NavItem, false, null);
            }
            else
            {
                MainForm.Global.NavigateBack();

            }
        }

        /// <summary>
        /// Shows the link panel and disables the save button again, which UpdateBottomRightButton
        /// already keeps disabled.
        /// </summary>
        private void _DisableControls()
        {
            m_panel_disabled.Visible = true;
            m_btnRight.Enabled = false;
        }

        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            linkLabel1.LinkVisited = true;
            // Process.Start with a URL opens it in the system's default handler for that scheme.
            System.Diagnostics.Process.Start("https://portal.example/Users/ChangePassword.aspx");
        }

    }
}
