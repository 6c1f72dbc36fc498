using System;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource {
	/// <summary>
	/// Информация о сертификате
	/// </summary>
	public class CertificateInfo : XPCustomObject {
        /// <summary>
        /// Информация о сертификате
        /// </summary>
        public CertificateInfo(Session session) : base(session) { }
        /// <summary>
        /// Left as a hook for defaults on newly created objects; objects loaded from the database
        /// do not pass through it.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
		/// <summary>
		/// Внутренний ИД объекта
		/// </summary>
		[Key]
		[DisplayName( "Внутренний ИД" ), Size( 36 )]
        public string Guid {
			// Key without auto-generation: the caller must set a unique 36-character value before
			// saving, or the save fails.
			get { return GetPropertyValue<string>( "Guid" ); }
			set { SetPropertyValue<string>( "Guid", value ); }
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
		/// Временная метка
		/// </summary>
		[NullValue( 0L )]
		public long ServerTimeStamp {
			// NullValue(0L) makes 0 and a database NULL the same, so 0 reads as no time stamp from
			// the server.
			get { return GetPropertyValue<long>( "ServerTimeStamp" ); }
			set { SetPropertyValue<long>( "ServerTimeStamp", value ); }
		}

		/// <summary>
		/// Имя сертификата
		/// </summary>
		[DisplayName( "Имя сертификата" ), Size( 8000 )]
		public string Name {
			get { return GetPropertyValue<string>( "Name" ); }
			set { SetPropertyValue<string>( "Name", value ); }
		}

		/// <summary>
		/// Хэш "корневого" сертификата
		/// </summary>
		[DisplayName( "Корневой сертификат" ), Size( 8000 )]
		public string Issuer {
			get { return GetPropertyValue<string>( "Issuer" ); }
			set { SetPropertyValue<string>( "Issuer", value ); }
		}

		/// <summary>
		/// Серийный номер сертификата
		/// </summary>
		[DisplayName( "Серийный номер" ), Size( 4096 )]
		public string Serial {
			get { return GetPropertyValue<string>( "Serial" ); }
			set { SetPropertyValue<string>( "Serial", value ); }
		}

		/// <summary>
		/// Сертификат действителен до
		/// </summary>
		[DisplayName( "Использование не после" )]
		public DateTime NotAfter {
			// DateTime is not nullable here, so an unset validity bound reads as
			// DateTime.MinValue.
			get { return GetPropertyValue<DateTime>( "NotAfter" ); }
			set { SetPropertyValue<DateTime>( "NotAfter", value ); }
		}

		/// <summary>
		/// Сертификат действителен с
		/// </summary>
		[DisplayName( "Использование не до" )]
		public DateTime NotBefore {
			get { return GetPropertyValue<DateTime>( "NotBefore" ); }
			set { SetPropertyValue<DateTime>( "NotBefore", value ); }
		}

		/// <summary>
		/// Отметка об отзыве сертификата
		/// </summary>
		[DisplayName( "Отозван" ), Size( 8000 )]
		public string RevokedOn {
			// Kept as free text up to 8000 characters rather than a date, so comparing it as a
			// date needs parsing first.
			get { return GetPropertyValue<string>( "RevokedOn" ); }
			set { SetPropertyValue<string>( "RevokedOn", value ); }
		}

		/// <summary>
		/// Статус сертификата
		/// </summary>
		[DisplayName( "Статус" ), Size( 1024 )]
		public string Status {
			get { return GetPropertyValue<string>( "Status" ); }
			set { SetPropertyValue<string>( "Status", value ); }
		}

		/// <summary>
		/// Время оповещения пользователя об истечении срока действия сертификата
		/// </summary>
		[DisplayName( "Оповещение истечения" ), Size( 8000 )]
		public string ExpireNotified {
			get { return GetPropertyValue<string>( "ExpireNotified" ); }
			set { SetPropertyValue<string>( "ExpireNotified", value ); }
		}

		/// <summary>
		/// Хранилище, в котором лежит данный сертификат
		/// </summary>
		[DisplayName( "Хранилище" ), Size( 256 )]
		public string Store {
			get { return GetPropertyValue<string>( "Store" ); }
			set { SetPropertyValue<string>( "Store", value ); }
		}
	}
}
