/*
 * Maps a user record to an XPO persistent object whose key is a composite string built from a
 * simple guid and a server ID, so one user guid can exist once per server. Each persistent
 * property reads and writes through XPO's GetPropertyValue/SetPropertyValue, which lets the owning
 * session track changes. The Participant field and Participant.Users pair up through the shared
 * association name "Participant-Users". ParticipantName and ServerGuid are read through the linked
 * participant and are not stored.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Сервер документооборота
    /// </summary>
    public class User : XPCustomObject
    {
        // Fields...
        /// <summary>
        /// Сервер документооборота
        /// </summary>
        [Association("Participant-Users")]
        public Participant Participant;

        /// <summary>
        /// XPO needs this session constructor to create and load instances; an object lives in the
        /// session passed here.
        /// </summary>
        public User(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Внутренний глобально уникальный ИД
        /// </summary>
        [Key(AutoGenerate = false)]
        [DisplayName("Внутренний ИД")]
        [Size(73)]
        public string Guid
        {
            get
            {
                // Holds the composite key from GetGuid; with a 36-character guid and a
                // 36-character server ID the result is 36 + 1 + 36 = 73 characters, which fits
                // Size(73).
                return GetPropertyValue<string>("Guid");
            }
            set
            {
                SetPropertyValue<string>("Guid", value);
            }
        }

        /// <summary>
        /// Server version timestamp in ticks
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            // NullValue(0L) makes XPO store a timestamp of 0 as NULL in the database and read NULL
            // back as 0.
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }

        /// <summary>
        /// Логина пользователя
        /// </summary>
        [Size(30)]
        [DisplayName("Логин пользователя")]
        public string Code
        {
            get
            {
                // Login limited to 30 characters by the Size attribute.
                return GetPropertyValue<string>("Code");
            }
            set
            {
                SetPropertyValue<string>("Code", value);
            }
        }

        /// <summary>
        /// Название
        /// </summary>
        [DisplayName("ФИО")]
        [Size(255)]
        public string Name
        {
            get
            {
                return GetPropertyValue<string>("Name");
            }
            set
            {
                SetPropertyValue<string>("Name", value);
            }
        }

        /// <summary>
        /// Должность
        /// </summary>
        [Size(255)]
        [DisplayName("Должность")]
        public string Title
        {
            get
            {
                return GetPropertyValue<string>("Title");
            }
            set
            {
                SetPropertyValue<string>("Title", value);
            }
        }

        /// <summary>
        /// Телефон
        /// </summary>
        [DisplayName("Телефон")]
        [Size(255)]
        public string Phone
        {
            get
            {
                return GetPropertyValue<string>("Phone");
            }
            set
            {
                SetPropertyValue<string>("Phone", value);
            }
        }

        /// <summary>
        /// Адрес почты
        /// </summary>
        [DisplayName("Адрес эл. почты")]
        [Size(255)]
        public string Email
        {
            get
            {
                return GetPropertyValue<string>("Email");
            }
            set
            {
                SetPropertyValue<string>("Email", value);
            }
        }

        /// <summary>
        /// Статус
        /// </summary>
        [DisplayName("Статус")]
        public string Status
        {
            get
            {
                return GetPropertyValue<string>("Status");
            }
            set
            {
                SetPropertyValue<string>("Status", value);
            }
        }

        /// <summary>
        /// Сообщения, отправленные пользователем
        /// </summary>
        [Association("Messages-Sender", typeof(Message)), Aggregated]
        public XPCollection<Message> MessagesSender
        {
            // Aggregated means XPO deletes these sent messages together with the user.
            get { return GetCollection<Message>("MessagesSender"); }
        }

        /// <summary>
        /// Сообщения, полученные пользователем
        /// </summary>
        [Association("Users-Messages", typeof(Message))]
        public XPCollection<Message> Messages
        {
            // Unlike MessagesSender this association is not aggregated, so deleting the user
            // leaves received messages in place.
            get { return GetCollection<Message>("Messages"); }
        }

        /// <summary>
        /// Наименование участника, короткое
        /// </summary>
        [DisplayName("Имя участника")]
        [NonPersistent]
        public string ParticipantName
        {
            get
            {
                // Throws instead of returning null when no participant is linked, so callers must
                // set Participant first.
                if (Participant == null)
                    throw new NullReferenceException("Участник не задан для пользователя");
                else
                    return Participant.Name;
            }
        }

        [DisplayName("Идентификатор участника")]
        [NonPersistent]
        public string ServerGuid
        {
            get
            {
                // Same rule as ParticipantName: the server guid exists only through the linked
                // participant.
                if (Participant == null)
                    throw new NullReferenceException("Участник не задан для пользователя");
                else
                    return Participant.ServerGuid;
            }
        }

        /// <summary>
        /// Устанавливает глобально уникальный ИД
        /// </summary>
        /// <param name="serverID"></param>
        /// <param name="guid"></param>
        public void SetGuid(string serverID, string guid)
        {
            // Example: serverID "S" and guid "G" give Guid "G_S", the simple guid first.
            Guid = GetGuid(serverID, guid);
        }

        /// <summary>
        /// Формирует простой GUID
        /// </summary>
        /// <param name="guidComplex"></param>
        /// <returns></returns>
        public static string GetSimpleGuid(string guidComplex)
        {
            // Returns the first 36 characters, which is the simple guid part when it was a full
            // 36-character guid; input shorter than 36 characters throws
            // ArgumentOutOfRangeException.
            return guidComplex.Substring(0, 36);
        }

        /// <summary>
        /// Формирует глобально уникальный ИД
        /// </summary>
        /// <param name="serverID"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string GetGuid(string serverID, string guid)
        {
            // The simple guid comes first and the server ID after the underscore, the order
            // GetSimpleGuid relies on when cutting the prefix.
            return string.Format("{0}_{1}", guid, serverID);
        }


    }
}
