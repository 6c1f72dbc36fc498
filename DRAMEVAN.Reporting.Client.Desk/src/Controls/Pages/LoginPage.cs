/*
 * Login page that authenticates the user against the main server and then against the remaining
 * servers. Login starts either from the button, using the typed credentials, or automatically from
 * Init when Program.InputParametrs is set, using its login, password hash and certificate. Both
 * paths check the client certificate, subscribe the page's handlers to ServerManager events, call
 * LoginMainServerAcync and start the progress wrapper. The main-server handler reports the
 * returned messages, completes the logon, logs in the other servers and navigates onward. The
 * per-server handler reacts to each of those logins. While ServerManager.IsConnecting is true, the
 * inputs, the settings button and leaving the page are all blocked.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.API.RemoteServerBase;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client;
using DRAMEVAN.Tools.Common;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.Desk.Misc.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	/// <summary>
	/// Страница входа в систему
	/// </summary>
	internal partial class LoginPage : BasePageControl
	{
		/// <summary>
		/// Static navigation descriptor for this page; ThisNavItem returns it.
		/// </summary>
		internal static NavigationItem NavItem = new NavigationItem("LoginPage", "Вход в систему",
		"Введите имя пользователя и пароль для входа в ЕИАС", CommonData.Properties.Resources.key_ok_64);

		/// <summary>
		/// Scheduler time zone id assigned just before opening the monitoring page from the "moni"
		/// module code.
		/// </summary>
		private const DevExpress.XtraScheduler.TimeZoneId MonitoringTimeZoneId = (DevExpress.XtraScheduler.TimeZoneId)(-2147483568);

		/// <summary>
		/// Drives the login progress indicator. It is started after the async login call and
		/// stopped in the main-server handler or in the catch blocks.
		/// </summary>
		private readonly TaskWrapper _loginTaskWrapper;

		internal override NavigationItem ThisNavItem
		{
			get { return NavItem; }
		}

		public LoginPage()
		{
			InitializeComponent();

			_loginTaskWrapper = new TaskWrapper(this);
		}

		/// <summary>
		/// Exposes the login button as the page's accept button.
		/// </summary>
		internal override IButtonControl AcceptButton
		{
			get
			{
				return m_btnLogin;
			}
		}

		internal override void Init(object pageData)
		{
			base.Init(pageData);

			// Восстановим значения из настроек приложения

			m_edtLogin.Text = AppSettings.Global.MainWindow.Login;
			// A saved login that is non-blank after trimming moves focus to the password field.
			if (m_edtLogin.Text.Trim().Length > 0)
				this.ActiveControl = m_edtPassword;

			_UpdateControlsState();

			// Runs last, so command-line parameters override the restored login and start an
			// automatic login.
			_ProcessInputParametrs();
		}

		private void _ProcessInputParametrs()
		{
			if (Program.InputParametrs != null)
			{
				m_edtLogin.Text = Program.InputParametrs.Login;
				// The field only shows a mask here; the actual login uses
				// InputParametrs.PasswordHash, not this text.
				m_edtPassword.Text = "********";
				_DefaultLogin();
			}
		}

		private void _DefaultLogin()
		{
			MainForm.Global.ChangeServersSettings();
			// Checks the certificate given in the input parameters, not the main server's
			// configured one. A failed check aborts without connecting.
			if (!CryptoHelper.CheckCertificate(ParentForm, true, Program.InputParametrs.CertDN, Program.InputParametrs.CertSN))
			{
				return;
			}

			try
			{
				UseWaitCursor = true;
				// Unlike the button path, handlers are only added here, not removed first.
				MainForm.Global.ServerManager.LoggedInMainServer += _remoteMainServer_LoggedIn;
				MainForm.Global.ServerManager.LoggedInServer += _remoteServer_LoggedIn;
				MainForm.Global.ServerManager.ReportProgressStartServer += MainForm.Global.Server_ReportProgressStart;
				MainForm.Global.ServerManager.ReportProgressServer += MainForm.Global.Server_ReportProgress;
				MainForm.Global.ServerManager.LoginMainServerAcync(Program.InputParametrs.Login, Program.InputParametrs.PasswordHash, _GetLoginAuxParams());
				// Progress starts after the async call returns. On success it is stopped by
				// _remoteMainServer_LoggedIn.
				_loginTaskWrapper.StartProgress();
				MainForm.Global.UpdateConnectionStatus();
				UpdateBottomRightButton();
				_UpdateControlsState();
			}
			catch (Exception exc)
			{
				if (_loginTaskWrapper != null) _loginTaskWrapper.StopProgress();
				UseWaitCursor = false;
				ApplicationLogger.Error(Errors.FormatError(exc));
				MsgBox.ShowErrorBox(ParentForm, "Ошибка при попытке входа в систему.", exc);
				return;
			}
		}

		private void m_btnLogin_Click(object sender, EventArgs e)
		{
			// This exact comparison of login and password skips the connection attempt entirely.
			// If the user confirms, it only opens the password-change page.
			if (String.Compare(m_edtLogin.Text, m_edtPassword.Text) == 0)
			{
				if (MessageBox.Show(String.Format("Пароль, совпадающий с именем пользователя, не является безопасным.{0}" + 
					"Использование таких паролей в системе запрещено!{0}" +
					"Вам необходимо изменить текущий пароль на едином портале.{0}{0}" +
					"Вы желаете сделать это сейчас?", Environment.NewLine),
					"Авторизация на сервере", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					System.Diagnostics.Process.Start("https://portal.example/Users/ChangePassword.aspx");
				}
			}
			else
			{
				// Проверим соответсвие сертификата и переподключим систему
				if (!CryptoHelper.CheckCertificate(ParentForm, true, MainForm.Global.ServerManager.MainServer.ClientCertificateDN, MainForm.Global.ServerManager.MainServer.ClientCertificateSerial))
				{
					return;
				}

				try
				{
					UseWaitCursor = true;
					// Handlers are detached before being attached again, so repeated clicks don't
					// leave them subscribed more than once.
					MainForm.Global.ServerManager.LoggedInMainServer -= _remoteMainServer_LoggedIn;
					MainForm.Global.ServerManager.LoggedInServer -= _remoteServer_LoggedIn;
					MainForm.Global.ServerManager.ReportProgressStartServer -= MainForm.Global.Server_ReportProgressStart;
					MainForm.Global.ServerManager.ReportProgressServer -= MainForm.Global.Server_ReportProgress;
					MainForm.Global.ServerManager.LoggedInMainServer += _remoteMainServer_LoggedIn;
					MainForm.Global.ServerManager.LoggedInServer += _remoteServer_LoggedIn;
					MainForm.Global.ServerManager.ReportProgressStartServer += MainForm.Global.Server_ReportProgressStart;
					MainForm.Global.ServerManager.ReportProgressServer += MainForm.Global.Server_ReportProgress;
					// Only the trimmed login and a hash of the password go to the server. The aux
					// params add the client system stats.
					MainForm.Global.ServerManager.LoginMainServerAcync(m_edtLogin.Text.Trim(), Utils.GetStringHash(m_edtPassword.Text), _GetLoginAuxParams());
					_loginTaskWrapper.StartProgress();
					MainForm.Global.UpdateConnectionStatus();
					UpdateBottomRightButton();
					_UpdateControlsState();
				}
				catch (Exception exc)
				{
                    _loginTaskWrapper.StopProgress();
                    UseWaitCursor = false;
                    ApplicationLogger.Error(Errors.FormatError(exc));
                    MsgBox.ShowErrorBox(ParentForm, "Ошибка при попытке входа в систему.", exc);
				}
			}
		}

		/// <summary>
		/// Builds a single-entry list holding the system-stats pair; it is sent as extra login
		/// parameters.
		/// </summary>
		private List<KeyValuePair<string, string>> _GetLoginAuxParams()
		{
			List<KeyValuePair<string, string>> auxParams =
				new List<KeyValuePair<string, string>>
					{
							_GetUserSystemStats()						
					};
			return auxParams;
		}

		private KeyValuePair<string, string> _GetUserSystemStats()
		{
			SystemInfoProvider provider = new SystemInfoProvider();
			// The provider's values are joined with ';' and sent under the key "UserSystemStats".
			string systemStats = provider.GetDelimitedString(';');
			KeyValuePair<string, string> systemStatsPair = new KeyValuePair<string, string>("UserSystemStats", systemStats);
			return systemStatsPair;
		}

		private void _UpdateControlsState()
		{
			// Обновим состояние контролов в соответствии с состоянием соединения
			m_edtLogin.Enabled = m_edtPassword.Enabled = m_btnLogin.Enabled
				= !MainForm.Global.ServerManager.IsConnecting;
			// The certificate-check timer on the main form is switched off on every state update,
			// whether or not a connection is in progress.
			MainForm.Global.m_timerCheckCerts.Enabled = false;
		}

		public void _remoteMainServer_LoggedIn(object sender, LoggedInEventArgs e)
		{
			// Handles the main-server login result. The handler unsubscribes itself, so each login
			// attempt runs it once.
			_loginTaskWrapper.StopProgress();
			MainForm.Global.ServerManager.LoggedInMainServer -= _remoteMainServer_LoggedIn;

			if (e.Succeeded)
			{
				// The login is saved only on success, and the next Init restores it.
				AppSettings.Global.MainWindow.Login = m_edtLogin.Text.Trim();

				// Запуск обновлятора, только если пользователь подключен к SYSTEM
				if (MainForm.Global.ServerManager.MainServer is RemoteServerSystem)
				{
					MainForm.Global.RunApplicationUpdater();
				}

				// Выдадим сообщения об ошибках
				foreach (AuthMessage message in e.Messages)
				{
					// The first "ERRR" message stops processing. The connection is closed, the
					// controls are re-enabled and the handler returns before the warnings, infos
					// or logon step.
					if (message.Severity == "ERRR")
					{
						UseWaitCursor = false;
						Logger.Application.Error(String.Format("Ошибка логина (главный сервер {0}): {1}", MainForm.Global.ServerManager.MainServer.ServerName, message.Message));
						WarningForm.Execute(this, message.Message, "ERRR");
						MainForm.Global.ServerManager.CloseConnection();
						MainForm.Global.UpdateConnectionStatus();
						UpdateBottomRightButton();
						_UpdateControlsState();
						return;
					}
				}

				// Выдадим предупреждения
				StringBuilder warnings = new StringBuilder();
				foreach (AuthMessage message in e.Messages)
				{
					if (message.Severity == "WARN")
					{
						// Messages of one severity are joined with newlines into a single dialog.
						// For example, two "WARN" messages give one window with two lines.
						if (warnings.Length > 0) warnings.Append(Environment.NewLine);
						warnings.Append(message.Message);
					}
				}
				if (warnings.Length > 0) WarningForm.Execute(ParentForm, warnings.ToString(), "WARN");

				// Выдадим сообщения
				StringBuilder infos = new StringBuilder();
				foreach (AuthMessage message in e.Messages)
				{
					if (message.Severity == "INFO")
					{
						if (infos.Length > 0) infos.Append(Environment.NewLine);
						infos.Append(message.Message);
					}
				}
				if (infos.Length > 0) WarningForm.Execute(ParentForm, infos.ToString(), "INFO");

				foreach (AuthMessage message in e.Messages)
				{
					// An "INTL" message with code "CERT" requests the main server's certificate
					// asynchronously.
					if ((message.Severity == "INTL") && (message.Code == "CERT"))
					{
						// Запросим сертификат
						_InstallServerCertificateFromServer(MainForm.Global.ServerManager.MainServer.ServerID);
					}
				}

				// Обработаем успешный логин
				if (!MainForm.Global.DataAccess.ProcessUserLogon(this, AppSettings.Global.MainWindow.Login))
				{
					UseWaitCursor = false;
					return;
				}

				_LoginServersAsync();

				// Запустим обновления
				MainForm.Global.StartUpdates();
				MainForm.Global.StartCheckForImportantEvents();
				MainForm.Global.UpdateConnectionStatus();

				// A non-empty module code from the input parameters, lowercased, selects the
				// target page; otherwise the main menu opens.
				if (Program.InputParametrs != null && Program.InputParametrs.ModuleCode != "")
				{
					_NavigateToTargetPage(Program.InputParametrs.ModuleCode.ToLower());
					MainForm.Global.UpdateNotifyIcons();
				}
				else
				{
					// Перейдем на главную страницу
					MainForm.Global.NavigateTo(MainMenuPage.NavItem, true, new SettingsPageData(true));
					MainForm.Global.UpdateNotifyIcons();
				}
			}
			else
			{
				// Shows the first error message when the server sent one, and a generic message
				// otherwise.
				AuthMessage error = e.GetFirstError();
				if (error != null)
					MsgBox.ShowErrorBox(ParentForm, "Ошибка входа в систему.\r\n" + error.Message);
				else
					MsgBox.ShowErrorBox(ParentForm, "Неопознанная ошибка входа в систему. Обратитесь, пожалуйста, в службу поддержки.");

				MainForm.Global.UpdateConnectionStatus();
				UpdateBottomRightButton();
				_UpdateControlsState();
			}
			// Reached after both the success and failure branches; the early returns above reset
			// the cursor themselves.
			UseWaitCursor = false;
		}

		private void _NavigateToTargetPage(string pageName)
		{
			switch (pageName)
			{
				// "rqst" and "file" both open the fill-request list.
				case "rqst":
					MainForm.Global.NavigateTo(RequestForFillListPage.NavItem, true, new RequestListPageData());
					break;
				case "resp":
					// In the limited edition, "resp" only shows a warning and leaves the current
					// page in place.
					if (AppSettings.Global.Common.LimitedEdition)
						MsgBox.ShowWarningBox(ParentForm, "Данная редакция модуля предназначена только для просмотра.\r\nУ вас нет доступа к данному разделу.");
					else
						MainForm.Global.NavigateTo(RequestForSendListPage.NavItem, true, new RequestListPageData());
					break;
				case "rvrs":
					MainForm.Global.NavigateTo(SentRequestListPage.NavItem, true, new RequestListPageData());
					break;
				case "moni":
					// The scheduler's time zone is set before navigating, so the monitoring page
					// opens today's date in that zone.
					DevExpress.XtraScheduler.Native.SchedulerTimeZoneHelper.Instance.CurrentTimeZone.Id = MonitoringTimeZoneId;
					MainForm.Global.NavigateTo(MonitoringSchedulePage.NavItem, true, new MonitoringSchedulePageData(DateTime.Today));
					break;
				case "docs":
					MainForm.Global.NavigateTo(NormDocListPage.NavItem, true, new NormDocListPageData());
					break;
				case "arqs":
					MainForm.Global.NavigateTo(RequestArchiveListPage.NavItem, true, new RequestArchiveListPageData());
					break;
				case "mess":
					MainForm.Global.NavigateTo(MessagesListPage.NavItem, true, null);
					break;
				case "file":
					MainForm.Global.NavigateTo(RequestForFillListPage.NavItem, true, new RequestListPageData());
					break;
				case "ctrl":
					MainForm.Global.NavigateTo(ChildrenParticipantListPage.NavItem, true, new ParticipantListPageData());
					break;
				default:
					// Unknown codes show a message and fall back to the main menu, like a login
					// without a module code.
					MessageBox.Show(this, String.Format("Не найден раздел с кодом {0}. Будет открыта главня страница", Program.InputParametrs.ModuleCode.ToLower()));
					MainForm.Global.NavigateTo(MainMenuPage.NavItem, true, new SettingsPageData(true));
					break;
			}
		}

		private void _LoginServersAsync()
		{
			// A manual login lets ServerManager reuse its own credentials; an automatic login
			// passes the login and hash from the input parameters.
			if (Program.InputParametrs == null)
			{
				MainForm.Global.ServerManager.LoginServersAsync();
			}
			else
			{
				MainForm.Global.ServerManager.LoginServersAsync(Program.InputParametrs.Login, Program.InputParametrs.PasswordHash);
			}
		}

		/// <summary>
		/// Handles each secondary server's login result. The handler removes itself for that server
		/// ID only.
		/// </summary>
		private void _remoteServer_LoggedIn(object sender, LoggedInServerEventArgs e)
		{
			//  Убрать обработчик
			MainForm.Global.ServerManager.LoggedInServerEventRemove(e.ServerID, _remoteServer_LoggedIn);

			// Удачно зашли?
			if (e.Succeeded)
			{
				// Запуск обновлятора, если пользователь подключен не к SYSTEM, но данный сервер SYSTEM
				if (!(MainForm.Global.ServerManager.MainServer is RemoteServerSystem) && MainForm.Global.ServerManager.IsServerSystem(e.ServerID))
				{
					MainForm.Global.RunApplicationUpdater();
				}

				// Выдадим сообщения об ошибках
				foreach (AuthMessage message in e.Messages)
				{
					// Errors and certificate requests are handled in one pass. The first "ERRR"
					// returns at once, so a "CERT" message after it is never processed.
					if (message.Severity == "ERRR")
					{
						Logger.Application.Error(String.Format("Ошибка логина (сервер {0}): {1}",
							MainForm.Global.ServerManager.GetServer(e.ServerID).ServerName, message.Message));
						MainForm.Global.UpdateConnectionStatus();
						return;
					}

					if ((message.Severity == "INTL") && (message.Code == "CERT"))
					{
						// Запросим сертификат
						_InstallServerCertificateFromServer(e.ServerID);
						// Server settings are refreshed after each certificate request for this
						// server.
						MainForm.Global.ServerManager.UpdateServersSettings();
					}
				}

				// Запустим обновления
				if (MainForm.Global.ServerManager.GetServer(e.ServerID).IsActive)
				{
					MainForm.Global.StartUpdatesServer(e.ServerID);
					MainForm.Global.UpdateConnectionStatus();
					MainForm.Global.UpdateMenus();
				}
			}
			else // Не успешно?
			{
				Logger.Application.Error(String.Format("Ошибка логина (сервер {0})",
					MainForm.Global.ServerManager.GetServer(e.ServerID).ServerName));
				MainForm.Global.UpdateConnectionStatus();
			}
		}

		protected override void UpdateBottomLeftButton()
		{
			// The left and center bottom buttons are hidden in the designer and always disabled
			// here.
			m_btnLeft.Enabled = false;
		}

		protected override void UpdateBottomCenterButton()
		{
			m_btnCenter.Enabled = false;
		}

		protected override void UpdateBottomRightButton()
		{
			// The right button, labelled as settings, is usable only while no connection is in
			// progress.
			m_btnRight.Enabled = !MainForm.Global.ServerManager.IsConnecting;
		}

		protected override void OnRightButtonClick()
		{
			MainForm.Global.NavigateTo(SettingsPage.NavItem, false, new SettingsPageData(true));
		}

		/// <summary>
		/// Можно ли покинуть страницу
		/// </summary>
		/// <returns></returns>
		public override bool CanLeave()
		{
			// Нельзя в процессе соединения с сервером
			return base.CanLeave() && !MainForm.Global.ServerManager.IsConnecting;
		}

		private void _InstallServerCertificateFromServer(string serverID)
		{
			// Fire-and-forget request; its result is not awaited or checked here.
			MainForm.Global.ServerManager.UpdateServerCertificateAsync(serverID);
		}
	}
}
