/*
 * Defines a three-level XPO persistent model in which a template blank owns its files and each
 * file owns its versions; aggregated associations delete children along with their parent. Stored
 * values go through XPO's property storage. Non-persistent properties build display text, pick the
 * main file and its newest version, and format file sizes. Finding the newest main-file version
 * runs from TemplateBlank through Files to the first file whose type is "EXCL", then over that
 * file's versions by Version and then FileDate. Each version also finds or creates a FileTransfer
 * record that shares its key and caches it until the object is reloaded.
 */
using System;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Метаданные для бланка шаблона
    /// </summary>
    public class TemplateBlank : XPCustomObject
    {
        #region Constructors

        /// <summary>
        /// XPO calls this constructor both for new objects and for objects loaded from the
        /// database, so the object always belongs to the given session.
        /// </summary>
        public TemplateBlank(Session session) : base(session) { }

        
        /// Инициализация объекта
        public override void AfterConstruction() { base.AfterConstruction(); }

        #endregion Constructors

        #region Properties

        /// Код объекта внутренний
        [Key(AutoGenerate = false)]
        [DisplayName("Внутренний ИД")]
        [Size(36)]
        public string Guid {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }


        /// Код объекта на сервере
        [DisplayName("ИД сервера")]
        [Size(36)]
        public string ServerGuid {
            get { return GetPropertyValue<string>("ServerGuid"); }
            set { SetPropertyValue<string>("ServerGuid", value); }
        }


        /// Название сервера
        [DisplayName("Название сервера")]
        [Size(512)]
        public string ServerName {
            get { return GetPropertyValue<string>("ServerName"); }
            set { SetPropertyValue<string>("ServerName", value); }
        }


        /// Часовая метка сервера
        [NullValue(0L)]
        public long ServerTimeStamp {
            // With NullValue(0L), a timestamp of 0 is written as database NULL and NULL is read
            // back as 0, so 0 stands for "no server timestamp".
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }


        /// Файлы бланка шаблона
        [Association("TemplateBlank-TemplateBlankFiles", typeof(TemplateBlankFile))]
        [Aggregated]
        public XPCollection<TemplateBlankFile> Files {
            // The association name must match the one on TemplateBlankFile.TemplateBlank for XPO
            // to pair the two ends. Because the collection is aggregated, deleting a blank also
            // deletes its files.
            get { return GetCollection<TemplateBlankFile>("Files"); }
        }


        /// Буквенный код (в пределах системы)
        [DisplayName("Код")]
        [Size(64)]
        public string Code {
            get { return GetPropertyValue<string>("Code"); }
            set { SetPropertyValue<string>("Code", value); }
        }


        /// Название
        [DisplayName("Название")]
        [Size(255)]
        public string Name {
            get { return GetPropertyValue<string>("Name"); }
            set { SetPropertyValue<string>("Name", value); }
        }


        /// Полное название
        [DisplayName("Полное название")]
        [Size(512)]
        public string FullName {
            get { return GetPropertyValue<string>("FullName"); }
            set { SetPropertyValue<string>("FullName", value); }
        }


        /// Идентификатор шаблона
        [DisplayName("ID Шаблона")]
        [Size(12)]
        public int TemplateId {
            get { return GetPropertyValue<int>("TemplateId"); }
            set { SetPropertyValue<int>("TemplateId", value); }
        }


        /// Сектор экономики
        [DisplayName("Сектор")]
        [Size(4)]
        public string Sector {
            get { return GetPropertyValue<string>("Sector"); }
            set { SetPropertyValue<string>("Sector", value); }
        }


        /// Год
        [DisplayName("Год")]
        [Size(4)]
        public int Year {
            get { return GetPropertyValue<int>("Year"); }
            set { SetPropertyValue<int>("Year", value); }
        }


        /// Тип информации в шаблоне
        [DisplayName("Тип информации в шаблоне")]
        [Size(4)]
        public string InfoType {
            get { return GetPropertyValue<string>("InfoType"); }
            set { SetPropertyValue<string>("InfoType", value); }
        }


        /// Начальная дата принятия отчетности
        [DisplayName("Начальная дата принятия отчетности")]
        public System.DateTime PeriodBegin {
            get { return GetPropertyValue<System.DateTime>("PeriodBegin"); }
            set { SetPropertyValue<System.DateTime>("PeriodBegin", value); }
        }


        /// Конечная дата принятия отчетности
        [DisplayName("Конечная дата принятия отчетности")]
        public System.DateTime PeriodEnd {
            get { return GetPropertyValue<System.DateTime>("PeriodEnd"); }
            set { SetPropertyValue<System.DateTime>("PeriodEnd", value); }
        }


        /// Версия шаблона
        [DisplayName("Версия шаблона")]
        [Size(2)]
        public int Version {
            get { return GetPropertyValue<int>("Version"); }
            set { SetPropertyValue<int>("Version", value); }
        }


        /// 
        /// Основной файл шаблона
        /// 
        [DisplayName("Основной файл")]
        [NonPersistent]
        public TemplateBlankFile MainFile {
            // Returns the first file, in collection order, whose IsMainFile holds, or null when
            // there is none. If several files have type "EXCL", only the first one found is
            // returned.
            get {
                foreach (TemplateBlankFile f in Files)
                    if (f.IsMainFile)
                        return f;
                return null;
            }
        }


        /// 
        /// Наименование сектора
        /// 
        [NonPersistent]
        public string SectorName {
            get {
                // A null or unlisted Sector falls through to the default text. Matching is exact
                // and case-sensitive, so "nets" gives "Неизвестный сектор".
                switch (Sector) {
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
                        return "Неизвестный сектор";
                }
            }
        }


        /// 
        /// Тип информации
        /// 
        [NonPersistent]
        public string InfoTypeName {
            get {
                // Uses the same exact, case-sensitive matching as SectorName. A null or unlisted
                // InfoType gives "Неизвестный тип".
                switch (InfoType) {
                    case "STAT":
                        return "Статистический";
                    case "CALC":
                        return "Расчетный";
                    case "OBSN":
                        return "Обосновывающие материалы";
                    default:
                        return "Неизвестный тип";
                }
            }
        }

        /// 
        /// Отображаемое имя
        /// 
        [NonPersistent]
        public string DisplayName { get { return String.Format("{0} : {1}", Code, Name); } }

        /// 
        /// Отображаемое название сервера
        /// 
        [NonPersistent]
        public string DisplayServerName { get { return "  " + ServerName; } }


        /// 
        /// Отображаемое состояние
        /// 
        [NonPersistent]
        public string DisplayState { get { return string.Empty; } }


        /// 
        /// Отображаемое описание
        /// 
        [NonPersistent]
        public string DisplayDescription { get { return "  " + FullName; } }


        /// 
        /// Обобщенное отображаемое описание сектора и года
        /// "Сектор, Год"
        /// 
        [NonPersistent]
        public string DisplayRegulationType {
            get {
                // For Sector "GASA" this gives "Газ, " followed by the year digits and a trailing
                // space. An unknown sector still produces "Неизвестный сектор, " plus the year.
                return SectorName + ", " + DisplayYear + " ";
            }
        }


        /// 
        /// Отображаемый год
        /// 
        [NonPersistent]
        public string DisplayYear {
            get {
                // The "d" format writes the integer as plain decimal digits with no group
                // separator. An unset Year shows as "0", and a negative value keeps its minus
                // sign.
                return Year.ToString("d");
            }
        }


        /// 
        /// Последняя версия основного файла шаблона
        /// 
        [DisplayName("Последняя версия основного файла")]
        [NonPersistent]
        public TemplateBlankFileVersion RecentMainFileVersion {
            get {
                foreach (TemplateBlankFile f in Files)
                    if (f.IsMainFile) {
                        // Gives the same result as MainFile.RecentFileVersion, because both stop
                        // at the first main file in collection order. It is null when there is no
                        // main file or the main file has no versions.
                        return f.RecentFileVersion;
                    }
                return null;
            }
        }

        #endregion Properties
    }



    /// <summary>
    /// файл бланка шаблона
    /// </summary>
    public class TemplateBlankFile : XPCustomObject
    {
        #region Constructors

        /// <summary>
        /// XPO uses this constructor for both creating and loading files in the session.
        /// </summary>
        public TemplateBlankFile(Session session) : base(session) { }


        /// Инициализация объекта
        public override void AfterConstruction() { base.AfterConstruction(); }

        #endregion Constructors

        #region Properties

        /// Код объекта внутренний
        [Key(AutoGenerate = false)]
        [DisplayName("Внутренний ИД")]
        [Size(36)]
        public string Guid {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }


        /// Часовая метка сервера
        [NullValue(0L)]
        public long ServerTimeStamp {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }


        /// TemplateBlank
        [Association("TemplateBlank-TemplateBlankFiles")]
        public TemplateBlank TemplateBlank;


        /// Тип файла
        [DisplayName("Тип файла")]
        public string FileType {
            // FileType is the raw code that IsMainFile tests and that FileTypeName turns into a
            // name.
            get { return GetPropertyValue<string>("FileType"); }
            set { SetPropertyValue<string>("FileType", value); }
        }


        /// Примечания
        [DisplayName("Комментарии")]
        [Size(2048)]
        public string Comments {
            get { return GetPropertyValue<string>("Comments"); }
            set { SetPropertyValue<string>("Comments", value); }
        }


        /// 
        /// Версии файла
        /// 
        [Association("TemplateBlankFile-TemplateBlankFileVersions", typeof(TemplateBlankFileVersion))]
        [Aggregated]
        public XPCollection<TemplateBlankFileVersion> TemplateBlankFileVersions {
            // The versions collection is aggregated, so deleting a file deletes its versions.
            // Deleting a blank therefore removes the whole tree.
            get { return GetCollection<TemplateBlankFileVersion>("TemplateBlankFileVersions"); }
        }


        /// 
        /// Признак основного файла
        /// 
        [DisplayName("Основной файл шаблона")]
        [NonPersistent]
        public bool IsMainFile {
            // The comparison is an exact, case-sensitive string equality, so a null or differently
            // cased FileType never counts as main.
            get { return FileType == "EXCL"; }
        }

        [DisplayName("Последняя версия")]
        [NonPersistent]
        public TemplateBlankFileVersion RecentFileVersion {
            get {
                // Returns null for a file with no versions; otherwise the version with the highest
                // Version number (ties broken by the later FileDate), taken to be the newest version.
                if (TemplateBlankFileVersions.Count <= 0)
                    return null;
                // The collection's order is whatever XPO loads, so the newest is found by comparing
                // Version and FileDate rather than by position.
                TemplateBlankFileVersion recent = TemplateBlankFileVersions[0];
                // Comparing the first element with itself changes nothing. For versions (2,
                // earlier date), (3, earlier date) and (3, later date), recent moves to the first
                // 3 and then to the later-dated 3. When Version and FileDate are both equal, the
                // element met first stays.
                foreach (TemplateBlankFileVersion v in TemplateBlankFileVersions)
                    if (v.Version > recent.Version || (v.Version == recent.Version && v.FileDate > recent.FileDate))
                        recent = v;
                return recent;
            }
        }


        /// 
        /// Наименование типа файла
        /// 
        [DisplayName("Тип файла")]
        [NonPersistent]
        public string FileTypeName {
            // The raw FileType code is passed unchanged, including null, and the result is
            // whatever FileTypes.GetFileTypeName returns for it.
            get { return FileTypes.GetFileTypeName(FileType); }
        }

        #endregion Properties
    }



    /// <summary>
    /// Версии файлов - файлы бланков шаблонов на сервере
    /// </summary>
    public class TemplateBlankFileVersion : XPCustomObject
    {
        #region Constructors

        public TemplateBlankFileVersion(Session session) : base(session) { }


        /// Инициализация объекта
        public override void AfterConstruction() { base.AfterConstruction(); }

        #endregion Constructors

        #region Properties

        /// Код объекта внутренний
        [Key(AutoGenerate = false)]
        [DisplayName("Внутренний ИД")]
        [Size(36)]
        public string Guid {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }


        /// Часовая метка сервера
        [NullValue(0L)]
        public long ServerTimeStamp {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }


        /// TemplateBlankFile
        [Association("TemplateBlankFile-TemplateBlankFileVersions")]
        public TemplateBlankFile TemplateBlankFile;

        
        /// Имя файла
        [DisplayName("Имя файла")]
        [Size(255)]
        public string FileName {
            get { return GetPropertyValue<string>("FileName"); }
            set { SetPropertyValue<string>("FileName", value); }
        }


        /// Тип
        [DisplayName("Тип")]
        [Size(128)]
        public string MimeType {
            get { return GetPropertyValue<string>("MimeType"); }
            set { SetPropertyValue<string>("MimeType", value); }
        }


        /// Размер файла на сервере
        [DisplayName("Размер")]
        public long FileLength {
            get { return GetPropertyValue<long>("FileLength"); }
            set { SetPropertyValue<long>("FileLength", value); }
        }


        /// Версия файла
        [DisplayName("Версия")]
        public int Version {
            // RecentFileVersion treats a higher Version as newer before it looks at FileDate.
            get { return GetPropertyValue<int>("Version"); }
            set { SetPropertyValue<int>("Version", value); }
        }


        /// Дата файла
        [DisplayName("Дата файла")]
        public DateTime FileDate {
            // FileDate only decides between versions that share the same Version number.
            get { return GetPropertyValue<DateTime>("FileDate"); }
            set { SetPropertyValue<DateTime>("FileDate", value); }
        }


        /// Данные файла на сервере
        [DisplayName("Содержимое")]
        [Delayed]
        public byte[] Content {
            // Because the property is Delayed, XPO reads the bytes from the database on first
            // access rather than with the rest of the row, so loading version lists does not pull
            // file contents.
            get { return GetDelayedPropertyValue<byte[]>("Content"); }
            set { SetDelayedPropertyValue<byte[]>("Content", value); }
        }


        /// 
        /// Информация о последнем состоянии передачи
        /// 
        [NonPersistent]
        public FileTransfer Transfer {
            get {
                // The lookup runs once per cached value: the FileTransfer whose key equals this
                // version's Guid is fetched from the same session. If none exists, a new one is
                // created instead.
                if (_transfer == null) {
                    _transfer = Session.GetObjectByKey<FileTransfer>(Guid);
                    if (_transfer == null) {
                        _transfer = new FileTransfer(Session);
                        _transfer.Guid = Guid;
                        // The new record starts in state "NONE" and is created in this version's
                        // session. Nothing here saves it.
                        _transfer.State = "NONE";
                    }
                }
                return _transfer;
            }
        }
        /// <summary>
        /// Состояние передачи
        /// </summary>
        private FileTransfer _transfer;

        /// 
        /// Наименование размера файла
        /// 
        [DisplayName("Размер")]
        [NonPersistent]
        public string FileLengthName {
            get {
                // Thresholds are 100 KiB, 1 MiB and 1 GiB, and decimal division keeps one
                // fractional digit. Examples: 102399 shows in bytes; 102400 gives 100.0 Кб;
                // 1048576 gives 1.0 Мб; 1073741824 gives 1.0 Гб. Negative lengths take the byte
                // branch.
                if (FileLength < 102400)
                    return String.Format("{0:n0} байт", FileLength);
                if (FileLength / 1024m < 1024)
                    return String.Format("{0:n1} Кб", FileLength / 1024m);
                if (FileLength / 1048576m < 1024)
                    return String.Format("{0:n1} Мб", FileLength / 1048576m);
                return String.Format("{0:n1} Гб", FileLength / 1073741824m);
            }
        }

        #endregion Properties

        #region Methods

        protected override void OnLoaded() {
            base.OnLoaded();
            // Clearing the cache after a load or reload makes the next Transfer access look the
            // record up again, instead of keeping a FileTransfer that belongs to the object's
            // previous state.
            _transfer = null;
        }
        #endregion Methods
    }
}
