/*
 * Defines an XPO persistent record for one version of a file, with optional links to a
 * ResponseFile and a TemplateFile. It holds file metadata and, through delayed loading, its binary
 * payloads: signature, hash, compressed claim check and claim-check signature. Display properties
 * read the last entry of a state history kept sorted by date. A FileTransfer record that shares
 * this version's Guid is looked up lazily and cached in _transfer; the cache is cleared on load
 * and reset by PurgeFile. Two static classes hold the four-letter file type codes and the version
 * status codes.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;

using DRAMEVAN.Tools.Common;
using System.Linq;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    public class FileVersion : XPCustomObject
    {
        public FileVersion(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

#region Columns
	    /// <summary>
	    /// The key is not generated, so the caller must assign Guid before the object is saved; 36
	    /// characters fits the usual hyphenated GUID text. The same value is the key used to find
	    /// the matching FileTransfer.
	    /// </summary>
	    [Key(AutoGenerate = false), DisplayNameAttribute("Внутренний ИД"), Size(36)]
	    public string Guid
	    {
		    get { return GetPropertyValue<string>("Guid"); }
		    set { SetPropertyValue("Guid", value); }
	    }

        /// <summary>
        /// XPO writes 0 to the database as NULL and reads NULL back as 0.
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue("ServerTimeStamp", value); }
        }

	    [Association("ResponseFile-FileVersions")]
	    public ResponseFile ResponseFile;

        [Association("TemplateFile-FileVersions")]
        public TemplateFile TemplateFile;

	    [DisplayNameAttribute("Имя файла"), Size(2048)]
	    public string FileName
	    {
		    get { return GetPropertyValue<string>("FileName"); }
		    set { SetPropertyValue("FileName", value); }
	    }

	    [DisplayNameAttribute("Тип"), Size(256)]
	    public string MimeType
	    {
		    get { return GetPropertyValue<string>("MimeType"); }
		    set { SetPropertyValue("MimeType", value); }
	    }

	    [DisplayNameAttribute("Размер")]
	    public long FileLength
	    {
		    get { return GetPropertyValue<long>("FileLength"); }
		    set { SetPropertyValue("FileLength", value); }
	    }

	    [DisplayNameAttribute("Версия")]
	    public int Version
	    {
		    get { return GetPropertyValue<int>("Version"); }
		    set { SetPropertyValue("Version", value); }
	    }

	    [DisplayNameAttribute("Дата файла")]
	    public DateTime FileDate
	    {
		    get { return GetPropertyValue<DateTime>("FileDate"); }
		    set { SetPropertyValue("FileDate", value); }
	    }

	    /// <summary>
	    /// Delayed properties are fetched only on first access, not with the rest of the row. Their
	    /// accessors must use the delayed get/set calls to match the attribute.
	    /// </summary>
	    [DisplayNameAttribute("Содержимое загружено"), Delayed()]
	    public bool IsContentLoaded
	    {
		    get { return GetDelayedPropertyValue<bool>("IsContentLoaded"); }
		    set { SetDelayedPropertyValue("IsContentLoaded", value); }
	    }

	    [DisplayNameAttribute("Подпись файла"), Delayed()]
	    public byte[] Signature
	    {
		    get { return GetDelayedPropertyValue<byte[]>("Signature"); }
		    set { SetDelayedPropertyValue("Signature", value); }
	    }

	    [DisplayNameAttribute("MD5-хэш файла")]
	    [Delayed()]
	    public byte[] Hash
	    {
		    get { return GetDelayedPropertyValue<byte[]>("Hash"); }
		    set { SetDelayedPropertyValue("Hash", value); }
	    }

	    [DisplayNameAttribute("Квитанция о приеме. Для получения XML данных необходимо применить Utils.DecompressData.")]
	    [Delayed()]
	    public byte[] ClaimCheckCompressedXML
	    {
		    get { return GetDelayedPropertyValue<byte[]>("ClaimCheckCompressedXML"); }
		    set { SetDelayedPropertyValue("ClaimCheckCompressedXML", value); }
	    }

	    [DisplayNameAttribute("ЭП квитанции о приеме")]
	    [Delayed()]
	    public byte[] ClaimCheckSignature
	    {
		    get { return GetDelayedPropertyValue<byte[]>("ClaimCheckSignature"); }
		    set { SetDelayedPropertyValue("ClaimCheckSignature", value); }
	    }

	    [DisplayNameAttribute("Статус")]
	    public string Status
	    {
		    get { return GetPropertyValue<string>("Status"); }
		    set { SetPropertyValue("Status", value); }
	    }

	    /// <summary>
	    /// Aggregated makes XPO delete the history entries together with this version.
	    /// </summary>
	    [Association("FileVersion-StateHistory", typeof(FileStateHistory)), Aggregated]
	    [Delayed()]
	    public XPCollection<FileStateHistory> StateHistory
	    {
		    get
		    {
			    XPCollection<FileStateHistory> ret = GetCollection<FileStateHistory>("StateHistory");
			    // The sort is reapplied on every read so that the last element is always the entry
			    // with the latest StateDate. RecentState, RecentStateDate and RecentStateComment
			    // all rely on this order.
			    SortingCollection sorting = new SortingCollection();
			    sorting.Add(new SortProperty("StateDate", DevExpress.Xpo.DB.SortingDirection.Ascending)); 
			    ret.Sorting = sorting;
			    return ret;
		    }
	    }

#endregion

        public bool IsDRAMEVAN
        {
            // This is an exact, case-sensitive match on the whole MIME type string.
            get { return this.MimeType == "application/x-dramevan"; }
        }

#region Non-persistent properties
	    [DisplayNameAttribute("Состояние")]
        [NonPersistent]
	    public string RecentState
	    {
		    get 
		    {
			    XPCollection<FileStateHistory> history = this.StateHistory;
			    // When there is no history this returns an empty string rather than null.
			    return (history.Count <= 0) ? "" : history[history.Count - 1].State;
		    }
	    }

	    [DisplayNameAttribute("Дата")]
        [NonPersistent]
        public DateTime RecentStateDate
	    {
            get
            {
                XPCollection<FileStateHistory> history = this.StateHistory;
                // With no history there is no stored date, so the value comes from
                // ServerTime.GetServerTime.
                return (history.Count <= 0) ? ServerTime.GetServerTime(this) : history[history.Count - 1].StateDate;
            }
	    }

	    [DisplayNameAttribute("Комментарий")]
        [NonPersistent]
	    public string RecentStateComment
	    {
		    get 
		    {
			    XPCollection<FileStateHistory> history = this.StateHistory;
			    return (history.Count <= 0) ? string.Empty : history[history.Count - 1].Comments;
		    }
	    }

	    [DisplayNameAttribute("Состояние последнего файла, полученного на сервере")]
	    [NonPersistent]
	    public FileStateHistory RecentReceivedFileState
	    {
		    get
		    {
                FileStateHistory recentState = null;
                
			    // This scans every entry instead of taking the last one, and keeps the "RECV"
			    // entry with the greatest StateDate. On equal dates the first one found wins, and
			    // the result is null if no "RECV" entry exists.
			    foreach (FileStateHistory state in this.StateHistory)
			    {
				    if (state.State == "RECV")
				    {
                        if (recentState == null || state.StateDate > recentState.StateDate)
                        {
                            recentState = state;
                        }
				    }
			    }

                return recentState;
		    }
	    }

	    [NonPersistent]
	    public FileTransfer Transfer
	    {
		    get
		    {
			    if (_transfer == null)
			    {
				    // The cache is empty after construction or OnLoaded, so the transfer is looked
				    // up by this version's Guid. If none is found, a new FileTransfer is created
				    // in the same Session with State "NONE" and is then cached.
				    _transfer = this.Session.GetObjectByKey<FileTransfer>(this.Guid);
				    if (_transfer == null)
				    {
					    _transfer = new FileTransfer(this.Session);
					    _transfer.Guid = this.Guid;
					    _transfer.State = "NONE";
				    }
			    }
			    return _transfer;

		    }
	    }

	    [DisplayNameAttribute("Размер")]
	    [NonPersistent]
	    public string FileLengthName
	    {
		    get
		    {
			    // Sizes under 100 KB are shown in bytes. For example, 102400 gives 100 and is
			    // shown as "100.0 Кб". 5242880 gives 5120 KB, which is not below 1024, so it is
			    // shown as "5.0 Мб". Separators follow the current culture's n format.
			    if (this.FileLength < 102400)
			    {
				    return string.Format("{0:n0} байт", this.FileLength);
			    }

			    if ((decimal)this.FileLength / 1024 < 1024)
			    {
				    return string.Format("{0:n1} Кб", (decimal)this.FileLength / 1024);
			    }

			    if ((decimal)this.FileLength / (1024 * 1024) < 1024)
			    {
				    return string.Format("{0:n1} Мб", (decimal)this.FileLength / (1024 * 1024));
			    }

			    // The 1024*1024*1024 product is 1073741824, which still fits in int, and the
			    // division is done in decimal.
			    return string.Format("{0:n1} Гб", (decimal)this.FileLength / (1024 * 1024 * 1024));
		    }
	    }
#endregion
	
	    protected override void OnLoaded()
	    {
		    base.OnLoaded ();
		    // Dropping the cache makes the next Transfer read fetch the record again, so a
		    // transfer from earlier data is not reused.
		    _transfer = null;
	    }

	    public void PurgeFile()
	    {
		    // Only the loaded flag and Signature are cleared here; Hash and the claim-check fields
		    // keep their values.
		    IsContentLoaded = false;
		    Signature = null;
            // The transfer reset uses the cached transfer, or the stored one when none is cached
            // yet. This path never creates a new transfer.
            if (_transfer == null)
            {
                _transfer = this.Session.GetObjectByKey<FileTransfer>(this.Guid);
            }
            if (_transfer != null)
            {
                // The state, hash, part counters and ticket are reset together, so the transfer
                // shows no progress after a purge.
                _transfer.State = "NONE";
                _transfer.Hash = null;
                _transfer.PartSize = 0;
                _transfer.DonePartsCount = 0;
                _transfer.TotalPartsCount = 0;
                _transfer.Ticket = string.Empty;
            }
	    }

	    /// <summary>
	    /// This holds the transfer cache shared by Transfer and PurgeFile; OnLoaded sets it back to
	    /// null.
	    /// </summary>
	    private FileTransfer _transfer;
    }

    /// <summary>
    /// These are four-letter codes identifying what role a file plays.
    /// </summary>
    public static class FileTypes
    {
	    public const string ConverterMacros = "MACR";
	    public const string ConverterDescription = "CONV";
	    public const string MainExcel = "EXCL";
		public const string ReportSchema = "XSDT";
	    public const string Description = "DSCR";
	    public const string Reason = "OSNV";
        public const string Other = "OTHR";

	    public static readonly List<string> All = new List<string> 
	    {
		    ConverterMacros, ConverterDescription, MainExcel, ReportSchema, Description, Reason, Other
	    };

		/// <summary>
		/// SystemFiles is a subset of All containing three of the codes.
		/// </summary>
		public static readonly List<string> SystemFiles = new List<string> 
	    {
		    ConverterMacros, ConverterDescription, ReportSchema
	    };

	    public static string GetFileTypeName(string fileType)
	    {
		    // Other, null and any unknown code all fall through to the generic name.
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
    }

    public static class FileVersionStatuses
    {
        /// <summary>
        /// Undefined is the empty string, so a Status holding an empty string matches it.
        /// </summary>
        public const string Undefined = "";
        public const string Deleted = "DELD"; // подлежат удалению

        public static readonly List<string> All = new List<string> { Undefined, Deleted };
    }
}
