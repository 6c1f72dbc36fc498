using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.Misc;

namespace DRAMEVAN.Reporting.Client.DataSource {

	/// <summary>
	/// Регион
	/// </summary>
	public class Region : XPCustomObject {
        /// <summary>
         /// Регион
         /// </summary>
        public Region(Session session) : base( session ) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
		/// <summary>
		/// Внутренний ИД объекта
		/// </summary>
		[Key]
		[DisplayName( "Внутренний ИД" ), Size( 36 )]
        public string Guid {
			// Key without auto-generation: must be set to a unique value of at most 36 characters
			// before saving.
			get { return GetPropertyValue<string>( "Guid" ); }
			set { SetPropertyValue<string>( "Guid", value ); }
		}

		/// <summary>
		/// Временная метка
		/// </summary>
		[NullValue( 0L )]
		public long ServerTimeStamp {
			// NullValue(0L) makes 0 and a database NULL the same.
			get { return GetPropertyValue<long>( "ServerTimeStamp" ); }
			set { SetPropertyValue<long>( "ServerTimeStamp", value ); }
		}

        /// <summary>
        /// Список серверов
        /// </summary>
        [Association("Region-Server", typeof(ServerSettings)), Aggregated]
        public XPCollection<ServerSettings> Servers { get { return GetCollection<ServerSettings>("Servers"); } }

		/// <summary>
		/// Имя региона
		/// </summary>
		[DisplayName( "Имя региона" ), Size( 256 )]
		public string RegionName {
			get { return GetPropertyValue<string>( "RegionName" ); }
			set { SetPropertyValue<string>( "RegionName", value ); }
		}
		/// <summary>
		/// Территориальный округ
		/// </summary>
		[DisplayName( "Территориальный округ" )]
		[Size( 4000 )]
		public string RegionNfo {
			get { return GetPropertyValue<string>( "RegionNfo" ); }
			set { SetPropertyValue<string>( "RegionNfo", value ); }
		}
	}

	/// <summary>
	/// Параметры сервера
	/// </summary>
	public class ServerSettings : XPCustomObject {
        /// <summary>
         /// Параметры сервера
         /// </summary>
        public ServerSettings(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
		/// <summary>
		/// Внутренний ИД объекта
		/// </summary>
		[Key]
		[DisplayName( "Внутренний ИД" ), Size( 36 )]
        public string Guid {
			get { return GetPropertyValue<string>( "Guid" ); }
			set { SetPropertyValue<string>( "Guid", value ); }
		}

		/// <summary>
		/// Временная метка
		/// </summary>
		[NullValue( 0L )]
		public long ServerTimeStamp {
			get { return GetPropertyValue<long>( "ServerTimeStamp" ); }
			set { SetPropertyValue<long>( "ServerTimeStamp", value ); }
		}

        /// <summary>
        /// Список системных настроек
        /// </summary>
        [Association("Server-ServersSystemSetting", typeof(ServerSystemSetting)), Aggregated]
        public XPCollection<ServerSystemSetting> ServersSystemSetting { get { return GetCollection<ServerSystemSetting>("ServersSystemSetting"); } }

        /// <summary>
        /// Связанный регион
        /// </summary>
        [Association("Region-Server")]
        public Region Region;

		/// <summary>
		/// Адрес сервера
		/// </summary>
		[DisplayName( "Адрес сервера" ), Size( 1000 )]
		public string ServerAddress {
			get { return GetPropertyValue<string>( "ServerAddress" ); }
			set { SetPropertyValue<string>( "ServerAddress", value ); }
		}

		/// <summary>
		/// Имя сервера
		/// </summary>
		[DisplayName( "Имя сервера" ), Size( 256 )]
		public string ServerName {
			get { return GetPropertyValue<string>( "ServerName" ); }
			set { SetPropertyValue<string>( "ServerName", value ); }
		}

		/// <summary>
		/// Имя пользователя (Логин)
		/// </summary>
		[DisplayName( "Логин" ), Size( 128 )]
		public string UserLogin {
			get { return GetPropertyValue<string>( "UserLogin" ); }
			set { SetPropertyValue<string>( "UserLogin", value ); }
		}

		/// <summary>
		/// Хэш пароля
		/// </summary>
		[DisplayName( "Хэш пароля" ), Size( 1024 )]
		public byte[] UserPasswordHash {
			// Only the hash is stored, never the password itself; the character count is kept
			// apart in UserPasswordCharsCount.
			get { return GetPropertyValue<byte[]>( "UserPasswordHash" ); }
			set { SetPropertyValue<byte[]>( "UserPasswordHash", value ); }
		}

		/// <summary>
		/// Количество символов в пароле
		/// </summary>
		[DisplayName( "Количество символов пароля" ), Size( 4 )]
		public int UserPasswordCharsCount {
			get { return GetPropertyValue<int>( "UserPasswordCharsCount" ); }
			set { SetPropertyValue<int>( "UserPasswordCharsCount", value ); }
		}

		/// <summary>
		/// Описание сервера
		/// </summary>
		[DisplayName( "Описание сервера" )]
		[Size( 4000 )]
		public string ServerDerscription {
			get { return GetPropertyValue<string>( "ServerDerscription" ); }
			set { SetPropertyValue<string>( "ServerDerscription", value ); }
		}

		/// <summary>
		/// Приоритет сервера
		/// </summary>
		[DisplayName( "Приоритет" ), Size( 4 )]
		public int ServerPriority {
			get { return GetPropertyValue<int>( "ServerPriority" ); }
			set { SetPropertyValue<int>( "ServerPriority", value ); }
		}

		/// <summary>
		/// Хэш "корневого" сертификата (Серверный сертификат)
		/// </summary>
		[DisplayName( "Издатель сертификата сервера" ), Size( 10 * 1024 )]
		public byte[] ServerCertificateIssuer {
			get { return GetPropertyValue<byte[]>( "ServerCertificateIssuer" ); }
			set { SetPropertyValue<byte[]>( "ServerCertificateIssuer", value ); }
		}

		/// <summary>
		/// Серийный номер серверного сертификата
		/// </summary>
		[DisplayName( "Серийный номер серверного сертификата" ), Size( 1024 )]
		public byte[] ServerCertificateSerial {
			get { return GetPropertyValue<byte[]>( "ServerCertificateSerial" ); }
			set { SetPropertyValue<byte[]>( "ServerCertificateSerial", value ); }
		}

		/// <summary>
		/// Хэш "корневого" сертификата (Клиентский сертификат)
		/// </summary>
		[DisplayName( "Издатель сертификата пользователя" ), Size( 10 * 1024 )]
		public byte[] UserCertificateIssuer {
			get { return GetPropertyValue<byte[]>( "UserCertificateIssuer" ); }
			set { SetPropertyValue<byte[]>( "UserCertificateIssuer", value ); }
		}

		/// <summary>
		/// Серийный номер клиентского сертификата
		/// </summary>
		[DisplayName( "Серийный номер сертификата" ), Size( 1024 )]
		public byte[] UserCertificateSerial {
			get { return GetPropertyValue<byte[]>( "UserCertificateSerial" ); }
			set { SetPropertyValue<byte[]>( "UserCertificateSerial", value ); }
		}

        /// <summary>
        /// Активен
        /// </summary>
        [DisplayName("Получать обновления")]
        public bool IsActive
        {
            get { return GetPropertyValue<bool>("IsActive"); }
            set { SetPropertyValue<bool>("IsActive", value); }
        }

        /// <summary>
        /// Индекс текущего выбранного транспорта
        /// </summary>
        [DisplayName("Выбранный тип транспортного протокола")]
        public int CurrentTransportTypeIndex
        {
            // Kept as an index rather than a name, so reordering the list of transport types
            // changes the meaning of saved values.
            get { return GetPropertyValue<int>("CurrentTransportTypeIndex"); }
            set { SetPropertyValue<int>("CurrentTransportTypeIndex", value); }
        }


        /// <summary>
        /// Порт
        /// </summary>
        [DisplayName("Порт")]
        public decimal ServerPort
        {
            // Stored as decimal; callers convert it to an integer port number.
            get { return GetPropertyValue<decimal>("ServerPort"); }
            set { SetPropertyValue<decimal>("ServerPort", value); }
        }

		/// <summary>
		/// Изображение флага региона сервера
		/// </summary>
		[DisplayName( "Изображение флага региона сервера" )]
		[Delayed]
		public byte[] Image {
			// Delayed property: the image is read from the database only on first access and not
			// with the rest of the object.
			get { return GetDelayedPropertyValue<byte[]>( "Image" ); }
			set { SetDelayedPropertyValue<byte[]>( "Image", value ); }
		}

        
		/// <summary>
		/// Реквизиты клиентского сертификата
		/// </summary>
		[NonPersistent]
		public CryptoHelper.CertificateCredentials UserCertificateCredentials { get { return new CryptoHelper.CertificateCredentials( UserCertificateIssuer, UserCertificateSerial ); } }

		/// <summary>
		/// Реквизиты серверного сертификата
		/// </summary>
		[NonPersistent]
		public CryptoHelper.CertificateCredentials ServerCertificateCredentials { get { return new CryptoHelper.CertificateCredentials( ServerCertificateIssuer, ServerCertificateSerial ); } }
	}

	/// <summary>
	/// Код свойств сервера
	/// </summary>
	public static class ServerSettingsCodes {
		/// <summary>
		/// Изображения флагов серверов
		/// </summary>
		public const string Image = "SIMG";

		/// <summary>
		/// Коллекция кодов системных настроек
		/// </summary>
		public static readonly List<string> All = new List<string> { Image };
	}

	/// <summary>
	/// Параметр сервера
	/// </summary>
	public class ServerSystemSetting : XPCustomObject {
		/// <summary>
		/// NonPersistent has no effect on a const; the format only builds keys as code, underscore,
		/// server id.
		/// </summary>
		[NonPersistent]
		private const string FieldFormat = "{0}_{1}";

        /// <summary>
        /// Параметры сервера
        /// </summary>
        public ServerSystemSetting(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
		/// <summary>
		///Ключ, который однозначно определяет этот параметр
		/// </summary>
		[Key, Size( 255 )]
		public string Key {
			// Key without auto-generation, so it must be unique across all servers; FormatSetting
			// adds the server id to keep the same code apart for different servers.
			get { return GetPropertyValue<string>( "Key" ); }
			set { SetPropertyValue<string>( "Key", value ); }
		}

		/// <summary>
		/// Значение параметра
		/// </summary>
		[Size( 100 )]
		public string Value {
			// Values longer than 100 characters do not fit the column.
			get { return GetPropertyValue<string>( "Value" ); }
			set { SetPropertyValue<string>( "Value", value ); }
		}

        /// <summary>
        /// Сервер
        /// </summary>
        [Association("Server-ServersSystemSetting")]
        public ServerSettings ServerSettings;

		/// <summary>
		/// Форматирует имя параметра перед записью в БД
		/// </summary>
		/// <param name="key">Код параметра</param>
		/// <param name="serverID">Внутренний идентификатор сервера</param>
		public static string FormatSetting( string key, string serverID ) {
			// For key "SIMG" and server id "abc" the result is "SIMG_abc"; a null argument becomes
			// an empty part, as with "SIMG_".
			return String.Format( FieldFormat, key, serverID );
		}
	}


	/// <summary>
	/// Действие пользователя в интерфейсе
	/// </summary>
	public class UserAction : XPCustomObject {
	    public UserAction(Session session) : base(session) { }
        /// <summary>
        /// Left as a hook for defaults on newly created actions; loaded actions do not pass through
        /// it.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
		/// <summary>
		/// Внутренний ИД объекта
		/// </summary>
		[Key]
		[DisplayName( "Внутренний ИД" ), Size( 36 )]
		public string UserActionGuid {
			get { return GetPropertyValue<string>( "UserActionGuid" ); }
			set { SetPropertyValue<string>( "UserActionGuid", value ); }
		}


		/// <summary>
		/// ИД сервера
		/// </summary>
		[DisplayName( "ИД сервера" ), Size( 36 )]
		public string ServerGuid {
			get { return GetPropertyValue<string>( "ServerGuid" ); }
			set { SetPropertyValue<string>( "ServerGuid", value ); }
		}

		/// <summary>
		/// Код пользователя
		/// </summary>
		[DisplayName( "Код пользователя" ), Size( 255 )]
		public string Login {
			get { return GetPropertyValue<string>( "Login" ); }
			set { SetPropertyValue<string>( "Login", value ); }
		}

		/// <summary>
		/// Код сущности, с которой производится действие
		/// </summary>
		[DisplayName( "Код сущности" ), Size( 4 )]
		public string EntityCode {
			// Four characters, matching the length of every code in EntityCodes.
			get { return GetPropertyValue<string>( "EntityCode" ); }
			set { SetPropertyValue<string>( "EntityCode", value ); }
		}

		/// <summary>
		/// Код состояния, выполняемого пользователем
		/// </summary>
		[DisplayName( "Код состояния" ), Size( 4 )]
		public string StateCode {
			// Four characters, matching the length of every code in StateCodes.
			get { return GetPropertyValue<string>( "StateCode" ); }
			set { SetPropertyValue<string>( "StateCode", value ); }
		}

		/// <summary>
		/// ИД сущности
		/// </summary>
		[DisplayName( "ИД сущности" ), Size( 36 + 32 + 1 )]
		public string Guid {
			// Width 36+32+1 = 69 characters, matching HistoryItem.Guid so the same entity
			// identifier fits both.
			get { return GetPropertyValue<string>( "Guid" ); }
			set { SetPropertyValue<string>( "Guid", value ); }
		}


		/// <summary>
		/// Временная метка
		/// </summary>
		[NullValue( 0L )]
		public long TimeStamp {
			// NullValue(0L) makes 0 and a database NULL the same.
			get { return GetPropertyValue<long>( "TimeStamp" ); }
			set { SetPropertyValue<long>( "TimeStamp", value ); }
		}

		/// <summary>
		/// Состояние отправлено на сервер
		/// </summary>
		[DisplayName( "Состояние отправлено на сервер" )]
		public bool Reported {
			// Marks the action as already uploaded; records still false are the ones awaiting
			// upload.
			get { return GetPropertyValue<bool>( "Reported" ); }
			set { SetPropertyValue<bool>( "Reported", value ); }
		}
	}

	/// <summary>
	/// Код сущности
	/// </summary>
	public static class EntityCodes {
		/// <summary>
		/// Запрос
		/// </summary>
		public const string Request = "RQST";

		/// <summary>
		/// Сообщение
		/// </summary>
		public const string Message = "MESG";

		/// <summary>
		/// Коллекция кодов сущностей
		/// </summary>
		public static readonly List<string> All = new List<string> { Request, Message };
	}

	/// <summary>
	/// Код состояния
	/// </summary>
	public static class StateCodes {
		/// <summary>
		/// Получен
		/// </summary>
		public const string Received = "RCVD";

		/// <summary>
		/// Просмотрен
		/// </summary>
		public const string Opened = "OPND";

		/// <summary>
		/// Сообщение, у которого есть файлы, ожидающие загрузки
		/// </summary>
		public const string Downloading = "DWNL";

		/// <summary>
		/// Сообщение, получивший файлы целиком
		/// </summary>
		public const string Downloaded = "DWLD";

		/// <summary>
		/// Помеченные к удалению с диска
		/// </summary>
		public const string Deleted = "DELD";

		/// <summary>
		/// Коллекция кодов состояний
		/// </summary>
		public static readonly List<string> All = new List<string> { Received, Opened, Downloading, Downloaded, Deleted };
	}

    /// <summary>
    /// История версий БД
    /// </summary>
    public class DatabaseVersionHistory : XPCustomObject {
        /// <summary>
        /// История версий БД
        /// </summary>
        public DatabaseVersionHistory(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// ИД элемента
        /// </summary>
        [Key(AutoGenerate = true)]
        public int ID {
            get { return GetPropertyValue<int>("ID"); }
            set { SetPropertyValue<int>("ID", value); }
        }

        /// <summary>
        /// Версия
        /// </summary>
        public Version Version {
            // Version is not a simple column type, so saving it depends on how XPO maps this type.
            get { return GetPropertyValue<Version>("Version"); }
            set { SetPropertyValue<Version>("Version", value); }
        }
        /// <summary>
        /// Дата
        /// </summary>
        public DateTime Created {
            get { return GetPropertyValue<DateTime>("Created"); }
            set { SetPropertyValue<DateTime>("Created", value); }
        }        
    }
}
