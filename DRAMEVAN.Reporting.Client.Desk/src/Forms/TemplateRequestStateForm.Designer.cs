namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    partial class TemplateRequestStateForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateRequestStateForm));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.m_btnExitApp = new DevExpress.XtraBars.BarButtonItem();
            this.m_btnExport = new DevExpress.XtraBars.BarButtonItem();
            this.m_lblCaption = new DevExpress.XtraBars.BarStaticItem();
            this.m_btnRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.m_rpgViewOptions = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.m_ribPeriodicity = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.m_ribReportYear = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.m_ribExit = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.m_edtRegionCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.m_navViewTypes = new DevExpress.XtraNavBar.NavBarControl();
            this.m_navChildrentItems = new DevExpress.XtraNavBar.NavBarGroup();
            this.m_navRegions = new DevExpress.XtraNavBar.NavBarGroup();
            this.splitterControl1 = new DevExpress.XtraEditors.SplitterControl();
            this.m_grpStateReport = new DevExpress.XtraEditors.GroupControl();
            this.m_gd = new RENMENO.Tools4.Client.CoreForms.Controls.GridControlEx();
            this.m_gv = new RENMENO.Tools4.Client.CoreForms.Controls.BandedGridViewEx();
            this.gridBand1 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.bandedGridColumn2 = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand2 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gridBand3 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.bandedGridColumn4 = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand4 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.bandedGridColumn3 = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand5 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.bandedGridColumn1 = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRegionCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_navViewTypes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_grpStateReport)).BeginInit();
            this.m_grpStateReport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.AllowMinimizeRibbon = false;
            this.ribbon.ApplicationButtonText = null;
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.ExpandCollapseItem.Name = "";
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.m_btnExitApp,
            this.m_btnExport,
            this.m_lblCaption,
            this.m_btnRefresh});
            this.ribbon.Location = new System.Drawing.Point(0, 0);
            this.ribbon.MaxItemId = 37;
            this.ribbon.Name = "ribbon";
            this.ribbon.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.m_rpgViewOptions});
            this.ribbon.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_edtRegionCombo});
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2010;
            this.ribbon.SelectedPage = this.m_rpgViewOptions;
            this.ribbon.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.True;
            this.ribbon.ShowCategoryInCaption = false;
            this.ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.Size = new System.Drawing.Size(1034, 123);
            this.ribbon.Toolbar.ItemLinks.Add(this.m_lblCaption);
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            // 
            // m_btnExitApp
            // 
            this.m_btnExitApp.Caption = "Закрыть";
            this.m_btnExitApp.Id = 32;
            this.m_btnExitApp.Name = "m_btnExitApp";
            this.m_btnExitApp.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            this.m_btnExitApp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnExitApp_ItemClick);
            // 
            // m_btnExport
            // 
            this.m_btnExport.Caption = "Экспорт";
            this.m_btnExport.Id = 34;
            this.m_btnExport.Name = "m_btnExport";
            this.m_btnExport.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            this.m_btnExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnExport_ItemClick);
            // 
            // m_lblCaption
            // 
            this.m_lblCaption.Id = 35;
            this.m_lblCaption.Name = "m_lblCaption";
            this.m_lblCaption.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // m_btnRefresh
            // 
            this.m_btnRefresh.Caption = "Обновить";
            this.m_btnRefresh.Id = 36;
            this.m_btnRefresh.Name = "m_btnRefresh";
            this.m_btnRefresh.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            this.m_btnRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnRefresh_ItemClick);
            // 
            // m_rpgViewOptions
            // 
            this.m_rpgViewOptions.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.m_ribPeriodicity,
            this.m_ribReportYear,
            this.m_ribExit});
            this.m_rpgViewOptions.Name = "m_rpgViewOptions";
            this.m_rpgViewOptions.Text = "Настройки отображения";
            // 
            // m_ribPeriodicity
            // 
            this.m_ribPeriodicity.Name = "m_ribPeriodicity";
            this.m_ribPeriodicity.ShowCaptionButton = false;
            this.m_ribPeriodicity.Text = "Периодичность";
            // 
            // m_ribReportYear
            // 
            this.m_ribReportYear.Name = "m_ribReportYear";
            this.m_ribReportYear.ShowCaptionButton = false;
            this.m_ribReportYear.Text = "Отчетный год";
            // 
            // m_ribExit
            // 
            this.m_ribExit.ItemLinks.Add(this.m_btnRefresh);
            this.m_ribExit.ItemLinks.Add(this.m_btnExport, true);
            this.m_ribExit.ItemLinks.Add(this.m_btnExitApp, true);
            this.m_ribExit.Name = "m_ribExit";
            this.m_ribExit.ShowCaptionButton = false;
            this.m_ribExit.Text = "Действия";
            // 
            // m_edtRegionCombo
            // 
            this.m_edtRegionCombo.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.m_edtRegionCombo.Appearance.Options.UseFont = true;
            this.m_edtRegionCombo.AppearanceDropDown.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_edtRegionCombo.AppearanceDropDown.Options.UseFont = true;
            this.m_edtRegionCombo.AutoHeight = false;
            this.m_edtRegionCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_edtRegionCombo.Name = "m_edtRegionCombo";
            this.m_edtRegionCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // m_navViewTypes
            // 
            this.m_navViewTypes.ActiveGroup = this.m_navChildrentItems;
            this.m_navViewTypes.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_navViewTypes.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.m_navRegions,
            this.m_navChildrentItems});
            this.m_navViewTypes.Location = new System.Drawing.Point(0, 123);
            this.m_navViewTypes.Name = "m_navViewTypes";
            this.m_navViewTypes.OptionsNavPane.ExpandedWidth = 201;
            this.m_navViewTypes.Size = new System.Drawing.Size(370, 367);
            this.m_navViewTypes.TabIndex = 4;
            this.m_navViewTypes.Text = "navBarControl1";
            // 
            // m_navChildrentItems
            // 
            this.m_navChildrentItems.Caption = "Дочерние организации";
            this.m_navChildrentItems.Expanded = true;
            this.m_navChildrentItems.Name = "m_navChildrentItems";
            // 
            // m_navRegions
            // 
            this.m_navRegions.Caption = "Регионы";
            this.m_navRegions.Expanded = true;
            this.m_navRegions.Name = "m_navRegions";
            // 
            // splitterControl1
            // 
            this.splitterControl1.Location = new System.Drawing.Point(370, 123);
            this.splitterControl1.Name = "splitterControl1";
            this.splitterControl1.Size = new System.Drawing.Size(5, 367);
            this.splitterControl1.TabIndex = 8;
            this.splitterControl1.TabStop = false;
            // 
            // m_grpStateReport
            // 
            this.m_grpStateReport.Appearance.BackColor = System.Drawing.Color.White;
            this.m_grpStateReport.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_grpStateReport.Appearance.Options.UseBackColor = true;
            this.m_grpStateReport.Appearance.Options.UseFont = true;
            this.m_grpStateReport.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.m_grpStateReport.AppearanceCaption.Options.UseFont = true;
            this.m_grpStateReport.CaptionImagePadding = new System.Windows.Forms.Padding(5);
            this.m_grpStateReport.Controls.Add(this.m_gd);
            this.m_grpStateReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_grpStateReport.Location = new System.Drawing.Point(375, 123);
            this.m_grpStateReport.Name = "m_grpStateReport";
            this.m_grpStateReport.Size = new System.Drawing.Size(659, 367);
            this.m_grpStateReport.TabIndex = 9;
            this.m_grpStateReport.Text = "Статистика сбора отчетности";
            // 
            // m_gd
            // 
            this.m_gd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_gd.Location = new System.Drawing.Point(2, 31);
            this.m_gd.MainView = this.m_gv;
            this.m_gd.MenuManager = this.ribbon;
            this.m_gd.Name = "m_gd";
            this.m_gd.Size = new System.Drawing.Size(655, 334);
            this.m_gd.TabIndex = 0;
            this.m_gd.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_gv});
            // 
            // m_gv
            // 
            this.m_gv.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gridBand1,
            this.gridBand2});
            this.m_gv.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.bandedGridColumn1,
            this.bandedGridColumn2,
            this.bandedGridColumn3,
            this.bandedGridColumn4});
            this.m_gv.GridControl = this.m_gd;
            this.m_gv.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.Hidden;
            this.m_gv.GroupFormat = "[#image]{1} {2}";
            this.m_gv.GroupRowHeight = 20;
            this.m_gv.Name = "m_gv";
            this.m_gv.OptionsBehavior.AutoExpandAllGroups = true;
            this.m_gv.OptionsBehavior.Editable = false;
            this.m_gv.OptionsCustomization.ShowBandsInCustomizationForm = false;
            this.m_gv.OptionsView.AllowCellMerge = true;
            this.m_gv.OptionsView.ColumnAutoWidth = false;
            this.m_gv.OptionsView.ShowColumnHeaders = false;
            this.m_gv.OptionsView.ShowGroupPanel = false;
            this.m_gv.GroupRowCollapsing += new DevExpress.XtraGrid.Views.Base.RowAllowEventHandler(this.m_gv_GroupRowCollapsing);
            this.m_gv.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_gv_MouseDown);
            this.m_gv.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.m_gv_RowCellStyle);
            // 
            // gridBand1
            // 
            this.gridBand1.Caption = "gridBand1";
            this.gridBand1.Columns.Add(this.bandedGridColumn2);
            this.gridBand1.MinWidth = 100;
            this.gridBand1.Name = "gridBand1";
            this.gridBand1.OptionsBand.ShowInCustomizationForm = false;
            this.gridBand1.Width = 100;
            // 
            // bandedGridColumn2
            // 
            this.bandedGridColumn2.Caption = "bandedGridColumn2";
            this.bandedGridColumn2.Name = "bandedGridColumn2";
            this.bandedGridColumn2.Visible = true;
            this.bandedGridColumn2.Width = 100;
            // 
            // gridBand2
            // 
            this.gridBand2.Caption = "gridBand2";
            this.gridBand2.Children.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gridBand3,
            this.gridBand4,
            this.gridBand5});
            this.gridBand2.Name = "gridBand2";
            this.gridBand2.Width = 100;
            // 
            // gridBand3
            // 
            this.gridBand3.Caption = "gridBand3";
            this.gridBand3.Columns.Add(this.bandedGridColumn4);
            this.gridBand3.Name = "gridBand3";
            this.gridBand3.OptionsBand.ShowInCustomizationForm = false;
            this.gridBand3.Width = 33;
            // 
            // bandedGridColumn4
            // 
            this.bandedGridColumn4.Caption = "bandedGridColumn4";
            this.bandedGridColumn4.Name = "bandedGridColumn4";
            this.bandedGridColumn4.Visible = true;
            this.bandedGridColumn4.Width = 33;
            // 
            // gridBand4
            // 
            this.gridBand4.Caption = "gridBand4";
            this.gridBand4.Columns.Add(this.bandedGridColumn3);
            this.gridBand4.Name = "gridBand4";
            this.gridBand4.Width = 33;
            // 
            // bandedGridColumn3
            // 
            this.bandedGridColumn3.Caption = "bandedGridColumn3";
            this.bandedGridColumn3.Name = "bandedGridColumn3";
            this.bandedGridColumn3.Visible = true;
            this.bandedGridColumn3.Width = 33;
            // 
            // gridBand5
            // 
            this.gridBand5.Caption = "gridBand5";
            this.gridBand5.Columns.Add(this.bandedGridColumn1);
            this.gridBand5.Name = "gridBand5";
            this.gridBand5.Width = 34;
            // 
            // bandedGridColumn1
            // 
            this.bandedGridColumn1.Caption = "bandedGridColumn1";
            this.bandedGridColumn1.Name = "bandedGridColumn1";
            this.bandedGridColumn1.Visible = true;
            this.bandedGridColumn1.Width = 34;
            // 
            // TemplateRequestStateForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1034, 490);
            this.Controls.Add(this.m_grpStateReport);
            this.Controls.Add(this.splitterControl1);
            this.Controls.Add(this.m_navViewTypes);
            this.Controls.Add(this.ribbon);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TemplateRequestStateForm";
            this.Text = "Контроль отчетности";
            this.Load += new System.EventHandler(this.TemplateRequestStateForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRegionCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_navViewTypes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_grpStateReport)).EndInit();
            this.m_grpStateReport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonPage m_rpgViewOptions;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup m_ribPeriodicity;
        private DevExpress.XtraNavBar.NavBarControl m_navViewTypes;
        private DevExpress.XtraNavBar.NavBarGroup m_navChildrentItems;
        private DevExpress.XtraNavBar.NavBarGroup m_navRegions;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox m_edtRegionCombo;
        private DevExpress.XtraEditors.SplitterControl splitterControl1;
        private DevExpress.XtraEditors.GroupControl m_grpStateReport;
        private RENMENO.Tools4.Client.CoreForms.Controls.GridControlEx m_gd;
        private RENMENO.Tools4.Client.CoreForms.Controls.BandedGridViewEx m_gv;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup m_ribReportYear;
        private DevExpress.XtraBars.BarButtonItem m_btnExitApp;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup m_ribExit;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn bandedGridColumn1;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn bandedGridColumn2;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn bandedGridColumn3;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn bandedGridColumn4;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand1;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand2;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand3;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand4;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand5;
        private DevExpress.XtraBars.BarButtonItem m_btnExport;
        private DevExpress.XtraBars.BarStaticItem m_lblCaption;
        private DevExpress.XtraBars.BarButtonItem m_btnRefresh;
    }
}
