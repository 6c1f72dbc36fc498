/*
 * A persisted record of one file attached to a Decision, keyed by a caller-set string Guid and
 * holding its name, type, size, date, comments and binary content. It adds a readable size label
 * and a FileTransfer found by the same Guid. That FileTransfer is cached on the instance, and the
 * cache is cleared whenever the object is reloaded.
 */
using System;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    public class DecisionFile : XPCustomObject
    {
        public DecisionFile(Session session) : base(session)
		{
		}

		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}

        [Association("Decision-DecisionFile")]
        public Decision Decision;

		/// <summary>
		/// The key is not generated, so Guid must be assigned before the object is saved. Transfer
		/// also relies on it for its lookup.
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

		[DisplayName("Тип")]
		[Size(128)]
		public string MimeType
		{
			get { return GetPropertyValue<string>("MimeType"); }
			set { SetPropertyValue<string>("MimeType", value); }
		}

		[DisplayName("Размер")]
		public long FileLength
		{
			get { return GetPropertyValue<long>("FileLength"); }
			set { SetPropertyValue<long>("FileLength", value); }
		}

		[DisplayName("Комментарии")]
		[Size(1024)]
		public string Comments
		{
			get { return GetPropertyValue<string>("Comments"); }
			set { SetPropertyValue<string>("Comments", value); }
		}

		[DisplayName("Дата файла")]
		public DateTime FileDate
		{
			get { return GetPropertyValue<DateTime>("FileDate"); }
			set { SetPropertyValue<DateTime>("FileDate", value); }
		}

		[DisplayName("Содержимое")]
		[Delayed]
		public byte[] Content
		{
			// Delayed means the bytes are fetched only when Content is first read, not when the
			// record loads.
			get { return GetDelayedPropertyValue<byte[]>("Content"); }
			set { SetDelayedPropertyValue<byte[]>("Content", value); }
		}


		[DisplayName("Размер")]
		[NonPersistent]
		public string FileLengthName
		{
			get
			{
				// Sizes under 102400 bytes (100 KB) stay in bytes. For example, 500000 gives
				// 500000/1024 = 488.28, shown as "488.3 Кб". Decimal division keeps the fraction.
				if (FileLength < 102400)
				{
					return string.Format("{0:n0} байт", FileLength);
				}
				else if (FileLength / 1024m < 1024)
				{
					return string.Format("{0:n1} Кб", FileLength / 1024m);
				}
				else if (FileLength / 1048576m < 1024)
				{
					return string.Format("{0:n1} Мб", FileLength / 1048576m);
				}
				else
				{
					return string.Format("{0:n1} Гб", FileLength / 1073741824m);
				}
			}
		}

		private FileTransfer _transfer;
        [NonPersistent]
        public FileTransfer Transfer
		{
			get
			{
				if (_transfer == null)
				{
					// Looks up the transfer by this file's Guid. If none exists, a new one is
					// created in the same Session with state "NONE", and that object is cached in
					// either case.
					_transfer = Session.GetObjectByKey<FileTransfer>(Guid);
					if (_transfer == null)
					{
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
			// Dropping the cache on reload makes the next Transfer read look it up again.
			_transfer = null;
		}
    }
}
