using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Messages
{
    /// <summary>
    /// Группы получателей сообщений: выбор группы, ее состав (пользователи сервера сообщения),
    /// создание и удаление групп. Выбранная группа возвращается на страницу деталей сообщения, где ее
    /// пользователи добавляются в получатели.
    /// </summary>
    internal class MessageGroupsPage : BasePageControl
    {
        #region Fields & Properties

        internal static NavigationItem NavItem = new NavigationItem("MessageGroupsPage", "Группы получателей", "Выберите группу получателей сообщения или измените ее состав", Resources.mail_up_64);

        internal override NavigationItem ThisNavItem { get { return NavItem; } }

        internal MessageGroupsPageData PageData { get { return base.PageData as MessageGroupsPageData; } }

        internal override Color RightBottomButtonBackColor { get { return Color.Green; } }

        private UnitOfWork _messagesUoW;
        private Message _message;
        private XPCollection<User> _users;
        private XPCollection<User> _groupUsers;
        private bool _preventGroupChanging;

        private MessageUserGroup CurrentGroup
        {
            get { return m_cmbGroup.SelectedItem as MessageUserGroup; }
        }

        #endregion

        public MessageGroupsPage()
        {
            InitializeComponent();
        }

        internal override void Init(object pageData)
        {
            base.Init(pageData);

            // PageData is null when the page data is not a MessageGroupsPageData.
            if (PageData == null)
                throw new ArgumentException("Данные для страницы имеют неизвестный формат.");

            _messagesUoW = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork();
            _message = MainForm.Global.DataAccess.LoadObject<Message>(_messagesUoW, PageData.MessageGuid);
            if (_message == null)
                throw new ArgumentException("Передано неизвестное сообщение.");

            // Only users of the message's server are loaded. Membership editing is limited to
            // them.
            _users = MainForm.Global.DataAccess.LoadObjects<User>(_messagesUoW, "ServerGuid", _message.ServerGuid);

            // Groups are filled first so m_userList is initialised before the filter editors below
            // are set. Their TextChanged and CheckedChanged handlers call m_userList.SetFilter.
            _FillGroups(null);

            m_edtUserFindString.Text = PageData.RawFilterUser;
            m_edtParticipantFindString.Text = PageData.RawFilterParticipant;
            m_chkUserSelected.Checked = PageData.ShowChecked;

            UpdateBottomButtons();
        }

        #region Groups

        /// <summary>
        /// Заполнить список групп и выбрать группу toSelect (или первую).
        /// </summary>
        private void _FillGroups(MessageUserGroup toSelect)
        {
            var groups = new XPCollection<MessageUserGroup>(_messagesUoW).OrderBy(g => g.Name).ToList();

            // Without this flag, SelectedIndexChanged would call _ShowGroup for each intermediate
            // state while the items are cleared, added and selected. It stays set only during the
            // refill, so _ShowGroup runs once below with the final selection.
            _preventGroupChanging = true;
            try
            {
                m_cmbGroup.Properties.Items.Clear();
                foreach (var group in groups)
                    m_cmbGroup.Properties.Items.Add(group);
                // Falls back to the first group by name, or to none when there are no groups.
                m_cmbGroup.SelectedItem = toSelect ?? groups.FirstOrDefault();
            }
            finally
            {
                _preventGroupChanging = false;
            }

            _ShowGroup();
        }

        /// <summary>
        /// Показать состав выбранной группы.
        /// </summary>
        private void _ShowGroup()
        {
            var group = CurrentGroup;
            // With no group, an empty guid list is passed and the list is shown disabled.
            var guids = group == null ? new string[0] : group.GetUsersGuids().ToArray();
            _groupUsers = MainForm.Global.DataAccess.LoadObjects<User>(_messagesUoW, "Guid", guids);

            m_edtGroupName.Text = group == null ? string.Empty : group.Name;
            m_edtGroupName.Enabled = group != null;
            m_btnDeleteGroup.Enabled = group != null;

            var options = new UserListOptions
            {
                Enabled = group != null,
                ReadOnly = false,
                ServerUserCode = PageData.Server.Login
            };
            m_userList.Init(_users, _groupUsers, options);
            // Init resets the list, so the stored filters are applied again after it.
            m_userList.SetFilter(PageData.FilterUser, PageData.FilterParticipant, PageData.ShowChecked);

            UpdateBottomRightButton();
        }

        /// <summary>
        /// Состав группы по отметкам списка: пользователи сервера сообщения добавляются и удаляются,
        /// пользователи других серверов в группе остаются.
        /// </summary>
        private void _SaveGroupUsers()
        {
            var group = CurrentGroup;
            if (group == null)
                return;

            var serverUsers = new HashSet<string>(_users.Select(u => u.Guid));
            var selected = new HashSet<string>(_groupUsers.Select(u => u.Guid));

            // Iterates a copy, because entries are removed from group.Users inside the loop.
            foreach (var groupUser in group.Users.ToList())
            {
                // Only users of the message's server can be removed, since only they appear in the
                // list. Example: the group holds A (this server) and X (another server) and only B
                // is checked. A is removed, X stays and B is added below.
                if (serverUsers.Contains(groupUser.Guid) && !selected.Contains(groupUser.Guid))
                    group.Users.Remove(groupUser);
            }

            foreach (var guid in selected)
            {
                // Skips guids already in the group so no member is added twice.
                if (group.GetUser(guid) != null)
                    continue;
                // Reuses the MessageUser with this key if the unit of work finds one, otherwise
                // creates it in the same unit of work.
                var messageUser = _messagesUoW.GetObjectByKey<MessageUser>(guid) ?? new MessageUser(_messagesUoW) { Guid = guid };
                group.Users.Add(messageUser);
            }
        }

        /// <summary>
        /// Сохраняет изменения групп. Ошибка сохранения показывается и передается дальше.
        /// </summary>
        private void _SaveData()
        {
            // Returns without committing when the unit of work is not in a transaction.
            if (!_messagesUoW.InTransaction)
                return;

            try
            {
                _messagesUoW.CommitTransaction();
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
                MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении групп получателей.", ex);
                // Rethrows after the message box so callers stop. CanLeave does not return and
                // OnRightButtonClick does not navigate when the commit fails.
                throw;
            }
        }

        #endregion

        #region Overrides

        public override bool CanLeave()
        {
            // Changes are saved on every exit from the page, and a failed save throws out of
            // CanLeave.
            _SaveData();
            return base.CanLeave();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode)
            {
                m_btnNewGroup.BackColor = Color.Green;
                m_btnDeleteGroup.BackColor = Color.DarkRed;
            }
        }

        protected override void UpdateBottomLeftButton()
        {
            // The left button is never enabled on this page.
            m_btnLeft.Enabled = false;
        }

        protected override void UpdateBottomRightButton()
        {
            m_btnRight.Text = "Выбрать";
            // A group is required to choose one.
            m_btnRight.Enabled = CurrentGroup != null;
        }

        protected override void OnRightButtonClick()
        {
            var group = CurrentGroup;
            if (group == null)
                return;

            // Group changes are saved before navigating, and a failed save stops the navigation.
            _SaveData();
            MainForm.Global.NavigateTo(MessageDetailsPage.NavItem, true, new MessageDetailsPageData(_message.Guid, PageData.Server, group));
        }

        #endregion

        #region Event handlers

        private void m_cmbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_preventGroupChanging)
                return;
            _ShowGroup();
        }

        private void m_edtGroupName_TextChanged(object sender, EventArgs e)
        {
            var group = CurrentGroup;
            // TextChanged also fires when _ShowGroup fills the name, so an unchanged name is not
            // assigned again.
            if (group == null || group.Name == m_edtGroupName.Text)
                return;
            group.Name = m_edtGroupName.Text;
        }

        private void m_edtGroupName_Leave(object sender, EventArgs e)
        {
            // The list is refilled so the renamed group shows under its new name and order.
            var group = CurrentGroup;
            if (group != null)
                _FillGroups(group);
        }

        /// <summary>
        /// Новая группа сразу получает получателей сообщения, выбранных на сервере сообщения.
        /// </summary>
        private void m_btnNewGroup_Click(object sender, EventArgs e)
        {
            var group = new MessageUserGroup(_messagesUoW)
            {
                Guid = Guid.NewGuid().ToString("D"),
                Name = "Новая группа"
            };
            // Only receivers from the message's server are copied, the same set of users the list
            // can show.
            foreach (User receiver in _message.Receivers)
            {
                if (receiver.ServerGuid != _message.ServerGuid)
                    continue;
                var messageUser = _messagesUoW.GetObjectByKey<MessageUser>(receiver.Guid) ?? new MessageUser(_messagesUoW) { Guid = receiver.Guid };
                group.Users.Add(messageUser);
            }

            // Refills the list and selects the new group, which shows its members in the list.
            _FillGroups(group);
            m_edtGroupName.Focus();
            m_edtGroupName.SelectAll();
        }

        private void m_btnDeleteGroup_Click(object sender, EventArgs e)
        {
            var group = CurrentGroup;
            if (group == null)
                return;
            if (!MsgBox.ShowYesNoConfirmBox(ParentForm, "Удалить группу '" + group.Name + "'?"))
                return;

            group.Delete();
            // After deletion the first remaining group is selected. With none left, the name,
            // delete and choose controls are disabled.
            _FillGroups(null);
        }

        private void m_userList_UserReceiversStateChanged(object sender, EventArgs e)
        {
            // Each check change rewrites the group's membership in the unit of work at once. It is
            // committed only by _SaveData.
            _SaveGroupUsers();
        }

        private void m_edtUserFindString_TextChanged(object sender, EventArgs e)
        {
            PageData.SetFilterUser(m_edtUserFindString.Text);
            m_userList.SetFilter(PageData.FilterUser, PageData.FilterParticipant, PageData.ShowChecked);
        }

        private void m_edtParticipantFindString_TextChanged(object sender, EventArgs e)
        {
            PageData.SetFilterParticipant(m_edtParticipantFindString.Text);
            m_userList.SetFilter(PageData.FilterUser, PageData.FilterParticipant, PageData.ShowChecked);
        }

        private void m_chkUserSelected_CheckedChanged(object sender, EventArgs e)
        {
            PageData.ShowChecked = m_chkUserSelected.Checked;
            m_userList.SetFilter(PageData.FilterUser, PageData.FilterParticipant, PageData.ShowChecked);
        }

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private PanelControl m_panelGroup;
        private LabelControl m_lblGroup;
        private ComboBoxEdit m_cmbGroup;
        private LabelControl m_lblGroupName;
        private TextEdit m_edtGroupName;
        private XtraGlassButton m_btnNewGroup;
        private XtraGlassButton m_btnDeleteGroup;
        private LabelControl m_lblUserFindString;
        private TextEdit m_edtUserFindString;
        private LabelControl m_lblParticipantFindString;
        private TextEdit m_edtParticipantFindString;
        private CheckEdit m_chkUserSelected;
        private UserList m_userList;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_panelGroup = new DevExpress.XtraEditors.PanelControl();
            this.m_lblGroup = new DevExpress.XtraEditors.LabelControl();
            this.m_cmbGroup = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_lblGroupName = new DevExpress.XtraEditors.LabelControl();
            this.m_edtGroupName = new DevExpress.XtraEditors.TextEdit();
            this.m_btnNewGroup = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnDeleteGroup = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_lblUserFindString = new DevExpress.XtraEditors.LabelControl();
            this.m_edtUserFindString = new DevExpress.XtraEditors.TextEdit();
            this.m_lblParticipantFindString = new DevExpress.XtraEditors.LabelControl();
            this.m_edtParticipantFindString = new DevExpress.XtraEditors.TextEdit();
            this.m_chkUserSelected = new DevExpress.XtraEditors.CheckEdit();
            this.m_userList = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.UserList();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelGroup)).BeginInit();
            this.m_panelGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cmbGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtGroupName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUserFindString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtParticipantFindString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkUserSelected.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_userList);
            this.m_panelContent.Controls.Add(this.m_panelGroup);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            // 
            // m_panelGroup
            // 
            this.m_panelGroup.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_panelGroup.Controls.Add(this.m_chkUserSelected);
            this.m_panelGroup.Controls.Add(this.m_edtParticipantFindString);
            this.m_panelGroup.Controls.Add(this.m_lblParticipantFindString);
            this.m_panelGroup.Controls.Add(this.m_edtUserFindString);
            this.m_panelGroup.Controls.Add(this.m_lblUserFindString);
            this.m_panelGroup.Controls.Add(this.m_btnDeleteGroup);
            this.m_panelGroup.Controls.Add(this.m_btnNewGroup);
            this.m_panelGroup.Controls.Add(this.m_edtGroupName);
            this.m_panelGroup.Controls.Add(this.m_lblGroupName);
            this.m_panelGroup.Controls.Add(this.m_cmbGroup);
            this.m_panelGroup.Controls.Add(this.m_lblGroup);
            this.m_panelGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panelGroup.Location = new System.Drawing.Point(4, 4);
            this.m_panelGroup.Name = "m_panelGroup";
            this.m_panelGroup.Size = new System.Drawing.Size(896, 66);
            this.m_panelGroup.TabIndex = 0;
            // 
            // m_lblGroup
            // 
            this.m_lblGroup.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblGroup.Appearance.Options.UseFont = true;
            this.m_lblGroup.Location = new System.Drawing.Point(4, 8);
            this.m_lblGroup.Name = "m_lblGroup";
            this.m_lblGroup.Size = new System.Drawing.Size(50, 16);
            this.m_lblGroup.TabIndex = 0;
            this.m_lblGroup.Text = "Группа";
            // 
            // m_cmbGroup
            // 
            this.m_cmbGroup.Location = new System.Drawing.Point(90, 4);
            this.m_cmbGroup.Name = "m_cmbGroup";
            this.m_cmbGroup.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_cmbGroup.Properties.Appearance.Options.UseFont = true;
            this.m_cmbGroup.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cmbGroup.Size = new System.Drawing.Size(250, 22);
            this.m_cmbGroup.TabIndex = 1;
            this.m_cmbGroup.SelectedIndexChanged += new System.EventHandler(this.m_cmbGroup_SelectedIndexChanged);
            // 
            // m_lblGroupName
            // 
            this.m_lblGroupName.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblGroupName.Appearance.Options.UseFont = true;
            this.m_lblGroupName.Location = new System.Drawing.Point(350, 8);
            this.m_lblGroupName.Name = "m_lblGroupName";
            this.m_lblGroupName.Size = new System.Drawing.Size(70, 16);
            this.m_lblGroupName.TabIndex = 2;
            this.m_lblGroupName.Text = "Название";
            // 
            // m_edtGroupName
            // 
            this.m_edtGroupName.Location = new System.Drawing.Point(424, 4);
            this.m_edtGroupName.Name = "m_edtGroupName";
            this.m_edtGroupName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtGroupName.Properties.Appearance.Options.UseFont = true;
            this.m_edtGroupName.Size = new System.Drawing.Size(200, 22);
            this.m_edtGroupName.TabIndex = 3;
            this.m_edtGroupName.TextChanged += new System.EventHandler(this.m_edtGroupName_TextChanged);
            this.m_edtGroupName.Leave += new System.EventHandler(this.m_edtGroupName_Leave);
            // 
            // m_btnNewGroup
            // 
            this.m_btnNewGroup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnNewGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnNewGroup.Image = Resources.add_users_16;
            this.m_btnNewGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnNewGroup.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnNewGroup.Location = new System.Drawing.Point(632, 2);
            this.m_btnNewGroup.Name = "m_btnNewGroup";
            this.m_btnNewGroup.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnNewGroup.Size = new System.Drawing.Size(130, 26);
            this.m_btnNewGroup.TabIndex = 4;
            this.m_btnNewGroup.Text = "     Новая группа";
            this.m_btnNewGroup.Click += new System.EventHandler(this.m_btnNewGroup_Click);
            // 
            // m_btnDeleteGroup
            // 
            this.m_btnDeleteGroup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnDeleteGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnDeleteGroup.Image = Resources.remove_user_16;
            this.m_btnDeleteGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnDeleteGroup.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnDeleteGroup.Location = new System.Drawing.Point(766, 2);
            this.m_btnDeleteGroup.Name = "m_btnDeleteGroup";
            this.m_btnDeleteGroup.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnDeleteGroup.Size = new System.Drawing.Size(126, 26);
            this.m_btnDeleteGroup.TabIndex = 5;
            this.m_btnDeleteGroup.Text = "     Удалить...";
            this.m_btnDeleteGroup.Click += new System.EventHandler(this.m_btnDeleteGroup_Click);
            // 
            // m_lblUserFindString
            // 
            this.m_lblUserFindString.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblUserFindString.Appearance.Options.UseFont = true;
            this.m_lblUserFindString.Location = new System.Drawing.Point(4, 40);
            this.m_lblUserFindString.Name = "m_lblUserFindString";
            this.m_lblUserFindString.Size = new System.Drawing.Size(80, 16);
            this.m_lblUserFindString.TabIndex = 6;
            this.m_lblUserFindString.Text = "Пользователь";
            // 
            // m_edtUserFindString
            // 
            this.m_edtUserFindString.Location = new System.Drawing.Point(90, 36);
            this.m_edtUserFindString.Name = "m_edtUserFindString";
            this.m_edtUserFindString.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtUserFindString.Properties.Appearance.Options.UseFont = true;
            this.m_edtUserFindString.Size = new System.Drawing.Size(250, 22);
            this.m_edtUserFindString.TabIndex = 7;
            this.m_edtUserFindString.TextChanged += new System.EventHandler(this.m_edtUserFindString_TextChanged);
            // 
            // m_lblParticipantFindString
            // 
            this.m_lblParticipantFindString.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblParticipantFindString.Appearance.Options.UseFont = true;
            this.m_lblParticipantFindString.Location = new System.Drawing.Point(350, 40);
            this.m_lblParticipantFindString.Name = "m_lblParticipantFindString";
            this.m_lblParticipantFindString.Size = new System.Drawing.Size(70, 16);
            this.m_lblParticipantFindString.TabIndex = 8;
            this.m_lblParticipantFindString.Text = "Организация";
            // 
            // m_edtParticipantFindString
            // 
            this.m_edtParticipantFindString.Location = new System.Drawing.Point(424, 36);
            this.m_edtParticipantFindString.Name = "m_edtParticipantFindString";
            this.m_edtParticipantFindString.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtParticipantFindString.Properties.Appearance.Options.UseFont = true;
            this.m_edtParticipantFindString.Size = new System.Drawing.Size(200, 22);
            this.m_edtParticipantFindString.TabIndex = 9;
            this.m_edtParticipantFindString.TextChanged += new System.EventHandler(this.m_edtParticipantFindString_TextChanged);
            // 
            // m_chkUserSelected
            // 
            this.m_chkUserSelected.Location = new System.Drawing.Point(632, 36);
            this.m_chkUserSelected.Name = "m_chkUserSelected";
            this.m_chkUserSelected.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_chkUserSelected.Properties.Appearance.Options.UseFont = true;
            this.m_chkUserSelected.Properties.Caption = "Показывать всех выбранных";
            this.m_chkUserSelected.Size = new System.Drawing.Size(260, 22);
            this.m_chkUserSelected.TabIndex = 10;
            this.m_chkUserSelected.CheckedChanged += new System.EventHandler(this.m_chkUserSelected_CheckedChanged);
            // 
            // m_userList
            // 
            this.m_userList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_userList.Location = new System.Drawing.Point(4, 70);
            this.m_userList.Name = "m_userList";
            this.m_userList.Size = new System.Drawing.Size(896, 362);
            this.m_userList.TabIndex = 11;
            this.m_userList.UserReceiversStateChanged += new System.EventHandler(this.m_userList_UserReceiversStateChanged);
            // 
            // MessageGroupsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "MessageGroupsPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelGroup)).EndInit();
            this.m_panelGroup.ResumeLayout(false);
            this.m_panelGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cmbGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtGroupName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUserFindString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtParticipantFindString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkUserSelected.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
