namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    partial class BaseObjectDocList
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.GroupControl m_group;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit m_edtImage;
        protected DevExpress.XtraGrid.GridControl m_gd;
        protected DevExpress.XtraGrid.Views.Layout.LayoutView m_gv;
        protected DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayName;
        protected DevExpress.XtraGrid.Columns.LayoutViewColumn m_colResponderName;
        protected DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayStateName;
        protected DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayStateDate;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colImage;
        private DevExpress.Utils.ToolTipController m_toolTip;
        protected DevExpress.XtraGrid.Columns.LayoutViewColumn m_colCheckBox;
        protected DevExpress.XtraGrid.Columns.LayoutViewColumn m_colRegionServer;
        protected DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit m_rep_check;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_col_comments;
        private DevExpress.XtraEditors.ButtonEdit m_edtSearch;
        private DevExpress.XtraEditors.CheckEdit m_chk_checkAll;
        private DevExpress.XtraEditors.PanelControl m_panel_search;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item0;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item2;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_layoutViewColumn1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_layoutViewColumn1_1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField ChkBoxItem;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_layoutViewColumn1_2;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_layoutViewColumn1_3;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewCard layoutViewCard1;
        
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
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject9 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject10 = new DevExpress.Utils.SerializableAppearanceObject();
            this.m_group = new DevExpress.XtraEditors.GroupControl();
            this.m_gd = new DevExpress.XtraGrid.GridControl();
            this.m_gv = new DevExpress.XtraGrid.Views.Layout.LayoutView();
            this.m_colDisplayName = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colResponderName = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item0 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colDisplayStateName = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item2 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colDisplayStateDate = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_layoutViewColumn1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colImage = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.m_edtImage = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.layoutViewField_layoutViewColumn1_1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colCheckBox = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.ChkBoxItem = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colRegionServer = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_layoutViewColumn1_2 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_col_comments = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_layoutViewColumn1_3 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.layoutViewCard1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewCard();
            this.m_rep_check = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.m_toolTip = new DevExpress.Utils.ToolTipController(this.components);
            this.m_edtSearch = new DevExpress.XtraEditors.ButtonEdit();
            this.m_chk_checkAll = new DevExpress.XtraEditors.CheckEdit();
            this.m_panel_search = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_group)).BeginInit();
            this.m_group.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1_1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChkBoxItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1_2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1_3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_rep_check)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtSearch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chk_checkAll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_panel_search)).BeginInit();
            this.m_panel_search.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_group
            // 
            this.m_group.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_group.AppearanceCaption.Options.UseFont = true;
            this.m_group.Controls.Add(this.m_gd);
            this.m_group.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_group.Location = new System.Drawing.Point(0, 28);
            this.m_group.Name = "m_group";
            this.m_group.Size = new System.Drawing.Size(792, 291);
            this.m_group.TabIndex = 2;
            this.m_group.Text = " (список) ";
            // 
            // m_gd
            // 
            this.m_gd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_gd.Location = new System.Drawing.Point(2, 24);
            this.m_gd.MainView = this.m_gv;
            this.m_gd.Name = "m_gd";
            this.m_gd.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_edtImage,
            this.m_rep_check});
            this.m_gd.Size = new System.Drawing.Size(788, 265);
            this.m_gd.TabIndex = 0;
            this.m_gd.ToolTipController = this.m_toolTip;
            this.m_gd.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_gv});
            // 
            // m_gv
            // 
            this.m_gv.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_gv.CardHorzInterval = 0;
            this.m_gv.CardMinSize = new System.Drawing.Size(514, 31);
            this.m_gv.CardVertInterval = 1;
            this.m_gv.Columns.AddRange(new DevExpress.XtraGrid.Columns.LayoutViewColumn[] {
            this.m_colDisplayName,
            this.m_colResponderName,
            this.m_colDisplayStateName,
            this.m_colDisplayStateDate,
            this.m_colImage,
            this.m_colCheckBox,
            this.m_colRegionServer,
            this.m_col_comments});
            this.m_gv.FieldCaptionFormat = "{0}";
            this.m_gv.GridControl = this.m_gd;
            this.m_gv.HiddenItems.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutViewField_layoutViewColumn1_2});
            this.m_gv.Name = "m_gv";
            this.m_gv.OptionsBehavior.AllowExpandCollapse = false;
            this.m_gv.OptionsBehavior.AllowRuntimeCustomization = false;
            this.m_gv.OptionsBehavior.AutoPopulateColumns = false;
            this.m_gv.OptionsBehavior.ScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.m_gv.OptionsBehavior.UseTabKey = false;
            this.m_gv.OptionsCustomization.AllowFilter = false;
            this.m_gv.OptionsCustomization.AllowSort = false;
            this.m_gv.OptionsCustomization.ShowGroupCardCaptions = false;
            this.m_gv.OptionsCustomization.ShowGroupCardIndents = false;
            this.m_gv.OptionsCustomization.ShowGroupCards = false;
            this.m_gv.OptionsCustomization.ShowGroupFields = false;
            this.m_gv.OptionsCustomization.ShowGroupHiddenItems = false;
            this.m_gv.OptionsCustomization.ShowGroupLayout = false;
            this.m_gv.OptionsCustomization.ShowGroupLayoutTreeView = false;
            this.m_gv.OptionsCustomization.ShowGroupView = false;
            this.m_gv.OptionsCustomization.ShowResetShrinkButtons = false;
            this.m_gv.OptionsCustomization.ShowSaveLoadLayoutButtons = false;
            this.m_gv.OptionsFilter.AllowColumnMRUFilterList = false;
            this.m_gv.OptionsFilter.AllowFilterEditor = false;
            this.m_gv.OptionsFilter.AllowMRUFilterList = false;
            this.m_gv.OptionsItemText.TextToControlDistance = 0;
            this.m_gv.OptionsMultiRecordMode.StretchCardToViewWidth = true;
            this.m_gv.OptionsSingleRecordMode.StretchCardToViewWidth = true;
            this.m_gv.OptionsView.AllowHotTrackFields = false;
            this.m_gv.OptionsView.CardArrangeRule = DevExpress.XtraGrid.Views.Layout.LayoutCardArrangeRule.AllowPartialCards;
            this.m_gv.OptionsView.ShowCardCaption = false;
            this.m_gv.OptionsView.ShowCardExpandButton = false;
            this.m_gv.OptionsView.ShowCardLines = false;
            this.m_gv.OptionsView.ShowFieldHints = false;
            this.m_gv.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.m_gv.OptionsView.ShowHeaderPanel = false;
            this.m_gv.OptionsView.ViewMode = DevExpress.XtraGrid.Views.Layout.LayoutViewMode.Column;
            this.m_gv.TemplateCard = this.layoutViewCard1;
            this.m_gv.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Layout.Events.LayoutViewCustomRowCellEditEventHandler(this.m_gv_CustomRowCellEdit);
            this.m_gv.CustomFieldCaptionStyle += new DevExpress.XtraGrid.Views.Layout.Events.LayoutViewFieldCaptionStyleEventHandler(this.m_gv_CustomFieldCaptionStyle);
            this.m_gv.CustomFieldValueStyle += new DevExpress.XtraGrid.Views.Layout.Events.LayoutViewFieldValueStyleEventHandler(this.m_gv_CustomFieldValueStyle);
            this.m_gv.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.m_gv_FocusedRowChanged);
            this.m_gv.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.m_gv_CustomUnboundColumnData);
            this.m_gv.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.m_gv_CustomColumnDisplayText);
            this.m_gv.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_gv_KeyDown);
            this.m_gv.Click += new System.EventHandler(this.m_gv_Click);
            this.m_gv.DoubleClick += new System.EventHandler(this.m_gv_DoubleClick);
            this.m_gv.RowCountChanged += new System.EventHandler(this.m_gv_RowCountChanged);
            // 
            // m_colDisplayName
            // 
            this.m_colDisplayName.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.m_colDisplayName.AppearanceCell.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_colDisplayName.AppearanceCell.Options.UseFont = true;
            this.m_colDisplayName.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayName.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayName.AppearanceCell.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_colDisplayName.FieldName = "DisplayName";
            this.m_colDisplayName.LayoutViewField = this.Item1;
            this.m_colDisplayName.Name = "m_colDisplayName";
            this.m_colDisplayName.OptionsColumn.AllowFocus = false;
            // 
            // Item1
            // 
            this.Item1.EditorPreferredWidth = 5;
            this.Item1.ImageToTextDistance = 0;
            this.Item1.Location = new System.Drawing.Point(56, 0);
            this.Item1.MaxSize = new System.Drawing.Size(0, 28);
            this.Item1.MinSize = new System.Drawing.Size(1, 28);
            this.Item1.Name = "Item1";
            this.Item1.Padding = new DevExpress.XtraLayout.Utils.Padding(-1, -1, 0, 0);
            this.Item1.Size = new System.Drawing.Size(3, 28);
            this.Item1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item1.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.Item1.TextSize = new System.Drawing.Size(0, 0);
            this.Item1.TextToControlDistance = 0;
            this.Item1.TextVisible = false;
            // 
            // m_colResponderName
            // 
            this.m_colResponderName.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_colResponderName.AppearanceCell.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_colResponderName.AppearanceCell.Options.UseFont = true;
            this.m_colResponderName.AppearanceCell.Options.UseForeColor = true;
            this.m_colResponderName.AppearanceCell.Options.UseTextOptions = true;
            this.m_colResponderName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_colResponderName.AppearanceCell.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_colResponderName.FieldName = "DisplayName";
            this.m_colResponderName.LayoutViewField = this.Item0;
            this.m_colResponderName.Name = "m_colResponderName";
            this.m_colResponderName.OptionsColumn.AllowFocus = false;
            // 
            // Item0
            // 
            this.Item0.EditorPreferredWidth = 154;
            this.Item0.ImageToTextDistance = 0;
            this.Item0.Location = new System.Drawing.Point(59, 0);
            this.Item0.MaxSize = new System.Drawing.Size(250, 28);
            this.Item0.MinSize = new System.Drawing.Size(50, 28);
            this.Item0.Name = "Item0";
            this.Item0.Padding = new DevExpress.XtraLayout.Utils.Padding(-1, -1, 0, 0);
            this.Item0.Size = new System.Drawing.Size(152, 28);
            this.Item0.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item0.TextSize = new System.Drawing.Size(0, 0);
            this.Item0.TextToControlDistance = 0;
            this.Item0.TextVisible = false;
            // 
            // m_colDisplayStateName
            // 
            this.m_colDisplayStateName.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_colDisplayStateName.AppearanceCell.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_colDisplayStateName.AppearanceCell.Options.UseFont = true;
            this.m_colDisplayStateName.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayStateName.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayStateName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_colDisplayStateName.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.m_colDisplayStateName.AppearanceHeader.Options.UseTextOptions = true;
            this.m_colDisplayStateName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_colDisplayStateName.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.m_colDisplayStateName.Caption = "StateName";
            this.m_colDisplayStateName.FieldName = "DisplayState";
            this.m_colDisplayStateName.LayoutViewField = this.Item2;
            this.m_colDisplayStateName.Name = "m_colDisplayStateName";
            this.m_colDisplayStateName.OptionsColumn.AllowFocus = false;
            // 
            // Item2
            // 
            this.Item2.EditorPreferredWidth = 152;
            this.Item2.Location = new System.Drawing.Point(211, 0);
            this.Item2.MaxSize = new System.Drawing.Size(150, 28);
            this.Item2.MinSize = new System.Drawing.Size(50, 28);
            this.Item2.Name = "Item2";
            this.Item2.Padding = new DevExpress.XtraLayout.Utils.Padding(-1, -1, 0, 0);
            this.Item2.Size = new System.Drawing.Size(150, 28);
            this.Item2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item2.TextSize = new System.Drawing.Size(0, 0);
            this.Item2.TextToControlDistance = 0;
            this.Item2.TextVisible = false;
            // 
            // m_colDisplayStateDate
            // 
            this.m_colDisplayStateDate.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_colDisplayStateDate.AppearanceCell.Options.UseFont = true;
            this.m_colDisplayStateDate.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayStateDate.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayStateDate.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_colDisplayStateDate.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.m_colDisplayStateDate.Caption = "StateDate";
            this.m_colDisplayStateDate.DisplayFormat.FormatString = "{0:dd.MM.yyyy HH:mm}";
            this.m_colDisplayStateDate.FieldName = "DisplayStateDate";
            this.m_colDisplayStateDate.LayoutViewField = this.layoutViewField_layoutViewColumn1;
            this.m_colDisplayStateDate.Name = "m_colDisplayStateDate";
            this.m_colDisplayStateDate.OptionsColumn.AllowFocus = false;
            // 
            // layoutViewField_layoutViewColumn1
            // 
            this.layoutViewField_layoutViewColumn1.EditorPreferredWidth = 152;
            this.layoutViewField_layoutViewColumn1.Location = new System.Drawing.Point(361, 0);
            this.layoutViewField_layoutViewColumn1.MaxSize = new System.Drawing.Size(150, 28);
            this.layoutViewField_layoutViewColumn1.MinSize = new System.Drawing.Size(63, 28);
            this.layoutViewField_layoutViewColumn1.Name = "layoutViewField_layoutViewColumn1";
            this.layoutViewField_layoutViewColumn1.Padding = new DevExpress.XtraLayout.Utils.Padding(-1, -1, 0, 0);
            this.layoutViewField_layoutViewColumn1.Size = new System.Drawing.Size(150, 28);
            this.layoutViewField_layoutViewColumn1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutViewField_layoutViewColumn1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutViewField_layoutViewColumn1.TextToControlDistance = 0;
            this.layoutViewField_layoutViewColumn1.TextVisible = false;
            // 
            // m_colImage
            // 
            this.m_colImage.Caption = "ObjectImage";
            this.m_colImage.ColumnEdit = this.m_edtImage;
            this.m_colImage.FieldName = "m_colImage";
            this.m_colImage.LayoutViewField = this.layoutViewField_layoutViewColumn1_1;
            this.m_colImage.Name = "m_colImage";
            this.m_colImage.OptionsColumn.AllowFocus = false;
            this.m_colImage.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            // 
            // m_edtImage
            // 
            this.m_edtImage.Name = "m_edtImage";
            // 
            // layoutViewField_layoutViewColumn1_1
            // 
            this.layoutViewField_layoutViewColumn1_1.EditorPreferredWidth = 28;
            this.layoutViewField_layoutViewColumn1_1.Location = new System.Drawing.Point(28, 0);
            this.layoutViewField_layoutViewColumn1_1.MaxSize = new System.Drawing.Size(28, 28);
            this.layoutViewField_layoutViewColumn1_1.MinSize = new System.Drawing.Size(28, 28);
            this.layoutViewField_layoutViewColumn1_1.Name = "layoutViewField_layoutViewColumn1_1";
            this.layoutViewField_layoutViewColumn1_1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_layoutViewColumn1_1.Size = new System.Drawing.Size(28, 28);
            this.layoutViewField_layoutViewColumn1_1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutViewField_layoutViewColumn1_1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutViewField_layoutViewColumn1_1.TextToControlDistance = 0;
            this.layoutViewField_layoutViewColumn1_1.TextVisible = false;
            // 
            // m_colCheckBox
            // 
            this.m_colCheckBox.FieldName = "m_colCheckBox";
            this.m_colCheckBox.LayoutViewField = this.ChkBoxItem;
            this.m_colCheckBox.Name = "m_colCheckBox";
            this.m_colCheckBox.OptionsColumn.AllowFocus = false;
            this.m_colCheckBox.OptionsColumn.TabStop = false;
            this.m_colCheckBox.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            // 
            // ChkBoxItem
            // 
            this.ChkBoxItem.EditorPreferredWidth = 30;
            this.ChkBoxItem.ImageToTextDistance = 0;
            this.ChkBoxItem.Location = new System.Drawing.Point(0, 0);
            this.ChkBoxItem.MaxSize = new System.Drawing.Size(28, 9999);
            this.ChkBoxItem.MinSize = new System.Drawing.Size(28, 28);
            this.ChkBoxItem.Name = "ChkBoxItem";
            this.ChkBoxItem.Padding = new DevExpress.XtraLayout.Utils.Padding(-1, -1, 0, 0);
            this.ChkBoxItem.Size = new System.Drawing.Size(28, 48);
            this.ChkBoxItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.ChkBoxItem.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.ChkBoxItem.TextSize = new System.Drawing.Size(0, 0);
            this.ChkBoxItem.TextToControlDistance = 0;
            this.ChkBoxItem.TextVisible = false;
            // 
            // m_colRegionServer
            // 
            this.m_colRegionServer.AppearanceCell.Options.UseTextOptions = true;
            this.m_colRegionServer.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_colRegionServer.FieldName = "DisplayServerName";
            this.m_colRegionServer.LayoutViewField = this.layoutViewField_layoutViewColumn1_2;
            this.m_colRegionServer.Name = "m_colRegionServer";
            this.m_colRegionServer.OptionsColumn.AllowFocus = false;
            // 
            // layoutViewField_layoutViewColumn1_2
            // 
            this.layoutViewField_layoutViewColumn1_2.EditorPreferredWidth = 483;
            this.layoutViewField_layoutViewColumn1_2.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_layoutViewColumn1_2.MaxSize = new System.Drawing.Size(0, 16);
            this.layoutViewField_layoutViewColumn1_2.MinSize = new System.Drawing.Size(120, 16);
            this.layoutViewField_layoutViewColumn1_2.Name = "layoutViewField_layoutViewColumn1_2";
            this.layoutViewField_layoutViewColumn1_2.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_layoutViewColumn1_2.Size = new System.Drawing.Size(511, 48);
            this.layoutViewField_layoutViewColumn1_2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutViewField_layoutViewColumn1_2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutViewField_layoutViewColumn1_2.TextToControlDistance = 0;
            this.layoutViewField_layoutViewColumn1_2.TextVisible = false;
            // 
            // m_col_comments
            // 
            this.m_col_comments.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.m_col_comments.AppearanceCell.Options.UseFont = true;
            this.m_col_comments.AppearanceCell.Options.UseForeColor = true;
            this.m_col_comments.LayoutViewField = this.layoutViewField_layoutViewColumn1_3;
            this.m_col_comments.Name = "m_col_comments";
            this.m_col_comments.OptionsColumn.AllowFocus = false;
            // 
            // layoutViewField_layoutViewColumn1_3
            // 
            this.layoutViewField_layoutViewColumn1_3.AllowHtmlStringInCaption = true;
            this.layoutViewField_layoutViewColumn1_3.EditorPreferredWidth = 485;
            this.layoutViewField_layoutViewColumn1_3.Location = new System.Drawing.Point(28, 28);
            this.layoutViewField_layoutViewColumn1_3.Name = "layoutViewField_layoutViewColumn1_3";
            this.layoutViewField_layoutViewColumn1_3.Padding = new DevExpress.XtraLayout.Utils.Padding(-1, -1, 0, 0);
            this.layoutViewField_layoutViewColumn1_3.Size = new System.Drawing.Size(483, 20);
            this.layoutViewField_layoutViewColumn1_3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutViewField_layoutViewColumn1_3.TextToControlDistance = 0;
            this.layoutViewField_layoutViewColumn1_3.TextVisible = false;
            // 
            // layoutViewCard1
            // 
            this.layoutViewCard1.CustomizationFormText = "layoutViewTemplateCard";
            this.layoutViewCard1.HeaderButtonsLocation = DevExpress.Utils.GroupElementLocation.AfterText;
            this.layoutViewCard1.GroupBordersVisible = false;
            this.layoutViewCard1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.Item1,
            this.Item0,
            this.Item2,
            this.layoutViewField_layoutViewColumn1,
            this.layoutViewField_layoutViewColumn1_1,
            this.layoutViewField_layoutViewColumn1_3,
            this.ChkBoxItem});
            this.layoutViewCard1.Name = "layoutViewCard1";
            this.layoutViewCard1.OptionsItemText.TextToControlDistance = 0;
            this.layoutViewCard1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 0, 1, 0);
            this.layoutViewCard1.Spacing = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewCard1.Text = "TemplateCard";
            // 
            // m_rep_check
            // 
            this.m_rep_check.AllowFocused = false;
            this.m_rep_check.AutoHeight = false;
            this.m_rep_check.Caption = "Check";
            this.m_rep_check.Name = "m_rep_check";
            // 
            // m_toolTip
            // 
            this.m_toolTip.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.m_toolTip_GetActiveObjectInfo);
            // 
            // m_edtSearch
            // 
            this.m_edtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_edtSearch.EditValue = "";
            this.m_edtSearch.Location = new System.Drawing.Point(32, 0);
            this.m_edtSearch.Name = "m_edtSearch";
            this.m_edtSearch.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, false, true, true, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject9, "", null, null, true),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Back) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)))), serializableAppearanceObject10, "", null, null, true)});
            this.m_edtSearch.Properties.NullText = " Поиск";
            this.m_edtSearch.Properties.NullValuePromptShowForEmptyValue = true;
            this.m_edtSearch.Size = new System.Drawing.Size(760, 20);
            this.m_edtSearch.TabIndex = 0;
            this.m_edtSearch.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.m_edtSearch_ButtonClick);
            this.m_edtSearch.TextChanged += new System.EventHandler(this.m_edtSearch_TextChanged);
            // 
            // m_chk_checkAll
            // 
            this.m_chk_checkAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_chk_checkAll.Location = new System.Drawing.Point(10, 2);
            this.m_chk_checkAll.Name = "m_chk_checkAll";
            this.m_chk_checkAll.Properties.Caption = "";
            this.m_chk_checkAll.Size = new System.Drawing.Size(22, 19);
            this.m_chk_checkAll.TabIndex = 1;
            this.m_chk_checkAll.ToolTip = "Отметить все";
            this.m_chk_checkAll.CheckedChanged += new System.EventHandler(this.m_chk_checkAll_CheckedChanged);
            // 
            // m_panel_search
            // 
            this.m_panel_search.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_panel_search.Controls.Add(this.m_edtSearch);
            this.m_panel_search.Controls.Add(this.m_chk_checkAll);
            this.m_panel_search.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panel_search.Location = new System.Drawing.Point(0, 0);
            this.m_panel_search.Name = "m_panel_search";
            this.m_panel_search.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.m_panel_search.Size = new System.Drawing.Size(792, 28);
            this.m_panel_search.TabIndex = 4;
            // 
            // BaseObjectDocList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_group);
            this.Controls.Add(this.m_panel_search);
            this.Name = "BaseObjectDocList";
            this.Size = new System.Drawing.Size(792, 319);
            ((System.ComponentModel.ISupportInitialize)(this.m_group)).EndInit();
            this.m_group.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1_1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChkBoxItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1_2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1_3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_rep_check)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtSearch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chk_checkAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_panel_search)).EndInit();
            this.m_panel_search.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
