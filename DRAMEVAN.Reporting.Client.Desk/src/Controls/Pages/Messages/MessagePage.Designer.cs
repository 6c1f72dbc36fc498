using DRAMEVAN.Tools.Client.Controls.Misc;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Messages
{
    partial class MessagePage
    {
        #region Пути навигации

        internal static NavigationItem NavItem =
            new NavigationItem("MessagePage", "Переписка", "Напишите ваше сообщение и прикрепите необходимые файлы", Properties.Resources.mail_up_64);

        #endregion

        #region Доступ к данным страницы

        internal override NavigationItem ThisNavItem
        {
            get { return NavItem; }
        }

        internal MessagePageData PageData
        {
            get
            {
                return base.PageData as MessagePageData;
            }
        }

        # endregion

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
            this.m_richEditMessage = new DevExpress.XtraRichEdit.RichEditControl();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_btnPrint = new DevExpress.XtraEditors.SimpleButton();
            this.m_edtSubject = new DevExpress.XtraEditors.TextEdit();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtSubject.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_layout);
            this.m_panelContent.Controls.Add(this.m_richEditMessage);
            // 
            // m_richEditMessage
            // 
            this.m_richEditMessage.Location = new System.Drawing.Point(0, 38);
            this.m_richEditMessage.Name = "m_richEditMessage";
            this.m_richEditMessage.Options.Fields.UseCurrentCultureDateTimeFormat = false;
            this.m_richEditMessage.Options.HorizontalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
            this.m_richEditMessage.Options.MailMerge.KeepLastParagraph = false;
            this.m_richEditMessage.Options.VerticalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
            this.m_richEditMessage.Size = new System.Drawing.Size(901, 397);
            this.m_richEditMessage.TabIndex = 0;
            this.m_richEditMessage.TextChanged += new System.EventHandler(this.m_richEditMessage_TextChanged);
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.CustomizationFormText = "Строка поиска:";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(896, 33);
            this.layoutControlItem1.Text = "Найти:";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(40, 16);
            this.layoutControlItem1.TextToControlDistance = 8;
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Controls.Add(this.m_btnPrint);
            this.m_layout.Controls.Add(this.m_edtSubject);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_layout.Location = new System.Drawing.Point(0, 0);
            this.m_layout.Name = "m_layout";
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(904, 40);
            this.m_layout.TabIndex = 1;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_btnPrint
            // 
            this.m_btnPrint.Location = new System.Drawing.Point(829, 8);
            this.m_btnPrint.Name = "m_btnPrint";
            this.m_btnPrint.Size = new System.Drawing.Size(67, 22);
            this.m_btnPrint.StyleController = this.m_layout;
            this.m_btnPrint.TabIndex = 6;
            this.m_btnPrint.Text = "Печать";
            this.m_btnPrint.Click += new System.EventHandler(this.m_btnPrint_Click);
            // 
            // m_edtSubject
            // 
            this.m_edtSubject.Location = new System.Drawing.Point(41, 8);
            this.m_edtSubject.Name = "m_edtSubject";
            this.m_edtSubject.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtSubject.Properties.Appearance.Options.UseFont = true;
            this.m_edtSubject.Size = new System.Drawing.Size(780, 22);
            this.m_edtSubject.StyleController = this.m_layout;
            this.m_edtSubject.TabIndex = 5;
            this.m_edtSubject.TextChanged += new System.EventHandler(this.m_edtSubject_TextChanged);
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutRoot.CustomizationFormText = "layoutControlGroup1";
            this.m_layoutRoot.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem2,
            this.layoutControlItem3});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "m_layoutRoot";
            this.m_layoutRoot.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_layoutRoot.Size = new System.Drawing.Size(904, 40);
            this.m_layoutRoot.Text = "layoutControlGroup1";
            this.m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.m_edtSubject;
            this.layoutControlItem2.CustomizationFormText = "Тема";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem2.Size = new System.Drawing.Size(821, 32);
            this.layoutControlItem2.Text = "Тема";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(30, 16);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.m_btnPrint;
            this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            this.layoutControlItem3.Location = new System.Drawing.Point(821, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem3.Size = new System.Drawing.Size(75, 32);
            this.layoutControlItem3.Text = "layoutControlItem3";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextToControlDistance = 0;
            this.layoutControlItem3.TextVisible = false;
            // 
            // MessagePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "MessagePage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtSubject.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraRichEdit.RichEditControl m_richEditMessage;
        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.TextEdit m_edtSubject;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.SimpleButton m_btnPrint;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
    }

}
