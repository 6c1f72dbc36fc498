/*
 * Client side of a WCF service: it builds and caches one channel to a remote server from
 * connection settings, logs a user in to get a session, and then forwards data operations through
 * that session. Init stores the settings, and Login or CertificateLogin creates the session.
 * Commands, transactions and utilities then go through RemoteCall, which checks the session, runs
 * the service call, maps faults to client exceptions, and retries or re-logs in when the
 * connection is lost. ExecuteCommand sends parameter blobs up and pulls result data down in
 * chunks, each direction described by a compressed XML manifest. One lock guards the channel and a
 * second lock guards the session.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using System.Data;
using System.Net;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using RENMENO.Tools4.Common.Core;
using RENMENO.Tools4.Common.Core.Helpers;
using RENMENO.Tools4.Common.DataSource.Configuration;
using RENMENO.Tools4.Common.DataSource.Oracle;
using RENMENO.Tools4.Common.DataSource.Providers;
using RENMENO.Tools4.Server.Core.Service;
using RENMENO.Tools4.Server.Core.Service.Misc;

namespace RENMENO.Tools4.Client.DataSource.Providers
{
    /// <summary>
    /// Abstract base that owns one channel and one user session. Derived classes supply the
    /// concrete contract by implementing EnsureServiceInstance and decide how to log in again by
    /// implementing TryToRelogin.
    /// </summary>
    public abstract class RemGeneralService : IDisposable
    {
		#region Конструкторы, Destructor

		protected RemGeneralService()
		{
		}

		#endregion Конструкторы, Destructor

		#region Константы

		/// <summary>
		/// Default value of HttpSecuredEndpointIdentityDnsName, used when the caller never sets it.
		/// </summary>
		private const string _defaultHttpSecuredEndpointIdentityDnsName = "DramevanServicesServerSecuredChannel";

		#endregion Константы

		#region Переменные

		/// <summary>
		/// Passed as a DnsEndpointIdentity when the secured HTTP endpoint is built, so the server
		/// must present that DNS identity.
		/// </summary>
		private string _httpSecuredEndpointIdentityDnsName = _defaultHttpSecuredEndpointIdentityDnsName;
        /// <summary>
        /// Guards _communicationObject and _channel. When both locks are needed, Login and Logout
        /// take _sessionLock first and then reach this one through Channel.
        /// </summary>
        private readonly ReaderWriterLockSlim _communicationObjectLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Guards _session. When it is null the user counts as logged out, and RemoteCall refuses
        /// to run.
        /// </summary>
        private readonly ReaderWriterLockSlim _sessionLock = new ReaderWriterLockSlim();

		/// <summary>
		/// Set only by Init. EnsureServiceInstance throws while it is still null.
		/// </summary>
		private RemoteConnectionSettingsSection _connection;
		/// <summary>
		/// The same object as _channel, seen through its lifetime interface so that its State can
		/// be checked and it can be closed or aborted.
		/// </summary>
		private ICommunicationObject _communicationObject;
		private IGeneralService _channel;
        private UserSessionInfo _session;

		#endregion Переменные

		#region Свойства, события

		/// <summary>
		/// Filled from the server's userInfo attribute at login, defaulting to false. It is then
		/// passed to every CompressXml call.
		/// </summary>
		public bool SupportSmartDataCompression { get; private set; }

		/// <summary>
		/// Endpoint configuration names handed to ServiceClient for the TCP, plain HTTP and secured
		/// HTTP transports. Derived classes may override them to pick other entries.
		/// </summary>
		protected virtual string NetTcpEndpointConfigurationName
		{
			get { return "NetTcpDefaultEndpoint"; }
		}

		protected virtual string HttpEndpointConfigurationName
		{
			get { return "HttpDefaultEndpoint"; }
		}

		protected virtual string HttpSecuredEndpointConfigurationName
		{
			get	{ return "HttpSecuredDefaultEndpoint"; }
		}

        /// <summary>
        /// Virtual so that a derived class can supply a fixed identity instead of the stored field.
        /// </summary>
        public virtual string HttpSecuredEndpointIdentityDnsName
        {
            get { return _httpSecuredEndpointIdentityDnsName; }
            set { _httpSecuredEndpointIdentityDnsName = value; }
        }

        /// <summary>
        /// Read under the session lock. Each RemoteCall lambda reads it again at call time, so a
        /// retry after re-login sends the new key.
        /// </summary>
        public Guid SessionKey
        {
            get
            {
                using (new ReadLock(_sessionLock))
                    return _session.SessionKey;
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                using (new ReadLock(_sessionLock))
                    return _session != null;
            }
        }

        /// <summary>
        /// Every access runs the derived EnsureServiceInstance first. A faulted or closed channel
        /// is therefore rebuilt before it is returned. The upgradeable scope allows the write lock
        /// inside EnsureServiceInstance&lt;T&gt;.
        /// </summary>
        protected IGeneralService Channel
        {
            get
            {
                using (new UpgradeableReadLock(_communicationObjectLock))
                {
                    EnsureServiceInstance();
                    return _channel;
                }
            }
        }

		#endregion Свойства, события

		#region Доступ к экземплярам служб

		/// <summary>
		/// Builds a new ServiceClient only when none exists or the current one is Faulted or
		/// Closed. Otherwise the early return reuses the cached channel without taking the write
		/// lock.
		/// </summary>
		protected void EnsureServiceInstance<TIGeneralService>() where TIGeneralService : class, IGeneralService
		{
		    if (_channel != null && _communicationObject != null &&
		        _communicationObject.State != CommunicationState.Faulted &&
		        _communicationObject.State != CommunicationState.Closed)
		        return;

		    // Init must come before the first channel access.
		    if (_connection == null)
		        throw new Exception("Не инициализированы параметры соединения.");

		    using (new WriteLock(_communicationObjectLock))
                try
                {
                    // Releases any stale faulted or closed instance before the replacement is
                    // created.
                    _CloseServiceInstance();

                    ServiceClient<TIGeneralService> newChannel = null;
                    try
                    {
                        if (_connection.UseTcpTransport)
                        {
                            newChannel = new ServiceClient<TIGeneralService>(
                            NetTcpEndpointConfigurationName, 
                                new EndpointAddress(_connection.ActivationUrl));
                            // Only the TCP branch subscribes. When the factory faults or closes,
                            // the session is dropped, so IsLoggedIn turns false.
                            newChannel.ChannelFactory.Faulted += _OnChannelClosed;
                            newChannel.ChannelFactory.Closed += _OnChannelClosed;
                        }
                        else
                        {
                            if (!_connection.UseSecuredChannel)
                                newChannel = new ServiceClient<TIGeneralService>(
                                    HttpEndpointConfigurationName,
                                    new EndpointAddress(_connection.ActivationUrl));
                            else
                                newChannel = new ServiceClient<TIGeneralService>(
                                    HttpSecuredEndpointConfigurationName,
                                    new EndpointAddress(
                                        new Uri(_connection.ActivationUrl),
                                        new DnsEndpointIdentity(HttpSecuredEndpointIdentityDnsName),
                                        new AddressHeaderCollection()));
                            // SetCertificate with a subject name looks the certificate up in the
                            // current user's personal store.
                            if (_connection.UserCerificate != string.Empty)
                                newChannel.ClientCredentials.ClientCertificate.SetCertificate(_connection.UserCerificate,
                                                                                              StoreLocation.CurrentUser,
                                                                                              StoreName.My);
                            // The proxy choice applies only when the configured binding is a
                            // WSHttpBinding. Other HTTP bindings keep their configured proxy
                            // settings.
                            if (newChannel.Endpoint.Binding is WSHttpBinding)
                            {
                                if (_connection.UseProxy)
                                {
                                    // Assigning WebRequest.DefaultWebProxy changes the proxy for
                                    // the whole process, not just this channel.
                                    WSHttpBinding binding = (WSHttpBinding)newChannel.Endpoint.Binding;
                                    // Используем настройки прокси, которые указаны в параметрах соединения, а не системные.
                                    // Для этого заменяем провайдер прокси на свой, возвращающий нужный URL прокси
                                    WebRequest.DefaultWebProxy = new WebProxyEx(_connection);
                                    // Makes the binding use the DefaultWebProxy just installed,
                                    // instead of one it was configured with.
                                    binding.UseDefaultWebProxy = true;
                                }
                                else
                                {
                                    ((WSHttpBinding)newChannel.Endpoint.Binding).UseDefaultWebProxy = false;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Disposes the half-configured client so that a failure during setup does
                        // not leave an open channel behind.
                        if (newChannel != null)
                            newChannel.Dispose();

                        throw;
                    }

                    // The fields are assigned only after the client is fully configured, so a
                    // failure leaves both of them null.
                    _communicationObject = newChannel;
                    _channel = newChannel.Channel;
                }
                catch (Exception ex)
                {
                    // Any failure resets the state. The rethrown message joins the outer message
                    // with the inner exception's message, one per line.
                    _CloseServiceInstance();
                    throw new Exception(
                        $"Невозможно установить соединение с удалённым сервером.\r\n{ex.Message}{(ex.InnerException != null ? $"\r\n{ex.InnerException.Message}" : string.Empty)}");
                }
		}

		/// <summary>
		/// Closes any existing channel so that the next Channel access connects with the new
		/// settings. The session is left as it is.
		/// </summary>
		public void Init(RemoteConnectionSettingsSection connection)
		{
            using (new WriteLock(_communicationObjectLock))
            {
                _CloseServiceInstance();
                _connection = connection;
            }
        }

        /// <summary>
        /// Precondition of RemoteCall: a Login or CertificateLogin must have succeeded and the
        /// session must not have been dropped since.
        /// </summary>
        protected void CheckLoggedIn()
        {
            using (new ReadLock(_sessionLock))
            {
                if (_session == null)
                    throw new Exception("Не был произведён вход в систему.");
            }
        }

        /// <summary>
        /// Handler for the factory's Faulted and Closed events. It clears the session so that
        /// RemoteCall fails fast and ProcessRemoteException does not attempt a re-login.
        /// </summary>
        private void _OnChannelClosed(object sender, EventArgs e)
        {
            using (new WriteLock(_sessionLock))
                _session = null;
        }

        /// <summary>
        /// Callers hold the communication write lock, except Dispose. Close is skipped for Faulted
        /// or Closed objects, which are simply released. If Close throws, the object is aborted
        /// instead.
        /// </summary>
        private void _CloseServiceInstance()
		{
		    _channel = null;
		    if (_communicationObject == null)
		        return;
		    try
		    {
		        if (_communicationObject.State != CommunicationState.Faulted &&
		            _communicationObject.State != CommunicationState.Closed)
		            _communicationObject.Close();
		    }
		    catch
		    {
		        _communicationObject.Abort();
		    }
		    _communicationObject = null;
		}

		#endregion Доступ к экземплярам служб

		#region Вход в систему, выход из системы

		protected abstract void EnsureServiceInstance();
		/// <summary>
		/// Returns true when the session has been restored and the failed call should be repeated.
		/// ProcessRemoteException calls it on an expired or missing session and on connection
		/// errors.
		/// </summary>
		protected abstract bool TryToRelogin(string message);

		/// <summary>
		/// Replaces the session under the session write lock. When a previous session exists, its
		/// key is sent along so the server can drop it. The caller's dictionary is modified, and
		/// Add throws if it already holds either key. That surfaces as the generic wrapped error.
		/// </summary>
		public void Login(BaseUserData user, string login, byte[] passwordHash, Dictionary<string, string> auxiliaryParams)
		{
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            using (new WriteLock(_sessionLock))
            {
                try
                {
                    // Если пытаемся войти в систему не впервые, то
                    // указываем идентификатор сессии пользователя.
                    // Если такая сессия существует, то с установленным
                    // идентификатором она удаляется при входе в систему
                    // автоматически, а также все операции пользователя
                    // отменяются
                    if (auxiliaryParams == null)
                        auxiliaryParams = new Dictionary<string, string>();
                    // Sends the previous session's key so the server can replace that session
                    // instead of opening a second one.
                    if (_session != null)
                        auxiliaryParams.Add("sessionKey", _session.SessionKey.ToString());
                    auxiliaryParams.Add("useSmartDataCompression", String.Empty);
                    // Reaching Channel here also takes the communication lock while the session
                    // lock is held, which is the same lock order Logout uses.
                    _session = Channel.Login(_connection.ApplicationCode, login, passwordHash, auxiliaryParams);
                }
                catch (FaultException<SecurityFault>)
                {
                    // The specific fault and endpoint catches must precede CommunicationException,
                    // because FaultException<T> and EndpointNotFoundException derive from it.
                    // Security and version faults reach the caller unchanged.
                    throw;
                }
                catch (FaultException<VersionViolationFault>)
                {
                    throw;
                }
                catch (FaultException<GeneralFault> ex)
                {
                    throw new CommonException(ex.Detail.Message);
                }
                catch (EndpointNotFoundException ex)
                {
                    throw new CommonException(
                        "Сервер с указанными параметрами соединения не существует или недоступен.", ex);
                }
                catch (CommunicationException)
                {
                    throw;
                }
                catch (TimeoutException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new Exception("Непредвиденная ошибка.", ex);
                }

                // A session without ServiceInfo is discarded, so a failed login never leaves a
                // half-set session.
                if (Utils.IsEmpty(_session.ServiceInfo))
                {
                    _session = null;
                    throw new CommonException("Сервер не вернул данные о пользователе.");
                }

                try
                {
                    // XmlResolver is set to null before InnerXml is assigned, because initializer
                    // assignments run in order, so parsing resolves no external entities.
                    XmlDocument xml = new XmlDocument { XmlResolver = null, InnerXml = _session.ServiceInfo };
                    SafeXmlNode doc = new SafeXmlNode(xml.DocumentElement);
                    SafeXmlNode userNode; // <userInfo ... />
                    if ((userNode = doc.SelectSingleNode(ServiceInfoElementsXPath.UserInfoNode)) != null)
                    {
                        SupportSmartDataCompression = userNode.ToBoolean(ServiceInfoElementsXPath.SupportSmartDataCompressionAttr, false);
                        user.Init(userNode.ToInt64(ServiceInfoElementsXPath.UserIdAttr, 0), login,
                            userNode.ToString(ServiceInfoElementsXPath.UserDescriptionAttr, string.Empty), null);
                        user.PasswordHash = passwordHash;
                        // Success path: a non-zero user id returns while the session is kept. A
                        // zero id falls through, and the exception thrown below is then re-wrapped
                        // by the catch as an unknown-format error.
                        if (user.ID != 0)
                            return;
                        _session = null;
                    }
                    throw new Exception("В ответе сервера не указаны данные о пользователе.");
                }
                catch (Exception ex)
                {
                    _session = null;
                    throw new Exception("Данные о пользователе имеют неизвестный формат.", ex);
                }
            }
		}

		/// <summary>
		/// Same flow as Login, but the server identifies the user from the client certificate on
		/// the channel. The login name is read from the server's userInfo, and no password hash is
		/// stored. A missing userInfo node or a zero id is accepted here, and the session is kept.
		/// </summary>
		public void CertificateLogin(BaseUserData user, Dictionary<string, string> auxiliaryParams)
		{
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            using (new WriteLock(_sessionLock))
            {
		        try
		        {
		            // Если пытаемся войти в систему не впервые, то
		            // указываем идентификатор сессии пользователя.
		            // Если такая сессия существует, то с установленным
		            // идентификатором она удаляется при входе в систему
		            // автоматически, а также все операции пользователя
		            // отменяются
		            if (auxiliaryParams == null)
		                auxiliaryParams = new Dictionary<string, string>();
		            if (_session != null)
		                auxiliaryParams.Add("sessionKey", _session.SessionKey.ToString());
                    auxiliaryParams.Add("useSmartDataCompression", String.Empty);
                    _session = Channel.CertificateLogin(_connection.ApplicationCode, auxiliaryParams);
		        }
                catch (FaultException<SecurityFault>)
                {
                    throw;
                }
                catch (FaultException<VersionViolationFault>)
                {
                    throw;
                }
                catch (FaultException<GeneralFault> ex)
                {
                    throw new CommonException(ex.Detail.Message);
                }
                catch (EndpointNotFoundException ex)
                {
                    throw new CommonException(
                        "Сервер с указанными параметрами соединения не существует или недоступен.", ex);
                }
                catch (CommunicationException)
                {
                    throw;
                }
                catch (TimeoutException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new Exception("Непредвиденная ошибка.", ex);
                }

		        if (Utils.IsEmpty(_session.ServiceInfo))
		        {
		            _session = null;
		            throw new CommonException("Сервер не вернул данные о пользователе.");
		        }

                try
                {
                    XmlDocument xml = new XmlDocument { XmlResolver = null, InnerXml = _session.ServiceInfo };
                    SafeXmlNode doc = new SafeXmlNode(xml.DocumentElement);
                    SafeXmlNode userNode; // <userInfo ... />
                    if ((userNode = doc.SelectSingleNode(ServiceInfoElementsXPath.UserInfoNode)) != null)
                    {
                        SupportSmartDataCompression = userNode.ToBoolean(ServiceInfoElementsXPath.SupportSmartDataCompressionAttr, false);
                        user.Init(userNode.ToInt64(ServiceInfoElementsXPath.UserIdAttr, 0),
                            userNode.ToString(ServiceInfoElementsXPath.Login, string.Empty),
                            userNode.ToString(ServiceInfoElementsXPath.UserDescriptionAttr, string.Empty), null);
                    }
                }
                catch (Exception ex)
                {
                    _session = null;
                    throw new Exception("Данные о пользователе имеют неизвестный формат.", ex);
                }
            }
        }

        /// <summary>
        /// Does nothing when no session exists. Otherwise it tells the server to end the session,
        /// ignoring any failure, clears the session locally and then closes the channel.
        /// </summary>
        public void Logout()
        {
            using (new UpgradeableReadLock(_sessionLock))
            {
                if (_session == null)
                    return;
                // Upgrades from the upgradeable read so that the null check and the clearing
                // happen without another thread changing _session in between.
                using (new WriteLock(_sessionLock))
                {
                    try
                    {
                        // Goes through Channel rather than RemoteCall, so there is no retry and no
                        // re-login during logout.
                        Channel.Logout(_session.SessionKey);
                    }
                    catch
                    {
                        // ignoring errors
                    }
                    _session = null;
                }
            }
            // Runs after the session lock is released. Channel.Logout above may have rebuilt a
            // channel, which is closed here.
            using (new WriteLock(_communicationObjectLock))
                _CloseServiceInstance();
        }

		#endregion Вход в систему, выход из системы

		#region Лицензирование и обновление

		/// <summary>
		/// Marked obsolete with error set to true, so any call site fails to compile. The body only
		/// throws.
		/// </summary>
		[Obsolete("Данный метод устарел и исключён. Обновлениями модулей занимается отдельный софт", true)]
		public bool GetActualVersion(out Version actualVersion, Dictionary<string, string> auxiliaryParams)
		{
            throw new InvalidOperationException();
		}

		#endregion Лицензирование и обновление

		#region Создание объектов OraConnection, OraCommand

		/// <summary>
		/// The connection keeps a reference to this service and sends its work through it.
		/// </summary>
		public virtual OraConnection CreateConnection()
		{
            return new Oracle.RemoteOraConnection(this);
		}

		/// <summary>
		/// Both overloads default to a stored procedure with an empty command text.
		/// </summary>
		public virtual OraCommand CreateCommand(OraTransaction tn, string commandText = "",
			CommandType commandType = CommandType.StoredProcedure)
		{
			return new OraCommand(tn, commandText, commandType);
		}

		public virtual OraCommand CreateCommand(OraConnection cn, string commandText = "",
			CommandType commandType = CommandType.StoredProcedure)
		{
			return new OraCommand(cn, commandText, commandType);
		}

		/// <summary>
		/// Example: ("pkg.proc({0})", 5) gives "pkg.proc(5)". With no arguments the name is
		/// returned untouched, so braces in it are never parsed as format placeholders.
		/// </summary>
		public virtual string GetCommandText(string storedProcName, params object[] args)
		{
			return args == null || args.Length == 0
				       ? storedProcName
				       : String.Format(storedProcName, args);
		}

		/// <summary>
		/// Вызывает метод BeginTransaction удалённого объекта
		/// </summary>
		/// <param name="isolationLevel">
		/// Уровень изоляции:
		/// 0 - unspecified
		/// 1 - Chaos
		/// 2 - ReadCommitted
		/// 3 - ReadUncommitted
		/// 4 - RepeatableRead
		/// 5 - Serializable
		/// 6 - Snapshot
		/// </param>
		public TransactionInfo BeginTransaction(int isolationLevel)
        {
            return RemoteCall(()=> Channel.BeginTransaction(SessionKey, isolationLevel));
        }

		#endregion Создание объектов OraConnection, OraCommand

		#region Операции с данными

		/// <summary>
		/// Запускает процедуру на сервере
		/// </summary>
		public CommandResult ExecuteCommand(CommandParameters parameters)
		{
		    // One processor serves both directions: it is filled with outgoing blobs, cleared, and
		    // then refilled with the downloaded result bytes.
		    using (ChunkDataProcessor chunkDataProcessor = new ChunkDataProcessor())
		    {
		        // Кодируем данные в список ключ-значение
		        RawData blobDataSetInfo = _PrepareBlobInfo(chunkDataProcessor, parameters.BlobContent);

		        // Запускаем процедуру на сервере
		        CommandInnerParameters commandStartInfo = new CommandInnerParameters
		        {
		            Parameters = parameters.Parameters,
		            BlobInfo = blobDataSetInfo
		        };
		        CommandTicket commandInfo = RemoteCall(() => Channel.InitCommand(SessionKey, commandStartInfo));
		        // The server's chunk length decides how the buffered bytes are split into
		        // PartCount parts. Each part is uploaded with its index.
		        chunkDataProcessor.Size = commandInfo.AssignedInChunkLength;
		        // Передаём данные с сервер (если они не пустые)
		        for (var i = 0; i < chunkDataProcessor.PartCount; ++i)
		            RemoteCall(()=> Channel.SendCommandChunkData(SessionKey, new CommandChunkData
		            {
		                Chunk = chunkDataProcessor.GetPart(i),
		                ChunkIndex = i,
		                CommandKey = commandInfo.CommandKey
		            }));
		        // The outgoing bytes are no longer needed once every part is sent. This also
		        // leaves the processor empty for the download.
		        chunkDataProcessor.Clear();
		        // Чтобы экономить память, отчищаем содержимое буфера параметров, которые должны идти в хранимку
		        // потому что она уже передана сервису
		        if (parameters.BlobContent != null)
		            parameters.BlobContent.Clear();

		        // Получаем выходные параметры процедуры, описание возвращаемых данных и путь до файла
		        var result = RemoteCall(()=> Channel.RunCommand(SessionKey, commandInfo));
		        // Скачиваем данные (если они переданы)
		        RawData resultBlobDataSetInfo;
		        // The caller's BlobContent dictionary has been emptied above, so its contents
		        // cannot be reused after this call.
		        Dictionary<string, RawData> resultBlobContent;

		        // Получаем инициализированный приёмник данных для результирующего набора
		        Func<CommandChunkData> getChunkFunction = null;
		        // The lambda is created once, but it captures the loop variable i and reads it on
		        // each call. Each call therefore requests chunk i of the current iteration, and
		        // chunks are appended in index order.
		        for (var i = 0; i < result.ChunkCount; ++i)
		        {
		            if (getChunkFunction == null)
		                getChunkFunction = ()=> Channel.GetCommandChunkData(SessionKey, new CommandChunkInfo(commandInfo.CommandKey, i));
		            CommandChunkData chunk = RemoteCall(getChunkFunction);
		            chunkDataProcessor.AddRawData(chunk.Chunk);
		        }

		        // Раскладываем результирующие данные по соответствующим параметрам
		        _ParseDataSetBlobInfo(chunkDataProcessor, result.BlobDataSetInfo, out resultBlobDataSetInfo, out resultBlobContent);

		        // Подтверждаем получение данных
		        RemoteCall(()=> Channel.FinalizeCommand(SessionKey, commandInfo));

		        // Result blobs and the data set are sliced out of the downloaded bytes, and
		        // FinalizeCommand has already confirmed receipt to the server.
		        return new CommandResult(result.OutParameters, resultBlobDataSetInfo, resultBlobContent);
		    }
		}

	    /// <summary>
	    /// Writes one Blob element per entry and appends that entry's bytes in the same enumeration
	    /// order, so the manifest order matches the byte order. Returns null when there is no blob
	    /// content, and then no chunks are sent.
	    /// </summary>
	    private RawData _PrepareBlobInfo(ChunkDataProcessor chunkDataProcessor, Dictionary<string, RawData> blobContent)
	    {
            if (blobContent == null)
                return null;

	        XmlDocument xmlDoc = new XmlDocument();
	        // Добавляем корневой элемент
	        XmlNode rootNode = xmlDoc.CreateNode(XmlNodeType.Element, "DramevanDataWarehouse", string.Empty);
	        xmlDoc.AppendChild(rootNode);

	        // Раскладываем данные по узлам
	        foreach (var pair in blobContent)
	        {
	            SafeXmlNode node= new SafeXmlNode(rootNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Blob", string.Empty));
	            node.AddAttribute("Name", pair.Key, null);
                // Size and Compression are written only for blobs that have compressed data.
                if (pair.Value.CompressedData != null)
                {
                    node.AddAttribute("Size", pair.Value.CompressedData.Length, int.MinValue);
                    node.AddAttribute("Compression", pair.Value.CompressionType, int.MinValue);
                }
                rootNode.AppendChild(node);

                // Записываем данные в bytes 
                chunkDataProcessor.AddRawData(pair.Value);
	        }

	        // The manifest itself is GZip-compressed, and the server's smart-compression flag is
	        // passed along.
	        return RawDataCompressor.CompressXml(xmlDoc, CompressionType.GZip, SupportSmartDataCompression);
	    }
	    /// <summary>
	    /// Reads the result manifest and slices the downloaded bytes in order. An optional DataSet
	    /// node comes first, then each Blob. Example: DataSet Size=100, Blob A Size=40, Blob B
	    /// Size=10 gives the ranges [0,100), [100,140) and [140,150).
	    /// </summary>
	    private static void _ParseDataSetBlobInfo(ChunkDataProcessor chunkDataProcessor,
	        RawData BlobDataSetInfo, out RawData dsRawData, out Dictionary<string, RawData> outBlobContent)
	    {
	        dsRawData = null;
	        outBlobContent = null;

	        XmlDocument xmlDoc = RawDataCompressor.DecompressXml(BlobDataSetInfo);

	        SafeXmlNode rootNode = new SafeXmlNode(xmlDoc.DocumentElement);
	        // Only a manifest whose root is DramevanDataWarehouse is accepted.
	        if (rootNode.Node.Name != "DramevanDataWarehouse")
	            throw new ArgumentException("Переданный результат имеет неизвестный формат.");

	        int offSet = 0;
	        SafeXmlNode dataSetNode = rootNode.SelectSingleNode("DataSet");
            if (dataSetNode != null) // узел может отсутствовать, если процедура ничего не вернула
            {
                int dsLen = dataSetNode.ToInt32(@"./@Size", 0);
                // A missing Size attribute counts as 0 and a missing Compression attribute as 1.
                int dsCompression = dataSetNode.ToInt32(@"./@Compression", 1);
                dsRawData = chunkDataProcessor.GetData(dsCompression, 0, dsLen);
                offSet += dsLen;
            }

	        // Теперь нужно распарсить ответ и выделить данные
	        XmlNodeList blobs = rootNode.SelectNodes("Blob");
	        foreach (XmlNode blob in blobs)
	        {
	            SafeXmlNode node = new SafeXmlNode(blob);
	            int size = node.ToInt32(@"./@Size", 0);
	            string blobName = node.ToString(@"./@Name", string.Empty);
                int compression = node.ToInt32(@"./@Compression", 1);

                // Stays null when the manifest has no Blob nodes. If a blob name repeats, the
                // later entry overwrites the earlier one.
                if (outBlobContent == null)
	                outBlobContent = new Dictionary<string, RawData>();

	            // Созадём блоб и наполняем данными
		        outBlobContent[blobName] = chunkDataProcessor.GetData(compression, offSet, size);
		        offSet += size;
	        }

	    }

	    /// <summary>
		/// Останавливает исполнение процедуры на сервере, прерывает обмен данным с сервером, выводит ошибку
		/// </summary>
		public void CancelCommand(CommandParameters parameters)
		{
            RemoteCall(()=> Channel.CancelCommand(SessionKey, parameters));
        }

		/// <summary>
		/// Подтверждает транзакцию
		/// </summary>
		public void CommitTransaction(TransactionInfo transactionInfo)
		{
            RemoteCall(() => Channel.CommitTransaction(SessionKey, transactionInfo));
        }

		/// <summary>
		/// Откатывает незавершенную транзакцию
		/// </summary>
		public void RollbackTransaction(TransactionInfo transactionInfo)
		{
            RemoteCall(() => Channel.RollbackTransaction(SessionKey, transactionInfo));
		}

		/// <summary>
		/// Запускает исполнение утилиты
		/// </summary>
		public SafeXmlNode RunUtility(string commandName, Action<SafeXmlNode> fillCommand = null)
		{
            // The request is an XML document with a Utility element carrying UtilityCode. The
            // optional callback can add attributes or children to that element before it is
            // compressed.
            XmlDocument xmlDoc = new XmlDocument();
            // Добавляем корневой элемент
            XmlNode rootNode = xmlDoc.CreateNode(XmlNodeType.Element, "DramevanDataWarehouse", string.Empty);
            xmlDoc.AppendChild(rootNode);

            // Раскладываем данные по узлам
            SafeXmlNode utilityNode = new SafeXmlNode(rootNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Utility", string.Empty));
            utilityNode.AddAttribute("UtilityCode", commandName, null);
            rootNode.AppendChild(utilityNode);
            if (fillCommand != null)
                fillCommand(utilityNode);

            RawData parameters = RawDataCompressor.CompressXml(xmlDoc, CompressionType.GZip, SupportSmartDataCompression);
            RawData res = RemoteCall(() => Channel.RunUtility(SessionKey, parameters));

            // The reply must have the same root element. Its root node is returned for the caller
            // to read.
            xmlDoc = RawDataCompressor.DecompressXml(res);
            utilityNode = new SafeXmlNode(xmlDoc.DocumentElement);
            if (utilityNode.Node.Name != "DramevanDataWarehouse")
                throw new Exception("Переданные параметры имеют неизвестный формат.");
            return utilityNode;
		}

	    /// <summary>
	    /// Maps a service fault to a client exception. Typed faults are tested before
	    /// CommunicationException because they derive from it. Returning instead of throwing tells
	    /// RemoteCall to retry. That happens after a successful re-login, or for connection errors
	    /// while doNotThrow is set. Any other exception is rethrown.
	    /// </summary>
	    protected void ProcessRemoteException(Exception ex, bool doNotThrow = false)
	    {
            if (ex is FaultException<DatabaseFault>)
            {
                DatabaseFault fault = ((FaultException<DatabaseFault>)ex).Detail;
                throw new OraException(fault.Code, fault.Message, null);
            }
            if (ex is FaultException<SecurityFault>)
            {
                SecurityFault fault = ((FaultException<SecurityFault>)ex).Detail;
                // Only a missing or expired session triggers a re-login. Every other security
                // fault code becomes a CommonException.
                if ((fault.Code == SecurityFaultCode.SessionNotFound || fault.Code == SecurityFaultCode.AccessExpired) && TryToRelogin(fault.Message))
                    return;
                throw new CommonException(fault.Message);
            }
            if (ex is FaultException<GeneralFault>)
            {
                GeneralFault fault = ((FaultException<GeneralFault>)ex).Detail;
                throw new CommonException(fault.Message);
            }
            if (ex is FaultException<UpdateFault>)
            {
                UpdateFault fault = ((FaultException<UpdateFault>)ex).Detail;
                throw new CommonException(fault.Message);
            }
            if (ex is CommunicationException)
            {
                if (doNotThrow)
                    return;
                // No re-login is attempted when no session exists, for example after the TCP
                // factory fault handler cleared it.
                if (IsLoggedIn && TryToRelogin(ex.Message))
                    return;
                throw new CommonException(@"Ошибка соединения.", ex);
            }
			throw ex;
	    }

	    /// <summary>
		/// Вызывает функцию на сервере
		/// </summary>
		protected TResult RemoteCall<TResult>(Func<TResult> func)
		{
			CheckLoggedIn();
			const int retryAttempts = 5;
			for (int attempt = retryAttempts; attempt >= 0;)
				try
				{
					return func();
				}
				catch (Exception ex)
				{
				    ProcessRemoteException(ex, --attempt > 0);
					Thread.Sleep(2000);
				}
			throw new CommonException("Не удается восстановить соединение с сервером.\r\nПопробуйте повторить операцию.");
		}

		/// <summary>
		/// Вызывает команду на сервере
		/// </summary>
		protected void RemoteCall(Action action)
		{
			CheckLoggedIn();
			const int retryAttempts = 5;
			for (int attempt = retryAttempts; attempt >= 0;)
				try
				{
					action();
					return;
				}
				catch (Exception ex)
				{
				    ProcessRemoteException(ex, --attempt > 0);
					Thread.Sleep(2000);
				}
			throw new CommonException("Не удается восстановить соединение с сервером.\r\nПопробуйте повторить операцию.");
		}

		#endregion Операции с данными

        #region Dispose

        /// <summary>
        /// Closes the channel without taking the communication lock and then disposes both locks.
        /// The session is not logged out on the server.
        /// </summary>
        public virtual void Dispose()
        {
            _CloseServiceInstance();
            _communicationObjectLock.Dispose();
            _sessionLock.Dispose();
        }

        #endregion Dispose

        #region Remote Services

        /// <summary>
        /// These three calls use Channel directly, so there is no session check, no retry, and
        /// service faults reach the caller without mapping.
        /// </summary>
        public string PerformWebRequest(Uri uri, byte[] data)
        {
            return Channel.PerformWebRequest(SessionKey, uri, data);
        }

        public byte[] GetWebResponseContent(Uri uri, byte[] data)
        {
            return Channel.GetWebResponseContent(SessionKey, uri, data);
        }

        public void SendMail(string smtpServer, int smtpPort, string userName, string password, string displayName, string addressFrom, string addressTo, string message, bool enableSsl)
	    {
            Channel.SendEmail(SessionKey, smtpServer, smtpPort, userName, password, displayName, addressFrom,
	            addressTo, message, enableSsl);
	    }

	    #endregion Remote Services
    }

	/// <summary>
	/// Константы для доступа к узлам и аттрибутам
	/// </summary>
	public sealed class ServiceInfoElementsName
	{
		/// <summary>
		/// Raw element and attribute names of the service info XML. The XPath class below builds on
		/// them.
		/// </summary>
		public const string DocumentRootNode = "DramevanDataWarehouse";
		public const string UserInfoNode = "userInfo";
		public const string UserIdAttr = "userId";
		public const string Login = "login";
		public const string UserDescriptionAttr = "userDescription";
		public const string SupportSmartDataCompressionAttr = "supportSmartDataCompression";
	}

	/// <summary>
	/// Константы для доступа к узлам и аттрибутам
	/// </summary>
	public sealed class ServiceInfoElementsXPath
	{
		public const string DocumentRootNode = "./" + ServiceInfoElementsName.DocumentRootNode;
		public const string UserInfoNode = "./" + ServiceInfoElementsName.UserInfoNode;
		public const string UserIdAttr = "./@" + ServiceInfoElementsName.UserIdAttr;
		public const string Login = "./@" + ServiceInfoElementsName.Login;
		public const string UserDescriptionAttr = "./@" + ServiceInfoElementsName.UserDescriptionAttr;
		public const string SupportSmartDataCompressionAttr = "./@" + ServiceInfoElementsName.SupportSmartDataCompressionAttr;
	}
}
