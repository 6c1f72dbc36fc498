using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Документ к сообщению
    /// </summary>
    public class MessageFile : XPCustomObject
    {
        // Fields...
        [Association("Message-MessageFile")]
        public Message Message;
        /// <summary>
        /// Cached transfer record; reset in OnLoaded so a reload does not keep the old one.
        /// </summary>
        private FileTransfer _transfer;

        /// <summary>
        /// XPO needs this session constructor to materialise loaded rows.
        /// </summary>
        public MessageFile(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Внутренний глобально уникальный ИД
        /// </summary>
        [Key(AutoGenerate = false)]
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
                SetPropertyValue<string>("Guid", value);
            }
        }

        /// <summary>
        /// Server version timestamp in ticks
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }

        /// <summary>
        /// Имя файла
        /// </summary>
        [Size(1024)]
        [DisplayName("Имя файла")]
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
        /// Тип файла(-"BODY"(тело сообщения), 
        ///     -"ATCH"(прикрепленный файл), 
        ///     -"OTHR"(другие бинарные файлы))
        /// </summary>
        [DisplayName("Тип файла")]
        public string FileType
        {
            get
            {
                return GetPropertyValue<string>("FileType");
            }
            set
            {
                SetPropertyValue<string>("FileType", value);
            }
        }

        /// <summary>
        /// Размер файла в байтах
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
        /// Подпись файла, методом отсоединенной подписи
        /// </summary>
        [DisplayName("Подпись файла")]
        [Delayed]
        public byte[] Signature
        {
            // Delayed loading keeps signature and content out of the main query; they are fetched
            // only when first read.
            get { return GetDelayedPropertyValue<byte[]>("Signature"); }
            set { SetDelayedPropertyValue<byte[]>("Signature", value); }
        }

        /// <summary>
        /// Содержимое файла
        /// </summary>
        [DisplayName("Содержимое")]
        [Delayed]
        public byte[] Content
        {
            get { return GetDelayedPropertyValue<byte[]>("Content"); }
            set { SetDelayedPropertyValue<byte[]>("Content", value); }
        }

        /// <summary>
        /// Состояние файла
        /// </summary>
        [DisplayName("Состояние")]
        public string State
        {
            get { return GetPropertyValue<string>("State"); }
            set { SetPropertyValue<string>("State", value); }
        }

        /// <summary>
        /// Размер файла в понятном пользователю формате (Кб, Мб, байт).
        /// </summary>
        [NonPersistent]
        [DisplayName("Размер")]
        public string FileLengthName
        {
            get
            {
                // Up to 100 KB sizes are shown in bytes; 102399 gives "102 399 байт" with group
                // separators from the current culture.
                if (FileLength < 102400)
                    return string.Format("{0:n0} байт", FileLength);

                // 102400 bytes gives "100.0 Кб"; the decimal cast keeps the fraction that long
                // division would drop.
                if ((decimal)FileLength / 1024 < 1024)
                    return string.Format("{0:n1} Кб", (decimal)FileLength / 1024);

                // 1048576 is 1024², so 5242880 bytes shows as "5.0 Мб".
                if ((decimal)FileLength / 1048576 < 1024)
                    return string.Format("{0:n1} Мб", (decimal)FileLength / 1048576);

                // 1073741824 is 1024³; sizes of 1024 MB and above show in gigabytes.
                return string.Format("{0:n1} Гб", (decimal)FileLength / 1073741824);
            }
        }

        /// <summary>
        /// <para>
        /// Состояние обмена, которое влияет на отображение файла в пользовательском интерфейсе.
        /// </para>
        /// <para>
        /// Запись в БД по этому состоянию не производятся, это состояние вычисляется в зависимости от состояний записей в таблице 
        /// <see cref="FileTransfer" />
        /// </para>
        /// </summary>
        [NonPersistent]
        public FileTransfer Transfer
        {
            get
            {   
                if (_transfer == null)
                {
                    // Transfer state is keyed by the file's own guid, so each file has at most one
                    // transfer record.
                    _transfer = Session.GetObjectByKey<FileTransfer>(this.Guid);
                    if(_transfer == null)
                    {
                        // When no record exists, a "NONE" transfer is built in this session; it
                        // becomes a row only if that session is later committed.
                        _transfer = new FileTransfer(Session);
                        _transfer.Guid = this.Guid;
                        _transfer.State = "NONE";
                    }
                }
                return _transfer;
            }
        }

        /// <summary>
        /// Файл является содержанием сообщения
        /// </summary>
        [DisplayName("Тело сообщения")]
        [NonPersistent]
        public bool IsBody
        {
            get { return FileType == MessageFileTypes.Body; }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Drops the cached transfer so the next read looks it up again against the reloaded
            // data.
            _transfer = null;
        }
    }
}
