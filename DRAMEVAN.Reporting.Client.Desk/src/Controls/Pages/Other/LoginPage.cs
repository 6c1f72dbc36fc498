/*
 * Runs the sign-in page. The login box is filled from saved settings or from start-up parameters,
 * and the inputs and login button are enabled according to the server manager's connecting state.
 * Sign-in starts asynchronously with either a user name plus password hash or a token from
 * LoginEsiaForm; both paths pass a client-certificate check and meet in _Login, which subscribes
 * this page to the server manager's logged-in events and starts the main and, if configured,
 * reserve logins. _remoteMainServer_LoggedIn sorts the returned messages by severity and on
 * success logs into the remaining servers, whose results arrive per server in
 * _remoteServer_LoggedIn; failures end in _OfferReserveChannel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.Desk.Misc.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using Logging = DRAMEVAN.Tools.Common.Helpers.Logging;
using DevExpress.XtraScheduler;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other
{
	internal partial class LoginPage : BasePageControl
	{
        #region Свойства

        /// <summary>
        /// Returns the shared static NavItem, so every instance of the page reports the same
        /// navigation descriptor.
        /// </summary>
        internal override NavigationItem ThisNavItem {
			get { return NavItem; }
		}
        /// <summary>
        /// Drives the progress indicator for one login attempt: started in _Login after the async
        /// calls are issued, stopped either in _Login's catch block or when the main server reports
        /// its result.
        /// </summary>
        private readonly TaskWrapper _loginTaskWrapper;

		#endregion

		#region Конструктор

		/// <summary>
		/// Static so that other pages and MainForm can navigate here without an instance.
		/// </summary>
		internal static readonly NavigationItem NavItem =
			new NavigationItem("LoginPage", "Вход в систему", "Введите имя пользователя и пароль для входа в ЕИАС", Resources.key_ok_64);

		public LoginPage()
		{
			this.InitializeComponent();
            // Created after InitializeComponent because it is given this page, whose controls must
            // already exist.
            _loginTaskWrapper = new TaskWrapper(this);
		}

		#endregion

		/// <summary>
		/// Hands the login button out as the page's accept button, so the host can trigger it like
		/// a click.
		/// </summary>
		internal override IButtonControl AcceptButton
		{
			get { return this.m_btnLogin; }
		}

		internal override void Init(object pageData)
		{
			base.Init(pageData);

            // Restores the last login saved in _remoteMainServer_LoggedIn after a successful
            // main-server sign-in.
            this.m_edtLogin.Text = AppSettings.Global.MainWindow.Login;

            if(m_edtLogin.Text.Trim().Length > 0)//если в свойства записали логин то переносим фокус курсора на поле ввода пароля, чтобы пользователю быстрее было вводиь и входить
                ActiveControl = m_edtPassword;

			// Runs after the login text is set so the login button's enabled state accounts for
			// the restored name.
			this._UpdateControlsState();

            // Runs last, so start-up parameters override the saved login and can start sign-in
            // without user input.
            _ProcessInputParametrs();
		}

        /// <summary>
        /// Если передали какие то параметры при запуске, то их и обработаем
        /// </summary>
        private void _ProcessInputParametrs()
        {
            // InputParametrs is null on a normal start; when set, it carries the login, password
            // hash, certificate credentials and optional module code used below and after sign-in.
            if(Program.InputParametrs != null)
            {//если пустой, то обрабатывать нечего

                m_edtLogin.Text = Program.InputParametrs.Login;
                // Only fills the visible box; _DefaultLogin sends PasswordHash from the
                // parameters, not this text.
                m_edtPassword.Text = "********";

                _DefaultLogin();//входим авторматом
            }
        }

        /// <summary>
        /// Входим в систему без участия пользователя
        /// Для этого нам все данные уже передали в Program.InputParametrs
        /// </summary>
        private void _DefaultLogin()
        {
            // Called first; the certificate check and the login that follow read
            // MainForm.Global.ServerManager.MainServer.
            MainForm.Global.ChangeServersSettings();
                        // Unlike the button path, uses the certificate credentials from the
                        // start-up parameters and the server's SysDate; a failed check stops the
                        // automatic login silently here.
                        if(!CryptoHelper.CheckCertificate(this.ParentForm, true, Program.InputParametrs.CertCredentials, MainForm.Global.ServerManager.MainServer.SysDate))
				return;
            DramevanLoginData loginData = new DramevanLoginData(Program.InputParametrs.Login, Program.InputParametrs.PasswordHash);
            _Login(loginData);
        }


        /// <summary>
        /// The left and center bottom buttons are also hidden in the designer; they stay disabled
        /// on this page.
        /// </summary>
        protected override void UpdateBottomLeftButton()
		{
			m_btnLeft.Enabled = false;
		}

		protected override void UpdateBottomCenterButton()
		{
			m_btnCenter.Enabled = false;
		}

		/// <summary>
		/// The right button opens settings; it is blocked while a connection attempt is running.
		/// </summary>
		protected override void UpdateBottomRightButton()
		{
            m_btnRight.Enabled = !MainForm.Global.ServerManager.IsConnecting;
		}

		protected override void OnRightButtonClick()
		{
			MainForm.Global.NavigateTo(SettingsPage.NavItem, false, new SettingsPageData(true));
		}

		/// <summary>
		/// Keeps the user on this page while any connection attempt is in progress.
		/// </summary>
		public override bool CanLeave()
		{
			return base.CanLeave() && !MainForm.Global.ServerManager.IsConnecting;
		}

		/// <summary>
		/// The designer wires both the login and password boxes' TextChanged to this handler, so
		/// editing either one re-evaluates the controls.
		/// </summary>
		private void m_edtPassword_TextChanged(object sender, EventArgs e)
		{
			this._UpdateControlsState();
		}

		/// <summary>
		/// Called after every state change in this page (init, typing, login start, each failure
		/// path) and is the single place that derives control state from IsConnecting and the box
		/// contents.
		/// </summary>
		private void _UpdateControlsState()
		{
            // доступ через ЕСИА
            m_lci_esia.Visibility = (Properties.Settings.Default.AllowEsiaLogin ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always : DevExpress.XtraLayout.Utils.LayoutVisibility.Never);

            // установка доступности контролов
            this.m_edtLogin.Enabled = this.m_edtPassword.Enabled = m_btn_loginESIA.Enabled = !MainForm.Global.ServerManager.IsConnecting;
			// обновляем состояние кнопки OK
            MainForm.Global.m_timerCheckCerts.Enabled = false;
            // Example: login "ivan" and empty password leaves the button disabled; typing any
            // password character enables it, unless a connection is in progress.
            this.m_btnLogin.Enabled = !MainForm.Global.ServerManager.IsConnecting && !String.IsNullOrEmpty(this.m_edtLogin.Text) && !String.IsNullOrEmpty(this.m_edtPassword.Text);
		}

		private void m_btnLogin_Click(object sender, EventArgs e)
		{
			// если имя и пароль совпадают, то выводим предупреждение о небезопасности пароля
			if (string.CompareOrdinal(this.m_edtLogin.Text, this.m_edtPassword.Text) == 0) {
			    // Shown when login and password are identical by ordinal, case-sensitive
			    // comparison of the untrimmed texts, e.g. "user" and "user", but not "user" and
			    // "User".
			    var dlgResult = MessageBox.Show(
			        "Пароль, совпадающий с именем пользователя, не является безопасным." + Environment.NewLine +
			        "Использование таких паролей в системе запрещено!" + Environment.NewLine +
			        "Вам необходимо изменить текущий пароль на едином портале." + Environment.NewLine + Environment.NewLine +
			        "Вы желаете сделать это сейчас?", "Авторизация на сервере",
			        MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
				// OK only opens the password-change page in the default browser; neither choice
				// proceeds to sign-in.
				if (dlgResult == DialogResult.OK) {
					Process.Start("https://portal.example/Users/ChangePassword.aspx");
				}
				// Sign-in is refused while login equals password.
				return;
			}

			// The login is trimmed but the password is hashed exactly as typed, including
			// surrounding spaces.
			string login = this.m_edtLogin.Text.Trim();
			byte[] passwordHash = Utils.GetStringHash(this.m_edtPassword.Text);
			var loginData = new DramevanLoginData(login, passwordHash);

            // Проверка клиентского сертификата
            if (!CryptoHelper.CheckCertificate(this.ParentForm, true, MainForm.Global.ServerManager.MainServer.ClientCertificateCredentials, MainForm.Global.ServerManager.MainServer.SysTime))
				return;
			// Reached only when the certificate check returns true; otherwise the page stays idle
			// with no connection started.
			_Login(loginData);
		}

        // доступ через ЕСИА
        private void m_btn_loginESIA_Click(object sender, EventArgs e)
        {
            // Guard repeats the visibility rule from _UpdateControlsState, so a click cannot
            // proceed when ESIA login is turned off.
            if (!Properties.Settings.Default.AllowEsiaLogin)
                return;

            string esiaToken;
            // LoginEsiaForm returns false when no token is obtained; the token is then unused and
            // nothing happens.
            if (!LoginEsiaForm.Execute(this, out esiaToken))
                return;

            var loginEsiaData = new EsiaLoginData(esiaToken);

            // Проверка клиентского сертификата
            if (!CryptoHelper.CheckCertificate(this.ParentForm, true, MainForm.Global.ServerManager.MainServer.ClientCertificateCredentials, MainForm.Global.ServerManager.MainServer.SysTime))
                return;
            // The ESIA token goes through the same _Login path and handlers as a password login.
            _Login(loginEsiaData);
        }

	    /// <summary>
	    /// Accepts any ILoginData, so password, ESIA and start-up-parameter logins share one
	    /// subscription and start sequence.
	    /// </summary>
	    private void _Login(ILoginData loginData)
		{
			try {
                UseWaitCursor = true;

                // Handlers are removed before being added so that repeated login attempts on the
                // same page do not stack duplicate subscriptions and fire the result handlers more
                // than once.
                MainForm.Global.ServerManager.LoggedInMainServer -= this._remoteMainServer_LoggedIn;
                MainForm.Global.ServerManager.LoggedInServer -= this._remoteServer_LoggedIn;
                MainForm.Global.ServerManager.ReportProgressStartServer -= MainForm.Global.Server_ReportProgressStart;
                MainForm.Global.ServerManager.ReportProgressServer -= MainForm.Global.Server_ReportProgress;
                MainForm.Global.ServerManager.LoggedInMainServer += this._remoteMainServer_LoggedIn;
                MainForm.Global.ServerManager.LoggedInServer += this._remoteServer_LoggedIn;

				// Регистрация обработчиков событий выполнения асинхронных процедур логина на серверах
                MainForm.Global.ServerManager.ReportProgressStartServer += MainForm.Global.Server_ReportProgressStart;
                MainForm.Global.ServerManager.ReportProgressServer += MainForm.Global.Server_ReportProgress;

                // With the reserve platform enabled, the reserve login is started before the main
                // one, each with its own copy of the auxiliary parameters.
                if (Properties.Settings.Default.UseReservePlatform)
                {
                    MainForm.Global.ServerManager.LoginReserveServerAsync(loginData, _GetLoginAuxParams());
                }
                MainForm.Global.ServerManager.LoginMainServerAsync(loginData, _GetLoginAuxParams());

                // Progress starts only after both async calls return without throwing; an
                // exception skips it and goes to the catch block.
                this._loginTaskWrapper.StartProgress();
                MainForm.Global.UpdateConnectionStatus();
                // Refreshed because IsConnecting now reflects the started attempt, which disables
                // settings and the input controls.
                UpdateBottomRightButton();
                this._UpdateControlsState();
            } catch (Exception ex) {
                // Undoes the progress and wait cursor in case the exception came after they were
                // set.
                this._loginTaskWrapper.StopProgress();
                UseWaitCursor = false;

				Logging.ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
				MsgBox.ShowErrorBox(this.ParentForm, "Ошибка при попытке входа в систему.", ex);

                // предлагаем использовать резервную платформу для отправки
                _OfferReserveChannel();
			}
		}



        /// <summary>
        /// Дополнительные параметры для входа на серверы
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> _GetLoginAuxParams()
        {
            // Holds a single entry: the system statistics pair built by _GetUserSystemStats.
            var dict = new Dictionary<string, string>();
            KeyValuePair<string, string> userSystemData = _GetUserSystemStats();
            dict.Add(userSystemData.Key, userSystemData.Value);
            return dict;
        }

        /// <summary>
        /// Собираем инфу о системе пользователя
        /// </summary>
        /// <returns></returns>
        private KeyValuePair<string, string> _GetUserSystemStats()
        {
            SystemInfoProvider systemInfoProvider = new SystemInfoProvider();
            // Values from SystemInfoProvider are joined with ';' into one string stored under the
            // "UserSystemStats" key.
            string strSystemInfo = systemInfoProvider.GetDelimitedString(';');
            return new KeyValuePair<string, string>("UserSystemStats", strSystemInfo);
        }

        /// <summary>
        /// Handles the main server's login result; only this path saves the login, runs post-logon
        /// processing and navigates away from the page.
        /// </summary>
        private void _remoteMainServer_LoggedIn(object sender, RemoteServerBase.LoggedInEventArgs e)
		{
			this._loginTaskWrapper.StopProgress();
			
			// Unsubscribed before any processing, so a second result event for the same attempt is
			// ignored until _Login subscribes again.
			MainForm.Global.ServerManager.LoggedInMainServer -= this._remoteMainServer_LoggedIn; // для устранения эффекта повторных срабатываний по событию выполнения авторизации на серверах.
			if (e.Succeeded)
			{
				// Saved before message checks, so even a login later rejected for ERRR or MNTN
				// messages is remembered for the next Init.
				AppSettings.Global.MainWindow.Login = this.m_edtLogin.Text.Trim();

                // The updater runs here only when the main server is a RemoteServerSystem;
                // otherwise _remoteServer_LoggedIn runs it when a system server logs in.
                if (MainForm.Global.ServerManager.MainServer is RemoteServerSystem)
                {
                    MainForm.Global.RunApplicationUpdater();
                }

				// Если есть ошибки, то показываем их и деавторизуемся
				var errors = e.Messages.Where(msg =>
					msg.Severity == "ERRR");
				
				// Only the first ERRR message is shown: the body closes the connection and returns
				// on the first pass.
				foreach (RemoteServerBase.AuthMessage error in errors) {
                    UseWaitCursor = false;

					Logger.Application.Error("Ошибка логина (главный сервер " + MainForm.Global.ServerManager.MainServer.ServerName + "): " + error.Message);
					WarningForm.Execute(this, error.Message, "ERRR");
                    MainForm.Global.ServerManager.CloseConnection(); // при ошибке авторизации на главном сервере заодно и отключаемся от него
                    MainForm.Global.UpdateConnectionStatus();
                    UpdateBottomRightButton();
				    this._UpdateControlsState();

                    // предлагаем использовать резервную платформу для отправки
                    _OfferReserveChannel();
                    return;
				}
				// Если есть предупреждения, то показываем их (при техническом обслуживании "MNTN" деавторизуемся),
				// но продолжаем выполнение программы
				var warnings = new StringBuilder();
				// Non-MNTN warnings are joined with new lines and shown in one dialog after the
				// loop; e.g. messages "A" and "B" become "A" newline "B". An MNTN warning stops
				// sign-in and discards the warnings collected before it.
				var warningMsgs = e.Messages.Where(msg =>
					msg.Severity == "WARN");
				foreach (RemoteServerBase.AuthMessage warning in warningMsgs) {
					if (warning.Code == "MNTN") {
                        UseWaitCursor = false;

						WarningForm.Execute(this, warning.Message, "WARN");

						// деавторизуемся
                        MainForm.Global.ServerManager.CloseConnection();
                        MainForm.Global.UpdateConnectionStatus();
                        UpdateBottomRightButton();
					    this._UpdateControlsState();

                        // предлагаем использовать резервную платформу для отправки
                        _OfferReserveChannel();
                        return;
					}
					if (warnings.Length > 0) {
						warnings.Append(Environment.NewLine);
					}
					warnings.Append(warning.Message);
				}
				if (warnings.Length > 0) {
					WarningForm.Execute(this.ParentForm, warnings.ToString(),
						"WARN");
				}

				// Если есть информационные сообщения, то показываем их (кроме надвигающегося убийства системы)
				var infos = new StringBuilder();
				// Same rule as warnings: an INFO message with code MNTN also closes the
				// connection, while others are merged into one INFO dialog.
				var infoMsgs = e.Messages.Where(msg =>
					msg.Severity == "INFO");
				foreach (RemoteServerBase.AuthMessage info in infoMsgs) {
					if (info.Code == "MNTN") {
						UseWaitCursor = false;

						WarningForm.Execute(this, info.Message, "WARN");

						// деавторизуемся
						MainForm.Global.ServerManager.CloseConnection();
                        MainForm.Global.UpdateConnectionStatus();
						UpdateBottomRightButton();
					    this._UpdateControlsState();

                        // предлагаем использовать резервную платформу для отправки
                        _OfferReserveChannel();
                        return;
					}
					if (infos.Length > 0) {
						infos.Append(Environment.NewLine);
					}
					infos.Append(info.Message);
				}
				if (infos.Length > 0) {
					WarningForm.Execute(this.ParentForm, infos.ToString(), "INFO");
				}

                // обработка успешного входа на главный сервер: подготовка интерфейса к выбору и работе
                bool errors2 = !MainForm.Global.DataAccess.ProcessUserLogon(this, AppSettings.Global.MainWindow.Login);
                // было удачно?
                if (errors2) {
                    UseWaitCursor = false;
                    return;
                }
				// запускаем авторизацию на остальных серверах
				_LoginServersAsync();

                // запускаем обновления
				MainForm.Global.StartUpdates();
				// Запускаем таймер проверки регистрации на ВАЖНЫЕ события
                MainForm.Global.StartCheckForImportantEvents();

			    MainForm.Global.UpdateConnectionStatus();

                // A non-empty ModuleCode from the start-up parameters selects the first page; it
                // is lowercased, so "RQST" matches "rqst".
                if(Program.InputParametrs != null && Program.InputParametrs.ModuleCode != "" )
                {
                    _NavigateToTargetPage(Program.InputParametrs.ModuleCode.ToLower());// был осуществлен переход через .pdf отчета. отобразим нужную страницу
                    MainForm.Global.UpdateNotifyIcons();
                }
                else
                {
                    // навигация на страницу в зависимости от настроек (выбор модуля)
                    MainForm.Global.NavigateTo(MainMenuPage.NavItem, true, new SettingsPageData(true));
				    MainForm.Global.UpdateNotifyIcons();
                }
			} else {
				// On failure the first error message is shown, or a fixed support message if the
				// server sent none.
				RemoteServerBase.AuthMessage firstErrorMessage = e.GetFirstError();
				WarningForm.Execute(this.ParentForm, (firstErrorMessage != null ?
					firstErrorMessage.Message : "Неопознанная ошибка входа в систему. Обратитесь, пожалуйста, в службу поддержки."),
					"ERRR");

                MainForm.Global.UpdateConnectionStatus();
                UpdateBottomRightButton();
                this._UpdateControlsState();

                // предлагаем использовать резервную платформу для отправки
                _OfferReserveChannel();
            }

            // Reached by the success path after navigation and by the failure path; the early
            // returns reset the cursor themselves.
            UseWaitCursor = false;
        }

        /// <summary>
        /// Предлагаем использовать резервную платформу для отправки
        /// </summary>
        private static void _OfferReserveChannel()
        {
            if (!Properties.Settings.Default.UseReservePlatform)
            {
                return;
            }

            // Polls the reserve server every 1000 ms while it is still connecting, for at most
            // 5000 ms: the loop exits once the counter reaches 5000, so at most five sleeps, on
            // the calling thread.
            int delayCounter = 0;
            int delayCheckStart = 1000;
            int delayForCheck = 5000;

            // Ждем заверешния авторизации на резервном сервере
            while (MainForm.Global.ServerManager.ReserveServer != null && MainForm.Global.ServerManager.ReserveServer.IsConnecting && delayCounter < delayForCheck)
            {
                Thread.Sleep(delayCheckStart);
                delayCounter += delayCheckStart;
            }

            // The offer appears only if the reserve server connected and the main server name
            // equals "ФАС" exactly, by ordinal comparison.
            if ((MainForm.Global.ServerManager.ReserveServer != null)
                    && (MainForm.Global.ServerManager.ReserveServer.IsConnected)
                    && (MainForm.Global.ServerManager.MainServer.ServerName.Equals("ФАС"))
                    )
            {
                if (MsgBox.ShowYesNoConfirmBox(MainForm.Global, "У вас есть воэможность воспользоваться резервной платформой для отправки любого отчета в ФАС." + Environment.NewLine + "Начать отправку?"))
                {
                    MainForm.Global.NavigateTo(ReservePlatformFilePage.NavItem, false, new ReservePlatformPageData(false));
                }
            }
        }

	    /// <summary>
	    /// Переход на раздел по его коду
	    /// </summary>
	    /// <param name="pageName">коды разделов ЕИАС Мониторинг представлены как "rvrs","arqs","resp","rqst","moni","file","mess"</param>
	    private void _NavigateToTargetPage(string pageName)
	    {
	        // Codes are compared in lowercase; "rqst" and "file" lead to the same page, and "docs"
	        // and "ctrl" are also accepted besides the codes in the summary.
	        switch(pageName)
	        {
	            case "rqst":
	                MainForm.Global.NavigateTo(RequestForFillListPage.NavItem, true, new RequestListPageData(0));
	                break;
	            case "resp":
	                // In the limited edition the "resp" code shows a warning and leaves the user
	                // on the current page with no fallback navigation.
	                if (AppSettings.Global.Common.LimitedEdition)
	                {
	                    MsgBox.ShowWarningBox(ParentForm, "Данная редакция модуля предназначена только для просмотра." + Environment.NewLine + "У вас нет доступа к данному разделу.");
	                    return;
	                }
	                MainForm.Global.NavigateTo(RequestForSendListPage.NavItem, true, new RequestListPageData(0));
	                break;
	            case "rvrs":
	                MainForm.Global.NavigateTo(SentRequestListPage.NavItem, true, new RequestListPageData(0));
	                break;
	            case "moni":
	                var storage = new SchedulerStorage();

	                // Only the UTC zone is set on this storage; the page data passed below carries
	                // the main server's SysDate.
	                storage.TimeZoneId = TimeZoneInfo.Utc.Id; // отображение времени без преобразования
                    MainForm.Global.NavigateTo(MonitoringSchedulePage.NavItem, true,
                                               new MonitoringSchedulePageData(MainForm.Global.ServerManager.MainServer.SysDate));
                    break;
	            case "docs":
	                MainForm.Global.NavigateTo(NormDocListPage.NavItem, true, new NormDocListPageData());
	                break;
	            case "arqs":
	                MainForm.Global.NavigateTo(RequestArchiveListPage.NavItem, true, new RequestArchiveListPageData(0));
	                break;
	            case "mess":
	                // The messages page is the only target opened with null page data.
	                MainForm.Global.NavigateTo(MessagesListPage.NavItem, true, null);
	                break;
	            case "file":
	                MainForm.Global.NavigateTo(RequestForFillListPage.NavItem, true, new RequestListPageData(0));
	                break;
	            case "ctrl":
	                MainForm.Global.NavigateTo(Pages.ReportControl.ChildrenParticipantListPage.NavItem, true,
	                    new ParticipantListPageData(0));
	                break;
	            default:
	                // Unknown codes fall back to the main menu, the same page used when no code
	                // was passed.
	                MessageBox.Show(this, "Не найден раздел с кодом " + pageName + ". Будет открыта главня страница");
	                MainForm.Global.NavigateTo(MainMenuPage.NavItem, true, new SettingsPageData(true));
	                break;
	        }
	    }


	    private void _LoginServersAsync()
		{
		    // Without start-up parameters, the manager's parameterless overload is used; otherwise
		    // the parameters' login and password hash are sent again to the other servers.
		    if (Program.InputParametrs == null)
		    {
                MainForm.Global.ServerManager.LoginServersAsync();
                return;
		    }

            // были переданы параметры, которые частично могли измениться
            DramevanLoginData loginData = new DramevanLoginData(Program.InputParametrs.Login, Program.InputParametrs.PasswordHash);
            MainForm.Global.ServerManager.LoginServersAsync(loginData);
        }

		/// <summary>
		/// Runs once per server: the handler is removed for this ServerID only, so results from
		/// other servers still arrive.
		/// </summary>
		private void _remoteServer_LoggedIn(object sender, RemoteServerBase.LoggedInServerEventArgs e)
		{
			MainForm.Global.ServerManager.LoggedInServerEventRemove(e.ServerID, this._remoteServer_LoggedIn);
			if (e.Succeeded)
			{
				// если авторизовались на резервном канале
				// (не на главном, так как он одинаков в данный момент (ФАС или ФТС))
				if ((!(MainForm.Global.ServerManager.MainServer is RemoteServerSystem    )) &&
                     MainForm.Global.ServerManager.IsServerSystem(e.ServerID))
				{
                    // Runs the updater when the main server is not a RemoteServerSystem but this
                    // server is a system server, so the updater also runs when sign-in does not
                    // use the system server as main.
                    MainForm.Global.RunApplicationUpdater();
				}

				// Messages are processed in order; the first ERRR logs and returns, skipping later
				// messages and the update start below, while INTL with code CERT refreshes server
				// settings and continues.
				foreach (RemoteServerBase.AuthMessage msg in e.Messages) {
					// Если есть ошибки, то пишем их в журнал и прекращаем обработку
					if (msg.Severity == "ERRR") {
						Logger.Application.Error("Ошибка логина (сервер " + MainForm.Global.ServerManager.GetServer(e.ServerID).ServerName + "): " + msg.Message);
						MainForm.Global.UpdateConnectionStatus();
						return;
					}
					// при изменении сертификатов серверов обновляем настройки серверов
					if (msg.Severity == "INTL" && msg.Code == "CERT") {
						MainForm.Global.ServerManager.UpdateServersSettings();
					}
				}
                RemoteServerBase remoteServer = MainForm.Global.ServerManager.GetServer(e.ServerID);
                // Updates start only for active servers other than the reserve one; the reserve
                // server's login result just passes through the message checks.
                if (remoteServer.IsActive && !remoteServer.Equals(MainForm.Global.ServerManager.ReserveServer))
                {
                    MainForm.Global.StartUpdatesServer(e.ServerID);

                    MainForm.Global.UpdateConnectionStatus();
                    MainForm.Global.UpdateMenus();
                }
			} else {
				// A failed secondary login is only logged and reflected in the connection status;
				// the user stays signed in to the main server.
				Logger.Application.Error("Ошибка логина (сервер " + MainForm.Global.ServerManager.GetServer(e.ServerID).ServerName + ")");
				MainForm.Global.UpdateConnectionStatus();
			}
		}


	}
}
