/*
 * Hosts a WPF client's startup and shutdown for subclasses that supply the main window, the global
 * data and settings objects, and image paths. Run creates the Application, and its Startup handler
 * goes through these steps in order: set the "ru" UI culture, call CreateGlobals, install the
 * certificate callback, parse the command line, load settings, apply the theme, merge resources,
 * then enter. Entry goes through either the splash path or the comprehensive login path, and each
 * builds the main window with CreateMainWindow and Init, starts the update timer and shows the
 * window. If Startup ends with no main window, the application shuts down; on Exit the handler
 * stops the timer and VPN, saves settings and disposes Data.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using PELMEDOR.Tools.Client.CoreWpf.Configuration;
using PELMEDOR.Tools.Client.CoreWpf.DataSource;
using PELMEDOR.Tools.Client.CoreWpf.Helpers;
using PELMEDOR.Tools.Client.CoreWpf.Windows;
using PELMEDOR.Tools.Client.CoreWpf.Windows.Login;
using PELMEDOR.Tools.Client.CoreWpf.Windows.Settings;
using PELMEDOR.Tools.Client.Core.Helpers;
using PELMEDOR.Tools.Client.Core.Module;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using DevExpress.Xpf.Core;
using System.Net.Cache;
using System.Net;
using System.Net.Security;
using PELMEDOR.Tools.Client.CoreWpf.Properties;

namespace PELMEDOR.Tools.Client.CoreWpf
{
  /// <summary>
  /// Subclasses must supply CreateMainWindow, CreateGlobals and the three image paths; the virtual
  /// members below tune how entry works.
  /// </summary>
  public abstract class BaseApplication
  {
    /// <summary>
    /// Set only by _ApplicationUIInitializationHandler and reset to null when it fails, so
    /// _EnterUsingComprehensiveLoginForm treats a non-null value as a successful login.
    /// </summary>
    private IBaseMainWindow _mainWindow;
    /// <summary>
    /// Timer interval in milliseconds: 2 × 60 × 60 × 1000 = 7,200,000, that is two hours.
    /// </summary>
    private const double      _updatesCheckTimerInterval = 2 * 60 * 60 * 1000; 
    private Timer             _updatesCheckTimer;
    
    /// <summary>
    /// Set to true once an entry path begins, and the Exit handler saves settings only when it is
    /// true, so a failure before entry does not write settings.
    /// </summary>
    protected bool SaveAppSettingsOnExit;

    public static StartupParameters StartupParameters;

    /// <summary>
    /// Assigned by subclasses, normally in CreateGlobals; _LoadAppSettings throws a CommonException
    /// while this is null.
    /// </summary>
    public static BaseWpfAppSettings                                                  AppSettings { get; protected set; }
    /// <summary>
    /// Run throws a CommonException if CreateGlobals leaves this null, and the Exit handler
    /// disposes it and sets it back to null.
    /// </summary>
    public static BaseClientGeneralProvider<PELMEDOR.Tools.Common.DataSource.Providers.LocGeneralService, ClientRemGeneralService> Data { get; protected set; }

		//////////////////////////////////////////////////////////////////////////

    protected abstract IBaseMainWindow CreateMainWindow();

    /// <summary>
    /// Called first in Startup after the culture is set, and must assign Data, AppSettings and
    /// StartupParameters before the later steps use them.
    /// </summary>
    protected abstract void CreateGlobals();
    
    protected abstract string AppIconPath
    {
      get;
    }

    protected abstract string SplashImagePath
    {
      get;
    }

    protected abstract string AboutLogoPath
    {
      get;
    }

    /// <summary>
    /// Shows the comprehensive login window with callbacks for data loading, UI creation,
    /// connection selection and update launch, then blocks in ShowSimulatedModal. The connection
    /// callback returns the edited settings, or null when the dialog is cancelled. Update-launch
    /// failures go to the login window's failure handler instead of propagating.
    /// </summary>
    private void _EnterUsingComprehensiveLoginForm()
    {
      try
      {
        var helperWindow = new ComprehensiveLoginHelperWindow(_AppInititializationAndDataLoadingHandler, _ApplicationUIInitializationHandler);
      
        SaveAppSettingsOnExit = true;

        ComprehensiveLoginWindow.Show(AppSettings, StartupParameters, Data, ServiceUserLogin, ServiceUserPassword, AppSettings.MainWindow.Login, helperWindow, UseFullAuthorizationModel, () => GetComprehensiveLoginBackgroundImage(), () => GetAppIcon(), owner =>
        {
          var connectionSettings = AppSettings.Connection.Default;

          return ConnectionSettingsWindow.Execute(owner, ConnectionSettingsWindowMode.SelectAndEdit, AppSettings.Connection, ref connectionSettings) ? connectionSettings : null;
        }, (login, passwordHash) =>
        {
          try
          {
            _CheckForUpdates(login, passwordHash);
          }
          catch (Exception exception)
          {
            helperWindow.LoginWindow.AsyncAppInitializationProcessFailedHandler(exception);
          }
        });
      
        // Returns when the login process is over; _mainWindow is non-null only if the UI handler
        // created and initialised the window.
        helperWindow.ShowSimulatedModal();
      
        var mainWindow = _mainWindow as Window;

        if (mainWindow != null)
        {
          try
          {
            helperWindow.LoginWindow?.SafeClose();

            // The Show call is handed to BackgroundHelper.DoInBackground, while MainWindow is
            // assigned right away below.
            BackgroundHelper.DoInBackground(null, () => 
            { 
              mainWindow.Show(); 

            }, 500);

            StartPeriodicalUpdateChecking();

            // Once MainWindow is set, the check at the end of Startup does not call Shutdown, and
            // TryToRelogin can find this window.
            Application.Current.MainWindow = mainWindow;
            Application.Current.MainWindow.Activate();
          }
          catch (Exception exception)
          {
            UnexpectedErrorHandler(null, "Непредвиденная ошибка при работе приложения.", exception);
          }

        }
        else
        {
          helperWindow.LoginWindow?.SafeClose();
        }
      }
      catch (CommonException exception)
      {
        // Общепонятная ошибка в пояснении не нуждается
        UnexpectedErrorHandler(null, null, exception);
      }
      catch (Exception exception)
      {
        UnexpectedErrorHandler(null, "Ошибка при инициализации приложения.", exception);
      }
    }

    /// <summary>
    /// Selects the signed-in user's settings and loads data, then reports the outcome to the login
    /// window. A data-load failure is wrapped twice: first as "Ошибка загрузки данных.", then
    /// inside "Ошибка загрузки компонентов системы.".
    /// </summary>
    private void _AppInititializationAndDataLoadingHandler(ComprehensiveLoginWindow loginWindow)
    {
      try
      {
        try
        {
          // The login comes from the authenticated Data.User and must be stored before
          // AdjustCurUserSettings picks the per-user settings.
          AppSettings.MainWindow.Login = Data.User.Login;
          AppSettings.AdjustCurUserSettings(AppSettings.MainWindow.Login);

          try
          {
            Data.InitialDataLoad();
          }
          catch (Exception exception)
          {
            throw new CommonException("Ошибка загрузки данных.", exception);
          }
        }
        catch (Exception exception)
        {
          throw new CommonException("Ошибка загрузки компонентов системы.", exception);
        }

        loginWindow.AsyncAppInitializationSucceededHandler();
      }
      catch (Exception exception)
      {
        loginWindow.AsyncAppInitializationProcessFailedHandler(exception);
      }
    }

    /// <summary>
    /// Creates and initialises the main window, reporting through the non-Async success and failure
    /// handlers of the login window.
    /// </summary>
    private void _ApplicationUIInitializationHandler(ComprehensiveLoginWindow loginWindow)
    {
      try
      {
        try
        {
          _mainWindow = CreateMainWindow();

          // The later "as Window" casts depend on this check.
          if (!(_mainWindow is Window))
          {
            throw new Exception("Системная ошибка. Главное окно приложения не является окном.");
          }

          _mainWindow.Init(GetAboutLogo(), GetAppIcon());
        }
        catch (Exception exception)
        {
          _mainWindow = null;

          throw new CommonException("Ошибка загрузки компонентов системы.", exception);
        }

        loginWindow.AppUIInitializationSucceededHandler();
      }
      catch (Exception exception)
      {
        loginWindow.AppInitializationProcessFailedHandler(exception);
      }
    }

    /// <summary>
    /// PerformAppEnter uses the comprehensive login form only when UseRegularEnterProcess is false,
    /// UseLoginForm is true and database connections are enabled.
    /// </summary>
    protected virtual bool UseLoginForm
    {
      get { return true; }
    }

    protected virtual bool AllowRememberPassword
    {
      get { return true; }
    }

    protected virtual bool UseRegularEnterProcess
    {
      get { return true; }
    }

    protected virtual bool UseFullAuthorizationModel
    {
      get { return true; }
    }

    /// <summary>
    /// The base getters throw NotImplementedException. The comprehensive path reads both values as
    /// arguments to ComprehensiveLoginWindow.Show, so subclasses that use that path must override
    /// them.
    /// </summary>
    protected virtual string ServiceUserLogin
    {
      get
      {
        throw new NotImplementedException(string.Format(CommonResources.ErrorNotImplementedStringFormat, "Не указаны данные служебного аккаунта"));
      }
    }

    protected virtual string ServiceUserPassword
    {
      get
      {
        throw new NotImplementedException(string.Format(CommonResources.ErrorNotImplementedStringFormat, "Не указаны данные служебного аккаунта"));
      }
    }

    protected virtual string ComprehensiveLoginBackgroundImagePath
    {
      get { return null; }
    }

    protected virtual SplashWindow CreateSplashWindow()
    {
      return new SplashWindow();
    }

    protected virtual Color SplashVersionLabelForeColor
    {
      get { return Colors.Transparent; }
    }

    /// <summary>
    /// A false result makes _RegularEnterUsingSplashFrom return without a main window, so Startup
    /// then shuts the application down.
    /// </summary>
    protected virtual bool ShowLoginWindow(Window owner, Action<string, byte[]> launchUpdaterHandler)
    {
      return LoginWindow.Execute(owner, AllowRememberPassword, launchUpdaterHandler);
    }

    protected virtual ImageSource GetAppIcon()
    {
      return GetImageSource(AppIconPath, true);
    }

    protected virtual ImageSource GetSplashImage()
    {
      return GetImageSource(SplashImagePath);
    }

    protected virtual ImageSource GetAboutLogo()
    {
      return GetImageSource(AboutLogoPath);
    }

    protected virtual ImageSource GetComprehensiveLoginBackgroundImage()
    {
      return GetImageSource(ComprehensiveLoginBackgroundImagePath);
    }

    /// <summary>
    /// Paths are resolved against GetType().Assembly, the assembly of the derived application
    /// class.
    /// </summary>
    protected virtual ImageSource GetImageSource(string relativePath, bool isIcon = false)
    {
      return WpfUtils.GetImageSource(relativePath, isIcon, GetType().Assembly);
    }

    protected virtual void MergeApplicationResources()
    {
      WpfUtils.MergeCoreApplicationResources();
    }

    /// <summary>
    /// Runs Relogin on the main thread through BackgroundHelper; the result stays false when the
    /// current main window is not an IBaseMainWindow.
    /// </summary>
    public static bool TryToRelogin(string message)
    {
      var result = false;

      BackgroundHelper.DoInMainThread(() =>
      {
        var baseMainWindow = Application.Current.MainWindow as IBaseMainWindow;

        if (baseMainWindow != null)
        {
          result = baseMainWindow.Relogin(message);
        }
      });

      return result;
    }

    /// <summary>
    /// With the default overrides UseRegularEnterProcess is true, so the splash path is taken
    /// unless a subclass changes it.
    /// </summary>
    protected virtual void PerformAppEnter()
    {
      if (UseRegularEnterProcess || !UseLoginForm || !AppSettings.UseDatabaseConnections)
      {
        _RegularEnterUsingSplashFrom();
      }
      else
      {
        _EnterUsingComprehensiveLoginForm();
      }
    }

    /// <summary>
    /// Replaces the process-wide callback; a certificate is accepted only when the handshake
    /// reports SslPolicyErrors.None.
    /// </summary>
    public virtual void SetSecurityPolicy()
    {
      // Политика HTTPS: принимать только действительные сертификаты
      ServicePointManager.ServerCertificateValidationCallback = delegate (
          object sender,
          X509Certificate certificate,
          X509Chain chain,
          SslPolicyErrors sslPolicyErrors)
      {
        return sslPolicyErrors == SslPolicyErrors.None;
      };
    }

    /// <summary>
    /// Blocks in application.Run until shutdown; settings must be loaded before the theme is
    /// applied because the theme name comes from AppSettings.
    /// </summary>
    public void Run()
    {
      var application = new Application();
      
      application.Startup += (s, e) =>
      {
        try
        {
					// The culture is set first so that OverrideMetadata gives every
					// FrameworkElement the "ru" language tag.
					System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru");

					FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag)));

					CreateGlobals();

          SetSecurityPolicy();

          if (Data == null)
          {
            throw new CommonException("Непредвиденная ошибка. Не инициализирована поддержка работы с данными.\r\nОбратитесь к Администратору системы.");
          }

          StartupParameters.ParseComandLine();

          _LoadAppSettings();

          _ApplyApplicationTheme();

          MergeApplicationResources();

          PerformAppEnter();
        }
        catch (Exception exception)
        {
          UnexpectedErrorHandler(null, "Ошибка при запуске приложения.", exception);
        }

        // Shutdown ends the message loop when entry failed, was cancelled or never set a main
        // window.
        if (Application.Current != null && Application.Current.MainWindow == null)
        {
          Application.Current.Shutdown();
        }
      };

      // Each cleanup step is inside try blocks that ignore errors, so later steps still run and
      // Exit completes.
      application.Exit += (s, e) =>
      {
        try
        {
          StopPeriodicalUpdateChecking();

          // The VPN is stopped only when VPN settings are in use and automatic stopping is
          // enabled.
          if (AppSettings.UseVPNSettings && AppSettings.VPNSettings.AutoStopVPNConnection)
          {
            OpenVPNHelper.Stop();
          }

          if (SaveAppSettingsOnExit)
          {
            try
            {
              AppSettings.Save();
            }
            catch
            {
            }
          }

          if (Data != null)
          {
            Data.Dispose();
            Data = null;
          }
        }
        catch
        {
        }
      };

      application.Run();
    }

    /// <summary>
    /// Tries Load(true), then Load(false), and falls back to the entry assembly's directory only
    /// when both return false.
    /// </summary>
    private static void _LoadAppSettings()
    {
      if (AppSettings == null)
      {
        throw new CommonException("Непредвиденная ошибка. Не инициализирована поддержка настроек приложения.\r\nОбратитесь к Администратору системы.");
      }

      if (!AppSettings.Load(true) && !AppSettings.Load(false))
      {
        AppSettings.Load(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
      }
    }
    
    private static void _ApplyApplicationTheme()
    {
      // A null theme falls back to Theme.Default.
      ApplicationThemeHelper.ApplicationThemeName = (AppSettings.Theme ?? Theme.Default).Name;
    }

    /// <summary>
    /// Skipped when "/nu" appears anywhere in the command line and for local connections; otherwise
    /// the updater gets the current connection name and credentials. Exceptions propagate to the
    /// caller, which reports them.
    /// </summary>
    private static void _CheckForUpdates(string login, byte[] passwordHash)
    {
      // Проверка наличия ключа /nu - без проверки обновлений
      if (Environment.CommandLine.IndexOf("/nu") >= 0)
      {
        return;
      }

      if (!AppSettings.Connection.Current.UseLocal)
      {
        UpdateHelper.LaunchUpdater(AppSettings.Connection.Current.Name, login, passwordHash);
      }
    }

    /// <summary>
    /// Reuses an existing timer. Elapsed runs on a thread-pool thread, so it calls only
    /// LaunchUpdater, which reads static state and swallows its own errors.
    /// </summary>
    protected void StartPeriodicalUpdateChecking()
    {
      try
      {
        if (_updatesCheckTimer == null)
        {
          _updatesCheckTimer = new Timer();
        }

        _updatesCheckTimer.Interval = _updatesCheckTimerInterval;
        _updatesCheckTimer.AutoReset = true;

        _updatesCheckTimer.Elapsed += delegate(object sender, ElapsedEventArgs e)
        {
          // Skips the launch once StopPeriodicalUpdateChecking has cleared the field.
          if (_updatesCheckTimer != null)
          {
            LaunchUpdater();
          }
        };

        _updatesCheckTimer.Start();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Returns at once when there is no timer, so repeated calls do nothing.
    /// </summary>
    protected void StopPeriodicalUpdateChecking()
    {
      try
      {
        if (_updatesCheckTimer == null)
        {
          return;
        }

        _updatesCheckTimer.Stop();
        _updatesCheckTimer.Close();
        _updatesCheckTimer = null;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Same checks as _CheckForUpdates but passes no credentials and ignores all errors, because it
    /// runs from the timer.
    /// </summary>
    public static void LaunchUpdater()
    {
      try
      {
        // Проверка наличия ключа /nu - без проверки обновлений
        if (Environment.CommandLine.IndexOf("/nu") >= 0)
        {
          return;
        }

        if (!AppSettings.Connection.Current.UseLocal)
        {
          UpdateHelper.LaunchUpdater(AppSettings.Connection.Current.Name, null /* no login */, null /* no passwordHash */);
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Clears MainWindow first, so the end-of-Startup check shuts the application down. GetMessage
    /// may fill in text, which is why CommonException callers pass null. If GetMessage throws, the
    /// dialog shows the raw message and stack trace instead.
    /// </summary>
    protected static void UnexpectedErrorHandler(Window owner, string text, Exception ex)
    {
      Application.Current.MainWindow = null;
      
      string stepText, stepDetails;

      try
      {
        ex.GetMessage(ref text, out stepText, out stepDetails);

        stepDetails = string.Format("{0}\r\n{1}", text, stepDetails);
      }
      catch
      {
        stepDetails = string.Format("{0}\r\n{1}\r\n{2}", text, ex.Message, ex.StackTrace);
      }

      if (owner != null)
      {
        MessageBox.Show(owner, stepDetails, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
      }
      else
      {
        MessageBox.Show(stepDetails, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
      }
    }

    /// <summary>
    /// Shows the splash, optionally starts the VPN, and authenticates. When StartupParameters carry
    /// a login and password hash, login uses the default connection directly; otherwise it goes
    /// through the dialog. It then creates the main window and loads data. Every failure, and a
    /// cancelled login, returns without a main window, and the finally block closes the splash on
    /// all paths.
    /// </summary>
    private void _RegularEnterUsingSplashFrom()
    {
      IBaseMainWindow mainWindow = null;

      var splash = CreateSplashWindow();

      try
      {
        Mouse.OverrideCursor = Cursors.AppStarting;

        splash.SetImage(GetSplashImage(), GetAppIcon());
        splash.SetVersionLabelForeColor(SplashVersionLabelForeColor);
        splash.Show();
        splash.Refresh();

        SaveAppSettingsOnExit = true;

        if (AppSettings.UseVPNSettings && AppSettings.VPNSettings.AutoStartVPNConnection)
        {
          splash.SetStatus(string.Format("Подключение к VPN \"{0}\"...", AppSettings.VPNSettings.VPNCertificateName));

          OpenVPNHelper.Start(AppSettings.VPNSettings.VPNCertificateName, 60);
        }

        splash.SetStatus("Авторизация...");

        if (UseLoginForm)
        {
          try
          {
            if (!string.IsNullOrWhiteSpace(StartupParameters.Login) && (StartupParameters.PasswordHash != null))
            {
              AppSettings.Connection.Current = AppSettings.Connection.Default;

              Data.Init(AppSettings.Connection.Current);
              Data.Login(StartupParameters.Login, StartupParameters.PasswordHash);
              AppSettings.MainWindow.Login = Data.User.Login;
              Data.LoadUserSettings();
            }
            else if (!ShowLoginWindow(
              splash, 
              (login, password) =>
              {
                try
                {
                  _CheckForUpdates(login, password);
                }
                catch (Exception exception)
                {
                  UnexpectedErrorHandler(splash, "Ошибка запуска проверки обновлений.", exception);
                }
              }))
            {
              return;
            }
          }
          catch (Exception exception)
          {
            // Any failure in this block, including a failed login, is rewrapped as a plain
            // Exception, so the generic handler below reports it with its own prefix.
            throw new Exception("Ошибка при чтении параметров запуска.", exception);
          }
        }
        else if (AppSettings.UseDatabaseConnections)
        {
          Data.Init(AppSettings.Connection.Default);
        }

        Mouse.OverrideCursor = Cursors.AppStarting;
        
        splash.Refresh();

        splash.SetStatus("Инициализация...");

        // When no login form is used, this uses whatever login was read from the saved settings.
        AppSettings.AdjustCurUserSettings(AppSettings.MainWindow.Login);

        mainWindow = CreateMainWindow();

        if (!(mainWindow is Window))
        {
          throw new Exception("Системная ошибка. Главное окно приложения не является окном.");
        }

        splash.SetStatus("Загрузка данных...");

        try
        {
          Data.InitialDataLoad();
        }
        catch (Exception exception)
        {
          throw new CommonException("Ошибка загрузки данных.", exception);
        }

        splash.Refresh();
				
        mainWindow.Init(GetAboutLogo(), GetAppIcon());
      }
      catch (CommonException exception)
      {
        // Общепонятная ошибка в пояснении не нуждается

        UnexpectedErrorHandler(splash, null, exception);

        return;
      }
      catch (Exception exception)
      {
        UnexpectedErrorHandler(splash, "Ошибка при инициализации приложения.", exception);

        return;
      }
      finally
      {
        if (splash != null)
        {
          splash.Close();
        }
      }

      // Runs after the splash is closed, so errors here are reported without an owner window.
      try
      {
        Mouse.OverrideCursor = null;

        StartPeriodicalUpdateChecking();

        Application.Current.MainWindow = mainWindow as Window;
        Application.Current.MainWindow.Show();
        Application.Current.MainWindow.Activate();
      }
      catch (Exception exception)
      {
        UnexpectedErrorHandler(null, "Непредвиденная ошибка при работе приложения.", exception);
      }
    }
  }
}
