namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
  partial class DecisionPage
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
      this.m_layout = new DevExpress.XtraLayout.LayoutControl();
      this.m_edtRegulationType = new DevExpress.XtraEditors.TextEdit();
      this.m_edtDate = new DevExpress.XtraEditors.TextEdit();
      this.m_edtAbout = new DevExpress.XtraEditors.MemoEdit();
      this.m_edtYear = new DevExpress.XtraEditors.TextEdit();
      this.m_edtName = new DevExpress.XtraEditors.TextEdit();
      this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
      this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
      this.lci_regulationType = new DevExpress.XtraLayout.LayoutControlItem();
      this.m_lblDivider = new DevExpress.XtraEditors.LabelControl();
      this.m_groupFiles = new DevExpress.XtraEditors.GroupControl();
      this.m_layoutFiles = new DevExpress.XtraLayout.LayoutControl();
      this.m_layoutFilesRoot = new DevExpress.XtraLayout.LayoutControlGroup();
      ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
      this.m_panelContent.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
      this.m_panelButtons.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
      this.m_layout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtRegulationType.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtDate.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtAbout.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtYear.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lci_regulationType)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).BeginInit();
      this.m_groupFiles.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_layoutFiles)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_layoutFilesRoot)).BeginInit();
      this.SuspendLayout();
      // 
      // m_panelContent
      // 
      this.m_panelContent.Controls.Add(this.m_groupFiles);
      this.m_panelContent.Controls.Add(this.m_lblDivider);
      this.m_panelContent.Controls.Add(this.m_layout);
      this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
      this.m_panelContent.TabIndex = 0;
      // 
      // m_btnRight
      // 
      this.m_btnRight.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.arrow_forward_24_75;
      // 
      // m_layout
      // 
      this.m_layout.AllowCustomization = false;
      this.m_layout.Controls.Add(this.m_edtRegulationType);
      this.m_layout.Controls.Add(this.m_edtDate);
      this.m_layout.Controls.Add(this.m_edtAbout);
      this.m_layout.Controls.Add(this.m_edtYear);
      this.m_layout.Controls.Add(this.m_edtName);
      this.m_layout.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_layout.Location = new System.Drawing.Point(4, 4);
      this.m_layout.Name = "m_layout";
      this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
      this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
      this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.CustomSize;
      this.m_layout.OptionsView.HighlightFocusedItem = true;
      this.m_layout.Root = this.m_layoutRoot;
      this.m_layout.Size = new System.Drawing.Size(896, 132);
      this.m_layout.TabIndex = 0;
      this.m_layout.Text = "layoutControl1";
      // 
      // m_edtRegulationType
      // 
      this.m_edtRegulationType.Location = new System.Drawing.Point(496, 34);
      this.m_edtRegulationType.Name = "m_edtRegulationType";
      this.m_edtRegulationType.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtRegulationType.Properties.Appearance.Options.UseFont = true;
      this.m_edtRegulationType.Size = new System.Drawing.Size(396, 22);
      this.m_edtRegulationType.StyleController = this.m_layout;
      this.m_edtRegulationType.TabIndex = 12;
      // 
      // m_edtDate
      // 
      this.m_edtDate.Location = new System.Drawing.Point(211, 34);
      this.m_edtDate.Name = "m_edtDate";
      this.m_edtDate.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtDate.Properties.Appearance.Options.UseFont = true;
      this.m_edtDate.Size = new System.Drawing.Size(129, 22);
      this.m_edtDate.StyleController = this.m_layout;
      this.m_edtDate.TabIndex = 9;
      // 
      // m_edtAbout
      // 
      this.m_edtAbout.Location = new System.Drawing.Point(77, 64);
      this.m_edtAbout.Name = "m_edtAbout";
      this.m_edtAbout.Size = new System.Drawing.Size(815, 56);
      this.m_edtAbout.StyleController = this.m_layout;
      this.m_edtAbout.TabIndex = 8;
      this.m_edtAbout.UseOptimizedRendering = true;
      // 
      // m_edtYear
      // 
      this.m_edtYear.Location = new System.Drawing.Point(77, 34);
      this.m_edtYear.Name = "m_edtYear";
      this.m_edtYear.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtYear.Properties.Appearance.Options.UseFont = true;
      this.m_edtYear.Size = new System.Drawing.Size(68, 22);
      this.m_edtYear.StyleController = this.m_layout;
      this.m_edtYear.TabIndex = 7;
      // 
      // m_edtName
      // 
      this.m_edtName.Location = new System.Drawing.Point(77, 4);
      this.m_edtName.Name = "m_edtName";
      this.m_edtName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_edtName.Properties.Appearance.Options.UseFont = true;
      this.m_edtName.Size = new System.Drawing.Size(815, 22);
      this.m_edtName.StyleController = this.m_layout;
      this.m_edtName.TabIndex = 4;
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
            this.layoutControlItem1,
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.layoutControlItem6,
            this.lci_regulationType});
      this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
      this.m_layoutRoot.Name = "Root";
      this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
      this.m_layoutRoot.Size = new System.Drawing.Size(896, 132);
      this.m_layoutRoot.Text = "Root";
      this.m_layoutRoot.TextVisible = false;
      // 
      // layoutControlItem1
      // 
      this.layoutControlItem1.Control = this.m_edtName;
      this.layoutControlItem1.CustomizationFormText = "Документ:";
      this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
      this.layoutControlItem1.Name = "layoutControlItem1";
      this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.layoutControlItem1.Size = new System.Drawing.Size(896, 30);
      this.layoutControlItem1.Text = "Решение";
      this.layoutControlItem1.TextSize = new System.Drawing.Size(65, 20);
      this.layoutControlItem1.TextToControlDistance = 8;
      // 
      // layoutControlItem4
      // 
      this.layoutControlItem4.Control = this.m_edtYear;
      this.layoutControlItem4.CustomizationFormText = "О чем:";
      this.layoutControlItem4.Location = new System.Drawing.Point(0, 30);
      this.layoutControlItem4.Name = "layoutControlItem4";
      this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.layoutControlItem4.Size = new System.Drawing.Size(149, 30);
      this.layoutControlItem4.Text = "Год";
      this.layoutControlItem4.TextSize = new System.Drawing.Size(65, 20);
      this.layoutControlItem4.TextToControlDistance = 8;
      // 
      // layoutControlItem5
      // 
      this.layoutControlItem5.Control = this.m_edtAbout;
      this.layoutControlItem5.CustomizationFormText = "Описание:";
      this.layoutControlItem5.Location = new System.Drawing.Point(0, 60);
      this.layoutControlItem5.MaxSize = new System.Drawing.Size(0, 64);
      this.layoutControlItem5.MinSize = new System.Drawing.Size(96, 64);
      this.layoutControlItem5.Name = "layoutControlItem5";
      this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.layoutControlItem5.Size = new System.Drawing.Size(896, 72);
      this.layoutControlItem5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
      this.layoutControlItem5.Text = "Описание";
      this.layoutControlItem5.TextSize = new System.Drawing.Size(65, 20);
      this.layoutControlItem5.TextToControlDistance = 8;
      // 
      // layoutControlItem6
      // 
      this.layoutControlItem6.Control = this.m_edtDate;
      this.layoutControlItem6.CustomizationFormText = "Дата:";
      this.layoutControlItem6.Location = new System.Drawing.Point(149, 30);
      this.layoutControlItem6.Name = "layoutControlItem6";
      this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.layoutControlItem6.Size = new System.Drawing.Size(195, 30);
      this.layoutControlItem6.Text = "Дата";
      this.layoutControlItem6.TextSize = new System.Drawing.Size(50, 20);
      this.layoutControlItem6.TextToControlDistance = 8;
      // 
      // lci_regulationType
      // 
      this.lci_regulationType.Control = this.m_edtRegulationType;
      this.lci_regulationType.CustomizationFormText = "Сфера регулирования:";
      this.lci_regulationType.Location = new System.Drawing.Point(344, 30);
      this.lci_regulationType.Name = "lci_regulationType";
      this.lci_regulationType.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
      this.lci_regulationType.Size = new System.Drawing.Size(552, 30);
      this.lci_regulationType.Text = "Сфера регулирования";
      this.lci_regulationType.TextSize = new System.Drawing.Size(140, 20);
      this.lci_regulationType.TextToControlDistance = 8;
      // 
      // m_lblDivider
      // 
      this.m_lblDivider.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      this.m_lblDivider.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_lblDivider.Location = new System.Drawing.Point(4, 136);
      this.m_lblDivider.Name = "m_lblDivider";
      this.m_lblDivider.Size = new System.Drawing.Size(896, 2);
      this.m_lblDivider.TabIndex = 5;
      // 
      // m_groupFiles
      // 
      this.m_groupFiles.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_groupFiles.AppearanceCaption.Options.UseFont = true;
      this.m_groupFiles.Controls.Add(this.m_layoutFiles);
      this.m_groupFiles.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_groupFiles.Location = new System.Drawing.Point(4, 138);
      this.m_groupFiles.Name = "m_groupFiles";
      this.m_groupFiles.Size = new System.Drawing.Size(896, 294);
      this.m_groupFiles.TabIndex = 6;
      this.m_groupFiles.Text = "Файлы с принятыми решениями";
      // 
      // m_layoutFiles
      // 
      this.m_layoutFiles.AllowCustomization = false;
      this.m_layoutFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_layoutFiles.Location = new System.Drawing.Point(2, 22);
      this.m_layoutFiles.Name = "m_layoutFiles";
      this.m_layoutFiles.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
      this.m_layoutFiles.OptionsFocus.AllowFocusTabbedGroups = false;
      this.m_layoutFiles.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroups;
      this.m_layoutFiles.Root = this.m_layoutFilesRoot;
      this.m_layoutFiles.Size = new System.Drawing.Size(892, 268);
      this.m_layoutFiles.TabIndex = 1;
      this.m_layoutFiles.Text = "layoutControl1";
      // 
      // m_layoutFilesRoot
      // 
      this.m_layoutFilesRoot.AllowDrawBackground = false;
      this.m_layoutFilesRoot.AllowHide = false;
      this.m_layoutFilesRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_layoutFilesRoot.AppearanceGroup.Options.UseFont = true;
      this.m_layoutFilesRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
      this.m_layoutFilesRoot.AppearanceItemCaption.Options.UseFont = true;
      this.m_layoutFilesRoot.CustomizationFormText = "m_layoutRoot";
      this.m_layoutFilesRoot.GroupBordersVisible = false;
      this.m_layoutFilesRoot.Location = new System.Drawing.Point(0, 0);
      this.m_layoutFilesRoot.Name = "m_layoutFilesRoot";
      this.m_layoutFilesRoot.OptionsItemText.TextToControlDistance = 8;
      this.m_layoutFilesRoot.Size = new System.Drawing.Size(892, 268);
      this.m_layoutFilesRoot.Text = "m_layoutFilesRoot";
      this.m_layoutFilesRoot.TextVisible = false;
      // 
      // DecisionPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Name = "DecisionPage";
      ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
      this.m_panelContent.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
      this.m_panelButtons.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
      this.m_layout.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_edtRegulationType.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtDate.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtAbout.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtYear.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_edtName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lci_regulationType)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).EndInit();
      this.m_groupFiles.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_layoutFiles)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_layoutFilesRoot)).EndInit();
      this.ResumeLayout(false);
    }

    private DevExpress.XtraLayout.LayoutControl m_layout;
    private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
    private DevExpress.XtraEditors.TextEdit m_edtName;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
    private DevExpress.XtraEditors.TextEdit m_edtYear;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
    private DevExpress.XtraEditors.MemoEdit m_edtAbout;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
    private DevExpress.XtraEditors.TextEdit m_edtDate;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
    private DevExpress.XtraEditors.TextEdit m_edtRegulationType;
    private DevExpress.XtraLayout.LayoutControlItem lci_regulationType;
    private DevExpress.XtraEditors.LabelControl m_lblDivider;
    private DevExpress.XtraEditors.GroupControl m_groupFiles;
    private DevExpress.XtraLayout.LayoutControl m_layoutFiles;
    private DevExpress.XtraLayout.LayoutControlGroup m_layoutFilesRoot;
  }
}
