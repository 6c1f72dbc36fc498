using DRAMEVAN.Tools;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Предоставляет методы для работы с файлами нормативных документов. 
    /// </summary>
    public class NormDocumentFile : XPCustomObject
    {
        /// <summary>
        /// Получает объект, содержащий информацию о нормативном документе.
        /// </summary>
        [Association("NormDocument-NormDocumentFiles")]
        public NormDocument NormDocument;
        /// <summary>
        /// Cache for Transfer. It is filled on the first read and cleared in OnLoaded.
        /// </summary>
        private FileTransfer _transfer;

        public NormDocumentFile(Session session)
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
                // XPO does not generate this key, so Guid must be set before the object is saved.
                // 36 characters fit a GUID in its hyphenated text form.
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
                // With NullValue(0L), a zero timestamp is written as NULL, and a NULL column reads
                // back as 0.
                SetPropertyValue<long>("ServerTimeStamp", value);
            }
        }

        /// <summary>
        /// Получает или задает имя, под которым был сохранен файл.
        /// </summary>
        [DisplayName("Имя файла")]
        [Size(1024)]
        public string FileName
        {
            get
            {
                return GetPropertyValue<string>("FileName");
            }
            set
            {
                SetPropertyValue<string>("FileName", value);
            }
        }

        /// <summary>
        /// Получает или задает тип файла.
        /// </summary>
        [DisplayName("Тип")]
        [Size(128)]
        public string MimeType
        {
            get
            {
                return GetPropertyValue<string>("MimeType");
            }
            set
            {
                SetPropertyValue<string>("MimeType", value);
            }
        }

        /// <summary>
        /// Получает или задает размер файла в байтах.
        /// </summary>
        [DisplayName("Размер")]
        public long FileLength
        {
            get
            {
                return GetPropertyValue<long>("FileLength");
            }
            set
            {
                SetPropertyValue<long>("FileLength", value);
            }
        }

        /// <summary>
        /// Получает или задает пометки, ярлыки файла.
        /// </summary>
        [DisplayName("Комментарии")]
        [Size(1024)]
        public string Comments
        {
            get
            {
                return GetPropertyValue<string>("Comments");
            }
            set
            {
                SetPropertyValue<string>("Comments", value);
            }
        }

        /// <summary>
        /// Получает или задает дату файла.
        /// </summary>
        [DisplayName("Дата файла")]
        public DateTime FileDate
        {
            get
            {
                return GetPropertyValue<DateTime>("FileDate");
            }
            set
            {
                SetPropertyValue<DateTime>("FileDate", value);
            }
        }

        /// <summary>
        /// Получает или задает содержимое файла.
        /// </summary>
        [DisplayName("Содержимое")]
        [Delayed]
        public byte[] Content
        {
            get
            {
                // Content is a delayed property. It is loaded by a separate query on first access,
                // not together with the rest of the object.
                return GetDelayedPropertyValue<byte[]>("Content");
            }
            set
            {
                SetDelayedPropertyValue<byte[]>("Content", value);
            }
        }

        /// <summary>
        /// Получает размер файла в виде строки с единицами измерения.
        /// </summary>
        [DisplayName("Размер")]
        [NonPersistent]
        public string FileLengthName
        {
            get
            {
                // Below 100 KiB the exact byte count is shown, e.g. 102399 gives "102 399 байт".
                // Digit grouping follows the current culture.
                if (FileLength < 102400)
                {
                    return String.Format("{0:n0} байт", FileLength);
                }
                else if (FileLength / 1024M < 1024)
                {
                    // Decimal division keeps the fraction. For example, 102400 bytes gives "100,0
                    // Кб", and 1048575 bytes rounds to "1 024,0 Кб" because it is still under 1
                    // MiB.
                    return String.Format("{0:n1} Кб", FileLength / 1024M);
                }
                else if (FileLength / 1048576M < 1024)
                {
                    // For example, 5242880 bytes gives "5,0 Мб".
                    return String.Format("{0:n1} Мб", FileLength / 1048576M);
                }
                else
                {
                    // Gigabytes are the largest unit, so 2 TiB shows as "2 048,0 Гб".
                    return String.Format("{0:n1} Гб", FileLength / 1073741824M);
                }
            }
        }

        /// <summary>
        /// Получает сведения о передаче файла.
        /// </summary>
        [NonPersistent]
        public FileTransfer Transfer
        {
            get
            {
                if ( _transfer == null )
                    {
                    // The transfer record uses the file's Guid as its key.
                    _transfer = Session.GetObjectByKey<FileTransfer>(this.Guid);
                    if (_transfer == null)
                    {
                        // When no record exists, a new one is created in the same session with
                        // state "NONE". It is not saved here.
                        _transfer = new FileTransfer(Session);
                        _transfer.Guid = Guid;
                        _transfer.State = "NONE";
                    }
                }
                return _transfer;
            }
        }

        /// <summary>
        /// Сбрасывает сведения о передаче файла после загрузки объекта.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Dropping the cache makes the next Transfer read look up the record again after the
            // object is loaded or reloaded from the data store.
            _transfer = null;
        }

    }
}
