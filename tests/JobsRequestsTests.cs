using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.XtraBars.Alerter;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Document;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// The desk's request jobs against the server stand-in, from the login page on: requests for fill (list,
    /// page, template download, the list's Excel export and period report), the request archive, the template
    /// library and the tariff sets (requests of kind TSET). The seed data holds the requests (stubs/ReportingServer/seed.xml).
    /// The desk's modal dialogs are answered by <see cref="Dialogs"/>.
    /// </summary>
    [TestClass]
    public class JobsRequestsTests
    {
        private const string HeatRequest = "30000000-0000-0000-0000-000000000001";
        private const string ExpiredRequest = "30000000-0000-0000-0000-000000000003";
        private const string TariffSet = "30000000-0000-0000-0000-000000000004";
        private const string TariffClaim = "30000000-0000-0000-0000-000000000005";

        #region The desk as the user drives it

        /// <summary>
        /// Answers the desk's modal windows: a download form gets its main button until it closes, Mono's file
        /// dialog the path to save to, a message box "No" (else its first button); <see cref="OnForm"/> may take a form first.
        /// </summary>
        private sealed class Dialogs : IDisposable
        {
            private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 300 };
            private readonly Dictionary<Form, DateTime> _answered = new Dictionary<Form, DateTime>();
            public readonly List<string> Texts = new List<string>();
            public string SaveAs;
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
                    var worker = _Get(form, "m_backgroundWorker") as System.ComponentModel.BackgroundWorker;
                    DateTime last;
                    if ((worker != null && worker.IsBusy) || (_answered.TryGetValue(form, out last) && DateTime.Now - last < TimeSpan.FromSeconds(1)))
                        continue;
                    _answered[form] = DateTime.Now;
                    var all = _All(form).ToList();
                    Texts.Add(form.Text + ": " + string.Join(" | ", all.Where(c => !(c is Button)).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t))));
                    // Each answer runs after this tick: a click may open the next modal window.
                    if (OnForm != null && OnForm(form))
                    {
                        _answered[form] = DateTime.MaxValue - TimeSpan.FromDays(1);
                        continue;
                    }
                    if (form.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm")
                    {
                        all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = SaveAs;
                        form.BeginInvoke(new Action(all.OfType<Button>().First(b => b.Text == "Save").PerformClick));
                    }
                    else if (worker != null)
                        form.BeginInvoke(new Action(() => _Call(form, "m_btnOK_Click")));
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

        private static IEnumerable<Control> _All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var c in _All(child))
                    yield return c;
            }
        }

        private static object _Get(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var f = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f.GetValue(target);
                var p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (p != null)
                    return p.GetValue(target);
            }
            return null;
        }

        private static object _Call(object target, string method, params object[] args)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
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

        private static void _Wait(Func<bool> condition, string what, int seconds = 60)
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

        private static object _Page()
        {
            return _Get(MainForm.Global, "_currentPage");
        }

        /// <summary>The rows a page's list shows (its grid's data source).</summary>
        private static List<T> _Shown<T>(string list)
        {
            return ((IEnumerable)((DevExpress.XtraGrid.GridControl)_Get(_Get(_Page(), list), "m_gd")).DataSource).Cast<T>().ToList();
        }

        private static string _TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "jobsreq_" + Guid.NewGuid().ToString("N") + extension);
        }

        private static string _configHome;

        [ClassInitialize]
        public static void Init(TestContext context)
        {
            Assert.IsNotNull(Assembly.GetEntryAssembly(), "run the tests with --settings tests/DRAMEVAN.Tests.runsettings");
            ServerFixture.Start();
            // Mono's first look-up of an endpoint's contract by name can stop at the runner's own assemblies: once more.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    new ServiceManagerClient("NetTcpBinding_IServiceManager", new System.ServiceModel.EndpointAddress("net.tcp://127.0.0.1:1/"));
                    break;
                }
                catch (ReflectionTypeLoadException)
                {
                }
            }
            // The local data of these logins starts empty (mono takes the application data folder from XDG_CONFIG_HOME).
            _configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "jobsreq_" + Guid.NewGuid().ToString("N")));
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
        }

        [TestCleanup]
        public void CloseDesk()
        {
            var desk = MainForm.Global;
            if (desk == null)
                return;
            var updater = (Process)_Get(desk, "_updaterProcess");
            if (updater != null && !updater.HasExited)
                updater.Kill();
            desk.ServerManager.Logoff();
            desk.Dispose();
        }

        /// <summary>Starts the desk as Program does, logs in as teplo through the login page and waits for the seed's requests and template blank.</summary>
        private static void _LogIn(Dialogs dialogs)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            AppSettings.Global = new AppSettings();
            AppSettings.Global.Connection.ServerAddress = "localhost";
            AppSettings.Global.Connection.ServerPort = ServerFixture.TcpPort;
            AppSettings.Global.Connection.UseTcpTransport = true;
            // The main server is active, as the settings page keeps it.
            AppSettings.Global.Connection.IsActive = true;
            MainForm.Global = new MainForm();
            Assert.IsTrue(MainForm.Global.Init());
            MainForm.Global.Show();

            var page = _Page();
            ((Control)_Get(page, "m_edtLogin")).Text = "teplo";
            ((Control)_Get(page, "m_edtPassword")).Text = "teplo123";
            var lastUpdate = DateTime.Now;
            _Call(page, "m_btnLogin_Click");
            _Wait(() => MainForm.Global.CurrentNavItem == MainMenuPage.NavItem, "the login: " + string.Join("; ", dialogs.Texts));
            // Each update re-reads the shown page (a new unit of work): the tests act once the first updates are in.
            MainForm.Global.ServerManager.MainServer.GotUpdates += (s, e) => lastUpdate = DateTime.Now;
            _Wait(() =>
            {
                using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                    return new[] { HeatRequest, ExpiredRequest, TariffSet, TariffClaim }.All(id => uow.GetObjectByKey<Request>(id) != null)
                           && uow.GetObjectByKey<TemplateBlank>("80000000-0000-0000-0000-000000000001") != null;
            }, "the update of the requests");
            _Wait(() => DateTime.Now - lastUpdate > TimeSpan.FromSeconds(3), "the end of the first updates");
        }

        #endregion

        [TestMethod]
        public void RequestList_OpensTheActiveRequest_AndItsTemplateIsDownloadedAndSaved()
        {
            using (var dialogs = new Dialogs())
            {
                _LogIn(dialogs);

                _Call(_Page(), "m_btnRequests_Click");
                Assert.AreSame(RequestForFillListPage.NavItem, MainForm.Global.CurrentNavItem);
                CollectionAssert.AreEqual(new[] { HeatRequest }, _Shown<Request>("m_requestBlankList").Select(r => r.Guid).ToList(),
                    "the active request only: not the expired one, the tariff sets or the child's");

                var list = _Get(_Page(), "m_requestBlankList");
                list.GetType().GetProperty("FocusedRowHandle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(list, 0);
                _Call(_Page(), "m_requestBlankList_FocusedRowDoubleClick");
                Assert.AreSame(RequestForFillPage.NavItem, MainForm.Global.CurrentNavItem);
                Assert.AreEqual("Сведения о тарифах на тепловую энергию за 2025 год", ((Control)_Get(_Page(), "m_edtName")).Text);

                // The template's button: the download form fetches it from the server, then the file is saved where the user says.
                var button = _All((Control)_Get(_Page(), "m_layoutFiles")).Single(c => c.Tag is FileVersion && ((FileVersion)c.Tag).TemplateFile.IsMainFile);
                dialogs.SaveAs = _TempFile(".csv");
                _Call(_Page(), "_btnFile_Click", button, EventArgs.Empty);
                _Wait(() => File.Exists(dialogs.SaveAs), "the saved template: " + string.Join("; ", dialogs.Texts));
                StringAssert.StartsWith(File.ReadAllText(dialogs.SaveAs), "Показатель;Единица;Значение");
                using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                    Assert.IsTrue(uow.GetObjectByKey<FileVersion>(((FileVersion)button.Tag).Guid).IsContentLoaded, "the downloaded template is kept");
            }
        }

        [TestMethod]
        public void RequestListMenu_ExportsTheActiveRequests_AndTheReportOfAPeriod()
        {
            using (var dialogs = new Dialogs())
            {
                _LogIn(dialogs);
                _Call(_Page(), "m_btnRequests_Click");
                _Call(_Page(), "UpdateMenus");
                var items = ((ContextMenuStrip)_Get(_Page(), "m_mnuRequest")).Items.Cast<ToolStripMenuItem>()
                    .SelectMany(i => i.DropDownItems.Cast<ToolStripItem>()).ToList();

                dialogs.SaveAs = _TempFile(".xls");
                items.Single(i => i.Text == "Выгрузить активные запросы в Excel").PerformClick();
                using (var stream = File.OpenRead(dialogs.SaveAs))
                using (var book = new XLWorkbook(stream))
                {
                    var sheet = book.Worksheet(1);
                    Assert.AreEqual("Имя запроса", sheet.Cell("B4").GetString());
                    Assert.AreEqual("Сведения о тарифах на тепловую энергию за 2025 год", sheet.Cell("B5").GetString());
                }

                // The period report: the dialog takes the period, its OK asks where to save.
                dialogs.SaveAs = _TempFile(".xls");
                dialogs.OnForm = form =>
                {
                    var report = form as FilterRequestsReportForm;
                    if (report == null)
                        return false;
                    Assert.IsFalse(((Control)_Get(report, "m_btnOK")).Enabled, "no period start yet");
                    ((DevExpress.XtraEditors.DateEdit)_Get(report, "m_deditFrom")).DateTime = new DateTime(2025, 1, 1);
                    ((DevExpress.XtraEditors.DateEdit)_Get(report, "m_deditTo")).DateTime = new DateTime(2099, 12, 31);
                    report.BeginInvoke(new Action(() => _Call(report, "m_btnOK_Click")));
                    return true;
                };
                items.Single(i => i.Text == "Отчет по запросам за выбранный период").PerformClick();
                using (var stream = File.OpenRead(dialogs.SaveAs))
                using (var book = new XLWorkbook(stream))
                {
                    var cells = book.Worksheet(1).CellsUsed().Select(c => c.GetString()).ToList();
                    CollectionAssert.Contains(cells, "Сведения о тарифах на тепловую энергию за 2025 год");
                    CollectionAssert.Contains(cells, "TARIFF.HEAT.2025");
                    CollectionAssert.Contains(cells, "Ответов по запросу нет");
                }
            }
        }

        [TestMethod]
        public void RequestArchive_ShowsTheExpiredRequest_AndOpensIt()
        {
            using (var dialogs = new Dialogs())
            {
                _LogIn(dialogs);
                _Call(_Page(), "m_btnArchive_Click");
                Assert.AreSame(RequestArchiveListPage.NavItem, MainForm.Global.CurrentNavItem);
                var shown = _Shown<Request>("m_requestBlankList");
                CollectionAssert.AreEqual(new[] { ExpiredRequest }, shown.Select(r => r.Guid).ToList());

                _Call(_Page(), "OnRequestClick", shown[0]);
                Assert.AreSame(RequestForFillPage.NavItem, MainForm.Global.CurrentNavItem);
                Assert.AreEqual("Сведения о тарифах на тепловую энергию за 2024 год", ((Control)_Get(_Page(), "m_edtName")).Text);
            }
        }

        [TestMethod]
        public void TemplateLibrary_FromOtherOperations_ShowsTheBlank_AndDownloadsItsFile()
        {
            using (var dialogs = new Dialogs())
            {
                _LogIn(dialogs);
                _Call(_Page(), "m_btnOtherMenu_Click");
                _Call(_Page(), "m_btnTemplateBlanks_Click");
                Assert.AreSame(TemplateBlankListPage.NavItem, MainForm.Global.CurrentNavItem);
                Assert.AreEqual("BLANK.HEAT", _Shown<TemplateBlank>("m_list").Single().Code);

                _Call(_Page(), "m_list_FocusedRowDoubleClick");
                Assert.AreSame(TemplateBlankPage.NavItem, MainForm.Global.CurrentNavItem);
                Assert.AreEqual("Бланк отчёта о тарифах на тепловую энергию", ((Control)_Get(_Page(), "m_edtFullName")).Text);

                var button = _All((Control)_Get(_Page(), "m_layoutFiles")).Single(c => c.Tag is TemplateBlankFileVersion);
                dialogs.SaveAs = _TempFile(".csv");
                _Call(_Page(), "_btnFile_Click", button, EventArgs.Empty);
                _Wait(() => File.Exists(dialogs.SaveAs), "the saved blank: " + string.Join("; ", dialogs.Texts));
                Assert.AreEqual("Показатель;Значение\nТариф;\n", File.ReadAllText(dialogs.SaveAs));
            }
        }

        [TestMethod]
        public void TariffSets_TheirAlertOpensTheTariffSetPages()
        {
            using (var dialogs = new Dialogs())
            {
                _LogIn(dialogs);
                var alerts = (AlertControl)_Get(MainForm.Global, "m_alertControl");
                foreach (var id in new[] { TariffSet, TariffClaim })
                {
                    // The alert of a new tariff set, as the update makes it, clicked.
                    Request request;
                    using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                        request = uow.GetObjectByKey<Request>(id);
                    alerts.Show(MainForm.Global, new AlertInfo("Новый отчет без запроса", request.Name) { Tag = request });
                    _Call(alerts.AlertFormList.Last(), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                    Assert.AreSame(TariffSetBlankForFillPage.NavItem, MainForm.Global.CurrentNavItem);
                    Assert.AreEqual(request.Name, ((Control)_Get(_Page(), "m_edtName")).Text);
                    _Call(_Page(), "OnRightButtonClick");
                }
                // The single-response one opens its response page.
                Assert.AreSame(TariffSetResponsePage.NavItem, MainForm.Global.CurrentNavItem);

                // The set for several responses: its page opens a new response or a new set of them.
                MainForm.Global.NavigateTo(TariffSetBlankForSendPage.NavItem, true, new RequestPageData(TariffSet));
                var panel = _Get(_Page(), "m_responsePanel");
                _Call(panel, "m_btnNewResponse_Click");
                Assert.AreSame(TariffSetResponsePage.NavItem, MainForm.Global.CurrentNavItem);
                MainForm.Global.NavigateBack();
                _Call(_Get(_Page(), "m_responsePanel"), "m_btnNewMultipleResponse_Click");
                Assert.AreSame(TariffSetResponsesPage.NavItem, MainForm.Global.CurrentNavItem);

                // The former list of tariff sets points to the requests.
                MainForm.Global.NavigateTo(TariffSetBlankListPage.NavItem, true, new TariffSetBlankListPageData());
                _Call(_Page(), "OnRightButtonClick");
                Assert.AreSame(RequestForFillListPage.NavItem, MainForm.Global.CurrentNavItem);
            }
        }
    }
}
