/*
 * Defines the message file type codes with their Russian names, plus the persistent XPO
 * MessageFile, a child of Message keyed by a caller-assigned Guid. The file's signature and
 * content are delayed blobs, loaded only when first read. FileLengthName formats the size in
 * bytes, Кб, Мб or Гб. Transfer lazily finds or creates the FileTransfer that shares the file's
 * Guid, and OnLoaded clears that cached link.
 */
using System;
using DevExpress.Xpo;
using System.Collections.Generic;
using DevExpress.Xpo.DB;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    public static class MessageFileTypes
    {
        public const string Body = "BODY";
        public const string Attach = "ATCH";
        public const string Other = "OTHR";

        /// <summary>
        /// Returns the Russian name for a file type code, for the three codes in All.
        /// </summary>
        public static string GetFileTypeName(string fileType)
        {
            switch (fileType)
            {
                case Body: return "Тело сообщения";
                case Attach: return "Прикрепленный файл";
                case Other: return "Файл доп. информации";
                // Any unknown code throws here.
                default: throw new Exception("Тип файла сообщения неизвестен");
            }
        }

        public static readonly List<string> All
            = new List<string> { Body, Attach, Other };
    }

    public class MessageFile : XPCustomObject
    {
        /// <summary>
        /// The back-reference end of Message.Files. Its association name must match the one used
        /// there.
        /// </summary>
        [Association(@"Message-MessageFile")]
        public Message Message;

        #region Constructors

        public MessageFile(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #endregion
         
        #region XPCustomObject Members

        /// <summary>
        /// Also serves as the key of the matching FileTransfer record, which Transfer looks up by
        /// this value.
        /// </summary>
        [Key(AutoGenerate = false)]
        [DisplayName("Внутренний ИД")]
        [Size(36)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }

        [DisplayName("Имя файла")]
        [Size(1024)]
        public string FileName
        {
            get { return GetPropertyValue<string>("FileName"); }
            set { SetPropertyValue<string>("FileName", value); }
        }

        [DisplayName("Тип файла")]
        public string FileType
        {
            get { return GetPropertyValue<string>("FileType"); }
            set { SetPropertyValue<string>("FileType", value); }
        }

        [DisplayName("Размер")]
        public long FileLength
        {
            get { return GetPropertyValue<long>("FileLength"); }
            set { SetPropertyValue<long>("FileLength", value); }
        }
         
        /// <summary>
        /// Delayed means the signature and content bytes are each fetched by a separate query the
        /// first time they are read.
        /// </summary>
        [DisplayName("Подпись файла")]
        [Delayed]
        public byte[] Signature
        {
            get { return GetDelayedPropertyValue<byte[]>("Signature"); }
            set { SetDelayedPropertyValue<byte[]>("Signature", value); }
        }

        [DisplayName("Содержимое")]
        [Delayed]
        public byte[] Content
        {
            get { return GetDelayedPropertyValue<byte[]>("Content"); }
            set { SetDelayedPropertyValue<byte[]>("Content", value); }
        }

        [DisplayName("Состояние")]
        public string State
        {
            get { return GetPropertyValue<string>("State"); }
            set { SetPropertyValue<string>("State", value); }
        }

        #endregion

        #region display stuff

        [DisplayName("Размер")]
        [NonPersistent]
        public string FileLengthName
        {
            get
            {
                // Sizes below 102400 bytes are shown in bytes with group separators, for example
                // 50000 as "50,000 байт" (separators depend on culture). Larger sizes are divided
                // as decimals so fractions survive. 204800 bytes gives "200.0 Кб", 5242880 gives
                // "5.0 Мб", and 1 GiB or more is shown in Гб. A negative length falls into the
                // bytes branch.
                if (FileLength < 102400)
                    return string.Format("{0:n0} байт", FileLength);
                else if (FileLength / 1024.0m < 1024.0m)
                    return string.Format("{0:n1} Кб", FileLength / 1024.0m);
                else if (FileLength / 1048576.0m < 1024.0m)
                    return string.Format("{0:n1} Мб", FileLength / 1048576.0m);
                else
                    return string.Format("{0:n1} Гб", FileLength / 1073741824.0m);
            }
        }

        #endregion

        #region Helpers

        FileTransfer m_transfer;

        [NonPersistent]
        public FileTransfer Transfer
        {
            get
            {
                // Looks up the FileTransfer whose key equals this file's Guid. If none exists, it
                // creates one in the same session with that Guid and state NONE. The result is
                // cached in m_transfer.
                if (m_transfer == null)
                {
                    m_transfer = this.Session.GetObjectByKey<FileTransfer>(this.Guid);
                    if (m_transfer == null)
                    {
                        m_transfer = new FileTransfer(this.Session);
                        m_transfer.Guid = this.Guid;
                        m_transfer.State = TransferStates.None;
                    }
                }

                return m_transfer;
            }
        }

        /// <summary>
        /// Clearing the cached transfer after each load makes the next Transfer read query the
        /// session again, instead of reusing a reference from before the reload.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            m_transfer = null;
        }

        #endregion

        #region доп поля
        [DisplayName("Тело сообщения"), NonPersistent]
        public bool IsBody
        {
            // True only when FileType equals the BODY code. This is the same test Message.Body
            // uses to find the body file.
            get { return this.FileType == MessageFileTypes.Body; }
        }
                        
        #endregion
    }
}
