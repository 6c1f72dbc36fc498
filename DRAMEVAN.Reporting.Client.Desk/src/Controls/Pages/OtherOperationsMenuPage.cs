/*
 * Menu page with three glass buttons, each of which asks the global main form to navigate to
 * another page's navigation item, two of them with page data. When loaded at run time, it
 * recolours the buttons hosted in the layout. It also enables the report-control button only when
 * the server manager reports that child entries exist.
 */
using System;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.ReportControl;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal partial class OtherOperationsMenuPage : BasePageControl
    {
        /// <summary>
        /// Static, so other pages can navigate here through this item without an instance;
        /// ThisNavItem hands the base class the same object.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem
        (
            nameof(OtherOperationsMenuPage),
            "Другие операции",             
            "Выберите, пожалуйста, операцию, которую хотите выполнить.",
            Resources.dramevan_64       
        );

        internal override NavigationItem ThisNavItem => NavItem;

        public OtherOperationsMenuPage ()
        {
            InitializeComponent();
        }        

        private void m_btnMenu_Click(object sender, EventArgs e)
        {
            MainForm.Global.NavigateTo(MainMenuPage.NavItem);
        }

        private void m_btnChangePassword_Click(object sender, EventArgs e)
        {
            MainForm.Global.NavigateTo(PassChagePage.NavItem, true, new SettingsPageData(false));
        }

        private void m_btnLogoff_Click(object sender, EventArgs e)
        {
            if (!MsgBox.ShowYesNoConfirmBox(ParentForm, "Вы действительно желаете завершить текущий сеанс?")) return;

            foreach (RemoteServerBase server in MainForm.Global.ServerManager.ServersList)
            {
                if (server.IsConnected)
                    server.Logoff();
            }

            Program.InputParametrs = null;
            MainForm.Global.CloseMessageWarningAlert();            
            MainForm.Global.NavigateTo(LoginPage.NavItem);
        }

        protected override void  OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // In the designer the rest is skipped, so it never reaches MainForm.Global or the
            // server manager.
            if (DesignMode) return;

            // Only direct children of m_layout are visited, and the exact type test skips any
            // subclass of XtraGlassButton.
            foreach (Control c in m_layout.Controls)
            {
                if (c.GetType() == typeof(Controls.Misc.XtraGlassButton))
                    (c as Controls.Misc.XtraGlassButton).BackColor = PageHelper.DefaultButtonBackColor;
            }

            // The item is forced visible, so when no children exist the button stays on screen but
            // disabled.
            lci_reportControl.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            m_btnReportControl.Enabled = MainForm.Global.ServerManager.IsChildrenExists;
        }

        private void m_btnReportControl_Click(object sender, EventArgs e)
        {
            MainForm.Global.NavigateTo(ChildrenParticipantListPage.NavItem, true, new ParticipantListPageData(0));
        }
    }
}
