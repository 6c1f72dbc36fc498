/*
 * Backs a desktop page where a message's receivers and attached files are edited, signed, sent or
 * answered, depending on the message's MessageType code ("DRFT", "SENT" or "INBX"). Init must run
 * first: it opens one UnitOfWork that the message, the users and any receivers added from a group
 * all share, and every later save commits that same unit. Control events (file list changes,
 * receiver ticks, filter edits) push state into the page data or the unit and then refresh the
 * bottom buttons. The right button branches on the message type and the file signing states, while
 * the left button and the group button commit before navigating away.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Xpo;

using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Client.Helpers;

using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.CommonData;
using DRAMEVAN.Reporting.Client.Desk.Forms;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal partial class MessageDetailsPage : BasePageControl
    {
        // Элемент навигации для текущей страницы
        internal static NavigationItem NavItem = new NavigationItem("MessageDetailsPage",
                                                                    "Переписка",
                                                                    "Выберите получателей сообщения и прикрепите необходимые файлы",
                                                                    CommonData.Properties.Resources.mail_up_64);
        // Данные сообщения
        Message _message;
        // Создание транзакции для сессии
        UnitOfWork _messagesUoW;
        // Список всех получателей
        XPCollection<User> _users;



        #region Свойства

        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        internal MessageDetailsPageData PageData
        {
            get { return base.PageData as MessageDetailsPageData; }
        }

        #endregion



        #region Конструкторы

        public MessageDetailsPage()
        {
            this.InitializeComponent();
        }

        #endregion



        /// <summary>
        /// Order matters here: the unit of work must exist before the message and users are loaded
        /// into it, and group receivers are merged into the message before m_userList.Init so the
        /// list starts with them already ticked. Throws ArgumentException when the page data is of
        /// another type or the message guid finds no record.
        /// </summary>
        internal override void Init(object pageData)
        {
            base.Init(pageData);

            if (this.PageData == null)
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

            _messagesUoW = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork();

            // Messages
            _message = MainForm.Global.DataAccess.LoadObject<Message>(_messagesUoW, this.PageData.MessageGuid);
            if (_message == null)
                throw new ArgumentException("Передано неизвестное сообщение.");


            // Users
            _users = MainForm.Global.DataAccess.LoadObjects<User>(_messagesUoW, "ServerGuid", _message.ServerGuid);

            // Users
            var opt = new Controls.Content.UserListOptions();
            // The receiver list stays editable only for "DRFT"; any other type gets a read-only
            // list.
            opt.Enabled = _message.MessageType == "DRFT";
            opt.ServerUserCode = this.PageData.Server.Login;

            // Get receivers from group
            if (this.PageData.Group != null)
                this._InitReceiversFromGroup();

            m_userList.Init(_users, _message.Receivers, opt);
            m_messageFileList.Init(_message);
            this._UpdateControls();


            // Bottom buttons
            this.UpdateBottomButtons();
        }


        #region Обработчики событий элементов управления

        /// <summary>
        /// The DesignMode check keeps the runtime colour and image out of the designer surface.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignMode == false)
            {
                m_btnFromGroup.BackColor = Color.DarkOrange;
                m_btnFromGroup.Image = CommonData.Properties.Resources.add_users_16;
            }
        }

        /// <summary>
        /// Commits only when the shared unit of work holds an open transaction. It returns true
        /// both after a commit and when there was nothing to commit. A failed commit is logged and
        /// shown to the user, and the exception is then rethrown to the caller.
        /// </summary>
        private bool _SaveData()
        {
            if (_messagesUoW.InTransaction)
            {
                try
                {
                    _messagesUoW.CommitTransaction();
                }
                catch (Exception exc)
                {
                    ApplicationLogger.Error(Errors.FormatError(exc));
                    MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении деталей сообщения.", exc);
                    throw;
                }
                return true;
            }
            else
                return true;
        }

        /// <summary>
        /// Loads the group's users by Guid into the page's unit of work and appends each one the
        /// message does not already hold, so calling it twice adds no duplicates.
        /// </summary>
        private void _InitReceiversFromGroup()
        {
            var receivers = MainForm.Global.DataAccess.LoadObjects<User>(_messagesUoW, "Guid", this.PageData.Group.GetUsersGuids().ToArray());

            foreach (var receiver in receivers)
            {
                if (_message.Receivers.IndexOf(receiver) == -1)
                    _message.Receivers.Add(receiver);
            }
        }

        /// <summary>
        /// Picks the right button's caption and colour: "INBX" gives the reply caption, a message
        /// with any unsigned file gives the sign caption, and anything else gives the send caption
        /// with the default colour. The button stays enabled only for "DRFT" and "INBX". The image
        /// is set even when Init has not yet loaded a message.
        /// </summary>
        protected override void UpdateBottomRightButton()
        {
            if (_message != null)
            {
                m_btnRight.Enabled = _message.MessageType == "DRFT" ||
                                     _message.MessageType == "INBX";

                if (_message.MessageType == "INBX")
                {
                    m_btnRight.Text = "Ответить...";
                    m_btnRight.BackColor = Color.DarkOrange;
                }
                else
                {
                    if (this._MessageShouldBeSigned(_message) == true)
                    {

                        m_btnRight.Text = "Подписать";
                        m_btnRight.BackColor = Color.DarkOrange;
                    }
                    else
                    {
                        m_btnRight.Text = "Отправить...";
                        m_btnRight.BackColor = RightBottomButtonBackColor;
                    }
                }
            }

            m_btnRight.Image = CommonData.Properties.Resources.symbol_upload_20_75;
        }

        /// <summary>
        /// Commits the file change at once, then re-evaluates the bottom buttons, because adding a
        /// file can move the right button from send back to sign.
        /// </summary>
        private void m_messageFileList_FileListChanged(object sender, EventArgs e)
        {
            _SaveData();
            this.UpdateBottomButtons();
        }

        /// <summary>
        /// Пользователь нажал кнопку "Назад".
        /// </summary>
        protected override void OnLeftButtonClick()
        {
            _SaveData();
            MainForm.Global.NavigateBack();
        }

        /// <summary>
        /// For a draft, the first press signs every unsigned file, and only after that does a later
        /// press send. Sending refuses an empty receiver list. After signing or sending, the
        /// message is reloaded from storage so its new type and file states drive _UpdateControls.
        /// </summary>
        protected override void OnRightButtonClick()
        {
            if (_message.MessageType == "DRFT")
            {
                if (_message.MessageType == "SENT")
                {
                    MsgBox.ShowInfoBox(ParentForm, "Сообщение уже был отправлено ранее.");
                    return;
                }

                if (this._MessageShouldBeSigned(_message) == true)
                {
                    this._SignMessage(_message);
                    // Save message
                    if (this._SaveData() == false)
                        return;

                    _message.Reload();
                    this._UpdateControls();
                }
                else
                {
                    if ((_message.Receivers == null) || (_message.Receivers.Count == 0))
                    {
                        MsgBox.ShowErrorBox(this.ParentForm, "Нельзя отправить сообщение, для которого не указано ни одного получателя.");
                        return;
                    }

                    try
                    {

                        // Отправить
                        UploadMessageForm.Execute(ParentForm, _message.Guid);
                        _message.Reload();
                        this._UpdateControls();
                    }
                    catch (Exception exc)
                    {
                        ApplicationLogger.Error(Errors.FormatError(exc));
                        MsgBox.ShowErrorBox(ParentForm, "Ошибка при отправке сообщения.", exc);
                    }
                }
            }
            else
            {
                // The reply is created in the same unit of work and committed before navigation,
                // so MessagePage can load it by its guid.
                if (_message.MessageType == "INBX")
                {
                    // Ответить
                    var replyMessage = MessagePage.CreateReplyMessage(_messagesUoW, _message);
                    _messagesUoW.CommitTransaction();

                    MainForm.Global.NavigateTo(MessagePage.NavItem,
                                               true,
                                               new MessagePageData(replyMessage.Guid, MainForm.Global.ServerManager.GetServer(replyMessage.ServerGuid)));
                }
            }
        }

        /// <summary>
        /// All three filter handlers store their own value in PageData and then reapply the full
        /// trio, so a change to one filter keeps the other two in force.
        /// </summary>
        private void m_edtUserFindString_TextChanged(object sender, EventArgs e)
        {
            this.PageData.SetFilterUser(m_edtUserFindString.Text);
            this.m_userList.SetFilter(this.PageData.FilterUser, this.PageData.FilterParticipant, this.PageData.ShowChecked);
        }

        private void m_edtParticipantFindString_TextChanged(object sender, EventArgs e)
        {
            this.PageData.SetFilterParticipant(m_edtParticipantFindString.Text);
            this.m_userList.SetFilter(this.PageData.FilterUser, this.PageData.FilterParticipant, this.PageData.ShowChecked);
        }
        private void m_chkUserSelected_CheckedChanged(object sender, EventArgs e)
        {
            this.PageData.ShowChecked = m_chkUserSelected.Checked;
            this.m_userList.SetFilter(this.PageData.FilterUser, this.PageData.FilterParticipant, this.PageData.ShowChecked);
        }

        private void m_userList_UserReceiversStateChanged(object sender, EventArgs e)
        {
            this.UpdateBottomButtons();
        }

        /// <summary>
        /// Both certificate checks run before any file is touched; if either returns false the
        /// method returns without signing anything and shows no success message. Files already in
        /// state "SIGN" are skipped, so a repeated call signs only what remains.
        /// </summary>
        private void _SignMessage(Message message)
        {
            if (message == null)
                throw new ArgumentException("Переданное сообщение является null", "message");

            API.RemoteServerBase server = MainForm.Global.ServerManager.GetServer(message.ServerGuid);

            if (API.Misc.CryptoHelper.CheckCertificate(this.ParentForm, true, server.ClientCertificateDN, server.ClientCertificateSerial) == false)
                return;

            if (API.Misc.CryptoHelper.CheckCertificate(this.ParentForm, false, server.ServerCertificateDN, server.ServerCertificateSerial) == false)
                return;

            foreach (var messageFile in message.Files)
            {
                if (messageFile.State != "SIGN")
                    this._SignMessageFile(message, messageFile, server.ClientCertificateDN, server.ServerCertificateDN, server.ClientCertificateSerial);
            }

            // The attachment count in the message is Files.Count minus one: with 3 files it
            // reports 2 attached files.
            if (_message.Files.Count > 1)
                MsgBox.ShowInfoBox(this.ParentForm, string.Format("Сообщение '{0}' и прикрепленные файлы ({1}) успешно подписано сертификатом '{2}'.", message.Subject, _message.Files.Count - 1, server.ClientCertificateDN));
            else
                MsgBox.ShowInfoBox(this.ParentForm, string.Format("Сообщение '{0}' успешно подписано сертификатом '{1}'.", message.Subject, server.ClientCertificateDN));
        }

        /// <summary>
        /// Compresses the file content, encrypts and signs it, writes the result to the transfer
        /// store, and then resets the transfer so the upload starts over from part zero with a
        /// fresh hash. A file with null content is reported and left unsigned. Any exception is
        /// logged and shown here and is not rethrown, so the caller goes on with the next file.
        /// </summary>
        private void _SignMessageFile(Message message, MessageFile mf, string clientCertDN, string serverCertDN, byte[] serial)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (mf.Content != null)
                {
                    // Сжать
                    byte[] contentTmp = Tools.Common.FileManagement.Compression.CompressData((byte[])mf.Content);

                    // шифрация + подпись
                    byte[] signature;
                    contentTmp = API.Misc.CryptoHelper.EncryptAndSignContent(contentTmp, clientCertDN, serverCertDN, out signature, serial);

                    // Записать контент в хранилище, чтобы в том числе обновить контент файла
                    MainForm.Global.FileStoreRepository.TranferFileStore.SetContent(mf.Transfer.Guid, contentTmp);

                    mf.Signature = signature;


                    mf.Transfer.PartSize = API.Misc.AppSettings.Global.Common.FileUploadPartSize;
                    // Ceiling division: 2500 bytes with a part size of 1000 gives 2 + 1 = 3 parts,
                    // exactly 2000 bytes gives 2 parts, and empty content gives 0 parts.
                    mf.Transfer.TotalPartsCount = (contentTmp.Length / mf.Transfer.PartSize) + ((contentTmp.Length % mf.Transfer.PartSize > 0) ? 1 : 0);
                    mf.Transfer.DonePartsCount = 0;
                    mf.Transfer.Ticket = String.Empty;
                    mf.Transfer.Hash = Tools.Common.FileManagement.Hashing.GetHash(contentTmp);
                    mf.State = "SIGN";
                    message.AdjustTransferState();
                }
                else
                {
                    MsgBox.ShowErrorBox(this.ParentForm, "Содержимое файла сообщения отсутствует.");
                }

                Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                ApplicationLogger.Error(Errors.FormatError(exc));

                MsgBox.ShowErrorBox(this.ParentForm, "Ошибка при подписании файла сообщения.", exc);
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Shows or hides the checkbox, both filter editors and the receiver list together as one
        /// block.
        /// </summary>
        private void _SetUsersListVisibility(bool visibility)
        {
            if (visibility == true)
            {
                lci_userSelectedChk.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                lci_userFindString.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                lci_participantFindString.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                lci_usersList.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            }
            else
            {
                lci_userSelectedChk.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                lci_userFindString.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                lci_participantFindString.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                lci_usersList.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            }
        }


        /// <summary>
        /// Установить в соответствии со значением в данных страницы.
        /// </summary>
        private void _UpdateControls()
        {
            if (_message.MessageType == "DRFT")
            {
                this._SetUsersSelectedCheck();
                _SetUsersListVisibility(true);
            }
            else if (_message.MessageType == "SENT")
            {
                EditorHelpers.EnableEditControl(false, m_edtUserFindString, m_edtParticipantFindString);
                m_chkUserSelected.Checked = true;
                m_chkUserSelected.Enabled = false;
                m_messageFileList.Enabled = false;
                m_userList.Enabled = false;
            }
            else if (_message.MessageType == "INBX")
            {
                _SetUsersListVisibility(false);
            }
            
            this.UpdateBottomRightButton();
        }

        /// <summary>
        /// Outside "DRFT" the receivers-only filter is forced on and its checkbox hidden; for a
        /// draft the checkbox stays visible and keeps the user's choice.
        /// </summary>
        private void _SetUsersSelectedCheck()
        {
            if (_message.MessageType != "DRFT")
            {
                m_chkUserSelected.Checked = true;
                lci_userSelectedChk.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            }
            else
                lci_userSelectedChk.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
        }

        /// <summary>
        /// True when at least one file is not in state "SIGN". A message with no files yields
        /// false, so it goes straight to the send path.
        /// </summary>
        private bool _MessageShouldBeSigned(Message message)
        {
            if (message == null)
                throw new ArgumentException("Переданное сообщение является null", "message");

            bool result = false;
            foreach (var mFile in message.Files)
            {
                if (mFile.State != "SIGN")
                    result = true;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Commits pending edits, then opens the group selection page with this message's server
        /// and guid.
        /// </summary>
        private void m_btnFromGroup_Click(object sender, EventArgs e)
        {
            this._SaveData();

            MainForm.Global.NavigateTo(Messages.MessageGroupsPage.NavItem,
                                       true,
                                       new MessageGroupsPageData(MainForm.Global.ServerManager.GetServer(_message.ServerGuid), _message.Guid));
        }
    }
}
