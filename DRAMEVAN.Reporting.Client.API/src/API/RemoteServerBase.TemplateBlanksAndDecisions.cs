/*
 * Polls a remote server for four kinds of updates (template participant state, template blanks,
 * decisions and incoming messages), applies them to the local XPO store, and downloads file ranges
 * on request. Each kind follows the same path: a public starter launches a background task through
 * _BeginTask, but only while connected and only when its task field is null. A worker calls the
 * service, decompresses the reply into XML and hands it to a processor. A completion callback then
 * clears the task field, raises _OnGotUpdates and records the poll time. The processors advance
 * the shared Last…UpdateTimeStamp properties only after a batch is applied without error, so the
 * next poll asks the server only for what came after that point.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ServiceModel;
using System.Xml;
using DevExpress.Xpo;
using DRAMEVAN.Tools.CryptoMng;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.API.Misc;

namespace DRAMEVAN.Reporting.Client.API
{
    /// <summary>
    /// Базовый класс для реализации подключения к удаленному удаленному серверу
    /// </summary>
    public abstract partial class RemoteServerBase
    {
        #region Methods

        /// <summary>
        /// Builds a TemplateParticipantState request whose Timestamp is always "0", so each call
        /// asks from the start rather than from a stored point. The call does nothing when
        /// disconnected.
        /// </summary>
        public void GetGenericUpdatesAsync()
        {
            if (IsConnected)
            {
                Dictionary<String, String> requestParams = new Dictionary<String, String>();
                requestParams.Add("RequestType", "TemplateParticipantState");
                requestParams.Add("Timestamp", "0");

                // The task field acts as a single-flight guard that only the completion callback
                // clears. A call made while a poll is still pending is dropped, not queued.
                if (_getUpdatesGenericAsyncTask == null)
                {
                    // The worker reads the parameter array by index (session key first, request
                    // dictionary second), so the order here must match the casts there.
                    _getUpdatesGenericAsyncTask = _BeginTask(
                        new AsyncTaskHandler(_GetGenericUpdatesAsync),
                        new System.Threading.SendOrPostCallback(_GetUpdatesGenericDone),
                        new Object[] { _sessionKey, requestParams });
                }
            }
        }

        /// <summary>
        /// Runs as the background half of the task. Any exception is stored in ResultException
        /// instead of escaping, so Done is reached on both the success path and the failure path.
        /// </summary>
        private void _GetGenericUpdatesAsync(TaskData taskData)
        {
            try
            {
                Object[] parameters = (Object[])taskData.Parameters;
                Guid clientSessionKey = (Guid)parameters[0];
                Dictionary<String, String> requestParams = (Dictionary<String, String>)parameters[1];

                GeneralUpdateInfo generalUpdateInfo = GeneralManagerService.GeneralGetUpdates(clientSessionKey, requestParams);

                String updatesXml = Utils.DecompressString(generalUpdateInfo.XmlUpdatesCompressedStream);
                // The result is whatever _ProcessGenericUpdates returns, and that method returns
                // false for any input. The completion callback therefore never raises a positive
                // update event from this path.
                taskData.Result = _ProcessGenericUpdates(updatesXml);
                taskData.Done();

                _CloseChannel(GeneralManagerService.InnerChannel);
            }
            catch (Exception ex)
            {
                // Unlike the other workers, this one logs failures to the RequestsChild logger
                // rather than Logger.Application.
                Logger.RequestsChild.Error(Errors.FormatError(ex, UserLogin));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Clears the guard field first so the next poll can start, even when this one failed. On
        /// success it raises _OnGotUpdates(true) only if the task result converts to true, then
        /// stamps the poll time and clears the status. On failure it raises _OnGotUpdates(false)
        /// with the exception message.
        /// </summary>
        private void _GetUpdatesGenericDone(Object result)
        {
            _getUpdatesGenericAsyncTask = null;
            TaskData taskData = result as TaskData;
            if (taskData.ResultException == null)
            {
                // Если были получены обновления, то генерируем соответствующее событие
                if (SafeConvert.ToBoolean(taskData.Result))
                    _OnGotUpdates(true, String.Empty);

                // The last-poll time moves only on success, so a failed poll leaves the previous
                // value in place.
                _lastGetUpdatesGenericTime = DateTime.Now;
                _SetStatus(String.Empty);
            }
            else
            {
                // Соединение с сервером потеряно
                _SetStatus("Ошибка при проверке наличия обновлений");
                _OnGotUpdates(false, taskData.ResultException.Message);
            }
        }

        /// <summary>
        /// Ignores the XML it is given and reports that no updates were applied.
        /// </summary>
        private Boolean _ProcessGenericUpdates(String xml)
        {
            return false;
        }

        /// <summary>
        /// Template blank polling is incremental: Timestamp carries
        /// LastTemplateBlankUpdateTimeStamp, which _ProcessTemplateBlankUpdates advances. For
        /// example, if the stored value is 500 and the server answers with a root timestamp of 800
        /// and at least one templateBlank element, the next call sends "800".
        /// </summary>
        public void GetTemplateBlankUpdatesAsync()
        {
            if (IsConnected)
            {
                Dictionary<String, String> requestParams = new Dictionary<String, String>();
                requestParams.Add("RequestType", "TemplateBlank");
                requestParams.Add("Timestamp", LastTemplateBlankUpdateTimeStamp.ToString());

                if (_getTemplateBlankUpdatesAsyncTask == null)
                {
                    _getTemplateBlankUpdatesAsyncTask = _BeginTask(
                        new AsyncTaskHandler(_GetTemplateBlankUpdatesAsync),
                        new System.Threading.SendOrPostCallback(_GetTemplateBlankUpdatesDone),
                        new Object[] { _sessionKey, requestParams });
                }
            }
        }

        /// <summary>
        /// Has the same shape as the generic worker, but also publishes a progress status and logs
        /// to the application logger.
        /// </summary>
        private void _GetTemplateBlankUpdatesAsync(TaskData taskData)
        {
            try
            {
                taskData.SetStatus("Проверка обновлений...");
                Object[] parameters = (Object[])taskData.Parameters;
                Guid clientSessionKey = (Guid)parameters[0];
                Dictionary<String, String> requestParams = (Dictionary<String, String>)parameters[1];

                GeneralUpdateInfo generalUpdateInfo = GeneralManagerService.GeneralGetUpdates(clientSessionKey, requestParams);

                String updatesXml = Utils.DecompressString(generalUpdateInfo.XmlUpdatesCompressedStream);
                taskData.Result = _ProcessTemplateBlankUpdates(updatesXml);
                taskData.Done();

                _CloseChannel(GeneralManagerService.InnerChannel);
            }
            catch (Exception ex)
            {
                Logger.Application.Error(Errors.FormatError(ex, UserLogin));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Works like _GetUpdatesGenericDone, but records _lastGetTemplateBlankUpdatesTime and uses
        /// its own task guard, so the different update kinds can be in flight at the same time.
        /// </summary>
        private void _GetTemplateBlankUpdatesDone(Object result)
        {
            _getTemplateBlankUpdatesAsyncTask = null;
            TaskData taskData = result as TaskData;
            if (taskData.ResultException == null)
            {
                // Если были получены обновления, то генерируем соответствующее событие
                if (SafeConvert.ToBoolean(taskData.Result))
                    _OnGotUpdates(true, String.Empty);

                _lastGetTemplateBlankUpdatesTime = DateTime.Now;
                _SetStatus(String.Empty);
            }
            else
            {
                // Соединение с сервером потеряно
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotUpdates(false, taskData.ResultException.Message);
            }
        }

        /// <summary>
        /// Applies a whole batch inside one UnitOfWork and returns true only when at least one
        /// templateBlank element was found and every one of them was processed. Empty XML, a batch
        /// with no elements, or any exception yields false.
        /// </summary>
        private Boolean _ProcessTemplateBlankUpdates(String xml)
        {
            if (Utils.IsEmpty(xml))
                return false;

            XmlDocument xmlDoc = new XmlDocument();
            // With a null resolver, the document does not fetch external DTDs or entities named in
            // the server's XML.
            xmlDoc.XmlResolver = null;
            xmlDoc.InnerXml = xml;
            SafeXmlNode xmlDocElement = new SafeXmlNode(xmlDoc.DocumentElement); // updates

            // The root timestamp is the point the server says this batch reaches. It is stored
            // later, and only when it is not negative.
            Int64 timestamp = xmlDocElement.ToInt64("./@timestamp");
            XmlNodeList nodeList = xmlDocElement.SelectNodes("./templateBlank");

            // When there are no templateBlank elements, the method returns false and the stored
            // timestamp is left as it is, even if the root carries a newer one.
            if (nodeList.Count > 0)
            {
                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        // The collection is bound to the unit of work. Lookups and any new objects
                        // added to it share that session's transaction.
                        XPCollection<TemplateBlank> templatesBlank = new XPCollection<TemplateBlank>(uow);
                        for (Int32 i = 0; i < nodeList.Count; i++)
                        {
                            SafeXmlNode node = new SafeXmlNode(nodeList[i]);
                            _ProcessTemplateBlankUpdate(templatesBlank, node);
                        }
                        // The per-record methods already commit as they go, so this commit covers
                        // only what is still open.
                        if (uow.InTransaction)
                            uow.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        Logger.Application.Error(Errors.FormatError(ex, UserLogin));
                        // The rollback is wrapped so that a failure while rolling back cannot
                        // replace the original error. The method still returns false, and the
                        // timestamp is not advanced.
                        try
                        { 
                            uow.RollbackTransaction(); 
                        }
                        catch {}
                        return false;
                    }
                }
                // The stored timestamp moves only after the unit of work has been disposed without
                // error, so a failed batch is requested again on the next poll.
                if (timestamp >= 0)
                    LastTemplateBlankUpdateTimeStamp = timestamp;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Merges one templateBlank element by its id. An unknown id with status DELD is ignored,
        /// and any other unknown id creates a new record. A known id with DELD is deleted and
        /// committed. Otherwise, fields are overwritten only when the node's timestamp is newer
        /// than the stored ServerTimeStamp.
        /// </summary>
        private void _ProcessTemplateBlankUpdate(XPCollection<TemplateBlank> templateBlanks, SafeXmlNode node)
        {
            String guid = node.ToString("./@id");
            String status = node.ToString("./@status");

            TemplateBlank templateBlank = templateBlanks.Lookup(guid);
            if (templateBlank == null)
            {
                if (status == "DELD")
                    return;
                templateBlank = new TemplateBlank(templateBlanks.Session);
                templateBlank.Guid = guid;
                templateBlanks.Add(templateBlank);
            }
            if (status == "DELD")
            {
                templateBlank.Delete();
                if (templateBlank.Session.InTransaction)
                    templateBlank.Session.CommitTransaction();
                
                return;
            }
            // Example: with a stored ServerTimeStamp of 100, a node timestamp of 100 changes
            // nothing, while 150 overwrites the fields and stores 150. Because of this comparison,
            // re-applying an already-seen batch is harmless.
            Int64 timestamp = node.ToInt64("./@timestamp");

            if (templateBlank.ServerTimeStamp < timestamp)
            {
                // Records which server connection the record came from, using this instance's
                // ServerID and ServerName.
                templateBlank.ServerGuid = ServerID;
                templateBlank.ServerName = ServerName;
                templateBlank.Code = node.ToString("./@code");
                templateBlank.Name = node.ToString("./@name");
                templateBlank.TemplateId = node.ToInt32("./@templateId");
                templateBlank.Sector = node.ToString("./@sector");
                templateBlank.Year = node.ToInt32("./@year");
                templateBlank.FullName = node.ToString("./@fullName");
                templateBlank.Sector = node.ToString("./@sector");
                templateBlank.InfoType = node.ToString("./@infoType");
                // Dates are parsed with a day-first pattern whose hour is 24-hour and may have no
                // leading zero.
                templateBlank.PeriodBegin = node.ToDateTimeFormat("./@periodBegin", "dd.MM.yyyy H:mm:ss");
                templateBlank.PeriodEnd = node.ToDateTimeFormat("./@periodEnd", "dd.MM.yyyy H:mm:ss");
                templateBlank.Version = node.ToInt32("./@version");
                templateBlank.ServerTimeStamp = timestamp;
            }
            // Commits after each record. Records committed here are not undone if a later element
            // in the same batch fails and the batch is rolled back.
            if (templateBlank.Session.InTransaction)
                templateBlank.Session.CommitTransaction();

            // Child templateFile elements are merged even when the header itself was not newer, so
            // file changes arrive independently of the header.
            XmlNodeList fileList = node.SelectNodes("./templateFile");
            for (Int32 i = 0; i < fileList.Count; i++)
            {
                SafeXmlNode fileNode = new SafeXmlNode(fileList[i]);
                _ProcessTemplateBlankFileUpdate(templateBlank, fileNode);
            }
        }

        /// <summary>
        /// Merges one templateFile element into the blank's Files. There is no DELD handling at
        /// this level: an unknown id always creates a file record.
        /// </summary>
        private void _ProcessTemplateBlankFileUpdate(TemplateBlank templateBlank, SafeXmlNode node)
        {
            String guid = node.ToString("./@id");

            TemplateBlankFile templateBlankFile = templateBlank.Files.Lookup(guid);
            if (templateBlankFile == null)
            {
                templateBlankFile = new TemplateBlankFile(templateBlank.Session);
                templateBlankFile.Guid = guid;
                templateBlank.Files.Add(templateBlankFile);
            }

            Int64 timestamp = node.ToInt64("./@timestamp");

            if (templateBlankFile.ServerTimeStamp < timestamp) // файл устарел
            {
                // Any fileType that is not in FileTypes.All is stored as "OTHR", so the local
                // value always comes from that known set.
                String s = node.ToString("./@fileType");
                if (FileTypes.All.Contains(s))
                    templateBlankFile.FileType = s;
                else
                    templateBlankFile.FileType = "OTHR";
                templateBlankFile.Comments = node.ToString("./@comments");
                templateBlankFile.ServerTimeStamp = timestamp;
            }

            if (templateBlankFile.Session.InTransaction)
                templateBlankFile.Session.CommitTransaction();

            // The nested file elements are the versions of this template file.
            XmlNodeList fileNodes = node.SelectNodes("./file");
            for (Int32 i = 0; i < fileNodes.Count; i++)
            {
                SafeXmlNode nextNode = new SafeXmlNode(fileNodes[i]);
                _ProcessTemplateBlankFileVersionUpdate(templateBlankFile, nextNode);
            }
        }

        /// <summary>
        /// Merges one file version by id, overwriting its metadata only when the node's timestamp
        /// is newer than the stored one.
        /// </summary>
        private void _ProcessTemplateBlankFileVersionUpdate(TemplateBlankFile templateBlankFile, SafeXmlNode node)
        {
            String guid = node.ToString("./@id");

            TemplateBlankFileVersion templateBlankFileVersion = templateBlankFile.TemplateBlankFileVersions.Lookup(guid);
            if (templateBlankFileVersion == null)
            {
                templateBlankFileVersion = new TemplateBlankFileVersion(templateBlankFile.Session);
                templateBlankFileVersion.Guid = guid;
                templateBlankFile.TemplateBlankFileVersions.Add(templateBlankFileVersion);
            }

            Int64 timestamp = node.ToInt64("./@timestamp");

            if (templateBlankFileVersion.ServerTimeStamp < timestamp)
            {
                templateBlankFileVersion.FileName = node.ToString("./@fileName");
                templateBlankFileVersion.MimeType = node.ToString("./@fileMime");
                templateBlankFileVersion.FileLength = node.ToInt64("./@fileLength");
                templateBlankFileVersion.Version = node.ToInt32("./@version");
                // The file date is derived from the same timestamp through Utils.FromUtcTicks, so
                // the server timestamp doubles as a UTC tick count.
                templateBlankFileVersion.FileDate = Utils.FromUtcTicks(timestamp);
                templateBlankFileVersion.ServerTimeStamp = timestamp;
            }
            if (templateBlankFileVersion.Session.InTransaction)
                templateBlankFileVersion.Session.CommitTransaction();
        }

        /// <summary>
        /// Fetches one byte range of a template blank file synchronously. It returns true with the
        /// bytes, or false with a null buffer on a ServiceFault. A SecurityFault is rethrown as a
        /// plain Exception carrying the fault's detail message. Other exceptions reach the caller
        /// unchanged.
        /// </summary>
        public Boolean DownloadFilePartTemplateBlank(out Byte[] buffer, String guid, Int64 StartPos, Int64 EndPos)
        {
            try
            {
                Dictionary<String, String> requestParams = new Dictionary<String, String>();
                requestParams.Add("RequestType", "TemplateBlank");
                requestParams.Add("FileGuid", guid);
                // Both range bounds are sent as decimal strings. How the server treats the bounds
                // is decided by the server.
                requestParams.Add("IntervalStartPos", StartPos.ToString());
                requestParams.Add("IntervalEndPos", EndPos.ToString());

                buffer = GeneralManagerService.GeneralGetFilePart(_sessionKey, requestParams);
                _CloseChannel(GeneralManagerService.InnerChannel);
                // A null reply is turned into an exception. Neither catch below handles it, so it
                // propagates to the caller instead of returning false.
                if (buffer == null)
                    throw new Exception("Сервер не вернул данные по файлу.");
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
        /// Decision polling is incremental through LastDecisionUpdateTimeStamp, which
        /// _ProcessDecisionUpdates advances in the same way as the template blank path.
        /// </summary>
        public void GetDecisionUpdatesAsync()
        {
            if (IsConnected)
            {
                Dictionary<String, String> requestParams = new Dictionary<String, String>();
                requestParams.Add("RequestType", "Decision");
                requestParams.Add("Timestamp", LastDecisionUpdateTimeStamp.ToString());

                if (_getDecisionUpdatesAsyncTask == null)
                {
                    _getDecisionUpdatesAsyncTask = _BeginTask(
                        new AsyncTaskHandler(_GetDecisionUpdatesAsync),
                        new System.Threading.SendOrPostCallback(_GetDecisionUpdatesDone),
                        new Object[] { _sessionKey, requestParams });
                }
            }
        }

        private void _GetDecisionUpdatesAsync(TaskData taskData)
        {
            try
            {
                taskData.SetStatus("Проверка обновлений...");
                Object[] parameters = (Object[])taskData.Parameters;
                Guid clientSessionKey = (Guid)parameters[0];
                Dictionary<String, String> requestParams = (Dictionary<String, String>)parameters[1];

                GeneralUpdateInfo generalUpdateInfo = GeneralManagerService.GeneralGetUpdates(clientSessionKey, requestParams);
                // This worker closes the channel right after the service call, before
                // decompressing and writing to the local store, so the channel is not held open
                // during database work.
                _CloseChannel(GeneralManagerService.InnerChannel);

                String updatesXml = Utils.DecompressString(generalUpdateInfo.XmlUpdatesCompressedStream);
                taskData.Result = _ProcessDecisionUpdates(updatesXml);
                taskData.Done();
            }
            catch (Exception ex)
            {
                Logger.Application.Error(Errors.FormatError(ex, UserLogin));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Works like the other completion callbacks, recording _lastGetDecisionUpdatesTime and
        /// clearing the decision task guard.
        /// </summary>
        private void _GetDecisionUpdatesDone(Object result)
        {
            _getDecisionUpdatesAsyncTask = null;
            TaskData taskData = result as TaskData;
            if (taskData.ResultException == null)
            {
                // Если были получены обновления, то генерируем соответствующее событие
                if (SafeConvert.ToBoolean(taskData.Result))
                    _OnGotUpdates(true, String.Empty);

                _lastGetDecisionUpdatesTime = DateTime.Now;
                _SetStatus(String.Empty);
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotUpdates(false, taskData.ResultException.Message);
            }
        }

        /// <summary>
        /// Applies a decision batch with the same rules as template blanks: a single unit of work,
        /// a true result only when at least one decision was applied, and the timestamp advanced
        /// only after success and only when it is not negative.
        /// </summary>
        private Boolean _ProcessDecisionUpdates(String xml)
        {
            if (Utils.IsEmpty(xml))
                return false;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.InnerXml = xml;
            SafeXmlNode xmlDocElement = new SafeXmlNode(xmlDoc.DocumentElement); // updates

            Int64 timestamp = xmlDocElement.ToInt64("./@timestamp");
            XmlNodeList nodeList = xmlDocElement.SelectNodes("./decision");

            if (nodeList.Count > 0)
            {
                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        XPCollection<Decision> decisions = new XPCollection<Decision>(uow);
                        for (Int32 i = 0; i < nodeList.Count; i++)
                        {
                            SafeXmlNode node = new SafeXmlNode(nodeList[i]);
                            _ProcessDecisionUpdate(decisions, node);
                        }
                        if (uow.InTransaction)
                            uow.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        Logger.Application.Error(Errors.FormatError(ex, UserLogin));
                        try
                        {
                            uow.RollbackTransaction();
                        }
                        catch {}
                        return false;
                    }
                }
                if (timestamp >= 0)
                    LastDecisionUpdateTimeStamp = timestamp;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Merges one decision by id, with the same delete rule (DELD) and the same newer-timestamp
        /// rule as template blanks. Its file children are then merged whether or not the header
        /// changed.
        /// </summary>
        private void _ProcessDecisionUpdate(XPCollection<Decision> decisions, SafeXmlNode node)
        {
            String guid = node.ToString("./@id");
            String status = node.ToString("./@status");

            Decision decision = decisions.Lookup(guid);
            if (decision == null)
            {
                if (status == "DELD")
                    return;
                decision = new Decision(decisions.Session);
                decision.Guid = guid;
                decisions.Add(decision);
            }
            if (status == "DELD")
            {
                decision.Delete();
                if (decision.Session.InTransaction)
                    decision.Session.CommitTransaction();

                return;
            }
            Int64 timestamp = node.ToInt64("./@timestamp");

            if (decision.ServerTimeStamp < timestamp)
            {
                decision.ServerGuid = ServerID;
                decision.ServerName = ServerName;
                decision.DesName = node.ToString("./@name");
                decision.DesShortName = node.ToString("./@shortName");
                decision.DesAbout = node.ToString("./@about");
                decision.DesYear = node.ToInt32("./@year");
                decision.DesDate = node.ToDateTimeFormat("./@date", "dd.MM.yyyy H:mm:ss");
                // The regulation type arrives as a string and is converted by
                // _RegulationTypeDecode before it is stored.
                decision.RegulationType = _RegulationTypeDecode(node.ToString("./@regulationType"));
                decision.ServerTimeStamp = timestamp;
            }

            if (decision.Session.InTransaction)
                decision.Session.CommitTransaction();

            XmlNodeList fileList = node.SelectNodes("./file");
            for (Int32 i = 0; i < fileList.Count; i++)
            {
                SafeXmlNode nextNode = new SafeXmlNode(fileList[i]);
                _ProcessDecisionFilesUpdate(decision, nextNode);
            }
        }

        /// <summary>
        /// Unlike template files, decision files can be deleted individually through a DELD status.
        /// An unknown file marked DELD is skipped without being created.
        /// </summary>
        private void _ProcessDecisionFilesUpdate(Decision decision, SafeXmlNode node)
        {
            String guid = node.ToString("./@id");
            String status = node.ToString("./@status");

            DecisionFile decisionFile = decision.Files.Lookup(guid);
            if (decisionFile == null)
            {
                if (status == "DELD")
                    return;
                decisionFile = new DecisionFile(decision.Session);
                decisionFile.Guid = guid;
                decision.Files.Add(decisionFile);
            }
            if (status == "DELD")
            {
                decisionFile.Delete();
                if (decisionFile.Session.InTransaction)
                    decisionFile.Session.CommitTransaction();
                return;
            }
            Int64 timestamp = node.ToInt64("./@timestamp");

            if (decisionFile.ServerTimeStamp < timestamp)
            {
                decisionFile.MimeType = node.ToString("./@mime");
                decisionFile.Comments = node.ToString("./@comments");
                decisionFile.FileName = node.ToString("./@name");
                decisionFile.FileLength = node.ToInt64("./@length");
                // As with template file versions, the file date is derived from the server
                // timestamp read as UTC ticks.
                decisionFile.FileDate = Utils.FromUtcTicks(timestamp);
                decisionFile.ServerTimeStamp = timestamp;
            }
            if (decisionFile.Session.InTransaction)
                decisionFile.Session.CommitTransaction();
        }

        /// <summary>
        /// Fetches a byte range of a decision file. The only difference from
        /// DownloadFilePartTemplateBlank is the RequestType value, so the fault and null-reply
        /// handling behave the same way.
        /// </summary>
        public bool DownloadFilePartDecision(out Byte[] buffer, String guid, Int64 StartPos, Int64 EndPos)
        {
            try
            {
                Dictionary<String, String> requestParams = new Dictionary<String, String>();
                requestParams.Add("RequestType", "Decision");
                requestParams.Add("FileGuid", guid);
                requestParams.Add("IntervalStartPos", StartPos.ToString());
                requestParams.Add("IntervalEndPos", EndPos.ToString());

                buffer = GeneralManagerService.GeneralGetFilePart(_sessionKey, requestParams);
                _CloseChannel(GeneralManagerService.InnerChannel);
                if (buffer == null)
                    throw new Exception("Сервер не вернул данные по файлу.");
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
        /// Message polling passes LastMessageUpdateTimeStamp directly as an Int64 rather than in a
        /// request dictionary, because it goes through MessageManagerService instead of the general
        /// service.
        /// </summary>
        public void GetMessageUpdatesAsync()
        {
            // Проверка обновлений списка входящих сообщений
            if (IsConnected)
            {
                if (_getMessageUpdatesAsyncTask == null)
                {
                    _getMessageUpdatesAsyncTask = _BeginTask(
                        new AsyncTaskHandler(_GetMessageUpdatesAsync),
                        new System.Threading.SendOrPostCallback(_GetMessageUpdatesDone),
                        new Object[] { _sessionKey, LastMessageUpdateTimeStamp });
                }
            }
        }

        private void _GetMessageUpdatesAsync(TaskData taskData)
        {
            try
            {
                // Holds _userUpdatesLock for the service call, the decompression and all local
                // writes. Any other code that locks the same object waits until the message batch
                // is fully applied.
                lock (_userUpdatesLock)
                {
                    taskData.SetStatus("Проверка обновлений...");
                    Object[] parameters = (Object[])taskData.Parameters;
                    // The logged timestamp is the one captured when the task started, not a value
                    // read again at run time.
                    Logger.Messages.Info(String.Format("{0}, {1} : Старт получения обновлений, таймстемп: {2}...", Login, ServerName, (Int64)parameters[1]));

                    GeneralUpdateInfo generalUpdateInfo = MessageManagerService.GetMessageUpdates((Guid)parameters[0], (Int64)parameters[1]);

                    String updatesXml = Utils.DecompressString(generalUpdateInfo.XmlUpdatesCompressedStream);

                    Logger.Messages.Info(String.Format("{0}, {1} : Обновление получено, длина : {2}", Login, ServerName, updatesXml.Length));

                    taskData.Result = _ProcessMessageUpdates(updatesXml);

                    Logger.Messages.Info(String.Format("{0}, {1} : Обновление обработано", Login, ServerName));

                    taskData.Done();
                    _CloseChannel(MessageManagerService.InnerChannel);
                }
            }
            catch (Exception ex)
            {
                Logger.Application.Error(Errors.FormatError(ex, UserLogin));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// After a successful poll it also raises OnAfterMessageUpdate, even when the batch held no
        /// messages. After a failure that event is not raised.
        /// </summary>
        private void _GetMessageUpdatesDone(Object result)
        {
            _getMessageUpdatesAsyncTask = null;
            TaskData taskData = result as TaskData;
            if (taskData.ResultException == null)
            {
                // Если были получены обновления, то генерируем соответствующее событие
                if (SafeConvert.ToBoolean(taskData.Result))
                    _OnGotUpdates(true, String.Empty);

                _lastGetMessageUpdatesTime = DateTime.Now;
                _SetStatus(String.Empty);

                if (OnAfterMessageUpdate != null)
                    OnAfterMessageUpdate(this, EventArgs.Empty);
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotUpdates(false, taskData.ResultException.Message);
            }
        }

        /// <summary>
        /// Stores messages through a separate messages unit of work and reports progress to
        /// listeners. Example with three messages: start(0, 3), then progress 0, 1 and 2 after each
        /// message, then a final 3. The final count is also reported on failure, so listeners
        /// always see the range completed.
        /// </summary>
        private Boolean _ProcessMessageUpdates(String xml)
        {
            if (Utils.IsEmpty(xml))
                return false;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.InnerXml = xml;
            SafeXmlNode xmlDocElement = new SafeXmlNode(xmlDoc.DocumentElement); // updates

            Int64 timestamp = xmlDocElement.ToInt64("./@timestamp");
            XmlNodeList nodeList = xmlDocElement.SelectNodes("./message");

            if (nodeList.Count > 0)
            {
                // A fresh key ties the start event and the progress events of this batch together,
                // keeping them apart from other progress streams.
                Guid notificationKey = Guid.NewGuid();
                using (UnitOfWork uow = _dataAccess.GetMessagesDataUnitOfWork())
                {
                    try
                    {
                        XPCollection<Message> messages = new XPCollection<Message>(uow);
                        // Alerts are collected while the messages are processed. They are handed
                        // to _AddAlerts only after the commit, so a batch that is rolled back
                        // raises no alerts.
                        NotificationAlert<Message> notificationAlert = new NotificationAlert<Message>("Новое входящее сообщение");
                        _OnReportProgressStart(notificationKey, ReportProgressStartEventArgs.ProgressType.Messages, 0, nodeList.Count);
                        for (Int32 i = 0; i < nodeList.Count; i++)
                        {
                            SafeXmlNode node = new SafeXmlNode(nodeList[i]);
                            _ProcessMessageUpdate(messages, node, notificationAlert);
                            _OnReportProgress(notificationKey, i, ReportProgressStartEventArgs.ProgressType.Messages);
                        }
                        _OnReportProgress(notificationKey, nodeList.Count, ReportProgressStartEventArgs.ProgressType.Messages);
                        if (uow.InTransaction)
                            uow.CommitTransaction();
                        _AddAlerts(notificationAlert);
                    }
                    catch(Exception ex)
                    {
                        _OnReportProgress(notificationKey, nodeList.Count, ReportProgressStartEventArgs.ProgressType.Messages);
                        // This failure is logged at Info level with the full exception chain,
                        // unlike the Error entries in the other processors.
                        Logger.Application.Info(String.Format("{0}, {1} : Ошибка при обновлении сообщений : {2}", UserLogin, ServerName, Utils.GetFullExceptionString(ex)));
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
                // As in the other processors, the message timestamp moves only after a successful
                // batch that contained at least one message.
                if (timestamp >= 0)
                    LastMessageUpdateTimeStamp = timestamp;
                return true;
            }
            else
                return false;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised from _GetMessageUpdatesDone after each successful message poll, with empty event
        /// arguments.
        /// </summary>
        public event EventHandler OnAfterMessageUpdate;

        #endregion
    }
}
