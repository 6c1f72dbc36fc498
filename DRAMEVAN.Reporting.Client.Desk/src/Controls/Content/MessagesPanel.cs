/*
 * Shows the messages of one connected server, or of all of them, and raises events so the host can
 * open, write or save messages. Init refills the server combo while _preventServerChanging is set
 * and restores the earlier choice by ServerId. It then loads the list and applies the server
 * filter. The combo handler does the same filtering for user choices and also raises
 * ServerChanged. Button states are recomputed after every load, server change, selection change
 * and focus change. Delete only flags messages; saving and reloading are left to
 * MessageListChanged subscribers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Панель переписки: выбор сервера (или всех подключенных серверов), список сообщений выбранного
    /// сервера и кнопки "Написать" и "Удалить".
    /// </summary>
    internal class MessagesPanel : XtraUserControl
    {
        /// <summary>
        /// Элемент списка серверов; Server равен null для пункта "Все серверы".
        /// </summary>
        private class ServerItem
        {
            /// <summary>
            /// Null marks the "all servers" item, which Init always puts at index 0; other items
            /// are matched by ServerId.
            /// </summary>
            internal readonly RemoteServerBase Server;

            internal ServerItem(RemoteServerBase server)
            {
                Server = server;
            }

            public override string ToString()
            {
                return Server == null ? "Все серверы" : Server.ServerName;
            }
        }

        /// <summary>
        /// Set only while Init rebuilds the combo, so the Clear, Add and SelectedIndex calls there
        /// do not filter the list or raise ServerChanged for intermediate states.
        /// </summary>
        private bool _preventServerChanging;

        public MessagesPanel()
        {
            InitializeComponent();
        }

        #region Свойства

        /// <summary>
        /// Выбранный сервер; null - выбраны все серверы.
        /// </summary>
        internal RemoteServerBase CurrentSelectedServer
        {
            get
            {
                // An empty combo or no selection gives null, which reads the same as the "all
                // servers" choice.
                var item = m_cmbServer.SelectedItem as ServerItem;
                return item == null ? null : item.Server;
            }
        }

        /// <summary>
        /// Идентификатор сообщения в фокусе; пустая строка - сообщения в фокусе нет.
        /// </summary>
        internal string FocusedObjectGuid
        {
            get { return m_list.FocusedObjectGuid ?? string.Empty; }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Показать сообщения; выбранный ранее сервер сохраняется, если он все еще подключен.
        /// </summary>
        internal void Init(XPCollection<Message> messages)
        {
            // Read before the items are cleared, because Clear drops the current selection.
            var selected = CurrentSelectedServer;

            _preventServerChanging = true;
            try
            {
                m_cmbServer.Properties.Items.Clear();
                m_cmbServer.Properties.Items.Add(new ServerItem(null));
                // Only active and connected servers are offered, so a previously chosen server
                // that has disconnected falls back to index 0.
                foreach (var server in MainForm.Global.ServerManager.ServersList.Where(s => s.IsActive && s.IsConnected))
                    m_cmbServer.Properties.Items.Add(new ServerItem(server));

                int index = 0;
                // Starts at 1 to skip the null-server item. Example: if the saved server's
                // ServerId matches item 2, index becomes 2; if nothing matches, it stays 0.
                for (int i = 1; i < m_cmbServer.Properties.Items.Count; i++)
                {
                    if (selected != null && ((ServerItem)m_cmbServer.Properties.Items[i]).Server.ServerId == selected.ServerId)
                        index = i;
                }
                m_cmbServer.SelectedIndex = index;
            }
            finally
            {
                // Reset in finally so a failure while listing servers cannot leave the combo
                // handler switched off.
                _preventServerChanging = false;
            }

            m_list.Init(messages);
            // Init filters the list itself but raises no ServerChanged, unlike the combo handler.
            m_list.SetFilter(CurrentSelectedServer);
            _UpdateButtons();
        }

        private void _UpdateButtons()
        {
            m_btnNewMessage.Enabled = _GetServerForNewMessage() != null;
            // OfType skips rows that are not messages; Delete is enabled when at least one
            // selected message passes _CanBeDeleted.
            m_btnDelete.Enabled = m_list.GetSelectedRows().OfType<Message>().Any(_CanBeDeleted);
        }

        /// <summary>
        /// Новое сообщение пишется на выбранный сервер, а при выборе всех серверов - на главный, если он подключен.
        /// </summary>
        private RemoteServerBase _GetServerForNewMessage()
        {
            // Either source can be null, for example when there is no main server; that disables
            // "Написать".
            var server = CurrentSelectedServer ?? MainForm.Global.ServerManager.MainServer;
            return server != null && server.IsConnected ? server : null;
        }

        /// <summary>
        /// Важные входящие сообщения не удаляются (их нельзя и отметить в списке).
        /// </summary>
        private static bool _CanBeDeleted(Message message)
        {
            // An INBX message with HIGH importance gives false; any other type, or any other
            // importance, gives true.
            return message.MessageType != "INBX" || message.Importance != "HIGH";
        }

        #endregion

        #region События

        internal delegate void ServerChangeEventHandler(object sender, ServerMessageChangedEventArgs e);

        internal delegate void MessageClickEventHandler(object sender, MessageClickEventArgs e);

        internal delegate void MessageListChangedEventHandlet(object sender, EventArgs e);

        /// <summary>
        /// Выбран другой сервер.
        /// </summary>
        internal event ServerChangeEventHandler ServerChanged;

        /// <summary>
        /// Выбрано сообщение или нажата кнопка "Написать" (тогда MessageId пуст).
        /// </summary>
        internal event MessageClickEventHandler MessageClick;

        /// <summary>
        /// Сообщения изменены (удалены); изменения нужно сохранить и перечитать список.
        /// </summary>
        internal event MessageListChangedEventHandlet MessageListChanged;

        private void m_cmbServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_preventServerChanging)
                return;

            var server = CurrentSelectedServer;
            m_list.SetFilter(server);
            _UpdateButtons();
            // Subscribers get an empty ServerId when "all servers" is chosen.
            ServerChanged?.Invoke(this, new ServerMessageChangedEventArgs(server == null ? string.Empty : server.ServerId));
        }

        private void m_list_FocusedRowDoubleClick(object sender, EventArgs e)
        {
            var message = m_list.GetFocusedMessage();
            // A double-click with no focused message does nothing; otherwise the event carries the
            // message Guid and its ServerGuid.
            if (message != null)
                MessageClick?.Invoke(this, new MessageClickEventArgs(new MessageButtonData(message.Guid, message.ServerGuid)));
        }

        private void m_list_SelectionChanged(object sender, EventArgs e)
        {
            _UpdateButtons();
        }

        private void m_btnNewMessage_Click(object sender, EventArgs e)
        {
            var server = _GetServerForNewMessage();
            // Resolved again at click time, so if the target server is no longer connected, no
            // event is raised.
            if (server == null)
                return;
            MessageClick?.Invoke(this, new MessageClickEventArgs(new MessageButtonData(string.Empty, server.ServerId)));
        }

        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            // Important incoming messages in the selection are skipped, so the count and the
            // question cover only the messages that will actually be flagged.
            var messages = m_list.GetSelectedRows().OfType<Message>().Where(_CanBeDeleted).ToList();
            if (messages.Count == 0)
                return;

            // For one message the question quotes its subject; for several, it gives the count and
            // the word form that RusNumberCore.Case picks from the three forms passed.
            string question = messages.Count == 1
                ? "Удалить сообщение '" + messages[0].Subject + "'?"
                : string.Format("Удалить выбранные сообщения ({0} {1})?", messages.Count,
                                RusNumberCore.Case(messages.Count, "сообщение", "сообщения", "сообщений"));
            if (!MsgBox.ShowYesNoConfirmBox(ParentForm, question))
                return;

            // Only the Deleted flag changes here; nothing is saved until a MessageListChanged
            // subscriber acts.
            foreach (var message in messages)
                message.Deleted = true;

            MessageListChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Component Designer generated code

        private IContainer components = null;
        private PanelControl m_panelTop;
        private LabelControl m_lblServer;
        private ComboBoxEdit m_cmbServer;
        private XtraGlassButton m_btnNewMessage;
        private XtraGlassButton m_btnDelete;
        private MessageDocList m_list;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Both FocusedRowChanged and SelectionChanged of the list go to
        /// m_list_SelectionChanged, so the button states follow both focus and selection.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_panelTop = new DevExpress.XtraEditors.PanelControl();
            this.m_lblServer = new DevExpress.XtraEditors.LabelControl();
            this.m_cmbServer = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_btnNewMessage = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_btnDelete = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.m_list = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.MessageDocList();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
            this.m_panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cmbServer.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelTop
            // 
            this.m_panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_panelTop.Controls.Add(this.m_btnDelete);
            this.m_panelTop.Controls.Add(this.m_btnNewMessage);
            this.m_panelTop.Controls.Add(this.m_cmbServer);
            this.m_panelTop.Controls.Add(this.m_lblServer);
            this.m_panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panelTop.Location = new System.Drawing.Point(0, 0);
            this.m_panelTop.Name = "m_panelTop";
            this.m_panelTop.Size = new System.Drawing.Size(904, 34);
            this.m_panelTop.TabIndex = 0;
            // 
            // m_lblServer
            // 
            this.m_lblServer.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblServer.Appearance.Options.UseFont = true;
            this.m_lblServer.Location = new System.Drawing.Point(4, 9);
            this.m_lblServer.Name = "m_lblServer";
            this.m_lblServer.Size = new System.Drawing.Size(60, 16);
            this.m_lblServer.TabIndex = 0;
            this.m_lblServer.Text = "Сервер";
            // 
            // m_cmbServer
            // 
            this.m_cmbServer.Location = new System.Drawing.Point(70, 5);
            this.m_cmbServer.Name = "m_cmbServer";
            this.m_cmbServer.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_cmbServer.Properties.Appearance.Options.UseFont = true;
            this.m_cmbServer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cmbServer.Size = new System.Drawing.Size(320, 22);
            this.m_cmbServer.TabIndex = 1;
            this.m_cmbServer.SelectedIndexChanged += new System.EventHandler(this.m_cmbServer_SelectedIndexChanged);
            // 
            // m_btnNewMessage
            // 
            this.m_btnNewMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnNewMessage.BackColor = System.Drawing.Color.Green;
            this.m_btnNewMessage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnNewMessage.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnNewMessage.Image = Resources.symbol_write_20_75;
            this.m_btnNewMessage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnNewMessage.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnNewMessage.Location = new System.Drawing.Point(616, 3);
            this.m_btnNewMessage.Name = "m_btnNewMessage";
            this.m_btnNewMessage.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnNewMessage.Size = new System.Drawing.Size(140, 28);
            this.m_btnNewMessage.TabIndex = 2;
            this.m_btnNewMessage.Text = "      Написать...";
            this.m_btnNewMessage.Click += new System.EventHandler(this.m_btnNewMessage_Click);
            // 
            // m_btnDelete
            // 
            this.m_btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnDelete.BackColor = System.Drawing.Color.DarkRed;
            this.m_btnDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnDelete.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_btnDelete.Image = Resources.symbol_cancel_20_75;
            this.m_btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnDelete.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnDelete.Location = new System.Drawing.Point(762, 3);
            this.m_btnDelete.Name = "m_btnDelete";
            this.m_btnDelete.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.m_btnDelete.Size = new System.Drawing.Size(138, 28);
            this.m_btnDelete.TabIndex = 3;
            this.m_btnDelete.Text = "      Удалить...";
            this.m_btnDelete.Click += new System.EventHandler(this.m_btnDelete_Click);
            // 
            // m_list
            // 
            this.m_list.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_list.Location = new System.Drawing.Point(0, 34);
            this.m_list.Name = "m_list";
            this.m_list.Size = new System.Drawing.Size(904, 402);
            this.m_list.TabIndex = 4;
            this.m_list.FocusedRowDoubleClick += new System.EventHandler(this.m_list_FocusedRowDoubleClick);
            this.m_list.FocusedRowChanged += new System.EventHandler(this.m_list_SelectionChanged);
            this.m_list.SelectionChanged += new System.EventHandler(this.m_list_SelectionChanged);
            // 
            // MessagesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.m_list);
            this.Controls.Add(this.m_panelTop);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "MessagesPanel";
            this.Size = new System.Drawing.Size(904, 436);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
            this.m_panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_cmbServer.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
