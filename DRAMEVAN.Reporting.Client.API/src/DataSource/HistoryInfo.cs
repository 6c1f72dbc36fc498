using System;
using DevExpress.Xpo;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.DataSource {

	/// <summary>
	/// Группа истории
	/// </summary>
	public class HistoryGroup : XPCustomObject {
        /// <summary>
        /// Группа истории
        /// </summary>
        public HistoryGroup(Session session) : base(session) { }
        /// <summary>
        /// Left as a hook for defaults on newly created objects; objects loaded from the database
        /// do not pass through it.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
		/// <summary>
		/// Идентификатор группы
		/// </summary>
		[Key(AutoGenerate = true)]
		public int ID {
			get { return GetPropertyValue<int>( "ID" ); }
			set { SetPropertyValue<int>( "ID", value ); }
		}

		/// <summary>
		/// Логин пользователя
		/// </summary>
		[DisplayName( "Логин пользователя" ), Size( 128 )]
		public string UserLogin {
			get { return GetPropertyValue<string>( "UserLogin" ); }
			set { SetPropertyValue<string>( "UserLogin", value ); }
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
		/// Название сервера
		/// </summary>
		[DisplayName( "Название сервера" ), Size( 512 )]
		public string ServerName {
			get { return GetPropertyValue<string>( "ServerName" ); }
			set { SetPropertyValue<string>( "ServerName", value ); }
		}

		/// <summary>
		/// Временная метка
		/// </summary>
		[NullValue( 0L )]
		public long UpdateTimeStamp {
			// NullValue(0L) makes 0 and a database NULL the same, so 0 reads as no time stamp.
			get { return GetPropertyValue<long>( "UpdateTimeStamp" ); }
			set { SetPropertyValue<long>( "UpdateTimeStamp", value ); }
		}


		/// <summary>
		/// Временная метка прихода серверной базы
		/// </summary>
		[NullValue( 0L )]
		public long UpdateGotServerTimeStamp {
			get { return GetPropertyValue<long>( "UpdateGotServerTimeStamp" ); }
			set { SetPropertyValue<long>( "UpdateGotServerTimeStamp", value ); }
		}

        /// <summary>
        /// Список элементов истории
        /// </summary>
        [Association("HistoryGroup-HistoryItem", typeof(HistoryItem)), Aggregated]
        public XPCollection<HistoryItem> HistoryItems { get { return GetCollection<HistoryItem>("HistoryItems"); } }
	}

	/// <summary>
	/// Элемент истории
	/// </summary>
	public class HistoryItem : XPCustomObject {
        /// <summary>
        /// Элемент истории
        /// </summary>
        public HistoryItem(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
		/// <summary>
		/// ИД элемента
		/// </summary>
		[Key( AutoGenerate = true )]
		public int ID {
			get { return GetPropertyValue<int>( "ID" ); }
			set { SetPropertyValue<int>( "ID", value ); }
		}

		/// <summary>
		/// Тип элемента
		/// </summary>
		[DisplayName( "Тип объекта" )]
		public string HistoryItemType {
			get { return GetPropertyValue<string>( "HistoryItemType" ); }
			set { SetPropertyValue<string>( "HistoryItemType", value ); }
		}

		/// <summary>
		/// Not stored; derived on every read from HistoryItemType, so it throws ArgumentException
		/// when the stored tag is not one of HistoryItemTypes.All.
		/// </summary>
		[NonPersistent]
		public string HistoryItemTypeValue {
			get { return HistoryItemTypes.GetHistoryItemName( HistoryItemType ); }
		}
        /// <summary>
        /// ИД элемента
        /// </summary>
        [DisplayName( "Идентификатор объекта" ), Size( 36+32+1 )]
		public string Guid {
			// Sized 36+32+1 = 69 characters, the same width as UserAction.Guid, so an entity
			// identifier from one table fits the other.
			get { return GetPropertyValue<string>( "Guid" ); }
			set { SetPropertyValue<string>( "Guid", value ); }
		}

		/// <summary>
		/// Held only in memory on this instance; it is never written to the database and is empty
		/// again on every load.
		/// </summary>
		private string _description;

		[NonPersistent]
		public string Description {
			get { 
                return _description; 
            }
			set { _description = value; }
		}

		/// <summary>
		/// Временная метка
		/// </summary>
		[DisplayName( "Временная метка" )]
		public long Timestamp {
			get { return GetPropertyValue<long>( "Timestamp" ); }
			set { SetPropertyValue<long>( "Timestamp", value ); }
		}

		/// <summary>
		/// Временная метка в текстовом виде
		/// </summary>
		[NonPersistent]
		public string TimestampValue {
			// Timestamp holds ticks and is turned back into a date by Utils.FromTicks, then shown
			// with day first and a 24-hour clock without a leading zero, for example 05.03.2014
			// 9:07:02.
			get { return Utils.FromTicks( Timestamp ).ToString( "dd.MM.yyyy H:mm:ss" ); }
		}

		/// <summary>
		/// Логин пользователя
		/// </summary>
		[DisplayName( "Логин пользователя" ), Size( 128 )]
		public string UserLogin {
			get { return GetPropertyValue<string>( "UserLogin" ); }
			set { SetPropertyValue<string>( "UserLogin", value ); }
		}

        /// <summary>
        /// Группа истории
        /// </summary>
        [Association("HistoryGroup-HistoryItem")]
        public HistoryGroup HistoryGroup;
        
        /// <summary>
        /// ИД сервера
        /// </summary>
        [NonPersistent]
        public string ServerGuid { get { return HistoryGroup.ServerGuid; } }
	}

	/// <summary>
	/// Типы записей в истории
	/// </summary>
	public static class HistoryItemTypes {
/// <summary>
		/// Запрос получен
		/// </summary>
		public const string RequestGot = "RQST_GOT";

		/// <summary>
		/// Ответ по запросу принят
		/// </summary>
		public const string ResponseAccepted = "RESP_ACPT";

		/// <summary>
		/// Ответ по запросу отклонен
		/// </summary>
		public const string ResponseRejected = "RESP_RJCT";

		/// <summary>
		/// Ответ по запросу отклонен системой
		/// </summary>
		public const string ResponseErrors = "RESP_ERRS";

		/// <summary>
		/// Сообщение получено
		/// </summary>
		public const string MessageGot = "MESG_GOT";

		/// <summary>
		/// Коллекция типов истории
		/// </summary>
		public static readonly System.Collections.Generic.List<string> All =
			new System.Collections.Generic.List<string> { RequestGot, ResponseAccepted, ResponseRejected, ResponseErrors, MessageGot };
		/// <summary>
		/// Возвращает описание типа записи по тегу
		/// </summary>
		public static string GetHistoryItemName( string type ) {
			// Every tag in All must have a case here; a tag added to All without a case makes
			// HistoryItemTypeValue throw for that record.
			switch( type ) {
				case RequestGot:
					return "Запрос получен";
				case ResponseAccepted:
					return "Ответ по запросу принят";
				case ResponseRejected:
					return "Ответ по запросу отклонен";
				case ResponseErrors:
					return "Ответ по запросу отклонен системой";
				case MessageGot:
					return "Сообщение получено";
				default:
					// Unknown, null or empty tags are not mapped to a fallback text; the caller
					// receives the exception.
					throw new ArgumentException( "Тип неизвестен" );
			}
		}
	}
}
