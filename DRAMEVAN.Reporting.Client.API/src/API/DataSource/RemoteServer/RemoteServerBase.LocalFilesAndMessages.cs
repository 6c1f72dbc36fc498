/*
 * Pulls decision, local-file and message updates from a reporting server into the local XPO store,
 * and wraps the server's file-transfer calls. An update pull runs as a background task that gets
 * the session key and the last known timestamp. The worker calls the service, decompresses the
 * XML, parses it and writes entities through a UnitOfWork, then marks the task done. The
 * completion callback clears the task slot and raises _OnGotUpdates. Each Last…UpdateTimeStamp
 * moves forward only after a batch applies without an exception, so a failed batch is asked for
 * again from the old timestamp.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Net.Sockets;
using System.ServiceModel;
using System.Xml;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Exceptions;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using System.Security.Cryptography;
using DRAMEVAN.Tools.Crypto.API;


/// <summary>
/// Реализация базового подключения к серверу отчетности.
/// Декомпозирована для организации доступа к различным серверам отчетности.
/// Да. В том числе и для возможного разделения исходных кодов на предмет политики тайн
/// или платформы целевых средств разработки.
/// Так же в этом классе реализованы функции регистрации действий пользователя в ходе
/// использовании клиентской программы. Ведь это тоже информация которую может отправлять любой
/// клиент(программа).
/// </summary>
namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
    using Proxy = DRAMEVAN.Reporting.Client.Proxy;
    using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;
    public abstract partial class RemoteServerBase
    {
        #region Общие процедуры

        /// <summary>
        /// Applies every &lt;decision&gt; child of the root in one unit of work. It returns true
        /// only when at least one element was processed and nothing threw. Empty XML, or a root
        /// with no decision elements, returns false and leaves LastDecisionUpdateTimeStamp alone.
        /// For example, a root timestamp of 5000 with two decisions commits both and then stores
        /// 5000. An exception is logged, the still-uncommitted changes are rolled back, and the
        /// stored timestamp keeps its old value.
        /// </summary>
        private bool _ProcessDecisionUpdates(string xml)
        {
            if (Utils.IsEmpty(xml))
                return false;

            // The initializer sets XmlResolver to null before it assigns InnerXml, so the server
            // text is parsed with no resolver. Swapping the two assignments would load the XML
            // before the resolver is cleared.
            SafeXmlNode n = new SafeXmlNode((new XmlDocument() { XmlResolver = null, InnerXml = xml }).DocumentElement);
            // This root timestamp is stored only after the whole batch succeeds, and only when it
            // is non-negative.
            long timestamp = n.ToInt64("./@timestamp");
            XmlNodeList list = n.SelectNodes("./decision");
            if (list.Count > 0)
            {
                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        // The collection is bound to the unit of work. The helpers look up
                        // existing decisions in it by key and add new ones to it.
                        XPCollection<Decision> decisions = new XPCollection<Decision>(uow);
                        for (int i = 0; i < list.Count; i++)
                        {
                            SafeXmlNode node = new SafeXmlNode(list[i]);
                            _ProcessDecisionUpdate(decisions, node);
                        }
                        // The per-item helpers commit as they go. This final commit catches
                        // anything still open in the unit of work.
                        if (uow.InTransaction)
                        {
                            uow.CommitTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogCommonError(ex);
                        // Errors from the rollback itself are swallowed, so the caller only sees
                        // false and the log holds the original exception.
                        try
                        {
                            uow.RollbackTransaction();
                        }
                        catch
                        {
                        }
                        return false;
                    }
                }
                if (timestamp >= 0)
                {
                    LastDecisionUpdateTimeStamp = timestamp;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles one decision element. The status "DELD" deletes a known decision and ignores an
        /// unknown one. Any other status creates the decision when it is missing, then overwrites
        /// its fields only when the incoming timestamp is newer. Child file elements are processed
        /// after that commit, even when the decision's own fields were not changed.
        /// </summary>
        private void _ProcessDecisionUpdate(XPCollection<Decision> decisions, SafeXmlNode node)
        {
            string guid = node.ToString("./@id");
            string status = node.ToString("./@status");
            Decision decision = decisions.Lookup(guid);
            if (decision == null)
            {
                // An unknown id marked "DELD" returns here, so no empty record is created just to
                // be deleted.
                if (status == "DELD")
                    return;
                decision = new Decision(decisions.Session);
                decision.Guid = guid;
                decisions.Add(decision);
            }
            if (status == "DELD")
            {
                decision.Delete();
                // Each change is committed on its own, so earlier items in the batch stay saved
                // even if a later item throws.
                if (decision.Session.InTransaction)
                {
                    decision.Session.CommitTransaction();
                }
                return;
            }
            long timestamp = node.ToInt64("./@timestamp");
            // The comparison is strict: with a stored 200, an incoming 200 changes nothing while
            // 201 rewrites every field. This keeps a repeated update from overwriting data again.
            if (decision.ServerTimeStamp < timestamp)
            {
                decision.ServerGuid = ServerId;
                decision.ServerName = ServerName;
                decision.DesName = node.ToString("./@name");
                decision.DesShortName = node.ToString("./@shortName");
                decision.DesAbout = node.ToString("./@about");
                decision.DesYear = node.ToInt32("./@year");
                // The date must match the pattern exactly: day, month and four-digit year
                // separated by dots, then a 24-hour hour that may be a single digit, with minutes
                // and seconds.
                decision.DesDate = node.ToDateTimeFormat("./@date", "dd.MM.yyyy H:mm:ss");
                // The server's text code is turned into the local RegulationType value by
                // _RegulationTypeDecode.
                decision.RegulationType = _RegulationTypeDecode(node.ToString("./@regulationType"));
                decision.ServerTimeStamp = timestamp;
            }
            if (decision.Session.InTransaction)
            {
                decision.Session.CommitTransaction();
            }
            // Files are handled after the decision commit, so each DecisionFile attaches to a
            // decision that is already saved.
            XmlNodeList files = node.SelectNodes("./file");
            for (int i = 0; i < files.Count; i++)
            {
                SafeXmlNode file = new SafeXmlNode(files[i]);
                _ProcessDecisionFilesUpdate(decision, file);
            }
        }

        /// <summary>
        /// Follows the same rules as the decision handler, but for one file inside decision.Files.
        /// "DELD" deletes a known file and skips an unknown one. A strictly newer timestamp
        /// replaces the metadata, and every change is committed straight away.
        /// </summary>
        private void _ProcessDecisionFilesUpdate(Decision decision, SafeXmlNode node)
        {
            string guid = node.ToString("./@id");
            string status = node.ToString("./@status");
            DecisionFile file = decision.Files.Lookup(guid);
            if (file == null)
            {
                if (status == "DELD")
                    return;
                file = new DecisionFile(decision.Session);
                file.Guid = guid;
                decision.Files.Add(file);
            }
            if (status == "DELD")
            {
                file.Delete();
                if (file.Session.InTransaction)
                {
                    file.Session.CommitTransaction();
                }
                return;
            }
            long timestamp = node.ToInt64("./@timestamp");
            if (file.ServerTimeStamp < timestamp)
            {
                file.MimeType = node.ToString("./@mime");
                file.Comments = node.ToString("./@comments");
                file.FileName = node.ToString("./@name");
                file.FileLength = node.ToInt64("./@length");
                // FileDate comes from the same server timestamp used for version checks, not from
                // a separate date attribute.
                file.FileDate = Utils.FromTicks(timestamp);
                file.ServerTimeStamp = timestamp;
            }
            if (file.Session.InTransaction)
            {
                file.Session.CommitTransaction();
            }
        }

        /// <summary>
        /// Requests the byte range from StartPos to EndPos of a decision file through the generic
        /// GeneralGetFilePart call. It returns true with the bytes. On a ServiceFault it returns
        /// false with a null buffer. A SecurityFault is rethrown as a plain Exception carrying the
        /// fault's message. Unlike the local-file methods below, a ServiceFault here does not
        /// throw.
        /// </summary>
        public bool DownloadFilePartDecision(out byte[] buffer, string guid, long StartPos, long EndPos)
        {
            try
            {
                Dictionary<String, String> param = new Dictionary<string, string>();
                param.Add("RequestType", "Decision");
                param.Add("FileGuid", guid);
                param.Add("IntervalStartPos", StartPos.ToString());
                param.Add("IntervalEndPos", EndPos.ToString());
                buffer = GeneralManagerService.GeneralGetFilePart(_sessionKey, param);

                // The channel is closed only when the call returns normally. On a fault this line
                // is skipped.
                _CloseChannel(GeneralManagerService.InnerChannel);

                // A null payload becomes an Exception that none of the fault handlers below catch,
                // so it reaches the caller.
                if (buffer == null)
                    throw new Exception("Сервер не вернул данные по файлу.");
                return true;
            }

            catch (FaultException<ServiceFault>)
            {
                buffer = null;
                return false;
            }
            catch (FaultException<Proxy.CommonService.SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        #endregion

        #region Local files processing

        /// <summary>
        /// Starts a local-file update pull only when connected, and only when none is already
        /// running. While _getLocalFilesUpdatesAsyncTask is non-null, further calls do nothing
        /// until _GetLocalFilesUpdatesDone clears it. The timestamp is formatted with
        /// InvariantCulture, so the server gets plain digits whatever the client locale.
        /// </summary>
        public void GetLocalFilesUpdatesAsync()
        {
            if (IsConnected)
            {
                Dictionary<String, String> param = new Dictionary<string, string>() { { "RequestType", "LocalFiles" }, { "Timestamp", LastLocalFilesUpdateTimeStamp.ToString(CultureInfo.InvariantCulture) } };
                if (_getLocalFilesUpdatesAsyncTask == null)
                {
                    // The parameter array is read back by position in the worker: index 0 is the
                    // session key Guid and index 1 is the request dictionary.
                    _getLocalFilesUpdatesAsyncTask = _BeginTask(_GetLocalFilesUpdatesAsync, _GetLocalFilesUpdatesDone, new Object[] { _sessionKey, param });
                }
            }
        }

        /// <summary>
        /// Worker body for the local-file pull. It casts the parameters back and fetches the
        /// compressed updates. It closes the channel, decompresses the XML and stores the bool from
        /// _ProcessLocalFilesUpdates as the result. Done is called on both the success path and the
        /// failure path, so the completion callback always gets the TaskData. A failure is carried
        /// in ResultException.
        /// </summary>
        private void _GetLocalFilesUpdatesAsync(TaskData taskData)
        {
            try
            {
                object[] p = (object[])taskData.Parameters;
                var res = GeneralManagerService.GeneralGetUpdates((Guid)p[0], (Dictionary<String, String>)p[1]);
                _CloseChannel(GeneralManagerService.InnerChannel);

                // The service returns the updates compressed. They must be decompressed to XML
                // text before parsing.
                String s = Utils.DecompressString(res.XmlUpdatesCompressedStream);

                DRAMEVAN.Reporting.Client.API.Misc.Logger.LocalFiles.Info(String.Format("{0}, {1} : Обновление получено, длина : {2}", UserSessionInfo, ServerName, s.Length));

                taskData.Result = _ProcessLocalFilesUpdates(s);

                DRAMEVAN.Reporting.Client.API.Misc.Logger.LocalFiles.Info(UserSessionInfo + ", " + ServerName + " : Обновление обработано");
                taskData.Done();
            }
            catch (Exception ex)
            {
                LogCommonError(ex);
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Clears the task slot first, so a new pull can be started whatever happens next. On
        /// success, _OnGotUpdates fires only when the worker applied something. On failure, the
        /// status text is set, and _OnGotUpdates(false, …) is raised only when a TaskData was
        /// actually received.
        /// </summary>
        private void _GetLocalFilesUpdatesDone(Object result)
        {
            _getLocalFilesUpdatesAsyncTask = null;

            TaskData taskData = result as TaskData;
            if (taskData != null && taskData.ResultException == null)
            {
                // The result is boxed as an object. SafeConvert turns it back into the bool from
                // _ProcessLocalFilesUpdates.
                if (SafeConvert.ToBoolean(taskData.Result))
                {
                    _OnGotUpdates(true, String.Empty, UpdateType.LocalFile);
                }
                _SetStatus(String.Empty);
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений! ЛФ");
                if (taskData != null)
                {
                    _OnGotUpdates(false, taskData.ResultException.Message, UpdateType.LocalFile);
                }
            }
        }

        private Boolean _ProcessLocalFilesUpdates(string xml)
        {
            if (Utils.IsEmpty(xml))
                return false;
            SafeXmlNode n = new SafeXmlNode((new XmlDocument() { XmlResolver = null, InnerXml = xml }).DocumentElement);
            long timestamp = n.ToInt64("./@timestamp");
            XmlNodeList list = n.SelectNodes("./localFile");
            if (list.Count > 0)
            {
                // A fresh id ties this batch's progress-start and progress events together, so
                // listeners can tell concurrent batches apart.
                Guid updateProcessID = Guid.NewGuid();

                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        _OnReportProgressStart(updateProcessID, ReportProgressStartEventArgs.ProgressType.LocalFiles, 0, list.Count);
                        for (int i = 0; i < list.Count; i++)
                        {
                            SafeXmlNode node = new SafeXmlNode(list[i]);

                            // The id attribute doubles as the lookup key. A missing record is
                            // detected by the Utils.IsNull check below.
                            LocalFileXLS localFile = _dataAccess.LoadObject<LocalFileXLS>(uow, node.ToString("./@id"));
                            if (Utils.IsNull(localFile) || Utils.IsNull(localFile.Template))
                            {
                                if (Utils.IsNull(localFile))
                                    localFile = new LocalFileXLS(uow);
                                localFile.Guid = node.ToString("./@id");
                                localFile.MimeType = node.ToString("./@localFileMime");
                                localFile.ServerTimeStamp = node.ToInt64("./@timestamp");
                                localFile.FileName = node.ToString("./@localFileName");
                                // Every record created from this feed gets the fixed file type
                                // "EXCL".
                                localFile.FileType = "EXCL";
                                // Unlike decisions, this date is read with ToDateTime and no
                                // explicit pattern.
                                localFile.FileDate = node.ToDateTime("./@localFileDate");
                                localFile.FileLength = node.ToInt64("./@localFileLength");
                                localFile.Comment = node.ToString("./@comments");
                                localFile.CreatorName = node.ToString("./@name");
                                localFile.CreatorGUID = node.ToString("./@createUser");
                                localFile.State = node.ToString("./@localFileStatus");


                                Template template = _dataAccess.LoadObject<Template>(uow, node.ToString("./@templateId"));
                                // Progress is reported with index i only for files that were
                                // attached, so listeners may see gaps in the indexes.
                                if (!Utils.IsNull(template))//Если никакой шаблон не указали,то будет null 
                                {
                                    template.LocalFiles.Add(localFile);
                                    if (uow.InTransaction)
                                    {
                                        uow.CommitTransaction();
                                    }
                                    _OnReportProgress(updateProcessID, i, ReportProgressStartEventArgs.ProgressType.LocalFiles);
                                }
                            }
                        }
                        // A final report at list.Count marks the batch complete, however many
                        // items were skipped.
                        _OnReportProgress(updateProcessID, list.Count, ReportProgressStartEventArgs.ProgressType.LocalFiles);
                        
                        if (uow.InTransaction)
                        {
                            uow.CommitTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error path also sends the completion report, so a listener's
                        // progress display does not stay open after a failure.
                        _OnReportProgress(updateProcessID, list.Count, ReportProgressStartEventArgs.ProgressType.LocalFiles);
                        DRAMEVAN.Reporting.Client.API.Misc.Logger.Application.Info(UserSessionInfo + ", " + ServerName + " : Ошибка при обновлении сообщений ЛФ: " + Utils.GetFullExceptionString(ex));
                        try
                        {
                            uow.RollbackTransaction();
                        }
                        catch (Exception)
                        {

                        }
                        return false;
                    }
                }
                // Only a non-negative root timestamp replaces the stored one.
                if (timestamp >= 0)
                {
                    LastLocalFilesUpdateTimeStamp = timestamp;
                }
                return true;
            }

            return false;
        }

        #endregion

        #region Локальные файлы ЭА - методы закачки/скачивания

        #region Public Members

        /// <summary>
        /// Opens an upload by sending the file's metadata and hash, and returns the server's
        /// StartTransferInfo. UploadLocalFilePart and EndLocalFileUpload both work with a Ticket.
        /// Both ServiceFault and SecurityFault are turned into a plain Exception holding the fault
        /// detail's message, so callers lose the fault type.
        /// </summary>
        public StartTransferInfo StartLocalFileUpload(LocalFileInfo localFileInfo,byte[] fileHash)
        {
            try
            {
                StartTransferInfo uploadInfo = LocalFileManagerService.StartTransferLocalFileToServer(_sessionKey, localFileInfo, fileHash);
                _CloseChannel(LocalFileManagerService.InnerChannel);
                return uploadInfo;
            }
            catch (FaultException<ServiceFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<Proxy.CommonService.SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }   
        }

        /// <summary>
        /// Sends one chunk for the given ticket through the pre-authenticating proxy wrapper. It
        /// returns true when the part was accepted and false when the ticket has expired. Service
        /// and security faults become plain Exceptions carrying the detail message.
        /// </summary>
        public bool UploadLocalFilePart(Ticket ticket,byte[] data)
        {
            try
            {
                InvokeWithProxyPreAuthentificate(
                    delegate(Proxy.CommonService.FileTransferingProxyClient service)
                    {
                        service.ILocalFileManager_AppendLocalFilePart(_sessionKey, ticket, data);
                    }
                    );
                _CloseChannel(LocalFileManagerService.InnerChannel);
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
            catch (FaultException<Proxy.CommonService.SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Finishes an upload by sending the ticket and signature. There are three outcomes: true
        /// with fileCorrupted false, true with fileCorrupted true when the server raised
        /// FileCorruptedFault, and false when the ticket expired. Callers must check fileCorrupted,
        /// because true on its own does not mean the file was accepted.
        /// </summary>
        public bool EndLocalFileUpload(Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            // The out flag is set before the call, so every return path gives it a defined value.
            fileCorrupted = false;
            try
            {
                LocalFileManagerService.EndTransferLocalFileToServer(_sessionKey, ticket, signature);
                _CloseChannel(LocalFileManagerService.InnerChannel);
                return true;
            }
            catch (FaultException<TicketExpiredFault>)
            {
                return false;
            }
            catch (FaultException<FileCorruptedFault>)
            {
                fileCorrupted = true;
                return true;
            }
            catch (FaultException<ServiceFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<Proxy.CommonService.SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Asks the server to open a download of the file with the given id, passing the desired
        /// part size, and returns the ticket. The id is parsed with the Guid constructor, so a
        /// malformed string throws before any service call. CertificateInvalidFault is also turned
        /// into a plain Exception here, as are service and security faults.
        /// </summary>
        public Ticket StartLocalFileDownload(string fileID, int desiredPartSize)
        {
            try
            {
                var ticket = LocalFileManagerService.StartTransferLocalFileFromServer(_sessionKey, new Guid(fileID),
                                                                                      desiredPartSize);
                _CloseChannel(LocalFileManagerService.InnerChannel);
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
            catch (FaultException<Proxy.CommonService.SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Fetches one numbered part for the ticket. It returns true with the bytes, or false with
        /// a null buffer when the ticket has expired.
        /// </summary>
        public bool DownloadLocalFilePart(Ticket ticket, int partNumber, out byte[] buffer)
        {
            
            try
            {
                // The server fills this object through the ref parameter. Its Data field becomes
                // the returned buffer.
                TransferingData transferingData = new TransferingData();
                InvokeWithProxyPreAuthentificate(
                    delegate(Proxy.CommonService.FileTransferingProxyClient service)
                    {
                        service.ILocalFileManager_GetLocalFilePart(_sessionKey, ticket, partNumber,
                                                                   ref transferingData);
                    });
                _CloseChannel(LocalFileManagerService.InnerChannel);
                buffer = transferingData.Data;

                // A missing payload is raised as an Exception that is not caught below, so it
                // reaches the caller.
                if (buffer == null)
                    throw new Exception("Сервер не вернул данные по файлу.");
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
            catch (FaultException<Proxy.CommonService.SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        /// <summary>
        /// Closes a download and returns the server's final bytes. The error text below calls these
        /// the file's signature data. An expired ticket gives false with a null buffer, and a null
        /// payload throws.
        /// </summary>
        public bool EndLocalFileDownload(Ticket ticket, out byte[] buffer)
        {
            try
            {
                buffer = LocalFileManagerService.EndTransferLocalFileFromServer(_sessionKey, ticket);
                _CloseChannel(LocalFileManagerService.InnerChannel);
                if (buffer == null)
                    throw new Exception("Сервер не вернул данные по подписи файла.");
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
            catch (FaultException<Proxy.CommonService.SecurityFault> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
        }
        #endregion

        #endregion

        #region Сообщения

        /// <summary>
        /// Starts a message pull when connected and no pull is already running. With forceAll, the
        /// stored timestamp is reset to 0 before it is captured, so the server is asked for
        /// everything. The reset happens even when a running task keeps a new one from starting.
        /// </summary>
        public void GetMessageUpdatesAsync(bool forceAll)
        {
            if (IsConnected)
            {
                if (forceAll)
                {
                    LastMessageUpdateTimeStamp = 0;
                }
                if (_getMessageUpdatesAsyncTask == null)
				{
					// The timestamp is boxed into the parameter array as it is at this moment.
					// Later changes to LastMessageUpdateTimeStamp do not affect this request.
					_getMessageUpdatesAsyncTask = _BeginTask(this._GetMessageUpdatesAsync, this._GetMessageUpdatesDone, new object[] { _sessionKey, LastMessageUpdateTimeStamp });
				}
            }
        }

        /// <summary>
        /// Worker body for the message pull. It holds _userUpdatesLock through the fetch, parsing
        /// and storing, so this work does not overlap other code that takes the same lock. Done is
        /// called before the channel is closed. On an exception the channel close is skipped, the
        /// error is logged and stored, and Done is still called.
        /// </summary>
        private void _GetMessageUpdatesAsync(TaskData taskData)
        {
           
            try
            {
                lock (_userUpdatesLock)
                {
                    taskData.SetStatus("Проверка обновлений...");
                    Object[] p = (object[])taskData.Parameters;
					DRAMEVAN.Reporting.Client.API.Misc.Logger.Messages.Info(string.Format("{0}, {1} : Старт получения обновлений, таймстемп: {2}...", UserSessionInfo, ServerName, ((long)p[1])));
					var res = MessageManagerService.GetMessageUpdates((Guid)p[0], (long)p[1]);
					string s = Utils.DecompressString(res.XmlUpdatesCompressedStream);
					DRAMEVAN.Reporting.Client.API.Misc.Logger.Messages.Info(string.Format("{0}, {1} : Обновление получено, длина : {2}", UserSessionInfo, ServerName, s.Length));
					// The request timestamp is passed through as well, because the message history
					// step needs it after the batch commits.
					taskData.Result = _ProcessMessageUpdates(s, (long)p[1]);
					DRAMEVAN.Reporting.Client.API.Misc.Logger.Messages.Info(UserSessionInfo + ", " + ServerName + " : Обновление обработано");
					taskData.Done();
                    _CloseChannel(MessageManagerService.InnerChannel);
                }
            }
            catch (Exception ex)
            {
                LogCommonError(ex);
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Clears the task slot, then reports the outcome. On success it records
        /// _lastGetMessageUpdatesTime and raises OnAfterMessageUpdate even when nothing was
        /// applied. _OnGotUpdates(true, …) fires only when the batch actually changed something. On
        /// failure it sets an error status and raises _OnGotUpdates with the exception message.
        /// </summary>
        private void _GetMessageUpdatesDone(Object result)
        {
            _getMessageUpdatesAsyncTask = null;

            TaskData taskData = result as TaskData;
            if (taskData.ResultException == null)
            {
                if (SafeConvert.ToBoolean(taskData.Result))
                {
                    _OnGotUpdates(true, String.Empty, UpdateType.Message);
                }

                _lastGetMessageUpdatesTime = SysTime;
                _SetStatus(String.Empty);

                if (OnAfterMessageUpdate != null)
                {
                    OnAfterMessageUpdate(this, EventArgs.Empty);
                }
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotUpdates(false, taskData.ResultException.Message, UpdateType.Message);
            }
        }

        /// <summary>
        /// Applies &lt;message&gt; elements through the messages unit of work.
        /// _ProcessMessageUpdate sorts each message into one of two alert collectors. After the
        /// final commit, history is created and the alerts are added for each collector. All of
        /// this is inside the try, so an exception at any step rolls back, returns false and keeps
        /// the stored timestamp. LastMessageUpdateTimeStamp moves forward only on success, and only
        /// when the root timestamp is non-negative.
        /// </summary>
        private Boolean _ProcessMessageUpdates(string xml, Int64 initialTimestamp)
        {
            if (Utils.IsEmpty(xml))
                return false;

            SafeXmlNode n = new SafeXmlNode((new XmlDocument() { XmlResolver = null, InnerXml = xml }).DocumentElement);
            long timestamp = n.ToInt64("./@timestamp");
            XmlNodeList list = n.SelectNodes("./message");
            if (list.Count > 0)
            {
                Guid updateProcessID = Guid.NewGuid();

                using (UnitOfWork uow = _dataAccess.GetMessagesDataUnitOfWork())
                {
                    try
                    {
                        XPCollection<Message> messages = new XPCollection<Message>(uow);

                        // Messages of type "SENT" go into the second collector. Every other
                        // message that gets past the delete and sender checks goes into the first.
                        NotificationAlert<Message> newMessagesNotifications = new NotificationAlert<Message>("Новое входящее сообщение");
                        NotificationAlert<Message> sentMessagesNotifications = new NotificationAlert<Message>("Восстановлено исходящее сообщение");

                        _OnReportProgressStart(updateProcessID, ReportProgressStartEventArgs.ProgressType.Messages, 0, list.Count);

                        for (int i = 0; i < list.Count; i++)
                        {
                            SafeXmlNode node = new SafeXmlNode(list[i]);
                            _ProcessMessageUpdate(messages, node, newMessagesNotifications, sentMessagesNotifications);
                            // Unlike local files, progress is reported for every element,
                            // including deleted and skipped ones.
                            _OnReportProgress(updateProcessID, i, ReportProgressStartEventArgs.ProgressType.Messages);
                        }
                        
                        _OnReportProgress(updateProcessID, list.Count, ReportProgressStartEventArgs.ProgressType.Messages);


                        if (uow.InTransaction)
                        {
                            uow.CommitTransaction();
                        }

                        // initialTimestamp is the value the request was made with, which is 0
                        // after a forced full pull.
                        _CreateMessagesHistory(newMessagesNotifications, initialTimestamp);
                        _AddAlerts(newMessagesNotifications);
                        _CreateMessagesHistory(sentMessagesNotifications, initialTimestamp);
						_AddAlerts(sentMessagesNotifications);
                    }
                    catch (Exception ex)
                    {
                        _OnReportProgress(updateProcessID, list.Count, ReportProgressStartEventArgs.ProgressType.Messages);
                        DRAMEVAN.Reporting.Client.API.Misc.Logger.Application.Info(UserSessionInfo+", " + ServerName + " : Ошибка при обновлении сообщений : " + Utils.GetFullExceptionString(ex));
                        try
                        {
                            uow.RollbackTransaction();
                        }
                        catch (Exception)
                        {

                        }
                        return false;
                    }
                }
                if (timestamp >= 0)
                {
                    LastMessageUpdateTimeStamp = timestamp;
                }
                return true;
            }

            return false;
        }

		public event EventHandler OnAfterMessageUpdate;

        /// <param name="newMessagesNotifications">Оповещения о новых входящих сообщениях</param>
        /// <param name="sentMessagesNotifications">Оповещения о новых исходящих сообщениях</param>
        private void _ProcessMessageUpdate(XPCollection<Message> messages, SafeXmlNode node, NotificationAlert<Message> newMessagesNotifications, NotificationAlert<Message> sentMessagesNotifications)
        {
            // "DELD" and "CNCL" both delete a known message and ignore an unknown one. Otherwise
            // the message is created if missing, and its fields are rewritten only when the
            // incoming timestamp is strictly newer. The sender must already exist locally. If it
            // does not, the error is logged, the session transaction is rolled back, and the
            // method returns without alerts, files, receivers or a user-action record. Messages
            // that pass these checks are alerted and recorded even when their fields did not
            // change.
            String guid = node.ToString("./@id");
            String status = node.ToString("./@status");
            Message message = messages.Lookup(guid);
            if (message == null)
            {
                if (status == "DELD" || status == "CNCL")
                    return;
                message = new Message(messages.Session);
                message.Guid = guid;
                messages.Add(message);
            }
            if (status == "DELD" || status == "CNCL")
            {
                message.Delete();
                if (message.Session.InTransaction)
                {
                    message.Session.CommitTransaction();
                }
                return;
            }

            long timestamp = node.ToInt64("./@timestamp");
            if (message.ServerTimeStamp < timestamp)
            {
                message.ServerGuid = ServerId;
                message.ServerName = ServerName;
                // The message is stamped with the current connection's login, along with the
                // server id and name.
                message.UserLogin = Login;
                // Only the exact state "OPND" marks the message as read.
                message.IsReaden = node.ToString("./@state") == "OPND";
                message.Subject = node.ToString("./@subject");
                message.MessageDate = node.ToDateTimeFormat("./@send_date", "dd.MM.yyyy H:mm:ss");
                // "INBX" is provisional. It is replaced by the @type value further down once the
                // sender has been found.
                message.MessageType = "INBX";
                String senderGuid = node.ToString("./@user_sender_guid");
                // The sender's key is built by User.GetGuid from both the server id and the sender
                // guid, so the same sender guid on different servers gives different local keys.
                User sender = _dataAccess.LoadObject<User>(messages.Session, User.GetGuid(ServerId, senderGuid));
                if (sender == null)
                {
                    DRAMEVAN.Reporting.Client.API.Misc.Logger.Application.Error("Не найден пользователь-отправитель сообщения " + message.Subject + " c GUID: " + senderGuid);
                    message.Session.RollbackTransaction();
                    return;
                }
                String importance = node.ToString("./@importance");
                // Unknown importance codes are normalized: a value not in MessageImportance.All,
                // such as "XYZ", is stored as "UNDF".
                if (MessageImportance.All.Contains(importance))
                {
                    message.Importance = importance;
                }
                else
                {
                    message.Importance = "UNDF";
                }
                // Any value other than exactly "N", an empty one included, allows replies.
                message.ReplyAllowed = node.ToString("./@replyAllowed") != "N";
                message.MessageType = node.ToString("./@type");
                message.Sender = sender;
                message.ServerTimeStamp = timestamp;
            }
            if (message.Session.InTransaction)
            {
                message.Session.CommitTransaction();
            }

            // The collector is chosen by MessageType after the update. For an unchanged message,
            // that is the type already stored.
            if (message.MessageType == "SENT")
            {
                _AddMessageNotificationAlert(sentMessagesNotifications, message);
                _AddMessageDataToNotificationAlert(sentMessagesNotifications, message);
            }
            else
            {
                _AddMessageNotificationAlert(newMessagesNotifications, message);
                _AddMessageDataToNotificationAlert(newMessagesNotifications, message);
            }

			// Files and receivers are processed only after the message itself has been committed.
			XmlNodeList messageFiles = node.SelectNodes("./messageFile");
			for (int i = 0; i < messageFiles.Count; i++)
			{
				SafeXmlNode messageFile = new SafeXmlNode(messageFiles[i]);
				_ProcessMessageFileUpdate(message, messageFile);
			}

			XmlNodeList messageReceivers = node.SelectNodes("./receiver");
			for (int i = 0; i < messageReceivers.Count; i++)
			{
				SafeXmlNode messageReceiver = new SafeXmlNode(messageReceivers[i]);
				_ProcessMessageReceiversUpdate(message, messageReceiver);
			}

            // A "MESG"/"RCVD" user action is recorded for every message that reaches this point,
            // whether or not its fields changed.
            ServerManager.InfoUserManager.SaveUserAction(this, "MESG", "RCVD", message.Guid);
        }

        /// <summary>
        /// Creates or updates one attachment. There is no status check here, so attachments are
        /// never deleted by this path. Fields are rewritten only on a strictly newer timestamp, and
        /// the change is committed straight away.
        /// </summary>
        private void _ProcessMessageFileUpdate(Message message, SafeXmlNode node)
        {
            String guid = node.ToString("./@id");
            MessageFile messageFile = message.Files.Lookup(guid);
            if (messageFile == null)
            {
                messageFile = new MessageFile(message.Session);
                messageFile.Guid = guid;
                message.Files.Add(messageFile);
            }
            long timestamp = node.ToInt64("./@timestamp");
            if (messageFile.ServerTimeStamp < timestamp)
            {
                messageFile.FileName = node.ToString("./@name");
                // Message files carry their size in "file_length", not the "length" attribute that
                // decision files use.
                messageFile.FileLength = node.ToInt64("./@file_length");
                String type = node.ToString("./@type");
                // A type outside MessageFileTypes.All is stored as "OTHR".
                if (MessageFileTypes.All.Contains(type))
                {
                    messageFile.FileType = type;
                }
                else
                {
                    messageFile.FileType = "OTHR";
                }
                messageFile.ServerTimeStamp = timestamp;
            }
            if (messageFile.Session.InTransaction)
            {
                messageFile.Session.CommitTransaction();
            }
        }

        #endregion
    }
}
