/*
 * Wraps the base provider's connection and login steps for a Windows Forms client, turning
 * exceptions into message boxes shown over an owner window and returning a bool instead of
 * throwing. Whether local and remote connections are allowed comes from the application settings.
 * The expected order is Init, then Login. Login only returns true when the base login succeeds and
 * the user settings then load. The user object is created as ClientUserData, so the User property
 * can cast the base object back to that type.
 */
using System;
using System.Windows.Forms;

using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.DataSource.Providers;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Providers;
using RENMENO.Tools4.Server.Core.Service;


namespace PELMEDOR.Tools.Client.CoreForms.DataSource
{
  public abstract class BaseClientGeneralProvider<TLocalService, TRemoteService> : BaseGeneralProvider<TLocalService, TRemoteService>
    where TLocalService : LocGeneralService, new()
    where TRemoteService : RemGeneralService, new()
  {
    public override bool IsLocalConnectionSupported {
      get { return BaseProgram.AppSettings.SupportLocalConnections; } }
    public override bool IsRemoteConnectionSupported {
      get { return BaseProgram.AppSettings.SupportRemoteConnections; } }

    // Информация об учетной записи

    public ClientUserData User
    {
      // The as cast yields null rather than throwing when the base User is of another type.
      get { return base.User as ClientUserData; }
    }

    /// <summary>
    /// Overridden so the base provider's user object is a ClientUserData, which the User property
    /// casts to.
    /// </summary>
    protected override BaseUserData CreateUserData()
    {
      return new ClientUserData();
    }

    /// <summary>
    /// Returns false instead of throwing when the base Init fails, after showing the exception over
    /// owner.
    /// </summary>
    public bool Init(IWin32Window owner, ConnectionItemSettingsSection connectionSettings)
    {
      try{
        Init(connectionSettings); }
      catch (Exception ex){
        MsgBox.ShowErrorBox(owner, "Ошибка инициализации соединения.", ex); return false; }
      
      return true;
    }

    public virtual bool Login(IWin32Window owner, string login, string password)
    {
      // The plain password is turned into a hash with Hashing.GetHash here, and only the hash goes
      // on to the byte[] overload.
      return Login(owner, login, Hashing.GetHash(password));
    }

    /// <summary>
    /// True needs both the base login and the settings load to succeed. A login exception goes to
    /// ProcessLoginException, while errors in loading settings are reported inside
    /// LoadUserSettings(owner) itself.
    /// </summary>
    public bool Login(IWin32Window owner, string login, byte[] passwordHash)
    {
      try
      {
        Login(login, passwordHash);

        return LoadUserSettings(owner);
      }
      catch (Exception ex){
        ProcessLoginException(owner, ex); }
      
      return false;
    }

    /// <summary>
    /// Security faults and version faults carry their own text in Detail, shown as an error and as
    /// information respectively. Any other exception gets the generic connection error, and null is
    /// ignored.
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
    /// Returns the base result, or false after showing the exception message when the load throws.
    /// </summary>
    public virtual bool LoadUserSettings(IWin32Window owner)
    {
      try
      {
        return LoadUserSettings();
      }
      catch (Exception ex){
        MsgBox.ShowErrorBox(owner, string.Format("Ошибка проверки данных пользователя.\r\n{0}", ex.Message)); }
      
      return false;
    }
  }
}
