namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    partial class UserList
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_group = new DevExpress.XtraEditors.GroupControl();
            this.m_gd = new DevExpress.XtraGrid.GridControl();
            this.m_gv = new DevExpress.XtraGrid.Views.Layout.LayoutView();
            this.m_colDisplayName = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colDisplayTitle = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item2 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colDisplayParticipant = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.Item3 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colUserSelected = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_layoutViewColumn1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.m_colUserCode = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_layoutViewColumn1_1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.layoutViewCard1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewCard();
            this.m_edtImage = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.m_chkUser = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.m_group)).BeginInit();
            this.m_group.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1_1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkUser)).BeginInit();
            this.SuspendLayout();
            // 
            // m_group
            // 
            this.m_group.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_group.AppearanceCaption.Options.UseFont = true;
            this.m_group.Controls.Add(this.m_gd);
            this.m_group.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_group.Location = new System.Drawing.Point(0, 0);
            this.m_group.Name = "m_group";
            this.m_group.Size = new System.Drawing.Size(792, 319);
            this.m_group.TabIndex = 0;
            this.m_group.Text = "(список)";
            // 
            // m_gd
            // 
            this.m_gd.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_gd.Location = new System.Drawing.Point(2, 24);
            this.m_gd.MainView = this.m_gv;
            this.m_gd.Name = "m_gd";
            this.m_gd.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_edtImage,
            this.m_chkUser});
            this.m_gd.Size = new System.Drawing.Size(788, 292);
            this.m_gd.TabIndex = 1;
            this.m_gd.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_gv});
            // 
            // m_gv
            // 
            this.m_gv.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_gv.CardHorzInterval = 0;
            this.m_gv.CardMinSize = new System.Drawing.Size(683, 27);
            this.m_gv.CardVertInterval = 1;
            this.m_gv.Columns.AddRange(new DevExpress.XtraGrid.Columns.LayoutViewColumn[] {
            this.m_colDisplayName,
            this.m_colDisplayTitle,
            this.m_colDisplayParticipant,
            this.m_colUserSelected,
            this.m_colUserCode});
            this.m_gv.FieldCaptionFormat = "{0}";
            this.m_gv.GridControl = this.m_gd;
            this.m_gv.HiddenItems.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutViewField_layoutViewColumn1_1});
            this.m_gv.Name = "m_gv";
            this.m_gv.OptionsBehavior.AllowExpandCollapse = false;
            this.m_gv.OptionsBehavior.AllowRuntimeCustomization = false;
            this.m_gv.OptionsBehavior.AutoPopulateColumns = false;
            this.m_gv.OptionsBehavior.ScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Vertical;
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
            this.m_gv.OptionsView.CardArrangeRule = DevExpress.XtraGrid.Views.Layout.LayoutCardArrangeRule.AllowPartialRightColumn;
            this.m_gv.OptionsView.ShowCardCaption = false;
            this.m_gv.OptionsView.ShowCardExpandButton = false;
            this.m_gv.OptionsView.ShowCardLines = false;
            this.m_gv.OptionsView.ShowFieldHints = false;
            this.m_gv.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.m_gv.OptionsView.ShowHeaderPanel = false;
            this.m_gv.OptionsView.ViewMode = DevExpress.XtraGrid.Views.Layout.LayoutViewMode.Column;
            this.m_gv.TemplateCard = this.layoutViewCard1;
            this.m_gv.RowCountChanged += new System.EventHandler(this.m_gv_RowCountChanged);
            this.m_gv.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.m_gv_CellValueChanged);
            this.m_gv.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.m_gv_CustomUnboundColumnData);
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
            this.Item1.EditorPreferredWidth = 296;
            this.Item1.ImageToTextDistance = 0;
            this.Item1.Location = new System.Drawing.Point(20, 0);
            this.Item1.MaxSize = new System.Drawing.Size(350, 28);
            this.Item1.MinSize = new System.Drawing.Size(18, 16);
            this.Item1.Name = "Item1";
            this.Item1.Size = new System.Drawing.Size(18, 20);
            this.Item1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item1.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.Item1.TextSize = new System.Drawing.Size(0, 0);
            this.Item1.TextToControlDistance = 0;
            this.Item1.TextVisible = false;
            // 
            // m_colDisplayTitle
            // 
            this.m_colDisplayTitle.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_colDisplayTitle.AppearanceCell.ForeColor = System.Drawing.Color.Green;
            this.m_colDisplayTitle.AppearanceCell.Options.UseFont = true;
            this.m_colDisplayTitle.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayTitle.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayTitle.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_colDisplayTitle.FieldName = "DisplayTitle";
            this.m_colDisplayTitle.LayoutViewField = this.Item2;
            this.m_colDisplayTitle.Name = "m_colDisplayTitle";
            this.m_colDisplayTitle.OptionsColumn.AllowFocus = false;
            // 
            // Item2
            // 
            this.Item2.EditorPreferredWidth = 121;
            this.Item2.Location = new System.Drawing.Point(39, 0);
            this.Item2.MaxSize = new System.Drawing.Size(125, 28);
            this.Item2.MinSize = new System.Drawing.Size(50, 16);
            this.Item2.Name = "Item2";
            this.Item2.Size = new System.Drawing.Size(50, 20);
            this.Item2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item2.TextSize = new System.Drawing.Size(0, 0);
            this.Item2.TextToControlDistance = 0;
            this.Item2.TextVisible = false;
            // 
            // m_colDisplayParticipant
            // 
            this.m_colDisplayParticipant.AppearanceCell.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_colDisplayParticipant.AppearanceCell.Options.UseForeColor = true;
            this.m_colDisplayParticipant.AppearanceCell.Options.UseTextOptions = true;
            this.m_colDisplayParticipant.AppearanceCell.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_colDisplayParticipant.FieldName = "DisplayParticipant";
            this.m_colDisplayParticipant.LayoutViewField = this.Item3;
            this.m_colDisplayParticipant.Name = "m_colDisplayParticipant";
            this.m_colDisplayParticipant.OptionsColumn.AllowFocus = false;
            // 
            // Item3
            // 
            this.Item3.EditorPreferredWidth = 234;
            this.Item3.Location = new System.Drawing.Point(38, 0);
            this.Item3.MaxSize = new System.Drawing.Size(300, 28);
            this.Item3.MinSize = new System.Drawing.Size(1, 16);
            this.Item3.Name = "Item3";
            this.Item3.Size = new System.Drawing.Size(1, 20);
            this.Item3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.Item3.TextSize = new System.Drawing.Size(0, 0);
            this.Item3.TextToControlDistance = 0;
            this.Item3.TextVisible = false;
            // 
            // m_colUserSelected
            // 
            this.m_colUserSelected.FieldName = "UserSelected";
            this.m_colUserSelected.LayoutViewField = this.layoutViewField_layoutViewColumn1;
            this.m_colUserSelected.Name = "m_colUserSelected";
            this.m_colUserSelected.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
            // 
            // layoutViewField_layoutViewColumn1
            // 
            this.layoutViewField_layoutViewColumn1.EditorPreferredWidth = 16;
            this.layoutViewField_layoutViewColumn1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_layoutViewColumn1.MaxSize = new System.Drawing.Size(20, 28);
            this.layoutViewField_layoutViewColumn1.MinSize = new System.Drawing.Size(20, 20);
            this.layoutViewField_layoutViewColumn1.Name = "layoutViewField_layoutViewColumn1";
            this.layoutViewField_layoutViewColumn1.Size = new System.Drawing.Size(20, 20);
            this.layoutViewField_layoutViewColumn1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutViewField_layoutViewColumn1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutViewField_layoutViewColumn1.TextToControlDistance = 0;
            this.layoutViewField_layoutViewColumn1.TextVisible = false;
            // 
            // m_colUserCode
            // 
            this.m_colUserCode.FieldName = "Code";
            this.m_colUserCode.LayoutViewField = this.layoutViewField_layoutViewColumn1_1;
            this.m_colUserCode.Name = "m_colUserCode";
            this.m_colUserCode.OptionsColumn.ShowCaption = false;
            // 
            // layoutViewField_layoutViewColumn1_1
            // 
            this.layoutViewField_layoutViewColumn1_1.EditorPreferredWidth = 10;
            this.layoutViewField_layoutViewColumn1_1.Location = new System.Drawing.Point(0, 20);
            this.layoutViewField_layoutViewColumn1_1.Name = "layoutViewField_layoutViewColumn1_1";
            this.layoutViewField_layoutViewColumn1_1.Size = new System.Drawing.Size(107, 20);
            this.layoutViewField_layoutViewColumn1_1.TextSize = new System.Drawing.Size(93, 13);
            this.layoutViewField_layoutViewColumn1_1.TextToControlDistance = 0;
            // 
            // layoutViewCard1
            // 
            this.layoutViewCard1.CustomizationFormText = "layoutViewTemplateCard";
            this.layoutViewCard1.HeaderButtonsLocation = DevExpress.Utils.GroupElementLocation.AfterText;
            this.layoutViewCard1.GroupBordersVisible = false;
            this.layoutViewCard1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.Item2,
            this.Item1,
            this.Item3,
            this.layoutViewField_layoutViewColumn1});
            this.layoutViewCard1.Name = "layoutViewTemplateCard";
            this.layoutViewCard1.OptionsItemText.TextToControlDistance = 0;
            this.layoutViewCard1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 0, 1, 0);
            this.layoutViewCard1.Spacing = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewCard1.Text = "TemplateCard";
            // 
            // m_edtImage
            // 
            this.m_edtImage.Name = "m_edtImage";
            // 
            // m_chkUser
            // 
            this.m_chkUser.AccessibleRole = System.Windows.Forms.AccessibleRole.Column;
            this.m_chkUser.AutoHeight = false;
            this.m_chkUser.Caption = "";
            this.m_chkUser.Name = "m_chkUser";
            // 
            // UserList
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_group);
            this.Name = "UserList";
            this.Size = new System.Drawing.Size(792, 319);
            ((System.ComponentModel.ISupportInitialize)(this.m_group)).EndInit();
            this.m_group.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_gd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Item3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1_1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkUser)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl m_group;
        private DevExpress.XtraGrid.GridControl m_gd;
        private DevExpress.XtraGrid.Views.Layout.LayoutView m_gv;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayName;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayTitle;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colDisplayParticipant;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit m_edtImage;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit m_chkUser;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colUserSelected;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item2;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField Item3;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_layoutViewColumn1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewCard layoutViewCard1;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn m_colUserCode;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_layoutViewColumn1_1;
    }
}
