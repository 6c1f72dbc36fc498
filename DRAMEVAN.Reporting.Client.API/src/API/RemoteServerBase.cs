/*
 * Keeps the connection, session and sync state of one remote reporting server, and builds WCF
 * client proxies for its services when they are first needed. Derived classes supply the server
 * settings, credentials and the stored timestamps. GetUsersUpdatesAsync starts at most one
 * background task at a time. That task calls GeneralGetUpdates with the session key and the last
 * user timestamp, decompresses the XML reply and merges the participant and user records into XPO
 * collections, committing after each record. The completion callback then clears the task slot,
 * raises the updates notification and records when the check ran.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.API
{
	public abstract partial class RemoteServerBase
	{
		#region Properties

		/// <summary>
		/// Used for the main-server comparison and as the server part of the composite Participant
		/// and User keys built by GetGuid and SetGuid.
		/// </summary>
		public abstract string ServerID { get; }

		public abstract string ServerAddress { get; }

		public abstract string ServerName { get; }

		/// <summary>
		/// Formatted straight into the endpoint URI, so a port of 8080 yields ":8080" in the
		/// address.
		/// </summary>
		public abstract decimal ServerPort { get; }

		public abstract bool IsActive { get; }

		/// <summary>
		/// When true, the net.tcp endpoint is used and UseSecuredChannel is not consulted at all.
		/// </summary>
		public abstract bool UseTcpTransport { get; }

		/// <summary>
		/// Applies only to the HTTP transport: true selects the WSHttp secured configuration, false
		/// selects the binding from _GetHttpBinding.
		/// </summary>
		public abstract bool UseSecuredChannel { get; }

		public abstract bool UseProxy { get; }

		public bool IsMainServer
		{
			// Depends on _serverManager and its MainServer being set, because this getter
			// dereferences both with no check.
			get { return ServerID == _serverManager.MainServer.ServerID; }
		}

		public abstract string UserLogin { get; }

		public abstract byte[] UserPassword { get; }

		public abstract string ClientCertificateDN { get; }

		public abstract byte[] ClientCertificateSerial { get; }

		public abstract string ServerCertificateDN { get; }

		public abstract byte[] ServerCertificateSerial { get; }

		public abstract System.Drawing.Image ServerImage { get; }

		public abstract long LastUpdateTimeStamp { get; set; }

		public abstract long LastUpdateChildTimeStamp { get; set; }

		public abstract long LastDecisionUpdateTimeStamp { get; set; }

		public abstract long LastNormDocUpdateTimeStamp { get; set; }

		public abstract long LastRequestCalendarUpdateTimeStamp { get; set; }

		public abstract long LastTemplateBlankUpdateTimeStamp { get; set; }

		/// <summary>
		/// Sent as the "Timestamp" field of the user-update request. _ProcessUserUpdates advances
		/// it only after a successful merge.
		/// </summary>
		public abstract long LastUserUpdateTimeStamp { get; set; }

		public abstract long LastMessageUpdateTimeStamp { get; set; }

		public abstract long LastServerSettingsUpdateTimeStamp { get; set; }

		public abstract long LastLocalFilesUpdateTimeStamp { get; set; }

		public abstract long LastStoreFilesUpdateTimeStamp { get; set; }

		public abstract long LastTemplateParticipantStateUpdateTimeStamp { get; set; }

		public abstract long LastCertificatesUpdateTimeStamp { get; set; }

		public abstract long LastUpdateGenericTimeStamp { get; set; }

				public abstract bool IsSystem { get; }


		/// <summary>
		/// Passed as the first request parameter when updates are requested; it holds Guid.Empty
		/// until something else assigns it.
		/// </summary>
		internal System.Guid SessionKey
		{
			get { return _sessionKey; }
		}

		public byte[] PasswordHash
		{
			get { return _passwordHash; }
		}

		public string Login
		{
			get { return _login; }
		}

		public string UserDescription
		{
			get { return _userDescription; }
		}

		public bool UserIsPrincipal
		{
			get { return _userIsPrincipal; }
		}

		public string ParticipantDescription
		{
			get { return _participantDescription; }
		}

		public string ParticipantGUID
		{
			get { return _participantGUID; }
		}

		public bool IsConnecting
		{
			get { return _isConnecting; }
			set { _isConnecting = value; }
		}

		public bool IsConnected
		{
			get { return _isConnected; }
		}

		public bool IsPasswordChanging
		{
			get { return _isPasswordChanging; }
			set { _isPasswordChanging = value; }
		}

		public bool IsPasswordChanged
		{
			get { return _isPasswordChanged; }
		}

		public bool IsHeadOrg
		{
			// _childCount starts at -1, so a count of -1 (not yet known) or 0 both read as not a
			// head organisation.
			get { return _childCount > 0; }
		}

		public int ChildCount
		{
			get { return _childCount; }
		}

		public string DocumentStoreUri
		{
			get { return _docStoreURI; }
		}

		public string CertificatesProviderUrl
		{
			get { return _certificatesProviderUrl; }
			set { _certificatesProviderUrl = value; }
		}

		#endregion Properties
		#region Fields

		protected Data _dataAccess;
		protected FileStoreRepository _fileStoreRepository;
		/// <summary>
		/// Guid.Empty here means no session has been established yet.
		/// </summary>
		protected Guid _sessionKey = Guid.Empty;
		protected IAsyncResult _curAsyncTask;

		protected bool _isConnected;
		protected bool _isConnecting;
		protected bool _isPasswordChanging = false;
		protected bool _isPasswordChanged = false;

		private byte[] _passwordHash;
		private string _login = string.Empty;
		private string _userDescription = string.Empty;
		private bool _userIsPrincipal = false;
		private string _participantDescription = string.Empty;
		private string _participantGUID = string.Empty;
		/// <summary>
		/// -1 marks the child count as not yet received; IsHeadOrg treats any value of 0 or below
		/// as false.
		/// </summary>
		private int _childCount = -1;
		private string _docStoreURI = string.Empty;
		private string _certificatesProviderUrl = string.Empty;
		protected RemoteServerManager _serverManager;

		/// <summary>
		/// These proxies are created lazily by the matching protected getters and replaced whenever
		/// they are found faulted or closed.
		/// </summary>
		DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceManagerClient _serviceManagerService = null;
		DRAMEVAN.Reporting.Client.Proxy.CommonService.TemplateManagerClient _templateManagerService = null;
		DRAMEVAN.Reporting.Client.Proxy.CommonService.GeneralManagerClient _generalManagerService = null;
		DRAMEVAN.Reporting.Client.Proxy.CommonService.MessageManagerClient _messageManagerService = null;
		DRAMEVAN.Reporting.Client.Proxy.CommonService.LocalFileManagerClient _localFileManagerService = null;
		DRAMEVAN.Reporting.Client.Proxy.CommonService.StoreFileManagerClient _storeFileManagerService = null;

		/// <summary>
		/// Each slot is non-null while its background operation is running; the completion callback
		/// resets it to null so a new request can start.
		/// </summary>
		IAsyncResult _getUsersUpdatesAsyncTask;
		IAsyncResult _uploadUserDataAsyncTask;
		IAsyncResult _pingAsyncTask;
		IAsyncResult _serverSettingsAsyncTask;
		IAsyncResult _coordinationCoordinateAsyncTask;
		IAsyncResult _updateServerCertificateTask;


		IAsyncResult _getUpdatesChildAsyncTask;
		IAsyncResult _getUpdatesGenericAsyncTask;
		IAsyncResult _getTemplateBlankUpdatesAsyncTask;
		IAsyncResult _getDecisionUpdatesAsyncTask;
		IAsyncResult _getMessageUpdatesAsyncTask;
		IAsyncResult _getStoreFilesUpdatesAsyncTask;
		IAsyncResult _getCertificatesUpdatesAsyncTask;
		IAsyncResult _getLocalFilesUpdatesAsyncTask;
		IAsyncResult _getUpdatesAsyncTask;
		IAsyncResult _getNormDocUpdatesAsyncTask;
		IAsyncResult _getRequestCalendarUpdatesAsyncTask;
		IAsyncResult _getServerSettingsUpdatesAsyncTask;
		IAsyncResult _getTemplateParticipantStateUpdatesAsyncTask;

		/// <summary>
		/// DateTime.MinValue stands for "never done yet".
		/// </summary>
		DateTime _lastPingTime = DateTime.MinValue;
		DateTime _lastGetUpdatesChildTime = DateTime.MinValue;
		DateTime _lastGetUpdatesGenericTime = DateTime.MinValue;
		DateTime _lastGetTemplateBlankUpdatesTime = DateTime.MinValue;
		DateTime _lastGetDecisionUpdatesTime = DateTime.MinValue;
		DateTime _lastGetMessageUpdatesTime = DateTime.MinValue;
		DateTime _lastGetStoreFilesUpdatesTime = DateTime.MinValue;
		DateTime _lastGetCertificatesUpdatesTime = DateTime.MinValue;
		DateTime _lastGetLocalFilesUpdatesTime = DateTime.MinValue;
		DateTime _lastGetUpdatesTime = DateTime.MinValue;
		object _longXpoRequestsSavingLock = new object();
		object _longXpoRequestsLoadingLock = new object();

		DateTime _lastGetNormDocUpdatesTime = DateTime.MinValue;
		DateTime _lastGetRequestCalendarUpdatesTime = DateTime.MinValue;
		DateTime _lastGetServerSettingsUpdatesTime = DateTime.MinValue;
		DateTime _lastGetTemplateParticipantStateUpdatesTime = DateTime.MinValue;

		private System.DateTime _lastGetUsersUpdatesTime = DateTime.MinValue;
		/// <summary>
		/// Held for the whole of user-update processing, so two batches of participant data are
		/// never merged at the same time.
		/// </summary>
		protected object _userUpdatesLock = new object();
		protected object _templatesUpdatesLock = new object();

		#endregion Fields
		#region Constructors

		/// <summary>
		/// A null fileStoreRepository fails at construction with an exception; data is stored
		/// exactly as given.
		/// </summary>
		public RemoteServerBase(Data data, FileStoreRepository fileStoreRepository)
		{
			_dataAccess = data;
			if (fileStoreRepository == null)	
				throw new NullReferenceException("fileStoreRepository");
			_fileStoreRepository = fileStoreRepository;
		}

		#endregion Constructors
		#region Methods
		#region Public

		/// <summary>
		/// Установить новый пароль
		/// </summary>
		/// <param name="newPassword">Новый пароль</param>
		public abstract void SetNewPassword(byte[] newPassword, int passwordCharsCount);

		/// <summary>
		/// Returns ServerName, so any list or log that shows the object displays the server's name.
		/// </summary>
		public override string ToString()
		{
			return ServerName;
		}

		/// <summary>
		/// Проверка наличия обновлений на текущем сервере
		/// </summary>
		public void GetUsersUpdatesAsync()
		{
			// Does nothing while the server is not connected. While an earlier check is still
			// running, the request fields are built but no new task starts.
			if (IsConnected)
			{
				var updateFields = new Dictionary<string, string>();
				updateFields.Add("RequestType", "UserParticipant");
				// The stored timestamp is sent as a decimal string; for example, a stored 1500
				// goes out as "1500".
				updateFields.Add("Timestamp", LastUserUpdateTimeStamp.ToString());
				// Новую операцию создаем, только если предыдущая уже завершена.
				if (_getUsersUpdatesAsyncTask == null)
					_getUsersUpdatesAsyncTask = _BeginTask(
						_GetUsersUpdatesAsync, 
						_GetUsersUpdatesDone, 
						new object[]{_sessionKey, updateFields}
						);
			}
		}

		#endregion Public
		#region Protected

		protected abstract void _UpdateServerCertDN(string serverCertDN);

		/// <summary>
		/// Returns the shared ServiceManager proxy, building it under _lock when none exists or the
		/// old one is unusable. Any failure while building it is rethrown wrapped, with the cause
		/// kept as the inner exception.
		/// </summary>
		protected DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceManagerClient ServiceManagerService
		{
			get
			{
				lock (_lock)
				{
					try
					{
						// A proxy in any other state, such as Created or Opened, is reused. Only a
						// missing, faulted or closed one is rebuilt.
						if (_serviceManagerService == null ||
							_serviceManagerService.State == CommunicationState.Faulted ||
							_serviceManagerService.State == CommunicationState.Closed
						   )
						{
							// The old proxy is closed before its replacement is assigned, so the
							// discarded instance is not left open.
							_CloseServiceManagerService();
							if (UseTcpTransport)
							{
								var remoteAddress = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
								// The string names an endpoint configuration, so the binding
								// settings come from the application's WCF client configuration.
								_serviceManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceManagerClient("NetTcpBinding_IServiceManager", new EndpointAddress(remoteAddress));
								// Faulted and Closed handlers are attached only on the TCP path;
								// the HTTP proxies get none.
								_serviceManagerService.ChannelFactory.Faulted += OnChannelClosed;
								_serviceManagerService.ChannelFactory.Closed += OnChannelClosed;
							}
							else
							{
								var remoteAddress = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);

								if (!UseSecuredChannel)
								{
									var binding = _GetHttpBinding("HttpBindingDramevan");
									_serviceManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceManagerClient(binding, new EndpointAddress(remoteAddress));
								}
								else
								{
									// DnsEndpointIdentity makes WCF check that the service
									// presents that identity before the secured channel is
									// accepted.
									_serviceManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceManagerClient("WSHttpBinding_IServiceManagerSecured", new EndpointAddress(new Uri(remoteAddress), new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest"), new AddressHeaderCollection()));

									// The default-proxy adjustment is applied only to the secured
									// HTTP binding; the plain HTTP binding is used as returned.
									_SetUsingOfDefaultProxy(_serviceManagerService.Endpoint.Binding);
								}
							}
						}
					}
					catch (Exception ex)
					{
						throw new Exception("Не удалось инициализировать основной удалённый сервис.", ex);
					}
				}
				return _serviceManagerService;
			}
		}

		/// <summary>
		/// Follows the same rebuild rules as ServiceManagerService, using the ITemplateManager
		/// endpoint configurations and its own close helper.
		/// </summary>
		protected DRAMEVAN.Reporting.Client.Proxy.CommonService.TemplateManagerClient TemplateManagerService
		{
			get
			{
				lock (_lock)
				{
					try
					{
						if (_templateManagerService == null ||
							_templateManagerService.State == CommunicationState.Faulted ||
							_templateManagerService.State == CommunicationState.Closed
						   )
						{
							_CloseTemplateManagerService();
							if (UseTcpTransport)
							{
								var remoteAddress = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
								_templateManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.TemplateManagerClient("NetTcpBinding_ITemplateManager", new EndpointAddress(remoteAddress));
								_templateManagerService.ChannelFactory.Faulted += OnChannelClosed;
								_templateManagerService.ChannelFactory.Closed += OnChannelClosed;
							}
							else
							{
								var remoteAddress = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
								if (!UseSecuredChannel)
								{
									var binding = _GetHttpBinding("HttpBindingDramevan");
									_templateManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.TemplateManagerClient(binding, new EndpointAddress(remoteAddress));
								}

								else
								{
									_templateManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.TemplateManagerClient("WSHttpBinding_ITemplateManagerSecured", new EndpointAddress(new Uri(remoteAddress), new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest"), new AddressHeaderCollection()));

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
		/// Same lazy creation and rebuild rules as the other proxy getters. This proxy carries the
		/// GeneralGetUpdates call used for user synchronisation.
		/// </summary>
		protected DRAMEVAN.Reporting.Client.Proxy.CommonService.GeneralManagerClient GeneralManagerService
		{
			get
			{
				lock (_lock)
				{
					try
					{
						if (_generalManagerService == null ||
							_generalManagerService.State == CommunicationState.Faulted ||
							_generalManagerService.State == CommunicationState.Closed
						   )
						{
							// Closes the previous GeneralManager proxy before a new one replaces
							// it.
							_CloseGenaralManagerService();
							if (UseTcpTransport)
							{
								var remoteAddress = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
								_generalManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.GeneralManagerClient("NetTcpBinding_IGeneralManager", new EndpointAddress(remoteAddress));
								_generalManagerService.ChannelFactory.Faulted += OnChannelClosed;
								_generalManagerService.ChannelFactory.Closed += OnChannelClosed;
							}
							else
							{
								var remoteAddress = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
								if (!UseSecuredChannel)
								{
									var binding = _GetHttpBinding("HttpBindingDramevan");
									_generalManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.GeneralManagerClient(binding, new EndpointAddress(remoteAddress));
								}
								else
								{
									_generalManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.GeneralManagerClient("WSHttpBinding_IGeneralManagerSecured", new EndpointAddress(new Uri(remoteAddress), new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest"), new AddressHeaderCollection()));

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
		/// Same lazy creation and rebuild rules as the other getters. Its secured branch uses the
		/// "WSHttpBinding_IMessageManager1" configuration name.
		/// </summary>
		protected DRAMEVAN.Reporting.Client.Proxy.CommonService.MessageManagerClient MessageManagerService
		{
			get
			{
				lock (_lock)
				{
					try
					{
						if (_messageManagerService == null ||
							_messageManagerService.State == CommunicationState.Faulted ||
							_messageManagerService.State == CommunicationState.Closed
						   )
						{
							_CloseMessageManagerService();
							if (UseTcpTransport)
							{
								var remoteAddress = string.Format("net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
								_messageManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.MessageManagerClient("NetTcpBinding_IMessageManager", new EndpointAddress(remoteAddress));
								_messageManagerService.ChannelFactory.Faulted += OnChannelClosed;
								_messageManagerService.ChannelFactory.Closed += OnChannelClosed;
							}
							else
							{
								var remoteAddress = string.Format("http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort);
								if (!UseSecuredChannel)
								{
									var binding = _GetHttpBinding("HttpBindingDramevan");
									_messageManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.MessageManagerClient(binding, new EndpointAddress(remoteAddress));
								}
								else
								{
									_messageManagerService = new DRAMEVAN.Reporting.Client.Proxy.CommonService.MessageManagerClient("WSHttpBinding_IMessageManager1", new EndpointAddress(new Uri(remoteAddress), new DnsEndpointIdentity("DramevanReportingServerSecuredChannelTest"), new AddressHeaderCollection()));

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

		#endregion Protected
		#region Private

		/// <summary>
		/// Runs as the background body started by GetUsersUpdatesAsync. Parameters must be the
		/// object array {session key, request fields}, in that order, because the casts below
		/// depend on it.
		/// </summary>
		private void _GetUsersUpdatesAsync(TaskData taskData)
		{
			try
			{
				lock (_userUpdatesLock)
				{
					taskData.SetStatus("Проверка обновлений...");

					var p = (object[])taskData.Parameters;
					// Reading GeneralManagerService may rebuild the proxy first if the previous
					// one faulted or was closed.
					var info = GeneralManagerService.GeneralGetUpdates((Guid)p[0], (Dictionary<string, string>)p[1]);
                    // The reply carries the updates as a compressed stream, which is turned back
                    // into XML text before parsing.
                    string xml = Utils.DecompressString(info.XmlUpdatesCompressedStream);
                    Logger.Users.Info(string.Format("{0}, {1} : Обновление получено, длина : {2}", Login, ServerName, xml.Length));
					// The result is true only when at least one participant node was merged and
					// committed.
					taskData.Result = _ProcessUserUpdates(xml);
					Logger.Users.Info(string.Format("{0}, {1} : Обновление обработано", Login, ServerName));
					taskData.Done();

					// The proxy's inner channel is closed after each fetch, once Done has handed
					// the result to the callback.
					_CloseChannel(this.GeneralManagerService.InnerChannel);
				}
			}
			catch (Exception ex)
			{
				// Any failure, including one from the service call or from decompression, is
				// logged and stored in ResultException. Done is still called, so the completion
				// callback always runs and frees the task slot.
				Logger.Application.Error(Errors.FormatError(ex, UserLogin));
				taskData.ResultException = ex;
				taskData.Done();
			}
		}

		/// <summary>
		/// Completion callback for the user-update task. It clears the slot first, so a new check
		/// can be started from here on.
		/// </summary>
		private void _GetUsersUpdatesDone(object result)
		{
			_getUsersUpdatesAsyncTask = null;
			var taskData = result as TaskData;
			if (taskData.ResultException == null)
			{
				// A false result means nothing was merged, so no notification is raised. The check
				// time and the cleared status are still recorded.
				if (SafeConvert.ToBoolean(taskData.Result))
					_OnGotUpdates(true, string.Empty);
				_lastGetUsersUpdatesTime = DateTime.Now;
				_SetStatus(string.Empty);
			}
			else
			{
				// On failure the last check time is left unchanged, and the error message is
				// passed on through the updates notification.
				_SetStatus("Ошибка при проверке наличия обновлений!");
				_OnGotUpdates(false, taskData.ResultException.Message);
			}
		}

		/// <summary>
		/// Returns false for empty XML, for a reply without participant nodes, or after a failed
		/// merge that was rolled back. For example, a root timestamp="1700" with two participant
		/// nodes that merge cleanly sets LastUserUpdateTimeStamp to 1700 and returns true.
		/// </summary>
		private bool _ProcessUserUpdates(string xml)
		{
			if (Utils.IsEmpty(xml))
				return false;

			// Setting XmlResolver to null stops the document from resolving external entities or
			// DTDs while it is parsed.
			var xmlDoc = new XmlDocument { XmlResolver = null, InnerXml = xml };
			var updates = new SafeXmlNode(xmlDoc.DocumentElement);
			var newTimeStamp = updates.ToInt64("./@timestamp");
			var nodes = updates.SelectNodes("./participant");
			if (nodes.Count > 0)
			{
				// A fresh key links the start event and the progress events of this one batch.
				var progressKey = System.Guid.NewGuid();
				using (var unitOfWork = _dataAccess.GetMessagesDataUnitOfWork())
				{
					try
					{
						var participants = new XPCollection<Participant>(unitOfWork);
						var users = new XPCollection<User>(unitOfWork);
						_OnReportProgressStart(progressKey, ReportProgressStartEventArgs.ProgressType.Users, 0, nodes.Count);
						for (int i = 0; i < nodes.Count; i++)
						{
							var node = new SafeXmlNode(nodes[i]);
							_ProcessParticipantUpdate(participants, users, node);
							// Reports the index of the node just processed. The call after the
							// loop reports the full count, so listeners always see completion.
							_OnReportProgress(progressKey, i, ReportProgressStartEventArgs.ProgressType.Users);
						}
						_OnReportProgress(progressKey, nodes.Count, ReportProgressStartEventArgs.ProgressType.Users);
						// Commits whatever transaction is still open after the per-record commits.
						if (unitOfWork.InTransaction)
							unitOfWork.CommitTransaction();
					}
					catch (Exception exc)
					{
						Logger.Application.Error(Errors.FormatError(exc, UserLogin));
						// The error path also reports the full count, so a progress display opened
						// by the start event is brought to its end.
						_OnReportProgress(progressKey, nodes.Count, ReportProgressStartEventArgs.ProgressType.Users);
						try
						{
							// Errors during rollback are swallowed, so the method still returns
							// false rather than throwing.
							unitOfWork.RollbackTransaction();
						}
						catch { }
						return false;
					}
				}
				// A negative parsed timestamp leaves the stored value as it is, while the method
				// still returns true.
				if (newTimeStamp >= 0)
					LastUserUpdateTimeStamp = newTimeStamp;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Merges one participant node, then its nested user nodes. A participant that is skipped
		/// or fails to commit skips its users as well.
		/// </summary>
		private void _ProcessParticipantUpdate(XPCollection<Participant> participants, XPCollection<User> users, SafeXmlNode node)
		{
			var id = node.ToString("./@id");
			// A node with an id that is not a valid GUID is ignored with a warning, together with
			// all of its users.
			if (!_CheckGuid(id))
			{
				Logger.Users.Warn(string.Format("Обнаружен участник с некорректным GUID, сервер: {0}", ServerName));
				return;
			}
			var status = node.ToString("./@status");
			// The lookup key combines this server's ID with the node id, so the same id coming
			// from different servers maps to different records.
			var participant = participants.Lookup(Participant.GetGuid(ServerID, id));
			if (participant == null)
			{
				// A "DELD" status on an unknown participant creates nothing. For a known
				// participant, the status is stored like any other.
				if (status == "DELD") 
					return; 
				participant = new Participant(participants.Session);
				participant.SetGuid(ServerID, id);
				participants.Add(participant);
			}
			var timeStamp = node.ToInt64("./@timestamp");
			// Only a strictly newer timestamp overwrites the record. For example, stored 10 and
			// incoming 10 leave it unchanged, while incoming 12 overwrites it and stores 12.
			if (participant.ServerTimeStamp < timeStamp)
			{
				participant.ServerGuid = ServerID;
				participant.ServerName = ServerName;
				participant.Name = node.ToString("./@name");
				// The arguments are swapped in the format string: parentGuid "abc" with ServerID
				// "S1" gives "abc_S1".
				participant.ParentGuid = string.Format("{1}_{0}", ServerID, node.ToString("./@parentGuid"));
				participant.TaxCode = node.ToString("./@taxCode");
				participant.KppCode = node.ToString("./@kppCode");
				// A status outside the known participant statuses is stored as an empty string.
				if (ParticipantStatuses.All.Contains(status))
					participant.Status = status;
				else
					participant.Status = "";
				participant.ServerTimeStamp = timeStamp;
			}
			try
			{
				// Commits each participant separately. A duplicate-key clash rolls it back and
				// returns before its users are touched.
				if(participant.Session.InTransaction)
					participant.Session.CommitTransaction();
			}
			catch (DevExpress.Xpo.Exceptions.DifferentObjectsWithSameKeyException)
			{
				participant.Session.RollbackTransaction();
				return;
			}

			// Users are processed only after their participant has committed successfully.
			var childrenNodes = node.SelectNodes("./user");
			for (int i = 0; i < childrenNodes.Count; i++)
			{
				var childNode = new SafeXmlNode(childrenNodes[i]);
				_ProcessUserUpdate(participant, users, childNode);
			}
		}

		/// <summary>
		/// Applies the same GUID check, "DELD" rule and newer-timestamp rule as participants. A new
		/// user is attached through participant.Users.
		/// </summary>
		private void _ProcessUserUpdate(Participant participant, XPCollection<User> users, SafeXmlNode node)
		{
			var id = node.ToString("./@id");
			if (!_CheckGuid(id))
			{
				Logger.Users.Warn(string.Format("Обнаружен пользователь с некорректным GUID, сервер: {0}", ServerName));
				return;
			}
			var status = node.ToString("./@userStatus");
			var code = node.ToString("./@userCode");
			var user = users.Lookup(User.GetGuid(ServerID, id));
			if (user == null)
			{
				if (status == "DELD") 
					return;

				user = new User(participant.Session);
				user.SetGuid(ServerID, id);
				participant.Users.Add(user);
			}
			var timeStamp = node.ToInt64("./@timestamp");
			if (user.ServerTimeStamp < timeStamp)
			{
				user.Code = node.ToString("./@userCode");
				user.Name = node.ToString("./@name");
				user.Title = node.ToString("./@userTitle");
				user.Phone = node.ToString("./@userPhone");
				user.Email = node.ToString("./@userEmail");
				// On a newer timestamp, the user is moved under the participant whose node
				// contains it.
				user.Participant = participant;
				if (UserStatuses.All.Contains(status))
					user.Status = status;
				else
					user.Status = "";
				user.ServerTimeStamp = timeStamp;
			}

			// Each user commits on its own. A duplicate-key clash is logged and rolled back
			// without rethrowing, so the remaining users of the participant are still processed.
			try
			{
				if (user.Session.InTransaction)
					user.Session.CommitTransaction();
			}
			catch (DevExpress.Xpo.Exceptions.DifferentObjectsWithSameKeyException ex)
			{
				Logger.Application.Error(Errors.FormatError(ex, UserLogin));
				user.Session.RollbackTransaction();
			}
		}

		#endregion Private
		#endregion Methods
	}
}
