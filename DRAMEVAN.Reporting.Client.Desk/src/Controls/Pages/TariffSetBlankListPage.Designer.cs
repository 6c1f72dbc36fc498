namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    partial class TariffSetBlankListPage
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TariffSetBlankListPage));
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.labelControl1);
            this.m_panelContent.Controls.Add(this.m_layout);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            this.m_panelContent.TabIndex = 0;
            // 
            // m_btnRight
            // 
            this.m_btnRight.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.arrow_forward_24_75;
            this.m_btnRight.Text = "В запросы";
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_layout.Location = new System.Drawing.Point(4, 4);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroups;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 33);
            this.m_layout.TabIndex = 0;
            this.m_layout.Text = "layoutControl1";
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
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "Root";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 33);
            this.m_layoutRoot.Text = "Root";
            this.m_layoutRoot.TextVisible = false;
            // 
            // labelControl1
            // 
            this.labelControl1.AllowHtmlString = true;
            this.labelControl1.Appearance.BackColor = System.Drawing.Color.White;
            this.labelControl1.Appearance.BackColor2 = System.Drawing.Color.Lavender;
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.labelControl1.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelControl1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.labelControl1.LineStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
            this.labelControl1.Location = new System.Drawing.Point(4, 37);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(896, 358);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = resources.GetString("labelControl1.Text");
            // 
            // TariffSetBlankListPage
            // 
            this.Name = "TariffSetBlankListPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraEditors.LabelControl labelControl1;
    }
}
