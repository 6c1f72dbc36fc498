// Tests of the local object store the desk's jobs read and write (the XPO stand-in in stubs/DevExpress/Xpo),
// through the project's own entities (DRAMEVAN.Reporting.Client.API and DRAMEVAN.Reporting.Client.DataSource):
// generated keys, aggregated associations delete with their owner, and the criteria the pages filter by select
// the right objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DRAMEVAN.Reporting.Client.DataSource;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// Each test has its own database file. Most tests write with one UnitOfWork and check with a
    /// new one on the same layer, so the check reads what was committed rather than objects held by
    /// the writing unit.
    /// </summary>
    [TestClass]
    public class XpoStoreTests
    {
        /// <summary>
        /// Database file for the current test. Init sets it and Cleanup deletes it, so tests never
        /// share rows.
        /// </summary>
        private string _path;
        /// <summary>
        /// Every layer a test opens, kept so Cleanup can dispose them before the file is deleted.
        /// </summary>
        private readonly List<IDataLayer> _layers = new List<IDataLayer>();

        [TestInitialize]
        public void Init()
        {
            // The GUID makes the name unique. The file need not exist beforehand, since the layer
            // is opened with AutoCreateOption.DatabaseAndSchema.
            _path = Path.Combine(Path.GetTempPath(), "xpostore_" + Guid.NewGuid().ToString("N") + "_messages.mdb");
        }

        [TestCleanup]
        public void Cleanup()
        {
            foreach (var layer in _layers) layer.Dispose();
            // File.Delete does nothing when the file was never created, as in a test that fails
            // before opening a layer.
            File.Delete(_path);
        }

        /// <summary>A data layer on the test file, opened as the desk's Data opens its files.</summary>
        private IDataLayer OpenLayer()
        {
            var connectionString = FirebirdConnectionProvider.GetConnectionString("SYSDBA", "SYSDBA", _path);
            XPDictionary dict = new ReflectionDictionary();
            // Registers the four entity classes with the dictionary before the layer is built from
            // it.
            dict.GetDataStoreSchema(typeof(Message), typeof(MessageFile), typeof(User), typeof(Participant));
            // AutoCreateOption.DatabaseAndSchema lets the provider create the file and the missing
            // tables on first use.
            var layer = new ThreadSafeDataLayer(dict, XpoDefault.GetConnectionProvider(connectionString, AutoCreateOption.DatabaseAndSchema));
            _layers.Add(layer);
            return layer;
        }

        /// <summary>A participant with two users; the first sends one message to the second, with a body file.</summary>
        private static Message CreateMessage(UnitOfWork uow, string messageGuid = "m1")
        {
            // Shared objects are looked up by key and created only when the lookup returns null.
            // The message and its file are new on every call.
            var participant = uow.GetObjectByKey<Participant>("p1") ?? new Participant(uow) { Guid = "p1", Name = "Ромашка", ServerName = "Main" };
            var sender = uow.GetObjectByKey<User>("u1") ?? new User(uow) { Guid = "u1", Name = "Иванов", Code = "ivanov", Status = "ACTI" };
            var receiver = uow.GetObjectByKey<User>("u2") ?? new User(uow) { Guid = "u2", Name = "Петров", Code = "srv", Status = "ACTI" };
            // Both users join the participant, whose Users count the user-delete test checks
            // afterwards.
            participant.Users.Add(sender);
            participant.Users.Add(receiver);
            var message = new Message(uow) { Guid = messageGuid, Subject = "Отчет", MessageType = MessageTypes.Inbox, ServerTimeStamp = 5 };
            message.Sender = sender;
            // The receiver is linked through Receivers, which the delete test expects to drop the
            // message from receiver.Messages without deleting the user.
            message.Receivers.Add(receiver);
            // The file key is built from the message key, for example m2-f1, so two messages in
            // one unit get distinct file keys.
            var file = new MessageFile(uow) { Guid = messageGuid + "-f1", FileName = "report.xls", FileType = MessageFileTypes.Attach, Content = new byte[] { 1, 2, 3 } };
            message.Files.Add(file);
            return message;
        }

        [TestMethod]
        public void HistoryItemsGetTheirGeneratedKeysOnCommit()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                var group = new HistoryGroup(uow);
                group.HistoryItems.Add(new HistoryItem(uow) { HistoryItemType = "MESG_GOT", Timestamp = 10 });
                group.HistoryItems.Add(new HistoryItem(uow) { HistoryItemType = "RQST_GOT", Timestamp = 20 });
                uow.CommitChanges();
                // IDs are read after the commit, when the store has assigned them; each must be
                // positive and the two must differ.
                var ids = group.HistoryItems.Select(i => i.ID).ToList();
                Assert.IsTrue(ids.All(id => id > 0) && ids.Distinct().Count() == 2);
            }
            // A second unit reads from the store, so the count shows that the group link was saved
            // and not just set in memory.
            using (var uow = new UnitOfWork(layer))
                Assert.AreEqual(2, new XPCollection<HistoryItem>(uow).Count(i => i.HistoryGroup != null));
        }

        [TestMethod]
        public void DeletingAMessageDeletesItsFilesButNotItsReceivers()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                // The message is committed first, then fetched by key and deleted in a second
                // commit, so the delete runs against stored rows.
                CreateMessage(uow);
                uow.CommitChanges();
                uow.GetObjectByKey<Message>("m1").Delete();
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(layer))
            {
                Assert.IsNull(uow.GetObjectByKey<Message>("m1"));
                // The files are aggregated with the message and are deleted with it.
                Assert.AreEqual(0, new XPCollection<MessageFile>(uow).Count);
                var receiver = uow.GetObjectByKey<User>("u2");
                Assert.IsNotNull(receiver);
                // The receiver survives and only loses its link to the deleted message.
                Assert.AreEqual(0, receiver.Messages.Count);
            }
        }

        [TestMethod]
        public void DeletingAUserDeletesTheMessagesHeSentWithTheirFiles()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                // Two messages from u1 in one commit, sharing the participant and both users.
                CreateMessage(uow, "m1");
                CreateMessage(uow, "m2");
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(layer))
            {
                // Deleting the sender removes both messages he sent and, through them, both of
                // their files.
                uow.GetObjectByKey<User>("u1").Delete();
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(layer))
            {
                Assert.AreEqual(0, new XPCollection<Message>(uow).Count);
                Assert.AreEqual(0, new XPCollection<MessageFile>(uow).Count);
                // The participant loses only u1; u2, the receiver, stays.
                Assert.AreEqual(1, uow.GetObjectByKey<Participant>("p1").Users.Count);
            }
        }

        [TestMethod]
        public void HistoryFilterSelectsTheTypeAndTimeRange()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                // Four items, of which only the s1 item of type MESG_GOT at timestamp 100 passes
                // the first filter. The item at 50 is below the range start, the RQST_GOT item has
                // the wrong type and the s2 item has the wrong server.
                var first = new HistoryGroup(uow) { ServerGuid = "s1" };
                var second = new HistoryGroup(uow) { ServerGuid = "s2" };
                first.HistoryItems.Add(new HistoryItem(uow) { HistoryItemType = "MESG_GOT", Timestamp = 100 });
                first.HistoryItems.Add(new HistoryItem(uow) { HistoryItemType = "MESG_GOT", Timestamp = 50 });
                first.HistoryItems.Add(new HistoryItem(uow) { HistoryItemType = "RQST_GOT", Timestamp = 100 });
                second.HistoryItems.Add(new HistoryItem(uow) { HistoryItemType = "MESG_GOT", Timestamp = 100 });
                uow.CommitChanges();

                var items = new XPCollection<HistoryItem>(uow);
                // The two ? placeholders take 60 and 200 in order. The InOperator keeps only items
                // whose ServerGuid is in the list, here s1, and the AND requires both conditions.
                items.Filter = new GroupOperator(GroupOperatorType.And,
                    CriteriaOperator.Parse("[<HistoryItem>HistoryItemType] = 'MESG_GOT' and [<HistoryItem>Timestamp] >= ? and [<HistoryItem>Timestamp] <= ?", 60L, 200L),
                    new InOperator("<HistoryItem>ServerGuid", new List<string> { "s1" }));
                Assert.AreEqual(1, items.Count);
                Assert.AreEqual(100L, items[0].Timestamp);

                // An InOperator with an empty list matches nothing.
                items.Filter = new InOperator("<HistoryItem>ServerGuid", new List<string>());
                Assert.AreEqual(0, items.Count, "no connected server, no history");
            }
        }

        [TestMethod]
        public void SentRequestsAreTheRequestsWithResponses()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                // r1 has no kind, which isnull treats as RQST, and one response. r2 is RQST with
                // no response, and r3 is TSET with one response. All three end dates are in the
                // past.
                var answered = new Request(uow) { Guid = "r1", RequestKind = null, EndDate = new DateTime(2020, 1, 1) };
                answered.Responses.Add(new Response(uow) { Guid = "a1" });
                new Request(uow) { Guid = "r2", RequestKind = "RQST", EndDate = new DateTime(2021, 1, 1) };
                var tariff = new Request(uow) { Guid = "r3", RequestKind = "TSET", EndDate = new DateTime(2022, 1, 1) };
                tariff.Responses.Add(new Response(uow) { Guid = "a3" });
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(layer))
            {
                var requests = new XPCollection<Request>(uow);
                // Only r1 qualifies: r2 has no response and r3 has another kind.
                requests.Filter = CriteriaOperator.Parse("isnull([<Request>RequestKind],'RQST')='RQST' and [<Request>Responses].Count > 0");
                CollectionAssert.AreEqual(new[] { "r1" }, requests.Select(r => r.Guid).ToArray());

                // Applies the same kind rule with an end date on or after the bound date. Every
                // stored date is in the past, so nothing matches until r2's date is moved to
                // tomorrow.
                const string forFill = "isnull([<Request>RequestKind],'RQST')='RQST' and [<Request>EndDate] >= ?";
                requests.Filter = CriteriaOperator.Parse(forFill, DateTime.Today);
                Assert.AreEqual(0, requests.Count, "every request is past its end date");
                uow.GetObjectByKey<Request>("r2").EndDate = DateTime.Today.AddDays(1);
                // The filter is assigned again after r2 changes. That change is not committed, yet
                // the collection is expected to include r2.
                requests.Filter = CriteriaOperator.Parse(forFill, DateTime.Today);
                CollectionAssert.AreEqual(new[] { "r2" }, requests.Select(r => r.Guid).ToArray());

                // With no filter and a descending sort on EndDate, the order is r2 (tomorrow), r3
                // (2022), r1 (2020).
                requests.Filter = null;
                requests.Sorting.Add(new SortProperty("<Request>EndDate", SortingDirection.Descending));
                CollectionAssert.AreEqual(new[] { "r2", "r3", "r1" }, requests.Select(r => r.Guid).ToArray());
            }
        }
    }
}
