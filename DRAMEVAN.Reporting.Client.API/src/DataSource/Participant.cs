namespace DRAMEVAN.Reporting.Client.DataSource
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    /// <summary>
    /// Участник обмена.<br />
    /// Участники обмена описывают юридическое лицо или государственный орган, осуществляющие обмен с Систекмой.
    /// </summary>
    public class Participant : XPCustomObject
    {
        #region Constructors
        /// <summary>
        /// Конструктор
        /// </summary>
        public Participant(Session session) : base(session) { }
        /// <summary>
        /// Метод который будет вызван после
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion


        /// <summary>
        /// Внутренний глобально уникальный ИД
        /// </summary>
        [Key(AutoGenerate = false), DisplayName("Внутренний ИД"), Size(73)]
        public string Guid
        {
            // Key is the composite "guid_serverID" form from GetGuid; Size(73) fits a 36-character
            // guid, an underscore and a 36-character server ID.
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        /// <summary>
        /// ИД сервера документооборота
        /// </summary>
        [Size(36), DisplayName("ИД сервера")]
        public string ServerGuid
        {
            // Holds the plain 36-character server ID, unlike the composite key.
            get { return GetPropertyValue<string>("ServerGuid"); }
            set { SetPropertyValue<string>("ServerGuid", value); }
        }

        /// <summary>
        /// Server version timestamp in ticks
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            // Zero is stored as a database null via NullValue, so an unstamped participant reads
            // back as 0.
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }


        /// <summary>
        /// Название
        /// </summary>
        [Size(512), DisplayName("Название сервера")]
        public string ServerName
        {
            get { return GetPropertyValue<string>("ServerName"); }
            set { SetPropertyValue<string>("ServerName", value); }
        }

        /// <summary>
        /// Наименование участника, короткое
        /// </summary>
        [Size(256), DisplayName("Краткое наименование участника")]
        public string Name
        {
            get { return GetPropertyValue<string>("Name"); }
            set { SetPropertyValue<string>("Name", value); }
        }

        /// <summary>
        /// Статус
        /// </summary>
        [DisplayName("Статус")]
        public string Status
        {
            get { return GetPropertyValue<string>("Status"); }
            set { SetPropertyValue<string>("Status", value); }
        }

        /// <summary>
        /// Ссылка на ИД родительской организации
        /// </summary>
        [DisplayName("Идентификатор родительской организации")]
        public string ParentGuid
        {
            get { return GetPropertyValue<string>("ParentGuid"); }
            set { SetPropertyValue<string>("ParentGuid", value); }
        }

        /// <summary>
        /// КПП
        /// </summary>
        [Size(256), DisplayName("КПП")]
        public string KppCode
        {
            get { return GetPropertyValue<string>("KppCode"); }
            set { SetPropertyValue<string>("KppCode", value); }
        }

        /// <summary>
        /// ИНН
        /// </summary>
        [Size(256), DisplayName("ИНН")]
        public string TaxCode
        {
            get { return GetPropertyValue<string>("TaxCode"); }
            set { SetPropertyValue<string>("TaxCode", value); }
        }

        /// <summary>
        /// Пользователи, привязанные к этому участнику
        /// </summary>
        [Association("Participant-Users", typeof(User))]
        public XPCollection<User> Users
        {
            // Paired with User.Participant through the "Participant-Users" association; changing
            // either side updates the other.
            get { return GetCollection<User>("Users"); }
        }

        /// <summary>
        /// Устанавливает глобально уникальный ИД
        /// </summary>
        /// <param name="serverID"></param>
        /// <param name="guid"></param>
        public void SetGuid(string serverID, string guid)
        {
            // Always stores the composite key; lookups by bare guid would miss it.
            Guid = GetGuid(serverID, guid);
        }

        /// <summary>
        /// Формирует глобально уникальный ИД
        /// </summary>
        /// <param name="serverID"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string GetGuid(string serverID, string guid)
        {
            // Guid first, then server ID, so GetSimpleGuid can take the first 36 characters back;
            // "G" and "S" give "G_S".
            return string.Format("{0}_{1}", guid, serverID);
        }

        /// <summary>
        /// Формирует простой GUID
        /// </summary>
        /// <param name="guidComplex"></param>
        /// <returns></returns>
        public static string GetSimpleGuid(string guidComplex)
        {
            // Throws ArgumentOutOfRangeException for strings shorter than 36 characters.
            return guidComplex.Substring(0, 36);
        }

        [NonPersistent]
        public string DisplayName
        {
            get { return Name; }
        }

        [NonPersistent]
        public string DisplayServerName
        {
            get {
                // The two leading spaces indent the server name in display lists.
                return "  " + ServerName;
            }
        }

        [NonPersistent]
        public string DisplayORGInnKpp
        {
            get { return string.Format("ИНН: {0}, КПП:{1} ", TaxCode, KppCode); }
        }

        [NonPersistent]
        [DisplayName("Состояние")] 
        public string ResponcesCoordinationState
        {
            get {
                // Always reports the coordinating state regardless of data; nothing here reads a
                // stored state.
                return ParticipantResponcesStates.Coordinating;
            }
        }
    }
}
