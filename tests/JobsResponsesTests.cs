using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using DevExpress.Xpo;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static DRAMEVAN.Tests.DeskDriver;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// The desk's responses jobs against the server stand-in, from the login page on: the for-send list, a response sent
    /// through the upload dialog with the server's signed receipt, the sent list, and a child organisation's response
    /// coordinated by its head organisation;
    /// then the rules they rest on: the receipt's signature and the personal certificate against server time.
    /// Dialogs the desk opens are answered by <see cref="Dialogs"/> (their texts are kept).
    /// </summary>
    [TestClass]
    public class JobsResponsesTests : DeskJobTests
    {
        private const string HeatRequest = "30000000-0000-0000-0000-000000000001";
        private const string VodaParticipant = "10000000-0000-0000-0000-000000000002";

        #region The desk as the user drives it

        /// <summary>The dialogs answered as the user does; the upload forms, which have no OK button, are closed once their upload is done.</summary>
        private static Dialogs _Dialogs()
        {
            return new Dialogs
            {
                OnForm = form =>
                {
                    if (!(form is UploadResponseFormBase))
                        return false;
                    form.BeginInvoke(new Action(form.Close));
                    return true;
                }
            };
        }

        /// <summary>A self-signed RSA certificate (DER) valid from yesterday for 30 days.</summary>
        internal static byte[] _SelfSignedCertificate(string subject)
        {
            var random = new Org.BouncyCastle.Security.SecureRandom();
            var keys = new Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator();
            keys.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(random, 1024));
            var pair = keys.GenerateKeyPair();
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            var name = new Org.BouncyCastle.Asn1.X509.X509Name(subject);
            generator.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.ProbablePrime(64, random));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.Date.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.Date.AddDays(30));
            generator.SetPublicKey(pair.Public);
            return generator.Generate(new Org.BouncyCastle.Crypto.Operators.Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random)).GetEncoded();
        }

        internal static void _WaitForUpdate(Func<UnitOfWork, bool> done, string what)
        {
            MainForm.Global.StartUpdatesServer(MainForm.Global.ServerManager.MainServer.ServerId);
            Wait(() =>
            {
                using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                    return done(uow);
            }, what);
        }

        /// <summary>The heat request as the user's own (a head organisation gets it first, without its login, with its child's requests).</summary>
        private static void _WaitForHeatRequest(string login)
        {
            _WaitForUpdate(uow => uow.GetObjectByKey<Request>(HeatRequest) != null && uow.GetObjectByKey<Request>(HeatRequest).UserLogin == login, "the heat request");
        }

        /// <summary>
        /// On the response page: the template's row takes a filled book and signs it (the seed's users send without a
        /// certificate), the page sends the response through the upload dialog; no error and no receipt warning.
        /// </summary>
        internal static string _SendResponse(Dialogs dialogs, string code = "TARIFF.HEAT.2025")
        {
            var page = Page();
            var row = All((Control)page).OfType<ResponseFileRow>().Single(r => Get(r, "_responseFile") != null);
            dialogs.FileToOpen = _FilledTemplate(code);
            Call(row, "m_btnLoadFile_Click");
            Call(row, "m_btnSign_Click");
            var response = (Response)Get(page, "_response");
            Assert.AreEqual("SIGN", response.State, string.Join("\n", dialogs.Texts));
            dialogs.Texts.Clear();
            Call(page, "OnRightButtonClick");
            Assert.IsFalse(dialogs.Texts.Any(t => t.Contains("Ошибка") || t.Contains("Квитанция")), string.Join("\n", dialogs.Texts));
            return response.Guid;
        }

        /// <summary>An Excel book as the template asks for: its custom property "Version" holds the template's code.</summary>
        internal static string _FilledTemplate(string code)
        {
            var path = Path.Combine(Path.GetTempPath(), "resp_" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (var book = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var workbook = book.AddWorkbookPart();
                workbook.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
                var sheet = workbook.AddNewPart<WorksheetPart>();
                sheet.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(new DocumentFormat.OpenXml.Spreadsheet.SheetData());
                workbook.Workbook.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Sheets()).Append(new DocumentFormat.OpenXml.Spreadsheet.Sheet { Id = workbook.GetIdOfPart(sheet), SheetId = 1, Name = "Отчёт" });
                var custom = book.AddCustomFilePropertiesPart();
                custom.Properties = new DocumentFormat.OpenXml.CustomProperties.Properties(
                    new CustomDocumentProperty(new VTLPWSTR(code)) { FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", PropertyId = 2, Name = "Version" });
            }
            return path;
        }

        #endregion

        [TestMethod]
        public void ResponseSentFromTheDesk_ComesBackInTheNextUpdateWithItsReceiptAccepted()
        {
            using (var dialogs = _Dialogs())
            {
                LogIn(dialogs, "teplo2", "teplo456");
                _WaitForHeatRequest("teplo2");

                // The for-send list shows the request; it opens the request, then its responses.
                MainForm.Global.NavigateTo(RequestForSendListPage.NavItem, true, new RequestListPageData(0));
                var shown = (List<Request>)((DevExpress.XtraGrid.GridControl)Get(Get(Page(), "m_requestBlankList"), "m_gd")).DataSource;
                var request = shown.Single(r => r.Guid == HeatRequest);
                Call(Page(), "OnRequestClick", request);
                Assert.AreSame(RequestForFillPage.NavItem, MainForm.Global.CurrentNavItem);
                Call(Page(), "OnRightButtonClick");
                Assert.AreSame(RequestForSendPage.NavItem, MainForm.Global.CurrentNavItem);
                Call(Get(Page(), "m_responsePanel"), "m_btnNewResponse_Click");
                Assert.AreSame(ResponsePage.NavItem, MainForm.Global.CurrentNavItem);

                var responseGuid = _SendResponse(dialogs);
                using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                {
                    var fv = uow.GetObjectByKey<Response>(responseGuid).Files.Single().RecentFileVersion;
                    Assert.AreEqual("DONE", fv.Transfer.State);
                    Assert.IsTrue(fv.ClaimCheckSignature.Length > 0, "the server's signed receipt is kept");
                }
                _WaitForUpdate(uow => uow.GetObjectByKey<Response>(responseGuid).State == "RECV", "the response received by the server");

                // The sent list shows the request, and its page the response as the server received it (the menu's
                // button takes the focus from the page's editors first).
                ((Control)Get(Page(), "m_btnLeft")).Select();
                MainForm.Global.NavigateTo(SentRequestListPage.NavItem, true, new RequestListPageData(0));
                shown = (List<Request>)((DevExpress.XtraGrid.GridControl)Get(Get(Page(), "m_requestBlankList"), "m_gd")).DataSource;
                Call(Page(), "OnRequestClick", shown.Single(r => r.Guid == HeatRequest));
                Assert.AreSame(RequestForSendPage.NavItem, MainForm.Global.CurrentNavItem);
                var listed = ((ResponsesPanel)Get(Page(), "m_responsePanel")).CurrentItems.Single(r => r.Guid == responseGuid);
                Assert.AreEqual("RECV", listed.State);
            }
        }

        [TestMethod]
        public void ResponseSet_ShowsTheResponsesStoredComment_AndLeavingKeepsIt()
        {
            using (var dialogs = _Dialogs())
            {
                LogIn(dialogs, "teplo2", "teplo456");
                _WaitForHeatRequest("teplo2");

                // A response with a filled book and a comment, saved as the page is left for the response set.
                MainForm.Global.NavigateTo(ResponsePage.NavItem, true, new ResponsePageData(HeatRequest, string.Empty));
                var page = Page();
                dialogs.FileToOpen = _FilledTemplate("TARIFF.HEAT.2025");
                Call(All((Control)page).OfType<ResponseFileRow>().Single(r => Get(r, "_responseFile") != null), "m_btnLoadFile_Click");
                ((Control)Get(page, "m_edtComments")).Text = "Данные за квартал уточнены";
                var response = (Response)Get(page, "_response");
                ((Control)Get(page, "m_edtComments")).Focus();
                MainForm.Global.NavigateTo(ResponsesPage.NavItem, true, new ResponsePageData(HeatRequest, new List<Response> { response }));
                Assert.AreSame(ResponsesPage.NavItem, MainForm.Global.CurrentNavItem);

                Assert.AreEqual("Данные за квартал уточнены", ((Control)Get(Page(), "m_edtComments")).Text);
                MainForm.Global.NavigateTo(MainMenuPage.NavItem);
                using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                    Assert.AreEqual("Данные за квартал уточнены", uow.GetObjectByKey<Response>(response.Guid).Comments);
            }
        }

        [TestMethod]
        public void ResponseSet_SentFromItsPage_EachResponseIsStoredAsSent()
        {
            using (var dialogs = _Dialogs())
            {
                LogIn(dialogs, "teplo2", "teplo456");
                _WaitForHeatRequest("teplo2");

                // A new set of responses: two workbooks of the template added in one dialog, signed, then sent together.
                MainForm.Global.NavigateTo(RequestForSendPage.NavItem, true, new RequestPageData(HeatRequest));
                Call(Get(Page(), "m_responsePanel"), "m_btnNewMultipleResponse_Click");
                Assert.AreSame(ResponsesPage.NavItem, MainForm.Global.CurrentNavItem);
                dialogs.FileToOpen = string.Join(" ", Enumerable.Repeat("TARIFF.HEAT.2025", 2).Select(code => "\"" + _FilledTemplate(code) + "\""));
                Call(All((Control)Page()).OfType<MultupleFileAddRow>().Single(), "m_btnLoadFiles_Click");
                Call(Page(), "OnRightButtonClick");
                var set = ((List<Response>)Get(Page(), "_responses")).Select(r => r.Guid).ToList();
                Assert.AreEqual(2, set.Count, string.Join("\n", dialogs.Texts));
                dialogs.Texts.Clear();
                Call(Page(), "OnRightButtonClick");
                Assert.IsFalse(dialogs.Texts.Any(t => t.Contains("Ошибка")), string.Join("\n", dialogs.Texts));

                // Each response of the set, the last one too, is stored as sent.
                using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                    CollectionAssert.AreEqual(new[] { "SENT", "SENT" }, set.Select(g => uow.GetObjectByKey<Response>(g).StatePersistent).ToList());
            }
        }

        [TestMethod]
        public void ChildResponse_IsCoordinatedByTheHeadOrganisation_AndTheChildGetsTheDecision()
        {
            using (var dialogs = _Dialogs())
            {
                LogIn(dialogs, "voda", "voda123");
                _WaitForHeatRequest("voda");
                MainForm.Global.NavigateTo(ResponsePage.NavItem, true, new ResponsePageData(HeatRequest, string.Empty));
                var responseGuid = _SendResponse(dialogs);
                CloseDesk();

                // The head organisation: its child, the child's request, its responses, the response on coordination.
                LogIn(dialogs, "teplo", "teplo123");
                _WaitForUpdate(uow => uow.GetObjectByKey<Response>(responseGuid) != null && uow.GetObjectByKey<Response>(responseGuid).State == "CRDN", "the child's response on coordination");
                Wait(() =>
                {
                    using (var uow = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork())
                        return uow.GetObjectByKey<Participant>(Participant.GetGuid(MainForm.Global.ServerManager.MainServer.ServerId, VodaParticipant)) != null;
                }, "the child organisation among the participants");
                MainForm.Global.NavigateTo(OtherOperationsMenuPage.NavItem, true);
                Call(Page(), "m_btnReportControl_Click");
                Assert.AreSame(Reporting.Client.Desk.Controls.Pages.ReportControl.ChildrenParticipantListPage.NavItem, MainForm.Global.CurrentNavItem);
                var child = ((IEnumerable<Participant>)Get(Page(), "Participants")).Single(p => Participant.GetSimpleGuid(p.Guid) == VodaParticipant);
                Call(Page(), "OnParticipantClick", child);
                var shown = (List<Request>)((DevExpress.XtraGrid.GridControl)Get(Get(Page(), "m_requestBlankList"), "m_gd")).DataSource;
                Call(Page(), "OnRequestClick", shown.Single(r => r.Guid == HeatRequest));
                Assert.AreSame(ChildrenRequestForFillPage.NavItem, MainForm.Global.CurrentNavItem);
                Call(Page(), "OnRightButtonClick");
                var response = ((ResponsesPanel)Get(Page(), "m_responsePanel")).CurrentItems.Single(r => r.Guid == responseGuid);
                Call(Page(), "m_responseList_ResponseClick", null, new ResponseClickEventArgs(new ResponseButtonData(ResponseButtonDataType.Response, response)));
                Assert.AreSame(ChildrenResponsePage.NavItem, MainForm.Global.CurrentNavItem);

                // "Согласовать", confirmed ("Yes"), with a comment: the decision goes to the server.
                var page = Page();
                var upload = dialogs.OnForm;
                dialogs.OnForm = form =>
                {
                    var yes = All(form).OfType<Button>().FirstOrDefault(b => b.Text == "Yes");
                    if (yes == null)
                        return upload(form);
                    form.BeginInvoke(new Action(yes.PerformClick));
                    return true;
                };
                Call(page, "_OnRightButton2Click");
                dialogs.OnForm = upload;
                ((Control)Get(page, "m_edtActionComment")).Text = "Согласовано";
                dialogs.Texts.Clear();
                Call(page, "m_btnAccept_Click");
                Wait(() => dialogs.Texts.Any(t => t.Contains("согласован")), "the coordination's result");
                Assert.IsTrue(dialogs.Texts.Any(t => t.Contains("Ответ согласован!")), string.Join("\n", dialogs.Texts));
                CloseDesk();

                // The child organisation gets the decision with its next update.
                LogIn(dialogs, "voda", "voda123");
                _WaitForUpdate(uow => uow.GetObjectByKey<Response>(responseGuid).State == "PROC", "the head organisation's decision");
            }
        }

        [TestMethod]
        public void ServerReceipt_ItsSignatureIsVerified_AndATamperedReceiptIsRefused()
        {
            // A receipt signed as the server stand-in signs them (an RSA key of its own, the certificate inside).
            var receipts = Activator.CreateInstance(Assembly.Load("DRAMEVAN.ReportingServer.Stub").GetType("DRAMEVAN.ReportingServer.Stub.Receipts", true), "Сервер отчётности");
            var receipt = Tools.Common.Helpers.Utils.CompressString("<claimCheck><signedDocument md5=\"0A1B\"/></claimCheck>");
            var signature = (byte[])receipts.GetType().GetMethod("SignDetached").Invoke(receipts, new object[] { receipt });

            CryptoHelper.VerifyDetachedSignature(receipt, signature);

            var tampered = (byte[])receipt.Clone();
            tampered[tampered.Length / 2] ^= 1;
            Assert.ThrowsException<System.Security.Cryptography.CryptographicException>(() => CryptoHelper.VerifyDetachedSignature(tampered, signature));
        }

        [TestMethod]
        public void PersonalCertificate_IsCheckedAgainstServerTime()
        {
            var der = _SelfSignedCertificate("CN=JobsResponsesTests");
            // Into the user's store as the certificate dialog would put it (CryptoHelper.AddCertificate names it, which mono
            // refuses); the program's store is opened anew, as at its start.
            var certificate = new X509Certificate2(der);
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate);
            typeof(CryptoHelper).GetField("_storeInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            var credentials = new CryptoHelper.CertificateCredentials(certificate);

            using (var dialogs = _Dialogs())
            {
                Assert.IsTrue(CryptoHelper.CheckCertificate(null, true, credentials, DateTime.Now));
                Assert.AreEqual(0, dialogs.Texts.Count);

                Assert.IsFalse(CryptoHelper.CheckCertificate(null, true, credentials, certificate.NotAfter.AddDays(1)));
                StringAssert.Contains(dialogs.Texts.Single(), "Истёк срок действия сертификата");

                Assert.IsFalse(CryptoHelper.CheckCertificate(null, true, null, DateTime.Now));
                StringAssert.Contains(dialogs.Texts.Last(), "Не указан личный сертификат.");
            }
        }
    }
}
