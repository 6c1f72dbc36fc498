/*
 * A password-change navigation page that, in the code shown, offers no in-app save and points the
 * user elsewhere. Init requires the page data to be SettingsPageData, opens a settings unit of
 * work and refreshes the bottom buttons. For one specific main server address it then reveals a
 * filling panel whose link opens a web page in the default browser. The left button returns to the
 * login page when the page was opened from there, and otherwise navigates back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.Desk.Adds;
using DRAMEVAN.Tools.Common;
using DRAMEVAN.Tools.Client;
using DRAMEVAN.Reporting.Client.CommonData;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DevExpress.Utils;
using DRAMEVAN.Reporting.Client.Desk.Forms.MainForm;
using DevExpress.Xpo;
using DRAMEVAN.Tools.CryptoMng;
using DRAMEVAN.Reporting.Client.API;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	partial class PassChagePage : BasePageControl
	{
		internal static NavigationItem NavItem = new NavigationItem(typeof(PassChagePage).Name, "Изменение пароля",
			"Укажите, пожалуйста, старый и новый пароль.", CommonData.Properties.Resources.key_change_64);

		private UnitOfWork _settingsUow;

		internal override NavigationItem ThisNavItem
		{
			get { return NavItem; }
		}

		internal SettingsPageData PageData
		{
			get { return base.PageData as SettingsPageData; }
		}

		public PassChagePage()
		{
			InitializeComponent();
		}

		internal override Color RightBottomButtonBackColor
		{
			get
			{
				return Color.Green;
			}
		}

		internal override void Init(object pageData)
		{
			base.Init(pageData);

			// The unit of work is obtained before the type check, so it is already fetched even
			// when Init then throws.
			_settingsUow = Global.DataAccess.GetSettingsUnitOfWork();

			// PageData casts with "as", so null means either no data or data of another type.
			if (PageData == null)
			{
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
			}

			UpdateBottomButtons();
            // Running after UpdateBottomButtons means the right button stays disabled whatever the
            // update set.
            if (MainForm.Global.ServerManager.MainServer.ServerAddress == "mainserver.example")
                _DisableControls();
		}

		#region PageControl

		// Проверить возможность перехода к новой странице
		public override bool CanLeave()
		{
			return true;
		}
		protected override void UpdateBottomCenterButton()
		{
			// The center button is unavailable when the page was reached from the login page.
			m_btnCenter.Enabled = !PageData.FromLoginPage;
		}


		protected override void UpdateBottomRightButton()
		{
			m_btnRight.Enabled = false;
		}

		// Обработка событий навигационных кнопок
		protected override void OnLeftButtonClick()
		{
            // Если переход был со страницы входа
			if (PageData.FromLoginPage)
			{
                Global.NavigateTo(LoginPage.NavItem, false, null);
				return;
			}

			Global.NavigateBack();
		}

    	protected override void OnRightButtonClick()
		{
		}

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}
        private void _DisableControls()
        {
            m_panel_disabled.Visible = true;

            m_btnRight.Enabled = false;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.linkLabel1.LinkVisited = true;
            // Process.Start with a URL hands it to the shell, which normally opens the default
            // browser.
            System.Diagnostics.Process.Start(@"https://portal.example/Users/ChangePassword.aspx");
        }
	}
}
