/*
 * Wraps a WCF channel to a remote data service and runs login, transactions and chunked command
 * execution over it for one client session. The channel and the session are guarded by two
 * separate ReaderWriterLockSlim instances. The channel is rebuilt lazily whenever it is missing,
 * faulted or closed, and the session returned by Login supplies the key sent with every later
 * remote call. Init must run before the first call, and Login before any RemoteCall. RemoteCall
 * checks for a session and retries failed calls, logging in again through the subclass when the
 * session or connection is lost. ExecuteCommand uploads blob data in server-sized chunks, runs the
 * command, then downloads the result chunks and slices them back into a data set and named blobs
 * using an XML descriptor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using PELMEDOR.Tools.Common.Core;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Server.Core.Service;
using PELMEDOR.Tools.Server.Core.Service.Misc;
using PELMEDOR.Tools.Common.DataSource.MssClient;
using PELMEDOR.Tools.Client.DataSource.Providers;
using ISedUniServer = PELMEDOR.Tools.Common.DataSource.Contracts.ISedUniServer;

namespace PELMEDOR.Tools.Client.DataSource.MssClient
{
    /// <summary>
    /// Предоставляет методы для доступа к удалённому MssService.
    /// </summary>
    public abstract class RemMssGeneralService : IDisposable
    {
        /// <summary>
        /// Set only by Init; while it is null, any attempt to build a channel throws.
        /// </summary>
        private RemoteConnectionSettingsSection _connection;
        /// <summary>
        /// Guards _communicationObject and _channel, separately from SessionLock, so channel
        /// rebuilds and session changes take different locks.
        /// </summary>
        private readonly ReaderWriterLockSlim _communicationObjectLock = new ReaderWriterLockSlim();
        /// <summary>
        /// The same ServiceClient as _channel, kept as ICommunicationObject so its State can be
        /// checked and it can be closed or aborted.
        /// </summary>
        private ICommunicationObject _communicationObject;
        /// <summary>
        /// Typed proxy handed out by Channel; null whenever no live client is held.
        /// </summary>
        private ISedUniServer _channel;

        /// <summary>
        /// Called by the Channel getter while it holds an upgradeable read lock on
        /// _communicationObjectLock; the generic EnsureServiceInstance&lt;T&gt; below upgrades to a
        /// write lock only when it must rebuild.
        /// </summary>
        protected abstract void EnsureServiceInstance();

        /// <summary>
        /// Guards Session; Login and Logout take it for writing, and SessionKey, IsLoggedIn and
        /// CheckLoggedIn take it for reading.
        /// </summary>
        protected readonly ReaderWriterLockSlim SessionLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Получает информацию о текущем сеансе работы.
        /// </summary>
        protected UserSessionInfo Session;
        /// <summary>
        /// Выполняет попытку повторного входа в систему,
        /// используя актуальные значения переменных.
        /// Данный процесс используется для восстановления сеанса
        /// при неожиданных ошибках.
        /// </summary>
        /// <returns></returns>
        protected abstract bool TryToRelogin(string message);

        /// <summary>
        /// Действует ли сейчас SmartDataCompression.
        /// </summary>
        public bool SupportSmartDataCompression { get; private set; }

        /// <summary>
        /// Name of the client endpoint configuration the ServiceClient is built from; the address
        /// comes from the connection settings, so an override only selects another endpoint
        /// configuration.
        /// </summary>
        protected virtual string HttpEndpointConfigurationName
        {
            get { return "HttpDefaultEndpoint"; }
        }

        /// <summary>
        /// Throws NullReferenceException when no session exists; RemoteCall guards against this by
        /// calling CheckLoggedIn first.
        /// </summary>
        public Guid SessionKey
        {
            get
            {
                using (new ReadLock(SessionLock))
                    return Session.SessionKey;
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                using (new ReadLock(SessionLock))
                    return Session != null;
            }
        }

        /// <summary>
        /// Each read re-validates the client and rebuilds it if needed; RemoteCall lambdas read it
        /// anew on every attempt, so a retry runs on the rebuilt channel.
        /// </summary>
        protected ISedUniServer Channel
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

        /// <summary>
        /// Обеспечивает вызывающему корректный канал обмена с сервером.
        /// </summary>
        protected void EnsureServiceInstance<TIGeneralService>()
            where TIGeneralService : class, ISedUniServer
        {
            // Fast path: a client that exists and is neither Faulted nor Closed is reused as is,
            // without taking the write lock.
            if (_channel != null &&
                _communicationObject != null &&
                _communicationObject.State != CommunicationState.Faulted &&
                _communicationObject.State != CommunicationState.Closed)
                return;

            // Checked outside the try below, so a missing Init fails with its own message instead
            // of the wrapped connection error.
            if (_connection == null)
                throw new Exception("Не инициализированы параметры соединения.");

            using (new WriteLock(_communicationObjectLock))
            {
                try
                {
                    // Releases the old faulted or closed client before its replacement is stored.
                    _CloseServiceInstance();

                    var channel = new ServiceClient<TIGeneralService>(HttpEndpointConfigurationName,
                                    new EndpointAddress(_connection.ActivationUrl));
                    try
                    {
                        // ReSharper disable UnusedVariable
                        var binding = channel.Endpoint.Binding; // эта строка нужна лишь для того, чтобы был сгенерирован эксепшн в случае неполадок
                        // ReSharper restore UnusedVariable
                    }
                    catch
                    {
                        ((IDisposable)channel).Dispose();
                        // The fresh client is disposed here because it is not yet stored in
                        // _communicationObject, so _CloseServiceInstance in the outer catch would
                        // not reach it.
                        throw;
                    }

                    // Both fields are set only after the binding check passes, so a failed build
                    // leaves them null and the next Channel read tries again.
                    _communicationObject = channel;
                    _channel = channel.Channel;
                }
                catch (Exception ex)
                {
                    _CloseServiceInstance();
                    // The inner exception's message is appended on its own line when present: with
                    // message X and inner message Y the text ends "X\r\nY", otherwise just "X".
                    throw new Exception(String.Format(
                        "Невозможно установить соединение с удалённым сервером.\r\n" +
                        "{0}{1}", ex.Message,
                        ex.InnerException != null ? String.Format("\r\n{0}", ex.InnerException.Message) :
                                                        String.Empty));
                }
            }
        }

        /// <summary>
        /// Replaces the settings and drops the current client under the write lock, so the next
        /// Channel read builds a client against the new ActivationUrl; the session is left as is.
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
        /// Throws when Login has not succeeded or the session has been cleared, as happens after a
        /// failed login or Logout.
        /// </summary>
        protected void CheckLoggedIn()
        {
            using (new ReadLock(SessionLock))
            {
                if (Session == null)
                    throw new Exception("Не был произведён вход в систему.");
            }
        }

        private void _OnChannelClosed(object sender, EventArgs e)
        {
            using (new WriteLock(SessionLock))
                Session = null;
        }

        /// <summary>
        /// Callers hold the write lock on _communicationObjectLock, except Dispose. A client still
        /// open is closed gracefully, and if Close throws, Abort tears it down instead; both fields
        /// end up null.
        /// </summary>
        private void _CloseServiceInstance()
        {
            _channel = null;
            if (_communicationObject == null)
                return;
            try
            {
                if (_communicationObject.State != CommunicationState.Faulted
                    && _communicationObject.State != CommunicationState.Closed)
                    _communicationObject.Close(); 
            }
            catch
            {
                _communicationObject.Abort();
            }

            _communicationObject = null;
        }

        /// <summary>
        /// Runs under the write lock on SessionLock for its whole length, so readers of the session
        /// wait until a new session is stored or cleared. It calls Channel directly rather than
        /// through RemoteCall, because RemoteCall requires an existing session.
        /// </summary>
        public void Login(
            BaseSedUserData user, string login, string sid, Dictionary<string, string> auxiliaryParams)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            using (new WriteLock(SessionLock))
            {
                try
                {
                    // The caller's dictionary is modified: the two keys below are added to it, and
                    // Add throws if either key is already present, which surfaces as the wrapped
                    // "unexpected error".
                    if (auxiliaryParams == null)
                        auxiliaryParams = new Dictionary<string, string>();

                    // When a session already exists, its key is sent with the new login; a first
                    // login sends no such key.
                    if (Session != null)
                        auxiliaryParams.Add("sessionKey", Session.SessionKey.ToString());
                    auxiliaryParams.Add("useSmartDataCompression", string.Empty);
                    
                    // Связка в восстановлением сессии при потере связи требует, 
                    // чтобы каждый вызов самостоятельно получал канал связи.
                    Session = Channel.Login(login, sid, auxiliaryParams);
                }
                catch (FaultException<SecurityFault>)
                {
                    throw;
                }
                catch (FaultException<VersionViolationFault>)
                {
                    throw;
                }
                catch (FaultException<GeneralFault> x)
                {
                    throw new CommonException(x.Detail.Message);
                }
                catch (EndpointNotFoundException x)
                {
                    // EndpointNotFoundException derives from CommunicationException, so this catch
                    // must stay above the CommunicationException catch to get its own message.
                    throw new CommonException("Сервер с указанными параметрами соединения не существует или недоступен.", x);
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

                // An empty ServiceInfo counts as a failed login, and the session is cleared.
                if (Utils.IsEmpty(Session.ServiceInfo))
                {
                    Session = null;
                    throw new CommonException("Сервер не вернул данные о пользователе.");
                }

                // Any failure inside this try, including the explicit throw below, ends in the
                // catch, which clears the session and rethrows with the format message. Only a
                // user with a non-empty UID leaves through the return.
                try
                {
                    var result = new XmlDocument();
                    result.InnerXml = Session.ServiceInfo;

                    var root = new SafeXmlNode(result.DocumentElement);
                    var userNode = root.SelectSingleNode(ServiceInfoElementsXPath.UserInfoNode);

                    if (userNode != null)
                    {
                        // Defaults to false, so a server that omits the attribute turns off smart
                        // compression for the blob descriptors ExecuteCommand sends.
                        SupportSmartDataCompression = userNode.ToBoolean(
                            ServiceInfoElementsXPath.SupportSmartDataCompressionAttr, false);

                        user.Init(
                            userNode.ToGuid(ServiceInfoElementsXPath.UserTokenAttr),
                            userNode.ToGuid(ServiceInfoElementsXPath.UserUidAttr),
                            login, userNode.ToString(ServiceInfoElementsXPath.UserDescriptionAttr, ""), null);
                        user.SID = sid;
                        
                        // An empty UID counts as no user, so the session is cleared and the throw
                        // below follows.
                        if (user.UID != Guid.Empty)
                            return;
                        Session = null;
                    }
                    throw new Exception("В ответе сервера не указаны данные о пользователе.");
                }
                catch (Exception ex)
                {
                    Session = null;
                    throw new Exception(
                        "Данные о пользователе имеют неизвестный формат.", ex);
                }
            }
        }

        /// <summary>
        /// Checks for a session under an upgradeable read lock and upgrades to write only when one
        /// exists. Once a session exists, server-side logout errors are ignored, so the local
        /// session is cleared and the channel closed even if the server call fails.
        /// </summary>
        public void Logout()
        {
            using (new UpgradeableReadLock(SessionLock))
            {
                if (Session == null)
                    return;
                using (new WriteLock(SessionLock))
                {
                    try
                    {
                        // Reads Session.SessionKey directly, because the SessionKey property opens
                        // a ReadLock on the SessionLock already held here for writing.
                        Channel.Logout(Session.SessionKey);
                    }
                    catch
                    {
                    }
                    Session = null;
                }
            }
            using (new WriteLock(_communicationObjectLock))
                _CloseServiceInstance();
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call fails to compile; the body only
        /// throws.
        /// </summary>
        [Obsolete("Данный метод устарел и исключён. Обновлениями модулей занимается отдельный софт", true)]
        public bool GetActualVersion(out Version actualVersion, Dictionary<string, string> auxiliaryParams)
        {
            throw new InvalidOperationException();
        }

        #region Команды. Создание

        /// <summary>
        /// Создает подключение к БД.
        /// </summary>
        /// <returns></returns>
        public virtual MssConnection CreateConnection()
        {
            return new RemoteMssConnection(this);
        }

        /// <summary>
        /// Создаёт команду.
        /// </summary>
        /// <param name="tn">Транзакция, в рамках которой будет выполняться команда.</param>
        /// <param name="commandText">Имя выполняемой хранимой процедуры или оператор SQL Server.</param>
        /// <param name="commandType">Тип команды.</param>
        /// <returns></returns>
        public virtual MssCommand CreateCommand(MssTransaction tn, string commandText = "",
            CommandType commandType = CommandType.StoredProcedure)
        {
            return new MssCommand(tn, commandText, commandType);
        }

        /// <summary>
        /// Создаёт команду.
        /// </summary>
        /// <param name="cn">Подключение, в рамках которого будет выполняться команда.</param>
        /// <param name="commandText">Имя выполняемой хранимой процедуры или оператор SQL Server.</param>
        /// <param name="commandType">Тип команды.</param>
        /// <returns></returns>
        public virtual MssCommand CreateCommand(MssConnection cn, string commandText = "",
            CommandType commandType = CommandType.StoredProcedure)
        {
            return new MssCommand(cn, commandText, commandType);
        }

        /// <summary>
        /// Получить строковое представление обращения к хранимке с учетом удаленной реализации.
        /// </summary>
        /// <param name="storedProcName"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual string GetCommandText(string storedProcName, params object[] args)
        {
            // Without arguments the name is returned untouched, braces included. With arguments it
            // is treated as a format string, so "proc {0}" with 5 gives "proc 5".
            return args == null || args.Length == 0 ? storedProcName : String.Format(storedProcName, args);
        }

        #endregion

        #region Взаимодействие с сервером

        /// <summary>
        /// The isolation level is passed through as an integer; RemoteCall adds the session check
        /// and the retries.
        /// </summary>
        public TransactionInfo BeginTransaction(int isolationLevel)
        {
            return RemoteCall(() => { return Channel.BeginTransaction(SessionKey, isolationLevel); });
        }

        /// <summary>
        /// Runs a fixed sequence of server calls tied to commandInfo.CommandKey: InitCommand,
        /// SendCommandChunkData for each uploaded part, RunCommand, GetCommandChunkData for each
        /// result chunk, then FinalizeCommand. Each call is wrapped in its own RemoteCall, so a
        /// retry repeats only the failing step. One ChunkDataProcessor serves both upload and
        /// download.
        /// </summary>
        public CommandResult ExecuteCommand(CommandParameters parameters)
        {
            using (var chunkDataProcessor = new ChunkDataProcessor())
            {

                // Запаковываем blob, таблицы в BlobInfo

                RawData blobInfo = _PrepareBlobInfo(chunkDataProcessor, parameters.BlobContent);

                // The descriptor travels with InitCommand; the raw blob bytes follow in chunks.
                var commandStartInfo = new CommandInnerParameters
                {
                    Parameters = parameters.Parameters,
                    BlobInfo = blobInfo
                };
                var commandInfo = RemoteCall(() => { return Channel.InitCommand(SessionKey, commandStartInfo); });


                // The server decides the chunk length, and PartCount is read only after it is set.
                chunkDataProcessor.Size = commandInfo.AssignedInChunkLength;

                for (int i = 0; i < chunkDataProcessor.PartCount; i++)
                {
                    // Copies the loop index so each lambda keeps its own value rather than sharing
                    // the single loop variable i.
                    var id = i;
                    RemoteCall(() => Channel.SendCommandChunkData(SessionKey,
                        new CommandChunkData
                        {
                            Chunk = chunkDataProcessor.GetPart(id),
                            ChunkIndex = id,
                            CommandKey = commandInfo.CommandKey
                        }));
                }

                // Upload data is cleared before the download, because the offsets in the result
                // descriptor count from zero within the downloaded bytes. The caller's BlobContent
                // dictionary is emptied too.
                chunkDataProcessor.Clear();
                if (parameters.BlobContent != null)
                    parameters.BlobContent.Clear();

                var inner = RemoteCall(() =>
                    {
                        return Channel.RunCommand(SessionKey, commandInfo);

                    });

                // Result chunks are fetched in index order and appended, which fixes the byte
                // order the descriptor's offsets refer to.
                for (int i = 0; i < inner.ChunkCount; i++)
                {
                    var ii = i;
                    var chunk = RemoteCall(() =>
                        {
                            return Channel.GetCommandChunkData(
                                SessionKey, new CommandChunkInfo(commandInfo.CommandKey, ii));
                        });
                    chunkDataProcessor.AddRawData(chunk.Chunk);
                }

                RawData dsRawData;
                Dictionary<string, RawData> outBlobContent;
                _ParseDataSetBlobInfo(chunkDataProcessor, inner.BlobDataSetInfo, out dsRawData, out outBlobContent);

                // Sent only after the result has been sliced; if any earlier step throws,
                // FinalizeCommand is not sent.
                RemoteCall(() => { Channel.FinalizeCommand(SessionKey, commandInfo); });

                return new CommandResult(
                    inner.OutParameters,
                    dsRawData,
                    outBlobContent);
            }
        }

        /// <summary>
        /// Returns null and adds nothing to the processor when there is no blob content. Otherwise
        /// each blob's bytes go into the processor in enumeration order, which matches the order of
        /// the Blob elements, and the descriptor is returned GZip-compressed.
        /// </summary>
        private RawData _PrepareBlobInfo(ChunkDataProcessor chunkDataProcessor,
            Dictionary<string, RawData> blobContent)
        {
            if (blobContent == null)
                return null;

            var xd = new XmlDocument();
            XmlNode root = xd.CreateNode(XmlNodeType.Element, "DramevanDataWarehouse", String.Empty);
            xd.AppendChild(root);

            foreach (KeyValuePair<string, RawData> item in blobContent)
            {
                var blobElement = new SafeXmlNode(root.OwnerDocument.CreateNode(XmlNodeType.Element, "Blob", String.Empty));

                blobElement.AddAttribute("Name", item.Key);
                // Size and Compression are written only when CompressedData is set; otherwise the
                // Blob element carries only its name.
                if (item.Value.CompressedData != null)
                {
                    blobElement.AddAttribute("Size", item.Value.CompressedData.Length);
                    blobElement.AddAttribute("Compression", item.Value.CompressionType);
                }

                root.AppendChild(blobElement);
                chunkDataProcessor.AddRawData(item.Value);
            }
            // Passes on the SupportSmartDataCompression value that Login read from the server.
            return RawDataCompressor.CompressXml(xd, CompressionType.GZip, SupportSmartDataCompression);
        }

        /// <summary>
        /// Slices the downloaded bytes with a running offset: the DataSet first, then the Blob
        /// elements in document order. With DataSet Size 100, blob A Size 20 and blob B Size 5,
        /// they take bytes 0–100, 100–120 and 120–125.
        /// </summary>
        private static void _ParseDataSetBlobInfo(ChunkDataProcessor chunkDataProcessor, RawData BlobDataSetInfo,
            out RawData dsRawData, out Dictionary<string, RawData> outBlobContent)
        {
            dsRawData = null;
            outBlobContent = null;

            var xd = RawDataCompressor.DecompressXml(BlobDataSetInfo);
            var root = new SafeXmlNode(xd.DocumentElement);
            // The root name must match the one _PrepareBlobInfo writes.
            if (root.Node.Name != "DramevanDataWarehouse")
                throw new ArgumentException("Переданный результат имеет неизвестный формат.");

            var offset = 0;

            var dsNode = root.SelectSingleNode("DataSet");
            if (dsNode != null)
            {
                // A missing Size reads as 0 and a missing Compression as 1.
                var size = dsNode.ToInt32("./@Size", 0);
                var compression = dsNode.ToInt32("./@Compression", 1);
                dsRawData = chunkDataProcessor.GetData(compression, offset, size);
                offset += size;
            }

            foreach (XmlNode blobXmlNode in root.SelectNodes("Blob"))
            {
                var blob = new SafeXmlNode(blobXmlNode);

                var size = blob.ToInt32("./@Size", 0);
                var name = blob.ToString("./@Name", "");
                var compression = blob.ToInt32("./@Compression", 1);

                // outBlobContent stays null when the result has no Blob elements; a repeated name
                // keeps the last blob's data.
                if (outBlobContent == null)
                    outBlobContent = new Dictionary<string, RawData>();
                outBlobContent[name] = chunkDataProcessor.GetData(compression, offset, size);
                offset += size;
            }
        }

        public void CancelCommand(CommandParameters parameters)
        {
            RemoteCall(() => Channel.CancelCommand(SessionKey, parameters));
        }

        public void CommitTransaction(TransactionInfo transactionInfo)
        {
            RemoteCall(() => Channel.CommitTransaction(SessionKey, transactionInfo));
        }

        public void RollbackTransaction(TransactionInfo transactionInfo)
        {
            RemoteCall(() => Channel.RollbackTransaction(SessionKey, transactionInfo));
        }

        /// <summary>
        /// Either throws a client-side exception or returns, which lets RemoteCall retry. Typed
        /// faults are tested before CommunicationException because FaultException&lt;T&gt; derives
        /// from it; placed below that branch, they would be treated as connection losses.
        /// Exceptions outside these types, such as TimeoutException, are rethrown.
        /// </summary>
        protected void ProcessRemoteException(Exception ex, bool doNotThrow = false)
        {
            if (ex is FaultException<DatabaseFault>)
            {
                var fault = ((FaultException<DatabaseFault>)ex).Detail;
                throw new MssException(fault.Code, fault.Message, null);
            }
            if (ex is FaultException<SecurityFault>)
            {
                var fault = ((FaultException<SecurityFault>)ex).Detail;
                // Only these two codes try a relogin, whatever doNotThrow says; a successful
                // relogin returns, so the call is retried.
                if (fault.Code == SecurityFaultCode.InvalidSessionKey ||
                    fault.Code == SecurityFaultCode.ClientDataMismatch)
                {

                    if (TryToRelogin(fault.Message))
                        return;
                }
                throw new CommonException(fault.Message);
            }
            if (ex is FaultException<GeneralFault>)
            {
                throw new CommonException(((FaultException<GeneralFault>)ex).Detail.Message);
            }
            if (ex is FaultException<UpdateFault>)
            {
                throw new CommonException(((FaultException<UpdateFault>)ex).Detail.Message);
            }
            if (ex is CommunicationException)
            {
                // While retries remain, the error is swallowed. On the last retry, a relogin is
                // attempted only when a session exists.
                if (doNotThrow)
                    return;
                // DestinationUnreachableException
                // пытаемся заново открыть канал и переподключиться
                // если переподключение не получилось - повторяем попытку
                if (IsLoggedIn && TryToRelogin(ex.Message))
                    return;
                throw new CommonException("Ошибка соединения.", ex);
            }

            // по дефолту перебрасываем эксепшн обратно
            throw ex;
        }

        /// <summary>
        /// Up to 5 attempts, 2 s apart. The first 4 communication errors are retried silently; the
        /// 5th tries a relogin (or throws), and after a relogin the call is tried once more.
        /// </summary>
        protected TResult RemoteCall<TResult>(Func<TResult> func)
        {
            // count is decremented before each ProcessRemoteException, so failures 1–4 pass
            // doNotThrow true. Failure 5 passes false and leaves count at 0, so after a relogin
            // the loop runs a 6th time. A 6th failure leaves count at -1, and if
            // ProcessRemoteException returns, the loop ends in the exception below. The 2-second
            // sleep also follows a relogin.
            CheckLoggedIn();
            int count = 5;

            while (count >= 0)
            {
                try
                {
                    return func();
                }
                catch (Exception x)
                {
                    ProcessRemoteException(x, --count > 0);
                    Thread.Sleep(2000);
                }
            }

            throw new CommonException(
                "Не удается восстановить соединение с сервером.\r\nПопробуйте повторить операцию.");
        }

        /// <summary>
        /// Same retry loop as the generic overload, for calls without a result.
        /// </summary>
        protected void RemoteCall(Action action)
        {
            CheckLoggedIn();
            int count = 5;

            while (count >= 0)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception x)
                {
                    ProcessRemoteException(x, --count > 0);
                    Thread.Sleep(2000);
                }
            }

            throw new CommonException(
                "Не удается восстановить соединение с сервером.\r\nПопробуйте повторить операцию.");
        }
       #endregion

        /// <summary>
        /// Closes the client without taking _communicationObjectLock, then disposes both locks that
        /// the properties and calls above rely on.
        /// </summary>
        public virtual void Dispose()
        {
            _CloseServiceInstance();
            _communicationObjectLock.Dispose();

            SessionLock.Dispose();
        }
    }
}
