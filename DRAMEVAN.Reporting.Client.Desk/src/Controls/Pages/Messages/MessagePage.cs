/*
 * Shows one message, either a new draft or a stored one, and drives what the user can do with it.
 * Init opens a messages unit of work and either creates a draft or loads the message, unpacking
 * its compressed RTF body into the editor; the message type ("DRFT", "SENT", "INBX") then decides
 * which controls are editable and how the bottom-right button looks and acts. Drafts are saved by
 * compressing the editor's RTF back into the body and committing before going to the details page.
 * Incoming messages can be answered or forwarded through the static helpers, which add a new draft
 * to the same unit of work. For replies and forwards, the single right button is swapped for a
 * pair of split buttons, and these are removed again on the next update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client.Controls.Misc;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Messages
{
    partial class MessagePage : BasePageControl
    {
        #region Data

        /// <summary>
        /// Set by Init to either a new draft or a loaded message. The handlers and button updates
        /// read its MessageType to choose their behaviour.
        /// </summary>
        private Message _message;

        /// <summary>
        /// Init replaces it on every call. The message, any reply or copy created from it, and
        /// every commit on this page go through it.
        /// </summary>
        private UnitOfWork _messagesUoW;

        /// <summary>
        /// Left half of the split right button. It is non-null only while the split layout is
        /// shown, and _InitButtons removes it and nulls it.
        /// </summary>
        private XtraGlassButton _rightButton1;

        /// <summary>
        /// Right half of the split right button, with the same lifetime as _rightButton1.
        /// </summary>
        private XtraGlassButton _rightButton2;

        #endregion

        #region Public members

        /// <summary>
        /// Only the designer controls are built here; the message arrives later through Init.
        /// </summary>
        public MessagePage()
        {
            InitializeComponent();
        }

        internal override void Init(object pageData)
        {
            // PageData casts the stored object with "as", so data of another type comes back null
            // and is rejected just below.
            base.Init(pageData);

            if (PageData == null)
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

            // A fresh unit of work is taken on each Init, including the re-init that opens a newly
            // created reply.
            _messagesUoW = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork();

            // An empty MessageGuid means composing a new message on the selected server.
            if (Utils.IsEmpty(PageData.MessageGuid))
            {
                _message = new Message(_messagesUoW);
                _message.Guid = Guid.NewGuid().ToString("D");
                _message.ServerGuid = PageData.Server.ServerId;
                _message.ServerName = PageData.Server.ServerName;
                _message.UserLogin = PageData.Server.Login;
                _message.Subject = m_edtSubject.Text;
                _message.ReplyAllowed = true;

                // The date comes from MainForm.GetServerTime for this message, not from the local
                // clock.
                _message.MessageDate = MainForm.GetServerTime(_message);
                _message.MessageType = "DRFT";
                // The user's own new draft starts as already read.
                _message.IsReaden = true; 
            }
            else
            {
                // Loads the message by its guid in the new unit of work; a null result is rejected
                // below.
                _message = MainForm.Global.DataAccess.LoadObject<Message>(_messagesUoW, PageData.MessageGuid);
                if (_message == null)
                    throw new ArgumentException("Передано неизвестное сообщение.");

                // Закрываем окно предупреждения о прочтении документа
                MainForm.Global.CloseMessageWarningAlert(_message);

                m_edtSubject.Text = _message.Subject;
                // The body is stored compressed; once unpacked it is loaded as RTF, the same form
                // that _SetMessageBody writes.
                var data = _message.Body.Content;
                data = Compression.DecompressData(data);
                using (var stream = new MemoryStream(data))
                {
                    m_richEditMessage.LoadDocument(stream, DevExpress.XtraRichEdit.DocumentFormat.Rtf);
                }

                // Only the first opening of an unread message commits the read flag and records an
                // "OPND" action under "MESG". Later openings skip both steps.
                if (_message.IsReaden == false)
                {
                    _message.IsReaden = true;
                    _messagesUoW.CommitTransaction();

                    MainForm.Global.ServerManager.InfoUserManager.SaveUserAction(
                        MainForm.GetServer(_message), "MESG",
                        "OPND", _message.Guid);
                }
            }
            // Both updates read _message's type, so they must run after it is assigned.
            _UpdateControls();
            UpdateBottomButtons();
        }

        /// <summary>
        /// Picks the hint text: a compose hint when there is no guid, an attachments hint when the
        /// message has two or more files, and otherwise a reply/forward hint.
        /// </summary>
        public override void AfterPageNavigationProcecessed()
        {
            if (Utils.IsEmpty(PageData.MessageGuid))
            {
                MainForm.Global.SetDescriptionText("Напишите ваше сообщение (выбран сервер-источник \"" + PageData.Server.ServerName + "\") и нажмите \"Далее\" для того, чтобы выбрать получателей и прикрепить необходимые файлы.");
            }
            else
            {
                if (_message.Files != null && _message.Files.Count > 1)
                {
                    MainForm.Global.SetDescriptionText("Для того, чтобы просмотреть прикрепленные к сообщению (сервер-источник: \"" + PageData.Server.ServerName + "\") файлы, и нажмите \"Далее\".");
                }
                else
                {
                    MainForm.Global.SetDescriptionText("Вы можете ответить на сообщение, или переслать его (сервер-источник: \"" + PageData.Server.ServerName + "\").");
                }
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Copies the subject and the editor body into the message and commits, but only while the
        /// unit of work is in a transaction. The result is true on every path.
        /// </summary>
        protected bool _SaveData()
        {
            if (_messagesUoW.InTransaction)
            {
                _message.Subject = m_edtSubject.Text;
                _SetMessageBody(_message);
                _messagesUoW.CommitTransaction();
            }

            return true;
        }

        /// <summary>
        /// Dispatches on message type. "DRFT" and "SENT" ask for confirmation when the text or
        /// subject is empty, save only a draft, and go to the details page. "INBX" goes to the
        /// attachment page when there are two or more files, and otherwise turns this page into a
        /// reply draft. Any other type throws.
        /// </summary>
        protected override void OnRightButtonClick()
        {
            if (_message.MessageType == "DRFT" || _message.MessageType == "SENT")
            {
                // Refusing either prompt returns before any save or navigation.
                if (Utils.IsEmpty(m_richEditMessage.Text) &&
                    !MsgBox.ShowYesNoConfirmBox(Parent, "В сообщении нет текста. Продолжить?"))
                    return;

                if (Utils.IsEmpty(m_edtSubject.Text) &&
                    !MsgBox.ShowYesNoConfirmBox(Parent, "Тема не указана. Продолжить?"))
                    return;

                if (_message.MessageType == "DRFT" && _SaveData() == false)
                    return;

                MainForm.Global.NavigateTo(MessageDetailsPage.NavItem, true, new MessageDetailsPageData(_message.Guid, PageData.Server));
            }
            else
                if (_message.MessageType == "INBX")
                {
                    if (_message.Files != null && _message.Files.Count > 1)
                    {
                        MainForm.Global.NavigateTo(MessageAttachementPage.NavItem, true,
                            new MessageDetailsPageData(_message.Guid, PageData.Server));
                    }
                    else
                    {
                        // The reply is added to the current unit of work and committed. Init then
                        // reloads it by guid; because it is a "DRFT", the page becomes editable.
                        Message replyMsg = CreateReplyMessage(_messagesUoW, _message);
                        _messagesUoW.CommitTransaction();
                        Init(new MessagePageData(replyMsg.Guid, MainForm.Global.ServerManager.GetServer(replyMsg.ServerGuid)));
                    }
                }
                else
                {
                    throw new Exception("Неизвестный тип сообщения или неверный для данного контекста");
                }
        }

        private void m_edtSubject_TextChanged(object sender, EventArgs e)
        {
            // Keeps the message subject in step with typing; _SaveData copies it again before
            // committing.
            _message.Subject = m_edtSubject.Text;
        }

        private void m_richEditMessage_TextChanged(object sender, EventArgs e)
        {
            // For drafts, any edit drops the stored compressed content, and _SetMessageBody
            // rebuilds it on save. The null check covers text changes raised before Init assigns
            // _message.
            if (_message != null && _message.MessageType == "DRFT")
                _message.Body.Content = null;
        }

        // Когда сохраняем сообщение, сразу передаем параметр
        private void _SetMessageBody(Message message)
        {
            // The whole document range is exported as an RTF string, encoded as UTF-8 and
            // compressed. FileLength records the compressed byte count.
            UTF8Encoding encoding = new UTF8Encoding();
            message.Body.Content = Compression.CompressData(encoding.GetBytes(m_richEditMessage.Document.GetRtfText(m_richEditMessage.Document.Range)));
            message.Body.FileLength = message.Body.Content.Length;
        }

        private void _UpdateControls()
        {
            // Only drafts are editable; for "SENT" and "INBX", both the subject and the body are
            // read-only.
            EditorHelpers.EnableEditControl(_message.MessageType == "DRFT", new BaseEdit[] { m_edtSubject });
            m_richEditMessage.ReadOnly = _message.MessageType != "DRFT";

            m_btnPrint.Image = Resources.print_16;
        } 

        /// <summary>
        /// Starts by undoing any earlier split, so repeated calls never stack buttons. An "INBX"
        /// message with two or more files gets a single "Далее" button; any other "INBX" message
        /// gets the reply/forward pair, enabled by ReplyAllowed. Other types get the standard
        /// "Далее" button. With no message, only the reset happens.
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            _InitButtons();

            if (_message != null)
            {
                if (_message.MessageType == "INBX")
                {
                    m_btnRight.Enabled = true;
                    if (_message.Files != null && _message.Files.Count > 1)
                    {
                        _SetButton(m_btnRight, "Далее", RightBottomButtonBackColor, Resources.arrow_forward_24_75);
                        m_btnRight.Enabled = true;
                    }
                    else
                    {
                        // Hides m_btnRight, so the Enabled value set on it below only takes effect
                        // if the button is shown again.
                        _CreateSplittedBottomRightButton(out _rightButton1, out _rightButton2);
                        // The handlers are attached to freshly created buttons, so each click runs
                        // once.
                        _SetButton(_rightButton1, _OnRightButton1Click, "Ответить ...", Color.DarkOrange, null);
                        _SetButton(_rightButton2, _OnRightButton2Click, "Переслать ...", Color.Green, null);

                        m_btnRight.Enabled = _message.ReplyAllowed;
                    }

                    // In the "Далее" branch both split fields are null after _InitButtons, so
                    // these checks skip.
                    if (_rightButton1 != null)
                        _rightButton1.Enabled = _message.ReplyAllowed;
                    if (_rightButton2 != null)
                        _rightButton2.Enabled = _message.ReplyAllowed;
                }
                else
                {
                    m_btnRight.BackColor = RightBottomButtonBackColor;
                    m_btnRight.Text = "Далее";
                    m_btnRight.Enabled = true;
                    m_btnRight.Image = Resources.arrow_forward_24_75;
                }
            }
        }

        /// <summary>
        /// Reply: accepted only for "INBX". With two or more files it opens the details page;
        /// otherwise it creates and commits a reply and re-initialises the page on it, as
        /// OnRightButtonClick does.
        /// </summary>
        private void _OnRightButton1Click(object sender, EventArgs e)
        {
            if (_message.MessageType != "INBX")
                throw new InvalidOperationException("Неверная операция на этом типе сообщения");
            
            if (_message.Files != null && _message.Files.Count > 1)
            {
                MainForm.Global.NavigateTo(MessageDetailsPage.NavItem, true, new MessageDetailsPageData(_message.Guid, PageData.Server));
            }
            else
            {
                Message replyMsg = CreateReplyMessage(_messagesUoW, _message);
                _messagesUoW.CommitTransaction();
                Init(new MessagePageData(replyMsg.Guid, MainForm.Global.ServerManager.GetServer(replyMsg.ServerGuid)));
            }
        }

        private void _OnRightButton2Click(object sender, EventArgs e)
        {
            if (_message.MessageType != "INBX")
                throw new InvalidOperationException("Неверная операция на этом типе сообщения");

            // Forwarding requires at least one attached file; a null or empty file list throws.
            if (_message.Files == null || _message.Files.Count == 0)
                throw new Exception("Пустое или поврежденнное сообщение");

            // The copy is committed before navigating, so the details page can load it by its
            // guid.
            Message repMsg = CreateCopyMessage(_messagesUoW, _message);
            _messagesUoW.CommitTransaction();

            MainForm.Global.NavigateTo(MessageDetailsPage.NavItem, true, new MessageDetailsPageData(repMsg.Guid, PageData.Server));
        }

        // Приводит кнопки панели Bottom к исходному состоянию
        private void _InitButtons()
        {
            // Nothing to undo when no split buttons exist.
            if (_rightButton1 != null || _rightButton2 != null)
            {
                // EndInit sits in finally, so the panels are re-enabled even if a removal throws.
                try
                {
                    m_panelContent.BeginInit();
                    m_panelButtons.BeginInit();

                    if (_rightButton1 != null && m_panelButtons.Controls.Contains(_rightButton1))
                        m_panelButtons.Controls.Remove(_rightButton1);
                    if (_rightButton2 != null && m_panelButtons.Controls.Contains(_rightButton2))
                        m_panelButtons.Controls.Remove(_rightButton2);

                    // Clearing both fields lets later checks and updates see that no split layout
                    // exists.
                    _rightButton1 = _rightButton2 = null;
                    m_btnRight.Visible = true;
                }
                finally
                {
                    m_panelContent.EndInit();
                    m_panelButtons.EndInit();
                }
            }
        }
        #endregion

        #region Public static members

        /// <summary>
        /// Builds an uncommitted reply draft, and the caller commits it. The parent body is
        /// unpacked, quoted under a header by _GetFormattedReplyRtf, and compressed again. The
        /// parent's sender becomes the only receiver added here.
        /// </summary>
        public static Message CreateReplyMessage(UnitOfWork uow, Message parentMessage)
        {
            Message replyMessage = _CreateMessageFrom(uow, parentMessage);

            replyMessage.Subject = "RE: " + parentMessage.Subject;
            replyMessage.MessageDate = MainForm.GetServerTime(replyMessage);
            replyMessage.MessageType = "DRFT";
            UTF8Encoding encoding = new UTF8Encoding();
            string decodedValue =
                encoding.GetString(Compression.DecompressData(parentMessage.Body.Content));

            replyMessage.Body.Content = Compression.CompressData(encoding.GetBytes(_GetFormattedReplyRtf(parentMessage, decodedValue)));
            // FileLength is copied from the parent, not measured from the new compressed content.
            replyMessage.Body.FileLength = parentMessage.Body.FileLength;
            replyMessage.Receivers.Add(parentMessage.Sender);
            
            return replyMessage;
        }

        /// <summary>
        /// Builds an uncommitted forward draft with a "FW: " subject and the parent's RTF
        /// unchanged. The body is unpacked and compressed again, and no receivers are added.
        /// </summary>
        public static Message CreateCopyMessage(UnitOfWork uow, Message parentMessage)
        {
            Message replyMessage = _CreateMessageFrom(uow, parentMessage);

            replyMessage.Subject = "FW: " + parentMessage.Subject;
            replyMessage.MessageDate = MainForm.GetServerTime(replyMessage);
            replyMessage.MessageType = "DRFT";
            UTF8Encoding encoding = new UTF8Encoding();
            string decodedValue =
                encoding.GetString(Compression.DecompressData(parentMessage.Body.Content));

            replyMessage.Body.Content = Compression.CompressData(encoding.GetBytes(decodedValue));
            replyMessage.Body.FileLength = parentMessage.Body.FileLength;
             
            return replyMessage;
        }

        /// <summary>
        /// Создает сообщение-копию (ответ или пересылка) при работе с сообщением parentMessage
        /// </summary>
        /// <param name="uow">unit of work</param>
        /// <param name="parentMessage">Сообщение для работы</param>
        /// <returns>Сообщение-копия (ответ или пересылка)</returns>
        private static Message _CreateMessageFrom(UnitOfWork uow, Message parentMessage)
        {
            // Inherits server and login from the parent and links back to it through ParentGuid.
            // The new guid uses the hyphenated "D" format, for example 8-4-4-4-12 hex digits.
            return new Message(uow)
            {
                Guid = Guid.NewGuid().ToString("D"),
                ServerGuid = parentMessage.ServerGuid,
                ServerName = parentMessage.ServerName,
                UserLogin = parentMessage.UserLogin,
                ParentGuid = parentMessage.Guid
            };
        }

        /// <summary>
        /// Создает Rtf для ответного сообщения
        /// </summary>
        private static string _GetFormattedReplyRtf(Message parentMessage, string parentContent)
        {
            // The parent RTF is parsed in a WinForms RichTextBox with the caret at position 0, so
            // the header is inserted before the quoted text.
            RichTextBox rtBuffer = new RichTextBox { Rtf = parentContent, SelectionLength = 0, SelectionStart = 0 };

            string buffer = String.Format("\r\n\r\n\r\n RE: {0}\r\n От: {1}\r\n Отправлено: {2}\r\n\r\n",
                parentMessage.Subject, parentMessage.Sender.Name, parentMessage.DisplayMessageDate);
            rtBuffer.SelectedText = buffer;
            // Each label is found by its first ordinal match in the whole text, which now begins
            // with the header.
            rtBuffer.Select(rtBuffer.Text.IndexOf("RE:", StringComparison.Ordinal), "RE:".Length);
            rtBuffer.SelectionFont = new Font(rtBuffer.SelectionFont, FontStyle.Bold);
            rtBuffer.Select(rtBuffer.Text.IndexOf("От", StringComparison.Ordinal), "От".Length);
            rtBuffer.SelectionFont = new Font(rtBuffer.SelectionFont, FontStyle.Bold);
            rtBuffer.Select(rtBuffer.Text.IndexOf("Отправлено", StringComparison.Ordinal), "Отправлено".Length);
            rtBuffer.SelectionFont = new Font(rtBuffer.SelectionFont, FontStyle.Bold);

            // The quoted part starts right after the header. RichTextBox text holds one character
            // per line break, so "\n" is stripped from the header to count each "\r\n" once; for
            // example, the leading "\r\n\r\n\r\n" counts as 3 characters, not 6.
            rtBuffer.Select(buffer.Replace("\n","").Length, rtBuffer.TextLength - buffer.Replace("\n", "").Length);
            // SelectionFont is null when the selection mixes fonts, so the fallback shrinks from
            // the control's default font instead.
            if (rtBuffer.SelectionFont != null)
                rtBuffer.SelectionFont = new Font(rtBuffer.SelectionFont.FontFamily, rtBuffer.SelectionFont.Size - 1);
            else
                rtBuffer.SelectionFont = new Font(DefaultFont.FontFamily, DefaultFont.Size - 1);
            // Indents the quoted text by 12 pixels.
            rtBuffer.SelectionIndent = 12;
            
            return rtBuffer.Rtf;
        }

        // Создаем сплиттед кнопку в нижнем правом углу
        private void _CreateSplittedBottomRightButton(out XtraGlassButton rightButton1, out XtraGlassButton rightButton2)
        {
            // Hides m_btnRight and puts two new buttons in its place, copying its anchor, cursor,
            // font, image alignment and padding. EndInit runs in finally.
            try
            {
                m_panelContent.BeginInit();
                m_panelButtons.BeginInit();

                // Скрываем имеющуюся кнопку
                m_btnRight.Visible = false;

                rightButton1 = new XtraGlassButton();
                rightButton2 = new XtraGlassButton();

                rightButton1.Anchor = rightButton2.Anchor = m_btnRight.Anchor;
                rightButton1.Cursor = rightButton2.Cursor = m_btnRight.Cursor;
                rightButton1.Font = rightButton2.Font = m_btnRight.Font;
                rightButton1.ImageAlign = rightButton2.ImageAlign = m_btnRight.ImageAlign;
                rightButton1.ImageAlignToText = rightButton2.ImageAlignToText = m_btnRight.ImageAlignToText;
                rightButton1.Padding = rightButton2.Padding = m_btnRight.Padding;

                // The two buttons share the bounds of m_btnRight, which they replace: the first
                // takes its left half and the second the rest.
                var half = m_btnRight.Width / 2;
                // With integer halving, an odd width such as 151 gives 75 to the first button and
                // 76 to the second, so together they cover the full width.
                rightButton1.Bounds = new Rectangle(m_btnRight.Left, m_btnRight.Top, half, m_btnRight.Height);
                rightButton2.Bounds = new Rectangle(m_btnRight.Left + half, m_btnRight.Top, m_btnRight.Width - half, m_btnRight.Height);

                m_panelButtons.Controls.AddRange(new Control[] { rightButton1, rightButton2 });
            }
            finally
            {
                m_panelContent.EndInit();
                m_panelButtons.EndInit();
            }
        }

        // Устанавливает обработчик для кнопки
        private void _SetButton(XtraGlassButton button, EventHandler onClick, string text, Color backColor, Image image)
        {
            // Adds a subscription on every call, so it should only be applied to a newly created
            // button.
            button.Click += onClick;
            _SetButton(button, text, backColor, image);
        }

        // Устанавливает параметры для кнопки
        private void _SetButton(XtraGlassButton button, string text, Color backColor, Image image)
        {
            button.Text = text;
            button.BackColor = backColor;
            button.Image = image;
        }
        #endregion

        #region Designer generated code

        private void m_btnPrint_Click(object sender, EventArgs e)
        {
            // Opens the DevExpress print preview for the editor's current document.
            m_richEditMessage.ShowPrintPreview();
        }

        #endregion
    }
}
