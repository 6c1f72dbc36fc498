/*
 * Defines a persisted message record stored through the XPO persistence library, plus code tables
 * for its type and importance. A message has one sender, a many-to-many set of receivers and an
 * owned set of files. Exactly one of those files, with type "BODY", is the message body; the Body
 * property finds it or creates it on first access. The transfer state shown for the message is the
 * most advanced state among its files, ranked by position in TransferStates.All. Type and
 * importance are stored as four-letter codes, which the static classes map to display names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
	public class Message : XPCustomObject
	{
		#region Members

		/// <summary>
		/// Public field rather than property; the association name pairs it with the matching
		/// collection on User.
		/// </summary>
		[Association("Messages-Sender", typeof(User))]
		public User Sender;
		/// <summary>
		/// Cache for Body; it is not reset when Files changes afterwards.
		/// </summary>
		MessageFile _body;
		bool _deleted = false;
		/// <summary>
		/// Empty means the transfer state has not been computed yet; after AdjustTransferState it
		/// is never empty.
		/// </summary>
		string _transferState = string.Empty;

		#endregion

		#region Construction

		public Message(Session session)
			: base(session)
		{
		}

        public override void AfterConstruction()
        {
 			base.AfterConstruction();
        }

		#endregion

		#region Properties

		/// <summary>
		/// Key(false) turns off key generation, so the caller must set Guid before saving; 36
		/// characters fits a GUID in "D" format.
		/// </summary>
		[Size(36)]
		[Key(false)]
		[DisplayName("Внутренний ИД")]
		public string Guid
		{
			get { return GetPropertyValue<string>("Guid"); }
			set { SetPropertyValue<string>("Guid", value); }
		}

		[Size(36)]
		[DisplayName("ИД родительского сообщения")]
		public string ParentGuid
		{
			get { return GetPropertyValue<string>("ParentGuid"); }
			set { SetPropertyValue<string>("ParentGuid", value); }
		}

		[Size(36)]
		[DisplayName("ИД сервера")]
		public string ServerGuid
		{
			get { return GetPropertyValue<string>("ServerGuid"); }
			set { SetPropertyValue<string>("ServerGuid", value); }
		}

		[DisplayName("Название сервера")]
		[Size(512)]
		public string ServerName
		{
			get { return GetPropertyValue<string>("ServerName"); }
			set { SetPropertyValue<string>("ServerName", value); }
		}

		/// <summary>
		/// A value of 0 is written to the database as null.
		/// </summary>
		[NullValue(0L)]
		public long ServerTimeStamp
		{
			get { return GetPropertyValue<long>("ServerTimeStamp"); }
			set { SetPropertyValue<long>("ServerTimeStamp", value); }
		}

		[DisplayName("Тема сообщения")]
		[Size(255)]
		public string Subject
		{
			get { return GetPropertyValue<string>("Subject"); }
			set { SetPropertyValue<string>("Subject", value); }
		}

		[DisplayName("Дата сообщения")]
		public DateTime MessageDate
		{
			get { return GetPropertyValue<DateTime>("MessageDate"); }
			set { SetPropertyValue<DateTime>("MessageDate", value); }
		}

		[DisplayName("Тип сообщения")]
		public string MessageType
		{
			get { return GetPropertyValue<string>("MessageType"); }
			set { SetPropertyValue<string>("MessageType", value); }
		}

		[DisplayName("Важность сообщения")]
		public string Importance
		{
			get { return GetPropertyValue<string>("Importance"); }
			set { SetPropertyValue<string>("Importance", value); }
		}

		[DisplayName("Возможность ответить")]
		public bool ReplyAllowed
		{
			get { return GetPropertyValue<bool>("ReplyAllowed"); }
			set { SetPropertyValue<bool>("ReplyAllowed", value); }
		}

        [Association("Users-Messages", typeof(User))]
        public XPCollection<User> Receivers
        {
            get { return GetCollection<User>("Receivers"); }
        }

        /// <summary>
        /// Aggregated makes the files owned by the message, so deleting the message deletes them.
        /// </summary>
        [Association("Message-MessageFile", typeof(MessageFile))]
        [Aggregated]
        public XPCollection<MessageFile> Files
        {
            get { return GetCollection<MessageFile>("Files"); }
        }

		#endregion

		#region Helper properties

		[NonPersistent]
		public MessageFile Body
		{
			get
			{
				// Every file is scanned rather than stopping at the first match, so a second BODY
				// file throws instead of being silently ignored.
				if (_body == null)
				{
					foreach (MessageFile file in this.Files)
					{
						if (file.FileType == "BODY")
						{
							if (_body != null)
								throw new Exception("Найдено более одного тела сообщения");

							_body = file;
						}
					}

					// With no body present, a new one is created with a fresh 36-character id and
					// added to Files, so the getter can change the object.
					if (_body == null)
					{
						_body = new MessageFile(this.Session);
						_body.Guid = System.Guid.NewGuid().ToString("D");
						_body.FileType = "BODY";
						this.Files.Add(_body);
					}
				}

				return _body;
			}
		}

		[NonPersistent]
		public string MessageTypeName
		{
			// Throws for a null or unknown code, so this property fails while MessageType is
			// unset.
			get { return MessageTypes.GetMessageTypeName(MessageType); }
		}

		[NonPersistent]
		public string MessageInfo
		{
			get
			{
				if (this.Sender != null)
					return string.Format("Тема:\t{0}\r\nОт:\t\t{1}", Subject, Sender.Name);

				return Subject;
			}
		}

		[NonPersistent]
		public string SenderWithServerName
		{
			get
			{
				return string.Format("{0} ({1})", SenderName, ServerName);
			}
		}

		/// <summary>
		/// Kept only in memory and never saved.
		/// </summary>
		[NonPersistent]
		public bool Deleted
		{
			get { return _deleted; }
			set { _deleted = value; }
		}

		[NonPersistent]
		public string SenderName
		{
			get 
			{
				if (this.Sender != null)
					return this.Sender.Name;
				else
					return "(я)";
			}
		}

        [NonPersistent]
        public string SenderWithParticipantName
        {
            get
            {
                if (this.Sender != null)
                    return string.Format("{0} ({1})", this.Sender.ParticipantName, SenderName);
                else
                    return "(я)";
            }
        }

		[NonPersistent]
		[DisplayName("Состояние передачи")]
		public string TransferState
		{
			get
			{
				// Computed only once; later changes to file states need an explicit
				// AdjustTransferState call.
				if (_transferState == string.Empty)
				{
					AdjustTransferState();
				}

				return _transferState;
			}
		}

		/// <summary>
		/// Picks the state with the highest index in TransferStates.All, and ties go to the later
		/// file. States not in that list give -1 and never beat the starting 0. Example: files at
		/// indexes 1 and 3 give the index-3 state. With no files, or none with a known state, the
		/// previous value stays, or "NONE" on the first call.
		/// </summary>
		public void AdjustTransferState()
		{
			string result = _transferState;

			int maxStateId = 0;
			foreach (MessageFile file in this.Files)
			{
				int stateId = TransferStates.All.IndexOf(file.Transfer.State);
				if (stateId >= maxStateId)
				{
					maxStateId = stateId;
					result = file.Transfer.State;
				}
			}

			if (result == string.Empty)
				result = "NONE";

			if (result != _transferState)
				_transferState = result;
		}
		#endregion
	}

	public static class MessageTypes
	{
		public static string GetMessageTypeName(string messageType)
		{
			switch (messageType)
			{
				case MessageTypes.Draft:
					return "Черновик";
				case MessageTypes.Inbox:
					return "Входящее";
				case MessageTypes.Sent:
					return "Отправленное";
			}

			// Null also ends up here, because a null string matches no case.
			throw new Exception("Тип неизвестен");
		}

		public const string Draft = "DRFT";
		public const string Inbox = "INBX";
		public const string Sent = "SENT";
		
		public static readonly List<string> All = new List<string>(new string[] { Draft, Inbox, Sent });
	}

	public static class MessageImportance
	{
		public static string GetImportanceName(string importance)
		{
			switch (importance)
			{
				case MessageImportance.Undefined:
					return "Не определена";
				case MessageImportance.Normal:
					return "Обычная";
				case MessageImportance.High:
					return "Высокая";
			}

			throw new Exception("Тип неизвестен");
		}

		public const string Undefined = "UNDF";
		public const string Normal = "NORM";
		public const string High = "HIGH";

		public static readonly List<string> All = new List<string>(new string[] { Undefined, Normal, High });
	}
}
