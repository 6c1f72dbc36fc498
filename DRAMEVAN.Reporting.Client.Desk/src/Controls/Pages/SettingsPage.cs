/*
 * Edits a working copy of the connection settings and the list of servers, then writes both back.
 * Init copies the global connection settings into _settings and _prevSettings, fills the editors
 * while _isLoadingNow is set so the change handlers ignore those writes, and builds the server
 * list from a settings unit of work. After that, the proxy editor handlers write into _settings.
 * The list handlers change the servers' active flags and which server is main. Saving validates,
 * logs off, copies _settings to the global settings, persists them, commits the server
 * transactions and reinitialises the servers. CanLeave compares _settings with _prevSettings to
 * decide whether to ask about unsaved changes.
 */
using System;
using System.Drawing;
using System.ServiceModel;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout.Utils;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.CommonData;
using DRAMEVAN.Reporting.Client.CommonData.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	internal partial class SettingsPage : BasePageControl
	{
		public SettingsPage()
		{
			InitializeComponent();
		}

		#region Fields

		internal static NavigationItem NavItem = new NavigationItem("SettingsPage", "Системные настройки", "Укажите, пожалуйста, параметры соединения с сервером ЕИАС.", DRAMEVAN.Reporting.Client.CommonData.Properties.Resources.net_config_64);

		/// <summary>
		/// _settings is the copy the editors change; _prevSettings is the state last loaded or
		/// saved, and only exists so CanLeave can detect edits.
		/// </summary>
		readonly AppSettings.ConnectionSettings _settings = new AppSettings.ConnectionSettings();
		readonly AppSettings.ConnectionSettings _prevSettings = new AppSettings.ConnectionSettings();

		/// <summary>
		/// Starts true so that editor events raised during construction are ignored until Init has
		/// finished filling the editors.
		/// </summary>
		bool _isLoadingNow = true;

		/// <summary>
		/// Source of the stored server settings read by _InitServersList and committed by
		/// _SaveServers; a new one is fetched on every Init.
		/// </summary>
		UnitOfWork _settingsUow;

		#endregion

		#region Overridden Members

		internal override NavigationItem ThisNavItem { get { return NavItem; } }

		/// <summary>
		/// The cast yields null when the page was given data of another type; Init turns that case
		/// into an exception.
		/// </summary>
		internal SettingsPageData PageData { get { return base.PageData as SettingsPageData; } }

		internal override Color RightBottomButtonBackColor { get { return Color.Green; } }

		internal override void Init(object pageData)
		{
			base.Init(pageData);

            _settingsUow = MainForm.Global.DataAccess.GetSettingsUnitOfWork();

			if(PageData == null)
				throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

			//Вытаскиваем настройки соединения в локальную кэшируемую переменную, с которой и будем работать:
			_settings.CopyFrom(AppSettings.Global.Connection);
			_prevSettings.CopyFrom(AppSettings.Global.Connection);

			// Set before the editors are filled, so their CheckedChanged handlers return early
			// instead of writing back into _settings and toggling editor states mid-fill.
			_isLoadingNow = true;
			m_edtUseProxy.Checked = _settings.UseProxy;
			EditorHelpers.SetTextEditValue(m_edtProxyAddress, _settings.ProxyAddress);
			m_edtProxyPort.Value = _settings.ProxyPort;
			m_edtUseProxyAuth.Checked = _settings.UseProxyAuth;
			EditorHelpers.SetTextEditValue(m_edtProxyLogin, _settings.ProxyLogin);
			m_edtProxyPassword.Text = _settings.ProxyPassword;
			m_server.Init(_settings);
			_InitServersList();
			_isLoadingNow = false;

			// Enable states are derived from _settings, not from the editors, so this runs after
			// the fill is complete.
			_EnableProxyEditorsState();

			UpdateBottomButtons();
		}
		public override void ProcessDataUpdates()
		{
			// Rebuilds the whole list, discarding the current selection and any unsaved check
			// states shown in it.
			_InitServersList();
		}

		public override bool CanLeave()
		{
			// Cancel keeps the user on the page. Yes saves and stays on the page if saving fails.
			// No leaves with _settings unsaved; the next Init copies the global settings again.
			if(_settings.IsDifferFrom(_prevSettings))
			{
				DialogResult result = MsgBox.ShowYesNoCancelConfirmBox(ParentForm, "Системные настройки были изменены. Сохранить изменения?");
				
				if(result == DialogResult.Cancel)
					return false;
				if(result == DialogResult.Yes)
					if(!_SaveData())
						return false;
			}

			return true;
		}

		/// <summary>
		/// The address is required. An active system server also needs a certificate name that
		/// passes CryptoHelper.CheckCertificate. The other servers are checked last.
		/// </summary>
		bool _CheckData()
		{
			if(_settings.ServerAddress.IsEmpty())
			{
				MsgBox.ShowErrorBox(ParentForm, "Укажите, пожалуйста, адрес сервера.");
				return false;
			}
			if(_settings.IsActive && _settings.ClientCertificateDN.IsEmpty())
			{
				MsgBox.ShowErrorBox(ParentForm, string.Format("Укажите, пожалуйста, личный сертификат для сервера {0}.", "OBRONO"));
				return false;
			}

			//Проверка валидности сертификата личности: ------------------
			if(_settings.IsActive && !CryptoHelper.CheckCertificate(ParentForm, true, _settings.ClientCertificateDN, _settings.ClientCertificateSerial))
				return false;

			//Дополнительный блок - когда несколько серверов:
			if(!_CheckServersClientCertificate())
				return false;

			return true;
		}

		bool _CheckServersClientCertificate()
		{
			// Fewer than two items means only the system server entry added first by
			// _InitServersList, which _CheckData has already validated.
			if(m_lstServers.Items.Count < 2)
				return true;

			for(int i = 0; i < m_lstServers.Items.Count; i++)
			{
				// Items whose value is not a RemoteServer are skipped; each active one needs a
				// certificate that passes the same check.
				var server = m_lstServers.Items[i].Value as RemoteServer;
				if(server != null)
				{
					if(server.IsActive && server.ServerSettings.UserCertificate.IsEmpty())
					{
						MsgBox.ShowErrorBox(ParentForm, string.Format("Укажите, пожалуйста, личный сертификат для сервера {0}.", server.ServerName));
						return false;
					}
					//Проверка валидности сертификата личности: -------------
					if(server.IsActive && !CryptoHelper.CheckCertificate(ParentForm, true, server.ServerSettings.UserCertificate, server.ServerName, 
						server.ClientCertificateSerial))
						return false;
				}
			}

			return true;
		}

		bool _SaveData()
		{
			// Validation failure is the only path that returns false; nothing has been changed at
			// that point.
			if(!_CheckData())
				return false;

			try
			{
				// A logoff failure is logged and ignored, so the settings are still saved and the
				// servers still reinitialised.
				MainForm.Global.ServerManager.Logoff();
			}
			catch(Exception ex)
			{
				ApplicationLogger.Error(Errors.FormatError(ex));
			}

			// Global first, then the snapshot, so that after a save CanLeave sees no difference.
			AppSettings.Global.Connection.CopyFrom(_settings);
			_prevSettings.CopyFrom(AppSettings.Global.Connection);

			AppSettings.Global.Save();

            _SaveServers();

			// Reinitialisation follows the save, so the servers start with the stored settings.
			MainForm.Global.ServerManager.InitSystemServer();
			MainForm.Global.ServerManager.InitServers();
            MainForm.Global.InitUpgradeEvents();
			
			return true;
		}

		void _EnableProxyEditorsState()
		{
			// Address, port and the auth checkbox follow UseProxy; the nested call then handles
			// login and password.
			EditorHelpers.EnableEditControl(_settings.UseProxy, m_edtProxyAddress, m_edtProxyPort, m_edtUseProxyAuth);
			_EnableProxyAuthEditorsState();
		}

		void _EnableProxyAuthEditorsState()
		{
			// Login and password need both flags. Turning the proxy off disables them even while
			// UseProxyAuth stays true.
			EditorHelpers.EnableEditControl(_settings.UseProxy && _settings.UseProxyAuth, m_edtProxyLogin, m_edtProxyPassword);
		}

		#region Bottom Buttons

		protected override void UpdateBottomCenterButton()
		{
			// Disabled when the page was opened from the login page.
			m_btnCenter.Enabled = !PageData.FromLoginPage;
		}

		protected override void OnLeftButtonClick()
		{
			// Opened from login: returns to the login page explicitly rather than through the
			// navigation history.
			if(PageData.FromLoginPage)
			{
				MainForm.Global.NavigateTo(LoginPage.NavItem, false, null);
			}
			else
			{
				MainForm.Global.NavigateBack();
			}
		}

		protected override void OnRightButtonClick()
		{
			if(_SaveData())
				MsgBox.ShowInfoBox(ParentForm, "Настройки успешно сохранены.");
		}

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Images and the custom draw handler are attached only at run time, keeping the
			// designer free of resource lookups.
			if(!DesignMode)
			{
				m_btnRefreshServers.Image = ResourceHelper.GetResourceImage("refresh_16");
				m_btnSetMainServer.Image = ResourceHelper.GetResourceImage("star_green_16");

				m_lstServers.DrawItem += _OnServersListBoxDrawItem;

				_ViewCustomizations();
			}
		}

		#endregion

		#region Proxy Events

		void m_edtUseProxy_CheckedChanged(object sender, EventArgs e)
		{
			if(_isLoadingNow)
				return;

			// The enable states are refreshed only when the helper returns true.
			if(EditorHelpers.OnEditorValidated(m_edtUseProxy, ref _settings.UseProxy))
			{
				_EnableProxyEditorsState();
			}
		}

		void m_edtProxyAddress_Validated(object sender, EventArgs e)
		{
			if(_isLoadingNow)
				return;

			EditorHelpers.OnEditorValidated(m_edtProxyAddress, ref _settings.ProxyAddress);
		}

		void m_edtProxyPort_Validated(object sender, EventArgs e)
		{
			if(_isLoadingNow)
				return;

			EditorHelpers.OnEditorValidated(m_edtProxyPort, ref _settings.ProxyPort);
		}

		void m_edtUseProxyAuth_CheckedChanged(object sender, EventArgs e)
		{
			if(_isLoadingNow)
				return;

			if(EditorHelpers.OnEditorValidated(m_edtUseProxyAuth, ref _settings.UseProxyAuth))
			{
				_EnableProxyAuthEditorsState();
			}
		}

		void m_edtProxyLogin_Validated(object sender, EventArgs e)
		{
			if(_isLoadingNow)
				return;

			EditorHelpers.OnEditorValidated(m_edtProxyLogin, ref _settings.ProxyLogin);
		}

		void m_edtProxyPassword_Validated(object sender, EventArgs e)
		{
			if(_isLoadingNow)
				return;

			EditorHelpers.OnEditorValidated(m_edtProxyPassword, ref _settings.ProxyPassword);
		}

		void m_edtProxyPort_Spin(object sender, SpinEventArgs e)
		{
			if(_isLoadingNow)
				return;

			EditorHelpers.OnEditorValidated(m_edtProxyPort, ref _settings.ProxyPort);
		}
		#endregion

		void _InitServersList()
		{
			// The system server is always the first item. Stored servers follow, sorted by
			// ServerName ascending, each checked according to IsActive. A remote server flagged
			// IsMainServer becomes the selection.
			m_lstServers.Items.Clear();

            RemoteServerSystem ss = new RemoteServerSystem(MainForm.Global.ServerManager, ViewCustomizationSettings.ServerImage, MainForm.Global.FileStoreRepository);
			CheckedListBoxItem ssItem = new CheckedListBoxItem(ss, ss.ServerName, ss.IsActive ? CheckState.Checked : CheckState.Unchecked);
			m_lstServers.Items.Add(ssItem);

            using (XPCollection<ServerSettings> serversCollection = new XPCollection<ServerSettings>(_settingsUow))
			{
                // Создания сортировки
                SortingCollection sorting = new SortingCollection();
                sorting.Add(new SortProperty("ServerName", DevExpress.Xpo.DB.SortingDirection.Ascending));
                serversCollection.Sorting = sorting;

					foreach(ServerSettings ss2 in serversCollection)
					{
                    RemoteServer remoteServer = new RemoteServer(MainForm.Global.ServerManager, ss2, MainForm.Global.FileStoreRepository);
                    CheckedListBoxItem remoteServerItem = new CheckedListBoxItem(remoteServer, remoteServer.ServerName, remoteServer.IsActive ? CheckState.Checked : CheckState.Unchecked);
                    m_lstServers.Items.Add(remoteServerItem);
                    if(remoteServer.IsMainServer)
                        m_lstServers.SelectedItem = remoteServerItem;
                }
            }

		}

		/// <summary>
		/// Does nothing with one item. Otherwise it commits any item value that is ServerSettings
		/// with an open transaction, and then the unit of work itself.
		/// </summary>
		void _SaveServers()
		{
            //Ничего не делать, если в форму входит только 1 сервер (системный) и изменять нечего:
            if(m_lstServers.Items.Count < 2)
                return;

            // Сохранение данных из контрола в базу:
            for(int i = 0; i < m_lstServers.Items.Count; i++)
			{
				ServerSettings server = m_lstServers.Items[i].Value as ServerSettings;

                if(server != null && server.Session.InTransaction)
					server.Session.CommitTransaction();
			}

			//Сохраняем всю сессию:
            if(_settingsUow.InTransaction)
                _settingsUow.CommitTransaction();
		}

		void m_lstServers_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
		{
			// Remote servers keep their active flag in their ServerSettings; the system server
			// keeps it in _settings.IsActive. Unchecking the main server is undone: its item is
			// re-checked and it stays active.
			RemoteServer remoteServer = m_lstServers.Items[e.Index].Value as RemoteServer;
			RemoteServerSystem systemServer = m_lstServers.Items[e.Index].Value as RemoteServerSystem;

			if(remoteServer != null)
			{
				//Главный сервер всегда остаётся активным:
				if(remoteServer.ServerID == _settings.MainServer)
				{
					m_lstServers.Items[e.Index].CheckState = CheckState.Checked;
					remoteServer.ServerSettings.IsActive = true;
					return;
				}
				//Присваиваем состояние isActive:
				remoteServer.ServerSettings.IsActive = e.State == CheckState.Checked;
			}
			else if(systemServer != null)
			{
				//Главный сервер всегда остаётся активным:
				if(systemServer.ServerID == _settings.MainServer)
				{
					m_lstServers.Items[e.Index].CheckState = CheckState.Checked;
					_settings.IsActive = true;
					return;
				}
				//Присваиваем состояние isActive:
				_settings.IsActive = e.State == CheckState.Checked;
			}
		}

		void m_lstServers_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A remote server's own settings are shown together with the main server id; for any
			// other item the panel shows _settings.
			if(m_lstServers.Items.Count == 0)
				return;

			RemoteServer remoteServer = m_lstServers.Items[m_lstServers.SelectedIndex].Value as RemoteServer;

			if(remoteServer != null)
			{
				m_server.SetServerInfo(remoteServer.ServerSettings, _settings.MainServer);
			}
			else
			{
				m_server.SetServerInfo(_settings);
			}
		}

		int _GetCurrentTransportTypeIndex()
		{
			// TCP takes precedence: UseTcpTransport true gives 1 even if UseSecuredChannel is also
			// true. Otherwise secured gives 2, and neither gives 0.
			if(_settings.UseTcpTransport)
				return 1;

			return _settings.UseSecuredChannel ? 2 : 0;
		}

		void _OnServersListBoxDrawItem(object sender, ListBoxDrawItemEventArgs e)
		{
			// Only the item whose ServerID equals _settings.MainServer gets the marker image, so
			// changing MainServer moves the marker when the list redraws.
			RemoteServerBase rsb = e.Item as RemoteServerBase;
			if(rsb != null && rsb.ServerID == _settings.MainServer)
				e.Appearance.Image = DRAMEVAN.Reporting.Client.CommonData.Properties.Resources.is_main_server_bg;
		}

		void m_btnSetMainServer_Click(object sender, EventArgs e)
		{
			// The new main server is also checked, because ItemCheck keeps the main server active.
			RemoteServerBase selectedServer = m_lstServers.Items[m_lstServers.SelectedIndex].Value as RemoteServerBase;

			_settings.MainServer = selectedServer.ServerID;
			m_lstServers.Items[m_lstServers.SelectedIndex].CheckState = CheckState.Checked;
			m_server.UpdateView(false);
		}

		void m_btnRefreshServers_Click(object sender, EventArgs e)
		{
			// Only starts the asynchronous request; the list is not rebuilt here.
			MainForm.Global.ServerManager.GetServersListUpdatesAsync();
		}

        void _ViewCustomizations()
        {
            // Forces the server list and both buttons to be shown regardless of their earlier
            // visibility.
            lci_btnRefreshServers.Visibility = LayoutVisibility.Always;
            lci_btnSetMainServer.Visibility = LayoutVisibility.Always;
            lci_lstServers.Visibility = LayoutVisibility.Always;
        }
	}
}
