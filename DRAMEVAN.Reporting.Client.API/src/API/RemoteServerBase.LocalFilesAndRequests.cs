/*
 * Polls the server for two kinds of updates and moves file content in both directions. A
 * local-file update check and a request update check each start a background task with
 * `_BeginTask`, giving it a worker and a completion callback. The worker fetches compressed XML,
 * decompresses it, merges it into local storage through an XPO `UnitOfWork` and stores a bool
 * result. The callback clears the task field and raises `_OnGotUpdates`.
 * `LastLocalFilesUpdateTimeStamp` and `LastUpdateTimeStamp` change only after a successful merge
 * and are sent with the next check. The transfer methods work on a ticket, return false when the
 * server reports the ticket expired, and rethrow other service faults as plain exceptions carrying
 * the fault detail message.
 */
using System;
using System.Collections.Generic;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.DataSource;
using System.Xml;
using DRAMEVAN.Reporting.Client.API.Misc;

namespace DRAMEVAN.Reporting.Client.API
{
    public abstract partial class RemoteServerBase
    {
        #region Работа с лог файлами
        /// <summary>
        /// Метод клиента для проверки наличия обновлений ЛФ с сервера
        /// </summary>
        public void GetLocalFilesUpdatesAsync()
        {
            // When the client is not connected the call does nothing and reports nothing, so the
            // caller gets no sign that the check was skipped.
            if (IsConnected)
            {
                // The request sent to the general service has two entries: the request type and
                // the timestamp of the last applied local-file update, converted to its string
                // form.
                Dictionary<string, string> request = new Dictionary<string, string>();
                request.Add("RequestType", "LocalFiles");
                request.Add("Timestamp", LastLocalFilesUpdateTimeStamp.ToString());
                // The task field is the guard against overlapping checks: while a check is
                // outstanding, new calls are ignored. `_GetLocalFilesUpdatesDone` sets it back to
                // null.
                if (_getLocalFilesUpdatesAsyncTask == null)
                {
                    // The parameter array is ordered session key first, request dictionary second,
                    // and `_GetLocalFilesUpdatesAsync` casts the elements by that position.
                    _getLocalFilesUpdatesAsyncTask = _BeginTask(
                        _GetLocalFilesUpdatesAsync,
                        _GetLocalFilesUpdatesDone,
                        new object[] { _sessionKey, request });
                }
            }
        }

        /// <summary>
        /// Background worker for the local-file check. Both the success path and the failure path
        /// end with `taskData.Done()`, so the completion callback runs either way.
        /// </summary>
        private void _GetLocalFilesUpdatesAsync(TaskData taskData)
        {
            try
            {
                object[] parameters = (object[])taskData.Parameters;
                // `parameters[0]` is the session key and `parameters[1]` is the request dictionary
                // built in `GetLocalFilesUpdatesAsync`.
                GeneralUpdateInfo updateInfo = GeneralManagerService.GeneralGetUpdates((Guid)parameters[0], (Dictionary<string, string>)parameters[1]);
                // The channel is closed right after the call returns, before the payload is
                // decompressed and processed.
                _CloseChannel(GeneralManagerService.InnerChannel);
                // The server sends the updates as a compressed stream; it is decompressed into the
                // XML string that `_ProcessLocalFilesUpdates` parses.
                string updateXml = Utils.DecompressString(updateInfo.XmlUpdatesCompressedStream);
                Logger.LocalFiles.Info(string.Format("{0}, {1} : Обновление получено, длина : {2}", Login, ServerName, updateXml.Length));
                // The result is true only when at least one `localFile` node was found and
                // processing did not fail; the completion callback reads it as a bool.
                taskData.Result = _ProcessLocalFilesUpdates(updateXml);
                Logger.LocalFiles.Info(string.Format("{0}, {1} : Обновление обработано", Login, ServerName));
                taskData.Done();
            }
            catch (Exception ex)
            {
                // The exception is stored on the task data instead of being rethrown, so the
                // completion callback can put the message in the status and in `_OnGotUpdates`.
                Logger.Application.Error(Tools.Common.Helpers.Errors.FormatError(ex, UserLogin));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Completion callback for the local-file check; it receives the same `TaskData` object the
        /// worker filled.
        /// </summary>
        private void _GetLocalFilesUpdatesDone(object result)
        {
            TaskData data = result as TaskData;

            // The guard is cleared before any handler is raised, so a new check can be started
            // even from inside a `_OnGotUpdates` handler.
            _getLocalFilesUpdatesAsyncTask = null;
            if (data.ResultException == null)
            {
                // При попытке проверки наличия обновлений ЛФ во время иного процесса никаких действий не предпринимаем
                // Обработка обновлений проверяется по флагу возвращаемого результата (Result)
                if (Tools.Common.Helpers.SafeConvert.ToBoolean(data.Result)) _OnGotUpdates(true, string.Empty);
                // The time of the last successful check is recorded even when the server had
                // nothing new.
                _lastGetLocalFilesUpdatesTime = DateTime.Now;
                _SetStatus(string.Empty);
            }
            else
            {
                // On failure the status shows an error and listeners get `false` with the
                // exception message. `_lastGetLocalFilesUpdatesTime` keeps its old value.
                _SetStatus("Ошибка при проверке наличия обновлений! ЛФ");
                _OnGotUpdates(false, data.ResultException.Message);
            }
        }

        /// <summary>
        /// Merges a root element that has a `timestamp` attribute and `localFile` children. Returns
        /// false for empty XML, for a document with no `localFile` nodes, or when the merge throws;
        /// otherwise returns true and advances the stored timestamp.
        /// </summary>
        private bool _ProcessLocalFilesUpdates(string xml)
        {
            if (Utils.IsEmpty(xml)) return false;

            XmlDocument doc;
            SafeXmlNode root;
            long timestamp;
            XmlNodeList localFileNodes;

            doc = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the server XML are not
            // fetched while the document loads.
            doc.XmlResolver = null;
            // Assigning `InnerXml` parses the text. Malformed XML throws here, outside the try
            // block below, so the exception reaches the worker's catch.
            doc.InnerXml = xml;
            root = new SafeXmlNode(doc.DocumentElement);
            // The root timestamp is applied to `LastLocalFilesUpdateTimeStamp` only after the
            // whole loop succeeds.
            timestamp = root.ToInt64("./@timestamp");
            localFileNodes = root.SelectNodes("./localFile");
            if (localFileNodes.Count > 0)
            {
                // A fresh id ties together the progress start and every progress report of this
                // one merge.
                Guid guid = Guid.NewGuid();
                SafeXmlNode localFileNode;
                LocalFileXLS localFile;
                Template template;

                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        // Progress is announced from 0 up to the number of `localFile` nodes.
                        _OnReportProgressStart(guid, ReportProgressStartEventArgs.ProgressType.LocalFiles, 0, localFileNodes.Count);

                        for (int i = 0; i < localFileNodes.Count; i++)
                        {
                            localFileNode = new SafeXmlNode(localFileNodes[i]);

                            // The stored object is looked up by the node's `id` attribute.
                            localFile = _dataAccess.LoadObject<LocalFileXLS>(uow, localFileNode.ToString("./@id"));

                            // Only files that are not stored yet, or are stored without a
                            // template, are filled from the node. A stored file that already has a
                            // template is skipped entirely, even if the server sent newer data for
                            // it.
                            if (Utils.IsNull(localFile) || Utils.IsNull(localFile.Template))
                            {
                                // A stored file without a template is reused and overwritten
                                // rather than created again.
                                if (Utils.IsNull(localFile)) localFile = new LocalFileXLS(uow);

                                localFile.Guid               = localFileNode.ToString("./@id");
                                localFile.MimeType           = localFileNode.ToString("./@localFileMime");
                                localFile.ServerTimeStamp    = localFileNode.ToInt64("./@timestamp");
                                localFile.FileName           = localFileNode.ToString("./@localFileName");
                                // The file type is always set to "EXCL"; the node has no attribute
                                // for it.
                                localFile.FileType           = "EXCL";
                                localFile.FileDate           = localFileNode.ToDateTime("./@localFileDate");
                                localFile.FileLength         = localFileNode.ToInt64("./@localFileLength");
                                localFile.Comment            = localFileNode.ToString("./@comments");                                
                                localFile.CreatorName        = localFileNode.ToString("./@name");
                                localFile.CreatorGUID        = localFileNode.ToString("./@createUser");
                                localFile.State              = localFileNode.ToString("./@localFileStatus");

                                // The template is looked up by the node's `templateId`. If it is
                                // not found, the file stays without a template, so the check above
                                // accepts it again and refills it on a later update.
                                template = _dataAccess.LoadObject<Template>(uow, localFileNode.ToString("./@templateId"));

                                if (!Utils.IsNull(template))
                                {
                                    template.LocalFiles.Add(localFile);
                                    // Committing after each linked file means an exception on a
                                    // later node rolls back only the changes made since the last
                                    // commit.
                                    if (uow.InTransaction) uow.CommitTransaction();

                                    // Progress is reported only for files that were linked to a
                                    // template; skipped and unlinked nodes report nothing until
                                    // the final report below.
                                    _OnReportProgress(guid, i, ReportProgressStartEventArgs.ProgressType.LocalFiles);
                                }
                            }
                        }

                        // The final report uses the full count, so the progress always reaches its
                        // end even when nodes were skipped.
                        _OnReportProgress(guid, localFileNodes.Count, ReportProgressStartEventArgs.ProgressType.LocalFiles);

                        if (uow.InTransaction) uow.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        // Progress is closed on failure as well, so listeners are not left with an
                        // open progress.
                        _OnReportProgress(guid, localFileNodes.Count, ReportProgressStartEventArgs.ProgressType.LocalFiles);
                        Logger.Application.Info(string.Format("{0}, {1} : Ошибка при обновлении сообщений ЛФ: {2}", UserLogin, ServerName,
                            Utils.GetFullExceptionString(ex)));

                        // A failing rollback is ignored so that the method still returns false
                        // instead of throwing.
                        try { uow.RollbackTransaction(); }
                        catch (Exception) { }

                        return false;
                    }
                }

                // The timestamp advances only after a successful merge. A negative root timestamp
                // leaves the stored value unchanged, so the next check sends the old one again.
                if (timestamp >= 0) LastLocalFilesUpdateTimeStamp = timestamp;

                return true;
            }

            // A document with no `localFile` nodes returns false and leaves the stored timestamp
            // unchanged.
            return false;
        }
        #endregion Работа с лог файлами

        #region Работа с файлами
        /// <summary>
        /// Метод начала пересылки файла на сервер
        /// </summary>
        /// <param name="localFileInfo">Сведения о файле ЛФ</param>
        /// <param name="fileHash">Хэш файла</param>
        /// <returns>Разрешение начала пересылки файла на сервер</returns>
        public StartTransferInfo StartLocalFileUpload(LocalFileInfo localFileInfo, byte[] fileHash)
        {
            try
            {
                // Asks the service to start an upload of the described file with its hash; the
                // returned `StartTransferInfo` is passed through unchanged.
                StartTransferInfo result = LocalFileManagerService.StartTransferLocalFileToServer(_sessionKey, localFileInfo, fileHash);
                _CloseChannel(LocalFileManagerService.InnerChannel);

                return result;
            }
            catch (System.ServiceModel.FaultException<ServiceFault> exc)
            {
                // Service and security faults are turned into a plain `Exception` that carries
                // only the fault detail message. Any other exception propagates as it is.
                throw new Exception(exc.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<SecurityFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
        }

        /// <summary>
        /// Метод выгрузки порции контента файла на сервер
        /// </summary>
        /// <param name="ticket">Проездной билет</param>
        /// <param name="data">Порция контента файла для выгрузки на сервер</param>
        /// <returns>False в случае необходимости перезапроса пропуска, True в противном случае</returns>
        public bool UploadLocalFilePart(Ticket ticket, byte[] data)
        {
            // Only `TicketExpiredFault` maps to false. `ServiceFault` and `SecurityFault` become
            // an `Exception` with the detail message, and anything else propagates unchanged.
            try
            {
                LocalFileManagerService.AppendLocalFilePart(_sessionKey, ticket, data);
                _CloseChannel(LocalFileManagerService.InnerChannel);

                return true;
            }
            catch (System.ServiceModel.FaultException<TicketExpiredFault>)
            {
                return false;
            }
            catch (System.ServiceModel.FaultException<ServiceFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<SecurityFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
        }

        /// <summary>
        /// Метод окончания пересылки файла на сервер
        /// </summary>
        /// <param name="ticket">Проездной билет</param>
        /// <param name="signature">Подпись файла</param>
        /// <returns>False в случае необходимости перезапроса пропуска, True в противном случае</returns>
        public bool EndLocalFileUpload(Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            // The out flag is set before the call, so every path that returns leaves it defined.
            fileCorrupted = false;
            try
            {
                // Sends the signature that completes the upload tied to the ticket.
                LocalFileManagerService.EndTransferLocalFileToServer(_sessionKey, ticket, signature);
                _CloseChannel(LocalFileManagerService.InnerChannel);

                return true;
            }
            catch (System.ServiceModel.FaultException<TicketExpiredFault>)
            {
                // An expired ticket returns false with `fileCorrupted` still false.
                return false;
            }
            catch (System.ServiceModel.FaultException<FileCorruptedFault>)
            {
                // A corrupted-file fault still returns true, so the caller can tell three outcomes
                // apart: false means the ticket expired, true with the flag set means the server
                // reported the file corrupted, and true without it means success.
                fileCorrupted = true;

                return true;
            }
            catch (System.ServiceModel.FaultException<ServiceFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<SecurityFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
        }


        #region Метод выгрузки файла с сервера ЛФ

        /// <summary>
        /// Метод начала пересылки ЛФ с сервера
        /// </summary>
        /// <param name="fileID">Код файла ЛФ</param>
        /// <param name="desiredPartSize">Предполагаемый размер порции контента файла для выгрузки с сервера</param>
        /// <returns>Проездной билет</returns>
        public Ticket StartLocalFileDownload(string fileID, int desiredPartSize)
        {
            try
            {
                // `new Guid(fileID)` throws `FormatException` for a string that is not a GUID. No
                // handler here catches it, so it reaches the caller before any service call.
                Ticket result = LocalFileManagerService.StartTransferLocalFileFromServer(_sessionKey, new Guid(fileID), desiredPartSize);
                _CloseChannel(LocalFileManagerService.InnerChannel);

                return result;
            }
            catch (System.ServiceModel.FaultException<CertificateInvalidFault> exc)
            {
                // `CertificateInvalidFault` is handled only when a download starts. Like the other
                // faults, it is rethrown as a plain exception with its detail message.
                throw new Exception(exc.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<ServiceFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<SecurityFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
        }

        /// <summary>
        /// Метод выгрузки порции контента файла с сервера
        /// </summary>
        /// <param name="ticket">Проездной билет</param>
        /// <param name="partNumber">Номер части контента файла</param>
        /// <param name="buffer">Порция контента файла выгружаемого с сервера</param>
        /// <returns>False в случае необходимости перезапроса пропуска, True в противном случае</returns>
        public bool DownloadLocalFilePart(Ticket ticket, int partNumber, out byte[] buffer)
        {
            try
            {
                // The empty `TransferingData` is passed by ref; the service call fills it and its
                // `Data` becomes the out buffer.
                TransferingData result = new TransferingData();
                LocalFileManagerService.GetLocalFilePart(_sessionKey, ticket, partNumber, ref result);
                _CloseChannel(LocalFileManagerService.InnerChannel);
                buffer = result.Data;

                // A missing part is treated as an error. This plain exception is not one of the
                // fault types caught below, so it propagates to the caller.
                if (buffer == null) throw new Exception("Сервер не вернул данные по файлу.");

                return true;
            }
            catch (System.ServiceModel.FaultException<TicketExpiredFault>)
            {
                // On ticket expiry the out buffer is set to null and false tells the caller to get
                // a new ticket.
                buffer = null;
                return false;
            }
            catch (System.ServiceModel.FaultException<ServiceFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<SecurityFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
        }

        /// <summary>
        /// Метод окончания пересылки ЛФ с сервера
        /// </summary>
        /// <param name="ticket">Проездной билет</param>
        /// <param name="buffer">Подпись выгружаемого с сервера файла</param>
        /// <returns>False в случае необходимости перезапроса пропуска, True в противном случае</returns>
        public bool EndLocalFileDownload(Ticket ticket, out byte[] buffer)
        {
            try
            {
                // The end call returns the signature of the downloaded file. A null signature
                // throws the same way a null part does in `DownloadLocalFilePart`.
                buffer = LocalFileManagerService.EndTransferLocalFileFromServer(_sessionKey, ticket);
                _CloseChannel(LocalFileManagerService.InnerChannel);

                if (buffer == null) throw new Exception("Сервер не вернул данные по подписи файла.");

                return true;
            }
            catch (System.ServiceModel.FaultException<TicketExpiredFault>)
            {
                // An expired ticket gives a null signature and false, matching the part download.
                buffer = null;
                return false;
            }
            catch (System.ServiceModel.FaultException<ServiceFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
            catch (System.ServiceModel.FaultException<SecurityFault> exc)
            {
                throw new Exception(exc.Detail.Message);
            }
        }
        #endregion Метод выгрузки файла с сервера ЛФ
        #endregion Работа с файлами

        #region Работа с сообщениями
        /// <summary>
        /// Метод клиента для проверки наличия обновлений с сервера
        /// </summary>
        public void GetUpdatesAsync()
        {
            // The connection check and the running-task check are combined, so a call while
            // another request check is outstanding is ignored. `LastUpdateTimeStamp` is captured
            // when the task starts, not when it runs.
            if (IsConnected && _getUpdatesAsyncTask == null)
            {
                // The parameter array is session key first, timestamp second, matching the casts
                // in `_GetUpdatesAsync`.
                _getUpdatesAsyncTask = _BeginTask(
                    _GetUpdatesAsync,
                    _GetUpdatesDone,
                    new object[] { _sessionKey, LastUpdateTimeStamp });
            }
        }

        private void _GetUpdatesAsync(TaskData taskData)
        {
            try
            {
                // The whole fetch and merge runs under `_templatesUpdatesLock`, so any other code
                // taking the same lock waits until this update is applied.
                lock (_templatesUpdatesLock)
                {
                    taskData.SetStatus("Проверка обновлений...");
                    object[] parameters = (object[])taskData.Parameters;
                    // The captured timestamp is sent to the server and also passed to
                    // `_ProcessUpdates` as the initial timestamp, where a value of 0 turns off
                    // file-state notifications.
                    long timestamp = (long)parameters[1];
                    Logger.Requests.Info(string.Format("{0}, {1} : Старт получения обновлений таймстемп: {2}...", Login, ServerName, (long)parameters[1]));
                    TemplateInfo templateInfo = TemplateManagerService.GetUpdates((Guid)parameters[0], timestamp);
                    _CloseChannel(TemplateManagerService.InnerChannel);
                    string updateXml = Utils.DecompressString(templateInfo.XmlUpdatesCompressedStream);

                    Logger.Requests.Info(string.Format("{0}, {1} : Обновление получено, длина : {2}", Login, ServerName, updateXml.Length));

                    // True only when the XML held at least one `request` node and the merge did
                    // not fail.
                    taskData.Result = _ProcessUpdates(updateXml, timestamp);
                    Logger.Requests.Info(string.Format("{0}, {1} : Обновление обработано", Login, ServerName));
                    taskData.Done();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and kept on the task data, so `_GetUpdatesDone` can report
                // them; `Done()` is called on this path too.
                Logger.Requests.Error(Errors.FormatError(ex, UserLogin));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Completion callback for the request check. It clears the guard first, then reports
        /// success or the exception message.
        /// </summary>
        private void _GetUpdatesDone(object result)
        {
            TaskData data = result as TaskData;

            _getUpdatesAsyncTask = null;
            if (data.ResultException == null)
            {
                // При попытке проверки наличия обновлений во время иного процесса никаких действий не предпринимаем
                // Обработка обновлений проверяется по флагу возвращаемого результата (Result)
                if (SafeConvert.ToBoolean(data.Result))
                    _OnGotUpdates(true, string.Empty);

                // Set only on success, even if nothing new arrived.
                _lastGetUpdatesTime = DateTime.Now;
                _SetStatus(string.Empty);
            }
            else
            {
                // On failure `_lastGetUpdatesTime` and `LastUpdateTimeStamp` stay unchanged, so
                // the next check resends the same timestamp.
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotUpdates(false, data.ResultException.Message);
            }
        }

        /// <summary>
        /// Merges a root element that has a `timestamp` attribute and `request` children, in one
        /// unit of work. It returns false for empty XML, for no `request` nodes, or on any
        /// exception, and true otherwise.
        /// </summary>
        private bool _ProcessUpdates(string xml, Int64 initialTimestamp)
        {
            if (Utils.IsEmpty(xml)) return false;

            XmlDocument doc;
            SafeXmlNode root;
            long timestamp;
            XmlNodeList requestNodes;

            doc = new XmlDocument();
            // As in the local-file merge, external resources are not resolved, and parse errors
            // here propagate to the worker's catch.
            doc.XmlResolver = null;
            doc.InnerXml = xml;
            root = new SafeXmlNode(doc.DocumentElement);
            timestamp = root.ToInt64("./@timestamp");
            requestNodes = root.SelectNodes("./request");
            if (requestNodes.Count > 0)
            {
                Guid guid = Guid.NewGuid();

                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        // This collection of the stored `Request` objects in the unit of work is
                        // used to look up each request by id and to supply the session for new
                        // ones.
                        XPCollection<Request> requests = new XPCollection<Request>(uow);
                        SafeXmlNode requestNode;
                        // Collects request, template-blank and file-state notifications across all
                        // request nodes; alerts are raised from it only after the merge succeeds.
                        UpdateProcessInfo upi = new UpdateProcessInfo();
                        // The initial timestamp travels in `upi` down to the file state handler,
                        // which suppresses notifications when it is 0.
                        upi.InitialTimestamp = initialTimestamp;

                        _OnReportProgressStart(guid, ReportProgressStartEventArgs.ProgressType.Templates, 0, requestNodes.Count);

                        for (int i = 0; i < requestNodes.Count; i++)
                        {
                            requestNode = new SafeXmlNode(requestNodes[i]);
                            // Each request node is merged with its whole subtree; the nested
                            // methods commit level by level as they go.
                            _ProcessRequestUpdate(requests, requestNode, upi);
                            _OnReportProgress(guid, i, ReportProgressStartEventArgs.ProgressType.Templates);
                        }

                        _OnReportProgress(guid, requestNodes.Count, ReportProgressStartEventArgs.ProgressType.Templates);

                        if (uow.InTransaction) uow.CommitTransaction();

                        // Alerts are added only after every node was merged and committed. After
                        // an exception no alerts are raised, even for nodes committed earlier.
                        _AddAlerts(upi);
                    }
                    catch (Exception e)
                    {
                        Logger.Requests.Error(Errors.FormatError(e, UserLogin));
                        _OnReportProgress(guid, requestNodes.Count, ReportProgressStartEventArgs.ProgressType.Templates);

                        // The rollback affects only changes not yet committed by the nested
                        // handlers, and its own failure is ignored.
                        try { uow.RollbackTransaction(); }
                        catch { }

                        return false;
                    }
                }

                // The root timestamp is applied only after success and only when it is not
                // negative.
                if (timestamp >= 0) LastUpdateTimeStamp = timestamp;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Merges one request node in a fixed order: find or create the request, merge its own data
        /// and commit, then templates, responses and organization responses, then extra
        /// notification analysis, state adjustment, a final commit, and recording the user action.
        /// </summary>
        private void _ProcessRequestUpdate(XPCollection<Request> requests, SafeXmlNode node, UpdateProcessInfo upi)
        {
            string id, receiverStatus;
            Request request;
            XmlNodeList nodes;
            SafeXmlNode subnode;

            id = node.ToString("./@id");
            // A missing `receiverStatus` attribute counts as "ACTI".
            receiverStatus = node.ToString("./@receiverStatus", "ACTI");
            // The request is looked up by its id in the collection of stored requests.
            request = requests.Lookup(id);
            if (request == null)
            {
                // Only an unknown request marked "DELD" is skipped. A stored request that arrives
                // as "DELD" is still merged and gets that status.
                if (receiverStatus == "DELD") return; // Получил ранее удаленное - не интересно

                request = new Request(requests.Session);
                request.Guid = id;
                requests.Add(request);

                // For a new request the kind comes from the node, because `RequestKind` on the
                // object is set only later, in `_ProcessRequestData`.
                _AddRequestToNotificationAlert(upi.RequestsNotificaions, upi.TemplateBlanksNotificaions, request, 
                                                node.ToString("./@requestKind"));
            }

            // Обработка обновлений

            if (!_ShouldBeProcessed(request)) return; // Повторная обработка не требуется

            // `_ShouldBeProcessed` returns true in this class, so every request is merged; a new
            // request has already been added and queued for notification before that check.
            _ProcessRequestData(request, receiverStatus, node);

            _AddRequestDataToNotificationAlert(upi.RequestsNotificaions, upi.TemplateBlanksNotificaions, request);

            // The request's own data is committed before its children are processed, so it is
            // saved in a separate commit from them.
            if (request.Session.InTransaction) request.Session.CommitTransaction();

            // Шаблоны
            nodes = node.SelectNodes("./template");
            // Templates of the request, each merged through `_ProcessTemplateUpdate`.
            for (int i = 0; i < nodes.Count; i++)
            {
                subnode = new SafeXmlNode(nodes[i]);
                _ProcessTemplateUpdate(request, subnode, upi);
            }

            // Ответы
            nodes = node.SelectNodes("./response");
            // Responses are merged through `_ProcessResponseUpdate`.
            for (int i = 0; i < nodes.Count; i++)
            {
                subnode = new SafeXmlNode(nodes[i]);
                _ProcessResponseUpdate(request, subnode, upi);
            }

            // Ответы организации
            nodes = node.SelectNodes("./responseOrg");
            // Organization responses go through the same `_ProcessResponseUpdate` as ordinary
            // responses.
            for (int i = 0; i < nodes.Count; i++)
            {
                subnode = new SafeXmlNode(nodes[i]);
                _ProcessResponseUpdate(request, subnode, upi);
            }
            // Определяем при необходимости типы обновлений, которые нельзя определить напрямую
            _AdditionalNotificationsAlertHandle(upi.RequestsNotificaions, upi.TemplateBlanksNotificaions, request);
            // Корректируем состояние запроса
            request.AdjustState(false);
            // Commits the state set by `AdjustState` and any changes left uncommitted by the
            // handlers above.
            if (request.Session.InTransaction) request.Session.CommitTransaction();
            // The receipt is recorded for every request that reaches this point, even when none of
            // its data changed.
            _serverManager.InfoUserManager.SaveUserAction(this, "RQST", "RCVD", request.Guid);
        }

        /// <summary>
        /// Объединение данных запроса
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="receiverStatus">Статус получателя запроса</param>
        /// <param name="node">Узел с данными запроса</param>
        protected void _ProcessRequestData(Request request, string receiverStatus, Tools.Common.Helpers.SafeXmlNode node)
        {
            // Fields are copied only when either timestamp from the node is newer than the stored
            // one. For example, stored 100/50 and node 100/60 rewrite every field, even though
            // only the receiver timestamp moved.
            long timeStamp, receiverTimeStamp;

            timeStamp = node.ToInt64("./@timestamp");
            receiverTimeStamp = node.ToInt64("./@receiverTimestamp");

            if (request.ServerTimeStamp < timeStamp || request.ReceiverServerTimeStamp < receiverTimeStamp)
            {
                request.ServerGuid = this.ServerID;
                request.ServerName = this.ServerName;
                request.Sector = node.ToString("./@sector");
                request.Year = node.ToInt32("./@year");
                request.Name = node.ToString("./@name");
                request.Description = node.ToString("./@description");
                request.Regulator = node.ToString("./@regulator");
                // Request dates use the fixed pattern "dd.MM.yyyy H:mm:ss", while template dates
                // below are read with `ToDateTime` without a pattern.
                request.SendDate = node.ToDateTimeFormat("./@sendDate", "dd.MM.yyyy H:mm:ss");
                request.EndDate = node.ToDateTimeFormat("./@endDate", "dd.MM.yyyy H:mm:ss");
                // Any non-zero integer counts as true and 0 as false.
                request.SingleResponseExpected = node.ToInt32("./@isSingleResponse") != 0 ? true : false;
                request.AskForPermssionIfExpired = node.ToInt32("./@askForPermissionIfExpired") != 0 ? true : false;

                string periodicity = node.ToString("./@periodicity");
                // A periodicity not listed in `Periodicities.All` is stored as "REGU".
                if (Periodicities.All.Contains(periodicity))
                    request.Periodicity = periodicity;
                else
                    request.Periodicity = "REGU";

                request.DayPeriodStart = node.ToInt32("./@dayPeriodStart");
                request.DayPeriodTotal = node.ToInt32("./@dayPeriodTotal");
                request.ServerTimeStamp = timeStamp;

                request.ReceiverStatus = receiverStatus;
                request.ReceiverServerTimeStamp = receiverTimeStamp;
                // Missing attributes default to "RQST" for the kind and "ACTI" for the request
                // status.
                request.RequestKind = node.ToString("./@requestKind", "RQST");
                request.RequestStatus = node.ToString("./@requestStatus", "ACTI");
            }
        }

        /// <summary>
        /// Определяет, требуется ли обработка данных запроса
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns>True, если требуется</returns>
        protected virtual bool _ShouldBeProcessed(Request request)
        {
            // Returning true makes every request go through the full merge; the method is virtual,
            // so a derived class can skip requests.
            return true;
        }

        private void _ProcessTemplateUpdate(Request request, SafeXmlNode node, UpdateProcessInfo upi)
        {
            string id;
            Template template;
            XmlNodeList nodes;
            SafeXmlNode subnode;
            long timestamp;

            id = node.ToString("./@id");
            // The template used below comes from `_dataAccess.AddTemplate` for this id. The
            // `Lookup` check keeps the same id from being added twice to the request's
            // `Templates`.
            template = _dataAccess.AddTemplate(request.Session, id);
            if (request.Templates.Lookup(id) == null)
            {
                request.Templates.Add(template);
            }

            // Объединение данных
            timestamp = node.ToInt64("./@timestamp");
            // Only a strictly newer timestamp rewrites the template; an equal timestamp leaves it
            // unchanged.
            if (template.ServerTimeStamp < timestamp)
            {
                template.Code = node.ToString("./@code");
                template.Name = node.ToString("./@name");
                template.Description = node.ToString("./@fullName");
                // The node's `sendDate` attribute fills `StartDate`.
                template.StartDate = node.ToDateTime("./@sendDate");
                template.EndDate = node.ToDateTime("./@endDate");
                template.ServerTimeStamp = timestamp;

                // Атрибут version (версия документа) есть не во всех версиях сервиса,
                // поэтому при ошибке чтения версия сбрасывается в пустую строку
                try
                {
                    template.CurrentVersion = node.ToString("./@version");
                }
                catch (Exception)
                {
                    template.CurrentVersion = "";
                }
            }

            // Template data is committed before its files are merged.
            if (template.Session.InTransaction) template.Session.CommitTransaction();

            // Файлы шаблона
            nodes = node.SelectNodes("./templateFile");
            for (int i = 0; i < nodes.Count; i++)
            {
                subnode = new SafeXmlNode(nodes[i]);
                _ProcessTemplateFileUpdate(template, subnode, upi);
            }
        }

        private void _ProcessTemplateFileUpdate(Template template, SafeXmlNode node, UpdateProcessInfo upi)
        {
            string id;
            TemplateFile templateFile;
            XmlNodeList nodes;
            SafeXmlNode subnode;
            long timestamp;

            id = node.ToString("./@id");
            // Template files are looked up only within this template's `Files`; a missing one is
            // created and added there.
            templateFile = template.Files.Lookup(id);
            if (templateFile == null)
            {
                templateFile = new TemplateFile(template.Session);
                templateFile.Guid = id;
                template.Files.Add(templateFile);
            }

            // Объединение данных
            timestamp = node.ToInt64("./@timestamp");
            if (templateFile.ServerTimeStamp < timestamp)
            {
                string fileType = node.ToString("./@fileType");
                // A file type not listed in `FileTypes.All` is stored as "OTHR".
                if (FileTypes.All.Contains(fileType))
                    templateFile.FileType = fileType;
                else
                    templateFile.FileType = "OTHR";

                templateFile.Comments = node.ToString("./@comments");
                // Only the exact value "Y" sets the flag; any other value, including a missing
                // attribute, clears it.
                templateFile.IsGeneric = node.ToString("./@isGeneric") == "Y" ? true : false;
                templateFile.ServerTimeStamp = timestamp;
            }

            // The file record is committed before its versions are merged.
            if (templateFile.Session.InTransaction) templateFile.Session.CommitTransaction();

            // Версии файла
            nodes = node.SelectNodes("./file");
            for (int i = 0; i < nodes.Count; i++)
            {
                subnode = new SafeXmlNode(nodes[i]);
                _ProcessTemplateFileVersionUpdate(templateFile, subnode, upi);
            }
        }

        private void _ProcessTemplateFileVersionUpdate(TemplateFile templateFile, SafeXmlNode node, UpdateProcessInfo upi)
        {
            string id;
            FileVersion fileVersion;
            XmlNodeList nodes;
            SafeXmlNode subnode;
            long timestamp;
            string status;
            int version;
            
            id = node.ToString("./@id");
            fileVersion = templateFile.FileVersions.Lookup(id);
            if (fileVersion == null)
            {
                fileVersion = new FileVersion(templateFile.Session);
                fileVersion.Guid = id;
                templateFile.FileVersions.Add(fileVersion);
            }
            // Объединение данных
            timestamp = node.ToInt64("./@timestamp");
            // Metadata is rewritten only for a strictly newer timestamp, as at the other levels.
            if (fileVersion.ServerTimeStamp < timestamp)
            {
                fileVersion.FileName = node.ToString("./@fileName");
                fileVersion.MimeType = node.ToString("./@fileMime");
                fileVersion.FileLength = node.ToInt64("./@fileLength");
                status = node.ToString("./@fileStatus");
                // An unknown file status is stored as an empty string.
                if (FileVersionStatuses.All.Contains(status))
                    fileVersion.Status = status;
                else
                    fileVersion.Status = string.Empty;

                version = node.ToInt32("./@version");
                // A higher version number discards the local content: the persistent copy and the
                // transfer copy are deleted, `IsContentLoaded` is cleared and `PurgeFile` is
                // called. For example, stored version 2 and node version 3 purge the content,
                // while node version 2 keeps it and updates only the metadata.
                if (version > fileVersion.Version)
                {
                    _fileStoreRepository.PersistentFileStore.Delete(fileVersion.Guid); // Вообще без учета IsContentLoaded
                    fileVersion.IsContentLoaded = false;
                    _fileStoreRepository.TranferFileStore.Delete(fileVersion.Transfer.Guid);
                    fileVersion.PurgeFile();
                }
                fileVersion.Version = version;
                // The file date is derived from the version's timestamp through `FromUtcTicks`.
                fileVersion.FileDate = Utils.FromUtcTicks(timestamp);
                fileVersion.ServerTimeStamp = timestamp;
            }

            // The version is committed before its state history is merged.
            if (fileVersion.Session.InTransaction) fileVersion.Session.CommitTransaction();

            // История сосотояний версии файла
            nodes = node.SelectNodes("./state");
            for (int i = 0; i < nodes.Count; i++)
            {
                subnode = new SafeXmlNode(nodes[i]);
                _ProcessFileStateHistoryUpdate(fileVersion, subnode, upi);
            }
        }

        /// <summary>
        /// Every `state` node adds a new history entry; no existing entry is looked up.
        /// </summary>
        private void _ProcessFileStateHistoryUpdate(FileVersion fileVersion, SafeXmlNode node, UpdateProcessInfo upi)
        {
            FileStateHistory item;

            item = new FileStateHistory(fileVersion.Session);
            fileVersion.StateHistory.Add(item);
            foreach (FileStateHistory state in fileVersion.StateHistory)
            {
                DRAMEVAN.Tools.Common.Helpers.Logging.ApplicationLogger.Fatal(string.Format("{0} : {1}", state.StateDate, state.State));
            }
            // The state date comes from the node's `timestamp` attribute through `FromUtcTicks`.
            item.State = node.ToString("./@value");
            item.StateDate = Utils.FromUtcTicks(node.ToInt64("./@timestamp"));
            item.Comments = node.ToString("./@comments");

            // A notification can be queued only when the session had an open transaction, right
            // after that transaction is committed.
            if (item.Session.InTransaction)
            {
                item.Session.CommitTransaction();
                // Шлем нотификацию о смене статуса файла
                if (item.FileVersion.ResponseFile != null)
                {
                    // The request is reached through the response file and its response; only the
                    // request at the end of this chain is checked for null.
                    Request itemRequest = item.FileVersion.ResponseFile.Response.Request;
                    // No notification is queued for a cancelled request ("CNCL") or when the check
                    // started from timestamp 0.
                    if (itemRequest != null && itemRequest.RequestStatus != "CNCL" && upi.InitialTimestamp != 0) // запрос не отменен
                    {
                        // Only the states "RJCT", "APPR" and "ERRS" produce a file-state
                        // notification; any other state is stored silently.
                        if (item.State == "RJCT" ||
                            item.State == "APPR" ||
                            item.State == "ERRS")
                        {
                            upi.FileStatesNotifications.Items.Add(item);
                        }
                    }
                }
            }
        }

        #endregion Работа с сообщениями
    }
}
