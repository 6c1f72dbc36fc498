// Tests of the local object store the desk's jobs read and write (the XPO stand-in in stubs/DevExpress/Xpo),
// through the project's own entities (001/003): what a sync commits is there for a new data layer on the
// same file, associations unlink and aggregated ones delete with their owner, and the criteria strings the
// pages and grids filter by select the right objects.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo.Metadata;
using DRAMEVAN.Reporting.Client.DataSource;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    [TestClass]
    public class XpoStoreTests
    {
        private string _path;
        private readonly List<IDataLayer> _layers = new List<IDataLayer>();

        [TestInitialize]
        public void Init()
        {
            _path = Path.Combine(Path.GetTempPath(), "xpostore_" + Guid.NewGuid().ToString("N") + "_messages.mdb");
        }

        [TestCleanup]
        public void Cleanup()
        {
            foreach (var layer in _layers) layer.Dispose();
            File.Delete(_path);
        }

        /// <summary>A data layer on the test file, opened as the desk's Data opens its files.</summary>
        private IDataLayer OpenLayer()
        {
            var connectionString = FirebirdConnectionProvider.GetConnectionString("SYSDBA", "SYSDBA", _path);
            XPDictionary dict = new ReflectionDictionary();
            dict.GetDataStoreSchema(typeof(Message), typeof(MessageFile), typeof(User), typeof(Participant));
            var layer = new ThreadSafeDataLayer(dict, XpoDefault.GetConnectionProvider(connectionString, AutoCreateOption.DatabaseAndSchema));
            _layers.Add(layer);
            return layer;
        }

        /// <summary>A participant with two users; the first sends one message to the second, with a body file.</summary>
        private static Message CreateMessage(UnitOfWork uow, string messageGuid = "m1")
        {
            var participant = uow.GetObjectByKey<Participant>("p1") ?? new Participant(uow) { Guid = "p1", Name = "Ромашка", ServerName = "Main" };
            var sender = uow.GetObjectByKey<User>("u1") ?? new User(uow) { Guid = "u1", Name = "Иванов", Code = "ivanov", Status = "ACTI" };
            var receiver = uow.GetObjectByKey<User>("u2") ?? new User(uow) { Guid = "u2", Name = "Петров", Code = "srv", Status = "ACTI" };
            participant.Users.Add(sender);
            participant.Users.Add(receiver);
            var message = new Message(uow) { Guid = messageGuid, Subject = "Отчет", MessageType = MessageTypes.Inbox, ServerTimeStamp = 5 };
            message.Sender = sender;
            message.Receivers.Add(receiver);
            var file = new MessageFile(uow) { Guid = messageGuid + "-f1", FileName = "report.xls", FileType = MessageFileTypes.Attach, Content = new byte[] { 1, 2, 3 } };
            message.Files.Add(file);
            return message;
        }

        [TestMethod]
        public void CommittedObjectsLoadFromANewDataLayerOnTheSameFile()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                CreateMessage(uow);
                uow.CommitChanges();
            }
            layer.Dispose();

            using (var uow = new UnitOfWork(OpenLayer()))
            {
                var message = uow.GetObjectByKey<Message>("m1");
                Assert.IsNotNull(message);
                Assert.AreEqual("Отчет", message.Subject);
                Assert.AreEqual(5L, message.ServerTimeStamp);
                Assert.AreEqual("Иванов", message.Sender.Name);
                Assert.AreEqual("Ромашка", message.Sender.ParticipantName);
                CollectionAssert.AreEqual(new[] { "u2" }, message.Receivers.Select(u => u.Guid).ToArray());
                Assert.AreEqual(1, message.Files.Count);
                CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, message.Files[0].Content);
                Assert.AreSame(message, message.Files[0].Message);
                Assert.AreSame(message, uow.GetObjectByKey<Message>("m1"), "one object per key in a session");
            }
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
                var ids = group.HistoryItems.Select(i => i.ID).ToList();
                Assert.IsTrue(ids.All(id => id > 0) && ids.Distinct().Count() == 2);
            }
            using (var uow = new UnitOfWork(layer))
                Assert.AreEqual(2, new XPCollection<HistoryItem>(uow).Count(i => i.HistoryGroup != null));
        }

        [TestMethod]
        public void RemovingFromACollectionUnlinksWithoutDeleting()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                CreateMessage(uow);
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(layer))
            {
                var message = uow.GetObjectByKey<Message>("m1");
                message.Files.Remove(message.Files[0]);
                message.Receivers.Remove(uow.GetObjectByKey<User>("u2"));
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(layer))
            {
                var message = uow.GetObjectByKey<Message>("m1");
                Assert.AreEqual(0, message.Files.Count);
                Assert.AreEqual(0, message.Receivers.Count);
                Assert.AreEqual(0, uow.GetObjectByKey<User>("u2").Messages.Count, "the many-to-many link is gone from both ends");
                var file = uow.GetObjectByKey<MessageFile>("m1-f1");
                Assert.IsNotNull(file);
                Assert.IsNull(file.Message);
            }
        }

        [TestMethod]
        public void DeletingAMessageDeletesItsFilesButNotItsReceivers()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                CreateMessage(uow);
                uow.CommitChanges();
                uow.GetObjectByKey<Message>("m1").Delete();
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(layer))
            {
                Assert.IsNull(uow.GetObjectByKey<Message>("m1"));
                Assert.AreEqual(0, new XPCollection<MessageFile>(uow).Count);
                var receiver = uow.GetObjectByKey<User>("u2");
                Assert.IsNotNull(receiver);
                Assert.AreEqual(0, receiver.Messages.Count);
            }
        }

        [TestMethod]
        public void DeletingAUserDeletesTheMessagesHeSentWithTheirFiles()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                CreateMessage(uow, "m1");
                CreateMessage(uow, "m2");
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(layer))
            {
                uow.GetObjectByKey<User>("u1").Delete();
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(layer))
            {
                Assert.AreEqual(0, new XPCollection<Message>(uow).Count);
                Assert.AreEqual(0, new XPCollection<MessageFile>(uow).Count);
                Assert.AreEqual(1, uow.GetObjectByKey<Participant>("p1").Users.Count);
            }
        }

        [TestMethod]
        public void ASecondObjectWithTheSameKeyFailsTheCommitAndRollsBack()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                new Participant(uow) { Guid = "p1", Name = "first" };
                uow.CommitChanges();
                new Participant(uow) { Guid = "p1", Name = "second" };
                Assert.ThrowsException<DifferentObjectsWithSameKeyException>(() => uow.CommitTransaction());
                uow.RollbackTransaction();
                new Participant(uow) { Guid = "p2", Name = "third" };
                uow.CommitTransaction();
            }
            using (var uow = new UnitOfWork(layer))
                CollectionAssert.AreEquivalent(new[] { "first", "third" }, new XPCollection<Participant>(uow).Select(p => p.Name).ToArray());
        }

        [TestMethod]
        public void CommitsFromSeveralThreadsAllReachTheStore()
        {
            var layer = OpenLayer();
            Parallel.For(0, 4, thread =>
            {
                using (var uow = new UnitOfWork(layer))
                    for (int i = 0; i < 25; i++)
                    {
                        new Participant(uow) { Guid = thread + "_" + i, Name = "n" + i };
                        uow.CommitTransaction();
                    }
            });
            layer.Dispose();
            using (var uow = new UnitOfWork(OpenLayer()))
                Assert.AreEqual(100, new XPCollection<Participant>(uow).Count);
        }

        [TestMethod]
        public void HistoryFilterSelectsTheTypeAndTimeRange()
        {
            var layer = OpenLayer();
            using (var uow = new UnitOfWork(layer))
            {
                var first = new HistoryGroup(uow) { ServerGuid = "s1" };
                var second = new HistoryGroup(uow) { ServerGuid = "s2" };
                first.HistoryItems.Add(new HistoryItem(uow) { HistoryItemType = "MESG_GOT", Timestamp = 100 });
                first.HistoryItems.Add(new HistoryItem(uow) { HistoryItemType = "MESG_GOT", Timestamp = 50 });
                first.HistoryItems.Add(new HistoryItem(uow) { HistoryItemType = "RQST_GOT", Timestamp = 100 });
                second.HistoryItems.Add(new HistoryItem(uow) { HistoryItemType = "MESG_GOT", Timestamp = 100 });
                uow.CommitChanges();

                var items = new XPCollection<HistoryItem>(uow);
                items.Filter = new GroupOperator(GroupOperatorType.And,
                    CriteriaOperator.Parse("[<HistoryItem>HistoryItemType] = 'MESG_GOT' and [<HistoryItem>Timestamp] >= ? and [<HistoryItem>Timestamp] <= ?", 60L, 200L),
                    new InOperator("<HistoryItem>ServerGuid", new List<string> { "s1" }));
                Assert.AreEqual(1, items.Count);
                Assert.AreEqual(100L, items[0].Timestamp);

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
                requests.Filter = CriteriaOperator.Parse("isnull([<Request>RequestKind],'RQST')='RQST' and [<Request>Responses].Count > 0");
                CollectionAssert.AreEqual(new[] { "r1" }, requests.Select(r => r.Guid).ToArray());

                const string forFill = "isnull([<Request>RequestKind],'RQST')='RQST' and [<Request>EndDate] >= ?";
                requests.Filter = CriteriaOperator.Parse(forFill, DateTime.Today);
                Assert.AreEqual(0, requests.Count, "every request is past its end date");
                uow.GetObjectByKey<Request>("r2").EndDate = DateTime.Today.AddDays(1);
                requests.Filter = CriteriaOperator.Parse(forFill, DateTime.Today);
                CollectionAssert.AreEqual(new[] { "r2" }, requests.Select(r => r.Guid).ToArray());

                requests.Filter = null;
                requests.Sorting.Add(new SortProperty("<Request>EndDate", SortingDirection.Descending));
                CollectionAssert.AreEqual(new[] { "r2", "r3", "r1" }, requests.Select(r => r.Guid).ToArray());
            }
        }

        [TestMethod]
        public void GridFilterStringsMatchDisplayProperties()
        {
            using (var uow = new UnitOfWork(OpenLayer()))
            {
                var participant = new Participant(uow) { Guid = "p1", Name = "ООО Ромашка", TaxCode = "7701", ServerName = "Main" };
                var properties = TypeDescriptor.GetProperties(typeof(Participant));
                Assert.IsTrue(Fit(properties, "(DisplayName like '%ромаш%' or DisplayORGInnKpp like '%zzz%')", participant));
                Assert.IsTrue(Fit(properties, "(DisplayName like '%zzz%' or DisplayORGInnKpp like '%7701%')", participant));
                Assert.IsFalse(Fit(properties, "(DisplayName like '%zzz%' or DisplayServerName like '%zzz%')", participant));

                var user = new User(uow) { Guid = "u1", Name = "Иванов", Code = "srv" };
                participant.Users.Add(user);
                var userProperties = TypeDescriptor.GetProperties(typeof(User));
                Assert.IsFalse(Fit(userProperties, "(Name like '%иван%') and Code <> 'srv'", user), "the server account is never listed");
                Assert.IsTrue(Fit(userProperties, "(ParticipantName like '%ромашка%') and Code <> 'other'", user));
            }
        }

        private static bool Fit(PropertyDescriptorCollection properties, string filter, object row)
        {
            return new ExpressionEvaluator(properties, CriteriaOperator.Parse(filter)).Fit(row);
        }

        [TestMethod]
        public void BuiltCriteriaSelectTheSameObjectsAfterATripThroughText()
        {
            using (var uow = new UnitOfWork(OpenLayer()))
            {
                new Message(uow) { Guid = "m1", ServerGuid = "s1", UserLogin = "ivanov", Subject = "План", Deleted = false };
                new Message(uow) { Guid = "m2", ServerGuid = "s1", UserLogin = "petrov", Subject = "Отчет", Deleted = false };
                new Message(uow) { Guid = "m3", ServerGuid = "s2", UserLogin = "ivanov", Subject = "Отчет", Deleted = true };
                uow.CommitChanges();

                var servers = new Dictionary<string, string> { { "s1", "ivanov" }, { "s2", "ivanov" } };
                var criteria = GroupOperator.Combine(GroupOperatorType.And,
                    GroupOperator.Combine(GroupOperatorType.Or, servers.Select(s => GroupOperator.Combine(GroupOperatorType.And,
                        new BinaryOperator("ServerGuid", s.Key, BinaryOperatorType.Equal),
                        new BinaryOperator("UserLogin", s.Value, BinaryOperatorType.Equal)))),
                    new BinaryOperator("Deleted", false),
                    new GroupOperator(GroupOperatorType.Or,
                        new FunctionOperator("Like", new OperandProperty("Subject"), new OperandValue("%пла%")),
                        new InOperator("Guid", new[] { "m3" })));

                var built = new XPCollection<Message>(uow, criteria);
                var parsed = new XPCollection<Message>(uow, CriteriaOperator.Parse(criteria.ToString()));
                CollectionAssert.AreEqual(new[] { "m1" }, built.Select(m => m.Guid).ToArray());
                CollectionAssert.AreEqual(new[] { "m1" }, parsed.Select(m => m.Guid).ToArray());
                Assert.AreEqual(criteria.ToString(), CriteriaOperator.Parse(criteria.ToString()).ToString());
                Assert.IsNull(GroupOperator.Combine(GroupOperatorType.Or, new CriteriaOperator[0]));
            }
        }
    }
}
