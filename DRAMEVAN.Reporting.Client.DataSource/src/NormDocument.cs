/*
 * Persistent XPO model of a normative document. It stores identity, origin server, titles, dates
 * and classification, and owns a collection of its files. It also exposes several computed,
 * non-persisted strings for display, most of which just join stored fields. IsNewDoc is the one
 * that reaches outside the object: it calls ServerTime.GetServerDate, which reads a per-server
 * clock offset from the registry on every read. DisplayState depends on IsNewDoc, so it carries
 * the same registry access and can throw the same exception when the offset cannot be read.
 */
using System;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Нормативный документ
    /// </summary>
    public class NormDocument : XPCustomObject
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="session">Сессия Xpo</param> 
        public NormDocument(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Событие вызывается после инициализации объекта
        /// </summary>
        public override void AfterConstruction()
        {
            // Nothing extra is initialised for new objects, so Guid and the other fields stay
            // unset until the caller assigns them.
            base.AfterConstruction();
        }

        /// <summary>
        /// AutoGenerate = false means XPO will not fill the key, so every new NormDocument must get
        /// a Guid before it is saved. 36 characters fit a hyphenated GUID string.
        /// </summary>
        [Key(AutoGenerate = false), DisplayName("Внутренний ИД"), Size(36)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        /// <summary>
        /// ServerTime uses this value as the registry value name when it looks up the server's
        /// clock offset for IsNewDoc.
        /// </summary>
        [DisplayName("ИД сервера"), Size(36)]
        public string ServerGuid
        {
            get { return GetPropertyValue<string>("ServerGuid"); }
            set { SetPropertyValue<string>("ServerGuid", value); }
        }

        [DisplayName("Название сервера"), Size(512)]
        public string ServerName
        {
            get { return GetPropertyValue<string>("ServerName"); }
            set { SetPropertyValue<string>("ServerName", value); }
        }

        /// <summary>
        /// With NullValue(0L), a zero stamp is written as a database NULL and a NULL reads back as
        /// 0, so 0 stands for no stamp.
        /// </summary>
        [NullValue(0L)]
        public Int64 ServerTimeStamp
        {
            get { return GetPropertyValue<Int64>("ServerTimeStamp"); }
            set { SetPropertyValue<Int64>("ServerTimeStamp", value); }
        }

        /// <summary>
        /// Файлы документа
        /// </summary>
        [Association("NormDocument-NormDocumentFiles", typeof(NormDocumentFile)), Aggregated]
        public XPCollection<NormDocumentFile> Files
        {
            // Aggregated makes the NormDocumentFile objects part of this document, so XPO deletes
            // them together with it.
            get { return GetCollection<NormDocumentFile>("Files"); }
        }

        [DisplayName("Id документа"), Size(12)]
        public int NormDocId
        {
            get { return GetPropertyValue<int>("NormDocId"); }
            set { SetPropertyValue<int>("NormDocId", value); }
        }

        [DisplayName("Заголовок документа"), Size(512)]
        public string DocTitle
        {
            get { return GetPropertyValue<string>("DocTitle"); }
            set { SetPropertyValue<string>("DocTitle", value); }
        }

        [DisplayName("Наименование"), Size(1024)]
        public string DocName
        {
            get { return GetPropertyValue<string>("DocName"); }
            set { SetPropertyValue<string>("DocName", value); }
        }

        [DisplayName("Наименование (Коротко)"), Size(256)]
        public string ShortName
        {
            get { return GetPropertyValue<string>("ShortName"); }
            set { SetPropertyValue<string>("ShortName", value); }
        }

        [DisplayName("Номер документа"), Size(30)]
        public string DocNumber
        {
            get { return GetPropertyValue<string>("DocNumber"); }
            set { SetPropertyValue<string>("DocNumber", value); }
        }

        [DisplayName("Дата подписания")]
        public DateTime DateSubscription
        {
            get { return GetPropertyValue<DateTime>("DateSubscription"); }
            set { SetPropertyValue<DateTime>("DateSubscription", value); }
        }

        [DisplayName("Дата вступления в силу")]
        public DateTime DateInForce
        {
            get { return GetPropertyValue<DateTime>("DateInForce"); }
            set { SetPropertyValue<DateTime>("DateInForce", value); }
        }

        [DisplayName("Дата прекращения действия")]
        public DateTime DateOutForce
        {
            get { return GetPropertyValue<DateTime>("DateOutForce"); }
            set { SetPropertyValue<DateTime>("DateOutForce", value); }
        }

        [DisplayName("Содержание (коротко)"), Size(4096)]
        public string ShortContent
        {
            get { return GetPropertyValue<string>("ShortContent"); }
            set { SetPropertyValue<string>("ShortContent", value); }
        }

        [DisplayName("Дата до которой считать новым")]
        public DateTime IsNewDate
        {
            get { return GetPropertyValue<DateTime>("IsNewDate"); }
            set { SetPropertyValue<DateTime>("IsNewDate", value); }
        }

        [DisplayName("Актуальный"), Size(4)]
        public int IsActual
        {
            get { return GetPropertyValue<int>("IsActual"); }
            set { SetPropertyValue<int>("IsActual", value); }
        }

        [DisplayName("Сфера регулирования"), Size(512)]
        public string RegulationType
        {
            get { return GetPropertyValue<string>("RegulationType"); }
            set { SetPropertyValue<string>("RegulationType", value); }
        }

        [DisplayName("Вид документа"), Size(512)]
        public string VidType
        {
            get { return GetPropertyValue<string>("VidType"); }
            set { SetPropertyValue<string>("VidType", value); }
        }

        /// <summary>
        /// Признак нового документа: 1 - новый, 0 - нет
        /// </summary>
        [DisplayName("Признак Новый документ")]
        [NonPersistent]
        public int IsNewDoc
        {
            get
            {
                // The server date is midnight of the server's current day, so the test is
                // inclusive. An IsNewDate on that same day, at any time of day, still yields 1,
                // and the result turns 0 only once the server day has moved past it. An unset
                // IsNewDate of DateTime.MinValue always gives 0.
                return IsNewDate >= ServerTime.GetServerDate(this) ? 1 : 0;
            }
        }

        [NonPersistent]
        public string DisplayName
        {
            get
            {
                // The short date follows the current culture's format. A document titled "A"
                // numbered "5" shows as "A от <date> № 5", and a null title or number prints as
                // empty text.
                return string.Format("{0} от {1} № {2}", DocTitle, DateSubscription.ToShortDateString(), DocNumber);
            }
        }

        [NonPersistent]
        public string DisplayServerName
        {
            // The two leading spaces are part of the returned text, so any list bound to this
            // property shows the name indented.
            get { return "  " + ServerName; }
        }

        [NonPersistent]
        public string DisplayState
        {
            // The trailing space lets this be placed directly before other text. For documents
            // that are not new, it adds nothing.
            get { return IsNewDoc == 0 ? string.Empty : "Новый "; }
        }

        [NonPersistent]
        public string DisplayDescription
        {
            get { return "  " + ShortName; }
        }

        [NonPersistent]
        public string DisplayRegulationType
        {
            get
            {
                // The value "Все" is hidden as an empty string. Any other value, including null,
                // gets a trailing space, so null yields a single space.
                if (RegulationType == "Все")
                    return string.Empty;
                return RegulationType + " ";
            }
        }
    }
}
