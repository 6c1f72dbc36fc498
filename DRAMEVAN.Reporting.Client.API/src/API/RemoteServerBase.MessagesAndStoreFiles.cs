/*
 * Keeps the local XPO data in step with a reporting server for messages, store files and
 * certificates, and wraps the server's message and store-file transfer calls. Message nodes are
 * handed to _ProcessMessageUpdate. Store-file and certificate updates are fetched on a background
 * task, decompressed and parsed by the _Process...Updates methods, which add or refresh local
 * records and advance the matching Last...UpdateTimeStamp only after a batch succeeds. Messages,
 * message files and certificates are refreshed only when a node's server timestamp is newer than
 * the stored one. The transfer wrappers follow a start, part and end sequence tied to a Ticket.
 * They turn service and security faults into plain exceptions carrying the fault detail message,
 * and the part and end calls report an expired ticket as a false result.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DevExpress.Xpo;
using DevExpress.XtraBars.Alerter;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.API.Misc;

namespace DRAMEVAN.Reporting.Client.API
{
    public abstract partial class RemoteServerBase
    {
        /// <summary>
        /// Applies one message node from a server update to the local messages collection. A
        /// message not found by its id is created and queued for a new-message alert, unless its
        /// status is DELD or CNCL, in which case nothing is done at all. Each stage commits the
        /// session's open transaction on its own, so each stage is committed before the next one
        /// starts.
        /// </summary>
        private void _ProcessMessageUpdate(XPCollection<DRAMEVAN.Reporting.Client.DataSource.Message> messages, SafeXmlNode node, NotificationAlert<DRAMEVAN.Reporting.Client.DataSource.Message> newMessagesNotifications)
        {
            String messageGuid = node.ToString("./@id");
            String messageStatus = node.ToString("./@status");

            // Lookup matches the id against the collection by key and returns null when no loaded
            // message matches.
            DRAMEVAN.Reporting.Client.DataSource.Message message = messages.Lookup(messageGuid);
            if (message == null)
            {
                // Checked before creation, so a DELD or CNCL node for an unknown message never
                // creates a record only to delete it.
                if (messageStatus == "DELD" || messageStatus == "CNCL")
                    return;

                message = new DRAMEVAN.Reporting.Client.DataSource.Message(messages.Session);
                message.Guid = messageGuid;
                messages.Add(message);

                _AddMessageNotificationAlert(newMessagesNotifications, message);
            }
                
            // Reached here only for a message that already existed, since a new one with these
            // statuses returned above. The record is deleted and committed, and its files and the
            // SaveUserAction call are skipped.
            if (messageStatus == "DELD" || messageStatus == "CNCL")
            {
                message.Delete();
                if (message.Session.InTransaction)
                    message.Session.CommitTransaction();
                return;
            }

            // Fields are overwritten only when the node's timestamp is strictly newer. With a
            // stored 100, a node stamped 120 updates the message, while one stamped 100 leaves it
            // unchanged. The files below are still processed in both cases.
            long messageTimeStamp = node.ToInt64("./@timestamp");
            if (message.ServerTimeStamp < messageTimeStamp)
            {
                message.ServerGuid = this.ServerID;
                message.ServerName = this.ServerName;
                message.Subject = node.ToString("./@subject");
                // The send date must match the pattern day.month.year, then hour:minutes:seconds,
                // with a one- or two-digit hour.
                message.MessageDate = node.ToDateTimeFormat("./@send_date","dd.MM.yyyy H:mm:ss");
                // Every message refreshed through this path is marked INBX, whatever the node
                // says.
                message.MessageType = "INBX";
                string userSenderGuid = node.ToString("./@user_sender_guid");
                // The sender is loaded by the key that User.GetGuid builds from this server's id
                // and the sender id in the node.
                DRAMEVAN.Reporting.Client.DataSource.User messageSender = _dataAccess.LoadObject<DRAMEVAN.Reporting.Client.DataSource.User>(
                    messages.Session, DRAMEVAN.Reporting.Client.DataSource.User.GetGuid(this.ServerID, userSenderGuid));
                // A missing sender aborts the update: the error is logged, the open transaction is
                // rolled back and the method returns. The message's files and the SaveUserAction
                // call are then not processed.
                if (messageSender == null)
                {
                    Logger.Application.Error(string.Format("Не найден пользователь-отправитель сообщения {0} c GUID: {1}", message.Subject, userSenderGuid));
                    message.Session.RollbackTransaction();
                    return;
                }
                
                string importance = node.ToString("./@importance");
                // Importance values outside MessageImportance.All are stored as UNDF instead of
                // being rejected.
                if (MessageImportance.All.Contains(importance))
                    message.Importance = importance;
                else
                    message.Importance = "UNDF";
                // Only the literal N disables replies; a missing attribute or any other value
                // leaves ReplyAllowed true.
                message.ReplyAllowed = node.ToString("./@replyAllowed") == "N" ? false : true;
                message.Sender = messageSender;
                // Set last, so the stored timestamp advances only once all the fields above have
                // been written.
                message.ServerTimeStamp = messageTimeStamp;
 
            }
            // Refreshes the alert entry if this message was queued as new above; messages that
            // already existed are not added here.
            _AddMessageDataToNotificationAlert(newMessagesNotifications, message);
            if (message.Session.InTransaction)
                message.Session.CommitTransaction();

            // Attachments are handled after the message is committed, one messageFile child at a
            // time, each in the message's session.
            XmlNodeList messageFilesNodes = node.SelectNodes("./messageFile");
            for (int k = 0; k < messageFilesNodes.Count; k++)
            {
                SafeXmlNode messageFileNode = new SafeXmlNode(messageFilesNodes[k]);
                _ProcessMessageFileUpdate(message, messageFileNode);
            }

            // Records that the message was received. The deletion and missing-sender paths have
            // already returned, so this runs only for messages that are kept.
            _serverManager.InfoUserManager.SaveUserAction(this, "MESG", "RCVD", message.Guid);
        }
        
        /// <summary>
        /// Creates or refreshes one attachment of a message from a messageFile node, finding it by
        /// id among message.Files and adding a new one when it is absent. Statuses are not checked
        /// here, so every node yields a file record.
        /// </summary>
        private void _ProcessMessageFileUpdate(DRAMEVAN.Reporting.Client.DataSource.Message message, SafeXmlNode node)
        {
            String fileGuid = node.ToString("./@id");
            DRAMEVAN.Reporting.Client.DataSource.MessageFile file = message.Files.Lookup(fileGuid);
            if (file == null)
            {
                file = new DRAMEVAN.Reporting.Client.DataSource.MessageFile(message.Session);
                file.Guid = fileGuid;
                message.Files.Add(file);
            }

            long fileTimeStamp = node.ToInt64("./@timestamp");
            // Same newer-timestamp rule as for messages: name, length and type are replaced only
            // when the node's timestamp exceeds the stored one.
            if (file.ServerTimeStamp < fileTimeStamp)
            {
                file.FileName = node.ToString("./@name");
                file.FileLength = node.ToInt64("./@file_length");
                string fileType = node.ToString("./@type");
                // Types outside MessageFileTypes.All fall back to OTHR.
                if (MessageFileTypes.All.Contains(fileType))
                    file.FileType = fileType;
                else
                    file.FileType = "OTHR";
                file.ServerTimeStamp = fileTimeStamp;
            }

            // Commits per file, so each attachment is committed independently of the others.
            if (file.Session.InTransaction)
                file.Session.CommitTransaction();
        }

        #region Message uploading and downloading
        /// <summary>
        /// Opens a message write on the server and returns the id the server assigns;
        /// UploadMessageEnd finishes the sequence with the receivers. Service and security faults
        /// are rethrown as plain exceptions carrying only the fault's detail message, and any other
        /// exception passes through unchanged. The channel is closed only after a successful call.
        /// </summary>
        public long UploadMessageStart(MessageInfo messageInfo)
        {
            try
            {
                long newMessagedId = this.MessageManagerService.StartMessageWrite(_sessionKey, messageInfo);
                _CloseChannel(this.MessageManagerService.InnerChannel);
                return newMessagedId;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }

        /// <summary>
        /// Finishes the message write begun by UploadMessageStart by handing the receivers to the
        /// server. It returns nothing, so success is signalled only by the absence of an exception.
        /// </summary>
        public void UploadMessageEnd(ReceiversInfo receiversInfo)
        {
            try
            {
                this.MessageManagerService.EndMessageWrite(_sessionKey, receiversInfo);
                _CloseChannel(this.MessageManagerService.InnerChannel);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }

        /// <summary>
        /// Starts sending one message attachment, giving the server the file description and a hash
        /// of the file, and returns the server's StartTransferInfo.
        /// </summary>
        public StartTransferInfo StartMessageFileUpload(MessageFileInfo messageFileInfo, byte[] fileHash)
        {
            try
            {
                StartTransferInfo startTransferInfo = this.MessageManagerService.StartTransferMessageFileToServer(_sessionKey, messageFileInfo, fileHash);
                _CloseChannel(this.MessageManagerService.InnerChannel);
                return startTransferInfo;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }

        /// <summary>
        /// Sends one chunk under the transfer ticket. An expired ticket yields false instead of an
        /// exception, so the caller can tell it apart from service or security faults, which throw.
        /// </summary>
        public bool UploadMessageFilePart(Ticket ticket, byte[] data)
        {
            try
            {
                this.MessageManagerService.AppendMessageFilePart(_sessionKey, ticket, data);
                _CloseChannel(this.MessageManagerService.InnerChannel);
                return true;
            }
            catch (System.ServiceModel.FaultException<TicketExpiredFault> ticetExpErr)
            {
                return false;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }

        /// <summary>
        /// Finishes an attachment upload with the signature. The return value says whether the
        /// ticket was still valid. A true result can still come with fileCorrupted set when the
        /// server answered with FileCorruptedFault, so callers must check both.
        /// </summary>
        public bool EndMessageFileUpload(Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            // Assigned up front, so the success and expired-ticket paths return without setting it
            // again.
            fileCorrupted = false;
            try
            {
                this.MessageManagerService.EndTransferMessageFileToServer(_sessionKey, ticket, signature);
                _CloseChannel(this.MessageManagerService.InnerChannel);
                return true;
            }
            catch (System.ServiceModel.FaultException<TicketExpiredFault> ticetExpErr)
            {
                return false;
            }
            catch (System.ServiceModel.FaultException<FileCorruptedFault> fileCorruptedErr)
            {
                // A corrupted file still counts as a completed call: true is returned with the
                // flag raised.
                fileCorrupted = true;
                return true;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }

        /// <summary>
        /// Asks the server to start sending a stored attachment in parts of the desired size, and
        /// returns the ticket used by DownloadMessageFilePart and EndMessageFileDownload. The id
        /// must be a GUID string, or the Guid constructor throws before any service call. An
        /// invalid certificate fault is rethrown like service and security faults.
        /// </summary>
        public Ticket StartMessageFileDownload(string fileID, int desiredPartSize)
        {
            try
            {
                Ticket ticket = this.MessageManagerService.StartTransferMessageFileFromServer(_sessionKey, new Guid(fileID), desiredPartSize);
                _CloseChannel(this.MessageManagerService.InnerChannel);
                return ticket;
            }
            catch (System.ServiceModel.FaultException<CertificateInvalidFault> certErr)
            {
                throw new Exception(certErr.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }

        /// <summary>
        /// Fetches one numbered part into buffer. The service fills a TransferingData passed by
        /// reference. True means data arrived; false means the ticket expired, and buffer is then
        /// null.
        /// </summary>
        public bool DownloadMessageFilePart(Ticket ticket, int partNumber, out byte[] buffer)
        {
            try
            {
                TransferingData transferingData = new TransferingData();
                this.MessageManagerService.GetMessageFilePart(_sessionKey, ticket, partNumber, ref transferingData);
                _CloseChannel(this.MessageManagerService.InnerChannel);
                buffer = transferingData.Data;
                // A reply without data throws a plain exception that none of the typed fault
                // handlers below catches, so it reaches the caller.
                if (buffer == null)
                    throw new Exception("Сервер не вернул данные по файлу.");
                return true;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault> ticetExpErr)
            {
                buffer = null;
                return false;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }

        /// <summary>
        /// Ends a download and returns in buffer the file signature bytes the server sends back. As
        /// with parts, an expired ticket gives false and a null buffer, and a null reply throws.
        /// </summary>
        public bool EndMessageFileDownload(Ticket ticket, out byte[] buffer)
        {
            try
            {
                buffer = this.MessageManagerService.EndTransferMessageFileFromServer(_sessionKey, ticket);
                _CloseChannel(this.MessageManagerService.InnerChannel);
                if (buffer == null)
                    throw new Exception("Сервер не вернул данные по подписи файла.");
                return true;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault> ticetExpErr)
            {
                buffer = null;
                return false;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }
        #endregion

        #region Alerts
        /// <summary>
        /// Queues a newly created message for the new-message alert; called only when a message is
        /// first created locally.
        /// </summary>
        private void _AddMessageNotificationAlert(NotificationAlert<DRAMEVAN.Reporting.Client.DataSource.Message> newMessagesNotifications, DRAMEVAN.Reporting.Client.DataSource.Message message)
        {
            newMessagesNotifications.Items.Add(message);
        }

        /// <summary>
        /// Replaces the queued entry for the message at its own index, and only when it is already
        /// in the list. Messages that were not queued as new are never added.
        /// </summary>
        private void _AddMessageDataToNotificationAlert(NotificationAlert<DRAMEVAN.Reporting.Client.DataSource.Message> newMessagesNotifications, DRAMEVAN.Reporting.Client.DataSource.Message message)
        {
            if (newMessagesNotifications.Items.Contains(message))
                newMessagesNotifications.Items[newMessagesNotifications.Items.IndexOf(message)] = message;
        }

        /// <summary>
        /// Builds one alert per queued message, captioned with the NotificationAlert's caption and
        /// tagged with the message. The text is the server name, then a bold sender label with the
        /// sender's name when a sender is set, then the subject in quotes. With server Main, no
        /// sender and subject Report, it reads Main, "Report".
        /// </summary>
        private List<AlertInfo> _GetNormDocAlertInfo(NotificationAlert<DRAMEVAN.Reporting.Client.DataSource.Message> newMessagesNotifications)
        {
            List<AlertInfo> alertInfoList = new List<AlertInfo>();
            string text = string.Empty;
            AlertInfo alertInfo;
            foreach (DRAMEVAN.Reporting.Client.DataSource.Message message in newMessagesNotifications.Items)
            {
                text = string.Format("{0}, {1}\"{2}\"", ServerName, message.Sender != null ? string.Format("<b>От:</b> {0}, ", message.Sender.Name) : string.Empty, message.Subject);
                alertInfo = new AlertInfo(newMessagesNotifications.Caption, text);
                alertInfo.Image = Properties.Resources.message_32;
                alertInfo.Tag = message;
                alertInfoList.Add(alertInfo);
            }
            return alertInfoList;
        }

        private void _AddAlerts(NotificationAlert<DRAMEVAN.Reporting.Client.DataSource.Message> newMessagesNotifications)
        {
            // Posts every alert built from the queue to AlertsManager.Global; an empty queue posts
            // nothing.
            List<AlertInfo> alertInfoList = _GetNormDocAlertInfo(newMessagesNotifications);
            if (alertInfoList.Count > 0)
            {
                foreach (AlertInfo alertInfo in alertInfoList)
                {
                    AlertsManager.Global.AddAlert(alertInfo);
                }
            }
        }
        #endregion

        #region Store files
        /// <summary>
        /// Starts a background fetch of store-file updates newer than
        /// LastStoreFilesUpdateTimeStamp, and does nothing when disconnected. The task field
        /// prevents overlapping requests: while one request is pending, further calls return
        /// without starting another, until _GetStoreFilesUpdatesDone clears the field.
        /// </summary>
        public void GetStoreFilesUpdatesAsync()
        {
            if (IsConnected)
            {
                Dictionary<string, string> additionalParameters = new Dictionary<string, string>();
                additionalParameters.Add("RequestType", "StoreFiles");
                additionalParameters.Add("Timestamp", LastStoreFilesUpdateTimeStamp.ToString());
                if (_getStoreFilesUpdatesAsyncTask == null)
                    _getStoreFilesUpdatesAsyncTask = _BeginTask(_GetStoreFilesUpdatesAsync, _GetStoreFilesUpdatesDone, new object[] { _sessionKey, additionalParameters });
            }
        }

        /// <summary>
        /// Runs on the task. It calls GeneralGetUpdates with the session key and parameters packed
        /// by GetStoreFilesUpdatesAsync, decompresses the XML, and stores whether
        /// _ProcessStoreFilesUpdates applied anything as the task result. Any exception is logged
        /// and stored in ResultException instead of being thrown, and the task is marked done on
        /// both paths.
        /// </summary>
        private void _GetStoreFilesUpdatesAsync(TaskData taskData)
        {
            try
            {
                // Positions match the array built in GetStoreFilesUpdatesAsync: the session key
                // first, the parameter dictionary second.
                object[] parameters = (object[])taskData.Parameters;
                GeneralUpdateInfo generalUpdates = this.GeneralManagerService.GeneralGetUpdates((Guid)parameters[0], (Dictionary<string, string>)parameters[1]);
                string xmlUpdates = Utils.DecompressString(generalUpdates.XmlUpdatesCompressedStream);
                taskData.Result = _ProcessStoreFilesUpdates(xmlUpdates);
                taskData.Done();
                _CloseChannel(this.GeneralManagerService.InnerChannel);
            }
            catch (Exception err)
            {
                Logger.Application.Error(Errors.FormatError(err, UserLogin));
                taskData.ResultException = err;
                taskData.Done();
            }
        }

        /// <summary>
        /// Completion handler. The pending-task field is cleared first, so the next
        /// GetStoreFilesUpdatesAsync can start. _OnGotUpdates(true) fires only when the batch
        /// applied something, while the last-check time is recorded after any error-free run. An
        /// error reports failure with its message and leaves that time unchanged.
        /// </summary>
        private void _GetStoreFilesUpdatesDone(object result)
        {
            _getStoreFilesUpdatesAsyncTask = null;
            TaskData taskData = (result as TaskData);
            if (taskData.ResultException == null)
            {
                if (SafeConvert.ToBoolean(taskData.Result))
                    _OnGotUpdates(true, string.Empty);

                _lastGetStoreFilesUpdatesTime = DateTime.Now;
                this._SetStatus(string.Empty);
            }
            else
                _OnGotUpdates(false, taskData.ResultException.Message);
        }

        /// <summary>
        /// Parses the update XML and adds, in one unit of work, the store files the local database
        /// does not have yet; existing files are skipped rather than refreshed. Returns true only
        /// when at least one storeFile node was present and the loop finished without error. Empty
        /// XML, no nodes or a failure give false and keep LastStoreFilesUpdateTimeStamp as it was,
        /// so the next request sends the same Timestamp again.
        /// </summary>
        private bool _ProcessStoreFilesUpdates(string xml)
        {
            if (DRAMEVAN.Tools.Common.Helpers.Utils.IsEmpty(xml))
                return false;

            // The root's timestamp attribute becomes the new update mark, and its storeFile
            // children are the records.
            SafeXmlNode doc = new SafeXmlNode(new XmlDocument() { InnerXml = xml }.DocumentElement);
            long updateTimeStamp = doc.ToInt64("./@timestamp");
            XmlNodeList storeFilesNodes = doc.SelectNodes("./storeFile");
            if (storeFilesNodes.Count > 0)
            {
                Guid progressGuid = Guid.NewGuid();
                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        // Progress runs from 0 to the node count under a fresh id that is shared
                        // by every report of this batch.
                        _OnReportProgressStart(progressGuid, ReportProgressStartEventArgs.ProgressType.StoreFile, 0, storeFilesNodes.Count);
                        int i;
                        SafeXmlNode node;
                        DRAMEVAN.Reporting.Client.DataSource.StorageFile storeFile;
                        DRAMEVAN.Reporting.Client.DataSource.StorageFile newStoreFile;
                        DRAMEVAN.Reporting.Client.DataSource.FileVersion newStoreFileVersion;
                        DRAMEVAN.Reporting.Client.DataSource.FileStateHistory newFileState;
                        for (i = 0; i < storeFilesNodes.Count; i++)
                        {
                            node = new SafeXmlNode(storeFilesNodes[i]);
                            storeFile = _dataAccess.LoadObject<DRAMEVAN.Reporting.Client.DataSource.StorageFile>(uow, node.ToString("./@id"));
                            if (Utils.IsNull(storeFile))
                            {
                                // Only ids without a local record get a new file, with a first
                                // version and an ADDD state history entry. Nodes for known ids
                                // pass without a progress report.
                                newStoreFile = new DRAMEVAN.Reporting.Client.DataSource.StorageFile(uow);
                                newStoreFile.Guid = node.ToString("./@id");
                                newStoreFile.ServerTimeStamp = node.ToInt64("./@timestamp");

                                newStoreFile.Comment = node.ToString("./@comments");
                                newStoreFile.CreatorName = node.ToString("./@name");
                                newStoreFile.CreatorGUID = node.ToString("./@createUser");
                                newStoreFile.State = node.ToString("./@storeFileStatus");
                                // Uses ToDateTime without a format, unlike the message and
                                // certificate dates, which are parsed with an explicit pattern.
                                newStoreFile.CreationTime = node.ToDateTime("./@storeFileDate");
                                newStoreFile.ServerGuid = this.ServerID;
                                newStoreFile.ServerName = this.ServerName;

                                newStoreFileVersion = new DRAMEVAN.Reporting.Client.DataSource.FileVersion(uow);
                                // Every new file starts at version 1, with a locally generated
                                // GUID in the hyphenated D form and transfer state NONE.
                                newStoreFileVersion.Guid = Guid.NewGuid().ToString("D");
                                newStoreFileVersion.FileName = node.ToString("./@storeFileName");
                                newStoreFileVersion.MimeType = node.ToString("./@storeFileMime");
                                newStoreFileVersion.Version = 1;
                                newStoreFileVersion.FileLength = node.ToInt64("./@storeFileLength");
                                newStoreFileVersion.Transfer.State = "NONE";

                                newFileState = new DRAMEVAN.Reporting.Client.DataSource.FileStateHistory(uow);
                                newFileState.State = "ADDD";
                                newFileState.StateDate = DateTime.Now;
                                newFileState.Comments = string.Empty;
                                newStoreFileVersion.StateHistory.Add(newFileState);

                                newStoreFile.FileVersion = newStoreFileVersion;                                

                                // Committed per new file, so each addition is committed before the
                                // next node is read.
                                if (uow.InTransaction)
                                    uow.CommitTransaction();

                                _OnReportProgress(progressGuid, i, ReportProgressStartEventArgs.ProgressType.StoreFile);
                            }
                        }
                        // A final report at the full count ends the progress, whether or not any
                        // node produced a new file.
                        _OnReportProgress(progressGuid, storeFilesNodes.Count, ReportProgressStartEventArgs.ProgressType.StoreFile);
                        if (uow.InTransaction)
                            uow.CommitTransaction();
                    }
                    catch (Exception err)
                    {
                        // Progress is also driven to the full count on error, so the reported
                        // progress still ends at its total. The failure is logged at Info level,
                        // errors from the rollback itself are swallowed, and false is returned.
                        _OnReportProgress(progressGuid, storeFilesNodes.Count, ReportProgressStartEventArgs.ProgressType.StoreFile);
                        Logger.Application.Info(string.Format("{0}, {1} : Ошибка при обновлении хранилища файлов: {2}",
                            UserLogin, ServerName, Utils.GetFullExceptionString(err)));
                        try { uow.RollbackTransaction(); } catch (Exception) { }
                        return false;
                    }
                }
                // Only a non-negative root timestamp replaces the mark; a negative one keeps the
                // previous value.
                if (updateTimeStamp >= 0)
                    LastStoreFilesUpdateTimeStamp = (updateTimeStamp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts sending a store file with its description and hash, with the same fault handling
        /// and channel closing as the message-file upload.
        /// </summary>
        public StartTransferInfo StartStoreFileUpload(StoreFileInfo storeFileInfo, byte[] fileHash)
        {
            try
            {
                StartTransferInfo startTransferInfo = this.StoreFileManagerService.StartTransferStoreFileToServer(_sessionKey, storeFileInfo, fileHash);
                _CloseChannel(this.StoreFileManagerService.InnerChannel);
                return startTransferInfo;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }

        /// <summary>
        /// Sends one store-file chunk. False means the ticket expired; other service and security
        /// faults throw.
        /// </summary>
        public bool UploadStoreFilePart(Ticket ticket, byte[] data)
        {
            try
            {
                this.StoreFileManagerService.AppendStoreFilePart(_sessionKey, ticket, data);
                _CloseChannel(this.StoreFileManagerService.InnerChannel);
                return true;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault> ticetExpErr)
            {
                return false;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }

        /// <summary>
        /// Finishes a store-file upload. As with EndMessageFileUpload, true with fileCorrupted set
        /// means the server answered with FileCorruptedFault, and false means the ticket expired.
        /// </summary>
        public bool EndStoreFileUpload(Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            fileCorrupted = false;
            try
            {
                this.StoreFileManagerService.EndTransferStoreFileToServer(_sessionKey, ticket, signature);
                _CloseChannel(this.StoreFileManagerService.InnerChannel);
                return true;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault> ticetExpErr)
            {
                return false;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.FileCorruptedFault> fileCorruptedErr)
            {
                fileCorrupted = true;
                return true;
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault> srvcFault)
            {
                throw new Exception(srvcFault.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> secFault)
            {
                throw new Exception(secFault.Detail.Message);
            }
        }
        #endregion

        #region Certificates
        /// <summary>
        /// Certificate counterpart of GetStoreFilesUpdatesAsync. It sends RequestType Certificates
        /// and the last certificate timestamp, and uses its own pending-task field, so a pending
        /// store-file request and a pending certificate request do not block each other here.
        /// </summary>
        public void GetCertificatesUpdatesAsync()
        {
            if (IsConnected)
            {
                Dictionary<string, string> additionalParameters = new Dictionary<string, string>();
                additionalParameters.Add("RequestType", "Certificates");
                additionalParameters.Add("Timestamp", LastCertificatesUpdateTimeStamp.ToString());
                if (_getCertificatesUpdatesAsyncTask == null)
                    _getCertificatesUpdatesAsyncTask = _BeginTask(_GetCertificatesUpdatesAsync, _GetCertificatesUpdatesDone, new object[] { _sessionKey, additionalParameters });
            }
        }

        /// <summary>
        /// Unlike the store-file task, it closes the channel right after the service call, before
        /// decompression. It also logs the payload length and completion to the certificates log.
        /// The boolean result of _ProcessCertiticatesUpdates becomes the task result.
        /// </summary>
        private void _GetCertificatesUpdatesAsync(TaskData taskData)
        {
            try
            {
                taskData.SetStatus("Проверка обновлений...");
                object[] parameters = (object[])taskData.Parameters;
                GeneralUpdateInfo generalUpdates = this.GeneralManagerService.GeneralGetUpdates((Guid)parameters[0], (Dictionary<string, string>)parameters[1]);
                _CloseChannel(this.GeneralManagerService.InnerChannel);
                string xmlUpdates = Utils.DecompressString(generalUpdates.XmlUpdatesCompressedStream);
                Logger.Certificates.Info(string.Format("{0}, {1} : Обновление получено, длина : {2}", Login, ServerName, xmlUpdates.Length));
                taskData.Result = _ProcessCertiticatesUpdates(xmlUpdates);
                Logger.Certificates.Info(string.Format("{0}, {1} : Обновление обработано", Login, ServerName));
                taskData.Done();
            }
            catch (Exception err)
            {
                Logger.Certificates.Error(Errors.FormatError(err, UserLogin));
                taskData.ResultException = err;
                taskData.Done();
            }
        }

        /// <summary>
        /// Clears the pending-task field first. On success it raises _OnGotCertificateUpdates(true)
        /// only if something was applied, and records the check time. On error it sets an error
        /// status and reports failure with the exception message.
        /// </summary>
        private void _GetCertificatesUpdatesDone(object result)
        {
            _getCertificatesUpdatesAsyncTask = null;
            TaskData taskData = (result as TaskData);
            if (taskData.ResultException == null)
            {
                if (SafeConvert.ToBoolean(taskData.Result))
                    _OnGotCertificateUpdates(true, string.Empty);

                _lastGetCertificatesUpdatesTime = DateTime.Now;
                this._SetStatus(string.Empty);
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений!");            
                _OnGotCertificateUpdates(false, taskData.ResultException.Message);
            }
        }

        /// <summary>
        /// Parses certificate XML and applies each certificate node through the user-data unit of
        /// work. Returns true once at least one node was handled without error, and then advances
        /// LastCertificatesUpdateTimeStamp if the root timestamp is non-negative. Empty XML, no
        /// nodes or an exception give false and keep the old mark. Exceptions are logged here and
        /// not rethrown, so the task sees a normal false result.
        /// </summary>
        private bool _ProcessCertiticatesUpdates(string xml)
        {
            if (Utils.IsEmpty(xml))
                return false;

            SafeXmlNode doc = new SafeXmlNode(new XmlDocument() { InnerXml = xml }.DocumentElement);
            long updateTimeStamp = doc.ToInt64("./@timestamp");
            XmlNodeList certificatesNodes = doc.SelectNodes("./certificate");
            if (certificatesNodes.Count > 0)
            {
                using (UnitOfWork uow = _dataAccess.GetUserDataUnitOfWork())
                {
                    try
                    {
                        // All local certificates of the unit of work are loaded once, so each node
                        // can be matched by id through Lookup.
                        XPCollection<DRAMEVAN.Reporting.Client.DataSource.CertificateInfo> existingCertificates = new XPCollection<DRAMEVAN.Reporting.Client.DataSource.CertificateInfo>(uow);
                        for (int i = 0; i < certificatesNodes.Count; i++)
                        {
                            SafeXmlNode certificateNode = new SafeXmlNode(certificatesNodes[i]);
                            _ProcessCertificateUpdate(existingCertificates, certificateNode);
                        }
                        if (uow.InTransaction)
                            uow.CommitTransaction();
                    }
                    catch (Exception err)
                    {
                        Logger.Certificates.Error(Errors.FormatError(err, UserLogin));
                        return false;
                    }
                }
                if (updateTimeStamp >= 0)
                    LastCertificatesUpdateTimeStamp = (updateTimeStamp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies one certificate node. A DELE status returns before the lookup, so such a
        /// certificate is neither created, updated nor removed locally. Otherwise a missing
        /// certificate is created, and its fields are replaced only when the node's timestamp is
        /// newer than the stored one.
        /// </summary>
        private void _ProcessCertificateUpdate(XPCollection<DRAMEVAN.Reporting.Client.DataSource.CertificateInfo> cerificates, SafeXmlNode node)
        {
            String certificateGuid = node.ToString("./@id");
            String certificateStatus = node.ToString("./@status");
            if (certificateStatus == "DELE")
                return;

            DRAMEVAN.Reporting.Client.DataSource.CertificateInfo certificate = cerificates.Lookup(certificateGuid);
            if (certificate == null)
            {
                certificate = new DRAMEVAN.Reporting.Client.DataSource.CertificateInfo(cerificates.Session);
                certificate.Guid = certificateGuid;
                cerificates.Add(certificate);
            }            

            long certificateTimeStamp = node.ToInt64("./@timestamp");
            if (certificate.ServerTimeStamp < certificateTimeStamp)
            {
                certificate.ServerGuid = ServerID;
                certificate.Name = node.ToString("./@name");
                certificate.Issuer = node.ToString("./@issuer");
                certificate.Serial = node.ToString("./@serial");
                // Validity dates use the same day.month.year hour:minutes:seconds pattern as
                // message dates; RevokedOn and ExpireNotified stay raw strings.
                certificate.NotAfter = node.ToDateTimeFormat("./@notAfter", "dd.MM.yyyy H:mm:ss");
                certificate.NotBefore = node.ToDateTimeFormat("./@notBefore", "dd.MM.yyyy H:mm:ss");
                certificate.RevokedOn = node.ToString("./@revokedOn");
                certificate.Status = certificateStatus;
                certificate.ExpireNotified = node.ToString("./@expireNotified");
                certificate.Store = node.ToString("./@store");
            }

            // Commits per certificate, so each processed node is committed even if a later one
            // throws.
            if (certificate.Session.InTransaction)
                certificate.Session.CommitTransaction();
        }

        /// <summary>
        /// Fetches one certificate by id through the general download call with Type Certificate.
        /// There is no fault handling here: service faults reach the caller as they are, and the
        /// channel is closed only when the call returns. It uses the SessionKey property rather
        /// than the _sessionKey field read by the other calls.
        /// </summary>
        public GeneralDownloadInfo DownloadCertificate(string guid)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("Type", "Certificate");
            parameters.Add("Id", guid);
            GeneralDownloadInfo certResult = this.GeneralManagerService.GeneralDownloadData(this.SessionKey, parameters);
            _CloseChannel(this.GeneralManagerService.InnerChannel);
            return certResult;
        }
        #endregion
    }
}
