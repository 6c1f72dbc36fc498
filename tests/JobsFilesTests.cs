using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraScheduler;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static DRAMEVAN.Tests.DeskDriver;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// The desk's file jobs against the server stand-in, from the login page on: the storage files (add, sign, send,
    /// export), the monitoring schedule, the help page and the reserve platform's files. The desk is driven through
    /// <see cref="DeskDriver"/>; its modal dialogs are answered by <see cref="Dialogs"/>.
    /// </summary>
    [TestClass]
    public class JobsFilesTests : DeskJobTests
    {
        private static string _temp;

        [ClassInitialize]
        public static void Init(TestContext context)
        {
            _temp = Path.Combine(Path.GetTempPath(), "jobsfiles_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_temp);
        }

        /// <summary>
        /// "Загрузить файлы..." on the storage page with a new file picked in its dialog; its content (not to be packed
        /// smaller) takes several parts of the upload. Gives the file's row as the page shows it now.
        /// </summary>
        private static Func<StorageFile> _AddFile(Dialogs dialogs, object page)
        {
            dialogs.FileToOpen = Path.Combine(_temp, "storage_" + Guid.NewGuid().ToString("N") + ".bin");
            var content = new byte[250000];
            new Random().NextBytes(content);
            File.WriteAllBytes(dialogs.FileToOpen, content);
            Call(Get(page, "m_msfr_add"), "m_btnLoadFiles_Click");
            var name = Path.GetFileName(dialogs.FileToOpen);
            return () => _Rows<StorageFile>(page).Single(f => f.FileName == name);
        }

        /// <summary>The rows a page's grid shows.</summary>
        private static T[] _Rows<T>(object page)
        {
            var grid = (GridView)Get(page, "m_gv");
            return Enumerable.Range(0, grid.RowCount).Select(h => (T)grid.GetRow(h)).ToArray();
        }

        [TestMethod]
        public void StorageFiles_AnAddedFileIsSignedSentInPartsAndExported()
        {
            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "teplo", "teplo123");
                Call(Page(), "m_btnFileStorage_Click");
                Assert.AreSame(StorageFilePage.NavItem, Desk.CurrentNavItem);
                var page = Page();
                Wait(() => (bool)Get(page, "_mfaControlInited"), "the storage list");

                // "Загрузить файлы...": the file picked in its dialog is added.
                var added = _AddFile(dialogs, page);
                Assert.AreEqual("ADDD", added().State);

                var grid = (GridView)Get(page, "m_gv");
                grid.FocusedRowHandle = Array.IndexOf(_Rows<StorageFile>(page), added());
                Call(page, "m_btnSign_Click");
                Assert.AreEqual("SIGN", added().State);

                // "Отправить..." sends the signed files and the page reloads its list with their new state.
                Call(page, "OnRightButtonClick");
                Wait(() => added().State == "RECV", "the file received by the server: " + string.Join("; ", dialogs.Texts));
                var file = added();
                using (var uow = Desk.DataAccess.CreateUnitOfWork())
                {
                    var transfer = uow.GetObjectByKey<StorageFile>(file.Guid).Transfer;
                    Assert.AreEqual("DONE", transfer.State);
                    Assert.IsTrue(transfer.TotalPartsCount > 1, "the signed content was sent in parts");
                    Assert.AreEqual(transfer.TotalPartsCount, transfer.DonePartsCount);
                }

                // "Выгрузить в Excel": the grid's rows, one a line from the fifth.
                dialogs.SaveAs = Path.Combine(_temp, "storage_" + Guid.NewGuid().ToString("N") + ".xls");
                Call(page, "m_btnExport_Click");
                var async = Get(Get(page, "AsyncManager"), "_controller");
                Wait(() => (bool)Get(async, "IsMessageDisplaying"), "the end of the export: " + string.Join("; ", dialogs.Texts));
                using (var stream = File.OpenRead(dialogs.SaveAs))
                using (var workbook = new XLWorkbook(stream))
                {
                    var sheet = workbook.Worksheet(1);
                    var row = Enumerable.Range(5, grid.RowCount).Single(r => sheet.Cell(r, "B").GetString() == file.FileName);
                    Assert.AreEqual(file.DisplayFileState, sheet.Cell(row, "F").GetString());
                    Assert.IsTrue(sheet.Row(5 + grid.RowCount).IsEmpty());
                }
            }
        }

        [TestMethod]
        public void StorageFiles_UploadWindowClosedAndTheCancelRefused_GoesOnToTheEnd()
        {
            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "teplo", "teplo123");
                Call(Page(), "m_btnFileStorage_Click");
                var page = Page();
                Wait(() => (bool)Get(page, "_mfaControlInited"), "the storage list");
                // Small parts, so the upload still runs when its window is closed.
                AppSettings.Global.Common.FileUploadPartSize = 1000;
                var added = _AddFile(dialogs, page);
                ((GridView)Get(page, "m_gv")).FocusedRowHandle = Array.IndexOf(_Rows<StorageFile>(page), added());
                Call(page, "m_btnSign_Click");

                // The window's close while it sends; its question "cancel?" gets "No" from Dialogs.
                var closed = false;
                using (var timer = new Timer { Interval = 100 })
                {
                    timer.Tick += (s, e) =>
                    {
                        var form = Application.OpenForms.OfType<UploadStorageFilesForm>().FirstOrDefault();
                        if (closed || form == null || !((System.ComponentModel.BackgroundWorker)Get(form, "m_backgroundWorker")).IsBusy)
                            return;
                        closed = true;
                        form.Close();
                    };
                    timer.Start();
                    Call(page, "OnRightButtonClick");
                    Wait(() => added().State == "RECV", "the file received by the server: " + string.Join("; ", dialogs.Texts));
                }
                Assert.IsTrue(closed);
                Assert.IsFalse(dialogs.Texts.Any(t => t.Contains("Ошибка")), string.Join("; ", dialogs.Texts));
            }
        }

        [TestMethod]
        public void MonitoringSchedule_ShowsTheServersMonitoringAndOpensItsRequest()
        {
            // The monitoring request of the stand-in goes to the child organisation.
            const string monitoring = "30000000-0000-0000-0000-000000000002";
            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "voda", "voda123");
                Wait(() =>
                {
                    using (var uow = Desk.DataAccess.CreateUnitOfWork())
                        return uow.GetObjectByKey<RequestCalendar>(monitoring) != null && uow.GetObjectByKey<Request>(monitoring) != null;
                }, "the request calendar and the request from the server");

                Call(Page(), "m_btnRequestsCalendar_Click");
                Assert.AreSame(MonitoringSchedulePage.NavItem, Desk.CurrentNavItem);
                var page = Page();
                var appointment = ((SchedulerStorage)Get(page, "m_storage")).Appointments.Items.Single();
                Assert.AreEqual("Мониторинг платежей", appointment.Subject);
                Assert.AreEqual("JKHA", appointment.ResourceId);

                // A double click on it opens its request.
                Call(page, "m_scheduler_EditAppointmentFormShowing", Get(page, "m_scheduler"), new AppointmentFormEventArgs(appointment));
                Assert.AreSame(RequestForFillPage.NavItem, Desk.CurrentNavItem);
                Assert.AreEqual(monitoring, ((RequestPageData)Get(Page(), "PageData")).RequestGuid);
            }
        }

        [TestMethod]
        public void HelpBrowser_OpensOnF1()
        {
            // The help stands beside the program as a folder of pages (the HtmlHelp stand-in reads help.chm so); the page
            // fails to open without it. Mono's WebBrowser shows nothing.
            var folder = Path.Combine(_temp, "program");
            Directory.CreateDirectory(Path.Combine(folder, "help"));
            File.WriteAllText(Path.Combine(folder, "help", "index.htm"), "<html><body>Справка</body></html>");
            var current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                using (var dialogs = new Dialogs())
                {
                    LogIn(dialogs, "teplo2", "teplo456");
                    var shown = dialogs.Texts.Count;
                    var message = new System.Windows.Forms.Message { HWnd = Desk.Handle };
                    Assert.IsTrue((bool)Call(Desk, "ProcessCmdKey", message, Keys.F1));
                    Assert.AreSame(HelpBrowserPage.NavItem, Desk.CurrentNavItem);
                    Assert.AreEqual(shown, dialogs.Texts.Count, "no error: " + string.Join("; ", dialogs.Texts));
                }
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        [TestMethod]
        public void ReservePlatformFiles_AWorkbookIsAddedWithItsTemplateCodeAndAFileWithoutOneIsRefused()
        {
            var template = Path.Combine(_temp, "tariff.xlsx");
            using (var workbook = new XLWorkbook())
            {
                workbook.AddWorksheet("Отчёт").Cell("A1").Value = "Тариф";
                workbook.SaveAs(template);
            }
            using (var package = SpreadsheetDocument.Open(template, true))
            {
                package.AddCustomFilePropertiesPart().Properties = new Properties(new CustomDocumentProperty(new VTLPWSTR("TARIFF.HEAT.2025"))
                {
                    FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", PropertyId = 2, Name = "Version"
                });
            }
            var other = Path.Combine(_temp, "note.xlsx");
            new XLWorkbook().AddWorksheet("Лист").Workbook.SaveAs(other);

            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "teplo", "teplo123");
                // As the login page opens it when the main server refuses and the reserve platform answers.
                Desk.NavigateTo(ReservePlatformFilePage.NavItem, false, new ReservePlatformPageData(false));
                var page = Page();

                // "Загрузить файлы...", once with each file.
                dialogs.FileToOpen = template;
                Call(page, "m_btnLoadFiles_Click");
                var file = _Rows<ReservePlatformFile>(page).Single();
                Assert.AreEqual("tariff.xlsx", file.FileName);
                Assert.AreEqual("TARIFF.HEAT.2025", file.TemplateCode);
                Assert.AreEqual("ADDD", file.Status);
                CollectionAssert.AreEqual(File.ReadAllBytes(template), file.Content);
                Assert.IsFalse(dialogs.Texts.Any(t => t.Contains("Не обработано")), string.Join("; ", dialogs.Texts));

                dialogs.FileToOpen = other;
                Call(page, "m_btnLoadFiles_Click");
                Assert.AreEqual(1, _Rows<ReservePlatformFile>(page).Length, "the workbook without a template code is not added");
                Assert.IsTrue(dialogs.Texts.Any(t => t.Contains("Не обработано 1 файлов.")), string.Join("; ", dialogs.Texts));
            }
        }
    }
}
