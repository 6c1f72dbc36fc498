/*
 * Keeps the program's local Firebird data files and opens XPO units of work over them. Each file
 * gets one thread-safe data layer built from a fixed list of persistent types. The settings and
 * user-action files open lazily on first use, while the four per-login files open only in
 * ProcessUserLogon, and the per-login accessors throw until that has run. Object loaders,
 * user-action queries and update time stamps all work through these units of work. Time stamps are
 * SystemSetting rows, and the stamp's key decides which file holds them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Metadata;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.API
{
    /// <summary>
    /// Локальные данные программы. Настройки серверов и действия пользователей общие для всех,
    /// остальное (запросы и ответы, сообщения, история, сертификаты) лежит в файлах данных каждого логина,
    /// которые открывает ProcessUserLogon. Файлы строятся так же, как в DataSystem: каталог данных
    /// приложения, компания и продукт входной сборки.
    /// Метки времени обновлений хранятся записями SystemSetting рядом с данными, к которым относятся,
    /// по ключу "код_ИД сервера"; метки главного сервера - под ИД "IsMainServer".
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Returns the instance stored in DataSystem.Global, so every caller shares one set of data
        /// layers.
        /// </summary>
        public static Data Global
        {
            get { return DataSystem.Global; }
        }

        /// <summary>
        /// Types registered in the shared settings.mdb. SystemSetting is included so the
        /// server-list time stamp can sit next to the server settings.
        /// </summary>
        private static readonly Type[] _settingsTypes =
        {
            typeof(Region), typeof(ServerSettings), typeof(ServerSystemSetting), typeof(SystemSetting)
        };

        /// <summary>
        /// UserAction rows from every login share one file, which is why most queries below filter
        /// by login.
        /// </summary>
        private static readonly Type[] _userSettingsTypes = { typeof(UserAction) };

        /// <summary>
        /// Per-login file under the Settings folder: certificates plus SystemSetting for the
        /// certificate time stamp.
        /// </summary>
        private static readonly Type[] _systemTypes = { typeof(CertificateInfo), typeof(SystemSetting) };

        /// <summary>
        /// Used both for the per-login data file and for nouser_data.mdb before logon, so both
        /// files get the same schema. SystemSetting here holds the request-side time stamps.
        /// </summary>
        private static readonly Type[] _businessTypes =
        {
            typeof(Request), typeof(Response), typeof(Template), typeof(TemplateFile), typeof(ResponseFile),
            typeof(FileVersion), typeof(FileStateHistory), typeof(FileTransfer), typeof(LocalFileXLS),
            typeof(StorageFile), typeof(TemplateRequest), typeof(TemplateRequestStatus), typeof(Decision),
            typeof(DecisionFile), typeof(NormDocument), typeof(NormDocumentFile), typeof(RequestCalendar),
            typeof(RequestParticipantLink), typeof(TemplateBlank), typeof(TemplateBlankFile),
            typeof(TemplateBlankFileVersion), typeof(SystemSetting)
        };

        /// <summary>
        /// SystemSetting is registered here too, so stamps routed to the messages file have a table
        /// to live in.
        /// </summary>
        private static readonly Type[] _messagesTypes =
        {
            typeof(Message), typeof(MessageFile), typeof(User), typeof(Participant), typeof(MessageUser),
            typeof(MessageUserGroup), typeof(FileTransfer), typeof(SystemSetting)
        };

        private static readonly Type[] _historyTypes = { typeof(HistoryGroup), typeof(HistoryItem) };

        /// <summary>
        /// Метки сообщений и пользователей лежат в базе сообщений, остальные - в базе запросов.
        /// </summary>
        private static readonly List<string> _messagesTimeStampKeys = new List<string>
        {
            SystemSettingKey.LastMessageTimeStamp, SystemSettingKey.LastUserTimeStamp
        };

        /// <summary>
        /// Guards lazy creation of the shared layers and the replacement of the per-login layers.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Each field holds the layer for one file. The per-login fields stay null until
        /// ProcessUserLogon, and the shared ones stay null until first requested.
        /// </summary>
        private IDataLayer _settingsLayer;
        private IDataLayer _userSettingsLayer;
        private IDataLayer _systemLayer;
        private IDataLayer _businessLayer;
        private IDataLayer _messagesLayer;
        private IDataLayer _historyLayer;
        /// <summary>
        /// Business-type layer used only before logon, backed by nouser_data.mdb in the Settings
        /// folder.
        /// </summary>
        private IDataLayer _noUserLayer;

        #region Data files

        private static string _MakeDbPath(string folder, string fileName)
        {
            // GetEntryAssembly can return null, for example when the process was started from
            // unmanaged code, so this library's own assembly then supplies company and product.
            var asm = new DramevanAssemblyInfo(Assembly.GetEntryAssembly() ?? typeof(Data).Assembly);
            return Path.Combine(AppSettings.AppDataPath, Utils.ReplaceInvalidPathChars(asm.Company),
                                Utils.ReplaceInvalidPathChars(asm.Product), folder, fileName);
        }

        /// <summary>
        /// Открывает файл данных, создавая его и схему при отсутствии; файл, который не удается открыть, создается заново.
        /// </summary>
        private static IDataLayer _CreateDataLayer(string dbPath, Type[] types)
        {
            // The folder chain is created before the provider is asked to create the database file
            // inside it.
            if (!Directory.Exists(Path.GetDirectoryName(dbPath)))
                Directory.CreateDirectory(Path.GetDirectoryName(dbPath));
            var connectionString = FirebirdConnectionProvider.GetConnectionString("SYSDBA", "SYSDBA", dbPath);
            // ThreadSafeDataLayer needs every persistent class known to its dictionary up front,
            // so the schema for the given types is built before the layer is created.
            XPDictionary dict = new ReflectionDictionary();
            dict.GetDataStoreSchema(types);
            IDataStore store;
            // DatabaseAndSchema lets the provider create a missing file and add missing tables and
            // columns to an existing one.
            try
            {
                store = XpoDefault.GetConnectionProvider(connectionString, AutoCreateOption.DatabaseAndSchema);
            }
            catch (UnableToOpenDatabaseException)
            {
                // A file that cannot be opened is deleted and recreated empty, so everything
                // stored in it is lost. An exception from the second attempt propagates to the
                // caller.
                File.Delete(dbPath);
                store = XpoDefault.GetConnectionProvider(connectionString, AutoCreateOption.DatabaseAndSchema);
            }
            if (store == null)
                throw new Exception("Не удалось подключиться к хранилищу данных " + dbPath);
            // This layer is shared by every unit of work later opened on the same file, across
            // threads.
            return new ThreadSafeDataLayer(dict, store);
        }

        private IDataLayer _SharedLayer(ref IDataLayer layer, string fileName, Type[] types)
        {
            lock (_lock)
            {
                // The layer is created once under _lock and kept in the caller's field, and later
                // calls return that same layer. Shared files always live in the Settings folder,
                // nouser_data.mdb included.
                return layer ?? (layer = _CreateDataLayer(_MakeDbPath("Settings", fileName), types));
            }
        }

        private IDataLayer _UserLayer(IDataLayer layer)
        {
            // Before ProcessUserLogon the per-login fields are null, so callers get
            // InvalidOperationException instead of a unit of work with no layer.
            if (layer == null)
                throw new InvalidOperationException("Данные пользователя недоступны: вход в систему не выполнен.");
            return layer;
        }

        /// <summary>
        /// Открывает файлы данных пользователя после входа на главный сервер. При ошибке сообщает о ней и возвращает false.
        /// </summary>
        public bool ProcessUserLogon(System.Windows.Forms.IWin32Window owner, string login)
        {
            try
            {
                lock (_lock)
                {
                    // The login becomes part of each file name: login "user1" gives
                    // user1_system.mdb under Settings, and user1_data.mdb, user1_messages.mdb and
                    // user1_history.mdb under Data. The fields are assigned one at a time, so if a
                    // later file fails, the earlier fields already point at the new login's files.
                    // Calling again for another login replaces all four layers.
                    _systemLayer = _CreateDataLayer(_MakeDbPath("Settings", login + "_system.mdb"), _systemTypes);
                    _businessLayer = _CreateDataLayer(_MakeDbPath("Data", login + "_data.mdb"), _businessTypes);
                    _messagesLayer = _CreateDataLayer(_MakeDbPath("Data", login + "_messages.mdb"), _messagesTypes);
                    _historyLayer = _CreateDataLayer(_MakeDbPath("Data", login + "_history.mdb"), _historyTypes);
                }
                return true;
            }
            catch (Exception ex)
            {
                // A failure on any of the four files is logged and shown in a box owned by the
                // given window. It is then reported as false rather than thrown.
                Logger.Application.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(owner, "Не удалось открыть локальные данные пользователя " + login + ".", ex);
                return false;
            }
        }

        #endregion

        #region Units of work

        /// <summary>
        /// Запросы, шаблоны, ответы, документы и файлы пользователя. До входа в систему (каждая страница
        /// программы, и страница входа тоже, открывает свой блок) - общий файл данных без пользователя.
        /// </summary>
        public UnitOfWork CreateUnitOfWork()
        {
            // The layer is chosen on each call. Once ProcessUserLogon has set _businessLayer, new
            // units go to the login's data file, while units opened earlier stay on
            // nouser_data.mdb.
            return new UnitOfWork(_businessLayer ?? _SharedLayer(ref _noUserLayer, "nouser_data.mdb", _businessTypes));
        }

        /// <summary>
        /// Сообщения, пользователи и участники.
        /// </summary>
        public UnitOfWork GetMessagesDataUnitOfWork()
        {
            // Throws InvalidOperationException before logon, as do the history and user-data
            // accessors below.
            return new UnitOfWork(_UserLayer(_messagesLayer));
        }

        public UnitOfWork GetHistoryDataUnitOfWork()
        {
            return new UnitOfWork(_UserLayer(_historyLayer));
        }

        /// <summary>
        /// Сертификаты и метка их обновления.
        /// </summary>
        public UnitOfWork GetUserDataUnitOfWork()
        {
            return new UnitOfWork(_UserLayer(_systemLayer));
        }

        /// <summary>
        /// Регионы и серверы; доступны и до входа в систему.
        /// </summary>
        public UnitOfWork GetSettingsUnitOfWork()
        {
            // Usable before logon; settings.mdb is created on the first request.
            return new UnitOfWork(_SharedLayer(ref _settingsLayer, "settings.mdb", _settingsTypes));
        }

        /// <summary>
        /// Действия пользователей (у каждого записан логин).
        /// </summary>
        public UnitOfWork GetUserSettingsUnitOfWork()
        {
            return new UnitOfWork(_SharedLayer(ref _userSettingsLayer, "useractions.mdb", _userSettingsTypes));
        }

        #endregion

        #region Objects

        public T LoadObject<T>(Session session, object key) where T : class
        {
            // Returns null when no object has this key.
            return session.GetObjectByKey<T>(key);
        }

        /// <summary>
        /// Первый объект, у которого свойство равно значению; строка приводится к типу свойства.
        /// </summary>
        public T LoadObject<T>(Session session, string propertyName, string value) where T : class
        {
            // The value goes through _ToPropertyType, so a string such as "42" is compared as a
            // number against a numeric property. FindObject returns null when nothing matches.
            return session.FindObject<T>(new BinaryOperator(propertyName, _ToPropertyType<T>(propertyName, value)));
        }

        public XPCollection<T> LoadObjects<T>(Session session, string propertyName, string value) where T : class
        {
            // Unlike the single-object loader, the value goes into the criteria as given, without
            // conversion to the property type.
            return new XPCollection<T>(session, new BinaryOperator(propertyName, value));
        }

        public XPCollection<T> LoadObjects<T>(Session session, string propertyName, string[] values) where T : class
        {
            // Matches objects whose property equals any of the given values.
            return new XPCollection<T>(session, new InOperator(propertyName, values));
        }

        private static object _ToPropertyType<T>(string propertyName, string value)
        {
            // Looks up a public property of T by name. A name that is not a direct property of T,
            // such as a dotted path, yields null, and the string is then passed on unchanged.
            var property = typeof(T).GetProperty(propertyName);
            if (property == null || property.PropertyType == typeof(string) || value == null)
                return value;
            // Converts with invariant culture, so "1.5" becomes 1.5 for a decimal property
            // whatever the user's locale. Text that does not parse makes Convert throw.
            return Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Шаблон с данным ИД из сессии запроса; если его нет - новый.
        /// </summary>
        public Template AddTemplate(Session session, string guid)
        {
            // A new Template is only attached to the session; it is stored when the caller commits
            // that session.
            return session.GetObjectByKey<Template>(guid) ?? new Template(session) { Guid = guid };
        }

        /// <summary>
        /// Настройки сервера в собственной единице работы (объект читается и после возврата).
        /// </summary>
        public ServerSettings LoadServerSettings(string serverId)
        {
            return LoadServerSettings(GetSettingsUnitOfWork(), serverId);
        }

        public ServerSettings LoadServerSettings(UnitOfWork uow, string serverId)
        {
            return uow.GetObjectByKey<ServerSettings>(serverId);
        }

        /// <summary>
        /// Запоминает реквизиты клиентского сертификата в настройках сервера.
        /// </summary>
        public void SetClientCertiticate(string serverId, CryptoHelper.CertificateCredentials credentials)
        {
            // The change is made and committed in a unit of work of its own, apart from any
            // session the caller holds.
            using (var uow = GetSettingsUnitOfWork())
            {
                var serverSettings = LoadServerSettings(uow, serverId);
                // An unknown server ID leaves everything unchanged.
                if (serverSettings == null)
                    return;
                // Null credentials clear both issuer and serial.
                serverSettings.UserCertificateIssuer = credentials == null ? null : credentials.Issuer;
                serverSettings.UserCertificateSerial = credentials == null ? null : credentials.Serial;
                uow.CommitChanges();
            }
        }

        #endregion

        #region User actions

        public UserAction LoadUserAction(UnitOfWork uow, string login, string serverId, string entityCode, string stateCode, string guid)
        {
            // All five fields must match; FindObject yields the first match or null.
            return uow.FindObject<UserAction>(new GroupOperator(GroupOperatorType.And,
                new BinaryOperator("Login", login), new BinaryOperator("ServerGuid", serverId),
                new BinaryOperator("EntityCode", entityCode), new BinaryOperator("StateCode", stateCode),
                new BinaryOperator("Guid", guid)));
        }

        public XPCollection<UserAction> LoadUserActions(UnitOfWork uow, string login, string entityCode, string stateCode)
        {
            return new XPCollection<UserAction>(uow, new GroupOperator(GroupOperatorType.And,
                new BinaryOperator("Login", login), new BinaryOperator("EntityCode", entityCode),
                new BinaryOperator("StateCode", stateCode)));
        }

        public XPCollection<UserAction> LoadUserActions(UnitOfWork uow, string login, string serverId, bool reported)
        {
            return new XPCollection<UserAction>(uow, new GroupOperator(GroupOperatorType.And,
                new BinaryOperator("Login", login), new BinaryOperator("ServerGuid", serverId),
                new BinaryOperator("Reported", reported)));
        }

        /// <summary>
        /// There is no login filter here: GUIDs from every user's actions in the shared file are
        /// returned, duplicates included.
        /// </summary>
        public List<string> GetUserActionGuids(UnitOfWork uow, string entityCode, string stateCode)
        {
            return new XPCollection<UserAction>(uow, new GroupOperator(GroupOperatorType.And,
                new BinaryOperator("EntityCode", entityCode), new BinaryOperator("StateCode", stateCode)))
                .Select(ua => ua.Guid).ToList();
        }

        /// <summary>
        /// Same as the overload above, narrowed to one server.
        /// </summary>
        public List<string> GetUserActionGuids(UnitOfWork uow, string serverId, string entityCode, string stateCode)
        {
            return new XPCollection<UserAction>(uow, new GroupOperator(GroupOperatorType.And,
                new BinaryOperator("ServerGuid", serverId), new BinaryOperator("EntityCode", entityCode),
                new BinaryOperator("StateCode", stateCode)))
                .Select(ua => ua.Guid).ToList();
        }

        #endregion

        #region Time stamps

        private static long _GetTimeStamp(Session session, string serverGuid, string key)
        {
            // The row key combines the update kind and the server ID, so each server keeps its own
            // stamp per kind in whichever file this session belongs to.
            var setting = session.GetObjectByKey<SystemSetting>(SystemSetting.FormatServerTimestampSetting(key, serverGuid));
            // A missing row reads as 0, meaning no updates have been received yet. The stored text
            // is converted by SafeConvert.
            return setting == null ? 0 : SafeConvert.ToInt64(setting.Value);
        }

        private static void _SetTimeStamp(UnitOfWork uow, string serverGuid, long value, string key)
        {
            var settingKey = SystemSetting.FormatServerTimestampSetting(key, serverGuid);
            // Creates the row on the first write; later writes overwrite its Value.
            var setting = uow.GetObjectByKey<SystemSetting>(settingKey) ?? new SystemSetting(uow) { Key = settingKey };
            // Written with invariant culture, so 1234567 is stored as "1234567" with no group
            // separators.
            setting.Value = value.ToString(CultureInfo.InvariantCulture);
            // Commits at once, so each stamp is persisted on its own.
            uow.CommitChanges();
        }

        private UnitOfWork _TimeStampUnitOfWork(string key)
        {
            // Message and user stamps go to the messages file, which throws before logon. Every
            // other key goes to the business file, which is nouser_data.mdb before logon. For
            // example, LastMessageTimeStamp goes to the messages file and
            // LastDecisionUpdateTimeStamp to the business file.
            return _messagesTimeStampKeys.Contains(key) ? GetMessagesDataUnitOfWork() : CreateUnitOfWork();
        }

        /// <summary>
        /// Метка, с которой сервер пришлет следующие обновления данного вида; 0, если обновлений еще не было.
        /// </summary>
        public long GetLastUpdateTimeStamp(string serverGuid, string key)
        {
            // The unit of work is disposed after the single read, so the caller gets only the
            // number.
            using (var uow = _TimeStampUnitOfWork(key))
            {
                return _GetTimeStamp(uow, serverGuid, key);
            }
        }

        public void SetLastUpdateTimeStamp(string serverGuid, long value, string key)
        {
            using (var uow = _TimeStampUnitOfWork(key))
            {
                _SetTimeStamp(uow, serverGuid, value, key);
            }
        }

        /// <summary>
        /// Метка обновления сертификатов хранится вместе с сертификатами.
        /// </summary>
        public long GetLastCertificatesUpdateTimeStamp(string serverGuid, string key)
        {
            // Uses the login's system file, so it throws InvalidOperationException before logon.
            using (var uow = GetUserDataUnitOfWork())
            {
                return _GetTimeStamp(uow, serverGuid, key);
            }
        }

        public void SetLastCertificatesUpdateTimeStamp(string serverGuid, long value, string key)
        {
            using (var uow = GetUserDataUnitOfWork())
            {
                _SetTimeStamp(uow, serverGuid, value, key);
            }
        }

        /// <summary>
        /// Метка списка серверов хранится вместе с настройками серверов.
        /// </summary>
        public long GetLastServersUpdateMainServerTimeStamp(string serverId)
        {
            // Reads from the shared settings file, so it works before logon.
            using (var uow = GetSettingsUnitOfWork())
            {
                return _GetTimeStamp(uow, serverId, SystemSettingKey.LastServersUpdateTimeStamp);
            }
        }

        /// <summary>
        /// Main-server stamps use SystemSettingKey.IsMainServer in place of a server ID. The key
        /// still picks the file through _TimeStampUnitOfWork.
        /// </summary>
        private long _GetMain(string key)
        {
            return GetLastUpdateTimeStamp(SystemSettingKey.IsMainServer, key);
        }

        private void _SetMain(string key, long value)
        {
            SetLastUpdateTimeStamp(SystemSettingKey.IsMainServer, value, key);
        }

        /// <summary>
        /// Each access opens and disposes its own unit of work. Reading a stamp and then setting it
        /// are therefore two separate database trips, with no lock held between them.
        /// </summary>
        public long LastUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastUpdateTimeStamp); }
            set { _SetMain(SystemSettingKey.LastUpdateTimeStamp, value); }
        }

        public long LastUpdateChildMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastUpdateChildTimeStamp); }
            set { _SetMain(SystemSettingKey.LastUpdateChildTimeStamp, value); }
        }

        public long LastDecisionUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastDecisionUpdateTimeStamp); }
            set { _SetMain(SystemSettingKey.LastDecisionUpdateTimeStamp, value); }
        }

        public long LastNormDocUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastNormDocUpdateTimeStamp); }
            set { _SetMain(SystemSettingKey.LastNormDocUpdateTimeStamp, value); }
        }

        public long LastRequestCalendarUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastRequestCalendarUpdateTimeStamp); }
            set { _SetMain(SystemSettingKey.LastRequestCalendarUpdateTimeStamp, value); }
        }

        public long LastTemplateBlankUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastTemplateBlankUpdateTimeStamp); }
            set { _SetMain(SystemSettingKey.LastTemplateBlankUpdateTimeStamp, value); }
        }

        /// <summary>
        /// This stamp and the message stamp below are kept in the messages file, so getting or
        /// setting either before logon throws.
        /// </summary>
        public long LastUserUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastUserTimeStamp); }
            set { _SetMain(SystemSettingKey.LastUserTimeStamp, value); }
        }

        public long LastMessageUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastMessageTimeStamp); }
            set { _SetMain(SystemSettingKey.LastMessageTimeStamp, value); }
        }

        public long LastServerSettingsUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastServerSettingsTimeStamp); }
            set { _SetMain(SystemSettingKey.LastServerSettingsTimeStamp, value); }
        }

        public long LastLocalFilesUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastLocalFilesTimeStamp); }
            set { _SetMain(SystemSettingKey.LastLocalFilesTimeStamp, value); }
        }

        public long LastStoreFilesUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastStoreFilesTimeStamp); }
            set { _SetMain(SystemSettingKey.LastStoreFilesTimeStamp, value); }
        }

        public long LastTemplateParticipantStateUpdateMainServerTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastTemplateParticipantStateTimeStamp); }
            set { _SetMain(SystemSettingKey.LastTemplateParticipantStateTimeStamp, value); }
        }

        /// <summary>
        /// Unlike its neighbours, this stamp is kept in the login's system file beside the
        /// certificates.
        /// </summary>
        public long LastCertificatesUpdateMainServerTimeStamp
        {
            get { return GetLastCertificatesUpdateTimeStamp(SystemSettingKey.IsMainServer, SystemSettingKey.LastCertificatesUpdateTimeStamp); }
            set { SetLastCertificatesUpdateTimeStamp(SystemSettingKey.IsMainServer, value, SystemSettingKey.LastCertificatesUpdateTimeStamp); }
        }

        public long LastUpdateGenericTimeStamp
        {
            get { return _GetMain(SystemSettingKey.LastUpdateGenericTimeStamp); }
            set { _SetMain(SystemSettingKey.LastUpdateGenericTimeStamp, value); }
        }

        #endregion
    }
}
