using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.ServiceModel.Channels;
using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.Xpo;
using System.Drawing;
using DRAMEVAN.Reporting.Client.API.Misc;
using System.Security.Cryptography;
using System.Net.Sockets;

namespace DRAMEVAN.Reporting.Client.API
{
    /// <summary>
    /// Участник взаимодействия ЭДО
    /// </summary>   
    public class RemoteServer : RemoteServerBase
    {

        
        /// <summary>
        /// Параметры сервера-участника
        /// </summary>
        private ServerSettings _serverSettings;

        /// <summary>
        /// Изображение организации сервера, загружаемое по требованию
        /// </summary>
        private Image _image;

        /// <summary>
        /// Получает настройки сервера.
        /// </summary>
        public DRAMEVAN.Reporting.Client.DataSource.ServerSettings ServerSettings
        {
            get { return _serverSettings; }
            set { _serverSettings = value; }
        }

        /// <summary>
        /// Локер
        /// </summary>
        protected object _lock = new object();

        /// <summary>
        /// Единственный конструктор, который ставит ограничения зависимости на конкретные классы
        /// </summary>
        /// <param name="rsm"></param>
        /// <param name="serverSettings"></param>
        /// <param name="fileStoreRepository"></param>
        public RemoteServer(RemoteServerManager rsm, ServerSettings serverSettings, FileStoreRepository fileStoreRepository)
            : base(rsm.DataAccess, fileStoreRepository)
        { 
            // Every server property reads through these settings, so a null here would only fail
            // later at first access.
            if (serverSettings == null)
                throw new System.ArgumentException("Переданный экземпляр настроек сервера пуст");

            _serverManager = rsm;
            _serverSettings = serverSettings;
        }

        /// <summary>
        /// Идентификатор сервера-участника
        /// </summary>
        public override string ServerID
        {
            get { return ServerSettings.Guid; }
        }

        /// <summary>
        /// Краткое имя сервера-участника
        /// </summary>
        public override string ServerName
        {
            get { return ServerSettings.ServerName; }
        }

        /// <summary>
        /// Адрес сервера-участника
        /// </summary>
        public override string ServerAddress
        {
            get { return ServerSettings.ServerAddress; }
        }

        /// <summary>
        /// Порт для TCP соединений сервера-участника
        /// </summary>
        public override decimal ServerPort
        {
            get { return ServerSettings.ServerPort; }
        }

        /// <summary>
        ///  Логин для аутентификации в системе
        /// </summary>
        public override string UserLogin
        {
            get { return ServerSettings.UserLogin; }
        }

        /// <summary>
        /// Хэш пароля для аутентификации в системе
        /// </summary>
        public override byte[] UserPassword
        {
            get { return ServerSettings.UserPasswordHash; }
        }

        /// <summary>
        /// Включен ли проверка подлинности системы
        /// </summary>
        public override bool IsActive
        {
            get { return ServerSettings.IsActive; }
        }

        /// <summary>
        /// Использовать защищенный транспорт
        /// </summary>
        public override bool UseSecuredChannel
        {
            // Transport is chosen by index: 1 means TCP, 2 means the secured channel, and any
            // other value uses neither.
            get { return ServerSettings.CurrentTransportTypeIndex == 2; }
        }

        /// <summary>
        /// Использовать TCP транспорт
        /// </summary>
        public override bool UseTcpTransport
        {
            get { return ServerSettings.CurrentTransportTypeIndex == 1; }
        }

		/// <summary>
		/// Использовать прокси
		/// </summary>
		public override bool UseProxy
        {
			// Proxy use is a manager-wide connection setting, not a per-server one, so it changes
			// for all servers at once.
			get { return _serverManager.Settings.Connection.UseProxy; }
		}

		/// <summary>
        /// Отличительное Имя сертификата клиента
        /// </summary>
        public override string ClientCertificateDN
        {
            get { 
                return ServerSettings.UserCertificate; 
            }
        }

        /// <summary>
        /// Серийный номер сертификата клиента
        /// </summary>
        public override byte[] ClientCertificateSerial
        {
            get { return ServerSettings.UserCertificateSerial; }
        }

        /// <summary>
        /// Отличительное Имя сертификата сервера
        /// </summary>
        public override string ServerCertificateDN
        {
            get { return ServerSettings.ServerCertificate; }
        }

        /// <summary>
        /// Серийный номер сертификата сервера
        /// </summary>
        public override byte[] ServerCertificateSerial
        {
            get { return ServerSettings.ServerCertificateSerial; }
        }

        /// <summary>
        /// Изображение организации сервера
        /// </summary>
        public override Image ServerImage
        {
            get { return _ServerImage; }
        }

        /// <summary>
        /// Является ли сервер системным
        /// </summary>
        public override bool IsSystem
        {
            get { return false; }
        }

        /// <summary>
        /// Приватное свойство для получения изображения организации сервера
        /// </summary>
        protected Image _ServerImage
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once loaded, the inner one
                // stops two threads from both loading.
                if (_image == null)
                {
                    lock (_lock)
                    {
                        if (_image == null)
                        {
                            // Loads fresh settings from the database rather than the cached ones,
                            // since the image may have been written since construction.
                            var serverSettings = _dataAccess.LoadServerSettings(ServerID);
                            // With no stored image _image stays null, so every later call repeats
                            // the database read.
                            if (serverSettings.Image != null)
                            {
                                // Image.FromStream needs its source stream for the image's whole
                                // lifetime, so the stream is left open.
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
        /// Возвращает и устанавливает TimeStemp для свойства LastUpdateTimeStamp
        /// </summary>
        public override long LastUpdateTimeStamp
        {
            get
            {
                // Each sync timestamp is stored per server under a named key; renaming a key
                // string loses the stored value and restarts that sync from whatever the store
                // returns for a missing key.
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastUpdateTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastUpdateTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для LastUpdateChildTimeStamp
        /// </summary>
        public override long LastUpdateChildTimeStamp
        {
            get
            {
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastUpdateChildTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastUpdateChildTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastDecisionUpdateTimeStamp
        /// </summary>
        public override long LastDecisionUpdateTimeStamp
        {
            get
            {
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastDecisionUpdateTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastDecisionUpdateTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastNormDocUpdateTimeStamp
        /// </summary>
        public override long LastNormDocUpdateTimeStamp
        {
            get
            {
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastNormDocUpdateTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastNormDocUpdateTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastUserUpdateTimeStamp
        /// </summary>
        public override long LastUserUpdateTimeStamp
        {
            get
            {
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastUserUpdateTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastUserUpdateTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastMessageUpdateTimeStamp
        /// </summary>
        public override long LastMessageUpdateTimeStamp
        {
            get
            {
                // The stored key is "LastMessageTimeStamp", not the property name; existing
                // databases depend on this exact string.
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastMessageTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastMessageTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastRequestCalendarUpdateTimeStamp
        /// </summary>
        public override long LastRequestCalendarUpdateTimeStamp
        {
            get
            {
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastRequestCalendarUpdateTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastRequestCalendarUpdateTimeStamp");
            }
        }


        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastTemplateBlankUpdateTimeStamp
        /// </summary>
        public override long LastTemplateBlankUpdateTimeStamp
        {
            get
            {
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastTemplateBlankUpdateTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastTemplateBlankUpdateTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastServerSettingsUpdateTimeStamp
        /// </summary>
        public override long LastServerSettingsUpdateTimeStamp
        {
            get
            {
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastServerSettingsTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastServerSettingsTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastLocalFilesUpdateTimeStamp
        /// </summary>
        public override long LastLocalFilesUpdateTimeStamp
        {
            get
            {
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastLocalFilesTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastLocalFilesTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastUpdateGenericTimeStamp
        /// </summary>
        public override long LastUpdateGenericTimeStamp
        {
            get
            {
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastUpdateGenericTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastUpdateGenericTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastStoreFilesUpdateTimeStamp
        /// </summary>
        public override long LastStoreFilesUpdateTimeStamp
        {
            get 
            { 
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastStoreFilesTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastStoreFilesTimeStamp");
            }
        }


        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastTemplateParticipantStateUpdateTimeStamp
        /// </summary>
        public override long LastTemplateParticipantStateUpdateTimeStamp
        {
            get { 
                return _dataAccess.GetLastUpdateTimeStamp(_serverSettings.Guid, "LastTemplateParticipantStateTimeStamp");
            }
            set
            {
                _dataAccess.SetLastUpdateTimeStamp(_serverSettings.Guid, value, "LastTemplateParticipantStateTimeStamp");
            }
        }

        /// <summary>
        /// Возвращает и устанавливает TimeStemp для свойства LastCertificatesUpdateTimeStamp
        /// </summary>
        public override long LastCertificatesUpdateTimeStamp
        {
            get { 
                // Certificates use separate accessor methods from the other timestamps, so they
                // may be stored elsewhere.
                return _dataAccess.GetLastCertificatesUpdateTimeStamp(_serverSettings.Guid, "LastCertificatesUpdateTimeStamp");
            }
            set
            {
                _dataAccess.SetLastCertificatesUpdateTimeStamp(_serverSettings.Guid, value, "LastCertificatesUpdateTimeStamp");
            }
        }

		/// <summary>
		/// Записывает в БД новое значение отличительного Имени сертификата сервера
		/// </summary>
		/// <param name="serverCertDN">отличительное Имя CN сертификата</param>
		protected override void _UpdateServerCertDN(string serverCertDN)
		{
            // The database is written before subscribers are told, so handlers see the new
            // certificate name when they reload.
            _dataAccess.SetServertCertiticate(ServerID, serverCertDN);
			if(ServertCertiticateDNChanged != null)
				ServertCertiticateDNChanged(this);
        }

        /// <summary>
        /// Делегат события ServertCertiticateDNChanged.
        /// </summary>
        /// <param name="sender"></param>
        public delegate void ServertCertiticateDNChangedEventHandler(object sender);

        /// <summary>
        /// Событие, что необходимо сохранить данные об ОРГ, так как были получены новые данные о сертификате сервера
        /// </summary>
        public event ServertCertiticateDNChangedEventHandler ServertCertiticateDNChanged;

        /// <summary>
        /// Проверяет следует ли обрабатывать входящий запрос
        /// </summary>
        /// <param name="request">запрос</param>
        /// <returns>0 сответствии с определением базового класса</returns>
		protected override bool _ShouldBeProcessed(Request request)
		{		
			string rsguid = request.ServerGuid;
			// Requests carrying the all-zero guid are not addressed to a participant server and
			// are skipped.
			if (rsguid == Guid.Empty.ToString("D"))
				return false;

			return true;
		}

        /// <summary>
        /// Обновляет образ в объекте сервера в рамках заданного контекста
        /// </summary>
        /// <param name="uow">Работы</param>
        /// <param name="image">образ организации</param>
        protected override void UpdateServerImage(UnitOfWork uow, byte[] image)
        {
            // Loaded in the caller's unit of work so the change commits or rolls back with it;
            // nothing is saved here.
            ServerSettings serverSettings = _dataAccess.LoadServerSettings(uow, ServerID);
            serverSettings.Image = image;
        }

        /// <summary>
        /// Устанавливает новый пароль для текущего сервера
        /// </summary>
        /// <param name="newPassword">новый пароль в байтах</param>
        /// <param name="passwordCharsCount">количество символов пароля</param>
        public override void SetNewPassword(byte[] newPassword, int passwordCharsCount)
        {
            // Rejects null or empty hashes and a character count below one before anything is
            // touched.
            if (newPassword == null || newPassword.Length < 1 || passwordCharsCount < 1)
                throw new ArgumentException("Неверные данные при установке нового пароля");

            using (UnitOfWork uow = _dataAccess.GetSettingsUnitOfWork())
            {
                // Reloads through a fresh settings unit of work instead of editing the cached
                // object, which belongs to another session.
                ServerSettings serverSettings = _dataAccess.LoadObject<ServerSettings>(uow, _serverSettings.Guid);
                if (serverSettings == null)
                    throw new Exception("Не удалось извлечь настройки сервера");

                serverSettings.UserPasswordCharsCount = passwordCharsCount;
                serverSettings.UserPasswordHash = newPassword;

                // Commits only if the session is already in a transaction.
                if (serverSettings.Session.InTransaction)
                    serverSettings.Session.CommitTransaction();

                // The cache is replaced after the write so later property reads see the new hash
                // and count.
                _serverSettings = serverSettings;
            }
        }

    }
}
