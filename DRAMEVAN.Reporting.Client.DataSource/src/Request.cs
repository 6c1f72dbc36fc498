/*
 * A persistent XPO record of a request or tariff set received from a server. It holds the server
 * identity, schedule settings, codes for kind, status and receiver state, linked templates and
 * owned responses. Non-persistent properties turn Periodicity, DayPeriodStart, DayPeriodTotal,
 * SendDate and EndDate into display text and the dates of the current reporting period, using the
 * server clock that ServerTime gives for this request. AdjustState stores a summary state in
 * StatePersistent, taken from the latest response or, when there are no responses, from whether a
 * template's main file content is loaded. GetRequestPeriods lists the periods from a given date up
 * to EndDate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Запрос (или бланк тарифного набора), полученный с сервера: шаблоны для заполнения и ответы по нему.
    /// </summary>
    public class Request : XPCustomObject
    {
        public Request(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Persistent

        /// <summary>
        /// XPO does not generate this key, so a caller must assign Guid before saving; 36
        /// characters fit a GUID in its hyphenated text form.
        /// </summary>
        [Key(AutoGenerate = false), DisplayName("Внутренний ИД"), Size(36)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        /// <summary>
        /// With NullValue(0L), XPO writes 0 to the database as NULL and reads NULL back as 0, so 0
        /// means no timestamp.
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }

        /// <summary>
        /// Метка времени состояния получателя (ReceiverStatus) на сервере.
        /// </summary>
        [NullValue(0L)]
        public long ReceiverServerTimeStamp
        {
            get { return GetPropertyValue<long>("ReceiverServerTimeStamp"); }
            set { SetPropertyValue<long>("ReceiverServerTimeStamp", value); }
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

        [DisplayName("Логин пользователя"), Size(128)]
        public string UserLogin
        {
            get { return GetPropertyValue<string>("UserLogin"); }
            set { SetPropertyValue<string>("UserLogin", value); }
        }

        [DisplayName("Сектор"), Size(4)]
        public string Sector
        {
            get { return GetPropertyValue<string>("Sector"); }
            set { SetPropertyValue<string>("Sector", value); }
        }

        [DisplayName("Год")]
        public int Year
        {
            get { return GetPropertyValue<int>("Year"); }
            set { SetPropertyValue<int>("Year", value); }
        }

        [DisplayName("Название"), Size(512)]
        public string Name
        {
            get { return GetPropertyValue<string>("Name"); }
            set { SetPropertyValue<string>("Name", value); }
        }

        [DisplayName("Описание"), Size(SizeAttribute.Unlimited)]
        public string Description
        {
            get { return GetPropertyValue<string>("Description"); }
            set { SetPropertyValue<string>("Description", value); }
        }

        [DisplayName("Регулятор"), Size(512)]
        public string Regulator
        {
            get { return GetPropertyValue<string>("Regulator"); }
            set { SetPropertyValue<string>("Regulator", value); }
        }

        [DisplayName("Дата отправки")]
        public DateTime SendDate
        {
            get { return GetPropertyValue<DateTime>("SendDate"); }
            set { SetPropertyValue<DateTime>("SendDate", value); }
        }

        [DisplayName("Срок ответа")]
        public DateTime EndDate
        {
            get { return GetPropertyValue<DateTime>("EndDate"); }
            set { SetPropertyValue<DateTime>("EndDate", value); }
        }

        [DisplayName("Ожидается один ответ")]
        public bool SingleResponseExpected
        {
            get { return GetPropertyValue<bool>("SingleResponseExpected"); }
            set { SetPropertyValue<bool>("SingleResponseExpected", value); }
        }

        [DisplayName("Комментарий обязателен")]
        public bool CommentRequired
        {
            get { return GetPropertyValue<bool>("CommentRequired"); }
            set { SetPropertyValue<bool>("CommentRequired", value); }
        }

        [DisplayName("Запрашивать разрешение после срока")]
        public bool AskForPermssionIfExpired
        {
            get { return GetPropertyValue<bool>("AskForPermssionIfExpired"); }
            set { SetPropertyValue<bool>("AskForPermssionIfExpired", value); }
        }

        /// <summary>
        /// Код из Periodicities.All.
        /// </summary>
        [DisplayName("Периодичность"), Size(4)]
        public string Periodicity
        {
            get { return GetPropertyValue<string>("Periodicity"); }
            set { SetPropertyValue<string>("Periodicity", value); }
        }

        /// <summary>
        /// День периода, с которого принимаются ответы (0 и 1 - первый день).
        /// </summary>
        [DisplayName("День начала приема")]
        public int DayPeriodStart
        {
            get { return GetPropertyValue<int>("DayPeriodStart"); }
            set { SetPropertyValue<int>("DayPeriodStart", value); }
        }

        /// <summary>
        /// Сколько дней принимаются ответы; 0 - до конца периода.
        /// </summary>
        [DisplayName("Дней приема")]
        public int DayPeriodTotal
        {
            get { return GetPropertyValue<int>("DayPeriodTotal"); }
            set { SetPropertyValue<int>("DayPeriodTotal", value); }
        }

        /// <summary>
        /// ACTI - запрос адресован пользователю, CHLD - дочерней организации, DELD - снят.
        /// </summary>
        [DisplayName("Состояние получателя"), Size(4)]
        public string ReceiverStatus
        {
            get { return GetPropertyValue<string>("ReceiverStatus"); }
            set { SetPropertyValue<string>("ReceiverStatus", value); }
        }

        /// <summary>
        /// RQST - запрос, TSET - тарифный набор (отчет без запроса); пустой считается запросом.
        /// </summary>
        [DisplayName("Вид"), Size(4)]
        public string RequestKind
        {
            get { return GetPropertyValue<string>("RequestKind"); }
            set { SetPropertyValue<string>("RequestKind", value); }
        }

        /// <summary>
        /// ACTI - действует, CNCL - отменен.
        /// </summary>
        [DisplayName("Статус"), Size(4)]
        public string RequestStatus
        {
            get { return GetPropertyValue<string>("RequestStatus"); }
            set { SetPropertyValue<string>("RequestStatus", value); }
        }

        /// <summary>
        /// Состояние, пересчитываемое AdjustState (коды ResponseStates).
        /// </summary>
        [DisplayName("Состояние"), Size(4)]
        public string StatePersistent
        {
            get { return GetPropertyValue<string>("StatePersistent"); }
            set { SetPropertyValue<string>("StatePersistent", value); }
        }

        /// <summary>
        /// Templates linked through the named association; IsDRAMEVAN, TemplateCode and AdjustState
        /// read this collection.
        /// </summary>
        [Association("Requests-Templates", typeof(Template))]
        public XPCollection<Template> Templates
        {
            get { return GetCollection<Template>("Templates"); }
        }

        /// <summary>
        /// Aggregated makes XPO delete these responses together with the request; LastResponse and
        /// AdjustState work on this collection.
        /// </summary>
        [Association("Request-Responses", typeof(Response)), Aggregated]
        public XPCollection<Response> Responses
        {
            get { return GetCollection<Response>("Responses"); }
        }

        #endregion

        #region Non-persistent

        [NonPersistent]
        public bool IsRequest
        {
            // A null or empty RequestKind counts as a request, so only an explicit kind other than
            // RQST, such as TSET, gives false.
            get { return string.IsNullOrEmpty(RequestKind) || RequestKind == "RQST"; }
        }

        [NonPersistent]
        public bool IsDRAMEVAN
        {
            // True as soon as one template is flagged, and false for a request with no templates.
            get { return Templates.Any(t => t.IsDRAMEVAN); }
        }

        /// <summary>
        /// Время сервера запроса.
        /// </summary>
        [NonPersistent]
        public DateTime ServTime
        {
            get { return ServerTime.GetServerTime(this); }
        }

        /// <summary>
        /// Дата сервера запроса.
        /// </summary>
        [NonPersistent]
        public DateTime ServDate
        {
            get { return ServerTime.GetServerDate(this); }
        }

        [NonPersistent]
        public string PeriodicityName
        {
            get { return Periodicities.GetName(Periodicity); }
        }

        /// <summary>
        /// Первый день текущего (по времени сервера) периода; у единовременного запроса - дата отправки.
        /// </summary>
        [NonPersistent]
        public DateTime PeriodFirstDayDate
        {
            get
            {
                // A Periodicity with zero months is treated as a one-time request, whose only
                // period begins on the send date with the time stripped; otherwise the period
                // start is found for the server's current date.
                if (Periodicities.GetMonths(Periodicity) == 0) return SendDate.Date;
                return Periodicities.GetPeriodStart(Periodicity, ServerTime.GetServerDate(this));
            }
        }

        /// <summary>
        /// С этого дня периода принимаются ответы.
        /// </summary>
        [NonPersistent]
        public DateTime PeriodStartDate
        {
            // DayPeriodStart is one-based, with 0 treated as 1: with a first day of 1 March, 0 or
            // 1 gives 1 March, and 5 gives AddDays(4), which is 5 March.
            get { return PeriodFirstDayDate.AddDays((DayPeriodStart == 0 ? 1 : DayPeriodStart) - 1); }
        }

        /// <summary>
        /// До этого момента текущего периода принимаются ответы; у единовременного запроса - срок ответа.
        /// </summary>
        [NonPersistent]
        public DateTime PeriodEndDate
        {
            get
            {
                int months = Periodicities.GetMonths(Periodicity);
                if (months == 0) return EndDate;
                // The count runs from PeriodStartDate: with DayPeriodTotal = 10 and a start of 5
                // March the end is 15 March. With 0 the end is the first day of the next period,
                // e.g. 1 April for a three-month period starting 1 January. For one-time requests
                // EndDate is returned as is, time included.
                if (DayPeriodTotal > 0) return PeriodStartDate.AddDays(DayPeriodTotal);
                return PeriodFirstDayDate.AddMonths(months);
            }
        }

        private DateTime _Deadline
        {
            // Gives EndDate for one-time requests and PeriodEndDate otherwise; the two display
            // properties below format and compare this value.
            get { return Periodicities.GetMonths(Periodicity) == 0 ? EndDate : PeriodEndDate; }
        }

        [NonPersistent]
        public string EndDateDescription
        {
            get { return _Deadline.ToString("dd.MM.yyyy"); }
        }

        /// <summary>
        /// Срок для подписи кнопки; просроченный выделен красным.
        /// </summary>
        [NonPersistent]
        public string EndDateHtmlDescription
        {
            get
            {
                var text = "- <b>" + EndDateDescription + "</b>";
                // Compares against ServTime, the full server time, so a deadline of 15 March 00:00
                // is shown red from that moment on, not from the next day.
                return _Deadline < ServTime ? "<color=red>" + text + "</color>" : text;
            }
        }

        [NonPersistent]
        public string SectorName
        {
            get
            {
                // Maps the four-letter sector code to a Russian display name; null or any unlisted
                // code gets the default text.
                switch (Sector)
                {
                    case "NETS": return "Сети";
                    case "CONN": return "Связь";
                    case "TRNS": return "Транспорт";
                    case "MEDC": return "Медицина";
                    case "GASA": return "Газ";
                    case "ENRG": return "Электроэнергетика";
                    case "JKHA": return "ЖКХ";
                    case "RLTN": return "Железные дороги";
                    case "AVIA": return "Аэропорты";
                    case "PORT": return "Порты";
                    default: return "Неизвестный сектор";
                }
            }
        }

        [NonPersistent]
        public string DisplayYear
        {
            // The "d" format of an int gives plain decimal digits with no group separators.
            get { return Year.ToString("d"); }
        }

        [NonPersistent]
        public string DisplayName
        {
            get { return Name; }
        }

        [NonPersistent]
        public string DisplayDescription
        {
            get { return "  " + Description; }
        }

        [NonPersistent]
        public string DisplayRegulationType
        {
            get { return SectorName + ", " + DisplayYear + " "; }
        }

        /// <summary>
        /// Название сервера для показа вместо ServerName (не хранится).
        /// </summary>
        [NonPersistent]
        public string CustomServerName { get; set; }

        [NonPersistent]
        public string DisplayServerName
        {
            // A non-empty CustomServerName, which is kept only in memory, replaces the stored
            // ServerName in the displayed text.
            get { return "  " + (string.IsNullOrEmpty(CustomServerName) ? ServerName : CustomServerName); }
        }

        [NonPersistent]
        public string TemplateCode
        {
            // Takes the first template's code in collection order; the ?? covers both no templates
            // and a null code, so the result is never null.
            get { return Templates.Select(t => t.Code).FirstOrDefault() ?? string.Empty; }
        }

        [NonPersistent]
        public string StateHtmlName
        {
            // "регулятором" is passed as orgHeadName to the state text lookup; a cancelled request
            // also gets the cancellation note from GetStateAndStatusName.
            get { return GetStateAndStatusName("регулятором"); }
        }

        [NonPersistent]
        public string DisplayState
        {
            get { return StateHtmlName; }
        }

        /// <summary>
        /// Ответ с самым поздним состоянием.
        /// </summary>
        [NonPersistent]
        public Response LastResponse
        {
            // Sorts by StateDate and breaks ties by ServerTimeStamp, so of two responses with the
            // same state date the one with the larger timestamp wins; null when there are no
            // responses. Each StateDate is computed from that response's files, so every read
            // walks their histories.
            get { return Responses.OrderBy(r => r.StateDate).ThenBy(r => r.ServerTimeStamp).LastOrDefault(); }
        }

        [NonPersistent]
        public string StateComment
        {
            get
            {
                var last = LastResponse;
                // Without responses the comment is empty, not null.
                return last == null ? string.Empty : last.StateComment;
            }
        }

        /// <summary>
        /// Срок истек, и ответ отправляется только с разрешения администратора.
        /// </summary>
        [NonPersistent]
        public bool AskForPermissionNeeded
        {
            // Uses the overall EndDate, not the current period's end, against the server date: an
            // EndDate of 31 March 18:00 is not yet expired on server date 31 March (midnight) but
            // is on 1 April.
            get { return AskForPermssionIfExpired && EndDate < ServerTime.GetServerDate(this); }
        }

        #endregion

        public string GetStateName(string orgHeadName)
        {
            // Reads the stored code, so the text reflects the last AdjustState rather than a fresh
            // calculation.
            return ResponseStates.GetState(StatePersistent, orgHeadName);
        }

        public string GetStateAndStatusName(string orgHeadName)
        {
            var name = GetStateName(orgHeadName);
            // Only CNCL adds the cancellation note; any other status, including null, leaves the
            // state name unchanged.
            return RequestStatus == "CNCL" ? name + " (запрос отменен)" : name;
        }

        /// <summary>
        /// Пересчитывает состояние запроса: по последнему ответу, а без ответов - по тому, загружен ли шаблон.
        /// С adjustResponses сначала пересчитываются состояния всех ответов.
        /// </summary>
        public void AdjustState(bool adjustResponses)
        {
            if (adjustResponses)
            {
                // Each response is adjusted with false so it does not recompute this request on
                // its own; the request is recomputed once below, after all responses, so it sees
                // their fresh states.
                foreach (Response response in Responses)
                {
                    response.AdjustState(false);
                }
            }

            // The latest response decides through ResponseStates.ToRequestState. Without responses
            // the state is Downloaded when at least one template has a recent main file version
            // with loaded content, and New otherwise, including when there are no templates.
            var last = LastResponse;
            string state;
            if (last != null)
                state = ResponseStates.ToRequestState(last.State);
            else
                state = Templates.Any(t => t.RecentMainFileVersion != null && t.RecentMainFileVersion.IsContentLoaded)
                    ? ResponseStates.Downloaded
                    : ResponseStates.New;

            // Comparing first leaves the property untouched when the state is already current.
            if (StatePersistent != state)
                StatePersistent = state;
        }

        /// <summary>
        /// Периоды запроса, начиная с периода, в который попадает from (но не раньше даты отправки), по срок ответа.
        /// </summary>
        public List<RequestPeriod> GetRequestPeriods(DateTime from)
        {
            var periods = new List<RequestPeriod>();
            int months = Periodicities.GetMonths(Periodicity);
            // One-time requests yield a single period from SendDate to EndDate, whatever from is.
            if (months == 0)
            {
                periods.Add(new RequestPeriod(SendDate, EndDate));
                return periods;
            }

            // Starts from the later of from and SendDate, aligned by GetPeriodStart; each period
            // ends the day before the next one starts. For a monthly Periodicity, if 10 March
            // aligns to 1 March and EndDate is 20 May, the list is 1–31 March, 1–30 April and 1–31
            // May; 1 June stops the loop, so the last period can run past EndDate. The Year < 9999
            // check stops before AddMonths could pass DateTime.MaxValue and throw when EndDate is
            // near that value.
            for (var start = Periodicities.GetPeriodStart(Periodicity, from > SendDate ? from : SendDate);
                 start <= EndDate && start.Year < 9999;
                 start = start.AddMonths(months))
            {
                periods.Add(new RequestPeriod(start, start.AddMonths(months).AddDays(-1)));
            }
            return periods;
        }
    }
}
