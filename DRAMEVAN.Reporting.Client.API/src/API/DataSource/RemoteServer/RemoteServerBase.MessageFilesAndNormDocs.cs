/*
 * Handles the client side of message transfer, message-file and norm-document file transfer, and
 * update checks for norm documents and the request calendar against a remote server through WCF
 * service proxies. Each transfer method makes one service call and closes the proxy's inner
 * channel on success. ServiceFault and SecurityFault details become plain exceptions, and an
 * expired ticket comes back as a false return. Update checks run as background tasks: the public
 * method packs the session key and parameters, the worker fetches, decompresses and stores an XML
 * update list through an XPO unit of work, and the Done callback clears the pending-task field and
 * raises _OnGotUpdates. The stored server timestamp is sent with each request and advances only
 * after a successful pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Globalization;
using System.Xml;
using System.Net.NetworkInformation;

using DevExpress.Xpo;
using DevExpress.Xpo.DB.Exceptions;

using DRAMEVAN.Tools.Common.Client;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Config;
using DRAMEVAN.Tools.Crypto.API;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.API.DataSource.HistoryDataEngine;
using DRAMEVAN.Reporting.Client.API.Misc;
using DevExpress.XtraBars.Alerter;
using System.Drawing;
using DRAMEVAN.Reporting.Client.API.Properties;
using System.Diagnostics;
using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;

namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
    /// <summary>
    /// Server part of remote server
    /// </summary>
    public abstract partial class RemoteServerBase
    {
        #region Helpers

        // Process message receivers data

        private void _ProcessMessageReceiversUpdate(Message message, SafeXmlNode node)
        {
            // The receiver key comes from the node's user_guid attribute and is first looked up in
            // the message's own Receivers collection, so a user already attached is not loaded or
            // added a second time.
            var UserGuid = node.ToString("./@user_guid");

            User user = message.Receivers.Lookup(UserGuid);
            if (user == null)
            {
                // The stored key combines this server's id with the remote user guid through
                // User.GetGuid, so the same remote guid seen from two servers maps to two local
                // users; the user is loaded in the message's session so it can join that message's
                // collection.
                user = Data.Global.LoadObject<User>(message.Session, User.GetGuid(ServerId, UserGuid));

                if (user != null)
                    message.Receivers.Add(user);
            }

            // When the user is not found, LoadObject may return null, and nothing is added
            // to Receivers. The commit runs only for a non-null user that has an open transaction.
            if (user != null && user.Session.InTransaction)
                user.Session.CommitTransaction();

        }

        #endregion

        #region Messages

        /// <summary>
        /// Opens a message write on the server and returns the operation id it assigns. Both
        /// ServiceFault and SecurityFault are rethrown as a plain Exception carrying only the fault
        /// detail message, so callers see one exception type for either server-side refusal.
        /// </summary>
        public long UploadMessageStart(MessageInfo messageInfo)
        {
            try
            {
                var operationId = MessageManagerService.StartMessageWrite(_sessionKey, messageInfo);
                // The inner channel is closed only after the call returns normally; a fault skips
                // this line and goes straight to the catch blocks.
                _CloseChannel(MessageManagerService.InnerChannel);
                return operationId;
            }
            catch (FaultException<ServiceFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Finishes a message write by sending the receivers list. It follows the same
        /// fault-to-Exception mapping as UploadMessageStart and returns nothing on success.
        /// </summary>
        public void UploadMessageEnd(ReceiversInfo receiversInfo)
        {
            try
            {
                MessageManagerService.EndMessageWrite(_sessionKey, receiversInfo);
                _CloseChannel(MessageManagerService.InnerChannel);
            }
            catch (FaultException<ServiceFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Asks the server to start receiving a message file, sending the file description and its
        /// hash, and returns the transfer info the server hands back; the auxiliaryParams argument
        /// is not passed to the service.
        /// </summary>
        public StartTransferInfo StartMessageFileUpload(MessageFileInfo messageFileInfo, byte[] fileHash, Dictionary<string, string> auxiliaryParams)
        {
            try
            {
                StartTransferInfo info = MessageManagerService.StartTransferMessageFileToServer(_sessionKey, messageFileInfo, fileHash);
                _CloseChannel(MessageManagerService.InnerChannel);
                return info;
            }
            catch (FaultException<ServiceFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Sends one chunk of an upload under the ticket from StartMessageFileUpload. It returns
        /// true when the chunk is accepted and false when the server reports the ticket expired, so
        /// the caller can tell a lapsed transfer apart from a real error, which still throws.
        /// </summary>
        public bool UploadMessageFilePart(Ticket ticket, byte[] data)
        {
            try
            {
                // The append goes through InvokeWithProxyPreAuthentificate, which hands the lambda
                // a service proxy, rather than through MessageManagerService directly like the
                // other calls here.
                InvokeWithProxyPreAuthentificate(service =>
                {
                    service.IMessageManager_AppendMessageFilePart(_sessionKey, ticket, data);
                });

                _CloseChannel(MessageManagerService.InnerChannel);
                return true;
            }
            catch (FaultException<TicketExpiredFault>)
            {
                return false;
            }
            catch (FaultException<ServiceFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Closes an upload by sending the file signature. The return value and fileCorrupted
        /// together give three outcomes: true and false means accepted, false means the ticket
        /// expired, and true with fileCorrupted set means the server received the transfer but
        /// rejected the content.
        /// </summary>
        public bool EndMessageFileUpload(Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            // The out parameter must be assigned on every path, including the throwing ones, so it
            // is cleared before the call.
            fileCorrupted = false;
            try
            {
                MessageManagerService.EndTransferMessageFileToServerNew(_sessionKey, ticket, signature);
                _CloseChannel(MessageManagerService.InnerChannel);
                return true;
            }
            catch (FaultException<TicketExpiredFault>)
            {
                return false;
            }
            catch (FaultException<FileCorruptedFault>)
            {
                // A corrupted file still returns true, because the transfer itself finished; only
                // the flag tells the caller to resend.
                fileCorrupted = true;
                return true;
            }
            catch (FaultException<ServiceFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Starts a download of a message file and returns the ticket for the part requests. fileId
        /// must parse as a Guid; a malformed string makes the Guid constructor throw
        /// FormatException, which no catch here handles. CertificateInvalidFault is also unwrapped
        /// to a plain Exception here.
        /// </summary>
        public Ticket StartMessageFileDownload(string fileId, int desiredPartSize, Dictionary<string, string> auxiliaryParams)
        {
            try
            {
                Ticket ticket = MessageManagerService.StartTransferMessageFileFromServer(_sessionKey, new Guid(fileId), desiredPartSize);
                _CloseChannel(MessageManagerService.InnerChannel);
                return ticket;
            }
            catch (FaultException<CertificateInvalidFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<ServiceFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Fetches one numbered part of a download into buffer. Returns true with data, false with
        /// a null buffer when the ticket has expired, and throws when the server answers without
        /// data.
        /// </summary>
        public bool DownloadMessageFilePart(Ticket ticket, int partNumber, out byte[] buffer)
        {
            try
            {
                // The part object is created up front because the service call fills it through a
                // ref parameter inside the lambda.
                TransferingData part = new TransferingData();
                InvokeWithProxyPreAuthentificate(service =>
                {
                    service.IMessageManager_GetMessageFilePart(_sessionKey, ticket, partNumber, ref part);
                });

                _CloseChannel(MessageManagerService.InnerChannel);
                buffer = part.Data;
                if (buffer == null)
                {
                    // This plain Exception is not a FaultException, so none of the catch blocks
                    // below take it and it reaches the caller as is, with buffer already set to
                    // null.
                    throw new Exception("Сервер не вернул данные по файлу.");
                }
                return true;
            }
            catch (FaultException<TicketExpiredFault>)
            {
                buffer = null;
                return false;
            }
            catch (FaultException<ServiceFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Ends a download and receives the file signature in buffer. The return and null handling
        /// match DownloadMessageFilePart: false for an expired ticket, an exception when the server
        /// sends no signature.
        /// </summary>
        public bool EndMessageFileDownload(Ticket ticket, out byte[] buffer)
        {
            try
            {
                buffer = MessageManagerService.EndTransferMessageFileFromServer(_sessionKey, ticket);
                _CloseChannel(MessageManagerService.InnerChannel);
                if (buffer == null)
                {
                    throw new Exception("Сервер не вернул данные по подписи файла.");
                }

                return true;
            }
            catch (FaultException<TicketExpiredFault>)
            {
                buffer = null;
                return false;
            }
            catch (FaultException<ServiceFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        #endregion

        #region Notification

        // Добавление сообщения на сигнализацию об обновлениях
        private void _AddMessageNotificationAlert(NotificationAlert<Message> newMessagesNotifications,
                                                  Message msg)
        {
            // The message is appended without a duplicate check, so adding the same message twice
            // yields two alerts.
            newMessagesNotifications.Items.Add(msg);
        }

        // Добавление данных сообщения на сигнализацию об обновлениях
        private void _AddMessageDataToNotificationAlert(NotificationAlert<Message> newMessagesNotifications,
                                                        Message msg)
        {
            // Only messages already in the list are touched; the found entry is overwritten in
            // place at its index, and a message that was never added is ignored.
            if (newMessagesNotifications.Items.Contains(msg))
                newMessagesNotifications.Items[newMessagesNotifications.Items.IndexOf(msg)] = msg;
        }

        // Получение данных на сигнализациях о новых сообщениях
        private List<AlertInfo> _GetNormDocAlertInfo(NotificationAlert<Message> newMessagesNotifications)
        {
            // Builds one alert per collected message, all sharing the notification caption as
            // title. The text is the server name, an optional sender part and the quoted subject,
            // for example "S1, <b>От:</b> A, \"Report\"", or "S1, \"Report\"" when Sender is null.
            List<AlertInfo> list = new List<AlertInfo>();
            foreach (Message msg in newMessagesNotifications.Items)
            {
                // Подготовка сигнализации об обновлении
                string infoLine2 = this.ServerName + ", " +
                    (msg.Sender != null ? "<b>От:</b> " + msg.Sender.Name + ", " : string.Empty) + 
                    "\"" + msg.Subject + "\"";

                AlertInfo alert = new DevExpress.XtraBars.Alerter.AlertInfo(newMessagesNotifications.Caption, infoLine2);
                alert.Image = Resources.message_32;
                alert.Tag = msg;
                list.Add(alert);
            }
            return list;
        }

        // Добавить инфо-информацию об обновлениях
        private void _AddAlerts(NotificationAlert<Message> newMessagesNotifications)
        {
            // This overload is picked by the NotificationAlert<Message> argument type; the
            // NormDocument overload further down has the same shape with a different icon and
            // text. An empty list adds no alerts.
            List<AlertInfo> list = _GetNormDocAlertInfo(newMessagesNotifications);
            if (list.Count > 0)
            {
                foreach (AlertInfo info in list)
                {
                    AlertsManager.Global.AddAlert(info);
                }
            }
        }

        // Создание истории о получении сообщений
        private void _CreateMessagesHistory(NotificationAlert<Message> newMessagesNotifications, long initialTimestamp)
        {
            // All messages of one pass share a single history group spanning from initialTimestamp
            // to the current system ticks.
            HistoryDataManager manager = new HistoryDataManager(_dataAccess);
            long timestampEnd = SysTime.Ticks;
            HistoryGroup group = manager.CreateHistoryGroup(this.ServerId, this.ServerName, initialTimestamp, timestampEnd);
            foreach (Message msg in newMessagesNotifications.Items)
            {
                // Each message gets one MESG_GOT item stamped with the same end time and the
                // current Login, not its own arrival time.
                manager.CreateHistoryItem(group, "MESG_GOT", msg.Guid, timestampEnd, Login);
            }
        }

        #endregion

        #region Normative literature

        /// <summary>
        /// Start function to search updates
        /// </summary>
        public void GetNormDocUpdatesAsync()
        {
            // Nothing is requested while disconnected. The request carries the last stored
            // norm-document timestamp so the server can send only newer changes.
            if ( this.IsConnected )
            {
                Dictionary<string, string> auxParams = new Dictionary<string, string>();
                auxParams.Add("RequestType", "NormDoc");
                auxParams.Add("Timestamp", this.LastNormDocUpdateTimeStamp.ToString());

                // The task field acts as a single-flight guard: while a check is pending, further
                // calls build the parameters but start nothing. _GetNormDocUpdatesDone resets the
                // field to null.
                if (_getNormDocUpdatesAsyncTask == null)
                {
                    // The parameter array order, session key then parameter dictionary, must match
                    // the casts in _GetNormDocUpdatesAsync.
                    _getNormDocUpdatesAsyncTask = this._BeginTask(_GetNormDocUpdatesAsync, _GetNormDocUpdatesDone, new object[]{
                        _sessionKey, auxParams
                    });
                }
            }
        }

        // Getting updates from DRAMEVAN server
        private void _GetNormDocUpdatesAsync(TaskData taskData)
        {
            try
            {
                taskData.SetStatus("Проверка обновлений...");

                object[] args = (object[])taskData.Parameters;

                // The service returns a compressed XML stream that is decompressed to a string
                // before parsing.
                string xmlUpdates = Utils.DecompressString(
                    GeneralManagerService.GeneralGetUpdates((Guid)args[0], (Dictionary<string, string>)args[1]).XmlUpdatesCompressedStream);

                // The result is the bool from _ProcessNormDocUpdates, which the callback reads
                // with SafeConvert.ToBoolean.
                taskData.Result = _ProcessNormDocUpdates(xmlUpdates);

                taskData.Done();

                _CloseChannel(GeneralManagerService.InnerChannel);
            }
            catch (Exception ex)
            {
                // Any failure, whether from the service, decompression or processing, is logged
                // and stored on the task, and Done is still called so the task completes on both
                // paths.
                LogCommonError(ex);

                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        // Callback
        private void _GetNormDocUpdatesDone(object result)
        {
            // Cleared first so a new check can start once this one has completed, whatever the
            // outcome.
            _getNormDocUpdatesAsyncTask = null;

            TaskData taskData = result as TaskData;
            if (taskData.ResultException == null)
            {
                // Listeners are notified only when processing reported stored changes; an empty
                // update list still counts as a successful check.
                if (SafeConvert.ToBoolean(taskData.Result))
                {
                    this._OnGotUpdates(true, string.Empty, UpdateType.NormDoc);
                }

                // The last-check time moves only on success, so a failed check leaves it at the
                // previous successful time.
                _lastGetNormDocUpdatesTime = this.SysTime;
                this._SetStatus(string.Empty);
            }
            else
            {
                this._SetStatus("Ошибка при проверке наличия обновлений!");
                this._OnGotUpdates(false, taskData.ResultException.Message, UpdateType.NormDoc);
            }
        }

        /// <summary>
        /// Process NormDoc updates
        /// </summary>
        private bool _ProcessNormDocUpdates(string xml)
        {
            // An empty or missing XML string means no updates and leaves the stored timestamp
            // unchanged.
            if (Utils.IsEmpty(xml))
                return false;

            // The object initializer assigns XmlResolver before InnerXml, so parsing runs with no
            // resolver and no external resources are fetched while the string is loaded.
            SafeXmlNode xmlRoot = new SafeXmlNode(new XmlDocument() { XmlResolver = null, InnerXml = xml }.DocumentElement);

            SafeXmlNode xmlVersion = xmlRoot;

            // The root timestamp is the server mark for the whole batch; it is stored only after
            // every document has been applied.
            long timestamp = xmlVersion.ToInt64("./@timestamp");

            XmlNodeList rdNodes = xmlVersion.SelectNodes("./normDoc");
            // With no normDoc elements the method returns false and does not advance the
            // timestamp.
            if (rdNodes.Count > 0)
            {
                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        // All documents go through one unit of work and one collection, so the
                        // Lookup calls in _ProcessNormDocumentUpdate see documents created earlier
                        // in the same batch.
                        XPCollection<NormDocument> normDocuments = new XPCollection<NormDocument>(uow);

                        var newNormDocsNotification = new NotificationAlert<NormDocument>("Новый документ");

                        for (int i = 0; i < rdNodes.Count; i++)
                        {
                            SafeXmlNode xmlNormDoc = new SafeXmlNode(rdNodes[i]);
                            _ProcessNormDocumentUpdate(normDocuments, xmlNormDoc, newNormDocsNotification);
                        }

                        // Each document already commits its own changes on this unit of work, so
                        // this final commit only covers anything still pending.
                        if (uow.InTransaction)
                            uow.CommitTransaction();

                        // Alerts are raised only after the loop and commit, so a batch that throws
                        // part-way shows no alerts.
                        _AddAlerts(newNormDocsNotification);
                    }
                    catch (Exception ex)
                    {
                        LogCommonError(ex);

                        try
                        {
                            // The rollback has its own try so a failed rollback cannot hide the
                            // original error, which is already logged. Documents committed before
                            // the failure stay saved; because the timestamp is not advanced, the
                            // next request resends them and the per-document timestamp check skips
                            // those already applied.
                            uow.RollbackTransaction();
                        }
                        catch
                        {
                        }

                        return false;
                    }
                }

                // A negative timestamp leaves the stored mark unchanged, while the method still
                // reports success.
                if (timestamp >= 0)
                    this.LastNormDocUpdateTimeStamp = timestamp;


                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Process norm document update
        /// </summary>
        private void _ProcessNormDocumentUpdate(XPCollection<NormDocument> normDocuments, SafeXmlNode node, NotificationAlert<NormDocument> newNormDocsNotification)
        {
            // Document data fields
            string id = node.ToString("./@id");
            // The DELD status marks a document as deleted on the server.
            string status = node.ToString("./@status");

            // Lookup works on the collection key, which is the server id stored in Guid.
            NormDocument normDoc = normDocuments.Lookup(id);
            if (normDoc == null)
            {
                // A deletion for a document that was never stored locally needs no work.
                if (status == "DELD")
                    return;

                normDoc = new NormDocument(normDocuments.Session)
                {
                    Guid = id,
                };
                normDocuments.Add(normDoc);

                // Only newly created documents go into the alert list, so changes to existing
                // documents raise no alert.
                _AddNormDocToNotificationAlert(newNormDocsNotification, normDoc);
            }

            if (status == "DELD")
            {
                // Deleted documents are committed and left at once, and their file nodes are not
                // processed.
                normDoc.Delete();

                if (normDoc.Session.InTransaction)
                    normDoc.Session.CommitTransaction();

                return;
            }

            long timestamp = node.ToInt64("./@timestamp");
            // Fields are overwritten only when the incoming timestamp is strictly newer: with a
            // stored 100, an incoming 100 changes nothing and 150 rewrites every field and stores
            // 150. This is what makes resending a batch harmless.
            if (normDoc.ServerTimeStamp < timestamp)
            {
                normDoc.ServerGuid = this.ServerId;
                normDoc.ServerName = this.ServerName;

                normDoc.DocTitle = node.ToString("./@title");
                normDoc.DocName = node.ToString("./@name");
                normDoc.ShortName = node.ToString("./@shortName");
                normDoc.DocNumber = node.ToString("./@number");
                // The date attributes are parsed with the fixed pattern day.month.year and an hour
                // without a leading zero, while isNewDate uses ToDateTime with no pattern.
                normDoc.DateSubscription = node.ToDateTimeFormat("./@dateSubscription", "dd.MM.yyyy H:mm:ss");
                normDoc.ShortContent = node.ToString("./@shortContent");
                normDoc.DateInForce = node.ToDateTimeFormat("./@dateInForce", "dd.MM.yyyy H:mm:ss");
                normDoc.DateOutForce = node.ToDateTimeFormat("./@dateOutForce", "dd.MM.yyyy H:mm:ss");
                normDoc.IsNewDate = node.ToDateTime("./@isNewDate");
                normDoc.IsActual = node.ToInt32("./@isActual");
                // Both type attributes are stored as display text produced by the decode methods,
                // not as the raw codes.
                normDoc.RegulationType = _RegulationTypeDecode(node.ToString("./@regulationType"));
                normDoc.VidType = _VidTypeDecode(node.ToString("./@vidType"));
                normDoc.ServerTimeStamp = timestamp;
            }

            // Runs for every document, but changes only documents that were added to the list as
            // new.
            _AddNormDocDataToNotificationAlert(newNormDocsNotification, normDoc);

            // The document is committed before its files are processed, so a failure in a file
            // node keeps the document row.
            if (normDoc.Session.InTransaction)
                normDoc.Session.CommitTransaction();

            // Файлы
            XmlNodeList fileNodes = node.SelectNodes("./file");
            // Files are processed even when the document fields were not newer, because each file
            // has its own timestamp check.
            for (int i = 0; i < fileNodes.Count; i++)
            {
                SafeXmlNode xmlNormDocFile = new SafeXmlNode(fileNodes[i]);
                _ProcessNormDocFilesUpdate(normDoc, xmlNormDocFile);
            }
        }

        /// <summary>
        /// Maps a regulation code to display text. A code missing from the list, including null,
        /// falls to the default text.
        /// </summary>
        private string _RegulationTypeDecode(string regType)
        {
            switch(regType)
            {
                case "ALL":
                    return "Все";
                case "GAS":
                    return "Газовая отрасль";
                case "OIL":
                    return "Сфера транспортировки нефти и нефтепродуктов";
                case "TRN":
                    return "Сфера услуг транспортных терминалов, портов, аэропортов";
                case "CON":
                    return "Сфера услуг электрической и почтовой связи";
                case "ENR":
                    return "Электроэнергетика";
                case "RLW":
                    return "Железнодорожный транспорт";
                case "ARM":
                    return "Продукция оборонного комплекса и социально значимые товары и услуги";
                case "JKH":
                    return "Сфера жилищно-коммунальных услуг";
                default:
                    return "Неизвестный тип";
            }
        }

        /// <summary>
        /// Maps a document kind code to display text, with the same default for unknown or null
        /// codes.
        /// </summary>
        private string _VidTypeDecode(string vidType)
        {
            switch (vidType)
            { 
                case "NORM_ACT":
                    return "Нормативный документ";
                case "LAW_ACT":
                    return "Законодательный акт";
                case "INFO_LETT":
                    return "Информационные письма";
                case "DOC":
                    return "Документы'";
                default:
                    return "Неизвестный тип";
            }
        }

        /// <summary>
        /// Process normative document files update
        /// </summary>
        private void _ProcessNormDocFilesUpdate(NormDocument normDoc, SafeXmlNode node)
        {
            // File data fields
            string id = node.ToString("./@id");
            string status = node.ToString("./@status");

            // Files are looked up and added only within this document's Files collection, so file
            // ids are matched per document.
            NormDocumentFile normDocFile = normDoc.Files.Lookup(id);
            if (normDocFile == null)
            {
                // Same deletion rule as for documents: a deleted file that is not stored locally
                // is skipped.
                if (status == "DELD")
                    return;

                normDocFile = new NormDocumentFile(normDoc.Session)
                {
                    Guid = id,
                };
                normDoc.Files.Add(normDocFile);
            }

            if (status == "DELD")
            {
                // The deleted file is committed right away and the method returns before reading
                // any other attribute.
                normDocFile.Delete();

                if (normDocFile.Session.InTransaction)
                    normDocFile.Session.CommitTransaction();

                return;
            }

            long timestamp = node.ToInt64("./@timestamp");
            // The same strictly-newer rule as for documents, so an equal timestamp leaves the
            // stored file data alone.
            if (normDocFile.ServerTimeStamp < timestamp)
            {
                normDocFile.MimeType = node.ToString("./@mime");
                normDocFile.Comments = node.ToString("./@comments");
                normDocFile.FileName = node.ToString("./@name");
                normDocFile.FileLength = node.ToInt64("./@length");
                // The file date is not sent as its own attribute; it is derived from the server
                // timestamp through Utils.FromTicks.
                normDocFile.FileDate = Utils.FromTicks(timestamp);
                normDocFile.ServerTimeStamp = timestamp;
            }

            if (normDocFile.Session.InTransaction)
                normDocFile.Session.CommitTransaction();
        }

        /// <summary>
        /// Fetches a byte range of a norm-document file through the general service. Unlike the
        /// message transfers, a ServiceFault here returns false with a null buffer instead of
        /// throwing. The range bounds are sent as strings built with the current culture.
        /// </summary>
        public bool DownloadFilePartNormDoc(out byte[] buffer, string guid, long StartPos, long EndPos)
        {
            try
            {
                Dictionary<string, string> auxParams = new Dictionary<string, string>();
                auxParams.Add("RequestType", "NormDoc");
                auxParams.Add("FileGuid", guid);
                auxParams.Add("IntervalStartPos", StartPos.ToString());
                auxParams.Add("IntervalEndPos", EndPos.ToString());

                buffer = GeneralManagerService.GeneralGetFilePart(_sessionKey, auxParams);

                _CloseChannel(GeneralManagerService.InnerChannel);
                if (buffer == null)
                {
                    // As in the message downloads, this plain Exception bypasses the fault catches
                    // below and reaches the caller.
                    throw new Exception("Сервер не вернул данные по файлу.");
                }
                return true;
            }
            catch (FaultException<ServiceFault>)
            {
                buffer = null;
                return false;
            }
            catch (FaultException<SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Add normDoc to notification alert
        /// </summary>
        private void _AddNormDocToNotificationAlert(NotificationAlert<NormDocument> newNormDocsNotification, NormDocument normDoc)
        {
            // The document is appended without a duplicate check.
            newNormDocsNotification.Items.Add(normDoc);
        }

        /// <summary>
        /// Add NormDocdata to notification alert
        /// </summary>
        private void _AddNormDocDataToNotificationAlert(NotificationAlert<NormDocument> newNormDocsNotification, NormDocument normDoc)
        {
            // Overwrites the entry at its index only when the document is already listed; unlisted
            // documents are ignored.
            if (newNormDocsNotification.Items.Contains(normDoc))
                newNormDocsNotification.Items[newNormDocsNotification.Items.IndexOf(normDoc)]
                        = normDoc;
        }

        /// <summary>
        /// Generate alert info for normative documents notificatuion
        /// </summary>
        private List<AlertInfo> _GetNormDocAlertInfo(NotificationAlert<NormDocument> newNormDocsNotification)
        {
            // One alert per new document: the caption is the title, the text is the server name
            // and the quoted short name followed by a comma, for example "S1, \"SN\", ".
            List<AlertInfo> list = new List<AlertInfo>();

            // The text variable is declared once outside the loop and reassigned for every
            // document, so each alert gets its own line.
            string infoLine2 = string.Empty;
            foreach (NormDocument normDoc in newNormDocsNotification.Items)
            {
                // Подготовка сигнализации об обновлении
                infoLine2 = this.ServerName + ", " +
                              "\"" +
                            normDoc.ShortName + "\", ";

                AlertInfo alert = new DevExpress.XtraBars.Alerter.AlertInfo(newNormDocsNotification.Caption, infoLine2);
                alert.Image = Resources.lesson_planning_info_64;
                alert.Tag = normDoc;
                list.Add(alert);
            }
            return list;
        }

        /// <summary>
        /// Add notification alert
        /// </summary>
        private void _AddAlerts(NotificationAlert<NormDocument> newNormDocsNotification)
        {
            // Chosen over the Message overload by the NotificationAlert<NormDocument> argument; no
            // alerts are added when nothing new was collected.
            List<AlertInfo> list = this._GetNormDocAlertInfo(newNormDocsNotification);
            if (list.Count > 0)
            {
                foreach (AlertInfo info in list)
                {
                    AlertsManager.Global.AddAlert(info);
                }
            }
        }

        #endregion

        #region Request calendar

        /// <summary>
        /// Start function to search updates
        /// </summary>
        public void GetRequestCalendarUpdatesAsync(bool forceAll)
        {
            // Same single-flight pattern as the norm-document check, plus a forceAll switch.
            if ( this.IsConnected )
            {
                // Resetting the stored timestamp to 0 asks the server for the full calendar rather
                // than only newer changes. The reset takes effect before the pending-task test, so
                // it stays in place even if no new task starts now.
                if (forceAll)
                    this.LastRequestCalendarUpdateTimeStamp = 0;

                Dictionary<string, string> auxParams = new Dictionary<string, string>();
                auxParams.Add("RequestType", "RequestCalendar");
                // The timestamp is formatted with the invariant culture, so the number text does
                // not depend on the user's locale settings.
                auxParams.Add("Timestamp", this.LastRequestCalendarUpdateTimeStamp.ToString(CultureInfo.InvariantCulture));

                if (_getRequestCalendarUpdatesAsyncTask == null)
                {
                    _getRequestCalendarUpdatesAsyncTask = this._BeginTask(_GetRequestCalendarUpdatesAsync, _GetRequestCalendarUpdatesDone, new object[]{
                        _sessionKey, auxParams
                    });
                }
            }
        }

        // Getting updates from DRAMEVAN server
        private void _GetRequestCalendarUpdatesAsync(TaskData taskData)
        {
            try
            {
                taskData.SetStatus("Проверка обновлений...");

                object[] args = (object[])taskData.Parameters;

                // Parameter order matches the array built in GetRequestCalendarUpdatesAsync:
                // session key first, then the parameter dictionary.
                GeneralUpdateInfo info = GeneralManagerService.GeneralGetUpdates((Guid)args[0], (Dictionary<string, string>)args[1]);
                // The channel is closed right after the service call returns, before decompression
                // and processing, and again after Done.
                _CloseChannel(GeneralManagerService.InnerChannel);
                var xmlUpdates = Utils.DecompressString(info.XmlUpdatesCompressedStream);

                taskData.Result = _ProcessRequestCalendarUpdates(xmlUpdates);

                taskData.Done();

                _CloseChannel(GeneralManagerService.InnerChannel);
            }
            catch (Exception ex)
            {
                // Errors are logged through Logger.Application here, then stored on the task
                // before Done, so the callback sees them.
                Logger.Application.Error(Errors.FormatError(ex, "Application"));

                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        // Callback
        private void _GetRequestCalendarUpdatesDone(object result)
        {
            // Clears the guard so the next check can start, then reports success or failure with
            // UpdateType.Request.
            _getRequestCalendarUpdatesAsyncTask = null;

            TaskData taskData = result as TaskData;
            if (taskData.ResultException == null)
            {
                if (SafeConvert.ToBoolean(taskData.Result))
                {
                    this._OnGotUpdates(true, string.Empty, UpdateType.Request);
                }

                // The last-check time is recorded only when the check succeeded.
                _lastGetRequestCalendarUpdatesTime = this.SysTime;
                this._SetStatus(string.Empty);
            }
            else
            {
                this._SetStatus("Ошибка при проверке наличия обновлений!");
                this._OnGotUpdates(false, taskData.ResultException.Message, UpdateType.Request);
            }
        }

        /// <summary>
        /// Process RequestCalendar updates
        /// </summary>
        private bool _ProcessRequestCalendarUpdates(string xml)
        {
            // Follows the same structure as _ProcessNormDocUpdates, but without alerts: empty XML
            // or no requestCalendar elements returns false and keeps the stored timestamp.
            if (Utils.IsEmpty(xml))
                return false;

            // XmlResolver is set to null before the XML is loaded, so parsing fetches nothing
            // external.
            SafeXmlNode xmlRoot = new SafeXmlNode(new XmlDocument() { XmlResolver = null, InnerXml = xml }.DocumentElement);

            SafeXmlNode xmlVersion = xmlRoot;

            long timestamp = xmlVersion.ToInt64("./@timestamp");

            XmlNodeList rdNodes = xmlVersion.SelectNodes("./requestCalendar");
            if (rdNodes.Count > 0)
            {
                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        // One collection in one unit of work holds every calendar item of the
                        // batch for the per-item update calls.
                        XPCollection<RequestCalendar> requestCalendars = new XPCollection<RequestCalendar>(uow);
                        for (int i = 0; i < rdNodes.Count; i++)
                        {
                            SafeXmlNode xmlNormDoc = new SafeXmlNode(rdNodes[i]);
                            _ProcessRequestCalendarUpdate(requestCalendars, xmlNormDoc);
                        }
                        if (uow.InTransaction)
                            uow.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        LogCommonError(ex);

                        try
                        {
                            // The rollback failure is swallowed so the logged original error
                            // stands. False is returned without advancing the timestamp, so the
                            // same range is requested again.
                            uow.RollbackTransaction();
                        }
                        catch
                        {
                        }

                        return false;
                    }
                }

                // The batch timestamp is stored only after a full successful pass and only when it
                // is not negative.
                if (timestamp >= 0)
                    this.LastRequestCalendarUpdateTimeStamp = timestamp;

                return true;
            }
            else
                return false;
        }
        #endregion
    }
}
