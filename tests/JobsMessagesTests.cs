/*
 * Drives the desk through the pages' own private handlers, found by name through the DeskDriver
 * helpers, with Dialogs answering the dialogs the desk opens. Message tests span several logins.
 * One user writes, replies to or forwards a message and sends it, and `Close` ends that session.
 * The receiver then logs in, waits until an update has brought the message and its files into
 * local data, opens it and checks its subject, text and file. The decision, normative document and
 * journal tests log in once. They wait for the seed records, open the list from the status bar or
 * main menu, and check what was downloaded or listed. The helpers depend on the page shown:
 * `_Write` ends on the details page, which is where `_Send` must start.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Messages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static DRAMEVAN.Tests.DeskDriver;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// The desk's messages, decisions, normative documents and history journal against the server stand-in, from the
    /// login page on, through the pages' own handlers (<see cref="DeskDriver"/>). Dialogs the desk opens are answered by <see cref="Dialogs"/>.
    /// </summary>
    [TestClass]
    public class JobsMessagesTests : DeskJobTests
    {
        /// <summary>
        /// Keys of records the tests wait for after login; the seed message is expected with two
        /// files.
        /// </summary>
        private const string SeedMessage = "50000000-0000-0000-0000-000000000001";
        private const string SeedDecision = "60000000-0000-0000-0000-000000000001";
        private const string SeedNormDoc = "70000000-0000-0000-0000-000000000001";

        #region The desk as the user drives it

        /// <summary>Waits for the first update to bring the message with all its files (the files follow the message).</summary>
        private static void _WaitForMessage(string guid, int files)
        {
            // Each poll opens and disposes its own unit of work and loads the message again.
            Wait(() =>
            {
                using (var uow = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork())
                {
                    var message = MainForm.Global.DataAccess.LoadObject<Message>(uow, guid);
                    // An exact count: a message already loaded but still missing files keeps the
                    // wait going.
                    return message != null && message.Files.Count == files;
                }
            }, "the message " + guid);
        }

        private static void _WaitFor<T>(string guid) where T : class
        {
            Wait(() =>
            {
                using (var uow = MainForm.Global.DataAccess.CreateUnitOfWork())
                    return MainForm.Global.DataAccess.LoadObject<T>(uow, guid) != null;
            }, typeof(T).Name + " " + guid);
        }

        /// <summary>"Написать..." on the list opens a draft; "Далее" keeps its text and opens its details.</summary>
        private static void _Write(string subject, string text)
        {
            // Passing true keeps the current page in the history instead of restarting it.
            MainForm.Global.NavigateTo(MessagesListPage.NavItem, true, null);
            // The new-message button belongs to the messages panel, so its handler is called on
            // the panel rather than on the page.
            Call(Get(Page(), "m_messagesPanel"), "m_btnNewMessage_Click");
            Assert.AreSame(MessagePage.NavItem, MainForm.Global.CurrentNavItem);
            ((Control)Get(Page(), "m_edtSubject")).Text = subject;
            ((Control)Get(Page(), "m_richEditMessage")).Text = text;
            Call(Page(), "OnRightButtonClick");
            Assert.AreSame(MessageDetailsPage.NavItem, MainForm.Global.CurrentNavItem);
        }

        /// <summary>
        /// On a draft's details page: the right button signs (the page saves), the receiver (if any) is checked in the
        /// users' list after that, and the right button sends. Gives the sent message's guid.
        /// </summary>
        private static string _Send(Dialogs dialogs, string receiver)
        {
            // Held because the message is read from this page instance after both clicks.
            var page = Page();
            // The send form sends at once and closes itself once sent; left open (a failed send), it is closed.
            dialogs.OnForm = form =>
            {
                if (!(form is UploadMessageForm))
                    return false;
                // Close is posted through BeginInvoke rather than called inside the callback; it
                // closes a send form that stayed open.
                form.BeginInvoke(new Action(form.Close));
                return true;
            };
            // First click: signs and saves the draft before the receiver list is used.
            Call(page, "OnRightButtonClick");
            // Single requires exactly one UserList among the page's child controls.
            var users = (DevExpress.XtraGrid.Views.Base.ColumnView)Get(All((Control)page).OfType<UserList>().Single(), "m_gv");
            // With null the selection is left as the page set it, as in the reply, where the
            // sender is already checked.
            if (receiver != null)
                users.SetRowCellValue(Enumerable.Range(0, users.RowCount).Single(i => ((User)users.GetRow(i)).Code == receiver), "UserSelected", true);
            // Second click sends; the message's type must then be SENT, with the dialog texts as
            // the failure message.
            Call(page, "OnRightButtonClick");
            var message = (Message)Get(page, "_message");
            Assert.AreEqual("SENT", message.MessageType, string.Join("\n", dialogs.Texts));
            return message.Guid;
        }

        /// <summary>The written message is listed at once, before an update brings it back.</summary>
        private static void _AssertListed(string guid)
        {
            MainForm.Global.NavigateTo(MessagesListPage.NavItem, true, null);
            // The grid view sits three levels down: page, messages panel, its list, then the
            // list's view.
            var listed = (DevExpress.XtraGrid.Views.Base.ColumnView)Get(Get(Get(Page(), "m_messagesPanel"), "m_list"), "m_gv");
            Assert.IsTrue(Enumerable.Range(0, listed.RowCount).Any(i => ((Message)listed.GetRow(i)).Guid == guid), "the written message is listed");
        }

        /// <summary>Opens the message from the list (which downloads its text) on its page.</summary>
        private static void _Open(Dialogs dialogs, string guid)
        {
            MainForm.Global.NavigateTo(MessagesListPage.NavItem, true, null);
            // The click data names the message and the main server's id.
            Call(Page(), "m_messagesPanel_MessageClick", null,
                new MessageClickEventArgs(new MessageButtonData(guid, MainForm.Global.ServerManager.MainServer.ServerId)));
            Assert.AreSame(MessagePage.NavItem, MainForm.Global.CurrentNavItem, string.Join("\n", dialogs.Texts));
        }

        #endregion

        [TestMethod]
        public void MessageWrittenWithAFile_ReceiverCheckedAfterSigning_ReachesTheReceiverInItsNextUpdate_WithItsTextAndFile()
        {
            // Eight hex digits make the subject unique, so checks cannot match a message from an
            // earlier run.
            var subject = "Письмо " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var attachment = Path.Combine(Path.GetTempPath(), "msg_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(attachment, "Вложение к письму «" + subject + "».");
            string messageGuid;
            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "teplo", "teplo123");
                // The seed's message comes with the first update: its sender is one of the users, fetched before it.
                _WaitForMessage(SeedMessage, 2);

                _Write(subject, "Текст письма.");

                // The file is attached in the empty row, then the message is signed and sent to voda.
                dialogs.FileToOpen = attachment;
                // The empty row is the only file row without a Tag.
                Call(All((Control)Page()).OfType<MessageFileRow>().Single(r => r.Tag == null), "m_btnLoadFile_Click");
                messageGuid = _Send(dialogs, "voda");
                _AssertListed(messageGuid);
            }
            // Ends teplo's session so voda can log in on the same desk.
            Close();

            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "voda", "voda123");
                // Two files are awaited here although one was attached; the reply, sent with no
                // attachment, is awaited with one.
                _WaitForMessage(messageGuid, 2);

                // Opening it from the list downloads its text; "Далее" shows its file, "Открыть..." downloads and saves it.
                _Open(dialogs, messageGuid);
                Assert.AreEqual(subject, ((Control)Get(Page(), "m_edtSubject")).Text);
                // The text is compared trimmed.
                Assert.AreEqual("Текст письма.", ((Control)Get(Page(), "m_richEditMessage")).Text.Trim());
                Call(Page(), "OnRightButtonClick");
                Assert.AreSame(MessageAttachementPage.NavItem, MainForm.Global.CurrentNavItem);
                dialogs.SaveAs = Path.Combine(Path.GetTempPath(), "saved_" + Guid.NewGuid().ToString("N") + ".txt");
                // Single: the attachment page must show exactly one file row.
                Call(All((Control)Page()).OfType<MessageFileRow>().Single(), "m_btnOpen_Click");
                Assert.AreEqual(File.ReadAllText(attachment), File.ReadAllText(dialogs.SaveAs), string.Join("\n", dialogs.Texts));
            }
        }

        [TestMethod]
        public void ReplyToAMessage_IsListedAtOnce_AndReachesTheSenderInItsNextUpdate_WithItsText()
        {
            var subject = "Вопрос " + Guid.NewGuid().ToString("N").Substring(0, 8);
            string questionGuid, replyGuid;
            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "teplo", "teplo123");
                _WaitForMessage(SeedMessage, 2);
                _Write(subject, "Текст вопроса.");
                questionGuid = _Send(dialogs, "voda");
            }
            Close();

            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "voda", "voda123");
                _WaitForMessage(questionGuid, 1);
                _Open(dialogs, questionGuid);
                // "Ответить ..." turns the page into the reply's draft; "Далее" opens its details, where the sender is checked.
                Call(Page(), "_OnRightButton1Click");
                Assert.AreEqual("RE: " + subject, ((Control)Get(Page(), "m_edtSubject")).Text);
                ((Control)Get(Page(), "m_richEditMessage")).Text = "Ответ на вопрос.";
                Call(Page(), "OnRightButtonClick");
                Assert.AreSame(MessageDetailsPage.NavItem, MainForm.Global.CurrentNavItem);
                // No receiver is checked, since the reply's details page already has the sender.
                replyGuid = _Send(dialogs, null);
                _AssertListed(replyGuid);
            }
            Close();

            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "teplo", "teplo123");
                _WaitForMessage(replyGuid, 1);
                _Open(dialogs, replyGuid);
                Assert.AreEqual("RE: " + subject, ((Control)Get(Page(), "m_edtSubject")).Text);
                // Only containment is checked for the reply's text here, unlike the trimmed
                // equality in the first test.
                StringAssert.Contains(((Control)Get(Page(), "m_richEditMessage")).Text, "Ответ на вопрос.");
            }
        }

        [TestMethod]
        public void MessageForwarded_ReachesTheOtherUserInItsNextUpdate_WithItsText()
        {
            string forwardGuid;
            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "voda", "voda123");
                _WaitForMessage(SeedMessage, 2);
                // The seed's message has a file: "Далее" shows it, and "Переслать ..." there opens the copy's details.
                _Open(dialogs, SeedMessage);
                Call(Page(), "OnRightButtonClick");
                Assert.AreSame(MessageAttachementPage.NavItem, MainForm.Global.CurrentNavItem);
                // The second right button forwards, giving a details page whose subject gains "FW:
                // ".
                Call(Page(), "_OnRightButton2Click");
                Assert.AreSame(MessageDetailsPage.NavItem, MainForm.Global.CurrentNavItem);
                forwardGuid = _Send(dialogs, "teplo2");
            }
            Close();

            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "teplo2", "teplo456");
                _WaitForMessage(forwardGuid, 1);
                _Open(dialogs, forwardGuid);
                Assert.AreEqual("FW: О сроках представления отчётности", ((Control)Get(Page(), "m_edtSubject")).Text);
                Assert.AreEqual("Напоминаем, что отчёт о тарифах за 2025 год нужно представить до 31.12.2026.",
                    ((Control)Get(Page(), "m_richEditMessage")).Text.Trim());
            }
        }

        [TestMethod]
        public void Decision_OpensFromTheStatusBar_AndItsFileIsDownloaded()
        {
            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "teplo", "teplo123");
                _WaitFor<Decision>(SeedDecision);
                ((ToolStripItem)Get(MainForm.Global, "m_lblDecisions")).PerformClick();
                Assert.AreSame(DecisionListPage.NavItem, MainForm.Global.CurrentNavItem);
                // The list opens with the seed decision focused, so the right button opens that
                // one.
                Assert.AreEqual(SeedDecision, ((DecisionList)Get(Page(), "m_list")).FocusedObjectGuid);
                Call(Page(), "OnRightButtonClick");
                Assert.AreSame(DecisionPage.NavItem, MainForm.Global.CurrentNavItem);
                // The file button is found by its Tag holding a DecisionFile; Single requires
                // exactly one.
                var button = All((Control)Page()).Single(c => c.Tag is DecisionFile);
                // The button is passed as sender, and the content is then read from that same
                // button's tag.
                Call(Page(), "_btnFile_Click", button, EventArgs.Empty);
                var content = ((DecisionFile)button.Tag).Content;
                Assert.IsNotNull(content, string.Join("\n", dialogs.Texts));
                StringAssert.StartsWith(Encoding.UTF8.GetString(content), "Установить тарифы на тепловую энергию");
            }
        }

        [TestMethod]
        public void NormativeDocument_OpensFromTheMainMenu_AndItsFileIsDownloaded()
        {
            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "teplo", "teplo123");
                _WaitFor<NormDocument>(SeedNormDoc);
                Call(Page(), "m_btnNormDocs_Click");
                Assert.AreSame(NormDocListPage.NavItem, MainForm.Global.CurrentNavItem);
                Assert.AreEqual(SeedNormDoc, ((NormDocList)Get(Page(), "m_list")).FocusedObjectGuid);
                Call(Page(), "OnRightButtonClick");
                Assert.AreSame(NormDocPage.NavItem, MainForm.Global.CurrentNavItem);
                var button = All((Control)Page()).Single(c => c.Tag is NormDocumentFile);
                Call(Page(), "_btnFile_Click", button, EventArgs.Empty);
                var content = ((NormDocumentFile)button.Tag).Content;
                Assert.IsNotNull(content, string.Join("\n", dialogs.Texts));
                StringAssert.StartsWith(Encoding.UTF8.GetString(content), "Основы ценообразования");
            }
        }

        [TestMethod]
        public void HistoryJournal_OpensFromTheStatusBar_WithWhatTheUpdatesBrought()
        {
            using (var dialogs = new Dialogs())
            {
                LogIn(dialogs, "teplo", "teplo123");
                // The journal holds what the first update of teplo's local data brought (in this login or an earlier one).
                Wait(() =>
                {
                    using (var uow = MainForm.Global.DataAccess.GetHistoryDataUnitOfWork())
                    {
                        var journal = new XPCollection<HistoryItem>(uow).ToList();
                        return journal.Any(i => i.HistoryItemType == "RQST_GOT" || i.HistoryItemType == "MESG_GOT");
                    }
                }, "the journal of the first update");
                ((ToolStripItem)Get(MainForm.Global, "m_lblHistory")).PerformClick();
                Assert.AreSame(HistoryPage.NavItem, MainForm.Global.CurrentNavItem);
                var panel = (HistoryPanel)Get(Page(), "m_historyPanel");
                var items = ((XPBaseCollection)((DevExpress.XtraGrid.Views.Base.ColumnView)Get(panel, "m_gv")).DataSource).Cast<HistoryItem>().ToList();
                // The panel's Count must agree with the number of items in its grid's data source.
                Assert.AreEqual(items.Count, panel.Count);
                Assert.IsTrue(items.Any(i => i.HistoryItemType == "RQST_GOT" || i.HistoryItemType == "MESG_GOT"), "what the update brought is in the journal");
            }
        }
    }
}
