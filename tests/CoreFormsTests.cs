/*
 * Tests for the client core-forms library. They check that TaskData posts its status and done
 * callbacks to the context that created it and honours cancellation, and that AsyncTaskController
 * keeps its running task when a second start is tried. They also check that StorageProxy stops
 * waiting when a page load fails, that a Province copy owns its style, and that SvgPath reads
 * relative path commands. The two task tests replace the thread's SynchronizationContext and put
 * the previous one back in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using PELMEDOR.Tools.Client.CoreForms.Controls;
using PELMEDOR.Tools.Client.CoreForms.Controls.Map;
using PELMEDOR.Tools.Client.CoreForms.DataSource.Pagination;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.DataSource.Pagination;
using PELMEDOR.Tools.Client.DataSource.Providers;
using PELMEDOR.Tools.Common.Core.Helpers;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// PELMEDOR.Tools.Client.CoreForms: TaskData, what the desk's waiting tasks report progress and cancel through.
    /// </summary>
    [TestClass]
    public class CoreFormsTests
    {
        /// <summary>Keeps the posts so the test runs them as the UI thread would, after the task.</summary>
        private sealed class QueueContext : SynchronizationContext
        {
            /// <summary>
            /// Posts are kept in arrival order and run only when RunAll is called on the test
            /// thread, so the test can prove that nothing ran on the worker thread.
            /// </summary>
            private readonly Queue<KeyValuePair<SendOrPostCallback, object>> _posts = new Queue<KeyValuePair<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback d, object state)
            {
                _posts.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }

            public void RunAll()
            {
                // The loop runs until the queue is empty, so a callback that posts again is also
                // run within the same RunAll.
                while (_posts.Count > 0)
                {
                    var post = _posts.Dequeue();
                    post.Key(post.Value);
                }
            }
        }

        [TestMethod]
        public void TaskData_PostsStatusAndDoneOnceToTheCreatingContext_AndCancelStopsTheTask()
        {
            var previous = SynchronizationContext.Current;
            var context = new QueueContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                var statuses = new List<string>();
                var done = new List<TaskData>();
                // The task is built after the queue context is set, so its posts go to that queue.
                // The first delegate takes the finished task and the second takes the status text.
                var task = new TaskData("params", state => done.Add((TaskData)state), status => statuses.Add((string)status));

                // The task runs on another thread: it reports, is cancelled from the UI, notices it and finishes.
                var worker = new Thread(() =>
                {
                    // The arguments 1 and 2 fill the format to "Загрузка 1 из 2". That is the only
                    // status expected, so the status set after Done must be dropped.
                    task.SetStatus("Загрузка {0} из {1}", 1, 2);
                    task.Cancel();
                    try
                    {
                        // The exception that ThrowIfCancelled raises is stored as the result, as a
                        // worker would store it. Its type is checked below.
                        task.ThrowIfCancelled();
                    }
                    catch (Exception ex)
                    {
                        task.ResultException = ex;
                    }
                    // Done is called twice, but the single entry in done shows that the done
                    // callback is posted only once.
                    task.Done();
                    task.Done();
                    task.SetStatus("после завершения");
                });
                worker.Start();
                // The test joins the worker before asserting, so every post is already queued
                // while none has run yet.
                worker.Join();

                Assert.AreEqual(0, statuses.Count + done.Count, "nothing runs before the creating context pumps its posts");
                context.RunAll();

                CollectionAssert.AreEqual(new[] { "Загрузка 1 из 2" }, statuses);
                Assert.AreEqual(1, done.Count);
                Assert.AreSame(task, done[0]);
                Assert.IsTrue(task.IsCancelled);
                Assert.IsInstanceOfType(task.ResultException, typeof(AsyncTaskCancelledException));
                // Reading the result of a failed task throws a plain Exception whose
                // InnerException is the stored error.
                var thrown = Assert.ThrowsException<Exception>(() => task.ToObject<string>());
                Assert.AreSame(task.ResultException, thrown.InnerException);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        [TestMethod]
        public void AsyncTaskController_KeepsTheRunningTaskOnASecondStart_AndGivesItsErrorToTheDoneHandler()
        {
            var previous = SynchronizationContext.Current;
            // A Windows Forms context is used so that the controller's done callback runs when
            // DeskDriver.Wait pumps messages.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                using (var controller = new AsyncTaskController())
                using (var release = new ManualResetEvent(false))
                {
                    var done = new List<TaskData>();
                    // The first task blocks on release, so the controller stays busy during the
                    // second start, and then fails with this message.
                    controller.StartTask(false, data => { release.WaitOne(); throw new InvalidOperationException("нет связи"); }, done.Add, null);
                    Assert.ThrowsException<Exception>(() => controller.StartTask(false, data => data.Done(), done.Add, null));
                    Assert.IsTrue(controller.IsAsyncTaskProcessing, "the second start leaves the running task");

                    release.Set();
                    // Wait calls DoEvents until the posted done handler has run, failing after 10
                    // seconds.
                    DeskDriver.Wait(() => done.Count > 0, "the running task's done handler", 10);
                    Assert.AreEqual(1, done.Count);
                    Assert.AreEqual("нет связи", done[0].ResultException.Message);
                    Assert.IsFalse(controller.IsAsyncTaskProcessing);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private sealed class Row : IDataItem
        {
            public void Load(DataRow row) { }
        }

        private sealed class FailingPages : ITablesPaginationProvider
        {
            public DataTable GetPaginationData(string tableName, string idColumnName, string whereClause, string orderClause, int startPos = -1, int length = 1)
            {
                // Every page fetch fails while the count reports 10 rows, so reading an item
                // starts a load that cannot succeed.
                throw new DataException("нет связи");
            }
            public int GetPaginationDataCount(string tableName, string whereClause) { return 10; }
            public DataTable GetPaginationUniqValuesDataTable(string tableName, string columnName, string whereClause) { return null; }
            public DataTable GetPaginationSummaries(string tableName, string summariesClause, string whereClause) { return null; }
        }

        [TestMethod]
        public void StorageProxy_EndsItsWaitWhenThePageLoadFails()
        {
            // The indexer runs on the thread pool so that the test can bound the wait to 10
            // seconds and not hang.
            var run = Task.Run(() => new StorageProxy<Row>(4, "DOCS", "ID", new FailingPages())[0]);
            Assert.IsTrue(run.Wait(10000), "the wait for the failed page load never ends");
            Assert.IsNull(run.Result);
        }

        [TestMethod]
        public void Province_CopyOfAProvinceWithAStyle_GetsItsOwnCopyOfTheStyle()
        {
            var source = new Province("77") { ShapeStyle = new ShapeStyle(Color.Red, Color.Black) };
            var copy = new Province(source);
            Assert.AreEqual(source.ShapeStyle, copy.ShapeStyle);
            // The copy's style equals the source's but is a separate instance.
            Assert.AreNotSame(source.ShapeStyle, copy.ShapeStyle);
        }

        [TestMethod]
        public void SvgPath_LowercaseCommandsMoveFromTheCurrentPoint()
        {
            var doc = new XmlDocument();
            // Trace: m 10,10 l 5,0 v 5 reach (15,15), and z returns to (10,10). The relative m
            // 20,0 then goes to (30,10), h 5 to (35,10), and the curve ends at (40,10). The box is
            // therefore 10,10 to 40,15.
            doc.LoadXml("<path id=\"77\" d=\"m 10,10 l 5,0 v 5 z m 20,0 h 5 c 0,5 5,5 5,0 z\" />");
            // SvgPath is found by name in Province's assembly and built through reflection over a
            // SafeXmlNode of the path element.
            var svgPath = typeof(Province).Assembly.GetType("PELMEDOR.Tools.Client.CoreForms.Controls.Map.SvgPath");
            var shape = Activator.CreateInstance(svgPath, new SafeXmlNode(doc.DocumentElement));
            var box = (Box)svgPath.GetProperty("DrawBox").GetValue(shape);
            CollectionAssert.AreEqual(new[] { 10f, 10f, 40f, 15f }, new[] { box.Left, box.Top, box.Right, box.Bottom });
        }
    }
}
