namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    partial class MessageDetailsPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            this.layoutControlItem2.CustomizationFormText = "layoutControlItem2";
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
            this.m_layout.AllowCustomizationMenu = false;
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
            this.m_btnFromGroup.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnFromGroup.Flag")));
            this.m_btnFromGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_btnFromGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnFromGroup.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.m_btnFromGroup.Location = new System.Drawing.Point(776, 2);
            this.m_btnFromGroup.Name = "m_btnFromGroup";
            this.m_btnFromGroup.Size = new System.Drawing.Size(126, 26);
            this.m_btnFromGroup.TabIndex = 6;
            this.m_btnFromGroup.Text = "   Из группы ...";
            this.m_btnFromGroup.Click += new System.EventHandler(this.m_btnFromGroup_Click);
            // 
            // m_edtParticipantFindString
            // 
            this.m_edtParticipantFindString.Location = new System.Drawing.Point(467, 4);
            this.m_edtParticipantFindString.Name = "m_edtParticipantFindString";
            this.m_edtParticipantFindString.Size = new System.Drawing.Size(303, 22);
            this.m_edtParticipantFindString.StyleController = this.m_layout;
            this.m_edtParticipantFindString.TabIndex = 5;
            this.m_edtParticipantFindString.TextChanged += new System.EventHandler(this.m_edtParticipantFindString_TextChanged);
            // 
            // m_edtUserFindString
            // 
            this.m_edtUserFindString.Location = new System.Drawing.Point(128, 4);
            this.m_edtUserFindString.Name = "m_edtUserFindString";
            this.m_edtUserFindString.Size = new System.Drawing.Size(268, 22);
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
            this.m_chkUserSelected.Size = new System.Drawing.Size(23, 21);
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
            this.lci_userFindString.Text = "Пользователь:";
            this.lci_userFindString.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.lci_userFindString.TextSize = new System.Drawing.Size(88, 16);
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
            this.lci_participantFindString.Text = "Участник:";
            this.lci_participantFindString.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.lci_participantFindString.TextSize = new System.Drawing.Size(58, 16);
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
    }
}
