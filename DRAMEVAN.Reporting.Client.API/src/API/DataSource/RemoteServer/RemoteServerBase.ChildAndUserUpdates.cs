/*
 * Defines the event-data types this server object raises, and pulls three kinds of incremental
 * updates from the remote server: child-organisation requests, a generic participant-state query,
 * and user/participant lists. Each public Get…Async method starts a background task only when its
 * task field is null, passing the session key and either a timestamp or a parameter dictionary.
 * The worker calls the service, decompresses the XML reply, writes it into local XPO units of work
 * and stores a bool or the exception in TaskData. The matching Done callback clears the task field
 * and raises _OnGotUpdates. LastUpdateChildTimeStamp and LastUserUpdateTimeStamp are advanced only
 * after a successful save, so the next query asks from there. Two helpers turn the notifications
 * held in an UpdateProcessInfo into global alerts and history entries.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using System.Collections.Generic;
using System.Xml.Linq;
using DRAMEVAN.Tools.Client;
using dsRequest = DRAMEVAN.Reporting.Client.DataSource.Request;
using dsRequestParticipantLink = DRAMEVAN.Reporting.Client.DataSource.RequestParticipantLink;
using dsParticipant = DRAMEVAN.Reporting.Client.DataSource.Participant;
using dsUser = DRAMEVAN.Reporting.Client.DataSource.User;
using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;

namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
    public abstract partial class RemoteServerBase
    {
        /// <summary>
        /// Both lock objects are static, so every RemoteServerBase instance shares them rather than
        /// each server having its own.
        /// </summary>
        protected static object _lock = new object();
        protected static object _syncOperationLock = new object();

        /// <summary>
        /// Immutable severity/code/message triple; the constructor is internal, so only this
        /// assembly creates instances.
        /// </summary>
        public class AuthMessage
        {
            public readonly string Severity;
            public readonly string Code;
            public readonly string Message;

            internal AuthMessage(string severity, string code, string message)
            {
                Severity = severity;
                Code = code;
                Message = message;
            }
        }

        /// <summary>
        ///     Event data for a login attempt.
        /// </summary>
        public class LoggedInEventArgs : EventArgs
        {
            public readonly bool Succeeded;
            public readonly List<AuthMessage> Messages;

            /// <param name="succeeded">
            ///     Indicates success or failure.
            /// </param>
            public LoggedInEventArgs(bool succeeded, List<AuthMessage> messages)
            {
                Succeeded = succeeded;
                Messages = messages;
            }

            /// <summary>
            /// Returns the first message whose Severity is exactly "ERRR", or null when there is
            /// none; Messages must be non-null, because FirstOrDefault throws on a null source.
            /// </summary>
            public AuthMessage GetFirstError()
			{
				return Messages.FirstOrDefault(msg => msg.Severity == "ERRR");
			}
        }

        /// <summary>
        /// Adds ServerID so a handler can tell which server the login result belongs to.
        /// </summary>
        public class LoggedInServerEventArgs : LoggedInEventArgs
        {
            public readonly string ServerID;

            public LoggedInServerEventArgs(bool succeeded, List<AuthMessage> messages, string serverID)
                : base(succeeded, messages)
            {
                ServerID = serverID;
            }
        }
        public class PingIntervalChangeEventArgs : EventArgs
        {
            public readonly int Interval;

            public PingIntervalChangeEventArgs(int interval)
            {
                Interval = interval;
            }
        }

        /// <summary>
        ///     Event data for received updates.
        /// </summary>
        public class GotUpdatesEventArgs : EventArgs
        {
            public readonly bool Succeded;
            public readonly string Message;
            public readonly UpdateType Type;
            public readonly RemoteServerBase Server;

            /// <summary>
            /// When updateType is omitted, the event reports UpdateType.Common.
            /// </summary>
            public GotUpdatesEventArgs(RemoteServerBase server, bool succeded, string message, UpdateType updateType = UpdateType.Common)
            {
                Succeded = succeded;
                Message = message;
                Type = updateType;
                Server = server;
            }

        }

        /// <summary>
        ///     Event data for an updates status change.
        /// </summary>
        public class UpdatesStatusEventArgs : EventArgs
        {
            public readonly string DataType;
            public readonly object StatusValue;
            public readonly RemoteServerBase Server;

            public UpdatesStatusEventArgs(string dataType, object statusValue, RemoteServerBase server)
            {
                DataType = dataType;
                StatusValue = statusValue;
                Server = server;
            }
        }

        public class StatusUpdateEventArgs : EventArgs
        {
            public readonly string Message;

            public StatusUpdateEventArgs(string message)
            {
                Message = message;
            }
        }

        /// <summary>
        ///     Event data for received server settings.
        /// </summary>
        internal class GotServerSettingsEventArgs : EventArgs
        {
            internal readonly bool Succeded;
            internal readonly ServerInfo ServerInfo;

            internal GotServerSettingsEventArgs(bool succeded, ServerInfo info)
            {
                Succeded = succeded;
                ServerInfo = info;
            }
        }

        public class GotProcessActionResultEventArgs : EventArgs
        {
            public readonly bool Succeeded;
            public readonly ChangesProcessingResult Result = null;

            /// <summary>
            /// With this constructor Result stays null, so handlers must check it before use.
            /// </summary>
            public GotProcessActionResultEventArgs(bool succeeded)
            {
                Succeeded = succeeded;
            }

			public GotProcessActionResultEventArgs(bool succeeded, ChangesProcessingResult result)
            {
                Succeeded = succeeded;
                Result = result;
            }
        }

        public partial class ReportProgressStartEventArgs : EventArgs
        {
            public readonly int Min;
            public readonly int Max;
            public readonly Guid ID;
            public readonly ProgressType Type;
        }



        /// <summary>
        /// Builds three alert lists, from request, template-blank and file-state notifications,
        /// before adding any of them. It then pushes every entry to the global AlertsManager in
        /// that order: requests first, then template blanks, then response states.
        /// </summary>
        private void _AddAlerts(UpdateProcessInfo upi)
        {
			var _requestsAlertInfo = _GetRequestsAlertInfo(upi.RequestsNotificaions);
			var _templateBlanksAlertInfo = _GetTemplateBlanksAlertInfo(upi.TemplateBlanksNotificaions);
			var _newResponsesAlertInfo = _GetNewResponseStatesAlertInfo(upi.FileStatesNotifications);

			if (_requestsAlertInfo.Count > 0)
            {
				foreach (var alertInfo in _requestsAlertInfo)
                {
                    AlertsManager.Global.AddAlert(alertInfo);
                }

            }

			if (_templateBlanksAlertInfo.Count > 0)
            {
				foreach (var alertInfo in _templateBlanksAlertInfo)
				{
					AlertsManager.Global.AddAlert(alertInfo);
				}

            }

			if (_newResponsesAlertInfo.Count > 0)
            {
				foreach (var alertInfo in _newResponsesAlertInfo)
				{
					AlertsManager.Global.AddAlert(alertInfo);
				}

            }
        }

        /// <summary>
        /// Creates one history group for this server covering upi.InitialTimestamp up to the
        /// current SysTime in UTC ticks. It adds one "RQST_GOT" item per new request. For each
        /// latest response that is linked to a Request, it adds one item mapped from the state:
        /// APPR gives RESP_ACPT, RJCT gives RESP_RJCT and ERRS gives RESP_ERRS. Any other state, or
        /// a response without a Request, adds nothing.
        /// </summary>
        private void _CreateRequestsHistory(UpdateProcessInfo upi)
        {
            HistoryGroup hg = null;

            hg = upi.HistoryDataManager.CreateHistoryGroup(ServerId, ServerName, upi.InitialTimestamp, Tools.Common.Helpers.Utils.ToUtcTicks(SysTime));

            foreach (var newRequest in upi.RequestsNotificaions.Items)
            {
                upi.HistoryDataManager.CreateHistoryItem(hg, "RQST_GOT", newRequest.Guid, newRequest.ServerTimeStamp, Login);
            }

			foreach (var newResponse in _GetLatestResponses(upi.FileStatesNotifications.Items))
            {
				if(newResponse.Request != null)
				{
					if (newResponse.State == "APPR")
					{
						upi.HistoryDataManager.CreateHistoryItem(hg, "RESP_ACPT", newResponse.Guid, newResponse.ServerTimeStamp, Login);
					}
					else if (newResponse.State == "RJCT")
					{
						upi.HistoryDataManager.CreateHistoryItem(hg, "RESP_RJCT", newResponse.Guid, newResponse.ServerTimeStamp, Login);
					}
					else if (newResponse.State == "ERRS")
					{
						upi.HistoryDataManager.CreateHistoryItem(hg, "RESP_ERRS", newResponse.Guid, newResponse.ServerTimeStamp, Login);
					}
				}
            }
        }

        #region Child updates
        /// <summary>
        /// Does nothing unless connected and at least one child exists. The null check on the task
        /// field allows only one child-update task at a time. The session key and
        /// LastUpdateChildTimeStamp are read back in the worker as p[0] and p[1].
        /// </summary>
        public void GetChildUpdatesAsync()
        {
            if (IsConnected && _childCount > 0)
            {
                if (_getUpdatesChildAsyncTask == null)
                {
                    _getUpdatesChildAsyncTask = _BeginTask(_GetChildUpdatesAsync, _GetUpdatesChildDone,_sessionKey, LastUpdateChildTimeStamp);
                }
            }
        }

        /// <summary> Gets child organisations' request updates from the server. For internal use only. </summary>
        private void _GetChildUpdatesAsync(TaskData taskData)
        {
            try
            {
                // The whole fetch-and-save runs under _templatesUpdatesLock, so it cannot
                // interleave with other code that takes the same lock.
                lock (_templatesUpdatesLock)
                {
                    taskData.SetStatus("Проверка обновлений запросов дочерних организаций...");

                    var p = taskData.Parameters as object[];
                    // Unboxing requires p[1] to be a boxed long exactly; the timestamp passed from
                    // GetChildUpdatesAsync meets this.
                    var initialTimestamp = (long)p[1];

                    var compressedXml = TemplateManagerService.GetUpdatesChild((Guid) p[0], initialTimestamp).XmlUpdatesCompressedStream;

                    var xml = DRAMEVAN.Tools.Common.Helpers.Utils.DecompressString(compressedXml);
                    // Result is true only when at least one section of the reply was saved; the
                    // Done callback uses this flag to decide whether to raise GotUpdates.
                    taskData.Result = _ProcessChildUpdates(xml, initialTimestamp);
                    taskData.Done();
                }
            }
            catch (Exception ex)
            {
                Logger.RequestsChild.Error(Errors.FormatError(ex, UserSessionInfo));

                // The exception is stored instead of rethrown, and Done is called on both paths,
                // so the completion callback gets to report the failure.
                taskData.ResultException = ex; // windows forms, please, don't flip out...
                taskData.Done();
            }
        }

        /// <summary>
        /// Clears the task field first, so a later GetChildUpdatesAsync can start again whatever
        /// the outcome. A result that is not TaskData is ignored silently. On success GotUpdates is
        /// raised only when something was saved; on failure it carries the exception message. Both
        /// cases use UpdateType.TemplateChild.
        /// </summary>
        private void _GetUpdatesChildDone(object result)
        {
            _getUpdatesChildAsyncTask = null;

            var data = result as TaskData;

            if (data == null)
                return;

            if (data.ResultException == null)
            {
                if (SafeConvert.ToBoolean(data.Result))
                    _OnGotUpdates(true, string.Empty, UpdateType.TemplateChild);

                _SetStatus(string.Empty);
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений запросов дочерних организаций!");
                _OnGotUpdates(false, data.ResultException.Message, UpdateType.TemplateChild);
            }
        }

        /// <summary>
        /// Returns false for empty XML or a document without a root. The &lt;request&gt; and
        /// &lt;requestParticipantLink&gt; sections are saved in separate units of work, so a
        /// failure rolls back only its own section. Example: requests save and links throw; the
        /// method returns true and the timestamp still advances.
        /// </summary>
        private bool _ProcessChildUpdates(string xml, long initialTimestamp)
        {
            if (Tools.Common.Helpers.Utils.IsEmpty(xml))
                return false;

            var root = XDocument.Parse(xml).Root;
            if (root == null)
                return false;

            // A missing root timestamp reads as 0, which passes the ">= 0" check below and stores
            // 0 as the child timestamp.
            var timestamp = XmlUtils.SafeGetAttribute(root, "timestamp", 0L);

            bool needSaveReq = false;
            bool needSaveRPLink = false;

            var xobjects = root.Elements("request");
            if (xobjects.Any())
            {
                using (var uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        var requests = new XPCollection<dsRequest>(uow);
                        // Materialises the query once, so the indexed loop does not re-run
                        // Elements on every pass.
                        var xobjArray = xobjects as XElement[] ?? xobjects.ToArray();
                        for (var i = 0; i < xobjArray.Count(); i++)
                        {
                            var xobject = xobjArray.ElementAt(i);
                            _ProcessChildRequestUpdate(requests, xobject, initialTimestamp);
                        }

                        // Commits only if a transaction is still open; the per-request handler
                        // commits the session itself, so earlier items may already be saved when
                        // this runs.
                        if (uow.InTransaction)
                            uow.CommitTransaction();

                        needSaveReq = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.RequestsChild.Error(Errors.FormatError(ex, UserSessionInfo));
                        try
                        {
                            // Any exception thrown by the rollback itself is swallowed, so the
                            // method still returns normally with this section marked as failed.
                            uow.RollbackTransaction();
                        }
                        catch (Exception)
                        {
                            /* ignored */
                        }
                        needSaveReq = false;
                    }
                }
            }

            // Links are processed after requests and in a new unit of work, so they see requests
            // already committed above.
            xobjects = root.Elements("requestParticipantLink");
            if (xobjects.Any())
            {
                using (var uow = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        var rpLinks = new XPCollection<dsRequestParticipantLink>(uow);
                        var xobjArray = xobjects as XElement[] ?? xobjects.ToArray();
                        for (var i = 0; i < xobjArray.Count(); i++)
                        {
                            var xobject = xobjArray.ElementAt(i);
                            _ProcessChildRequestParticipantLinksUpdate(rpLinks, xobject);
                        }

                        if (uow.InTransaction)
                            uow.CommitTransaction();

                        needSaveRPLink = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.RequestsChild.Error(Errors.FormatError(ex, UserSessionInfo));
                        try
                        {
                            uow.RollbackTransaction();
                        }
                        catch (Exception)
                        {
                            /* ignored */
                        }
                        needSaveRPLink = false;
                    }
                }
            }

            // The timestamp advances only if some section saved, so a fully failed pass is
            // requested again from the same point next time.
            if ((needSaveReq || needSaveRPLink) && timestamp >= 0)  LastUpdateChildTimeStamp = timestamp;
            return needSaveReq || needSaveRPLink;
        }

        /// <summary>
        /// Looks the request up by the id attribute and creates it with that Guid when absent; a
        /// missing id skips the node. The header is copied and committed before nested nodes are
        /// handled. A fresh UpdateProcessInfo carrying initialTimestamp is passed to the template
        /// and response handlers. Both "response" and "responseOrg" elements go through the same
        /// response handler.
        /// </summary>
        private void _ProcessChildRequestUpdate(XPCollection<dsRequest> requests, XElement node, long initialTimestamp)
        {
            var id = XmlUtils.SafeGetAttribute(node, "id", string.Empty);

            if (string.IsNullOrEmpty(id))
                return;

            var request = requests.Lookup(id);
            if (request == null)
            {
                request = new dsRequest(requests.Session) { Guid = id };
                requests.Add(request);
            }

            // Requests rejected by _ShouldBeProcessed get no data, nested updates or user-action
            // record.
            if (!_ShouldBeProcessed(request)) return;

            _ProcessChildRequestData(request, node);


            if (request.Session.InTransaction)
                request.Session.CommitTransaction();

            var upi = new UpdateProcessInfo(_dataAccess)
            {
                InitialTimestamp = initialTimestamp
            };

            var nodeArray = node.Elements("template");
            var xElements = nodeArray as XElement[] ?? nodeArray.ToArray();
            for (var i = 0; i < xElements.Count(); i++)
            {
                var child = xElements.ElementAt(i);
                _ProcessTemplateUpdate(request, child, upi);
            }

            nodeArray = node.Elements("response");
            var x = nodeArray as XElement[] ?? nodeArray.ToArray();
            for (var i = 0; i < x.Count(); i++)
            {
                var child = x.ElementAt(i);
                _ProcessResponseUpdate(request, child, upi);
            }
            nodeArray = node.Elements("responseOrg");
            var y = nodeArray as XElement[] ?? nodeArray.ToArray();
            for (var i = 0; i < y.Count(); i++)
            {
                var child = y.ElementAt(i);
                _ProcessResponseUpdate(request, child, upi);
            }

            // State is recalculated only after all templates and responses are applied, then
            // committed again so the adjusted state is saved.
            request.AdjustState(false);

            if (request.Session.InTransaction)
                request.Session.CommitTransaction();

            // Records a "RQST"/"RCVD" user action for every request that reaches this point.
            ServerManager.InfoUserManager.SaveUserAction(this, "RQST", "RCVD", request.Guid);
        }

        /// <summary>
        /// Applies the node only when its timestamp is newer than the stored ServerTimeStamp.
        /// Example: stored 100 and node 150 copies the fields and stores 150; a node at 100 changes
        /// nothing. Text attributes fall back to the current value, so absent ones keep local data.
        /// The three flags default to 0, so an absent flag clears them.
        /// </summary>
        protected void _ProcessChildRequestData(dsRequest request, XElement node)
        {
            var timestamp = XmlUtils.SafeGetAttribute(node, "timestamp", 0L);

            if (request.ServerTimeStamp < timestamp)
            {
                request.ServerGuid = ServerId;
                request.ServerName = ServerName;
                request.Sector = XmlUtils.SafeGetAttribute(node, "sector", request.Sector);
                request.Year = XmlUtils.SafeGetAttribute(node, "year", request.Year);
                request.Name = XmlUtils.SafeGetAttribute(node, "name", request.Name);
                request.Description = XmlUtils.SafeGetAttribute(node, "description", request.Description);
                request.Regulator = XmlUtils.SafeGetAttribute(node, "regulator", request.Regulator);
                // Both dates are parsed with the fixed pattern "dd.MM.yyyy H:mm:ss"; the current
                // value is kept as the fallback.
                request.SendDate = XmlUtils.SafeGetAttribute(node, "sendDate", "dd.MM.yyyy H:mm:ss", request.SendDate);
                request.EndDate = XmlUtils.SafeGetAttribute(node, "endDate", "dd.MM.yyyy H:mm:ss", request.EndDate);
                request.SingleResponseExpected = XmlUtils.SafeGetAttribute(node, "isSingleResponse", 0) != 0;
                request.CommentRequired = XmlUtils.SafeGetAttribute(node, "isCommentRequired", 0) != 0;
                request.AskForPermssionIfExpired = XmlUtils.SafeGetAttribute(node, "askForPermissionIfExpired", 0) != 0;

                var periodicity = XmlUtils.SafeGetAttribute(node, "periodicity", request.Periodicity);
                // Any periodicity outside Periodicities.All is stored as "REGU".
                request.Periodicity = Periodicities.All.Contains(periodicity) ? periodicity : "REGU";
                request.DayPeriodStart = XmlUtils.SafeGetAttribute(node, "dayPeriodStart", request.DayPeriodStart);
                request.DayPeriodTotal = XmlUtils.SafeGetAttribute(node, "dayPeriodTotal", request.DayPeriodTotal);
                request.ServerTimeStamp = timestamp;
                // An existing "ACTI" receiver status is kept; any other value becomes "CHLD".
                if (request.ReceiverStatus != "ACTI")
                    request.ReceiverStatus = "CHLD";
                request.RequestKind = XmlUtils.SafeGetAttribute(node, "requestKind", request.RequestKind);
                request.RequestStatus = XmlUtils.SafeGetAttribute(node, "requestStatus", request.RequestStatus);
            }
        }

        /// <summary>
        /// Skips nodes missing any of requestId, participantId or status. The local key is
        /// participantId + "_" + requestId, and the participant reference is suffixed with this
        /// server's id. Example: participant "P" and request "R" give key "P_R" and ParticipantGuid
        /// "P_" + ServerId.
        /// </summary>
        private void _ProcessChildRequestParticipantLinksUpdate(XPCollection<dsRequestParticipantLink> rpLinks, XElement node)
        {
            string requestId = XmlUtils.SafeGetAttribute(node, "requestId", string.Empty);
            string participantId = XmlUtils.SafeGetAttribute(node, "participantId", string.Empty);
            string status = XmlUtils.SafeGetAttribute(node, "status", string.Empty);

            if (string.IsNullOrEmpty(requestId) || string.IsNullOrEmpty(participantId) || string.IsNullOrEmpty(status))
                return;

            var rpLink = rpLinks.Lookup(participantId + "_" + requestId);
            if (rpLink == null)
            {
                // A "DELD" status for a link not held locally creates nothing; an existing link
                // simply takes DELD as its status and stays stored.
                if (status == "DELD")
                    return;
                rpLink = new dsRequestParticipantLink(rpLinks.Session) { Guid = participantId + "_" + requestId};
                rpLinks.Add(rpLink);
            }

            rpLink.ParticipantGuid = participantId + "_" + ServerId;
            rpLink.RequestGuid = requestId;
            rpLink.Status = status;

            // Each link is committed as soon as it is set, ahead of the caller's final commit.
            if (rpLink.Session.InTransaction)
                rpLink.Session.CommitTransaction();
        }
        #endregion Child updates

        #region Generic updates
        /// <summary>
        /// Always asks for "TemplateParticipantState" from timestamp "0", not from a stored
        /// timestamp. The dictionary is built on every call but used only when no generic task is
        /// running.
        /// </summary>
        public void GetGenericUpdatesAsync()
        {
            if (IsConnected)
            {
                var p = new Dictionary<string, string>
                {
                    { "RequestType", "TemplateParticipantState" },
                    { "Timestamp", "0" }
                };

                if (_getUpdatesGenericAsyncTask == null)
					_getUpdatesGenericAsyncTask = _BeginTask(_GetGenericUpdatesAsync, _GetUpdatesGenericDone, _sessionKey, p);
            }
        }

        /// <summary>
        /// Unlike the child and user workers, this one takes no lock. The service channel is closed
        /// after Done, on the success path.
        /// </summary>
        private void _GetGenericUpdatesAsync(TaskData taskData)
        {
            try
            {
                var p = taskData.Parameters as object[];

                var response = GeneralManagerService.GeneralGetUpdates((Guid)p[0], (Dictionary<string, string>)p[1]);

                var compressedXml = response.XmlUpdatesCompressedStream;
                string xml = DRAMEVAN.Tools.Common.Helpers.Utils.DecompressString(compressedXml);

                taskData.Result = _ProcessGenericUpdates(xml);

                taskData.Done();
                _CloseChannel(GeneralManagerService.InnerChannel);
            }
            catch (Exception ex)
            {
                Logger.RequestsChild.Error(Errors.FormatError(ex, UserSessionInfo));

                taskData.ResultException = ex; // windows forms, please, don't flip out...
                taskData.Done();
            }
        }

        /// <summary>
        /// Mirrors the child callback, including UpdateType.TemplateChild for both success and
        /// failure.
        /// </summary>
        private void _GetUpdatesGenericDone(object result)
        {
            _getUpdatesGenericAsyncTask = null;

            var data = result as TaskData;

            if (data == null)
                return;

            if (data.ResultException == null)
            {
                if (SafeConvert.ToBoolean(data.Result))
                    _OnGotUpdates(true, string.Empty, UpdateType.TemplateChild);

                _SetStatus(string.Empty);
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений");
                _OnGotUpdates(false, data.ResultException.Message, UpdateType.TemplateChild);
            }
        }

        private bool _ProcessGenericUpdates(string xml)
        {
            return false;
        }

        #endregion Generic updates

        #region Users updates

        /// <summary>
        ///     Queries server about user-participant updates.
        /// </summary>
        public void GetUsersUpdatesAsync()
        {
            if (IsConnected)
            {
                // The timestamp is formatted with the invariant culture, so the server receives
                // plain digits; for example 12345 is sent as "12345" whatever the local culture.
                var p = new Dictionary<string, string>
				{
					{ "RequestType", "UserParticipant" },
					{ "Timestamp", LastUserUpdateTimeStamp.ToString(CultureInfo.InvariantCulture) }
				};

                if (_getUsersUpdatesAsyncTask == null)
                    _getUsersUpdatesAsyncTask = _BeginTask(_GetUsersUpdatesAsync, _GetUsersUpdatesDone, _sessionKey,p);
            }
        }

        private void _GetUsersUpdatesAsync(TaskData taskData)
        {
            try
            {
                // Held for the whole fetch, process and save, so two user-update passes cannot
                // overlap.
                lock (_userUpdatesLock)
                {
                    taskData.SetStatus("Проверка обновлений...");

                    var p = taskData.Parameters as object[];
                    var response =
                        GeneralManagerService.GeneralGetUpdates((Guid)p[0], (Dictionary<string, string>)p[1]);

                    var compressedXml = response.XmlUpdatesCompressedStream;

                    string xml = DRAMEVAN.Tools.Common.Helpers.Utils.DecompressString(compressedXml);

                    // Logs the length of the decompressed XML, not of the compressed payload.
                    Logger.Users.Info(UserSessionInfo + ", " + ServerName + " : Обновление получено, длина : " + xml.Length);

                    taskData.Result = _ProcessUserUpdates(xml);

                    Logger.Users.Info(UserSessionInfo + ", " + ServerName + " : Обновление обработано" );

                    taskData.Done();
                    _CloseChannel(GeneralManagerService.InnerChannel);
                }
            }
            catch (Exception ex)
            {
                LogCommonError(ex);
                taskData.ResultException = ex; // windows forms, please, don't flip out...
                taskData.Done();
            }
        }

        /// <summary>
        /// Unlike the other two callbacks, this throws when the result is not TaskData instead of
        /// returning quietly.
        /// </summary>
        private void _GetUsersUpdatesDone(object result)
        {
            _getUsersUpdatesAsyncTask = null;

            var data = result as TaskData;

            if (data == null)
                throw new Exception("Неожиданный тип входных параметров");

            if (data.ResultException == null)
            {
                if (SafeConvert.ToBoolean(data.Result))
                    _OnGotUpdates(true, string.Empty, UpdateType.User);
                _SetStatus(string.Empty);
            }
            else
            {
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotUpdates(false, data.ResultException.Message, UpdateType.User);
            }
        }

        /// <summary>
        /// Returns true only when the reply has at least one participant and all of them save
        /// without an exception. An empty reply returns false and leaves LastUserUpdateTimeStamp
        /// alone. It uses the messages-data unit of work rather than CreateUnitOfWork.
        /// </summary>
        private bool _ProcessUserUpdates(string xml)
        {
            if (Tools.Common.Helpers.Utils.IsEmpty(xml))
                return false;

            var root = XDocument.Parse(xml).Root;
            if (root == null)
                return false;

            var timestamp = XmlUtils.SafeGetAttribute(root, "timestamp", 0L);

            var xparticipants = root.Elements("participant").ToArray();
            if( xparticipants.Any() )
            {
                int total = xparticipants.Length;

                // A new id per pass ties the progress-start event to the progress reports that
                // follow.
                var id = Guid.NewGuid();
                
                using (var uow = _dataAccess.GetMessagesDataUnitOfWork())
                {
                    
                    try
                    {
                        var participants = new XPCollection<dsParticipant>(uow);
                        var users = new XPCollection<dsUser>(uow);

                        _OnReportProgressStart(id, ReportProgressStartEventArgs.ProgressType.Users, 0, total);
                        
                        for (int index = 0; index < total; index++)
                        {
                            var xparticipant = xparticipants.ElementAt(index);
                            _ProcessParticipantUpdate(participants, users, xparticipant);
                            // Progress is reported after each participant with its zero-based
                            // index. Example: 3 participants report 0, 1, 2, then the final 3
                            // below.
                            _OnReportProgress(id,index, ReportProgressStartEventArgs.ProgressType.Users);
                        }

                        _OnReportProgress(id, total, ReportProgressStartEventArgs.ProgressType.Users);

                        if (uow.InTransaction)
                        {
                            uow.CommitTransaction();
                        }
                       
                    }
                    catch (Exception ex)
                    {
                        LogCommonError(ex);
                        // Reports the full total on failure as well, so a listener's progress
                        // always reaches its end.
                        _OnReportProgress(id,total, ReportProgressStartEventArgs.ProgressType.Users);
                        
                        try
                        {
                            uow.RollbackTransaction();
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                        return false;
                    }

                    // The timestamp is set only after a successful commit; a failed pass returns
                    // earlier and is requested again from the old value.
                    if (timestamp >= 0)  LastUserUpdateTimeStamp = timestamp;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The id is read with an explicit string conversion, so a missing attribute gives null.
        /// Ids that fail _CheckGuid are logged and skipped together with their users. The
        /// participant is found by a linear scan over the collection using the server-qualified
        /// Guid from dsParticipant.GetGuid.
        /// </summary>
        private void _ProcessParticipantUpdate(XPCollection<dsParticipant> participants, XPCollection<dsUser> users, XElement xparticipant)
        {
            string guid = (string)xparticipant.Attribute("id");

            if (!_CheckGuid(guid))
            {
                Logger.Users.Warn("Обнаружен участник с некорректным GUID, сервер: " + ServerName);
                return;
            }

            string status = (string)xparticipant.Attribute("status");

            var participant = participants.FirstOrDefault(x => x.Guid == dsParticipant.GetGuid(ServerId, guid));
            if (participant == null)
            {
                // A "DELD" participant not held locally is not created, and its users are not
                // processed.
                if (status == "DELD")
                    return;

                participant = new dsParticipant(participants.Session);
                participant.SetGuid(ServerId, guid);
                participants.Add(participant);
            }

            // The timestamp attribute is required: converting an absent attribute to long throws
            // ArgumentNullException. That exception ends the whole batch in the caller's catch,
            // which rolls back.
            var timestamp = (long)xparticipant.Attribute("timestamp");
            // Fields change only for a strictly newer timestamp. Example: stored 200 and node 200
            // leaves the participant as it is.
            if (participant.ServerTimeStamp < timestamp)
            {
                participant.ServerGuid = ServerId;
                participant.ServerName = ServerName;
                participant.Name = (string)xparticipant.Attribute("name");
                // The arguments are swapped in the format, so the parent id comes first:
                // parentGuid "A" on server "S" gives "A_S". A missing parentGuid gives "_S".
                participant.ParentGuid = string.Format("{1}_{0}", ServerId, (string)xparticipant.Attribute("parentGuid"));
                participant.TaxCode = (string) xparticipant.Attribute("taxCode");
                participant.KppCode = (string) xparticipant.Attribute("kppCode");
                // Statuses outside ParticipantStatuses.All are stored as an empty string.
                participant.Status = ParticipantStatuses.All.Contains(status) ? status : "";
                participant.ServerTimeStamp = timestamp;
            }

            // Users are processed even when the participant's own data was not newer.
            var xusers = xparticipant.Elements("user").ToArray();

            for (var i = 0; i < xusers.Length; i++)
            {
                var xuser = xusers.ElementAt(i);
                _ProcessUserUpdate(participant, users, xuser);
            }
        }

        /// <summary>
        /// The user is searched across every user in the unit of work, not only those of this
        /// participant. A new user is added to participant.Users. Unlike participants, there is no
        /// DELD check, so any status creates the user. Missing timestamps throw just as for
        /// participants.
        /// </summary>
        private void _ProcessUserUpdate(dsParticipant participant, IEnumerable<dsUser> users, XElement xuser)
        {
            string guid = (string)xuser.Attribute("id");

            if (!_CheckGuid(guid))
            {
                Logger.Users.Warn("Обнаружен пользователь с некорректным GUID, сервер: " + ServerName);
                return;
            }

            string status = (string)xuser.Attribute("userStatus");

            string userCode = (string) xuser.Attribute("userCode");

            var user = users.FirstOrDefault(x => x.Guid == dsUser.GetGuid(ServerId, guid));
            if (user == null)
            {
                user = new dsUser(participant.Session);
                user.SetGuid(ServerId, guid);
                participant.Users.Add(user);
            }

            var timestamp = (long)xuser.Attribute("timestamp");
            if (user.ServerTimeStamp < timestamp)
            {
                user.Code = userCode;
                user.Name = (string)xuser.Attribute("name");
                user.Title = (string)xuser.Attribute("userTitle");
                user.Phone = (string)xuser.Attribute("userPhone");
                user.Email = (string)xuser.Attribute("userEmail");
                // Reassigning Participant means a user that now appears under another participant
                // moves there once its timestamp is newer.
                user.Participant = participant;
                // Statuses from "userStatus" that are outside UserStatuses.All are stored as an
                // empty string.
                user.Status = UserStatuses.All.Contains(status) ? status : "";
                user.ServerTimeStamp = timestamp;
            }
        }
        #endregion
    }
}
