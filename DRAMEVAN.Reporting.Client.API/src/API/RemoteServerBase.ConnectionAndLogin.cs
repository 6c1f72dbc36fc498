/*
 * Builds and caches the WCF client proxies for a remote reporting server and runs login, relogin
 * and password change against it. The two file-manager clients are created on demand under _lock,
 * using net.tcp, plain WSHttp or a secured WSHttp endpoint, and are rebuilt once faulted or
 * closed. Login runs either synchronously under _syncOperationLock or as a task started by
 * _BeginTask, whose work method and completion callback pass parameters, result and exception
 * through a TaskData. Parsed session data sets _sessionKey, _isConnected and the user fields, and
 * the outcome is raised as a main-server or per-server event depending on IsMainServer. Status
 * changes go through _UpdateStatus, and a SecurityFault passed to UpdateConnectionState starts a
 * relogin with the stored credentials.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Collections.Generic;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using System.Reflection;
using System.Threading;
using DRAMEVAN.Tools.Common.Helpers;
using System.Xml;
using DRAMEVAN.Tools.Client;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using System.Net;

namespace DRAMEVAN.Reporting.Client.API
{
	/// <summary>
	/// Базовый класс для работы с удалёнными провайдерами данных.
	/// </summary>
	public abstract partial class RemoteServerBase
	{
		//------------------------------------------------------------------------
		protected LocalFileManagerClient LocalFileManagerService
		{
			get
			{
				// Taking the lock keeps two callers from both seeing a dead client and each
				// building a new one, where one would silently overwrite the other.
				lock ( _lock )
				{
					try
					{
						// A client is rebuilt only when missing, Faulted or Closed, because a WCF
						// client in either of those states cannot be reused; otherwise the cached
						// instance is returned unchanged.
						if ( _localFileManagerService == null || _localFileManagerService.State == CommunicationState.Faulted || _localFileManagerService.State == CommunicationState.Closed )
						{
							// Either branch builds the address from scheme, ServerAddress,
							// ServerPort and a fixed service path, so both transports reach the
							// same service path.
							if ( UseTcpTransport )
							{
								// using NetTcpBinding - Нет поддержки SSL
								string remoteAddress = string.Format( "net.tcp://{0}:{1}/smaservices/reporting",  ServerAddress, ServerPort );
								// The binding and behaviours come from the endpoint of this name
								// in the application config; only the address is set here.
								_localFileManagerService = new LocalFileManagerClient( "NetTcpBinding_IMessageManager", new EndpointAddress( remoteAddress ) );
								// Only TCP clients hook these events, so a TCP channel factory
								// faulting or closing marks the connection lost through
								// OnChannelClosed, while HTTP clients do not touch _isConnected
								// this way.
								_localFileManagerService.ChannelFactory.Faulted += OnChannelClosed;
								_localFileManagerService.ChannelFactory.Closed += OnChannelClosed;
							}
							else
							{
								// using WSHttpBinding
								string remoteAddress = string.Format( "http://{0}:{1}/smaservices/reporting",  ServerAddress, ServerPort );
								if ( !UseSecuredChannel )
								{
									// The binding is read from named config and gets the proxy
									// settings applied before the client is built.
									WSHttpBinding httpbinding = _GetHttpBinding( "HttpBindingDramevan" );
									_localFileManagerService = new LocalFileManagerClient( httpbinding, new EndpointAddress( remoteAddress ) );
								}
								else
								{
									// The secured endpoint comes from config, and the DNS identity
									// sets the name the server's certificate must carry; proxy
									// settings are applied afterwards because this binding is not
									// built by _GetHttpBinding.
									_localFileManagerService = new LocalFileManagerClient( "WSHttpBinding_IMessageManager1",
										new EndpointAddress( new Uri( remoteAddress ), new DnsEndpointIdentity( "DramevanReportingServerSecuredChannelTest" ), new AddressHeaderCollection() ) );
									_SetUsingOfDefaultProxy( _localFileManagerService.Endpoint.Binding );
								}
							}
						}
					}
					catch ( Exception ex )
					{
						// Any construction failure, such as a missing config entry or a malformed
						// URI, is rethrown with one fixed message and the cause kept as the inner
						// exception.
						throw new Exception( "Не удалось инициализировать удалённый сервис получения данных.", ex );
					}

					// The instance is handed out inside the lock, but callers use it afterwards,
					// so a later call may replace it once it faults.
					return _localFileManagerService;
				}
			}
		}

		/// <summary>
		/// Follows the same build-or-reuse rules as LocalFileManagerService but keeps its own
		/// field, so each client faults and rebuilds on its own.
		/// </summary>
		protected StoreFileManagerClient StoreFileManagerService
		{
			get
			{
				lock ( _lock )
				{
					try
					{
						if ( _storeFileManagerService == null || _storeFileManagerService.State == CommunicationState.Faulted || _storeFileManagerService.State == CommunicationState.Closed )
						{
							if ( UseTcpTransport )
							{
								// using NetTcpBinding - Нет поддержки SSL
								string remoteAddress = string.Format( "net.tcp://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort );
								// Like the other TCP client, it reports fault or close of its
								// channel factory through OnChannelClosed.
								_storeFileManagerService = new StoreFileManagerClient( "NetTcpBinding_IMessageManager", new EndpointAddress( remoteAddress ) );
								_storeFileManagerService.ChannelFactory.Faulted += OnChannelClosed;
								_storeFileManagerService.ChannelFactory.Closed += OnChannelClosed;
							}
							else
							{
								// using WSHttpBinding
								string remoteAddress = string.Format( "http://{0}:{1}/smaservices/reporting", ServerAddress, ServerPort );
								if ( !UseSecuredChannel )
								{
									WSHttpBinding httpbinding = _GetHttpBinding( "HttpBindingDramevan" );
									_storeFileManagerService = new StoreFileManagerClient( httpbinding, new EndpointAddress( remoteAddress ) );
								}
								else
								{
									_storeFileManagerService = new StoreFileManagerClient( "WSHttpBinding_IMessageManager1",
										new EndpointAddress( new Uri( remoteAddress ), new DnsEndpointIdentity( "DramevanReportingServerSecuredChannelTest" ), new AddressHeaderCollection() ) );
									_SetUsingOfDefaultProxy( _storeFileManagerService.Endpoint.Binding );
								}
							}
						}
					}
					catch ( Exception ex )
					{
						throw new Exception( "Не удалось инициализировать удалённый сервис получения данных.", ex );
					}

					return _storeFileManagerService;
				}
			}
		}

		//------------------------------------------------------------------------

		private void OnChannelClosed( object sender, EventArgs e )
		{
			// Only the flag is cleared; no status text is set and OnAfterConnectionUpdate is not
			// raised.
			_isConnected = false;
		}

		//------------------------------------------------------------------------

		#region Управление соединением

		/// <summary>
		/// Закрытие сервиса менеджерера сервисов.
		/// </summary>
		private void _CloseServiceManagerService()
		{
			// A null field means the client was never created, so there is nothing to tear down.
			if ( _serviceManagerService == null ) return;
			try
			{
				// Close is skipped for an already closed client; any error from Close is swallowed
				// so teardown still goes on to Dispose.
				if ( _serviceManagerService.State != CommunicationState.Closed )
					_serviceManagerService.Close();
			}
			catch { }
			( (IDisposable)_serviceManagerService ).Dispose();
		}

		/// <summary>
		/// Закрытие сервиса менеджерера шаблонов.
		/// </summary>
		private void _CloseTemplateManagerService()
		{
			if ( _templateManagerService == null ) return;
			try
			{
				if ( _templateManagerService.State != CommunicationState.Closed )
					_templateManagerService.Close();
			}
			catch { }
			( (IDisposable)_templateManagerService ).Dispose();
		}

		//------------------------------------------------------------------------

		internal void CloseConnection()
		{
			lock ( _lock )
			{
				// These run under the same lock as the client getters, so no getter can rebuild a
				// client while teardown is in progress; this closes the service, template and
				// general manager clients.
				_CloseServiceManagerService();
				_CloseTemplateManagerService();
				_CloseGenaralManagerService();
			}
		}

		public void UpdateConnectionState( Exception ex )
		{
			// Null means the last call succeeded; a SecurityFault starts a relogin; communication
			// or timeout errors mark the link as down; any other exception leaves the state as it
			// is.
			if ( ex == null )
			{
				_UpdateStatus( true, string.Empty );
			}
			else
			{
				FaultException<SecurityFault> sex = ex as FaultException<SecurityFault>;
				if ( sex != null )
				{
					// The handler is attached before the login starts so its completion cannot be
					// missed, and _OnRelogin detaches itself on the first call.
					LoggedInMainServer += this._OnRelogin;
					// The relogin reuses the credentials that _LoginDone stored after the last
					// successful login call.
					LoginAsync( _login, _passwordHash );
				}
				else
				{
					CommunicationException cex = ex as CommunicationException;
					TimeoutException tex = ex as TimeoutException;
					if ( cex != null || tex != null )
					{
						_UpdateStatus( false, "Связь с сервером отсутствует" );
					}
				}
			}
		}

		private void _OnRelogin( object sender, LoggedInEventArgs e )
		{
			LoggedInMainServer -= this._OnRelogin;
			// Success alone is not enough: the login call can report success while ERRR messages
			// from the server have cleared _isConnected, and that case is treated as an
			// authorization failure.
			if ( e.Succeeded && _isConnected )
			{
				_UpdateStatus( true, string.Empty );
			}
			else
			{
				_UpdateStatus( false, "Ошибка авторизации, необходимо заново войти в систему" );
			}
		}

		//----------------------------------------------------------------------

		public event EventHandler OnAfterConnectionUpdate;

		/// <summary>
		/// Обновление состояния связи и отправки события.
		/// </summary>
		/// <param name="isConnected">Состояние связи.</param>
		/// <param name="status">Описание состояния связи.</param>
		private void _UpdateStatus( bool isConnected, string status )
		{
			// The flag and status text are set before the event is raised, so handlers read the
			// updated state.
			_isConnected = isConnected;
			_SetStatus( status );
			if ( OnAfterConnectionUpdate != null ) OnAfterConnectionUpdate( this, EventArgs.Empty );
		}

		/// <summary>
		/// Закрытие сервиса общих сервисов.
		/// </summary>
		private void _CloseGenaralManagerService()
		{
			if ( _generalManagerService == null ) return;
			try
			{
				if ( _generalManagerService.State != CommunicationState.Closed )
					_generalManagerService.Close();
			}
			catch { }
			( (IDisposable)_generalManagerService ).Dispose();
		}

		/// <summary>
		/// Закрытие сервиса сервиса сообщений.
		/// </summary>
		private void _CloseMessageManagerService()
		{
			if ( _messageManagerService == null ) return;
			try
			{
				if ( _messageManagerService.State != CommunicationState.Closed )
					_messageManagerService.Close();
			}
			catch { }
			( (IDisposable)_messageManagerService ).Dispose();
		}

		//------------------------------------------------------------------------

		private WSHttpBinding _GetHttpBinding( string configName )
		{
			// The binding settings are read from the named section of the application config;
			// failure there surfaces through the getter's wrapping exception.
			WSHttpBinding httpbinding = new WSHttpBinding( configName );
			_SetUsingOfDefaultProxy( httpbinding );
			return httpbinding;
		}

		private WSHttpBindingBase _GetHttpBindingBase( string configName )
		{
			WSHttpBindingBase httpbinding = new WSHttpBinding( configName );
			_SetUsingOfDefaultProxy( httpbinding );
			return httpbinding;
		}

		private void _SetUsingOfDefaultProxy( Binding binding )
		{
			// Bindings that are not WSHttpBinding, such as a TCP binding, are left untouched,
			// since the proxy settings only apply to HTTP.
			WSHttpBinding httpbinding = binding as WSHttpBinding;
			if ( httpbinding == null ) return;
			_SetUsingOfDefaultProxy( httpbinding );
		}

		private void _SetUsingOfDefaultProxy( WSHttpBinding httpBinding )
		{
			if(UseProxy)
			{
				// если используется прокси, то устанавливаем его как прокси по умолчанию с логином и паролем из настроек
				Proxy newproxy = new Proxy(true, _serverManager.Settings.Connection.ProxyLogin, _serverManager.Settings.Connection.ProxyPassword,
					_serverManager.Settings.Connection.ProxyAddress, _serverManager.Settings.Connection.ProxyPort);

				// WebRequest.DefaultWebProxy is process-wide, so this also changes the proxy for
				// every other request in the process that uses the default, and the most recently
				// built binding's settings win.
				WebRequest.DefaultWebProxy = newproxy;
				httpBinding.UseDefaultWebProxy = true;
			}
			else
			{
				// This binding then bypasses the default proxy, but the process-wide default set
				// by an earlier call is left in place.
				httpBinding.UseDefaultWebProxy = false;
			}
		}

		//------------------------------------------------------------------------

		/// <summary>
		/// Запуск асинхронной задачи входа.
		/// </summary>
		/// <param name="login">Логин.</param>
		/// <param name="passwordHash">Контрольная сумма пароля.</param>
		public void LoginAsync( string login, byte[] passwordHash )
		{
			// An empty list means only the standard options built in _LoginAsync are sent.
			LoginAsync( login, passwordHash, new List<KeyValuePair<string, string>>() );
		}

		/// <summary>
		/// Запуск асинхронной задачи входа.
		/// </summary>
		/// <param name="login">Логин.</param>
		/// <param name="passwordHash">Контрольная сумма пароля.</param>
		/// <param name="auxParams">Дополнительные параметры входа.</param>
		public void LoginAsync( string login, byte[] passwordHash, List<KeyValuePair<string, string>> auxParams )
		{
			// Both are cleared before the task starts, so SessionKey and IsConnected do not report
			// the previous session while a new login is in flight.
			_sessionKey = Guid.Empty;
			_isConnected = false;

			lock ( _syncOperationLock )
			{
				// The parameter order is a contract: _LoginAsync and _LoginDone read login at
				// index 0, the hash at 1, the client and server certificate names at 2 and 3, and
				// the extra options at 4.
				_curAsyncTask = _BeginTask(
					new AsyncTaskHandler( _LoginAsync ),
					new SendOrPostCallback( _LoginDone ),
					new object[] { login, passwordHash, ClientCertificateDN, ServerCertificateDN, auxParams }
				);
			}
		}
		/// <summary>
		/// Выполнение входа в систему. Синхронная операция.
		/// </summary>
		/// <param name="login">Логин.</param>
		/// <param name="passwordHash">Контрольная сумма пароля.</param>
		/// <returns>Данные сессии.</returns>
		public UserSessionInfo LoginSynchronously( string login, byte[] passwordHash )
		{
			// The result is processed by default, which updates the session key, connection flag
			// and user fields.
			return LoginSynchronously( login, passwordHash, true );
		}

		/// <summary>
		/// Выполнение входа в систему. Синхронная операция.
		/// </summary>
		/// <param name="login">Логин.</param>
		/// <param name="passwordHash">Контрольная сумма пароля.</param>
		/// <param name="processLoginResults">Обрабатывать ли результат входа.</param>
		/// <returns>Данные сессии.</returns>
		public UserSessionInfo LoginSynchronously( string login, byte[] passwordHash, bool processLoginResults )
		{
			// A synchronous login is refused while an async task is pending; the check runs before
			// the lock is taken.
			if ( _curAsyncTask != null ) throw new Exception( "Параллельное выполнение асинхронной операции" );
			UserSessionInfo result = null;

			lock ( _syncOperationLock )
			{
				try
				{
					IsConnecting = true;
					// These option keys match the ones the async login sends, so the server sees
					// the same fields from both paths.
					Dictionary<string, string> options = new Dictionary<string, string>();
					options["UserCert"] = ClientCertificateDN;
					options["ServerCert"] = ServerCertificateDN;
					AssemblyName anm = Assembly.GetEntryAssembly().GetName();
					options["ModuleName"] = anm.Name;
					options["ModuleVersion"] = anm.Version.ToString();
					// Exceptions from Login propagate to the caller unchanged; the finally still
					// resets IsConnecting.
					result = ServiceManagerService.Login( login, passwordHash, options );
					
					// The inner channel is closed right after the call, as on the async path.
					_CloseChannel( ServiceManagerService.InnerChannel );
					// With false the caller gets the session data while _sessionKey, _isConnected
					// and the user fields stay as they were.
					if ( processLoginResults )
						_ProcessLoginResults( result );
				}
				finally { IsConnecting = false; }
			}
			return result;
		}

		protected void _LoginAsync( TaskData taskData )
		{
			try
			{
				IsConnecting = true;

				taskData.SetStatus( "Вход в систему..." );

				// The array is the one built in LoginAsync, so the indices follow its order.
				object[] args = (object[])taskData.Parameters;
				Dictionary<string, string> options = new Dictionary<string, string>();
				options["UserCert"] = SafeConvert.ToString( args[2] );
				options["ServerCert"] = SafeConvert.ToString( args[3] );
				AssemblyName anm = Assembly.GetEntryAssembly().GetName();
				options["ModuleName"] = anm.Name;
				options["ModuleVersion"] = anm.Version.ToString();
				// Extra parameters are applied last and overwrite any standard key with the same
				// name, so an entry named ModuleName replaces the assembly name; a bad cast is
				// logged and the login goes on with the standard options.
				if ( args.Length > 4 )
				{
					try
					{
						List<KeyValuePair<string, string>> moreAuxParams = (List<KeyValuePair<string, string>>)args[4];
						foreach ( KeyValuePair<string, string> param in moreAuxParams )
							options[param.Key] = param.Value;
					}
					catch ( Exception ex )
					{
						ApplicationLogger.Error( Errors.FormatError( ex ) );
					}
				}
				
				// The session data is left on TaskData for _LoginDone, which does the result
				// processing.
				taskData.Result = ServiceManagerService.Login( SafeConvert.ToString( args[0] ), SafeConvert.ToByteArray( args[1] ), options );
				_CloseChannel( ServiceManagerService.InnerChannel );
			}
			catch ( FaultException<SecurityFault> fex )
			{
				// FaultException<T> derives from CommunicationException, so these catches must
				// come before the CommunicationException one; the fault is turned into a plain
				// exception carrying the server's detail message.
				taskData.ResultException = new Exception( fex.Detail.Message );
			}
			catch ( FaultException<CertificateInvalidFault> fcif )
			{
				taskData.ResultException = new Exception( fcif.Detail.Message );
			}
			catch ( CommunicationException ce )
			{
				// Communication errors are kept as they are so _LoginDone can read their inner
				// exception.
				taskData.ResultException = ce;
			}
			catch ( Exception ex )
			{
				taskData.ResultException = ex;
			}
			finally
			{
				IsConnecting = false;
			}
			// Every exception is caught above, so Done is reached on all paths and the completion
			// callback always gets a TaskData.
			taskData.Done();
		}

		protected void _LoginDone( object result )
		{
			// The task slot is freed before any event is raised, so handlers may start a new task,
			// and a synchronous login is no longer refused.
			_curAsyncTask = null;
			_SetStatus( string.Empty );
			TaskData td = result as TaskData;
			if ( td.ResultException == null )
			{
				object[] args = (object[])td.Parameters;
				// Credentials are stored only when the call itself succeeded;
				// UpdateConnectionState reuses them for relogin.
				_login = SafeConvert.ToString( args[0] );
				_passwordHash = SafeConvert.ToByteArray( args[1] );
				UserSessionInfo usi = td.Result as UserSessionInfo;
				// A call can succeed and still fail the login: ERRR messages from the server leave
				// _isConnected false, yet the event reports success; handlers read the ERRR messages.
				if ( usi != null )
				{
					List<AuthMessage> messages = _ProcessLoginResults( usi );
					if ( IsMainServer )
						_OnLoggedInMainServer( true, messages );
					else
						_OnLoggedInServer( true, messages );
				}
				else
				{
					// A reply that is not UserSessionInfo is reported as a failed login with a
					// fixed message asking the user to contact support.
					if ( IsMainServer )
						_OnLoggedInMainServer( false, new AuthMessage( "ERRR", "FAIL", "Неподдерживаемый формат ответа сервера. Обратитесь, пожалуйста, в службу поддержки." ) );
					else
						_OnLoggedInServer( false, new AuthMessage( "ERRR", "FAIL", "Неподдерживаемый формат ответа сервера. Обратитесь, пожалуйста, в службу поддержки." ) );
				}
			}
			else
			{
				// For communication errors the inner exception's message is preferred when
				// present, as it usually names the underlying cause.
				if ( td.ResultException is CommunicationException )
				{
					if ( IsMainServer )
						_OnLoggedInMainServer( false, new AuthMessage( "ERRR", "FAIL", td.ResultException.InnerException != null ? td.ResultException.InnerException.Message : td.ResultException.Message ) );
					else
						_OnLoggedInServer( false, new AuthMessage( "ERRR", "FAIL", td.ResultException.InnerException != null ? td.ResultException.InnerException.Message : td.ResultException.Message ) );
				}
				else
				{
					// Other errors, including faults converted in _LoginAsync: the main-server
					// event gets the exception's own message, while the per-server event prefers
					// the inner message when there is one.
					if ( IsMainServer )
						_OnLoggedInMainServer( false, new AuthMessage( "ERRR", "FAIL", td.ResultException.Message ) );
					else
						_OnLoggedInServer( false, new AuthMessage( "ERRR", "FAIL", td.ResultException.InnerException != null ? td.ResultException.InnerException.Message : td.ResultException.Message ) );
				}
			}
		}

		#region Обработка результата входа в систему

		private List<AuthMessage> _ProcessLoginResults( UserSessionInfo usi )
		{
			if ( usi == null ) throw new NullReferenceException( "usi" );
			// The session key is stored and the connection marked up before parsing, so an empty
			// ServiceInfo gives an empty message list with _isConnected true, and only ERRR
			// messages below can clear it.
			_sessionKey = usi.SessionKey;
			List<AuthMessage> result = new List<AuthMessage>();
			_isConnected = true;
			if ( !Utils.IsEmpty( usi.ServiceInfo ) )
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver, external entities and DTDs in the server XML are not fetched.
				doc.XmlResolver = null;
				doc.InnerXml = usi.ServiceInfo;
				SafeXmlNode siNode = new SafeXmlNode( doc.DocumentElement );

				SafeXmlNode userInfoNode = siNode.SelectSingleNode( "./userInfo" );
				if ( userInfoNode != null )
				{
					_userDescription = userInfoNode.ToString( "./@userDescription" );
					_participantDescription = userInfoNode.ToString( "./@participantDescription" );
					_participantGUID = userInfoNode.ToString( "./@participantGUID" );
					_childCount = userInfoNode.ToInt32( "./@childCount" );
					// When the attribute is missing, a fixed template containing a {GUID}
					// placeholder is used.
					_docStoreURI = userInfoNode.ToString( "./@suriValue", "https2://docstore.example/disclo/get_file?p_guid={GUID}" );
					// A missing group type reads as empty, so the user counts as principal only
					// when the value is exactly PRNC.
					_userIsPrincipal = userInfoNode.ToString( "./@userGroupType", string.Empty ) == "PRNC";
				}

				XmlNodeList messageNodes = siNode.SelectNodes( "./authMessage" );
				for ( int i = 0; i < messageNodes.Count; i++ )
				{
					SafeXmlNode messageNode = new SafeXmlNode( messageNodes[i] );
					string severity = messageNode.ToString( "./@severity" );
					string code = messageNode.ToString( "./@code" );
					string message = messageNode.ToString( "./@message" );

					// Known severities become messages for the caller, with ERRR also clearing the
					// connection flag; unknown severities are not returned and are only logged
					// when they carry text.
					if ( RemoteSeverity.All.Contains( severity ) )
					{
						result.Add( new AuthMessage( severity, code, message ) );
						if ( severity == "ERRR" )
						{
							_isConnected = false; // сбрасываем признак IsConnected, если была ошибка аутентификации
							Logger.Services.ErrorFormat( "{0}: {1}", code, message );
						}
						else if ( severity == "WARN" )
							Logger.Services.WarnFormat( "{0}: {1}", code, message );
						else
							Logger.Services.InfoFormat( "{0}: {1}", code, message );
					}
					else
					{
						if ( !Utils.IsEmpty( message ) )
							Logger.Services.InfoFormat( "{0}: {1}", code, message );
					}
				}
				{
					// Checking server cert
					SafeXmlNode invalidServerCertNode = siNode.SelectSingleNode( "./serverCertInvalid" );
					// The certificate marker goes after the server messages; for example, one WARN
					// message plus a serverCertInvalid element gives a list of two entries, the
					// WARN and then INTL/CERT, with _isConnected still true.
					if ( invalidServerCertNode != null )
						result.Add( new AuthMessage( "INTL", "CERT", string.Empty ) );
				}
			}
			return result;
		}
		#endregion //Обработка результата входа в систему

		public event LoggedInEventHandler LoggedInMainServer;
		public event LoggedInServerEventHandler LoggedInServer;

		/// <summary>
		/// The event args are built only when a handler is attached; the single-message overloads
		/// below wrap their message in a one-item list.
		/// </summary>
		protected virtual void _OnLoggedInMainServer( bool succeeded, List<AuthMessage> messages )
		{
			if ( LoggedInMainServer != null )
				LoggedInMainServer( this, new LoggedInEventArgs( succeeded, messages ) );
		}

		protected virtual void _OnLoggedInMainServer( bool succeeded, AuthMessage message )
		{
			if ( LoggedInMainServer != null )
			{
				List<AuthMessage> authMessages = new List<AuthMessage>();
				authMessages.Add( message );
				LoggedInMainServer( this, new LoggedInEventArgs( succeeded, authMessages ) );
			}
		}

		/// <summary>
		/// The per-server events also carry ServerID, so handlers shared by several servers can
		/// tell which one logged in.
		/// </summary>
		protected virtual void _OnLoggedInServer( bool succeeded, List<AuthMessage> messages )
		{
			if ( LoggedInServer != null )
				LoggedInServer( this, new LoggedInServerEventArgs( succeeded, messages, ServerID ) );
		}

		protected virtual void _OnLoggedInServer( bool succeeded, AuthMessage message )
		{
			if ( LoggedInServer != null )
			{
				List<AuthMessage> authMessages = new List<AuthMessage>();
				authMessages.Add( message );
				LoggedInServer( this, new LoggedInServerEventArgs( succeeded, authMessages, ServerID ) );
			}
		}

		/// <summary>
		/// Выход из системы и закрытие соединения.
		/// </summary>
		public void Logoff()
		{
			// Login name, description and status are reset and the update event raised only while
			// connected; the clients are closed either way.
			if ( IsConnected )
			{
				_login = string.Empty;
				_userDescription = string.Empty;
				_UpdateStatus( false, string.Empty );
			}
			CloseConnection();
		}

		/// <summary>
		/// Запуск асинхронной задачи смены пароля.
		/// </summary>
		/// <param name="oldPasswordHash">Контрольная сумма старого пароля.</param>
		/// <param name="newPasswordHash">Контрольная сумма нового пароля.</param>
		public void ChangePasswordAcync( byte[] oldPasswordHash, byte[] newPasswordHash )
		{
			// The flag is cleared even when another task is running; in that case the request is
			// dropped without any event.
			_isPasswordChanged = false;
			if ( _curAsyncTask == null )
			{
				// _ChangePasswordDone reads the new hash from index 1 of this array.
				_curAsyncTask = _BeginTask(
					new AsyncTaskHandler( _ChangePasswordAsync ),
					new SendOrPostCallback( _ChangePasswordDone ),
					new object[] { oldPasswordHash, newPasswordHash, ClientCertificateDN, ServerCertificateDN }
				);
			}
		}

		protected void _ChangePasswordAsync( TaskData taskData )
		{
			try
			{
				IsPasswordChanging = true;
				taskData.SetStatus( "Попытка изменения пароля..." );

				object[] args = taskData.Parameters as object[];
				// The current SessionKey identifies the session; the hashes are cast with as, so
				// anything not a byte array is passed as null.
				taskData.Result = ServiceManagerService.ChangeUserPassword( SessionKey, args[0] as byte[], args[1] as byte[] );
				_CloseChannel( ServiceManagerService.InnerChannel );
			}
			catch ( FaultException<PasswordChangeFault> fex )
			{
				// The fault is stored unchanged, keeping its Detail with the error code.
				taskData.ResultException = fex;
			}
			catch ( CommunicationException ce )
			{
				taskData.ResultException = ce;
			}
			catch ( Exception ex )
			{
				taskData.ResultException = ex;
			}
			finally
			{
				IsPasswordChanging = false;
			}
			taskData.Done();
		}

		protected void _ChangePasswordDone( object result )
		{
			_curAsyncTask = null;
			_SetStatus( string.Empty );
			TaskData td = result as TaskData;
			if ( td.ResultException == null )
			{
				// The result is unboxed as bool; on true the new hash replaces the stored one, so
				// a later relogin uses the new password.
				if ( (bool)td.Result )
				{
					object[] args = (object[])td.Parameters;
					_passwordHash = SafeConvert.ToByteArray( args[1] );
					_isPasswordChanged = true;
					if ( IsMainServer )
						_OnPasswordChangedMainServer( true, new PasswordChangedMessage( "INFO", "SCCD", "Смена пароля прошла успешно" ) );
					else
						_OnPasswordChangedServer( true, new PasswordChangedMessage( "INFO", "SCCD", "Смена пароля прошла успешно" ) );
				}
				else
				{
					if ( IsMainServer )
						_OnPasswordChangedMainServer( false, new PasswordChangedMessage( "WARN", "FAIL", "Смена пароля не прошла успешно" ) );
					else
						_OnPasswordChangedServer( false, new PasswordChangedMessage( "WARN", "FAIL", "Смена пароля не прошла успешно" ) );
				}
			}
			else
			{
				// Communication failures report the inner exception's message when there is one.
				if ( td.ResultException is CommunicationException )
				{
					if ( IsMainServer )
						_OnPasswordChangedMainServer( false, new PasswordChangedMessage( "ERRR", "FAIL", td.ResultException.InnerException != null ? td.ResultException.InnerException.Message : td.ResultException.Message ) );
					else
						_OnPasswordChangedServer( false, new PasswordChangedMessage( "ERRR", "FAIL", td.ResultException.InnerException != null ? td.ResultException.InnerException.Message : td.ResultException.Message ) );
				}
				else if ( td.ResultException is FaultException<PasswordChangeFault> )
				{
					string msg = string.Empty;
					FaultException<PasswordChangeFault> reason = td.ResultException as FaultException<PasswordChangeFault>;
					if ( !Utils.IsNull( reason ) )
					{
						// Each listed error code is mapped to its own message; a code not listed
						// here leaves msg empty.
						switch ( reason.Detail.Errcode )
						{
							case PasswordsChangeErrorCode.Bad_old_password:
								msg = "На сервер был передан неверный прежний пароль.";
								break;

							case PasswordsChangeErrorCode.User_not_found:
								msg = "пользователь не зарегистрирован или был удален.";
								break;

							case PasswordsChangeErrorCode.Undefined:
								msg = "Неопределенная ошибка.";
								break;
						}
					}
					else
					{
						// общая ошибка - ничего конкретного больше не известно.
						msg = "Ошибка обработки исключения.";
					}

					if ( IsMainServer )
						_OnPasswordChangedMainServer( false, new PasswordChangedMessage( "ERRR", "FAIL", msg ) );
					else
						_OnPasswordChangedServer( false, new PasswordChangedMessage( "ERRR", "FAIL", msg ) );
				}
				else
				{
					// The main-server event gets the exception's own message, while the per-server
					// event prefers the inner message, as in the login path.
					if ( IsMainServer )
						_OnPasswordChangedMainServer( false, new PasswordChangedMessage( "ERRR", "FAIL", td.ResultException.Message ) );
					else
						_OnPasswordChangedServer( false, new PasswordChangedMessage( "ERRR", "FAIL", td.ResultException.InnerException != null ? td.ResultException.InnerException.Message : td.ResultException.Message ) );
				}
			}
		}

		public event PasswordChangedEventHandler PasswordChangedMainServer;
		public event PasswordChangedServerEventHandler PasswordChangedServer;

		protected virtual void _OnPasswordChangedMainServer( bool succeeded, List<PasswordChangedMessage> messages )
		{
			if ( PasswordChangedMainServer != null )
				PasswordChangedMainServer( this, new PasswordChangedEventArgs( succeeded, messages ) );
		}

		/// <summary>
		/// The single message is wrapped in a one-item list, and the args are built only when a
		/// handler is attached.
		/// </summary>
		protected virtual void _OnPasswordChangedMainServer( bool succeeded, PasswordChangedMessage message )
		{
			if ( PasswordChangedMainServer != null )
			{
				List<PasswordChangedMessage> authMessages = new List<PasswordChangedMessage>();
				authMessages.Add( message );
				PasswordChangedMainServer( this, new PasswordChangedEventArgs( succeeded, authMessages ) );
			}
		}
		#endregion //Управление соединением
	}
}
