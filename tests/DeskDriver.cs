using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// The desk as the job tests drive it: the main window made as Program makes it over the server stand-in (TCP),
    /// its login page's own handler, its pages' handlers and fields, and the end of a run. Each test class keeps its
    /// local data in a folder of its own (mono takes the application data folder from XDG_CONFIG_HOME).
    /// </summary>
    internal static class DeskDriver
    {
        private static string _configHome;

        /// <summary>
        /// For a class's initialisation: a server stand-in of its own (what the class's jobs send stays with it), and
        /// fresh local data for the class.
        /// </summary>
        public static void StartClass(string name)
        {
            Assert.IsNotNull(Assembly.GetEntryAssembly(), "The desk's login data names the program (the entry assembly): run the tests " +
                "in the runner's own AppDomain (--settings tests/DRAMEVAN.Tests.runsettings).");
            ServerFixture.Stop();
            ServerFixture.Start();
            if (_configHome == null)
                _configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME") ?? string.Empty;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), name + "_" + Guid.NewGuid().ToString("N")));
        }

        public static void EndClass()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome == string.Empty ? null : _configHome);
        }

        public static MainForm Desk
        {
            get { return MainForm.Global; }
        }

        /// <summary>The main window over the stand-in, shown on its login page.</summary>
        public static MainForm Start(Action<AppSettings.ConnectionSettings> connection = null)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            AppSettings.Global = new AppSettings();
            AppSettings.Global.Connection.ServerAddress = "localhost";
            AppSettings.Global.Connection.ServerPort = ServerFixture.TcpPort;
            AppSettings.Global.Connection.UseTcpTransport = true;
            // The main server is active, as the settings page keeps it.
            AppSettings.Global.Connection.IsActive = true;
            // A file part that cannot be sent fails the upload after three tries, not 999 (README, platform notes: mono's net.tcp).
            AppSettings.Global.Common.UploadFileAttemptsOnFailCount = 3;
            if (connection != null)
                connection(AppSettings.Global.Connection);
            MainForm.Global = new MainForm();
            Assert.IsTrue(MainForm.Global.Init());
            MainForm.Global.Show();
            Assert.AreSame(LoginPage.NavItem, MainForm.Global.CurrentNavItem);
            return MainForm.Global;
        }

        /// <summary>Starts the desk and logs in through the login page: the login and password typed, its button pressed.</summary>
        public static MainForm LogIn(Dialogs dialogs, string login, string password)
        {
            Start();
            TypeLogin(login, password);
            Wait(() => MainForm.Global.CurrentNavItem == MainMenuPage.NavItem, "the login of " + login + ": " + string.Join("; ", dialogs.Texts));
            return MainForm.Global;
        }

        public static void TypeLogin(string login, string password)
        {
            var page = Page();
            ((Control)Get(page, "m_edtLogin")).Text = login;
            ((Control)Get(page, "m_edtPassword")).Text = password;
            Call(page, "m_btnLogin_Click");
        }

        /// <summary>
        /// For a test's clean-up: the updater the login started is stopped, the user logged off and the window closed.
        /// The sync the login started ends first, and the window's channels are closed: mono's net.tcp listener takes
        /// one connection at a time.
        /// </summary>
        public static void Close()
        {
            var desk = MainForm.Global;
            if (desk == null || desk.IsDisposed)
                return;
            var updater = (Process)Get(desk, "_updaterProcess");
            // An updater that ends meanwhile makes mono's Kill throw.
            try { if (updater != null && !updater.HasExited) updater.Kill(); }
            catch (Exception e) when (e is InvalidOperationException || e is System.ComponentModel.Win32Exception) { }
            Pump(TimeSpan.FromSeconds(2));
            desk.ServerManager.Logoff();
            desk.Dispose();
            MainForm.Global = null;
            // The test thread is the desk's UI thread no more: a WCF call made on it later must not wait for its messages.
            SynchronizationContext.SetSynchronizationContext(null);
        }

        public static object Page()
        {
            return Get(MainForm.Global, "_currentPage");
        }

        public static IEnumerable<Control> All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var c in All(child))
                    yield return c;
            }
        }

        /// <summary>A field or property of the object, public or not, declared by its type or a base.</summary>
        public static object Get(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var f = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f.GetValue(target);
                var p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0)
                    return p.GetValue(target);
            }
            return null;
        }

        /// <summary>Calls a method, public or not; an event handler called without arguments gets (null, EventArgs.Empty).</summary>
        public static object Call(object target, string method, params object[] args)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var m = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && (x.GetParameters().Length == args.Length || (args.Length == 0 && x.GetParameters().Length == 2)));
                if (m == null)
                    continue;
                try
                {
                    return m.Invoke(target, m.GetParameters().Length == 2 && args.Length == 0 ? new object[] { null, EventArgs.Empty } : args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        /// <summary>Runs the window's messages until the condition holds; fails after the given time.</summary>
        public static void Wait(Func<bool> condition, string what, int seconds = 60)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    Assert.Fail("Timed out waiting: " + what);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void Pump(TimeSpan time)
        {
            var end = DateTime.Now + time;
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }

    /// <summary>
    /// A class of job tests: a server stand-in and local data of its own (<see cref="DeskDriver.StartClass"/>), and the
    /// desk closed after each test.
    /// </summary>
    [TestClass]
    public abstract class DeskJobTests
    {
        [ClassInitialize(InheritanceBehavior.BeforeEachDerivedClass)]
        public static void StartJobClass(TestContext context)
        {
            DeskDriver.StartClass(context.FullyQualifiedTestClassName.Split('.').Last());
        }

        [ClassCleanup(InheritanceBehavior.BeforeEachDerivedClass, ClassCleanupBehavior.EndOfClass)]
        public static void EndJobClass()
        {
            DeskDriver.EndClass();
        }

        [TestCleanup]
        public void CloseDesk()
        {
            DeskDriver.Close();
        }
    }

    /// <summary>
    /// Answers the desk's modal windows as a user would: <see cref="OnForm"/> may take a window first; Mono's file dialog
    /// gets the path to save to or open; a transfer form gets its main button once its worker is idle, and its Cancel
    /// (which closes it) where it has no OK or four OKs have not ended it (a failed transfer fails the test, not hangs it);
    /// a message box "No", else its first button; a window without buttons is closed. What each showed is kept in
    /// <see cref="Texts"/>.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 200 };
        private readonly Dictionary<Form, DateTime> _shown = new Dictionary<Form, DateTime>();
        private readonly Dictionary<Form, DateTime> _answered = new Dictionary<Form, DateTime>();
        private readonly Dictionary<Form, int> _oks = new Dictionary<Form, int>();
        public readonly List<string> Texts = new List<string>();
        public string SaveAs, FileToOpen;
        public Func<Form, bool> OnForm;

        public Dialogs()
        {
            _timer.Tick += (s, e) => _Answer();
            _timer.Start();
        }

        private void _Answer()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
            {
                if (!_shown.ContainsKey(form))
                    _shown[form] = DateTime.Now;
                var worker = DeskDriver.Get(form, "m_backgroundWorker") as System.ComponentModel.BackgroundWorker;
                DateTime last;
                if ((worker != null && worker.IsBusy) || (_answered.TryGetValue(form, out last) && DateTime.Now - last < TimeSpan.FromSeconds(1)))
                    continue;
                var all = DeskDriver.All(form).ToList();
                if (form.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm")
                {
                    // Mono's file view makes its thumbnails on a thread of its own: the dialog is answered once that is done.
                    if (DateTime.Now - _shown[form] < TimeSpan.FromSeconds(2))
                        continue;
                    _answered[form] = DateTime.Now;
                    var save = all.OfType<Button>().Any(b => b.Text == "Save");
                    all.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = save ? SaveAs : FileToOpen;
                    form.BeginInvoke(new Action(all.OfType<Button>().First(b => b.Text == (save ? "Save" : "Open")).PerformClick));
                    continue;
                }
                _answered[form] = DateTime.Now;
                Texts.Add(form.Text + ": " + (DeskDriver.Get(form, "msgbox_text") ?? string.Join(" | ", all.Where(c => !(c is Button)).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)))));
                // Each answer runs after this tick: a click may open the next modal window. A window that OnForm took
                // is offered to it again while it stays open (a busy window may refuse to close).
                if (OnForm != null && OnForm(form))
                    _answered[form] = DateTime.Now.AddSeconds(4);
                else if (worker != null)
                {
                    int oks;
                    _oks.TryGetValue(form, out oks);
                    var ok = form.GetType().GetMethod("m_btnOK_Click", BindingFlags.Instance | BindingFlags.NonPublic) != null && oks < 4;
                    _oks[form] = oks + 1;
                    form.BeginInvoke(new Action(() => DeskDriver.Call(form, ok ? "m_btnOK_Click" : "m_btnCancel_Click")));
                }
                else if (all.OfType<Button>().Any())
                    form.BeginInvoke(new Action((all.OfType<Button>().FirstOrDefault(b => b.Text == "No") ?? all.OfType<Button>().First()).PerformClick));
                else
                    form.Close();
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
