/*
 * Keeps the client's settings in the registry as one object made of three sections, each a
 * BaseSettings subclass bound to its own subkey name under a shared application registry path. A
 * section built with its parameterless constructor reads the static AppSettingsBase.AppRegPath at
 * that moment, and the constructor that takes appRegPath sets that static before building its own
 * sections. Loading and saving start in the base class, and the overrides here run the base work
 * first and then the connection and common sections. Each section writes its fields to named
 * registry values and reads them back with fallbacks. IsDifferFrom and CopyFrom let callers
 * compare and move edited copies field by field.
 */
namespace DRAMEVAN.Reporting.Client.API.Misc
{
  using System;

  using Microsoft.Win32;

  using DRAMEVAN.Tools.Common.Helpers;
  using DRAMEVAN.Tools.Client;
  using DRAMEVAN.Tools.Client.Helpers;
  using DRAMEVAN.Tools.Crypto.API;


  public class AppSettings : DRAMEVAN.Tools.Client.Helpers.AppSettingsBase
  {
    #region Global
    /// <summary>
    /// Gives the shared instance typed as this class by casting the base-class slot. If that slot
    /// holds some other AppSettingsBase subtype, the getter throws InvalidCastException.
    /// </summary>
    new public static AppSettings Global
    {
      get { return (AppSettings)AppSettingsBase.Global; }
      set { AppSettingsBase.Global = (AppSettings)value; }
    }

    #endregion

    /// <summary>
    /// Field initializers run before any constructor body, so these three instances are built with
    /// whatever AppSettingsBase.AppRegPath holds at that moment. The appRegPath constructor then
    /// replaces them.
    /// </summary>
    public readonly ConnectionSettings Connection = new ConnectionSettings();
    public readonly CommonSettings Common = new CommonSettings();
    public readonly UserViewSettings UserView = new UserViewSettings();

    public AppSettings() { }
    /// <summary>
    /// The static path is assigned first. Every section created later with a parameterless
    /// constructor, in any AppSettings instance, picks up this path.
    /// </summary>
    public AppSettings(string appRegPath)
    {
      AppSettingsBase.AppRegPath = appRegPath;
      this.Connection = new ConnectionSettings(appRegPath);
      this.Common = new CommonSettings(appRegPath);
      this.UserView = new UserViewSettings(appRegPath);
    }

    /// <summary>
    /// Base loading comes first, then Connection, then Common. UserView is not part of this
    /// sequence.
    /// </summary>
    override protected void DoLoad()
    {
      base.DoLoad();
      this.Connection.Load();
      this.Common.Load();
    }
    /// <summary>
    /// Mirrors DoLoad: the base save runs first, then the Connection and Common sections.
    /// </summary>
    override protected void DoSave()
    {
      base.DoSave();
      this.Connection.Save();
      this.Common.Save();
    }
    #region Nested classes...
    /// <summary>
    /// Picks the machine-wide CommonApplicationData folder when Common.OneLocalDbPerMachine is
    /// true, and the per-user ApplicationData folder otherwise. Global must be assigned before this
    /// is read, and the flag stays false until Common has been loaded or set.
    /// </summary>
    public static string AppDataPath
    {
      get
      {
        return Environment.GetFolderPath(
            Global.Common.OneLocalDbPerMachine ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData);
      }
    }

    #region Nested type: ConnectionSettings
    /// <summary>
    /// Holds the "Connection" subkey values: transport and channel flags, main and reserve server
    /// endpoints, login data, proxy settings and client certificate identifiers.
    /// </summary>
    public class ConnectionSettings : BaseSettings
    {
      public bool UseTcpTransport;
      public bool UseSecuredChannel;
      public string ServerAddress = string.Empty;
      public int ServerPort = 80;
      public string ReserveServerAddress = string.Empty;
      public int ReserveServerPort = 80;
      public bool IsActive;
      public string UserLogin = string.Empty;
      /// <summary>
      /// Kept as raw bytes, with a separate character count, and written to the registry as an int
      /// array rather than a string.
      /// </summary>
      public byte[] UserPassword;
      public int UserPasswordCharsCount;

      /// <summary>
      /// These two identifiers are constants and are never saved or loaded; only MainServer is
      /// persisted and compared.
      /// </summary>
      public const string ReserveServer = "00000000-1111-1111-1111-000000000000";
      public const string AlternateServer = "00000000-1111-2222-1111-000000000000";
      public string MainServer = "00000000-0000-0000-0000-000000000000";

      public bool UseProxy;
      public string ProxyAddress = string.Empty;
      public int ProxyPort = 8080;
      public bool UseProxyAuth;
      public string ProxyLogin = string.Empty;
      public string ProxyPassword = string.Empty;

      /// <summary>
      /// Starts from the three-argument string constructor. Each load replaces it with one built
      /// from the stored issuer and serial bytes.
      /// </summary>
      public CryptoHelper.CertificateCredentials ClientCertificateCredentials = new CryptoHelper.CertificateCredentials(string.Empty, string.Empty, false);


      public ConnectionSettings(string appRegPath) : base(appRegPath, "Connection")
      {
      }
      public ConnectionSettings() : base(AppSettingsBase.AppRegPath, "Connection")
      {
      }

      /// <summary>
      /// Every field listed here is written on each save. Byte arrays go through Utils.GetIntArray
      /// because the registry helper stores them as int arrays.
      /// </summary>
      protected override void DoSave(RegistryKey key)
      {
        base.DoSave(key);
        RegHelper.SetRegValue(key, "UseTcpTransport", this.UseTcpTransport);
        RegHelper.SetRegValue(key, "UseSecuredChannel", this.UseSecuredChannel);
        RegHelper.SetRegValue(key, "ServerAddress", this.ServerAddress);
        RegHelper.SetRegValue(key, "ServerPort", this.ServerPort);
        RegHelper.SetRegValue(key, "ReserveServerAddress", this.ReserveServerAddress);
        RegHelper.SetRegValue(key, "ReserveServerPort", this.ReserveServerPort);
        RegHelper.SetRegValue(key, "IsActive", this.IsActive);
        RegHelper.SetRegValue(key, "UserLogin", this.UserLogin);
        // A null password becomes an empty array, so the UserPassword value is still written and a
        // later load finds it.
        RegHelper.SetRegValue(key, "UserPassword", Utils.GetIntArray(this.UserPassword ?? new byte[] { }));
        RegHelper.SetRegValue(key, "UserPasswordCharsCount", this.UserPasswordCharsCount);
        RegHelper.SetRegValue(key, "MainServer", this.MainServer);
        RegHelper.SetRegValue(key, "UseProxy", this.UseProxy);
        RegHelper.SetRegValue(key, "ProxyAddress", this.ProxyAddress);
        RegHelper.SetRegValue(key, "ProxyPort", this.ProxyPort);
        RegHelper.SetRegValue(key, "UseProxyAuth", this.UseProxyAuth);
        RegHelper.SetRegValue(key, "ProxyLogin", this.ProxyLogin);
        RegHelper.SetRegValue(key, "ProxyPassword", this.ProxyPassword);
        RegHelper.SetRegValue(key, "ClientCertificateIssuer", Utils.GetIntArray(this.ClientCertificateCredentials.Issuer ?? new byte[] { }));
        RegHelper.SetRegValue(key, "ClientCertificateSerial", Utils.GetIntArray(this.ClientCertificateCredentials.Serial ?? new byte[] { }));
      }
      /// <summary>
      /// Most reads pass the field's current value as the fallback, so a value missing from the
      /// registry leaves the default or the previously held value in place.
      /// </summary>
      protected override void DoLoad(RegistryKey key)
      {
        base.DoLoad(key);
        this.UseTcpTransport = RegHelper.GetRegValue(key, "UseTcpTransport", this.UseTcpTransport);
        this.UseSecuredChannel = RegHelper.GetRegValue(key, "UseSecuredChannel", this.UseSecuredChannel);
        this.ServerAddress = RegHelper.GetRegValue(key, "ServerAddress", this.ServerAddress);
        this.ServerPort = RegHelper.GetRegValue(key, "ServerPort", this.ServerPort);
        this.ReserveServerAddress = RegHelper.GetRegValue(key, "ReserveServerAddress", this.ReserveServerAddress);
        this.ReserveServerPort = RegHelper.GetRegValue(key, "ReserveServerPort", this.ReserveServerPort);
        this.IsActive = RegHelper.GetRegValue(key, "IsActive", this.IsActive);
        this.UserLogin = RegHelper.GetRegValue(key, "UserLogin", this.UserLogin);
        // When UserPassword is missing, the fallback is a one-element int array, not an empty one.
        // That array is what gets passed on to GetByteArrayLengthRestriction.
        int[] t = RegHelper.GetRegValue(key, "UserPassword", new int[1]);
        this.UserPassword = Utils.GetByteArrayLengthRestriction(t);
        this.UserPasswordCharsCount = RegHelper.GetRegValue(key, "UserPasswordCharsCount", this.UserPasswordCharsCount);
        this.MainServer = RegHelper.GetRegValue(key, "MainServer", this.MainServer);
        this.UseProxy = RegHelper.GetRegValue(key, "UseProxy", this.UseProxy);
        this.ProxyAddress = RegHelper.GetRegValue(key, "ProxyAddress", this.ProxyAddress);
        this.ProxyPort = RegHelper.GetRegValue(key, "ProxyPort", this.ProxyPort);
        this.UseProxyAuth = RegHelper.GetRegValue(key, "UseProxyAuth", this.UseProxyAuth);
        this.ProxyLogin = RegHelper.GetRegValue(key, "ProxyLogin", this.ProxyLogin);
        this.ProxyPassword = RegHelper.GetRegValue(key, "ProxyPassword", this.ProxyPassword);
        // The certificate values fall back to empty arrays. The credentials object is rebuilt on
        // every load, even when both values are missing.
        int[] issuerInts = RegHelper.GetRegValue(key, "ClientCertificateIssuer", new int[] { });
        int[] serialInts = RegHelper.GetRegValue(key, "ClientCertificateSerial", new int[] { });
        byte[] issuerBytes = Utils.GetByteArrayLengthRestriction(issuerInts);
        byte[] serialBytes = Utils.GetByteArrayLengthRestriction(serialInts);
        this.ClientCertificateCredentials = new CryptoHelper.CertificateCredentials(issuerBytes, serialBytes);
      }

      /// <summary>
      /// Returns true as soon as one field differs, since the || chain stops at the first true
      /// term. Strings compare by content, the password goes through Utils.CompareArrays, and the
      /// certificate compares itself.
      /// </summary>
      public bool IsDifferFrom(ConnectionSettings val)
      {
        return
            this.UseTcpTransport != val.UseTcpTransport ||
            this.UseSecuredChannel != val.UseSecuredChannel ||
            this.ServerAddress != val.ServerAddress ||
            this.ServerPort != val.ServerPort ||
            this.ReserveServerAddress != val.ReserveServerAddress ||
            this.ReserveServerPort != val.ReserveServerPort ||
            this.IsActive != val.IsActive ||
            this.UserLogin != val.UserLogin ||
            !Utils.CompareArrays(this.UserPassword, val.UserPassword) ||
            this.UserPasswordCharsCount != val.UserPasswordCharsCount ||
            this.MainServer != val.MainServer ||
            this.UseProxy != val.UseProxy ||
            this.ProxyAddress != val.ProxyAddress ||
            this.ProxyPort != val.ProxyPort ||
            this.UseProxyAuth != val.UseProxyAuth ||
            this.ProxyLogin != val.ProxyLogin ||
            this.ProxyPassword != val.ProxyPassword ||
            this.ClientCertificateCredentials.IsDifferFrom(val.ClientCertificateCredentials);
      }
      /// <summary>
      /// Copies every persisted field from src. The constant server identifiers need no copy.
      /// </summary>
      public void CopyFrom(ConnectionSettings src)
      {
        this.UseTcpTransport = src.UseTcpTransport;
        this.UseSecuredChannel = src.UseSecuredChannel;
        this.ServerAddress = src.ServerAddress;
        this.ServerPort = src.ServerPort;
        this.ReserveServerAddress = src.ReserveServerAddress;
        this.ReserveServerPort = src.ReserveServerPort;
        this.IsActive = src.IsActive;
        this.UserLogin = src.UserLogin;
        // Array assignment copies the reference, so after this both objects hold the same password
        // array.
        this.UserPassword = src.UserPassword;
        this.UserPasswordCharsCount = src.UserPasswordCharsCount;
        this.MainServer = src.MainServer;
        this.UseProxy = src.UseProxy;
        this.ProxyAddress = src.ProxyAddress;
        this.ProxyPort = src.ProxyPort;
        this.UseProxyAuth = src.UseProxyAuth;
        this.ProxyLogin = src.ProxyLogin;
        this.ProxyPassword = src.ProxyPassword;
        // Builds a new credentials object from src's Issuer and Serial, so the two settings
        // objects do not share the credentials instance itself.
        this.ClientCertificateCredentials = new CryptoHelper.CertificateCredentials(src.ClientCertificateCredentials.Issuer, src.ClientCertificateCredentials.Serial);
      }
    }
    #endregion //ConnectionSettings
    #region Nested type: CommonSettings
    /// <summary>
    /// Holds the "Common" subkey values: transfer part sizes, timeouts, upload retry settings,
    /// local database placement, and version and force-update markers for the business and messages
    /// databases.
    /// </summary>
    public class CommonSettings : BaseSettings
    {
      public bool LimitedEdition;

      public bool OneLocalDbPerMachine;

      public int FileDownloadPartSize = 100000;
      public int FileUploadPartSize = 100000;
      public int CheckUpdatesTimeout = 120;
      /// <summary>
      /// Although the default is 500, DoLoad raises anything below 3600 to 3600. So after a load
      /// with no stored value this field holds 3600.
      /// </summary>
      public int CheckNormDocUpdatesTimeout = 500;

      public int ReportUserActionTimeout = 180;
      public int UploadFileAttemptsOnFailCount = 999;
      public int UploadFileAttemptsTimeout = 3000;

      public Version CurrentBusinessDBVersion = new Version("1.0.0.0");
      public Version ActualBusinessDBVersion = new Version("1.0.0.0");
      public bool ForceBusinessDBUpdate;

      public string MessagesPreInitDBFileName = "messages_preinit_db.mdb";
      public Version CurrentMessagesDBVersion = new Version("1.0.0.0");
      public Version ActualMessagesDBVersion = new Version("1.0.0.0");
      public bool ForceMessagesDBUpdate;

      public CommonSettings(string appRegPath) : base(appRegPath, "Common") { }
      public CommonSettings() : base(AppSettingsBase.AppRegPath, "Common") { }

      /// <summary>
      /// Writes everything except LimitedEdition. That flag is read in DoLoad but never written
      /// back here, so its value comes only from what is already in the registry.
      /// </summary>
      protected override void DoSave(RegistryKey key)
      {
        base.DoSave(key);
        RegHelper.SetRegValue(key, "FileDownloadPartSize", this.FileDownloadPartSize);
        RegHelper.SetRegValue(key, "FileUploadPartSize", this.FileUploadPartSize);
        RegHelper.SetRegValue(key, "CheckUpdatesTimeout", this.CheckUpdatesTimeout);
        RegHelper.SetRegValue(key, "CheckNormDocUpdatesTimeout", this.CheckNormDocUpdatesTimeout);
        RegHelper.SetRegValue(key, "ReportUserActionTimeout", this.ReportUserActionTimeout);
        RegHelper.SetRegValue(key, "UploadFileAttemptsOnFailCount", this.UploadFileAttemptsOnFailCount);
        RegHelper.SetRegValue(key, "UploadFileAttemptsTimeout", this.UploadFileAttemptsTimeout);
        RegHelper.SetRegValue(key, "OneLocalDbPerMachine", this.OneLocalDbPerMachine);

        RegHelper.SetRegValue(key, "CurrentBusinessDBVersion", this.CurrentBusinessDBVersion);
        RegHelper.SetRegValue(key, "ActualBusinessDBVersion", this.ActualBusinessDBVersion);
        RegHelper.SetRegValue(key, "ForceBusinessDBUpdate", this.ForceBusinessDBUpdate);

        RegHelper.SetRegValue(key, "CurrentMessagesDBVersion", this.CurrentMessagesDBVersion);
        RegHelper.SetRegValue(key, "ActualMessagesDBVersion", this.ActualMessagesDBVersion);
        RegHelper.SetRegValue(key, "ForceMessagesDBUpdate", this.ForceMessagesDBUpdate);
        RegHelper.SetRegValue(key, "MessagesPreInitDBFileName", this.MessagesPreInitDBFileName);
      }
      /// <summary>
      /// Each numeric value is read with its current value as the fallback and then raised to a
      /// floor. Values below the floor are replaced, and larger ones are kept.
      /// </summary>
      protected override void DoLoad(RegistryKey key)
      {
        base.DoLoad(key);
        this.FileDownloadPartSize = RegHelper.GetRegValue(key, "FileDownloadPartSize", this.FileDownloadPartSize);
        // Example: a stored 50000 fails the check and becomes 100000, while a stored 250000 passes
        // through unchanged.
        if (this.FileDownloadPartSize < 100000)
        {
          this.FileDownloadPartSize = 100000;
        }
        this.FileUploadPartSize = RegHelper.GetRegValue(key, "FileUploadPartSize", this.FileUploadPartSize);
        if (this.FileUploadPartSize < 100000)
        {
          this.FileUploadPartSize = 100000;
        }
        this.CheckUpdatesTimeout = RegHelper.GetRegValue(key, "CheckUpdatesTimeout", this.CheckUpdatesTimeout);
        if (this.CheckUpdatesTimeout < 60)
        {
          this.CheckUpdatesTimeout = 60;
        }
        // The floor here equals the field's default of 180, so a fresh instance with no stored
        // value keeps 180.
        this.ReportUserActionTimeout = RegHelper.GetRegValue(key, "ReportUserActionTimeout", this.ReportUserActionTimeout);
        if (this.ReportUserActionTimeout < 180)
        {
          this.ReportUserActionTimeout = 180;
        }
        this.CheckNormDocUpdatesTimeout = RegHelper.GetRegValue(key, "CheckNormDocUpdatesTimeout", this.CheckNormDocUpdatesTimeout);
        // Example: with no stored value, the fallback 500 is below 3600 and is raised to 3600; a
        // stored 7200 is kept.
        if (this.CheckNormDocUpdatesTimeout < 3600)
        {
          this.CheckNormDocUpdatesTimeout = 3600;
        }
        // A stored 0 or a negative count becomes 1.
        this.UploadFileAttemptsOnFailCount = RegHelper.GetRegValue(key, "UploadFileAttemptsOnFailCount", this.UploadFileAttemptsOnFailCount);
        if (this.UploadFileAttemptsOnFailCount < 1)
        {
          this.UploadFileAttemptsOnFailCount = 1;
        }
        this.UploadFileAttemptsTimeout = RegHelper.GetRegValue(key, "UploadFileAttemptsTimeout", this.UploadFileAttemptsTimeout);
        if (this.UploadFileAttemptsTimeout < 1000)
        {
          this.UploadFileAttemptsTimeout = 1000;
        }

        this.MessagesPreInitDBFileName = RegHelper.GetRegValue(key, "MessagesPreInitDBFileName", this.MessagesPreInitDBFileName);
        // An empty stored file name is replaced by the built-in default, so the field never ends
        // up empty after a load.
        if (Utils.IsEmpty(this.MessagesPreInitDBFileName))
        {
          this.MessagesPreInitDBFileName = "messages_preinit_db.mdb";
        }
        this.LimitedEdition = RegHelper.GetRegValue(key, "LimitedEdition", false);
        this.OneLocalDbPerMachine = RegHelper.GetRegValue(key, "OneLocalDbPerMachine", false);

        this.CurrentBusinessDBVersion= RegHelper.GetRegValue(key, "CurrentBusinessDBVersion", new Version("1.0.0.0"));
        this.ActualBusinessDBVersion = RegHelper.GetRegValue(key, "ActualBusinessDBVersion", new Version("1.0.0.0"));
        this.ForceBusinessDBUpdate = RegHelper.GetRegValue(key, "ForceBusinessDBUpdate", false);
        this.CurrentMessagesDBVersion = RegHelper.GetRegValue(key, "CurrentMessagesDBVersion", new Version("1.0.0.0"));
        this.ActualMessagesDBVersion = RegHelper.GetRegValue(key, "ActualMessagesDBVersion", new Version("1.0.0.0"));
        this.ForceMessagesDBUpdate = RegHelper.GetRegValue(key, "ForceMessagesDBUpdate", false);
      }

      /// <summary>
      /// System.Version overloads != to compare component values, so equal versions held in
      /// distinct objects do not count as a difference.
      /// </summary>
      public bool IsDifferFrom(CommonSettings val)
      {
        return
            this.FileDownloadPartSize != val.FileDownloadPartSize ||
            this.FileUploadPartSize != val.FileUploadPartSize ||
            this.CheckUpdatesTimeout != val.CheckUpdatesTimeout ||
            this.CheckNormDocUpdatesTimeout != val.CheckNormDocUpdatesTimeout ||
            this.LimitedEdition != val.LimitedEdition ||
            this.ReportUserActionTimeout != val.ReportUserActionTimeout ||
            this.UploadFileAttemptsOnFailCount != val.UploadFileAttemptsOnFailCount ||
            this.UploadFileAttemptsTimeout != val.UploadFileAttemptsTimeout ||
            this.OneLocalDbPerMachine != val.OneLocalDbPerMachine ||
            this.CurrentBusinessDBVersion != val.CurrentBusinessDBVersion ||
            this.ActualBusinessDBVersion != val.ActualBusinessDBVersion ||
            this.ForceBusinessDBUpdate != val.ForceBusinessDBUpdate ||
            this.MessagesPreInitDBFileName != val.MessagesPreInitDBFileName ||
            this.CurrentMessagesDBVersion != val.CurrentMessagesDBVersion ||
            this.ActualMessagesDBVersion != val.ActualMessagesDBVersion ||
            this.ForceMessagesDBUpdate != val.ForceMessagesDBUpdate;

      }
      /// <summary>
      /// Copies the same fields that IsDifferFrom compares, LimitedEdition included. The Version
      /// fields end up shared by reference, and Version objects cannot be changed after
      /// construction.
      /// </summary>
      public void CopyFrom(CommonSettings src)
      {
        this.FileDownloadPartSize = src.FileDownloadPartSize;
        this.FileUploadPartSize = src.FileUploadPartSize;
        this.CheckUpdatesTimeout = src.CheckUpdatesTimeout;
        this.CheckNormDocUpdatesTimeout = src.CheckNormDocUpdatesTimeout;
        this.LimitedEdition = src.LimitedEdition;
        this.ReportUserActionTimeout = src.ReportUserActionTimeout;
        this.UploadFileAttemptsOnFailCount = src.UploadFileAttemptsOnFailCount;
        this.UploadFileAttemptsTimeout = src.UploadFileAttemptsTimeout;
        this.OneLocalDbPerMachine = src.OneLocalDbPerMachine;
        this.CurrentBusinessDBVersion = src.CurrentBusinessDBVersion;
        this.ActualBusinessDBVersion = src.ActualBusinessDBVersion;
        this.ForceBusinessDBUpdate = src.ForceBusinessDBUpdate;
        this.MessagesPreInitDBFileName = src.MessagesPreInitDBFileName;
        this.CurrentMessagesDBVersion = src.CurrentMessagesDBVersion;
        this.ActualMessagesDBVersion = src.ActualMessagesDBVersion;
        this.ForceMessagesDBUpdate = src.ForceMessagesDBUpdate;
      }
    }
    #endregion //CommonSettings
    #region Nested type: UserViewSettings
    /// <summary>
    /// Holds two display flags under the "UserView" subkey.
    /// </summary>
    public class UserViewSettings : BaseSettings
    {
      public bool RequestsRepresentationStyleList = false;
      public bool ShowResponsesFromAll = true;

      public UserViewSettings(string appRegPath) : base(appRegPath, "UserView") { }
      public UserViewSettings() : base(AppSettingsBase.AppRegPath, "UserView") { }

      /// <summary>
      /// Unlike the other two sections, neither DoSave nor DoLoad here calls the base
      /// implementation.
      /// </summary>
      protected override void DoSave(RegistryKey key)
      {
        RegHelper.SetRegValue(key, "RequestsRepresentationStyleList", this.RequestsRepresentationStyleList);
        // The registry value name ShowOnlyUserOwnResponses differs from the field name
        // ShowResponsesFromAll. Renaming either side breaks reading of values already stored.
        RegHelper.SetRegValue(key, "ShowOnlyUserOwnResponses", this.ShowResponsesFromAll);
      }
      /// <summary>
      /// Both reads use fixed fallbacks of false and true. A missing value restores those defaults
      /// no matter what the fields held before.
      /// </summary>
      protected override void DoLoad(RegistryKey key)
      {
        this.RequestsRepresentationStyleList = RegHelper.GetRegValue(key, "RequestsRepresentationStyleList", false);
        this.ShowResponsesFromAll = RegHelper.GetRegValue(key, "ShowOnlyUserOwnResponses", true);
      }

      /// <summary>
      /// Compares both display flags and returns true if either one differs.
      /// </summary>
      public bool IsDifferFrom(UserViewSettings val)
      {
        return
            this.RequestsRepresentationStyleList != val.RequestsRepresentationStyleList ||
            this.ShowResponsesFromAll != val.ShowResponsesFromAll;
      }
      /// <summary>
      /// Copies both flags, so afterwards IsDifferFrom against src returns false.
      /// </summary>
      public void CopyFrom(UserViewSettings src)
      {
        this.RequestsRepresentationStyleList = src.RequestsRepresentationStyleList;
        this.ShowResponsesFromAll = src.ShowResponsesFromAll;
      }
    }
    #endregion //UserViewSettings
    #endregion //Nested classes...
  }

}
