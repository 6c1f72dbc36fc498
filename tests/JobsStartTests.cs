/*
 * Drives the desk client's start-up jobs from end to end against the local reporting server that
 * ServerFixture runs: the login with its first sync, the ESIA ticket sign-in, the settings and
 * password pages, the certificate expiry warning, and the updater. The desk tests start the desk
 * through the inherited driver helpers. They act on a page by calling its handlers or editing its
 * fields, found by member name, and then wait for a visible result such as the current navigation
 * item. Tests that change shared state restore it in a finally block so that later tests see the
 * original: the registry connection settings, the user's certificate store, CryptoHelper's cached
 * store, or the running server and its seed. The updater runs either in its own AppDomain, which
 * gets the updater's configuration file, or as a separate process started through mono.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Reporting.Client.Updater.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DRAMEVAN.Tools.Common.Helpers;
using Microsoft.Win32;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using static DRAMEVAN.Tests.DeskDriver;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;
using UpdaterForm = DRAMEVAN.Reporting.Client.Forms.Updater.MainForm;
using UpdaterSettings = DRAMEVAN.Reporting.Client.Updater.Misc.AppSettings;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// The desk's start jobs against the server stand-in, each as the program runs it: the login page's own handlers,
    /// the first sync, the settings page, the password page, the certificate expiry check, and the updater the login
    /// starts. The desk is driven through <see cref="DeskDriver"/>; its modal dialogs are answered by <see cref="Dialogs"/>.
    /// </summary>
    [TestClass]
    public class JobsStartTests : DeskJobTests
    {
        /// <summary>A session of teplo on the stand-in, as the desk's login gives the updater.</summary>
        private static Guid _SessionKey()
        {
            // Opens a WCF client of its own on the TCP port the fixture chose, so the updater
            // tests can get a session without driving the desk's login screen.
            var client = new ServiceManagerClient("NetTcpBinding_IServiceManager",
                new System.ServiceModel.EndpointAddress("net.tcp://localhost:" + ServerFixture.TcpPort + "/smaservices/reporting"));
            // The password is sent as the MD5 hash of its ASCII bytes rather than as text, and the
            // third argument is passed as null.
            var session = client.Login("teplo", MD5.Create().ComputeHash(Encoding.ASCII.GetBytes("teplo123")), null);
            // Only the session key is kept, so the client is closed as soon as the login returns.
            client.Close();
            return session.SessionKey;
        }

        [TestMethod]
        public void Login_ReachesTheMainMenu_SyncsTheServerDataIntoTheLocalStore_AndStartsTheUpdater()
        {
            using (var dialogs = new Dialogs())
            {
                // The handler has to be attached before the login, because the login starts the
                // first sync and an update raised before subscription would be missed.
                var server = Start().ServerManager.MainServer;
                // A set means an update type that arrives several times counts once; failed keeps
                // the type and the server's message so the assertion can print the reason.
                var got = new HashSet<UpdateType>();
                var failed = new List<string>();
                server.GotUpdates += (s, e) =>
                {
                    if (e.Succeded)
                        got.Add(e.Type);
                    else
                        failed.Add(e.Type + ": " + e.Message);
                };

                TypeLogin("teplo", "teplo123");
                // The wait's message carries every dialog text seen so far, so a refused login
                // reports its own reason instead of a bare timeout.
                Wait(() => Desk.CurrentNavItem == MainMenuPage.NavItem, "the main menu: " + string.Join("; ", dialogs.Texts));

                Assert.IsTrue(server.IsConnected);
                Assert.AreEqual("teplo", Desk.ServerManager.Login);
                StringAssert.Contains(Desk.ServerManager.UserDescription, "Теплосеть");
                Assert.IsTrue(dialogs.Texts.Any(t => t.StartsWith("Информация:")), "the login's notice");

                // The desk started the first sync; the server's data arrives in the local store of this login.
                var expected = new[] { UpdateType.Template, UpdateType.Message, UpdateType.User, UpdateType.NormDoc, UpdateType.Decision, UpdateType.TemplateBlank };
                // The wait also ends on the first failed update rather than running to its
                // timeout, and the next assertion prints what failed.
                Wait(() => expected.All(got.Contains) || failed.Count > 0, "the first sync");
                Assert.AreEqual(0, failed.Count, string.Join("; ", failed));
                using (var uow = Data.Global.CreateUnitOfWork())
                {
                    // These fixed keys and codes are those of records the server hands out, so
                    // finding them proves the sync wrote the server's data into the local store.
                    var request = uow.GetObjectByKey<Request>("30000000-0000-0000-0000-000000000001");
                    Assert.IsNotNull(request, "the request sent to the user's organisation");
                    // The stored request is tied to the server it came from through its
                    // ServerGuid.
                    Assert.AreEqual(server.ServerId, request.ServerGuid);
                    Assert.AreEqual("TARIFF.HEAT.2025", request.Templates.Single().Code);
                    Assert.IsNotNull(uow.GetObjectByKey<NormDocument>("70000000-0000-0000-0000-000000000001"));
                }
                // Messages are read through their own unit of work, separate from the one used for
                // requests and documents above.
                using (var uow = Data.Global.GetMessagesDataUnitOfWork())
                    Assert.AreEqual("О сроках представления отчётности", uow.GetObjectByKey<Message>("50000000-0000-0000-0000-000000000001").Subject);
                Assert.IsTrue(Data.Global.LastUpdateMainServerTimeStamp > 0, "the next cycle asks only for newer data");

                // The system server's login starts the updater beside the program with the session key.
                var updater = (Process)Get(Desk, "_updaterProcess");
                Assert.IsNotNull(updater, "the updater is started");
                // The arguments start with the session key followed by two False flags; StartsWith
                // leaves anything after them unchecked.
                StringAssert.StartsWith(updater.StartInfo.Arguments, Get(server, "SessionKey") + " False False");
            }
        }

        [TestMethod]
        public void EsiaSignIn_TheTicketOfTheCallbackPageLogsIn()
        {
            // What the sign-in dialog's browser does (mono's WebBrowser has no engine): post the sign-in form and
            // keep the text of the callback page it is sent on to.
            var form = (HttpWebRequest)WebRequest.Create("http://localhost:" + ServerFixture.HttpPort + "/smaservices/esia/login");
            // Posts the form-encoded credentials the way the sign-in page's form submits them.
            form.Method = "POST";
            form.ContentType = "application/x-www-form-urlencoded";
            var body = Encoding.UTF8.GetBytes("login=teplo2&password=teplo456");
            using (var stream = form.GetRequestStream())
                stream.Write(body, 0, body.Length);
            string ticket;
            using (var response = (HttpWebResponse)form.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // HttpWebRequest follows redirects by default, so ResponseUri is the page the
                // server finally sends to, and that page's whole body is taken as the ticket.
                StringAssert.EndsWith(response.ResponseUri.AbsolutePath, "/smaservices/esia/callback");
                ticket = reader.ReadToEnd();
            }

            using (var dialogs = new Dialogs())
            {
                Start();
                // Hands the ticket to the login page's own _Login handler inside EsiaLoginData,
                // which bypasses the sign-in dialog.
                Call(Page(), "_Login", new EsiaLoginData(ticket));
                Wait(() => Desk.CurrentNavItem == MainMenuPage.NavItem, "the main menu after the ESIA sign-in: " + string.Join("; ", dialogs.Texts));
                // teplo2 differs from the user of the form logins, so it can only have come from
                // the ticket.
                Assert.AreEqual("teplo2", Desk.ServerManager.Login);
            }
        }

        [TestMethod]
        public void Settings_TheServerConnectionAndProxyAreSavedAndTheServersRemadeWithThem()
        {
            // Takes a snapshot of the stored connection settings before the page overwrites them;
            // the finally block below writes it back.
            var saved = new AppSettings.ConnectionSettings();
            saved.Load();
            using (var dialogs = new Dialogs())
            {
                // A new user's main server is not yet stored active; the page shows it ticked and leaves the tick alone.
                Start(connection => connection.IsActive = false);
                // From the login page, the right button leads to the settings page.
                Call(Page(), "OnRightButtonClick");
                Assert.AreSame(SettingsPage.NavItem, Desk.CurrentNavItem);
                Assert.IsFalse(((Control)Get(Get(Desk, "m_navigationList"), "xtraGlassButton1")).Visible, "no way to the menu before the login");
                var page = Page();
                var port = (SpinEdit)Get(Get(page, "m_server"), "m_edtServerPort");
                ((CheckEdit)Get(page, "m_edtUseProxy")).Checked = true;
                var proxyAddress = (TextEdit)Get(page, "m_edtProxyAddress");
                // The port is typed into the editor's box and left for the next field, as a user does.
                port.Focus();
                // The port goes into the SpinEdit's inner TextBox rather than into its value, so
                // it passes through the editor's own parsing when focus leaves; for example, with
                // TcpPort 40000 the text typed is "41000".
                All(port).OfType<TextBox>().Single().Text = (ServerFixture.TcpPort + 1000).ToString();
                proxyAddress.Focus();
                // Pump gives the queued focus and validation messages a second to run before the
                // next field is filled.
                Pump(TimeSpan.FromSeconds(1));
                proxyAddress.Text = "proxy.local";
                // The proxy address is the last field edited and focus never leaves it, so its
                // validation handler is called directly.
                Call(proxyAddress, "OnValidated", EventArgs.Empty);

                Call(page, "OnRightButtonClick");

                // Exactly one dialog is expected, the save notice, so any extra error dialog makes
                // the count fail.
                Assert.AreEqual(1, dialogs.Texts.Count, "the notice that the settings are saved");
                var connection = AppSettings.Global.Connection;
                Assert.AreEqual(ServerFixture.TcpPort + 1000, connection.ServerPort);
                Assert.IsTrue(connection.UseProxy);
                Assert.AreEqual("proxy.local", connection.ProxyAddress);
                try
                {
                    // Reads the values back from the registry, so the test checks what was
                    // persisted and not only the in-memory AppSettings.Global.
                    using (var key = Registry.CurrentUser.OpenSubKey(AppSettingsBase.AppRegPath + "\\Connection"))
                    {
                        Assert.AreEqual(ServerFixture.TcpPort + 1000, RegHelper.GetRegValue(key, "ServerPort", 0));
                        Assert.AreEqual("proxy.local", RegHelper.GetRegValue(key, "ProxyAddress", ""));
                        Assert.IsTrue(RegHelper.GetRegValue(key, "IsActive", false), "the main server shown ticked is saved active");
                    }
                }
                finally
                {
                    // Runs even when an assertion above fails, so the test port and proxy are
                    // never left in the user's stored settings.
                    saved.Save();
                }
                // The main server object now carries the saved port, which shows the servers were
                // rebuilt from the new settings.
                Assert.AreEqual(ServerFixture.TcpPort + 1000, Desk.ServerManager.MainServer.ServerPort, "the servers are made anew from the saved settings");
                Assert.IsTrue(Desk.ServerManager.MainServer.UseProxy);
            }
        }

        [TestMethod]
        public void Login_RetriedAfterAWrongPassword_HandlesTheLoginEventsOnce()
        {
            using (var dialogs = new Dialogs())
            {
                Start();
                TypeLogin("teplo", "wrong");
                // A disabled button right after typing shows the login has started; without this
                // check, the wait below could pass on a login that never ran.
                Assert.IsFalse(((Control)Get(Page(), "m_btnLogin")).Enabled, "the login runs");
                Wait(() => ((Control)Get(Page(), "m_btnLogin")).Enabled, "the refused login");
                Assert.IsFalse(Desk.ServerManager.MainServer.IsConnected, string.Join("; ", dialogs.Texts));
                TypeLogin("teplo", "teplo123");
                Wait(() => Desk.CurrentNavItem == MainMenuPage.NavItem, "the main menu: " + string.Join("; ", dialogs.Texts));
                // One handler in each invocation list shows that the second attempt did not attach
                // the login events again; a count of 2 would mean each attempt adds its own.
                Assert.AreEqual(1, ((Delegate)Get(Desk.ServerManager, "ReportProgressServer")).GetInvocationList().Length);
                Assert.AreEqual(1, ((Delegate)Get(Desk.ServerManager, "ReportProgressStartServer")).GetInvocationList().Length);
            }
        }

        [TestMethod]
        public void Settings_TabbingThroughThePasswordKeepsTheStoredOne()
        {
            // The stored password is the hash together with its character count, 6, which is the
            // length of "secret".
            var hash = Utils.GetStringHash("secret");
            Start(connection => { connection.UserPassword = hash; connection.UserPasswordCharsCount = 6; });
            Call(Page(), "OnRightButtonClick");
            Assert.AreSame(SettingsPage.NavItem, Desk.CurrentNavItem);
            var server = Get(Page(), "m_server");
            // Entered and left without typing: the events the field gets in that order.
            Call(server, "m_edtUserPassword_Enter");
            Call(server, "m_edtUserPassword_Leave");
            Call(server, "m_edtUserPassword_Validated");
            // The hash is compared element by element, so the untouched field must leave the
            // stored hash exactly as it was.
            CollectionAssert.AreEqual(hash, ((AppSettings.ConnectionSettings)Get(server, "_settings")).UserPassword);
        }

        [TestMethod]
        public void PasswordChange_OpensThePortalAddress()
        {
            Start();
            // Opens the password page directly, with SettingsPageData(false) as its page data.
            Desk.NavigateTo(PassChagePage.NavItem, true, new SettingsPageData(false));
            var page = Page();
            // The stand-in stands at the default server address: the page points to the portal instead of its editors.
            Assert.IsTrue(((Control)Get(page, "m_panel_disabled")).Visible);
            var link = (LinkLabel)Get(page, "linkLabel1");
            try
            {
                // Calls the link's click handler directly, with event args carrying no link.
                Call(page, "linkLabel1_LinkClicked", link, new LinkLabelLinkClickedEventArgs(null));
            }
            catch (Win32Exception)
            {
                // No browser on this machine: the open was attempted (an empty address fails otherwise).
            }
            // The opened browser can't be observed from here, so LinkVisited is the sign that the
            // handler reached the open.
            Assert.IsTrue(link.LinkVisited);
        }

        [TestMethod]
        public void CertificateExpiryCheck_WarnsOfAClientCertificateEndingWithin30Days()
        {
            // The expiry is 10 days ahead, inside the 30-day window the check warns about.
            var notAfter = DateTime.UtcNow.Date.AddDays(10);
            // Into the user's store as the certificate dialog would put it (CryptoHelper.AddCertificate names it, which
            // mono refuses).
            var certificate = new X509Certificate2(_NewCertificate(notAfter));
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate);
            // The program opens the user's store once (mono reads it when opened): as at its start, it opens it anew.
            var opened = typeof(CryptoHelper).GetField("_storeInstance", BindingFlags.Static | BindingFlags.NonPublic);
            opened.SetValue(null, null);
            try
            {
                using (var dialogs = new Dialogs())
                {
                    // The desk's client certificate is identified by the certificate's raw issuer
                    // name and serial number.
                    Start(c => c.ClientCertificateCredentials = new CryptoHelper.CertificateCredentials(certificate.IssuerName.RawData, certificate.GetSerialNumber()));
                    var alerts = new List<AlertInfo>();
                    ((AlertControl)Get(Desk, "m_alertControl")).BeforeFormShow += (s, e) => alerts.Add(e.Info);
                    TypeLogin("teplo", "teplo123");

                    // The main menu starts the check; it runs once.
                    Wait(() => alerts.Any(a => a.Caption.StartsWith("Сертификат")), "the certificate warning: " + string.Join("; ", dialogs.Texts), 30);
                    var alert = alerts.Single(a => a.Caption.StartsWith("Сертификат"));
                    // The expected date is the UTC expiry shown in local time; UtcNow.Date keeps
                    // its Utc kind, so at UTC-5 a midnight expiry shows as the previous day.
                    StringAssert.Contains(alert.Text, "истекает " + notAfter.ToLocalTime().ToString("dd.MM.yyyy"));
                    // The timer is disabled once the check has run, which shows the check does not
                    // repeat.
                    Assert.IsFalse(((System.Windows.Forms.Timer)Get(Desk, "m_timerCheckCerts")).Enabled);
                }
            }
            finally
            {
                // Removes the certificate and clears the cached store again, so later tests
                // neither see the certificate nor reuse a store opened while it was present.
                store.Remove(certificate);
                opened.SetValue(null, null);
                store.Close();
            }
        }

        /// <summary>
        /// Builds a self-signed certificate, with issuer and subject both CN=JobsStartTests and a
        /// 1024-bit RSA key signed with SHA-256, and returns it DER-encoded.
        /// </summary>
        private static byte[] _NewCertificate(DateTime notAfter)
        {
            var random = new SecureRandom();
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 1024));
            var pair = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            var name = new X509Name("CN=JobsStartTests");
            // A random 64-bit probable prime serves as the serial number, which keeps it positive
            // and different on each run.
            generator.SetSerialNumber(BigInteger.ProbablePrime(64, random));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            // Valid from the previous day, so the certificate is already in force whatever the
            // local time zone.
            generator.SetNotBefore(DateTime.UtcNow.Date.AddDays(-1));
            generator.SetNotAfter(notAfter);
            generator.SetPublicKey(pair.Public);
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random)).GetEncoded();
        }

        [TestMethod]
        public void Updater_ShowsTheNewerVersion_DownloadsItPartByPart_AndThenKeepsTheDownloadedOne()
        {
            var sessionKey = _SessionKey();
            // The updater with its own configuration (its service endpoints), as its program starts it.
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // A separate AppDomain is used because the updater reads its service endpoints from
            // its own configuration file, and a domain takes its configuration file only when it
            // is created.
            var domain = AppDomain.CreateDomain("Updater", null, new AppDomainSetup
            {
                ApplicationBase = dir,
                ConfigurationFile = Path.Combine(dir, "DRAMEVAN.Reporting.Client.Updater.exe.config")
            });
            try
            {
                // UpdaterJob derives from MarshalByRefObject, so Run executes inside the updater's
                // domain and only the returned string comes back.
                var job = (UpdaterJob)domain.CreateInstanceAndUnwrap(typeof(UpdaterJob).Assembly.FullName, typeof(UpdaterJob).FullName);
                var error = job.Run(ServerFixture.TcpPort, sessionKey);
                // A non-null result is the full exception text from the other domain, and it is
                // used as the failure message.
                Assert.IsNull(error, error);
            }
            finally
            {
                // Unloading in finally discards the updater's static settings and configuration
                // even when the job fails.
                AppDomain.Unload(domain);
            }
        }

        private class UpdaterJob : MarshalByRefObject
        {
            /// <summary>
            /// Returns null on success and the exception's full text otherwise, which includes
            /// assertion failures raised inside the domain.
            /// </summary>
            public string Run(int port, Guid sessionKey)
            {
                try
                {
                    _Run(port, sessionKey);
                    return null;
                }
                catch (Exception e)
                {
                    return e.ToString();
                }
            }

            private static void _Run(int port, Guid sessionKey)
            {
                // What the desk passes on the command line and keeps in the registry.
                var settings = UpdaterSettings.Global;
                settings.SessionKey = sessionKey;
                settings.ServerAddress = "localhost";
                settings.ServerPort = port;
                settings.UseTcpTransport = true;
                // A part size of 20 splits the package into several parts, as checked below with
                // PartsCount > 1.
                settings.FileDownloadPartSize = 20;
                // BackgroundWorker raises its completion events through the current
                // synchronization context, so installing the Windows Forms context brings them
                // back to this thread.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());

                var info = new AppUpdateInfo();
                Assert.IsTrue(info.Load(), "the server has a newer version");
                var update = info.CurUpdate;
                Assert.AreEqual(new Version(9, 9, 0, 0), update.ServerUpdateInfo.Version);
                Assert.IsTrue(update.PartsCount > 1);
                using (var form = new UpdaterForm())
                {
                    form.Init(update);
                    form.Show();
                    var ok = (Button)Get(form, "m_btnOK");
                    StringAssert.Contains(ok.Text, "Загрузить обновление");
                    ok.PerformClick();
                    var worker = (BackgroundWorker)Get(form, "m_backgroundWorker");
                    // The download is finished only when the worker is idle and the OK button is
                    // enabled again.
                    Wait(() => !worker.IsBusy && ok.Enabled, "the download");
                    Assert.AreEqual(update.PartsCount, update.DownloadedPartsCount);
                    // The MD5 of the assembled file must equal the server's hash, which shows
                    // every part arrived and was written in order.
                    CollectionAssert.AreEqual(update.ServerUpdateInfo.Hash, MD5.Create().ComputeHash(File.ReadAllBytes(update.UpdateFilePath)));
                    StringAssert.Contains(ok.Text, "Установить обновление");
                }

                // Started again, the updater takes the download it keeps; with another hash, the server's again.
                var again = new AppUpdateInfo();
                Assert.IsTrue(again.Load());
                Assert.AreEqual(again.CurUpdate.PartsCount, again.CurUpdate.DownloadedPartsCount);
                var kept = again.UpdatesRootPath + update.ServerUpdateInfo.Version.ToString(4) + @"\UpdateInfo.xml";
                // Replaces the stored Base64 hash with that of a different 16-byte value, so the
                // kept download no longer matches what the server offers.
                File.WriteAllText(kept, File.ReadAllText(kept).Replace(Convert.ToBase64String(update.ServerUpdateInfo.Hash), Convert.ToBase64String(new byte[16])));
                var changed = new AppUpdateInfo();
                Assert.IsTrue(changed.Load());
                // With the hashes differing, the updater discards the kept parts and starts again
                // from zero.
                Assert.AreEqual(0, changed.CurUpdate.DownloadedPartsCount);
            }
        }

        [TestMethod]
        public void Updater_WithNoNewerVersionOnTheServer_ExitsQuietly()
        {
            // A server whose newest package is the installed version (the desk's 1.0.0.0).
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var seed = Path.Combine(Path.GetTempPath(), "jobsstart_seed_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(dir, "seed.xml")).Replace("version=\"9.9.0.0\"", "version=\"1.0.0.0\""));
            // Start returns early while a server is running, so the server has to be stopped
            // before it can be restarted with the new seed; the restart also picks new ports.
            ServerFixture.Stop();
            ServerFixture.Start(seed);
            // The desk program's settings (it keeps them under its own name; the tests' entry assembly is another).
            const string deskRegPath = @"Software\DRAMEVAN\Reporting\Client\Desk";
            var saved = new AppSettings.ConnectionSettings(deskRegPath);
            saved.Load();
            try
            {
                // The updater program as the desk starts it: the server from the desk's saved connection, the session key
                // on its command line; fresh data and log folders (no download kept).
                var connection = new AppSettings.ConnectionSettings(deskRegPath);
                connection.Load();
                connection.ServerAddress = "localhost";
                // Set after the restart because the restarted server listens on a newly chosen
                // TcpPort.
                connection.ServerPort = ServerFixture.TcpPort;
                connection.UseTcpTransport = true;
                connection.Save();
                var home = Path.Combine(Path.GetTempPath(), "jobsstart_updater_" + Guid.NewGuid().ToString("N"));
                // The session key is the only argument; UseShellExecute must be false for the
                // environment variables below to reach the child.
                var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "DRAMEVAN.Reporting.Client.Updater.exe") + "\" " + _SessionKey()) { UseShellExecute = false };
                // Points the child's XDG config and data folders at a fresh temporary folder, so
                // no earlier download is found and the log lands at a known path.
                psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, "config");
                psi.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, "data");
                using (var updater = Process.Start(psi))
                {
                    // Waits up to 60 seconds; the test fails if the updater does not exit on its
                    // own with code 0.
                    Assert.IsTrue(updater.WaitForExit(60000), "the updater exits by itself");
                    Assert.AreEqual(0, updater.ExitCode);
                }
                var log = File.ReadAllText(Path.Combine(home, "data", "DRAMEVAN", "Reporting", "Logs", "Updater.log"));
                StringAssert.Contains(log, "Обновлений не обнаружено", "the server was asked: " + log);
            }
            finally
            {
                // Puts back the desk's settings and restarts the server with the default seed, so
                // later tests see a newer version again.
                saved.Save();
                ServerFixture.Stop();
                ServerFixture.Start();
            }
        }
    }
}
