/*
 * Main window of the desk client. It builds its header, navigation strip, content panel and status
 * bar in code, and Init then creates the data layer, file stores and server manager before opening
 * the login page. NavigateTo and the Back/Forward methods all go through _ShowPage, which creates
 * a page control by reflection from the page's static NavItem, swaps it into the content panel,
 * and keeps a history list with a current index. Server events are re-posted to the UI thread with
 * BeginInvoke before they touch labels or the current page. Four timers drive update requests,
 * queued alerts, important-message checks and a one-shot certificate check, and all four are
 * stopped on close before logoff.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Messages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Misc.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using Microsoft.Win32;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;
using Timer = System.Windows.Forms.Timer;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    /// <summary>
    /// Главное окно: заголовок текущей страницы, цепочка навигации, сама страница и строка состояния.
    /// Страницы открываются по их NavigationItem; история переходов позволяет вернуться назад и снова
    /// вперед. Окно держит данные программы (DataAccess, FileStoreRepository, ServerManager), запускает
    /// получение обновлений с серверов и показывает оповещения.
    /// </summary>
    public class MainForm : XtraForm
    {
        #region Глобальный экземпляр и данные программы

        /// <summary>
        /// Static and settable. The GetServer and GetServerTime helpers read it without a null
        /// check, so it must be assigned, and Init must have run, before any of them is called.
        /// </summary>
        public static MainForm Global { get; set; }

        /// <summary>
        /// Null until Init runs. _ShowPage, ProcessCmdKey and the status methods read MainServer
        /// from it, so navigation also requires Init to have been called.
        /// </summary>
        public RemoteServerManager ServerManager { get; private set; }

        public Data DataAccess { get; private set; }

        public FileStoreRepository FileStoreRepository { get; private set; }

        /// <summary>
        /// Пользователь перешел к сообщению из оповещения о важном сообщении.
        /// </summary>
        public bool IsNavigatedFromHighImportanceMessage { get; set; }

        #endregion

        #region Навигация

        /// <summary>
        /// История переходов; _historyIndex - текущая страница.
        /// </summary>
        private readonly List<NavigationHistoryItem> _history = new List<NavigationHistoryItem>();
        /// <summary>
        /// -1 means the history is empty. In that case CurrentNavItem returns null and NavigateTo
        /// always starts a new history.
        /// </summary>
        private int _historyIndex = -1;
        /// <summary>
        /// The single page control hosted in m_panelContent. It is replaced and disposed on every
        /// successful navigation.
        /// </summary>
        private BasePageControl _currentPage;

        /// <summary>
        /// Static cache shared by all instances. It is filled once, on first use, by _GetPageTypes.
        /// </summary>
        private static Dictionary<NavigationItem, Type> _pageTypes;

        #endregion

        #region Компоненты окна

        /// <summary>
        /// Owns the tooltip, both alert controls and the timers, and is disposed in Dispose.
        /// </summary>
        private readonly System.ComponentModel.IContainer components = new System.ComponentModel.Container();
        private Panel m_panelHeader;
        private PictureBox m_picPage;
        private Label m_lblCaption;
        private Label m_lblDescription;
        private NavigationList m_navigationList;
        private Panel m_panelContent;
        private StatusStrip m_statusBar;
        private ToolStripStatusLabel m_lblConnection;
        private ToolStripStatusLabel m_lblUser;
        private ToolStripStatusLabel m_lblMessages;
        private ToolStripStatusLabel m_lblDecisions;
        private ToolStripStatusLabel m_lblHistory;
        private ToolStripStatusLabel m_lblUpdates;
        private ToolStripProgressBar m_progress;
        private ToolTip m_toolTipHint;
        private AlertControl m_alertControl;
        /// <summary>
        /// AutoFormDelay is int.MaxValue, so important-message alerts do not close on their own.
        /// They are closed by a click on them or by CloseMessageWarningAlert.
        /// </summary>
        private AlertControl m_alertImportant;

        /// <summary>
        /// Проверка сроков действия клиентских сертификатов (включается главным меню).
        /// </summary>
        internal Timer m_timerCheckCerts;
        /// <summary>
        /// Its interval is set only in StartUpdates; until then it is not enabled.
        /// </summary>
        private Timer m_timerUpdates;
        /// <summary>
        /// Ticks every second and shows every alert queued since the previous tick.
        /// </summary>
        private Timer m_timerAlerts;
        /// <summary>
        /// Ticks every 60 seconds once StartCheckForImportantEvents enables it.
        /// </summary>
        private Timer m_timerImportantEvents;

        #endregion

        /// <summary>
        /// Важные сообщения, о которых уже показано оповещение.
        /// </summary>
        private readonly HashSet<string> _alertedImportantMessages = new HashSet<string>();

        /// <summary>
        /// The most recently started updater. Keeping it lets RunApplicationUpdater skip a launch
        /// while this process is still running.
        /// </summary>
        private Process _updaterProcess;

        /// <summary>
        /// Only builds the controls. Init must be called afterwards to create the data and the
        /// server objects.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }

        #region Инициализация

        /// <summary>
        /// The controls are added to the form in this order: fill panel first, then navigation
        /// list, header and status bar. WinForms docks the last-added control first, so the fill
        /// panel gets whatever space the bars leave.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            m_picPage = new PictureBox { Location = new Point(8, 4), Size = new Size(64, 64), SizeMode = PictureBoxSizeMode.Zoom };
            m_lblCaption = new Label
            {
                Location = new Point(80, 6), AutoSize = true,
                Font = new Font("Tahoma", 18F, FontStyle.Bold, GraphicsUnit.Pixel, 204), ForeColor = Color.SteelBlue
            };
            m_lblDescription = new Label
            {
                Location = new Point(82, 34), Size = new Size(820, 36), AutoEllipsis = true,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 204)
            };
            m_panelHeader = new Panel { Dock = DockStyle.Top, Height = 72, BackColor = Color.White };
            m_panelHeader.Controls.Add(m_picPage);
            m_panelHeader.Controls.Add(m_lblCaption);
            m_panelHeader.Controls.Add(m_lblDescription);

            m_navigationList = new NavigationList { Dock = DockStyle.Top };
            m_navigationList.MenuClick += m_navigationList_MenuClick;

            m_panelContent = new Panel { Dock = DockStyle.Fill };

            m_lblConnection = new ToolStripStatusLabel { Text = "Нет подключения к серверу" };
            m_lblUser = new ToolStripStatusLabel();
            m_lblMessages = new ToolStripStatusLabel { IsLink = true };
            m_lblMessages.Click += m_lblMessages_Click;
            // Принятые решения и журнал уведомлений открываются из строки состояния после входа.
            m_lblDecisions = new ToolStripStatusLabel { IsLink = true, Text = DecisionListPage.NavItem.Caption, Visible = false };
            m_lblDecisions.Click += (s, e) => NavigateTo(DecisionListPage.NavItem, true, new DecisionListPageData());
            m_lblHistory = new ToolStripStatusLabel { IsLink = true, Text = ViewCustomizationSettings.HistoryPage, Visible = false };
            m_lblHistory.Click += (s, e) => NavigateTo(HistoryPage.NavItem, true, null);
            m_lblUpdates = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleRight };
            m_progress = new ToolStripProgressBar { Visible = false, Size = new Size(150, 16) };
            m_statusBar = new StatusStrip();
            m_statusBar.Items.AddRange(new ToolStripItem[] { m_lblConnection, m_lblUser, m_lblMessages, m_lblDecisions, m_lblHistory, m_lblUpdates, m_progress });

            m_toolTipHint = new ToolTip(components) { IsBalloon = true, ToolTipTitle = "Что нового" };

            m_alertControl = new AlertControl(components) { AllowHtmlText = true };
            m_alertControl.AlertClick += m_alertControl_AlertClick;
            m_alertImportant = new AlertControl(components) { AllowHtmlText = true, AutoFormDelay = int.MaxValue };
            m_alertImportant.AlertClick += m_alertImportant_AlertClick;

            m_timerCheckCerts = new Timer(components) { Interval = 1000 };
            m_timerCheckCerts.Tick += m_timerCheckCerts_Tick;
            m_timerUpdates = new Timer(components);
            m_timerUpdates.Tick += m_timerUpdates_Tick;
            m_timerAlerts = new Timer(components) { Interval = 1000 };
            m_timerAlerts.Tick += m_timerAlerts_Tick;
            m_timerImportantEvents = new Timer(components) { Interval = 60000 };
            m_timerImportantEvents.Tick += m_timerImportantEvents_Tick;

            Controls.Add(m_panelContent);
            Controls.Add(m_navigationList);
            Controls.Add(m_panelHeader);
            Controls.Add(m_statusBar);

            Text = ViewCustomizationSettings.AssembylTitle;
            Icon = Resources.dramevan;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(920, 640);
            MinimumSize = new Size(800, 600);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Создает данные программы и серверы по настройкам и открывает страницу входа.
        /// </summary>
        public bool Init()
        {
            // The file stores live under AppDataPath\<company>\<product>, with "Files" and
            // "Transfer" subfolders. Invalid path characters in the company and product names are
            // replaced first.
            DataAccess = Data.Global;
            var dataPath = Path.Combine(AppSettings.AppDataPath, Utils.ReplaceInvalidPathChars(Application.CompanyName),
                                        Utils.ReplaceInvalidPathChars(Application.ProductName));
            FileStoreRepository = new FileStoreRepository(new FileStore(Path.Combine(dataPath, "Files")),
                                                          new FileStore(Path.Combine(dataPath, "Transfer")));
            // The manager receives the same Data instance, global settings and file repository
            // that the rest of the form uses.
            ServerManager = new RemoteServerManager(DataAccess, AppSettings.Global, FileStoreRepository, ViewCustomizationSettings.ServerImage);
            ServerManager.InitSystemServer();
            ServerManager.InitServers();
            // The handler is attached after InitServers so the event is wired on the fully
            // initialised manager. InitUpgradeEvents then attaches per-server handlers to the
            // servers that now exist.
            ServerManager.SetUpdatesStatus += Server_SetUpdatesStatus;
            InitUpgradeEvents();

            // Resets the history to the login page alone. The method always returns true.
            NavigateTo(LoginPage.NavItem);
            return true;
        }

        /// <summary>
        /// Подписка на события обновлений всех серверов (после пересоздания серверов - заново).
        /// </summary>
        public void InitUpgradeEvents()
        {
            // Removing each handler before adding it keeps exactly one subscription when this runs
            // again on server objects that are already wired.
            foreach (var server in _AllServers())
            {
                server.GotUpdates -= Server_GotUpdates;
                server.GotUpdates += Server_GotUpdates;
                server.GotCertificatesUpdates -= Server_GotCertificatesUpdates;
                server.GotCertificatesUpdates += Server_GotCertificatesUpdates;
                server.OnStatusUpdate -= Server_OnStatusUpdate;
                server.OnStatusUpdate += Server_OnStatusUpdate;
                server.OnAfterConnectionUpdate -= Server_OnAfterConnectionUpdate;
                server.OnAfterConnectionUpdate += Server_OnAfterConnectionUpdate;
            }
        }

        private IEnumerable<RemoteServerBase> _AllServers()
        {
            // A copy of ServersList with the reserve server appended when it is set. This way the
            // reserve server receives the same update and status handlers.
            var servers = new List<RemoteServerBase>(ServerManager.ServersList);
            if (ServerManager.ReserveServer != null)
                servers.Add(ServerManager.ReserveServer);
            return servers;
        }

        /// <summary>
        /// Переданные при запуске учетные данные (логин и клиентский сертификат) становятся настройками
        /// соединения серверов; серверы создаются заново.
        /// </summary>
        public void ChangeServersSettings()
        {
            // With no start-up parameters the settings and servers are left unchanged.
            var parameters = Program.InputParametrs;
            if (parameters == null)
                return;

            AppSettings.Global.Connection.UserLogin = parameters.Login;
            AppSettings.Global.Connection.ClientCertificateCredentials = parameters.CertCredentials;
            // OfType skips entries that are not RemoteServer. The certificate is stored per server
            // id in the data layer.
            foreach (var server in ServerManager.ServersList.OfType<RemoteServer>())
                DataAccess.SetClientCertiticate(server.ServerId, parameters.CertCredentials);

            // InitUpgradeEvents must follow InitServers, because handlers are attached only to the
            // servers currently in the list.
            ServerManager.InitSystemServer();
            ServerManager.InitServers();
            InitUpgradeEvents();
        }

        #endregion

        #region Серверы объектов

        /// <summary>
        /// Resolves through Global.ServerManager by id. The overloads below chain down to an id:
        /// Response goes via its Request, and MessageFile goes via its Message.
        /// </summary>
        public static RemoteServerBase GetServer(string serverId)
        {
            return Global.ServerManager.GetServer(serverId);
        }

        public static RemoteServerBase GetServer(Request request)
        {
            return GetServer(request.ServerGuid);
        }

        public static RemoteServerBase GetServer(Response response)
        {
            return GetServer(response.Request);
        }

        public static RemoteServerBase GetServer(Message message)
        {
            return GetServer(message.ServerGuid);
        }

        public static RemoteServerBase GetServer(MessageFile file)
        {
            return GetServer(file.Message);
        }

        public static RemoteServerBase GetServer(StorageFile file)
        {
            return GetServer(file.ServerGuid);
        }

        /// <summary>
        /// Время сервера, к которому относится объект.
        /// </summary>
        public static DateTime GetServerTime(Request request)
        {
            // SysTime is read directly from the resolved server, so the object's server id must
            // resolve to a server.
            return GetServer(request).SysTime;
        }

        public static DateTime GetServerTime(Response response)
        {
            return GetServer(response).SysTime;
        }

        public static DateTime GetServerTime(Message message)
        {
            return GetServer(message).SysTime;
        }

        public static DateTime GetServerTime(StorageFile file)
        {
            return GetServer(file).SysTime;
        }

        /// <summary>
        /// Дата сервера, к которому относится запрос.
        /// </summary>
        public static DateTime GetServerDate(Request request)
        {
            return GetServer(request).SysDate;
        }

        #endregion

        #region Навигация

        /// <summary>
        /// Открыть страницу. replaceCurrent = true - открываемая страница занимает место текущей, а текущая
        /// остается в истории позади нее (к ней вернет NavigateBack), страницы "вперед" из истории удаляются;
        /// false - история начинается заново с открываемой страницы (меню, вход в систему). Страница, которая
        /// не разрешает уход с нее (CanLeave), остается открытой.
        /// </summary>
        internal void NavigateTo(NavigationItem item, bool replaceCurrent = false, object data = null)
        {
            // A page that refuses to be left blocks navigation entirely; history and the current
            // page stay as they are.
            if (_currentPage != null && !_currentPage.CanLeave())
                return;

            var entry = new NavigationHistoryItem(item, data);
            // The page is shown before the history is touched. If creating or initialising it
            // throws, the history is unchanged. _ShowPage also relies on _historyIndex still
            // pointing at the outgoing page's entry.
            _ShowPage(entry);

            // Example: history [A,B,C] with index 1 after a Back, then NavigateTo(D, true).
            // RemoveRange(2, 3-1-1 = 1) drops C, D is added, and the result is [A,B,D] with index
            // 2. With replaceCurrent false or an empty history, the result is [D] with index 0.
            if (replaceCurrent && _historyIndex >= 0)
                _history.RemoveRange(_historyIndex + 1, _history.Count - _historyIndex - 1);
            else
                _history.Clear();
            _history.Add(entry);
            _historyIndex = _history.Count - 1;
        }

        /// <summary>
        /// Вернуться на предыдущую страницу истории.
        /// </summary>
        public void NavigateBack()
        {
            _NavigateHistory(-1);
        }

        /// <summary>
        /// Перейти на следующую страницу истории (после возврата назад).
        /// </summary>
        public void NavigateForward()
        {
            _NavigateHistory(1);
        }

        private void _NavigateHistory(int step)
        {
            // Going Back from the first entry or Forward from the last one is a no-op. Entries
            // beyond the index are kept, which is what makes Forward possible after Back.
            var index = _historyIndex + step;
            if (index < 0 || index >= _history.Count)
                return;
            if (_currentPage != null && !_currentPage.CanLeave())
                return;

            // The index moves only after _ShowPage, so the leaving page's data is saved into its
            // own entry and not the target's.
            _ShowPage(_history[index]);
            _historyIndex = index;
        }

        /// <summary>
        /// Текущая страница истории.
        /// </summary>
        internal NavigationItem CurrentNavItem
        {
            get { return _historyIndex >= 0 ? _history[_historyIndex].Page : null; }
        }

        private void _ShowPage(NavigationHistoryItem entry)
        {
            // Every visit creates a new page instance, initialised from the data stored in the
            // history entry.
            var page = _CreatePage(entry.Page);
            try
            {
                // If Init throws, the new page is disposed and the exception propagates. The
                // current page stays on screen and in place.
                page.Init(entry.PageData);
            }
            catch
            {
                page.Dispose();
                throw;
            }

            // Данные уходящей страницы (она могла их заменить) сохраняются в ее записи истории.
            if (_currentPage != null && _historyIndex >= 0)
                _history[_historyIndex].PageData = _currentPage.PageData;

            // The new page is added before the old one is removed, inside one Suspend/Resume pair,
            // so the panel lays out once. The old page is disposed here and must not be reused.
            var oldPage = _currentPage;
            m_panelContent.SuspendLayout();
            page.Dock = DockStyle.Fill;
            m_panelContent.Controls.Add(page);
            if (oldPage != null)
            {
                m_panelContent.Controls.Remove(oldPage);
                oldPage.Dispose();
            }
            m_panelContent.ResumeLayout();
            _currentPage = page;

            m_picPage.Image = page.Image;
            m_lblCaption.Text = page.Caption;
            m_lblDescription.Text = page.Description;
            // The flag passed is false on the main menu and login pages, and whenever the main
            // server is not connected.
            m_navigationList.ShowPage(entry.Page, entry.Page != MainMenuPage.NavItem && entry.Page != LoginPage.NavItem && ServerManager.MainServer.IsConnected);
            // Taken from the page, so Enter triggers whatever button the new page designates.
            AcceptButton = page.AcceptButton;

            // These run after the page is docked and the header is set. The page therefore loads
            // data with its final size and can change the description through SetDescriptionText.
            page.LoadData();
            page.UpdateStates();
            page.AfterPageNavigationProcecessed();
        }

        private static BasePageControl _CreatePage(NavigationItem item)
        {
            Type type;
            // An item with no matching page class throws, naming the item's key.
            if (!_GetPageTypes().TryGetValue(item, out type))
                throw new Exception("Не найдена страница " + item.Key + ".");
            // The true argument allows a non-public parameterless constructor on page classes.
            return (BasePageControl)Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// Страницы программы по их NavItem (статическое поле каждого класса страницы).
        /// </summary>
        private static Dictionary<NavigationItem, Type> _GetPageTypes()
        {
            if (_pageTypes != null)
                return _pageTypes;
            var types = new Dictionary<NavigationItem, Type>();
            // Scans only this assembly, and only non-abstract subclasses of BasePageControl.
            foreach (var type in typeof(MainForm).Assembly.GetTypes()
                         .Where(t => !t.IsAbstract && typeof(BasePageControl).IsAssignableFrom(t)))
            {
                // Only a static field named exactly NavItem, of type NavigationItem and declared
                // on the class itself, registers a page. Classes without one are skipped.
                var field = type.GetField("NavItem", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field == null || field.FieldType != typeof(NavigationItem))
                    continue;
                try
                {
                    var item = (NavigationItem)field.GetValue(null);
                    // A null item is ignored. If two classes expose the same item, the later one
                    // in GetTypes order replaces the earlier.
                    if (item != null)
                        types[item] = type;
                }
                catch (Exception ex)
                {
                    // A failure reading the field, for example a throwing static initializer, is
                    // logged and only that class is skipped.
                    ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                }
            }
            return _pageTypes = types;
        }

        private void m_navigationList_MenuClick(object sender, EventArgs e)
        {
            // Opening the main menu starts a new history. Errors are logged and shown instead of
            // escaping the event handler.
            try
            {
                NavigateTo(MainMenuPage.NavItem);
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(this, "Ошибка при переходе на страницу.", ex);
            }
        }

        /// <summary>
        /// F1 после входа в систему - страница справки (HelpBrowserPage).
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // keyData includes modifier keys, so only a plain F1 matches and combinations such as
            // Shift+F1 go to the base handler. F1 is also ignored until the main server is
            // connected.
            if (keyData != Keys.F1 || !ServerManager.MainServer.IsConnected)
                return base.ProcessCmdKey(ref msg, keyData);
            // Opened with replaceCurrent true, so Back returns to the page the user was on.
            // Returning true marks the key as handled.
            NavigateTo(HelpBrowserPage.NavItem, true);
            return true;
        }

        /// <summary>
        /// Текст описания текущей страницы.
        /// </summary>
        public void SetDescriptionText(string text)
        {
            m_lblDescription.Text = text;
        }

        public void UpdateMenus()
        {
            if (_currentPage != null)
                _currentPage.UpdateMenus();
        }

        #endregion

        #region Состояние соединения и оповещения

        /// <summary>
        /// Строка состояния: соединение с главным сервером, пользователь и подключенные серверы.
        /// </summary>
        public void UpdateConnectionStatus()
        {
            // Server events can arrive off the UI thread, so the call is re-posted with
            // BeginInvoke and the label work runs only on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(UpdateConnectionStatus));
                return;
            }
            var main = ServerManager.MainServer;
            var connected = ServerManager.GetConnectedServers();
            // Checked in order: connecting, then connected, then disconnected. A server that is
            // connecting never shows the count.
            if (main.IsConnecting)
                m_lblConnection.Text = "Подключение к серверу " + main.ServerName + "...";
            else if (main.IsConnected)
                m_lblConnection.Text = string.Format("Подключено серверов: {0} из {1}", connected.Count,
                                                     ServerManager.ServersList.Count(s => s.IsActive || s == main));
            else
                m_lblConnection.Text = "Нет подключения к серверу";
            m_lblUser.Text = main.IsConnected ? ServerManager.UserDescription : string.Empty;
        }

        /// <summary>
        /// Значки строки состояния: непрочитанные сообщения.
        /// </summary>
        public void UpdateNotifyIcons()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(UpdateNotifyIcons));
                return;
            }
            // Both links are shown only while the main server is connected.
            m_lblDecisions.Visible = m_lblHistory.Visible = ServerManager.MainServer.IsConnected;
            if (!ServerManager.MainServer.IsConnected)
            {
                m_lblMessages.Text = string.Empty;
                m_lblMessages.Image = null;
                return;
            }
            // A count of zero clears both the text and the icon, so the label takes no space.
            var count = PageHelper.GetNotOpenedMessagesCount();
            m_lblMessages.Text = count > 0 ? string.Format("Новых сообщений: {0}", count) : string.Empty;
            m_lblMessages.Image = count > 0 ? Resources.new_16 : null;
        }

        /// <summary>
        /// Clicks are ignored while disconnected, because the label can keep its last text until
        /// UpdateNotifyIcons runs.
        /// </summary>
        private void m_lblMessages_Click(object sender, EventArgs e)
        {
            if (ServerManager.MainServer.IsConnected)
                NavigateTo(MessagesListPage.NavItem, true, null);
        }

        /// <summary>
        /// Показывать ли подсказку об изменениях текущей версии: флаг "ASver_версия", который сохраняет
        /// страница справки (HelpBrowserPage); пока он не сохранен - defaultValue.
        /// </summary>
        public static bool AvaibleUpdateHint(bool defaultValue)
        {
            // The value name is "ASver_" followed by the entry assembly's version. A missing key
            // or value returns defaultValue. An existing value is converted with
            // SafeConvert.ToBoolean, with defaultValue as the fallback.
            var info = new DramevanAssemblyInfo(Assembly.GetEntryAssembly());
            using (var key = Registry.CurrentUser.OpenSubKey(AppSettingsBase.AppRegPath + "\\Helpdata"))
            {
                var value = key == null ? null : key.GetValue("ASver_" + info.Version);
                return value == null ? defaultValue : SafeConvert.ToBoolean(value, defaultValue);
            }
        }

        /// <summary>
        /// Подсказка об изменениях текущей версии у точки location текущей страницы.
        /// </summary>
        public void ShowUpdateHint(Point location)
        {
            // Shown for 15000 ms at a location relative to the current page. Nothing is shown when
            // no page is open.
            if (_currentPage != null)
                m_toolTipHint.Show(Resources.CurrentVersionChanges, _currentPage, location, 15000);
        }

        #endregion

        #region Ход передачи данных

        public void Server_ReportProgressStart(object sender, RemoteServerBase.ReportProgressStartEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new RemoteServerBase.ReportProgressStartEventHandler(Server_ReportProgressStart), sender, e);
                return;
            }
            // A new transfer resets the bar to its minimum. Its ID goes into Tag so later progress
            // reports can be matched to it.
            m_progress.Minimum = e.Min;
            m_progress.Maximum = e.Max;
            m_progress.Value = e.Min;
            m_progress.Tag = e.ID;
            m_progress.Visible = true;
        }

        public void Server_ReportProgress(object sender, RemoteServerBase.ReportProgressEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new RemoteServerBase.ReportProgressEventHandler(Server_ReportProgress), sender, e);
                return;
            }
            // Reports for any other ID are dropped, so only the most recently started transfer
            // moves the bar.
            if (!Equals(m_progress.Tag, e.ID))
                return;
            // The value is clamped because ToolStripProgressBar rejects values outside its range.
            // Example: Min 0, Max 100, Current 130 gives Value 100 and hides the bar; Current -5
            // gives 0.
            m_progress.Value = Math.Max(m_progress.Minimum, Math.Min(m_progress.Maximum, e.Current));
            if (e.Current >= m_progress.Maximum)
                m_progress.Visible = false;
        }

        private void Server_SetUpdatesStatus(object sender, RemoteServerBase.UpdatesStatusEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new RemoteServerBase.UpdatesStatusEventHandler(Server_SetUpdatesStatus), sender, e);
                return;
            }
            // Shows the server name and its percentage, for example "Main: обновление (40%)".
            m_lblUpdates.Text = string.Format("{0}: обновление ({1}%)", e.Server.ServerName, e.StatusValue);
        }

        private void Server_OnStatusUpdate(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(Server_OnStatusUpdate), sender, e);
                return;
            }
            // Only StatusUpdateEventArgs from a RemoteServerBase sender change the label; any
            // other combination is ignored.
            var args = e as RemoteServerBase.StatusUpdateEventArgs;
            var server = sender as RemoteServerBase;
            if (args != null && server != null)
                m_lblUpdates.Text = server.ServerName + ": " + args.Message;
        }

        private void Server_OnAfterConnectionUpdate(object sender, EventArgs e)
        {
            // No Invoke is needed here, because UpdateConnectionStatus marshals itself to the UI
            // thread.
            UpdateConnectionStatus();
        }

        #endregion

        #region Обновления с серверов

        /// <summary>
        /// Запуск получения обновлений со всех подключенных серверов: сразу и затем с периодом из
        /// настроек (CheckUpdatesTimeout, секунды); оповещения об обновлениях показываются по мере
        /// поступления.
        /// </summary>
        public void StartUpdates()
        {
            // The interval is CheckUpdatesTimeout seconds with a floor of 10. A setting of 5 gives
            // 10000 ms, and 60 gives 60000 ms.
            m_timerUpdates.Interval = Math.Max(10, AppSettings.Global.Common.CheckUpdatesTimeout) * 1000;
            m_timerUpdates.Enabled = true;
            m_timerAlerts.Enabled = true;
            // Requests start at once for every connected server instead of waiting for the first
            // tick.
            ServerManager.GetServersListUpdatesAsync();
            foreach (var server in ServerManager.GetConnectedServers())
                _RequestUpdates(server);
        }

        /// <summary>
        /// Получение обновлений с одного сервера (после входа на него).
        /// </summary>
        public void StartUpdatesServer(string serverId)
        {
            var server = ServerManager.GetServer(serverId);
            if (server != null)
                _RequestUpdates(server);
        }

        private void _RequestUpdates(RemoteServerBase server)
        {
            // Disconnected servers are skipped without error.
            if (!server.IsConnected)
                return;
            try
            {
                server.GetServerSettingsUpdatesAsync();
                server.GetCertificatesUpdatesAsync();
                server.GetUpdatesAsync(false);
                server.GetChildUpdatesAsync();
                server.GetUsersUpdatesAsync();
                // Сообщения - после пользователей: отправитель сообщения ищется среди них (см. Server_GotUpdates).
                if (server.LastUserUpdateTimeStamp > 0)
                    server.GetMessageUpdatesAsync(false);
                server.GetNormDocUpdatesAsync();
                server.GetDecisionUpdatesAsync();
                server.GetTemplateBlankUpdatesAsync();
                server.GetRequestCalendarUpdatesAsync(false);
                server.GetLocalFilesUpdatesAsync();
                server.GetStoreFilesUpdatesAsync();
                server.GetTemplateParticipantStateUpdatesAsync();
            }
            catch (Exception ex)
            {
                // An exception while starting any request skips the remaining requests for this
                // server. The error is passed to the manager's connection state and the status bar
                // is refreshed.
                Logger.Application.Error(Errors.FormatError(ex, "Application"));
                ServerManager.UpdateConnectionState(ex);
                UpdateConnectionStatus();
            }
        }

        private void m_timerUpdates_Tick(object sender, EventArgs e)
        {
            // Each tick requests updates from the servers that are connected at that moment.
            foreach (var server in ServerManager.GetConnectedServers())
                _RequestUpdates(server);
        }

        private void Server_GotUpdates(object sender, RemoteServerBase.GotUpdatesEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new RemoteServerBase.GotUpdatesEventHandler(Server_GotUpdates), sender, e);
                return;
            }
            // A failed update is logged and refreshes the connection status. Neither the page nor
            // the icons are touched.
            if (!e.Succeded)
            {
                Logger.Application.Error("Ошибка получения обновлений (сервер " + e.Server.ServerName + "): " + e.Message);
                UpdateConnectionStatus();
                return;
            }
            m_lblUpdates.Text = e.Server.ServerName + ": данные обновлены " + DateTime.Now.ToString("HH:mm");
            // ServerSetting updates re-apply server settings. User updates trigger the message
            // request that _RequestUpdates held back.
            if (e.Type == UpdateType.ServerSetting)
                ServerManager.UpdateServersSettings();
            if (e.Type == UpdateType.User)
                e.Server.GetMessageUpdatesAsync(false);
            try
            {
                // The current page decides itself how to react to the update type. Message updates
                // also re-run the important-message check before the unread count is refreshed.
                if (_currentPage != null)
                    _currentPage.ProcessDataUpdates(e.Type);
                if (e.Type == UpdateType.Message)
                    _CheckImportantMessages();
                UpdateNotifyIcons();
            }
            catch (Exception ex)
            {
                // Errors from page processing are only logged, because this handler runs for every
                // incoming update.
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
            }
        }

        /// <summary>
        /// Полученные с сервера сертификаты устанавливаются в хранилища пользователя.
        /// </summary>
        private void Server_GotCertificatesUpdates(object sender, RemoteServerBase.GotUpdatesEventArgs e)
        {
            // A new installer is built for each successful certificate update, from the form's
            // Data and ServerManager.
            if (e.Succeded)
                new CertificatesInstaller(DataAccess, ServerManager).Install();
            else
                Logger.Certificates.Error("Ошибка получения сертификатов (сервер " + e.Server.ServerName + "): " + e.Message);
        }

        /// <summary>
        /// Оповещения об обновлениях (новые запросы, ответы, сообщения, документы).
        /// </summary>
        private void m_timerAlerts_Tick(object sender, EventArgs e)
        {
            AlertInfo info;
            // The queue is drained completely on each tick, so all alerts gathered during the last
            // second are shown at once.
            while ((info = AlertsManager.Global.GetNextAlert()) != null)
                m_alertControl.Show(this, info);
        }

        private void m_alertControl_AlertClick(object sender, AlertClickEventArgs e)
        {
            try
            {
                // The tag's type selects the target page. A Request goes to the fill page when
                // IsRequest is true and to the tariff-set blank page otherwise. A Response page
                // gets both the request and response guids.
                var tag = e.Info.Tag;
                if (tag is Message)
                    NavigateTo(MessagesListPage.NavItem, true, tag);
                else if (tag is Request)
                    NavigateTo(((Request)tag).IsRequest ? RequestForFillPage.NavItem : TariffSetBlankForFillPage.NavItem, true, new RequestPageData(((Request)tag).Guid));
                else if (tag is Response)
                    NavigateTo(ResponsePage.NavItem, true, new ResponsePageData(((Response)tag).Request.Guid, ((Response)tag).Guid));
                else if (tag is NormDocument)
                    NavigateTo(NormDocPage.NavItem, true, new NormDocPageData(((NormDocument)tag).Guid));
                // The alert closes only after navigation succeeded, including for tags of other
                // types. If navigation throws, the alert stays open.
                e.AlertForm.Close();
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(this, "Ошибка при переходе на страницу.", ex);
            }
        }

        #endregion

        #region Важные сообщения

        /// <summary>
        /// Запуск периодической проверки непрочитанных важных сообщений.
        /// </summary>
        public void StartCheckForImportantEvents()
        {
            // Enables the 60-second timer and checks at once instead of waiting for the first
            // tick.
            m_timerImportantEvents.Enabled = true;
            _CheckImportantMessages();
        }

        private void m_timerImportantEvents_Tick(object sender, EventArgs e)
        {
            _CheckImportantMessages();
        }

        /// <summary>
        /// Для каждого непрочитанного входящего сообщения с высокой важностью показывается оповещение,
        /// которое остается на экране, пока сообщение не открыто.
        /// </summary>
        private void _CheckImportantMessages()
        {
            try
            {
                var servers = ServerManager.GetConnectedServers();
                // With no connected servers the message store is not queried at all.
                if (servers.Count == 0)
                    return;
                using (var uow = DataAccess.GetMessagesDataUnitOfWork())
                {
                    // Where here is the in-memory LINQ filter over the loaded collection. A
                    // message must be an unread, undeleted, high-importance inbox message whose
                    // server id and login match a connected server.
                    foreach (var message in new XPCollection<Message>(uow).Where(m =>
                        m.MessageType == MessageTypes.Inbox && m.Importance == MessageImportance.High && !m.IsReaden && !m.Deleted &&
                        servers.Any(s => s.ServerId == m.ServerGuid && s.Login == m.UserLogin)))
                    {
                        // HashSet.Add returns false for a guid that was already alerted, so each
                        // message produces one alert until CloseMessageWarningAlert() clears the
                        // set.
                        if (!_alertedImportantMessages.Add(message.Guid))
                            continue;
                        var info = new AlertInfo("Важное сообщение", GetServer(message).ServerName + ", \"" + message.Subject + "\"", Resources.message_32);
                        // The tag holds the guid, not the object, because the unit of work is
                        // disposed when this method ends. The click handler reloads the message by
                        // this guid.
                        info.Tag = message.Guid;
                        m_alertImportant.Show(this, info);
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
            }
        }

        private void m_alertImportant_AlertClick(object sender, AlertClickEventArgs e)
        {
            try
            {
                // The cast matches the string guid stored as the tag by _CheckImportantMessages.
                var guid = (string)e.Info.Tag;
                using (var uow = DataAccess.GetMessagesDataUnitOfWork())
                {
                    var message = DataAccess.LoadObject<Message>(uow, guid);
                    // A message that can no longer be loaded leads to no navigation, and the alert
                    // stays open.
                    if (message == null)
                        return;
                    // The flag is set before navigating, so the message page can read it while it
                    // initialises and loads.
                    IsNavigatedFromHighImportanceMessage = true;
                    NavigateTo(MessagePage.NavItem, true, new MessagePageData(guid, GetServer(message)));
                }
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(this, "Ошибка при переходе на страницу.", ex);
            }
        }

        /// <summary>
        /// Закрыть все оповещения о важных сообщениях (например, при выходе из системы).
        /// </summary>
        public void CloseMessageWarningAlert()
        {
            // Closes every important-message alert. It iterates over a snapshot copy, so closing
            // forms cannot change the collection during the loop.
            foreach (var form in m_alertImportant.AlertFormList.ToList())
                form.Close();
            // Clearing the set lets the same unread messages raise alerts again on the next check.
            _alertedImportantMessages.Clear();
        }

        /// <summary>
        /// Закрыть оповещение об открытом сообщении.
        /// </summary>
        public void CloseMessageWarningAlert(Message message)
        {
            // Matches by the guid string stored as the alert tag.
            foreach (var form in m_alertImportant.AlertFormList.Where(f => Equals(f.Info.Tag, message.Guid)).ToList())
                form.Close();
        }

        #endregion

        #region Сертификаты

        /// <summary>
        /// Предупреждение об истечении (в ближайшие 30 дней) срока действия клиентских сертификатов
        /// подключенных серверов.
        /// </summary>
        private void m_timerCheckCerts_Tick(object sender, EventArgs e)
        {
            // The timer disables itself, so each enabling produces one check about a second later.
            m_timerCheckCerts.Enabled = false;
            foreach (var server in ServerManager.GetConnectedServers())
            {
                try
                {
                    // A server with no local certificate is skipped.
                    var certificate = CryptoHelper.GetLocalCertificate(server.ClientCertificateCredentials);
                    if (certificate == null)
                        continue;
                    // Days are counted between calendar dates, using the server's date rather than
                    // the local clock. Example: NotAfter 10.03 and SysDate 01.03 give 9, so
                    // "истекает" is shown. A negative result shows "истек".
                    var daysLeft = (certificate.NotAfter.Date - server.SysDate.Date).TotalDays;
                    if (daysLeft <= 30)
                        m_alertControl.Show(this, "Сертификат " + server.ServerName,
                            string.Format("Срок действия сертификата \"{0}\" {1} {2:dd.MM.yyyy}.", certificate.Subject,
                                          daysLeft < 0 ? "истек" : "истекает", certificate.NotAfter));
                }
                catch (Exception ex)
                {
                    // Errors are logged per server, so one failing server does not stop the check
                    // for the others.
                    Logger.Certificates.Error(Errors.FormatError(ex, "Application"));
                }
            }
        }

        #endregion

        #region Обновление программы

        /// <summary>
        /// Запуск программы обновления (лежит рядом с программой) с ключом сессии системного сервера и
        /// настройками его альтернативного адреса.
        /// </summary>
        public void RunApplicationUpdater()
        {
            try
            {
                // Skips the launch while the previously started updater is still running.
                if (_updaterProcess != null && !_updaterProcess.HasExited)
                    return;
                // The updater is expected in the executable's own folder. If it is missing, a
                // warning is logged and nothing starts.
                var updater = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DRAMEVAN.Reporting.Client.Updater.exe");
                if (!File.Exists(updater))
                {
                    Logger.Application.Warn("Не найдена программа обновления " + updater);
                    return;
                }
                // Uses the first connected system server. With none connected, nothing is started.
                var server = ServerManager.ServersList.OfType<RemoteServerSystem>().FirstOrDefault(s => s.IsConnected);
                if (server == null)
                    return;
                var alternate = server.AlternateServerSettings;
                // Arguments in order: session key, UseAlternate, UseBasicHttpBinding (the two
                // flags as True/False text), and the address in quotes, which becomes "" when it
                // is null.
                var arguments = string.Format("{0} {1} {2} \"{3}\"", server.SessionKey, alternate.UseAlternate,
                                              alternate.UseBasicHttpBinding, alternate.Address ?? string.Empty);
                // UseShellExecute false starts the executable directly, with the arguments exactly
                // as built above.
                _updaterProcess = Process.Start(new ProcessStartInfo(updater, arguments) { UseShellExecute = false });
            }
            catch (Exception ex)
            {
                Logger.Application.Error(Errors.FormatError(ex, "Application"));
            }
        }

        #endregion

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // The base call runs first so Closing handlers can cancel. Only a close by the user
            // can be blocked by the page's CanLeave; system shutdown and other close reasons pass
            // through.
            if (e.Cancel || e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = _currentPage != null && !_currentPage.CanLeave();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // All timers stop before logoff, so no tick can start requests or alerts while the
            // servers log off.
            m_timerUpdates.Enabled = false;
            m_timerAlerts.Enabled = false;
            m_timerImportantEvents.Enabled = false;
            m_timerCheckCerts.Enabled = false;
            try
            {
                // Logoff errors are logged so that closing still completes.
                ServerManager.Logoff();
            }
            catch (Exception ex)
            {
                Logger.Application.Error(Errors.FormatError(ex, "Application"));
            }
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the container releases the tooltip, alert controls and timers registered
            // with it.
            if (disposing)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
