/*
 * Tests two client libraries: number-to-words conversion in Russian and English, the parsing of
 * command-line start-up parameters, and Oracle-style commands run remotely through an application
 * server stub. The start-up test runs this test assembly again as a child process filtered to a
 * single child test; the command line goes in as a test parameter, and the parsed values come back
 * in a temporary file named by an environment variable. The remote tests share one app server
 * process, started on free ports when first needed and killed at class cleanup; each test creates
 * its own service client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PELMEDOR.Tools.Client.Core.Helpers;
using PELMEDOR.Tools.Client.Core.Module;
using PELMEDOR.Tools.Client.DataSource.Oracle;
using PELMEDOR.Tools.Client.DataSource.Providers;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Oracle;
using PELMEDOR.Tools.Server.Core.Service;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// PELMEDOR.Tools.Client.Core (start-up parameters, numbers in words) and
    /// PELMEDOR.Tools.Client.DataSource (commands of a remote Oracle connection through the application server stand-in).
    /// </summary>
    [TestClass]
    public class PelmedorTests
    {
        /// <summary>
        /// The child test looks for this variable to tell a child run from a normal run, and it
        /// also names the file the child writes to.
        /// </summary>
        private const string StartupOutVariable = "PELMEDOR_TESTS_STARTUP_OUT";

        [TestMethod]
        public void NumbersInWords_AgreeInGenderAndCase()
        {
            // The results are trimmed before comparison, so extra leading or trailing spaces don't
            // count.
            Assert.AreEqual("Двадцать один процент", RusNumber.ToString(21m, "percent").Trim());
            Assert.AreEqual("Одна тысяча два", RusNumber.ToString(1002m).Trim());
            Assert.AreEqual("две тысячи пятьсот одиннадцать рублей 05 копеек", RusCurrency.ToString(2511.05m, "RUR"));
            Assert.AreEqual("два миллиона рублей 50 копеек", RusCurrency.ToString(2000000.50m, "RUR"));
            // The form follows the number's ending: 11 takes the third form as a teen, 21 the
            // first form, and 103 the second.
            Assert.AreEqual("файлов", RusNumberCore.Case(11, "файл", "файла", "файлов"));
            Assert.AreEqual("файл", RusNumberCore.Case(21, "файл", "файла", "файлов"));
            Assert.AreEqual("файла", RusNumberCore.Case(103, "файл", "файла", "файлов"));
        }

        [TestMethod]
        public void EngCurrency_TakesUnitWordsFromTheWholeAmountAndTheCents()
        {
            Assert.AreEqual("eleven US dollars 00 cents", EngCurrency.ToString(11m));
            // Unit words are chosen separately for dollars and cents: 1.50 gives a singular dollar
            // with plural cents, while 2.01 gives plural dollars with a singular cent.
            Assert.AreEqual("one US dollar 50 cents", EngCurrency.ToString(1.50m));
            Assert.AreEqual("two US dollars 01 cent", EngCurrency.ToString(2.01m));
        }

        /// <summary>
        /// The parameters come from the process command line, so this runs the test program again
        /// with "/l: /h: /cmd: /cmdparams:" on its command line and reads what the child parsed.
        /// </summary>
        [TestMethod]
        public void StartupParameters_ParsesLoginHashAndCommandFromCommandLine()
        {
            var outFile = Path.GetTempFileName();
            try
            {
                var exe = typeof(PelmedorTests).Assembly.Location;
                var args = "--filter \"FullyQualifiedName~StartupParametersChild\" " +
                           "--test-parameter \"cmd=/l:ivanov /h:000102030405060708090A0B0C0D0E0F /cmd:open /cmdparams:42\"";
                // Under mono, the running mono binary (the current process's main module) is given
                // the assembly to run; otherwise the assembly is started directly.
                var psi = Type.GetType("Mono.Runtime") != null
                    ? new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + exe + "\" " + args)
                    : new ProcessStartInfo(exe, args);
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.EnvironmentVariables[StartupOutVariable] = outFile;
                using (var child = Process.Start(psi))
                {
                    // Standard output is read to the end before waiting, so the child cannot stall
                    // on a full output pipe.
                    child.StandardOutput.ReadToEnd();
                    Assert.IsTrue(child.WaitForExit(120000), "the child test run did not end");
                }

                var parsed = File.ReadAllLines(outFile);
                // The child writes login, hash hex, command and command parameters, one per line
                // in that order.
                CollectionAssert.AreEqual(new[] { "ivanov", "000102030405060708090A0B0C0D0E0F", "open", "42" }, parsed);
            }
            finally
            {
                File.Delete(outFile);
            }
        }

        [TestMethod]
        public void StartupParametersChild_WritesWhatItParsed()
        {
            var outFile = Environment.GetEnvironmentVariable(StartupOutVariable);
            // On a normal run the variable is unset, so this test stops as inconclusive instead of
            // writing anywhere.
            if (string.IsNullOrEmpty(outFile))
                Assert.Inconclusive("Runs only as the child of StartupParameters_ParsesLoginHashAndCommandFromCommandLine.");

            var parameters = new StartupParameters();
            parameters.ParseComandLine();
            File.WriteAllLines(outFile, new[]
            {
                parameters.Login,
                parameters.PasswordHash == null ? "" : BitConverter.ToString(parameters.PasswordHash).Replace("-", ""),
                parameters.Command,
                parameters.CommandParameters
            });
        }

        /// <summary>
        /// A command through the application server stand-in (stubs/AppServer): a procedure's scalar output, a
        /// RefCursor filled by an input parameter, and a rollback that leaves the data as it was.
        /// </summary>
        [TestMethod]
        public void RemoteOraConnection_RunsProceduresInTransactionsOfTheAppServer()
        {
            var svc = _AppService();
            svc.Login(new GeneralUserData(), "ivanov", Hashing.GetHash("ivanov123"), null);
            using (var cn = svc.CreateConnection())
            {
                // The rows read outside the transaction serve as the baseline for checking the
                // rollback.
                var before = _Docs(svc.CreateCommand(cn, "PKG.GET_DOCS"), "act");
                using (var tn = cn.BeginTransaction())
                {
                    OraParameter id;
                    using (var cm = svc.CreateCommand(tn, "PKG.ADD_DOC"))
                    {
                        cm.Parameters.Add("p_kind", OraDbType.VarChar).Value = "act";
                        cm.Parameters.Add("p_title", OraDbType.VarChar).Value = "Акт сверки за март";
                        cm.Parameters.Add("p_amount", OraDbType.Number).Value = 412.5m;
                        id = cm.Parameters.Add("p_id", OraDbType.Number);
                        id.Direction = ParameterDirection.Output;
                        cm.ExecuteNonQuery();
                    }
                    // A read through the same transaction sees the uncommitted insert, so the
                    // count goes up by exactly one.
                    var inside = _Docs(svc.CreateCommand(tn, "PKG.GET_DOCS"), "act");
                    Assert.AreEqual(before.Count + 1, inside.Count);
                    var added = inside.Last();
                    Assert.AreEqual("Акт сверки за март", added["title"]);
                    Assert.AreEqual(412.5, added["amount"]);
                    // The procedure's output id equals the id column of the inserted row.
                    Assert.AreEqual(Convert.ToDecimal(added["id"]), id.Value);
                    tn.Rollback();
                }
                var after = _Docs(svc.CreateCommand(cn, "PKG.GET_DOCS"), "act");
                // After the rollback the titles are identical and in the same order, so nothing
                // from the transaction remains.
                CollectionAssert.AreEqual(before.Select(r => r["title"]).ToList(), after.Select(r => r["title"]).ToList());
                Assert.IsTrue(before.Count > 0 && before.All(r => (string)r["kind"] == "act"));
                // Passing another kind returns only rows of that kind, which shows p_kind filters
                // the cursor.
                Assert.IsTrue(_Docs(svc.CreateCommand(cn, "PKG.GET_DOCS"), "invoice").All(r => (string)r["kind"] == "invoice"));
            }
            svc.Logout();
        }

        [TestMethod]
        public void RemGeneralService_RefusesWrongPassword()
        {
            var svc = _AppService();
            var fault = Assert.ThrowsException<FaultException<SecurityFault>>(
                () => svc.Login(new GeneralUserData(), "ivanov", Hashing.GetHash("ivanov124"), null));
            // A wrong password surfaces as a typed SecurityFault with code AuthenticationFailed,
            // and the client stays logged out.
            Assert.AreEqual(SecurityFaultCode.AuthenticationFailed, fault.Detail.Code);
            Assert.IsFalse(svc.IsLoggedIn);
        }

        /// <summary>
        /// Takes ownership of the command and disposes it; it binds p_kind and an output RefCursor,
        /// and the adapter fills the table from that cursor.
        /// </summary>
        private static List<DataRow> _Docs(OraCommand cm, string kind)
        {
            var table = new DataTable();
            using (cm)
            {
                cm.Parameters.Add("p_kind", OraDbType.VarChar).Value = kind;
                cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
                new OraDataAdapter(cm).Fill(table);
            }
            return table.Rows.Cast<DataRow>().ToList();
        }

        /// <summary>
        /// Shared by every test in the class, so the app server starts at most once per run.
        /// </summary>
        private static Process _appServer;
        private static int _appServerPort;

        /// <summary>A client of the application server stand-in over HTTP, which is started on first use.</summary>
        private static AppService _AppService()
        {
            if (_appServer == null)
            {
                _appServerPort = ServerFixture._FreePort();
                // The server is given a second free port for TCP, but this client connects only to
                // the HTTP port.
                var args = string.Format("--port {0} --tcp-port {1}", _appServerPort, ServerFixture._FreePort());
                _appServer = ServerFixture.StartStandIn("PELMEDOR.AppServer.Stub.exe", args, "Application server stand-in");
            }
            var svc = new AppService();
            // The client is pointed at the HTTP port on localhost under application code APP.
            svc.Init(new RemoteConnectionSettingsSection { ServerAddress = "localhost", ServerPort = _appServerPort, ApplicationCode = "APP" });
            return svc;
        }

        [ClassCleanup]
        public static void StopAppServer()
        {
            // StopStandIn kills the process if it is still running and clears the field.
            ServerFixture.StopStandIn(ref _appServer);
        }

        private sealed class AppService : RemGeneralService
        {
            protected override void EnsureServiceInstance()
            {
                // Binds this client to the IGeneralService contract.
                EnsureServiceInstance<IGeneralService>();
            }

            protected override bool TryToRelogin(string message)
            {
                // Never logs in again on its own, so a failed call surfaces in the test instead of
                // being retried.
                return false;
            }
        }
    }
}
