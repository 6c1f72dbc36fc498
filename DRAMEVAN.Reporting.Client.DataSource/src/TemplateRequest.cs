/*
 * Holds, as XPO objects, which reports a template requests from one participant. TemplateRequest
 * is keyed by a composed string and owns a TemplateRequestStatus row for each reporting date and
 * OKTMO. Each row keeps a status code that ResponseStates.GetState turns into display text. Both
 * classes record the server they came from and a server timestamp.
 */
using System;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Запрашиваемые у дочерней организации отчеты по шаблону: ключ - ИД шаблона и ИД участника через "_",
    /// состояния по отчетным датам - в StatusCollection.
    /// </summary>
    public class TemplateRequest : XPCustomObject
    {
        public TemplateRequest(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Size 110 fits the composed key: a 36-character template ID, "_" and the 73-character
        /// participant key make 36 + 1 + 73 = 110. The key is not generated, so it must be set
        /// before saving.
        /// </summary>
        [Key(AutoGenerate = false), DisplayName("Внутренний ИД"), Size(110)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        /// <summary>
        /// NullValue(0L) maps 0 to a database null and back.
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }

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

        [DisplayName("ИД шаблона"), Size(36)]
        public string TemplateID
        {
            get { return GetPropertyValue<string>("TemplateID"); }
            set { SetPropertyValue<string>("TemplateID", value); }
        }

        [DisplayName("ИД запроса"), Size(36)]
        public string RequestID
        {
            get { return GetPropertyValue<string>("RequestID"); }
            set { SetPropertyValue<string>("RequestID", value); }
        }

        /// <summary>
        /// Ключ участника в форме Participant.GetGuid: ИД участника, "_", ИД сервера.
        /// </summary>
        [DisplayName("ИД участника"), Size(73)]
        public string ParticipantID
        {
            get { return GetPropertyValue<string>("ParticipantID"); }
            set { SetPropertyValue<string>("ParticipantID", value); }
        }

        [DisplayName("Периодичность"), Size(4)]
        public string Periodicity
        {
            get { return GetPropertyValue<string>("Periodicity"); }
            set { SetPropertyValue<string>("Periodicity", value); }
        }

        /// <summary>
        /// Aggregated makes XPO delete the status rows together with the request.
        /// </summary>
        [Association("TemplateRequest-Statuses", typeof(TemplateRequestStatus)), Aggregated]
        public XPCollection<TemplateRequestStatus> StatusCollection
        {
            get { return GetCollection<TemplateRequestStatus>("StatusCollection"); }
        }
    }

    /// <summary>
    /// Состояние отчета по шаблону на отчетную дату для одного ОКТМО.
    /// </summary>
    public class TemplateRequestStatus : XPCustomObject
    {
        public TemplateRequestStatus(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// A public field on the many side of "TemplateRequest-Statuses"; XPO sets it when a row is
        /// added to StatusCollection.
        /// </summary>
        [Association("TemplateRequest-Statuses")]
        public TemplateRequest TemplateRequest;

        /// <summary>
        /// Key(true) lets XPO generate the integer key, so ID stays 0 until the row is saved.
        /// </summary>
        [Key(true), DisplayName("Внутренний ИД")]
        public int ID
        {
            get { return GetPropertyValue<int>("ID"); }
            set { SetPropertyValue<int>("ID", value); }
        }

        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }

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
        /// Код состояния (названия - ResponseStates.GetState).
        /// </summary>
        [DisplayName("Состояние"), Size(4)]
        public string Status
        {
            get { return GetPropertyValue<string>("Status"); }
            set { SetPropertyValue<string>("Status", value); }
        }

        [DisplayName("Отчетная дата")]
        public DateTime InstantDate
        {
            get { return GetPropertyValue<DateTime>("InstantDate"); }
            set { SetPropertyValue<DateTime>("InstantDate", value); }
        }

        [DisplayName("ОКТМО"), Size(16)]
        public string OKTMO
        {
            get { return GetPropertyValue<string>("OKTMO"); }
            set { SetPropertyValue<string>("OKTMO", value); }
        }
    }
}
