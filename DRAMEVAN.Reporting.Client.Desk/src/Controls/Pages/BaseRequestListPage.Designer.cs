namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    partial class BaseRequestListPage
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
            this.components = new System.ComponentModel.Container();
            this.m_layoutViewStyle = new DevExpress.XtraLayout.LayoutControl();
            this.m_btnRequestsExport = new DevExpress.XtraEditors.DropDownButton();
            this.m_mnuRequest = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_edtFindString = new DevExpress.XtraEditors.TextEdit();
            this.m_lcgViewFilterAndStyle = new DevExpress.XtraLayout.LayoutControlGroup();
            this.m_lciFilterField = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_lciExportMenu = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_requestBlankList = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.RequestBlankList();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutViewStyle)).BeginInit();
            this.m_layoutViewStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lcgViewFilterAndStyle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciFilterField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciExportMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_requestBlankList);
            this.m_panelContent.Location = new System.Drawing.Point(0, 33);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            this.m_panelContent.Size = new System.Drawing.Size(904, 403);
            // 
            // m_btnRight
            // 
            this.m_btnRight.Text = "Следующие";
            // 
            // m_btnLeft
            // 
            this.m_btnLeft.Text = "Предыдущие";
            // 
            // m_layoutViewStyle
            // 
            this.m_layoutViewStyle.AllowCustomization = false;
            this.m_layoutViewStyle.Controls.Add(this.m_btnRequestsExport);
            this.m_layoutViewStyle.Controls.Add(this.m_edtFindString);
            this.m_layoutViewStyle.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_layoutViewStyle.Location = new System.Drawing.Point(0, 0);
            this.m_layoutViewStyle.Name = "m_layoutViewStyle";
            this.m_layoutViewStyle.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layoutViewStyle.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layoutViewStyle.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AutoSize;
            this.m_layoutViewStyle.OptionsView.HighlightFocusedItem = true;
            this.m_layoutViewStyle.OptionsView.UseDefaultDragAndDropRendering = false;
            this.m_layoutViewStyle.Root = this.m_lcgViewFilterAndStyle;
            this.m_layoutViewStyle.Size = new System.Drawing.Size(904, 33);
            this.m_layoutViewStyle.TabIndex = 4;
            this.m_layoutViewStyle.Text = "layoutControl1";
            // 
            // m_btnRequestsExport
            // 
            this.m_btnRequestsExport.ContextMenuStrip = this.m_mnuRequest;
            this.m_btnRequestsExport.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Hide;
            this.m_btnRequestsExport.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.file_xls_161;
            this.m_btnRequestsExport.Location = new System.Drawing.Point(802, 4);
            this.m_btnRequestsExport.Name = "m_btnRequestsExport";
            this.m_btnRequestsExport.Size = new System.Drawing.Size(98, 22);
            this.m_btnRequestsExport.StyleController = this.m_layoutViewStyle;
            this.m_btnRequestsExport.TabIndex = 6;
            this.m_btnRequestsExport.Text = "Экспорт";
            this.m_btnRequestsExport.Click += new System.EventHandler(this.m_btnRequestExport_Click);
            // 
            // m_mnuRequest
            // 
            this.m_mnuRequest.Name = "m_mnuRequest";
            this.m_mnuRequest.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.m_mnuRequest.Size = new System.Drawing.Size(61, 4);
            // 
            // m_edtFindString
            // 
            this.m_edtFindString.Location = new System.Drawing.Point(47, 4);
            this.m_edtFindString.Name = "m_edtFindString";
            this.m_edtFindString.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtFindString.Properties.Appearance.Options.UseFont = true;
            this.m_edtFindString.Size = new System.Drawing.Size(747, 22);
            this.m_edtFindString.StyleController = this.m_layoutViewStyle;
            this.m_edtFindString.TabIndex = 4;
            this.m_edtFindString.TextChanged += new System.EventHandler(this.m_edtFindString_TextChanged);
            // 
            // m_lcgViewFilterAndStyle
            // 
            this.m_lcgViewFilterAndStyle.AllowDrawBackground = false;
            this.m_lcgViewFilterAndStyle.AllowHide = false;
            this.m_lcgViewFilterAndStyle.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lcgViewFilterAndStyle.AppearanceGroup.Options.UseFont = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Options.UseFont = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_lcgViewFilterAndStyle.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lcgViewFilterAndStyle.CustomizationFormText = "m_layoutRoot";
            this.m_lcgViewFilterAndStyle.GroupBordersVisible = false;
            this.m_lcgViewFilterAndStyle.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.m_lciFilterField,
            this.m_lciExportMenu});
            this.m_lcgViewFilterAndStyle.Location = new System.Drawing.Point(0, 0);
            this.m_lcgViewFilterAndStyle.Name = "m_lcgViewFilterAndStyle";
            this.m_lcgViewFilterAndStyle.OptionsItemText.TextToControlDistance = 8;
            this.m_lcgViewFilterAndStyle.Size = new System.Drawing.Size(904, 33);
            this.m_lcgViewFilterAndStyle.Text = "m_lcgViewFilterAndStyle";
            this.m_lcgViewFilterAndStyle.TextVisible = false;
            // 
            // m_lciFilterField
            // 
            this.m_lciFilterField.Control = this.m_edtFindString;
            this.m_lciFilterField.CustomizationFormText = "Строка поиска";
            this.m_lciFilterField.Location = new System.Drawing.Point(0, 0);
            this.m_lciFilterField.Name = "m_lciFilterField";
            this.m_lciFilterField.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciFilterField.Size = new System.Drawing.Size(798, 33);
            this.m_lciFilterField.Text = "Поиск";
            this.m_lciFilterField.TextSize = new System.Drawing.Size(35, 16);
            this.m_lciFilterField.TextToControlDistance = 8;
            // 
            // m_lciExportMenu
            // 
            this.m_lciExportMenu.Control = this.m_btnRequestsExport;
            this.m_lciExportMenu.CustomizationFormText = "layoutControlItem2";
            this.m_lciExportMenu.Location = new System.Drawing.Point(798, 0);
            this.m_lciExportMenu.MaxSize = new System.Drawing.Size(0, 30);
            this.m_lciExportMenu.MinSize = new System.Drawing.Size(106, 30);
            this.m_lciExportMenu.Name = "m_lciExportMenu";
            this.m_lciExportMenu.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciExportMenu.Size = new System.Drawing.Size(106, 33);
            this.m_lciExportMenu.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.m_lciExportMenu.Text = "m_lciExportMenu";
            this.m_lciExportMenu.TextSize = new System.Drawing.Size(0, 0);
            this.m_lciExportMenu.TextToControlDistance = 0;
            this.m_lciExportMenu.TextVisible = false;
            // 
            // m_requestBlankList
            // 
            this.m_requestBlankList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_requestBlankList.Location = new System.Drawing.Point(4, 4);
            this.m_requestBlankList.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.m_requestBlankList.Name = "m_requestBlankList";
            this.m_requestBlankList.Size = new System.Drawing.Size(896, 395);
            this.m_requestBlankList.TabIndex = 5;
            this.m_requestBlankList.FocusedRowDoubleClick += new System.EventHandler(this.m_requestBlankList_FocusedRowDoubleClick);
            // 
            // BaseRequestListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.m_layoutViewStyle);
            this.Name = "BaseRequestListPage";
            this.Controls.SetChildIndex(this.m_layoutViewStyle, 0);
            this.Controls.SetChildIndex(this.m_panelButtons, 0);
            this.Controls.SetChildIndex(this.m_panelContent, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutViewStyle)).EndInit();
            this.m_layoutViewStyle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lcgViewFilterAndStyle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciFilterField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciExportMenu)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Content.RequestBlankList m_requestBlankList;
        private DevExpress.XtraEditors.DropDownButton m_btnRequestsExport;
        private System.Windows.Forms.ContextMenuStrip m_mnuRequest;
        private DevExpress.XtraLayout.LayoutControl m_layoutViewStyle;
        private DevExpress.XtraEditors.TextEdit m_edtFindString;
        private DevExpress.XtraLayout.LayoutControlGroup m_lcgViewFilterAndStyle;
        private DevExpress.XtraLayout.LayoutControlItem m_lciFilterField;
        private DevExpress.XtraLayout.LayoutControlItem m_lciExportMenu;
    }
}
