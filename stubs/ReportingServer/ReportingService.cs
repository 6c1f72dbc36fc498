// Stand-in for the reporting server's services: one instance implementing the contracts of
// DRAMEVAN.Reporting.Client.Proxy over the in-memory store. Only the operations the desk
// and the updater call do work.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;

namespace DRAMEVAN.ReportingServer.Stub
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    internal partial class ReportingService : IServiceManager, ITemplateManager, IMessageManager, IGeneralManager, ILocalFileManager,
        IStoreFileManager, IReserveFileManager, IUpdater, IFileTransferingProxy
    {
        /// <summary>A file travelling in parts under a ticket: an upload with its completion, or a download.</summary>
        class Transfer
        {
            public Guid Session;
            public byte[] Hash;
            public MemoryStream Received = new MemoryStream();
            public Func<Blob, byte[]> Complete;
            public Blob Download;
            public int PartSize;
        }

        readonly Store _store;
        readonly Receipts _receipts;
        readonly Dictionary<Guid, string> _sessions = new Dictionary<Guid, string>();
        readonly Dictionary<Guid, Transfer> _transfers = new Dictionary<Guid, Transfer>();
        readonly Dictionary<string, byte[]> _claimChecks = new Dictionary<string, byte[]>();

        /// <summary>Sign-in tickets of the ESIA page: ticket guid to user id, used once.</summary>
        internal readonly Dictionary<string, string> EsiaTickets = new Dictionary<string, string>();

        public ReportingService(Store store, Receipts receipts)
        {
            _store = store;
            _receipts = receipts;
        }

        #region helpers

        static FaultException<SecurityFault> SecurityError(string message)
        {
            return new FaultException<SecurityFault>(new SecurityFault { Message = message, Errcode = SecurityErrorCode.ReloginRequired }, message);
        }

        static FaultException<ServiceFault> ServiceError(string message)
        {
            return new FaultException<ServiceFault>(new ServiceFault { Message = message }, message);
        }

        /// <summary>The user of the session; a SecurityFault for an unknown one.</summary>
        XElement UserOf(Guid session)
        {
            string userId;
            if (!_sessions.TryGetValue(session, out userId))
                throw SecurityError("Сессия не найдена, необходимо заново войти в систему");
            return _store.User(userId);
        }

        static string Id(XElement e) { return (string)e.Attribute("id"); }

        static string ParticipantOf(XElement user) { return Id(user.Parent); }

        static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        static bool Same(string a, Guid b) { return Same(a, b.ToString("D")); }

        static string IsoDate(DateTime d) { return d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture); }

        static string Param(Dictionary<string, string> p, string name)
        {
            string v;
            return p != null && p.TryGetValue(name, out v) ? v : null;
        }

        XElement NewUpdates() { return new XElement("updates", new XAttribute("timestamp", _store.Now)); }

        /// <summary>Bytes start..end (both included) of the content.</summary>
        static byte[] Range(byte[] content, long start, long end)
        {
            if (start < 0 || end < start || start >= content.Length)
                throw ServiceError("Запрошен неверный интервал файла");
            end = Math.Min(end, content.Length - 1);
            var part = new byte[end - start + 1];
            Array.Copy(content, start, part, 0, part.Length);
            return part;
        }

        Ticket StartUpload(Guid session, byte[] fileHash, Func<Blob, byte[]> complete)
        {
            var id = Guid.NewGuid();
            _transfers[id] = new Transfer { Session = session, Hash = fileHash, Complete = complete };
            return new Ticket { TicketId = id, FileHash = fileHash, PartSize = 0, PartsCount = 0 };
        }

        Transfer TransferOf(Guid session, Ticket ticket)
        {
            Transfer t;
            if (ticket == null || !_transfers.TryGetValue(ticket.TicketId, out t) || t.Session != session)
                throw new FaultException<TicketExpiredFault>(new TicketExpiredFault(), "Билет передачи не найден или устарел");
            return t;
        }

        void AppendPart(Guid session, Ticket ticket, byte[] data)
        {
            lock (_store.Lock)
            {
                UserOf(session);
                var t = TransferOf(session, ticket);
                if (t.Complete == null) throw ServiceError("Билет выдан на получение файла");
                t.Received.Write(data, 0, data.Length);
            }
        }

        /// <summary>Checks the received bytes against the hash given at the start, then records the file.</summary>
        byte[] EndUpload(Guid session, Ticket ticket, byte[] signature)
        {
            lock (_store.Lock)
            {
                UserOf(session);
                var t = TransferOf(session, ticket);
                if (t.Complete == null) throw ServiceError("Билет выдан на получение файла");
                _transfers.Remove(ticket.TicketId);
                var data = t.Received.ToArray();
                if (t.Hash != null && !Gzip.Md5(data).SequenceEqual(t.Hash))
                    throw new FaultException<FileCorruptedFault>(new FileCorruptedFault(), "Файл передан с ошибкой");
                return t.Complete(Blob.FromTransfer(data, signature));
            }
        }

        Ticket StartDownload(Guid session, Guid fileId, int desiredPartSize)
        {
            lock (_store.Lock)
            {
                UserOf(session);
                Blob blob;
                if (!_store.Blobs.TryGetValue(fileId.ToString("D"), out blob))
                    throw ServiceError("Файл не найден на сервере");
                var id = Guid.NewGuid();
                var partSize = desiredPartSize > 0 ? desiredPartSize : 65536;
                _transfers[id] = new Transfer { Session = session, Download = blob, PartSize = partSize };
                return new Ticket { TicketId = id, FileHash = Gzip.Md5(blob.Transfer), PartSize = partSize, PartsCount = (blob.Transfer.Length + partSize - 1) / partSize };
            }
        }

        void GetPart(Guid session, Ticket ticket, int partNumber, ref TransferingData data)
        {
            lock (_store.Lock)
            {
                UserOf(session);
                var t = TransferOf(session, ticket);
                if (t.Download == null) throw ServiceError("Билет выдан на передачу файла");
                data = new TransferingData { Data = Range(t.Download.Transfer, (long)partNumber * t.PartSize, (long)(partNumber + 1) * t.PartSize - 1) };
            }
        }

        byte[] EndDownload(Guid session, Ticket ticket)
        {
            lock (_store.Lock)
            {
                UserOf(session);
                var t = TransferOf(session, ticket);
                if (t.Download == null) throw ServiceError("Билет выдан на передачу файла");
                _transfers.Remove(ticket.TicketId);
                return t.Download.Signature;
            }
        }

        /// <summary>Stores the received file under the element's id and refreshes its length and timestamp.</summary>
        void Keep(XElement e, Blob blob)
        {
            _store.Blobs[Id(e)] = blob;
            Store.SetLength(e, blob.Raw.Length);
            e.SetAttributeValue("timestamp", _store.Next());
        }

        static XElement Child(XElement parent, string name, Guid id)
        {
            var e = parent.Elements(name).FirstOrDefault(x => Same(Id(x), id));
            if (e == null) parent.Add(e = new XElement(name, new XAttribute("id", id.ToString("D"))));
            return e;
        }

        #endregion

        #region IServiceManager

        public UserSessionInfo Login(string login, byte[] passwordHash, Dictionary<string, string> auxiliaryParams)
        {
            lock (_store.Lock)
            {
                var user = _store.Users.FirstOrDefault(u => string.Equals((string)u.Attribute("userCode"), (login ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
                var password = user == null ? null : (string)user.Attribute("password") ?? "";
                if (user == null || passwordHash == null || !Gzip.Md5(Encoding.ASCII.GetBytes(password)).SequenceEqual(passwordHash)
                    || (string)user.Attribute("userStatus") == "DELD")
                {
                    Console.WriteLine("Login refused: {0}", login);
                    return new UserSessionInfo { SessionKey = Guid.Empty, ServiceInfo = AuthMessage("ERRR", "FAIL", "Неверное имя пользователя или пароль").ToString() };
                }
                return OpenSession(user);
            }
        }

        public UserSessionInfo LoginEsia(string sessionGuid, Dictionary<string, string> auxiliaryParams)
        {
            lock (_store.Lock)
            {
                string userId;
                var key = (sessionGuid ?? "").Trim();
                if (!EsiaTickets.TryGetValue(key, out userId))
                    return new UserSessionInfo { SessionKey = Guid.Empty, ServiceInfo = AuthMessage("ERRR", "FAIL", "Сеанс ЕСИА не найден").ToString() };
                EsiaTickets.Remove(key);
                return OpenSession(_store.User(userId));
            }
        }

        static XElement AuthMessage(string severity, string code, string message)
        {
            return new XElement("serviceInfo", new XElement("authMessage", new XAttribute("severity", severity), new XAttribute("code", code), new XAttribute("message", message)));
        }

        UserSessionInfo OpenSession(XElement user)
        {
            var session = Guid.NewGuid();
            _sessions[session] = Id(user);
            var participant = user.Parent;
            var settings = _store.Root.Element("settings") ?? new XElement("settings");
            var info = AuthMessage("INFO", "SCCD", "Вход выполнен");
            info.AddFirst(
                new XElement("userInfo",
                    new XAttribute("userLogin", (string)user.Attribute("userCode")),
                    new XAttribute("userDescription", (string)user.Attribute("userDescription") ?? (string)user.Attribute("name") ?? ""),
                    new XAttribute("participantDescription", (string)participant.Attribute("name") ?? ""),
                    new XAttribute("participantGUID", Id(participant)),
                    new XAttribute("childCount", _store.Children(Id(participant)).Count),
                    new XAttribute("suriValue", (string)settings.Attribute("suriValue") ?? ""),
                    new XAttribute("useNoCert", (string)user.Attribute("useNoCert") ?? "true"),
                    new XAttribute("storageFileSizeQuota", (string)user.Attribute("storageFileSizeQuota") ?? "40000000")),
                new XElement("alternateServer",
                    new XAttribute("address", (string)settings.Attribute("alternateAddress") ?? ""),
                    new XAttribute("useAlternate", (string)settings.Attribute("useAlternate") ?? "false"),
                    new XAttribute("useBasicHttpBinding", (string)settings.Attribute("useBasicHttpBinding") ?? "false")));
            Console.WriteLine("Login: {0} -> session {1}", (string)user.Attribute("userCode"), session);
            return new UserSessionInfo { SessionKey = session, ServiceInfo = info.ToString() };
        }

        public int Ping(Guid sessionKey)
        {
            lock (_store.Lock)
            {
                UserOf(sessionKey);
                return (int?)_store.Root.Element("settings")?.Attribute("pingInterval") ?? 60;
            }
        }

        /// <summary>CRDN: the head organisation's decision on a child's response file, kept as a new state of that file version.</summary>
        public ChangesProcessingResult ProcessAction(Guid sessionKey, Dictionary<string, string> auxiliaryParams)
        {
            lock (_store.Lock)
            {
                var user = UserOf(sessionKey);
                if (Param(auxiliaryParams, "Action") != "CRDN")
                    throw ServiceError("Неизвестное действие: " + Param(auxiliaryParams, "Action"));
                var action = Param(auxiliaryParams, "CRDN_ACTION");
                var file = _store.Section("requests").Descendants("file").FirstOrDefault(f => Same(Id(f), Param(auxiliaryParams, "CRDN_FILEGUID")) && f.Parent.Name == "responseFile");
                if (file == null) throw ServiceError("Файл ответа не найден");
                var owner = (string)file.Parent.Parent.Attribute("owner");
                if (!_store.Children(ParticipantOf(user)).Any(c => Same(c, owner)))
                    throw ServiceError("Ответ не принадлежит дочерней организации");
                if (action != "PROC" && action != "RWRK")
                    throw ServiceError("Неизвестное решение: " + action);
                file.Add(new XElement("state", new XAttribute("value", action), new XAttribute("timestamp", _store.Next()),
                    new XAttribute("comments", Param(auxiliaryParams, "CRDN_COMMENT") ?? "")));
                return new ChangesProcessingResult();
            }
        }

        /// <summary>1: the servers list, 2: the server's certificate, 3: the certificates provider address; each gzip-packed.</summary>
        public ServerInfo GetServerInfo(int code)
        {
            lock (_store.Lock)
            {
                switch (code)
                {
                    case 1:
                        var list = new XElement("servers", new XAttribute("timestamp", _store.Now));
                        foreach (var region in _store.Section("regions").Elements("region")) list.Add(Store.Changed(region, 0));
                        return new ServerInfo { Info = Gzip.PackXml(list) };
                    case 2:
                        return new ServerInfo { Info = Gzip.Pack(_receipts.CertificateData) };
                    case 3:
                        return new ServerInfo { Info = Gzip.Pack(Encoding.UTF8.GetBytes((string)_store.Root.Element("settings")?.Attribute("certificatesProviderUrl") ?? "")) };
                    default:
                        throw ServiceError("Неизвестный код сведений: " + code);
                }
            }
        }

        public DateTime GetServerTime(Guid sessionKey)
        {
            lock (_store.Lock) UserOf(sessionKey);
            return DateTime.Now;
        }

        #endregion
    }
}
