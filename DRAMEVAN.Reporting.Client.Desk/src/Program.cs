/*
 * Before the main window opens, the program makes sure only one copy runs, migrates older settings
 * folders and prepares the UI culture, skins and scheduler localization. It then loads
 * AppSettingsBase.Global, builds and initializes MainForm.Global and runs it. Settings are saved
 * once the message loop ends. Each stage has its own try/catch, so some failures are only logged
 * while others also show an error box. Migration copies subfolders from the machine-wide data
 * folder into the per-user folder and never overwrites a folder that already exists.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevExpress.UserSkins.DRAMEVAN;
using DevExpress.XtraScheduler.Localization;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Planner.Localization;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc.Modules;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;

namespace DRAMEVAN.Reporting.Client.Desk
{
    class Program
    {
        /// <summary>
        /// Set only when command-line arguments are present; with no arguments it stays null.
        /// </summary>
        public static EnterParametrs InputParametrs;
        private static Mutex _instanceMutex;
        /// <summary>
        /// Opens or creates a named mutex and reports whether the name already existed. The mutex
        /// is kept in a static field so it stays referenced while this process runs.
        /// </summary>
        private static bool _IsInstanceExists()
        {
            bool createdNew;
            _instanceMutex = new Mutex(false, "DRAMEVAN.Reporting.Client.Desk.exe", out createdNew);
            return !createdNew;
        }


        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // A second launch exits silently, with no message.
            if (_IsInstanceExists())
                return;

            try
            {
                if (args.Length > 0)
                {
                    InputParametrs = new EnterParametrs();
                    InputParametrs.Load(args);
                }

                // Runs before visual styles are enabled. An exception here reaches the outermost
                // catch, which logs it and shows the startup error box.
                _CopyOldData();

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");

                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                try
                {
                    _InitSkins();

                    SchedulerLocalizer.Active = new SchedulerLocalizerEx();
                    PageHelper.AdjustSettings();

                    try
                    {
                        AppSettingsBase.Global = new AppSettings();
                        AppSettingsBase.Global.Load();

                        MainForm.Global = new MainForm();

                        // If Init returns false, the program quits without saving settings,
                        // because this return comes before the try/finally that calls Save.
                        if (!MainForm.Global.Init())
                            return;
                    }
                    catch (Exception ex)
                    {
                        ApplicationLogger.Error(ex.FormatError("Application"));
                        // A settings-database access error, recognised by this message prefix, is
                        // only logged. Any other initialization error also shows a dialog.
                        if (!ex.Message.StartsWith("Ошибка при попытке доступа к базе настроек"))
                            _UnexpectedErrorHandler("Ошибка при инициализации приложения.", ex);
                        return;
                    }

                    try
                    {
                        try
                        {
                            Application.Run(MainForm.Global);
                        }
                        catch (Exception ex)
                        {
                            ApplicationLogger.Error(ex.FormatError("Application"));
                            _UnexpectedErrorHandler("Непредвиденная ошибка при работе приложения.", ex);
                            return;
                        }
                    }
                    finally
                    {
                        // This finally also runs after the return in the catch above, so settings
                        // are saved even when the message loop ends with an exception.
                        try
                        {
                            AppSettingsBase.Global.Save();
                        }
                        catch (Exception ex)
                        {
                            ApplicationLogger.Error(ex.FormatError("Application"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached, for example, when the fallback skin also fails. The error is logged
                    // and the program exits without a dialog.
                    ApplicationLogger.Error(ex.FormatError("Application"));
                    return;
                }
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(ex.FormatError("Application"));
                _UnexpectedErrorHandler("Ошибка при запуске приложения.", ex);
            }
        }

        /// <summary>
        /// If registering the skin assembly or applying "Classic Blue" throws, the code falls back
        /// to "Blue". A failure of that fallback propagates to Main.
        /// </summary>
        private static void _InitSkins()
        {
            try
            {
                _RegisterDramevanFavoriteSkins();
                EditorHelpers.ApplyCurrentSkin("Classic Blue");
            }
            catch
            {
                EditorHelpers.ApplyCurrentSkin("Blue");
            }
        }

        private static void _RegisterDramevanFavoriteSkins()
        {
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(FavoriteSkins).Assembly);
        }

        /// <summary>
        /// Tries the custom error box first. If that throws, it shows a plain WinForms message box
        /// with the text and the exception message.
        /// </summary>
        static void _UnexpectedErrorHandler(string text, Exception ex)
        {
            try
            {
                MsgBox.ShowErrorBox(null, text, ex);
            }
            catch
            {
                MessageBox.Show(null, text + "\r\n" + ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Application.Error((e.ExceptionObject as Exception).FormatError("Application"));
        }

        /// <summary>
        /// Copies data along a chain of folders. Old machine-wide subfolders go to the old per-user
        /// folder, and old per-user subfolders go to the new machine-wide folder. Finally, new
        /// machine-wide subfolders go to the new per-user folder.
        /// </summary>
        static void _CopyOldData()
        {
            var target = _MakeSettingsDbPath();
            var source = _MakeAlternativeSettingsDbPath();

            // Old paths are derived by text replacement. For example, ...\ZALLENEX\X - АРМ
            // Специалиста\ becomes ...\OBRONO\X\.
            var oldTarget = target.Replace("ZALLENEX", "OBRONO").Replace(" - АРМ Специалиста", string.Empty);

            var oldSource = source.Replace("ZALLENEX", "OBRONO").Replace(" - АРМ Специалиста", string.Empty);


                if (Directory.Exists(Path.GetDirectoryName(oldTarget)))
                {
                    // Each subdirectory path starts with oldTarget, so stripping that prefix
                    // leaves the folder name to append to the destination.
                    foreach (string directory in Directory.GetDirectories(oldTarget))
                        _CopySubDirectories(directory, oldSource + @"\" + directory.Replace(oldTarget, string.Empty));

                    if (Directory.Exists(oldSource))
                        foreach (string directory in Directory.GetDirectories(oldSource))
                            _CopySubDirectories(directory, target + @"\" + directory.Replace(oldSource, string.Empty));
                }



            // target ends with a backslash, so GetDirectoryName returns the product folder itself.
            // Creating it guarantees that GetDirectories below does not fail on a missing folder.
            if (!Directory.Exists(Path.GetDirectoryName(target)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
            }

            foreach (string directory in Directory.GetDirectories(target))
                _CopySubDirectories(directory, source + @"\" + directory.Replace(target, ""));
        }

        /// <summary>
        /// Copies a folder tree recursively, but only into a destination that does not exist yet.
        /// An existing destination is left untouched, and files are copied without overwriting. Any
        /// error is logged and stops the copy of this branch. The destination may then be partly
        /// filled, and later runs will skip it.
        /// </summary>
        private static void _CopySubDirectories(string from, string to)
        {
            try
            {
                if (!Directory.Exists(to))
                    Directory.CreateDirectory(to);
                else
                    return;

                foreach (var file in Directory.GetFiles(from))
                {
                    File.Copy(file, to + "\\" + Path.GetFileName(file), false);
                }

                foreach (var directory in Directory.GetDirectories(from))
                {
                    // from has no trailing separator, so the remainder begins with a backslash and
                    // is appended directly to to.
                    string to_ = to + directory.Replace(from, "");
                    _CopySubDirectories(directory, to_);
                }
            }
            catch (Exception e)
            {
                Logger.Application.Error("Ошибка при попытке копирования старых данных: \r\n" + e);
            }
        }

        /// <summary>
        /// Builds the machine-wide path under CommonApplicationData from the entry assembly's
        /// Company and Product, with a trailing backslash.
        /// </summary>
        private static string _MakeSettingsDbPath()
        {
            var applicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            DramevanAssemblyInfo aInfo = new DramevanAssemblyInfo(System.Reflection.Assembly.GetEntryAssembly());
            return applicationData + @"\" +
                   Utils.ReplaceInvalidPathChars(aInfo.Company) + @"\" +
                   Utils.ReplaceInvalidPathChars(aInfo.Product) + @"\";
        }


        /// <summary>
        /// Builds the per-user ApplicationData path from the same values, without a trailing
        /// backslash.
        /// </summary>
        private static string _MakeAlternativeSettingsDbPath()
        {
            var applicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            DramevanAssemblyInfo aInfo = new DramevanAssemblyInfo(System.Reflection.Assembly.GetEntryAssembly());
            return applicationData + @"\" +
                   Utils.ReplaceInvalidPathChars(aInfo.Company) + @"\" +
                   Utils.ReplaceInvalidPathChars(aInfo.Product);
        }
    }
}
