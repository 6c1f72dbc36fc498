/*
 * Defines a system remote server whose connection settings come from a registry subkey. This
 * server pulls the region and server registry into the local settings store.
 * GetServersListUpdatesAsync starts one background fetch at a time. The worker asks the service
 * for region server info, decompresses the XML and merges each region and its servers by id,
 * overwriting a record only when the incoming timestamp is newer. The completion callback clears
 * the pending handle and reports success or failure through the base class. Two login-data classes
 * supply a login kind, a log label and the entry assembly's name and version.
 */
namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.ServiceModel;
    using System.Xml.Linq;

    using DevExpress.Xpo;

    using DataSourceEntity = DRAMEVAN.Reporting.Client.DataSource;
    using DataSourceLocal = DRAMEVAN.Reporting.Client.API.DataSource;
    using DRAMEVAN.Tools.Common.Helpers;
    using DRAMEVAN.Tools.Client.Helpers;
    using DRAMEVAN.Reporting.Client.API.Misc;
    using DRAMEVAN.Reporting.Client.Proxy.CommonService;
    using Microsoft.Win32;
    using System.Net.Sockets;
    using DRAMEVAN.Tools.Crypto;
    using DRAMEVAN.Tools;
    using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;


    /// <summary>
    /// A system server built only through CreateNew. Its transport, channel, address and port are
    /// fixed from the registry at construction. Proxy use and activity come from the manager's
    /// connection settings.
    /// </summary>
    public class RemoteServerSystemAlternate : RemoteServerBase
    {
        /// <summary>
        /// Handle of the running servers-list fetch. It is non-null while a fetch is pending, which
        /// stops a second one from starting, and _GetServersListUpdatesDone resets it to null.
        /// </summary>
        private IAsyncResult _getRegionServerUpdatesAsyncTask = null;

        private readonly string _serverAddress;
        private readonly int _serverPort;
        private readonly bool _useProxy;
        private readonly bool _useSecuredChannel;
        private readonly bool _useTcpTransport;
        private readonly bool _isActive;

        /// <summary>
        /// Returns null when neither registry subkey exists, so callers must treat a missing
        /// alternate source as no server. The key is opened read-only and closed in the finally
        /// block once the constructor has copied its values, even when the constructor throws.
        /// </summary>
        internal static RemoteServerSystemAlternate CreateNew (RemoteServerManager rsm, FileStoreRepository fsr)
        {
            RegistryKey key = null;
            try
            {
                // If the subkey under AppRegPath with a backslash separator is absent, the same
                // name without the separator is tried.
                key = Registry.CurrentUser.OpenSubKey(
                             AppSettingsBase.AppRegPath + "\\RemoteUpdateServers\\RegionAlternate", false)
                      ??
                      Registry.CurrentUser.OpenSubKey(
                          AppSettingsBase.AppRegPath + "RemoteUpdateServers\\RegionAlternate", false);
                return key == null ? null : new RemoteServerSystemAlternate(rsm, key, fsr);
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        /// <summary>
        /// Reads each value from the still-open key and falls back to a default when it is absent:
        /// plain transport, unsecured channel, localhost and port 80.
        /// </summary>
        private RemoteServerSystemAlternate (RemoteServerManager rsm, RegistryKey key,
                                                       FileStoreRepository fileStoreRepository)
            : base(rsm.DataAccess, fileStoreRepository)
        {

            #region чтение параметров подключения из реестра

            this._useTcpTransport = RegHelper.GetRegValue(key, "UseTcpTransport", false);
            this._useSecuredChannel = RegHelper.GetRegValue(key, "UseSecuredChannel", false);

            this._serverAddress = RegHelper.GetRegValue(key, "ServerAddress", "localhost");
            this._serverPort = RegHelper.GetRegValue(key, "ServerPort", 80);

            #endregion

            // Proxy use and activity are taken from the manager's settings rather than the
            // registry key. They stay fixed for this instance's lifetime.
            this.ServerManager = rsm;
            this._useProxy = rsm.Settings.Connection.UseProxy;
            this._isActive = rsm.Settings.Connection.IsActive;
        }


        /// <summary>
        /// Constant identifier. GetServersListUpdatesAsync uses it to look up the last stored
        /// servers-list timestamp.
        /// </summary>
        public override string ServerId
        {
            get { return "00000000-1111-2222-1111-000000000000"; }
        }

        public override string ServerAddress
        {
            get { return this._serverAddress; }
        }

        public override string ServerName
        {
            get { return "Альтернативный источник реестра серверов"; }
        }

        public override decimal ServerPort
        {
            get { return this._serverPort; }
        }

        public override bool IsActive
        {
            get { return this._isActive; }
        }

        public override bool UseSecuredChannel
        {
            get { return this._useSecuredChannel; }
        }

        public override bool UseTcpTransport
        {
            get { return this._useTcpTransport; }
        }

        public override bool UseProxy
        {
            get { return this._useProxy; }
        }

        /// <summary>
        /// Each read builds a new login object from the empty login and the empty password array
        /// below.
        /// </summary>
        public override ILoginData SettingsUserLoginData
        {
            get
            {
                return new DramevanLoginData(this.SettingsUserLogin, this.SettingsUserPassword);
            }
        }

        public override string SettingsUserLogin
        {
            get { return ""; }
        }

        public override byte[] SettingsUserPassword
        {
            // An empty array, not null, is handed on as the password hash.
            get { return new byte[0]; }
        }

        public override CryptoHelper.CertificateCredentials ClientCertificateCredentials
        {
            get { return null; }
        }

        public override Image ServerImage
        {
            get
            {
                return null;
            }
        }

        public override bool IsSystem
        {
            get { return true; }
        }

        #region ИКИ: "старые" ведения времени обновлений

        /// <summary>
        /// Each timestamp in this region reads and writes the _dataAccess property named for the
        /// main server. Values set through this instance are therefore the same values seen through
        /// those properties.
        /// </summary>
        public override long LastUpdateTimeStamp
        {
            get { return this._dataAccess.LastUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastUpdateMainServerTimeStamp = value; }
        }

        public override long LastUpdateChildTimeStamp
        {
            get { return this._dataAccess.LastUpdateChildMainServerTimeStamp; }
            set { this._dataAccess.LastUpdateChildMainServerTimeStamp = value; }
        }

        public override long LastDecisionUpdateTimeStamp
        {
            get { return this._dataAccess.LastDecisionUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastDecisionUpdateMainServerTimeStamp = value; }
        }

        public override long LastNormDocUpdateTimeStamp
        {
            get { return this._dataAccess.LastNormDocUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastNormDocUpdateMainServerTimeStamp = value; }
        }

        public override long LastRequestCalendarUpdateTimeStamp
        {
            get { return this._dataAccess.LastRequestCalendarUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastRequestCalendarUpdateMainServerTimeStamp = value; }
        }

        public override long LastTemplateBlankUpdateTimeStamp
        {
            get { return this._dataAccess.LastTemplateBlankUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastTemplateBlankUpdateMainServerTimeStamp = value; }
        }

        public override long LastUserUpdateTimeStamp
        {
            get { return this._dataAccess.LastUserUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastUserUpdateMainServerTimeStamp = value; }
        }

        public override long LastMessageUpdateTimeStamp
        {
            get { return this._dataAccess.LastMessageUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastMessageUpdateMainServerTimeStamp = value; }
        }

        public override long LastServerSettingsUpdateTimeStamp
        {
            get { return this._dataAccess.LastServerSettingsUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastServerSettingsUpdateMainServerTimeStamp = value; }
        }

        public override long LastLocalFilesUpdateTimeStamp
        {
            get { return this._dataAccess.LastLocalFilesUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastLocalFilesUpdateMainServerTimeStamp = value; }
        }

        public override long LastStoreFilesUpdateTimeStamp
        {
            get { return this._dataAccess.LastStoreFilesUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastStoreFilesUpdateMainServerTimeStamp = value; }
        }

        public override long LastTemplateParticipantStateUpdateTimeStamp
        {
            get { return this._dataAccess.LastTemplateParticipantStateUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastTemplateParticipantStateUpdateMainServerTimeStamp = value; }
        }

        public override long LastCertificatesUpdateTimeStamp
        {
            get { return this._dataAccess.LastCertificatesUpdateMainServerTimeStamp; }
            set { this._dataAccess.LastCertificatesUpdateMainServerTimeStamp = value; }
        }

        /// <summary>
        /// Unlike the others, this one forwards to the generic timestamp, the same _dataAccess
        /// property RemoteServerReserve uses.
        /// </summary>
        public override long LastUpdateGenericTimeStamp
        {
            get { return this._dataAccess.LastUpdateGenericTimeStamp; }
            set { this._dataAccess.LastUpdateGenericTimeStamp = value; }
        }

        #endregion


        /// <summary>
        /// Получить самые свежие данные о реестре серверов 
        /// </summary>
        /// <param name="parameters">
        /// RequestType, ServersList
        /// Timestamp, long
        /// </param>
        public void GetServersListUpdatesAsync ()
        {
            // The parameters carry the last stored servers-list timestamp for ServerId. It is
            // formatted with the invariant culture, so the text does not depend on the user's
            // locale.
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                {"RequestType", "ServersList"},
                {"Timestamp", this._dataAccess.GetLastServersUpdateMainServerTimeStamp(this.ServerId).ToString(CultureInfo.InvariantCulture)}
            };

            // Only one fetch runs at a time. A call made while one is pending does nothing and
            // reports no progress.
            if (this._getRegionServerUpdatesAsyncTask != null)
            {
                return;
            }

            this._OnSetUpdatesStatus("server_updates", 5);

            // _BeginTask runs the worker with the session key and parameters.
            // _GetServersListUpdatesDone then expects the TaskData as its result.
            this._getRegionServerUpdatesAsyncTask = this._BeginTask(this._GetServersListUpdatesAsync, this._GetServersListUpdatesDone, new object[] { this._sessionKey, parameters });
        }

        /// <summary>
        /// Runs in the background: it fetches region server info, closes the channel, decompresses
        /// the payload and merges it, storing the boolean merge result in taskData.Result. Any
        /// exception, including malformed XML from XDocument.Parse, is logged and stored in
        /// ResultException. Done is called on both paths.
        /// </summary>
        private void _GetServersListUpdatesAsync (TaskData taskData)
        {
            try
            {
                taskData.SetStatus("Проверка обновлений резервных серверов...");

                object[] parameters = (object[])taskData.Parameters;
                // Progress goes 5 at start, 10 before the call and 15 after it. The merge then
                // takes it from 20 to 100.
                this._OnSetUpdatesStatus("server_updates", 10);

                // свежие данные с сервака                               
                ServerInfo info = ServiceManagerService.GetServerInfo(ServerInfoCodes.RegionServerInfo);
                this._CloseChannel(ServiceManagerService.InnerChannel);

                this._OnSetUpdatesStatus("server_updates", 15);

                // обрабатываем полученные данные
                string xml = Utils.DecompressString(info.Info);
                taskData.Result = this._ProcessServersListUpdates(xml);

                taskData.Done();
            }
            catch (Exception ex)
            {
                base.LogCommonError(ex);

                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Clears the pending handle first, so a new fetch can start even after a failure. A result
        /// that is not TaskData only sets the error status and raises no _OnGotUpdates. A task
        /// without an exception reports true even when the merge itself returned false.
        /// </summary>
        private void _GetServersListUpdatesDone (object result)
        {
            this._getRegionServerUpdatesAsyncTask = null;

            TaskData taskData = result as TaskData;
            if (taskData == null)
            {
                this._SetStatus("Ошибка при загрузке списка серверов!");
                return;
            }

            if (taskData.ResultException == null)
            {
                this._SetStatus(string.Empty);

                base._OnGotUpdates(true, string.Empty, UpdateType.System);
            }
            else
            {
                this._SetStatus("Ошибка при загрузке списка серверов!");

                base._OnGotUpdates(false, taskData.ResultException.Message, UpdateType.System);
            }
        }


        /// <summary>
        /// Обработка свежих сведений о реестре и обновления редактора перечня серверов 
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private bool _ProcessServersListUpdates (string xml)
        {
            // Returns false for empty input, for a document with no region elements, and when
            // merging throws. It returns true only when at least one region node was processed
            // without an exception.
            if (Utils.IsEmpty(xml))
            {
                return false;
            }

            XDocument doc = XDocument.Parse(xml);
            long timestamp = XmlUtils.SafeGetAttribute(doc.Root, "timestamp", 0L);
            if (doc.Root != null)
            {
                XElement[] regionNodes = doc.Root.Elements("region").ToArray();
                if (regionNodes.Any())
                {
                    // All regions share one settings unit of work, so the loaded region collection
                    // and any new entities belong to the same session.
                    using (UnitOfWork uow = this._dataAccess.GetSettingsUnitOfWork())
                    {
                        try
                        {
                            XPCollection<DataSourceEntity.Region> regions = new XPCollection<DataSourceEntity.Region>(uow);

                            int i = 0;
                            foreach (XElement node in regionNodes)
                            {
                                i++;
                                this._ProcessRegionUpdate(regions, node);
                                // Progress runs from 20 to 100 across the regions. With 4 regions,
                                // the second gives 20 + 2/4*80 = 60 and the last gives 100.
                                this._OnSetUpdatesStatus("server_updates", 20 + (int)((double)i / regionNodes.Length * 80));
                            }

                            // Commits only if a transaction is still open, because
                            // _ProcessRegionUpdate and _ProcessServerUpdate commit the session as
                            // they go.
                            if (uow.InTransaction)
                            {
                                uow.CommitTransaction();
                            }
                        }
                        catch
                        {
                            // Any failure tries a rollback, ignores errors from the rollback
                            // itself, and returns false instead of throwing.
                            try
                            {
                                uow.RollbackTransaction();
                            }
                            catch { }
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the region by its id attribute in the loaded collection. A region seen for the
        /// first time is created with that id and added.
        /// </summary>
        private void _ProcessRegionUpdate (XPCollection<DataSourceEntity.Region> regions, XElement node)
        {
            string regionid = XmlUtils.SafeGetAttribute(node, "id", string.Empty);
            string status = XmlUtils.SafeGetAttribute(node, "status", string.Empty);

            DataSourceEntity.Region region = regions.Lookup(regionid);

            if (region == null)
            {
                region = new DataSourceEntity.Region(regions.Session) { Guid = regionid };
                regions.Add(region);
            }

            long timestamp = XmlUtils.SafeGetAttribute(node, "timestamp", 0L);
            // Fields are overwritten only when the incoming timestamp is strictly newer. Stored
            // 100 with incoming 100 leaves them as they are; incoming 150 replaces name and info
            // and stores 150. A node with no timestamp reads as 0, so it never replaces a stored
            // positive stamp.
            if (region.ServerTimeStamp < timestamp)
            {
                region.RegionName = XmlUtils.SafeGetAttribute(node, "name", string.Empty);
                region.RegionNfo = XmlUtils.SafeGetAttribute(node, "nfo", string.Empty);
                region.ServerTimeStamp = timestamp;
            }

            // Commits any open transaction on the region's session before the region's servers are
            // processed.
            if (region.Session.InTransaction)
            {
                region.Session.CommitTransaction();
            }

            // Only server nodes nested under this region node are merged into this region's server
            // list.
            foreach (XElement serverNode in node.Elements("server"))
            {
                this._ProcessServerUpdate(region, serverNode);
            }
        }

        /// <summary>
        /// Merges one server node into the region's server list, matched by its id attribute.
        /// Status DELD means deletion.
        /// </summary>
        private void _ProcessServerUpdate (DataSourceEntity.Region region, XElement node)
        {
            string serverid = XmlUtils.SafeGetAttribute(node, "id", string.Empty);
            string status = XmlUtils.SafeGetAttribute(node, "status", string.Empty);

            DataSourceEntity.ServerSettings server = region.Servers.Lookup(serverid);

            if (server == null)
            {
                // A deletion for a server not stored locally is ignored, so no record is created
                // just to be deleted.
                if (status == "DELD")
                {
                    return;
                }

                server = new DataSourceEntity.ServerSettings(region.Session) { Guid = serverid };
                region.Servers.Add(server);
            }

            // DELD deletes the stored server whatever the timestamps say, commits, and stops
            // without reading other attributes.
            if (status == "DELD")
            {
                server.Delete();

                if (server.Session.InTransaction)
                {
                    server.Session.CommitTransaction();
                }

                return;
            }

            long timestamp = XmlUtils.SafeGetAttribute(node, "timestamp", 0L);
            // Uses the same strictly-newer rule as regions. On each update the transport index is
            // reset to 0 and the port to 80, because neither is read from the node.
            if (server.ServerTimeStamp < timestamp)
            {
                server.ServerAddress = XmlUtils.SafeGetAttribute(node, "address", string.Empty);
                server.ServerName = XmlUtils.SafeGetAttribute(node, "name", string.Empty);
                server.ServerDerscription = XmlUtils.SafeGetAttribute(node, "description", string.Empty);
                server.ServerPriority = XmlUtils.SafeGetAttribute(node, "priority", 0);

                server.CurrentTransportTypeIndex = 0;
                server.ServerPort = 80;

                server.ServerTimeStamp = timestamp;
            }

            if (server.Session.InTransaction)
            {
                server.Session.CommitTransaction();
            }
        }

        #region _UpdateUserCertCredentials
        /// <summary>
        /// Обновление сертификата клиента
        /// </summary>
        /// <param name="userCertCreds"></param>
        protected override void _UpdateUserCertCredentials(DRAMEVAN.Reporting.Client.API.Misc.CryptoHelper.CertificateCredentials userCertCreds)
        {
            // Saves the new client certificate credentials into the global connection settings.
            // Any failure goes to Errors.FormatError and is not rethrown, so callers are not told
            // when saving fails.
            try
            {
                AppSettings.Global.Connection.ClientCertificateCredentials = userCertCreds;
                AppSettings.Global.Connection.Save();
            }
            catch (Exception ex)
            {
                Errors.FormatError(ex, "Application");
            }
        }
        #endregion _UpdateUserCertCredentials
    }


    #region логиниться через DRAMEVAN
    /// <summary>
    /// Login by login and password hash. The hash appears in neither LoginInfo nor FillParametrs.
    /// </summary>
    public class DramevanLoginData : IModuleLoginData
    {
        public LoginType Type
        {
            get { return LoginType.Dramevan; }
        }

        public string LoginInfo
        {
            get
            {
                // Only the login is shown in the label; login abc gives [DRAMEVAN Login = abc].
                return  "[DRAMEVAN Login = " + this.Login + "]";
            }
        }

        public string ModuleName { get; set; }

        public string ModuleVersion { get; set; }


        public string Login { get; set; }

        public byte[] PasswordHash { get; set; }

        /// <summary>
        /// Reads the entry assembly's name and version once, at construction. Later changes go
        /// through the settable properties.
        /// </summary>
        public DramevanLoginData (string login, byte[] passwordHash)
        {
            var assemblyName = System.Reflection.Assembly.GetEntryAssembly().GetName();

            this.Login = login;
            this.PasswordHash = passwordHash;
            this.ModuleName = assemblyName.Name;
            this.ModuleVersion = assemblyName.Version.ToString();
        }


        /// <summary>
        /// Returns only the module name and version, not the login or hash. Each call builds a new
        /// dictionary.
        /// </summary>
        public Dictionary<string, string> FillParametrs ()
        {
            Dictionary<string, string> avaibleParameters = new Dictionary<string, string>(){
                {"ModuleName", this.ModuleName},
                {"ModuleVersion", this.ModuleVersion}
            };
            return avaibleParameters;
        }
    }
    #endregion логиниться через DRAMEVAN


    #region логиниться через ЕСИА
    /// <summary>
    /// Session-based login identified by a session GUID string. It reports the same module
    /// parameters as DramevanLoginData.
    /// </summary>
    public class EsiaLoginData : IModuleLoginData
    {
        public LoginType Type
        {
            get { return LoginType.Esia; }
        }

        public string LoginInfo
        {
            get
            {
                return "[ESIA SessionGuid = " + this.SessionGuid + "]";
            }
        }


        public string ModuleName { get; set; }

        public string ModuleVersion { get; set; }


        public string SessionGuid { get; set; }


        /// <summary>
        /// Like DramevanLoginData, it captures the entry assembly's name and version once, at
        /// construction.
        /// </summary>
        public EsiaLoginData (string sessionGuid)
        {
            var assemblyName = System.Reflection.Assembly.GetEntryAssembly().GetName();

            this.SessionGuid = sessionGuid;
            this.ModuleName = assemblyName.Name;
            this.ModuleVersion = assemblyName.Version.ToString();
        }

        public Dictionary<string, string> FillParametrs ()
        {
            Dictionary<string, string> avaibleParameters = new Dictionary<string, string>(){
                {"ModuleName", this.ModuleName},
                {"ModuleVersion", this.ModuleVersion}
            };
            return avaibleParameters;
        }
    }
    #endregion логиниться через ЕСИА
}
