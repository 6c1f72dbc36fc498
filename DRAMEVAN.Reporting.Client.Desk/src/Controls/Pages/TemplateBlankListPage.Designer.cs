namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    partial class TemplateBlankListPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraEditors.TextEdit m_edtFindString;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private Content.TemplateBlankList m_list;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtFindString = new DevExpress.XtraEditors.TextEdit();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_list = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.TemplateBlankList();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_list);
            this.m_panelContent.Controls.Add(this.m_layout);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            this.m_panelContent.TabIndex = 0;
            // 
            // m_btnRight
            // 
            this.m_btnRight.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.arrow_forward_24_75;
            this.m_btnRight.Text = "Подробнее";
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Controls.Add(this.m_edtFindString);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_layout.Location = new System.Drawing.Point(4, 4);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AutoSize;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 33);
            this.m_layout.TabIndex = 0;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_edtFindString
            // 
            this.m_edtFindString.Location = new System.Drawing.Point(47, 4);
            this.m_edtFindString.Name = "m_edtFindString";
            this.m_edtFindString.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtFindString.Properties.Appearance.Options.UseFont = true;
            this.m_edtFindString.Size = new System.Drawing.Size(845, 22);
            this.m_edtFindString.StyleController = this.m_layout;
            this.m_edtFindString.TabIndex = 4;
            this.m_edtFindString.TextChanged += new System.EventHandler(this.m_edtFindString_TextChanged);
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
            this.m_layoutRoot.CustomizationFormText = "Root";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "Root";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 33);
            this.m_layoutRoot.Text = "Root";
            this.m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_edtFindString;
            this.layoutControlItem1.CustomizationFormText = "Строка поиска";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(896, 33);
            this.layoutControlItem1.Text = "Найти";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(35, 16);
            this.layoutControlItem1.TextToControlDistance = 8;
            // 
            // m_list
            // 
            this.m_list.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_list.Location = new System.Drawing.Point(4, 37);
            this.m_list.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.m_list.Name = "m_list";
            this.m_list.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.m_list.Size = new System.Drawing.Size(896, 395);
            this.m_list.TabIndex = 1;
            this.m_list.FocusedRowChanged += new System.EventHandler(this.m_list_FocusedRowChanged);
            this.m_list.FocusedRowDoubleClick += new System.EventHandler(this.m_list_FocusedRowDoubleClick);
            // 
            // TemplateBlankListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "TemplateBlankListPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
