/*
 * Runs a Windows Forms desktop client from startup to shutdown: it sets up log4net, culture, fonts
 * and DevExpress skins, then has the subclass create the shared settings and data providers, then
 * runs one of three login and data-loading paths before the main form's message loop. Subclasses
 * supply the main form, the globals and the icon, and can override virtual properties that pick
 * the login path and tune the splash and login screens. The static AppSettings, Data, SedData and
 * StartupParameters are shared with the rest of the client, and RunningInstance points to the
 * running program only while Run executes. The steps in Run depend on each other in order:
 * CreateGlobals must assign AppSettings and at least one data provider before settings are loaded
 * and a login path starts. Every login path starts and stops a timer that launches the updater
 * periodically. Shutdown stops the VPN if configured, saves settings only after a login path was
 * entered, and disposes the data provider.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Markup;
using System.Xml.Serialization;
using DevExpress.Skins;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.UserSkins;
using PELMEDOR.Tools.Client.Core.Module;
using PELMEDOR.Tools.Client.CoreForms.DataSource;
using PELMEDOR.Tools.Client.CoreForms.Forms;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.DataSource.Helpers;
using PELMEDOR.Tools.Common.Core.Helpers;
using Log = PELMEDOR.Tools.Common.Core.Misc.Logger;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using AppHelper = System.Windows.Forms.Application;
using PELMEDOR.Tools.Common.DataSource.Providers;
using System.Windows.Forms;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using System.Drawing;
using PELMEDOR.Tools.Common.Core.Configuration;
using PELMEDOR.Tools.Client.CoreWpf.Windows.Login;
using PELMEDOR.Tools.Client.Core.Helpers;
using PELMEDOR.Tools.Client.CoreForms.Properties;
using System.Timers;
using PELMEDOR.Tools.Client.CoreForms.Configuration;
using PELMEDOR.Tools.Client.CoreForms.Forms.SplashWithLoginForm;
using PELMEDOR.Tools.Client.CoreWpf.Windows;
using PELMEDOR.Tools.Client.CoreWpf.Helpers;
using PELMEDOR.Tools.Common.DataSource.DataContracts;

namespace PELMEDOR.Tools.Client.CoreForms
{
    public abstract class BaseProgram: IDisposable
    {
        /// <summary>
        /// Filled by ParseComandLine in Run. RegularEnter reads Login and PasswordHash from it to
        /// sign in without a dialog, and the comprehensive login window receives it whole.
        /// </summary>
        public static StartupParameters StartupParameters;

        /// <summary>
        /// Set at the start of Run and reset to null in its outer finally, so it is non-null only
        /// while the application is running.
        /// </summary>
        protected internal static BaseProgram RunningInstance;

        #region Protected properties

        /// <summary>
        /// Must return an object that is also a WinForms Form; every login path checks this and
        /// throws otherwise, because the result is passed to Application.Run.
        /// </summary>
        protected abstract IBaseMainForm CreateMainForm();

        /// <summary>
        /// Called once in Run before settings are loaded. It must assign AppSettings and at least
        /// one of Data or SedData, or Run reports an initialization error.
        /// </summary>
        protected abstract void CreateGlobals();

        /// <summary>
        /// Image the classic splash form shows in RegularEnter; null by default.
        /// </summary>
        protected virtual System.Drawing.Image SplashImage
        {
            get
            {
                return null;
            }
        }

        protected virtual System.Drawing.Image AboutLogo
        {
            get
            {
                return null;
            }
        }

        protected abstract System.Drawing.Icon AppIcon
        {
            get;
        }

        protected virtual SplashForm CreateSplashForm()
        {
            return new SplashForm();
        }

        /// <summary>
        /// Transparent by default; passed to the classic splash form for its version label.
        /// </summary>
        protected virtual Color SplashVersionLabelForeColor
        {
            get
            {
                return Color.Transparent;
            }
        }

        /// <summary>
        /// When false, Run always takes a regular path, and RegularEnter skips authorization,
        /// initializing Data with the default connection only if database connections are enabled.
        /// </summary>
        protected virtual bool UseLoginForm
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Forwarded to LoginForm.Execute in ShowLoginForm and exposed to other login screens
        /// through InternalAllowRememberPassword.
        /// </summary>
        protected virtual bool AllowRememberPassword
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Устарело. См. DefaultFontFamilyName &amp; DefaultFontSize
        /// </summary>
        [Obsolete("Устарело. См. DefaultFontFamilyName & DefaultFontSize", true)]
        protected virtual bool UseDefaultSkinFont
        {
            get { return true; }
        }

        /// <summary>
        /// An empty name is passed to EditorHelpers.InitFonts together with DefaultFontSize during
        /// Run.
        /// </summary>
        protected virtual string DefaultFontFamilyName
        {
            get { return String.Empty; }
        }

        protected virtual float DefaultFontSize
        {
            get { return 8F; }
        }

        /// <summary>
        /// Master switch for DevExpress form and MDI skinning in InitSkins.
        /// </summary>
        protected virtual bool EnableFormSkins
        {
            get { return true; }
        }

        /// <summary>
        /// When true, form skins are turned on only on systems that are neither Vista nor Windows
        /// 7; see InitSkins.
        /// </summary>
        protected virtual bool EnableFormSkinsIfNotVista
        {
            get { return true; }
        }


        /// <summary>
        /// True by default, which makes Run pick a regular path whatever the other settings are.
        /// The comprehensive path is reached only when this is false, UseLoginForm is true and the
        /// settings enable database connections.
        /// </summary>
        protected virtual bool UseRegularEnterProcess
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Chooses between the two regular paths: true selects NewRegularEnter with the combined
        /// splash and login screen, false selects the classic RegularEnter.
        /// </summary>
        protected virtual bool UseOptimizedRegularEnterProcess
        {
            get
            {
                return false;
            }
        }

        protected virtual Color OptimizedLoginFormProgressColor
        {
            get
            {
                return System.Drawing.SystemColors.Highlight;
            }
        }


        /// <summary>
        /// Defaults to the start colour, so the progress indicator is one solid colour unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual Color OptimizedLoginFormProgressEndColor
        {
            get
            {
                return OptimizedLoginFormProgressColor;
            }
        }

        /// <summary>
        /// Company and product texts default to the entry assembly's assembly attributes.
        /// </summary>
        protected virtual string OptimizedLoginCompanyText
        {
            get
            {
                return RenmenoAssemblyInfo.EntryAssembly.Company;
            }
        }

        protected virtual string OptimizedLoginProductText
        {
            get
            {
                return RenmenoAssemblyInfo.EntryAssembly.Product;
            }
        }

        #region Comprehensive login code

        /// <summary>
        /// Passed as a flag to the comprehensive login window.
        /// </summary>
        protected virtual bool UseFullAuthorizationModel
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The default getters throw NotImplementedException. ComprehensiveEnter reads both values
        /// when it shows the login window, so a subclass that can reach that path must override
        /// them, or its exception is reported as an initialization error.
        /// </summary>
        protected virtual string ServiceUserLogin
        {
            get
            {
                throw new NotImplementedException(String.Format(CommonResources.ErrorNotImplementedStringFormat, "Не указаны данные служебного аккаунта"));
            }
        }

        protected virtual string ServiceUserPassword
        {
            get
            {
                throw new NotImplementedException(String.Format(CommonResources.ErrorNotImplementedStringFormat, "Не указаны данные служебного аккаунта"));
            }
        }

        protected virtual Image ComprehensiveLoginBackgroundImage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Public so other screens can read it; false by default.
        /// </summary>
        public virtual bool AllowUserCertificateLogin
        {
            get { return false; }
        }

        #endregion

        #endregion

        #region Public properties

        /// <summary>
        /// Assigned by the subclass in CreateGlobals and loaded by _LoadAppSettings. Saved on
        /// shutdown when a login path was entered.
        /// </summary>
        public static BaseFormsAppSettings AppSettings { get; protected set; }
        /// <summary>
        /// Main data provider. Run disposes it and sets it to null on shutdown, and TryToRelogin
        /// uses its stored user credentials.
        /// </summary>
        public static BaseClientGeneralProvider<LocGeneralService, ClientRemGeneralService> Data { get; protected set; }
        public static BaseClientMssGeneralProvider<ClientMssRemGeneralService> SedData { set; get; }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns false when the user cancels, which makes RegularEnter return without creating
        /// the main form. The handler is invoked with the login and password hash to start an
        /// update check.
        /// </summary>
        protected virtual bool ShowLoginForm(IWin32Window owner, Action<string, byte[]> launchUpdaterHandler)
        {
            return LoginForm.Execute(owner, AllowRememberPassword, launchUpdaterHandler);
        }

        /// <summary>
        /// Hook used only by NewRegularEnter through its startup tuple. Returning false there lets
        /// a subclass step in before initial data loading; the default lets loading continue.
        /// </summary>
        protected virtual bool ShowCustomDialogBeforeInitialDataLoading(IWin32Window owner, bool isAutomaticLogin)
        {
            return true;
        }

        /// <summary>
        /// Lets code outside the main form restore a lost session. If any open form is an
        /// IBaseMainForm, the form decides; with several, the last one checked wins. Otherwise it
        /// logs in again silently with the stored login and password hash and reloads user
        /// settings, returning false on any exception.
        /// </summary>
        public static bool TryToRelogin(string message)
        {
            bool? result = null;
            // Enumerates a copy of OpenForms, because a relogin dialog can open or close forms
            // while the loop is running.
            foreach (Form form in new List<Form>(AppHelper.OpenForms.Cast<Form>()))
                if (form is IBaseMainForm)
                    result = ((IBaseMainForm) form).Relogin(message);
            if (result.HasValue && result.HasValue)
                return result.Value;
            try
            {
                Data.Login(Data.User.Login, Data.User.PasswordHash);
                Data.LoadUserSettings();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts a server certificate only when SslPolicyErrors is None, for every connection
        /// that goes through ServicePointManager. It is virtual so a subclass can set another
        /// policy; Run calls it before any service connection is created.
        /// </summary>
        public virtual void SetSecurityPolicy()
        {
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Entry point that a subclass's Main calls once. Unexpected exceptions, including those
        /// thrown during cleanup, end in UnexpectedErrorHandler without an owner window instead of
        /// escaping.
        /// </summary>
        public void Run()
        {
            try
            {
                // Configured first, so every later step, including failures, can be logged.
                ConfigureLogger();
                Log.Application.Info("Запуск приложения");

                // Set before any login path runs so that internal forms can reach the program's
                // virtual settings through the Internal properties.
                RunningInstance = this;

                AppHelper.EnableVisualStyles();
                AppHelper.SetCompatibleTextRenderingDefault(false);

                // The UI culture is forced to Russian, and WPF elements get the same language, so
                // the hosted WPF login windows format text like the WinForms forms.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru");

                FrameworkElement.LanguageProperty.OverrideMetadata(typeof (FrameworkElement),
                    new FrameworkPropertyMetadata(
                        XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag)));

                EditorHelpers.InitSystemHandCursor();
                EditorHelpers.InitFonts(DefaultFontFamilyName, DefaultFontSize);
                InitSkins();

                // Parsed before the login paths, which read StartupParameters for automatic
                // sign-in.
                StartupParameters.ParseComandLine();

                bool wasEnter = false;

                // Set before CreateGlobals, so the certificate rule is already in place when
                // providers open connections.
                SetSecurityPolicy();

                try
                {
                    CreateGlobals();

                    _LoadAppSettings();

                    // Either provider is enough to continue; the check fails only when
                    // CreateGlobals left both unset.
                    if (Data == null && SedData == null)
                        throw new CommonException("Непредвиденная ошибка. Не инициализирована поддержка работы с данными.\r\nОбратитесь к Администратору системы.");

                    EditorHelpers.ApplyCurrentSkin(AppSettings);

                    // Example: with UseRegularEnterProcess false, UseLoginForm true and database
                    // connections enabled, all three tests fail and ComprehensiveEnter runs. With
                    // UseLoginForm false, a regular path runs even when UseRegularEnterProcess is
                    // false.
                    if(UseRegularEnterProcess || (!UseLoginForm || !AppSettings.UseDatabaseConnections))
                        wasEnter = UseOptimizedRegularEnterProcess ? NewRegularEnter() : RegularEnter();
                    else
                        wasEnter = ComprehensiveEnter();
                }
                finally
                {
                    // Runs even when CreateGlobals, settings loading or a login path throws.
                    // Cleanup then still happens, and the exception passes on to the outer handler
                    // afterwards.
                    Log.Application.Info("Начало выхода из приложения...");
                    #region Остановка OpenVPN если задано настройкой и было запущено приложением

                    //!!! должна быть до деинициализации EditorHelpers
                    if (AppSettings.UseVPNSettings && AppSettings.VPNSettings.AutoStopVPNConnection)
                    {
                        Log.Application.Info("Остановка VPN...");
                        OpenVPNHelper.Stop();
                    }

                    #endregion
                    // Settings are saved only if a login path reports that it was entered, so a
                    // failure before the splash appeared does not overwrite the stored settings.
                    if (wasEnter)
                    {
                        try
                        {
                            Log.Application.Info("Сохранение настроек клиента...");
                            AppSettings.Save();
                        }
                        catch (Exception ex)
                        {
                            Log.Application.Error("Ошибка сохранения настроек клиента", ex);
                        }
                        try
                        {
                            // The root level is set back to Info just before the exit message is
                            // written; errors here are ignored so they cannot stop the cleanup.
                            var hierarchy = (Hierarchy) LogManager.GetRepository();
                            if (hierarchy != null)
                            {
                                hierarchy.Root.Level = Level.Info;
                                Log.Application.Info("Выход из приложения");
                            }
                        }
                        catch
                        {
                        }
                    }
                    Log.Application.Info("Очистка...");
                    // Disposed and cleared so later static access cannot reach a disposed
                    // provider; EditorHelpers.CleanUp runs after the VPN stop, as the comment
                    // above requires.
                    if (Data != null)
                    {
                        Data.Dispose();
                        Data = null;
                    }
                    EditorHelpers.CleanUp();
                }
            }
            catch(Exception ex)
            {
                // No owner window: by this point the forms are gone, or they were never created.
                UnexpectedErrorHandler(null, "Ошибка при запуске приложения.", ex);
            }
            finally
            {
                RunningInstance = null;
                Log.Application.Info("Выход из приложения завершен");
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Fails early if CreateGlobals did not assign AppSettings. Load(false) is tried only when
        /// Load(true) returns false, and only when both fail is the directory of the entry
        /// executable tried; the result of that last attempt is not checked.
        /// </summary>
        private static void _LoadAppSettings()
        {
            if(AppSettings == null)
                throw new CommonException("Непредвиденная ошибка. Не инициализирована поддержка настроек приложения.\r\nОбратитесь к Администратору системы.");

            if (!AppSettings.Load(true) && !AppSettings.Load(false))
                AppSettings.Load(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
        }

        /// <summary>
        /// Any command line that contains the text "/nu" disables update checks. The updater runs
        /// only for a current connection that is not local, and it receives that connection's name
        /// and the credentials that were just entered.
        /// </summary>
        private static void _CheckForUpdates(string login, byte[] passwordHash)
        {
            if (Environment.CommandLine.IndexOf("/nu") >= 0)
                return;
            if (!AppSettings.Connection.Current.UseLocal)
                UpdateHelper.LaunchUpdater(AppSettings.Connection.Current.Name, login, passwordHash);
        }

        #region Periodic updates checking

        private const double _updatesCheckTimerInterval = (60 * 120) * 1000; // каждые 2 часа

        /// <summary>
        /// Created lazily by StartPeriodicalUpdateChecking and set back to null by
        /// StopPeriodicalUpdateChecking; the Elapsed handler checks it to see whether checking is
        /// still active.
        /// </summary>
        private System.Timers.Timer _updatesCheckTimer;

        /// <summary>
        /// Called just before each login path enters the main message loop. Errors while setting up
        /// the timer are ignored, so the application still starts without periodic checks.
        /// </summary>
        protected void StartPeriodicalUpdateChecking()
        {
            try
            {
                if(_updatesCheckTimer == null)
                    _updatesCheckTimer = new System.Timers.Timer();

                _updatesCheckTimer.Interval = _updatesCheckTimerInterval;
                _updatesCheckTimer.AutoReset = true;
                // A System.Timers.Timer raises Elapsed on a thread-pool thread, so LaunchUpdater
                // runs off the UI thread. The null check skips a tick that arrives after the timer
                // was stopped.
                _updatesCheckTimer.Elapsed += delegate(object sender, ElapsedEventArgs e)
                                              {
                                                  if(_updatesCheckTimer != null)
                                                      LaunchUpdater();
                                              };
                _updatesCheckTimer.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called in the finally that follows each main message loop, so the timer is released
        /// after the main form closes, even if that loop threw.
        /// </summary>
        protected void StopPeriodicalUpdateChecking()
        {
            try
            {
                if (_updatesCheckTimer == null)
                    return;

                _updatesCheckTimer.Stop();
                _updatesCheckTimer.Close();

                _updatesCheckTimer = null;
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Used by the periodic timer and public for other callers. The same "/nu" and non-local
        /// connection rules apply as in _CheckForUpdates, but no credentials are passed, and every
        /// exception is ignored.
        /// </summary>
        public static void LaunchUpdater()
        {
            try
            {
                if (Environment.CommandLine.IndexOf("/nu") < 0)
                    if (!AppSettings.Connection.Current.UseLocal)
                        UpdateHelper.LaunchUpdater(AppSettings.Connection.Current.Name, null, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The text may be null; the CommonException handlers pass null and the error box receives
        /// it unchanged.
        /// </summary>
        public static void UnexpectedErrorHandler(IWin32Window owner, String text, Exception ex)
        {
            try
            {
                MsgBox.ShowErrorBox(owner, text, ex);
            }
            catch
            {
                // Fallback for when the rich error box itself fails: a plain message box with the
                // text and the exception message, separated by a line break.
                System.Windows.Forms.MessageBox.Show(owner, String.Format("{0}\r\n{1}", text, ex.Message), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Virtual, and called twice on the NewRegularEnter path: once during Run and again in the
        /// tuple's initialization delegate.
        /// </summary>
        protected virtual void InitSkins()
        {
            try
            {
                _RegisterRenmenoFavoriteSkins();
            }
            catch { }

            DevExpress.UserSkins.BonusSkins.Register();

            if (EnableFormSkins)
            {
                // Example: with EnableFormSkinsIfNotVista false, skins are always enabled. With it
                // true, they are enabled on other Windows versions but not on Vista or Windows 7.
                if(!EnableFormSkinsIfNotVista || EnableFormSkinsIfNotVista
                                                 && !NativeVista.IsVista && !NativeVista.IsWindows7)
                {
                    SkinManager.EnableMdiFormSkins();
                    SkinManager.EnableFormSkins();
                }
            }
        }

        private static void _RegisterRenmenoFavoriteSkins()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Exceptions are swallowed, so a logging setup failure never stops the application.
        /// </summary>
        protected virtual void ConfigureLogger()
        {
            try
            {
                var hierarchy = (Hierarchy)LogManager.GetRepository();
                // Existing appenders are removed first, so output goes only to the appenders
                // created by CreateLogAppenders even if log4net had been configured elsewhere.
                hierarchy.Root.RemoveAllAppenders();
                CreateLogAppenders(hierarchy.Root);
                hierarchy.Root.Level = Level.Info;
                // Marking the hierarchy configured makes log4net use this code-built setup.
                hierarchy.Configured = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes to a file under the user's local application data folder, in a subfolder path
        /// made from the executable name with each dot replaced by a backslash. Example: for an
        /// executable named "A.B" the file is LocalApplicationData\A\B\A.B.log.
        /// </summary>
        protected virtual void CreateLogAppenders(IAppenderAttachable appenders)
        {
            string exeName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
            string logPath = string.Format("{0}\\{1}\\{2}.log",
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                exeName.Replace('.', '\\'),
                exeName
            );
            PatternLayout layout = new PatternLayout();
            layout.ConversionPattern = @"%date %-5level %logger - %message%newline";
            layout.ActivateOptions();
            var appender = new RollingFileAppender();
            appender.AppendToFile = true;
            appender.File = logPath;
            appender.Layout = layout;
            // The file rolls by size: at 1MB it is rolled over, and up to five older files are
            // kept.
            appender.MaxSizeRollBackups = 5;
            appender.MaximumFileSize = "1MB";
            appender.RollingStyle = RollingFileAppender.RollingMode.Size;
            appender.StaticLogFileName = true;
            appender.ActivateOptions();
            appenders.AddAppender(appender);
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// These protected internal wrappers let splash and login forms in the same assembly read
        /// the protected virtual settings through RunningInstance.
        /// </summary>
        protected internal System.Drawing.Image InternalSplashImage
        {
            get
            {
                return SplashImage;
            }
        }

        protected internal System.Drawing.Icon InternalAppIcon
        {
            get
            {
                return AppIcon;
            }
        }

        protected internal Color InternalOptimizedLoginFormProgressColor
        {
            get
            {
                return OptimizedLoginFormProgressColor;
            }
        }

        protected internal Color InternalOptimizedLoginFormProgressEndColor
        {
            get
            {
                return OptimizedLoginFormProgressEndColor;
            }
        }

        protected internal bool InternalUseLoginForm
        {
            get
            {
                return UseLoginForm;
            }
        }

        protected internal bool InternalAllowRememberPassword
        {
            get
            {
                return AllowRememberPassword;
            }
        }

        protected internal string InternalOptimizedLoginCompanyText
        {
            get
            {
                return OptimizedLoginCompanyText;
            }
        }

        protected internal string InternalOptimizedLoginProductText
        {
            get
            {
                return OptimizedLoginProductText;
            }
        }

        #endregion

        #region Comprehensive login code

        /// <summary>
        /// Progress sink passed to Data.InitialDataLoad in RegularEnter, forwarding status texts to
        /// the splash form.
        /// </summary>
        private class _StartupTaskData : BaseTaskData
        {
            private Control _owner;
            private Action<string> _setStatusAction;

            public _StartupTaskData(Control owner, Action<string> setStatusAction)
            {
                _owner = owner;
                _setStatusAction = setStatusAction;
            }

            /// <summary>
            /// Status may be reported from a background thread. Invoke marshals the update onto the
            /// owner's UI thread and waits for it; on the UI thread the action is called directly.
            /// </summary>
            public override void SetStatus(string status)
            {
                if(_owner.InvokeRequired)
                    _owner.Invoke(new Action(delegate { _setStatusAction(status); }));
                else
                    _setStatusAction(status);
            }
        }

        /// <summary>
        /// Shows the WPF comprehensive login window through a hidden helper window and, once the
        /// main form is created, runs the main message loop. The main form is created inside the
        /// UI-initialization callback and captured in a local variable; a null value after the
        /// modal wait means no main loop runs. Returns true on every path, so Run always saves
        /// settings afterwards.
        /// </summary>
        protected virtual bool ComprehensiveEnter()
        {
            IBaseMainForm mainForm = null;

            try
            {
                // The helper window receives two callbacks:
                // _AppInititializationAndDataLoadingHandler for login data loading, and the
                // delegate below, which builds and initializes the main form and reports success
                // or failure back to the login window.
                var helperWindow = new ComprehensiveLoginHelperWindow(_AppInititializationAndDataLoadingHandler,
                    delegate(ComprehensiveLoginWindow loginWindow)
                    {
                        try
                        {
                            try
                            {
                                mainForm = CreateMainForm();
                                if (!(mainForm is Form))
                                    throw new Exception("Системная ошибка. Главная форма приложения не является формой.");
                                mainForm.Init(AboutLogo, AppIcon);
                            }
                            catch (Exception ex)
                            {
                                // Cleared before rethrowing, so the code after ShowSimulatedModal
                                // does not start a message loop with a partly initialized form.
                                mainForm = null;
                                throw new CommonException("Ошибка загрузки компонентов системы.", ex);
                            }
                            loginWindow.AppUIInitializationSucceededHandler();
                        }
                        catch (Exception ex)
                        {
                            loginWindow.AppInitializationProcessFailedHandler(ex);
                        }
                    }
                );

                // Lets a WPF window shown from WinForms receive keyboard input without being
                // modal.
                ElementHost.EnableModelessKeyboardInterop(helperWindow);

                // The ServiceUserLogin and ServiceUserPassword getters are read here, so their
                // default implementations throw at this point. The first callback lets the user
                // change connections; the second starts the update check.
                ComprehensiveLoginWindow.Show(AppSettings, StartupParameters, Data, ServiceUserLogin, ServiceUserPassword,
                    AppSettings.MainWindow.Login, helperWindow, UseFullAuthorizationModel, ComprehensiveLoginBackgroundImage,
                    AppIcon,
                    owner =>
                    {
                        // The connection-settings dialog is shown with the dark skin, or the
                        // user's saved skin if applying the dark skin fails. The finally puts the
                        // current skin back whichever way the dialog closes.
                        if (!EditorHelpers.ApplySkin("DevExpress Dark Style"))
                            EditorHelpers.ApplySkin(AppSettings.MainWindow.SkinName);
                        try
                        {
                            // The default connection is passed by reference; if the dialog is
                            // confirmed, settings are saved (save errors are ignored) and the
                            // chosen connection is returned. Null means cancelled.
                            ConnectionItemSettingsSection connection = AppSettings.Connection.Default;
                            if (ConnectionSettingsForm.Execute(null, AppSettings.Connection, ref connection))
                            {
                                try
                                {
                                    AppSettings.Save();
                                }
                                catch
                                {
                                }
                                return connection;
                            }
                        }
                        finally
                        {
                            EditorHelpers.ApplyCurrentSkin(AppSettings);
                        }
                        return null;
                    },
                    delegate (string login, byte[] passwordHash)
                    {
                        // Update-check errors are reported through the login window's failure
                        // handler instead of propagating.
                        try
                        {
                            _CheckForUpdates(login, passwordHash);
                        }
                        catch (Exception ex)
                        {
                            helperWindow.LoginWindow.AsyncAppInitializationProcessFailedHandler(ex);
                        }
                    });

                WpfUtils.EnsureCoreApplicationResources();

                // Blocks until the login sequence ends; mainForm has been set only if the
                // UI-initialization callback succeeded.
                helperWindow.ShowSimulatedModal();

                var winMainForm = mainForm as Form;
                if (winMainForm != null)
                {
                    try
                    {
                        if (helperWindow.LoginWindow != null)
                            helperWindow.LoginWindow.SafeClose();

                        // The main form is shown through BackgroundHelper on the helper window's
                        // dispatcher, with the argument 500, and Application.Run then drives it.
                        BackgroundHelper.DoInBackground(helperWindow.Dispatcher, null, () => winMainForm.Show(), 500);

                        StartPeriodicalUpdateChecking();
                        winMainForm.Activate();
                        AppHelper.Run(winMainForm);
                    }
                    catch (Exception ex)
                    {
                        UnexpectedErrorHandler(null, "Непредвиденная ошибка при работе приложения.", ex);
                    }
                    finally
                    {
                        StopPeriodicalUpdateChecking();
                    }
                }
                else
                {
                    // Without a main form only the login window is closed, and the method returns
                    // without entering a message loop.
                    if (helperWindow.LoginWindow != null)
                        helperWindow.LoginWindow.SafeClose();
                }
            }
            catch (CommonException ex)
            {
                UnexpectedErrorHandler(null, null, ex);
            }
            catch (Exception ex)
            {
                UnexpectedErrorHandler(null, "Ошибка при инициализации приложения.", ex);
            }
            // CommonException is reported with no extra text because its own message is meant for
            // the user; other exceptions get a generic initialization message.
            return true;
        }

        /// <summary>
        /// Callback run after a successful login. It records the logged-in user, switches the
        /// settings to that user and loads initial data, then reports to the login window. A
        /// data-loading failure arrives wrapped twice: "Ошибка загрузки данных." inside "Ошибка
        /// загрузки компонентов системы.".
        /// </summary>
        private void _AppInititializationAndDataLoadingHandler(ComprehensiveLoginWindow loginWindow)
        {
            try
            {
                try
                {
                    AppSettings.MainWindow.Login = Data.User.Login;
                    AppSettings.AdjustCurUserSettings(AppSettings.MainWindow.Login);

                    try
                    {
                        // Null task data, so this path reports no intermediate loading status.
                        Data.InitialDataLoad(null);
                    }
                    catch (Exception ex)
                    {
                        throw new CommonException("Ошибка загрузки данных.", ex);
                    }
                }
                catch (Exception ex)
                {
                    throw new CommonException("Ошибка загрузки компонентов системы.", ex);
                }
                loginWindow.AsyncAppInitializationSucceededHandler();
            }
            catch (Exception ex)
            {
                loginWindow.AsyncAppInitializationProcessFailedHandler(ex);
            }
        }

        /// <summary>
        /// Drives the combined splash and login screen. The steps are passed as delegates in a
        /// Tuple sent with the splash Start command, and loginHelperForm.ShowDialog blocks until
        /// that sequence ends. If the main form survives, it runs the message loop with periodic
        /// update checks.
        /// </summary>
        protected virtual bool NewRegularEnter()
        {
            IBaseMainForm mainForm = null;
            var wasEnter = false;

            var loginHelperForm = new LoginHelperForm();

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // Set before the splash is shown, so any later failure still returns true and Run
                // saves settings.
                wasEnter = true;

                RenmenoSplashScreenManager.ShowForm(typeof (SplashWithLoginForm), true, true);
                WpfUtils.EnsureCoreApplicationResources();

                mainForm = CreateMainForm();
                if (!(mainForm is Form))
                    throw new Exception("Системная ошибка. Главная форма приложения не является формой.");

                // Tuple items in order: the helper form, VPN start, the custom pre-loading dialog,
                // showing the start form, skin and main-form initialization, the update check, and
                // disposal of the main form. The receiver reads them by position, so their order
                // and types must not change.
                var cmdStartupParams = new Tuple<LoginHelperForm, Action, Func<IWin32Window, bool, bool>,
                    Action<IWin32Window>, Action, Action<string, byte[]>, Action>(loginHelperForm,
                        delegate
                        {
                            #region Запуск VPN если задано настройкой и если не задано свойство

                            //!!! должна быть до создания коннектов и до запуска OpenVPN-а
                            if(AppSettings.UseVPNSettings && AppSettings.VPNSettings.AutoStartVPNConnection)
                            {
                                RenmenoSplashScreenManager.Default.SendCommand(Command.SetStatus, String.Format("Подключение к VPN \"{0}\"...", AppSettings.VPNSettings.VPNCertificateName));

                                OpenVPNHelper.Start(AppSettings.VPNSettings.VPNCertificateName, 60);
                            }

                            #endregion
                        },
                        (owner, isAutomaticLogin) => ShowCustomDialogBeforeInitialDataLoading(owner, isAutomaticLogin),
                        owner => mainForm.ShowStartForm(owner),
                        delegate {
                            // Skins are registered and applied again before mainForm.Init, so the
                            // main form gets the user's skin.
                            InitSkins();
                            EditorHelpers.ApplyCurrentSkin(AppSettings);
                            mainForm.Init(AboutLogo, AppIcon);
                        },
                        delegate (string login, byte[] password)
                        {
                            _CheckForUpdates(login, password);
                        },
                        delegate
                        {
                            // Disposal delegate: clearing mainForm here makes the code after
                            // ShowDialog skip Application.Run. The form is disposed on the helper
                            // form's thread through BeginInvoke when called from another thread.
                            if (mainForm != null)
                            {
                                var form = (Form)mainForm;
                                mainForm = null;

                                if (loginHelperForm.InvokeRequired)
                                    loginHelperForm.BeginInvoke(new Action(() => form.Dispose()));
                                else
                                    form.Dispose();
                            }
                        });

                RenmenoSplashScreenManager.Default.SendCommand(Command.Start, cmdStartupParams);
                // Blocks in the helper form's modal loop while the splash side runs the tuple's
                // steps.
                loginHelperForm.ShowDialog();
            }
            catch (Exception ex)
            {
                // The splash is closed on error so the error box is not hidden behind it, and the
                // main form is disposed so no message loop starts.
                if(RenmenoSplashScreenManager.Default.IsSplashFormVisible)
                    RenmenoSplashScreenManager.CloseForm(false);
                UnexpectedErrorHandler(null, "Ошибка при инициализации приложения.", ex);

                if (mainForm != null)
                {
                    ((Form)mainForm).Dispose();
                    mainForm = null;
                }
            }

            // Reached both after a normal login and after errors; mainForm is non-null only if
            // neither the disposal delegate nor the error handler cleared it.
            if (mainForm != null)
            {
                try
                {
                    StartPeriodicalUpdateChecking();
                    AppHelper.Run(mainForm as Form);
                }
                catch (Exception ex)
                {
                    UnexpectedErrorHandler(null, "Непредвиденная ошибка при работе приложения.", ex);
                }
                finally
                {
                    StopPeriodicalUpdateChecking();
                }
            }
            return wasEnter;
        }

        #endregion

        #region Regular enter code

        /// <summary>
        /// Classic path: shows the splash, optionally starts the VPN, authorizes, adjusts per-user
        /// settings, creates the main form, loads initial data with status sent to the splash, then
        /// runs the main form after the splash is disposed. Any initialization error is reported
        /// with the splash as owner and returns without entering the message loop.
        /// </summary>
        protected virtual bool RegularEnter()
        {
            IBaseMainForm mainForm = null;
            bool wasEnter = false;

            // The using block disposes the splash before Application.Run, including on the
            // early-return paths.
            using (SplashForm splash = CreateSplashForm())
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    splash.SetImage(SplashImage, AppIcon);
                    splash.SetVersionLabelForeColor(SplashVersionLabelForeColor);
                    splash.Show();
                    splash.Refresh();

                    WpfUtils.EnsureCoreApplicationResources();

                    // From here on the method returns true even on error or cancellation, so Run
                    // saves settings; an exception thrown earlier, such as the splash failing to
                    // show, returns false.
                    wasEnter = true;
                    
                    #region Запуск VPN если задано настройкай и если не задано свойство

                    //!!! должна быть до создания коннектов и до запуска OpenVPN-а
                    if (AppSettings.UseVPNSettings && AppSettings.VPNSettings.AutoStartVPNConnection)
                    {
                        splash.SetStatus(String.Format("Подключение к VPN \"{0}\"...", AppSettings.VPNSettings.VPNCertificateName));

                        OpenVPNHelper.Start(AppSettings.VPNSettings.VPNCertificateName, 60);
                    }

                    #endregion

                    splash.SetStatus("Авторизация...");

                    // An exception in this block is rewrapped as a plain Exception, not a
                    // CommonException. It is therefore reported under "Ошибка при инициализации
                    // приложения." with the wrapped message inside.
                    if (UseLoginForm)
                    {
                        try
                        {
                            // Automatic sign-in: a non-blank login together with a password hash
                            // from the command line skips the dialog and logs in on the default
                            // connection, which becomes current.
                            if (!String.IsNullOrWhiteSpace(StartupParameters.Login) 
                             && StartupParameters.PasswordHash != null)
                            {
                                AppSettings.Connection.Current = AppSettings.Connection.Default;
                                Data.Init(AppSettings.Connection.Current);
                                Data.Login(StartupParameters.Login, StartupParameters.PasswordHash);
                                AppSettings.MainWindow.Login = Data.User.Login;
                                Data.LoadUserSettings();
                            }
                            else
                            {
                                // Cancelling the login dialog returns true without a main form, so
                                // nothing else runs and settings are still saved.
                                if (!ShowLoginForm(splash,
                                    delegate(string login, byte[] password)
                                    {
                                        try
                                        {
                                            _CheckForUpdates(login, password);
                                        }
                                        catch (Exception ex)
                                        {
                                            UnexpectedErrorHandler(splash, "Ошибка запуска проверки обновлений.", ex);
                                        }
                                    }
                                ))
                                    return wasEnter;
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Ошибка при чтении параметров запуска.", ex);
                        }
                    }
                    else
                    {
                        // Without a login form, Data is initialized with the default connection
                        // only when the settings enable database connections.
                        if (AppSettings.UseDatabaseConnections)
                            Data.Init(AppSettings.Connection.Default);
                    }

                    // Set again after authorization, because the login dialog may have changed the
                    // cursor.
                    Cursor.Current = Cursors.WaitCursor;
                    splash.Refresh();

                    splash.SetStatus("Инициализация...");
                    // Reads MainWindow.Login, which either branch above sets before this point.
                    AppSettings.AdjustCurUserSettings(AppSettings.MainWindow.Login);

                    mainForm = CreateMainForm();
                    if (!(mainForm is Form))
                        throw new Exception("Системная ошибка. Главная форма приложения не является формой.");
                    
                    splash.SetStatus("Загрузка данных...");
                    // The splash is both the Invoke owner and the status target, so loading code
                    // on other threads can update it.
                    var taskData = new _StartupTaskData(splash, status => splash.SetStatus(status));

                    try
                    {
                        Data.InitialDataLoad(taskData);
                    }
                    catch (Exception ex)
                    {
                        throw new CommonException("Ошибка загрузки данных.", ex);
                    }

                    // Shown with the splash as owner before Init, while the splash is still open.
                    mainForm.ShowStartForm(splash);
                    splash.Refresh();

                    mainForm.Init(AboutLogo, AppIcon);
                }
                catch (CommonException ex)
                {
                    // CommonException carries a user-facing message, so no extra text is added.
                    UnexpectedErrorHandler(splash, null, ex);
                    return wasEnter;
                }
                catch (Exception ex)
                {
                    UnexpectedErrorHandler(splash, "Ошибка при инициализации приложения.", ex);
                    return wasEnter;
                }
            }

            // Reached only when initialization completed; mainForm is a non-null Form here because
            // every failure above returns early.
            try
            {
                StartPeriodicalUpdateChecking();
                AppHelper.Run(mainForm as Form);
            }
            catch (Exception ex)
            {
                UnexpectedErrorHandler(null, "Непредвиденная ошибка при работе приложения.", ex);
            }
            finally
            {
                StopPeriodicalUpdateChecking();
            }

            return wasEnter;
        }
        
        #endregion
    }
}
