/*
 * Lets the user edit the global connection settings, the proxy options and a list of servers, and
 * writes them back on save. Init copies the global connection settings into a working copy and a
 * baseline, fills the editors while _isLoadingNow suppresses their handlers, and builds the server
 * list from records read through a unit of work, keeping a per-server baseline. Editor handlers,
 * the list's check boxes and the set-main button change the working copy or the server records,
 * and CanLeave compares both against their baselines before offering to save. _SaveData validates,
 * logs off, copies the working copy to the global settings, saves them, commits the server records
 * and reinitializes the servers. A refresh button starts an asynchronous server list update whose
 * progress and completion come back through handlers that marshal onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using Logging = DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Reporting.Client.DataSource;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other
{
    /// <summary>
    /// Init must run before anything else on the page is used. PageData, the unit of work, both
    /// baselines and the server list are set up only there, and CanLeave, _SaveData and the button
    /// handlers rely on them.
    /// </summary>
    internal class SettingsPage : BasePageControl
    {
        /// <summary>
        /// Shared static navigation entry. ThisNavItem returns it, so every instance of the page
        /// reports the same entry.
        /// </summary>
        internal static NavigationItem NavItem =
            new NavigationItem("SettingsPage", "Системные настройки",
                "Укажите, пожалуйста, параметры соединения с сервером ЕИАС.",
                Properties.Resources.net_config_64);
        internal override NavigationItem ThisNavItem { get { return NavItem; } }

        /// <summary>
        /// The as-cast yields null when the base data is another type. Init throws in that case, so
        /// UpdateBottomCenterButton and OnLeftButtonClick can read FromLoginPage directly once Init
        /// has succeeded.
        /// </summary>
        internal SettingsPageData PageData { get { return base.PageData as SettingsPageData; } }

        /// <summary>
        /// This unit of work supplies the stored server list. Its transaction is committed on save.
        /// </summary>
        private DevExpress.Xpo.UnitOfWork _settingsUow;
        /// <summary>
        /// Working copy written by the proxy editor handlers, the system entry's check box and the
        /// set-main button, and handed to m_server. The global settings receive it only in
        /// _SaveData.
        /// </summary>
        private readonly API.Misc.AppSettings.ConnectionSettings _settings =
            new API.Misc.AppSettings.ConnectionSettings();
        /// <summary>
        /// This is a snapshot of the global connection settings as loaded or last saved, used by
        /// CanLeave to detect unsaved edits.
        /// </summary>
        private readonly API.Misc.AppSettings.ConnectionSettings _prevSettings =
            new API.Misc.AppSettings.ConnectionSettings();
        /// <summary>
        /// This is the baseline of additional server settings, keyed by ServerId, used by
        /// _CheckServersChanges.
        /// </summary>
        private Dictionary<string, ServerSettingsItem> _serversSettingsPrevious; 
        /// <summary>
        /// Starts true so that editor events raised before Init has filled the controls do not
        /// write designer values into _settings.
        /// </summary>
        private bool _isLoadingNow = true;

        /// <summary>
        /// Конструктор класса страницы.
        /// </summary>
        public SettingsPage()
        {
            // Only builds the controls. All data is loaded later by Init.
            InitializeComponent();
        }

        /// <summary>
        /// The right bottom button, captioned as the save button in InitializeComponent, gets a
        /// green background on this page.
        /// </summary>
        internal override Color RightBottomButtonBackColor
        {
            get { return Color.Green; }
        }

        /// <summary>
        /// Инициализация страницы данными.
        /// </summary>
        /// <param name="pageData">Данные страницы.</param>
        internal override void Init(object pageData)
        {
            base.Init(pageData);

            // The unit of work must exist before _InitServersList runs below, because the stored
            // servers are read through it. _SaveServers later commits the same instance.
            _settingsUow = MainForm.Global.DataAccess.GetSettingsUnitOfWork();

            // The data must be a SettingsPageData. Other types are rejected because PageData would
            // be null.
            if (PageData == null)
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

            // Taskbar progress is enabled only when the OS major version is 6 and the minor
            // version is above 0. The refresh button turns it on regardless of this check.
            m_progress.ShowProgressInTaskBar = Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor > 0;

            // Both copies start identical to the global settings, so CanLeave sees no change until
            // a handler, the check boxes or the set-main button alter _settings.
            _settings.CopyFrom(API.Misc.AppSettings.Global.Connection);
            _prevSettings.CopyFrom(API.Misc.AppSettings.Global.Connection);

            // While this flag is set, the editor event handlers skip writing back into _settings.
            // Without it, filling the controls below would fire CheckedChanged and Validated and
            // copy half-loaded values.
            _isLoadingNow = true;

            m_edtUseProxy.Checked = _settings.UseProxy;

            EditorHelpers.SetTextEditValue(m_edtProxyAddress, _settings.ProxyAddress);
            // The spin editor accepts whole numbers up to 65535, limits set in
            // InitializeComponent.
            m_edtProxyPort.Value = _settings.ProxyPort;
            m_edtUseProxyAuth.Checked = _settings.UseProxyAuth;

            EditorHelpers.SetTextEditValue(m_edtProxyLogin, _settings.ProxyLogin);
            m_edtProxyPassword.Text = _settings.ProxyPassword;

            // m_server receives the same _settings instance, not a copy. SelectedIndexChanged
            // later hands it either this instance or a stored server's record.
            m_server.Init(_settings, true);
            // The returned dictionary is the baseline that _CheckServersChanges compares against
            // to detect unsaved edits to the additional servers.
            _serversSettingsPrevious = _InitServersList();

            // The flag must be cleared before the enable-state refresh so that later user edits
            // reach _settings.
            _isLoadingNow = false;

            // Enable states are computed from _settings, so they match the values just loaded
            // rather than whatever the editors held before.
            _EnableProxyEditorsState();
            UpdateBottomButtons();
        }

        /// <summary>
        /// Called when the server list update completes. It rebuilds the list, stops listening for
        /// progress, and hides the progress bar. The UI changes go through Invoke because this may
        /// run off the UI thread.
        /// </summary>
        public override void ProcessDataUpdates(UpdateType type)
        {
            // The rebuilt list's return value is discarded, so the change-detection baseline keeps
            // the values from Init or the last save.
            m_progress.Invoke(new Action(() => _InitServersList()));
            // This removes a subscription added by m_btnRefreshServers_Click, so later status
            // events no longer reach this page.
            MainForm.Global.ServerManager.SetUpdatesStatus -= ServerManager_SetUpdatesStatus;
            m_progress.Invoke(new Action(() =>
            {
                // The position is set to 1 before 100 so the bar visibly jumps to full even if it
                // was already at 100.
                m_progress.Position = 1;
                m_progress.Position = 100;
                // Taskbar progress, switched on by the refresh button, is turned off, and the
                // progress row collapses back to its initial hidden state.
                m_progress.ShowProgressInTaskBar = false;
                m_lciProgress.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            }));
        }

        /// <summary>
        /// Обработчик события нажатия кнопки отката к предыдущей странице.
        /// </summary>
        /// <returns>Нужно ли освобождать страницу.</returns>
        public override bool CanLeave()
        {
            // _CheckServersChanges returns true when nothing changed, so its negation means "some
            // server was edited". Either kind of change triggers the prompt.
            if (_settings.IsDifferFrom(_prevSettings) || !_CheckServersChanges())
            {
                // The dialog is owned by ParentForm. Any result other than Cancel or a failed Yes
                // lets the page be left.
                DialogResult r = MsgBox.ShowYesNoCancelConfirmBox(ParentForm,
                    "Системные настройки были изменены. Сохранить изменения?");
                if (r == DialogResult.Cancel)
                    return false;

                // A failed save (validation error) keeps the user on the page, the same as Cancel.
                // Choosing No leaves without saving.
                if (r == DialogResult.Yes && !_SaveData())
                    return false;
            }
            // No change, a No answer or a successful save all end here.
            return true;
        }

        /// <summary>
        /// Проверить правильность введенных данных.
        /// </summary>
        private bool _CheckData()
        {
            // The checks run in a fixed order and stop at the first failure, so one message is
            // shown per attempt. The server address is required even when the connection is
            // inactive.
            if (_settings.ServerAddress.IsEmpty())
            {
                MsgBox.ShowErrorBox(ParentForm, "Укажите, пожалуйста, адрес сервера ФАС.");
                return false;
            }

            // Login and password are not required while MainServer holds the empty-Guid string.
            if (_settings.IsActive && _settings.UserLogin.IsEmpty() && _settings.MainServer != Guid.Empty.ToString())
            {
                MsgBox.ShowErrorBox(ParentForm, "Укажите, пожалуйста, имя пользователя для сервера ФАС.");
                return false;
            }

            // The password is judged by UserPasswordCharsCount rather than by a text value, as is
            // done for the additional servers.
            if (_settings.IsActive && _settings.UserPasswordCharsCount == 0 && _settings.MainServer != Guid.Empty.ToString())
            {
                MsgBox.ShowErrorBox(ParentForm, "Укажите, пожалуйста, пароль для сервера ФАС.");
                return false;
            }

            // The certificate is checked only when both serial and issuer are non-empty and the
            // connection is active. An incomplete certificate is treated as no certificate.
            if (!Utils.IsNull(_settings.ClientCertificateCredentials.Serial) &&
                !Utils.IsNull(_settings.ClientCertificateCredentials.Issuer) &&
                _settings.ClientCertificateCredentials.Serial.Length > 0 &&
                _settings.ClientCertificateCredentials.Issuer.Length > 0 &&
                _settings.IsActive &&
                !API.Misc.CryptoHelper.CheckCertificate(ParentForm,
                                        true, _settings.ClientCertificateCredentials, DateTime.Now))
                return false;

            // The additional servers are checked only after the main connection passes:
            // certificates first, then logins and passwords.
            if (!_CheckServersClientCertificate()) return false;
            if (!_CheckServersLoginAndPassword()) return false;

            return true;
        }

        /// <summary>
        /// Requires a login and a non-empty password for each active server in the list except the
        /// main one. The message names the first server that fails.
        /// </summary>
        private bool _CheckServersLoginAndPassword()
        {
            // Index 0 is always the system server entry, so a count below 2 means there are no
            // additional servers to check.
            if (m_lstServers.Items.Count < 2)
                return true;

            foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in m_lstServers.Items)
            {
                var server = item.Value as RemoteServer;
                // The main server is skipped here because its credentials are checked through
                // _settings in _CheckData.
                if (server != null && server.ServerId != _settings.MainServer)
                {
                    // Inactive servers need no credentials. The login comes from SettingsUserLogin
                    // and the password count from the server's settings record.
                    if (server.IsActive && server.SettingsUserLogin.IsEmpty())
                    {
                        MsgBox.ShowErrorBox(ParentForm, "Укажите, пожалуйста, имя пользователя для сервера "+ server.ServerName + ".");
                        return false;
                    }

                    if (server.IsActive && server.ServerSettings.UserPasswordCharsCount == 0)
                    {
                        MsgBox.ShowErrorBox(ParentForm, "Укажите, пожалуйста, пароль для сервера " + server.ServerName + ".");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fails at the first active server whose certificate has both a serial and an issuer but
        /// does not pass CryptoHelper.CheckCertificate. Unlike the credentials check, the main
        /// server is not skipped here.
        /// </summary>
        private bool _CheckServersClientCertificate()
        {
            if (m_lstServers.Items.Count < 2)
                return true;

            // Each active server's certificate is checked against that server's own time
            // (SysTime), not the local clock used for the main connection.
            for (int i = 0; i < m_lstServers.Items.Count; i++)
            {
                var server = m_lstServers.Items[i].Value as RemoteServer;

                if (server != null && server.IsActive &&
                    !Utils.IsNull(server.ClientCertificateCredentials.Serial) &&
                    !Utils.IsNull(server.ClientCertificateCredentials.Issuer) &&
                    server.ClientCertificateCredentials.Serial.Length > 0 &&
                    server.ClientCertificateCredentials.Issuer.Length > 0 &&
                    server.IsActive &&
                    !API.Misc.CryptoHelper.CheckCertificate(ParentForm,
                        true, server.ServerName, server.ClientCertificateCredentials, server.SysTime))
                    return false;

            }
            return true;
        }

        /// <summary>
        /// Returns true when every listed server found in the baseline still has the same active
        /// flag, address, certificate, login, password bytes and port. The first difference returns
        /// false.
        /// </summary>
        private bool _CheckServersChanges()
        {
            if (m_lstServers.Items.Count < 2)
                return true;

            for (int i = 0; i < m_lstServers.Items.Count; i++)
            {
                var server = m_lstServers.Items[i].Value as RemoteServer;
                // Servers missing from the baseline, such as ones added by a refresh, are not
                // counted as changes.
                if (server != null && _serversSettingsPrevious.ContainsKey(server.ServerId))
                {
                    var ss = _serversSettingsPrevious[server.ServerId];
                    // A null password and an empty one count as equal, since both become an empty
                    // array before SequenceEqual. For example, a baseline of null against a
                    // current empty array is no change, while two differing one-byte arrays are a
                    // change.
                    if (ss.IsActive != server.IsActive ||
                        ss.ServerAddress != server.ServerAddress ||
                        ss.UserCertCredentials.IsDifferFrom(server.ClientCertificateCredentials) ||
                        ss.UserLogin != server.SettingsUserLogin ||
                        !(ss.UserPassword ?? new byte[0]).SequenceEqual(server.SettingsUserPassword ?? new byte[0]) ||
                        ss.ServerPort != server.ServerPort)
                        return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Сохранить системные настройки.
        /// </summary>
        private bool _SaveData()
        {
            // Nothing is logged off or written until every check passes, so a validation failure
            // leaves the current session untouched.
            if (!_CheckData())
                return false;

            // The system server shown ticked as the main server is kept active, as m_lstServers_ItemCheck keeps it.
            if (((DevExpress.XtraEditors.Controls.CheckedListBoxItem)m_lstServers.Items[0]).Value is API.RemoteServerSystem system && system.ServerId == _settings.MainServer)
                _settings.IsActive = true;

            try
            {
                // A failed logoff is only logged, so saving proceeds even if the server cannot be
                // reached.
                MainForm.Global.ServerManager.Logoff();
            }
            catch (Exception ex)
            {
                Logging.ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
            }

            // The global settings take the working copy only after validation has passed and
            // logoff has been attempted.
            API.Misc.AppSettings.Global.Connection.CopyFrom(_settings);
            // The baseline is reloaded from the global copy so that CanLeave sees no difference
            // right after a successful save.
            _prevSettings.CopyFrom(API.Misc.AppSettings.Global.Connection);
            // The settings are persisted once both in-memory copies agree.
            API.Misc.AppSettings.Global.Save();

            // Committing also resets the server baseline to the values that were just saved.
            _serversSettingsPrevious = _SaveServers();

            // The servers are reinitialized only after the settings file and the server sessions
            // have been written, so they pick up the new values.
            MainForm.Global.ServerManager.InitSystemServer();
            MainForm.Global.ServerManager.InitServers();

            MainForm.Global.InitUpgradeEvents();

            // True tells CanLeave and OnRightButtonClick that validation passed and the save ran
            // to the end.
            return true;
        }

        /// <summary>
        /// Установить доступность на редактирование для редакторов данных прокси-сервера.
        /// </summary>
        private void _EnableProxyEditorsState()
        {
            // The address, port and auth checkbox follow UseProxy alone. The login and password
            // editors are refreshed next because they depend on UseProxy too.
            EditorHelpers.EnableEditControl(_settings.UseProxy,
                                             m_edtProxyAddress, m_edtProxyPort, m_edtUseProxyAuth);
            _EnableProxyAuthEditorsState();
        }

        /// <summary>
        /// Установить доступность на редактирование для редакторов данных аутентификации на прокси-сервере.
        /// </summary>
        private void _EnableProxyAuthEditorsState()
        {
            // Both flags must be set. For example, UseProxy false with UseProxyAuth true still
            // disables login and password, and turning the proxy back on re-enables them.
            EditorHelpers.EnableEditControl(_settings.UseProxy && _settings.UseProxyAuth,
                                             m_edtProxyLogin, m_edtProxyPassword);
        }

        /// <summary>
        /// Обработчик события обновления состояния центральной кнопки страницы.
        /// </summary>
        protected override void UpdateBottomCenterButton()
        {
            // When the page is opened from the login page, the center button stays disabled.
            m_btnCenter.Enabled = !PageData.FromLoginPage;
        }

        /// <summary>
        /// Обработчик события нажатия левой кнопки.
        /// </summary>
        protected override void OnLeftButtonClick()
        {
            // From the login page, the left button returns there explicitly instead of going back
            // through history.
            if (PageData.FromLoginPage)
                MainForm.Global.NavigateTo(LoginPage.NavItem);
            else
                MainForm.Global.NavigateBack();
        }

        /// <summary>
        /// Обработчик события нажатия правой кнопки.
        /// </summary>
        protected override void OnRightButtonClick()
        {
            // The success message appears only when _SaveData returns true. On a validation
            // failure, _CheckData has already shown its error.
            if (_SaveData())
                MsgBox.ShowInfoBox(ParentForm, "Настройки успешно сохранены.");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the designer the method stops here, so the images are not loaded and the custom
            // drawing is not attached.
            if (DesignMode)
                return;
            m_btnRefreshServers.Image = ResourceHelper.GetResourceImage("refresh_16");
            m_btnSetMainServer.Image = ResourceHelper.GetResourceImage("star_green_16");
            // DrawItem is hooked here rather than in InitializeComponent, so custom drawing of the
            // main server starts with the first load.
            m_lstServers.DrawItem += _OnServersListBoxDrawItem;
            _ViewCustomizations();
        }

        /// <summary>
        /// The check boxes store their value on CheckedChanged, so a toggle takes effect and
        /// updates the enable states at once.
        /// </summary>
        private void m_edtUseProxy_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoadingNow)
                return;

            // The proxy editors are re-enabled only when the validated value was actually applied.
            if (EditorHelpers.OnEditorValidated(m_edtUseProxy, ref _settings.UseProxy))
                _EnableProxyEditorsState();
        }

        /// <summary>
        /// The text and spin editors store their value on Validated, which fires when focus leaves
        /// the editor after its value has passed validation. Each handler ignores events while Init
        /// is loading.
        /// </summary>
        private void m_edtProxyAddress_Validated(object sender, EventArgs e)
        {
            if (!_isLoadingNow)
                EditorHelpers.OnEditorValidated(m_edtProxyAddress, ref _settings.ProxyAddress);
        }

        private void m_edtProxyPort_Validated(object sender, EventArgs e)
        {
            if (!_isLoadingNow)
                EditorHelpers.OnEditorValidated(m_edtProxyPort, ref _settings.ProxyPort);
        }

        private void m_edtUseProxyAuth_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoadingNow)
                return;

            // Only the login and password editors depend on this flag, so only they are refreshed.
            if (EditorHelpers.OnEditorValidated(m_edtUseProxyAuth, ref _settings.UseProxyAuth))
                _EnableProxyAuthEditorsState();
        }

        private void m_edtProxyLogin_Validated(object sender, EventArgs e)
        {
            if (!_isLoadingNow)
                EditorHelpers.OnEditorValidated(m_edtProxyLogin, ref _settings.ProxyLogin);
        }

        private void m_edtProxyPassword_Validated(object sender, EventArgs e)
        {
            if (!_isLoadingNow)
                EditorHelpers.OnEditorValidated(m_edtProxyPassword, ref _settings.ProxyPassword);
        }

        /// <summary>
        /// Spinning does not raise Validated, so the port is stored here as well.
        /// </summary>
        private void m_edtProxyPort_Spin(object sender, DevExpress.XtraEditors.Controls.SpinEventArgs e)
        {
            if (!_isLoadingNow)
                EditorHelpers.OnEditorValidated(m_edtProxyPort, ref _settings.ProxyPort);
        }

        /// <summary>
        /// Rebuilds the list from scratch. The system server always comes first at index 0,
        /// followed by the stored servers sorted by name. Returns a snapshot of each stored server,
        /// keyed by ServerId. A duplicate ServerId makes Add throw.
        /// </summary>
        private Dictionary<string, ServerSettingsItem> _InitServersList()
        {
            // The baseline holds only stored servers. The system entry is never added, and its
            // changes are tracked through _settings against _prevSettings.
            var ret = new Dictionary<string, ServerSettingsItem>();
            // Clearing drops the previous entries, so each call creates fresh RemoteServer objects
            // for every stored record.
            m_lstServers.Items.Clear();
            var serverSystem = new API.RemoteServerSystem(MainForm.Global.ServerManager, ViewCustomizationSettings.ServerImage, MainForm.Global.FileStoreRepository);
            // The system entry appears checked when it is active or when it is the main server.
            // The stored servers below use only their IsActive flag.
            var itemSystem = new DevExpress.XtraEditors.Controls.CheckedListBoxItem(serverSystem, serverSystem.ServerName,
                serverSystem.IsActive || serverSystem.IsMainServer ? CheckState.Checked : CheckState.Unchecked, true);
            m_lstServers.Items.Add(itemSystem);
            // Stored records are read through _settingsUow in ascending ServerName order. The
            // collection is disposed when the loop ends.
            using (var servers = new DevExpress.Xpo.XPCollection<ServerSettings>(_settingsUow)
                                           { Sorting = new DevExpress.Xpo.SortingCollection(new DevExpress.Xpo.SortProperty("ServerName", DevExpress.Xpo.DB.SortingDirection.Ascending))})
            {
                foreach (var ss in servers)
                {
                    var rs = new RemoteServer(MainForm.Global.ServerManager, ss, MainForm.Global.FileStoreRepository);
                    var item = new DevExpress.XtraEditors.Controls.CheckedListBoxItem(rs, rs.ServerName, rs.IsActive ? CheckState.Checked : CheckState.Unchecked, true);
                    m_lstServers.Items.Add(item);
                    ret.Add(rs.ServerId, new ServerSettingsItem(rs));
                    if (rs.IsMainServer)
                    {
                        // The main server becomes the selected item, which raises
                        // SelectedIndexChanged and loads its details into m_server.
                        m_lstServers.SelectedItem = item;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Commits each server's pending session transaction and then the page's unit of work.
        /// Returns the new baseline, which is empty when only the system server is listed.
        /// </summary>
        private Dictionary<string, ServerSettingsItem> _SaveServers()
        {
            var ret = new Dictionary<string, ServerSettingsItem>();
            if (m_lstServers.Items.Count < 2)
                return ret;

            for (int i = 0; i < m_lstServers.Items.Count; i++)
            {
                var server = m_lstServers.Items[i].Value as RemoteServer;
                // Entries whose value is not a RemoteServer are skipped, so the new baseline holds
                // only those that are.
                if (server == null) continue;
                var serverSettings = server.ServerSettings;
                // Only server sessions with an open transaction are committed. The page's unit of
                // work is committed after all of them.
                if (serverSettings.Session.InTransaction)
                    serverSettings.Session.CommitTransaction();
                ret.Add(server.ServerId, new ServerSettingsItem(server));
            }
            if (_settingsUow.InTransaction)
                _settingsUow.CommitTransaction();
            return ret;
        }

        /// <summary>
        /// The main server cannot be deactivated. Unchecking it is reverted to Checked and it is
        /// kept active. Any other entry's check state is copied to its IsActive flag.
        /// </summary>
        private void m_lstServers_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            // The item's value is tried as a stored server first. The system-server branch is used
            // only when that cast fails.
            var server = ((DevExpress.XtraEditors.Controls.CheckedListBoxItem)m_lstServers.Items[e.Index]).Value as RemoteServer;
            var system = ((DevExpress.XtraEditors.Controls.CheckedListBoxItem)m_lstServers.Items[e.Index]).Value as API.RemoteServerSystem;
            if (server != null)
            {
                if (server.ServerId == _settings.MainServer)
                {
                    m_lstServers.Items[e.Index].CheckState = CheckState.Checked;
                    server.ServerSettings.IsActive = true;
                    return;
                }
                server.ServerSettings.IsActive = e.State == CheckState.Checked;
            }
            else if (system != null)
            {
                if (system.ServerId == _settings.MainServer)
                {
                    m_lstServers.Items[e.Index].CheckState = CheckState.Checked;
                    _settings.IsActive = true;
                    return;
                }
                // The system entry's state lives in _settings.IsActive rather than in a settings
                // record, so CanLeave detects its change through _prevSettings.
                _settings.IsActive = e.State == CheckState.Checked;
            }
        }

        private void m_lstServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty list is ignored because the method would otherwise index with
            // SelectedIndex.
            if (m_lstServers.Items.Count == 0)
                return;
            // A stored server shows its settings record together with the main server id. Any
            // other entry shows the working copy.
            var serverBase = ((DevExpress.XtraEditors.Controls.CheckedListBoxItem)m_lstServers.Items[m_lstServers.SelectedIndex]).Value as RemoteServer;
            if (serverBase != null)
                m_server.SetServerInfo(serverBase.ServerSettings, _settings.MainServer);
            else
                m_server.SetServerInfo(_settings, true);
        }

        /// <summary>
        /// Maps the transport to an index: 0 is plain, 1 is TCP, and 2 is the secured channel. TCP
        /// takes precedence over the secured flag.
        /// </summary>
        private int _GetCurrentTransportTypeIndex()
        {
            // For example, UseTcpTransport true gives 1 whatever UseSecuredChannel is, and both
            // false gives 0.
            if (_settings.UseTcpTransport) return 1;
            return (!_settings.UseSecuredChannel ? 0 : 2);
        }

        private void _OnServersListBoxDrawItem(object sender, DevExpress.XtraEditors.ListBoxDrawItemEventArgs e)
        {
            // Only the main server is custom-drawn, with a highlight when selected, a badge image,
            // and a bold name. All other items fall through to default drawing because Handled
            // stays false.
            var server = e.Item as RemoteServerBase;
            if (server == null)
                return;
            if (server.ServerId == _settings.MainServer)
            {
                int width = Properties.Resources.is_main_server_bg.Width;
                int height = Properties.Resources.is_main_server_bg.Height;
                int y = e.Bounds.Y;
                if (m_lstServers.SelectedIndex == e.Index)
                {
                    e.Graphics.FillRectangle(Brushes.Bisque, e.Bounds);
                }
                // The badge is drawn at x = 1 in its own size, at the top of the row, and is not
                // scaled to the row height.
                e.Graphics.DrawImage(Properties.Resources.is_main_server_bg, 1, y, width, height);
                Font font = new Font(e.Appearance.Font, FontStyle.Bold);
                // The text starts 2 px to the right of the badge image. For example, a 16 px wide
                // image puts the text at Bounds.X + 18.
                e.Graphics.DrawString(server.ServerName, font, Brushes.Black, e.Bounds.X + width + 2, e.Bounds.Y);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Makes the selected entry the main server and forces it checked, because ItemCheck would
        /// not let the main server stay unchecked. This relies on an item being selected.
        /// </summary>
        private void m_btnSetMainServer_Click(object sender, EventArgs e)
        {
            // SelectedIndex is used directly as an index into the list. The chosen entry's
            // ServerId becomes the main server id in the working copy.
            var serverBase = ((DevExpress.XtraEditors.Controls.CheckedListBoxItem)m_lstServers.Items[m_lstServers.SelectedIndex]).Value as RemoteServerBase;
            if (serverBase != null)
                _settings.MainServer = serverBase.ServerId;
            // The id is stored before the check state changes, so any ItemCheck raised by this
            // assignment already treats the entry as the main server.
            m_lstServers.Items[m_lstServers.SelectedIndex].CheckState = CheckState.Checked;
            m_server.UpdateView(false);
        }

        private void m_btnRefreshServers_Click(object sender, EventArgs e)
        {
            // The handler added here is removed in ProcessDataUpdates once the refresh finishes.
            MainForm.Global.ServerManager.SetUpdatesStatus += ServerManager_SetUpdatesStatus;
            m_progress.ShowProgressInTaskBar = true;
            // The progress row stays visible until ProcessDataUpdates collapses it.
            m_lciProgress.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            // The refresh runs asynchronously. Progress arrives through SetUpdatesStatus and
            // completion through ProcessDataUpdates, both possibly on another thread.
            MainForm.Global.ServerManager.GetServersListUpdatesAsync();
        }

        private void ServerManager_SetUpdatesStatus(object sender, API.DataSource.RemoteServer.RemoteServerBase.UpdatesStatusEventArgs e)
        {
            // Invoke marshals the progress update onto the UI thread. StatusValue is truncated to
            // int.
            m_progress.Invoke(new Action(() => m_progress.Position = (int)e.StatusValue));
        }

        private void _ViewCustomizations()
        {
            // All three server-list layout items are made visible on every load.
            lci_lstServers.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            lci_btnRefreshServers.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            lci_btnSetMainServer.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Designer-created controls. The numbered layout items and empty spaces are referenced
        /// only in InitializeComponent, where they position the controls.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraEditors.TextEdit m_edtProxyAddress;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraEditors.CheckEdit m_edtUseProxyAuth;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraEditors.CheckEdit m_edtUseProxy;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.TextEdit m_edtProxyLogin;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraEditors.TextEdit m_edtProxyPassword;
        private DevExpress.XtraEditors.SpinEdit m_edtProxyPort;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.ServerControl m_server;
        private DevExpress.XtraLayout.LayoutControlItem lci_serverSettings;
        private DevExpress.XtraEditors.CheckedListBoxControl m_lstServers;
        private DevExpress.XtraLayout.LayoutControlItem lci_lstServers;
        private DevExpress.XtraEditors.SimpleButton m_btnSetMainServer;
        private DevExpress.XtraEditors.SimpleButton m_btnRefreshServers;
        private DevExpress.XtraLayout.LayoutControlItem lci_btnRefreshServers;
        private DevExpress.XtraLayout.LayoutControlItem lci_btnSetMainServer;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem7;
        private DevExpress.XtraEditors.ProgressBarControl m_progress;
        private DevExpress.XtraLayout.LayoutControlItem m_lciProgress;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem6;

        /// <summary>
        /// Disposes components when called through Dispose(), then defers to the base class for the
        /// remaining controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the server list with its refresh and set-main buttons at the left,
        /// the server details control to its right, a progress row that starts hidden, and a proxy
        /// group at the bottom. It wires every event handler except DrawItem, which OnLoad
        /// attaches.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsPage));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_progress = new DevExpress.XtraEditors.ProgressBarControl();
            this.m_btnSetMainServer = new DevExpress.XtraEditors.SimpleButton();
            this.m_lstServers = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.m_edtProxyPassword = new DevExpress.XtraEditors.TextEdit();
            this.m_edtProxyLogin = new DevExpress.XtraEditors.TextEdit();
            this.m_edtUseProxy = new DevExpress.XtraEditors.CheckEdit();
            this.m_btnRefreshServers = new DevExpress.XtraEditors.SimpleButton();
            this.m_edtUseProxyAuth = new DevExpress.XtraEditors.CheckEdit();
            this.m_edtProxyPort = new DevExpress.XtraEditors.SpinEdit();
            this.m_edtProxyAddress = new DevExpress.XtraEditors.TextEdit();
            this.m_server = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.ServerControl();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_serverSettings = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_lstServers = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_btnRefreshServers = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_btnSetMainServer = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem7 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.m_lciProgress = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem6 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_progress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lstServers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyLogin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUseProxy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUseProxyAuth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_serverSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_lstServers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_btnRefreshServers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_btnSetMainServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_layout);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            this.m_panelContent.TabIndex = 0;
            // 
            // m_btnRight
            // 
            this.m_btnRight.Image = ((System.Drawing.Image)(resources.GetObject("m_btnRight.Image")));
            this.m_btnRight.Text = "Сохранить...";
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Controls.Add(this.m_progress);
            this.m_layout.Controls.Add(this.m_btnSetMainServer);
            this.m_layout.Controls.Add(this.m_lstServers);
            this.m_layout.Controls.Add(this.m_edtProxyPassword);
            this.m_layout.Controls.Add(this.m_edtProxyLogin);
            this.m_layout.Controls.Add(this.m_edtUseProxy);
            this.m_layout.Controls.Add(this.m_btnRefreshServers);
            this.m_layout.Controls.Add(this.m_edtUseProxyAuth);
            this.m_layout.Controls.Add(this.m_edtProxyPort);
            this.m_layout.Controls.Add(this.m_edtProxyAddress);
            this.m_layout.Controls.Add(this.m_server);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(4, 4);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 428);
            this.m_layout.TabIndex = 0;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_progress
            // 
            this.m_progress.EditValue = 15;
            this.m_progress.Location = new System.Drawing.Point(238, 231);
            this.m_progress.Name = "m_progress";
            this.m_progress.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
            this.m_progress.Properties.ShowTitle = true;
            this.m_progress.ShowProgressInTaskBar = true;
            this.m_progress.Size = new System.Drawing.Size(622, 20);
            this.m_progress.StyleController = this.m_layout;
            this.m_progress.TabIndex = 16;
            this.m_progress.Visible = false;
            // 
            // m_btnSetMainServer
            // 
            this.m_btnSetMainServer.Location = new System.Drawing.Point(54, 228);
            this.m_btnSetMainServer.Name = "m_btnSetMainServer";
            this.m_btnSetMainServer.Size = new System.Drawing.Size(161, 22);
            this.m_btnSetMainServer.StyleController = this.m_layout;
            this.m_btnSetMainServer.TabIndex = 15;
            this.m_btnSetMainServer.Text = "Сделать главным";
            this.m_btnSetMainServer.ToolTip = "Сделать выделенный сервер главным сервером соединений";
            this.m_btnSetMainServer.Click += new System.EventHandler(this.m_btnSetMainServer_Click);
            // 
            // m_lstServers
            // 
            this.m_lstServers.Location = new System.Drawing.Point(17, 17);
            this.m_lstServers.Name = "m_lstServers";
            this.m_lstServers.Size = new System.Drawing.Size(198, 207);
            this.m_lstServers.StyleController = this.m_layout;
            this.m_lstServers.TabIndex = 13;
            this.m_lstServers.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.m_lstServers_ItemCheck);
            this.m_lstServers.SelectedIndexChanged += new System.EventHandler(this.m_lstServers_SelectedIndexChanged);
            // 
            // m_edtProxyPassword
            // 
            this.m_edtProxyPassword.EditValue = "proxy_password";
            this.m_edtProxyPassword.Location = new System.Drawing.Point(381, 377);
            this.m_edtProxyPassword.Name = "m_edtProxyPassword";
            this.m_edtProxyPassword.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtProxyPassword.Properties.Appearance.Options.UseFont = true;
            this.m_edtProxyPassword.Properties.PasswordChar = '•';
            this.m_edtProxyPassword.Size = new System.Drawing.Size(486, 22);
            this.m_edtProxyPassword.StyleController = this.m_layout;
            this.m_edtProxyPassword.TabIndex = 10;
            this.m_edtProxyPassword.Validated += new System.EventHandler(this.m_edtProxyPassword_Validated);
            // 
            // m_edtProxyLogin
            // 
            this.m_edtProxyLogin.EditValue = "proxy_login";
            this.m_edtProxyLogin.Location = new System.Drawing.Point(92, 377);
            this.m_edtProxyLogin.Name = "m_edtProxyLogin";
            this.m_edtProxyLogin.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtProxyLogin.Properties.Appearance.Options.UseFont = true;
            this.m_edtProxyLogin.Size = new System.Drawing.Size(223, 22);
            this.m_edtProxyLogin.StyleController = this.m_layout;
            this.m_edtProxyLogin.TabIndex = 9;
            this.m_edtProxyLogin.Validated += new System.EventHandler(this.m_edtProxyLogin_Validated);
            // 
            // m_edtUseProxy
            // 
            this.m_edtUseProxy.Location = new System.Drawing.Point(31, 289);
            this.m_edtUseProxy.Name = "m_edtUseProxy";
            this.m_edtUseProxy.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.m_edtUseProxy.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtUseProxy.Properties.Appearance.Options.UseFont = true;
            this.m_edtUseProxy.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtUseProxy.Properties.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_edtUseProxy.Properties.AutoHeight = false;
            this.m_edtUseProxy.Properties.Caption = "Использовать прокси-сервер для соединения";
            this.m_edtUseProxy.Size = new System.Drawing.Size(834, 22);
            this.m_edtUseProxy.StyleController = this.m_layout;
            this.m_edtUseProxy.TabIndex = 7;
            this.m_edtUseProxy.CheckedChanged += new System.EventHandler(this.m_edtUseProxy_CheckedChanged);
            // 
            // m_btnRefreshServers
            // 
            this.m_btnRefreshServers.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.m_btnRefreshServers.Location = new System.Drawing.Point(17, 228);
            this.m_btnRefreshServers.Name = "m_btnRefreshServers";
            this.m_btnRefreshServers.Size = new System.Drawing.Size(33, 22);
            this.m_btnRefreshServers.StyleController = this.m_layout;
            this.m_btnRefreshServers.TabIndex = 14;
            this.m_btnRefreshServers.ToolTip = "Обновить список серверов";
            this.m_btnRefreshServers.Click += new System.EventHandler(this.m_btnRefreshServers_Click);
            // 
            // m_edtUseProxyAuth
            // 
            this.m_edtUseProxyAuth.Location = new System.Drawing.Point(43, 349);
            this.m_edtUseProxyAuth.Name = "m_edtUseProxyAuth";
            this.m_edtUseProxyAuth.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.m_edtUseProxyAuth.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtUseProxyAuth.Properties.Appearance.Options.UseFont = true;
            this.m_edtUseProxyAuth.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtUseProxyAuth.Properties.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_edtUseProxyAuth.Properties.AutoHeight = false;
            this.m_edtUseProxyAuth.Properties.Caption = "Аутентификация на прокси-сервере (если необходимо)";
            this.m_edtUseProxyAuth.Size = new System.Drawing.Size(822, 22);
            this.m_edtUseProxyAuth.StyleController = this.m_layout;
            this.m_edtUseProxyAuth.TabIndex = 6;
            this.m_edtUseProxyAuth.TabStop = false;
            this.m_edtUseProxyAuth.CheckedChanged += new System.EventHandler(this.m_edtUseProxyAuth_CheckedChanged);
            // 
            // m_edtProxyPort
            // 
            this.m_edtProxyPort.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_edtProxyPort.Location = new System.Drawing.Point(801, 319);
            this.m_edtProxyPort.Name = "m_edtProxyPort";
            this.m_edtProxyPort.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtProxyPort.Properties.Appearance.Options.UseFont = true;
            this.m_edtProxyPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.m_edtProxyPort.Properties.DisplayFormat.FormatString = "d0";
            this.m_edtProxyPort.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.m_edtProxyPort.Properties.IsFloatValue = false;
            this.m_edtProxyPort.Properties.Mask.EditMask = "d0";
            this.m_edtProxyPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.m_edtProxyPort.Size = new System.Drawing.Size(64, 22);
            this.m_edtProxyPort.StyleController = this.m_layout;
            this.m_edtProxyPort.TabIndex = 9;
            this.m_edtProxyPort.Spin += new DevExpress.XtraEditors.Controls.SpinEventHandler(this.m_edtProxyPort_Spin);
            this.m_edtProxyPort.Validated += new System.EventHandler(this.m_edtProxyPort_Validated);
            // 
            // m_edtProxyAddress
            // 
            this.m_edtProxyAddress.EditValue = "proxy";
            this.m_edtProxyAddress.Location = new System.Drawing.Point(83, 319);
            this.m_edtProxyAddress.Name = "m_edtProxyAddress";
            this.m_edtProxyAddress.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtProxyAddress.Properties.Appearance.Options.UseFont = true;
            this.m_edtProxyAddress.Size = new System.Drawing.Size(662, 22);
            this.m_edtProxyAddress.StyleController = this.m_layout;
            this.m_edtProxyAddress.TabIndex = 8;
            this.m_edtProxyAddress.Validated += new System.EventHandler(this.m_edtProxyAddress_Validated);
            // 
            // m_server
            // 
            this.m_server.Location = new System.Drawing.Point(219, 17);
            this.m_server.Name = "m_server";
            this.m_server.Size = new System.Drawing.Size(660, 211);
            this.m_server.TabIndex = 12;
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AllowDrawBackground = false;
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_layoutRoot.CustomizationFormText = "Root";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem3,
            this.emptySpaceItem4,
            this.layoutControlGroup2,
            this.lci_serverSettings,
            this.lci_lstServers,
            this.lci_btnRefreshServers,
            this.lci_btnSetMainServer,
            this.emptySpaceItem7,
            this.emptySpaceItem5,
            this.m_lciProgress,
            this.emptySpaceItem2,
            this.emptySpaceItem6});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "Root";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 428);
            this.m_layoutRoot.TextVisible = false;
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.CustomizationFormText = "emptySpaceItem3";
            this.emptySpaceItem3.Location = new System.Drawing.Point(881, 0);
            this.emptySpaceItem3.MaxSize = new System.Drawing.Size(15, 0);
            this.emptySpaceItem3.MinSize = new System.Drawing.Size(15, 10);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(15, 428);
            this.emptySpaceItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem4
            // 
            this.emptySpaceItem4.AllowHotTrack = false;
            this.emptySpaceItem4.CustomizationFormText = "emptySpaceItem4";
            this.emptySpaceItem4.Location = new System.Drawing.Point(0, 0);
            this.emptySpaceItem4.MaxSize = new System.Drawing.Size(15, 0);
            this.emptySpaceItem4.MinSize = new System.Drawing.Size(15, 24);
            this.emptySpaceItem4.Name = "emptySpaceItem4";
            this.emptySpaceItem4.Size = new System.Drawing.Size(15, 428);
            this.emptySpaceItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.CustomizationFormText = " Прокси-сервер ";
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem3,
            this.layoutControlItem6,
            this.layoutControlItem1,
            this.layoutControlItem7,
            this.emptySpaceItem1,
            this.layoutControlItem4,
            this.layoutControlItem8});
            this.layoutControlGroup2.Location = new System.Drawing.Point(15, 252);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Size = new System.Drawing.Size(866, 161);
            this.layoutControlGroup2.Text = " Прокси-сервер ";
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.m_edtProxyAddress;
            this.layoutControlItem3.CustomizationFormText = "Адрес:";
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItem3.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem3.MinSize = new System.Drawing.Size(106, 30);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem3.Size = new System.Drawing.Size(722, 30);
            this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem3.Text = "Адрес:";
            this.layoutControlItem3.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(44, 16);
            this.layoutControlItem3.TextToControlDistance = 8;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.m_edtUseProxyAuth;
            this.layoutControlItem6.CustomizationFormText = " ";
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 60);
            this.layoutControlItem6.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem6.MinSize = new System.Drawing.Size(106, 30);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem6.Size = new System.Drawing.Size(842, 30);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6.Text = " ";
            this.layoutControlItem6.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(4, 16);
            this.layoutControlItem6.TextToControlDistance = 8;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_edtUseProxy;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(58, 30);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(842, 30);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.m_edtProxyLogin;
            this.layoutControlItem7.CustomizationFormText = "Логин:";
            this.layoutControlItem7.Location = new System.Drawing.Point(11, 90);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(279, 26);
            this.layoutControlItem7.Text = "Логин:";
            this.layoutControlItem7.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem7.TextSize = new System.Drawing.Size(44, 16);
            this.layoutControlItem7.TextToControlDistance = 8;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 90);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(11, 26);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.m_edtProxyPort;
            this.layoutControlItem4.CustomizationFormText = "Порт:";
            this.layoutControlItem4.Location = new System.Drawing.Point(722, 30);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(120, 30);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(120, 30);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem4.Size = new System.Drawing.Size(120, 30);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.Text = "Порт:";
            this.layoutControlItem4.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(40, 16);
            this.layoutControlItem4.TextToControlDistance = 8;
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.m_edtProxyPassword;
            this.layoutControlItem8.CustomizationFormText = "Пароль:";
            this.layoutControlItem8.Location = new System.Drawing.Point(290, 90);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(552, 26);
            this.layoutControlItem8.Text = "Пароль:";
            this.layoutControlItem8.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem8.TextSize = new System.Drawing.Size(54, 16);
            this.layoutControlItem8.TextToControlDistance = 8;
            // 
            // lci_serverSettings
            // 
            this.lci_serverSettings.Control = this.m_server;
            this.lci_serverSettings.CustomizationFormText = "layoutControlItem2";
            this.lci_serverSettings.Location = new System.Drawing.Point(217, 15);
            this.lci_serverSettings.MinSize = new System.Drawing.Size(104, 24);
            this.lci_serverSettings.Name = "lci_serverSettings";
            this.lci_serverSettings.Size = new System.Drawing.Size(664, 215);
            this.lci_serverSettings.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lci_serverSettings.TextSize = new System.Drawing.Size(0, 0);
            this.lci_serverSettings.TextVisible = false;
            // 
            // lci_lstServers
            // 
            this.lci_lstServers.Control = this.m_lstServers;
            this.lci_lstServers.CustomizationFormText = "layoutControlItem5";
            this.lci_lstServers.Location = new System.Drawing.Point(15, 15);
            this.lci_lstServers.MinSize = new System.Drawing.Size(60, 10);
            this.lci_lstServers.Name = "lci_lstServers";
            this.lci_lstServers.Size = new System.Drawing.Size(202, 211);
            this.lci_lstServers.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lci_lstServers.TextSize = new System.Drawing.Size(0, 0);
            this.lci_lstServers.TextVisible = false;
            // 
            // lci_btnRefreshServers
            // 
            this.lci_btnRefreshServers.Control = this.m_btnRefreshServers;
            this.lci_btnRefreshServers.CustomizationFormText = "layoutControlItem9";
            this.lci_btnRefreshServers.Location = new System.Drawing.Point(15, 226);
            this.lci_btnRefreshServers.MaxSize = new System.Drawing.Size(0, 26);
            this.lci_btnRefreshServers.MinSize = new System.Drawing.Size(16, 26);
            this.lci_btnRefreshServers.Name = "lci_btnRefreshServers";
            this.lci_btnRefreshServers.Size = new System.Drawing.Size(37, 26);
            this.lci_btnRefreshServers.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lci_btnRefreshServers.TextSize = new System.Drawing.Size(0, 0);
            this.lci_btnRefreshServers.TextVisible = false;
            // 
            // lci_btnSetMainServer
            // 
            this.lci_btnSetMainServer.Control = this.m_btnSetMainServer;
            this.lci_btnSetMainServer.CustomizationFormText = "layoutControlItem10";
            this.lci_btnSetMainServer.Location = new System.Drawing.Point(52, 226);
            this.lci_btnSetMainServer.MaxSize = new System.Drawing.Size(0, 26);
            this.lci_btnSetMainServer.MinSize = new System.Drawing.Size(16, 26);
            this.lci_btnSetMainServer.Name = "lci_btnSetMainServer";
            this.lci_btnSetMainServer.Size = new System.Drawing.Size(165, 26);
            this.lci_btnSetMainServer.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lci_btnSetMainServer.TextSize = new System.Drawing.Size(0, 0);
            this.lci_btnSetMainServer.TextVisible = false;
            // 
            // emptySpaceItem7
            // 
            this.emptySpaceItem7.AllowHotTrack = false;
            this.emptySpaceItem7.CustomizationFormText = "emptySpaceItem7";
            this.emptySpaceItem7.Location = new System.Drawing.Point(15, 0);
            this.emptySpaceItem7.MaxSize = new System.Drawing.Size(0, 15);
            this.emptySpaceItem7.MinSize = new System.Drawing.Size(10, 15);
            this.emptySpaceItem7.Name = "emptySpaceItem7";
            this.emptySpaceItem7.Size = new System.Drawing.Size(866, 15);
            this.emptySpaceItem7.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem7.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem5
            // 
            this.emptySpaceItem5.AllowHotTrack = false;
            this.emptySpaceItem5.CustomizationFormText = "emptySpaceItem5";
            this.emptySpaceItem5.Location = new System.Drawing.Point(15, 413);
            this.emptySpaceItem5.MaxSize = new System.Drawing.Size(0, 15);
            this.emptySpaceItem5.MinSize = new System.Drawing.Size(104, 15);
            this.emptySpaceItem5.Name = "emptySpaceItem5";
            this.emptySpaceItem5.Size = new System.Drawing.Size(866, 15);
            this.emptySpaceItem5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem5.TextSize = new System.Drawing.Size(0, 0);
            // 
            // m_lciProgress
            // 
            this.m_lciProgress.Control = this.m_progress;
            this.m_lciProgress.CustomizationFormText = "layoutControlItem2";
            this.m_lciProgress.Location = new System.Drawing.Point(237, 230);
            this.m_lciProgress.MaxSize = new System.Drawing.Size(0, 22);
            this.m_lciProgress.MinSize = new System.Drawing.Size(58, 22);
            this.m_lciProgress.Name = "m_lciProgress";
            this.m_lciProgress.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.m_lciProgress.Size = new System.Drawing.Size(624, 22);
            this.m_lciProgress.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.m_lciProgress.TextSize = new System.Drawing.Size(0, 0);
            this.m_lciProgress.TextVisible = false;
            this.m_lciProgress.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.CustomizationFormText = "emptySpaceItem2";
            this.emptySpaceItem2.Location = new System.Drawing.Point(217, 230);
            this.emptySpaceItem2.MaxSize = new System.Drawing.Size(0, 22);
            this.emptySpaceItem2.MinSize = new System.Drawing.Size(10, 22);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(20, 22);
            this.emptySpaceItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem6
            // 
            this.emptySpaceItem6.AllowHotTrack = false;
            this.emptySpaceItem6.CustomizationFormText = "emptySpaceItem6";
            this.emptySpaceItem6.Location = new System.Drawing.Point(861, 230);
            this.emptySpaceItem6.Name = "emptySpaceItem6";
            this.emptySpaceItem6.Size = new System.Drawing.Size(20, 22);
            this.emptySpaceItem6.TextSize = new System.Drawing.Size(0, 0);
            // 
            // SettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "SettingsPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_progress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lstServers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyLogin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUseProxy.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUseProxyAuth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_serverSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_lstServers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_btnRefreshServers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_btnSetMainServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
