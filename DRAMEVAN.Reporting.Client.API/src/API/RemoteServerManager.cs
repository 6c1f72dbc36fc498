/*
 * Holds the client's remote server objects and routes calls to them by server ID. InitSystemServer
 * creates the system server, the reserve platform and an optional alternate list source.
 * InitServers adds one server per ServerSettings row and picks the main server, so both must run
 * before logins or file operations. Each server built here has its events forwarded: most go
 * straight to the manager's own events, while login completion is dispatched through a per-server
 * handler table. Transfer methods look up the server and pass the call through, so a multi-step
 * upload or download keeps using the same server ID and ticket.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;

namespace DRAMEVAN.Reporting.Client.API
{
    /// <summary>
    /// Серверы, с которыми работает программа: системный (главный по умолчанию), серверы из настроек,
    /// резервная платформа и, если он задан в реестре, альтернативный источник списка серверов.
    /// Главный сервер - тот, чей ИД записан в настройках соединения (MainServer), иначе системный.
    /// События серверов о входе и ходе обновлений передаются дальше через события менеджера;
    /// операции с файлами вызываются по ИД сервера, которому принадлежит объект.
    /// </summary>
    public class RemoteServerManager
    {
        /// <summary>
        /// Handed to every server this manager constructs.
        /// </summary>
        private readonly FileStoreRepository _fileStoreRepository;
        /// <summary>
        /// Passed only to the system server.
        /// </summary>
        private readonly Image _systemServerImage;

        private RemoteServerSystem _systemServer;
        private RemoteServerReserve _reserveServer;
        private RemoteServerSystemAlternate _alternateServer;
        /// <summary>
        /// Null until InitServers runs; MainServer then falls back to the system server.
        /// </summary>
        private RemoteServerBase _mainServer;
        /// <summary>
        /// Replaced as a whole by InitServers. The reserve and alternate servers are never stored
        /// here and are reached through _AllServers.
        /// </summary>
        private List<RemoteServerBase> _servers = new List<RemoteServerBase>();

        /// <summary>
        /// Обработчики окончания входа, подписанные отдельно для каждого сервера (по ИД),
        /// чтобы обработчик можно было снять только для одного сервера.
        /// </summary>
        private readonly Dictionary<string, RemoteServerBase.LoggedInServerEventHandler> _loggedInServerHandlers =
            new Dictionary<string, RemoteServerBase.LoggedInServerEventHandler>();

        /// <summary>
        /// Guards _loggedInServerHandlers, which subscribers change and server callbacks read.
        /// </summary>
        private readonly object _handlersLock = new object();

        /// <summary>
        /// No servers are created here. Until InitSystemServer runs, MainServer is null, and
        /// members that go through it throw NullReferenceException.
        /// </summary>
        public RemoteServerManager(Data dataAccess, AppSettings settings, FileStoreRepository fileStoreRepository, Image systemServerImage)
        {
            DataAccess = dataAccess;
            Settings = settings;
            _fileStoreRepository = fileStoreRepository;
            _systemServerImage = systemServerImage;
            // The user-info manager shares the same data access object.
            InfoUserManager = new UserInfoManager(dataAccess);
        }

        #region Properties

        public Data DataAccess { get; private set; }

        public AppSettings Settings { get; private set; }

        public UserInfoManager InfoUserManager { get; private set; }

        public RemoteServerBase MainServer
        {
            get { return _mainServer ?? _systemServer; }
        }

        public RemoteServerReserve ReserveServer
        {
            get { return _reserveServer; }
        }

        /// <summary>
        /// Системный сервер и серверы из настроек (без резервной платформы).
        /// </summary>
        public List<RemoteServerBase> ServersList
        {
            get { return _servers; }
        }

        public bool IsConnecting
        {
            // Includes the reserve and alternate servers, unlike IsChildrenExists.
            get { return _AllServers().Any(s => s.IsConnecting); }
        }

        /// <summary>
        /// Логин пользователя на главном сервере.
        /// </summary>
        public string Login
        {
            get { return MainServer.Login; }
        }

        public string UserDescription
        {
            get { return MainServer.UserDescription; }
        }

        /// <summary>
        /// Есть ли у пользователя дочерние организации на каком-либо из подключенных серверов.
        /// </summary>
        public bool IsChildrenExists
        {
            // Checks only connected servers from _servers, so the reserve platform is never
            // considered.
            get { return GetConnectedServers().Any(s => s.IsHeadOrg); }
        }

        #endregion

        #region Servers

        private IEnumerable<RemoteServerBase> _AllServers()
        {
            // Yields lazily in a fixed order: list servers, then reserve, then alternate.
            // GetServer therefore prefers a list server if IDs ever coincide.
            foreach (var server in _servers)
                yield return server;
            if (_reserveServer != null)
                yield return _reserveServer;
            if (_alternateServer != null)
                yield return _alternateServer;
        }

        /// <summary>
        /// Создает системный сервер, резервную платформу и альтернативный источник списка серверов по текущим настройкам соединения.
        /// </summary>
        public void InitSystemServer()
        {
            // Calling this again builds fresh instances and attaches them. The list built by
            // InitServers keeps the previous system server until InitServers runs again.
            _systemServer = new RemoteServerSystem(this, _systemServerImage, _fileStoreRepository);
            _reserveServer = new RemoteServerReserve(this, _fileStoreRepository);
            // CreateNew may return null, and then no alternate source is attached or asked for the
            // server list.
            _alternateServer = RemoteServerSystemAlternate.CreateNew(this, _fileStoreRepository);
            _Attach(_systemServer);
            _Attach(_reserveServer);
            if (_alternateServer != null)
                _Attach(_alternateServer);
        }

        /// <summary>
        /// Строит список серверов: системный и серверы из настроек; выбирает главный.
        /// </summary>
        public void InitServers()
        {
            // Builds the system server lazily, so calling InitServers alone is enough on first
            // start.
            if (_systemServer == null)
                InitSystemServer();

            var servers = new List<RemoteServerBase> { _systemServer };
            using (var uow = DataAccess.GetSettingsUnitOfWork())
            {
                // ToList reads all rows first. Each server then gets settings loaded through
                // LoadServerSettings in a separate unit of work, so its settings object outlives
                // this using block.
                foreach (var serverSettings in new XPCollection<ServerSettings>(uow).ToList())
                {
                    var server = new RemoteServer(this, DataAccess.LoadServerSettings(serverSettings.Guid), _fileStoreRepository);
                    _Attach(server);
                    servers.Add(server);
                }
            }
            // The list is swapped only once complete, so readers see either the old list or the
            // new one.
            _servers = servers;
            // If MainServer holds the ID of the second settings row, that server becomes main. An
            // empty or unknown ID, including one whose settings were deleted, falls back to the
            // system server.
            _mainServer = servers.FirstOrDefault(s => s.ServerId == Settings.Connection.MainServer) ?? _systemServer;
        }

        /// <summary>
        /// Перечитывает настройки серверов из базы (например, после смены сертификатов).
        /// </summary>
        public void UpdateServersSettings()
        {
            // Only settings-based servers are refreshed; the system, reserve and alternate servers
            // keep theirs. A server whose row is gone keeps its old settings.
            foreach (var server in _servers.OfType<RemoteServer>())
            {
                var serverSettings = DataAccess.LoadServerSettings(server.ServerId);
                if (serverSettings != null)
                    server.ServerSettings = serverSettings;
            }
        }

        public RemoteServerBase GetServer(string serverId)
        {
            // Returns null for an unknown ID. _Server is the throwing variant used by the transfer
            // methods.
            return _AllServers().FirstOrDefault(s => s.ServerId == serverId);
        }

        public List<RemoteServerBase> GetConnectedServers()
        {
            return _servers.Where(s => s.IsConnected).ToList();
        }

        /// <summary>
        /// Системный ли сервер (главный системный, резервная платформа, альтернативный источник).
        /// </summary>
        public bool IsServerSystem(string serverId)
        {
            var server = GetServer(serverId);
            // Unknown IDs count as not system.
            return server != null && server.IsSystem;
        }

        /// <summary>
        /// Запрашивает свежий список серверов: у альтернативного источника, если он задан, иначе у системного сервера.
        /// </summary>
        public void GetServersListUpdatesAsync()
        {
            // When the alternate source exists, it fully replaces the system server for this
            // request.
            if (_alternateServer != null)
                _alternateServer.GetServersListUpdatesAsync();
            else
                _systemServer.GetServersListUpdatesAsync();
        }

        private RemoteServerBase _Server(string serverId)
        {
            var server = GetServer(serverId);
            // Each by-ID operation below fails with this exception for an ID the manager does not
            // know, before anything is sent.
            if (server == null)
                throw new Exception("Не найден сервер с идентификатором " + serverId);
            return server;
        }

        #endregion

        #region Events

        public event RemoteServerBase.LoggedInEventHandler LoggedInMainServer;

        public event RemoteServerBase.ReportProgressStartEventHandler ReportProgressStartServer;

        public event RemoteServerBase.ReportProgressEventHandler ReportProgressServer;

        public event RemoteServerBase.UpdatesStatusEventHandler SetUpdatesStatus;

        /// <summary>
        /// Окончание входа на сервер, кроме главного. Обработчик подписывается на все серверы сразу.
        /// </summary>
        public event RemoteServerBase.LoggedInServerEventHandler LoggedInServer
        {
            // The handler is added to the entry of every server known at this moment. Servers
            // created by a later InitServers get no entry, so subscribe after the servers are
            // built. Combining with a missing, null entry simply stores the handler.
            add
            {
                lock (_handlersLock)
                {
                    foreach (var server in _AllServers())
                    {
                        RemoteServerBase.LoggedInServerEventHandler handlers;
                        _loggedInServerHandlers.TryGetValue(server.ServerId, out handlers);
                        _loggedInServerHandlers[server.ServerId] = handlers + value;
                    }
                }
            }
            remove
            {
                lock (_handlersLock)
                {
                    // Keys are copied first because assigning through the indexer while
                    // enumerating Keys would invalidate the enumerator. Removing a handler that an
                    // entry lacks leaves the entry unchanged.
                    foreach (var serverId in _loggedInServerHandlers.Keys.ToList())
                        _loggedInServerHandlers[serverId] -= value;
                }
            }
        }

        /// <summary>
        /// Снимает обработчик окончания входа только для одного сервера.
        /// </summary>
        public void LoggedInServerEventRemove(string serverId, RemoteServerBase.LoggedInServerEventHandler handler)
        {
            lock (_handlersLock)
            {
                RemoteServerBase.LoggedInServerEventHandler handlers;
                // An unknown server ID is ignored, and other servers keep the handler.
                if (_loggedInServerHandlers.TryGetValue(serverId, out handlers))
                    _loggedInServerHandlers[serverId] = handlers - handler;
            }
        }

        private void _Attach(RemoteServerBase server)
        {
            // These lambdas read the manager's events when the server raises, so subscribers added
            // after attaching are still notified.
            server.LoggedInMainServer += (sender, e) => LoggedInMainServer?.Invoke(sender, e);
            // Login completion goes through the per-server table instead of a single forwarded
            // event.
            server.LoggedInServer += _OnLoggedInServer;
            server.ReportProgressStart += (sender, e) => ReportProgressStartServer?.Invoke(sender, e);
            server.ReportProgress += (sender, e) => ReportProgressServer?.Invoke(sender, e);
            server.SetUpdatesStatus += (sender, e) => SetUpdatesStatus?.Invoke(sender, e);
        }

        private void _OnLoggedInServer(object sender, RemoteServerBase.LoggedInServerEventArgs e)
        {
            RemoteServerBase.LoggedInServerEventHandler handlers;
            // The delegate is copied under the lock and invoked outside it, so handlers may
            // subscribe or unsubscribe without deadlock. Delegates are immutable, so the copy is
            // unaffected by later changes.
            lock (_handlersLock)
            {
                // Looked up by the ID carried in the event args; a server with no entry notifies
                // nobody.
                _loggedInServerHandlers.TryGetValue(e.ServerID, out handlers);
            }
            handlers?.Invoke(sender, e);
        }

        #endregion

        #region Login

        /// <summary>
        /// Вход на главный сервер; итог приходит событием LoggedInMainServer.
        /// </summary>
        public void LoginMainServerAsync(ILoginData loginData, Dictionary<string, string> auxParams)
        {
            // Logs in to whichever server MainServer returns at this moment, which is the system
            // server until InitServers picks another.
            MainServer.LoginAsync(loginData, auxParams);
        }

        /// <summary>
        /// Вход на резервную платформу (если задан ее адрес); итог приходит событием LoggedInServer.
        /// </summary>
        public void LoginReserveServerAsync(ILoginData loginData, Dictionary<string, string> auxParams)
        {
            // Does nothing when the reserve platform is missing or inactive, and no event is
            // raised then.
            if (_reserveServer != null && _reserveServer.IsActive)
                _reserveServer.LoginAsync(loginData, auxParams);
        }

        /// <summary>
        /// Вход на остальные активные серверы с данными входа из их настроек.
        /// </summary>
        public void LoginServersAsync()
        {
            // Each server uses its own stored login data rather than the main server's.
            foreach (var server in _OtherActiveServers())
                server.LoginAsync(server.SettingsUserLoginData);
        }

        /// <summary>
        /// Вход на остальные активные серверы с переданными данными входа.
        /// </summary>
        public void LoginServersAsync(ILoginData loginData)
        {
            foreach (var server in _OtherActiveServers())
                server.LoginAsync(loginData);
        }

        /// <summary>
        /// A snapshot of the active list servers other than the main one. The reserve and alternate
        /// servers never appear here.
        /// </summary>
        private List<RemoteServerBase> _OtherActiveServers()
        {
            return _servers.Where(s => s != MainServer && s.IsActive).ToList();
        }

        /// <summary>
        /// Выход со всех серверов.
        /// </summary>
        public void Logoff()
        {
            // Includes the reserve and alternate servers.
            foreach (var server in _AllServers())
                server.Logoff();
        }

        /// <summary>
        /// Закрывает соединения со всеми серверами.
        /// </summary>
        public void CloseConnection()
        {
            foreach (var server in _AllServers())
                server.CloseConnection();
        }

        /// <summary>
        /// Обновляет состояние соединения главного сервера по итогу последнего обращения к серверу.
        /// </summary>
        public void UpdateConnectionState(Exception ex)
        {
            // Affects only the main server's state.
            MainServer.UpdateConnectionState(ex);
        }

        #endregion

        #region Server operations by server id

        public byte[] DownloadCertificate(string serverGuid, string certificateGuid)
        {
            // Returns only the Data bytes of the downloaded certificate.
            return _Server(serverGuid).DownloadCertificate(certificateGuid).Data;
        }

        public long UploadResponse(string serverId, ResponseInfo responseInfo)
        {
            return _Server(serverId).UploadResponse(responseInfo);
        }

        public StartTransferInfo StartFileUpload(string serverId, ResponseFileInfo responseFileInfo, byte[] fileHash)
        {
            // An upload runs StartFileUpload, then UploadFilePart for each part, then
            // EndFileUpload. All three use the same server ID and the ticket the server issued.
            return _Server(serverId).StartFileUpload(responseFileInfo, fileHash, null);
        }

        public bool UploadFilePart(string serverId, Ticket ticket, byte[] data)
        {
            return _Server(serverId).UploadFilePart(ticket, data);
        }

        public bool EndFileUpload(string serverId, Ticket ticket, byte[] signature, out bool fileCorrupted, out string claimCheck, out byte[] claimCheckSignature)
        {
            // On return, fileCorrupted, claimCheck and claimCheckSignature hold whatever the
            // server call set.
            return _Server(serverId).EndFileUpload(ticket, signature, out fileCorrupted, out claimCheck, out claimCheckSignature);
        }

        public Ticket StartFileDownload(string serverId, string fileId, int desiredPartSize)
        {
            // A download mirrors the upload: the returned ticket goes to each DownloadFilePart
            // call by part number, then to EndFileDownload.
            return _Server(serverId).StartFileDownload(fileId, desiredPartSize);
        }

        public bool DownloadFilePart(string serverId, Ticket ticket, int partNumber, out byte[] buffer)
        {
            return _Server(serverId).DownloadFilePart(ticket, partNumber, out buffer);
        }

        public bool EndFileDownload(string serverId, Ticket ticket, out byte[] buffer)
        {
            return _Server(serverId).EndFileDownload(ticket, out buffer);
        }

        public bool DownloadFilePartDecision(string serverId, out byte[] buffer, string guid, long startPos, long endPos)
        {
            // These three reads take a byte range by start and end position instead of a ticket.
            return _Server(serverId).DownloadFilePartDecision(out buffer, guid, startPos, endPos);
        }

        public bool DownloadFilePartNormDoc(string serverId, out byte[] buffer, string guid, long startPos, long endPos)
        {
            return _Server(serverId).DownloadFilePartNormDoc(out buffer, guid, startPos, endPos);
        }

        public bool DownloadFilePartTemplateBlank(string serverId, out byte[] buffer, string guid, long startPos, long endPos)
        {
            return _Server(serverId).DownloadFilePartTemplateBlank(out buffer, guid, startPos, endPos);
        }

        public StartTransferInfo StartLocalFileUpload(string serverId, LocalFileInfo localFileInfo, byte[] fileHash)
        {
            return _Server(serverId).StartLocalFileUpload(localFileInfo, fileHash);
        }

        public bool UploadLocalFilePart(string serverId, Ticket ticket, byte[] data)
        {
            return _Server(serverId).UploadLocalFilePart(ticket, data);
        }

        public bool EndLocalFileUpload(string serverId, Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            return _Server(serverId).EndLocalFileUpload(ticket, signature, out fileCorrupted);
        }

        public Ticket StartLocalFileDownload(string serverId, string fileId, int desiredPartSize)
        {
            return _Server(serverId).StartLocalFileDownload(fileId, desiredPartSize);
        }

        public bool DownloadLocalFilePart(string serverId, Ticket ticket, int partNumber, out byte[] buffer)
        {
            return _Server(serverId).DownloadLocalFilePart(ticket, partNumber, out buffer);
        }

        public bool EndLocalFileDownload(string serverId, Ticket ticket, out byte[] buffer)
        {
            return _Server(serverId).EndLocalFileDownload(ticket, out buffer);
        }

        public long UploadMessageStart(string serverId, MessageInfo messageInfo)
        {
            // Sending a message takes two calls to the same server: UploadMessageStart with the
            // message, then UploadMessageEnd with its receivers.
            return _Server(serverId).UploadMessageStart(messageInfo);
        }

        public void UploadMessageEnd(string serverId, ReceiversInfo receiversInfo)
        {
            _Server(serverId).UploadMessageEnd(receiversInfo);
        }

        public StartTransferInfo StartMessageFileUpload(string serverId, MessageFileInfo messageFileInfo, byte[] fileHash)
        {
            return _Server(serverId).StartMessageFileUpload(messageFileInfo, fileHash, null);
        }

        public bool UploadMessageFilePart(string serverId, Ticket ticket, byte[] data)
        {
            return _Server(serverId).UploadMessageFilePart(ticket, data);
        }

        public bool EndMessageFileUpload(string serverId, Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            return _Server(serverId).EndMessageFileUpload(ticket, signature, out fileCorrupted);
        }

        public Ticket StartMessageFileDownload(string serverId, string fileId, int desiredPartSize)
        {
            return _Server(serverId).StartMessageFileDownload(fileId, desiredPartSize, null);
        }

        public bool DownloadMessageFilePart(string serverId, Ticket ticket, int partNumber, out byte[] buffer)
        {
            return _Server(serverId).DownloadMessageFilePart(ticket, partNumber, out buffer);
        }

        public bool EndMessageFileDownload(string serverId, Ticket ticket, out byte[] buffer)
        {
            return _Server(serverId).EndMessageFileDownload(ticket, out buffer);
        }

        public StartTransferInfo StartStorageFileUpload(string serverId, StoreFileInfo storeFileInfo, byte[] fileHash)
        {
            // The public Storage names map onto the server's StoreFile methods.
            return _Server(serverId).StartStoreFileUpload(storeFileInfo, fileHash);
        }

        public bool UploadStorageFilePart(string serverId, Ticket ticket, byte[] data)
        {
            return _Server(serverId).UploadStoreFilePart(ticket, data);
        }

        public bool EndStorageFileUpload(string serverId, Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            return _Server(serverId).EndStoreFileUpload(ticket, signature, out fileCorrupted);
        }

        public StartTransferInfo StartReserveFileUpload(ReserveTemplateFileInfo reserveFile, byte[] fileHash)
        {
            // Reserve uploads always go to the reserve platform and take no server ID. Before
            // InitSystemServer, _reserveServer is null and these calls throw
            // NullReferenceException.
            return _reserveServer.StartReserveFileUpload(reserveFile, fileHash);
        }

        public bool UploadReserveFilePart(Ticket ticket, byte[] data)
        {
            return _reserveServer.UploadReserveFilePart(ticket, data);
        }

        public bool EndReserveFileUpload(Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            return _reserveServer.EndReserveFileUpload(ticket, signature, out fileCorrupted);
        }

        #endregion
    }
}
