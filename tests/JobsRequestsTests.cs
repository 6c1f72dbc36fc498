using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.XtraBars.Alerter;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static DRAMEVAN.Tests.DeskDriver;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// The desk's request jobs against the server stand-in, from the login page on: requests for fill (list,
    /// page, template download, the list's Excel export and period report), the request archive and the tariff
    /// sets (requests of kind TSET). The seed data holds the requests (stubs/ReportingServer/seed.xml).
    /// The desk is driven through <see cref="DeskDriver"/>; its modal dialogs are answered by <see cref="Dialogs"/>.
    /// </summary>
    [TestClass]
    public class JobsRequestsTests : DeskJobTests
    {
        private const string HeatRequest = "30000000-0000-0000-0000-000000000001";
        private const string ExpiredRequest = "30000000-0000-0000-0000-000000000003";
        private const string TariffSet = "30000000-0000-0000-0000-000000000004";
        private const string TariffClaim = "30000000-0000-0000-0000-000000000005";

        #region The desk as the user drives it

        /// <summary>The rows a page's list shows (its grid's data source).</summary>
        private static List<T> _Shown<T>(string list)
        {
            return ((IEnumerable)((DevExpress.XtraGrid.GridControl)Get(Get(Page(), list), "m_gd")).DataSource).Cast<T>().ToList();
        }

        private static string _TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "jobsreq_" + Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>Starts the desk as Program does, logs in as teplo through the login page and waits for the seed's requests and template blank.</summary>
        private static void _LogIn(Dialogs dialogs)
        {
            var lastUpdate = DateTime.Now;
            LogIn(dialogs, "teplo", "teplo123");
            // Each update re-reads the shown page (a new unit of work): the tests act once the first updates are in.
            MainForm.Global.ServerManager.MainServer.GotUpdates += (s, e) => lastUpdate = DateTime.Now;
            Wait(() =>
            {
                using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                    return new[] { HeatRequest, ExpiredRequest, TariffSet, TariffClaim }.All(id => uow.GetObjectByKey<Request>(id) != null)
                           && uow.GetObjectByKey<TemplateBlank>("80000000-0000-0000-0000-000000000001") != null;
            }, "the update of the requests");
            Wait(() => DateTime.Now - lastUpdate > TimeSpan.FromSeconds(3), "the end of the first updates");
        }

        #endregion

        [TestMethod]
        public void RequestList_OpensTheActiveRequest_AndItsTemplateIsDownloadedAndSaved()
        {
            using (var dialogs = new Dialogs())
            {
                _LogIn(dialogs);

                Call(Page(), "m_btnRequests_Click");
                Assert.AreSame(RequestForFillListPage.NavItem, MainForm.Global.CurrentNavItem);
                CollectionAssert.AreEqual(new[] { HeatRequest }, _Shown<Request>("m_requestBlankList").Select(r => r.Guid).ToList(),
                    "the active request only: not the expired one, the tariff sets or the child's");

                var list = Get(Page(), "m_requestBlankList");
                list.GetType().GetProperty("FocusedRowHandle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(list, 0);
                Call(Page(), "m_requestBlankList_FocusedRowDoubleClick");
                Assert.AreSame(RequestForFillPage.NavItem, MainForm.Global.CurrentNavItem);
                Assert.AreEqual("Сведения о тарифах на тепловую энергию за 2025 год", ((Control)Get(Page(), "m_edtName")).Text);

                // The template's button: the download form fetches it from the server, then the file is saved where the user says.
                var button = All((Control)Get(Page(), "m_layoutFiles")).Single(c => c.Tag is FileVersion && ((FileVersion)c.Tag).TemplateFile.IsMainFile);
                dialogs.SaveAs = _TempFile(".csv");
                Call(Page(), "_btnFile_Click", button, EventArgs.Empty);
                Wait(() => File.Exists(dialogs.SaveAs), "the saved template: " + string.Join("; ", dialogs.Texts));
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
                Call(Page(), "m_btnRequests_Click");
                Call(Page(), "UpdateMenus");
                var items = ((ContextMenuStrip)Get(Page(), "m_mnuRequest")).Items.Cast<ToolStripMenuItem>()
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
                    Assert.IsFalse(((Control)Get(report, "m_btnOK")).Enabled, "no period start yet");
                    ((DevExpress.XtraEditors.DateEdit)Get(report, "m_deditFrom")).DateTime = new DateTime(2025, 1, 1);
                    ((DevExpress.XtraEditors.DateEdit)Get(report, "m_deditTo")).DateTime = new DateTime(2099, 12, 31);
                    report.BeginInvoke(new Action(() => Call(report, "m_btnOK_Click")));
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
                Call(Page(), "m_btnArchive_Click");
                Assert.AreSame(RequestArchiveListPage.NavItem, MainForm.Global.CurrentNavItem);
                var shown = _Shown<Request>("m_requestBlankList");
                CollectionAssert.AreEqual(new[] { ExpiredRequest }, shown.Select(r => r.Guid).ToList());

                Call(Page(), "OnRequestClick", shown[0]);
                Assert.AreSame(RequestForFillPage.NavItem, MainForm.Global.CurrentNavItem);
                Assert.AreEqual("Сведения о тарифах на тепловую энергию за 2024 год", ((Control)Get(Page(), "m_edtName")).Text);
            }
        }

        [TestMethod]
        public void TariffSets_TheirAlertOpensTheTariffSetPages()
        {
            using (var dialogs = new Dialogs())
            {
                _LogIn(dialogs);
                var alerts = (AlertControl)Get(MainForm.Global, "m_alertControl");
                foreach (var id in new[] { TariffSet, TariffClaim })
                {
                    // The alert of a new tariff set, as the update makes it, clicked.
                    Request request;
                    using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                        request = uow.GetObjectByKey<Request>(id);
                    alerts.Show(MainForm.Global, new AlertInfo("Новый отчет без запроса", request.Name) { Tag = request });
                    Call(alerts.AlertFormList.Last(), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                    Assert.AreSame(TariffSetBlankForFillPage.NavItem, MainForm.Global.CurrentNavItem);
                    Assert.AreEqual(request.Name, ((Control)Get(Page(), "m_edtName")).Text);
                    Call(Page(), "OnRightButtonClick");
                }
                // The single-response one opens its response page, which sends it (the server takes it in with the next update).
                Assert.AreSame(TariffSetResponsePage.NavItem, MainForm.Global.CurrentNavItem);
                JobsResponsesTests._SendResponse(dialogs, "TSET.CLAIM");

                // The set for several responses: its page opens a new response or a new set of them.
                MainForm.Global.NavigateTo(TariffSetBlankForSendPage.NavItem, true, new RequestPageData(TariffSet));
                var panel = Get(Page(), "m_responsePanel");
                Call(panel, "m_btnNewResponse_Click");
                Assert.AreSame(TariffSetResponsePage.NavItem, MainForm.Global.CurrentNavItem);
                MainForm.Global.NavigateBack();
                Call(Get(Page(), "m_responsePanel"), "m_btnNewMultipleResponse_Click");
                Assert.AreSame(TariffSetResponsesPage.NavItem, MainForm.Global.CurrentNavItem);

                // Two workbooks of the set's template, added in one dialog through the page's own row, are signed. The next update
                // (the claim taken in) reloads the page before they are sent: the page hears of it from the server's event.
                dialogs.FileToOpen = string.Join(" ", Enumerable.Repeat("TSET.HEAT", 2).Select(code => "\"" + JobsResponsesTests._FilledTemplate(code) + "\""));
                Call(All((Control)Page()).OfType<MultupleFileAddRow>().Single(), "m_btnLoadFiles_Click");
                Call(Page(), "OnRightButtonClick");
                var set = ((List<Response>)Get(Page(), "_responses")).Select(r => r.Guid).ToList();
                var updated = false;
                MainForm.Global.ServerManager.MainServer.GotUpdates += (s, e) => updated = true;
                JobsResponsesTests._WaitForUpdate(_ => updated, "the update after signing");

                // "Назад" lists them signed and unsent; "Отправить набор" of those "Для отправки" takes them to the set's page,
                // which sends them; the server takes both files in, and "Назад" opens the send page again.
                Call(Page(), "m_btnLeft_Click");
                Assert.AreSame(TariffSetBlankForSendPage.NavItem, MainForm.Global.CurrentNavItem, string.Join("\n", dialogs.Texts));
                ((DevExpress.XtraEditors.ComboBoxEdit)Get(Get(Page(), "m_responsePanel"), "m_cmbFilterSet")).SelectedIndex = 1;
                Call(Page(), "OnRightButtonClick");
                dialogs.Texts.Clear();
                Call(Page(), "OnRightButtonClick");
                Assert.IsFalse(dialogs.Texts.Any(t => t.Contains("Ошибка")), string.Join("\n", dialogs.Texts));
                JobsResponsesTests._WaitForUpdate(uow => set.All(g => uow.GetObjectByKey<Response>(g).State == "RECV"), "both files received by the server");
                Call(Page(), "m_btnLeft_Click");
                Assert.AreSame(TariffSetBlankForSendPage.NavItem, MainForm.Global.CurrentNavItem, string.Join("\n", dialogs.Texts));

                // The former list of tariff sets points to the requests.
                MainForm.Global.NavigateTo(TariffSetBlankListPage.NavItem, true, new TariffSetBlankListPageData());
                Call(Page(), "OnRightButtonClick");
                Assert.AreSame(RequestForFillListPage.NavItem, MainForm.Global.CurrentNavItem);
            }
        }
    }
}
