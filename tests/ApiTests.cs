/*
 * Tests for the remote server layer that call RemoteServer's private processing methods by
 * reflection. A single manager is built in Init and kept in a static field. Each test makes its
 * own inactive server with new guids through that manager, feeds it update XML or a login reply,
 * and then checks the result. Results are read from a fresh unit of work, from the server's
 * session properties or from its stored timestamps. All tests share Data.Global and the manager,
 * so the new ids are what keep one test's rows and timestamps apart from another's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// The rules of DRAMEVAN.Reporting.Client.API's data and server layer the jobs rest on: server XML becomes local
    /// entities, the login reply sets the session, and each server keeps its own sync points.
    /// The update XML and the login reply are fed to the methods that process them (they are private:
    /// reached by reflection); the login+update cycle against the server stand-in is tested apart.
    /// </summary>
    [TestClass]
    public class ApiTests
    {
        /// <summary>
        /// Shared by every test. It is set once in Init, and every server built by _NewServer is
        /// registered and looked up through it.
        /// </summary>
        private static RemoteServerManager _manager;

        [ClassInitialize]
        public static void Init(TestContext context)
        {
            // Replaces the global settings only when they are not already an AppSettings instance,
            // so a global set up earlier is kept.
            if (!(AppSettingsBase.Global is AppSettings))
                AppSettings.Global = new AppSettings();
            // Logs on under a random user name. If logon is refused, the class fails here, before
            // any server exists.
            Assert.IsTrue(Data.Global.ProcessUserLogon(null, "apitest_" + Guid.NewGuid().ToString("N")));
            // A new temp directory for each run holds the persistent and transfer file stores, so
            // files left by earlier runs are not seen.
            var store = Path.Combine(Path.GetTempPath(), "apitests_" + Guid.NewGuid().ToString("N"));
            _manager = new RemoteServerManager(Data.Global, AppSettings.Global,
                new FileStoreRepository(new FileStore(Path.Combine(store, "persistent")), new FileStore(Path.Combine(store, "transfer"))), null);
            // The system server has to exist before the tests run, because
            // UpdateTimeStamps_AreKeptPerServerAndPerKind reads _manager.MainServer.
            _manager.InitSystemServer();
        }

        /// <summary>A server from the settings store, inactive so that nothing calls out to it.</summary>
        private static RemoteServer _NewServer(string name)
        {
            // A new guid on each call, so no two tests ever share a server record or its sync
            // points.
            var id = Guid.NewGuid().ToString("D");
            using (var uow = Data.Global.GetSettingsUnitOfWork())
            {
                // The settings object is created inside the unit of work and written by the commit
                // below; the address and port only complete the record.
                new ServerSettings(uow) { Guid = id, ServerName = name, ServerAddress = "127.0.0.1", ServerPort = 80, IsActive = false };
                uow.CommitChanges();
            }
            // Rereads the servers so the record just committed is known before GetServer is asked
            // for its id.
            _manager.InitServers();
            // The cast assumes the server built from these settings is a RemoteServer; any other
            // type throws InvalidCastException.
            return (RemoteServer)_manager.GetServer(id);
        }

        private static object _Invoke(RemoteServerBase server, string method, params object[] args)
        {
            try
            {
                // Looks the method up as a private instance method of RemoteServerBase. A misspelt
                // name makes GetMethod return null, and the call then fails with
                // NullReferenceException rather than a TargetInvocationException.
                return typeof(RemoteServerBase).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(server, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the processor's own exception so a failing test shows the real cause
                // and not the reflection wrapper.
                throw e.InnerException;
            }
        }

        [TestMethod]
        public void RequestUpdateXml_IsStoredAsRequestTemplateAndResponse_AndOnlyNewerDataOverwrites()
        {
            var server = _NewServer("Сервер обновлений");
            // Three independent ids: the request, its template and its response. The response file
            // later points back at the template through templateId.
            string requestId = Guid.NewGuid().ToString("D"), templateId = Guid.NewGuid().ToString("D"), responseId = Guid.NewGuid().ToString("D");
            // Ticks for the SENT and APPR states of the answer file. The APPR ticks are the larger
            // value, so APPR is the later state.
            long sent = new DateTime(2020, 3, 10, 0, 0, 0, DateTimeKind.Utc).Ticks, approved = new DateTime(2020, 3, 12, 0, 0, 0, DateTimeKind.Utc).Ticks;
            // The nesting is request, then template, templateFile and file; and response, then
            // responseFile, file and two state elements. The periodicity value XXXX is not a known
            // code.
            var xml =
                "<update timestamp=\"1000\">" +
                "<request id=\"" + requestId + "\" timestamp=\"10\" receiverTimestamp=\"10\" name=\"Отчет о ценах\" description=\"Описание\" sector=\"GASA\" year=\"2020\"" +
                " sendDate=\"01.03.2020 0:00:00\" endDate=\"31.03.2020 0:00:00\" periodicity=\"XXXX\" isCommentRequired=\"1\" requestKind=\"RQST\" requestStatus=\"ACTI\">" +
                "<template id=\"" + templateId + "\" timestamp=\"5\" code=\"PRICE\" name=\"Цены\" fullName=\"Цены на газ\">" +
                "<templateFile id=\"" + Guid.NewGuid() + "\" timestamp=\"5\" fileType=\"EXCL\">" +
                "<file id=\"" + Guid.NewGuid() + "\" timestamp=\"5\" fileName=\"template.xls\" fileMime=\"application/vnd.ms-excel\" fileLength=\"100\" version=\"1\"/>" +
                "</templateFile></template>" +
                "<response id=\"" + responseId + "\" timestamp=\"20\" comments=\"Ответ\" userGuid=\"" + Guid.NewGuid() + "\" userCode=\"ivanov\" userName=\"Иванов\">" +
                "<responseFile id=\"" + Guid.NewGuid() + "\" timestamp=\"20\" templateId=\"" + templateId + "\" fileType=\"EXCL\">" +
                "<file id=\"" + Guid.NewGuid() + "\" timestamp=\"20\" fileName=\"answer.xls\" fileMime=\"application/vnd.ms-excel\" fileLength=\"50\" version=\"1\">" +
                "<state value=\"SENT\" timestamp=\"" + sent + "\"/><state value=\"APPR\" timestamp=\"" + approved + "\" comments=\"Принято\"/>" +
                "</file></responseFile></response></request></update>";

            // The 0L second argument is passed to the private _ProcessUpdates. The update's
            // timestamp attribute, 1000, must then become the server's LastUpdateTimeStamp.
            Assert.AreEqual(true, _Invoke(server, "_ProcessUpdates", xml, 0L));
            Assert.AreEqual(1000L, server.LastUpdateTimeStamp);

            // A new unit of work reads back what the processor committed.
            using (var uow = Data.Global.CreateUnitOfWork())
            {
                var request = uow.GetObjectByKey<Request>(requestId);
                Assert.IsNotNull(request);
                Assert.AreEqual("Отчет о ценах", request.Name);
                // The request is stamped with the guid of the server it came from.
                Assert.AreEqual(server.ServerId, request.ServerGuid);
                // The endDate text "31.03.2020 0:00:00" is read day first and with no time part.
                Assert.AreEqual(new DateTime(2020, 3, 31), request.EndDate);
                Assert.AreEqual("REGU", request.Periodicity, "an unknown periodicity is stored as a one-off request");
                Assert.IsTrue(request.CommentRequired);

                var template = request.Templates.Single();
                Assert.AreEqual("PRICE", template.Code);
                Assert.AreEqual("template.xls", template.MainFile.RecentFileVersion.FileName);

                var response = request.Responses.Single();
                Assert.AreEqual(responseId, response.Guid);
                Assert.AreEqual("Иванов", response.ResponderName);
                var responseFile = response.Files.Single();
                // AreSame checks reference identity: inside this unit of work, the response file's
                // Template must be the very object returned by request.Templates.
                Assert.AreSame(template, responseFile.Template, "the response file is tied to its template");
                Assert.AreEqual("answer.xls", responseFile.RecentFileVersion.FileName);
                // The response takes the state with the larger timestamp, which is APPR, together
                // with that state's comment.
                Assert.AreEqual("APPR", response.State);
                Assert.AreEqual("Принято", response.StateComment);
                Assert.AreEqual("APPR", request.StatePersistent, "the request takes the state of its last response");
            }

            // Here the update timestamp rises to 1001, but the request's own timestamp is 9, below
            // the 10 already stored. The call still succeeds, yet the stored request must be left
            // as it was.
            var older = "<update timestamp=\"1001\"><request id=\"" + requestId + "\" timestamp=\"9\" receiverTimestamp=\"9\" name=\"Старое название\"/></update>";
            Assert.AreEqual(true, _Invoke(server, "_ProcessUpdates", older, 1000L));
            using (var uow = Data.Global.CreateUnitOfWork())
            {
                Assert.AreEqual("Отчет о ценах", uow.GetObjectByKey<Request>(requestId).Name, "older server data must not overwrite newer");
            }
        }

        [TestMethod]
        public void LoginReply_SetsSessionFlags_AndAnErrorMessageLeavesTheServerDisconnected()
        {
            var server = _NewServer("Сервер входа");
            var participant = Guid.NewGuid().ToString("D");
            // The reply carries a userInfo with childCount 2, useNoCert and a 1000 quota. It also
            // has two authMessages: one with severity WARN and one with severity NONE.
            var reply = new UserSessionInfo
            {
                SessionKey = Guid.NewGuid(),
                ServiceInfo = "<serviceInfo><userInfo userLogin=\"ivanov\" userDescription=\"Иванов И.И.\" participantDescription=\"ООО Газ\"" +
                              " participantGUID=\"" + participant + "\" childCount=\"2\" useNoCert=\"true\" storageFileSizeQuota=\"1000\"/>" +
                              "<authMessage severity=\"WARN\" code=\"MNTN\" message=\"Плановые работы\"/>" +
                              "<authMessage severity=\"NONE\" code=\"X\" message=\"не для пользователя\"/></serviceInfo>"
            };

            // The returned list holds the auth messages to show the user.
            var messages = (List<RemoteServerBase.AuthMessage>)_Invoke(server, "_ProcessLoginResults", reply);

            Assert.IsTrue(server.IsConnected);
            Assert.AreEqual("ivanov", server.Login);
            Assert.AreEqual("Иванов И.И.", server.UserDescription);
            Assert.AreEqual(participant, server.ParticipantGUID);
            Assert.IsTrue(server.IsHeadOrg);
            Assert.IsTrue(server.CanSignWithoutCert);
            Assert.AreEqual(1000, server.StorageFileQuota);
            // Of the two authMessages, the WARN one is kept and the NONE one is dropped.
            Assert.AreEqual(1, messages.Count, "only known severities reach the user");
            Assert.AreEqual("MNTN", messages[0].Code);

            var refused = new UserSessionInfo
            {
                SessionKey = Guid.NewGuid(),
                ServiceInfo = "<serviceInfo><authMessage severity=\"ERRR\" code=\"FAIL\" message=\"Нет доступа\"/></serviceInfo>"
            };
            // The same server, connected by the reply above, gets a reply whose only content is an
            // ERRR message. It must end up disconnected.
            _Invoke(server, "_ProcessLoginResults", refused);
            Assert.IsFalse(server.IsConnected);
        }

        [TestMethod]
        public void Relogin_RefusedWithAnErrorMessage_LeavesTheServerDisconnected()
        {
            var server = _NewServer("Сервер повторного входа");
            var refused = new UserSessionInfo
            {
                SessionKey = Guid.NewGuid(),
                ServiceInfo = "<serviceInfo><authMessage severity=\"ERRR\" code=\"FAIL\" message=\"Нет доступа\"/></serviceInfo>"
            };
            // The refused reply is processed first, so the messages handed to the relogin handler
            // are the ones that reply produced.
            var messages = (List<RemoteServerBase.AuthMessage>)_Invoke(server, "_ProcessLoginResults", refused);
            // The handler gets the server as sender and LoggedInEventArgs with the first argument
            // true. Even so, the ERRR message must leave the server disconnected.
            _Invoke(server, "_OnRelogin", server, new RemoteServerBase.LoggedInEventArgs(true, messages));
            Assert.IsFalse(server.IsConnected);
        }

        [TestMethod]
        public void LocalFileUpdate_RebuildsAStoredFileThatHasNoTemplate()
        {
            var server = _NewServer("Сервер ЛФ");
            string fileId = Guid.NewGuid().ToString("D"), templateId = Guid.NewGuid().ToString("D");
            // Sets up a template and a stored XLS file that is not linked to it. The update below
            // names both by id.
            using (var uow = Data.Global.CreateUnitOfWork())
            {
                new Template(uow) { Guid = templateId };
                new LocalFileXLS(uow) { Guid = fileId, FileName = "old.xls" };
                uow.CommitChanges();
            }
            var xml = "<update timestamp=\"1\"><localFile id=\"" + fileId + "\" templateId=\"" + templateId + "\" localFileName=\"new.xls\" timestamp=\"2\"/></update>";

            // The localFile element has a new file name and the template id. Both must be written
            // onto the existing stored file.
            Assert.AreEqual(true, _Invoke(server, "_ProcessLocalFilesUpdates", xml));
            using (var uow = Data.Global.CreateUnitOfWork())
            {
                var file = uow.GetObjectByKey<LocalFileXLS>(fileId);
                Assert.AreEqual("new.xls", file.FileName);
                Assert.AreEqual(templateId, file.Template.Guid);
            }
        }

        [TestMethod]
        public void TemplateParticipantState_AnOlderChangeForTheSameDateAndOktmo_AddsNoStatusRow()
        {
            var server = _NewServer("Сервер состояний");
            string templateId = Guid.NewGuid().ToString("D");
            // Builds an update for one template, participant, date and oktmo; only the timestamp
            // and state vary. The rows are keyed by templateId + "_p1".
            Func<long, string, string> xml = (timestamp, state) =>
                "<update timestamp=\"" + timestamp + "\"><request templateId=\"" + templateId + "\" participantId=\"p1\" requestId=\"r1\" periodicity=\"MNTH\"" +
                " instantDate=\"01.03.2020 0:00:00\" oktmo=\"45000000\" state=\"" + state + "\" timestamp=\"" + timestamp + "\"/></update>";

            Assert.AreEqual(true, _Invoke(server, "_ProcessTemplateParticipantStateUpdates", xml(10, "SENT")));
            // The second change, ACTI at timestamp 5, is older than SENT at 10. It must add no
            // status row, so one row with SENT remains.
            Assert.AreEqual(true, _Invoke(server, "_ProcessTemplateParticipantStateUpdates", xml(5, "ACTI")));
            using (var uow = Data.Global.CreateUnitOfWork())
            {
                var status = uow.GetObjectByKey<TemplateRequest>(templateId + "_p1").StatusCollection.Single();
                Assert.AreEqual("SENT", status.Status);
            }
        }

        [TestMethod]
        public void ServerTimeUpdate_CalledWhileASyncIsInFlight_LeavesThatSyncsGuardAndTimer()
        {
            var server = _NewServer("Сервер времени");
            // The guard flag and the timer are private fields of RemoteServerBase, so they are
            // read through reflection.
            var guard = typeof(RemoteServerBase).GetField("_timeIsUpdating", BindingFlags.NonPublic | BindingFlags.Instance);
            var timer = (System.Timers.Timer)typeof(RemoteServerBase).GetField("_timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            // A sync in flight has raised the guard and stopped the timer until its server call returns.
            guard.SetValue(server, true);

            // Runs the time update while the guard is raised, with a TaskData built from null.
            server.UpdateServerTime(new PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData(null));

            Assert.IsTrue((bool)guard.GetValue(server), "the guard stays with the sync that raised it");
            Assert.IsFalse(timer.Enabled, "the timer stays stopped while that sync waits on the server");
        }

        [TestMethod]
        public void UpdateTimeStamps_AreKeptPerServerAndPerKind()
        {
            var first = _NewServer("Первый");
            var second = _NewServer("Второй");
            var system = _manager.MainServer;

            // Each server and each kind of timestamp gets a distinct value, so any mix-up shows as
            // a wrong number below.
            first.LastUpdateTimeStamp = 5;
            second.LastUpdateTimeStamp = 7;
            first.LastMessageUpdateTimeStamp = 9;
            first.LastCertificatesUpdateTimeStamp = 11;
            system.LastUpdateTimeStamp = 13;

            // The server is fetched again through the manager, so the values are read back rather
            // than taken from the object that was set.
            var firstAgain = (RemoteServer)_manager.GetServer(first.ServerId);
            Assert.AreEqual(5L, firstAgain.LastUpdateTimeStamp);
            Assert.AreEqual(7L, second.LastUpdateTimeStamp);
            Assert.AreEqual(9L, firstAgain.LastMessageUpdateTimeStamp);
            // A kind never set on a server reads as 0, even though another server set that kind to
            // 9.
            Assert.AreEqual(0L, second.LastMessageUpdateTimeStamp);
            Assert.AreEqual(11L, firstAgain.LastCertificatesUpdateTimeStamp);
            Assert.AreEqual(0L, firstAgain.LastDecisionUpdateTimeStamp);
            Assert.AreEqual(13L, Data.Global.LastUpdateMainServerTimeStamp, "the system server keeps the main server's sync point");
            // The same value is reachable by server id and property name, so it is stored per
            // server and not only on the object.
            Assert.AreEqual(5L, Data.Global.GetLastUpdateTimeStamp(first.ServerId, "LastUpdateTimeStamp"));
        }
    }
}
