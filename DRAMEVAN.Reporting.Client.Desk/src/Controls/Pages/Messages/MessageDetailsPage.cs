/*
 * Shows one stored message so the user can pick its receivers and attach, sign and send files, or
 * reply to it if it is incoming. Init loads the message and the server's users into one unit of
 * work, optionally adds a group's members as receivers, hands both to the user list and the file
 * list, and then sets which controls show for the message type ("DRFT", "SENT" or "INBX"). The
 * handlers all work on the shared _message and _messagesUoW, so Init must run before any of them.
 * Pending changes are committed through _SaveData before the page leaves or hands the message Guid
 * to another form. The bottom right button drives replying, signing and sending.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client.Helpers;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DRAMEVAN.Tools.Common;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DevExpress.Xpo;
using System.Collections.Generic;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Messages
{
    internal class MessageDetailsPage : BasePageControl
    {
        #region Fields & Properties

        /// <summary>
        /// Static, so every instance returns this same item through ThisNavItem, and other pages
        /// navigate here by passing it, as this page does with MessagePage.NavItem.
        /// </summary>
        internal static NavigationItem NavItem = new NavigationItem("MessageDetailsPage", "Переписка", "Выберите получателей сообщения и прикрепите необходимые файлы", DRAMEVAN.Reporting.Client.Desk.Properties.Resources.mail_up_64);

        internal override NavigationItem ThisNavItem { get { return NavItem; } }

        /// <summary>
        /// Set in Init from _messagesUoW. Most handlers dereference it without a null check, so
        /// they rely on Init having succeeded; UpdateBottomRightButton is the one place that
        /// tolerates null.
        /// </summary>
        Message _message;
        /// <summary>
        /// The one unit of work for the page: the message, the candidate users, any group members
        /// and a reply message are all loaded or created in it, so receiver and file changes commit
        /// together.
        /// </summary>
        UnitOfWork _messagesUoW;

        /// <summary>
        /// The as cast yields null both when no data was given and when it is of another type, and
        /// Init rejects both cases.
        /// </summary>
        internal MessageDetailsPageData PageData { get { return base.PageData as MessageDetailsPageData; } }


        /// <summary>
        /// Users of the message's own server, loaded by ServerGuid, offered to the user list as
        /// candidate receivers.
        /// </summary>
        XPCollection<User> _users;
        #endregion

        public MessageDetailsPage()
        {
            // Builds the layout and subscribes the list, edit, checkbox and group button events to
            // the handlers below.
            InitializeComponent();
        }


        internal override void Init(object pageData)
        {
            base.Init(pageData);

            // Checked before anything is loaded, so a wrong data object fails fast with no unit of
            // work created.
            if (this.PageData == null) throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

            // A new unit of work per Init; everything the page later commits belongs to it.
            _messagesUoW = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork();
            // Loaded by the Guid in the page data; a Guid with no stored message gives null and
            // the throw below.
            _message = MainForm.Global.DataAccess.LoadObject<Message>(_messagesUoW, PageData.MessageGuid);

            if (_message == null) throw new ArgumentException("Передано неизвестное сообщение.");

            // Filters on ServerGuid equal to the message's server, so receivers can only be chosen
            // from that server's users.
            _users = MainForm.Global.DataAccess.LoadObjects<User>(_messagesUoW, "ServerGuid", _message.ServerGuid);
            // Sent messages get a read-only list, so their receivers are shown but cannot be
            // changed.
            UserListOptions userListOptions = new UserListOptions()
            {
                Enabled = true,
                ReadOnly = _message.MessageType == "SENT",
                ServerUserCode = PageData.Server.Login
            };

            // Group members must be added before m_userList.Init so that they appear as checked
            // receivers.
            if (PageData.Group != null)
                _InitReceiversFromGroup();

            // The user list receives the message's Receivers collection together with the
            // candidate users and the options built above.
            m_userList.Init(_users, _message.Receivers, userListOptions);
            m_messageFileList.Init(_message);
            // _UpdateControls already refreshes the right button; UpdateBottomButtons then
            // refreshes the whole button panel.
            _UpdateControls();
            this.UpdateBottomButtons();
        }

        #region Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in the designer, so the designer keeps the button's designed look and loads
            // no runtime resources.
            if (!this.DesignMode)
            {
                this.m_btnFromGroup.BackColor = System.Drawing.Color.DarkOrange;
                this.m_btnFromGroup.Image = DRAMEVAN.Reporting.Client.Desk.Properties.Resources.add_users_16;
            }
        }

        /// <summary>
        /// Commits only when the unit of work has a pending transaction. A commit failure is logged
        /// and shown, then rethrown, so callers never see a false return value.
        /// </summary>
        bool _SaveData()
        {
            if (_messagesUoW.InTransaction)
            {
                try
                {
                    _messagesUoW.CommitTransaction();
                }
                catch (Exception ex)
                {
                    ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                    MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении деталей сообщения.", ex);
                    throw;
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Adds the group's users to the receivers, skipping users who are already there, so
        /// opening the page from a group more than once creates no duplicates.
        /// </summary>
        void _InitReceiversFromGroup()
        {
            // Loads users whose Guid is in the group's list. For a group of 3 users where one is
            // already a receiver, 2 are added.
            var users = MainForm.Global.DataAccess.LoadObjects<User>(_messagesUoW, "Guid", PageData.Group.GetUsersGuids().ToArray());

            foreach (User user in users)
            {
                if (_message.Receivers.IndexOf(user) == -1)
                    _message.Receivers.Add(user);
            }
        }

        /// <summary>
        /// Only drafts and incoming messages enable the button. Incoming messages offer a reply;
        /// drafts offer signing until all files are signed, then sending.
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            // Without a loaded message only the image is set and the text and enabled state are
            // left as they are.
            if (_message != null)
            {
                // "SENT" disables the button, but falls through to the signing check below, so its
                // text still becomes "Подписать" or "Отправить...".
                m_btnRight.Enabled = _message.MessageType == "DRFT" || _message.MessageType == "INBX";
                if (_message.MessageType == "INBX")
                {
                    m_btnRight.Text = "Ответить...";
                    m_btnRight.BackColor = System.Drawing.Color.DarkOrange;
                }
                else
                    if (_MessageShouldBeSigned(_message))
                    {
                        m_btnRight.Text = "Подписать";
                        m_btnRight.BackColor = System.Drawing.Color.DarkOrange;
                    }
                    else
                    {
                        m_btnRight.Text = "Отправить...";
                        m_btnRight.BackColor = RightBottomButtonBackColor;
                    }
            }

            // Set in every case, whichever branch chose the text.
            m_btnRight.Image = DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_upload_20_75;
        }

        /// <summary>
        /// Each change to the file list is saved immediately, and the button is refreshed because
        /// added files may need signing.
        /// </summary>
        void m_messageFileList_FileListChanged(object sender, EventArgs e)
        {
            // The result is not checked; a commit failure is shown inside _SaveData and then
            // propagates out of this handler.
            _SaveData();
            this.UpdateBottomButtons();
        }



        protected override void OnLeftButtonClick()
        {
            // If the commit throws, _SaveData rethrows and navigation back does not happen.
            _SaveData();
            MainForm.Global.NavigateBack();
        }

        protected override void OnRightButtonClick()
        {
            // Only draft messages can be signed or sent from here. Signing and sending are
            // separate clicks: after signing, the method returns and the button text changes to
            // "Отправить...".
            if (_message.MessageType == "DRFT")
            {
                if (_message.MessageType == "SENT")
                {
                    MsgBox.ShowInfoBox(ParentForm, "Сообщение уже был отправлено ранее.");
                    return;
                }
                else if (_MessageShouldBeSigned(_message))
                {
                    // Signs each file not yet in state "SIGN" and shows the result; files that
                    // fail are reported inside _SignMessageFile and stay unsigned.
                    _SignMessage(_message);

                    if (!_SaveData())
                        return;

                    // The message is reloaded after commit so that _UpdateControls and the button
                    // see the stored file states.
                    _message.Reload();

                    // With all files now signed, this refreshes the button to "Отправить..." for
                    // the next click.
                    _UpdateControls();

                    return;
                }
                else if (_message.Receivers == null || _message.Receivers.Count == 0)
                {
                    // Reached only when no file needs signing, so a message without receivers can
                    // still be signed and is stopped only at the send step.
                    MsgBox.ShowErrorBox(ParentForm, "Нельзя отправить сообщение, для которого не указано ни одного получателя.");
                    return;
                }

                try
                {
                    // The upload form takes only the message Guid, so the changes saved before
                    // this point are what get sent. The message is reloaded afterwards to pick up
                    // the type the upload sets.
                    _SaveData();
                    // Any exception from the save, the upload form or the reload is caught below
                    // and shown; the page stays open.
                    UploadMessageForm.Execute(ParentForm, _message.Guid);
                    _message.Reload();
                    _UpdateControls();
                }
                catch (Exception ex)
                {
                    ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                    MsgBox.ShowErrorBox(ParentForm, "Ошибка при отправке сообщения.", ex);
                }
            }
            else if (_message.MessageType == "INBX")
            {
                // The reply is committed before navigating so that MessagePage can load it by
                // Guid.
                var replyMessage = MessagePage.CreateReplyMessage(_messagesUoW, _message);
                // Committed directly with no InTransaction check, so a commit error leaves this
                // handler without the error dialog that _SaveData shows.
                _messagesUoW.CommitTransaction();
                // The server for the reply page is resolved from the reply message itself.
                MainForm.Global.NavigateTo(MessagePage.NavItem, true, new MessagePageData(replyMessage.Guid, MainForm.GetServer(replyMessage)));
            }
        }

        void m_edtUserFindString_TextChanged(object sender, EventArgs e)
        {
            // The text goes into PageData, and the list is then given all three filter values
            // together, so changing one filter keeps the other two.
            PageData.SetFilterUser(m_edtUserFindString.Text);
            m_userList.SetFilter(PageData.FilterUser, PageData.FilterParticipant, PageData.ShowChecked);
        }

        void m_edtParticipantFindString_TextChanged(object sender, EventArgs e)
        {
            // Same pattern as the user filter: store in PageData, then reapply all three values.
            PageData.SetFilterParticipant(m_edtParticipantFindString.Text);
             m_userList.SetFilter(PageData.FilterUser, PageData.FilterParticipant, PageData.ShowChecked);
        }

        void m_chkUserSelected_CheckedChanged(object sender, EventArgs e)
        {
            // _UpdateControls sets this checkbox for sent messages, which reaches this handler
            // when the value changes and turns ShowChecked on.
            PageData.ShowChecked = m_chkUserSelected.Checked;
            m_userList.SetFilter(PageData.FilterUser, PageData.FilterParticipant, PageData.ShowChecked);
        }

        private void m_userList_UserReceiversStateChanged(object sender, EventArgs e)
        {
            // Refreshes the bottom buttons each time a receiver is checked or unchecked in the
            // list.
            UpdateBottomButtons();
        }

        void _SignMessage(Message message)
        {
            if (message == null)
                throw new ArgumentException("Переданное сообщение является null", "message");

            // The server supplies the certificate credentials, the server time for the certificate
            // check and the sign-without-certificate flag.
            var server = MainForm.GetServer(message);

            // If the certificate check fails, nothing is signed and no success message is shown.
            if (!CryptoHelper.CheckCertificate(ParentForm, true, server.ClientCertificateCredentials, server.SysTime))
                return;

            // Files already in state "SIGN" are skipped, so repeating the signing only touches the
            // remaining files.
            foreach (var mf in message.Files)
            {
                if (mf.State != "SIGN")
                    _SignMessageFile(message, mf, server);
            }

            var certificateCredentials = server.ClientCertificateCredentials;

            // Looked up only to word the success message; a null certificate produces the "simple
            // signature without certificate" text.
            var certificate = CryptoHelper.GetLocalCertificate(certificateCredentials);

            // The count shown is Files.Count - 1, so with 3 files the message reports 2 attached
            // files. The same success text is shown even if some files failed to sign, because
            // _SignMessageFile only reports its errors.
            if (_message.Files.Count > 1)
            {
                if (certificate == null)
                    MsgBox.ShowInfoBox(this.ParentForm, $"Сообщение '{message.Subject}' и прикрепленные файлы ({_message.Files.Count - 1}) успешно подписаны простой подписью без сертификата.");
                else
                    MsgBox.ShowInfoBox(this.ParentForm, $"Сообщение '{message.Subject}' и прикрепленные файлы ({_message.Files.Count - 1}) успешно подписаны сертификатом '{certificate.Subject}'.");
            }
            else
            {
                if (certificate == null)
                    MsgBox.ShowInfoBox(this.ParentForm, "Сообщение '" + message.Subject + "' успешно подписано простой подписью без сертификата.");
                else
                    MsgBox.ShowInfoBox(this.ParentForm, "Сообщение '" + message.Subject + "' успешно подписано сертификатом '" + certificate.Subject + "'.");
            }


        }

        /// <summary>
        /// Errors are caught per file, so a failure on one file does not stop _SignMessage from
        /// going on to the next one.
        /// </summary>
        void _SignMessageFile(Message message, MessageFile mf, RemoteServerBase server)
        {
            try
            {
                // Set per file, since each file is compressed, stored and hashed in turn.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // A file with no content is reported and left in its current state, so
                // _MessageShouldBeSigned still returns true and the button keeps offering signing.
                if (mf.Content != null)
                {
                    byte[] signature;

                    // With CanSignWithoutCert the signature is an empty array and no certificate
                    // is used; otherwise the content is signed with the client certificate
                    // credentials.
                    if(server.CanSignWithoutCert)
                        signature = new byte[] {};
                    else
                        signature = CryptoHelper.SignContent(mf.Content, server.ClientCertificateCredentials);

                    // The compressed bytes, not the raw content, are what is stored for transfer,
                    // so the part count and hash below must both come from compressedData.
                    var compressedData = Compression.CompressData(mf.Content);
                    // The compressed bytes are stored in the transfer file store under the
                    // transfer's Guid; only the signature stays on the file object.
                    MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(mf.Transfer.Guid, compressedData);
                    mf.Signature = signature;
                    // The part size is read from settings when the file is signed, so a later
                    // change of the setting needs a re-sign to take effect.
                    mf.Transfer.PartSize = AppSettings.Global.Common.FileUploadPartSize;
                    // Rounds up so a trailing partial part counts as a whole part, e.g. 2500 bytes
                    // with part size 1000 gives 2 + 1 = 3 parts. A part size of zero would throw
                    // here, and the catch below would report it as a signing error.
                    mf.Transfer.TotalPartsCount = compressedData.Length / mf.Transfer.PartSize + (compressedData.Length % mf.Transfer.PartSize > 0 ? 1 : 0);
                    // Resetting the progress counters and ticket makes the file upload again from
                    // the first part after it is re-signed.
                    mf.Transfer.DonePartsCount = 0;
                    mf.Transfer.Ticket = string.Empty;
                    // The hash covers the compressed bytes, matching what was stored for transfer.
                    mf.Transfer.Hash = Hashing.GetHash(compressedData);
                    // The state is set to "SIGN" only after the content and transfer fields are
                    // written, so any exception above leaves the file unsigned and it is picked up
                    // again on the next signing pass.
                    mf.State = "SIGN";
                    // Called after each file so the message's transfer state reflects the newly
                    // signed file.
                    message.AdjustTransferState();
                }
                else
                    MsgBox.ShowErrorBox(ParentForm, "Содержимое файла сообщения отсутствует.");

                // This line is not reached when an exception is thrown, so on failure the cursor
                // is not reset here.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при подписании файла сообщения.", ex);
            }
        }

        /// <summary>
        /// Toggles the four user-related layout items together; the group button and the file list
        /// are not among them, so they stay visible either way.
        /// </summary>
        private void _SetUsersListVisibility(bool visibility) 
        {
            if (visibility)
            {
                lci_userSelectedChk.Visibility = LayoutVisibility.Always;
                lci_userFindString.Visibility = LayoutVisibility.Always;
                lci_participantFindString.Visibility = LayoutVisibility.Always;
                lci_usersList.Visibility = LayoutVisibility.Always;
            }
            else
            {
                lci_userSelectedChk.Visibility = LayoutVisibility.Never;
                lci_userFindString.Visibility = LayoutVisibility.Never;
                lci_participantFindString.Visibility = LayoutVisibility.Never;
                lci_usersList.Visibility = LayoutVisibility.Never;
            }
        }

        /// <summary>
        /// "SENT" is not handled in the "DRFT" branch and gets its own if, so a draft falls through
        /// the second check. Incoming messages hide the user list entirely.
        /// </summary>
        private void _UpdateControls()
        {
            if (_message.MessageType == "DRFT")
            {
                // Shows the "show checked" checkbox for drafts; together with the next line this
                // undoes nothing that the other branches set, because a message keeps its type
                // while the page is open.
                _SetUsersSelectedCheck();
                _SetUsersListVisibility(true);
            }
            if (_message.MessageType == "SENT")
            {
                // Sent messages keep their list but cannot be searched, and ShowChecked is forced
                // on and locked so only the actual receivers are listed.
                EditorHelpers.EnableEditControl(false, m_edtUserFindString, m_edtParticipantFindString);
                m_chkUserSelected.Checked = true;
                m_chkUserSelected.Enabled = false;
            }
            else if(_message.MessageType == "INBX")
            {
                // Hides the checkbox, both search boxes and the user list for incoming messages.
                _SetUsersListVisibility(false);
            }

            // Called for every type, so the button text follows any type change picked up by a
            // reload.
            UpdateBottomRightButton();
        }

        /// <summary>
        /// Currently reached only from the "DRFT" branch, so only its else part runs.
        /// </summary>
        private void _SetUsersSelectedCheck()
        {
            if (_message.MessageType != "DRFT")
            {
                m_chkUserSelected.Checked = true;
                lci_userSelectedChk.Visibility = LayoutVisibility.Never;
            }
            else
            {
                lci_userSelectedChk.Visibility = LayoutVisibility.Always;
            }
        }
        #endregion

        /// <summary>
        /// A message needs signing when any file is not in state "SIGN". A message with no files
        /// returns false and goes straight to sending.
        /// </summary>
        bool _MessageShouldBeSigned(Message message)
        {
            if (message == null)
                throw new ArgumentException("Переданное сообщение является null", "message");

            // The loop does not stop early; for files in states "SIGN", "SIGN" and any other value
            // the result is true.
            bool result = false;

            foreach (MessageFile mf in message.Files)
            {
                if (mf.State != "SIGN")
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// Pending changes are saved before leaving, because the groups page is given only the
        /// message Guid.
        /// </summary>
        private void m_btnFromGroup_Click(object sender, EventArgs e)
        {
            // Commits before navigation, so the groups page works with the stored state of the
            // message.
            _SaveData();
            MainForm.Global.NavigateTo(MessageGroupsPage.NavItem, true, new MessageGroupsPageData(MainForm.GetServer(_message), _message.Guid));
        }

        #region Designer

        /// <summary>
        /// Stays null unless designer components are added, and Dispose disposes it only when it is
        /// set.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Content.UserList m_userList;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Content.MessageFileList m_messageFileList;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutControlGroup;
        private DevExpress.XtraLayout.LayoutControlItem lci_usersList;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraEditors.TextEdit m_edtParticipantFindString;
        private DevExpress.XtraEditors.TextEdit m_edtUserFindString;
        private DevExpress.XtraLayout.LayoutControlItem lci_userFindString;
        private DevExpress.XtraLayout.LayoutControlItem lci_participantFindString;
        private DevExpress.XtraLayout.LayoutControlItem lci_userSelectedChk;
        private DevExpress.XtraEditors.CheckEdit m_chkUserSelected;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnFromGroup;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;

        /// <summary>
        /// Disposes the designer components, then lets the base page release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the layout items and child controls, places them in m_layout inside the base
        /// content panel, and subscribes the handlers for the list, edit, checkbox and button
        /// events.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageDetailsPage));
            this.m_userList = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.UserList();
            this.m_messageFileList = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.MessageFileList();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_btnFromGroup = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_edtParticipantFindString = new DevExpress.XtraEditors.TextEdit();
            this.m_edtUserFindString = new DevExpress.XtraEditors.TextEdit();
            this.m_chkUserSelected = new DevExpress.XtraEditors.CheckEdit();
            this.m_layoutControlGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.lci_usersList = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_userFindString = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_participantFindString = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_userSelectedChk = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtParticipantFindString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUserFindString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkUserSelected.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutControlGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_usersList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_userFindString)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_participantFindString)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_userSelectedChk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_layout);
            // 
            // m_btnRight
            // 
            this.m_btnRight.Text = "Отправить...";
            // 
            // m_userList
            // 
            this.m_userList.Location = new System.Drawing.Point(3, 33);
            this.m_userList.Name = "m_userList";
            this.m_userList.Size = new System.Drawing.Size(898, 215);
            this.m_userList.TabIndex = 0;
            this.m_userList.UserReceiversStateChanged += new System.EventHandler(this.m_userList_UserReceiversStateChanged);
            // 
            // m_messageFileList
            // 
            this.m_messageFileList.Location = new System.Drawing.Point(3, 254);
            this.m_messageFileList.Name = "m_messageFileList";
            this.m_messageFileList.Size = new System.Drawing.Size(898, 179);
            this.m_messageFileList.TabIndex = 1;
            this.m_messageFileList.FileListChanged += new System.EventHandler(this.m_messageFileList_FileListChanged);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.CustomizationFormText = "Тема: ";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem2.Size = new System.Drawing.Size(896, 30);
            this.layoutControlItem2.Text = "Тема: ";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(39, 16);
            this.layoutControlItem2.TextToControlDistance = 5;
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Appearance.Control.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_layout.Appearance.Control.Options.UseFont = true;
            this.m_layout.Controls.Add(this.m_btnFromGroup);
            this.m_layout.Controls.Add(this.m_edtParticipantFindString);
            this.m_layout.Controls.Add(this.m_edtUserFindString);
            this.m_layout.Controls.Add(this.m_userList);
            this.m_layout.Controls.Add(this.m_messageFileList);
            this.m_layout.Controls.Add(this.m_chkUserSelected);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(0, 0);
            this.m_layout.Name = "m_layout";
            this.m_layout.Root = this.m_layoutControlGroup;
            this.m_layout.Size = new System.Drawing.Size(904, 436);
            this.m_layout.TabIndex = 2;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_btnFromGroup
            // 
            this.m_btnFromGroup.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
            this.m_btnFromGroup.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnFromGroup.Flag")));
            this.m_btnFromGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_btnFromGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnFromGroup.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnFromGroup.Location = new System.Drawing.Point(776, 2);
            this.m_btnFromGroup.Name = "m_btnFromGroup";
            this.m_btnFromGroup.ShowToolTips = false;
            this.m_btnFromGroup.Size = new System.Drawing.Size(126, 26);
            this.m_btnFromGroup.TabIndex = 6;
            this.m_btnFromGroup.Text = "   Из группы ...";
            this.m_btnFromGroup.ToolTip = null;
            this.m_btnFromGroup.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
            this.m_btnFromGroup.ToolTipTitle = null;
            this.m_btnFromGroup.Click += new System.EventHandler(this.m_btnFromGroup_Click);
            // 
            // m_edtParticipantFindString
            // 
            this.m_edtParticipantFindString.Location = new System.Drawing.Point(463, 4);
            this.m_edtParticipantFindString.Name = "m_edtParticipantFindString";
            this.m_edtParticipantFindString.Size = new System.Drawing.Size(307, 22);
            this.m_edtParticipantFindString.StyleController = this.m_layout;
            this.m_edtParticipantFindString.TabIndex = 5;
            this.m_edtParticipantFindString.TextChanged += new System.EventHandler(this.m_edtParticipantFindString_TextChanged);
            // 
            // m_edtUserFindString
            // 
            this.m_edtUserFindString.Location = new System.Drawing.Point(123, 4);
            this.m_edtUserFindString.Name = "m_edtUserFindString";
            this.m_edtUserFindString.Size = new System.Drawing.Size(273, 22);
            this.m_edtUserFindString.StyleController = this.m_layout;
            this.m_edtUserFindString.TabIndex = 4;
            this.m_edtUserFindString.TextChanged += new System.EventHandler(this.m_edtUserFindString_TextChanged);
            // 
            // m_chkUserSelected
            // 
            this.m_chkUserSelected.Location = new System.Drawing.Point(4, 4);
            this.m_chkUserSelected.Margin = new System.Windows.Forms.Padding(0);
            this.m_chkUserSelected.Name = "m_chkUserSelected";
            this.m_chkUserSelected.Properties.Caption = "";
            this.m_chkUserSelected.Size = new System.Drawing.Size(23, 19);
            this.m_chkUserSelected.StyleController = this.m_layout;
            this.m_chkUserSelected.TabIndex = 6;
            this.m_chkUserSelected.ToolTip = "Показать получателей сообщения";
            this.m_chkUserSelected.CheckedChanged += new System.EventHandler(this.m_chkUserSelected_CheckedChanged);
            // 
            // m_layoutControlGroup
            // 
            this.m_layoutControlGroup.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_layoutControlGroup.AppearanceGroup.Options.UseFont = true;
            this.m_layoutControlGroup.CustomizationFormText = "layoutControlGroup1";
            this.m_layoutControlGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.m_layoutControlGroup.GroupBordersVisible = false;
            this.m_layoutControlGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lci_usersList,
            this.layoutControlItem3,
            this.lci_userFindString,
            this.lci_participantFindString,
            this.lci_userSelectedChk,
            this.layoutControlItem1});
            this.m_layoutControlGroup.Location = new System.Drawing.Point(0, 0);
            this.m_layoutControlGroup.Name = "m_layoutControlGroup";
            this.m_layoutControlGroup.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.m_layoutControlGroup.Size = new System.Drawing.Size(904, 436);
            this.m_layoutControlGroup.Text = "m_layoutControlGroup";
            this.m_layoutControlGroup.TextVisible = false;
            // 
            // lci_usersList
            // 
            this.lci_usersList.Control = this.m_userList;
            this.lci_usersList.CustomizationFormText = "layoutControlItem1";
            this.lci_usersList.Location = new System.Drawing.Point(0, 30);
            this.lci_usersList.Name = "lci_usersList";
            this.lci_usersList.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.lci_usersList.Size = new System.Drawing.Size(904, 221);
            this.lci_usersList.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 3, 3);
            this.lci_usersList.Text = "lci_usersList";
            this.lci_usersList.TextSize = new System.Drawing.Size(0, 0);
            this.lci_usersList.TextToControlDistance = 0;
            this.lci_usersList.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.m_messageFileList;
            this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 251);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem3.Size = new System.Drawing.Size(904, 185);
            this.layoutControlItem3.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 3, 3);
            this.layoutControlItem3.Text = "layoutControlItem3";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextToControlDistance = 0;
            this.layoutControlItem3.TextVisible = false;
            // 
            // lci_userFindString
            // 
            this.lci_userFindString.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lci_userFindString.AppearanceItemCaption.Options.UseFont = true;
            this.lci_userFindString.Control = this.m_edtUserFindString;
            this.lci_userFindString.CustomizationFormText = "Пользователь:";
            this.lci_userFindString.Location = new System.Drawing.Point(31, 0);
            this.lci_userFindString.Name = "lci_userFindString";
            this.lci_userFindString.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.lci_userFindString.Size = new System.Drawing.Size(369, 30);
            this.lci_userFindString.Text = "Пользователь";
            this.lci_userFindString.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.lci_userFindString.TextSize = new System.Drawing.Size(83, 16);
            this.lci_userFindString.TextToControlDistance = 5;
            // 
            // lci_participantFindString
            // 
            this.lci_participantFindString.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lci_participantFindString.AppearanceItemCaption.Options.UseFont = true;
            this.lci_participantFindString.Control = this.m_edtParticipantFindString;
            this.lci_participantFindString.CustomizationFormText = "Участник:";
            this.lci_participantFindString.Location = new System.Drawing.Point(400, 0);
            this.lci_participantFindString.Name = "lci_participantFindString";
            this.lci_participantFindString.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.lci_participantFindString.Size = new System.Drawing.Size(374, 30);
            this.lci_participantFindString.Text = "Участник";
            this.lci_participantFindString.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.lci_participantFindString.TextSize = new System.Drawing.Size(54, 16);
            this.lci_participantFindString.TextToControlDistance = 5;
            // 
            // lci_userSelectedChk
            // 
            this.lci_userSelectedChk.Control = this.m_chkUserSelected;
            this.lci_userSelectedChk.CustomizationFormText = "layoutControlItem6";
            this.lci_userSelectedChk.Location = new System.Drawing.Point(0, 0);
            this.lci_userSelectedChk.MaxSize = new System.Drawing.Size(0, 29);
            this.lci_userSelectedChk.MinSize = new System.Drawing.Size(31, 29);
            this.lci_userSelectedChk.Name = "lci_userSelectedChk";
            this.lci_userSelectedChk.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.lci_userSelectedChk.Size = new System.Drawing.Size(31, 30);
            this.lci_userSelectedChk.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lci_userSelectedChk.Text = "lci_userSelectedChk";
            this.lci_userSelectedChk.TextSize = new System.Drawing.Size(0, 0);
            this.lci_userSelectedChk.TextToControlDistance = 0;
            this.lci_userSelectedChk.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_btnFromGroup;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(774, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(130, 30);
            this.layoutControlItem1.Text = "layoutControlItem1";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            // 
            // MessageDetailsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "MessageDetailsPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtParticipantFindString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUserFindString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkUserSelected.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutControlGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_usersList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_userFindString)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_participantFindString)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_userSelectedChk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
