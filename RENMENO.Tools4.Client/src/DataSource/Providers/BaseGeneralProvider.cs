using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using RENMENO.Tools4.Common.Core.Helpers;
using RENMENO.Tools4.Client.DataSource.Helpers;
using RENMENO.Tools4.Client.Core.DataSource.Objects;
using RENMENO.Tools4.Common.DataSource.Configuration;
using RENMENO.Tools4.Common.DataSource.Oracle;
using RENMENO.Tools4.Common.DataSource.Providers;
using RENMENO.Tools4.Common.Core.Data;

namespace RENMENO.Tools4.Client.DataSource.Providers
{
  /// <summary>
  /// Base provider that works either directly through TLocalService or through the TRemoteService
  /// proxy, as chosen by the settings; it also owns the shared reference cache _ds and the table
  /// templates in _dtTemplates.
  /// </summary>
  public abstract class BaseGeneralProvider<TLocalService, TRemoteService> : IClientLoginProvider, ITablesPaginationProvider, IDisposable
    where TLocalService : BaseLocGeneralService, new()
    where TRemoteService : RemGeneralService, new()
  {
    /// <summary>
    /// Настройки соединения
    /// </summary>
    private ConnectionItemSettingsSection _connectionSettings;

    /// <summary>
    /// Является ли поддерживаемым прямое соединение
    /// </summary>
    public abstract bool IsLocalConnectionSupported { get; }

    /// <summary>
    /// Является ли поддерживаемым удалённое соединение
    /// </summary>
    public abstract bool IsRemoteConnectionSupported { get; }

    /// <summary>
    /// Собственно сервис DataSource'а
    /// </summary>
    protected TLocalService LocalService { get; private set; }

    /// <summary>
    /// RemoteService, он же - WCF-прокси
    /// </summary>
    protected TRemoteService RemoteService { get; private set; }

    /// <summary>
    /// Пользователь авторизованный в DataSource
    /// </summary>
    public BaseUserData User { get; private set; }

    /// <summary>
    /// use in ModuleInfoWidget
    /// </summary>
    protected virtual bool UseModuleInfo => false;

    public ModuleContactInfo ModuleContactInfo { get; private set; }

    private static string _loginProcNameErrorFormat = "Не указан способ {0}";
    private static string _storedProcNameErrorFormat = "Не указано название хранимой процедуры {0}.";

    #region constructors

    protected BaseGeneralProvider()
    {

    } // BaseGeneralProvider() 
    #endregion constructors

    #region general staff

    /// <summary>
    /// NULL-фабричный метод для пользователя.
    /// </summary>
    /// <returns></returns>
    protected abstract BaseUserData CreateUserData();

    #region connections

    /// <summary>
    /// Имя соединения
    /// </summary>
    public string ConnectionName => _connectionSettings != null ? (Utils.IsEmpty(_connectionSettings.Name) ? _connectionSettings.DefaultConnectionName : _connectionSettings.Name) : "Н/Д";

    /// <summary>
    /// Свойство, возвращающее строку описания параметров соединения.
    /// </summary>
    public string ConnectionDescription
    {
      get
      {
        // The null test comes first; without it, reading UseLocal would throw before Init has run.
        if (_connectionSettings is null)
          return "Н/Д";
        else if (_connectionSettings.UseLocal)
          return "Прямое соединение";
        else
          return $"{_connectionSettings.Remote.ServerAddress} {(_connectionSettings.Remote.UseTcpTransport ? "(TCP)" : _connectionSettings.Remote.UseSecuredChannel ? "(HTTPS)" : "(HTTP)")}";
      }
    }

    /// <summary>
    /// Признак использования удалённого подключения
    /// </summary>
    protected bool IsRemoteConnection => _connectionSettings != null && !_connectionSettings.UseLocal;

    /// <summary>
    /// Проверка, инициализирован ли компонент (переданы ли ему настройки соединения с БД)
    /// </summary>
    protected bool IsInitialized => _connectionSettings != null;

    /// <summary>
    /// Проверка, создано ли соединение с БД
    /// </summary>
    protected bool IsConnected => IsInitialized && ((_connectionSettings.UseLocal && LocalService != null) || (!_connectionSettings.UseLocal && RemoteService != null));

    /// <summary>
    /// Проверка, подключен ли и авторизован ли пользователь (для удалённого соединения)
    /// </summary>
    protected bool IsLoggedIn => User != null && (_connectionSettings.UseLocal && LocalService != null || !_connectionSettings.UseLocal && RemoteService != null && RemoteService.IsLoggedIn);

    /// <summary>
    /// Генерация исключения, если поставщик данных не инициализирован настройками.
    /// </summary>
    protected void CheckInitialized()
    {
      if (!IsInitialized)
        throw new CommonException("Не настроены параметры соединения с БД.");
    } // CheckInitialized()

    /// <summary>
    /// Генерация исключения, если не осуществлено соединение с БД.
    /// </summary>
    protected void CheckConnected()
    {
      CheckInitialized();
      if (!IsConnected)
        throw new CommonException("Не произведено соединение с БД.");
    } // CheckConnected()

    /// <summary>
    /// Генерация исключения, если в Систему не вошёл пользователь.
    /// </summary>
    protected void CheckLoggedIn()
    {
      CheckInitialized();
      if (!IsLoggedIn)
        throw new CommonException("Не осуществлена авторизация пользователя.");
    } // CheckLoggedIn()

    /// <summary>
    /// Инициализация поставщика данных настройками соединения.
    /// </summary>
    /// <param name="connectionSettings"></param>
    public virtual void Init(ConnectionItemSettingsSection connectionSettings)
    {
      // Re-initialising drops any live service first, so the old connection never survives
      // together with new settings.
      if (IsConnected)
        Disconnect();

      if (connectionSettings is null)
        throw new CommonException("Не указаны настройки соединения.");

      // The settings are stored before the support checks, so when a check throws, the provider is
      // still left initialised with the rejected settings.
      _connectionSettings = connectionSettings;

      if (_connectionSettings.UseLocal && !IsLocalConnectionSupported)
        throw new CommonException("Прямое соединение с БД не поддерживается.");
      else if (!_connectionSettings.UseLocal && !IsRemoteConnectionSupported)
        throw new CommonException("Удалённое соединение с БД не поддерживается.");
    } // Init()

    /// <summary>
    /// Инициализация параметров соединения с удалённым сервисом.
    /// </summary>
    /// <param name="connectionSettings"></param>
    protected virtual void InitRemoteService(RemoteConnectionSettingsSection connectionSettings) => RemoteService.Init(connectionSettings);

    /// <summary>
    /// Инициализация параметров соединения с локальным сервисом.
    /// </summary>
    /// <param name="connectionSettings"></param>
    protected virtual void InitLocalService(LocalConnectionSettingsSection connectionSettings) => LocalService.Init(connectionSettings);

    /// <summary>
    /// Фабричный метод для удалённого сервиса (может быть переопределён наследниками для поддержки дополнительных функций).
    /// </summary>
    /// <returns></returns>
    protected virtual TRemoteService CreateRemoteService() => new();
    
    /// <summary>
    /// Установление соединения с БД.
    /// </summary>
    protected void Connect()
    {
      CheckInitialized();
      // Connect always starts from a clean state, so calling it twice releases the earlier service
      // instead of leaking it.
      Disconnect();
      try
      {
        if (IsRemoteConnection)
        {
          RemoteService = CreateRemoteService();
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
        // When the init fails, the service object that was just created is disposed, so
        // IsConnected stays false after the exception.
        Disconnect();
        throw;
      }
    } // Connect()

    /// <summary>
    /// Разъединение с БД.
    /// </summary>
    protected virtual void Disconnect()
    {
      // Both services are checked independently and set to null after disposal, so Disconnect can
      // be called any number of times.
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
    } // Disconnect()
    #endregion connections

    #region login

    private static string _GetAssemblyVersion()
    {
      // GetEntryAssembly can be null, for example when the code is hosted from unmanaged code, in
      // which case no version is reported.
      var info = new RenmenoAssemblyInfo(Assembly.GetEntryAssembly());
      return info.Assembly is null ? null : info.Version;
    }

    private static Dictionary<string, string> _GetAuxiliaryParams()
    {
      var auxiliaryParams = new Dictionary<string, string>();
      var asmVersion = _GetAssemblyVersion();
      // The version key is added only when the entry assembly is known; the IP list is added only
      // when one was returned.
      if (asmVersion is not null)
        auxiliaryParams.Add("version", _GetAssemblyVersion());
      auxiliaryParams.Add("os", SystemStatHelper.GetOS());
      var ips = SystemStatHelper.GetIPAddresses();
      if (ips != null)
        auxiliaryParams.Add("ipAddresses", string.Join(",", ips));
      auxiliaryParams.Add("hostName", SystemStatHelper.GetHostName());
      return auxiliaryParams;
    }  

    /// <summary>
    /// Аутентификация пользователя по логин и хешу пароля
    /// </summary>
    /// <param name="login"></param>
    /// <param name="passwordHash"></param>
    /// <returns></returns>
    public virtual void Login(string login, byte[] passwordHash)
    {
      if (!IsConnected)
        Connect();
      try
      {
        var user = CreateUserData();
        if (IsRemoteConnection)
          RemoteService.Login(user, login, passwordHash, _GetAuxiliaryParams());
        else
          LocalService.Login(user, login, passwordHash);
        // User is assigned only after the service login succeeds, so a failed login leaves the
        // previous User in place.
        User = user;
      }
      catch
      {
        throw;
      } 
    } // Login()

    /// <summary>
    /// Аутентификация пользователя по токену
    /// </summary>
    /// <param name="token"></param>
    /// <returns></returns>
    public virtual void Login(string token)
    {
      if (!IsConnected)
        Connect();
      try
      {
        var user = CreateUserData();
        LocalService.Login(user, token);
        User = user;
      }
      catch
      {
        throw;
      }
    } // Login()

    /// <summary>
    /// Аутентификация пользователя по логин-сертификату
    /// </summary>
    /// <returns></returns>
    public void CertificateLogin()
    {
      if (!IsConnected)
        Connect();
      try
      {
        var user = CreateUserData();
        // Certificate login needs the application server; in direct mode it throws only after
        // Connect has already run.
        if (!IsRemoteConnection)
          throw new Exception("Защищённое соединение возможно только с использованием сервера приложений");

        RemoteService.CertificateLogin(user, _GetAuxiliaryParams());
        User = user;
      }
      catch
      {
        throw;
      } 
    } // CertificateLogin()

    /// <summary>
    /// Загрузка пользовательских настроек (используется только для локального соединения, для удалённого соединения службой удалённого поставщика данных используются настройки сертификата)
    /// </summary>
    /// <returns></returns>
    public virtual bool LoadUserSettings() => true;

    /// <summary>
    /// Выход из Системы
    /// </summary>
    public void Logout()
    {
      // In remote mode the session is closed on the server; in local mode the service gets the
      // User to log out. Both cases then drop the connection.
      if (IsRemoteConnection)
      {  
        if (RemoteService != null)
          RemoteService.Logout();
      }
      else if (LocalService != null)
        LocalService.Logout(User);
      Disconnect();
    } // Logout()

    #endregion login

    #region initial data load

    /// <summary>
    /// Загрузить данные при входе в Систему.
    /// </summary>
    public virtual void InitialDataLoad()
    {
      // Module info is loaded only when a derived class enables UseModuleInfo.
      if (UseModuleInfo)
        using (var dt = ModuleInfoGet())
        {
          ModuleContactInfo = new();
          ModuleContactInfo.LoadFrom(dt);
        }
    } // InitialDataLoad()

    /// <summary>
    /// Загрузить данные при входе в Систему с использованием задачи (потока), в рамках которой следует выполнение. Дело в том, что
    /// объекты стандартной библиотеки могут иметь thread affinity, из-за чего требуется выполнять работу с ними в том же потоке, где
    /// они и вызывались. В частности, такого рода объекты возникают при применении компонентов ActiveX.
    /// Если используется только любой функционал, завязанный на ActiveX, то рекомендуется переопределить данный метод для переупаковки
    /// полезной нагрузки в STA-поток, выполняемый наследником BaseTaskData через BaseAsyncTask.STAActionDelegate.
    /// </summary>
    /// <param name="taskData">Задача, в контексте которой выполняется операция</param>
    public virtual void InitialDataLoad(BaseTaskData taskData) => InitialDataLoad();
    
    /// <summary>
    /// Сохранить данные при выходе из Системы.
    /// </summary>
    public virtual void FinalDataSave()
    {

    } // FinalDataSave()

    #endregion initial data load

    #region login process

    /// <summary>
    /// Имя хранимой процедуры для проверки пользователя по логину и паролю.
    /// </summary>
    protected virtual string CheckUserLoginStoredProc => "User_CheckLogin";

    /// <summary>
    /// Имя хранимой процедуры для проверки информации о последнем входе пользователя в Систему.
    /// </summary>
    protected virtual string GetUserLastLoginInfoStoredProc
    {
      get
      {
        throw new NotImplementedException(string.Format(_loginProcNameErrorFormat, "проверки информации о последнем входе в Систему"));
      }
    }

    /// <summary>
    /// Имя хранимой процедуры для проверки цифрового ключа для дальнейшей проверки пароля, если нельзя сравнить и сохранить хэш
    /// </summary>
    protected virtual string CheckUserCtrlSignStoredProc
    {
      get
      {
        throw new NotImplementedException(string.Format(_loginProcNameErrorFormat, "проверки пароля"));
      }
    }

    /// <summary>
    /// Имя хранимой процедуры для сохранения информации о последнем входе пользователя в Систему.
    /// </summary>
    protected virtual string SaveUserLastLoginInfoStoredProc
    {
      get
      {
        throw new NotImplementedException(string.Format(_loginProcNameErrorFormat, "сохранения информации о последнем входе в Систему"));
      }
    }

    /// <summary>
    /// Проверка учётных данных пользователя (логина и хеша пароля).
    /// </summary>
    /// <param name="login"></param>
    /// <param name="passwordHash"></param>
    /// <returns></returns>
    public virtual bool CheckUserLogin(string login, byte[] passwordHash)
    {
      using var cn = CreateConnection(true);
      cn.Open();
      using var ds = new DataSet();
      using var cm = CreateCommand(cn, GetCommandText(CheckUserLoginStoredProc));
      cm.Parameters.Add("p_user_login", OraDbType.VarChar).Value = login;
      cm.Parameters.Add("p_user_password", OraDbType.Binary).Value = SqlParam.NullIf(passwordHash);
      cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
      using var da = new OraDataAdapter(cm);
      da.Fill(ds);
      // Success needs at least one row in the first result table and a non-zero RESULT column in
      // row 0; a missing or null RESULT reads as 0 and counts as a failure.
      if (ds.Tables[0].Rows.Count > 0 && new SafeDataRow(ds.Tables[0], 0).ToInt32("RESULT", 0) != 0)
        return true;
      // A failed check waits one second before returning false, so every wrong login or password
      // attempt costs the caller at least that long; a successful check returns at once.
      System.Threading.Thread.Sleep(1000);
      return false;
    } // CheckUserLogin()

    /// <summary>
    /// Проверяет права пользователя на право входа в модуль или цифровой ключ для дальнейшей проверки пароля, если нельзя сравнить и сохранить хэш
    /// </summary>
    /// <param name="login"></param>
    /// <param name="passwordHash"></param>
    /// <returns></returns>
    public virtual bool CheckUserModuleRights(string login, byte[] passwordHash, ref bool hasLoginControlSign)
    {
      throw new NotImplementedException(string.Format(_loginProcNameErrorFormat, "проверки имени пользователя"));
    }

    /// <summary>
    /// Загрузка информации о последнем пользователя в Системе.
    /// </summary>
    /// <param name="login"></param>
    /// <param name="passwordHash"></param>
    /// <returns></returns>
    public DataTable GetUserLastLoginInfo(string login, byte[] passwordHash)
    {
      using var cn = CreateConnection(true);
      using var cm = new OraCommand(cn, GetCommandText(GetUserLastLoginInfoStoredProc), CommandType.StoredProcedure);
      cm.Parameters.Add("p_user_login", OraDbType.VarChar).Value = login;
      cm.Parameters.Add("p_user_password", OraDbType.Binary).Value = SqlParam.NullIf(passwordHash);
      cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
      using var da = new OraDataAdapter(cm);
      var dt = new DataTable("Table");
      da.Fill(dt);
      return dt;
    } // GetUserLastLoginInfo()

    /// <summary>
    /// Проверка цифрового ключа для дальнейшей проверки пароля, если нельзя сравнить и сохранить хэш
    /// </summary>
    /// <param name="login"></param>
    /// <param name="passwordHash"></param>
    /// <param name="loginCtrlSign"></param>
    /// <returns></returns>
    public virtual bool CheckUserCtrlSign(string login, byte[] passwordHash, int loginCtrlSign)
    {
      using var cn = CreateConnection(true);
      cn.Open();
      using var ds = new DataSet();
      using var cm = CreateCommand(cn, GetCommandText(CheckUserCtrlSignStoredProc));
      cm.Parameters.Add("p_user_login", OraDbType.VarChar).Value = login;
      cm.Parameters.Add("p_user_password", OraDbType.Binary).Value = SqlParam.NullIf(passwordHash);
      cm.Parameters.Add("p_login_ctrl_sign", OraDbType.Int32).Value = loginCtrlSign;
      cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
      using var da = new OraDataAdapter(cm);
      da.Fill(ds);
      if (ds.Tables[0].Rows.Count > 0 && new SafeDataRow(ds.Tables[0], 0).ToInt32("RESULT", 0) != 0)
        return true;
      // Like CheckUserLogin, a rejected control sign waits one second before returning false;
      // success returns without the delay.
      System.Threading.Thread.Sleep(1000);
      return false;
    } // CheckUserCtrlSign()

    /// <summary>
    /// Сохранение информации о последнем входе пользователя в Систему.
    /// </summary>
    /// <param name="photo"></param>
    public virtual void SaveUserLastLoginInfo(byte[] photo)
    {
      string ip = null,
             host = null;

      try
      {
        // The host name and IPv4 address are best effort: each lookup failure is ignored and the
        // value stays null, which is stored as a database null.
        host = Dns.GetHostName();
        try
        {
          var hostEntry = Dns.GetHostEntry(host);
          foreach (var addr in hostEntry.AddressList)
          {
            // Only the first IPv4 address is kept; IPv6 entries are skipped.
            if (addr.AddressFamily == AddressFamily.InterNetwork)
            {
              ip = addr.ToString();
              break;
            }
          }
        }
        catch
        { 
          // ничего страшного, если это не удалось
        }

      }
      catch
      { 
        // ничего страшного, если это не удалось
      }

      using var cn = CreateConnection(true);
      cn.Open();
      // The login record is written inside its own transaction, which is rolled back if the
      // procedure call fails.
      using var tn = cn.BeginTransaction();
      try
      {
        using var cm = new OraCommand(tn, GetCommandText(SaveUserLastLoginInfoStoredProc), CommandType.StoredProcedure);
        // User.ID is read here, so this method needs a completed login.
        cm.Parameters.Add("p_cur_user", OraDbType.Int32).Value = User.ID;
        cm.Parameters.Add("p_ip_address", OraDbType.VarChar).Value = SqlParam.NullIf(ip, "");
        cm.Parameters.Add("p_host", OraDbType.VarChar).Value = SqlParam.NullIf(host, "");
        cm.Parameters.Add("p_photo", OraDbType.Blob).Value = SqlParam.NullIf(photo);
        cm.ExecuteNonQuery();
        tn.Commit();
      }
      catch
      {
        tn.Rollback();
        throw;
      }
    } // SaveUserLastLoginInfo()

    #endregion login process

    #region db wrappers

    #region oracle access

    /// <summary>
    /// Фабричный метод для создания соединения с БД.
    /// </summary>
    /// <param name="denyCrossThreadCalls"></param>
    /// <returns></returns>
    protected OraConnection CreateConnection(bool denyCrossThreadCalls = true)
    {
      // Every database call goes through this check, so it throws CommonException when no
      // connection was made.
      CheckConnected();
      return IsRemoteConnection ? RemoteService.CreateConnection() : LocalService.CreateConnection();
    } // CreateConnection()

    /// <summary>
    /// Фабричный метод для создания команды к БД. Команда создаётся без соединения.
    /// </summary>
    /// <param name="commandText"></param>
    /// <param name="commandType"></param>
    /// <returns></returns>
    protected virtual OraCommand CreateCommand(OraTransaction tn, string commandText = "", CommandType commandType = CommandType.StoredProcedure)
    {
      CheckInitialized();
      return IsRemoteConnection ? RemoteService.CreateCommand(tn, commandText, commandType) : LocalService.CreateCommand(tn, commandText, commandType);
    } // CreateCommand()

    /// <summary>
    /// Фабричный метод для создания команды к БД.
    /// </summary>
    /// <param name="cn"></param>
    /// <param name="commandText"></param>
    /// <param name="commandType"></param>
    /// <returns></returns>
    protected virtual OraCommand CreateCommand(OraConnection cn, string commandText = "", CommandType commandType = CommandType.StoredProcedure)
    {
      CheckInitialized();
      return IsRemoteConnection ? RemoteService.CreateCommand(cn, commandText, commandType) : LocalService.CreateCommand(cn, commandText, commandType);
    } // CreateCommand()

    /// <summary>
    /// Позволяет получить текст команды с учётом префиксов и суффиксов, установка которых предусматривается провайдером. Для хранимых процедур автоматически префиксуется имя пользователя.
    /// </summary>
    /// <param name="storedProcName"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    protected string GetCommandText(string storedProcName, params object[] args)
    {
      CheckInitialized();
      return IsRemoteConnection ? RemoteService.GetCommandText(storedProcName, args) : LocalService.GetCommandText(storedProcName, args);
    } // GetCommandText()

    /// <summary>
    /// Обновление кешированного справочника.
    /// </summary>
    public void UpdateCommonDictionary(string storedProcName, string tableName, params string[] keyColumnNames)
    {
      try
      {
        using var cn = CreateConnection(true);
        cn.Open();
        using var ds = new DataSet();
        using var cm = CreateCommand(cn, GetCommandText(storedProcName));
        cm.Parameters.Add("p_cur_user", OraDbType.Int32).Value = User.ID;
        cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
        using var da = new OraDataAdapter(cm);
        da.Fill(ds);
        // Keys are set only when names are given; otherwise the merge into the cache has no key to
        // match rows on.
        if (keyColumnNames.Length > 0)
          ds.Tables[0].SetPrimaryKey(keyColumnNames);
        MergeDataTable(tableName, ds.Tables[0]);
      }
      catch (Exception ex)
      {
        throw new Exception($"Системная ошибка: ошибка при загрузке справочника '{tableName}'.", ex);
      }
    } // UpdateCommonDictionary()

    /// <summary>
    /// Добавление содержимого таблицы в общий кеш.
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="clearRowsBeforeMerge"></param>
    public virtual void UpdateCommonDataTable(DataTable dt, bool clearRowsBeforeMerge = true) => MergeDataTable(dt.TableName, dt, clearRowsBeforeMerge);

    /// <summary>
    /// Добавление содержимого таблицы в общий кеш.
    /// </summary>
    protected void MergeDataTable(string tableName, DataTable dt, bool clearRowsBeforeMerge = true)
    {
      // _ds is the shared reference cache and may be reached from several task threads, so every
      // read and write of its Tables goes through a lock on _ds itself.
      lock (_ds)
      {
        // A table that is not cached yet is created empty and takes its schema from the first
        // Merge; an existing table is cleared first only when clearRowsBeforeMerge is true,
        // otherwise new rows are merged into the old ones by primary key.
        if (!_ds.Tables.Contains(tableName))
          _ds.Tables.Add(tableName);
        else
        if (clearRowsBeforeMerge)
          _ds.Tables[tableName].Rows.Clear();
        // Merge matches rows on the primary key of the cached table, so a source without a key
        // appends duplicates when the rows are not cleared first.
        _ds.Tables[tableName].Merge(dt);
      }
    } // MergeDataTable() 

    /// <summary>
    /// Проверка содержится ли в кеше таблица с указанием именем.
    /// </summary>
    /// <param name="tableName"></param>
    /// <returns></returns>
    protected bool IsDataTableExists(string tableName)
    {
      // A null name returns false instead of reaching Contains, which does not accept null.
      lock (_ds)
        return tableName != null && _ds.Tables.Contains(tableName);
    } // IsDataTableExists()

    /// <summary>
    /// Возвращает запрошенную таблицу из кеша.
    /// </summary>
    /// <param name="tableName"></param>
    /// <returns></returns>
    protected DataTable GetDataTable(string tableName)
    {
      lock (_ds)
      {
        if (tableName != null && _ds.Tables.Contains(tableName))
          return _ds.Tables[tableName];
        throw new CommonException("Системная ошибка: Источник данных не содержит таблицы {0}. Обратитесь к Администратору.", tableName);
      }
    } // GetDataTable()

    /// <summary>
    /// Returns the registered template itself, not a copy, or null when the name is null or
    /// unknown.
    /// </summary>
    public DataTable GetDataTableTemplate(string templateName) => templateName != null && _dtTemplates.ContainsKey(templateName) ? _dtTemplates[templateName] : null;

    /// <summary>
    /// Обработка ошибок и преобразование их в формат исключения-прерывания, если пользователь сам отменил действие.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="ex"></param>
    /// <returns></returns>
    protected virtual Exception ProcessException(string text, Exception ex) => (ex is OraException oex && oex.Code == 1013) ? new AsyncTaskCancelledException("Операция прервана пользователем.") : new Exception(text, ex);

    /// <summary>
    /// Обработка ошибок и преобразование их в формат исключения-прерывания, если пользователь сам отменил действие.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="ex"></param>
    /// <returns></returns>
    protected virtual CommonException ProcessCommonException(string text, Exception ex) => (ex is OraException oex && oex.Code == 1013) ? new AsyncTaskCancelledException("Операция прервана пользователем.") : new CommonException(text, ex);

    #endregion oracle access

    /// <summary>
    /// Освобождение ресурсов.
    /// </summary>
    public virtual void Dispose()
    {
      Disconnect();
    } // Dispose()

    #endregion db wrappers

    #endregion general staff

    #region specific data sets

    #region regions

    protected virtual string RegionsGetStoredProc
    {
      get
      {
        throw new NotImplementedException(string.Format(_storedProcNameErrorFormat, "загрузки списка регионов"));
      }
    } // RegionsGetStoredProc
    
    /// <summary>
    /// Получить DataTable со списком регионов из кеша по указанным условиям фильтрации.
    /// </summary>
    /// <returns></returns>
    public virtual DataTable GetRegions()
    {
      // This check runs outside the lock on _ds, so two threads can both find the table missing
      // and both reload it; the second load then clears the rows and merges them again.
      if (!_ds.Tables.Contains("regions"))
        UpdateRegions();
      return _ds.Tables["regions"];
    } // GetRegions()

    /// <summary>
    /// Получение наименования региона по ID.
    /// </summary>
    /// <param name="regionID"></param>
    /// <returns></returns>
    public virtual SimpleIntItem GetRegion(int regionID)
    {
      var dt = GetRegions();
      // The filter is built by concatenating an int, so it always has the form "id=42"; when
      // nothing matches, the method returns null instead of throwing.
      var rows = dt.Select("id=" + regionID);
      if (rows.Length > 0)
      {
        var row = new SafeDataRow(rows[0]);
        return new SimpleIntItem(row.ToInt32("id", 0), row.ToString("name", ""), "", ItemState.Created);
      }
      return null;
    } // GetRegion()

    /// <summary>
    /// Перезагрузка региональных данных.
    /// </summary>
    /// <returns></returns>
    protected virtual DataTable UpdateRegions()
    {
      try
      {
        using var cn = CreateConnection(true);
        cn.Open();
        using var ds = new DataSet();
        using var cm = CreateCommand(cn, GetCommandText(RegionsGetStoredProc));
        cm.Parameters.Add("p_cur_user", OraDbType.Int32).Value = User.ID;
        cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
        using var da = new OraDataAdapter(cm);
        da.Fill(ds);
        // The key on ID lets GetRegion and later merges find each region row by its identifier.
        DataColumnHelper.SetPrimaryKey(ds.Tables[0], new string[] { "ID" });
        MergeDataTable("regions", ds.Tables[0]);
        return ds.Tables[0];
      }
      catch (Exception ex)
      {
        throw ProcessException("Ошибка при загрузке списка регионов.", ex);
      }
    } // UpdateRegions()

    #endregion regions

    /// <summary>
    /// Возвращает ключ текущей сессии (для удалённого подключения)
    /// </summary>
    internal Guid RemoteSessionKey => RemoteService == null ? Guid.Empty : RemoteService.SessionKey; 

    #region module info

    protected virtual string ModuleInfoGetStoredProc
    {
      get
      {
        throw new NotImplementedException(string.Format(_storedProcNameErrorFormat, "загрузки информации о модуле"));
      }
    } // ModuleInfoGetStoredProc

    /// <summary>
    /// Перезагрузка информации о модуле (версия и контакты).
    /// </summary>
    /// <returns></returns>
    protected virtual DataTable ModuleInfoGet()
    {
      try
      {
        using var cn = CreateConnection(true);
        cn.Open();
        using var ds = new DataSet();
        using var cm = CreateCommand(cn, GetCommandText(ModuleInfoGetStoredProc));
        cm.Parameters.Add("p_cur_user", OraDbType.Int32).Value = User.ID;
        cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
        using var da = new OraDataAdapter(cm);
        da.Fill(ds);
        return ds.Tables[0];
      }
      catch (Exception ex)
      {
        throw ProcessException("Ошибка при загрузке списка регионов.", ex);
      }
    } // ModuleInfoGet()

    #endregion module info

    #region certificate

    /// <summary>
    /// Добавение сертификата из файла в Windows Store для текущего пользователя в локальный сертификат
    /// </summary>
    /// <param name="certPath">Путь к файлу с сертификатом</param>
    /// <param name="certPass">Дополнительно кодируемый пароль</param>
    /// <returns></returns>
    public bool AddCertificateToLocalStore(string certPath, string certPass)
    {
      return _WorkWithCertificate((store, cert) =>
                                  {
                                    store.Add(cert);
                                    return true;
                                  },
                                  certPath,
                                  certPass,
                                  $"Ошибка при установке сертификата из файла: {certPath}");
    } // AddCertificateToLocalStore()

    /// <summary>
    /// Удаление сертификата из файла в Windows Store для текущего пользователя в локальный сертификат
    /// </summary>
    /// <param name="certPath">Путь к файлу с сертификатом</param>
    /// <param name="certPass">Дополнительно кодируемый пароль</param>
    /// <returns></returns>
    public bool RemoveCertificateFromLocalStore(string certPath, string certPass)
    {
      return _WorkWithCertificate((store, cert) =>
                                  {
                                    store.Remove(cert);
                                    return true;
                                  },
                                  certPath,
                                  certPass,
                                  $"Ошибка при установке сертификата из файла: {certPath}");
    } // RemoveCertificateFromLocalStore()

    /// <summary>
    /// Проверка наличия в локальном Windows Store сертификата из файла для текущего пользователя в локальный сертификат
    /// </summary>
    /// <param name="certPath">Путь к файлу с сертификатом</param>
    /// <param name="certPass">Дополнительно кодируемый пароль</param>
    /// <returns></returns>
    public bool CertificateExists(string certPath, string certPass)
    {
      return _WorkWithCertificate((store, cert) =>
                                  {
                                    // Existence means a store certificate with the same subject
                                    // distinguished name, and the final true means only valid
                                    // certificates count; the thumbprint is not compared.
                                    return store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, cert.SubjectName.Name, true).Count != 0;
                                  },
                                  certPath,
                                  certPass,
                                  $"Ошибка при проверке сертификата из файла: {certPath}");
    } // CertificateExists()

    /// <summary>
    /// Операции с Windows Store
    /// </summary>
    /// <param name="method"></param>
    /// <param name="certPath"></param>
    /// <param name="certPass"></param>
    /// <param name="exceptionMessage"></param>
    /// <returns></returns>
    private static bool _WorkWithCertificate(Func<X509Store, X509Certificate2, bool> method, string certPath, string certPass, string exceptionMessage)
    {
      X509Store store = null;
      try
      {
        var absCertPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + certPath;
        store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        // PersistKeySet keeps the private key after the certificate object is released, which a
        // certificate added to the store needs in order to stay usable.
        var cert = new X509Certificate2(absCertPath, certPass, X509KeyStorageFlags.PersistKeySet);
        return method(store, cert);
      }
      catch (Exception ex)
      {
        // All failures, including a missing file or a wrong password, reach the caller as one
        // exception with exceptionMessage and the cause as the inner exception.
        throw new Exception(exceptionMessage, ex);
      }
      finally
      {
        // Errors from Close are ignored so they cannot hide the result or the original exception.
        if (store != null)
        {
          try
          {
            store.Close();
          }
          catch
          { 
            //ignore any exceptions
          }
        }
      }
    } // _WorkWithCertificate()
    #endregion certificate

    #region web request
    private static string _WebRequest(Uri uri, byte[] data)
    {
      try
      {
        var request = (HttpWebRequest)WebRequest.Create(uri);
        // A null data argument gives a GET request; anything else is sent as a form-encoded POST
        // with its exact byte length.
        if (data != null)
        {
          request.Method = "POST";
          request.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
          request.ContentLength = data.Length;
          using (var stream = request.GetRequestStream())
            stream.Write(data, 0, data.Length);
        }
        var resp = (HttpWebResponse)request.GetResponse();
        // Any status other than 200 counts as a failure; like every other exception here, it ends
        // as a null return value.
        if (resp.StatusCode != HttpStatusCode.OK)
          throw new CommonException(resp.StatusDescription);
        var responseReader = new StreamReader(resp.GetResponseStream());
        return responseReader.ReadToEnd();
      }
      catch
      {
        return null;
      }
    } // _WebRequest()
    #endregion web request

    #region email

    /// <summary>
    /// Отправка почты по заданному стандартному шлюзу
    /// </summary>
    /// <param name="smtpServer"></param>
    /// <param name="smtpPort"></param>
    /// <param name="userName"></param>
    /// <param name="password"></param>
    /// <param name="displayName"></param>
    /// <param name="addressFrom"></param>
    /// <param name="addressTo"></param>
    /// <param name="message"></param>
    /// <param name="enableSsl"></param>
    public void _SendEmail(string smtpServer, int smtpPort, string userName, string password, string displayName, string addressFrom, string addressTo, string message, bool enableSsl)
    {
      try
      {
        using var smtpClient = new System.Net.Mail.SmtpClient(smtpServer, smtpPort)
        {
          Credentials = new System.Net.NetworkCredential(userName, password),
          EnableSsl = enableSsl
        };

        var mailMessage = new System.Net.Mail.MailMessage(new System.Net.Mail.MailAddress(addressFrom, displayName),
                                                          new System.Net.Mail.MailAddress(addressTo))
        { Body = message };

        smtpClient.Send(mailMessage);
      }
      catch
      {

      }
    }

    #endregion

    #region specific operations

    /// <summary>
    /// Выполнение http(s)-запроса к серверу
    /// </summary>
    /// <param name="uri"></param>
    /// <param name="data">POST-данные, NULL для GET запроса</param>
    /// <returns></returns>
    public string PerformServerWebRequest(Uri uri, byte[] data)
    {
      try
      {
        // In remote mode the application server makes the request; in direct mode this client
        // does. Either way, a failure gives null.
        return IsRemoteConnection ? RemoteService.PerformWebRequest(uri, data) : _WebRequest(uri, data);
      }
      catch (Exception)
      {
        return null;
      }
    } // PerformServerWebRequest()

    public byte[] GetWebResponseContent(WebRequest request)
    {
      if (!IsRemoteConnection)
      {
        using var resp = request.GetResponse();
        using var s = resp.GetResponseStream();
        if (s is null)
          return null;
        // The response is copied in 16 KB chunks into memory until Read returns 0, so the whole
        // body is held in memory at once.
        var buffer = new byte[16 * 1024];
        using var ms = new MemoryStream();
        int read;
        while ((read = s.Read(buffer, 0, buffer.Length)) > 0)
          ms.Write(buffer, 0, read);
        return ms.ToArray();
      }
      else
      {
        // In remote mode only the request URI is passed on; the method, headers and body of the
        // request are not forwarded.
        return RemoteService.GetWebResponseContent(request.RequestUri, null);
      }
    } // GetWebResponseContent()

    /// <summary>
    /// Отправка письма по email, в зависимости от режима соединения, будет или не будет работать
    /// </summary>
    /// <param name="smtpServer"></param>
    /// <param name="smtpPort"></param>
    /// <param name="userName"></param>
    /// <param name="password"></param>
    /// <param name="displayName"></param>
    /// <param name="addressFrom"></param>
    /// <param name="addressTo"></param>
    /// <param name="message"></param>
    /// <param name="enableSsl"></param>
    public void SendEmail(string smtpServer, int smtpPort, string userName, string password, string displayName, string addressFrom, string addressTo, string message, bool enableSsl)
    {
      try
      {
        // The mail goes out from the application server in remote mode and from this machine in
        // direct mode; failures are not reported to the caller.
        if (IsRemoteConnection)
          RemoteService.SendMail(smtpServer, smtpPort, userName, password, displayName, addressFrom, addressTo, message, enableSsl);
        else
          _SendEmail(smtpServer, smtpPort, userName, password, displayName, addressFrom, addressTo, message, enableSsl);
      }
      catch
      {
        
      }
    } // SendEmail()

    #endregion specific operations

    #endregion specific data sets

    #region tables pagination

    public DataTable LoadDataTable(RENMENO.Tools4.Client.DataSource.Helpers.BaseTaskData taskData, string procedureName, string exceptionMessage, params OraParameter[] parameters)
    {
      try
      {
        using var cn = CreateConnection(true);
        cn.Open();
        // The open connection is registered on the task so that the task can reach it while the
        // query runs; the finally block always clears it again.
        taskData?.SetCurrentConnection(cn);
        using var cm = new OraCommand(cn, procedureName, CommandType.StoredProcedure);
        // p_cur_user is added first and p_cur_out last, with the caller's parameters in between,
        // so the procedure signature must follow this order.
        cm.Parameters.Add("p_cur_user", OraDbType.Int32).Value = User.ID;
        foreach (var item in parameters)
        {
          cm.Parameters.Add(item);
        }
        cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
        cm.CommandType = CommandType.StoredProcedure;
        using var da = new OraDataAdapter(cm);
        var ds = new DataSet();
        da.Fill(ds);
        return ds.Tables[0];
      }
      catch (Exception ex)
      {
        throw ProcessException(exceptionMessage, ex);
      }
      finally
      {
        taskData?.SetCurrentConnection(null);
      }
      return null;
    } // LoadDataTable()

    #endregion

    #region tables pagination

    /// <summary>
    /// An empty package name gives the bare procedure name; any other value adds a dot, so
    /// ("PAGINATION", "get_data") becomes "PAGINATION.get_data" before the provider prefix is
    /// applied. A null packageName also gets the dot, because only string.Empty is tested.
    /// </summary>
    private string _CreateProcName(string packageName, string procName) => GetCommandText($"{packageName}{(packageName != string.Empty ? "." : string.Empty)}{procName}");

    public DataTable GetPaginationData(string tableName, string idColumnName, string whereClause, string orderClause, int startPos = -1, int length = 1)
    {
      var parameters = new List<OraParameter>();
      // With the default startPos of -1, no paging or filter parameters are sent; only
      // p_cur_user, the table name, the id column and the output cursor reach the procedure.
      if (startPos != -1)
      {
        parameters.Add(new OraParameter("p_cur_start_pos", OraDbType.Int32) { Value = startPos });
        parameters.Add(new OraParameter("p_cur_length", OraDbType.Int32) { Value = length });
        parameters.Add(new OraParameter("p_table_name", OraDbType.VarChar) { Value = tableName });
        parameters.Add(new OraParameter("p_id_column_name", OraDbType.VarChar) { Value = idColumnName });
        // Empty where and order clauses are left out rather than sent as null, so the procedure
        // has to default these parameters.
        if (!string.IsNullOrEmpty(whereClause))
          parameters.Add(new OraParameter("p_where_clause", OraDbType.VarChar) { Value = whereClause });
        if (!string.IsNullOrEmpty(orderClause))
          parameters.Add(new OraParameter("p_order_clause", OraDbType.VarChar) { Value = orderClause });
      }
      else
      {
        parameters.Add(new OraParameter("p_table_name", OraDbType.VarChar) { Value = tableName });
        parameters.Add(new OraParameter("p_id_column_name", OraDbType.VarChar) { Value = idColumnName });
      }
      return LoadDataTable(null, _CreateProcName("PAGINATION", "get_data"), "Не удалось получить данные по странице", parameters.ToArray());
    } // GetPaginationData()

    public int GetPaginationDataCount(string tableName, string whereClause)
    {
      var parameters = new List<OraParameter>();
      parameters.Add(new OraParameter("p_table_name", OraDbType.VarChar) { Value = tableName });
      // p_count is InputOutput and sent without a value; the result is read from this parameter
      // object after the call, not from the returned table.
      var countParameter = new OraParameter("p_count", OraDbType.Int32) { Direction = ParameterDirection.InputOutput };
      parameters.Add(countParameter);
      if (!string.IsNullOrEmpty(whereClause))
        parameters.Add(new OraParameter("p_where_clause", OraDbType.VarChar) { Value = whereClause });
      // The returned table is ignored on purpose; only the side effect on countParameter matters
      // here.
      LoadDataTable(null, _CreateProcName("PAGINATION", "get_data_count"), "Не удалость получить data_count для пейджинации", parameters.ToArray());
      // The procedure fills p_count as an output value that arrives boxed as decimal, so it is
      // unboxed to decimal first and then narrowed to int; unboxing straight to int would throw an
      // InvalidCastException.
      return (int)(decimal)countParameter.Value;
    } // GetPaginationDataCount()

    public DataTable GetPaginationUniqValuesDataTable(string tableName, string columnName, string whereClause)
    {
      var parameters = new List<OraParameter>();
      parameters.Add(new OraParameter("p_table_name", OraDbType.VarChar) { Value = tableName });
      parameters.Add(new OraParameter("p_column_name", OraDbType.VarChar) { Value = columnName });
      if (!string.IsNullOrEmpty(whereClause))
        parameters.Add(new OraParameter("p_where_clause", OraDbType.VarChar) { Value = whereClause });
      return LoadDataTable(null, _CreateProcName("PAGINATION", "get_uniq_values"), "Не удалость получить список значений для столбца", parameters.ToArray());
    } // GetPaginationUniqValuesDataTable()

    public DataTable GetPaginationSummaries(string tableName, string summariesClause, string whereClause)
    {
      var parameters = new List<OraParameter>();
      parameters.Add(new OraParameter("p_table_name", OraDbType.VarChar) { Value = tableName });
      parameters.Add(new OraParameter("p_summaries_clause", OraDbType.VarChar) { Value = summariesClause });
      // Unlike the other pagination calls, p_where_clause is always sent here, even when it is
      // null or empty.
      parameters.Add(new OraParameter("p_where_clause", OraDbType.VarChar) { Value = whereClause });
      return LoadDataTable(null, _CreateProcName("PAGINATION", "get_summaries"), "Не удалость получить итоги по столбцам", parameters.ToArray());
    } // GetPaginationSummaries()

    #endregion

    #region work with database

    protected virtual void AddDefaultParametrs(ICollection<OraParameter> parametrs)
    {
      parametrs.Add(new OraParameter("p_cur_user", OraDbType.Int32) { Value = User.ID });
    }

    /// <summary>
    /// Загрузка таблицы из БД, поддерживается загрузка шаблонной таблицы
    /// </summary>
    /// <param name="tn"></param>
    /// <param name="procedureName"></param>
    /// <param name="addAdditionalParametersAction"></param>
    /// <param name="templateOrTableName"></param>
    /// <param name="errorText"></param>
    /// <param name="keyColumnNames">в случае необходимости загрузки шаблонной таблицы параметр игнорируется, т.к. данные параметры должны храниться и устанавливаться в шаблонной таблице</param>
    /// <returns></returns>
    private DataTable _LoadTable(OraTransaction tn, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction, bool isTemplated, string templateOrTableName, string errorText, params string[] keyColumnNames)
    {
      if (!isTemplated)
      {
        // An empty name falls back to "Table", the same default name GetUserLastLoginInfo uses.
        var table = new DataTable(Utils.IsEmpty(templateOrTableName) ? "Table" : templateOrTableName);
        table = _LoadTable(tn, procedureName, addAdditionalParametersAction, table, errorText);
        // Keys are set after the fill, and only for non-templated tables; for a templated table
        // keyColumnNames are ignored because the template already carries its keys.
        if (keyColumnNames.Length > 0)
          table.SetPrimaryKey(keyColumnNames);
        return table;
      }
      else
      {
        // A templated load needs a name that is registered in _dtTemplates; an empty name and an
        // unknown name fail with different exceptions before any database call is made.
        if (Utils.IsEmpty(templateOrTableName))
          throw new ArgumentNullException("Не указан шаблон таблицы.");
        else if (!_dtTemplates.ContainsKey(templateOrTableName))
          throw new ArgumentException("Указан неизвестный шаблон таблицы.");
        // The template is copied so that loaded rows never end up in the shared template in
        // _dtTemplates; each call gets its own copy with the template's schema and keys.
        var templateTable = _dtTemplates[templateOrTableName].Copy();
        return _LoadTable(tn, procedureName, addAdditionalParametersAction, templateTable, errorText);
      }
    }

    /// <summary>
    /// Загрузка таблицы из БД
    /// </summary>
    /// <param name="tn"></param>
    /// <param name="procedureName"></param>
    /// <param name="addAdditionalParametersAction"></param>
    /// <param name="templateOrTableName"></param>
    /// <param name="errorText"></param>
    /// <param name="keyColumnNames">в случае необходимости загрузки шаблонной таблицы параметр игнорируется, т.к. данные параметры должны храниться и устанавливаться в шаблонной таблице</param>
    /// <returns></returns>
    private DataTable _LoadTable(BaseTaskData taskData, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction, bool isTemplated, string templateOrTableName, string errorText, params string[] keyColumnNames)
    {
      DataTable result = null;
      // An empty errorText makes ExecuteTransaction use its generic save-failure message, while
      // the inner load already wraps its own errors with errorText.
      ExecuteTransaction(taskData, (tn) =>
                                         {
                                           result = _LoadTable(tn, procedureName, addAdditionalParametersAction, isTemplated, templateOrTableName, errorText, keyColumnNames);
                                         }, "");
      return result;
    } // LoadTable()

    private DataTable _LoadTable(BaseTaskData taskData, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction, DataTable table, string errorText)
    {
      DataTable result = null;
      ExecuteTransaction(taskData, (tn) =>
                                         {
                                           result = _LoadTable(tn, procedureName, addAdditionalParametersAction, table, errorText);
                                         }, "");
      return result;
    }

    private DataTable _LoadTable(OraTransaction tn, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction, DataTable templateTable, string errorText)
    {
      try
      {
        using var cm = new OraCommand(tn, GetCommandText(procedureName), CommandType.StoredProcedure);
        // The default parameters go first, then the caller's, then p_cur_out; the procedure's
        // parameter order has to match.
        AddDefaultParametrs(cm.Parameters);
        if (addAdditionalParametersAction != null)
          addAdditionalParametersAction(cm.Parameters);
        cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
        using var da = new OraDataAdapter(cm);
        da.Fill(templateTable);
        return templateTable;
      }
      catch (Exception ex)
      {
        throw ProcessCommonException(Utils.IsEmpty(errorText) ? "Ошибка при загрузке данных." : errorText, ex);
      }
    } // LoadTable()

    /// <summary>
    /// Вызов хранимую процедуру, которая не возвращает курсор (для элементарных операций добавления, удаления, обновления и т.п.)
    /// </summary>
    /// <param name="procedureName"></param>
    /// <param name="addAdditionalParametersAction"></param>
    protected void ExecuteNonQuery(BaseTaskData taskData, string procedureName, string errorText, Action<OraParameterCollection> addAdditionalParametersAction, Action<OraParameterCollection> afterExecuteAction = null)
    {
      ExecuteTransaction(taskData, (tn) =>
                                   {
                                     ExecuteNonQueryInTransaction(taskData, tn, procedureName, null, addAdditionalParametersAction, afterExecuteAction);
                                   }, errorText);
    }

    /// <summary>
    /// Вызов хранимую процедуру, которая не возвращает курсор (для элементарных операций добавления, удаления, обновления и т.п.)
    /// </summary>
    /// <param name="procedureName"></param>
    /// <param name="addAdditionalParametersAction"></param>
    protected void ExecuteNonQueryInTransaction(BaseTaskData taskData, OraTransaction tn, string procedureName, string errorText, Action<OraParameterCollection> addAdditionalParametersAction, Action<OraParameterCollection> afterExecuteAction = null)
    {
      try
      {
        using var cm = CreateCommand(tn, GetCommandText(procedureName), CommandType.StoredProcedure);
        AddDefaultParametrs(cm.Parameters);
        if (addAdditionalParametersAction != null)
          addAdditionalParametersAction(cm.Parameters);
        cm.ExecuteNonQuery();
        // The after-execute callback runs only when execution succeeds and gets the same parameter
        // collection, so output values can be read from it.
        if (afterExecuteAction != null)
          afterExecuteAction(cm.Parameters);
      }
      catch (Exception ex)
      {
        throw ProcessCommonException(errorText, ex);
      }
    } // ExecuteNonQuery()

    /// <summary>
    /// Выполнение действий, указанных в методе в потоке как транзакции
    /// </summary>
    /// <param name="taskData"></param>
    /// <param name="transactionBodyHandler"></param>
    /// <param name="errorText"></param>
    protected void ExecuteTransaction(BaseTaskData taskData, Action<OraTransaction> transactionBodyHandler, string errorText)
    {
      try
      {
        using var cn = CreateConnection(true);
        cn.Open();
        try
        {
          // The connection is registered on the task before the transaction starts and is cleared
          // in the finally block whether the body commits or fails.
          taskData?.SetCurrentConnection(cn);
          using var tn = cn.BeginTransaction();
          try
          {
            transactionBodyHandler?.Invoke(tn);
            tn.Commit();
          }
          catch
          {
            // Any exception from the body or from Commit rolls the transaction back before it is
            // rethrown, so no partial changes are committed.
            tn.Rollback();
            throw;
          }
        }
        finally
        {
          taskData?.SetCurrentConnection(null);
        }
      }
      catch (Exception ex)
      {
        // All failures, including a rollback, surface as one CommonException with errorText, or as
        // a cancellation when ProcessCommonException maps the Oracle error.
        throw ProcessCommonException(Utils.IsEmpty(errorText) ? "Ошибка при сохранении данных." : errorText, ex);
      }
    }

    protected DataTable LoadTemplatedTable(BaseTaskData taskData, string procedureName, string templateName, Action<OraParameterCollection> addAdditionalParametersAction, string errorText, params string[] keyColumnNames)
    {
      return _LoadTable(taskData, procedureName, addAdditionalParametersAction, true, templateName, errorText, keyColumnNames);
    } // LoadTable()

    protected DataTable LoadTemplatedTable(BaseTaskData taskData, string procedureName, DataTable tempalteTable, Action<OraParameterCollection> addAdditionalParametersAction, string errorText)
    {
      return _LoadTable(taskData, procedureName, addAdditionalParametersAction, tempalteTable, errorText);
    } // LoadTable()

    protected DataTable LoadTemplatedTable(OraTransaction tn, string procedureName, string templateName, Action<OraParameterCollection> addAdditionalParametersAction, string errorText, params string[] keyColumnNames)
    {
      return _LoadTable(tn, procedureName, addAdditionalParametersAction, true, templateName, errorText, keyColumnNames);
    } // LoadTable()

    protected DataTable LoadTemplatedTable(OraTransaction tn, string procedureName, DataTable tempalteTable, Action<OraParameterCollection> addAdditionalParametersAction, string errorText)
    {
      return _LoadTable(tn, procedureName, addAdditionalParametersAction, tempalteTable, errorText);
    } // LoadTable()

    protected DataTable LoadCommonTable(BaseTaskData taskData, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction, string tableName, string errorText, params string[] keyColumnNames)
    {
      return _LoadTable(taskData, procedureName, addAdditionalParametersAction, false, tableName, errorText, keyColumnNames);
    } // LoadTable()

    protected DataTable LoadCommonTable(OraTransaction tn, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction, string tableName, string errorText, params string[] keyColumnNames)
    {
      return _LoadTable(tn, procedureName, addAdditionalParametersAction, false, tableName, errorText, keyColumnNames);
    } // LoadTable()

    protected DataTable LoadTable(BaseTaskData taskData, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction, string errorText, params string[] keyColumnNames)
    {
      return LoadCommonTable(taskData, procedureName, addAdditionalParametersAction, null, errorText, keyColumnNames);
    } // LoadTable()

    protected DataTable LoadTable(OraTransaction tn, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction, string errorText, params string[] keyColumnNames)
    {
      return LoadCommonTable(tn, procedureName, addAdditionalParametersAction, null, errorText, keyColumnNames);
    } // LoadTable()

    protected DataSet LoadTemplatedDataSet(OraTransaction tn, string procedureName, DataSet ds, Action<OraParameterCollection> addAdditionalParametersAction, Action<DataSetHelper> dataSetPostProcessAction, string errorText, Action<OraParameterCollection> afterExecuteAction = null)
    {
      try
      {
        using var cm = new OraCommand(tn, GetCommandText(procedureName), CommandType.StoredProcedure);
        AddDefaultParametrs(cm.Parameters);
        if (addAdditionalParametersAction != null)
          addAdditionalParametersAction(cm.Parameters);
        cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
        // The first table is bound to p_cur_out and each further table i to p_cur_out{i}, so a
        // DataSet with 3 tables sends p_cur_out, p_cur_out1 and p_cur_out2. The procedure must
        // declare exactly these cursor names in this order.
        for (int i = 1; i < ds.Tables.Count; i++)
        {
          cm.Parameters.Add($"p_cur_out{i}", OraDbType.RefCursor).Direction = ParameterDirection.Output;
        }
        using var da = new OraDataAdapter(cm);
        // Fill puts the cursors into the DataSet tables in parameter order, so the table order in
        // ds has to match the cursor order above.
        da.Fill(ds);
        if (afterExecuteAction is not null)
          afterExecuteAction(cm.Parameters);
        if (dataSetPostProcessAction is not null)
          dataSetPostProcessAction(new(ds));
        return ds;
      }
      catch (Exception ex)
      {
        throw ProcessCommonException(Utils.IsEmpty(errorText) ? "Ошибка при загрузке данных." : errorText, ex);
      }
    } // LoadTemplatedDataSet()

    protected DataSet LoadTemplatedDataSet(BaseTaskData taskData, string procedureName, DataSet ds, Action<OraParameterCollection> addAdditionalParametersAction, Action<DataSetHelper> dataSetPostProcessAction, string errorText, Action<OraParameterCollection> afterExecuteAction = null)
    {
      DataSet result = null;
      ExecuteTransaction(taskData, (tn) =>
      {
        result = LoadTemplatedDataSet(tn, procedureName, ds, addAdditionalParametersAction, dataSetPostProcessAction, errorText, afterExecuteAction);
      }, "");
      return result;
    }

    protected DataSet LoadCommonDataSet(BaseTaskData taskData, string procedureName, int outputTablesCount, Action<OraParameterCollection> addAdditionalParametersAction, Action<DataSetHelper> dataSetPostProcessAction, string errorText, Action<OraParameterCollection> afterExecuteAction = null)
    {
      DataSet result = null;
      ExecuteTransaction(taskData, (tn) =>
      {
        result = LoadCommonDataSet(tn, procedureName, outputTablesCount, addAdditionalParametersAction, dataSetPostProcessAction, errorText, afterExecuteAction);
      }, "");
      return result;
    }

    protected DataSet LoadCommonDataSet(OraTransaction tn, string procedureName, int outputTablesCount, Action<OraParameterCollection> addAdditionalParametersAction, Action<DataSetHelper> dataSetPostProcessAction, string errorText, Action<OraParameterCollection> afterExecuteAction = null)
    {
      var ds = new DataSet();
      // Creates outputTablesCount empty tables so that LoadTemplatedDataSet binds one output
      // cursor to each; a count of 0 still binds p_cur_out, because that cursor is added whatever
      // the table count.
      for (int i = 0; i < outputTablesCount; i++)
      {
        ds.Tables.Add(new DataTable());
      }
      return LoadTemplatedDataSet(tn, procedureName, ds, addAdditionalParametersAction, dataSetPostProcessAction, errorText, afterExecuteAction);
    }//LoadCommonDataSet()

    protected void ExecuteBulkNonQuery<TDataItem>(OraTransaction tn, string procedureName, IEnumerable<TDataItem> items, Action<OraBulkParameterCollection, TDataItem> addAdditionalParametersAction)
    {
      // Each item becomes a separate call in one bulk command, and every call carries its own
      // default parameters; all calls run together when ExecuteNonQuery is called.
      using var cm = new OraBulkCommand(tn);
      foreach (var item in items)
      {
        var call = new OraBulkCommandCall(procedureName);
        AddDefaultParametrs(call.Parameters);
        if (addAdditionalParametersAction != null)
          addAdditionalParametersAction(call.Parameters, item);
        cm.Add(call);
      }
      // When items is empty, the bulk command is still executed, with no calls in it.
      cm.ExecuteNonQuery();
    }//ExecuteBulkNonQuery()

    protected void ExecuteBulkNonQuery<TDataItem>(BaseTaskData taskData, string procedureName, IEnumerable<TDataItem> items, string errorText, Action<OraBulkParameterCollection, TDataItem> addAdditionalParametersAction)
    {
      ExecuteTransaction(taskData, (tn) =>
                                   {
                                     ExecuteBulkNonQuery<TDataItem>(tn, procedureName, items, addAdditionalParametersAction);
                                   }, "ошибка при сохранении данных");
    }//ExecuteBulkNonQuery()

    #endregion

    #region data

    /// <summary>
    /// Кеш используемых справочников.
    /// </summary>
    protected readonly DataSet _ds = new();

    protected readonly Dictionary<string, DataTable> _dtTemplates = new();

    #endregion data
  } // BaseGeneralProvider
} // namespace RENMENO.Tools4.Client.DataSource.Providers
