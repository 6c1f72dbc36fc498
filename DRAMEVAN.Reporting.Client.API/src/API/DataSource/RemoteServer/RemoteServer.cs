/*
 * Presents one stored server-settings record as a concrete remote server. Identity, address, port,
 * login, transport choice and certificate come straight from that `ServerSettings` object, while
 * proxy use comes from the manager's shared connection settings. Each sync timestamp is read and
 * written through the data access layer on every use, keyed by the server Guid plus a per-kind key
 * string. The server image is loaded lazily, once, under a lock. The file also holds small
 * constant tables of severity and authentication result codes.
 */
using DevExpress.Xpo;

using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using static DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer.RemoteServerBase;
using static DRAMEVAN.Reporting.Client.API.Misc.CryptoHelper;

namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer {
    /// <summary>
    /// Each instance is tied to one `ServerSettings`, and its `Guid` acts as the server's identity
    /// throughout.
    /// </summary>
    public class RemoteServer : RemoteServerBase {
        /// <summary>
        /// Caches the server image after the first successful load. It stays null when the stored
        /// settings have no image, so every later read tries the load again.
        /// </summary>
        private Image _image;

        #region RemoteServer
        public ServerSettings ServerSettings { get; set; }
        /// <summary>
        /// Guards the lazy image load so that concurrent readers create at most one `Image`.
        /// </summary>
        protected Object _lock = new Object();
        
        /// <summary>
        /// `rsm.DataAccess` is evaluated for the base call before the null check on
        /// `serverSettings`, so a null `rsm` fails with `NullReferenceException` instead of
        /// `ArgumentException`.
        /// </summary>
        public RemoteServer(RemoteServerManager rsm, ServerSettings serverSettings, FileStoreRepository fileStoreRepository)
        : base(rsm.DataAccess, fileStoreRepository) {
            if (serverSettings == null) { throw new ArgumentException("Переданный экземпляр настроек сервера пуст"); }
            ServerManager = rsm;
            ServerSettings = serverSettings;
        }

        /// <summary>
        /// The same Guid string is the key for `LoadServerSettings`, the timestamp calls and the
        /// client certificate storage below.
        /// </summary>
        public override String ServerId { get { return ServerSettings.Guid; } }

        public override String ServerName { get { return ServerSettings.ServerName; } }
        public override String ServerAddress { get { return ServerSettings.ServerAddress; } }
        public override Decimal ServerPort { get { return ServerSettings.ServerPort;  } }
        /// <summary>
        /// Builds a new login data object on every read, so changes to the settings show up at
        /// once.
        /// </summary>
        public override ILoginData SettingsUserLoginData { get { return new DramevanLoginData(ServerSettings.UserLogin, ServerSettings.UserPasswordHash); } }

        public override String SettingsUserLogin {
            get {
                return ServerSettings.UserLogin;
            }
        }

        public override Byte[] SettingsUserPassword {
            get {
                return ServerSettings.UserPasswordHash;
            }
        }

        public override Boolean IsActive { get { return ServerSettings.IsActive; } }

        /// <summary>
        /// Transport index 2 means the secured channel and index 1 means TCP. Any other value, such
        /// as 0, makes both this and `UseTcpTransport` false.
        /// </summary>
        public override Boolean UseSecuredChannel {
            get {
                return ServerSettings.CurrentTransportTypeIndex == 2;
            }
        }

        public override Boolean UseTcpTransport {
            get {
                return ServerSettings.CurrentTransportTypeIndex == 1;
            }
        }

        /// <summary>
        /// Proxy use is one setting on the manager, shared by every server it holds.
        /// </summary>
        public override Boolean UseProxy {
            get {
                return ServerManager.Settings.Connection.UseProxy;
            }
        }

        /// <summary>
        /// A new credentials object is built from the stored issuer and serial on each read.
        /// </summary>
        public override CertificateCredentials ClientCertificateCredentials { get { return new CertificateCredentials(ServerSettings.UserCertificateIssuer, ServerSettings.UserCertificateSerial); } }

        public override Image ServerImage {
            get {
                return _ServerImage;
            }
        }

        /// <summary>
        /// Uses double-checked locking. The outer null test skips the lock once the image is
        /// loaded, and the inner test stops two threads that both saw null from decoding twice. The
        /// `MemoryStream` is left open on purpose, because GDI+ needs the source stream to live as
        /// long as the `Image`.
        /// </summary>
        private Image _ServerImage {
            get {
                if (_image == null) {
                    lock (_lock) {
                        if (_image == null) {
                            var serverSettings = _dataAccess.LoadServerSettings(ServerId);
                            if (serverSettings.Image != null) {
                                var ms = new MemoryStream(serverSettings.Image);
                                _image = Image.FromStream(ms);
                            }
                        }
                    }
                }
                return _image;
            }
        }

        /// <summary>
        /// A remote server is never a system server.
        /// </summary>
        public override Boolean IsSystem {
            get {
                return false;
            }
        }

        /// <summary>
        /// No timestamp is cached, so each get or set is a round trip to the data access layer. The
        /// getter and setter must use the same key string, or a stored value would never be read
        /// back.
        /// </summary>
        public override Int64 LastUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastUpdateTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastUpdateTimeStamp");
            }
        }

        public override Int64 LastUpdateChildTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastUpdateChildTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastUpdateChildTimeStamp");
            }
        }


        public override Int64 LastDecisionUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastDecisionUpdateTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastDecisionUpdateTimeStamp");
            }
        }

        public override Int64 LastNormDocUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastNormDocUpdateTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastNormDocUpdateTimeStamp");
            }
        }

        public override Int64 LastUserUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastUserUpdateTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastUserUpdateTimeStamp");
            }
        }

        /// <summary>
        /// The stored key "LastMessageTimeStamp" differs from the property name. Changing the
        /// string would point at a different stored value, and the one saved under the old key
        /// would no longer be read.
        /// </summary>
        public override Int64 LastMessageUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastMessageTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastMessageTimeStamp");
            }
        }

        public override Int64 LastRequestCalendarUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastRequestCalendarUpdateTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastRequestCalendarUpdateTimeStamp");
            }
        }
        public override Int64 LastTemplateBlankUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastTemplateBlankUpdateTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastTemplateBlankUpdateTimeStamp");
            }
        }

        /// <summary>
        /// This key also drops the word "Update", so it must be kept exactly as written.
        /// </summary>
        public override Int64 LastServerSettingsUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastServerSettingsTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastServerSettingsTimeStamp");
            }
        }
        public override Int64 LastLocalFilesUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastLocalFilesTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastLocalFilesTimeStamp");
            }
        }

        public override long LastUpdateGenericTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastUpdateGenericTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastUpdateGenericTimeStamp");
            }
        }

        public override Int64 LastStoreFilesUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastStoreFilesTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastStoreFilesTimeStamp");
            }
        }
        public override Int64 LastTemplateParticipantStateUpdateTimeStamp {
            get {
                return _dataAccess.GetLastUpdateTimeStamp(ServerSettings.Guid, "LastTemplateParticipantStateTimeStamp");
            }
            set {
                _dataAccess.SetLastUpdateTimeStamp(ServerSettings.Guid, value, "LastTemplateParticipantStateTimeStamp");
            }
        }

        /// <summary>
        /// Unlike the other timestamps, this one goes through the separate certificate timestamp
        /// methods of the data access layer.
        /// </summary>
        public override Int64 LastCertificatesUpdateTimeStamp {
            get {
                return _dataAccess.GetLastCertificatesUpdateTimeStamp(ServerSettings.Guid, "LastCertificatesUpdateTimeStamp");
            }
            set {
                _dataAccess.SetLastCertificatesUpdateTimeStamp(ServerSettings.Guid, value, "LastCertificatesUpdateTimeStamp");
            }
        }

        /// <summary>
        /// The new credentials are stored before the event fires, so handlers that read the stored
        /// certificate see the new value.
        /// </summary>
        protected override void _UpdateUserCertCredentials(CertificateCredentials userCertCreds) {
            _dataAccess.SetClientCertiticate(this.ServerId, userCertCreds);
            this.ClientCertiticateCredentialsChanged?.Invoke(this);
        }

        public delegate void ClientCertiticateDnChangedEventHandler(Object sender);
        public delegate void ServertCertiticateCredentialsChangedEventHandler(Object sender);

        public event ClientCertiticateDnChangedEventHandler ClientCertiticateCredentialsChanged;
        public event ServertCertiticateCredentialsChangedEventHandler ServertCertiticateCredentialsChanged;

        /// <summary>
        /// A request whose server Guid is the all-zero Guid in "D" format is skipped. Any other
        /// value, including null, is processed.
        /// </summary>
        protected override Boolean _ShouldBeProcessed(Request request) {
            var requestServerGuid = request.ServerGuid;
            if (requestServerGuid == Guid.Empty.ToString("D")) { return false; }
            return true;
        }

        /// <summary>
        /// Only changes the settings object loaded in the caller's unit of work. The change is
        /// saved when that unit of work commits.
        /// </summary>
        protected override void UpdateServerImage(UnitOfWork uow, byte[] image) {
            _dataAccess.LoadServerSettings(uow, this.ServerId).Image = image;
        }
        #endregion RemoteServer
    }

    /// <summary>
    /// A plain data holder with public fields and no behavior.
    /// </summary>
    public class AlternateServerSettings {
        public Boolean UseAlternate;
        public Boolean UseBasicHttpBinding;
        public String Address;
    }

    #region RemoteServer-добавка
    #region RemoteSeverity
    /// <summary>
    /// Severity codes are four-character strings. `All` lists `Info`, `Warning` and `Error` but not
    /// `Internal`.
    /// </summary>
    public static class RemoteSeverity {
        public const String Info = "INFO";
        public const String Warning = "WARN";
        public const String Error = "ERRR";
        public const String Internal = "INTL";

        /// <summary>
        /// `All` is a public, mutable static list, so any caller can change its contents for the
        /// whole process.
        /// </summary>
        public static List<String> All = new List<String>() { Info, Warning, Error };
    }
    #endregion RemoteSeverity

    #region RemoteAuthResultCode
    /// <summary>
    /// Four-character result codes returned by authentication. `All` includes `Message` but leaves
    /// out `InvalidServerCert`.
    /// </summary>
    public static class RemoteAuthResultCode {
        public const String Succeeded = "SCCD"; // Аутентификация пройдена

        public const String Failed = "FAIL"; // Данный пользователь не зарегистрирован в системе
        public const String UnknownApplication = "UAPP"; // Зарегистрированное приложение не опознано, т.к. для его адреса на сервере нет конфигурации клиентских приложений
        public const String MustUpgrade = "UPGR"; // Клиентское приложение требует обновления
        public const String Maintenance = "MNTN"; // На сервере выполняется обслуживание
        public const String InvalidServerCert = "CERT";
        public const String Message = "MSSG"; // возвращаяется вместе с сообщением от сервера

        public static List<String> All = new List<String>() { Succeeded, Failed, UnknownApplication, MustUpgrade, Maintenance, Message };
    }
    #endregion RemoteAuthResultCode
    #endregion RemoteServer-добавка
}
