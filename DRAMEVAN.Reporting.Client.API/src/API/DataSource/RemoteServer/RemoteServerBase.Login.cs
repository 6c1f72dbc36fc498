/*
 * Implements login, logoff, ping, server-settings retrieval, user-action upload, coordination
 * decisions and decision-update downloads against a remote server. Most operations are split into
 * a worker and a done callback: _BeginTask wraps the arguments in a TaskData and runs the worker
 * through the delegate's BeginInvoke. The worker calls a WCF service proxy, stores either Result
 * or ResultException, and calls Done. The done method clears the matching task field, so the
 * operation can be started again, and then raises the matching event. A successful login stores
 * the _sessionKey that later calls send. A failed ping or upload closes the connection and raises
 * OnAfterConnectionUpdate.
 */
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Common.Helpers;
using System;

using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DevExpress.Xpo;
using System.Linq;
using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;

namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
    /// <summary> Базовый класс удаленного сервера  </summary>
    public abstract partial class RemoteServerBase
    {
        #region Авторизация и связанное
        /// <summary>
        /// Установка настроек соединения с использованием прокси
        /// </summary>
        private void _SetUsingOfDefaultProxy(System.ServiceModel.Channels.Binding binding)
        {
            // Only a WSHttpBinding gets proxy settings; any other binding type is passed over
            // unchanged.
            var bbinding = binding as WSHttpBinding;
            if (bbinding != null)
            {
                _SetUsingOfDefaultProxy(bbinding);
            }
        }

        /// <summary>
        /// Overload chosen once the binding is known to be a WSHttpBinding; it reads the connection
        /// settings held by ServerManager.
        /// </summary>
        private void _SetUsingOfDefaultProxy(WSHttpBinding httpBinding)
        {
            if (UseProxy)
            {
                // Replaces the process-wide WebRequest.DefaultWebProxy with one built from the
                // stored proxy login, password, address and port. Every request that relies on the
                // default proxy is affected, not only this binding.
                WebRequest.DefaultWebProxy = new Proxy(true, ServerManager.Settings.Connection.ProxyLogin, ServerManager.Settings.Connection.ProxyPassword,
                    ServerManager.Settings.Connection.ProxyAddress, ServerManager.Settings.Connection.ProxyPort);
                // Makes the binding use the default proxy that was just assigned.
                httpBinding.UseDefaultWebProxy = true;
                // The proxy credential type is switched to Basic only when proxy authentication is
                // enabled; otherwise the binding keeps the credential type it already had.
                if (ServerManager.Settings.Connection.UseProxyAuth)
                {
                    httpBinding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
                }
            }
            else
                httpBinding.UseDefaultWebProxy = false;
        }


        /// <summary>
        /// Логин на сервер
        /// </summary>
        /// <param name="loginData">Данные, которые передаются для авторизации</param>
        /// <param name="auxParams">Дополнительные параметры, которые передаются на сервер</param>
        public void LoginAsync(ILoginData loginData, Dictionary<string, string> auxParams = null)
        {
            // Clears the session key and the connected flag before the task starts, so the object
            // reports itself disconnected while login runs. Only _ProcessLoginResults sets them
            // again.
            _sessionKey = Guid.Empty;
            _isConnected = false;
            // A null auxParams gets an empty dictionary. Dictionary.Add throws ArgumentException
            // if the caller's dictionary already holds a "TargetServerId" key.
            if (auxParams == null)
                auxParams = new Dictionary<string, string>();
            auxParams.Add("TargetServerId", ServerId);
            // The same lock object serializes LoginSynchronously, so a synchronous login cannot
            // overlap the start of an asynchronous one.
            lock (_syncOperationLock)
            {
                // The task parameters become [loginData, auxParams]. _GetLoginParams reads index 0
                // and _LoginAsync reads index 1, so this order must not change.
                _curAsyncTask = _BeginTask(_LoginAsync, _LoginDone, loginData, auxParams);
            }
        }

        /// <summary>
        /// Вход в систему, результат сохранение в саму архитектуру, в объект Service воутри нее
        /// </summary>
        /// <param name="loginData">Данные по авторизации</param>
        /// <param name="processLoginResults">Вызывать ли process, по дефолту true</param>
        public UserSessionInfo LoginSynchronously(ILoginData loginData, bool processLoginResults = true)
        {
            // Refuses to run while an asynchronous login is pending; _curAsyncTask is reset to
            // null only in _LoginDone.
            if (_curAsyncTask != null)
                throw new Exception("Параллельное выполнение асинхронной операции");
            UserSessionInfo usi;
            lock (_syncOperationLock)
            {
                try
                {
                    // Passes no additional parameters, so no TargetServerId is sent.
                    // finishConnectionState is false, so IsConnecting stays true until the finally
                    // block below has run after the results are processed.
                    usi = _Login(loginData, null, false);
                    if (processLoginResults)
                    {
                        // With processLoginResults false, the UserSessionInfo is returned without
                        // storing the session key, user details or connected flag.
                        _ProcessLoginResults(usi);
                    }
                }
                finally
                {
                    // Runs even when _Login or _ProcessLoginResults throws, so a failed
                    // synchronous login never leaves IsConnecting set.
                    IsConnecting = false;
                }
            }
            return usi;
        }

        /// <summary>
        /// Авторизация на сервере по переданным данным авторизации.
        /// </summary>
        /// <param name="loginData">Данные, которые передаются для авторизации</param>
        /// <param name="additionalParams">Дополнительные параметры для отправки на сервер.</param>
        /// <returns>
        /// Информация о сессии пользователя, полученная с сервера
        /// </returns>
        /// <exception cref="Exception">
        /// Генерируется, если основная служба сервера не проинициализирована или данные авторизации имеют неожиданный тип.
        /// </exception>
        private UserSessionInfo _Login(ILoginData loginData, Dictionary<string, string> additionalParams = null, bool finishConnectionState = true)
        {
            // Stays null if loginData.Type matches neither case below. The asynchronous path then
            // reports an unsupported server response format, and the synchronous path passes null
            // to _ProcessLoginResults, which throws.
            UserSessionInfo usi = null;
            try
            {
                // Set before any work, so observers see the connecting state even if building the
                // parameters fails.
                IsConnecting = true;
                // Additional parameters overwrite same-named keys through the indexer. For
                // example, a "TargetServerId" produced by FillParametrs is replaced by the value
                // LoginAsync added.
                var parameters = loginData.FillParametrs();
                // An exception while merging is only logged; login continues with whatever keys
                // were merged before the failure.
                if (additionalParams != null)
                    try
                    {
                        foreach (var updateParam in additionalParams)
                        {
                            parameters[updateParam.Key] = updateParam.Value;
                        }
                    }
                    catch (Exception ex)
                    { Logger.Application.Error(Errors.FormatError(ex, "Application")); }

                // Checked after the parameters are built. A missing service therefore fails here
                // and never reaches the login call.
                if (ServiceManagerService == null)
                    throw new Exception("Основная служба сервера не проинициализирована");

                // The declared Type selects the service method, and the object's runtime type must
                // match it. For example, Type Esia with a DramevanLoginData instance throws the
                // unexpected-type exception.
                switch (loginData.Type)
                {
                    case LoginType.Dramevan:
                        var dramevanLoginData = loginData as DramevanLoginData;
                        if (dramevanLoginData == null)
                            throw new Exception("Неожиданный тип данных авторизации.");
                        // Sends the login and the password hash, not a plain password, together
                        // with the merged parameter dictionary.
                        usi = ServiceManagerService.Login(dramevanLoginData.Login, dramevanLoginData.PasswordHash, parameters);
                        break;
                    case LoginType.Esia:
                        var esiaLoginData = loginData as EsiaLoginData;
                        if (esiaLoginData == null)
                            throw new Exception("Неожиданный тип данных авторизации.");
                        // ESIA login sends only the session Guid and the parameters; no login name
                        // is involved.
                        usi = ServiceManagerService.LoginEsia(esiaLoginData.SessionGuid, parameters);
                        break;
                }

                // Сразу после входа закрываем канал, чтобы случайно не вызвать прочие методы

                _CloseChannel(ServiceManagerService.InnerChannel);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The asynchronous path uses the default true and resets the flag here.
                // LoginSynchronously passes false and resets it itself, after processing.
                if (finishConnectionState)
                {
                    IsConnecting = false;
                }
            }
            return usi;
        }

        /// <summary>
        /// Асинхронное выполнение операции авторизации
        /// </summary>
        /// <param name="taskData">Временные параметры выполнения задачи</param>
        protected void _LoginAsync(TaskData taskData)
        {
            try
            {
                // Throws if the task parameters are empty or index 0 is not ILoginData. The
                // general catch below turns that into ResultException.
                var loginData = _GetLoginParams(taskData);
                // Index 1 is the auxParams dictionary LoginAsync placed there. A non-dictionary
                // value becomes null through the as-cast, and login proceeds without extras.
                var parameters = (object[])taskData.Parameters;
                // The TaskData was built with _SetStatus as its status callback, so this text
                // reaches the status channel that OnStatusUpdate subscribers follow.
                taskData.SetStatus("Вход в систему...");
                taskData.Result = _Login(loginData, parameters[1] as Dictionary<string, string>);
            }
            catch (FaultException<DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault> securityFault)
            {
                // Security faults are rewrapped as a plain Exception carrying only the fault
                // detail's message. Its InnerException is null, so _LoginDone shows exactly this
                // detail text.
                taskData.ResultException = new Exception(securityFault.Detail.Message);
            }
            catch (FaultException<CertificateInvalidFault> certFault)
            {
                // Certificate faults are handled the same way: only the detail message survives
                // into the result.
                taskData.ResultException = new Exception(certFault.Detail.Message);
            }
            catch (CommunicationException commEx)
            {
                // Stored unchanged, so _LoginDone can show the message of the underlying transport
                // error from InnerException when there is one.
                taskData.ResultException = commEx;
            }
            catch (Exception ex)
            {
                taskData.ResultException = ex;
            }
            finally
            {
                // Cleared on every outcome, success or failure, before Done signals completion.
                IsConnecting = false;
            }
            // Placed after the try block, so Done is called exactly once whichever branch ran.
            taskData.Done();
        }

        /// <summary>
        /// Выполняется по окончании попытки авторизации на сервере. Возвращает информацию в вызывающие объекты - формы входа и главной
        /// </summary>
        /// <param name="result">Данные результата выполнения задачи</param>
        protected void _LoginDone(Object result)
        {
            // Cleared first, even when the result is not a TaskData, so LoginSynchronously and a
            // new LoginAsync are unblocked however this callback exits.
            _curAsyncTask = null;
            //ignгnore previous status messages
            _SetStatus(string.Empty);
            // A result that is not a TaskData ends the callback silently; neither login event is
            // raised.
            TaskData taskData = result as TaskData;
            if (taskData == null)
                return;

            // No exception means the service call returned; the Result may still be null or of
            // another type.
            if (taskData.ResultException == null)
            {
                // Keeps the login data for later use; Logoff clears it.
                _loginUserData = _GetLoginParams(taskData);
                var usi = taskData.Result as UserSessionInfo;
                if (usi != null)
                {
                    // Stores the session and parses server messages. The event is raised with true
                    // here even if a message of severity "ERRR" reset the connected flag;
                    // subscribers see that only through the messages and IsConnected.
                    var authMessages = _ProcessLoginResults(usi);
                    // IsMainServer selects the event. LoggedInServer arguments additionally carry
                    // ServerId.
                    if (IsMainServer)
                        _OnLoggedInMainServer(true, authMessages);
                    else
                        _OnLoggedInServer(true, authMessages);
                }
                else
                {
                    // Reached when the service returned something other than UserSessionInfo, or
                    // nothing at all, for example when loginData.Type matched neither switch case
                    // in _Login.
                    if (IsMainServer)
                        _OnLoggedInMainServer(false, new AuthMessage("ERRR", "FAIL", "Неподдерживаемый формат ответа сервера. Обратитесь, пожалуйста, в службу поддержки."));
                    else
                        _OnLoggedInServer(false, new AuthMessage("ERRR", "FAIL", "Неподдерживаемый формат ответа сервера. Обратитесь, пожалуйста, в службу поддержки."));
                }
            }
            else
            {
                // The message shown prefers InnerException. For example, a CommunicationException
                // wrapping a socket error reports the socket error's text, while a rewrapped
                // security fault reports its detail message.
                if (taskData.ResultException is CommunicationException)
                {
                    if (IsMainServer)
                        _OnLoggedInMainServer(false, new AuthMessage("ERRR", "FAIL", taskData.ResultException.InnerException?.Message ?? taskData.ResultException.Message));
                    else
                        _OnLoggedInServer(false, new AuthMessage("ERRR", "FAIL", taskData.ResultException.InnerException?.Message ?? taskData.ResultException.Message));
                }
                else
                {
                    if (IsMainServer)
                        _OnLoggedInMainServer(false, new AuthMessage("ERRR", "FAIL", taskData.ResultException.InnerException?.Message ?? taskData.ResultException.Message));
                    else
                        _OnLoggedInServer(false, new AuthMessage("ERRR", "FAIL", taskData.ResultException.InnerException?.Message ?? taskData.ResultException.Message));
                }
            }
        }

        /// <summary>
        /// Applies a server login response to this instance and returns the server messages that
        /// have a recognised severity, for the login events.
        /// </summary>
        private List<AuthMessage> _ProcessLoginResults(UserSessionInfo usi)
        {
            // A null response is an error here. The asynchronous path avoids it by checking for
            // null first; the synchronous path can reach it.
            if (usi == null)
                throw new NullReferenceException("usi");
            // The session key is stored before the XML is parsed, so a parse exception below
            // leaves this instance with a key and the connected flag set.
            _sessionKey = usi.SessionKey;
            List<AuthMessage> resultMessages = new List<AuthMessage>();
            // Set to true first, so that any "ERRR" message in the loop below can turn it back
            // off.
            _isConnected = true;
            InitServerTime();

            // With empty ServiceInfo the user fields keep their previous values and an empty
            // message list is returned.
            if (!Utils.IsEmpty(usi.ServiceInfo))
            {
                // XDocument.Parse throws XmlException on malformed text. That exception leaves
                // this method and reaches the caller.
                XElement roootElement = XDocument.Parse(usi.ServiceInfo).Root;
                XElement userInfoElement = roootElement.Element("userInfo");
                // Without a userInfo element, all user and participant fields keep the values from
                // any earlier login.
                if (userInfoElement != null)
                {
                    _login = XmlUtils.SafeGetAttribute(userInfoElement, "userLogin", string.Empty);
                    _userDescription = XmlUtils.SafeGetAttribute(userInfoElement, "userDescription", string.Empty);
                    _participantDescription = XmlUtils.SafeGetAttribute(userInfoElement, "participantDescription", string.Empty);
                    _participantGuid = XmlUtils.SafeGetAttribute(userInfoElement, "participantGUID", string.Empty);
                    // SafeGetAttribute takes a typed default, here 0. Missing or unparsable
                    // attributes fall back to these defaults.
                    _childCount = XmlUtils.SafeGetAttribute(userInfoElement, "childCount", 0);
                    // When the attribute is absent, the document-store address falls back to this
                    // fixed template.
                    _docStoreUri = XmlUtils.SafeGetAttribute(userInfoElement, "suriValue",
                        "https://documents.example/disclo/get_file?p_guid={GUID}");
                    _canSignWithOutCert = XmlUtils.SafeGetAttribute(userInfoElement, "useNoCert", false);
                    // Passing the current quota as the default means a missing attribute leaves
                    // the quota unchanged instead of resetting it.
                    _storageFileSizeQuota = XmlUtils.SafeGetAttribute(userInfoElement, "storageFileSizeQuota", _storageFileSizeQuota);

                }
                // Получение параметров альтернативного сервера
                XElement alternateServerElement = roootElement.Element("alternateServer");
                // Alternate-server settings are overwritten only when the element exists;
                // otherwise the previous address and flags remain.
                if (alternateServerElement != null)
                {
                    _alternateServerSettings.Address = XmlUtils.SafeGetAttribute(alternateServerElement, "address", string.Empty);
                    _alternateServerSettings.UseAlternate = XmlUtils.SafeGetAttribute(alternateServerElement, "useAlternate", false);
                    _alternateServerSettings.UseBasicHttpBinding = XmlUtils.SafeGetAttribute(alternateServerElement, "useBasicHttpBinding", false);
                }

                //message from server
                foreach (var elemAuthMsg in roootElement.Elements("authMessage"))
                {
                    // Attributes missing from an authMessage element are read as empty strings.
                    var severity = XmlUtils.SafeGetAttribute(elemAuthMsg, "severity", string.Empty);
                    var code = XmlUtils.SafeGetAttribute(elemAuthMsg, "code", string.Empty);
                    var message = XmlUtils.SafeGetAttribute(elemAuthMsg, "message", string.Empty);
                    // Messages whose severity is in RemoteSeverity.All are returned and logged at
                    // a matching level. Any other message with non-empty text is only logged at
                    // info level and is not returned.
                    if (RemoteSeverity.All.Contains(severity))
                    {
                        resultMessages.Add(new AuthMessage(severity, code, message));
                        // Any single "ERRR" message marks the session as not connected, even
                        // though the session key was already stored.
                        if (severity == "ERRR")
                        {
                            _isConnected = false;
                            Logger.Services.ErrorFormat("{0}: {1}", code, message);
                        }
                        else if (severity == "WARN")
                            Logger.Services.WarnFormat("{0}: {1}", code, message);
                        else
                            Logger.Services.InfoFormat("{0}: {1}", code, message);
                    }
                    else if (!Utils.IsEmpty(message))
                        Logger.Services.InfoFormat("{0}: {1}", code, message);
                }

            }
            // Returned in document order; the list is empty when ServiceInfo was empty or held no
            // recognised messages.
            return resultMessages;
        }

        /// <summary>
        /// Событие, информирующее об окончании авторизации на основном сервере
        /// </summary>
        public event LoggedInEventHandler LoggedInMainServer;

        /// <summary>
        /// Событие, информирующее об окончании авторизации на любом другом сервере
        /// </summary>
        public event LoggedInServerEventHandler LoggedInServer;

        /// <summary>
        /// Оповествет зарегистрированные объекты об окончании авторизации на сервере
        /// </summary>
        /// <param name="succeeded">Флаг удачной авторизации</param>
        protected virtual void _OnLoggedInMainServer(bool succeeded, List<AuthMessage> messages)
        {
            // Checking for null avoids invoking an event that has no subscribers.
            if (LoggedInMainServer != null)
            {
                LoggedInMainServer(this, new LoggedInEventArgs(succeeded, messages));
            }
        }

        /// <summary>
        /// Wraps a single message in a one-element list, so subscribers always receive a list
        /// whichever overload was used.
        /// </summary>
        protected virtual void _OnLoggedInMainServer(bool succeeded, AuthMessage message)
        {
            if (LoggedInMainServer != null)
            {
                LoggedInMainServer(this, new LoggedInEventArgs(succeeded, new List<AuthMessage>(1) { message }));
            }
        }

        /// <summary>
        /// Оповествет зарегистрированные объекты об окончании авторизации на сервере
        /// </summary>
        /// <param name="succeeded">Флаг удачной авторизации</param>
        protected virtual void _OnLoggedInServer(bool succeeded, List<AuthMessage> messages)
        {
            if (LoggedInServer != null)
            {
                // Includes ServerId so that a handler shared by several servers can tell which one
                // finished logging in.
                LoggedInServer(this, new LoggedInServerEventArgs(succeeded, messages, ServerId));
            }
        }

        /// <summary>
        /// Single-message form of the overload above, used for the failure results built in
        /// _LoginDone.
        /// </summary>
        protected virtual void _OnLoggedInServer(bool succeeded, AuthMessage message)
        {
            if (LoggedInServer != null)
            {
                LoggedInServer(this, new LoggedInServerEventArgs(succeeded, new List<AuthMessage>(1) { message }, ServerId));
            }
        }

        /// <summary>
        /// Получить данные авторизации (логин и пароль) как зашли на сервер. Вызывать следует только после события LoggedIn
        /// </summary>
        private ILoginData _GetLoginParams(TaskData taskData)
        {
            // The cast throws InvalidCastException if Parameters is not an object array. Null or
            // empty arrays throw the explicit exception below.
            object[] args = (object[])taskData.Parameters;
            if (args == null || !args.Any())
                throw new Exception("Ошибка при авторизации. Пустой перечень передаваемых параметров");
            // Only element 0 is inspected, and it must implement ILoginData.
            var result = args[0] as ILoginData;
            if (result == null)
                throw new Exception("Ошибка при авторизации. Входные параметры не содержат нужной информации для авторизации");
            return result;
        }

        /// <summary>
        /// Отключение от сервера (разлогин)
        /// </summary>
        public void Logoff()
        {
            // Stored login data and the status are reset only when connected, but CloseConnection
            // is called in either case.
            if (IsConnected)
            {
                _loginUserData = null;
                _userDescription = string.Empty;
                _UpdateStatus(false, string.Empty);
            }
            CloseConnection();
        }

        #endregion

        #region Отправка данных о пользователе (посещении справочника)

        /// <summary>
        /// Отправка данных о пользователе (посещении справочника)
        /// </summary>
        public void UploadUserDataAsync()
        {
            // A call while an upload is pending is ignored, not queued; the field is reset only in
            // _UploadUserDataDone.
            if (_uploadUserDataAsyncTask == null)
                _uploadUserDataAsyncTask = _BeginTask(_UploadUserDataAsync, _UploadUserDataDone);
        }

        /// <summary>
        /// Асинхронная передача данных о пользователе (посещении справочника)
        /// </summary>
        /// <param name="taskData">Данные запущенной задачи</param>
        private void _UploadUserDataAsync(TaskData taskData)
        {
            try
            {
                // With nothing to report, Result is true and Parameters is still the empty array
                // from _BeginTask. The done callback then stops at its length check and marks
                // nothing.
                var actions = ServerManager.InfoUserManager.GetNotReportedUserActions(this);
                if (actions == null || actions.Count == 0)
                {
                    taskData.Result = true;
                    taskData.Done();
                    return;
                }
                // Replaces the task parameters with the action list, so the done callback marks
                // exactly the actions that were sent.
                taskData.Parameters = new object[] { actions };

                var xmlData = ServerManager.InfoUserManager.GetXmlDescription(actions);
                // The XML description is compressed before upload, and the current _sessionKey
                // identifies the session.
                var compressedData = Utils.CompressString(xmlData);
                taskData.Result = GeneralManagerService.GeneralUploadData(_sessionKey, compressedData, null);
                taskData.Done();
            }
            catch (Exception ex)
            {
                // Logged here, and the done callback then closes the connection because
                // ResultException is set.
                LogCommonError(ex);
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Окончание передачи данных о пользователе (посещении справочника)
        /// </summary>
        /// <param name="result">Данные результата выполнения задачи</param>
        private void _UploadUserDataDone(Object result)
        {
            _uploadUserDataAsyncTask = null;
            TaskData taskData = result as TaskData;

            // A null task or a failed upload goes to the else branch, which closes the connection.
            if (taskData != null && taskData.ResultException == null)
            {
                // A result that is not true leaves every action unmarked, so none of them is
                // recorded as reported.
                if (SafeConvert.ToBoolean(taskData.Result))
                {
                    // Отмечаем посещения как уже сообщенные
                    var parameters = (object[])taskData.Parameters;
                    if (parameters == null || parameters.Length == 0)
                        return;
                    // The cast expects the List<UserAction> stored by _UploadUserDataAsync; any
                    // other type throws InvalidCastException here.
                    foreach (var item in (List<UserAction>)parameters[0])
                    {
                        // Each action is identified by its entity code, state code and Guid when
                        // it is marked as reported.
                        ServerManager.InfoUserManager.MarkAsReported(this, item.EntityCode, item.StateCode, item.Guid);
                    }
                }
            }
            else
            {
                CloseConnection();
                if (OnAfterConnectionUpdate != null)
                    OnAfterConnectionUpdate(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Проверка состояния соединения с сервером

        /// <summary>
        /// Проверка состояния соединения с сервером, запуск асинхронной задачи и выход
        /// </summary>
        internal void PingAsync()
        {
            // The session key is captured when the task starts. A call while a ping is pending is
            // ignored.
            if (_pingAsyncTask == null)
                _pingAsyncTask = _BeginTask(_PingAsync, _PingDone, _sessionKey);
        }

        /// <summary>
        /// Асинхронная проверка работоспособности сервера
        /// </summary>
        private void _PingAsync(TaskData taskData)
        {
            try
            {
                var parameters = (object[])taskData.Parameters;
                // The ping result is later converted to Int32 and published as the ping interval.
                taskData.Result = ServiceManagerService.Ping((Guid)parameters[0]);
                _CloseChannel(ServiceManagerService.InnerChannel);
                taskData.Done();
            }
            catch (Exception ex)
            {
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Событие, вызываемое при изменении интевала ping-сервера.
        /// </summary>
        public event EventHandler OnPingIntervalChanged;

        /// <summary>
        /// Окончание проверки состояния соединения с сервером
        /// </summary>
        /// <param name="result">Данные результата выполнения задачи</param>
        private void _PingDone(Object result)
        {
            _pingAsyncTask = null;
            TaskData taskData = result as TaskData;
            if (taskData != null)
            {
                // Receives null on success and the exception on failure, and is called before
                // either branch below.
                UpdateConnectionState(taskData.ResultException);

                if (taskData.ResultException == null)
                {
                    // Raised after every successful ping, even when the interval has not changed.
                    if (OnPingIntervalChanged != null)
                        OnPingIntervalChanged(this, new PingIntervalChangeEventArgs(SafeConvert.ToInt32(taskData.Result)));
                }
                else
                {
                    // After a failed ping, the connection is closed and then
                    // OnAfterConnectionUpdate tells subscribers that the state changed.
                    CloseConnection();
                    if (OnAfterConnectionUpdate != null)
                        OnAfterConnectionUpdate(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Получение параметров сервера
        /// <summary>
        /// Получение параметров сервера по информационному коду.
        /// </summary>
        /// <param name="serverInfoCode">Информационный код</param>
        internal void GetServerSettingsAsync(int serverInfoCode)
        {
            // A call while a request is pending is ignored. The code travels as the only task
            // parameter.
            if (_serverSettingsAsyncTask == null)
                _serverSettingsAsyncTask = _BeginTask(_GetServerSettingsAsync, _GetServerSettingsDone, serverInfoCode);
        }

        /// <summary>
        /// Асинхронная операция получения параметров
        /// </summary>
        /// <param name="taskData">Данные запущенной задачи</param>
        private void _GetServerSettingsAsync(TaskData taskData)
        {
            try
            {
                var parameters = (object[])taskData.Parameters;
                // Without a service, the Result is null and no exception is set. The done callback
                // then raises no event at all, because null is not a ServerInfo.
                if (ServiceManagerService == null)
                {
                    taskData.Result = null;
                    taskData.Done();
                    return;
                }
                // Parameter 0 is unboxed as int, matching what GetServerSettingsAsync passed.
                taskData.Result = ServiceManagerService.GetServerInfo((int)parameters[0]);
                _CloseChannel(ServiceManagerService.InnerChannel);
                taskData.Done();
            }
            catch (Exception ex)
            {
                LogCommonError(ex);
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Окончание загрузки параметров сервера
        /// </summary>
        /// <param name="result">Данные результата выполнения задачи</param>
        private void _GetServerSettingsDone(Object result)
        {
            _serverSettingsAsyncTask = null;
            TaskData taskData = result as TaskData;

            // A success whose result is not a ServerInfo raises nothing; only failures raise the
            // event with false.
            if (taskData != null && taskData.ResultException == null)
            {
                var serverInfo = taskData.Result as ServerInfo;
                if (serverInfo != null)
                    _OnGotServerSettings(true, serverInfo);
            }
            else
            {
                _OnGotServerSettings(false, null);
            }

        }
        #endregion

        #region Координация

        /// <summary>
        /// Вызов веб-метода, принятие решения комиссией
        /// </summary>
        public void CoordinationCoordinate(String fileId, String action, String comments)
        {
            // Parameters are stored in the order fileId, action, comments, session key, and the
            // worker reads them back by these indexes.
            if (_coordinationCoordinateAsyncTask == null)
                _coordinationCoordinateAsyncTask = _BeginTask(_CoordinationCoordinateAsync, _CoordinationCoordinateDone, fileId, action, comments, _sessionKey);
        }

        /// <summary>
        /// Вызов веб-метода, принятие решения комиссией
        /// </summary>
        private void _CoordinationCoordinateAsync(TaskData taskData)
        {
            try
            {
                var parameters = (object[])taskData.Parameters;
                string fileid = (string)parameters[0];
                string action = (string)parameters[1];
                string comments = (string)parameters[2];
                // The session key is the one captured when the task started, not the current field
                // value.
                Guid sessionKey = (Guid)parameters[3];

                // The file Guid, action and comment go to the generic ProcessAction call under
                // these fixed keys, with the action type set by the "Action" entry.
                var parametersDict = new Dictionary<String, String>
                {
                    {"Action", "CRDN"},
                    {"CRDN_ACTION", action},
                    {"CRDN_FILEGUID", fileid},
                    {"CRDN_COMMENT", comments},
                };

                taskData.Result = ServiceManagerService.ProcessAction(sessionKey, parametersDict);
                _CloseChannel(ServiceManagerService.InnerChannel);
                taskData.Done();
            }
            catch (Exception ex)
            {
                LogCommonError(ex);
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Вызов веб-метода, принятие решения комиссией
        /// </summary>
        private void _CoordinationCoordinateDone(object result)
        {
            // Cleared first, so a new coordination request can start even from inside an event
            // handler.
            _coordinationCoordinateAsyncTask = null;
            TaskData taskData = result as TaskData;

            // Success requires both no exception and a ChangesProcessingResult; every other
            // outcome falls through to the false call with a null result.
            if (taskData != null && taskData.ResultException == null)
            {
                var xmlResultObj = taskData.Result as ChangesProcessingResult;
                if (xmlResultObj != null)
                {
                    _OnGotProcessActionResult(true, xmlResultObj);
                    return;
                }
            }
            _OnGotProcessActionResult(false);
        }

        #endregion
        #region Информация для фильтрации - по поставщику

        /// <summary>
        /// Событие выполнения загрузки обновлений
        /// </summary>
        public event GotUpdatesEventHandler GotUpdates;

        /// <summary>
        /// Выполнить событие выполнения закачки обновлений
        /// </summary>
        protected void _OnGotUpdates(bool succeded, string message, UpdateType updateType)
        {
            // Event arguments carry this server, the success flag, the message and the update
            // type.
            if (GotUpdates != null)
                GotUpdates(this, new GotUpdatesEventArgs(this, succeded, message, updateType));
        }

        /// <summary>
        /// Событие выполнения загрузки обновлений
        /// </summary>
        public event GotUpdatesEventHandler GotCertificatesUpdates;

        /// <summary>
        /// Выполнить событие выполнения закачки обновлений
        /// </summary>
        protected void _OnGotCertificateUpdates(bool succeded, string message)
        {
            // Certificate updates use the same argument type, always with UpdateType.Common.
            if (GotCertificatesUpdates != null)
                GotCertificatesUpdates(this, new GotUpdatesEventArgs(this, succeded, message, UpdateType.Common));
        }

        /// <summary>
        /// Событие установки статуса обновлений
        /// </summary>
        public event UpdatesStatusEventHandler SetUpdatesStatus;

        /// <summary>
        /// Выполнить событие установки статуса обновлений
        /// </summary>
        /// <param name="dataType">Тип данных, для которых устанавливается статус</param>
        /// <param name="statusValue">Значение статуса</param>
        protected void _OnSetUpdatesStatus(String dataType, Object statusValue)
        {
            // Passes the data type and status value through, together with this server as the
            // source.
            if (SetUpdatesStatus != null)
                SetUpdatesStatus(this, new UpdatesStatusEventArgs(dataType, statusValue, this));
        }

        #endregion

        #region Общие функции

        /// <summary>
        /// Запуск задачи
        /// </summary>
        /// <param name="asyncTask">Исполняемое действие</param>
        /// <param name="doneCallBack">Выполняемое действие</param>
        /// <param name="parameters">Параметры, передаваемые в исполняемое действие</param>
        protected IAsyncResult _BeginTask(AsyncTaskHandler asyncTask, SendOrPostCallback doneCallBack, params object[] parameters)
        {
            // The TaskData holds the parameters, the done callback and _SetStatus for status
            // reports from the worker.
            TaskData data = new TaskData(parameters, doneCallBack, _SetStatus);
            // BeginInvoke runs the worker on a thread-pool thread. Callers keep the returned
            // IAsyncResult only as a non-null marker that the operation is running.
            return asyncTask.BeginInvoke(data, null, null);
        }

        /// <summary>
        /// Событие изменения статуса связи (получения данных с сервера)
        /// </summary>
        public event EventHandler OnStatusUpdate;

        /// <summary>
        /// Установка нового статуса связи (получения данных с сервера)
        /// </summary>
        protected void _SetStatus(object status)
        {
            SafeConvert.ToString(status);
            // The status is converted to a string before it is passed to the event arguments.
            if (OnStatusUpdate != null)
                OnStatusUpdate(this, new StatusUpdateEventArgs(SafeConvert.ToString(status)));
        }

        /// <summary>
        /// Событие ответа с сервера на выполнение команды "получение настроек сервера".
        /// </summary>
        internal event GotServerSettingsEventHandler GotServerSettings;

        /// <summary>
        /// Событие ответа с сервера на выполнение команды "получение настроек сервера".
        /// </summary>
        protected void _OnGotServerSettings(bool succeded, ServerInfo info)
        {
            // The ServerInfo is null whenever succeded is false.
            if (GotServerSettings != null)
                GotServerSettings(this, new GotServerSettingsEventArgs(succeded, info));
        }

        /// <summary>
        /// Событие ответа с сервера на выполнение "решения координационной комиссией".
        /// </summary>
        public event GotProcessActionResultEventHandler GotProcessActionResult;

        /// <summary>
        /// Событие ответа с сервера на выполнение "решения координационной комиссией".
        /// </summary>
        protected void _OnGotProcessActionResult(bool succeeded)
        {
            // Forwards with a null result, so subscribers receive a null result on every failure.
            _OnGotProcessActionResult(succeeded, null);
        }

        protected void _OnGotProcessActionResult(bool succeeded, ChangesProcessingResult result)
        {
            if (GotProcessActionResult != null)
                GotProcessActionResult(this, new GotProcessActionResultEventArgs(succeeded, result));
        }

        /// <summary>
        /// Returns false only for a FormatException. A null id makes the Guid constructor throw
        /// ArgumentNullException, which is not caught here.
        /// </summary>
        protected bool _CheckGuid(String id)
        {
            Guid temp;
            try
            {
                temp = new Guid(id);
            }
            catch (FormatException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Событие начала отправки данных
        /// </summary>
        public event ReportProgressStartEventHandler ReportProgressStart;

        /// <summary>
        /// Выполнить событие начала отправки данных
        /// </summary>
        protected void _OnReportProgressStart(Guid id, ReportProgressStartEventArgs.ProgressType type, int min, int max)
        {
            // Ranges with max less than or equal to min raise no start event. For example, min 0
            // and max 0 is skipped.
            if (max <= min)
                return;
            if (ReportProgressStart != null)
                ReportProgressStart(this, new ReportProgressStartEventArgs(id, type, min, max));
        }

        /// <summary>
        /// Событие передачи данных
        /// </summary>
        public event ReportProgressEventHandler ReportProgress;

        /// <summary>
        /// Выполнить событие передачи данных
        /// </summary>
        protected void _OnReportProgress(Guid id, int current, ReportProgressStartEventArgs.ProgressType type)
        {
            // Reports the current position for the operation with the given id and type.
            if (ReportProgress != null)
                ReportProgress(this, new ReportProgressEventArgs(id, current, type));
        }

        protected void _CloseChannel(IChannel channel)
        {
        }

        /// <summary>
        /// Ожидание окончания операции xpo - загрузка
        /// </summary>
        /// <param name="lockObj">Объект, для блокировки</param>
        /// <param name="onDone">Выполняемое действие по окончании ожидания</param>
        /// <param name="obj">Объект xpo, для загрузки которого задается время ожидания</param>
        private void _LockExecutionTillXpoLoading(Object lockObj, ObjectManipulationEventHandler onDone, XPCustomObject obj)
        {
            // The handler is attached only while the session is loading objects. The lock is taken
            // in every case.
            if (obj.Session.IsObjectsLoading)
            {
                obj.Session.ObjectLoaded += onDone;
            }
            // Monitor.Enter blocks until lockObj is free, and the lock must later be released with
            // Monitor.Exit on this same thread.
            Monitor.Enter(lockObj);
        }

        /// <summary> Ожидание окончания операции xpo - сохранения </summary>
        private void _LockExecutionTillXpoSaving(Object lockObj, ObjectManipulationEventHandler onDone, XPCustomObject obj)
        {
            // Same pattern as the loading variant: onDone is attached to ObjectSaved only while a
            // save is in progress.
            if (obj.Session.IsObjectsSaving)
            {
                obj.Session.ObjectSaved += onDone;
            }
            Monitor.Enter(lockObj);
        }

        private void _LockExecutionTillLongXpoOpCompleted(XPCustomObject obj)
        {
        }

        ///<summary>
        /// Запуск асинхронного сохранения транзакции объекта xpo
        ///</summary>
        ///<param name="obj">Объект xpo, для которого запускается сохранение</param>
        private void _CommitTransaction(XPCustomObject obj)
        {
            // Runs the commit on a new thread without waiting. Such a thread is a foreground
            // thread by default, so the process stays alive until the commit finishes.
            Thread theTread = new Thread(_CommitTransactionDo);
            theTread.Start(obj);
        }

        ///<summary>
        /// Собственно сохранение транзакции объекта xpo
        ///</summary>
        ///<param name="obj">Объект xpo, для которого запускается сохранение</param>
        private void _CommitTransactionDo(Object obj)
        {
            XPCustomObject co = obj as XPCustomObject;
            // Commits only if the argument is an XPCustomObject whose session has an open
            // transaction; otherwise nothing happens.
            if (co != null && co.Session.InTransaction)
                co.Session.CommitTransaction();
        }

        ///<summary>
        /// Логирование общих ошибок
        ///</summary>
        ///<param name="ex">Исключение</param>
        public void LogCommonError(Exception ex)
        {
            Logger.Application.Error(Errors.FormatError(ex, UserSessionInfo));
        }

        /// <summary>
        /// Метод для вызова сервисов с авторизацией через прокси (нужно для загрузки  данных)
        /// </summary>
        /// <param name="serviceAction"></param>
        protected void InvokeWithProxyPreAuthentificate(Action<FileTransferingProxyClient> serviceAction)
        {
            var service = FileTransferingProxyService;
            // The header is added by hand only when both a proxy and proxy authentication are
            // enabled; otherwise the action runs on the service directly.
            if (UseProxy && ServerManager.Settings.Connection.UseProxyAuth)
            {
                var httpRequestProperty = new HttpRequestMessageProperty();
                var proxy = WebRequest.DefaultWebProxy;
                // Reads the Basic credentials for the service's listen address from the default
                // proxy set in _SetUsingOfDefaultProxy.
                var credentials = proxy.Credentials.GetCredential(new Uri(service.Endpoint.ListenUri.AbsoluteUri), "Basic");
                // Builds the Basic header from "user:password" in ASCII and Base64, so user a with
                // password b gives "Basic YTpi". ASCII encoding turns non-ASCII characters into
                // question marks.
                httpRequestProperty.Headers[HttpRequestHeader.ProxyAuthorization] = "Basic " +
                                                                                        Convert.ToBase64String(Encoding.ASCII.GetBytes(credentials.UserName + ":" + credentials.Password));
                // The outgoing message property applies only to calls made inside this scope, so
                // the action must make its service calls before the scope is disposed.
                using (new OperationContextScope(_fileTransferingService.InnerChannel))
                {
                    OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = httpRequestProperty;
                    // A null action opens the scope but sends nothing.
                    if (serviceAction != null)
                        serviceAction(service);
                }
            }
            else
            {
                if (serviceAction != null)
                    serviceAction(service);
            }
        }
        #endregion

        #region решения

        public void GetDecisionUpdatesAsync()
        {
            // While disconnected, nothing is requested and no event is raised.
            if (!IsConnected)
                return;

            var parameters = new Dictionary<string, string>();

            parameters.Add("RequestType", "Decision");
            // The server receives the time of the last decision update as text, so it returns only
            // newer changes.
            parameters.Add("Timestamp", LastDecisionUpdateTimeStamp.ToString());

            // The parameter dictionary above is built even when a request is already pending; it
            // is used only when a new task starts.
            if (_getDecisionUpdatesAsyncTask == null)
                _getDecisionUpdatesAsyncTask = _BeginTask(_GetDecisionUpdatesAsync, _GetDecisionUpdatesDone, _sessionKey, parameters);
        }

        /// <summary>
        /// Получение файла обновлений модели принятия решений и их обработка
        /// </summary>
        private void _GetDecisionUpdatesAsync(TaskData taskData)
        {
            try
            {
                taskData.SetStatus("Проверка обновлений...");

                var parameters = (object[])taskData.Parameters;

                // Index 0 is the session key and index 1 the request dictionary, in the order
                // GetDecisionUpdatesAsync passed them.
                var updates = GeneralManagerService.GeneralGetUpdates((Guid)parameters[0], (Dictionary<string, string>)parameters[1]);

                _CloseChannel(GeneralManagerService.InnerChannel);

                // The update stream arrives compressed and is expanded into an XML string before
                // processing.
                string xmlResult = Utils.DecompressString(updates.XmlUpdatesCompressedStream);

                // The processing result is later read as a boolean that decides whether the
                // updates event is raised.
                taskData.Result = _ProcessDecisionUpdates(xmlResult);
                taskData.Done();
            }
            catch (Exception ex)
            {
                LogCommonError(ex);
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Выполняется по результату получения файла с обновлениями и запуск обработки обновлений
        /// </summary>
        /// <param name="result">Данные результата выполнения задачи</param>
        private void _GetDecisionUpdatesDone(Object result)
        {
            _getDecisionUpdatesAsyncTask = null;
            TaskData taskData = result as TaskData;

            // On success, the last-check time is updated and the status cleared even when there
            // were no updates; GotUpdates fires only for a true result.
            if (taskData.ResultException == null)
            {
                if (SafeConvert.ToBoolean(taskData.Result))
                    _OnGotUpdates(true, string.Empty, UpdateType.Decision);

                _lastGetDecisionUpdatesTime = SysTime;
                _SetStatus(string.Empty);
            }
            else
            {
                // On failure, a status message is shown and GotUpdates reports false with the
                // exception's message.
                _SetStatus("Ошибка при проверке наличия обновлений!");
                _OnGotUpdates(false, taskData.ResultException.Message, UpdateType.Decision);
            }
        }

        #endregion
    }
}
