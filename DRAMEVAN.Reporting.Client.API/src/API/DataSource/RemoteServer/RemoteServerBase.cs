/*
 * Pulls incremental updates for certificates, stored files and template participant states from a
 * remote service, writes them into local XPO units of work, and wraps the chunked store-file
 * upload calls. Each public Get...UpdatesAsync method builds a request dictionary from a
 * RequestType and the matching Last...TimeStamp. It starts a background task through _BeginTask
 * only while that update kind's task field is null, and the paired Done callback clears the field
 * and raises update events. Worker methods call GeneralGetUpdates, decompress the XML and parse
 * it. A batch with at least one item that is stored without an exception advances the matching
 * timestamp, so the next request asks only for newer data. The file-transfer client is created
 * lazily under _lock and rebuilt when faulted or closed, and channels are closed after each remote
 * call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DevExpress.Xpo;
using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;

namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
    /// <summary>
    /// Класс, который является для конкретного сервера, с которым может конектиться приложение
    /// </summary>
    public abstract partial class RemoteServerBase
    {
        #region Properties

        protected abstract void _UpdateUserCertCredentials(CryptoHelper.CertificateCredentials userCertCredentials);

        public abstract string ServerId { get; }
        public abstract string ServerAddress { get; }
        public abstract string ServerName { get; }
        public abstract decimal ServerPort { get; }
        public abstract bool IsActive { get; }
        public abstract bool UseTcpTransport { get; }
        public abstract bool UseSecuredChannel { get; }
        public abstract bool UseProxy { get; }
        public abstract ILoginData SettingsUserLoginData { get; }
        public abstract string SettingsUserLogin { get; }
        public abstract byte[] SettingsUserPassword { get; }
        public abstract CryptoHelper.CertificateCredentials ClientCertificateCredentials { get; }
        public abstract Image ServerImage { get; }
        /// <summary>
        /// Each Last...TimeStamp holds the server timestamp of the last stored batch for one update
        /// kind. It is read as the Timestamp request value and written back only after a non-empty
        /// batch is stored without an exception and the batch timestamp is not negative.
        /// </summary>
        public abstract long LastUpdateTimeStamp { get; set; }
        public abstract long LastUpdateChildTimeStamp { get; set; }
        public abstract long LastDecisionUpdateTimeStamp { get; set; }
        public abstract long LastNormDocUpdateTimeStamp { get; set; }
        public abstract long LastRequestCalendarUpdateTimeStamp { get; set; }
        public abstract long LastTemplateBlankUpdateTimeStamp { get; set; }
        public abstract long LastUserUpdateTimeStamp { get; set; }
        public abstract long LastMessageUpdateTimeStamp { get; set; }
        public abstract long LastServerSettingsUpdateTimeStamp { get; set; }
        public abstract long LastLocalFilesUpdateTimeStamp { get; set; }
        public abstract long LastStoreFilesUpdateTimeStamp { get; set; }
        public abstract long LastTemplateParticipantStateUpdateTimeStamp { get; set; }
        public abstract long LastCertificatesUpdateTimeStamp { get; set; }
        public abstract long LastUpdateGenericTimeStamp { get; set; }
        public abstract bool IsSystem { get; }

        #endregion Properties
        /// <summary>
        /// Local storage used by the processing methods to open units of work and to load objects
        /// by key.
        /// </summary>
        protected Data _dataAccess;
        protected Misc.FileStoreRepository _fileStoreRepository;
        #region Fields

        private IAsyncResult _uploadUserDataAsyncTask = null;

        private ServiceManagerClient _serviceManagerService = null;
        private TemplateManagerClient _templateManagerService = null;
        private GeneralManagerClient _generalManagerService = null;
        private MessageManagerClient _messageManagerService = null;
        private LocalFileManagerClient _localFileManagerService = null;
        private StoreFileManagerClient _storeFileManagerService = null;
        private ReserveFileManagerClient _reserveFileManagerService = null;

        #endregion
        #region Task Fields

        /// <summary>
        /// Each IAsyncResult field tracks one running background task; a non-null value means a
        /// request of that kind is in flight.
        /// </summary>
        private IAsyncResult _pingAsyncTask = null;
        private IAsyncResult _serverSettingsAsyncTask = null;

        #region work tasks
        private IAsyncResult _coordinationCoordinateAsyncTask = null;
        protected IAsyncResult _curAsyncTask = null;
        #region updates tasks
        private IAsyncResult _getDecisionUpdatesAsyncTask = null;
        private IAsyncResult _getLocalFilesUpdatesAsyncTask = null;
        private IAsyncResult _getMessageUpdatesAsyncTask = null;
        private IAsyncResult _getNormDocUpdatesAsyncTask = null;
        private IAsyncResult _getRequestCalendarUpdatesAsyncTask = null;
        private IAsyncResult _getServerSettingsUpdatesAsyncTask = null;
        private IAsyncResult _getTemplateBlankUpdatesAsyncTask = null;
        private IAsyncResult _getUpdatesAsyncTask = null;
        private IAsyncResult _getUpdatesChildAsyncTask = null;
        private IAsyncResult _getUpdatesGenericAsyncTask = null;
        private IAsyncResult _getUsersUpdatesAsyncTask = null;

        #endregion updates tasks
        #endregion work tasks
        #endregion Task Fields
        #region Other fieldsd
        protected bool _isConnected = false;
        private bool _timeIsUpdating = false;
        private TimeSpan _timeInitialDifference = TimeSpan.Zero;
        private int _timeCheckCount = 0;
        private ILoginData _loginUserData = null;
        private bool _canSignWithOutCert = false;
        protected RemoteServerManager ServerManager;
        #endregion

        #region Fields

        /// <summary>
        /// Guard for certificate updates: set by GetCertificatesUpdatesAsync and cleared first
        /// thing in _GetCertificatesUpdatesDone.
        /// </summary>
        private IAsyncResult _getCertificatesUpdatesAsyncTask;

        #endregion
        #region API methods

        /// <summary>
        /// Начать  получение из удалённой службы обновлений сертификатов
        /// </summary>
        public void GetCertificatesUpdatesAsync()
        {
            // When not connected the call does nothing: no task is started and no update event is
            // raised.
            if (IsConnected)
            {
                // RequestType selects the certificate feed, and Timestamp carries the last stored
                // server timestamp as a decimal string; for example, a stored value of 1500 is
                // sent as "1500".
                var requestInfo = new Dictionary<string, string>
                {
                    {
                        "RequestType",
                        "Certificates"
                    },
                    {
                        "Timestamp",
                        LastCertificatesUpdateTimeStamp.ToString()
                    }
                };

                // A call made while an earlier certificate task is still running is dropped, not
                // queued, so at most one certificate request is in flight.
                if (_getCertificatesUpdatesAsyncTask == null)
                {
                    // Запускаем асинхронную задачу на получение обновлений с сервера.
                    _getCertificatesUpdatesAsyncTask = _BeginTask(
                        _GetCertificatesUpdatesAsync, _GetCertificatesUpdatesDone, new object[] { _sessionKey, requestInfo });
                }
            }
        }

        #endregion API methods
        #region local methods

        /// <summary>
        /// Runs inside the background task: it fetches, decompresses and processes the update, and
        /// stores the boolean outcome in taskData.Result. Done is called on both paths, so the
        /// completion callback always gets the TaskData.
        /// </summary>
        private void _GetCertificatesUpdatesAsync(TaskData taskData)
        {
            try
            {
                taskData.SetStatus("Проверка обновлений...");
                var parameters = (object[]) taskData.Parameters;
                var info = GeneralManagerService.GeneralGetUpdates((Guid)parameters[0], (Dictionary<string, string>)parameters[1]);
                // The channel is closed right after the remote call, before decompression and
                // parsing, so later processing errors don't leave it open.
                _CloseChannel(GeneralManagerService.InnerChannel);
                string updates = Utils.DecompressString(info.XmlUpdatesCompressedStream);
                Logger.Certificates.Info(string.Format("{0}, {1} : Обновление получено, длина : {2}", UserSessionInfo, ServerName, updates.Length));
                taskData.Result = _ProcessCertiticatesUpdates(updates);
                Logger.Certificates.Info(UserSessionInfo + ", " + ServerName + " : " + "Обновление обработано");
                taskData.Done();
            }
            catch(Exception ex)
            {
                // Network, decompression and XML errors are logged and stored in ResultException
                // instead of being thrown, so the Done callback reports them.
                Logger.Certificates.Error(Errors.FormatError(ex, UserSessionInfo));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Clears the guard field before anything else, so a new certificate request can start
        /// afterwards. If the result is not TaskData, the method returns without raising any event.
        /// </summary>
        private void _GetCertificatesUpdatesDone(object result)
        {
            _getCertificatesUpdatesAsyncTask = null;
            var taskData = result as TaskData;
            if (taskData == null)
                return;
            if (taskData.ResultException == null)
            {
                // An update event is raised only when something was stored. A result of false (no
                // certificate elements) still counts as a successful check.
                if(SafeConvert.ToBoolean(taskData.Result))
                {
                    _OnGotCertificateUpdates(true, string.Empty);
                }
                // The last-check time is recorded only on success; the error branch leaves it
                // unchanged.
                _lastGetCertificatesUpdatesTime = SysTime;
                _SetStatus(string.Empty);
            }
            else
            {
                // On error, the status text and the event both report failure, and the event
                // carries the exception message.
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotCertificateUpdates(false, taskData.ResultException.Message);
            }
        }

        /// <summary>
        /// Метод бизнес-логики для обработки состояний сертификатов
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private bool _ProcessCertiticatesUpdates(string xml)
        {
            if (Utils.IsEmpty(xml))
                return false;

            var xmlDocument = new XmlDocument();
            // With no resolver, the XmlDocument does not fetch external DTDs or entities
            // referenced by the received XML.
            xmlDocument.XmlResolver = null;
            xmlDocument.InnerXml = xml;
            var xmlReader = new SafeXmlNode(xmlDocument.DocumentElement);

            // The root timestamp is read before the items but stored only after they are
            // committed.
            long timeStamp = xmlReader.ToInt64("./@timestamp");
            XmlNodeList certificates = xmlReader.SelectNodes("./certificate");
            if (certificates.Count > 0)
            {
                // Certificates go into the user-data unit of work; the using block disposes it
                // even when processing returns early.
                using (var unitOfWork = this._dataAccess.GetUserDataUnitOfWork())
                {
                    try
                    {
                        // Loads the CertificateInfo objects of this session so that
                        // _ProcessCertificateUpdate can find existing records by key and add new
                        // ones to the same collection.
                        var cerificates = new DevExpress.Xpo.XPCollection<DRAMEVAN.Reporting.Client.DataSource.CertificateInfo>(unitOfWork);
                        for (int i = 0; i < certificates.Count; i++)
                        {
                            var node = new SafeXmlNode(certificates[i]);

                            _ProcessCertificateUpdate(cerificates, node);
                        }

                        // Final commit for anything still pending after the per-node commits.
                        if (unitOfWork.InTransaction)
                        {
                            unitOfWork.CommitTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Returns false after logging, so the batch timestamp is not stored and
                        // the batch will be requested again.
                        Logger.Certificates.Error(Errors.FormatError(ex, UserSessionInfo));
                        return false;
                    }
                }
                // A negative batch timestamp keeps the previous value.
                if(timeStamp >= 0)
                    LastCertificatesUpdateTimeStamp = timeStamp;
                return true;
            }
            // Нет обновлений
            return false;
        }

        /// <summary>
        /// Merges one certificate node into the collection. Nodes with status "DELE" are skipped
        /// entirely, so no local record is created, changed or removed for them. Other nodes are
        /// looked up by id and created when absent.
        /// </summary>
        private void _ProcessCertificateUpdate(DevExpress.Xpo.XPCollection<DRAMEVAN.Reporting.Client.DataSource.CertificateInfo> cerificates, SafeXmlNode node)
        {
            string id = node.ToString("./@id");
            string state = node.ToString("./@status");

            if (state == "DELE")
                return ;

            DRAMEVAN.Reporting.Client.DataSource.CertificateInfo cerificate = cerificates.Lookup(id) as DRAMEVAN.Reporting.Client.DataSource.CertificateInfo;

            if (cerificate == null)
            {
                cerificate = new DRAMEVAN.Reporting.Client.DataSource.CertificateInfo(cerificates.Session) { Guid = id };
                cerificates.Add(cerificate);
            }

            long timeStamp = node.ToInt64("./@timestamp");

            // Fields are overwritten only when the incoming timestamp is strictly greater; for
            // example, with a stored 100, an incoming 100 changes nothing and 101 rewrites every
            // field below.
            if (cerificate.ServerTimeStamp < timeStamp)
            {
                cerificate.ServerGuid = ServerId;
                cerificate.Name = node.ToString("./@name");
                cerificate.Issuer = node.ToString("./@issuer");
                cerificate.Serial = node.ToString("./@serial");
                // Dates use two-digit day and month, a four-digit year, an hour without a leading
                // zero, and then minutes and seconds, separated by dots and colons.
                cerificate.NotAfter = node.ToDateTimeFormat("./@notAfter", "dd.MM.yyyy H:mm:ss");
                cerificate.NotBefore = node.ToDateTimeFormat("./@notBefore", "dd.MM.yyyy H:mm:ss");
                cerificate.RevokedOn = node.ToString("./@revokedOn");

                cerificate.Status = state;
                cerificate.ExpireNotified = node.ToString("./@expireNotified");
                cerificate.Store = node.ToString("./@store");
            }

            // Commits after each node when the session has an open transaction, in addition to the
            // caller's final commit.
            if (cerificate.Session.InTransaction)
            {
                cerificate.Session.CommitTransaction();
            }
        }

        /// <summary>
        /// Загрузить с сервера файл сертификата
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public GeneralDownloadInfo DownloadCertificate(string guid)
        {
            var info = new Dictionary<string, string>
            {
                {
                    "Type", "Certificate"
                },
                {
                    "Id", guid
                }
            };

            var downloadInfo = GeneralManagerService.GeneralDownloadData(this.SessionKey, info);
            _CloseChannel(GeneralManagerService.InnerChannel);
            return downloadInfo;
        }
        #endregion

        #region Fields

        /// <summary>
        /// Guard fields for the store-file and template participant state update tasks, used the
        /// same way as the certificate guard.
        /// </summary>
        private IAsyncResult _getStoreFilesUpdatesAsyncTask = null;
        private IAsyncResult _getTemplateParticipantStateUpdatesAsyncTask = null;
        private FileTransferingProxyClient _fileTransferingService = null;

        #endregion

        #region services

        /// <summary>
        /// Returns the cached file-transfer client under _lock, rebuilding it when it is null,
        /// faulted or closed. Before rebuilding, it closes the service manager client through
        /// _CloseServiceManagerService. The transport is chosen from UseTcpTransport and
        /// UseSecuredChannel, and any construction error is rethrown wrapped with the original as
        /// InnerException.
        /// </summary>
        protected FileTransferingProxyClient FileTransferingProxyService
        {
            get
            {
                lock (_lock)
                {
                    try
                    {
                        if (_fileTransferingService == null ||
                            _fileTransferingService.State == CommunicationState.Faulted ||
                            _fileTransferingService.State == CommunicationState.Closed)
                        {
                            _CloseServiceManagerService();

                            if (UseTcpTransport)
                            {
                                // The address combines ServerAddress and the decimal ServerPort; a
                                // port of 8080 formats as "8080".
                                string remoteAddress =
                                    string.Format(
                                        "net.tcp://{0}:{1}/smaservices/reporting/filetransferingproxy",
                                        ServerAddress, ServerPort);
                                _fileTransferingService =
                                    new FileTransferingProxyClient("NetTcpBinding_IFileTransferingProxy",
                                        new EndpointAddress(remoteAddress));
                                // Only the TCP client subscribes OnChannelClosed to the channel
                                // factory's Faulted and Closed events; the HTTP branches don't.
                                _fileTransferingService.ChannelFactory.Faulted += OnChannelClosed;
                                _fileTransferingService.ChannelFactory.Closed += OnChannelClosed;
                            }
                            else
                            {
                                string remoteAddress =
                                    string.Format(
                                        "http://{0}:{1}/smaservices/reporting/filetransferingproxy",
                                        ServerAddress, ServerPort);
                                if (!UseSecuredChannel)
                                {
                                    var wsHttpBinding = _GetHttpBinding("HttpBindingDramevanMTOM");
                                    // MTOM encoding sends large byte arrays as binary MIME parts
                                    // instead of base64 text, which suits file transfer.
                                    wsHttpBinding.MessageEncoding = WSMessageEncoding.Mtom;
                                    _fileTransferingService = new FileTransferingProxyClient(wsHttpBinding,
                                        new EndpointAddress(remoteAddress));
                                }
                                else
                                {
                                    // The secured client uses a named configuration binding and
                                    // expects the service to present the given DNS identity during
                                    // secure negotiation.
                                    _fileTransferingService =
                                        new FileTransferingProxyClient("WSHttpBinding_IFileTransferingProxySecured",
                                            new EndpointAddress(new Uri(remoteAddress),
                                                new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest"),
                                                new AddressHeaderCollection()));
                                    // Only the secured HTTP binding is passed to
                                    // _SetUsingOfDefaultProxy.
                                    _SetUsingOfDefaultProxy(_fileTransferingService.Endpoint.Binding);
                                }
                            }
                        }
                        return _fileTransferingService;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Не удалось инициализировать удалённый сервис FileTransferingProxy.", ex);
                    }
                }
            }
        }

        #endregion services
        #region API methods

        /// <summary>
        /// Начать  получение из удалённой службы обновлений файлов на хранении
        /// </summary>
        public void GetStoreFilesUpdatesAsync()
        {
            // Same pattern as certificate updates, but with the StoreFiles request type and its
            // own timestamp and guard field.
            if (IsConnected)
            {
                var requestInfo = new Dictionary<string, string>();
                requestInfo.Add("RequestType", "StoreFiles");
                requestInfo.Add("Timestamp", LastStoreFilesUpdateTimeStamp.ToString());

                if (_getStoreFilesUpdatesAsyncTask == null)
                {
                    // Запускаем асинхронную задачу на получение обновлений с сервера.
                    _getStoreFilesUpdatesAsyncTask = _BeginTask(
                        _GetStoreFilesUpdatesAsync, _GetStoreFilesUpdatesDone, new object[] { _sessionKey, requestInfo });
                }
            }
        }

        #endregion API methods
        #region Local methods

        /// <summary>
        /// Unlike the certificate worker, this one closes the channel after processing and after
        /// Done, and an exception on the way skips the close.
        /// </summary>
        private void _GetStoreFilesUpdatesAsync(TaskData taskData)
        {
            try
            {
                var parameters = (object[])taskData.Parameters;
                var requestInfo = GeneralManagerService.GeneralGetUpdates((Guid)parameters[0], (Dictionary<string, string>)parameters[1]);

                string updates = Utils.DecompressString(requestInfo.XmlUpdatesCompressedStream);
                taskData.Result = _ProcessStoreFilesUpdates(updates);
                taskData.Done();
                _CloseChannel(GeneralManagerService.InnerChannel);
            }
            catch (Exception ex)
            {
                LogCommonError(ex);
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Clears the guard and raises a StoreFile update event only when files were stored. The
        /// error branch raises the failure event without setting a status text.
        /// </summary>
        private void _GetStoreFilesUpdatesDone(object result)
        {
            _getStoreFilesUpdatesAsyncTask = null;
            var data = result as TaskData;
            if (data.ResultException == null)
            {
                if (SafeConvert.ToBoolean(data.Result))
                {
                    _OnGotUpdates(true, string.Empty, UpdateType.StoreFile);
                }
                _lastGetStoreFilesUpdatesTime = SysTime;
                _SetStatus(string.Empty);
            }
            else
            {
                _OnGotUpdates(false, data.ResultException.Message, UpdateType.StoreFile);
            }
        }

        /// <summary>
        /// Метод бизнес-логики для обработки общих файлов
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private bool _ProcessStoreFilesUpdates(string xml)
        {
            if (Utils.IsEmpty(xml))
                return false;

            var xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.InnerXml = xml;
            var xmlReader = new SafeXmlNode(xmlDoc.DocumentElement);

            long timeStamp = xmlReader.ToInt64("./@timestamp");
            XmlNodeList files = xmlReader.SelectNodes("./storeFile");
            if (files.Count > 0)
            {
                // A fresh id groups the start and progress events of this run.
                Guid guid = Guid.NewGuid();
                using (var _unitOfWork = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        _OnReportProgressStart(guid, ReportProgressStartEventArgs.ProgressType.StoreFile, 0,
                                               files.Count);

                        for (int i = 0; i < files.Count; i++)
                        {
                            var node = new SafeXmlNode(files[i]);


                            string key = node.ToString("./@id");
                            var file = _dataAccess.LoadObject<StorageFile>(_unitOfWork, key);
                            // An existing StorageFile is reused and updated in place; otherwise a
                            // new one is created in the same unit of work.
                            var nf = !Utils.IsNull(file)
                                         ? file
                                         : new StorageFile(_unitOfWork);

                            // Login is the current user's login, so each stored file record is
                            // tied to that user.
                            nf.UserLogin = Login;
                            nf.Guid = key;
                            nf.ServerTimeStamp = node.ToInt64("./@timestamp");
                            nf.Comment = node.ToString("./@comments");
                            nf.CreatorName = node.ToString("./@name");
                            nf.CreatorGUID = node.ToString("./@createUser");
                            nf.State = node.ToString("./@storeFileStatus");
                            nf.CreationTime = node.ToDateTime("./@storeFileDate");
                            nf.ServerGuid = ServerId;
                            nf.ServerName = ServerName;


                            // Every update builds a new FileVersion with Version 1 and a random
                            // hyphenated Guid ("D" format, 36 characters), which replaces the
                            // record's previous FileVersion reference.
                            var fileVersion = new FileVersion(_unitOfWork);
                            fileVersion.Guid = Guid.NewGuid().ToString("D");
                            fileVersion.FileName = node.ToString("./@storeFileName");
                            fileVersion.MimeType = node.ToString("./@storeFileMime");
                            fileVersion.Version = 1;
                            fileVersion.FileLength = node.ToInt64("./@storeFileLength");
                            // The new version starts with transfer state "NONE" and one history
                            // entry, "ADDD", stamped with SysTime.
                            fileVersion.Transfer.State = "NONE";
                            FileStateHistory fileStateHistory = new FileStateHistory(_unitOfWork)
                            {
                                State = "ADDD",
                                StateDate = SysTime,
                                Comments = string.Empty
                            };
                            fileVersion.StateHistory.Add(fileStateHistory);
                            nf.FileVersion = fileVersion;


                            // Commits after each file when a transaction is open, so files already
                            // committed are not undone if a later file fails.
                            if (_unitOfWork.InTransaction)
                            {
                                _unitOfWork.CommitTransaction();
                            }

                            // Progress uses the zero-based index after each item; for 3 files the
                            // events are start(0, 3), then 0, 1, 2, and finally 3 after the loop.
                            _OnReportProgress(guid, i, ReportProgressStartEventArgs.ProgressType.StoreFile);
                        }

                        _OnReportProgress(guid, files.Count, ReportProgressStartEventArgs.ProgressType.StoreFile);
                        if (_unitOfWork.InTransaction)
                        {
                            _unitOfWork.CommitTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        _OnReportProgress(guid, files.Count, ReportProgressStartEventArgs.ProgressType.StoreFile);
                        Logger.Application.Info(UserSessionInfo + ", " + ServerName + " : " +
                                                "Ошибка при обновлении хранилища файлов: " +
                                                Utils.GetFullExceptionString(ex));
                        // An error from the rollback itself is swallowed, so the method still
                        // returns false rather than throwing.
                        try
                        {
                            _unitOfWork.RollbackTransaction();
                        }
                        catch (Exception)
                        {
                        }
                        return false;
                    }
                }
                if (timeStamp >= 0)
                    LastStoreFilesUpdateTimeStamp = timeStamp;
                return true;
            }

            // Нет обновлений
            return false;
        }

        #endregion

        #region file tranfer api

        /// <summary>
        /// Starts a store-file upload with the file info and its hash; the returned
        /// StartTransferInfo is used before calling UploadStoreFilePart and EndStoreFileUpload. A
        /// FaultException with ServiceFault or SecurityFault detail is rethrown as a plain
        /// Exception with only the detail message, and other exceptions propagate unchanged.
        /// </summary>
        public StartTransferInfo StartStoreFileUpload(StoreFileInfo storeFileInfo, byte[] fileHash)
        {
            try
            {
                var info = StoreFileManagerService.StartTransferStoreFileToServer(this._sessionKey, storeFileInfo,
                                                                                  fileHash);

                // Закрываем соединение, иначе следущие вызовы будут выполнятся на закрытом соединении и вызывать ошибки типа CommunicationObjectAbortedException
                _CloseChannel(StoreFileManagerService.InnerChannel);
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
        /// Sends one chunk under the ticket. It returns false only for TicketExpiredFault, so
        /// callers can tell an expired ticket from other failures, which are rethrown as plain
        /// exceptions.
        /// </summary>
        public bool UploadStoreFilePart(Ticket ticket, byte[] data)
        {
            try
            {
                InvokeWithProxyPreAuthentificate(service => service.IStoreFileManager_AppendStoreFilePart(_sessionKey, ticket, data));

                // Закрываем соединение, иначе следущие вызовы будут выполнятся на закрытом соединении и вызывать ошибки типа CommunicationObjectAbortedException
                _CloseChannel(StoreFileManagerService.InnerChannel);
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
        /// Finishes the upload with a signature. There are three outcomes: true with fileCorrupted
        /// false on success, false on an expired ticket, and true with fileCorrupted true when the
        /// server reports corruption. Callers must therefore check the out value as well as the
        /// return value.
        /// </summary>
        public bool EndStoreFileUpload(Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            // Reset up front so that every return path leaves the out value defined.
            fileCorrupted = false;
            try
            {
                StoreFileManagerService.EndTransferStoreFileToServerNew(_sessionKey, ticket, signature);

                // Закрываем соединение, иначе следущие вызовы будут выполнятся на закрытом соединении и вызывать ошибки типа CommunicationObjectAbortedException
                _CloseChannel(StoreFileManagerService.InnerChannel);
                return true;
            }
            catch (FaultException<TicketExpiredFault>)
            {
                return false;
            }
            catch (FaultException<FileCorruptedFault>)
            {
                //значит файл может потеряться.. надо перезагрузить его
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

        #endregion
        #region API methods

        /// <summary>
        /// Начать  получение из удалённой службы обновлений состояний запрашиваемых отчетов по бланкам ЭД
        /// </summary>
        public void GetTemplateParticipantStateUpdatesAsync()
        {
            // Same pattern for template participant state updates, with its own request type,
            // timestamp and guard field.
            if (IsConnected)
            {
                var requestInfo = new Dictionary<string, string>();
                requestInfo.Add("RequestType", "TemplateParticipantState");
                requestInfo.Add("Timestamp", LastTemplateParticipantStateUpdateTimeStamp.ToString());

                if (_getTemplateParticipantStateUpdatesAsyncTask == null)
                {
                    // Запускаем асинхронную задачу на получение обновлений с сервера.
                    _getTemplateParticipantStateUpdatesAsyncTask = _BeginTask(
                        _GetTemplateParticipantStateUpdatesAsync, _GetTemplateParticipantStateUpdatesDone, new object[] { _sessionKey, requestInfo });
                }
            }
        }

        #endregion API methods
        #region Local methods

        /// <summary>
        /// Like the store-file worker, this one closes the channel only after processing and Done
        /// complete without an exception.
        /// </summary>
        private void _GetTemplateParticipantStateUpdatesAsync(TaskData taskData)
        {
            try
            {
                var parameters = (object[])taskData.Parameters;
                var requestInfo = GeneralManagerService.GeneralGetUpdates((Guid)parameters[0], (Dictionary<string, string>)parameters[1]);

                string updates = Utils.DecompressString(requestInfo.XmlUpdatesCompressedStream);
                taskData.Result = _ProcessTemplateParticipantStateUpdates(updates);
                taskData.Done();
                _CloseChannel(GeneralManagerService.InnerChannel);
            }
            catch (Exception ex)
            {
                LogCommonError(ex);
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Raises a TemplateParticipant update event only when requests were stored; errors raise
        /// the failure event with the exception message.
        /// </summary>
        private void _GetTemplateParticipantStateUpdatesDone(object result)
        {
            _getTemplateParticipantStateUpdatesAsyncTask = null;
            var data = result as TaskData;
            if (data.ResultException == null)
            {
                if (SafeConvert.ToBoolean(data.Result))
                {
                    _OnGotUpdates(true, string.Empty, UpdateType.TemplateParticipant);
                }
                _lastGetTemplateParticipantStateUpdatesTime = SysTime;
                _SetStatus(string.Empty);
            }
            else
            {
                _OnGotUpdates(false, data.ResultException.Message, UpdateType.TemplateParticipant);
            }
        }

        /// <summary>
        /// Метод бизнес-логики для обработки состояний запрашиваемых отчетов по бланкам ЭД
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private bool _ProcessTemplateParticipantStateUpdates(string xml)
        {
            if (Utils.IsEmpty(xml))
                return false;

            var xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.InnerXml = xml;
            var xmlReader = new SafeXmlNode(xmlDoc.DocumentElement);

            long timeStamp = xmlReader.ToInt64("./@timestamp");
            XmlNodeList requests = xmlReader.SelectNodes("./request");
            if (requests.Count > 0)
            {
                Guid guid = Guid.NewGuid();
                using (var _unitOfWork = _dataAccess.CreateUnitOfWork())
                {
                    try
                    {
                        _OnReportProgressStart(guid, ReportProgressStartEventArgs.ProgressType.TemplateParticipantState,
                            0,
                            requests.Count);

                        for (int i = 0; i < requests.Count; i++)
                        {
                            var node = new SafeXmlNode(requests[i]);

                            #region get or create

                            // The key joins templateId and participantId; for templateId "T1" and
                            // participantId "P7" the key is "T1_P7".
                            string key = node.ToString("./@templateId") + "_" + node.ToString("./@participantId");
                            var templateRequest = _dataAccess.LoadObject<TemplateRequest>(_unitOfWork, key);
                            if (Utils.IsNull(templateRequest))
                            {
                                // These fields are set only when the request is created.
                                // ParticipantID puts the server id after the participant id, so
                                // "P7" on server "S" becomes "P7_S".
                                templateRequest = new TemplateRequest(_unitOfWork)
                                {
                                    Guid = key,
                                    ServerGuid = ServerId,
                                    ServerName = ServerName,
                                    ServerTimeStamp = node.ToInt64("./@timestamp"),
                                    TemplateID = node.ToString("./@templateId"),
                                    RequestID = node.ToString("./@requestId"),
                                    ParticipantID = string.Format("{1}_{0}", ServerId, node.ToString("./@participantId")),
                                    Periodicity = node.ToString("./@periodicity")
                                };
                            }

                            #endregion

                            try
                            {
                                bool isAdded = false;
                                // Instant date, state, timestamp and OKTMO are parsed inside the
                                // per-node try, so a malformed node is logged instead of aborting
                                // the batch.
                                DateTime instantDate = node.ToDateTime("./@instantDate");
                                string state = node.ToString("./@state");
                                long statusTimeStamp = node.ToInt64("./@timestamp");
                                string oktmo = node.ToString("./@oktmo");

                                // A status is matched by instant date plus OKTMO and is updated
                                // only if the incoming timestamp is newer. A matched status that
                                // is not older is left as it is, and no further status is appended.
                                foreach (TemplateRequestStatus templateRequestStatus in templateRequest.StatusCollection)
                                {
                                    if (templateRequestStatus.InstantDate == instantDate &&
                                        templateRequestStatus.OKTMO == oktmo)
                                    {
                                        if (templateRequestStatus.ServerTimeStamp < statusTimeStamp)
                                        {
                                            templateRequestStatus.Status = state;
                                            templateRequestStatus.ServerTimeStamp = statusTimeStamp;
                                        }
                                        isAdded = true;
                                        break;
                                    }
                                }
                                // A new status is appended only when no existing status matched
                                // the instant date and OKTMO.
                                if (!isAdded)
                                {
                                    TemplateRequestStatus newStatus = new TemplateRequestStatus(_unitOfWork)
                                    {
                                        Status = state,
                                        InstantDate = instantDate,
                                        OKTMO = oktmo,
                                        ServerGuid = ServerId,
                                        ServerName = ServerName,
                                        ServerTimeStamp = statusTimeStamp
                                    };
                                    templateRequest.StatusCollection.Add(newStatus);
                                }
                                // Periodicity is refreshed on every node, even when the status
                                // itself was older and left unchanged.
                                templateRequest.Periodicity = node.ToString("./@periodicity");
                                // The request timestamp rises to the newest status timestamp seen
                                // and never goes down; with a stored 200, an incoming 150 keeps
                                // 200.
                                if (templateRequest.ServerTimeStamp < statusTimeStamp)
                                {
                                    templateRequest.ServerTimeStamp = statusTimeStamp;
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Application.Info(UserSessionInfo + ", " + ServerName + " : " +
                                                        "Ошибка при обновлении хранилища файлов: " +
                                                        Utils.GetFullExceptionString(ex));
                            }

                            // Commits after each request node when a transaction is open.
                            if (_unitOfWork.InTransaction)
                            {
                                _unitOfWork.CommitTransaction();
                            }

                            _OnReportProgress(guid, i, ReportProgressStartEventArgs.ProgressType.TemplateParticipantState);
                        }

                        _OnReportProgress(guid, requests.Count, ReportProgressStartEventArgs.ProgressType.TemplateParticipantState);
                        if (_unitOfWork.InTransaction)
                        {
                            _unitOfWork.CommitTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reports the full count so progress listeners see the run end, then
                        // attempts a rollback and returns false.
                        _OnReportProgress(guid, requests.Count, ReportProgressStartEventArgs.ProgressType.TemplateParticipantState);
                        Logger.Application.Info(UserSessionInfo + ", " + ServerName + " : " +
                                                "Ошибка при обновлении хранилища файлов: " +
                                                Utils.GetFullExceptionString(ex));
                        try
                        {
                            _unitOfWork.RollbackTransaction();
                        }
                        catch (Exception)
                        {
                        }
                        return false;
                    }
                }
                // A negative batch timestamp keeps the previous value, as in the other processors.
                if (timeStamp >= 0)
                    LastTemplateParticipantStateUpdateTimeStamp = timeStamp;
                return true;
            }

            // Нет обновлений
            return false;
        }

        #endregion
    }
}
