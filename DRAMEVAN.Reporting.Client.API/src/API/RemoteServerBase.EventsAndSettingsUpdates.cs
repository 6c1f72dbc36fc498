/*
 * Defines the event-argument types and delegates that RemoteServerBase uses to report login,
 * password change, update, progress and settings results. It also implements incremental pulls of
 * request calendars, server settings and template participant states. Each pull starts in a public
 * Get...Async method, which sends the last applied timestamp and runs the service call on a
 * background task held in a per-kind field. The worker decompresses the reply and hands the XML to
 * a _Process... method, which writes changes through an XPO unit of work. The matching ...Done
 * callback clears the task field, raises GotUpdates and sets the status text; the stored timestamp
 * advances only after a successful apply. The file also downloads byte ranges of norm-document
 * files and turns collected norm documents into alerts on AlertsManager.Global.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml;
using DevExpress.Xpo;
using DevExpress.XtraBars.Alerter;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.API {
    public abstract partial class RemoteServerBase { 

        #region classes

        /// <summary>
        /// Immutable severity, code and text triple carried in LoggedInEventArgs.Messages; the
        /// constructor is internal, so only this assembly creates instances.
        /// </summary>
        public class AuthMessage {
            public readonly string Severity;
            public readonly string Code;
            public readonly string Message;

            internal AuthMessage(
                string severity, 
                string code, 
                string message) {
                this.Severity = severity;
                this.Code = code;
                this.Message = message;
            }
        }

        /// <summary>
        /// Login outcome and its message list, both set once in the constructor and read-only
        /// afterwards.
        /// </summary>
        public class LoggedInEventArgs:EventArgs {
            public readonly bool Succeeded;
            public readonly List<AuthMessage> Messages;

            public LoggedInEventArgs(
                bool succeeded, 
                List<AuthMessage> messages) {
                this.Succeeded = succeeded;
                this.Messages = messages;
            }

            /// <summary>
            /// Returns the first message whose Severity equals "ERRR" exactly (ordinal,
            /// case-sensitive), or null when none matches; Messages must not be null, since foreach
            /// over a null list throws NullReferenceException.
            /// </summary>
            public AuthMessage GetFirstError() {
                foreach (AuthMessage message in this.Messages) {
                    if (message.Severity == "ERRR") return message;
                }
                return null;
            }
        }

        /// <summary>
        /// Same login outcome plus a server identifier string supplied by whoever raises the event,
        /// so one handler can serve several servers.
        /// </summary>
        public class LoggedInServerEventArgs : LoggedInEventArgs {
            public readonly string ServerID;

            public LoggedInServerEventArgs(
                bool succeeded, 
                List<AuthMessage> messages, 
                string serverID)
                : base(succeeded, messages) {
                this.ServerID = serverID;
            }
        }


        /// <summary>
        /// Same severity, code and text shape as AuthMessage, but with a public constructor, so
        /// code outside this assembly can build it.
        /// </summary>
        public class PasswordChangedMessage {
            public readonly string Severity;
            public readonly string Code;
            public readonly string Message;

            public PasswordChangedMessage(
                string severity,
                string code,
                string message) {
                this.Severity = severity;
                this.Code = code;
                this.Message = message;
            }
        }

        /// <summary>
        /// Password change outcome and its messages, both fixed at construction.
        /// </summary>
        public class PasswordChangedEventArgs : EventArgs {
            public readonly bool Succeeded;
            public readonly List<PasswordChangedMessage> Messages;

            public PasswordChangedEventArgs(
                bool succeeded, 
                List<PasswordChangedMessage> messages) {
                this.Succeeded = succeeded;
                this.Messages = messages;
            }
            /// <summary>
            /// Same rule as LoggedInEventArgs.GetFirstError: the first message with Severity
            /// "ERRR", else null, and Messages must be non-null.
            /// </summary>
            public PasswordChangedMessage GetFirstError() {
                foreach (PasswordChangedMessage message in this.Messages) {
                    if (message.Severity == "ERRR") return message;
                }
                return null;
            }
        }

        /// <summary>
        /// ServerID and the constructor are internal, so outside this assembly an instance can only
        /// be handled as a PasswordChangedEventArgs.
        /// </summary>
        public class PasswordChangedServerEventArgs : PasswordChangedEventArgs {
            internal readonly string ServerID;

            internal PasswordChangedServerEventArgs(
                bool succeeded, 
                List<PasswordChangedMessage> messages, 
                string serverID)
                : base(succeeded, messages) {
                this.ServerID = serverID;
            }
        }

        /// <summary>
        /// Interval is passed through unchanged, with no range check, so zero or negative values
        /// reach handlers as given.
        /// </summary>
        public class PingIntervalChangeEventArgs : EventArgs {
            public readonly int Interval;

            public PingIntervalChangeEventArgs(int interval) {
                this.Interval = interval;
            }
        }

        /// <summary>
        /// The Done callbacks below pass true with an empty message when an update pass applied
        /// changes, and false with the exception text when the pass failed.
        /// </summary>
        public class GotUpdatesEventArgs : EventArgs {
            public readonly bool Succeded;
            public readonly string Message;

            public GotUpdatesEventArgs(bool succeded, string message) {
                this.Succeded = succeded;
                this.Message = message;
            }
        }

        /// <summary>
        /// StatusValue is untyped, so a handler must cast it according to DataType; Server
        /// identifies the instance that raised the status.
        /// </summary>
        public class UpdatesStatusEventArgs : EventArgs {
            public readonly string DataType;
            public readonly object StatusValue;
            public readonly RemoteServerBase Server;

            public UpdatesStatusEventArgs(
                string dataType,
                object statusValue,
                RemoteServerBase server
                ) {
                this.DataType = dataType;
                this.StatusValue = statusValue;
                this.Server = server;
            }
        }

        /// <summary>
        /// Groups a starting timestamp with three NotificationAlert collections, two of Request and
        /// one of FileStateHistory, each built with its own caption so the kinds stay separate.
        /// </summary>
        private class UpdateProcessInfo {
            public long InitialTimestamp;
            //---

            public NotificationAlert<Request> RequestsNotificaions =
                new NotificationAlert<Request>("Новый запрос");
            //---
            public NotificationAlert<Request> TemplateBlanksNotificaions =
                new NotificationAlert<Request>("Новый отчет без запроса");
            //---
            public NotificationAlert<FileStateHistory> FileStatesNotifications =
                new NotificationAlert<FileStateHistory>("Ответ рассмотрен");
        }

        /// <summary>
        /// Plain holder for two byte arrays, the certificate data and its DN bytes, with no
        /// validation.
        /// </summary>
        private class UpdateServerCertificateResult {
            public byte[] CertData;
            public byte[] CertDN;

            public UpdateServerCertificateResult() { }
        }

        public class StatusUpdateEventArgs : EventArgs {
            public readonly string Message;

            public StatusUpdateEventArgs(string message) {
                this.Message = message;
            }
        }

        /// <summary>
        /// Internal result of a settings fetch: a success flag and the ServerInfo it refers to,
        /// both fixed at construction.
        /// </summary>
        internal class GotServerSettingsEventArgs : EventArgs {
            internal readonly bool Succeded;
            internal readonly ServerInfo ServerInfo;
            internal GotServerSettingsEventArgs(bool succeded, ServerInfo info) {
                this.Succeded = succeded;
                this.ServerInfo = info;
            }
        }

        public class GotProcessActionResultEventArgs : EventArgs {
            public readonly bool Succeeded;
            public readonly ChangesProcessingResult Result;

            /// <summary>
            /// This constructor leaves Result null, so handlers must check Result before using it.
            /// </summary>
            public GotProcessActionResultEventArgs(bool succeeded) {
                this.Succeeded = succeeded;
            }
            public GotProcessActionResultEventArgs(bool succeeded, ChangesProcessingResult result) {
                this.Succeeded = succeeded;
                this.Result = result;
            }
        }

        /// <summary>
        /// Opens a progress sequence. ID links it to the ReportProgressEventArgs that follow, and
        /// Min and Max bound their Current values; the participant-state pass below uses Min 0 and
        /// Max equal to its node count.
        /// </summary>
        public class ReportProgressStartEventArgs : EventArgs {
            public readonly int Min;
            public readonly int Max;
            public readonly Guid ID;
            public readonly ProgressType Type;
            //--
            public ReportProgressStartEventArgs(
                Guid id,
                ProgressType type,
                int min,
                int max) {
                this.ID = id;
                this.Type = type;
                this.Min = min;
                this.Max = max;
            }
            /// <summary>
            /// Values 1 to 5 are explicit; TemplateParticipantState and Child take 6 and 7 by
            /// implicit increment, so inserting a member before them would renumber both.
            /// </summary>
            public enum ProgressType {
                Templates = 1,
                LocalFiles = 2,
                Messages = 3,
                StoreFile = 4,
                Users = 5,
                TemplateParticipantState,
                Child,
            }
        }
        /// <summary>
        /// One progress step; a listener pairs it with its start event through ID and Type.
        /// </summary>
        public class ReportProgressEventArgs : EventArgs {
            public readonly Guid ID;
            public readonly int Current;
            public readonly ReportProgressStartEventArgs.ProgressType Type;
            //--
            public ReportProgressEventArgs(
                Guid id,
                int current,
                ReportProgressStartEventArgs.ProgressType type) {
                this.Current = current;
                this.ID = id;
                this.Type = type;
            }
        }

        #endregion

        /// <summary>
        /// Delegate signatures for the events raised with the argument types above; each takes the
        /// sender and the matching EventArgs.
        /// </summary>
        public delegate void LoggedInEventHandler(object sender, LoggedInEventArgs e);
        public delegate void LoggedInServerEventHandler(object sender, LoggedInServerEventArgs e);

        public delegate void PasswordChangedEventHandler(object sender, PasswordChangedEventArgs e);
        public delegate void PasswordChangedServerEventHandler(object sender, PasswordChangedServerEventArgs e);

        public delegate void GotUpdatesEventHandler(object sender, GotUpdatesEventArgs e);
        public delegate void UpdatesStatusEventHandler(object sender, UpdatesStatusEventArgs e);
        internal delegate void GotServerSettingsEventHandler(object sender, GotServerSettingsEventArgs e);

        public delegate void GotProcessActionResultEventHandler(object sender, GotProcessActionResultEventArgs e);
        public delegate void ReportProgressStartEventHandler(object sender, ReportProgressStartEventArgs e);
        public delegate void ReportProgressEventHandler(object sender, ReportProgressEventArgs e);


        /// <summary>
        /// Static, so these lock objects are shared by every RemoteServerBase instance and every
        /// derived class in the process, not held one per server.
        /// </summary>
        protected static object _lock = new object();
        protected static object _syncOperationLock = new object();


        /// <summary>
        /// Fetches one byte range of a norm-document file by its GUID; StartPos and EndPos are sent
        /// unchanged as decimal text in IntervalStartPos and IntervalEndPos.
        /// </summary>
        public bool DownloadFilePartNormDoc(out byte[] buffer, string guid, long StartPos,
            long EndPos) {
            try {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("RequestType", "NormDoc");
                parameters.Add("FileGuid", guid);
                parameters.Add("IntervalStartPos", StartPos.ToString());
                parameters.Add("IntervalEndPos", EndPos.ToString());
                buffer = GeneralManagerService.GeneralGetFilePart(
                    _sessionKey,
                    parameters
                    );
                // The channel is closed right after the call and before the null check, so it is
                // released even when an empty reply is turned into an error.
                _CloseChannel(this.GeneralManagerService.InnerChannel);
                //--
                if (buffer == null) {
                    // A null buffer is not a fault: neither catch below handles this exception, so
                    // it reaches the caller instead of returning false.
                    throw new Exception("Сервер не вернул данные по файлу.");
                }
                return true;
            } catch (FaultException<ServiceFault>) {
                // A ServiceFault is the only case that returns false; buffer is set to null
                // because an out parameter must be assigned.
                buffer = null;
                return false;
            }
            catch (FaultException<SecurityFault> ex) {
                // A SecurityFault is rethrown as a plain Exception carrying only the fault's
                // detail message, so callers see the text but lose the fault type.
                throw new Exception(ex.Detail.Message);
            }
        }

        #region normdocs

        /// <summary>
        /// Appends without a duplicate check, so a document added twice yields two alerts in
        /// _GetNormDocAlertInfo.
        /// </summary>
        private void _AddNormDocToNotificationAlert(
            NotificationAlert<NormDocument> newNormDocsNotification,
            NormDocument normDoc) {
            newNormDocsNotification.Items.Add(normDoc);
        }

        /// <summary>
        /// Replaces the entry that equals normDoc with the passed instance and keeps its position;
        /// if no such entry exists nothing happens, so this never adds.
        /// </summary>
        private void _AddNormDocDataToNotificationAlert(
            NotificationAlert<NormDocument> newNormDocsNotification,
            NormDocument normDoc) {
            if (newNormDocsNotification.Items.Contains(normDoc)) {
                newNormDocsNotification.Items[newNormDocsNotification.Items.IndexOf(normDoc)] = normDoc;
            }
        }

        /// <summary>
        /// Builds one AlertInfo per collected document, in list order; an empty list gives an empty
        /// result.
        /// </summary>
        private List<AlertInfo> _GetNormDocAlertInfo(NotificationAlert<NormDocument> newNormDocsNotification) {
            List<AlertInfo> result = new List<AlertInfo>();
            //--
            string caption = string.Empty;
            AlertInfo alertInfo;

            foreach (NormDocument item in newNormDocsNotification.Items) {

                // Example: ServerName "Main" and ShortName "Order 5" give the text Main, "Order
                // 5", and the trailing comma and space are kept.
                caption = string.Format("{0}, \"{1}\", ", ServerName, item.ShortName);

                // The alert title is the notification group's Caption; the per-document text built
                // above becomes the alert body.
                alertInfo = new AlertInfo(newNormDocsNotification.Caption, caption);
                alertInfo.Image = Properties.Resources.lesson_planning_info_64;
                //--
                alertInfo.Tag = item;
                // The document itself is stored in Tag before adding, so code handling the alert
                // can reach it.
                result.Add(alertInfo);
            }
            return result;
        }

        private void _AddAlerts(NotificationAlert<NormDocument> newNormDocsNotification) {
            //Проверка событий 
            List<AlertInfo> alerts = this._GetNormDocAlertInfo(newNormDocsNotification);
            //--  
            if (alerts.Count > 0) {
                //--
                foreach (AlertInfo alert in alerts) {
                    // Each alert goes to the process-wide AlertsManager.Global, not to a manager
                    // owned by this server.
                    AlertsManager.Global.AddAlert(alert);
                }
            }
        }
        #endregion

        #region update request calendars
        /// <summary>
        /// Does nothing while disconnected. Timestamp carries the last applied calendar stamp,
        /// which _ProcessRequestCalendarUpdates advances after a successful apply, so the next call
        /// asks from that point on.
        /// </summary>
        public void GetRequestCalendarUpdatesAsync() {
            if (IsConnected) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("RequestType", "RequestCalendar");
                parameters.Add("Timestamp", LastRequestCalendarUpdateTimeStamp.ToString());
                // A task starts only while none is pending; _GetRequestCalendarUpdatesDone resets
                // the field, so calls made in between are dropped, not queued.
                if (_getRequestCalendarUpdatesAsyncTask == null) {
                    _getRequestCalendarUpdatesAsyncTask = _BeginTask(_GetRequestCalendarUpdatesAsync, _GetRequestCalendarUpdatesDone
                        , new object[] {
                            this._sessionKey, parameters }
                        );
                }
            }
        }

        /// <summary>
        /// Runs on the background task. The session key and parameter dictionary arrive at indexes
        /// 0 and 1 of the array built in GetRequestCalendarUpdatesAsync, so these casts depend on
        /// that order.
        /// </summary>
        private void _GetRequestCalendarUpdatesAsync(TaskData taskData) {
            try {
                taskData.SetStatus("Проверка обновлений...");
                object[] parameters = (object[])taskData.Parameters;
                GeneralUpdateInfo result = this.GeneralManagerService.GeneralGetUpdates(
                    (Guid)parameters[0]
                    , (Dictionary<string, string>)parameters[1]
            );
                _CloseChannel(this.GeneralManagerService.InnerChannel);
                // The reply carries compressed XML, which is expanded to a string before parsing.
                string xml = Utils.DecompressString(result.XmlUpdatesCompressedStream);
                // Result is true only when at least one calendar node was applied, and that
                // decides whether the Done callback raises GotUpdates.
                taskData.Result = this._ProcessRequestCalendarUpdates(xml);
                taskData.Done();
                _CloseChannel(this.GeneralManagerService.InnerChannel);
            } catch (Exception ex) {
                // Any failure, in the call or in processing, is logged and handed to the Done
                // callback through ResultException; Done is called on both paths so the task
                // always completes.
                Logger.Application.Error(Errors.FormatError(ex));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Clears the pending-task field first, so a new request can start even if the code below
        /// throws.
        /// </summary>
        private void _GetRequestCalendarUpdatesDone(object result) {
            this._getRequestCalendarUpdatesAsyncTask = null;
            TaskData taskData = (result as TaskData);
            if (taskData.ResultException == null) {
                // A successful pass that applied nothing raises no event, but the check time is
                // still recorded and the status cleared.
                if (SafeConvert.ToBoolean(taskData.Result)) {
                    this._OnGotUpdates(true, string.Empty);
                }
                this._lastGetRequestCalendarUpdatesTime = DateTime.Now;
                this._SetStatus(string.Empty);
            } else {
                // On failure the error status and GotUpdates(false, message) are raised, and the
                // last check time stays as it was.
                this._SetStatus("Ошибка при проверке наличия обновлений!");
                this._OnGotUpdates(false, taskData.ResultException.Message);
            }
        }

        private bool _ProcessRequestCalendarUpdates(string xml) {
            // Returns true only when the document has at least one requestCalendar element and all
            // of them are applied. Empty XML, no elements or any exception return false and leave
            // LastRequestCalendarUpdateTimeStamp unchanged.
            if (Utils.IsEmpty(xml))
                return false;
            XmlDocument doc = new XmlDocument();
            // With a null XmlResolver the parser fetches no external resources, such as DTDs or
            // external entities, named in the payload.
            doc.XmlResolver = null;
            doc.InnerXml = xml;
            SafeXmlNode root = new SafeXmlNode(doc.DocumentElement);
            //---
            Int64 timestamp = root.ToInt64("./@timestamp");
            XmlNodeList requestCalendars = root.SelectNodes("./requestCalendar");
            if (requestCalendars.Count > 0) {
                // All nodes share one unit of work and one collection, so a calendar created for
                // an earlier node is found when a later node has the same id.
                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork()) {
                    try {
                        XPCollection<RequestCalendar> requestCalendarsToProcess =
                            new XPCollection<RequestCalendar>(uow);
                        for (int j = 0; j < requestCalendars.Count; j++) {
                            SafeXmlNode requestCalendarNode = new SafeXmlNode(requestCalendars[j]);
                            this._ProcessRequestCalendarUpdate(requestCalendarsToProcess, requestCalendarNode);
                        }
                        //---
                        if (uow.InTransaction) {
                            // Commits whatever is still open after the loop; most records were
                            // already committed one by one in _ProcessRequestCalendarUpdate.
                            uow.CommitTransaction();
                        }
                    } catch (Exception ex) {
                        // Rollback errors are swallowed so the method still returns false; records
                        // already committed by earlier iterations stay committed.
                        Logger.Application.Error(Errors.FormatError(ex, this.UserLogin));
                        //--
                        try {
                            uow.RollbackTransaction();
                        } catch { }
                        //--
                        return false;
                    }
                }
                // Example: stored stamp 100 and a reply with root stamp 150 and two calendars;
                // both are applied and 150 is stored, so the next request sends "150". A negative
                // root stamp keeps 100.
                if (timestamp >= 0) {
                    this.LastRequestCalendarUpdateTimeStamp = timestamp;
                }
                //---
                return true;
            }
            return false;
        }

        private void _ProcessRequestCalendarUpdate(
            XPCollection<RequestCalendar> requestCalendars,
            SafeXmlNode node) {
            string guid = node.ToString("./@id");
            string uploadStatus = node.ToString("./@status");
            Int32 isMonitoring = node.ToInt32("./@ismonitoring");


            // Finds an already loaded calendar by its key; new ones are created below only when
            // none is found.
            RequestCalendar requestCalendar = requestCalendars.Lookup(guid);
            if (requestCalendar == null) {
                // A deletion for a calendar not stored locally is ignored, so no record is created
                // just to be deleted.
                if (uploadStatus == "DELD")
                    return;
                requestCalendar = new RequestCalendar(requestCalendars.Session);
                requestCalendar.Guid = guid;
                requestCalendars.Add(requestCalendar);
            }
            // A deletion does not check timestamps: a status of "DELD" removes the record whatever
            // its stored stamp.
            if (uploadStatus == "DELD") {
                requestCalendar.Delete();
                requestCalendar.Save();
                if (requestCalendar.Session.InTransaction) {
                    requestCalendar.Session.CommitTransaction();
                }
                return;
            }
            Int64 timestamp = node.ToInt64("./@timestamp");
            // Stale or repeated changes are skipped. With stored stamp 200, a node stamped 180 or
            // 200 changes nothing, while 250 overwrites every field and stores 250.
            if (requestCalendar.ServerTimeStamp < timestamp) {

                requestCalendar.Name = node.ToString("./@name");
                requestCalendar.Description = node.ToString("./@description");
                requestCalendar.Sector = node.ToString("./@sector");
                // Both dates are parsed with a day-first pattern and a 24-hour hour that may have
                // one digit.
                requestCalendar.SendDate = node.ToDateTimeFormat("./@senddate", "dd.MM.yyyy H:mm:ss");
                requestCalendar.EndDate = node.ToDateTimeFormat("./@enddate", "dd.MM.yyyy H:mm:ss");
                requestCalendar.IsMonitoring = node.ToInt32("./@ismonitoring");
                requestCalendar.PermStatus = node.ToString("./@permstatus");
                //--
                requestCalendar.ServerTimeStamp = timestamp;
            }
            // Commits after each record whenever the session reports an open transaction.
            if (requestCalendar.Session.InTransaction) {
                requestCalendar.Session.CommitTransaction();
            }

        }
        #endregion


        #region settings

        /// <summary>
        /// No-op hook; derived classes override it to store the image bytes fetched in
        /// _ProcessServerImageUpdate, within the settings unit of work passed in.
        /// </summary>
        protected virtual void UpdateServerImage(UnitOfWork uow, byte[] image) {
        }

        /// <summary>
        /// Same single-pending-task rule as GetRequestCalendarUpdatesAsync, but keyed to the
        /// settings stamp and task field.
        /// </summary>
        public void GetServerSettingsUpdatesAsync() {
            if (IsConnected) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("RequestType", "ServerSettings");
                parameters.Add("Timestamp", LastServerSettingsUpdateTimeStamp.ToString());
                if (this._getServerSettingsUpdatesAsyncTask == null) {
                    this._getServerSettingsUpdatesAsyncTask = _BeginTask(_GetServerSettingsUpdatesAsync, _GetServerSettingsUpdatesDone
                        , new object[] {
                            this._sessionKey, parameters }
                        );
                }
            }
        }

        /// <summary>
        /// Unlike the calendar worker, the channel is closed only after processing, which may
        /// itself make a GeneralGetFilePart call through _ProcessServerImageUpdate.
        /// </summary>
        private void _GetServerSettingsUpdatesAsync(TaskData taskData) {
            try {
                taskData.SetStatus("Проверка обновлений...");
                object[] parameters = (object[])taskData.Parameters;
                GeneralUpdateInfo result = this.GeneralManagerService.GeneralGetUpdates(
                    (Guid)parameters[0]
                    , (Dictionary<string, string>)parameters[1]
            );
                string xml = Utils.DecompressString(result.XmlUpdatesCompressedStream);
                taskData.Result = this._ProcessServerSettingsUpdates(xml);
                taskData.Done();
                _CloseChannel(this.GeneralManagerService.InnerChannel);
            } catch (Exception ex) {
                Logger.Application.Error(Errors.FormatError(ex, this.UserLogin));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Same handling as _GetRequestCalendarUpdatesDone, applied to the settings task field and
        /// check time.
        /// </summary>
        private void _GetServerSettingsUpdatesDone(object result) {
            this._getServerSettingsUpdatesAsyncTask = null;
            TaskData taskData = (result as TaskData);
            if (taskData.ResultException == null) {
                if (SafeConvert.ToBoolean(taskData.Result)) {
                    this._OnGotUpdates(true, string.Empty);
                }
                this._lastGetServerSettingsUpdatesTime = DateTime.Now;
                this._SetStatus(string.Empty);
            } else {
                this._SetStatus("Ошибка при проверке наличия обновлений!");
                this._OnGotUpdates(false, taskData.ResultException.Message);
            }
        }

        /// <summary>
        /// Uses the shared settings unit of work from GetSettingsUnitOfWork; the return and
        /// timestamp rules match _ProcessRequestCalendarUpdates.
        /// </summary>
        private bool _ProcessServerSettingsUpdates(string xml) {
            if (Utils.IsEmpty(xml))
                return false;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.InnerXml = xml;
            SafeXmlNode root = new SafeXmlNode(doc.DocumentElement);
            //---
            Int64 timestamp = root.ToInt64("./@timestamp");
            XmlNodeList serverSettings = root.SelectNodes("./serverSettings");
            if (serverSettings.Count > 0) {
                using (UnitOfWork settingsUow = _dataAccess.GetSettingsUnitOfWork()) {
                    try {
                        for (int j = 0; j < serverSettings.Count; j++) {
                            SafeXmlNode serverSetting = new SafeXmlNode(serverSettings[j]);
                            this._ProcessServerSettingsUpdate(settingsUow, serverSetting);
                        }
                        //---
                        if (settingsUow.InTransaction) {
                            settingsUow.CommitTransaction();
                        }
                    } catch (Exception ex) {
                        Logger.Application.Error(Errors.FormatError(ex, this.UserLogin));
                        //--
                        try {
                            settingsUow.RollbackTransaction();
                        } catch { }
                        //--
                        return false;
                    }
                }
                if (timestamp >= 0) {
                    this.LastServerSettingsUpdateTimeStamp = timestamp;
                }
                //---
                return true;
            }
            return false;
        }

        private void _ProcessServerSettingsUpdate(UnitOfWork uow, SafeXmlNode node) {
            string code = node.ToString("./@code");
            // Only the code "SIMG" triggers work; any other code is skipped without error and
            // still counts toward a true result.
            if (code == "SIMG") {
                this._ProcessServerImageUpdate(uow, node);
            }
        }
        private void _ProcessServerImageUpdate(UnitOfWork uow, SafeXmlNode node) {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("RequestType", "ServerSettingsImage");
            // Fetches the image synchronously with no range parameters and passes whatever comes
            // back, including null, to UpdateServerImage.
            byte[] result = this.GeneralManagerService.GeneralGetFilePart(this._sessionKey, parameters);
            _CloseChannel(this.GeneralManagerService.InnerChannel);
            this.UpdateServerImage(uow, result);
        }

        #endregion

        #region update TemplateParticipantState
        /// <summary>
        /// Same single-pending-task rule as the other pulls, keyed to the participant-state stamp.
        /// </summary>
        public void GetTemplateParticipantStateUpdatesAsync() {
            if (IsConnected) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("RequestType", "TemplateParticipantState");
                parameters.Add("Timestamp", LastTemplateParticipantStateUpdateTimeStamp.ToString());
                if (_getTemplateParticipantStateUpdatesAsyncTask == null) {
                    _getTemplateParticipantStateUpdatesAsyncTask = _BeginTask(_GetTemplateParticipantStateUpdatesAsync, _GetTemplateParticipantStateUpdatesDone
                        , new object[] {
                            this._sessionKey, parameters }
                        );
                }
            }
        }

        private void _GetTemplateParticipantStateUpdatesAsync(TaskData taskData) {
            try {
                object[] parameters = (object[])taskData.Parameters;
                GeneralUpdateInfo result = this.GeneralManagerService.GeneralGetUpdates(
                    (Guid)parameters[0]
                    , (Dictionary<string, string>)parameters[1]
                    );
                // This worker sets no status text, unlike the other two pulls.
                string xml = Utils.DecompressString(result.XmlUpdatesCompressedStream);
                taskData.Result = this._ProcessTemplateParticipantStateUpdates(xml);
                taskData.Done();
                _CloseChannel(this.GeneralManagerService.InnerChannel);
            } catch (Exception ex) {
                Logger.Application.Error(Errors.FormatError(ex, this.UserLogin));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// On failure only GotUpdates(false, message) is raised and the status text stays as it
        /// was.
        /// </summary>
        private void _GetTemplateParticipantStateUpdatesDone(object result) {
            this._getTemplateParticipantStateUpdatesAsyncTask = null;
            TaskData taskData = (result as TaskData);
            if (taskData.ResultException == null) {
                if (SafeConvert.ToBoolean(taskData.Result)) {
                    this._OnGotUpdates(true, string.Empty);
                }
                this._lastGetTemplateParticipantStateUpdatesTime = DateTime.Now;
                this._SetStatus(string.Empty);
            } else {
                this._OnGotUpdates(false, taskData.ResultException.Message);
            }
        }

        private bool _ProcessTemplateParticipantStateUpdates(string xml) {
            if (Utils.IsEmpty(xml))
                return false;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.InnerXml = xml;
            SafeXmlNode root = new SafeXmlNode(doc.DocumentElement);
            //---

            Int64 timestamp = root.ToInt64("./@timestamp");
            // Each "request" element holds one state change for a template, request and
            // participant.
            XmlNodeList TemplateParticipantStates = root.SelectNodes("./request");
            if (TemplateParticipantStates.Count > 0) {
                // A fresh id ties the start event and every step event of this pass together.
                Guid processId = Guid.NewGuid();
                //--
                using (UnitOfWork uow = _dataAccess.CreateUnitOfWork()) {
                    try {
                        //-- notify start
                        _OnReportProgressStart(processId, RemoteServerBase.ReportProgressStartEventArgs.ProgressType.TemplateParticipantState, 0, TemplateParticipantStates.Count);

                        // Progress was started with Min 0 and Max equal to the node count before
                        // the loop.
                        for (int j = 0; j < TemplateParticipantStates.Count; j++) {
                            SafeXmlNode TemplateParticipantStateNode = new SafeXmlNode(TemplateParticipantStates[j]);
                            string guid = string.Format("{0}_{2}",
                                TemplateParticipantStateNode.ToString("./@templateId"),
                                    TemplateParticipantStateNode.ToString("./@requestId"),
                                        TemplateParticipantStateNode.ToString("./@participantId")
                                  );
                            // Loads the stored record by key. Only when none exists is one created
                            // and stamped with the node timestamp, this server's id and name, and
                            // the node's ids.
                            TemplateRequest TemplateParticipantState = _dataAccess.LoadObject<TemplateRequest>(uow,guid);
                            if (Utils.IsNull(TemplateParticipantState)) {
                                TemplateParticipantState = new TemplateRequest(uow);
                                TemplateParticipantState.Guid = guid;
                             TemplateParticipantState.ServerGuid = this.ServerID;
                             TemplateParticipantState.ServerName = this.ServerName;
                             TemplateParticipantState.ServerTimeStamp = TemplateParticipantStateNode.ToInt64("./@timestamp");
                             TemplateParticipantState.TemplateID = TemplateParticipantStateNode.ToString("./@templateId");
                             TemplateParticipantState.RequestID = TemplateParticipantStateNode.ToString("./@requestId");
                             // Participant id is placed first and server id second: participant
                             // "P1" on server "S1" gives "P1_S1".
                             TemplateParticipantState.ParticipantID =
                                   string.Format("{1}_{0}",
                                     this.ServerID,
                                     TemplateParticipantStateNode.ToString("./@participantId"));
                            TemplateParticipantState.Periodicity = TemplateParticipantStateNode.ToString("./@periodicity");
                            }
                            // A failure while merging one record's status is logged at Info level
                            // and the loop moves on, so one bad node does not abort the pass.
                            try {
                                //--
                                bool found = false;
                                //--
                                DateTime instantDate = TemplateParticipantStateNode.ToDateTime("./@instantDate");
                                string state = TemplateParticipantStateNode.ToString("./@state");
                                long changeTimestamp = TemplateParticipantStateNode.ToInt64("./@timestamp");
                                string OKTMO = TemplateParticipantStateNode.ToString("./@oktmo");
                                // Status entries are matched on the pair of instant date and
                                // OKTMO. On a match, a newer stamp overwrites the state while an
                                // older or equal one is ignored, and the search stops.
                                foreach (TemplateRequestStatus swState in TemplateParticipantState.StatusCollection) {
                                    if (swState.InstantDate == instantDate && swState.OKTMO == OKTMO) {
                                        if (swState.ServerTimeStamp < changeTimestamp) {
                                            swState.Status = state;
                                            swState.ServerTimeStamp = changeTimestamp;
                                        }
                                        found = true;
                                        break;
                                    }
                                }
                                // With no entry for this date and OKTMO, a new status is added,
                                // carrying this server's id and name.
                                if (!found) {
                                    TemplateRequestStatus swState = new TemplateRequestStatus(uow);
                                    swState.Status = state;
                                    swState.InstantDate = instantDate;
                                    swState.OKTMO = OKTMO;
                                    swState.ServerGuid = this.ServerID;
                                    swState.ServerName = this.ServerName;
                                    swState.ServerTimeStamp = changeTimestamp;
                                    TemplateParticipantState.StatusCollection.Add(swState);
                                }
                                // Periodicity is overwritten for every node regardless of stamps,
                                // while the record's ServerTimeStamp is only ever raised.
                                TemplateParticipantState.Periodicity = TemplateParticipantStateNode.ToString("./@periodicity");
                                if (TemplateParticipantState.ServerTimeStamp < changeTimestamp)
                                    TemplateParticipantState.ServerTimeStamp = changeTimestamp;
                            } catch (Exception ex) {
                                Logger.Application.Info(String.Format("{0}, {1} : Ошибка при обновлении хранилища файлов: {2}", this.UserLogin, this.ServerName, Utils.GetFullExceptionString(ex)));
                            }
                            //--
                            if (uow.InTransaction) {
                                // Each record is committed once processed, then a step reports the
                                // zero-based index j; with three nodes the steps are 0, 1, 2, then
                                // a final 3 equal to Max after the loop.
                                uow.CommitTransaction();
                            }
                            //--
                            _OnReportProgress(processId, j, RemoteServerBase.ReportProgressStartEventArgs.ProgressType.TemplateParticipantState);
                        }
                        //--
                        _OnReportProgress(processId, TemplateParticipantStates.Count, RemoteServerBase.ReportProgressStartEventArgs.ProgressType.TemplateParticipantState);
                        // Commits anything still open after the final progress report.
                        if (uow.InTransaction) {
                            uow.CommitTransaction();
                        }
                    } catch (Exception ex) {
                        //--
                        _OnReportProgress(processId, TemplateParticipantStates.Count, RemoteServerBase.ReportProgressStartEventArgs.ProgressType.TemplateParticipantState);
                        // Progress has already been set to Max so listeners see the sequence end;
                        // after this log line the unit of work is rolled back, rollback errors are
                        // ignored, and false is returned without advancing the stamp.
                        Logger.Application.Info(String.Format("{0}, {1} : Ошибка при обновлении хранилища файлов: {2}", this.UserLogin, this.ServerName, Utils.GetFullExceptionString(ex)));
                        //--
                        try {
                            uow.RollbackTransaction();
                        } catch (Exception) {
                        }
                        //--
                        return false;
                    }
                }
                // The stamp advances only on success and only when non-negative, as in the other
                // two pulls.
                if (timestamp >= 0) {
                    this.LastTemplateParticipantStateUpdateTimeStamp = timestamp;
                }
                //--
                return true;
            }
            return false;
        }

        #endregion
    }
}
