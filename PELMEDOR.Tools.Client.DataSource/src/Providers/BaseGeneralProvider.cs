/*
 * Holds the provider's connection and login state and the helpers that every other part of the
 * class relies on. Init stores the connection settings and checks that their mode is supported.
 * Connect then creates either a TLocalService or a TRemoteService, and each Login method builds a
 * user object with CreateUserData and assigns User only after the service accepts it.
 * CreateConnection, CreateCommand and GetCommandText route every call to whichever service the
 * settings select, after the matching Check method. Dictionaries are cached in the shared _ds
 * DataSet under a lock, and templates come from _dtTemplates. Logout and Dispose end by disposing
 * the services, so the usual order is Init, Login, InitialDataLoad, then Logout or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using PELMEDOR.Tools.Client.Core.DataSource.Objects;
using PELMEDOR.Tools.Common.Core.Data;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Oracle;
using PELMEDOR.Tools.Common.DataSource.Providers;
using PELMEDOR.Tools.Client.DataSource.Helpers;
using PELMEDOR.Tools.Server.Core.Service;

namespace PELMEDOR.Tools.Client.DataSource.Providers
{
    /// <summary>
    /// Общий провайдер для клиентского приложения
    /// </summary>
    /// <typeparam name="TLocalService">Тип провайдера-обработчика в базе данных</typeparam>
    /// <typeparam name="TRemoteService">Тип провайдера удаленного взаимодействия</typeparam>
    public abstract partial class BaseGeneralProvider<TLocalService, TRemoteService> : IClientLoginProvider, ITablesPaginationProvider
        where TLocalService : BaseLocGeneralService, new()
        where TRemoteService : RemGeneralService, new()
    {
        #region Свойства.

        /// <summary>
        /// Указывает, поддерживается ли локальное подключение.
        /// </summary>
        public abstract bool IsLocalConnectionSupported { get; }

        /// <summary>
        /// Указывает, поддерживается ли удалённое соединение.
        /// </summary>
        public abstract bool IsRemoteConnectionSupported { get; }

        /// <summary>
        /// Локальный сервис.
        /// </summary>
        protected TLocalService LocalService { get; private set; }

        /// <summary>
        /// Удаленный сервис.
        /// </summary>
        protected TRemoteService RemoteService { get; private set; }

        /// <summary>
        /// Пользователь.
        /// </summary>
        public BaseUserData User { get; private set; }

        /// <summary>
        /// Указывает, нужно ли использовать для подключения информацию об основном контакте модуля.
        /// </summary>
        protected virtual bool UseModuleInfo
        {
            // The base value is false, so InitialDataLoad skips ModuleInfoGet and
            // ModuleContactInfo stays null unless a subclass overrides this.
            get { return false; }
        }

        /// <summary>
        /// Основной контакт модуля.
        /// </summary>
        /// <remarks>Если <see cref="UseModuleInfo"/> == <b>false</b>, может быть равно <b>null</b>.</remarks>
        public ModuleContactInfo ModuleContactInfo { get; private set; }
        #endregion

        #region Методы.

        /// <summary>
        /// Создаёт объект хранения информации о пользователе.
        /// </summary>
        protected abstract BaseUserData CreateUserData();

        #region Подключение.

        /// <summary>
        /// Имя соединения.
        /// </summary>
        public string ConnectionName
        {
            get
            {
                if (_connectionSettings != null)
                {
                    // An empty Name falls back to DefaultConnectionName. Before Init a fixed
                    // placeholder is returned.
                    return _connectionSettings.Name.IsEmpty() ? _connectionSettings.DefaultConnectionName : _connectionSettings.Name;
                }
                return "Н/Д";
            }
        }

        /// <summary>
        /// Описание соединения.
        /// </summary>
        public string ConnectionDescription
        {
            get
            {
                // Local mode gives a fixed description. Remote mode shows the server address and a
                // transport tag, where TCP wins over HTTPS and HTTPS over HTTP; for example,
                // UseTcpTransport false with UseSecuredChannel true gives "<address> (HTTPS)".
                if (_connectionSettings != null)
                    return _connectionSettings.UseLocal ?
                        "Прямое соединение" :
                        string.Format("{0} {1}", _connectionSettings.Remote.ServerAddress, _connectionSettings.Remote.UseTcpTransport ? "(TCP)" : _connectionSettings.Remote.UseSecuredChannel ? "(HTTPS)" : "(HTTP)");
                else
                    return "Н/Д";
            }
        }

        /// <summary>
        /// Указывает, используется ли удаленное подключение.
        /// </summary>
        protected bool IsRemoteConnection
        {
            // False before Init, so methods that test only this flag take their local branch on an
            // uninitialized provider.
            get { return _connectionSettings != null && !_connectionSettings.UseLocal; }
        }

        /// <summary>
        /// Указывает, инициализированы ли параметры подключения.
        /// </summary>
        protected bool IsInitialized
        {
            get { return _connectionSettings != null; }
        }

        /// <summary>
        /// Указывает, проехзведено ли подключение.
        /// </summary>
        protected bool IsConnected
        {
            // Connected means the service for the configured mode exists. A service of the other
            // mode does not count.
            get { return IsInitialized && ((_connectionSettings.UseLocal && LocalService != null) || (!_connectionSettings.UseLocal && RemoteService != null)); }
        }

        /// <summary>
        /// Указывает, произведена ли авторизация пользователя.
        /// </summary>
        protected bool IsLoggedIn
        {
            // Settings are read only when User is set, which happens only after a Login that
            // required Init. Remote mode additionally requires RemoteService.IsLoggedIn.
            get { return User != null && ((_connectionSettings.UseLocal && LocalService != null) || (!_connectionSettings.UseLocal && RemoteService != null && RemoteService.IsLoggedIn) ); }
        }

        /// <summary>
        /// Проверяет, инициализированы ли параметры подключения.
        /// </summary>
        protected void CheckInitialized()
        {
            if (!IsInitialized)
            {
                throw new CommonException("Не настроены параметры соединения с БД.");
            }
        }

        /// <summary>
        /// Проверяет, проехзведено ли подключение.
        /// </summary>
        protected void CheckConnected()
        {
            // The initialization check runs first, so missing settings get their own message
            // rather than the not-connected one.
            CheckInitialized();

            if (!IsConnected)
            {
                throw new CommonException("Не произведено соединение с БД.");
            }
        }

        /// <summary>
        /// Проверяет, произведена ли авторизация пользователя.
        /// </summary>
        protected void CheckLoggedIn()
        {
            CheckInitialized();

            // CheckInitialized runs first here too, so IsLoggedIn reaches the settings only after
            // they are known to exist.
            if (!IsLoggedIn)
            {
                throw new CommonException("Не осуществлена авторизация пользователя.");
            }
        }

        /// <summary>
        /// Выполняет инициализацию соедения с удаленной БД.
        /// </summary>
        /// <param name="connectionSettings">Настройки соединения.</param>
        public virtual void Init(ConnectionItemSettingsSection connectionSettings)
        {
            if (IsConnected)
            {
                // An existing connection is dropped before the new settings are validated, so a
                // failed re-Init still leaves the provider disconnected.
                Disconnect();
            }

            if (connectionSettings == null)
            {
                throw new CommonException("Не указаны настройки соединения.");
            }

            // The settings are stored before the support checks, so they stay assigned even when
            // one of the checks below throws.
            _connectionSettings = connectionSettings;

            if (_connectionSettings.UseLocal && !IsLocalConnectionSupported)
            {
                throw new CommonException("Прямое соединение с БД не поддерживается.");
            }

            if (!_connectionSettings.UseLocal && !IsRemoteConnectionSupported)
            {
                throw new CommonException("Удалённое соединение с БД не поддерживается.");
            }
        }

        /// <summary>
        /// Выполняет инициализацию удаленного сервиса.
        /// </summary>
        protected virtual void InitRemoteService(RemoteConnectionSettingsSection connectionSettings)
        {
            RemoteService.Init(connectionSettings);
        }

        /// <summary>
        /// Выполняет инициализацию локального сервиса.
        /// </summary>
        protected virtual void InitLocalService(LocalConnectionSettingsSection connectionSettings)
        {
            LocalService.Init(connectionSettings);
        }

        /// <summary>
        /// Создаёт удалённый сервис.
        /// </summary>
        protected virtual TRemoteService CreateRemoteService()
        {
            // Overridable factory used by Connect in remote mode only. The local service is always
            // created with new TLocalService().
            return new TRemoteService();
        }

        /// <summary>
        /// Выполняет подключение.
        /// </summary>
        protected void Connect()
        {
            CheckInitialized();

            // Disconnecting first makes a repeated Connect dispose the previous services instead
            // of leaving them alive.
            Disconnect();

            try
            {
                if (IsRemoteConnection)
                {
                    RemoteService = CreateRemoteService();
                    // Only the service for the configured mode is created, and the other stays
                    // null.
                    InitRemoteService(_connectionSettings.Remote);
                }
                else
                {
                    LocalService = new TLocalService();
                    InitLocalService(_connectionSettings.Local);
                }
            }
            catch
            {
                // A service that failed to initialize is disposed and cleared, so IsConnected
                // stays false, and the original exception is rethrown.
                Disconnect();
                throw;
            }
        }

        /// <summary>
        /// Выполняет отключение.
        /// </summary>
        protected virtual void Disconnect()
        {
            if (LocalService != null)
            {
                LocalService.Dispose();
                LocalService = null;
            }

            if (RemoteService != null)
            {
                RemoteService.Dispose();
                RemoteService = null;
            }
        }
        #endregion

        #region Авторизация

        private static string _GetAssemblyVersion()
        {
            // GetEntryAssembly can return null. When the helper holds no assembly, null is
            // returned instead of a version.
            var info = new RenmenoAssemblyInfo(System.Reflection.Assembly.GetEntryAssembly());

            return info.Assembly != null ? info.Version : null;
        }

        private static Dictionary<string, string> _GetAuxiliaryParams()
        {
            // Collects client details sent with remote logins: the version and the IP addresses
            // only when known, plus the OS name and host name. The addresses are joined with
            // commas and no spaces.
            var auxiliaryParams = new Dictionary<string, string>();

            // Версия приложения.
            if (_GetAssemblyVersion() != null)
            {
                auxiliaryParams.Add("version", _GetAssemblyVersion());
            }

            // Операционная система.
            auxiliaryParams.Add("os", SystemStatHelper.GetOS());

            // IP адреса сетевых интерфейсов.
            var addresses = SystemStatHelper.GetIPAddresses();

            if (addresses != null)
            {
                auxiliaryParams.Add("ipAddresses", string.Join(",", addresses));
            }

            // Имя компьютера.
            auxiliaryParams.Add("hostName", SystemStatHelper.GetHostName());

            return auxiliaryParams;
        }

        /// <summary>
        /// Выполняет авторизацию пользователя по логину и паролю.
        /// </summary>
        /// <param name="login">Логин.</param>
        /// <param name="passwordHash">Пароль.</param>
        public virtual void Login(string login, byte[] passwordHash)
        {
            if (!IsConnected)
            {
                // Connects on demand. Init must have run, since Connect calls CheckInitialized.
                Connect();
            }

            try
            {
                // User is assigned only after the service login returns, so a failed login leaves
                // the previous User unchanged.
                var user = CreateUserData();

                if (IsRemoteConnection)
                {
                    // Only the remote login receives the auxiliary client details, while the local
                    // login gets just the login and hash.
                    RemoteService.Login(user, login, passwordHash, _GetAuxiliaryParams());
                }
                else
                {
                    LocalService.Login(user, login, passwordHash);
                }
                
                User = user;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Выполняет авторизацию пользователя по токену.
        /// </summary>
        /// <param name="token">Токен.</param>
        public virtual void Login(string token)
        {
            if (!IsConnected)
            {
                Connect();
            }

            try
            {
                var user = CreateUserData();

                // The token and the new user object are handed to LocalService.Login.
                LocalService.Login(user, token);

                User = user;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Выполняет защищённую авторизацию пользователя по сертификату.
        /// </summary>
        public void CertificateLogin()
        {
            if (!IsConnected)
            {
                Connect();
            }

            try
            {
                var user = CreateUserData();
                
                // The mode check comes after Connect, so in local mode the local service has
                // already been created when this throws.
                if (!IsRemoteConnection)
                    throw new Exception("Защищённое соединение возможно только с использованием сервера приложений");

                RemoteService.CertificateLogin(user, _GetAuxiliaryParams());
                
                User = user;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Выполняет загрузку персональных настроек пользователя.
        /// </summary>
        public virtual bool LoadUserSettings()
        {
            // The base version loads nothing and reports success.
            return true;
        }

        /// <summary>
        /// Выполняет деавторизацию пользователя.
        /// </summary>
        public void Logout()
        {
            // Logs out through the service of the current mode when it exists, then disconnects.
            // Disconnect runs only if that logout does not throw. User keeps its value, but
            // IsLoggedIn turns false once the services are gone.
            if (IsRemoteConnection)
            {
                if (RemoteService != null)
                {
                    RemoteService.Logout();
                }
            }
            else
            {
                if (LocalService != null)
                {
                    LocalService.Logout(User);
                }
            }

            Disconnect();
        }

        /// <summary>
        /// Выполняет загрузку исходных данных.
        /// </summary>
        public virtual void InitialDataLoad()
        {
            if (UseModuleInfo)
            {
                // ModuleContactInfo is rebuilt from the module-info table, which is disposed
                // afterwards. This path needs ModuleInfoGetStoredProc to be overridden.
                using (var dt = ModuleInfoGet())
                {
                    ModuleContactInfo = new ModuleContactInfo();
                    ModuleContactInfo.LoadFrom(dt);
                }
            }
        }

        /// <summary>
        /// Выполняет загрузку исходных данных для длительных операций.
        /// </summary>
        public virtual void InitialDataLoad(BaseTaskData taskData)
        {
            // Delegates to the parameterless overload. Subclasses can override this to work with
            // taskData.
            InitialDataLoad();
        }

        /// <summary>
        /// Выполняет сохранение исходных данных.
        /// </summary>
        public virtual void FinalDataSave()
        {
        }

        /// <summary>
        /// Имя хранимой процедуры, вызываемой при входе в Систему.
        /// </summary>
        protected virtual string CheckUserLoginStoredProc
        {
            // This is the only login procedure name with a base value, and the other three throw
            // until overridden.
            get { return "User_CheckLogin"; }
        }

        /// <summary>
        /// Имя хранимой процедуры, вызываемой при получении информации о последнем входе в Систему.
        /// </summary>
        protected virtual string GetUserLastLoginInfoStoredProc
        {
            get
            {
                throw new NotImplementedException(string.Format(_loginProcNameErrorFormat, "проверки информации о последнем входе в Систему"));
            }
        }

        /// <summary>
        /// Имя хранимой процедуры, вызываемой для проверки пароля.
        /// </summary>
        protected virtual string CheckUserCtrlSignStoredProc
        {
            get
            {
                throw new NotImplementedException(string.Format(_loginProcNameErrorFormat, "проверки пароля"));
            }
        }

        /// <summary>
        /// Имя хранимой процедуры, вызываемой для сохранения информации о входе в Систему.
        /// </summary>
        protected virtual string SaveUserLastLoginInfoStoredProc
        {
            get
            {
                throw new NotImplementedException(string.Format(_loginProcNameErrorFormat, "сохранения информации о последнем входе в Систему"));
            }
        }

        /// <summary>
        /// Выполняет проверку логина пользователя и его пароля.
        /// </summary>
        /// <param name="login">Логин.</param>
        /// <param name="passwordHash">Пароль.</param>
        public virtual bool CheckUserLogin(string login, byte[] passwordHash)
        {
            using (var cn = CreateConnection())
            {
                cn.Open();

                using (var ds = new DataSet())
                {
                    using (var cm = CreateCommand(cn, GetCommandText(CheckUserLoginStoredProc)))
                    {
                        cm.Parameters.Add("p_user_login", OraDbType.VarChar).Value = login;
                        cm.Parameters.Add("p_user_password", OraDbType.Raw).Value = SqlParam.NullIf(passwordHash);

                        cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;

                        using (var da = new OraDataAdapter(cm))
                        {
                            da.Fill(ds);

                            // Success needs at least one row whose RESULT converts to a non-zero
                            // integer, so a missing or null RESULT counts as 0. A failed check
                            // waits one second before returning false.
                            if ((ds.Tables[0].Rows.Count > 0) && new SafeDataRow(ds.Tables[0], 0).ToInt32("RESULT", 0) != 0)
                            {
                                return true;
                            }
                            else
                            {
                                Thread.Sleep(1000);
                                return false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Выполняет проверку логина и пароля пользователя и имеет ли пользователь права на доступ к данному модулю, а так же проверяет имеет ли зона контроля входа.
        /// </summary>
        /// <param name="login">Логин.</param>
        /// <param name="passwordHash">Пароль.</param>
        public virtual bool CheckUserModuleRights(string login, byte[] passwordHash, ref bool hasLoginControlSign)
        {
            // The base version always throws, so subclasses must supply the module-rights check.
            throw new NotImplementedException(string.Format(_loginProcNameErrorFormat, "проверки имени пользователя"));
        }

        /// <summary>
        /// Выполняет получение информации об последнем входе пользователя.
        /// </summary>
        /// <param name="login">Логин.</param>
        /// <param name="passwordHash">Пароль.</param>
        public DataTable GetUserLastLoginInfo(string login, byte[] passwordHash)
        {
            using (var cn = CreateConnection())
            {
                using (var cm = new OraCommand(cn, GetCommandText(GetUserLastLoginInfoStoredProc)))
                {
                    cm.Parameters.Add("p_user_login", OraDbType.VarChar).Value = login;
                    cm.Parameters.Add("p_user_password", OraDbType.Raw).Value = SqlParam.NullIf(passwordHash);
                    cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;

                    using (var da = new OraDataAdapter(cm))
                    {
                        // The filled table is named "Table" and handed to the caller.
                        var lastLoginInfoDataTable = new DataTable("Table");
                        da.Fill(lastLoginInfoDataTable);

                        return lastLoginInfoDataTable;
                    }
                }
            }
        }

        /// <summary>
        /// Выполняет проверку пароля пользователя по контрольной сумме.
        /// </summary>
        /// <param name="login">Логин.</param>
        /// <param name="passwordHash">Пароль.</param>
        /// <param name="loginCtrlSign">Контрольная сумма.</param>
        public virtual bool CheckUserCtrlSign(string login, byte[] passwordHash, int loginCtrlSign)
        {
            using (var cn = CreateConnection())
            {
                cn.Open();

                using (var ds = new DataSet())
                {
                    using (var cm = CreateCommand(cn, GetCommandText(CheckUserCtrlSignStoredProc)))
                    {
                        cm.Parameters.Add("p_user_login", OraDbType.VarChar).Value = login;
                        cm.Parameters.Add("p_user_password", OraDbType.Raw).Value = SqlParam.NullIf(passwordHash);
                        // loginCtrlSign is passed as an extra Int32 parameter. The result rule and
                        // the one-second delay match CheckUserLogin.
                        cm.Parameters.Add("p_login_ctrl_sign", OraDbType.Int32).Value = loginCtrlSign;

                        cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;

                        using (var da = new OraDataAdapter(cm))
                        {
                            da.Fill(ds);

                            if ((ds.Tables[0].Rows.Count > 0) && new SafeDataRow(ds.Tables[0], 0).ToInt32("RESULT", 0) != 0)
                            {
                                return true;
                            }
                            else
                            {
                                Thread.Sleep(1000);
                                return false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Выполняет сохранение информации об входе в Систему.
        /// </summary>
        /// <param name="photo">Фотография.</param>
        public virtual void SaveUserLastLoginInfo(byte[] photo)
        {
            // Host and address are best-effort: a DNS failure leaves them null, and they are then
            // sent as database nulls through SqlParam.NullIf.
            string ipAddress = null;
            string host = null;
            try
            {
                host = Dns.GetHostName();

                try
                {
                    // Only the first IPv4 (InterNetwork) address of the host is kept, and IPv6
                    // addresses are skipped.
                    foreach (IPAddress ip in Dns.GetHostEntry(host).AddressList)
                    {
                        if (ip.AddressFamily == AddressFamily.InterNetwork)
                        {
                            ipAddress = ip.ToString();
                            break;
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }

            using (var cn = CreateConnection())
            {
                cn.Open();

                // The save runs in its own transaction, which is committed after the single call
                // and rolled back on any error before rethrowing.
                using (var tn = cn.BeginTransaction())
                {
                    try
                    {
                        using (var cm = new OraCommand(tn, GetCommandText(SaveUserLastLoginInfoStoredProc), CommandType.StoredProcedure))
                        {
                            cm.Parameters.Add("p_cur_user", OraDbType.Int32).Value = User.ID;
                            cm.Parameters.Add("p_ip_address", OraDbType.VarChar).Value = SqlParam.NullIf(ipAddress);
                            cm.Parameters.Add("p_host", OraDbType.VarChar).Value = SqlParam.NullIf(host);
                            cm.Parameters.Add("p_photo", OraDbType.Blob).Value = SqlParam.NullIf(photo);

                            cm.ExecuteNonQuery();
                        }
                        tn.Commit();
                    }
                    catch
                    {
                        tn.Rollback();
                        throw;
                    }
                }
            }
        }
        #endregion

        #region Вспомогательные методы.

        /// <summary>
        /// Создаёт соединение.
        /// </summary>
        protected OraConnection CreateConnection(bool denyCrossThreadCalls = true)
        {
            // Throws unless connected, then asks the service of the configured mode for a new
            // connection, which callers open and dispose.
            CheckConnected();

            if (IsRemoteConnection)
            {
                return RemoteService.CreateConnection();
            }
            else
            {
                return LocalService.CreateConnection();
            }
        }

        /// <summary>
        /// Создаёт объект-команду.
        /// </summary>
        protected virtual OraCommand CreateCommand(OraTransaction tn, string commandText = "", CommandType commandType = CommandType.StoredProcedure)
        {
            CheckInitialized();
            if (IsRemoteConnection)
            {
                // Command creation is routed to the service of the current mode after only an
                // initialization check.
                return RemoteService.CreateCommand(tn, commandText, commandType);
            }
            else
            {
                return LocalService.CreateCommand(tn, commandText, commandType);
            }
        }

        /// <summary>
        /// Создаёт объект-команду.
        /// </summary>
        protected virtual OraCommand CreateCommand(OraConnection cn, string commandText = "", CommandType commandType = CommandType.StoredProcedure)
        {
            CheckInitialized();
            if (IsRemoteConnection)
            {
                return RemoteService.CreateCommand(cn, commandText, commandType);
            }
            else
            {
                return LocalService.CreateCommand(cn, commandText, commandType);
            }
        }

        /// <summary>
        /// Получает текст запроса по имени хранимой процедуры.
        /// </summary>
        protected string GetCommandText(string storedProcName, params object[] args)
        {
            CheckInitialized();
            if (IsRemoteConnection)
            {
                return RemoteService.GetCommandText(storedProcName, args);
            }
            else
            {
                return LocalService.GetCommandText(storedProcName, args);
            }
        }

        /// <summary>
        /// Выполняет обновление источника общих данных для 'простого' запроса.
        /// </summary>
        /// <param name="storedProcName">Имя хранимой процедуры.</param>
        /// <param name="tableName">Имя таблицы в источнике данных.</param>
        /// <param name="keyColumnNames">Наименование ключевых колонок.</param>
        /// <remarks>Префикс схемы базы данных указывать напрямую не требуется. Он добавляется автоматически при выполнении запроса.</remarks>
        public void UpdateCommonDictionary(string storedProcName, string tableName, params string[] keyColumnNames)
        {
            try
            {
                // Uses the same single-cursor pattern as UpdateRegions under the current user and
                // replaces the cached table named tableName.
                using (OraConnection cn = CreateConnection(true))
                {
                    cn.Open();

                    using (DataSet ds = new DataSet())
                    {
                        using (OraCommand cm = CreateCommand(cn, GetCommandText(storedProcName)))
                        {
                            cm.Parameters.Add("p_cur_user", OraDbType.Int32).Value = User.ID;
                            cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;

                            using (OraDataAdapter da = new OraDataAdapter(cm))
                            {
                                da.Fill(ds);
                                if (keyColumnNames.Length > 0)
                                {
                                    // Keys are set only when names are passed. Because
                                    // MergeDataTable clears existing rows first by default, the
                                    // cached table holds just this load afterwards.
                                    DataColumnHelper.SetPrimaryKey(ds.Tables[0], keyColumnNames);
                                }
                                MergeDataTable(tableName, ds.Tables[0]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are wrapped in a plain Exception that names the dictionary. Unlike
                // ProcessException, a user cancel is not turned into AsyncTaskCancelledException
                // here.
                throw new Exception(string.Format("Системная ошибка: ошибка при загрузке справочника '{0}'.", tableName), ex);
            }
        }

        /// <summary>
        /// Перезаписывает в Dataset таблицу на клиенте данными одного из изенений или справочников.
        /// Загрузка должна быть выполнена перед вызовом этого метода.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="clearRowsBeforeMerge"></param>
        public virtual void UpdateCommonDataTable(DataTable dt, bool clearRowsBeforeMerge = true)
        {
            // The incoming table's own TableName is the cache key, so a table with an empty name
            // goes under that empty key.
            this.MergeDataTable(dt.TableName, dt, clearRowsBeforeMerge);
        }

        /// <summary>
        /// Перезаписывает в Dataset
        /// </summary>
        /// <param name="tableName">таблица на клиенте</param>
        /// <param name="dt">данными одного из изменений или справочников dataTable</param>
        protected void MergeDataTable(string tableName, DataTable dt, bool clearRowsBeforeMerge = true)
        {
            // _ds is the lock object for every cache access, so merges and reads from different
            // threads do not interleave.
            lock (_ds)
            {
                if (!_ds.Tables.Contains(tableName))
                {
                    // A missing table is created empty and gets its columns from Merge, which adds
                    // missing schema by default.
                    _ds.Tables.Add(tableName);
                }
                else
                {
                    // With clearRowsBeforeMerge false, incoming rows are merged into the existing
                    // ones, matched by primary key when the cached table has one and appended
                    // otherwise.
                    if (clearRowsBeforeMerge)
                    {
                        _ds.Tables[tableName].Rows.Clear();
                    }
                }
                _ds.Tables[tableName].Merge(dt);
            }
        }

        /// <summary>
        /// Указывает, содержится ли в источнике данных таблица <paramref name="tableName"/>.
        /// </summary>
        protected bool IsDataTableExists(string tableName)
        {
            lock (_ds)
            {
                return tableName != null && _ds.Tables.Contains(tableName);
            }
        }

        /// <summary>
        /// Возвращает таблицу <paramref name="tableName"/> из источника данных.
        /// </summary>
        protected DataTable GetDataTable(string tableName)
        {
            lock (_ds)
            {
                if (tableName != null && _ds.Tables.Contains(tableName))
                {
                    return _ds.Tables[tableName];
                }
            }
            // Reached for null or unknown names, and the lock has already been released when this
            // is thrown.
            throw new CommonException("Системная ошибка: Источник данных не содержит таблицы {0}. Обратитесь к Администратору.", tableName);
        }

        public DataTable GetDataTableTemplate(string templateName)
        {
            // Returns the stored template itself, not a copy, so a caller's changes alter what
            // later templated loads copy.
            if (templateName == null || !_dtTemplates.ContainsKey(templateName))
            {
                return null;
            }

            return _dtTemplates[templateName];
        }

        /// <summary>
        /// Обрабатывает запуск исключения в приложении.
        /// </summary>
        protected virtual Exception ProcessException(string text, Exception ex)
        {
            // A database error with the user-cancel code becomes AsyncTaskCancelledException.
            // Every other exception, including database errors with other codes, is wrapped with
            // the given text.
            if (ex is OraException && ((OraException)ex).Code == OraException.UserRequestedCancelCode)
            {
                return new AsyncTaskCancelledException("Операция прервана пользователем.");
            }
            else
            {
                return new Exception(text, ex);
            }
        }

        /// <summary>
        /// Обрабатывает запуск исключения в приложении.
        /// </summary>
        protected virtual CommonException ProcessCommonException(string text, Exception ex)
        {
            // Same rule as ProcessException but typed as CommonException, which
            // AsyncTaskCancelledException must derive from for this to compile.
            if (ex is OraException && ((OraException)ex).Code == OraException.UserRequestedCancelCode)
            {
                return new AsyncTaskCancelledException("Операция прервана пользователем.");
            }
            else
            {
                return new CommonException(text, ex);
            }
        }
        #endregion

        #region Реализация IClientLoginProvider.

        /// <summary>
        /// Освобождает выделенные ресурсы.
        /// </summary>
        public virtual void Dispose()
        {
            // Disposal only disconnects: it does not call Logout, and it leaves the cached tables
            // in _ds.
            Disconnect();
        }
        #endregion
        #endregion
    }
}
