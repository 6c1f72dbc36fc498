/*
 * Persistent XPO record that links a request to a participating organisation by storing both
 * identifiers as strings, together with a status, a server ID and a timestamp. Because the links
 * are plain strings rather than XPO associations, no referenced object is loaded or checked when a
 * link is saved or read. Both sides must be resolved by whoever reads the record.
 */
using System;
using System.Net.NetworkInformation;
using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Организация участвующая в комиссии
    /// </summary>
    public class RequestParticipantLink : XPCustomObject
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="session">Сессия Xpo</param> 
        public RequestParticipantLink(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Событие вызывается после инициализации объекта
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [Key(AutoGenerate = false), DisplayName("Внутренний ИД"), Size(73)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        [DisplayName("ИД сервера"), Size(36)]
        public string ServerGuid
        {
            get { return GetPropertyValue<string>("ServerGuid"); }
            set { SetPropertyValue<string>("ServerGuid", value); }
        }

        /// <summary>
        /// With NullValue(0L), 0 is stored as NULL and a NULL reads back as 0.
        /// </summary>
        [NullValue(0L)]
        public Int64 ServerTimeStamp
        {
            get { return GetPropertyValue<Int64>("ServerTimeStamp"); }
            set { SetPropertyValue<Int64>("ServerTimeStamp", value); }
        } 

        /// <summary>
        /// Статус
        /// </summary>
        [DisplayName("Статус")]
        public string Status
        {
            // Any string is accepted here; no code list is bound to this field.
            get { return GetPropertyValue<string>("Status"); }
            set { SetPropertyValue<string>("Status", value); }
        }

        /// <summary>
        /// Идентификатор организации по экземпляру
        /// </summary>
        [DisplayName("Идентификатор организации")]
        public string ParticipantGuid
        {
            // Only the identifier is kept; turning it into a Participant object is up to the
            // caller.
            get { return GetPropertyValue<string>("ParticipantGuid"); }
            set { SetPropertyValue<string>("ParticipantGuid", value); }
        }

        /// <summary>
        /// Идентификатор запроса по экземпляру
        /// </summary>
        [DisplayName("Идентификатор запроса")]
        public string RequestGuid
        {
            get { return GetPropertyValue<string>("RequestGuid"); }
            set { SetPropertyValue<string>("RequestGuid", value); }
        }
    }
}
