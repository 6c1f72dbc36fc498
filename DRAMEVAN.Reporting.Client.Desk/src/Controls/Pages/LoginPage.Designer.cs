namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	partial class LoginPage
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginPage));
			this.m_edtLogin = new DevExpress.XtraEditors.TextEdit();
			this.m_layout = new DevExpress.XtraLayout.LayoutControl();
			this.m_btnLogin = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			this.m_edtPassword = new DevExpress.XtraEditors.TextEdit();
			this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
			this.m_layoutLogin = new DevExpress.XtraLayout.LayoutControlItem();
			this.m_layoutPassword = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.m_layoutLoginButton = new DevExpress.XtraLayout.LayoutControlItem();
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
			this.m_panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
			this.m_panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_edtLogin.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
			this.m_layout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_edtPassword.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutLogin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutLoginButton)).BeginInit();
			this.SuspendLayout();
			// 
			// m_panelContent
			// 
			this.m_panelContent.Controls.Add(this.m_layout);
			this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
			// 
			// m_btnRight
			// 
			this.m_btnRight.Image = ((System.Drawing.Image)(resources.GetObject("m_btnRight.Image")));
			this.m_btnRight.Text = "Настройки";
            // 
			// m_btnCenter
			// 
			this.m_btnCenter.Visible = false;
            // 
			// m_btnLeft
			// 
			this.m_btnLeft.Visible = false;
			// 
			// m_edtLogin
			// 
			this.m_edtLogin.EditValue = "";
			this.m_edtLogin.Location = new System.Drawing.Point(373, 150);
			this.m_edtLogin.Name = "m_edtLogin";
			this.m_edtLogin.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtLogin.Properties.Appearance.Options.UseFont = true;
			this.m_edtLogin.Size = new System.Drawing.Size(303, 26);
			this.m_edtLogin.StyleController = this.m_layout;
			this.m_edtLogin.TabIndex = 1;
			// 
			// m_layout
			// 
			this.m_layout.AllowCustomizationMenu = false;
			this.m_layout.Controls.Add(this.m_btnLogin);
			this.m_layout.Controls.Add(this.m_edtLogin);
			this.m_layout.Controls.Add(this.m_edtPassword);
			this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_layout.Location = new System.Drawing.Point(4, 4);
			this.m_layout.Name = "m_layout";
			this.m_layout.OptionsView.HighlightFocusedItem = true;
			this.m_layout.Root = this.m_layoutRoot;
			this.m_layout.Size = new System.Drawing.Size(896, 428);
			this.m_layout.TabIndex = 3;
			this.m_layout.Text = "layoutControl1";
			// 
			// m_btnLogin
			// 
			this.m_btnLogin.BackColor = System.Drawing.Color.Green;
			this.m_btnLogin.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_btnLogin.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnLogin.Flag")));
			this.m_btnLogin.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_btnLogin.Image = ((System.Drawing.Image)(resources.GetObject("m_btnLogin.Image")));
			this.m_btnLogin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnLogin.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnLogin.Location = new System.Drawing.Point(372, 222);
			this.m_btnLogin.Name = "m_btnLogin";
			this.m_btnLogin.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_btnLogin.Size = new System.Drawing.Size(152, 32);
			this.m_btnLogin.TabIndex = 5;
			this.m_btnLogin.Text = "Вход";
			this.m_btnLogin.Click += new System.EventHandler(this.m_btnLogin_Click);
			// 
			// m_edtPassword
			// 
			this.m_edtPassword.EditValue = "";
			this.m_edtPassword.Location = new System.Drawing.Point(373, 184);
			this.m_edtPassword.Name = "m_edtPassword";
			this.m_edtPassword.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtPassword.Properties.Appearance.Options.UseFont = true;
			this.m_edtPassword.Properties.PasswordChar = '•';
			this.m_edtPassword.Size = new System.Drawing.Size(303, 26);
			this.m_edtPassword.StyleController = this.m_layout;
			this.m_edtPassword.TabIndex = 2;
			// 
			// m_layoutRoot
			// 
			this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
			this.m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
			this.m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
			this.m_layoutRoot.GroupBordersVisible = false;
			this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.m_layoutLogin,
            this.m_layoutPassword,
            this.emptySpaceItem2,
            this.emptySpaceItem1,
            this.emptySpaceItem3,
            this.emptySpaceItem4,
            this.m_layoutLoginButton});
			this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
			this.m_layoutRoot.Name = "m_layoutRoot";
			this.m_layoutRoot.Size = new System.Drawing.Size(896, 428);
			this.m_layoutRoot.Text = "m_layoutRoot";
			this.m_layoutRoot.TextVisible = false;
			// 
			// m_layoutLogin
			// 
			this.m_layoutLogin.Control = this.m_edtLogin;
			this.m_layoutLogin.CustomizationFormText = "Имя пользователя:";
			this.m_layoutLogin.Location = new System.Drawing.Point(216, 146);
			this.m_layoutLogin.Name = "m_layoutLogin";
			this.m_layoutLogin.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.m_layoutLogin.Size = new System.Drawing.Size(464, 34);
			this.m_layoutLogin.Text = "Имя пользователя:";
			this.m_layoutLogin.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
			this.m_layoutLogin.TextSize = new System.Drawing.Size(145, 20);
			this.m_layoutLogin.TextToControlDistance = 8;
			// 
			// m_layoutPassword
			// 
			this.m_layoutPassword.Control = this.m_edtPassword;
			this.m_layoutPassword.CustomizationFormText = "Пароль:";
			this.m_layoutPassword.Location = new System.Drawing.Point(216, 180);
			this.m_layoutPassword.Name = "m_layoutPassword";
			this.m_layoutPassword.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.m_layoutPassword.Size = new System.Drawing.Size(464, 34);
			this.m_layoutPassword.Text = "Пароль:";
			this.m_layoutPassword.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
			this.m_layoutPassword.TextSize = new System.Drawing.Size(145, 20);
			this.m_layoutPassword.TextToControlDistance = 8;
			// 
			// emptySpaceItem2
			// 
			this.emptySpaceItem2.AllowHotTrack = false;
			this.emptySpaceItem2.CustomizationFormText = "emptySpaceItem2";
			this.emptySpaceItem2.Location = new System.Drawing.Point(216, 262);
			this.emptySpaceItem2.Name = "emptySpaceItem2";
			this.emptySpaceItem2.Size = new System.Drawing.Size(464, 166);
			this.emptySpaceItem2.Text = "emptySpaceItem2";
			this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
			// 
			// emptySpaceItem1
			// 
			this.emptySpaceItem1.AllowHotTrack = false;
			this.emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
			this.emptySpaceItem1.Location = new System.Drawing.Point(216, 0);
			this.emptySpaceItem1.Name = "emptySpaceItem1";
			this.emptySpaceItem1.Size = new System.Drawing.Size(464, 146);
			this.emptySpaceItem1.Text = "emptySpaceItem1";
			this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
			// 
			// emptySpaceItem3
			// 
			this.emptySpaceItem3.AllowHotTrack = false;
			this.emptySpaceItem3.CustomizationFormText = "emptySpaceItem3";
			this.emptySpaceItem3.Location = new System.Drawing.Point(0, 0);
			this.emptySpaceItem3.Name = "emptySpaceItem3";
			this.emptySpaceItem3.Size = new System.Drawing.Size(216, 428);
			this.emptySpaceItem3.Text = "emptySpaceItem3";
			this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
			// 
			// emptySpaceItem4
			// 
			this.emptySpaceItem4.AllowHotTrack = false;
			this.emptySpaceItem4.CustomizationFormText = "emptySpaceItem4";
			this.emptySpaceItem4.Location = new System.Drawing.Point(680, 0);
			this.emptySpaceItem4.Name = "emptySpaceItem4";
			this.emptySpaceItem4.Size = new System.Drawing.Size(216, 428);
			this.emptySpaceItem4.Text = "emptySpaceItem4";
			this.emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
			// 
			// m_layoutLoginButton
			// 
			this.m_layoutLoginButton.Control = this.m_btnLogin;
			this.m_layoutLoginButton.CustomizationFormText = "layoutControlItem4";
			this.m_layoutLoginButton.Location = new System.Drawing.Point(216, 214);
			this.m_layoutLoginButton.MaxSize = new System.Drawing.Size(0, 48);
			this.m_layoutLoginButton.MinSize = new System.Drawing.Size(53, 48);
			this.m_layoutLoginButton.Name = "m_layoutLoginButton";
			this.m_layoutLoginButton.Padding = new DevExpress.XtraLayout.Utils.Padding(156, 156, 8, 8);
			this.m_layoutLoginButton.Size = new System.Drawing.Size(464, 48);
			this.m_layoutLoginButton.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.m_layoutLoginButton.Text = "m_layoutLoginButton";
			this.m_layoutLoginButton.TextSize = new System.Drawing.Size(0, 0);
			this.m_layoutLoginButton.TextToControlDistance = 0;
			this.m_layoutLoginButton.TextVisible = false;
			// 
			// LoginPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "LoginPage";
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
			this.m_panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
			this.m_panelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_edtLogin.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
			this.m_layout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_edtPassword.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutLogin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutPassword)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutLoginButton)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private DevExpress.XtraEditors.TextEdit m_edtLogin;
		private DevExpress.XtraEditors.TextEdit m_edtPassword;
		private DevExpress.XtraLayout.LayoutControl m_layout;
		private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
		private DevExpress.XtraLayout.LayoutControlItem m_layoutLogin;
		private DevExpress.XtraLayout.LayoutControlItem m_layoutPassword;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
		private Controls.Misc.XtraGlassButton m_btnLogin;
		private DevExpress.XtraLayout.LayoutControlItem m_layoutLoginButton;
	}
}
