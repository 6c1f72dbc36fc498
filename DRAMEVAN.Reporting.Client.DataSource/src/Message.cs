/*
 * Defines the message type and importance codes with their Russian display names, plus the
 * persistent XPO Message class. A Message has a sender, many-to-many receivers, and owned
 * MessageFile children. TransferState reduces the children's transfer states to one code, computed
 * once and cached until AdjustTransferState runs again. Body finds, or adds, the single file of
 * type BODY. The display properties build strings from the sender, the server name and a clock
 * offset.
 */
using System;
using DevExpress.Xpo;
using System.Collections.Generic;
using DevExpress.Xpo.DB;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    public static class MessageTypes
    {
        public const string Draft = "DRFT";
        public const string Inbox = "INBX";
        public const string Sent = "SENT";

        /// <summary>
        /// Returns the Russian name for a message type code. A null or unknown code falls to the
        /// default branch and throws.
        /// </summary>
        public static string GetMessageTypeName(string messageType)
        {
            switch (messageType)
            {
                case MessageTypes.Draft: return "Черновик";
                case MessageTypes.Inbox: return "Входящее";
                case MessageTypes.Sent: return "Отправленное";
                default: throw new Exception("Тип неизвестен");
            }
        }

        public static readonly List<string> All
            = new List<string> { MessageTypes.Draft, MessageTypes.Inbox, MessageTypes.Sent };
    }


    public static class MessageImportance
    {
        public const string Undefined = "UNDF";
        public const string Normal = "NORM";
        public const string High = "HIGH";

        /// <summary>
        /// Each level listed in All has a name; any other value throws.
        /// </summary>
        public static string GetImportanceName(string importance)
        {
            switch (importance)
            {
                case Undefined: return "Не определена";
                case Normal: return "Обычная";
                case High: return "Высокая";
                default: throw new Exception("Тип неизвестен");
            }
        }

        public static readonly List<string> All
            = new List<string> { Undefined, Normal, High };
    }






    public class Message : XPCustomObject
    {
        #region Constructors

        public Message(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #endregion

        #region XPCustomObject Members

        [DisplayName("Логин пользователя"), Size(128)]
        public string UserLogin
        {
            get { return GetPropertyValue<string>("UserLogin"); }
            set { SetPropertyValue<string>("UserLogin", value); }
        }
        /// <summary>
        /// Has no setter. Every read asks ServerTime.GetServerTime for the current value.
        /// </summary>
        [DisplayName("Время сервера"), Size(4)]
        public DateTime ServTime
        {
            get
            {
                return ServerTime.GetServerTime(this);
            }
        }

        [DisplayName("Состояние передачи")]
        [NonPersistent]
        public string TransferState
        {
            get
            {
                // An empty cache means the state has not been computed yet. After
                // AdjustTransferState runs, the cache is never empty again, so later file changes
                // show only after an explicit AdjustTransferState call.
                if (m_cachedTransferState == String.Empty) AdjustTransferState();
                return m_cachedTransferState;
            }
        }

        /// <summary>
        /// Picks the state of the file whose code ranks highest in TransferStates.All. With &gt;=,
        /// a tie goes to the later file. For example, files in DONE and FAIL give FAIL, and any
        /// file in NONE gives NONE. Reading file.Transfer may create a new FileTransfer in state
        /// NONE for a file that has none.
        /// </summary>
        public void AdjustTransferState()
        {
            string oldState = m_cachedTransferState;

            int maxstate = 0;
            foreach (MessageFile file in this.Files)
            {
                int state = TransferStates.All.IndexOf(file.Transfer.State);
                // A code missing from TransferStates.All gets IndexOf -1, which never reaches
                // maxstate 0, so that file is skipped.
                if (state >= maxstate)
                {
                    maxstate = state;
                    oldState = file.Transfer.State;
                }
            }

            // oldState starts as the current cache. When nothing qualifies (no files, or only
            // unknown codes), the previous value is kept. If that value was empty, the result
            // becomes NONE.
            if (oldState == String.Empty) oldState = TransferStates.None;

            if (oldState != m_cachedTransferState)
                m_cachedTransferState = oldState;
        }

        #region Unsaved

        /// <summary>
        /// The caller assigns the key. Size(69) sets the column length for this key and for
        /// ParentGuid.
        /// </summary>
        [Key(AutoGenerate = false)]
        [DisplayName("Внутренний ИД")]
        [Size(69)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        [DisplayName("ИД родительского сообщения")]
        [Size(69)]
        public string ParentGuid
        {
            get { return GetPropertyValue<string>("ParentGuid"); }
            set { SetPropertyValue<string>("ParentGuid", value); }
        }

        [DisplayName("ИД сервера")]
        [Size(36)]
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

        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }

        /// <summary>
        /// A public field, which XPO persists as a reference to a User through the
        /// "Messages-Sender" association. A null Sender is shown as "(я)" by the display properties
        /// below.
        /// </summary>
        [Association(@"Messages-Sender", typeof(User))]
        public User Sender;

        [DisplayName("Тема сообщения")]
        [Size(255)]
        public string Subject
        {
            get { return GetPropertyValue<string>("Subject"); }
            set { SetPropertyValue<string>("Subject", value); }
        }

        [DisplayName("Дата сообщения")]
        public DateTime MessageDate   
		{ get { 
            return GetPropertyValue<DateTime>("MessageDate");
        } 
            set {
                SetPropertyValue<DateTime>("MessageDate", value);
            } 
        }

        [NonPersistent]
        [DisplayName("Дата изменения состояния ответа")]
        public DateTime DisplayMessageDate
        {
            get
            {
                // Takes only the time of day from the local clock and the server clock, then wraps
                // the difference into -12..+12 hours. Example: local 01:00 and server 23:00 give
                // -22h, which becomes +2h, so MessageDate is shown two hours later. Offsets larger
                // than twelve hours are wrapped, not kept.
                TimeSpan offset = DateTime.Now.TimeOfDay - ServTime.TimeOfDay;
                if (offset > TimeSpan.FromHours(12)) offset -= TimeSpan.FromDays(1);
                else if (offset < TimeSpan.FromHours(-12)) offset += TimeSpan.FromDays(1);
                return MessageDate + offset;
            }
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

        /// <summary>
        /// A many-to-many link to User through the "Users-Messages" association.
        /// </summary>
        [Association(@"Users-Messages", typeof(User))]
        public XPCollection<User> Receivers
        {
            get { return GetCollection<User>("Receivers"); }
        }

        /// <summary>
        /// Aggregated makes the MessageFile children part of the message, so they are deleted with
        /// it.
        /// </summary>
        [Association(@"Message-MessageFile", typeof(MessageFile)), Aggregated]
        public XPCollection<MessageFile> Files
        {
            get { return GetCollection<MessageFile>("Files"); }
        }

        [DisplayName("Прочитано")]
        public bool IsReaden
        {
            get { return GetPropertyValue<bool>("IsReaden"); }
            set { SetPropertyValue<bool>("IsReaden", value); }
        }

        [DisplayName("Удалено")]
        public bool Deleted
        {
            get { return GetPropertyValue<bool>("Deleted"); }
            set { SetPropertyValue<bool>("Deleted", value); }
        } 

        #endregion 

        #endregion 
         
        #region properties helpers

        /// <summary>
        /// Caches the body file for the life of this in-memory instance. It is not persisted.
        /// </summary>
        MessageFile m_body;

        [NonPersistent]
        public MessageFile Body
        {
            get
            {
                if (m_body == null)
                {
                    // Compares against the literal "BODY", which equals MessageFileTypes.Body.
                    // Finding a second body file throws.
                    foreach (MessageFile file in this.Files)
                    {
                        if (file.FileType == "BODY")
                        {
                            if (m_body != null) throw new Exception("Найдено более одного тела сообщения");
                            m_body = file;
                        }
                    }

                    // A message without a body gets a new BODY file with a fresh GUID in "D"
                    // format, added to Files. Merely reading Body therefore adds a child to the
                    // message.
                    if (m_body == null)
                    {
                        m_body = new MessageFile(this.Session);
                        m_body.Guid = System.Guid.NewGuid().ToString("D");
                        m_body.FileType = "BODY";
                        this.Files.Add(m_body);
                    }
                }

                return m_body;
            }
        }  
        #endregion

        /// <summary>
        /// An empty string is the "not yet computed" marker that TransferState checks.
        /// </summary>
        private string m_cachedTransferState = String.Empty;

        #region display stuff

        [NonPersistent]
        public string MessageTypeName
        {
            // Throws when MessageType is null or not one of the three known codes.
            get { return MessageTypes.GetMessageTypeName(MessageType); }
        }
        [NonPersistent]
        public string MessageInfo
        {
            get
            {
                if (this.Sender != null)
                {
                    // With a known sender, returns two tab-aligned lines, subject and sender.
                    // Otherwise it returns only the subject.
                    return string.Format("Тема:\t{0}\r\nОт:\t\t{1}", Subject, this.Sender.Name);
                }

                return Subject;
            }
        }
        [NonPersistent]
        public string SenderWithServerName
        {
            // Uses SenderName, so a null sender gives "(я) (server name)".
            get { return string.Format("{0} ({1})", SenderName, ServerName); }
        }

        [NonPersistent]
        public string DisplayServerName
        {
            get { return string.Format("{0}", ServerName); }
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
                // Shows the sender's participant name followed by the sender's name. A null sender
                // gives only "(я)", without a participant name.
                if (this.Sender != null)
                    return string.Format("{0} ({1})", Sender.ParticipantName, SenderName);
                else
                    return "(я)";
            }
        } 
        #endregion 
    }
}
