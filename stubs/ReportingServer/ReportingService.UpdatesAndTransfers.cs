// Stand-in for the reporting server's services (continued): updates built from the store for the
// session's user, and the file transfers that feed the store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;

namespace DRAMEVAN.ReportingServer.Stub
{
    internal partial class ReportingService
    {
        #region ITemplateManager

        /// <summary>Response files whose transfer ended; the server takes them in before the next update.</summary>
        readonly List<XElement> _received = new List<XElement>();

        /// <summary>
        /// Marks the received files "RECV", stamped after the sender recorded its transfer as sent; a child organisation's
        /// file then waits for its head organisation's decision ("CRDN", see ProcessAction). The response is stamped too:
        /// the sender keeps the timestamp SaveResponse gave it and takes the responder from a newer one.
        /// </summary>
        void TakeInReceived()
        {
            foreach (var file in _received)
            {
                file.Add(new XElement("state", new XAttribute("value", "RECV"), new XAttribute("timestamp", _store.Next()), new XAttribute("comments", "Получен сервером")));
                file.Parent.Parent.SetAttributeValue("timestamp", _store.Next());
                var owner = _store.Participant((string)file.Parent.Parent.Attribute("owner"));
                if (owner != null && !string.IsNullOrEmpty((string)owner.Attribute("parentGuid")))
                    file.Add(new XElement("state", new XAttribute("value", "CRDN"), new XAttribute("timestamp", _store.Next()), new XAttribute("comments", "На согласовании в головной организации")));
            }
            _received.Clear();
        }

        /// <summary>Requests sent to the user's organisation, with its responses, changed after the timestamp.</summary>
        public TemplateInfo GetUpdates(Guid sessionKey, long timestamp)
        {
            lock (_store.Lock)
            {
                TakeInReceived();
                var user = UserOf(sessionKey);
                var pid = ParticipantOf(user);
                var updates = NewUpdates();
                foreach (var request in _store.Section("requests").Elements("request"))
                {
                    var receiver = request.Elements("receiver").FirstOrDefault(r => Same((string)r.Attribute("participantId"), pid));
                    if (receiver == null) continue;
                    var responses = request.Elements("response").Where(r => Same((string)r.Attribute("owner"), pid)).ToList();
                    var x = RequestUpdate(request, responses, timestamp, r => Same((string)r.Attribute("userGuid"), Id(user)) ? "response" : "responseOrg",
                        Store.Ts(receiver) > timestamp);
                    if (x == null) continue;
                    x.SetAttributeValue("receiverStatus", (string)receiver.Attribute("status") ?? "ACTI");
                    x.SetAttributeValue("receiverTimestamp", Store.Ts(receiver));
                    updates.Add(x);
                }
                return new TemplateInfo { XmlUpdatesCompressedStream = Gzip.PackXml(updates) };
            }
        }

        /// <summary>Requests sent to the child organisations, their responses and the request-participant links.</summary>
        public TemplateInfo GetUpdatesChild(Guid sessionKey, long timestamp)
        {
            lock (_store.Lock)
            {
                TakeInReceived();
                var children = _store.Children(ParticipantOf(UserOf(sessionKey)));
                var updates = NewUpdates();
                var links = new List<XElement>();
                foreach (var request in _store.Section("requests").Elements("request"))
                {
                    var receivers = request.Elements("receiver").Where(r => children.Any(c => Same(c, (string)r.Attribute("participantId")))).ToList();
                    if (receivers.Count == 0) continue;
                    var responses = request.Elements("response").Where(r => children.Any(c => Same(c, (string)r.Attribute("owner")))).ToList();
                    var x = RequestUpdate(request, responses, timestamp, r => "response", receivers.Any(r => Store.Ts(r) > timestamp));
                    if (x != null) updates.Add(x);
                    foreach (var r in receivers.Where(r => Store.Ts(r) > timestamp))
                        links.Add(new XElement("requestParticipantLink", new XAttribute("requestId", Id(request)),
                            new XAttribute("participantId", (string)r.Attribute("participantId")), new XAttribute("status", (string)r.Attribute("status") ?? "ACTI")));
                }
                updates.Add(links);
                return new TemplateInfo { XmlUpdatesCompressedStream = Gzip.PackXml(updates) };
            }
        }

        /// <summary>The request with its templates and the given responses, as far as they changed after the timestamp; null when nothing did.</summary>
        static XElement RequestUpdate(XElement request, List<XElement> responses, long since, Func<XElement, string> responseName, bool receiverChanged)
        {
            var templates = request.Elements("template").Where(t => Store.MaxTs(t) > since).ToList();
            var changed = responses.Where(r => Store.MaxTs(r) > since).ToList();
            if (Store.Ts(request) <= since && !receiverChanged && templates.Count == 0 && changed.Count == 0) return null;
            var x = new XElement("request", request.Attributes().Where(a => !Store.PrivateNames.Contains(a.Name.LocalName)));
            foreach (var t in templates) x.Add(Store.Changed(t, since));
            foreach (var r in changed)
            {
                var c = Store.Changed(r, since);
                c.Name = responseName(r);
                x.Add(c);
            }
            return x;
        }

        /// <summary>Registers the user's organisation's response to a request (or updates its comment).</summary>
        public long SaveResponse(Guid sessionKey, ResponseInfo responseInfo)
        {
            lock (_store.Lock)
            {
                var user = UserOf(sessionKey);
                var request = _store.Section("requests").Elements("request").FirstOrDefault(r => Same(Id(r), responseInfo.RequestId));
                if (request == null || !request.Elements("receiver").Any(r => Same((string)r.Attribute("participantId"), ParticipantOf(user))))
                    throw ServiceError("Запрос не найден");
                var response = Child(request, "response", responseInfo.ResponseId);
                response.SetAttributeValue("owner", ParticipantOf(user));
                response.SetAttributeValue("userGuid", Id(user));
                response.SetAttributeValue("userCode", (string)user.Attribute("userCode"));
                response.SetAttributeValue("userName", (string)user.Attribute("name"));
                response.SetAttributeValue("comments", responseInfo.Comments ?? "");
                var ts = _store.Next();
                response.SetAttributeValue("timestamp", ts);
                Console.WriteLine("Response {0} saved by {1}", responseInfo.ResponseId, (string)user.Attribute("userCode"));
                return ts;
            }
        }

        XElement OwnResponse(XElement user, Guid responseId)
        {
            var response = _store.Section("requests").Elements("request").Elements("response")
                .FirstOrDefault(r => Same(Id(r), responseId) && Same((string)r.Attribute("owner"), ParticipantOf(user)));
            if (response == null) throw ServiceError("Ответ не найден на сервере");
            return response;
        }

        public StartTransferInfo StartTransferToServer(Guid sessionKey, ResponseFileInfo responseInfo, byte[] fileHash)
        {
            lock (_store.Lock)
            {
                var response = OwnResponse(UserOf(sessionKey), responseInfo.ResponseId);
                var responseFile = Child(response, "responseFile", responseInfo.ResponseFileId);
                responseFile.SetAttributeValue("templateId", responseInfo.TemplateId.ToString("D"));
                responseFile.SetAttributeValue("fileType", responseInfo.FileType);
                responseFile.SetAttributeValue("comments", responseInfo.Comments ?? "");
                var file = Child(responseFile, "file", responseInfo.FileId);
                file.SetAttributeValue("fileName", responseInfo.FileName);
                file.SetAttributeValue("fileMime", responseInfo.MimeType);
                file.SetAttributeValue("version", responseInfo.Version);
                var tsResponseFile = _store.Next();
                responseFile.SetAttributeValue("timestamp", tsResponseFile);
                var tsFile = _store.Next();
                file.SetAttributeValue("timestamp", tsFile);
                var ticket = StartUpload(sessionKey, fileHash, blob => ResponseFileReceived(response, file, blob));
                return new StartTransferInfo { Ticket = ticket, TimestampFile = tsFile, TimestampResponseFile = tsResponseFile };
            }
        }

        /// <summary>
        /// Keeps the response file, queues it to be marked received (the next update carries the state) and returns the signed receipt:
        /// gzip of &lt;claimCheck&gt;&lt;signedDocument md5="..."/&gt;&lt;/claimCheck&gt;, md5 of the file as the client holds it.
        /// </summary>
        byte[] ResponseFileReceived(XElement response, XElement file, Blob blob)
        {
            Keep(file, blob);
            _received.Add(file);
            var receipt = new XElement("claimCheck",
                new XAttribute("responseId", Id(response)),
                new XAttribute("date", Store.Date(DateTime.Now)),
                new XElement("signedDocument", new XAttribute("fileId", Id(file)), new XAttribute("fileName", (string)file.Attribute("fileName") ?? ""),
                    new XAttribute("md5", Gzip.Hex(Gzip.Md5(blob.Raw)))));
            var data = Gzip.PackXml(receipt);
            _claimChecks[Id(file)] = data;
            Console.WriteLine("Response file {0} received ({1} bytes)", (string)file.Attribute("fileName"), blob.Raw.Length);
            return data;
        }

        public StartTransferInfo StartTransferToServerNew(Guid sessionKey, ResponseFileInfo responseInfo, byte[] fileHash, Dictionary<string, string> auxiliaryParams)
        {
            return StartTransferToServer(sessionKey, responseInfo, fileHash);
        }

        public Tuple<byte[], byte[]> EndTransferToServer(Guid sessionKey, Ticket ticket, byte[] signature)
        {
            var receipt = EndUpload(sessionKey, ticket, signature);
            return Tuple.Create(receipt, _receipts.SignDetached(receipt));
        }

        public Tuple<byte[], byte[]> EndTransferToServerNew(Guid sessionKey, Ticket ticket, byte[] signature)
        {
            return EndTransferToServer(sessionKey, ticket, signature);
        }

        public Ticket StartTransferFromServer(Guid sessionKey, Guid fileId, int desiredPartSize) { return StartDownload(sessionKey, fileId, desiredPartSize); }

        public Ticket StartTransferFromServerNew(Guid sessionKey, Guid fileId, int desiredPartSize, Dictionary<string, string> auxiliaryParams) { return StartDownload(sessionKey, fileId, desiredPartSize); }

        public byte[] EndTransferFromServer(Guid sessionKey, Ticket ticket) { return EndDownload(sessionKey, ticket); }

        void ITemplateManager.AppendPart(Guid sessionKey, Ticket ticket, byte[] data) { AppendPart(sessionKey, ticket, data); }

        void ITemplateManager.GetPart(Guid sessionKey, Ticket ticket, int partNumber, ref TransferingData data) { GetPart(sessionKey, ticket, partNumber, ref data); }

        public ClaimCheckInfo GetFileClaimCheck(Guid sessionKey, string fileId)
        {
            lock (_store.Lock)
            {
                UserOf(sessionKey);
                if (!_claimChecks.ContainsKey(fileId ?? "")) throw ServiceError("Квитанция по файлу не найдена");
                return new ClaimCheckInfo();
            }
        }

        #endregion

        #region IMessageManager

        /// <summary>Messages the user sent or received, changed after the timestamp.</summary>
        public GeneralUpdateInfo GetMessageUpdates(Guid sessionKey, long timestamp)
        {
            lock (_store.Lock)
            {
                var user = UserOf(sessionKey);
                var updates = NewUpdates();
                foreach (var message in _store.Section("messages").Elements("message"))
                {
                    if ((string)message.Attribute("status") == "DRFT" || Store.MaxTs(message) <= timestamp) continue;
                    var sent = Same((string)message.Attribute("user_sender_guid"), Id(user));
                    if (!sent && !message.Elements("receiver").Any(r => Same((string)r.Attribute("user_guid"), Id(user)))) continue;
                    var x = Store.Changed(message, timestamp);
                    x.SetAttributeValue("type", sent ? "SENT" : "INBX");
                    x.SetAttributeValue("state", sent ? "OPND" : "NEWM");
                    updates.Add(x);
                }
                return new GeneralUpdateInfo { XmlUpdatesCompressedStream = Gzip.PackXml(updates) };
            }
        }

        XElement OwnMessage(XElement user, Guid messageId)
        {
            var message = _store.Section("messages").Elements("message")
                .FirstOrDefault(m => Same(Id(m), messageId) && Same((string)m.Attribute("user_sender_guid"), Id(user)));
            if (message == null) throw ServiceError("Сообщение не найдено на сервере");
            return message;
        }

        /// <summary>Starts a message: a draft, not delivered until EndMessageWrite names its receivers.</summary>
        public long StartMessageWrite(Guid sessionKey, MessageInfo messageInfo)
        {
            lock (_store.Lock)
            {
                var user = UserOf(sessionKey);
                var message = Child(_store.Section("messages"), "message", messageInfo.MessageId);
                if (!Same((string)message.Attribute("user_sender_guid") ?? Id(user), Id(user))) throw ServiceError("Сообщение принадлежит другому пользователю");
                message.SetAttributeValue("status", "DRFT");
                message.SetAttributeValue("subject", messageInfo.Subject ?? "");
                message.SetAttributeValue("user_sender_guid", Id(user));
                message.SetAttributeValue("parentGuid", messageInfo.ParentMessageId == Guid.Empty ? null : messageInfo.ParentMessageId.ToString("D"));
                message.SetAttributeValue("importance", "NORM");
                message.SetAttributeValue("replyAllowed", "Y");
                var ts = _store.Next();
                message.SetAttributeValue("timestamp", ts);
                return ts;
            }
        }

        public void EndMessageWrite(Guid sessionKey, ReceiversInfo receiversInfo)
        {
            lock (_store.Lock)
            {
                var message = OwnMessage(UserOf(sessionKey), receiversInfo.MessageId);
                foreach (var receiver in receiversInfo.Receivers ?? new List<Guid>())
                {
                    if (_store.User(receiver.ToString("D")) == null) throw ServiceError("Получатель не найден: " + receiver);
                    if (!message.Elements("receiver").Any(r => Same((string)r.Attribute("user_guid"), receiver)))
                        message.Add(new XElement("receiver", new XAttribute("user_guid", receiver.ToString("D")), new XAttribute("timestamp", _store.Next())));
                }
                message.SetAttributeValue("status", "ACTI");
                message.SetAttributeValue("send_date", Store.Date(DateTime.Now));
                message.SetAttributeValue("timestamp", _store.Next());
                Console.WriteLine("Message '{0}' sent to {1} receiver(s)", (string)message.Attribute("subject"), message.Elements("receiver").Count());
            }
        }

        public StartTransferInfo StartTransferMessageFileToServer(Guid sessionKey, MessageFileInfo messageFileInfo, byte[] fileHash)
        {
            lock (_store.Lock)
            {
                var message = OwnMessage(UserOf(sessionKey), messageFileInfo.MessageId);
                var file = Child(message, "messageFile", messageFileInfo.FileId);
                file.SetAttributeValue("name", messageFileInfo.FileName);
                file.SetAttributeValue("type", messageFileInfo.FileType);
                var ts = _store.Next();
                file.SetAttributeValue("timestamp", ts);
                var ticket = StartUpload(sessionKey, fileHash, blob => { Keep(file, blob); return null; });
                return new StartTransferInfo { Ticket = ticket, TimestampFile = ts };
            }
        }

        public StartTransferInfo StartTransferMessageFileToServerNew(Guid sessionKey, MessageFileInfo messageFileInfo, byte[] fileHash, Dictionary<string, string> auxiliaryParams)
        {
            return StartTransferMessageFileToServer(sessionKey, messageFileInfo, fileHash);
        }

        public void EndTransferMessageFileToServer(Guid sessionKey, Ticket ticket, byte[] signature) { EndUpload(sessionKey, ticket, signature); }

        public void EndTransferMessageFileToServerNew(Guid sessionKey, Ticket ticket, byte[] signature) { EndUpload(sessionKey, ticket, signature); }

        public Ticket StartTransferMessageFileFromServer(Guid sessionKey, Guid fileId, int desiredPartSize) { return StartDownload(sessionKey, fileId, desiredPartSize); }

        public Ticket StartTransferMessageFileFromServerNew(Guid sessionKey, Guid fileId, int desiredPartSize, Dictionary<string, string> auxiliaryParams) { return StartDownload(sessionKey, fileId, desiredPartSize); }

        public byte[] EndTransferMessageFileFromServer(Guid sessionKey, Ticket ticket) { return EndDownload(sessionKey, ticket); }

        public void AppendMessageFilePart(Guid sessionKey, Ticket ticket, byte[] data) { AppendPart(sessionKey, ticket, data); }

        public void GetMessageFilePart(Guid sessionKey, Ticket ticket, int partNumber, ref TransferingData data) { GetPart(sessionKey, ticket, partNumber, ref data); }

        #endregion

        #region IGeneralManager

        /// <summary>Updates of one kind (RequestType) changed after Timestamp.</summary>
        public GeneralUpdateInfo GeneralGetUpdates(Guid sessionKey, Dictionary<string, string> auxiliaryParams)
        {
            lock (_store.Lock)
            {
                var user = UserOf(sessionKey);
                var pid = ParticipantOf(user);
                long since;
                long.TryParse(Param(auxiliaryParams, "Timestamp"), NumberStyles.Integer, CultureInfo.InvariantCulture, out since);
                var updates = NewUpdates();
                Func<string, string, IEnumerable<XElement>> changed = (section, name) =>
                    _store.Section(section).Elements(name).Where(e => Store.MaxTs(e) > since).Select(e => Store.Changed(e, since));
                Func<string, string, IEnumerable<XElement>> own = (section, name) =>
                    changed(section, name).Where(e => Same((string)_store.FindById(section, Id(e))?.Attribute("owner"), pid));
                switch (Param(auxiliaryParams, "RequestType"))
                {
                    case "Certificates": updates.Add(changed("certificates", "certificate")); break;
                    case "StoreFiles": updates.Add(own("storeFiles", "storeFile")); break;
                    case "LocalFiles": updates.Add(own("localFiles", "localFile")); break;
                    case "Decision": updates.Add(changed("decisions", "decision")); break;
                    case "NormDoc": updates.Add(changed("normDocs", "normDoc")); break;
                    case "RequestCalendar": updates.Add(changed("requestCalendars", "requestCalendar")); break;
                    case "ServerSettings": updates.Add(changed("serverSettings", "serverSettings")); break;
                    case "TemplateBlank": updates.Add(changed("templateBlanks", "templateBlank")); break;
                    case "UserParticipant": updates.Add(changed("participants", "participant")); break;
                    case "TemplateParticipantState": updates.Add(ParticipantStates(pid, since)); break;
                    default: throw ServiceError("Неизвестный тип запроса: " + Param(auxiliaryParams, "RequestType"));
                }
                return new GeneralUpdateInfo { XmlUpdatesCompressedStream = Gzip.PackXml(updates) };
            }
        }

        /// <summary>
        /// For each request template sent to a child organisation: the state of that organisation's latest response file
        /// for the template ("RQSD" while there is none).
        /// </summary>
        IEnumerable<XElement> ParticipantStates(string pid, long since)
        {
            var children = _store.Children(pid);
            foreach (var request in _store.Section("requests").Elements("request"))
            foreach (var receiver in request.Elements("receiver"))
            {
                var child = (string)receiver.Attribute("participantId");
                if (!children.Any(c => Same(c, child))) continue;
                foreach (var template in request.Elements("template"))
                {
                    var files = request.Elements("response").Where(r => Same((string)r.Attribute("owner"), child))
                        .Elements("responseFile").Where(f => Same((string)f.Attribute("templateId"), Id(template))).Elements("file").ToList();
                    var state = files.Elements("state").OrderBy(Store.Ts).LastOrDefault();
                    var ts = new[] { Store.Ts(receiver), Store.Ts(template), files.Select(Store.MaxTs).DefaultIfEmpty(0).Max() }.Max();
                    if (ts <= since) continue;
                    var x = new XElement("request", new XAttribute("templateId", Id(template)), new XAttribute("participantId", child),
                        new XAttribute("requestId", Id(request)), new XAttribute("timestamp", ts),
                        new XAttribute("periodicity", (string)request.Attribute("periodicity") ?? "REGU"),
                        new XAttribute("state", state == null ? "RQSD" : (string)state.Attribute("value")), new XAttribute("oktmo", ""));
                    DateTime sendDate;
                    if ((string)request.Attribute("periodicity") != "REGU" && DateTime.TryParseExact((string)request.Attribute("sendDate"), Store.DateFormat,
                            CultureInfo.InvariantCulture, DateTimeStyles.None, out sendDate))
                        x.SetAttributeValue("instantDate", IsoDate(new DateTime(sendDate.Year, sendDate.Month, 1)));
                    yield return x;
                }
            }
        }

        /// <summary>Bytes IntervalStartPos..IntervalEndPos (both included) of a decision, normative document or blank file, or the server image.</summary>
        public byte[] GeneralGetFilePart(Guid sessionKey, Dictionary<string, string> auxiliaryParams)
        {
            lock (_store.Lock)
            {
                UserOf(sessionKey);
                var type = Param(auxiliaryParams, "RequestType");
                if (type == "ServerSettingsImage")
                {
                    var image = _store.Section("serverSettings").Elements("serverSettings").LastOrDefault(s => (string)s.Attribute("code") == "SIMG");
                    if (image == null) throw ServiceError("Изображение сервера не задано");
                    return _store.Blobs[Id(image)].Raw;
                }
                var section = type == "Decision" ? "decisions" : type == "NormDoc" ? "normDocs" : type == "TemplateBlank" ? "templateBlanks" : null;
                var fileId = Param(auxiliaryParams, "FileGuid");
                Blob blob;
                if (section == null || _store.FindById(section, fileId) == null || !_store.Blobs.TryGetValue(_store.FindById(section, fileId).Attribute("id").Value, out blob))
                    throw ServiceError("Файл не найден на сервере");
                return Range(blob.Raw, long.Parse(Param(auxiliaryParams, "IntervalStartPos"), CultureInfo.InvariantCulture),
                    long.Parse(Param(auxiliaryParams, "IntervalEndPos"), CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Type=Certificate: the certificate file with the given Id.</summary>
        public GeneralDownloadInfo GeneralDownloadData(Guid sessionKey, Dictionary<string, string> auxiliaryParams)
        {
            lock (_store.Lock)
            {
                UserOf(sessionKey);
                var certificate = Param(auxiliaryParams, "Type") == "Certificate" ? _store.FindById("certificates", Param(auxiliaryParams, "Id")) : null;
                if (certificate == null) throw ServiceError("Данные не найдены");
                return new GeneralDownloadInfo { Data = _store.Blobs[Id(certificate)].Raw };
            }
        }

        /// <summary>The user's actions (gzip of &lt;userInfoList&gt;&lt;userInfo .../&gt;), kept in the store's journal.</summary>
        public bool GeneralUploadData(Guid sessionKey, byte[] data, Dictionary<string, string> auxiliaryParams)
        {
            lock (_store.Lock)
            {
                var user = UserOf(sessionKey);
                var list = XElement.Parse(Encoding.UTF8.GetString(Gzip.Unpack(data)));
                var journal = _store.Section("userActions");
                foreach (var action in list.Elements("userInfo"))
                {
                    action.SetAttributeValue("user", Id(user));
                    journal.Add(action);
                }
                Console.WriteLine("{0} user action(s) of {1} recorded", list.Elements("userInfo").Count(), (string)user.Attribute("userCode"));
                return true;
            }
        }

        #endregion

        #region ILocalFileManager, IStoreFileManager, IReserveFileManager

        public StartTransferInfo StartTransferLocalFileToServer(Guid sessionKey, LocalFileInfo localFileInfo, byte[] fileHash)
        {
            lock (_store.Lock)
            {
                var user = UserOf(sessionKey);
                var file = Child(_store.Section("localFiles"), "localFile", localFileInfo.FileId);
                file.SetAttributeValue("owner", ParticipantOf(user));
                file.SetAttributeValue("templateId", localFileInfo.TemplateId.ToString("D"));
                file.SetAttributeValue("requestId", localFileInfo.RequestId.ToString("D"));
                file.SetAttributeValue("localFileName", localFileInfo.FileName);
                file.SetAttributeValue("localFileMime", localFileInfo.MimeType);
                file.SetAttributeValue("localFileDate", IsoDate(new DateTime(localFileInfo.FileDate)));
                file.SetAttributeValue("localFileLength", localFileInfo.FileLength);
                file.SetAttributeValue("localFileStatus", localFileInfo.FileStatus);
                file.SetAttributeValue("comments", localFileInfo.Comments ?? "");
                file.SetAttributeValue("name", (string)user.Attribute("name"));
                file.SetAttributeValue("createUser", Id(user));
                var ts = _store.Next();
                file.SetAttributeValue("timestamp", ts);
                return new StartTransferInfo { Ticket = StartUpload(sessionKey, fileHash, blob => { Keep(file, blob); return null; }), TimestampFile = ts };
            }
        }

        public void EndTransferLocalFileToServer(Guid sessionKey, Ticket ticket, byte[] signature) { EndUpload(sessionKey, ticket, signature); }

        public Ticket StartTransferLocalFileFromServer(Guid sessionKey, Guid fileId, int desiredPartSize) { return StartDownload(sessionKey, fileId, desiredPartSize); }

        /// <summary>A repository file comes with the server's detached signature over the bytes as transferred (the client checks it).</summary>
        public byte[] EndTransferLocalFileFromServer(Guid sessionKey, Ticket ticket)
        {
            Transfer t = null;
            lock (_store.Lock)
                if (ticket != null) _transfers.TryGetValue(ticket.TicketId, out t);
            EndDownload(sessionKey, ticket);
            return _receipts.SignDetached(t.Download.Transfer);
        }

        public void AppendLocalFilePart(Guid sessionKey, Ticket ticket, byte[] data) { AppendPart(sessionKey, ticket, data); }

        public void GetLocalFilePart(Guid sessionKey, Ticket ticket, int partNumber, ref TransferingData data) { GetPart(sessionKey, ticket, partNumber, ref data); }

        public StartTransferInfo StartTransferStoreFileToServer(Guid sessionKey, StoreFileInfo storeFileInfo, byte[] fileHash)
        {
            lock (_store.Lock)
            {
                var user = UserOf(sessionKey);
                var file = Child(_store.Section("storeFiles"), "storeFile", storeFileInfo.FileId);
                file.SetAttributeValue("owner", ParticipantOf(user));
                file.SetAttributeValue("comments", storeFileInfo.Comments ?? "");
                file.SetAttributeValue("name", (string)user.Attribute("name"));
                file.SetAttributeValue("createUser", Id(user));
                file.SetAttributeValue("storeFileStatus", storeFileInfo.FileStatus);
                file.SetAttributeValue("storeFileDate", IsoDate(new DateTime(storeFileInfo.FileDate)));
                file.SetAttributeValue("storeFileName", storeFileInfo.FileName);
                file.SetAttributeValue("storeFileMime", storeFileInfo.MimeType);
                file.SetAttributeValue("storeFileLength", storeFileInfo.FileLength);
                var ts = _store.Next();
                file.SetAttributeValue("timestamp", ts);
                return new StartTransferInfo { Ticket = StartUpload(sessionKey, fileHash, blob => { Keep(file, blob); return null; }), TimestampFile = ts };
            }
        }

        public void EndTransferStoreFileToServer(Guid sessionKey, Ticket ticket, byte[] signature) { EndUpload(sessionKey, ticket, signature); }

        public void EndTransferStoreFileToServerNew(Guid sessionKey, Ticket ticket, byte[] signature) { EndUpload(sessionKey, ticket, signature); }

        public void AppendStoreFilePart(Guid sessionKey, Ticket ticket, byte[] data) { AppendPart(sessionKey, ticket, data); }

        public void GetStoreFilePart(Guid sessionKey, Ticket ticket, int partNumber, ref TransferingData data) { GetPart(sessionKey, ticket, partNumber, ref data); }

        public StartTransferInfo StartTransferReserveFileToServer(Guid sessionKey, ReserveTemplateFileInfo storeFileInfo, byte[] fileHash)
        {
            lock (_store.Lock)
            {
                var user = UserOf(sessionKey);
                var file = Child(_store.Section("reserveFiles"), "reserveFile", storeFileInfo.GUID);
                file.SetAttributeValue("owner", Id(user));
                file.SetAttributeValue("fileName", storeFileInfo.FileName);
                file.SetAttributeValue("fileSize", storeFileInfo.FileSize);
                file.SetAttributeValue("fileDate", IsoDate(storeFileInfo.FileDate));
                file.SetAttributeValue("templateCode", storeFileInfo.TemplateCode);
                file.SetAttributeValue("mime", storeFileInfo.Mime);
                file.SetAttributeValue("status", "UPLD");
                file.SetAttributeValue("statusName", "Загружается");
                file.SetAttributeValue("statusComment", storeFileInfo.StatusComment ?? "");
                var ts = _store.Next();
                file.SetAttributeValue("timestamp", ts);
                return new StartTransferInfo
                {
                    Ticket = StartUpload(sessionKey, fileHash, blob =>
                    {
                        Keep(file, blob);
                        file.SetAttributeValue("status", "RECV");
                        file.SetAttributeValue("statusName", "Получен");
                        return null;
                    }),
                    TimestampFile = ts
                };
            }
        }

        public void EndTransferReserveFileToServer(Guid sessionKey, Ticket ticket, byte[] signature) { EndUpload(sessionKey, ticket, signature); }

        public void AppendReserveFilePart(Guid sessionKey, Ticket ticket, byte[] data) { AppendPart(sessionKey, ticket, data); }

        /// <summary>The reserve platform files the user uploaded.</summary>
        public List<ReserveTemplateFileInfo> GetUploadedReserveFiles(Guid sessionKey)
        {
            lock (_store.Lock)
            {
                var user = UserOf(sessionKey);
                return _store.Section("reserveFiles").Elements("reserveFile").Where(f => Same((string)f.Attribute("owner"), Id(user)))
                    .Select(f => new ReserveTemplateFileInfo
                    {
                        GUID = new Guid(Id(f)),
                        FileName = (string)f.Attribute("fileName"),
                        FileSize = (long?)f.Attribute("fileSize") ?? 0,
                        FileDate = (DateTime?)f.Attribute("fileDate") ?? DateTime.MinValue,
                        Status = (string)f.Attribute("status"),
                        StatusName = (string)f.Attribute("statusName"),
                        StatusComment = (string)f.Attribute("statusComment"),
                        TemplateCode = (string)f.Attribute("templateCode"),
                        UserCode = (string)user.Attribute("userCode"),
                        UserName = (string)user.Attribute("name"),
                        Mime = (string)f.Attribute("mime")
                    }).ToList();
            }
        }

        #endregion

        #region IUpdater

        /// <summary>The seed's newest update package, marked required when it is newer than the caller's version (Major, Minor, Build, Revision).</summary>
        public UpdateInfo CheckUpdates(Guid sessionKey, Dictionary<string, string> auxiliaryParams)
        {
            lock (_store.Lock)
            {
                UserOf(sessionKey);
                var package = _store.Section("updates").Elements("update").OrderBy(u => new Version((string)u.Attribute("version"))).LastOrDefault();
                if (package == null) return null;
                Version current;
                try
                {
                    current = new Version(int.Parse(Param(auxiliaryParams, "Major")), int.Parse(Param(auxiliaryParams, "Minor")),
                        int.Parse(Param(auxiliaryParams, "Build")), int.Parse(Param(auxiliaryParams, "Revision")));
                }
                catch (Exception)
                {
                    throw new FaultException<UpdateFault>(new UpdateFault { Message = "Не указана версия приложения" }, "Не указана версия приложения");
                }
                var blob = _store.Blobs[Id(package)];
                var version = new Version((string)package.Attribute("version"));
                return new UpdateInfo
                {
                    Version = version,
                    Guid = new Guid(Id(package)),
                    FileName = (string)package.Attribute("fileName"),
                    FileDate = DateTime.ParseExact((string)package.Attribute("date"), Store.DateFormat, CultureInfo.InvariantCulture),
                    UpdateType = (string)package.Attribute("type") ?? "REGL",
                    Description = (string)package.Attribute("description") ?? "",
                    FileLength = blob.Raw.Length,
                    Hash = Gzip.Md5(blob.Raw),
                    IsUpdateRequired = version > current
                };
            }
        }

        public byte[] GetUpdatePart(Guid sessionKey, Guid fileGuid, int startPos, int endPos)
        {
            lock (_store.Lock)
            {
                UserOf(sessionKey);
                var package = _store.Section("updates").Elements("update").FirstOrDefault(u => Same(Id(u), fileGuid));
                if (package == null) throw new FaultException<UpdateFault>(new UpdateFault { Message = "Обновление не найдено" }, "Обновление не найдено");
                var content = _store.Blobs[Id(package)].Raw;
                if (startPos < 0 || endPos < startPos || endPos >= content.Length)
                    throw new FaultException<UpdateFault>(new UpdateFault { Message = "Неверный интервал файла обновления" }, "Неверный интервал файла обновления");
                return Range(content, startPos, endPos);
            }
        }

        #endregion

        #region IFileTransferingProxy

        public void ITemplateManager_AppendPart(Guid sessionKey, Ticket ticket, byte[] data) { AppendPart(sessionKey, ticket, data); }

        public void ITemplateManager_GetPart(Guid sessionKey, Ticket ticket, int partNumber, ref TransferingData data) { GetPart(sessionKey, ticket, partNumber, ref data); }

        public void ILocalFileManager_AppendLocalFilePart(Guid sessionKey, Ticket ticket, byte[] data) { AppendPart(sessionKey, ticket, data); }

        public void ILocalFileManager_GetLocalFilePart(Guid sessionKey, Ticket ticket, int partNumber, ref TransferingData data) { GetPart(sessionKey, ticket, partNumber, ref data); }

        public void IStoreFileManager_AppendStoreFilePart(Guid sessionKey, Ticket ticket, byte[] data) { AppendPart(sessionKey, ticket, data); }

        public void IStoreFileManager_AppendReserveFilePart(Guid sessionKey, Ticket ticket, byte[] data) { AppendPart(sessionKey, ticket, data); }

        public void IStoreFileManager_GetStoreFilePart(Guid sessionKey, Ticket ticket, int partNumber, ref TransferingData data) { GetPart(sessionKey, ticket, partNumber, ref data); }

        public void IMessageManager_AppendMessageFilePart(Guid sessionKey, Ticket ticket, byte[] data) { AppendPart(sessionKey, ticket, data); }

        public void IMessageManager_GetMessageFilePart(Guid sessionKey, Ticket ticket, int partNumber, ref TransferingData data) { GetPart(sessionKey, ticket, partNumber, ref data); }

        #endregion
    }
}
