/*
 * Pulls incremental updates from the remote server for three kinds of data (server settings,
 * template blanks, and requests with their templates and responses) and merges them into local XPO
 * objects. Each public Get...UpdatesAsync method returns when disconnected, sends the last stored
 * timestamp, and starts a background task only when no task of that kind is already stored in its
 * field. The task body calls the service, decompresses the XML, and merges it in a unit of work.
 * The matching Done callback clears the task field, raises _OnGotUpdates and sets the status text.
 * Merging looks up each object by Guid, handles status DELD, copies fields only when the node's
 * timestamp is newer, and advances the stored last timestamp only after a successful commit.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;

#endregion
namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
    public abstract partial class RemoteServerBase
    {
        #region Updates helpers

        /// <summary>
        /// Merges one calendar node into the collection. The object is found by its id with Lookup,
        /// or created with that id as Guid when absent. A DELD node deletes it. Any other node
        /// overwrites fields only when its timestamp is newer.
        /// </summary>
        private void _ProcessRequestCalendarUpdate(XPCollection<RequestCalendar> requestCalendars, SafeXmlNode node)
        {
            string Id = node.ToString("./@id");
            string Status = node.ToString("./@status");
            int IsMonitoring = node.ToInt32("./@ismonitoring");

            RequestCalendar requestCalendar = requestCalendars.Lookup(Id);
            if (requestCalendar == null)
            {
                // An unknown id marked DELD is skipped, so a record is not created only to be
                // deleted again.
                if (Status == "DELD")
                {
                    return;
                }

                requestCalendar = new RequestCalendar(requestCalendars.Session);
                requestCalendar.Guid = Id;
                requestCalendars.Add(requestCalendar);
            }

            if (Status == "DELD")
            {
                // Delete is followed by Save and a commit of any open transaction, so the removal
                // is written before the method returns.
                requestCalendar.Delete();
                requestCalendar.Save();

                if (requestCalendar.Session.InTransaction)
                {
                    requestCalendar.Session.CommitTransaction();
                }

                return;
            }

            long timestamp = node.ToInt64("./@timestamp");
            // The comparison is strict. With a stored 100, a node stamped 100 leaves every field
            // as it is, and a node stamped 101 overwrites them all and stores 101.
            if (requestCalendar.ServerTimeStamp < timestamp)
            {
                requestCalendar.Name = node.ToString("./@name");
                requestCalendar.Description = node.ToString("./@description");
                requestCalendar.Sector = node.ToString("./@sector");
                // The format expects day.month.year, a 24-hour hour with no leading zero, and
                // two-digit minutes and seconds.
                requestCalendar.SendDate = node.ToDateTimeFormat("./@senddate", "dd.MM.yyyy H:mm:ss");
                requestCalendar.EndDate = node.ToDateTimeFormat("./@enddate", "dd.MM.yyyy H:mm:ss");
                requestCalendar.IsMonitoring = node.ToInt32("./@ismonitoring");
                requestCalendar.PermStatus = node.ToString("./@permstatus");
                requestCalendar.ServerTimeStamp = timestamp;
            }
            
            // Commits only when a transaction is open, so a node that changed nothing does not
            // start or end one.
            if (requestCalendar.Session.InTransaction)
            {
                requestCalendar.Session.CommitTransaction();
            }
        }
        #endregion

        #region Server setting updates
        
        /// <summary>
        /// Hook for a server image update. The base class does nothing with the bytes. It receives
        /// the settings unit of work before that unit commits, so an override that writes through
        /// uow is saved or rolled back with the rest of the batch.
        /// </summary>
        protected virtual void UpdateServerImage(UnitOfWork uow, byte[] image)
        {
        }

        
        /// <summary>
        /// When a settings task is already stored, this call builds its parameters and then drops
        /// them. Only one settings check runs at a time.
        /// </summary>
        public void GetServerSettingsUpdatesAsync()
        {
            if (!IsConnected)
            {
                return;
            }

            var methodParams = new Dictionary<string, string>();
            methodParams.Add("RequestType", "ServerSettings");
            // Sending the last applied timestamp asks the server only for settings that changed
            // after it.
            methodParams.Add("Timestamp", LastServerSettingsUpdateTimeStamp.ToString());

            if (_getServerSettingsUpdatesAsyncTask == null)
            {
                // The worker reads parameters by position, as session key Guid then the
                // dictionary, so this array order must match its casts.
                _getServerSettingsUpdatesAsyncTask = _BeginTask(_GetServerSettingsUpdatesAsync, _GetServerSettingsUpdatesDone, new object[] { _sessionKey, methodParams });
            }
        }
        
        /// <summary>
        /// Task body for the settings check. The Result is the bool from
        /// _ProcessServerSettingsUpdates. Any exception is stored in ResultException and Done is
        /// still called, so the completion callback always runs.
        /// </summary>
        private void _GetServerSettingsUpdatesAsync(TaskData taskData)
        {
            try
            {
                taskData.SetStatus("Проверка обновлений...");

                var parameters = (object[])taskData.Parameters;
                var serverUpdates = GeneralManagerService.GeneralGetUpdates((Guid)parameters[0],
                                                                    (Dictionary<string, string>)parameters[1]);

                var xmlUpdates = Utils.DecompressString(serverUpdates.XmlUpdatesCompressedStream);

                taskData.Result = _ProcessServerSettingsUpdates(xmlUpdates);
                taskData.Done();

                // The channel is closed after Done is signalled. On the exception path it is not
                // closed here.
                _CloseChannel(GeneralManagerService.InnerChannel);
            }
            catch (Exception err)
            {
                LogCommonError(err);
                taskData.ResultException = err;
                taskData.Done();
            }
        }
        
        /// <summary>
        /// Completion callback. The task field is cleared first, so the next
        /// GetServerSettingsUpdatesAsync can start a new check.
        /// </summary>
        private void _GetServerSettingsUpdatesDone(object result)
        {
            _getServerSettingsUpdatesAsyncTask = null;

            var TaskData = result as PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;
            if (TaskData.ResultException == null)
            {
                var templateAnyUpdates = SafeConvert.ToBoolean(TaskData.Result);
                // Listeners are told only when something was applied. A successful check with no
                // changes updates the time and status silently.
                if (templateAnyUpdates)
                {
                    _OnGotUpdates(true, string.Empty, UpdateType.ServerSetting);
                }
                
                // The last-check time is recorded only on success. A failed check leaves the
                // previous time in place.
                _lastGetServerSettingsUpdatesTime = SysTime;
                _SetStatus(string.Empty);
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotUpdates(false, TaskData.ResultException.Message, UpdateType.ServerSetting);
            }
        }
        
        /// <summary>
        /// Returns true only when the root holds at least one serverSettings element and the whole
        /// batch commits. Empty input, a batch with no such elements, or a failure returns false.
        /// </summary>
        private bool _ProcessServerSettingsUpdates(string xml)
        {
            if (Utils.IsEmpty(xml))
            {
                return false;
            }

            // Object initializers assign in written order, so XmlResolver is already null when
            // InnerXml parses the text and no external resources are resolved.
            var xmlDoc = new XmlDocument { XmlResolver = null, InnerXml = xml };
            var updateTag = new SafeXmlNode(xmlDoc.DocumentElement);
            var timestamp = updateTag.ToInt64("./@timestamp");
            var serverSettingsUpdates = updateTag.SelectNodes("./serverSettings");
            if (serverSettingsUpdates.Count > 0)
            {
                using (var uow = _dataAccess.GetSettingsUnitOfWork())
                {
                    try
                    {
                        // All nodes share one unit of work, so the batch commits or rolls back as
                        // a whole.
                        for (var i = 0; i < serverSettingsUpdates.Count; i++)
                        {
                            var Node = new SafeXmlNode(serverSettingsUpdates[i]);
                            _ProcessServerSettingsUpdate(uow, Node);
                        }

                        if (uow.InTransaction)
                        {
                            uow.CommitTransaction();
                        }
                    }
                    catch (Exception err)
                    {
                        LogCommonError(err);
                        // A failing rollback is ignored so that the method still returns false
                        // instead of throwing.
                        try
                        {
                            uow.RollbackTransaction();
                        }
                        catch { }

                        return false;
                    }
                }

                // The stored timestamp moves only after a commit. After a failure the next request
                // asks again from the old point. A negative root timestamp leaves the stored value
                // unchanged.
                if (timestamp >= 0)
                {
                    LastServerSettingsUpdateTimeStamp = timestamp;
                }

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Dispatches on the code attribute. Only SIMG is handled, and nodes with any other code
        /// are passed over.
        /// </summary>
        private void _ProcessServerSettingsUpdate(UnitOfWork uow, SafeXmlNode node)
        {
            var updcode = node.ToString("./@code");

            if (updcode == "SIMG")
            {
                _ProcessServerImageUpdate(uow, node);
            }
        }
        
        /// <summary>
        /// The image bytes do not come from the update XML. They are fetched with a separate
        /// synchronous GeneralGetFilePart call with RequestType ServerSettingsImage and then handed
        /// to UpdateServerImage.
        /// </summary>
        private void _ProcessServerImageUpdate(UnitOfWork uow, SafeXmlNode node)
        {
            var updParams = new Dictionary<string, string>
                                {
                                    {"RequestType", "ServerSettingsImage"}
                                };
            var filePart = GeneralManagerService.GeneralGetFilePart(_sessionKey, updParams);
            _CloseChannel(GeneralManagerService.InnerChannel);

            UpdateServerImage(uow, filePart);
        }
        #endregion

        #region TemplateBlank updates

        
        /// <summary>
        /// Same flow as the settings check, with RequestType TemplateBlank and its own timestamp
        /// and task field. A second call while a task runs does nothing.
        /// </summary>
        public void GetTemplateBlankUpdatesAsync()
        {
            if (!IsConnected)
            {
                return;
            }

            var methodParams = new Dictionary<string, string>();
            methodParams.Add("RequestType", "TemplateBlank");
            methodParams.Add("Timestamp", LastTemplateBlankUpdateTimeStamp.ToString());

            if (_getTemplateBlankUpdatesAsyncTask == null)
            {
                _getTemplateBlankUpdatesAsyncTask = _BeginTask(_GetTemplateBlankUpdatesAsync, _GetTemplateBlankUpdatesDone, new object[] { _sessionKey, methodParams });
            }
        }
        
        /// <summary>
        /// Task body for the template blank check. The Result is the bool from
        /// _ProcessTemplateBlankUpdates, and errors are stored for the callback instead of being
        /// thrown.
        /// </summary>
        private void _GetTemplateBlankUpdatesAsync(TaskData taskData)
        {
            try
            {
                taskData.SetStatus("Проверка обновлений...");

                var parameters = (object[])taskData.Parameters;
                var serverUpdates = GeneralManagerService.GeneralGetUpdates((Guid)parameters[0],
                                                                    (Dictionary<string, string>)parameters[1]);

                var xmlUpdates = Utils.DecompressString(serverUpdates.XmlUpdatesCompressedStream);

                taskData.Result = _ProcessTemplateBlankUpdates(xmlUpdates);
                taskData.Done();

                _CloseChannel(GeneralManagerService.InnerChannel);
            }
            catch (Exception err)
            {
                LogCommonError(err);
                taskData.ResultException = err;
                taskData.Done();
            }
        }
        
        /// <summary>
        /// Clears the task field, raises _OnGotUpdates with UpdateType.TemplateBlank when changes
        /// were applied or on failure, and records the check time only on success.
        /// </summary>
        private void _GetTemplateBlankUpdatesDone(object result)
        {
            _getTemplateBlankUpdatesAsyncTask = null;

            var TaskData = result as PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;
            if (TaskData.ResultException == null)
            {
                var templateAnyUpdates = SafeConvert.ToBoolean(TaskData.Result);
                if (templateAnyUpdates)
                {
                    _OnGotUpdates(true, string.Empty, UpdateType.TemplateBlank);

                }
                _lastGetTemplateBlankUpdatesTime = SysTime;
                _SetStatus(string.Empty);
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotUpdates(false, TaskData.ResultException.Message, UpdateType.TemplateBlank);
            }
        }
        
        /// <summary>
        /// Uses the general unit of work from CreateUnitOfWork rather than the settings one.
        /// Returns true only when templateBlank elements were found and committed.
        /// </summary>
        private bool _ProcessTemplateBlankUpdates(string xml)
        {
            if (Utils.IsEmpty(xml))
            {
                return false;
            }

            var xmlDoc = new XmlDocument { XmlResolver = null, InnerXml = xml };
            var updateTag = new SafeXmlNode(xmlDoc.DocumentElement);
            var timestamp = updateTag.ToInt64("./@timestamp");
            var templateBlankUpdates = updateTag.SelectNodes("./templateBlank");
            if (templateBlankUpdates.Count > 0)
            {
                using (var uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        // The collection belongs to this unit of work, so lookups and new blanks
                        // made by the per-node method are saved by this unit's commit.
                        var templateBlanks = new XPCollection<TemplateBlank>(uow);

                        for (var i = 0; i < templateBlankUpdates.Count; i++)
                        {
                            var Node = new SafeXmlNode(templateBlankUpdates[i]);
                            _ProcessTemplateBlankUpdate(templateBlanks, Node);
                        }

                        if (uow.InTransaction)
                        {
                            uow.CommitTransaction();
                        }
                    }
                    catch (Exception err)
                    {
                        LogCommonError(err);
                        try
                        {
                            uow.RollbackTransaction();
                        }
                        catch { }

                        return false;
                    }
                }

                // The stored blank timestamp advances only after the batch commits, and only when
                // the root timestamp is not negative.
                if (timestamp >= 0)
                {
                    LastTemplateBlankUpdateTimeStamp = timestamp;
                }

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Merges one blank node with the same find-or-create, DELD and timestamp rules as the
        /// calendar. After that, its templateFile children are processed whether or not the blank's
        /// own fields were newer.
        /// </summary>
        private void _ProcessTemplateBlankUpdate(XPCollection<TemplateBlank> templateBlanks, SafeXmlNode node)
        {
            var Id = node.ToString("./@id");
            var Status = node.ToString("./@status");

            var templateBlank = templateBlanks.Lookup(Id);
            if (templateBlank == null)
            {
                if (Status == "DELD")
                {
                    return;
                }

                templateBlank = new TemplateBlank(templateBlanks.Session);
                templateBlank.Guid = Id;
                templateBlanks.Add(templateBlank);
            }

            if (Status == "DELD")
            {
                // The method returns after deleting, so templateFile children of a deleted blank
                // are not processed.
                templateBlank.Delete();

                if (templateBlank.Session.InTransaction)
                {
                    templateBlank.Session.CommitTransaction();
                }

                return;
            }

            var timestamp = node.ToInt64("./@timestamp");
            if (templateBlank.ServerTimeStamp < timestamp)
            {
                // ServerGuid and ServerName come from this connection, not from the node, which
                // ties each blank to the server it was received from.
                templateBlank.ServerGuid = ServerId;
                templateBlank.ServerName = ServerName;
                templateBlank.Code = node.ToString("./@code");
                templateBlank.Name = node.ToString("./@name");
                templateBlank.TemplateId = node.ToInt32("./@templateId");
                templateBlank.Sector = node.ToString("./@sector");
                templateBlank.Year = node.ToInt32("./@year");
                templateBlank.FullName = node.ToString("./@fullName");
                templateBlank.Sector = node.ToString("./@sector");
                templateBlank.InfoType = node.ToString("./@infoType");
                templateBlank.PeriodBegin = node.ToDateTimeFormat("./@periodBegin", "dd.MM.yyyy H:mm:ss");
                templateBlank.PeriodEnd = node.ToDateTimeFormat("./@periodEnd", "dd.MM.yyyy H:mm:ss");
                templateBlank.Version = node.ToInt32("./@version");
                templateBlank.ServerTimeStamp = timestamp;
            }

            if (templateBlank.Session.InTransaction)
            {
                templateBlank.Session.CommitTransaction();
            }

            // File children are merged after the blank's commit, so they attach to a blank that is
            // already stored.
            var fileUpdates = node.SelectNodes("./templateFile");
            for (var i = 0; i < fileUpdates.Count; i++)
            {
                var subnode = new SafeXmlNode(fileUpdates[i]);
                _ProcessTemplateBlankFileUpdate(templateBlank, subnode);
            }
        }
        
        /// <summary>
        /// Finds or creates the file by id among the blank's Files and updates its fields when the
        /// node's timestamp is newer. File nodes have no DELD branch. Version nodes under the file
        /// are always processed.
        /// </summary>
        private void _ProcessTemplateBlankFileUpdate(TemplateBlank templateBlank, SafeXmlNode node)
        {
            var id = node.ToString("./@id");
            var file = templateBlank.Files.Lookup(id);
            if (file == null)
            {
                file = new TemplateBlankFile(templateBlank.Session);
                file.Guid = id;
                templateBlank.Files.Add(file);
            }

            var TimeStamp = node.ToInt64("./@timestamp");
            if (file.ServerTimeStamp < TimeStamp)
            {
                var fileType = node.ToString("./@fileType");
                // An unrecognised type is stored as OTHR. For example, a fileType not listed in
                // FileTypes.All is saved as OTHR rather than rejected.
                file.FileType = FileTypes.All.Contains(fileType)
                                    ? fileType
                                    : "OTHR";
                file.Comments = node.ToString("./@comments");
                file.ServerTimeStamp = TimeStamp;
            }

            if (file.Session.InTransaction)
            {
                file.Session.CommitTransaction();
            }

            var fileVersionUpdates = node.SelectNodes("./file");
            for (var i = 0; i < fileVersionUpdates.Count; i++)
            {
                var subnode = new SafeXmlNode(fileVersionUpdates[i]);
                _ProcessTemplateBlankFileVersionUpdate(file, subnode);
            }
        }
        
        /// <summary>
        /// Finds or creates a version by id under the file and updates its fields when the node's
        /// timestamp is newer.
        /// </summary>
        private void _ProcessTemplateBlankFileVersionUpdate(TemplateBlankFile templateBlankFile, SafeXmlNode node)
        {
            var id = node.ToString("./@id");
            var version = templateBlankFile.TemplateBlankFileVersions.Lookup(id);
            if (version == null)
            {
                version = new TemplateBlankFileVersion(templateBlankFile.Session);
                version.Guid = id;
                templateBlankFile.TemplateBlankFileVersions.Add(version);
            }

            var TimeStamp = node.ToInt64("./@timestamp");
            if (version.ServerTimeStamp < TimeStamp)
            {
                version.FileName = node.ToString("./@fileName");
                version.MimeType = node.ToString("./@fileMime");
                version.FileLength = node.ToInt64("./@fileLength");
                version.Version = node.ToInt32("./@version");
                // FileDate is derived from the same timestamp with Utils.FromTicks, so the server
                // timestamp also serves as the file's date.
                version.FileDate = Utils.FromTicks(TimeStamp);
                version.ServerTimeStamp = TimeStamp;
            }

            if (version.Session.InTransaction)
            {
                version.Session.CommitTransaction();
            }
        }

        
        /// <summary>
        /// Downloads one byte range of a template blank file, from StartPos to EndPos,
        /// synchronously. It returns true with the bytes. A ServiceFault returns false with a null
        /// buffer. A SecurityFault is rethrown as a plain Exception carrying the fault's message.
        /// </summary>
        public bool DownloadFilePartTemplateBlank(out byte[] buffer, string guid, long StartPos, long EndPos)
        {
            try
            {
                var methodParams = new Dictionary<string, string>();
                methodParams.Add("RequestType", "TemplateBlank");
                methodParams.Add("FileGuid", guid);
                methodParams.Add("IntervalStartPos", StartPos.ToString());
                methodParams.Add("IntervalEndPos", EndPos.ToString());

                buffer = GeneralManagerService.GeneralGetFilePart(_sessionKey, methodParams);
                _CloseChannel(GeneralManagerService.InnerChannel);
                // A null reply is turned into an exception. That exception is not caught by either
                // handler, so it reaches the caller instead of returning false.
                if (buffer == null)
                {
                    throw new Exception("Сервер не вернул данные по файлу.");
                }
            }
            catch (System.ServiceModel.FaultException<ServiceFault>)
            {
                 buffer = null;
                 return false;
            }
            catch (System.ServiceModel.FaultException<SecurityFault> faultEx)
            {
                throw new Exception(faultEx.Detail.Message);
            }
            return true;
        }
        #endregion

        #region Update requests and templates

        /// <summary>
        /// Starts the request and template check. With forceAll the stored timestamp is set to 0
        /// before the running-task check, so the server is asked for everything when the next task
        /// starts.
        /// </summary>
        public void GetUpdatesAsync(bool forceAll)
        {
            if (!IsConnected)
            {
                return;
            }

            if (forceAll)
            {
                LastUpdateTimeStamp = 0;
            }

            if (_getUpdatesAsyncTask == null)
            {
                // The timestamp is boxed as a long in position 1. The worker unboxes it as long
                // and keeps it as the initial timestamp.
                _getUpdatesAsyncTask = _BeginTask(_GetUpdatesAsync, _GetUpdatesDone, new object[] { _sessionKey, LastUpdateTimeStamp });
            }
        }

        /// <summary>
        /// Synchronous pass-through to the template service for the claim check of one file guid,
        /// using the current session key.
        /// </summary>
        public ClaimCheckInfo GetFileClaimCheck(string guid)
        {
            return TemplateManagerService.GetFileClaimCheck(_sessionKey, guid);
        }
        
        /// <summary>
        /// Task body for the request updates. The whole fetch and merge runs under
        /// _templatesUpdatesLock, so two runs that take this lock cannot interleave their merges.
        /// Errors are logged to the request logger and stored for the callback.
        /// </summary>
        private void _GetUpdatesAsync(TaskData taskData)
        {
            try
            {
                lock (_templatesUpdatesLock)
                {
                    taskData.SetStatus("Проверка обновлений...");
                    var parameters = (object[])taskData.Parameters;
                    var initialTimestamp = (long)parameters[1];

                    Logger.Requests.Info(string.Format("{0}, {1} : Старт получения обновлений таймстемп: {2}...", UserSessionInfo, ServerName, (long)parameters[1]));
                    var serverUpdates = TemplateManagerService.GetUpdates((Guid)parameters[0],
                                                                    (long)parameters[1]);
                    _CloseChannel(TemplateManagerService.InnerChannel);

                    var xmlUpdates = Utils.DecompressString(serverUpdates.XmlUpdatesCompressedStream);
                    Logger.Requests.Info(string.Format("{0}, {1} : Обновление получено, длина : {2}",UserSessionInfo, ServerName, xmlUpdates.Length));
                    // The timestamp the request was sent with is passed on so UpdateProcessInfo
                    // knows the starting point of this batch.
                    taskData.Result = _ProcessUpdates(xmlUpdates, initialTimestamp);

                    Logger.Requests.Info(UserSessionInfo + ", " + ServerName + " : Обновление обработано");

                    taskData.Done();
                }
            }
            catch (Exception err)
            {
                Logger.Requests.Error(Errors.FormatError(err, UserSessionInfo));
                taskData.ResultException = err;
                taskData.Done();
            }
        }
        
        /// <summary>
        /// Completion callback. It throws when the result is not a TaskData. Otherwise it raises
        /// _OnGotUpdates with UpdateType.Template on changes or on failure. It records no
        /// last-check time.
        /// </summary>
        private void _GetUpdatesDone(object result)
        {
            _getUpdatesAsyncTask = null;

            var taskData = result as TaskData;
            if (taskData == null)
                throw new Exception("Неожиданный тип входных параметров");

            if (taskData.ResultException == null)
            {
                var templateAnyUpdates = SafeConvert.ToBoolean(taskData.Result);
                if (templateAnyUpdates)
                {
                    _OnGotUpdates(true, string.Empty, UpdateType.Template);
                }

                _SetStatus(string.Empty);
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotUpdates(false, taskData.ResultException.Message, UpdateType.Template);
            }
        }
        
        /// <summary>
        /// Merges request nodes in one unit of work. It reports progress per response, commits,
        /// then builds history and alerts from the collected UpdateProcessInfo. It returns true
        /// only when request elements were found and committed.
        /// </summary>
        private bool _ProcessUpdates(string xml,  long initialTimestamp)
        {
            if (Utils.IsEmpty(xml))
            {
                return false;
            }

            var xDoc = XDocument.Parse(xml);
            var xUpdate = xDoc.Root;
            if (xUpdate == null)
            {
                return false;
            }
            
            // The explicit long conversion of XAttribute throws when the attribute is missing.
            // Since this line is outside the try, that error reaches the task body's handler.
            var timestamp = (long)xUpdate.Attribute("timestamp");
            var requestUpdates = xUpdate.Elements("request").ToArray();
            if (requestUpdates.Any())
            {
                var progressId = Guid.NewGuid();
                using (var uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        var requests = new XPCollection<DRAMEVAN.Reporting.Client.DataSource.Request>(uow);
                        var updateProcessInfo = new UpdateProcessInfo(_dataAccess) {InitialTimestamp = initialTimestamp};
                        // Progress counts only response children, not responseOrg ones. Two
                        // requests with 3 and 2 response elements give a total of 5.
                        var respCnt = requestUpdates.Sum(x => x.Elements("response").Count());
                        _OnReportProgressStart(progressId,ReportProgressStartEventArgs.ProgressType.Templates, 0, respCnt);
                        int responseProgress = 0;
                        foreach (var requestUpdate in requestUpdates)
                        {
                            _ProcessRequestUpdate(requests, requestUpdate, updateProcessInfo, progressId, ref responseProgress);
                        }
                        // Reporting the full count after the loop moves progress to its end even
                        // when requests were skipped and their responses never ticked.
                        _OnReportProgress(progressId, respCnt, ReportProgressStartEventArgs.ProgressType.Templates);

                        if (uow.InTransaction)
                        {
                            uow.CommitTransaction();
                        }

                        // History and alerts are built only after the commit, from the
                        // notifications gathered in updateProcessInfo during the loop.
                        _CreateRequestsHistory(updateProcessInfo);
                        _AddAlerts(updateProcessInfo);
                    }
                    catch (Exception err)
                    {
                        Logger.Requests.Error(Errors.FormatError(err, UserSessionInfo));
                        _OnReportProgress(progressId, requestUpdates.Length, ReportProgressStartEventArgs.ProgressType.Templates);
                        try
                        {
                            uow.RollbackTransaction();
                        }
                        catch { }

                        return false;
                    }
                }

                // The stored request timestamp moves only after success. A failed batch is
                // requested again from the old timestamp.
                if (timestamp >= 0)
                {
                    LastUpdateTimeStamp = timestamp;
                }

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Merges one request and everything under it. When the receiverStatus attribute is missing
        /// it is treated as ACTI. An existing request marked DELD is not deleted. Its status is
        /// stored through _ProcessRequestData.
        /// </summary>
        private void _ProcessRequestUpdate(XPCollection<DRAMEVAN.Reporting.Client.DataSource.Request> requests, XElement requestNode,
            UpdateProcessInfo upi, Guid progressId, ref int responseProgress)
        {
            string id = (string)requestNode.Attribute("id");
            string receiverStatus = XmlUtils.SafeGetAttribute(requestNode, "receiverStatus", "ACTI");

            var request = requests.Lookup(id);
            if (request == null)
            {
                if (receiverStatus == "DELD")
                    return;

                request = new DRAMEVAN.Reporting.Client.DataSource.Request(requests.Session) { Guid = id };
                requests.Add(request);
                // A new request is added to the notifications before its data is filled in, using
                // the requestKind attribute read from the node.
                _AddRequestToNotificationAlert(upi.RequestsNotificaions, upi.TemplateBlanksNotificaions, request, XmlUtils.SafeGetAttribute(requestNode, "requestKind", string.Empty));
            }

            // The hook runs after a new request has already been added to the collection, so a
            // skipped new request stays in it without its data.
            if (!_ShouldBeProcessed(request))
                return;

            _ProcessRequestData(request, receiverStatus, requestNode);
            _AddRequestDataToNotificationAlert(upi.RequestsNotificaions, upi.TemplateBlanksNotificaions, request);

            var templateNodes = requestNode.Elements("template");
            foreach (var subnode in templateNodes)
            {
                _ProcessTemplateUpdate(request, subnode, upi);
            }

            // Request data and templates are committed before responses are merged.
            if (request.Session.InTransaction)
            {
                request.Session.CommitTransaction();
            }

            var responseNodes = requestNode.Elements("response");
            foreach (var subnode in responseNodes)
            {
                _ProcessResponseUpdate(request, subnode, upi);
                // Only response elements tick progress. The shared counter is passed by ref so the
                // count continues across requests.
                _OnReportProgress(progressId, ++responseProgress, ReportProgressStartEventArgs.ProgressType.Templates);
            }

            var orgResponseNodes = requestNode.Elements("responseOrg");
            foreach (var subnode in orgResponseNodes)
            {
                _ProcessResponseUpdate(request, subnode, upi);
            }

            // State is recomputed after all templates and responses are merged, so it reflects the
            // children as well.
            request.AdjustState(false);

            if (request.Session.InTransaction)
            {
                request.Session.CommitTransaction();
            }
            // A user action is saved for every request that reaches this point, even when none of
            // its timestamps were newer.
            ServerManager.InfoUserManager.SaveUserAction(this, "RQST", "RCVD", request.Guid);
            _AdditionalNotificationsAlertHandle(upi.RequestsNotificaions, request);
        }
        
        /// <summary>
        /// Copies request fields when either the main or the receiver timestamp is newer. With a
        /// stored 10 and 5 and a node carrying 10 and 6, the newer receiver timestamp makes it
        /// update. Missing timestamps read as 0.
        /// </summary>
        private void _ProcessRequestData(DRAMEVAN.Reporting.Client.DataSource.Request request, string receiverStatus, XElement requestNode)
        {
            long timestamp = XmlUtils.SafeGetAttribute(requestNode, "timestamp", 0L);
            long receiverTimestamp = XmlUtils.SafeGetAttribute(requestNode, "receiverTimestamp", 0L);

            if (request.ServerTimeStamp < timestamp || request.ReceiverServerTimeStamp < receiverTimestamp)
            {
                request.ServerGuid = ServerId;
                request.ServerName = ServerName;
                request.UserLogin = Login;
                // Most attributes fall back to the current value when absent, so a partial node
                // keeps the old data.
                request.Sector = XmlUtils.SafeGetAttribute(requestNode, "sector", request.Sector);
                request.Year = XmlUtils.SafeGetAttribute(requestNode, "year", request.Year);
                request.Name = XmlUtils.SafeGetAttribute(requestNode, "name", request.Name);
                request.Description = XmlUtils.SafeGetAttribute(requestNode, "description", request.Description);
                request.Regulator = XmlUtils.SafeGetAttribute(requestNode, "regulator", request.Regulator);
                request.SendDate = XmlUtils.SafeGetAttribute(requestNode, "sendDate", "dd.MM.yyyy H:mm:ss", request.SendDate);
                request.EndDate = XmlUtils.SafeGetAttribute(requestNode, "endDate", "dd.MM.yyyy H:mm:ss", request.EndDate);
                // These three flags default to 0 when absent, so a missing attribute sets them to
                // false rather than keeping them.
                request.SingleResponseExpected = XmlUtils.SafeGetAttribute(requestNode, "isSingleResponse", 0) != 0;
                request.CommentRequired = XmlUtils.SafeGetAttribute(requestNode, "isCommentRequired", 0) != 0;
                request.AskForPermssionIfExpired = XmlUtils.SafeGetAttribute(requestNode, "askForPermissionIfExpired", 0) != 0;
                string periodicity = XmlUtils.SafeGetAttribute(requestNode, "periodicity", request.Periodicity);
                // A periodicity not listed in Periodicities.All is stored as REGU.
                request.Periodicity = Periodicities.All.Contains(periodicity) ? periodicity : "REGU";
                request.DayPeriodStart = XmlUtils.SafeGetAttribute(requestNode, "dayPeriodStart", request.DayPeriodStart);
                request.DayPeriodTotal = XmlUtils.SafeGetAttribute(requestNode, "dayPeriodTotal", request.DayPeriodTotal);
                request.ServerTimeStamp = timestamp;
                request.ReceiverStatus = receiverStatus;
                request.ReceiverServerTimeStamp = receiverTimestamp;
                request.RequestKind = XmlUtils.SafeGetAttribute(requestNode, "requestKind", request.RequestKind);
                request.RequestStatus = XmlUtils.SafeGetAttribute(requestNode, "requestStatus", request.RequestStatus);
            }
        }

        /// <summary>
        /// Hook that lets a derived class skip merging a request. The base class processes every
        /// request.
        /// </summary>
        protected virtual bool _ShouldBeProcessed(DRAMEVAN.Reporting.Client.DataSource.Request request)
        {
            return true;
        }

	    #endregion
    }
}
