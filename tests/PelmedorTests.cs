using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PELMEDOR.Tools.Client.Core.Helpers;
using PELMEDOR.Tools.Client.Core.Module;
using PELMEDOR.Tools.Client.DataSource.Oracle;
using PELMEDOR.Tools.Client.DataSource.Providers;
using PELMEDOR.Tools.Common.DataSource.Oracle;
using PELMEDOR.Tools.Server.Core.Service;
using PELMEDOR.Tools.Server.Core.Service.Misc;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// 012 PELMEDOR.Tools.Client.Core (start-up parameters, numbers in words) and
    /// 015 PELMEDOR.Tools.Client.DataSource (the command a remote Oracle connection sends).
    /// </summary>
    [TestClass]
    public class PelmedorTests
    {
        private const string StartupOutVariable = "PELMEDOR_TESTS_STARTUP_OUT";

        [TestMethod]
        public void NumbersInWords_AgreeInGenderAndCase()
        {
            Assert.AreEqual("Двадцать один процент", RusNumber.ToString(21m, "percent").Trim());
            Assert.AreEqual("Одна тысяча два", RusNumber.ToString(1002m).Trim());
            Assert.AreEqual("две тысячи пятьсот одиннадцать рублей 05 копеек", RusCurrency.ToString(2511.05m, "RUR"));
            Assert.AreEqual("два миллиона рублей 50 копеек", RusCurrency.ToString(2000000.50m, "RUR"));
            Assert.AreEqual("файлов", RusNumberCore.Case(11, "файл", "файла", "файлов"));
            Assert.AreEqual("файл", RusNumberCore.Case(21, "файл", "файла", "файлов"));
            Assert.AreEqual("файла", RusNumberCore.Case(103, "файл", "файла", "файлов"));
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
                var psi = Type.GetType("Mono.Runtime") != null
                    ? new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + exe + "\" " + args)
                    : new ProcessStartInfo(exe, args);
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.EnvironmentVariables[StartupOutVariable] = outFile;
                using (var child = Process.Start(psi))
                {
                    child.StandardOutput.ReadToEnd();
                    Assert.IsTrue(child.WaitForExit(120000), "the child test run did not end");
                }

                var parsed = File.ReadAllLines(outFile);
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

        [TestMethod]
        public void RemoteOraConnection_SendsCommandXmlAndReadsOutputParameters()
        {
            var server = new FakeGeneralService();
            var connection = new RemoteOraConnection(new FakeRemService(server));
            OraParameter count;
            using (var tn = connection.BeginTransaction())
            {
                using (var cm = new OraCommand(tn, "PKG.SAVE_DOC", CommandType.StoredProcedure))
                {
                    cm.Parameters.Add("p_name", OraDbType.VarChar).Value = "Отчёт";
                    cm.Parameters.Add("p_cur_user", OraDbType.Int32).Value = 7L;
                    cm.Parameters.Add("p_empty", OraDbType.VarChar).Value = DBNull.Value;
                    cm.Parameters.Add("p_file", OraDbType.Blob).Value = new byte[] { 1, 2, 3 };
                    count = cm.Parameters.Add("p_count", OraDbType.Number);
                    count.Direction = ParameterDirection.Output;
                    cm.ExecuteNonQuery();
                }
                tn.Commit();
            }

            var root = RawDataCompressor.DecompressXml(server.Sent.Parameters).DocumentElement;
            Assert.AreEqual("DramevanDataWarehouse", root.Name);
            var command = (XmlElement)root.SelectSingleNode("Command");
            Assert.AreEqual("PKG.SAVE_DOC", command.GetAttribute("CommandText"));
            Assert.AreEqual("StoredProcedure", command.GetAttribute("CommandType"));
            Assert.AreEqual("T1", command.GetAttribute("TransactionName"));
            Assert.IsFalse(string.IsNullOrEmpty(command.GetAttribute("CommandKey")));

            Func<string, XmlElement> param = name => (XmlElement)command.SelectSingleNode("Parameter[@Name='" + name + "']");
            Assert.AreEqual("Отчёт", param("p_name").GetAttribute("Value"));
            Assert.AreEqual("Input", param("p_name").GetAttribute("Direction"));
            Assert.AreEqual("7", param("p_cur_user").GetAttribute("Value"));
            Assert.IsFalse(param("p_empty").HasAttribute("Value"));
            Assert.IsFalse(param("p_file").HasAttribute("Value"));
            Assert.AreEqual("Output", param("p_count").GetAttribute("Direction"));
            Assert.IsFalse(param("p_count").HasAttribute("Value"));

            // The blob travels outside the XML, described by name and size.
            var blob = (XmlElement)RawDataCompressor.DecompressXml(server.Sent.BlobInfo).DocumentElement.SelectSingleNode("Blob");
            Assert.AreEqual("p_file", blob.GetAttribute("Name"));
            Assert.AreEqual("3", blob.GetAttribute("Size"));
            CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, server.Chunks.SelectMany(c => c).ToArray());

            Assert.AreEqual(42m, count.Value);
            Assert.AreEqual("T1", server.Committed);
        }

        private sealed class FakeRemService : RemGeneralService
        {
            public FakeRemService(IGeneralService channel)
            {
                typeof(RemGeneralService).GetField("_channel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, channel);
                Session = new UserSessionInfo { SessionKey = Guid.NewGuid() };
            }

            protected override void EnsureServiceInstance()
            {
            }

            protected override bool TryToRelogin(string message)
            {
                return false;
            }
        }

        /// <summary>
        /// Records what the client sends and answers the output parameter p_count = 42.
        /// </summary>
        private sealed class FakeGeneralService : IGeneralService
        {
            public CommandInnerParameters Sent;
            public readonly List<byte[]> Chunks = new List<byte[]>();
            public string Committed;

            private static RawData _Xml(string xml)
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                return RawDataCompressor.CompressXml(doc, 1, false);
            }

            public TransactionInfo BeginTransaction(Guid sessionKey, int isolationLevel) { return new TransactionInfo { TransactionName = "T1" }; }
            public void CommitTransaction(Guid sessionKey, TransactionInfo transactionInfo) { Committed = transactionInfo.TransactionName; }
            public void RollbackTransaction(Guid sessionKey, TransactionInfo transactionInfo) { }
            public CommandInfo InitCommand(Guid sessionKey, CommandInnerParameters parameters) { Sent = parameters; return new CommandInfo { CommandKey = "c1", AssignedInChunkLength = 2 }; }
            public void SendCommandChunkData(Guid sessionKey, CommandChunkData chunkData) { Chunks.Add(chunkData.Chunk); }
            public CommandInnerResult RunCommand(Guid sessionKey, CommandInfo commandInfo)
            {
                return new CommandInnerResult
                {
                    OutParameters = _Xml("<DramevanDataWarehouse><Command><Parameter Name=\"p_count\" Value=\"42\"/></Command></DramevanDataWarehouse>"),
                    BlobDataSetInfo = _Xml("<DramevanDataWarehouse/>"),
                    ChunkCount = 0
                };
            }
            public void FinalizeCommand(Guid sessionKey, CommandInfo commandInfo) { }

            public UserSessionInfo Login(string applicationCode, string login, byte[] passwordHash, Dictionary<string, string> auxiliaryParams) { throw new NotSupportedException(); }
            public UserSessionInfo CertificateLogin(string applicationCode, Dictionary<string, string> auxiliaryParams) { throw new NotSupportedException(); }
            public void Logout(Guid sessionKey) { }
            public CommandChunkData GetCommandChunkData(Guid sessionKey, CommandChunkInfo chunkInfo) { throw new NotSupportedException(); }
            public void CancelCommand(Guid sessionKey, CommandParameters parameters) { throw new NotSupportedException(); }
            public RawData RunUtility(Guid sessionKey, RawData parameters) { throw new NotSupportedException(); }
            public string PerformWebRequest(Guid sessionKey, Uri uri, byte[] data) { throw new NotSupportedException(); }
            public byte[] GetWebResponseContent(Guid sessionKey, Uri uri, byte[] data) { throw new NotSupportedException(); }
            public void SendEmail(Guid sessionKey, string smtpServer, int smtpPort, string userName, string password, string displayName, string addressFrom, string addressTo, string message, bool enableSsl) { throw new NotSupportedException(); }
        }
    }
}
