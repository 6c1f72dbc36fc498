/*
 * Shows one message in a desk-client page, either as a new draft being composed or as a stored
 * message, and turns the bottom right button into the next step. Init takes the page data, opens a
 * unit of work, and either builds a draft or loads a message and decompresses its RTF body into
 * the editor. The message type code ("DRFT", "SENT" or "INBX") then decides which controls can be
 * edited, which bottom buttons appear and where they lead. Reply and forward build new drafts
 * through shared static helpers, commit the unit of work and move on to the new message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraRichEdit;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Reporting.Client.CommonData.Properties;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DevExpress.Xpo;
using System.IO;
using System.Drawing.Printing;
using DRAMEVAN.Reporting.Client.Desk.Data;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    /// Page state is the current message and the unit of work it was created or loaded in; both are
    /// replaced each time Init runs.
    /// </summary>
    internal class MessagePage : BasePageControl
    {
        #region IDisposable members

        /// <summary>
        /// Disposes the designer container's components only on an explicit Dispose, not from a
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion //IDisposable members

        #region Private members

        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraRichEdit.RichEditControl m_richEditMessage;
        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.TextEdit m_edtSubject;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.SimpleButton m_btnPrint;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;

        /// <summary>
        /// Null until Init runs; the rich editor's TextChanged handler checks for that case.
        /// </summary>
        private Message _message;
        /// <summary>
        /// Unit of work that holds the message and any reply or forward draft; it is committed when
        /// those are saved or created.
        /// </summary>
        private UnitOfWork _messagesUoW;

        /// <summary>
        /// Reply and forward buttons that stand in for m_btnRight on an inbox message. They are
        /// null whenever the single right button is in use, and _InitButtons removes them and
        /// resets them to null.
        /// </summary>
        private XtraGlassButton _rightButton1;
        private XtraGlassButton _rightButton2;

        #endregion //Private members

        #region Component Designer generated code

        /// <summary>
        /// The subject editor and print button sit in a 40-pixel layout strip docked to the top,
        /// and the rich editor sits below it at y = 38. The editor and subject TextChanged events
        /// and the print Click are wired to this page's handlers.
        /// </summary>
        private void InitializeComponent()
        {
            m_richEditMessage = new DevExpress.XtraRichEdit.RichEditControl();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            m_layout = new DevExpress.XtraLayout.LayoutControl();
            m_btnPrint = new DevExpress.XtraEditors.SimpleButton();
            m_edtSubject = new DevExpress.XtraEditors.TextEdit();
            m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(m_panelContent)).BeginInit();
            m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_panelButtons)).BeginInit();
            m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_layout)).BeginInit();
            m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_edtSubject.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).BeginInit();
            SuspendLayout();
            // 
            // m_panelContent
            // 
            m_panelContent.Controls.Add(m_layout);
            m_panelContent.Controls.Add(m_richEditMessage);
            // 
            // m_richEditMessage
            // 
            m_richEditMessage.Location = new System.Drawing.Point(0, 38);
            m_richEditMessage.Name = "m_richEditMessage";
            m_richEditMessage.Options.HorizontalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
            m_richEditMessage.Options.VerticalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
            m_richEditMessage.Size = new System.Drawing.Size(901, 397);
            m_richEditMessage.TabIndex = 0;
            m_richEditMessage.TextChanged += new System.EventHandler(m_richEditMessage_TextChanged);
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.CustomizationFormText = "Строка поиска:";
            layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem1.Size = new System.Drawing.Size(896, 33);
            layoutControlItem1.Text = "Найти:";
            layoutControlItem1.TextSize = new System.Drawing.Size(40, 16);
            layoutControlItem1.TextToControlDistance = 8;
            // 
            // m_layout
            // 
            m_layout.AllowCustomizationMenu = false;
            m_layout.Controls.Add(m_btnPrint);
            m_layout.Controls.Add(m_edtSubject);
            m_layout.Dock = System.Windows.Forms.DockStyle.Top;
            m_layout.Location = new System.Drawing.Point(0, 0);
            m_layout.Name = "m_layout";
            m_layout.Root = m_layoutRoot;
            m_layout.Size = new System.Drawing.Size(904, 40);
            m_layout.TabIndex = 1;
            m_layout.Text = "layoutControl1";
            // 
            // m_btnPrint
            // 
            m_btnPrint.Location = new System.Drawing.Point(829, 8);
            m_btnPrint.Name = "m_btnPrint";
            m_btnPrint.Size = new System.Drawing.Size(67, 22);
            m_btnPrint.StyleController = m_layout;
            m_btnPrint.TabIndex = 6;
            m_btnPrint.Text = "Печать";
            m_btnPrint.Click += new System.EventHandler(m_btnPrint_Click);
            // 
            // m_edtSubject
            // 
            m_edtSubject.Location = new System.Drawing.Point(51, 8);
            m_edtSubject.Name = "m_edtSubject";
            m_edtSubject.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            m_edtSubject.Properties.Appearance.Options.UseFont = true;
            m_edtSubject.Size = new System.Drawing.Size(770, 22);
            m_edtSubject.StyleController = m_layout;
            m_edtSubject.TabIndex = 5;
            m_edtSubject.TextChanged += new System.EventHandler(m_edtSubject_TextChanged);
            // 
            // m_layoutRoot
            // 
            m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            m_layoutRoot.CustomizationFormText = "layoutControlGroup1";
            m_layoutRoot.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            m_layoutRoot.GroupBordersVisible = false;
            m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            layoutControlItem2,
            layoutControlItem3});
            m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            m_layoutRoot.Name = "m_layoutRoot";
            m_layoutRoot.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            m_layoutRoot.Size = new System.Drawing.Size(904, 40);
            m_layoutRoot.Text = "layoutControlGroup1";
            m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = m_edtSubject;
            layoutControlItem2.CustomizationFormText = "layoutControlItem2";
            layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem2.Size = new System.Drawing.Size(821, 32);
            layoutControlItem2.Text = "Тема: ";
            layoutControlItem2.TextSize = new System.Drawing.Size(39, 16);
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = m_btnPrint;
            layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            layoutControlItem3.Location = new System.Drawing.Point(821, 0);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutControlItem3.Size = new System.Drawing.Size(75, 32);
            layoutControlItem3.Text = "layoutControlItem3";
            layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem3.TextToControlDistance = 0;
            layoutControlItem3.TextVisible = false;
            // 
            // MessagePage
            // 
            Name = "MessagePage";
            ((System.ComponentModel.ISupportInitialize)(m_panelContent)).EndInit();
            m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_panelButtons)).EndInit();
            m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_layout)).EndInit();
            m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_edtSubject.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).EndInit();
            ResumeLayout(false);
        }

        #endregion //Component Designer generated code

        internal override NavigationItem ThisNavItem { get { return NavItem; } }
        /// <summary>
        /// Null when the base page data is not a MessagePageData, because the cast uses "as"; Init
        /// rejects that case.
        /// </summary>
        internal MessagePageData PageData { get { return base.PageData as MessagePageData; } }

        #region Constructor and Init

        public MessagePage()
        {
            InitializeComponent();
        }

        internal override void Init(object pageData)
        {
            // The base call must come first, because PageData reads the value it stores.
            base.Init(pageData);

            if (PageData == null)
            {
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
            }

            // A new unit of work is taken on every Init, so re-initialising onto a reply draft
            // works in a fresh one.
            _messagesUoW = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork();

            // An empty message GUID means the page was opened to write a new message.
            if (Utils.IsEmpty(PageData.MessageGuid)) // create new draft for composing
            {
                _message = new Message(_messagesUoW);
                // "D" format gives the 36-character hyphenated GUID text.
                _message.Guid = Guid.NewGuid().ToString("D");
                _message.ServerGuid = PageData.Server.ServerID;
                _message.ServerName = PageData.Server.ServerName;
                _message.Subject = m_edtSubject.Text;
                _message.ReplyAllowed = true;
                _message.MessageDate = DateTime.Now;
                _message.MessageType = "DRFT";
            }
            else // otherwise - load
            {
                // A message that cannot be found by its GUID comes back null and is rejected
                // below.
                _message = MainForm.Global.DataAccess.LoadObject<Message>(_messagesUoW, PageData.MessageGuid);
                if (_message == null)
                {
                    throw new ArgumentException("Передано неизвестное сообщение.");
                }

                MainForm.Global.CloseMessageWarningAlert(_message);

                m_edtSubject.Text = _message.Subject;

                // Bodies are stored as compressed bytes of UTF-8 RTF text, the reverse of
                // _SetMessageBody, so they are decompressed before the editor loads them as RTF.
                byte[] bodyContent = DRAMEVAN.Tools.Common.FileManagement.Compression.DecompressData(_message.Body.Content);
                using (Stream body = new MemoryStream(bodyContent))
                {
                    m_richEditMessage.LoadDocument(body, DevExpress.XtraRichEdit.DocumentFormat.Rtf);
                }
            }

            // Controls and buttons are refreshed only after _message is set, because both read its
            // type.
            _UpdateControls();

            UpdateBottomButtons();
        }

        #endregion

        /// <summary>
        /// The hint text depends on whether a new message is being written or an existing one has
        /// more than one attached file, and each case names the source server.
        /// </summary>
        public override void AfterPageNavigationProcecessed()
        {
            if (Utils.IsEmpty(PageData.MessageGuid))
            {
                MainForm.Global.SetDescriptionText(String.Format("Напишите ваше сообщение (выбран сервер-источник \"{0}\") " +
                    "и нажмите \"Далее\" для того, чтобы выбрать получателей и прикрепить необходимые файлы.", PageData.Server.ServerName));
            }
            else
                if (_message.Files != null && _message.Files.Count > 1)
                {
                    MainForm.Global.SetDescriptionText(String.Format("Для того, чтобы просмотреть прикрепленные к сообщению (сервер-источник: \"{0}\") файлы, и нажмите \"Далее\".", PageData.Server.ServerName));
                }
                else
                {
                    MainForm.Global.SetDescriptionText(String.Format("Вы можете ответить на сообщение, или переслать его (сервер-источник: \"{0}\").", PageData.Server.ServerName));
                }
        }
        #region Methods

        /// <summary>
        /// Writes the subject and body and commits only when the unit of work is in a transaction;
        /// in every path it returns true.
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
        /// Drafts and sent messages go to the details page, and only drafts are saved first. Inbox
        /// messages with more than one file go to the attachment page, and other inbox messages
        /// turn into a reply draft shown on this same page.
        /// </summary>
        protected override void OnRightButtonClick()
        {
            if (_message.MessageType == "DRFT" ||
                _message.MessageType == "SENT") // draft or sent
            {
                // An empty body or subject only asks for confirmation; answering no stops the
                // navigation.
                if (Utils.IsEmpty(m_richEditMessage.Text) && !MsgBox.ShowYesNoConfirmBox(Parent, "В сообщении нет текста. Продолжить?"))
                {
                    return;
                }

                if (Utils.IsEmpty(m_edtSubject.Text) && !MsgBox.ShowYesNoConfirmBox(Parent, "Тема не указана. Продолжить?"))
                {
                    return;
                }

                if (_message.MessageType == "DRFT" && !_SaveData())
                {
                    return;
                }

                MainForm.Global.NavigateTo(MessageDetailsPage.NavItem, true, new MessageDetailsPageData(_message.Guid, PageData.Server));
            }
            else
                if (_message.MessageType == "INBX") // inbox
                {
                    if (_message.Files != null && _message.Files.Count > 1)
                    {
                        MainForm.Global.NavigateTo(MessageAttachementPage.NavItem, true, new MessageDetailsPageData(_message.Guid, PageData.Server));
                    }
                    else
                    {
                        // The reply draft is committed first so that Init can load it by GUID
                        // through its new unit of work.
                        Message droft = CreateReplyMessage(_messagesUoW, _message); ;
                        _messagesUoW.CommitTransaction();
                        Init(new MessagePageData(droft.Guid, MainForm.Global.ServerManager.GetServer(droft.ServerGuid)));
                    }
                }
                else
                {
                    // Any other type code reaching this button is treated as an error.
                    throw new Exception("Неизвестный тип сообщения или неверный для данного контекста");
                }
        }

        private void m_edtSubject_TextChanged(object sender, EventArgs e)
        {
            // Keeps the subject in step with the editor as the user types.
            _message.Subject = m_edtSubject.Text;
        }

        private void m_richEditMessage_TextChanged(object sender, EventArgs e)
        {
            // For drafts, clearing the stored body marks it as stale; _SetMessageBody rebuilds it
            // from the editor when the draft is saved.
            if (_message != null &&
                _message.MessageType == "DRFT") // refresh draft body content
            {
                _message.Body.Content = null;
            }
        }
        
        private void _SetMessageBody(Message message)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            // The whole document range is exported as RTF, encoded as UTF-8 and compressed.
            // FileLength then records the compressed size.
            message.Body.Content = DRAMEVAN.Tools.Common.FileManagement.Compression.CompressData(encoding.GetBytes(m_richEditMessage.Document.GetRtfText(m_richEditMessage.Document.Range)));
            message.Body.FileLength = message.Body.Content.Length;
        }

        private void _UpdateControls()
        {
            // Only drafts can be edited; every other type is shown read-only.
            EditorHelpers.EnableEditControl(_message.MessageType == "DRFT", m_edtSubject);
            m_richEditMessage.ReadOnly = _message.MessageType != "DRFT";

            m_btnPrint.Image = DRAMEVAN.Reporting.Client.CommonData.Properties.Resources.print_16;
        }

        protected override void UpdateBottomRightButton()
        {
            // Any split buttons from an earlier call are removed first, so repeated refreshes do
            // not stack extra buttons.
            _InitButtons();
            if (_message != null)
            {
                if (_message.MessageType == "INBX")
                {
                    m_btnRight.Enabled = true;

                    // With more than one attached file, the single button becomes "Далее" and
                    // leads to the attachment page.
                    if (_message.Files != null && _message.Files.Count > 1)
                    {
                        _SetButton(m_btnRight, "Далее", RightBottomButtonBackColor, DRAMEVAN.Reporting.Client.CommonData.Properties.Resources.arrow_forward_24_75);

                        m_btnRight.Enabled = true;
                    }
                    else
                    {
                        // Otherwise two buttons are shown, reply and forward. m_btnRight stays
                        // hidden but its Enabled still follows ReplyAllowed.
                        _CreateSplittedBottomRightButton(out _rightButton1, out _rightButton2);

                        _SetButton(_rightButton1, new EventHandler(_OnRightButton1Click), "Ответить ...", Color.DarkOrange, null);
                        _SetButton(_rightButton2, new EventHandler(_OnRightButton2Click), "Переслать ...", Color.Green, null);

                        m_btnRight.Enabled = _message.ReplyAllowed;
                    }

                    // Both split buttons are disabled when the message does not allow replies.
                    if (_rightButton1 != null) _rightButton1.Enabled = _message.ReplyAllowed;
                    if (_rightButton2 != null) _rightButton2.Enabled = _message.ReplyAllowed;
                }
                else
                {
                    // Every other message type gets the plain "Далее" forward button.
                    m_btnRight.BackColor = RightBottomButtonBackColor;
                    m_btnRight.Text = "Далее";
                    m_btnRight.Enabled = true;
                    m_btnRight.Image = DRAMEVAN.Reporting.Client.CommonData.Properties.Resources.arrow_forward_24_75;
                }
            }
        }

        /// <summary>
        /// Reply handler. It only accepts inbox messages and mirrors the inbox branch of
        /// OnRightButtonClick.
        /// </summary>
        private void _OnRightButton1Click(object sender, EventArgs e) // reply
        {
            if (_message.MessageType != "INBX")
            {
                throw new InvalidOperationException("Неверная операция на этом типе сообщения");
            }

            if (_message.Files != null && _message.Files.Count > 1)
            {
                MainForm.Global.NavigateTo(MessageDetailsPage.NavItem, true, new MessageDetailsPageData(_message.Guid, PageData.Server));
            }
            else
            {
                Message droft = CreateReplyMessage(_messagesUoW, _message); ;
                _messagesUoW.CommitTransaction();
                Init(new MessagePageData(droft.Guid, MainForm.Global.ServerManager.GetServer(droft.ServerGuid)));
            }
        }

        /// <summary>
        /// Forward handler. It requires at least one attached file, commits a copy draft and opens
        /// its details page.
        /// </summary>
        private void _OnRightButton2Click(object sender, EventArgs e) // copy message to new composing message
        {
            if (_message.MessageType != "INBX")
            {
                throw new InvalidOperationException("Неверная операция на этом типе сообщения");
            }

            if (_message.Files == null || _message.Files.Count == 0)
            {
                throw new Exception("Пустое или поврежденнное сообщение");
            }

            Message droft = CreateCopyMessage(_messagesUoW, _message);
            _messagesUoW.CommitTransaction();
            MainForm.Global.NavigateTo(MessageDetailsPage.NavItem, true, new MessageDetailsPageData(droft.Guid, PageData.Server));
        }

        /// <summary>
        /// Undoes _CreateSplittedBottomRightButton by removing both split buttons, nulling the
        /// fields and showing m_btnRight again. It does nothing when neither button exists.
        /// </summary>
        private void _InitButtons()
        {
            if (_rightButton1 != null || _rightButton2 != null)
            {
                try
                {
                    m_panelContent.BeginInit();
                    m_panelButtons.BeginInit();

                    if (m_panelButtons.Controls.Contains(_rightButton1))
                    {
                        m_panelButtons.Controls.Remove(_rightButton1);
                    }

                    if (m_panelButtons.Controls.Contains(_rightButton2))
                    {
                        m_panelButtons.Controls.Remove(_rightButton2);
                    }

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

        /// <summary>
        /// Create new DRFT message as REPLY to given message
        /// </summary>
        /// <param name="uow">Unit of work to connect to messages database</param>
        /// <param name="parentMessage">Message to create reply to</param>
        /// <returns></returns>
        public static Message CreateReplyMessage(UnitOfWork uow, Message parentMessage)
        {
            // The reply gets an "RE: " subject, the parent body with a quoted header added in
            // front, and the parent's sender as its only added receiver.
            Message result = _CreateMessageFrom(uow, parentMessage);

            result.Subject = String.Format("RE: {0}", parentMessage.Subject);
            result.MessageDate = DateTime.Now;
            result.MessageType = "DRFT";
            UTF8Encoding encoding = new UTF8Encoding();
            // The parent body is unpacked back into RTF text before the header is added, then
            // recompressed in the stored format.
            string parentString = encoding.GetString(DRAMEVAN.Tools.Common.FileManagement.Compression.DecompressData(parentMessage.Body.Content));
            result.Body.Content = DRAMEVAN.Tools.Common.FileManagement.Compression.CompressData(encoding.GetBytes(_GetFormattedReplyRtf(parentMessage, parentString)));
            result.Body.FileLength = parentMessage.Body.FileLength;

            result.Receivers.Add(parentMessage.Sender);

            return result;
        }

        /// <summary>
        /// Create new DRFT message as COPY of given message
        /// </summary>
        /// <param name="uow">Unit of work to connect to messages database</param>
        /// <param name="parentMessage">Message to create copy of</param>
        /// <returns></returns>
        public static Message CreateCopyMessage(UnitOfWork uow, Message parentMessage)
        {
            // The copy gets an "FW: " subject and the parent body recompressed unchanged; no
            // receivers are added.
            Message result = _CreateMessageFrom(uow, parentMessage);

            result.Subject = String.Format("FW: {0}", parentMessage.Subject);
            result.MessageDate = DateTime.Now;
            result.MessageType = "DRFT";
            UTF8Encoding encoding = new UTF8Encoding();
            string parentString = encoding.GetString(DRAMEVAN.Tools.Common.FileManagement.Compression.DecompressData(parentMessage.Body.Content));
            result.Body.Content = DRAMEVAN.Tools.Common.FileManagement.Compression.CompressData(encoding.GetBytes(parentString));
            result.Body.FileLength = parentMessage.Body.FileLength;

            return result;
        }

        /// <summary>
        /// Create new message based on given message
        /// </summary>
        /// <param name="uow">Unit of work to connect to messages database</param>
        /// <param name="parentMessage">Message to take server and parent reference from</param>
        /// <returns></returns>
        private static Message _CreateMessageFrom(UnitOfWork uow, Message parentMessage)
        {
            // Each derived message gets a new GUID, the parent's server identity, and a ParentGuid
            // link back to the parent.
            return new Message(uow)
            {
                Guid = Guid.NewGuid().ToString("D"),
                ServerGuid = parentMessage.ServerGuid,
                ServerName = parentMessage.ServerName,
                ParentGuid = parentMessage.Guid
            };
        }

        /// <summary>
        /// Builds the reply body with a WinForms RichTextBox. It places the caret at the start,
        /// inserts a header with the parent subject, sender and date, bolds the labels, then
        /// shrinks and indents the quoted text.
        /// </summary>
        private static string _GetFormattedReplyRtf(Message parentMessage, string parentContent)
        {
            RichTextBox rtf = new RichTextBox();
            rtf.Rtf = parentContent;
            rtf.SelectionLength = 0;
            rtf.SelectionStart = 0;

            String rep = "\r\n\r\n\r\n RE: {0}\r\n От: {1}\r\n Отправлено: {2}\r\n\r\n";
            String headerText = String.Format(rep, parentMessage.Subject, parentMessage.Sender.Name, parentMessage.MessageDate);
            // Inserting at the caret puts the header in front of all of the parent text.
            rtf.SelectedText = headerText;

            // IndexOf finds the first occurrence of each label in the combined text.
            rtf.Select(rtf.Text.IndexOf("RE:"), "RE:".Length);
            rtf.SelectionFont = new Font(rtf.SelectionFont, System.Drawing.FontStyle.Bold);
            rtf.Select(rtf.Text.IndexOf("От"), "От".Length);
            rtf.SelectionFont = new Font(rtf.SelectionFont, System.Drawing.FontStyle.Bold);
            rtf.Select(rtf.Text.IndexOf("Отправлено"), "Отправлено".Length);
            rtf.SelectionFont = new Font(rtf.SelectionFont, System.Drawing.FontStyle.Bold);
            // The control keeps each "\r\n" as a single "\n", so the header's length in the
            // control equals its length with "\n" removed. For example, "\r\n\r\n" is 4 characters
            // in the string but 2 in the control. Everything after that offset is the parent body.
            rtf.Select(headerText.Replace("\n", "").Length, rtf.TextLength - headerText.Replace("\n", "").Length);
            // SelectionFont is null when the selection mixes fonts, so the control's default font
            // is used instead.
            Font bodyFont = rtf.SelectionFont ?? rtf.Font;
            // The quoted body is set one point smaller in the same font family and indented 12
            // pixels.
            rtf.SelectionFont = new Font(bodyFont.FontFamily, bodyFont.Size - 1);
            rtf.SelectionIndent = 12;
            return rtf.Rtf;
        }

        /// <summary>
        /// Hides m_btnRight and adds two 136-pixel buttons that copy its style. Between BeginInit
        /// and EndInit, the panels are not re-laid out for each change.
        /// </summary>
        private void _CreateSplittedBottomRightButton(out XtraGlassButton rightButton1, out XtraGlassButton rightButton2)
        {
            try
            {
                m_panelContent.BeginInit();
                m_panelButtons.BeginInit();

                m_btnRight.Visible = false;

                rightButton1 = new XtraGlassButton();
                rightButton2 = new XtraGlassButton();

                rightButton1.Anchor =
                    rightButton2.Anchor = m_btnRight.Anchor;
                rightButton1.Cursor =
                    rightButton2.Cursor = m_btnRight.Cursor;
                rightButton1.Font =
                    rightButton2.Font = m_btnRight.Font;
                rightButton1.ImageAlign =
                    rightButton2.ImageAlign = m_btnRight.ImageAlign;
                rightButton1.ImageAlignToText =
                    rightButton2.ImageAlignToText = m_btnRight.ImageAlignToText;
                rightButton1.Padding =
                    rightButton2.Padding = m_btnRight.Padding;

                // 608 + 136 = 744, so the two buttons sit side by side, and the second ends at x =
                // 880.
                rightButton1.Location = new System.Drawing.Point(608, 0);
                rightButton2.Location = new System.Drawing.Point(744, 0);
                rightButton1.Size = new System.Drawing.Size(136, 32);
                rightButton2.Size = new System.Drawing.Size(136, 32);
                m_panelButtons.Controls.AddRange(new Control[] { rightButton1, rightButton2 });
            }
            finally
            {
                m_panelContent.EndInit();
                m_panelButtons.EndInit();
            }
        }

        private void _SetButton(XtraGlassButton button, EventHandler onClick, string text, Color backColor, System.Drawing.Image image)
        {
            // A handler is attached on each call, and it does not pile up because the split
            // buttons are recreated on every refresh.
            button.Click += onClick;

            _SetButton(button, text, backColor, image);
        }

        private void _SetButton(XtraGlassButton button, string text, Color backColor, System.Drawing.Image image)
        {
            button.Text = text;
            button.BackColor = backColor;
            button.Image = image;
        }

        #endregion //Methods

        #region Events Handlers

        private void m_btnPrint_Click(object sender, EventArgs e)
        {
            // Prints from the rich editor's content through its print preview.
            m_richEditMessage.ShowPrintPreview();
        }

        #endregion //Events Handlers

        #region Properties

        /// <summary>
        /// Navigation entry shared by all instances and returned by ThisNavItem; the page type name
        /// is its key.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem(typeof(MessagePage).Name,
            "Переписка", "Напишите ваше сообщение и прикрепите необходимые файлы", DRAMEVAN.Reporting.Client.CommonData.Properties.Resources.mail_up_64);

        #endregion //Properties
    }
}
