/*
 * Keeps a client-side clock aligned with the remote server and builds, caches and closes the WCF
 * clients used to talk to that server. One server time, fetched through the service manager
 * client, fixes an offset that SysTime subtracts from the local clock. A one-minute timer counts
 * ticks and forces a new fetch once the local clock drifts more than twenty seconds from the
 * counted time; each new offset is written to the current user's registry. Each service property
 * creates its client lazily under the shared _lock, picking net.tcp, plain HTTP or secured HTTP
 * from the instance settings, and rebuilds it when it is faulted or closed. Channel events,
 * relogin results and UpdateConnectionState all write the shared _isConnected flag, and
 * _UpdateStatus announces changes through OnAfterConnectionUpdate.
 */
using System;
using System.ServiceModel;
using System.IO;
using System.Reflection;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DevExpress.Xpo;
using System.Timers;
using Microsoft.Win32;
using DRAMEVAN.Tools.Common.EventsArgs;
using DRAMEVAN.Tools.Common.Helpers;

// ReSharper disable CheckNamespace
namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
// ReSharper restore CheckNamespace
{
    using FaultException = FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault>;
    using TimeoutException = System.TimeoutException;
    using Timer = System.Timers.Timer;
    using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;

    public abstract partial class RemoteServerBase
    {
        #region СИНХРОНИЗАЦИЯ ВРЕМЕНИ

        /// <summary>
        /// Starts true so the first SysTime read triggers a fetch. UpdateServerTime sets it again
        /// on entry and clears it only after a successful fetch, so a skipped or failed update
        /// makes later reads try again.
        /// </summary>
        private bool _timeNeedUpdate = true;
        /// <summary>
        /// Server time as returned by the last successful fetch. It is never advanced afterwards,
        /// so _CurTimeDifference keeps growing with local elapsed time.
        /// </summary>
        private DateTime _serverTime = DateTime.Now;

        /// <summary>
        /// Timer period, and also the unit that WorkTime multiplies by the tick count.
        /// </summary>
        private readonly TimeSpan _timeSynchroInterval = new TimeSpan(0, 1, 0);
        /// <summary>
        /// Largest drift between local elapsed time and counted ticks that TimerElapsed tolerates
        /// before it fetches the server time again.
        /// </summary>
        private readonly TimeSpan _timeSynchroIntervalEpsilon = new TimeSpan(0, 0, 20);

        /// <summary>
        /// Magnitude of the drift, compared against _timeSynchroIntervalEpsilon.
        /// </summary>
        private TimeSpan _CurError
        {
            get { return new TimeSpan(Math.Abs(_CurErrorInTicks)); }
        }

        /// <summary>
        /// Local elapsed time since the fetch minus the time the timer has counted. Example: the
        /// offset at fetch is D. After 3 ticks and 180 real seconds, (D+180s) - 180s - D = 0. If
        /// the local clock was moved forward 5 minutes in that span, the same sum gives +300s.
        /// </summary>
        private long _CurErrorInTicks
        {
            get { return (_CurTimeDifference - WorkTime - _timeInitialDifference).Ticks; }
        }

        /// <summary>
        /// Zero error yields -1. This is harmless because it only multiplies _CurError, which is
        /// then zero.
        /// </summary>
        private int _ErrorSign
        {
            get { return (_CurErrorInTicks > 0) ? +1 : -1; }
        }

        /// <summary>
        /// Drives TimerElapsed once InitServerTime has set its interval and handler.
        /// UpdateServerTime stops it during a fetch and restarts it afterwards.
        /// </summary>
        private readonly Timer _timer = new Timer();

        /// <summary>
        /// Because _serverTime is fixed, this equals the clock offset at fetch plus all local time
        /// elapsed since then.
        /// </summary>
        private TimeSpan _CurTimeDifference //Временное расхождение между локальным и серверным временем
        {
            get { return DateTime.Now - _serverTime; }
        }

        /// <summary>
        /// Системное время, синхронизированое в соответствии с серверным, готовое к использованию для получения и никак не влияющее на операннцонную систему.
        /// Для доступа к серверному времени не требуется соединение с сервером.
        /// </summary>
        public DateTime SysTime
        {
            // Reading SysTime may block on a server call when a sync is pending. When disconnected
            // it returns the last known offset applied to the local clock.
            get
            {
                if (_timeNeedUpdate)
                    UpdateServerTime(new TaskData(null));
                // Example: local 12:00:30 and server 12:00:00 at fetch give an offset of 30s, so a
                // later local 12:05:30 reads as 12:05:00.
                return DateTime.Now - _timeInitialDifference;
            }
        }
        /// <summary>
        /// Системная дата, синхронизированная в соответствии с серверной датой, готовая к использованию для преобразования и никак не влияющая на операционную систему.
        /// Для доступа к серверному времени не требуется соединение с сервером.
        ///  </summary>
        public DateTime SysDate
        {
            get { return SysTime.Date; }
        }

        private TimeSpan WorkTime
        {
            // Expected elapsed time since the last fetch. Example: 3 ticks of the one-minute
            // interval give 3 minutes.
            get { return new TimeSpan(_timeSynchroInterval.Ticks * _timeCheckCount); }
        }

        private void InitServerTime()
        {
            // Time sync starts only on an active, connected server. Otherwise nothing is fetched
            // and the timer is left as it is.
            if (!IsActive || !IsConnected) return;
            UpdateServerTime(new TaskData(null));
            _timer.Interval = _timeSynchroInterval.TotalMilliseconds;
            // Removing the handler before adding it keeps exactly one subscription when
            // InitServerTime runs more than once.
            _timer.Elapsed -= TimerElapsed;
            _timer.Elapsed += TimerElapsed;
            _timer.Start();
        }



        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Incremented before the check, so WorkTime already includes the tick that just
            // elapsed.
            _timeCheckCount++;
            // Only drift beyond the 20-second tolerance causes a server call. Normal ticks just
            // advance the count.
            if (_CurError > _timeSynchroIntervalEpsilon)
                UpdateServerTime(new TaskData(null));
        }

        /// <summary>
        /// Синхронизация системного времени с серверным таймером 
        /// и обновление системной временной разницы
        /// </summary>
        public void UpdateServerTime(TaskData taskData)
        {
            // Checked before the try, so a call that finds a sync in flight leaves the flag and
            // the timer to the call that set them.
            if (_timeIsUpdating)
            {
                return;
            }
            try
            {
                // Set before any exit, so a disconnected or failed attempt leaves SysTime asking
                // for another update.
                _timeNeedUpdate = true;
                // No fetch is possible while disconnected or inactive.
                if (!IsConnected || !IsActive)
                {
                    _timer.Stop();
                    return;
                }
                // Set inside the try so that the finally below always resets it, including when
                // the fetch throws.
                _timeIsUpdating = true;
                // Stopped during the server call so no tick is counted while waiting for the
                // reply.
                _timer.Stop();
                // If the HTTP path of ServiceManagerService returns null for a missing address,
                // this call throws and the catch below handles it.
                _serverTime = ServiceManagerService.GetServerTime(_sessionKey);
                // Measured after the call returns, so the call's latency becomes part of the
                // offset.
                _timeInitialDifference = _CurTimeDifference;
                // Starts the tick count at zero, so WorkTime and _CurErrorInTicks measure from
                // this fetch.
                _timeCheckCount = 0;
                // The new offset is stored before the flag is cleared. If storing throws, the
                // catch adjusts the offset instead.
                _StoreTimeDifference();
                _timeNeedUpdate = false;
                Console.WriteLine("{0} :: {1} [updated]", ServerName, SysTime);
            }
            catch (Exception)
            {
                // When no server time can be fetched, the signed drift is folded into the offset
                // to cancel a local clock jump. Example: a +300s jump gives an error of +300s, the
                // offset grows by 300s, SysTime stays continuous and the next error is about zero,
                // while _timeCheckCount keeps counting.
                _timeInitialDifference = new TimeSpan(_timeInitialDifference.Ticks + _CurError.Ticks * _ErrorSign);
                _StoreTimeDifference();
            }
            finally
            {
                // Cleared on every path so the next timer tick or SysTime read can start a new
                // fetch.
                _timeIsUpdating = false;
                // The finally block runs on every exit path, including the early return inside the try,
                // so the flag is cleared and the timer restarted even then.
                _timer.Start();
            }
        }

        /// <summary>
        /// Сохраняет разницу во времени между клиентом и сервером
        /// </summary>
        private void _StoreTimeDifference() 
        {
            // CodeBase is a file URI of the entry executable. Only its file name without extension
            // is used, for example "A.B" for a path ending in A.B.exe.
            var fileName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase);
            // Each dot becomes a registry level. For example "A.B" gives
            // Software\A\B\Synchronization under the current user.
            var sectionName = @"Software\" + fileName.Replace(".", @"\") + @"\Synchronization";

            RegistryKey rk = null;
            try
            {
                // Opens the key or creates it. Exceptions from this call are not caught here and
                // reach the caller.
                rk = Registry.CurrentUser.CreateSubKey(sectionName);
                if (rk != null)
                {
                    try
                    {
                        // One value per server, named by ServerId (an empty name when it is null),
                        // holding the offset in TimeSpan text form such as "00:00:30".
                        RegHelper.SetRegValue(rk, this.ServerId??"", _timeInitialDifference.ToString());
                    }
                    catch (Exception e)
                    {
                        // A failed write is only logged. The in-memory offset stays in use.
                        Logger.Application.Error("Ошибка в разнице во времени!", e);
                    }
                    
                }
            }
            finally
            {
                // The key is closed on every path, including when writing the value failed.
                if (rk != null)
                {
                    rk.Close();
                }
            }
        }

        #endregion
        #region ОБНОВЛЕНИЕ РУНТАЙМ СУЩНОСТЕЙ

        /// <summary>
        /// DateTime.MinValue is earlier than any real timestamp, so these start out before every
        /// possible update time.
        /// </summary>
        private DateTime _lastGetCertificatesUpdatesTime = DateTime.MinValue;
        private DateTime _lastGetDecisionUpdatesTime = DateTime.MinValue;
        private DateTime _lastGetMessageUpdatesTime = DateTime.MinValue;
        private DateTime _lastGetNormDocUpdatesTime = DateTime.MinValue;
        private DateTime _lastGetRequestCalendarUpdatesTime = DateTime.MinValue;
        private DateTime _lastGetServerSettingsUpdatesTime = DateTime.MinValue;
        private DateTime _lastGetStoreFilesUpdatesTime = DateTime.MinValue;
        private DateTime _lastGetTemplateBlankUpdatesTime = DateTime.MinValue;
        private DateTime _lastGetTemplateParticipantStateUpdatesTime = DateTime.MinValue;


        /// <summary>
        /// Lock objects for user and template updates, available to derived classes and separate
        /// from _lock, which guards the service clients.
        /// </summary>
        protected object _userUpdatesLock = new object();
        protected object _templatesUpdatesLock = new object();

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string CertificatesProviderUrl { get; set; } = string.Empty;

        #endregion

        #region НАСТРОЙКИ ЭКЗЕМПЛЯРА СЕРВЕРА

        // ==> Текущий сеанс пользователя для серверных операций.
        protected Guid _sessionKey = Guid.Empty;
        /// <summary>
        /// A settings object exists from construction, so the AlternateServerSettings property
        /// never returns null unless this field is reassigned.
        /// </summary>
        protected AlternateServerSettings _alternateServerSettings = new AlternateServerSettings();

        private string _login = String.Empty;
        private string _userDescription = String.Empty;

        private string _participantDescription = String.Empty;
        private string _participantGuid = String.Empty;

        /// <summary>
        /// -1 marks the count as not yet known. IsHeadOrg is true only for a positive count, so
        /// both -1 and 0 read as not a head organization.
        /// </summary>
        private int _childCount = -1;
        /// <summary>
        /// Initial value returned by StorageFileQuota.
        /// </summary>
        private Int32 _storageFileSizeQuota = 40000000;
        private string _docStoreUri = string.Empty;

        #endregion

        /// <summary>
        /// Only fileStoreRepository is checked; data is stored as given, even when null.
        /// </summary>
        public RemoteServerBase(Data data, FileStoreRepository fileStoreRepository)
        {
            _dataAccess = data;
            if (fileStoreRepository == null)
                throw new NullReferenceException("fileStoreRepository");
            _fileStoreRepository = fileStoreRepository;
        }

        #region СВОЙСТВА

        public bool IsMainServer
        {
            // Compares this instance's ServerId with the one held by ServerManager.MainServer.
            get { return ServerId == ServerManager.MainServer.ServerId; }
        }

        internal Guid SessionKey
        {
            get { return _sessionKey; }
        }

        internal AlternateServerSettings AlternateServerSettings
        {
            get { return _alternateServerSettings; }
        }

        public string Login
        {
            get { return _login; }
        }

        public string UserSessionInfo
        {
            // Returns null before any login data exists. ESIA logins get a dedicated format, and
            // every other login type uses its own ToString.
            get
            {
                if (_loginUserData == null)
                    return null;

                if (_loginUserData.Type == LoginType.Esia)
                {
                    // If Type says ESIA but the object is not EsiaLoginData, the cast yields null
                    // and the code falls through to ToString below.
                    EsiaLoginData loginUserData = _loginUserData as EsiaLoginData;

                    if (loginUserData != null)
                        return string.Format("[ESIA SessionGuid = {0}; DRAMEVAN Login = {1}]", loginUserData.SessionGuid, _login);
                }

                return _loginUserData.ToString();
            }
        }

        public ILoginData LoginUserData
        {
            get { return _loginUserData; }
        }
        public string UserDescription
        {
            get { return _userDescription; }
        }

        public string ParticipantDescription
        {
            get { return _participantDescription; }
        }

        public string ParticipantGUID
        {
            get { return _participantGuid; }
        }


        /// <summary>
        /// Свойство информирует о том, что осуществляется процесс аутентификации
        /// </summary>
        public bool IsConnecting
        {
            // Readable by anyone, but only this class and derived classes can set it.
            get;
            protected set;
        }

        /// <summary>
        /// Свойство присоединён ли клиент к серверу
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
        }

        /// <summary>
        /// Является ли головной организацией
        /// </summary>
        public bool IsHeadOrg
        {
            // Derived from _childCount, so it is false until a positive count is stored.
            get { return _childCount > 0; }
        }

        /// <summary>
        /// Количество дочерних организаций
        /// </summary>
        public int ChildCount
        {
            get { return _childCount; }
        }

        public string DocumentStoreUri
        {
            get { return _docStoreUri; }
        }

        /// <summary>
        /// Разрешено ли подписывать без сертификата
        /// </summary>
        public bool CanSignWithoutCert
        {
            get { return _canSignWithOutCert; }
        }

        public Int32 StorageFileQuota
        {
            get { return _storageFileSizeQuota; }
        }

        public override string ToString()
        {
            // Shows the server's name wherever the object is turned into text, such as in lists.
            return ServerName;
        }

        #endregion

        #region WCF

        #region Код для синхронного доступа к сервису удалённых процедур
        /* Код для обеспечения синхронного вызова методов серверной части ( через WCF )*/

        /// <summary>
        /// Сервис управления
        /// </summary>
        protected ServiceManagerClient ServiceManagerService
        {
            // Creates the client lazily under _lock, so concurrent callers share one instance. A
            // null, faulted or closed client is rebuilt on the next access.
            get
            {
                lock (_lock)
                {
                    try
                    {
                        if (_serviceManagerService == null || _serviceManagerService.State == CommunicationState.Faulted || _serviceManagerService.State == CommunicationState.Closed)
                        {
                            // Closes and disposes the previous instance before the field is
                            // replaced.
                            _CloseServiceManagerService();
                            // TCP clients take their binding from the named configuration
                            // endpoint. Only they subscribe to channel Faulted and Closed, which
                            // clear _isConnected.
                            if (UseTcpTransport)
                            {
                                var url = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                _serviceManagerService = new ServiceManagerClient("NetTcpBinding_IServiceManager", new EndpointAddress(url));
                                _serviceManagerService.ChannelFactory.Faulted += OnChannelClosed;
                                _serviceManagerService.ChannelFactory.Closed += OnChannelClosed;
                                
                            }
                            else
                            {
                                // Only this getter checks for a missing address. Callers receive
                                // null here instead of an exception, and the failure is only
                                // logged.
                                if (string.IsNullOrEmpty(ServerAddress))
                                {
                                    Logger.Services.ErrorFormat("Не удалось найти адрес сервера \"{0}\" в его настройках", ServerName);
                                    return null;
                                }

                                var url = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                
                                if (!UseSecuredChannel)
                                {
                                    // Plain HTTP uses a WSHttpBinding built from the named
                                    // configuration, with the system default proxy.
                                    var httpBinding = _GetHttpBinding("HttpBindingDramevan");
                                    _serviceManagerService = new ServiceManagerClient(httpBinding, new EndpointAddress(url));
                                }
                                else
                                {
                                    // The secured channel uses the named configuration and expects
                                    // the server to present the given DNS identity.
                                    _serviceManagerService = new ServiceManagerClient(
                                        "WSHttpBinding_IServiceManagerSecured",
                                        new EndpointAddress(
                                            new Uri(url),
                                            new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest")));
                                    // The default proxy is also applied to the binding loaded from
                                    // configuration.
                                    _SetUsingOfDefaultProxy(_serviceManagerService.Endpoint.Binding);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure during construction is wrapped with a message naming the
                        // service, with the original exception kept as the inner exception.
                        throw new Exception("Не удалось инициализировать основной удалённый сервис.", ex);
                    }
                    return _serviceManagerService;
                }
            }
        }

        /// <summary>
        /// Сервис шаблонов
        /// </summary>
        protected TemplateManagerClient TemplateManagerService
        {
            // Same lazy, lock-guarded rebuild as ServiceManagerService, but with no check for an
            // empty server address.
            get
            {
                lock (_lock)
                {
                    try
                    {
                        if (_templateManagerService == null || _templateManagerService.State == CommunicationState.Faulted || _templateManagerService.State == CommunicationState.Closed)
                        {
                            _CloseTemplateManagerService();
                            if (UseTcpTransport)
                            {
                                var url = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                _templateManagerService = new TemplateManagerClient("NetTcpBinding_ITemplateManager", new EndpointAddress(url));
                                _templateManagerService.ChannelFactory.Faulted += OnChannelClosed;
                                _templateManagerService.ChannelFactory.Closed += OnChannelClosed;
                            }
                            else
                            {
                                var url = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                if (!UseSecuredChannel)
                                {
                                    var httpBinding = _GetHttpBinding("HttpBindingDramevan");
                                    _templateManagerService = new TemplateManagerClient(httpBinding, new EndpointAddress(url));
                                }
                                else
                                {
                                    _templateManagerService = new TemplateManagerClient("WSHttpBinding_ITemplateManagerSecured",
                                        new EndpointAddress(new Uri(url),
                                            new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest")));
                                    _SetUsingOfDefaultProxy(_templateManagerService.Endpoint.Binding);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Не удалось инициализировать удалённый сервис для работы с запросами.", ex);
                    }
                    return _templateManagerService;
                }
            }
        }

        /// <summary>
        /// Сервис общих запросов
        /// </summary>
        protected GeneralManagerClient GeneralManagerService
        {
            // Same creation pattern as the services above, for the general request client.
            get
            {
                lock (_lock)
                {
                    try
                    {
                        if (_generalManagerService == null || _generalManagerService.State == CommunicationState.Faulted || _generalManagerService.State == CommunicationState.Closed)
                        {
                            // Disposes the previous general client, which is aborted rather than
                            // closed, before it is replaced.
                            _CloseGenaralManagerService();
                            if (UseTcpTransport)
                            {
                                var url = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                _generalManagerService = new GeneralManagerClient("NetTcpBinding_IGeneralManager", new EndpointAddress(url));
                                _generalManagerService.ChannelFactory.Faulted += OnChannelClosed;
                                _generalManagerService.ChannelFactory.Closed += OnChannelClosed;
                            }
                            else
                            {
                                var url = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                if (!UseSecuredChannel)
                                {
                                    var httpBinding = _GetHttpBinding("HttpBindingDramevan");
                                    _generalManagerService = new GeneralManagerClient(httpBinding, new EndpointAddress(url));
                                }
                                else
                                {
                                    _generalManagerService = new GeneralManagerClient("WSHttpBinding_IGeneralManagerSecured",
                                        new EndpointAddress(new Uri(url),
                                            new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest")));
                                    _SetUsingOfDefaultProxy(_generalManagerService.Endpoint.Binding);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Не удалось инициализировать удалённый сервис получения данных.", ex);
                    }
                    return _generalManagerService;
                }
            }
        }

        /// <summary>
        /// Сервис сообщений
        /// </summary>
        protected MessageManagerClient MessageManagerService
        {
            // Same creation pattern, for the message client.
            get
            {
                lock (_lock)
                {
                    try
                    {
                        if (_messageManagerService == null || _messageManagerService.State == CommunicationState.Faulted || _messageManagerService.State == CommunicationState.Closed)
                        {
                            _CloseMessageManagerService();
                            if (UseTcpTransport)
                            {
                                var url = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                _messageManagerService = new MessageManagerClient("NetTcpBinding_IMessageManager", new EndpointAddress(url));
                                _messageManagerService.ChannelFactory.Faulted += OnChannelClosed;
                                _messageManagerService.ChannelFactory.Closed += OnChannelClosed;
                            }
                            else
                            {
                                var url = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                if (!UseSecuredChannel)
                                {
                                    var httpBinding = _GetHttpBinding("HttpBindingDramevan");
                                    _messageManagerService = new MessageManagerClient(httpBinding, new EndpointAddress(url));
                                }
                                else
                                {
                                    _messageManagerService = new MessageManagerClient("WSHttpBinding_IMessageManagerSecured", new EndpointAddress(new Uri(url), new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest")));
                                    _SetUsingOfDefaultProxy(_messageManagerService.Endpoint.Binding);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Не удалось инициализировать удалённый сервис получения данных.", ex);
                    }



                    return _messageManagerService;
                }
            }
        }

        /// <summary>
        /// Файловый сервис
        /// </summary>
        protected LocalFileManagerClient LocalFileManagerService
        {
            // Same creation pattern, except that no close helper runs on the previous instance
            // before the field is replaced.
            get
            {
                lock (_lock)
                {
                    try
                    {
                        if (_localFileManagerService == null || _localFileManagerService.State == CommunicationState.Faulted || _localFileManagerService.State == CommunicationState.Closed)
                        {
                            if (UseTcpTransport)
                            {
                                var url = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                _localFileManagerService = new LocalFileManagerClient("NetTcpBinding_ILocalFileManager", new EndpointAddress(url));
                                _localFileManagerService.ChannelFactory.Faulted += OnChannelClosed;
                                _localFileManagerService.ChannelFactory.Closed += OnChannelClosed;
                            }
                            else
                            {
                                var url = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                if (!UseSecuredChannel)
                                {
                                    var httpBinding = _GetHttpBinding("HttpBindingDramevan");
                                    _localFileManagerService = new LocalFileManagerClient(httpBinding, new EndpointAddress(url));
                                }
                                else
                                {
                                    _localFileManagerService = new LocalFileManagerClient("WSHttpBinding_ILocalFileManagerSecured", new EndpointAddress(new Uri(url), new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest")));
                                    _SetUsingOfDefaultProxy(_localFileManagerService.Endpoint.Binding);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Не удалось инициализировать удалённый сервис получения данных.", ex);
                    }
                    return _localFileManagerService;
                }
            }
        }

        /// <summary>
        /// Файловый сервис
        /// </summary>
        protected StoreFileManagerClient StoreFileManagerService
        {
            // Same creation pattern as LocalFileManagerService, for the store file client.
            get
            {
                lock (_lock)
                {
                    try
                    {
                        if (_storeFileManagerService == null || _storeFileManagerService.State == CommunicationState.Faulted || _storeFileManagerService.State == CommunicationState.Closed)
                        {
                            if (UseTcpTransport)
                            {
                                var url = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                _storeFileManagerService = new StoreFileManagerClient("NetTcpBinding_IStoreFileManager", new EndpointAddress(url));
                                _storeFileManagerService.ChannelFactory.Faulted += OnChannelClosed;
                                _storeFileManagerService.ChannelFactory.Closed += OnChannelClosed;
                            }
                            else
                            {
                                var url = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                if (!UseSecuredChannel)
                                {
                                    var httpBinding = _GetHttpBinding("HttpBindingDramevan");
                                    _storeFileManagerService = new StoreFileManagerClient(httpBinding, new EndpointAddress(url));
                                }
                                else
                                {
                                    _storeFileManagerService = new StoreFileManagerClient("WSHttpBinding_IStoreFileManagerSecured", 
                                        new EndpointAddress(new Uri(url), new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest")));
                                    _SetUsingOfDefaultProxy(_storeFileManagerService.Endpoint.Binding);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Не удалось инициализировать удалённый сервис получения данных.", ex);
                    }
                    return _storeFileManagerService;
                }
            }
        }

        /// <summary>
        /// Вспомогательный файловый сервис
        /// </summary>
        protected ReserveFileManagerClient ReserveFileManagerService
        {
            // Same creation pattern as LocalFileManagerService, for the reserve file client.
            get
            {
                lock (_lock)
                {
                    try
                    {
                        if (_reserveFileManagerService == null || _reserveFileManagerService.State == CommunicationState.Faulted || _reserveFileManagerService.State == CommunicationState.Closed)
                        {
                            if (UseTcpTransport)
                            {
                                var url = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                _reserveFileManagerService = new ReserveFileManagerClient("NetTcpBinding_IReserveFileManager", new EndpointAddress(url));
                                _reserveFileManagerService.ChannelFactory.Faulted += OnChannelClosed;
                                _reserveFileManagerService.ChannelFactory.Closed += OnChannelClosed;
                            }
                            else
                            {
                                var url = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
                                if (!UseSecuredChannel)
                                {
                                    var httpBinding = _GetHttpBinding("HttpBindingDramevan");
                                    _reserveFileManagerService = new ReserveFileManagerClient(httpBinding, new EndpointAddress(url));
                                }
                                else
                                {
                                    _reserveFileManagerService = new ReserveFileManagerClient("WSHttpBinding_IReserveFileManagerSecured", new EndpointAddress(new Uri(url), new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest")));
                                    _SetUsingOfDefaultProxy(_reserveFileManagerService.Endpoint.Binding);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Не удалось инициализировать удалённый сервис получения данных.", ex);
                    }
                    return _reserveFileManagerService;
                }
            }
        }

        /// <summary>
        /// Hooked only on TCP channel factories. A fault or close marks the server disconnected
        /// without raising OnAfterConnectionUpdate.
        /// </summary>
        private void OnChannelClosed(object sender, EventArgs e)
        {
            _isConnected = false;
        }

        private void _CloseServiceManagerService()
        {
            // Nothing to close before the first client exists.
            if (_serviceManagerService == null)
                return;
            try
            {
                // Closes gracefully unless already closed. Any exception from Close is ignored so
                // that disposal still runs.
                if (_serviceManagerService.State != CommunicationState.Closed)
                    _serviceManagerService.Close();
            }
            catch (Exception)
            {
            }
            ((IDisposable)_serviceManagerService).Dispose();
        }

        #endregion Код для синхронного доступа к сервису удалённых процедур

        /// <summary>
        /// Закрывает прокси соединения основных сервисов с сервером
        /// </summary>
        internal void CloseConnection()
        {
            // Holding _lock keeps a service getter from rebuilding a client while it is being
            // closed.
            lock (_lock)
            {
                // Only the service manager, template and general clients are closed here. The
                // message and file clients remain as they are.
                _CloseServiceManagerService();
                _CloseTemplateManagerService();
                _CloseGenaralManagerService();
            }
        }

        /// <summary>
        /// Обновление информации о состоянии соединения с сервером
        /// </summary>
        public void UpdateConnectionState(Exception ex)
        {
            // The FaultException alias (FaultException<SecurityFault>) is tested before
            // CommunicationException because fault exceptions derive from it. Exception types not
            // listed here leave the state unchanged.
            if (ex == null)
            {
                _UpdateStatus(true, string.Empty);
            }
            else if (ex is FaultException)
            {
                // переаутентификация на сервере
                LoggedInMainServer += _OnRelogin;
                // The handler is attached before the login starts so its completion cannot be
                // missed. The stored login data is replayed without further arguments.
                LoginAsync(_loginUserData, null);
            }
            else if (ex is CommunicationException || ex is TimeoutException)
            {
                // Network failures and timeouts mark the server disconnected and show the status
                // text.
                _UpdateStatus(false, "Связь с сервером отсутствует");
            }
        }

        private void _OnRelogin(object sender, LoggedInEventArgs e)
        {
            // Detaches itself first, so each relogin is handled once.
            LoggedInMainServer -= _OnRelogin;
            // A successful login counts only if the connection flag is also still set.
            if (e.Succeeded && _isConnected)
            {
                _UpdateStatus(true, string.Empty);
            }
            else
            {
                _UpdateStatus(false,
                    "Ошибка авторизации, необходимо заново войти в систему");
            }
        }

        public event EventHandler OnAfterConnectionUpdate;

        /// <summary>
        /// Обновление состояния соединения без вывода информации пользователям
        /// </summary>
        private void _UpdateStatus(bool isConnected, string status)
        {
            // The flag is set first, then the status text, then the event is raised, so handlers
            // see the new state.
            _isConnected = isConnected;
            _SetStatus(status);

            // Raised only when someone has subscribed.
            if (OnAfterConnectionUpdate != null)
            {
                OnAfterConnectionUpdate(this, EventArgs.Empty);
            }
        }

        private void _CloseGenaralManagerService()
        {
            if (_generalManagerService == null)
                return;
            try
            {
                // Abort drops the channel immediately instead of closing it gracefully as the
                // other close helpers do.
                if (_generalManagerService.State != CommunicationState.Closed)
                    _generalManagerService.Abort();
            }
            catch (Exception)
            {
            }
            ((IDisposable)_generalManagerService).Dispose();
        }

        private void _CloseMessageManagerService()
        {
            if (_messageManagerService == null)
                return;
            try
            {
                // Closed gracefully like the service manager client, with errors ignored before
                // disposal.
                if (_messageManagerService.State != CommunicationState.Closed)
                    _messageManagerService.Close();
            }
            catch (Exception)
            {
            }
            ((IDisposable)_messageManagerService).Dispose();
        }

        private void _CloseTemplateManagerService()
        {
            if (_templateManagerService == null)
                return;
            try
            {
                // Same close-then-dispose sequence as for the service manager client.
                if (_templateManagerService.State != CommunicationState.Closed)
                    _templateManagerService.Close();
            }
            catch (Exception)
            {
            }
            ((IDisposable)_templateManagerService).Dispose();
        }

        private WSHttpBinding _GetHttpBinding(string configName)
        {
            // Loads the binding settings from the configuration section named configName, then
            // applies the default proxy setting.
            var httpBinding = new WSHttpBinding(configName);
            _SetUsingOfDefaultProxy(httpBinding);
            return httpBinding;
        }

        private WSHttpBindingBase _GetHttpBindingBase(string configName)
        {
            // Same construction as _GetHttpBinding, returned as the base binding type.
            var httpBinding = new WSHttpBinding(configName);
            _SetUsingOfDefaultProxy(httpBinding);
            return httpBinding;
        }

        #endregion WCF
    }
}
