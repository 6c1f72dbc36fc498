/*
 * Stores the server-side record of one file as a DevExpress XPO persistent object: its Guid key,
 * owning user and server, author, a four-letter state code and a link to the FileVersion that
 * holds the content. The non-persistent properties derive what the UI shows from that record. File
 * name and size come from the version, the state text comes from FileStates, and the author falls
 * back to a static default that SetEmptyCreatorNameString sets for all instances. Transfer yields
 * the version's transfer, or for a file without a version a FileTransfer found or created under
 * the file's own Guid and cached until the object is reloaded.
 */
using System;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Файл на хранении на сервере: его версия с содержимым и состояние отправки.
    /// </summary>
    public class StorageFile : XPCustomObject
    {
        /// <summary>
        /// Имя автора для файлов, у которых автор не указан (файлы самого пользователя).
        /// </summary>
        private static string _emptyCreatorName = string.Empty;

        public StorageFile(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// The value is static, so it changes DisplayCreatorName for every StorageFile read
        /// afterwards. Null is stored as an empty string, so DisplayCreatorName never returns null.
        /// </summary>
        public static void SetEmptyCreatorNameString(string name)
        {
            _emptyCreatorName = name ?? string.Empty;
        }

        #region Persistent

        /// <summary>
        /// The key is not generated, so a Guid must be assigned before the object is saved. The
        /// same string is the key of the FileTransfer that Transfer looks up when the file has no
        /// version.
        /// </summary>
        [Key(AutoGenerate = false), DisplayName("Внутренний ИД"), Size(36)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        /// <summary>
        /// NullValue(0L) makes XPO write 0 as a database null and read a null back as 0.
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }

        [DisplayName("Логин пользователя"), Size(128)]
        public string UserLogin
        {
            get { return GetPropertyValue<string>("UserLogin"); }
            set { SetPropertyValue<string>("UserLogin", value); }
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

        [DisplayName("Комментарии"), Size(SizeAttribute.Unlimited)]
        public string Comment
        {
            get { return GetPropertyValue<string>("Comment"); }
            set { SetPropertyValue<string>("Comment", value); }
        }

        [DisplayName("Автор файла"), Size(512)]
        public string CreatorName
        {
            get { return GetPropertyValue<string>("CreatorName"); }
            set { SetPropertyValue<string>("CreatorName", value); }
        }

        [DisplayName("ИД Автора файла"), Size(36)]
        public string CreatorGUID
        {
            get { return GetPropertyValue<string>("CreatorGUID"); }
            set { SetPropertyValue<string>("CreatorGUID", value); }
        }

        /// <summary>
        /// Состояние (коды FileStates): ADDD, SIGN, RECV, DELD и т.д.
        /// </summary>
        [DisplayName("Состояние"), Size(4)]
        public string State
        {
            get { return GetPropertyValue<string>("State"); }
            set { SetPropertyValue<string>("State", value); }
        }

        [DisplayName("Дата создания")]
        public DateTime CreationTime
        {
            get { return GetPropertyValue<DateTime>("CreationTime"); }
            set { SetPropertyValue<DateTime>("CreationTime", value); }
        }

        [DisplayName("Версия файла")]
        public FileVersion FileVersion
        {
            get { return GetPropertyValue<FileVersion>("FileVersion"); }
            set { SetPropertyValue<FileVersion>("FileVersion", value); }
        }

        #endregion

        #region Non-persistent

        [NonPersistent]
        public string FileName
        {
            get { return FileVersion == null ? string.Empty : FileVersion.FileName; }
        }

        [NonPersistent]
        public string DisplayFileLength
        {
            get { return FileVersion == null ? string.Empty : FileVersion.FileLengthName; }
        }

        [NonPersistent]
        public string DisplayFileState
        {
            get
            {
                // Deleted is checked before the lookup, so a deleted file always reads "Удален"
                // whatever FileStates would return.
                if (State == FileStates.Deleted) return "Удален";
                try
                {
                    // A null State is looked up as FileStates.Undefined. If the lookup throws for
                    // any reason, the raw code is shown instead, so this getter does not throw
                    // from here.
                    return FileStates.GetStateDescription(State ?? FileStates.Undefined);
                }
                catch (Exception)
                {
                    return State;
                }
            }
        }

        [NonPersistent]
        public string DisplayCreatorName
        {
            get { return string.IsNullOrEmpty(CreatorName) ? _emptyCreatorName : CreatorName; }
        }

        private FileTransfer _transfer;

        /// <summary>
        /// Передача файла на сервер: передача его версии (ее заполняет подписание файла, StorageFilePage);
        /// у файла без версии - запись с ключом Guid файла. Никогда не null.
        /// </summary>
        [NonPersistent]
        public FileTransfer Transfer
        {
            get
            {
                // With a version, its transfer is returned and the cached _transfer field is
                // neither read nor filled.
                if (FileVersion != null)
                    return FileVersion.Transfer;
                if (_transfer == null)
                {
                    // The lookup runs once per load. A record found in the session is reused.
                    // Otherwise a new one is made in the same session with this file's Guid and
                    // state None, and it is not saved here.
                    _transfer = Session.GetObjectByKey<FileTransfer>(Guid);
                    if (_transfer == null)
                    {
                        _transfer = new FileTransfer(Session);
                        _transfer.Guid = Guid;
                        _transfer.State = TransferStates.None;
                    }
                }
                return _transfer;
            }
        }

        #endregion

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Clearing the cache makes the next Transfer read look the record up again after the
            // object is loaded.
            _transfer = null;
        }
    }
}
