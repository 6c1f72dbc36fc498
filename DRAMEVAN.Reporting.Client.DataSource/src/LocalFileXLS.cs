/*
 * Maps a file record attached to a Template to a DevExpress XPO persistent object, keyed by a
 * string Guid that the caller assigns, and groups the string codes used in its FileType and State
 * fields. Most properties are plain persistent fields read and written through XPO's property
 * storage. Signature and IsContentLoaded are delayed, so they are fetched only on first access.
 * FileLengthName turns the byte count into readable text, and Transfer lazily resolves or creates
 * a FileTransfer object in the same Session that shares this record's Guid. The static classes
 * list the four-letter file type codes with their display names and the version status codes.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Файл на локальном диске
    /// </summary>
    public class LocalFileXLS : XPCustomObject
    {
        /// <summary>
        /// Шаблон, в котором используется файл
        /// </summary>
        [Association("Template-LocalFiles")]
        public Template Template;

        /// <summary>
        /// Binds the object to the XPO session that loads, tracks and saves it; every XPO object
        /// must be created through a session.
        /// </summary>
        public LocalFileXLS(Session session) : base(session) { }

        /// <summary>
        /// XPO runs this for newly created objects, not for ones loaded from the database, so
        /// defaults for new records belong here.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #region Свойства

        /// <summary>
        /// Внутренний ИД файла (GUID)
        /// </summary>
        [Key(AutoGenerate = false)]
        [DisplayName("Внутренний ИД")]
        [Size(36)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        /// <summary>
        /// Время на сервере
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            // NullValue(0L) makes XPO store 0 as a database NULL and read NULL back as 0, so 0
            // means no server time.
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }


        /// <summary>
        /// Имя файла
        /// </summary>
        [DisplayName("Имя файла")]
        [Size(1024)]
        public string FileName
        {
            // Size(1024) widens the column past XPO's default string length, so long paths are not
            // rejected.
            get { return GetPropertyValue<string>("FileName"); }
            set { SetPropertyValue<string>("FileName", value); }
        }

        /// <summary>
        /// Тип файла
        /// </summary>
        [DisplayName("Тип файла")]
        public string FileType
        {
            // Expected to hold one of the LocalFileTypes codes, although the property itself
            // accepts any string.
            get { return GetPropertyValue<string>("FileType"); }
            set { SetPropertyValue<string>("FileType", value); }
        }



        /// <summary>
        /// Размер файла
        /// </summary>
        [DisplayName("Размер")]
        public long FileLength
        {
            get { return GetPropertyValue<long>("FileLength"); }
            set { SetPropertyValue<long>("FileLength", value); }
        }

        /// <summary>
        /// Дата добавления
        /// </summary>
        [DisplayName("Дата добавления")]
        public DateTime FileDate
        {
            get { return GetPropertyValue<DateTime>("FileDate"); }
            set { SetPropertyValue<DateTime>("FileDate", value); }
        }

        /// <summary>
        /// MIME-type документа
        /// </summary>
        [DisplayName("Тип MIME")]
        public string MimeType
        {
            get { return GetPropertyValue<string>("MimeType"); }
            set { SetPropertyValue<string>("MimeType", value); }
        }

        /// <summary>
        /// Комментарий к файлу
        /// </summary>
        [DisplayName("Комментарии")]
        public string Comment
        {
            get { return GetPropertyValue<string>("Comment"); }
            set { SetPropertyValue<string>("Comment", value); }
        }

        /// <summary>
        /// Электронная подпись
        /// </summary>
        [DisplayName("Подпись файла")]
        [DelayedAttribute()]
        public byte[] Signature
        {
            get
            {
                // Delayed properties must use the delayed getter and setter; the byte array is
                // then read by a separate query on first access, not with the rest of the row.
                return GetDelayedPropertyValue<byte[]>("Signature");
            }
            set
            {
                SetDelayedPropertyValue<byte[]>("Signature", value);
            }
        }


        /// <summary>
        /// Признак загрузки содержимого
        /// </summary>
        [DisplayName("Содержимое загружено")]
        [DelayedAttribute()]
        public bool IsContentLoaded
        {
            get
            {
                // Also delayed, so the first read of this flag costs its own round trip to the
                // database.
                return GetDelayedPropertyValue<bool>("IsContentLoaded");
            }
            set
            {
                SetDelayedPropertyValue<bool>("IsContentLoaded", value);
            }
        }

        /// <summary>
        /// Состояние версии
        /// </summary>
        [DisplayName("Состояние")]
        public string State
        {
            // Expected to hold a LocalFileVersionStatuses code, where the empty string is
            // Undefined and "DELD" marks a deleted file.
            get { return GetPropertyValue<string>("State"); }
            set { SetPropertyValue<string>("State", value); }
        }

        /// <summary>
        /// ФИО автора файла
        /// </summary>
        [DisplayName("Автор файла")]
        public string CreatorName
        {
            get { return GetPropertyValue<string>("CreatorName"); }
            set { SetPropertyValue<string>("CreatorName", value); }
        }

        /// <summary>
        /// ИД Автора файла
        /// </summary>
        [DisplayName("ИД Автора файла")]
        [Size(36)]
        public string CreatorGUID
        {
            // Size(36) matches the text length of a GUID, the same as the key.
            get { return GetPropertyValue<string>("CreatorGUID"); }
            set { SetPropertyValue<string>("CreatorGUID", value); }
        }
        
        #endregion

        /// <summary>
        /// Shares its display name with FileLength but is not persisted; it is recomputed from
        /// FileLength on every read.
        /// </summary>
        [DisplayName("Размер")]
        [NonPersistent()]
        public string FileLengthName
        {
            get
            {
                // Sizes under 100 KB, including 0 and negative values, stay in bytes: 50000 gives
                // "50 000 байт", with the group separator taken from the current culture.
                if (FileLength < 100*1024) return string.Format("{0:n0} байт", FileLength);
                // The decimal cast keeps the fraction, so 204800 gives 204800/1024 = 200 and then
                // "200.0 Кб"; a size of 100 KB to under 1 MB lands here.
                if (FileLength/1024 < 1024) return string.Format("{0:n1} Кб", ((decimal) FileLength/1024));
                // 5242880 fails the KB test, since 5242880/1024 = 5120, and gives 5242880/1048576
                // = 5, shown as "5.0 Мб".
                if (FileLength/(1024*1024) < 1024) return string.Format("{0:n1} Мб", ((decimal) FileLength/(1024*1024)));
                // 1024*1024*1024 = 1073741824 still fits in an int, and the division is done in
                // decimal, so sizes of 1 GB and more keep their fraction.
                return string.Format("{0:n1} Гб", ((decimal) FileLength/(1024*1024*1024)));
            }
        }


        /// <summary>
        /// Caches the companion FileTransfer between reads; OnLoaded resets it.
        /// </summary>
        private FileTransfer _transfer;

        [NonPersistent()]
        public FileTransfer Transfer
        {
            get
            {
                // The lookup runs only while nothing is cached, so later reads return the same
                // instance.
                if (_transfer == null)
                {
                    // The companion FileTransfer is found by using this file's Guid as its key in
                    // the same session.
                    _transfer = Session.GetObjectByKey<FileTransfer>(Guid);
                    if (_transfer == null)
                    {
                        // When no stored FileTransfer exists, a new one is created in this session
                        // with the same Guid and state "NONE". It becomes a new object of that
                        // session, so later reads see it and do not create another.
                        _transfer = new FileTransfer(Session);
                        _transfer.Guid = Guid;
                        _transfer.State = "NONE";
                    }
                }
                return _transfer;
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Dropping the cache after a load makes the next Transfer read look the object up
            // again by the Guid just loaded, not one left from an earlier state.
            _transfer = null;
        }
    }

    /// <summary>
    /// Типы файлов шаблона (расширения без маски "*.")
    /// </summary>
    public static class LocalFileTypes
    {
        /// <summary>
        /// Файл макросов для конвертера
        /// </summary>
        public const string ConverterMacros = "MACR";

        /// <summary>
        /// Файл описания для конвертера
        /// </summary>
        public const string ConverterDescription = "CONV";

        /// <summary>
        /// Основной файл шаблона Excel
        /// </summary>
        public const string MainExcel = "EXCL";

        /// <summary>
        /// Описание XML-схемы данных
        /// </summary>
        public const string ReportSchema = "XSDT";

        /// <summary>
        /// Описание шаблона
        /// </summary>
        public const string Description = "DSCR";

        /// <summary>
        /// Основание для сбора данных
        /// </summary>
        public const string Reason = "OSNV";

        /// <summary>
        /// Другой файл
        /// </summary>
        public const string Other = "OTHR";

        /// <summary>
        /// Возвращает имя типа файла из константы
        /// </summary>
        public static string GetFileTypeName(string fileType)
        {
            // Maps a code to its Russian display name; Other, any unknown code and null all fall
            // through to "Другой файл".
            switch (fileType)
            {
                case ConverterMacros: return "Файл макросов для конвертера";
                case ConverterDescription: return "Описание для конвертера";
                case MainExcel: return "Шаблон Microsoft Excel";
                case ReportSchema: return "XML-схема отчета";
                case Description: return "Описание шаблона";
                case Reason: return "Основание для сбора данных";
                default: return "Другой файл";
            }
        }

        /// <summary>
        /// Все возможные типы файлов
        /// </summary>
        public static readonly List<string> All = new List<string>(new[]
                                                                       {
                                                                           ConverterMacros,
                                                                           ConverterDescription,
                                                                           MainExcel,
                                                                           ReportSchema,
                                                                           Description,
                                                                           Reason,
                                                                           Other
                                                                       });


        /// <summary>
        /// Файлы, которые задействованы в конвертерах и не связаны с формированием отчетов
        /// </summary>
        public static readonly List<string> SystemFiles = new List<string>(new[]
                                                                       {
                                                                           ConverterMacros,
                                                                           ConverterDescription,
                                                                           ReportSchema
                                                                       });
    }

    /// <summary>
    /// Статусы версий файла шаблона
    /// </summary>
    public static class LocalFileVersionStatuses
    {
        /// <summary>
        /// Неопределенный статус версии файла
        /// </summary>
        public const string Undefined = "";

        /// <summary>
        /// Файл удален
        /// </summary>
        public const string Deleted = "DELD";

        /// <summary>
        /// Все возможные статусы версии файла шаблона
        /// </summary>
        public static readonly List<string> All = new List<string>(new[]
                                                                       {
                                                                           Undefined,
                                                                           Deleted
                                                                       });
    }
    /// <summary>
    /// Статусы версий файла шаблона
    /// </summary>
    public static class StorageFileVersionStatuses
    {
        /// <summary>
        /// Неопределенный статус версии файла
        /// </summary>
        public const string Undefined = "";

        /// <summary>
        /// Файл удален
        /// </summary>
        public const string Deleted = "DELD";

        /// <summary>
        /// Все возможные статусы версии файла шаблона
        /// </summary>
        public static readonly List<string> All = new List<string>(new[]
                                                                       {
                                                                           Undefined,
                                                                           Deleted
                                                                       });
    }
}
