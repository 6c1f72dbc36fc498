/*
 * Client wrapper over the MSS provider, following the same pattern as the general provider:
 * connection setup and login report failures in message boxes over an owner window and return
 * false. Login passes the login and a sid string straight to the base login and then loads user
 * settings. The user object is a ClientSedUserData.
 */
using System;
using System.Windows.Forms;

using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.DataSource.MssClient;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Contracts;
using PELMEDOR.Tools.Common.DataSource.MssClient;
using PELMEDOR.Tools.Server.Core.Service;


namespace PELMEDOR.Tools.Client.CoreForms.DataSource
{
  public abstract class BaseClientMssGeneralProvider<TRemoteService> : BaseMssGeneralProvider<TRemoteService>
    where TRemoteService : RemMssGeneralService, new()
  {
    /// <summary>
    /// The as cast yields null rather than throwing when the base User is of another type.
    /// </summary>
    public ClientSedUserData User
    {
      get { return base.User as ClientSedUserData; }
    }

    /// <summary>
    /// Makes the base user object a ClientSedUserData so that the User property can cast it.
    /// </summary>
    protected override BaseSedUserData CreateUserData()
    {
      return new ClientSedUserData();
    }

    /// <summary>
    /// On failure the exception is shown over owner and false is returned, so callers only check
    /// the bool.
    /// </summary>
    public bool Init(IWin32Window owner, ConnectionItemSettingsSection connectionSettings)
    {
      try
      {
        Init(connectionSettings);
      }
      catch (Exception ex)
      {
        MsgBox.ShowErrorBox(owner, "Ошибка инициализации соединения.", ex);
        return false;
      }

      return true;
    }

    /// <summary>
    /// The sid is passed unchanged, with no hashing. True requires both the login and the settings
    /// load to succeed.
    /// </summary>
    public bool Login(IWin32Window owner, string login, string sid)
    {
      try
      {
        Login(login, sid);

        return LoadUserSettings(owner);
      }
      catch (Exception ex)
      {
        ProcessLoginException(owner, ex);
      }

      return false;
    }

    /// <summary>
    /// A SecurityFault detail message is shown as an error and a VersionViolationFault detail
    /// message as information. Anything else gets the generic connection error, and null does
    /// nothing.
    /// </summary>
    public virtual void ProcessLoginException(IWin32Window owner, Exception ex)
    {
      if (ex == null)
      {
        return;
      }

      if (ex is System.ServiceModel.FaultException<SecurityFault>)
      {
        MsgBox.ShowErrorBox(owner, ((System.ServiceModel.FaultException<SecurityFault>)ex).Detail.Message);
      }
      else if (ex is System.ServiceModel.FaultException<VersionViolationFault>)
      {
        MsgBox.ShowInfoBox(owner, ((System.ServiceModel.FaultException<VersionViolationFault>)ex).Detail.Message);
      }
      else
      {
        MsgBox.ShowErrorBox(owner, "Ошибка при соединении", ex);
      }
    }

    /// <summary>
    /// Returns the base result, or false after showing the exception text when loading throws.
    /// </summary>
    public virtual bool LoadUserSettings(IWin32Window owner)
    {
      try
      {
        return LoadUserSettings();
      }
      catch (Exception ex)
      {
        MsgBox.ShowErrorBox(owner, string.Format("Ошибка проверки данных пользователя.\r\n{0}", ex.Message));
      }

      return false;
    }
  }
}
