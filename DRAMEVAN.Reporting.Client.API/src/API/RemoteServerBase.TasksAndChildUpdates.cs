/*
 * Runs this server connection's background jobs (user-action upload, ping, coordination action,
 * server certificate refresh, server settings fetch and child-organization update fetch) on one
 * small task engine and reports their outcomes through events. Each starter stores the handle
 * returned by _BeginTask in its own field and starts nothing while that field is set. The worker
 * runs on another thread, fills TaskData.Result or TaskData.ResultException and calls Done; the
 * matching ...Done callback clears the field and acts on the result. Child updates arrive as
 * compressed XML, which is applied to XPO requests and request-participant links in units of work
 * before the child timestamp advances.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows.Forms;
using System.Xml;
using System.Threading;

using DevExpress.Xpo;

using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.API.Misc;

using DRAMEVAN.Tools.Common;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Crypto;
using DRAMEVAN.Tools.Client;
using DRAMEVAN.Tools.Client.Helpers;

namespace DRAMEVAN.Reporting.Client.API
{
  public abstract partial class RemoteServerBase
  {
    #region PasswordChangedServerEventHandler

    /// <summary>
    /// Вызывает событие после окончания асинхронной задачи обновления данных о пользователе на сервере
    /// </summary>
    protected virtual void _OnPasswordChangedServer(bool succeeded, List<PasswordChangedMessage> messages)
    {
      // Raised only when a subscriber exists; the args carry ServerID so a handler shared by
      // several servers can tell which one reported.
      if (g != null)
      {
        g(this, new PasswordChangedServerEventArgs(succeeded, messages, ServerID));
      }
    }

    /// <summary>
    /// Single-message overload: wraps the message in a one-element list so subscribers always
    /// receive a list.
    /// </summary>
    protected virtual void _OnPasswordChangedServer(bool succeeded, PasswordChangedMessage message)
    {
      if (g != null)
      {
        List<PasswordChangedMessage> messages = new List<PasswordChangedMessage>();
        messages.Add(message);
        g(this, new PasswordChangedServerEventArgs(succeeded, messages, ServerID));
      }
    }

    #endregion

    #region UploadUserDataAsync

    /// <summary>
    /// Загружает данные о действиях пользователя
    /// </summary>
    public void UploadUserDataAsync()
    {
      // While the previous upload's handle is still stored, a second call does nothing;
      // _UploadUserDataDone clears the field.
      if (_uploadUserDataAsyncTask == null)
      {
        // Passing an empty object[] to the params argument makes Parameters an empty array; the
        // worker replaces it only when there are actions to send.
        _uploadUserDataAsyncTask = _BeginTask(
          new AsyncTaskHandler(_UploadUserDataAsync),
          _UploadUserDataDone,
          new object[0]);
      }
    }

    /// <summary>
    /// Runs on a background thread; every path ends in taskData.Done so the Done callback always
    /// runs.
    /// </summary>
    private void _UploadUserDataAsync(TaskData taskData)
    {
      try
      {
        List<UserAction> userActionslist = _serverManager.InfoUserManager.GetNotReportedUserActions(this);
        if ((userActionslist == null) || (userActionslist.Count == 0))
        {
          // Nothing to send counts as success, but Parameters stays empty, so _UploadUserDataDone
          // returns at its empty-parameters check without marking anything.
          taskData.Result = true;
          taskData.Done();
          return;
        }

        // Keeps the exact list sent so the Done callback marks only these actions as reported,
        // even if new ones appear meanwhile.
        taskData.Parameters = new object[] { userActionslist };

        string xmlUserActions = _serverManager.InfoUserManager.GetXmlDescription(userActionslist);
        byte[] zippedXmlInfo = Utils.CompressString(xmlUserActions);
        // The list is serialized to XML, compressed and uploaded with the session key; the
        // server's reply becomes Result, which the Done callback reads as a boolean.
        taskData.Result = GeneralManagerService.GeneralUploadData(_sessionKey, zippedXmlInfo, null);
        taskData.Done();
      }
      catch (Exception ex)
      {
        Logger.Application.Error(Errors.FormatError(ex, UserLogin));
        // Storing the exception sends the Done callback down its failure path.
        taskData.ResultException = ex;
        taskData.Done();
      }
    }

    private void _UploadUserDataDone(object result)
    {
      // Cleared first, so a new upload can be started from now on.
      _uploadUserDataAsyncTask = null;
      TaskData taskData = result as TaskData;

      if (taskData.ResultException == null)
      {
        // Converted with default false: only a reply that converts to true marks the actions, so
        // after any other reply they stay unreported and are fetched again by the next upload.
        if (SafeConvert.ToBoolean(taskData.Result, false))
        {
          object[] parameters = (object[])taskData.Parameters;
          if ((parameters == null) || (parameters.Length == 0))
          {
            return;
          }
          List<UserAction> userActionslist = (List<UserAction>)parameters[0];
          foreach (UserAction ua in userActionslist)
          {
            // Each action is identified by its entity code, state code and Guid.
            _serverManager.InfoUserManager.MarkAsReported(this, ua.EntityCode, ua.StateCode, ua.Guid);
          }
        }
      }
      else
      {
        // An exception from the upload closes the connection and then raises b with empty args.
        CloseConnection();
        if (b != null)
        {
          b(this, EventArgs.Empty);
        }
      }
    }

    #endregion

    #region PingAsync

    public event EventHandler OnPingIntervalChanged
    {
      // Handlers are kept in h, which _PingDone invokes with the interval returned by the server.
      add { h += value; }
      remove { h -= value; }
    }

    internal void PingAsync()
    {
      if (_pingAsyncTask == null)
      {
        // The session key is captured now, as the task's only parameter.
        _pingAsyncTask = _BeginTask(
          new AsyncTaskHandler(_PingAsync),
          _PingDone,
          _sessionKey);
      }
    }

    private void _PingAsync(TaskData taskData)
    {
      try
      {
        object[] parameters = (object[])taskData.Parameters;
        // The value returned by Ping is kept as Result and turned into the ping interval in
        // _PingDone.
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

    private void _PingDone(object result)
    {
      _pingAsyncTask = null;
      TaskData taskData = result as TaskData;
      // Connection state is updated from the exception (null on success) before either branch
      // runs.
      UpdateConnectionState(taskData.ResultException);

      if (taskData.ResultException == null)
      {
        if (h != null)
        {
          // The server's reply is converted with SafeConvert.ToInt32 and passed as the new ping
          // interval.
          h(this,
            new PingIntervalChangeEventArgs(SafeConvert.ToInt32(taskData.Result)));
        }
        // Only a successful ping moves _lastPingTime.
        _lastPingTime = DateTime.Now;
      }
      else
      {
        // A failed ping closes the connection and raises b, as a failed upload does.
        CloseConnection();
        if (b != null)
        {
          b(this, EventArgs.Empty);
        }
      }
    }

    #endregion

    #region CoordinationCoordinateAsync

    /// <summary>
    /// Асинхронная задача «Согласование»
    /// </summary>
    public void CoordinationCoordinate(string fileId, string action, string comments)
    {
      // Only one coordination call can be in flight; a call made while one runs is dropped
      // together with its arguments.
      if (_coordinationCoordinateAsyncTask == null)
      {
        _coordinationCoordinateAsyncTask = _BeginTask(
          new AsyncTaskHandler(_CoordinationCoordinateAsync),
          _CoordinationCoordinateDone,
          fileId, action, comments, _sessionKey);
      }
    }

    private void _CoordinationCoordinateAsync(TaskData taskData)
    {
      try
      {
        // Parameters are read by position in the order CoordinationCoordinate passed them: fileId,
        // action, comments, session key; the action argument lands in fileOptions.
        object[] parameters = (object[])taskData.Parameters;
        string fileId = (string)parameters[0];
        string fileOptions = (string)parameters[1];
        string comments = (string)parameters[2];
        Guid sessionKey = (Guid)parameters[3];

        // Builds the key/value set ProcessAction receives: Action is CRDN and the file Guid,
        // chosen action and comment go under CRDN_ keys.
        Dictionary<string, string> _params = new Dictionary<string, string>();
        _params.Add("Action", "CRDN");
        _params.Add("CRDN_ACTION", fileOptions);
        _params.Add("CRDN_FILEGUID", fileId);
        _params.Add("CRDN_COMMENT", comments);

        taskData.Result = ServiceManagerService.ProcessAction(sessionKey, _params);

        _CloseChannel(ServiceManagerService.InnerChannel);
        taskData.Done();
      }
      catch (Exception ex)
      {
        Logger.Application.Error(Errors.FormatError(ex, UserLogin));
        taskData.ResultException = ex;
        taskData.Done();
      }
    }

    private void _CoordinationCoordinateDone(object result)
    {
      _coordinationCoordinateAsyncTask = null;
      TaskData taskData = result as TaskData;

      if (taskData.ResultException == null)
      {
        // Success requires no exception and a result of type ChangesProcessingResult; any other
        // result type also reports failure.
        ChangesProcessingResult changesResult = taskData.Result as ChangesProcessingResult;
        if (changesResult != null)
        {
          _OnGotProcessActionResult(true, changesResult);
          return;
        }
      }
      // Failure is reported with a null result through the single-argument overload.
      _OnGotProcessActionResult(false);
    }

    #endregion

    #region GetUpdatesAsync

    public event GotUpdatesEventHandler GotUpdates
    {
      add { i += value; }
      remove { i -= value; }
    }

    public event GotUpdatesEventHandler GotCertificatesUpdates
    {
      add { j += value; }
      remove { j -= value; }
    }

    public event UpdatesStatusEventHandler SetUpdatesStatus
    {
      add { k += value; }
      remove { k -= value; }
    }

    /// <summary>
    /// Вызывает событие после окончания асинхронной задачи принятия обновлений документов
    /// </summary>
    protected void _OnGotUpdates(bool succeded, string message)
    {
      // Used by the child-update task: true with an empty message when updates were applied, false
      // with the exception message on failure.
      if (i != null)
      {
        i(this, new GotUpdatesEventArgs(succeded, message));
      }
    }

    protected void _OnGotCertificateUpdates(bool succeded, string message)
    {
      if (j != null)
      {
        j(this, new GotUpdatesEventArgs(succeded, message));
      }
    }

    protected void _OnSetUpdatesStatus(string dataType, object statusValue)
    {
      if (k != null)
      {
        // The args include this server so handlers can tell where the status came from.
        k(this, new UpdatesStatusEventArgs(dataType, statusValue, this));
      }
    }

    #endregion

    #region UpdateServerCertificateAsync

    #region UpdateServerCertificateResult

    /// <summary>
    /// Carries both certificate byte arrays from the worker thread to _UpdateServerCertificateDone;
    /// either may be null.
    /// </summary>
    class UpdateServerCertificateResult
    {
      public byte[] CertData;
      public byte[] CertDN;
    }

    #endregion

    /// <summary>
    /// Асинхронная задача обновления сертификата
    /// </summary>
    public void UpdateServerCertificateAsync()
    {
      if (_updateServerCertificateTask == null)
      {
        // Passing null to the params argument makes Parameters null; the worker never reads it.
        _updateServerCertificateTask = _BeginTask(
          new AsyncTaskHandler(_UpdateServerCertificateAsync),
          _UpdateServerCertificateDone, null);
      }
    }

    private void _UpdateServerCertificateAsync(TaskData taskData)
    {
      try
      {
        UpdateServerCertificateResult data = new UpdateServerCertificateResult();
        // The second GetServerInfo call uses another info code for the certificate name bytes;
        // either missing value is only logged and the result is still returned.
        data.CertData = ServiceManagerService.GetServerInfo(ServerInfoCodes.ServerCertificate).Info;
        data.CertDN = ServiceManagerService.GetServerInfo(4).Info;
        if (data.CertData == null)
        {
          Logging.ApplicationLogger.Error("Данные серверного сертификата не получены");
        }
        if (data.CertDN == null)
        {
          Logging.ApplicationLogger.Error("Имя серверного сертификата не получены");
        }

        taskData.Result = data;
        _CloseChannel(ServiceManagerService.InnerChannel);
        taskData.Done();
      }
      catch (Exception ex)
      {
        taskData.ResultException = ex;
        taskData.Done();
      }
    }

    private void _UpdateServerCertificateDone(object result)
    {
      _updateServerCertificateTask = null;
      TaskData taskData = result as TaskData;

      if (taskData.ResultException == null)
      {
        // The worker always stores an UpdateServerCertificateResult when it succeeds, so this cast
        // matches on the success path.
        UpdateServerCertificateResult data = taskData.Result as UpdateServerCertificateResult;

        byte[] certData = data.CertData;

        // With no certificate data nothing else happens and no status is set.
        if (certData != null)
        {
          CCertificate cert = null;
          CryptoService CS = new CryptoService();

          try
          {
            // Installs the certificate into the MY store under a fixed friendly name; an exception
            // is logged, sets a status and falls through to the name fallback below.
            cert = CryptoHelper.AddCertificate(CS, certData, "Серверный сертификат ЕИАС", "MY");
          }
          catch (Exception ex)
          {
            Logging.ApplicationLogger.Error(Errors.FormatError(ex));
            _SetStatus("Ошибка при установке сертификата в хранилище");
          }

          if (cert != null)
          {
            // A successful install takes the name from the installed certificate and ends here.
            _UpdateServerCertDN(cert.Name);
            return;
          }

          if (data.CertDN != null)
          {
            try
            {
              Encoding enc = Encoding.UTF8;
              // Fallback: the name bytes are decoded as UTF-8 and stored only when the result is
              // not empty.
              string DN = enc.GetString(data.CertDN);
              if (DN == string.Empty)
              {
                Logging.ApplicationLogger.Error("Пустое имя серверного сертификата");
              }
              else
              {
                _UpdateServerCertDN(DN);
              }
            }
            catch (Exception)
            {
              Logging.ApplicationLogger.Error(string.Format(@"Сервер: {0}, Ошибка при попытке записи DN сервера", ServerName));
            }
          }

          // Reached whenever the install gave no certificate, even if the fallback stored a name,
          // so the install error is logged and shown in both cases.
          Logging.ApplicationLogger.Error(string.Format(@"Сервер: {0}, Ошибка при установке сертификата в хранилище", ServerName));

          _SetStatus("Ошибка при установке сертификата в хранилище");
        }
      }
      else
      {
        // An exception in the worker only sets a status; no event is raised.
        _SetStatus("Ошибка при получении сертификата с сервера");
      }
    }

    #endregion

    #region Task engine

    /// <summary>
    /// Wraps the parameters, the done callback and _SetStatus in a TaskData and runs asyncTask
    /// through delegate BeginInvoke on a pool thread; callers keep the returned handle as their
    /// running marker.
    /// </summary>
    protected IAsyncResult _BeginTask(AsyncTaskHandler asyncTask, SendOrPostCallback doneCallBack, params object[] parameters)
    {
      TaskData data = new TaskData(parameters, doneCallBack, _SetStatus);
      return asyncTask.BeginInvoke(data, null, null);
    }

    public event EventHandler OnStatusUpdate
    {
      // Handlers are kept in l, which _SetStatus invokes.
      add { l += value; }
      remove { l -= value; }
    }

    /// <summary>
    /// Workers reach this through TaskData.SetStatus; the status object is converted with
    /// SafeConvert.ToString before being raised.
    /// </summary>
    protected void _SetStatus(object status)
    {
      SafeConvert.ToString(status);

      if (l != null)
      {
        l(this, new StatusUpdateEventArgs(SafeConvert.ToString(status)));
      }
    }

    #endregion

    /// <summary>
    /// Only a FormatException yields false; a null id makes the Guid constructor throw
    /// ArgumentNullException, which propagates.
    /// </summary>
    protected bool _CheckGuid(string id)
    {
      try
      {
        new Guid(id);
      }
      catch (FormatException)
      {
        return false;
      }
      return true;
    }

    #region Get Server Settings Async

    #region GetServerSettingsAsync

    internal event GotServerSettingsEventHandler GotServerSettings
    {
      add { m += value; }
      remove { m -= value; }
    }

    /// <summary>
    /// Вызывает событие после окончания асинхронной задачи получения данных сервера
    /// </summary>
    protected void _OnGotServerSettings(bool succeded, ServerInfo info)
    {
      if (m != null)
      {
        m(this, new GotServerSettingsEventArgs(succeded, info));
      }
    }

    /// <summary>
    /// Асинхронная задача получения данных сервера
    /// </summary>
    internal void GetServerSettingsAsync(int serverInfoCode)
    {
      if (_serverSettingsAsyncTask == null)
      {
        // The info code is boxed as the only parameter and unboxed as int by the worker.
        _serverSettingsAsyncTask = _BeginTask(
          new AsyncTaskHandler(_GetServerSettingsAsync),
          _GetServerSettingsDone, serverInfoCode);
      }
    }

    private void _GetServerSettingsAsync(TaskData taskData)
    {
      try
      {
        object[] parameters = (object[])taskData.Parameters;
        taskData.Result = ServiceManagerService.GetServerInfo((int)parameters[0]);

        _CloseChannel(ServiceManagerService.InnerChannel);
        taskData.Done();
      }
      catch (Exception ex)
      {
        Logger.Application.Error(Errors.FormatError(ex, UserLogin));
        taskData.ResultException = ex;
        taskData.Done();
      }
    }

    private void _GetServerSettingsDone(object result)
    {
      _serverSettingsAsyncTask = null;
      TaskData taskData = result as TaskData;

      // When the call succeeds but the result is not a ServerInfo, no event is raised at all.
      if (taskData.ResultException == null)
      {
        ServerInfo info = taskData.Result as ServerInfo;
        if (info != null)
        {
          _OnGotServerSettings(true, info);
        }
      }
      else
      {
        _OnGotServerSettings(false, null);
      }
    }

    #endregion

    #region OnGotProcessActionResult

    public event GotProcessActionResultEventHandler GotProcessActionResult
    {
      add { n += value; }
      remove { n -= value; }
    }

    /// <summary>
    /// Overload for callers with no result data; passes null.
    /// </summary>
    protected void _OnGotProcessActionResult(bool succeeded)
    {
      _OnGotProcessActionResult(succeeded, null);
    }

    protected void _OnGotProcessActionResult(bool succeeded, ChangesProcessingResult result)
    {
      if (n != null)
      {
        n(this, new GotProcessActionResultEventArgs(succeeded, result));
      }
    }

    #endregion

    #endregion

    #region ReportProgress

    public event ReportProgressStartEventHandler ReportProgressStart
    {
      add { o += value; }
      remove { o -= value; }
    }

    protected void _OnReportProgressStart(Guid id, ReportProgressStartEventArgs.ProgressType type, int min, int max)
    {
      // The start event is suppressed unless the range is positive, e.g. min 0 and max 0 for an
      // empty job raises nothing.
      if (max <= min)
      {
        return;
      }

      if (o != null)
      {
        o(this, new ReportProgressStartEventArgs(id, type, min, max));
      }
    }

    public event ReportProgressEventHandler ReportProgress
    {
      add { p += value; }
      remove { p -= value; }
    }

    protected void _OnReportProgress(Guid id, int current, ReportProgressStartEventArgs.ProgressType type)
    {
      // No range check here; the current value is passed through unchanged.
      if (p != null)
      {
        p(this, new ReportProgressEventArgs(id, current, type));
      }
    }

    #endregion

    #region TemplateLocker

    protected void _CloseChannel(IChannel channel) 
    {
    }

    /// <summary>
    /// Subscribes onDone to ObjectLoaded only while the session is loading, then takes the monitor
    /// on lockObj in either case, blocking until it is free; the caller owns the lock and must
    /// release it with Monitor.Exit on the same thread.
    /// </summary>
    private void _LockExecutionTillXpoLoading(
      object lockObj, ObjectManipulationEventHandler onDone, DevExpress.Xpo.XPCustomObject obj)
    {
      if (obj.Session.IsObjectsLoading)
      {
        obj.Session.ObjectLoaded += onDone;
      }
      Monitor.Enter(lockObj);
    }

    /// <summary>
    /// Same pattern as the loading variant, but tied to IsObjectsSaving and the ObjectSaved event.
    /// </summary>
    private void _LockExecutionTillXpoSaving(
      object lockObj, ObjectManipulationEventHandler onDone, DevExpress.Xpo.XPCustomObject obj)
    {
      if (obj.Session.IsObjectsSaving)
      {
        obj.Session.ObjectSaved += onDone;
      }
      Monitor.Enter(lockObj);
    }

    private void _LockExecutionTillLongXpoOpCompleted(DevExpress.Xpo.XPCustomObject obj)
    {
    }

    private void _CommitTransaction(DevExpress.Xpo.XPCustomObject obj)
    {
      // The commit runs on a new thread; this method returns at once without waiting for it.
      Thread thr = new Thread(_CommitTransactionDo);
      thr.Start(obj);
    }

    private void _CommitTransactionDo(object obj)
    {
      DevExpress.Xpo.XPCustomObject xpObj =
          obj as DevExpress.Xpo.XPCustomObject;
      // Commits only while the session is inside a transaction.
      if (xpObj.Session.InTransaction)
      {
        xpObj.Session.CommitTransaction();
      }
    }

    #endregion

    #region GetUpdatesChild
    #region Main 

    /// <summary>
    /// Асинхронная задача получения обновлений для секретаря дочерней организации
    /// </summary>
    public void GetChildUpdatesAsync()
    {
      // Если нет активного соединения
      if (!IsConnected || _childCount <= 0)
      {
        // Also returns when no children are counted, so no server call is made.
        return;
      }

      // Если задача уже выполняется, не запускаем новую
      if (_getUpdatesChildAsyncTask == null)
      {
        // The session key and LastUpdateChildTimeStamp are captured at start and read by position
        // in the worker.
        _getUpdatesChildAsyncTask = _BeginTask(
          new AsyncTaskHandler(_GetChildUpdatesAsync),
          _GetUpdatesChildDone, _sessionKey, LastUpdateChildTimeStamp);
      }
    }

    private void _GetChildUpdatesAsync(TaskData taskData)
    {
      try
      {
        // The fetch and the whole apply step run under _templatesUpdatesLock, so they do not
        // overlap other code locking the same object.
        lock (_templatesUpdatesLock)
        {
          taskData.SetStatus("Проверка обновлений запросов дочерних организаций...");
          object[] parameters = (object[])taskData.Parameters;
          Guid sessionKey = (Guid)parameters[0];
          // The unboxing cast requires the stored value to be exactly a long.
          long initialTimestamp = (long)parameters[1];

          TemplateInfo info = TemplateManagerService.GetUpdatesChild(sessionKey, initialTimestamp);
          string xml = Utils.DecompressString(info.XmlUpdatesCompressedStream);
          // Result is the flag from _ProcessChildUpdates: true when at least one section was
          // applied.
          taskData.Result = _ProcessChildUpdates(xml, initialTimestamp);
          taskData.Done();
        }
      }
      catch (Exception ex)
      {
        Logger.RequestsChild.Error(Errors.FormatError(ex, UserLogin));
        taskData.ResultException = ex;
        taskData.Done();
      }
    }

    private void _GetUpdatesChildDone(object result)
    {
      _getUpdatesChildAsyncTask = null;
      TaskData taskData = result as TaskData;

      if (taskData.ResultException == null)
      {
        // GotUpdates is raised only when something was applied, while the last-check time and the
        // cleared status are set after every successful call.
        if (SafeConvert.ToBoolean(taskData.Result))
        {
          _OnGotUpdates(true, string.Empty);
        }
        _lastGetUpdatesChildTime = DateTime.Now;
        _SetStatus(string.Empty);
      }
      else
      {
        _SetStatus("Ошибка при проверке наличия обновлений запросов дочерних организаций!");
        // The exception message becomes the event message.
        _OnGotUpdates(false, taskData.ResultException.Message);
      }
    }

    #endregion
    #region ParseUpdates

    private bool _ProcessChildUpdates(string xml, long initialTimestamp)
    {
      // Empty XML means no changes: false is returned and the stored timestamp is untouched.
      if (Utils.IsEmpty(xml))
      {
        return false;
      }

      XmlDocument doc = new XmlDocument();
      // A null resolver keeps the parser from fetching any external resources the XML refers to.
      doc.XmlResolver = null;
      doc.InnerXml = xml;

      SafeXmlNode updatesNode = new SafeXmlNode(doc.DocumentElement);
      // The root timestamp is the point the next fetch starts from once anything here is applied.
      long timestamp = updatesNode.ToInt64(@"./@timestamp");

      XmlNodeList childNodesList;

      bool childUpdatesApplied = false;
      bool requestParticipantLinksUpdatesApplied = false;

      // Request update
      childNodesList = updatesNode.SelectNodes(@"./request");
      if (childNodesList.Count > 0)
      {
        // Each section uses its own unit of work, so a failure in requests does not stop the links
        // section.
        using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
        {
          try
          {
            XPCollection<Request> requests = new XPCollection<Request>(uow);

            for (int i = 0; i < childNodesList.Count; i++)
            {
              SafeXmlNode requestNode = new SafeXmlNode(childNodesList[i]);
              _ProcessChildRequestUpdate(requests, requestNode, initialTimestamp);
            }

            // Commits only if a transaction is still open, since the per-item helpers may already
            // have committed.
            if (uow.InTransaction)
            {
              uow.CommitTransaction();
            }
            childUpdatesApplied = true;
          }
          catch (Exception ex)
          {
            Logger.RequestsChild.Error(Errors.FormatError(ex, UserLogin));
            try
            {
              // A rollback failure is swallowed so the section is simply marked as not applied.
              uow.RollbackTransaction();
            }
            catch
            {
            }
            childUpdatesApplied = false;
          }
        }
      }

      childNodesList = updatesNode.SelectNodes(@"./requestParticipantLink");
      if (childNodesList.Count > 0)
      {
        using (UnitOfWork uow = _dataAccess.CreateUnitOfWork())
        {
          try
          {
            XPCollection<RequestParticipantLink> rpLinks = new XPCollection<RequestParticipantLink>(uow);

            for (int i = 0; i < childNodesList.Count; i++)
            {
              SafeXmlNode rpLinkNode = new SafeXmlNode(childNodesList[i]);
              _ProcessChildRequestParticipantLinksUpdate(rpLinks, rpLinkNode);
            }

            if (uow.InTransaction)
            {
              uow.CommitTransaction();
            }
            requestParticipantLinksUpdatesApplied = true;
          }
          catch (Exception ex)
          {
            Logger.RequestsChild.Error(Errors.FormatError(ex, UserLogin));
            try
            {
              uow.RollbackTransaction();
            }
            catch
            {
            }
            requestParticipantLinksUpdatesApplied = false;
          }
        }
      }


      // Example: the requests section fails, links succeed and the root timestamp is 1200, so
      // LastUpdateChildTimeStamp becomes 1200 and the method returns true; a negative timestamp is
      // never stored.
      if (childUpdatesApplied || requestParticipantLinksUpdatesApplied)
      {
        if (timestamp >= 0)
        {
          LastUpdateChildTimeStamp = timestamp;
        }
      }

      // Same as returning either flag: with both sections absent or both failed the result is
      // false.
      if (!childUpdatesApplied)
      {
        return requestParticipantLinksUpdatesApplied;
      }
      return true;
    }
    #endregion

    #region Process XML

    private void _ProcessChildRequestUpdate(XPCollection<Request> requests, SafeXmlNode node, long initialTimestamp)
    {
      string id = node.ToString(@"./@id");
      // Looked up by the node id; a missing request is created with that Guid in the collection's
      // session.
      Request request = requests.Lookup(id);

      if (request == null)
      {
        request = new Request(requests.Session);
        request.Guid = id;
        requests.Add(request);
      }

      // A request rejected by _ShouldBeProcessed gets no data, templates, responses or user
      // action.
      if (!_ShouldBeProcessed(request))
      {
        return;
      }

      _ProcessChildRequestData(request, node);

      // The request data is committed before its templates and responses are processed.
      if (request.Session.InTransaction)
      {
        request.Session.CommitTransaction();
      }

      // One UpdateProcessInfo with the fetch's starting timestamp is shared by all templates and
      // responses of this request.
      UpdateProcessInfo updateInfo = new UpdateProcessInfo();
      updateInfo.InitialTimestamp = initialTimestamp;

      XmlNodeList templateNodesList = node.SelectNodes(@"./template");
      for (int i = 0; i < templateNodesList.Count; i++)
      {
        SafeXmlNode templateNode = new SafeXmlNode(templateNodesList[i]);
        _ProcessTemplateUpdate(request, templateNode, updateInfo);
      }

      templateNodesList = node.SelectNodes(@"./response");
      for (int i = 0; i < templateNodesList.Count; i++)
      {
        SafeXmlNode responseNode = new SafeXmlNode(templateNodesList[i]);
        _ProcessResponseUpdate(request, responseNode, updateInfo);
      }

      // Both response and responseOrg nodes go through _ProcessResponseUpdate with the same
      // arguments.
      templateNodesList = node.SelectNodes(@"./responseOrg");
      for (int i = 0; i < templateNodesList.Count; i++)
      {
        SafeXmlNode responseNode = new SafeXmlNode(templateNodesList[i]);
        _ProcessResponseUpdate(request, responseNode, updateInfo);
      }

      // State is adjusted after all children are applied, then committed again.
      request.AdjustState(false);

      if (request.Session.InTransaction)
      {
        request.Session.CommitTransaction();
      }

      // Records a user action with codes RQST and RCVD for this request.
      _serverManager.InfoUserManager.SaveUserAction(this, @"RQST", @"RCVD", request.Guid);
    }

    protected void _ProcessChildRequestData(Request request, SafeXmlNode node)
    {
      long timestamp = node.ToInt64(@"./@timestamp");

      // Fields change only for a strictly newer timestamp: stored 100 with node 100 leaves all
      // fields as they are, while node 101 overwrites them and stores 101.
      if (request.ServerTimeStamp < timestamp)
      {
        request.ServerGuid = ServerID;
        request.ServerName = ServerName;
        request.Sector = node.ToString(@"./@sector");
        request.Year = node.ToInt32(@"./@year");
        request.Name = node.ToString(@"./@name");
        request.Description = node.ToString(@"./@description");
        request.Regulator = node.ToString(@"./@regulator");
        // Both dates are parsed with the fixed format dd.MM.yyyy H:mm:ss.
        request.SendDate = node.ToDateTimeFormat(@"./@sendDate", @"dd.MM.yyyy H:mm:ss");
        request.EndDate = node.ToDateTimeFormat(@"./@endDate", @"dd.MM.yyyy H:mm:ss");
        // Any non-zero integer counts as true.
        request.SingleResponseExpected = 0 != node.ToInt32(@"./@isSingleResponse");
        request.AskForPermssionIfExpired = 0 != node.ToInt32(@"./@askForPermissionIfExpired");

        string periodicity = node.ToString(@"./@periodicity");
        // A periodicity outside Periodicities.All falls back to REGU.
        if (Periodicities.All.Contains(periodicity))
        {
          request.Periodicity = periodicity;
        }
        else
        {
          request.Periodicity = @"REGU";
        }
        request.DayPeriodStart = node.ToInt32(@"./@dayPeriodStart");
        request.DayPeriodTotal = node.ToInt32(@"./@dayPeriodTotal");
        request.ServerTimeStamp = timestamp;
        // A receiver status of ACTI is kept; any other becomes CHLD.
        if (request.ReceiverStatus != @"ACTI")
        {
          request.ReceiverStatus = @"CHLD";
        }

        // RQST and ACTI are given as fallbacks for missing kind and status attributes.
        request.RequestKind = node.ToString(@"./@requestKind", @"RQST");
        request.RequestStatus = node.ToString(@"./@requestStatus", @"ACTI");
      }
    }

    private void _ProcessChildRequestParticipantLinksUpdate(XPCollection<RequestParticipantLink> rpLinks, SafeXmlNode node)
    {
      string requestId = node.ToString(@"./@requestId");
      string participantId = node.ToString(@"./@participantId");
      string status = node.ToString(@"./@status");

      // The link key is participant id, underscore, request id; participant P1 and request R9 give
      // P1_R9.
      RequestParticipantLink rpLink = rpLinks.Lookup(string.Format(@"{0}_{1}", participantId, requestId));

      if (rpLink == null)
      {
        // A missing link with status DELD is not created, while an existing one is updated to DELD
        // below.
        if (status == @"DELD")
        {
          // Нет смысла создавать удаленную связь заново
          return;
        }

        rpLink = new RequestParticipantLink(rpLinks.Session);
        rpLink.Guid = string.Format(@"{0}_{1}", participantId, requestId);
        rpLinks.Add(rpLink);
      }

      // The participant key pairs the participant id with this server's ServerID in the same
      // underscore form.
      rpLink.ParticipantGuid = string.Format(@"{0}_{1}", participantId, ServerID);
      rpLink.RequestGuid = requestId;
      rpLink.Status = status;

      // Each link is committed right away when its session is in a transaction.
      if (rpLink.Session.InTransaction)
      {
        rpLink.Session.CommitTransaction();
      }
    }
    #endregion 
    #endregion

  }
}
