using DRAMEVAN.Reporting.Client.CommonData;
using DRAMEVAN.Reporting.Client.CommonData.Controls;
using DRAMEVAN.Reporting.Client.DataSource;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    partial class SettingsPage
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
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_btnSetMainServer = new DevExpress.XtraEditors.SimpleButton();
            this.m_btnRefreshServers = new DevExpress.XtraEditors.SimpleButton();
            this.m_lstServers = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.m_edtProxyPassword = new DevExpress.XtraEditors.TextEdit();
            this.m_edtProxyLogin = new DevExpress.XtraEditors.TextEdit();
            this.m_edtUseProxy = new DevExpress.XtraEditors.CheckEdit();
            this.m_edtUseProxyAuth = new DevExpress.XtraEditors.CheckEdit();
            this.m_edtProxyPort = new DevExpress.XtraEditors.SpinEdit();
            this.m_edtProxyAddress = new DevExpress.XtraEditors.TextEdit();
            this.m_server = new ServerControl();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_serverSettings = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_lstServers = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_btnRefreshServers = new DevExpress.XtraLayout.LayoutControlItem();
            this.lci_btnSetMainServer = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem7 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_lstServers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyLogin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUseProxy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUseProxyAuth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_serverSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_lstServers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_btnRefreshServers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_btnSetMainServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_layout);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.m_panelContent.TabIndex = 0;
            // 
            // m_btnRight
            // 
            this.m_btnRight.Image = global::DRAMEVAN.Reporting.Client.CommonData.Properties.Resources.ok_sign_24_75;
            this.m_btnRight.Text = "Сохранить...";
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomizationMenu = false;
            this.m_layout.Controls.Add(this.m_btnSetMainServer);
            this.m_layout.Controls.Add(this.m_btnRefreshServers);
            this.m_layout.Controls.Add(this.m_lstServers);
            this.m_layout.Controls.Add(this.m_edtProxyPassword);
            this.m_layout.Controls.Add(this.m_edtProxyLogin);
            this.m_layout.Controls.Add(this.m_edtUseProxy);
            this.m_layout.Controls.Add(this.m_edtUseProxyAuth);
            this.m_layout.Controls.Add(this.m_edtProxyPort);
            this.m_layout.Controls.Add(this.m_edtProxyAddress);
            this.m_layout.Controls.Add(this.m_server);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(4, 4);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 428);
            this.m_layout.TabIndex = 0;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_btnSetMainServer
            // 
            this.m_btnSetMainServer.Location = new System.Drawing.Point(91, 215);
            this.m_btnSetMainServer.Name = "m_btnSetMainServer";
            this.m_btnSetMainServer.Size = new System.Drawing.Size(162, 22);
            this.m_btnSetMainServer.StyleController = this.m_layout;
            this.m_btnSetMainServer.TabIndex = 15;
            this.m_btnSetMainServer.Text = "Сделать главным";
            this.m_btnSetMainServer.ToolTip = "Сделать выделенный сервер главным сервером соединений";
            this.m_btnSetMainServer.Click += new System.EventHandler(this.m_btnSetMainServer_Click);
            // 
            // m_btnRefreshServers
            // 
            this.m_btnRefreshServers.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.m_btnRefreshServers.Location = new System.Drawing.Point(52, 215);
            this.m_btnRefreshServers.Name = "m_btnRefreshServers";
            this.m_btnRefreshServers.Size = new System.Drawing.Size(35, 22);
            this.m_btnRefreshServers.StyleController = this.m_layout;
            this.m_btnRefreshServers.TabIndex = 14;
            this.m_btnRefreshServers.ToolTip = "Обновить список серверов";
            this.m_btnRefreshServers.Click += new System.EventHandler(this.m_btnRefreshServers_Click);
            // 
            // m_lstServers
            // 
            this.m_lstServers.Location = new System.Drawing.Point(52, 27);
            this.m_lstServers.Name = "m_lstServers";
            this.m_lstServers.Size = new System.Drawing.Size(201, 184);
            this.m_lstServers.StyleController = this.m_layout;
            this.m_lstServers.TabIndex = 13;
            this.m_lstServers.SelectedIndexChanged += new System.EventHandler(this.m_lstServers_SelectedIndexChanged);
            this.m_lstServers.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.m_lstServers_ItemCheck);
            // 
            // m_edtProxyPassword
            // 
            this.m_edtProxyPassword.EditValue = "proxy_password";
            this.m_edtProxyPassword.Location = new System.Drawing.Point(447, 365);
            this.m_edtProxyPassword.Name = "m_edtProxyPassword";
            this.m_edtProxyPassword.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtProxyPassword.Properties.Appearance.Options.UseFont = true;
            this.m_edtProxyPassword.Properties.PasswordChar = '•';
            this.m_edtProxyPassword.Size = new System.Drawing.Size(386, 22);
            this.m_edtProxyPassword.StyleController = this.m_layout;
            this.m_edtProxyPassword.TabIndex = 10;
            this.m_edtProxyPassword.Validated += new System.EventHandler(this.m_edtProxyPassword_Validated);
            // 
            // m_edtProxyLogin
            // 
            this.m_edtProxyLogin.EditValue = "proxy_login";
            this.m_edtProxyLogin.Location = new System.Drawing.Point(128, 365);
            this.m_edtProxyLogin.Name = "m_edtProxyLogin";
            this.m_edtProxyLogin.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtProxyLogin.Properties.Appearance.Options.UseFont = true;
            this.m_edtProxyLogin.Size = new System.Drawing.Size(253, 22);
            this.m_edtProxyLogin.StyleController = this.m_layout;
            this.m_edtProxyLogin.TabIndex = 9;
            this.m_edtProxyLogin.Validated += new System.EventHandler(this.m_edtProxyLogin_Validated);
            // 
            // m_edtUseProxy
            // 
            this.m_edtUseProxy.Location = new System.Drawing.Point(66, 277);
            this.m_edtUseProxy.Name = "m_edtUseProxy";
            this.m_edtUseProxy.Properties.AllowHtmlString = true;
            this.m_edtUseProxy.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtUseProxy.Properties.Appearance.Options.UseFont = true;
            this.m_edtUseProxy.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtUseProxy.Properties.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_edtUseProxy.Properties.AutoHeight = false;
            this.m_edtUseProxy.Properties.Caption = "Использовать прокси-сервер для соединения";
            this.m_edtUseProxy.Size = new System.Drawing.Size(765, 22);
            this.m_edtUseProxy.StyleController = this.m_layout;
            this.m_edtUseProxy.TabIndex = 7;
            this.m_edtUseProxy.CheckedChanged += new System.EventHandler(this.m_edtUseProxy_CheckedChanged);
            // 
            // m_edtUseProxyAuth
            // 
            this.m_edtUseProxyAuth.Location = new System.Drawing.Point(78, 337);
            this.m_edtUseProxyAuth.Name = "m_edtUseProxyAuth";
            this.m_edtUseProxyAuth.Properties.AllowHtmlString = true;
            this.m_edtUseProxyAuth.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtUseProxyAuth.Properties.Appearance.Options.UseFont = true;
            this.m_edtUseProxyAuth.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtUseProxyAuth.Properties.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_edtUseProxyAuth.Properties.AutoHeight = false;
            this.m_edtUseProxyAuth.Properties.Caption = "Аутентификация на прокси-сервере (если необходимо)";
            this.m_edtUseProxyAuth.Size = new System.Drawing.Size(753, 22);
            this.m_edtUseProxyAuth.StyleController = this.m_layout;
            this.m_edtUseProxyAuth.TabIndex = 6;
            this.m_edtUseProxyAuth.TabStop = false;
            this.m_edtUseProxyAuth.CheckedChanged += new System.EventHandler(this.m_edtUseProxyAuth_CheckedChanged);
            // 
            // m_edtProxyPort
            // 
            this.m_edtProxyPort.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_edtProxyPort.Location = new System.Drawing.Point(767, 307);
            this.m_edtProxyPort.Name = "m_edtProxyPort";
            this.m_edtProxyPort.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtProxyPort.Properties.Appearance.Options.UseFont = true;
            this.m_edtProxyPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.m_edtProxyPort.Properties.DisplayFormat.FormatString = "d0";
            this.m_edtProxyPort.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.m_edtProxyPort.Properties.IsFloatValue = false;
            this.m_edtProxyPort.Properties.Mask.EditMask = "d0";
            this.m_edtProxyPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.m_edtProxyPort.Size = new System.Drawing.Size(64, 22);
            this.m_edtProxyPort.StyleController = this.m_layout;
            this.m_edtProxyPort.TabIndex = 9;
            this.m_edtProxyPort.Validated += new System.EventHandler(this.m_edtProxyPort_Validated);
            this.m_edtProxyPort.Spin += new DevExpress.XtraEditors.Controls.SpinEventHandler(this.m_edtProxyPort_Spin);
            // 
            // m_edtProxyAddress
            // 
            this.m_edtProxyAddress.EditValue = "proxy";
            this.m_edtProxyAddress.Location = new System.Drawing.Point(118, 307);
            this.m_edtProxyAddress.Name = "m_edtProxyAddress";
            this.m_edtProxyAddress.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtProxyAddress.Properties.Appearance.Options.UseFont = true;
            this.m_edtProxyAddress.Size = new System.Drawing.Size(593, 22);
            this.m_edtProxyAddress.StyleController = this.m_layout;
            this.m_edtProxyAddress.TabIndex = 8;
            this.m_edtProxyAddress.Validated += new System.EventHandler(this.m_edtProxyAddress_Validated);
            // 
            // m_server
            // 
            this.m_server.Location = new System.Drawing.Point(257, 27);
            this.m_server.Name = "m_server";
            this.m_server.Size = new System.Drawing.Size(588, 210);
            this.m_server.TabIndex = 12;
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AllowDrawBackground = false;
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem3,
            this.emptySpaceItem4,
            this.layoutControlGroup2,
            this.lci_serverSettings,
            this.lci_lstServers,
            this.lci_btnRefreshServers,
            this.lci_btnSetMainServer,
            this.emptySpaceItem7,
            this.emptySpaceItem5});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "Root";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 428);
            this.m_layoutRoot.Text = "Root";
            this.m_layoutRoot.TextVisible = false;
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.CustomizationFormText = "emptySpaceItem3";
            this.emptySpaceItem3.Location = new System.Drawing.Point(847, 0);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(49, 428);
            this.emptySpaceItem3.Text = "emptySpaceItem3";
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem4
            // 
            this.emptySpaceItem4.AllowHotTrack = false;
            this.emptySpaceItem4.CustomizationFormText = "emptySpaceItem4";
            this.emptySpaceItem4.Location = new System.Drawing.Point(0, 0);
            this.emptySpaceItem4.Name = "emptySpaceItem4";
            this.emptySpaceItem4.Size = new System.Drawing.Size(50, 428);
            this.emptySpaceItem4.Text = "emptySpaceItem4";
            this.emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.CustomizationFormText = " Прокси-сервер ";
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem3,
            this.layoutControlItem6,
            this.layoutControlItem1,
            this.layoutControlItem7,
            this.emptySpaceItem1,
            this.layoutControlItem4,
            this.layoutControlItem8});
            this.layoutControlGroup2.Location = new System.Drawing.Point(50, 239);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Size = new System.Drawing.Size(797, 162);
            this.layoutControlGroup2.Text = " Прокси-сервер ";
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.m_edtProxyAddress;
            this.layoutControlItem3.CustomizationFormText = "Адрес:";
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItem3.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem3.MinSize = new System.Drawing.Size(106, 30);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem3.Size = new System.Drawing.Size(653, 30);
            this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem3.Text = "Адрес:";
            this.layoutControlItem3.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(44, 16);
            this.layoutControlItem3.TextToControlDistance = 8;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.m_edtUseProxyAuth;
            this.layoutControlItem6.CustomizationFormText = " ";
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 60);
            this.layoutControlItem6.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem6.MinSize = new System.Drawing.Size(106, 30);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem6.Size = new System.Drawing.Size(773, 30);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6.Text = " ";
            this.layoutControlItem6.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(4, 16);
            this.layoutControlItem6.TextToControlDistance = 8;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_edtUseProxy;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(58, 30);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(773, 30);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.Text = "layoutControlItem1";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.m_edtProxyLogin;
            this.layoutControlItem7.CustomizationFormText = "layoutControlItem7";
            this.layoutControlItem7.Location = new System.Drawing.Point(12, 90);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(309, 26);
            this.layoutControlItem7.Text = "Логин:";
            this.layoutControlItem7.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem7.TextSize = new System.Drawing.Size(44, 16);
            this.layoutControlItem7.TextToControlDistance = 8;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 90);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(12, 26);
            this.emptySpaceItem1.Text = "emptySpaceItem1";
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.m_edtProxyPort;
            this.layoutControlItem4.CustomizationFormText = "Порт:";
            this.layoutControlItem4.Location = new System.Drawing.Point(653, 30);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(120, 30);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(120, 30);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem4.Size = new System.Drawing.Size(120, 30);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.Text = "Порт:";
            this.layoutControlItem4.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(40, 16);
            this.layoutControlItem4.TextToControlDistance = 8;
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.m_edtProxyPassword;
            this.layoutControlItem8.CustomizationFormText = "Пароль:";
            this.layoutControlItem8.Location = new System.Drawing.Point(321, 90);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(452, 26);
            this.layoutControlItem8.Text = "Пароль:";
            this.layoutControlItem8.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem8.TextSize = new System.Drawing.Size(54, 16);
            this.layoutControlItem8.TextToControlDistance = 8;
            // 
            // lci_serverSettings
            // 
            this.lci_serverSettings.Control = this.m_server;
            this.lci_serverSettings.CustomizationFormText = "layoutControlItem2";
            this.lci_serverSettings.Location = new System.Drawing.Point(255, 25);
            this.lci_serverSettings.MinSize = new System.Drawing.Size(472, 214);
            this.lci_serverSettings.Name = "lci_serverSettings";
            this.lci_serverSettings.Size = new System.Drawing.Size(592, 214);
            this.lci_serverSettings.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lci_serverSettings.Text = "lci_serverSettings";
            this.lci_serverSettings.TextSize = new System.Drawing.Size(0, 0);
            this.lci_serverSettings.TextToControlDistance = 0;
            this.lci_serverSettings.TextVisible = false;
            // 
            // lci_lstServers
            // 
            this.lci_lstServers.Control = this.m_lstServers;
            this.lci_lstServers.CustomizationFormText = "layoutControlItem5";
            this.lci_lstServers.Location = new System.Drawing.Point(50, 25);
            this.lci_lstServers.MinSize = new System.Drawing.Size(201, 185);
            this.lci_lstServers.Name = "lci_lstServers";
            this.lci_lstServers.Size = new System.Drawing.Size(205, 188);
            this.lci_lstServers.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lci_lstServers.Text = "lci_lstServers";
            this.lci_lstServers.TextSize = new System.Drawing.Size(0, 0);
            this.lci_lstServers.TextToControlDistance = 0;
            this.lci_lstServers.TextVisible = false;
            // 
            // lci_btnRefreshServers
            // 
            this.lci_btnRefreshServers.Control = this.m_btnRefreshServers;
            this.lci_btnRefreshServers.CustomizationFormText = "layoutControlItem9";
            this.lci_btnRefreshServers.Location = new System.Drawing.Point(50, 213);
            this.lci_btnRefreshServers.MaxSize = new System.Drawing.Size(0, 26);
            this.lci_btnRefreshServers.MinSize = new System.Drawing.Size(16, 26);
            this.lci_btnRefreshServers.Name = "lci_btnRefreshServers";
            this.lci_btnRefreshServers.Size = new System.Drawing.Size(39, 26);
            this.lci_btnRefreshServers.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lci_btnRefreshServers.Text = "lci_btnRefreshServers";
            this.lci_btnRefreshServers.TextSize = new System.Drawing.Size(0, 0);
            this.lci_btnRefreshServers.TextToControlDistance = 0;
            this.lci_btnRefreshServers.TextVisible = false;
            // 
            // lci_btnSetMainServer
            // 
            this.lci_btnSetMainServer.Control = this.m_btnSetMainServer;
            this.lci_btnSetMainServer.CustomizationFormText = "layoutControlItem10";
            this.lci_btnSetMainServer.Location = new System.Drawing.Point(89, 213);
            this.lci_btnSetMainServer.MaxSize = new System.Drawing.Size(0, 26);
            this.lci_btnSetMainServer.MinSize = new System.Drawing.Size(16, 26);
            this.lci_btnSetMainServer.Name = "lci_btnSetMainServer";
            this.lci_btnSetMainServer.Size = new System.Drawing.Size(166, 26);
            this.lci_btnSetMainServer.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lci_btnSetMainServer.Text = "lci_btnSetMainServer";
            this.lci_btnSetMainServer.TextSize = new System.Drawing.Size(0, 0);
            this.lci_btnSetMainServer.TextToControlDistance = 0;
            this.lci_btnSetMainServer.TextVisible = false;
            // 
            // emptySpaceItem7
            // 
            this.emptySpaceItem7.AllowHotTrack = false;
            this.emptySpaceItem7.CustomizationFormText = "emptySpaceItem7";
            this.emptySpaceItem7.Location = new System.Drawing.Point(50, 0);
            this.emptySpaceItem7.Name = "emptySpaceItem7";
            this.emptySpaceItem7.Size = new System.Drawing.Size(797, 25);
            this.emptySpaceItem7.Text = "emptySpaceItem7";
            this.emptySpaceItem7.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem5
            // 
            this.emptySpaceItem5.AllowHotTrack = false;
            this.emptySpaceItem5.CustomizationFormText = "emptySpaceItem5";
            this.emptySpaceItem5.Location = new System.Drawing.Point(50, 401);
            this.emptySpaceItem5.Name = "emptySpaceItem5";
            this.emptySpaceItem5.Size = new System.Drawing.Size(797, 27);
            this.emptySpaceItem5.Text = "emptySpaceItem5";
            this.emptySpaceItem5.TextSize = new System.Drawing.Size(0, 0);
            // 
            // SettingsPage
            // 
            this.Name = "SettingsPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_lstServers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyLogin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUseProxy.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUseProxyAuth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtProxyAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_serverSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_lstServers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_btnRefreshServers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lci_btnSetMainServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraEditors.TextEdit m_edtProxyAddress;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraEditors.CheckEdit m_edtUseProxyAuth;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraEditors.CheckEdit m_edtUseProxy;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.TextEdit m_edtProxyLogin;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraEditors.TextEdit m_edtProxyPassword;
        private DevExpress.XtraEditors.SpinEdit m_edtProxyPort;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
        private ServerControl m_server;
        private DevExpress.XtraLayout.LayoutControlItem lci_serverSettings;
        private DevExpress.XtraEditors.CheckedListBoxControl m_lstServers;
        private DevExpress.XtraLayout.LayoutControlItem lci_lstServers;
        private DevExpress.XtraEditors.SimpleButton m_btnSetMainServer;
        private DevExpress.XtraEditors.SimpleButton m_btnRefreshServers;
        private DevExpress.XtraLayout.LayoutControlItem lci_btnRefreshServers;
        private DevExpress.XtraLayout.LayoutControlItem lci_btnSetMainServer;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem7;
    }
}
