namespace DRAMEVAN.Reporting.Client.CommonData.Controls
{
    partial class ServerControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtUserPassword = new DevExpress.XtraEditors.TextEdit();
            this.m_edtUserLogin = new DevExpress.XtraEditors.TextEdit();
            this.m_edtClientCertificate = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_edtServerPort = new DevExpress.XtraEditors.SpinEdit();
            this.m_edtTransportType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_edtServerAddress = new DevExpress.XtraEditors.TextEdit();
            this.m_edtServerCertificate = new DevExpress.XtraEditors.TextEdit();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.m_layoutGroupCertSettings = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_layoutGroupCredSettings = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_layoutGroupServerSettings = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUserPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUserLogin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtClientCertificate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServerPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtTransportType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServerAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServerCertificate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutGroupCertSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutGroupCredSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutGroupServerSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            this.SuspendLayout();
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomizationMenu = false;
            this.m_layout.Controls.Add(this.m_edtUserPassword);
            this.m_layout.Controls.Add(this.m_edtUserLogin);
            this.m_layout.Controls.Add(this.m_edtClientCertificate);
            this.m_layout.Controls.Add(this.m_edtServerPort);
            this.m_layout.Controls.Add(this.m_edtTransportType);
            this.m_layout.Controls.Add(this.m_edtServerAddress);
            this.m_layout.Controls.Add(this.m_edtServerCertificate);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(0, 0);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(522, 318);
            this.m_layout.TabIndex = 0;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_edtUserPassword
            // 
            this.m_edtUserPassword.Location = new System.Drawing.Point(72, 68);
            this.m_edtUserPassword.Name = "m_edtUserPassword";
            this.m_edtUserPassword.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtUserPassword.Properties.Appearance.Options.UseFont = true;
            this.m_edtUserPassword.Properties.PasswordChar = '•';
            this.m_edtUserPassword.ShowToolTips = false;
            this.m_edtUserPassword.Size = new System.Drawing.Size(434, 22);
            this.m_edtUserPassword.StyleController = this.m_layout;
            this.m_edtUserPassword.TabIndex = 11;
            this.m_edtUserPassword.Leave += new System.EventHandler(this.m_edtUserPassword_Leave);
            this.m_edtUserPassword.Enter += new System.EventHandler(this.m_edtUserPassword_Enter);
            this.m_edtUserPassword.Validated += new System.EventHandler(this.m_edtUserPassword_Validated);
            this.m_edtUserPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_edtUserPassword_KeyDown);
            this.m_edtUserPassword.TextChanged += new System.EventHandler(this.m_edtUserPassword_TextChanged);
            // 
            // m_edtUserLogin
            // 
            this.m_edtUserLogin.Location = new System.Drawing.Point(72, 38);
            this.m_edtUserLogin.Name = "m_edtUserLogin";
            this.m_edtUserLogin.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtUserLogin.Properties.Appearance.Options.UseFont = true;
            this.m_edtUserLogin.Size = new System.Drawing.Size(434, 22);
            this.m_edtUserLogin.StyleController = this.m_layout;
            this.m_edtUserLogin.TabIndex = 10;
            this.m_edtUserLogin.Validated += new System.EventHandler(this.m_edtUserLogin_Validated);
            // 
            // m_edtClientCertificate
            // 
            this.m_edtClientCertificate.EditValue = "";
            this.m_edtClientCertificate.Location = new System.Drawing.Point(152, 172);
            this.m_edtClientCertificate.Name = "m_edtClientCertificate";
            this.m_edtClientCertificate.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtClientCertificate.Properties.Appearance.Options.UseFont = true;
            this.m_edtClientCertificate.Properties.AppearanceDropDown.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtClientCertificate.Properties.AppearanceDropDown.Options.UseFont = true;
            this.m_edtClientCertificate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_edtClientCertificate.Size = new System.Drawing.Size(354, 22);
            this.m_edtClientCertificate.StyleController = this.m_layout;
            this.m_edtClientCertificate.TabIndex = 5;
            this.m_edtClientCertificate.SelectedIndexChanged += new System.EventHandler(this.m_edtClientCertificate_SelectedIndexChanged);
            this.m_edtClientCertificate.Validated += new System.EventHandler(this.m_edtClientCertificate_Validated);
            this.m_edtClientCertificate.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.m_edtClientCertificate_QueryPopUp);
            // 
            // m_edtServerPort
            // 
            this.m_edtServerPort.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_edtServerPort.Location = new System.Drawing.Point(447, 278);
            this.m_edtServerPort.Name = "m_edtServerPort";
            this.m_edtServerPort.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtServerPort.Properties.Appearance.Options.UseFont = true;
            this.m_edtServerPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.m_edtServerPort.Properties.DisplayFormat.FormatString = "d0";
            this.m_edtServerPort.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.m_edtServerPort.Properties.IsFloatValue = false;
            this.m_edtServerPort.Properties.Mask.EditMask = "d0";
            this.m_edtServerPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.m_edtServerPort.Size = new System.Drawing.Size(59, 22);
            this.m_edtServerPort.StyleController = this.m_layout;
            this.m_edtServerPort.TabIndex = 9;
            this.m_edtServerPort.Validated += new System.EventHandler(this.m_edtServerPort_Validated);
            this.m_edtServerPort.Spin += new DevExpress.XtraEditors.Controls.SpinEventHandler(this.m_edtServerPort_Spin);
            // 
            // m_edtTransportType
            // 
            this.m_edtTransportType.EditValue = "Соединение по протоколу HTTP";
            this.m_edtTransportType.Location = new System.Drawing.Point(64, 278);
            this.m_edtTransportType.Name = "m_edtTransportType";
            this.m_edtTransportType.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtTransportType.Properties.Appearance.Options.UseFont = true;
            this.m_edtTransportType.Properties.AppearanceDropDown.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtTransportType.Properties.AppearanceDropDown.Options.UseFont = true;
            this.m_edtTransportType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_edtTransportType.Properties.Items.AddRange(new object[] {
            "Соединение по протоколу HTTP",
            "Соединение по протоколу TCP/IP",
            "Соединение по защищенному каналу"});
            this.m_edtTransportType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_edtTransportType.Size = new System.Drawing.Size(322, 22);
            this.m_edtTransportType.StyleController = this.m_layout;
            this.m_edtTransportType.TabIndex = 5;
            this.m_edtTransportType.SelectedIndexChanged += new System.EventHandler(this.m_edtTransportType_SelectedIndexChanged);
            // 
            // m_edtServerAddress
            // 
            this.m_edtServerAddress.EditValue = "localhost/smaservices";
            this.m_edtServerAddress.Location = new System.Drawing.Point(64, 248);
            this.m_edtServerAddress.Name = "m_edtServerAddress";
            this.m_edtServerAddress.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtServerAddress.Properties.Appearance.Options.UseFont = true;
            this.m_edtServerAddress.Size = new System.Drawing.Size(442, 22);
            this.m_edtServerAddress.StyleController = this.m_layout;
            this.m_edtServerAddress.TabIndex = 8;
            this.m_edtServerAddress.Validated += new System.EventHandler(this.m_edtServerAddress_Validated);
            // 
            // m_edtServerCertificate
            // 
            this.m_edtServerCertificate.EditValue = "";
            this.m_edtServerCertificate.Enabled = false;
            this.m_edtServerCertificate.Location = new System.Drawing.Point(152, 142);
            this.m_edtServerCertificate.Name = "m_edtServerCertificate";
            this.m_edtServerCertificate.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtServerCertificate.Properties.Appearance.Options.UseFont = true;
            this.m_edtServerCertificate.Size = new System.Drawing.Size(354, 22);
            this.m_edtServerCertificate.StyleController = this.m_layout;
            this.m_edtServerCertificate.TabIndex = 4;
            this.m_edtServerCertificate.TabStop = false;
            this.m_edtServerCertificate.Validated += new System.EventHandler(this.m_edtServerCertificate_Validated);
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AllowDrawBackground = false;
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.GraphicsUnit.Pixel);
            this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.GraphicsUnit.Pixel);
            this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.m_layoutGroupCertSettings,
            this.m_layoutGroupCredSettings,
            this.m_layoutGroupServerSettings});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "m_layoutRoot";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(522, 318);
            this.m_layoutRoot.Text = "m_layoutRoot";
            this.m_layoutRoot.TextVisible = false;
            // 
            // m_layoutGroupCertSettings
            // 
            this.m_layoutGroupCertSettings.CustomizationFormText = "layoutControlGroup3";
            this.m_layoutGroupCertSettings.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem4,
            this.layoutControlItem5});
            this.m_layoutGroupCertSettings.Location = new System.Drawing.Point(0, 104);
            this.m_layoutGroupCertSettings.Name = "m_layoutGroupCertSettings";
            this.m_layoutGroupCertSettings.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignModeGroup.AlignLocal;
            this.m_layoutGroupCertSettings.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutGroupCertSettings.Size = new System.Drawing.Size(522, 106);
            this.m_layoutGroupCertSettings.Text = " Сертификаты";
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.AppearanceItemCaption.Options.UseTextOptions = true;
            this.layoutControlItem4.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.layoutControlItem4.Control = this.m_edtServerCertificate;
            this.layoutControlItem4.CustomizationFormText = "Сертификат сервера:";
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem4.Size = new System.Drawing.Size(498, 30);
            this.layoutControlItem4.Text = "Сертификат сервера:";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(128, 16);
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.AppearanceItemCaption.Options.UseTextOptions = true;
            this.layoutControlItem5.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.layoutControlItem5.Control = this.m_edtClientCertificate;
            this.layoutControlItem5.CustomizationFormText = "Личный сертификат:";
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem5.Size = new System.Drawing.Size(498, 30);
            this.layoutControlItem5.Text = "Личный сертификат:";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(128, 16);
            // 
            // m_layoutGroupCredSettings
            // 
            this.m_layoutGroupCredSettings.CustomizationFormText = " Настройки доступа для пользователя регионального сервера";
            this.m_layoutGroupCredSettings.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem6,
            this.layoutControlItem7});
            this.m_layoutGroupCredSettings.Location = new System.Drawing.Point(0, 0);
            this.m_layoutGroupCredSettings.Name = "m_layoutGroupCredSettings";
            this.m_layoutGroupCredSettings.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignModeGroup.AlignLocal;
            this.m_layoutGroupCredSettings.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutGroupCredSettings.Size = new System.Drawing.Size(522, 104);
            this.m_layoutGroupCredSettings.Text = " Настройки доступа для пользователя сервера";
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.AppearanceItemCaption.Options.UseTextOptions = true;
            this.layoutControlItem6.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.layoutControlItem6.Control = this.m_edtUserLogin;
            this.layoutControlItem6.CustomizationFormText = "Логин:";
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem6.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem6.MinSize = new System.Drawing.Size(106, 30);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem6.Size = new System.Drawing.Size(498, 30);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6.Text = "Логин:";
            this.layoutControlItem6.TextSize = new System.Drawing.Size(48, 16);
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.m_edtUserPassword;
            this.layoutControlItem7.CustomizationFormText = "Пароль:";
            this.layoutControlItem7.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItem7.MaxSize = new System.Drawing.Size(0, 28);
            this.layoutControlItem7.MinSize = new System.Drawing.Size(174, 28);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem7.Size = new System.Drawing.Size(498, 28);
            this.layoutControlItem7.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem7.Text = "Пароль:";
            this.layoutControlItem7.TextSize = new System.Drawing.Size(48, 16);
            // 
            // m_layoutGroupServerSettings
            // 
            this.m_layoutGroupServerSettings.CustomizationFormText = " Сервер отчётности";
            this.m_layoutGroupServerSettings.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.layoutControlItem3});
            this.m_layoutGroupServerSettings.Location = new System.Drawing.Point(0, 210);
            this.m_layoutGroupServerSettings.Name = "m_layoutGroupServerSettings";
            this.m_layoutGroupServerSettings.Size = new System.Drawing.Size(522, 108);
            this.m_layoutGroupServerSettings.Text = " Сервер отчётности";
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.AppearanceItemCaption.Options.UseTextOptions = true;
            this.layoutControlItem1.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.layoutControlItem1.Control = this.m_edtServerAddress;
            this.layoutControlItem1.CustomizationFormText = "Адрес:";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(106, 30);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(498, 30);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.Text = "Адрес:";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(40, 16);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.AppearanceItemCaption.Options.UseTextOptions = true;
            this.layoutControlItem2.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.layoutControlItem2.Control = this.m_edtTransportType;
            this.layoutControlItem2.CustomizationFormText = "Тип:";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItem2.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem2.MinSize = new System.Drawing.Size(110, 30);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem2.Size = new System.Drawing.Size(378, 32);
            this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem2.Text = "Тип:";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(40, 16);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.m_edtServerPort;
            this.layoutControlItem3.CustomizationFormText = "Порт:";
            this.layoutControlItem3.Location = new System.Drawing.Point(378, 30);
            this.layoutControlItem3.MaxSize = new System.Drawing.Size(120, 30);
            this.layoutControlItem3.MinSize = new System.Drawing.Size(120, 30);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem3.Size = new System.Drawing.Size(120, 32);
            this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem3.Text = "Порт:";
            this.layoutControlItem3.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(48, 16);
            this.layoutControlItem3.TextToControlDistance = 5;
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.CustomizationFormText = " Сервер отчётности ";
            this.layoutControlGroup2.Location = new System.Drawing.Point(181, 12);
            this.layoutControlGroup2.Name = "layoutControlGroup1";
            this.layoutControlGroup2.OptionsItemText.TextToControlDistance = 5;
            this.layoutControlGroup2.Size = new System.Drawing.Size(534, 106);
            this.layoutControlGroup2.Text = " Сервер отчётности ";
            // 
            // ServerControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_layout);
            this.Name = "ServerControl";
            this.Size = new System.Drawing.Size(522, 318);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUserPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtUserLogin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtClientCertificate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServerPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtTransportType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServerAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServerCertificate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutGroupCertSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutGroupCredSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutGroupServerSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutGroupServerSettings;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutGroupCertSettings;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraEditors.TextEdit m_edtServerAddress;
        private DevExpress.XtraEditors.ComboBoxEdit m_edtClientCertificate;
        private DevExpress.XtraEditors.ComboBoxEdit m_edtTransportType;
        private DevExpress.XtraEditors.SpinEdit m_edtServerPort;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutGroupCredSettings;
        private DevExpress.XtraEditors.TextEdit m_edtUserPassword;
        private DevExpress.XtraEditors.TextEdit m_edtUserLogin;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraEditors.TextEdit m_edtServerCertificate;
    }
}
