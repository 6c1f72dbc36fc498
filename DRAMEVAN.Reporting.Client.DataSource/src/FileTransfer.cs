/*
 * Stores the progress of a chunked content transfer as a persistent XPO record: a state code, a
 * ticket, a content hash, a part size, and total and done part counts. MessageFile.Transfer looks
 * up the record whose Guid equals the file's Guid, and creates one in state NONE when none exists.
 * TransferStates holds the four-letter state codes, and the order of its All list is used as a
 * ranking when Message.AdjustTransferState summarises a message's files.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    public class FileTransfer : XPCustomObject
    {
        #region Constructors

        public FileTransfer(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion 
       
        #region XPCustomObject Members

        /// <summary>
        /// The key is assigned by the caller, not by XPO. MessageFile.Transfer sets it to the
        /// owning file's Guid, so each file has at most one transfer record.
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
        /// Size(4) matches the four-character codes in TransferStates. NullValue stores NONE as a
        /// database NULL and reads a NULL back as NONE.
        /// </summary>
        [DisplayName("Состояние передачи")]
        [Size(4)]
        [NullValue(TransferStates.None)]
        public string State
        {
            get { return GetPropertyValue<string>("State"); }
            set { SetPropertyValue<string>("State", value); }
        }

        [DisplayName("Тикет передачи")]
        [Size(36)]
        public string Ticket
        {
            get { return GetPropertyValue<string>("Ticket"); }
            set { SetPropertyValue<string>("Ticket", value); }
        }

        /// <summary>
        /// Delayed means the hash is fetched from the database only when this property is first
        /// read, not when the record loads.
        /// </summary>
        [DisplayName("Хэш содержимого для передачи")]
        [Delayed]
        public byte[] Hash
        {
            get { return GetDelayedPropertyValue<byte[]>("Hash"); }
            set { SetDelayedPropertyValue<byte[]>("Hash", value); }
        }

        [DisplayName("Размер одной части")]
        public int PartSize
        {
            get { return GetPropertyValue<int>("PartSize"); }
            set { SetPropertyValue<int>("PartSize", value); }
        }

        [DisplayName("Всего частей для передачи")]
        public int TotalPartsCount
        {
            get { return GetPropertyValue<int>("TotalPartsCount"); }
            set { SetPropertyValue<int>("TotalPartsCount", value); }
        }

        #endregion 

        /// <summary>
        /// Counts the parts already transferred, out of TotalPartsCount.
        /// </summary>
        [DisplayName("Передано частей")]
        public int DonePartsCount
        {
            get { return GetPropertyValue<int>("DonePartsCount"); }
            set { SetPropertyValue<int>("DonePartsCount", value); }
        }
    }

    public static class TransferStates
    {
        public const string None = "NONE";
        public const string InProgress = "INPR";
        public const string Done = "DONE";
        public const string Failed = "FAIL";
        public const string Corrupted = "CRPT";

        /// <summary>
        /// Message.AdjustTransferState uses the index in this list as a rank and keeps the highest
        /// one. Changing the order therefore changes which state a message reports: NONE (index 4)
        /// outranks CRPT (3), FAIL (2), INPR (1) and DONE (0).
        /// </summary>
        public static readonly List<string> All
            = new List<string> { Done, InProgress, Failed, Corrupted, None };
    } 
}
