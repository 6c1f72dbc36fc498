namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    partial class OtherOperationsMenuPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OtherOperationsMenuPage));
            m_layout = new DevExpress.XtraLayout.LayoutControl();
            m_btnReportControl = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            m_btnMenu = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            m_btnChangePassword = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            lci_mainMenu = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            lci_changePass = new DevExpress.XtraLayout.LayoutControlItem();
            lci_reportControl = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)m_panelContent).BeginInit();
            m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_panelButtons).BeginInit();
            m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_layout).BeginInit();
            m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_layoutRoot).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lci_mainMenu).BeginInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lci_changePass).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lci_reportControl).BeginInit();
            SuspendLayout();
            // 
            // m_panelContent
            // 
            m_panelContent.Controls.Add(m_layout);
            m_panelContent.Padding = new System.Windows.Forms.Padding(4, 4, 4, 5);
            // 
            // m_panelButtons
            // 
            m_panelButtons.Visible = false;
            // 
            // m_layout
            // 
            m_layout.AllowCustomization = false;
            m_layout.Controls.Add(m_btnReportControl);
            m_layout.Controls.Add(m_btnMenu);
            m_layout.Controls.Add(m_btnChangePassword);
            m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            m_layout.Location = new System.Drawing.Point(4, 4);
            m_layout.Name = "m_layout";
            m_layout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(693, 221, 250, 350);
            m_layout.Root = m_layoutRoot;
            m_layout.Size = new System.Drawing.Size(896, 427);
            m_layout.TabIndex = 8;
            m_layout.Text = "layoutControl1";
            // 
            // m_btnReportControl
            // 
            m_btnReportControl.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnReportControl.Flag = (System.Drawing.Image)resources.GetObject("m_btnReportControl.Flag");
            m_btnReportControl.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            m_btnReportControl.Image = (System.Drawing.Image)resources.GetObject("m_btnReportControl.Image");
            m_btnReportControl.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_btnReportControl.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            m_btnReportControl.Location = new System.Drawing.Point(6, 149);
            m_btnReportControl.Name = "m_btnReportControl";
            m_btnReportControl.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            m_btnReportControl.Size = new System.Drawing.Size(283, 130);
            m_btnReportControl.TabIndex = 6;
            m_btnReportControl.Text = "           Контроль          \r\n           отчетности";
            m_btnReportControl.Click += m_btnReportControl_Click;
            // 
            // m_btnMenu
            // 
            m_btnMenu.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnMenu.Flag = (System.Drawing.Image)resources.GetObject("m_btnMenu.Flag");
            m_btnMenu.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            m_btnMenu.Image = (System.Drawing.Image)resources.GetObject("m_btnMenu.Image");
            m_btnMenu.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_btnMenu.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            m_btnMenu.Location = new System.Drawing.Point(6, 6);
            m_btnMenu.Name = "m_btnMenu";
            m_btnMenu.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            m_btnMenu.Size = new System.Drawing.Size(283, 131);
            m_btnMenu.TabIndex = 1;
            m_btnMenu.Text = "       Главное\r\n        меню";
            m_btnMenu.Click += m_btnMenu_Click;
            // 
            // m_btnChangePassword
            // 
            m_btnChangePassword.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnChangePassword.Flag = (System.Drawing.Image)resources.GetObject("m_btnChangePassword.Flag");
            m_btnChangePassword.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            m_btnChangePassword.Image = (System.Drawing.Image)resources.GetObject("m_btnChangePassword.Image");
            m_btnChangePassword.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_btnChangePassword.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            m_btnChangePassword.Location = new System.Drawing.Point(301, 6);
            m_btnChangePassword.Name = "m_btnChangePassword";
            m_btnChangePassword.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            m_btnChangePassword.Size = new System.Drawing.Size(288, 131);
            m_btnChangePassword.TabIndex = 5;
            m_btnChangePassword.Text = "           Cмена          \r\n           пароля";
            m_btnChangePassword.Click += m_btnChangePassword_Click;
            // 
            // m_layoutRoot
            // 
            m_layoutRoot.AllowDrawBackground = false;
            m_layoutRoot.AllowHide = false;
            m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            m_layoutRoot.GroupBordersVisible = false;
            m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { lci_mainMenu, emptySpaceItem4, emptySpaceItem5, emptySpaceItem1, lci_changePass, lci_reportControl });
            m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            m_layoutRoot.Name = "Root";
            m_layoutRoot.Size = new System.Drawing.Size(896, 427);
            m_layoutRoot.Text = "Root";
            m_layoutRoot.TextVisible = false;
            // 
            // lci_mainMenu
            // 
            lci_mainMenu.Control = m_btnMenu;
            lci_mainMenu.CustomizationFormText = "Главное меню";
            lci_mainMenu.Location = new System.Drawing.Point(0, 0);
            lci_mainMenu.Name = "lci_mainMenu";
            lci_mainMenu.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            lci_mainMenu.Size = new System.Drawing.Size(295, 143);
            lci_mainMenu.Text = "lci_mainMenu";
            lci_mainMenu.TextSize = new System.Drawing.Size(0, 0);
            lci_mainMenu.TextToControlDistance = 0;
            lci_mainMenu.TextVisible = false;
            // 
            // emptySpaceItem4
            // 
            emptySpaceItem4.AllowHotTrack = false;
            emptySpaceItem4.CustomizationFormText = "emptySpaceItem4";
            emptySpaceItem4.Location = new System.Drawing.Point(295, 143);
            emptySpaceItem4.Name = "emptySpaceItem4";
            emptySpaceItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            emptySpaceItem4.Size = new System.Drawing.Size(300, 284);
            emptySpaceItem4.Text = "emptySpaceItem4";
            emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem5
            // 
            emptySpaceItem5.AllowHotTrack = false;
            emptySpaceItem5.CustomizationFormText = "emptySpaceItem5";
            emptySpaceItem5.Location = new System.Drawing.Point(595, 0);
            emptySpaceItem5.Name = "emptySpaceItem5";
            emptySpaceItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            emptySpaceItem5.Size = new System.Drawing.Size(301, 427);
            emptySpaceItem5.Text = "emptySpaceItem5";
            emptySpaceItem5.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem1
            // 
            emptySpaceItem1.AllowHotTrack = false;
            emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
            emptySpaceItem1.Location = new System.Drawing.Point(0, 285);
            emptySpaceItem1.Name = "emptySpaceItem1";
            emptySpaceItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            emptySpaceItem1.Size = new System.Drawing.Size(295, 142);
            emptySpaceItem1.Text = "emptySpaceItem1";
            emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // lci_changePass
            // 
            lci_changePass.Control = m_btnChangePassword;
            lci_changePass.CustomizationFormText = "Смена пароля";
            lci_changePass.Location = new System.Drawing.Point(295, 0);
            lci_changePass.Name = "lci_changePass";
            lci_changePass.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            lci_changePass.Size = new System.Drawing.Size(300, 143);
            lci_changePass.Text = "lci_changePass";
            lci_changePass.TextSize = new System.Drawing.Size(0, 0);
            lci_changePass.TextToControlDistance = 0;
            lci_changePass.TextVisible = false;
            // 
            // lci_reportControl
            // 
            lci_reportControl.Control = m_btnReportControl;
            lci_reportControl.CustomizationFormText = "Контроль отчетности";
            lci_reportControl.Location = new System.Drawing.Point(0, 143);
            lci_reportControl.Name = "lci_reportControl";
            lci_reportControl.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            lci_reportControl.Size = new System.Drawing.Size(295, 142);
            lci_reportControl.Text = "lci_reportControl";
            lci_reportControl.TextSize = new System.Drawing.Size(0, 0);
            lci_reportControl.TextToControlDistance = 0;
            lci_reportControl.TextVisible = false;
            // 
            // OtherOperationsMenuPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Name = "OtherOperationsMenuPage";
            ((System.ComponentModel.ISupportInitialize)m_panelContent).EndInit();
            m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_panelButtons).EndInit();
            m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_layout).EndInit();
            m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_layoutRoot).EndInit();
            ((System.ComponentModel.ISupportInitialize)lci_mainMenu).EndInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem4).EndInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem5).EndInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)lci_changePass).EndInit();
            ((System.ComponentModel.ISupportInitialize)lci_reportControl).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private Controls.Misc.XtraGlassButton m_btnMenu;
        private DevExpress.XtraLayout.LayoutControlItem lci_mainMenu;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
        private Controls.Misc.XtraGlassButton m_btnChangePassword;
        private DevExpress.XtraLayout.LayoutControlItem lci_changePass;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private Controls.Misc.XtraGlassButton m_btnReportControl;
        private DevExpress.XtraLayout.LayoutControlItem lci_reportControl;
    }
}
