using System;
using System.Xml.Serialization;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Предоставляет методы для работы с объявленнными кампаниями. 
    /// </summary>
    public class RequestCalendar : XPCustomObject
    {

        public RequestCalendar(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Выполняет инициализацию после создания объекта.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Получает или задает внутренний идентификатор объекта.
        /// </summary>
        [Key(false)]
        [DisplayName("Внутренний ИД")]
        [Size(36)]
        public string Guid
        {
            get
            {
                return GetPropertyValue<string>("Guid");
            }
            set
            {
                // XPO does not generate this key, so Guid must be set before the campaign is
                // saved.
                SetPropertyValue<string>("Guid", value);
            }
        }

        /// <summary>
        /// Получает или задает серверную метку времени объекта.
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get
            {
                return GetPropertyValue<long>("ServerTimeStamp");
            }
            set
            {
                // With NullValue(0L), a zero timestamp is stored as NULL and read back as 0.
                SetPropertyValue<long>("ServerTimeStamp", value);
            }
        }


        /// <summary>
        /// Получает или задает название кампании.
        /// </summary>
        [DisplayName("Название")]
        [Size(512)]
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
        /// Получает или задает описание объекта.
        /// </summary>
        [DisplayName("Описание")]
        [Size(1024)]
        public string Description
        {
            get
            {
                return GetPropertyValue<string>("Description");
            }
            set
            {
                SetPropertyValue<string>("Description", value);
            }
        }

        /// <summary>
        /// Получает или задает код сектора.
        /// </summary>
        [DisplayName("Сектор")]
        [Size(4)]
        public string Sector
        {
            get
            {
                return GetPropertyValue<string>("Sector");
            }
            set
            {
                // Sector holds a four-character code. SectorName and SectorResourceId both derive
                // their results from it.
                SetPropertyValue<string>("Sector", value);
            }
        }

        /// <summary>
        /// Получает или задает начальную дату принятия отчетности (для сбора данных).
        /// </summary>
        [DisplayName("Начальная дата принятия отчетности")]
        public DateTime SendDate
        {
            get
            {
                return GetPropertyValue<DateTime>("SendDate");
            }
            set
            {
                SetPropertyValue<DateTime>("SendDate", value);
            }
        }

        /// <summary>
        ///  Получает или задает конечную дату принятия отчетности (для сбора данных).
        /// </summary>
        [DisplayName("Конечная дата принятия отчетности")]
        public DateTime EndDate
        {
            get
            {
                return GetPropertyValue<DateTime>("EndDate");
            }
            set
            {
                SetPropertyValue<DateTime>("EndDate", value);
            }
        }

        /// <summary>
        /// Получает или задает значение, обозначающее нужно ли показывать на мониторинге.
        /// </summary>
        [DisplayName("Показывать в графике")]
        [Size(4)]
        public int IsMonitoring
        {
            get
            {
                return GetPropertyValue<int>("IsMonitoring");
            }
            set
            {
                SetPropertyValue<int>("IsMonitoring", value);
            }
        }

        /// <summary>
        /// Получает или задает статус принятия отчетности.
        /// </summary>
        [DisplayName("Статус")]
        [Size(4)]
        public string PermStatus
        {
            get
            {
                return GetPropertyValue<string>("PermStatus");
            }
            set
            {
                SetPropertyValue<string>("PermStatus", value);
            }
        }

        /// <summary>
        /// Получает имя, идентифицирующее нужный сектор.
        /// </summary>
        [NonPersistent]
        public string SectorName
        {
            get
            {
                // Codes are compared exactly and case-sensitively. A null code, an unlisted code,
                // or a code that differs only in letter case goes to the default branch.
                switch (Sector)
                {
                    case "NETS":
                        return "Сети";
                    case "CONN":
                        return "Связь";
                    case "TRNS":
                        return "Транспорт";
                    case "MEDC":
                        return "Медицина";
                    case "GASA":
                        return "Газ";
                    case "ENRG":
                        return "Электроэнергетика";
                    case "JKHA":
                        return "ЖКХ";
                    case "RLTN":
                        return "Железные дороги";
                    case "AVIA":
                        return "Аэропорты";
                    case "PORT":
                        return "Порты";
                    default:
                        // This is the fallback display name for any code not listed above.
                        return "Неизвестный сектор";
                }
            }
        }



        /// <summary>
        /// Получает идентификатор ресурса, соответствующий сектору. 
        /// </summary>
        [NonPersistent]
        public string SectorResourceId
        {
            get
            {
                // Only GASA, ENRG and JKHA have their own resource id, and it equals the code.
                // Every other sector shares "OTHR", including the ones SectorName knows (e.g.
                // "PORT"), unknown codes, and null.
                switch (Sector)
                {
                    case "GASA":
                        return "GASA";
                    case "ENRG":
                        return "ENRG";
                    case "JKHA":
                        return "JKHA";
                    default:
                        return "OTHR";
                }
            }
        }
    }
}
