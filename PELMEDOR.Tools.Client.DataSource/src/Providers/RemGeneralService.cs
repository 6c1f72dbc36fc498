/*
 * Wraps a WCF client channel to the server service: it holds the connection settings, a lazily
 * built client and the user session, and sends database commands, transactions and utility calls
 * through them. Init stores the settings and Login or CertificateLogin opens a session; only after
 * that do the RemoteCall-based operations work, because each starts with CheckLoggedIn. The
 * Channel getter rebuilds the WCF client whenever it is missing, faulted or closed, under the
 * connection lock. The session sits under a separate lock and is cleared by logout, a failed login
 * or a closed TCP channel. Failed remote calls are retried with pauses, and server faults are
 * turned into client exceptions, possibly after a relogin done by the derived class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Oracle;
using PELMEDOR.Tools.Common.DataSource.Providers;
using PELMEDOR.Tools.Server.Core.Service.Misc;
using PELMEDOR.Tools.Server.Core.Service;
using PELMEDOR.Tools.Client.DataSource.Oracle;

namespace PELMEDOR.Tools.Client.DataSource.Providers
{
  //Общий класс удалённого взаимодействия с сервером
  public abstract class RemGeneralService : IDisposable
  {
    /// <summary> Конфигурация подключения к серверу </summary>
    private RemoteConnectionSettingsSection mConnection;
    /// <summary> Лок для опасных операций с соединением </summary>
    private readonly ReaderWriterLockSlim _communicationObjectLock = new ReaderWriterLockSlim();
    /// <summary> Объект WCF соединения </summary>
    private ICommunicationObject _communicationObject;
    /// <summary> Объект для WCF соединения с сервисом сервера </summary>
    private IGeneralService _channel;
    /// <summary> Лок для доступа к сессии пользователя </summary>
    protected readonly ReaderWriterLockSlim SessionLock = new ReaderWriterLockSlim();
    /// <summary> Сессия с сервером </summary>
    protected UserSessionInfo Session;

    /// <summary>Метод ансуривает наличие экземпляра клиент-канала объекта сервера</summary>
    protected abstract void EnsureServiceInstance();

    /// <summary>Метод пытается восстановить сессию с сервером</summary>
    /// <param name="message">Сообщение об ошибке</param>
    protected abstract bool TryToRelogin(string message);

    /// <summary>Признак: сервер поддерживает сжатие данных.</summary>
    public bool SupportSmartDataCompression { get; private set; }

    /// <summary>Конфигурация соединения</summary>
    protected virtual string NetTcpEndpointConfigurationName
    {
      // The ClientBase constructor looks this name up in the application's WCF client
      // configuration; derived classes override these four names to use other endpoint sections.
      get { return "NetTcpDefaultEndpoint"; }
    }

    /// <summary>Конфигурация соединения</summary>
    protected virtual string HttpEndpointConfigurationName
    {
      get { return "HttpDefaultEndpoint"; }
    }

    /// <summary>Конфигурация соединения</summary>
    protected virtual string HttpSecuredEndpointConfigurationName
    {
      // Used when a secured channel is requested over plain HTTP; the HTTPS variant below is used
      // when UseHttps is also set.
      get { return "HttpSecuredDefaultEndpoint"; }
    }

    /// <summary>Конфигурация соединения</summary>
    protected virtual string HttpsSecuredEndpointConfigurationName
    {
      get { return "HttpsSecuredEndpoint"; }
    }
    /// <summary>
    /// Default DNS identity passed with the secured HTTP and HTTPS endpoint addresses.
    /// </summary>
    private const string _defaultHttpSecuredEndpointIdentityDnsName = "DramevanServicesServerSecuredChannel";
    private string _httpSecuredEndpointIdentityDnsName = _defaultHttpSecuredEndpointIdentityDnsName;

    /// <summary>
    /// Read each time a secured client is built, so a new value takes effect on the next client
    /// created, not on one already open.
    /// </summary>
    public virtual string HttpSecuredEndpointIdentityDnsName
    {
      get
      {
        return _httpSecuredEndpointIdentityDnsName;
      }
      set
      {
        _httpSecuredEndpointIdentityDnsName = value;
      }
    }

    /// <summary> Ключ текущей сессии </summary>
    public Guid SessionKey
    {
      // Requires an open session; RemoteCall runs CheckLoggedIn before any of its lambdas read
      // this key.
      get
      {
        using (new ReadLock(SessionLock))
          return Session.SessionKey;
      }
    }

    /// <inheritdoc />
    public bool IsLoggedIn
    {
      get
      {
        using (new ReadLock(SessionLock))
          return Session != null;
      }
    }

    /// <summary> WCF клиент для вызова методов удалённого сервера </summary>
    protected IGeneralService Channel
    {
      get
      {
        // The upgradeable read lock lets the client be rebuilt under a write lock inside this same
        // call.
        using (new UpgradeableReadLock(_communicationObjectLock))
        {
          EnsureServiceInstance();
          return _channel;
        }
      }
    }

    /// <summary>
    /// Проверка наличия экземпляра сервиса
    /// </summary>
    /// <typeparam name="TIGeneralService">Тип интерфейса сервиса</typeparam>
    protected void EnsureServiceInstance<TIGeneralService>() where TIGeneralService : class, IGeneralService
    {
      //если соединение установлено
      if (_channel != null && _communicationObject != null &&
           _communicationObject.State != CommunicationState.Faulted && _communicationObject.State != CommunicationState.Closed)
        return;
      //если нет параметров для соединения
      if (mConnection == null)
        throw new Exception("Не инициализированы параметры соединения.");

      //соединение не установлено - создаём его
      using (new WriteLock(_communicationObjectLock))
      {
        // The health check above runs before the write lock; when it fails, everything below
        // replaces the client using mConnection, and any failure ends in the outer catch, which
        // leaves both fields null.
        try
        {
          // Drops an old client that is faulted or closed, so the fields never point at a dead
          // channel once a new one is assigned.
          _CloseServiceInstance();//перестухровка - закрываем старое соединение на всякий случай
          ServiceClient<TIGeneralService> serviceClient = null;

          // This inner try only cleans up a half-configured client; the outer catch turns the
          // error into a readable message.
          try
          {
            // TCP uses the NetTcp section. HTTP uses the plain section unless UseSecuredChannel is
            // set; in that case it uses the HTTPS or the HTTP secured section with the DNS
            // identity above.
            if (mConnection.UseTcpTransport)
            {
              serviceClient = new ServiceClient<TIGeneralService>(NetTcpEndpointConfigurationName, new EndpointAddress(mConnection.ActivationUrl));
              // Only the TCP client gets these handlers: when its channel factory faults or
              // closes, the session is dropped and IsLoggedIn turns false.
              serviceClient.ChannelFactory.Faulted += _OnChannelClosed;
              serviceClient.ChannelFactory.Closed += _OnChannelClosed;
            } //по http
            else
            {
              if (!mConnection.UseSecuredChannel)
                serviceClient = new ServiceClient<TIGeneralService>(HttpEndpointConfigurationName, new EndpointAddress(mConnection.ActivationUrl));
              else if (mConnection.UseHttps)
                serviceClient = new ServiceClient<TIGeneralService>(HttpsSecuredEndpointConfigurationName,
                                                                    new EndpointAddress(new Uri(mConnection.ActivationUrl),
                                                                                        new DnsEndpointIdentity(HttpSecuredEndpointIdentityDnsName),
                                                                                        new AddressHeaderCollection()));
              else
                serviceClient = new ServiceClient<TIGeneralService>(HttpSecuredEndpointConfigurationName,
                                                                    new EndpointAddress(new Uri(mConnection.ActivationUrl),
                                                                                        new DnsEndpointIdentity(HttpSecuredEndpointIdentityDnsName),
                                                                                        new AddressHeaderCollection()));

              // The client certificate is looked up in the current user's personal store by the
              // value from the settings, and only on the HTTP paths.
              if (mConnection.UserCerificate != String.Empty)
                serviceClient.ClientCredentials.ClientCertificate.SetCertificate(mConnection.UserCerificate, StoreLocation.CurrentUser, StoreName.My);

              // Proxy settings are applied only when the configured binding is a WSHttpBinding;
              // other bindings keep their own proxy setup.
              if (serviceClient.Endpoint.Binding is WSHttpBinding)
              {
                if (mConnection.UseProxy)
                {
                  // Assigning WebRequest.DefaultWebProxy changes the default proxy for the whole
                  // process, not just for this client.
                  WebRequest.DefaultWebProxy = new WebProxyEx(mConnection);
                  ((WSHttpBinding)serviceClient.Endpoint.Binding).UseDefaultWebProxy = true;
                }
                else
                  ((WSHttpBinding)serviceClient.Endpoint.Binding).UseDefaultWebProxy = false;
              }
            }
          }
          catch
          {
            // The client may already hold a channel factory, so it is disposed before the error
            // goes on.
            if (serviceClient != null)
              ((IDisposable)serviceClient).Dispose();
            throw;
          }

          //Инициализация полей
          _communicationObject = serviceClient;
          // Both fields are set only after configuration succeeds, so on failure they stay null
          // and the next Channel read tries again.
          _channel = (IGeneralService)serviceClient.Channel;
        }
        catch (Exception ex)
        {
          // The message is the fixed prefix, a line break and ex.Message, plus one more line with
          // the inner message when there is one; the original exception object is not kept.
          _CloseServiceInstance();//перестухровка в сообщении об ошибке
          //Пробрасываем понятное сообщения клиенту
          throw new Exception(String.Format("Невозможно установить соединение с удалённым сервером.\r\n{0}{1}", ex.Message, ex.InnerException != null ? String.Format("\r\n{0}", ex.InnerException.Message) : String.Empty));
        }
      }
    }

    /// <inheritdoc />
    public void Init(RemoteConnectionSettingsSection connection)
    {
      // Changing the settings closes the current client so the next Channel read builds one
      // against the new address; the session field is not touched here.
      using (new WriteLock(_communicationObjectLock))
      {
        _CloseServiceInstance();//перестухровка - закрываем старое соединение
        mConnection = connection;
      }
    }

    /// <summary> Метод проверяет активность пользовательской сессии
    /// и бросает исключение, если сессия не активна </summary>
    protected void CheckLoggedIn()
    {
      using (new ReadLock(SessionLock))
        if (Session == null)
          throw new Exception("Не был произведён вход в систему.");
    }

    /// <summary> Закрывает сессию при прерывании WCF-канала </summary>
    private void _OnChannelClosed(object sender, EventArgs e)
    {
      // Attached only to TCP clients; with Session cleared, later RemoteCall calls fail in
      // CheckLoggedIn until a new login.
      using (new WriteLock(SessionLock))
        Session = null;
    }

    /// <summary> Закрывает соединение установленное с сервером </summary>
    private void _CloseServiceInstance()
    {
      // Init, EnsureServiceInstance and Logout call this under the connection write lock. Clearing
      // _channel first means no stale channel remains even if closing fails below.
      _channel = null;

      if (_communicationObject == null)
        return;

      try
      {
        // Close is graceful and can throw or time out, while Abort tears the channel down without
        // waiting; objects that are already faulted or closed are just dropped.
        if (_communicationObject.State != CommunicationState.Faulted && _communicationObject.State != CommunicationState.Closed)
          _communicationObject.Close();
      }
      catch
      {
        _communicationObject.Abort();
      }

      _communicationObject = null;
    }

    /// <summary>Метод призводит вход в систему</summary>
    /// <param name="user">Пользователь</param>
    /// <param name="login">Логин</param>
    /// <param name="passwordHash">Хэш пароля пользователя</param>
    /// <param name="auxiliaryParams">Дополнительные параметры подключения</param>
    public void Login(BaseUserData user, string login, byte[] passwordHash, Dictionary<string, string> auxiliaryParams)
    {
      if (user == null)
        throw new ArgumentNullException("user");

      // The whole login, including the server call, runs under the session write lock, so readers
      // of IsLoggedIn and SessionKey wait until it finishes.
      using (new WriteLock(SessionLock))
      {
        //получаем данные о сессии
        try
        {
          // The caller's dictionary is changed in place; Add throws if it already holds sessionKey
          // or useSmartDataCompression, and that error ends up wrapped as "Непредвиденная
          // ошибка.".
          if (auxiliaryParams == null)
            auxiliaryParams = new Dictionary<string, string>();
          if (Session != null) //данный вызов метода можно выполнять в существующей сессии, если нам необходимо сменить учётные данные
            auxiliaryParams.Add("sessionKey", Session.SessionKey.ToString());

          auxiliaryParams.Add("useSmartDataCompression", String.Empty);

          // Channel may build the client first; if that fails, it throws a plain Exception, which
          // the last catch wraps as "Непредвиденная ошибка.".
          Session = Channel.Login(mConnection.ApplicationCode, login, passwordHash,
                                  auxiliaryParams);
        }
        catch (FaultException<SecurityFault>)
        {
          // Catch order matters: the typed faults and EndpointNotFoundException derive from
          // CommunicationException, so they must come before it. Security, version, communication
          // and timeout errors reach the caller unchanged.
          throw;
        }
        catch (FaultException<VersionViolationFault>)
        {
          throw;
        }
        catch (FaultException<GeneralFault> gFault)
        {
          // The server's fault text becomes the message; the fault object itself is not kept.
          throw new CommonException(gFault.Detail.Message);
        }
        catch (EndpointNotFoundException e)
        {
          throw new CommonException("Сервер с указанными параметрами соединения не существует или недоступен.", e);
        }
        catch (CommunicationException)
        {
          throw;
        }
        catch (TimeoutException)
        {
          throw;
        }
        catch (Exception e)
        {
          throw new Exception("Непредвиденная ошибка.", e);
        }

        //получаем информацию о пользователе
        if (Session.ServiceInfo.IsEmpty())
        {
          // A session without service info is discarded, so IsLoggedIn stays false after the
          // failed login.
          Session = null;
          throw new CommonException("Сервер не вернул данные о пользователе.");
        }

        try
        {
          var xmlDocument = new XmlDocument();
          // Expected shape: a root element with a userInfo child that carries the userId,
          // userDescription and supportSmartDataCompression attributes; a missing attribute falls
          // back to the default given in the call.
          xmlDocument.InnerXml = Session.ServiceInfo;

          var userInfo = new SafeXmlNode(xmlDocument.DocumentElement).SelectSingleNode("./userInfo", null);
          if (userInfo != null)
          {
            SupportSmartDataCompression = userInfo.ToBoolean("./@supportSmartDataCompression", false);
            user.Init(userInfo.ToInt64("./@userId", 0), login, userInfo.ToString("./@userDescription", ""), null);
            user.PasswordHash = passwordHash;

            // The only exit that keeps Session is this return: a userId of 0, whether missing or
            // literal, clears the session and falls through to the throw.
            if (user.ID != 0)
              return;
            Session = null;
          }

          // Reached when userInfo is absent or the id is 0; the catch below wraps this again as a
          // format error, with this text as the inner message.
          throw new Exception("В ответе сервера не указаны данные о пользователе.");
        }
        catch (Exception e)
        {
          // Also catches XML parse errors from InnerXml and failures inside user.Init.
          Session = null;
          throw new Exception("Данные о пользователе имеют неизвестный формат.", e);
        }
      }
    }

    /// <summary>Метод призводит вход в систему используя регистрационный сертификат</summary>
    /// <param name="user">Пользователь</param>
    /// <param name="auxiliaryParams">Дополнительные параметры подключения</param>
    public void CertificateLogin(BaseUserData user, Dictionary<string, string> auxiliaryParams)
    {
      if (user == null)
        throw new ArgumentNullException("user");

      using (new WriteLock(SessionLock))
      {
        //получаем данные о сессии
        try
        {
          if (auxiliaryParams == null)
            auxiliaryParams = new Dictionary<string, string>();
          if (Session != null) //данный вызов метода можно выполнять в существующей сессии, если нам необходимо сменить учётные данные
            auxiliaryParams.Add("sessionKey", Session.SessionKey.ToString());

          auxiliaryParams.Add("useSmartDataCompression", String.Empty);

          // Same flow as Login, but only the application code and the parameters are sent, and the
          // login name comes back in the login attribute.
          Session = Channel.CertificateLogin(mConnection.ApplicationCode, auxiliaryParams);
        }
        catch (FaultException<SecurityFault>)
        {
          throw;
        }
        catch (FaultException<VersionViolationFault>)
        {
          throw;
        }
        catch (FaultException<GeneralFault> gFault)
        {
          throw new CommonException(gFault.Detail.Message);
        }
        catch (EndpointNotFoundException e)
        {
          throw new CommonException("Сервер с указанными параметрами соединения не существует или недоступен.", e);
        }
        catch (CommunicationException)
        {
          throw;
        }
        catch (TimeoutException)
        {
          throw;
        }
        catch (Exception e)
        {
          throw new Exception("Непредвиденная ошибка.", e);
        }

        //получаем информацию о пользователе
        if (Session.ServiceInfo.IsEmpty())
        {
          Session = null;
          throw new CommonException("Сервер не вернул данные о пользователе.");
        }

        try
        {
          var xmlDocument = new XmlDocument();
          xmlDocument.InnerXml = Session.ServiceInfo;

          var userInfo = new SafeXmlNode(xmlDocument.DocumentElement).SelectSingleNode("./userInfo", null);
          // A missing userInfo node is not an error here: the session stays open, user is left
          // unchanged, and the returned id is not checked.
          if (userInfo != null)
          {
            SupportSmartDataCompression = userInfo.ToBoolean("./@supportSmartDataCompression", false);
            // Unlike Login, this path does not set PasswordHash on the user.
            user.Init(userInfo.ToInt64("./@userId", 0), userInfo.ToString("./@login", ""), userInfo.ToString("./@userDescription", ""), null);
          }
        }
        catch (Exception e)
        {
          Session = null;
          throw new Exception("Данные о пользователе имеют неизвестный формат.", e);
        }
      }
    }

    /// <inheritdoc />
    public void Logout()
    {
      // The upgradeable read comes first, so an object that is already logged out returns without
      // taking the write lock.
      using (new UpgradeableReadLock(SessionLock))
      {
        if (Session == null)
          return;

        using (new WriteLock(SessionLock))
        {
          //Пытаемся вылогиниться, но, если сервер недоступен, то что можно сделать
          try
          {
            // Any error, including a failure to build the client, is ignored, and the local
            // session is cleared whatever happened on the server.
            Channel.Logout(Session.SessionKey);
          }
          catch
          {
          }

          Session = null;
        }
      }

      // Taken after the session lock is released; the early return above skips this when no
      // session was open.
      using (new WriteLock(_communicationObjectLock))
        _CloseServiceInstance(); //закрываем соединение
    }

    /// <inheritdoc />
    [Obsolete("Данный метод устарел и исключён. Обновлениями модулей занимается отдельный софт", true)]
    public bool GetActualVersion(out Version actualVersion, Dictionary<string, string> auxiliaryParams)
    {
      // The attribute's error flag makes direct calls fail to compile; a call that still gets here
      // receives InvalidOperationException.
      throw new InvalidOperationException();
    }

    ///<summary>Метод создаёт объект соединения к CЗД сервера</summary>
    public virtual OraConnection CreateConnection()
    {
      return new RemoteOraConnection(this);
    }

    /// <summary>Метод создаёт объект команды к ЦСД сервера для выполнения транзакции</summary>
    /// <param name="tn">Транзакция</param>
    /// <param name="commandText">Текст команды</param>
    /// <param name="commandType">Тип команды</param>
    public virtual OraCommand CreateCommand(OraTransaction tn, string commandText = "",
                                            CommandType commandType = CommandType.StoredProcedure)
    {
      return new OraCommand(tn, commandText, commandType);
    }

    /// <summary>Метод создаёт объект команды к ЦСД сервера</summary>
    /// <param name="cn">Соединение</param>
    /// <param name="commandText">Текст команды</param>
    /// <param name="commandType">Тип команды</param>
    public virtual OraCommand CreateCommand(OraConnection cn, string commandText = "",
                                            CommandType commandType = CommandType.StoredProcedure)
    {
      return new OraCommand(cn, commandText, commandType);
    }
    ///<summary>Метод формирует текст команды в БД</summary>
    /// <param name="storedProcName">Имя процедуры</param>
    public virtual string GetCommandText(string storedProcName, params object[] args)
    {
      // Example: GetCommandText("{0}.run", "pkg") gives "pkg.run". With no args the name is
      // returned as is, so braces in it are not parsed.
      return (args != null && args.Length > 0) ? String.Format(storedProcName, args) : storedProcName;
    }

    /// <inheritdoc />
    public TransactionInfo BeginTransaction(int isolationLevel)
    {
      // The isolation level is passed as a plain int, with no mapping on the client.
      return RemoteCall(() => Channel.BeginTransaction(SessionKey, isolationLevel));
    }

    /// <inheritdoc />
    public CommandResult ExecuteCommand(CommandParameters parameters)
    {
      // Sequence: prepare the header and payload, InitCommand, upload the chunks, RunCommand,
      // download the chunks, parse, FinalizeCommand. The processor first holds the outgoing bytes,
      // is then cleared, and then collects the reply.
      using (var chunkDataProcessor = new ChunkDataProcessor())
      {
        // Queues the blob bytes in the processor and returns the compressed XML header that
        // describes them, or null when there are no blobs.
        var blobInfo = _PrepareBlobInfo(chunkDataProcessor, parameters.BlobContent);

        var commandStartInfo = new CommandInnerParameters()
        {
          Parameters = parameters.Parameters,
          BlobInfo = blobInfo
        };

        //выполняем команду на сервере
        var commandInfo = RemoteCall(() => Channel.InitCommand(SessionKey, commandStartInfo));

        // The chunk length comes from the server, and PartCount follows from it together with the
        // queued data.
        chunkDataProcessor.Size = commandInfo.AssignedInChunkLength;

        // The lambda runs synchronously inside RemoteCall, so it reads the current i, and a
        // retried chunk is sent again with the same index.
        for (int i = 0; i < chunkDataProcessor.PartCount; i++)
          RemoteCall(() => Channel.SendCommandChunkData(SessionKey, new CommandChunkData()
                                                                          {
                                                                            Chunk = chunkDataProcessor.GetPart(i),
                                                                            ChunkIndex = i,
                                                                            CommandKey = commandInfo.CommandKey
                                                                          }));

        // Outgoing bytes are dropped before the reply is collected, so the offsets read while
        // parsing start at the first byte of the reply; the caller's BlobContent is emptied as a
        // side effect.
        chunkDataProcessor.Clear();
        //удаляем данные из переданного списка
        if (parameters.BlobContent != null)
          parameters.BlobContent.Clear();

        //запускаем команду на сервере
        var res = RemoteCall(() => Channel.RunCommand(SessionKey, commandInfo));

        // Chunks are fetched in index order and appended, which keeps the byte offsets in the
        // reply header valid.
        for (int i = 0; i < res.ChunkCount; i++)
        {
          var chunk = RemoteCall(() => Channel.GetCommandChunkData(SessionKey, new CommandChunkInfo(commandInfo.CommandKey, i)));
          chunkDataProcessor.AddRawData(chunk.Chunk);
        }

        //Парсим результат
        _ParseDataSetBlobInfo(chunkDataProcessor, res.BlobDataSetInfo, out var dsRawData, out var outBlobContent);

        //Очищаем сохранённые в сессии данные
        RemoteCall(() => Channel.FinalizeCommand(SessionKey, commandInfo));

        return new CommandResult(res.OutParameters, dsRawData, outBlobContent);
      }
    }

    /// <summary>
    /// Header and payload are built in the same loop, so the Blob elements follow the order in
    /// which their bytes are queued.
    /// </summary>
    private RawData _PrepareBlobInfo(ChunkDataProcessor chunkDataProcessor, Dictionary<string, RawData> blobContent)
    {
      // Null means no blobs; an empty dictionary still gives a header with only the root element.
      if (blobContent == null)
        return null;

      var xmlDocument = new XmlDocument();
      var docRootNode = xmlDocument.CreateNode(XmlNodeType.Element, "DramevanDataWarehouse", string.Empty);
      xmlDocument.AppendChild(docRootNode);

      foreach (var ssBlobInfo in blobContent)
      {
        var blobInfo = new SafeXmlNode(docRootNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Blob", string.Empty));
        blobInfo.AddAttribute("Name", ssBlobInfo.Key, null);

        // Without CompressedData the Blob element carries only its Name.
        if (ssBlobInfo.Value.CompressedData != null)
        {
          blobInfo.AddAttribute("Size", ssBlobInfo.Value.CompressedData.Length, int.MinValue);
          blobInfo.AddAttribute("Compression", ssBlobInfo.Value.CompressionType, int.MinValue);
        }

        docRootNode.AppendChild(blobInfo);

        chunkDataProcessor.AddRawData(ssBlobInfo.Value);
      }

      // The header is compressed with GZip, and SupportSmartDataCompression, set at login, is
      // passed along.
      return RawDataCompressor.CompressXml(xmlDocument, CompressionType.GZip, SupportSmartDataCompression);
    }

    /// <summary>
    /// Slices the downloaded bytes: the DataSet comes first at offset 0, then each Blob in document
    /// order. Example: a DataSet of Size 100 and blobs of 40 and 60 give the ranges 0-99, 100-139
    /// and 140-199. A missing Size counts as 0, a missing Compression as 1.
    /// </summary>
    private static void _ParseDataSetBlobInfo(ChunkDataProcessor chunkDataProcessor, RawData BlobDataSetInfo, out RawData dsRawData, out Dictionary<string, RawData> outBlobContent)
    {
      dsRawData = null;
      outBlobContent = null;

      var root = new SafeXmlNode(RawDataCompressor.DecompressXml(BlobDataSetInfo).DocumentElement);
      // The root name must match the one written by _PrepareBlobInfo and RunUtility.
      if (root.Node.Name != "DramevanDataWarehouse")
        throw new ArgumentException("Переданный результат имеет неизвестный формат.");

      var curBytePos = 0;

      var dsBlobInfo = root.SelectSingleNode("DataSet", null);
      if (dsBlobInfo != null)
      {
        var size = dsBlobInfo.ToInt32("./@Size", 0);
        var comprType = dsBlobInfo.ToInt32("./@Compression", 1);

        //читаем данные DataSet-а
        dsRawData = chunkDataProcessor.GetData(comprType, curBytePos, size);
        curBytePos += size;
      }

      foreach (XmlNode node in root.SelectNodes("Blob", null))
      {
        var blobInfo = new SafeXmlNode(node);
        var size = blobInfo.ToInt32("./@Size", 0);
        var blobName = blobInfo.ToString("./@Name", "");
        var comprType = blobInfo.ToInt32("./@Compression", 1);

        // outBlobContent stays null when the reply has no blobs; a repeated Name overwrites the
        // earlier entry.
        if (outBlobContent == null)
          outBlobContent = new Dictionary<string, RawData>();

        //читаем данные блоба
        outBlobContent[blobName] = chunkDataProcessor.GetData(comprType, curBytePos, size);
        curBytePos += size;
      }
    }

    /// <inheritdoc />
    public void CancelCommand(CommandParameters parameters)
    {
      RemoteCall(() => Channel.CancelCommand(SessionKey, parameters));
    }

    /// <inheritdoc />
    public void CommitTransaction(TransactionInfo transactionInfo)
    {
      RemoteCall(() => Channel.CommitTransaction(SessionKey, transactionInfo));
    }

    /// <inheritdoc />
    public void RollbackTransaction(TransactionInfo transactionInfo)
    {
      RemoteCall(() => Channel.RollbackTransaction(SessionKey, transactionInfo));
    }

    /// <inheritdoc />
    public SafeXmlNode RunUtility(string commandName, Action<SafeXmlNode> fillCommand = null)
    {
      // Request shape: a root element with one Utility child whose UtilityCode is commandName;
      // fillCommand may add attributes or children to that child before compression.
      var xmlDocument = new XmlDocument();
      var docRootNode = xmlDocument.CreateNode(XmlNodeType.Element, "DramevanDataWarehouse", string.Empty);
      xmlDocument.AppendChild(docRootNode);

      var cmdParams = new SafeXmlNode(docRootNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Utility", string.Empty));
      cmdParams.AddAttribute("UtilityCode", commandName, null);

      docRootNode.AppendChild(cmdParams);

      if (fillCommand != null)
        fillCommand(cmdParams);

      var rawData = RawDataCompressor.CompressXml(xmlDocument, CompressionType.GZip, SupportSmartDataCompression);
      xmlDocument = RawDataCompressor.DecompressXml(RemoteCall(() => Channel.RunUtility(SessionKey, rawData)));

      var result = new SafeXmlNode(xmlDocument.DocumentElement);
      // Only the root name is checked; the caller reads whatever nodes the utility returned.
      if (result.Node.Name != "DramevanDataWarehouse")
        throw new Exception("Переданные параметры имеют неизвестный формат.");

      return result;
    }

    /// <summary>Метод обрабатывает исключения при работе с удалённым сервером</summary>
    /// <param name="ex">Исключение</param>
    /// <param name="doNotThrow">Не бросать исключение</param>
    protected void ProcessRemoteException(Exception ex, bool doNotThrow = false)
    {
      // Order matters: every FaultException derives from CommunicationException, so the typed
      // faults are checked first and any other fault lands in the communication branch. A return
      // means retry; every other path throws.
      if (ex is FaultException<DatabaseFault>)
      {
        var fault = ((FaultException<DatabaseFault>)ex).Detail;
        // Database faults from the server become OraException with the server's code and message.
        throw new PELMEDOR.Tools.Common.DataSource.Oracle.OraException(fault.Code, fault.Message, null);
      }

      if (ex is FaultException<SecurityFault>)
      {
        var fault = ((FaultException<SecurityFault>)ex).Detail;
        // Only authentication or authorization failures try a relogin; if TryToRelogin succeeds,
        // RemoteCall repeats the call. doNotThrow has no effect on any fault branch.
        if ((fault.Code == SecurityFaultCode.AuthenticationFailed || fault.Code == SecurityFaultCode.AuthorizationFailed) && TryToRelogin(fault.Message))
            return;

        throw new CommonException(fault.Message);
      }

      if (ex is FaultException<GeneralFault>)
      {
        var fault = ((FaultException<GeneralFault>)ex).Detail;
        throw new CommonException(fault.Message);
      }

      if (ex is FaultException<UpdateFault>)
      {
        var fault = ((FaultException<UpdateFault>)ex).Detail;
        throw new CommonException(fault.Message);
      }

      if (ex is CommunicationException)
      {
        // RemoteCall passes true for its first four failures, so those pass silently into the next
        // attempt.
        if (doNotThrow)
          return;

        // A relogin is tried only while a session exists; a TCP channel close may already have
        // cleared it, and then the error is thrown.
        if (IsLoggedIn && TryToRelogin(ex.Message))
            return;

        throw new CommonException("Ошибка соединения.", ex);
      }

      // Any other exception, such as a TimeoutException, stops the retry loop on its first
      // occurrence.
      throw ex;
    }

    /// <summary>Метод вызывает заданный метод удалённого серверённого сервиса</summary>
    /// <param name="func">Вызываемый метод удалённого серверённого сервиса</param>
    protected TResult RemoteCall<TResult>(Func<TResult> func)
    {
      // Login state is checked once, before the first attempt.
      CheckLoggedIn();
      // Allows up to 5 attempts with 2 s between them. The first 4 failures are retried silently;
      // the 5th tries a relogin (or throws), and after a relogin the call is tried once more.
      var tryToRelogin = 5;
      do
      {
        try
        {
          return func();
        }
        catch (Exception ex)
        {
          ProcessRemoteException(ex, --tryToRelogin > 0);
          // The pause runs only when ProcessRemoteException returned, that is after a silent retry
          // or a successful relogin.
          Thread.Sleep(2000);
          //Ничего не делаем - пытаемся ещё раз подключиться
          //Циклимся на 5 раз
        }
      } while (tryToRelogin >= 0);

      //Если сюда дошли, то можно забить - пользователем не удалось восстановит сессию
      throw new CommonException(String.Format("Не удается восстановить соединение с сервером.\r\nПопробуйте повторить операцию."));
    }

    /// <summary>Метод вызывает заданный метод удалённого серверённого сервиса</summary>
    /// <param name="action">Вызываемый метод удалённого серверённого сервиса</param>
    protected void RemoteCall(Action action)
    {
      CheckLoggedIn();
      // Same retry scheme and counts as the generic overload above.
      var tryToRelogin = 5;
      do
      {
        try
        {
          action();
          return;
        }
        catch (Exception ex)
        {
          ProcessRemoteException(ex, --tryToRelogin > 0);
          Thread.Sleep(2000);
          //Ничего не делаем - пытаемся ещё раз подключиться
          //Циклимся на 5 раз
        }
      } while (tryToRelogin >= 0);

      //Если сюда дошли, то можно забить - пользователем не удалось восстановит сессию
      throw new CommonException(String.Format("Не удается восстановить соединение с сервером.\r\nПопробуйте повторить операцию."));
    }

    /// <summary> Метод освобождает занятые ресурсы </summary>
    public virtual void Dispose()
    {
      // Closes the client without the connection lock and then disposes both locks; any later call
      // that takes one of them throws ObjectDisposedException.
      _CloseServiceInstance();

      _communicationObjectLock.Dispose();
      SessionLock.Dispose();
    }

    /// <inheritdoc />
    public string PerformWebRequest(Uri uri, byte[] data)
    {
      // These three calls use Channel directly: no CheckLoggedIn, no retry and no fault mapping,
      // so WCF exceptions reach the caller as they are.
      return Channel.PerformWebRequest(SessionKey, uri, data);
    }

    /// <inheritdoc />
    public byte[] GetWebResponseContent(Uri uri, byte[] data)
    {
      return Channel.GetWebResponseContent(SessionKey, uri, data);
    }

    /// <inheritdoc />
    public void SendMail(string smtpServer, int smtpPort, string userName, string password,
                         string displayName, string addressFrom, string addressTo, string message, bool enableSsl)
    {
      Channel.SendEmail(SessionKey, smtpServer, smtpPort, userName, password,
                        displayName, addressFrom, addressTo,
                        message, enableSsl);
    }

  }

  /// <summary>
  /// Proxy built from the connection settings and installed as the process-wide default proxy for
  /// WSHttpBinding clients.
  /// </summary>
  internal class WebProxyEx : IWebProxy
  {
    private readonly RemoteConnectionSettingsSection _connection;

    public WebProxyEx(RemoteConnectionSettingsSection connection)
    {
      _connection = connection;
    }

    public ICredentials Credentials
    {
      get
      {
        // Read on every access, so changes to the settings object show up without creating a new
        // proxy.
        if (_connection.UseProxyAuth)
          return new NetworkCredential(_connection.ProxyLogin, _connection.ProxyPassword);
        return null;
      }
      // Assigned credentials are ignored; only the settings decide.
      set
      {
      }
    }

    public Uri GetProxy(Uri destination)
    {
      if(!_connection.ProxyAddress.Contains("http://"))
        return new Uri(string.Format("http://{0}:{1}", _connection.ProxyAddress, _connection.ProxyPort));
      return new Uri(string.Format("{0}:{1}", _connection.ProxyAddress, _connection.ProxyPort));
    }

    public bool IsBypassed(Uri host)
    {
      // No destination is bypassed, so every request goes through the proxy.
      return false;
    }
  }

  /// <summary>
  /// Общий интерфейс доступа к серверным WCF-сервисам.
  /// Помогает компоновать доступ как к локальным, так и к удаленным WCF-сервисам, 
  /// т.е. обращение выглядит унифицированно
  /// </summary>
  /// <typeparam name="TChannel"> Тип интерфейса WCF-сервиса, к которому обращаемся</typeparam>
  public class ServiceClient<TChannel>
    : ClientBase<TChannel> where TChannel : class
  {
    /// <summary> Получить интерфейс обращения к WCF-сервису </summary>
    public new TChannel Channel
    {
      // ClientBase exposes Channel only to derived classes; this public property lets
      // RemGeneralService read the typed channel.
      get { return base.Channel; }
    }

    /// <summary> Интерфейс доступа к серверным WCF-сервисам </summary>
    /// <param name="endpointConfigurationName">Имя конфигурации конечной точки</param>
    /// <param name="remoteAddress">Адрес объекта</param>
    public ServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress)
      : base(endpointConfigurationName, remoteAddress) { }
  }
}
