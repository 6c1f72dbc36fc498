/*
 * Persistent XPO model of a participating organisation, identified by a composite key that joins
 * the organisation's own GUID with the ID of the server it came from. This keeps the same
 * organisation from different servers as separate rows. SetGuid and the static GetGuid build that
 * key, and GetSimpleGuid recovers the plain GUID from its front. Alongside the stored name,
 * status, parent reference and tax codes, it exposes users through an association and a few
 * computed display strings. The two static classes at the end hold the four-character codes for
 * coordination state and participant status.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Организация участник
    /// </summary>
    public class Participant : XPCustomObject
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="session">Сессия Xpo</param> 
        public Participant(Session session)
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

        /// <summary>
        /// Size 73 fits the composite form from GetGuid: a 36-character GUID, an underscore and a
        /// 36-character server ID.
        /// </summary>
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
        /// NullValue(0L) maps a stored NULL to 0 and back, so 0 means no stamp.
        /// </summary>
        [NullValue(0L)]
        public Int64 ServerTimeStamp
        {
            get { return GetPropertyValue<Int64>("ServerTimeStamp"); }
            set { SetPropertyValue<Int64>("ServerTimeStamp", value); }
        }

      

        [DisplayName("Название сервера"), Size(512)]
        public string ServerName
        {
            get { return GetPropertyValue<string>("ServerName"); }
            set { SetPropertyValue<string>("ServerName", value); }
        }

        /// <summary>
        /// Краткое наименование участника
        /// </summary>
        [DisplayName("Краткое наименование участника"), Size(256)]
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
            // The codes in ParticipantStatuses fit this field, but the setter accepts any string.
            get { return GetPropertyValue<string>("Status"); }
            set { SetPropertyValue<string>("Status", value); }
        }

        /// <summary>
        ///Идентификатор родительской организации
        /// </summary>
        [DisplayName("Идентификатор родительской организации")]
        public string ParentGuid
        {
            // This is a plain string reference rather than an XPO association, so nothing here
            // loads or checks the parent object.
            get { return GetPropertyValue<string>("ParentGuid"); }
            set { SetPropertyValue<string>("ParentGuid", value); }
        }

        /// <summary>
        /// КПП
        /// </summary>
        [DisplayName("КПП"), Size(256)]
        public string KppCode
        {
            get { return GetPropertyValue<string>("KppCode"); }
            set { SetPropertyValue<string>("KppCode", value); }
        }

        /// <summary>
        /// ИНН
        /// </summary>
        [DisplayName("ИНН"), Size(256)]
        public string TaxCode
        {
            get { return GetPropertyValue<string>("TaxCode"); }
            set { SetPropertyValue<string>("TaxCode", value); }
        }

        /// <summary>
        /// Пользователь
        /// </summary>
        [Association("Participant-Users", typeof(User))]
        public XPCollection<User> Users
        {
            // There is no Aggregated attribute, so deleting the participant does not delete its
            // users through this collection.
            get { return GetCollection<User>("Users"); }
        }

        /// <summary>
        /// Задать глобальный идентификатор
        /// </summary>
        public void SetGuid(string serverID, string guid)
        {
            // Watch the argument order: serverID comes first here, but it ends up after the GUID
            // in the stored key.
            Guid = GetGuid(serverID, guid);
        }

        public static string GetGuid(string serverID, string guid)
        {
            // Guid "G" and server "S" give "G_S". With 36-character inputs, the result is exactly
            // 73 characters, matching the key size.
            return string.Format("{0}_{1}", guid, serverID);
        }

        public static string GetSimpleGuid(string guidComplex)
        {
            // Keeps the first 36 characters, which is the GUID part of a GetGuid result. A string
            // shorter than 36 characters makes Substring throw ArgumentOutOfRangeException.
            return guidComplex.Substring(0, 36);
        }

        [NonPersistent]
        public string DisplayName
        {
            get
            {
                return Name;
            }
        }

        [NonPersistent]
        public string DisplayServerName
        {
            get { return "  " + ServerName; }
        }

        /// <summary>
        /// Представление ИНН и КПП организации
        /// </summary>
        [NonPersistent]
        public string DisplayORGInnKpp
        {
            get
            {
                // The colon after КПП has no following space, unlike the one after ИНН, and the
                // text ends with a trailing space. Null codes print as empty.
                return string.Format("ИНН: {0}, КПП:{1} ", TaxCode, KppCode);
            }
        }

        /// <summary>
        /// Возвращает состояние согласования по запросу
        /// </summary>
        [DisplayName("Состояние")]
        [NonPersistent]
        public string ResponcesCoordinationState 
        {
            get
            {
                // Returns Coordinating for every participant, whatever its stored data.
                return ParticipantResponcesStates.Coordinating;
            }
        }
    }

    /// <summary>
    /// Four-character state codes, with the empty string meaning undefined. All lists them as
    /// undefined, coordinating, coordinated, rework, which differs from the declaration order.
    /// </summary>
    public static class ParticipantResponcesStates
    {
        /// <summary>
        /// Не определено
        /// </summary>
        public const string Undefined = "";
        /// <summary>
        /// Согласуется
        /// </summary>
        public const string Coordinating = "CRDN";
        /// <summary>
        /// На доработку
        /// </summary>
        public const string Rework = "RWRK";
        /// <summary>
        /// Согласованно
        /// </summary>
        public const string Coordinated = "YCRD";
        /// <summary>
        /// Все варианты работы организации на по запросу
        /// </summary>
        public readonly static List<string> All = new List<string>(new string[] { Undefined, Coordinating, Coordinated, Rework });
    }

    /// <summary>
    /// Статусы организаций участников
    /// </summary>
    public static class ParticipantStatuses
    {
        /// <summary>
        /// Не определено
        /// </summary>
        public const string Undefined = "";
        /// <summary>
        /// Действующий
        /// </summary>
        public const string Active = "ACTI";
        /// <summary>
        /// Удален
        /// </summary>
        public const string Deleted = "DELD";
        /// <summary>
        /// Все статусы
        /// </summary>
        public readonly static List<string> All = new List<string>(new string[] { Undefined, Active, Deleted });
    }
}
