namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    partial class TariffSetResponsePage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraEditors.MemoEdit m_edtResponseState;
        private DevExpress.XtraEditors.TextEdit m_edtSector;
        private DevExpress.XtraEditors.TextEdit m_edtRegulator;
        private DevExpress.XtraEditors.MemoEdit m_edtRequestDescription;
        private DevExpress.XtraEditors.TextEdit m_edtRequestName;
        private DevExpress.XtraEditors.TextEdit m_edtRequestState;
        private DevExpress.XtraEditors.MemoEdit m_edtComments;

        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.LayoutControlItem m_lciComments;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem m_lciResponseState;
        private DevExpress.XtraEditors.TextEdit m_edtServer;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        #region Component Designer generated code


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtResponseState = new DevExpress.XtraEditors.MemoEdit();
            this.m_edtSector = new DevExpress.XtraEditors.TextEdit();
            this.m_edtRegulator = new DevExpress.XtraEditors.TextEdit();
            this.m_edtRequestDescription = new DevExpress.XtraEditors.MemoEdit();
            this.m_edtRequestName = new DevExpress.XtraEditors.TextEdit();
            this.m_edtRequestState = new DevExpress.XtraEditors.TextEdit();
            this.m_edtComments = new DevExpress.XtraEditors.MemoEdit();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.m_lciComments = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_lciResponseState = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_edtServer = new DevExpress.XtraEditors.TextEdit();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
            this.m_panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtResponseState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtSector.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRegulator.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciComments)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciResponseState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelTop
            // 
            this.m_panelTop.Controls.Add(this.m_layout);
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Controls.Add(this.m_edtServer);
            this.m_layout.Controls.Add(this.m_edtResponseState);
            this.m_layout.Controls.Add(this.m_edtSector);
            this.m_layout.Controls.Add(this.m_edtRegulator);
            this.m_layout.Controls.Add(this.m_edtRequestDescription);
            this.m_layout.Controls.Add(this.m_edtRequestName);
            this.m_layout.Controls.Add(this.m_edtRequestState);
            this.m_layout.Controls.Add(this.m_edtComments);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(0, 0);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AutoSize;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 159);
            this.m_layout.TabIndex = 4;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_edtResponseState
            // 
            this.m_edtResponseState.EditValue = string.Format("Отклонено {0} 12.12.2008 18:30", "Регулятором".ToLower());
            this.m_edtResponseState.Location = new System.Drawing.Point(719, 112);
            this.m_edtResponseState.Name = "m_edtResponseState";
            this.m_edtResponseState.Properties.AcceptsReturn = false;
            this.m_edtResponseState.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtResponseState.Properties.Appearance.Options.UseFont = true;
            this.m_edtResponseState.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtResponseState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtResponseState.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.m_edtResponseState.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.m_edtResponseState.Size = new System.Drawing.Size(173, 40);
            this.m_edtResponseState.StyleController = this.m_layout;
            this.m_edtResponseState.TabIndex = 5;
            this.m_edtResponseState.Enter += new System.EventHandler(_textEdit_Enter);
            // 
            // m_edtSector
            // 
            this.m_edtSector.EditValue = "Электроэнергетика, 2009";
            this.m_edtSector.Location = new System.Drawing.Point(312, 82);
            this.m_edtSector.Name = "m_edtSector";
            this.m_edtSector.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtSector.Properties.Appearance.Options.UseFont = true;
            this.m_edtSector.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtSector.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtSector.Size = new System.Drawing.Size(230, 22);
            this.m_edtSector.StyleController = this.m_layout;
            this.m_edtSector.TabIndex = 7;
            this.m_edtSector.Enter += new System.EventHandler(_textEdit_Enter);
            // 
            // m_edtRegulator
            // 
            this.m_edtRegulator.EditValue = "ФАС";
            this.m_edtRegulator.Location = new System.Drawing.Point(97, 82);
            this.m_edtRegulator.Name = "m_edtRegulator";
            this.m_edtRegulator.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtRegulator.Properties.Appearance.Options.UseFont = true;
            this.m_edtRegulator.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtRegulator.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtRegulator.Size = new System.Drawing.Size(59, 22);
            this.m_edtRegulator.StyleController = this.m_layout;
            this.m_edtRegulator.TabIndex = 6;
            this.m_edtRegulator.Enter += new System.EventHandler(_textEdit_Enter);
            // 
            // m_edtRequestDescription
            // 
            this.m_edtRequestDescription.EditValue = "";
            this.m_edtRequestDescription.Location = new System.Drawing.Point(97, 34);
            this.m_edtRequestDescription.Name = "m_edtRequestDescription";
            this.m_edtRequestDescription.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtRequestDescription.Properties.Appearance.Options.UseFont = true;
            this.m_edtRequestDescription.Size = new System.Drawing.Size(795, 40);
            this.m_edtRequestDescription.StyleController = this.m_layout;
            this.m_edtRequestDescription.TabIndex = 5;
            this.m_edtRequestDescription.Enter += new System.EventHandler(_textEdit_Enter);
            // 
            // m_edtRequestName
            // 
            this.m_edtRequestName.EditValue = "";
            this.m_edtRequestName.Location = new System.Drawing.Point(97, 4);
            this.m_edtRequestName.Name = "m_edtRequestName";
            this.m_edtRequestName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtRequestName.Properties.Appearance.Options.UseFont = true;
            this.m_edtRequestName.Size = new System.Drawing.Size(570, 22);
            this.m_edtRequestName.StyleController = this.m_layout;
            this.m_edtRequestName.TabIndex = 7;
            this.m_edtRequestName.Enter += new System.EventHandler(_textEdit_Enter);
            // 
            // m_edtRequestState
            // 
            this.m_edtRequestState.EditValue = "На заполнение";
            this.m_edtRequestState.Location = new System.Drawing.Point(633, 82);
            this.m_edtRequestState.Name = "m_edtRequestState";
            this.m_edtRequestState.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtRequestState.Properties.Appearance.Options.UseFont = true;
            this.m_edtRequestState.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtRequestState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtRequestState.Size = new System.Drawing.Size(259, 22);
            this.m_edtRequestState.StyleController = this.m_layout;
            this.m_edtRequestState.TabIndex = 6;
            this.m_edtRequestState.Enter += new System.EventHandler(_textEdit_Enter);
            // 
            // m_edtComments
            // 
            this.m_edtComments.EditValue = "";
            this.m_edtComments.Location = new System.Drawing.Point(97, 112);
            this.m_edtComments.Name = "m_edtComments";
            this.m_edtComments.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtComments.Properties.Appearance.Options.UseFont = true;
            this.m_edtComments.Size = new System.Drawing.Size(531, 40);
            this.m_edtComments.StyleController = this.m_layout;
            this.m_edtComments.TabIndex = 4;
            this.m_edtComments.Enter += new System.EventHandler(_textEdit_Enter);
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
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.m_lciComments,
            this.layoutControlItem5,
            this.layoutControlItem2,
            this.layoutControlItem6,
            this.layoutControlItem7,
            this.layoutControlItem4,
            this.m_lciResponseState,
            this.layoutControlItem1});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "m_layoutRoot";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 159);
            this.m_layoutRoot.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.m_layoutRoot.Text = "m_layoutRoot";
            this.m_layoutRoot.TextVisible = false;
            // 
            // m_lciComments
            // 
            this.m_lciComments.Control = this.m_edtComments;
            this.m_lciComments.CustomizationFormText = "Название:";
            this.m_lciComments.Location = new System.Drawing.Point(0, 108);
            this.m_lciComments.MaxSize = new System.Drawing.Size(0, 48);
            this.m_lciComments.MinSize = new System.Drawing.Size(100, 48);
            this.m_lciComments.Name = "m_lciComments";
            this.m_lciComments.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciComments.Size = new System.Drawing.Size(632, 51);
            this.m_lciComments.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.m_lciComments.Text = "Комментарии:";
            this.m_lciComments.TextSize = new System.Drawing.Size(85, 20);
            this.m_lciComments.TextToControlDistance = 8;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.m_edtRequestName;
            this.layoutControlItem5.CustomizationFormText = "Название:";
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem5.Size = new System.Drawing.Size(671, 30);
            this.layoutControlItem5.Text = "Название:";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(85, 20);
            this.layoutControlItem5.TextToControlDistance = 8;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.m_edtRequestDescription;
            this.layoutControlItem2.CustomizationFormText = "Описание:";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItem2.MaxSize = new System.Drawing.Size(0, 48);
            this.layoutControlItem2.MinSize = new System.Drawing.Size(111, 48);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem2.Size = new System.Drawing.Size(896, 48);
            this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;                                                                          
            this.layoutControlItem2.Text = "Описание:";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(85, 20);
            this.layoutControlItem2.TextToControlDistance = 8;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.m_edtRegulator;
            this.layoutControlItem6.CustomizationFormText = string.Format("{0}:", "Регулятор");
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 78);
            this.layoutControlItem6.MaxSize = new System.Drawing.Size(160, 30);
            this.layoutControlItem6.MinSize = new System.Drawing.Size(160, 30);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem6.Size = new System.Drawing.Size(160, 30);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;                                                                          
            this.layoutControlItem6.Text = string.Format("{0}:", "Регулятор");
            this.layoutControlItem6.TextSize = new System.Drawing.Size(85, 20);
            this.layoutControlItem6.TextToControlDistance = 8;
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.m_edtSector;
            this.layoutControlItem7.CustomizationFormText = "Срок:";
            this.layoutControlItem7.Location = new System.Drawing.Point(160, 78);
            this.layoutControlItem7.MaxSize = new System.Drawing.Size(400, 30);
            this.layoutControlItem7.MinSize = new System.Drawing.Size(350, 30);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem7.Size = new System.Drawing.Size(386, 30);
            this.layoutControlItem7.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem7.Text = "Сфера деятельности:";
            this.layoutControlItem7.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem7.TextSize = new System.Drawing.Size(140, 20);
            this.layoutControlItem7.TextToControlDistance = 8;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.m_edtRequestState;
            this.layoutControlItem4.CustomizationFormText = "Состояние:";
            this.layoutControlItem4.Location = new System.Drawing.Point(546, 78);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(350, 30);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(350, 30);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem4.Size = new System.Drawing.Size(350, 30);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.Text = "Состояние:";
            this.layoutControlItem4.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(75, 20);
            this.layoutControlItem4.TextToControlDistance = 8;
            // 
            // m_lciResponseState
            // 
            this.m_lciResponseState.Control = this.m_edtResponseState;
            this.m_lciResponseState.CustomizationFormText = "Статус:";
            this.m_lciResponseState.Location = new System.Drawing.Point(632, 108);
            this.m_lciResponseState.MaxSize = new System.Drawing.Size(0, 48);
            this.m_lciResponseState.MinSize = new System.Drawing.Size(264, 48);
            this.m_lciResponseState.Name = "m_lciResponseState";
            this.m_lciResponseState.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciResponseState.Size = new System.Drawing.Size(264, 51);
            this.m_lciResponseState.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.m_lciResponseState.Text = "Состояние:";
            this.m_lciResponseState.TextSize = new System.Drawing.Size(75, 20);
            this.m_lciResponseState.TextToControlDistance = 8;
            // 
            // m_edtServer
            // 
            this.m_edtServer.EditValue = "Региональный сервер";
            this.m_edtServer.Location = new System.Drawing.Point(733, 4);
            this.m_edtServer.Name = "m_edtServer";
            this.m_edtServer.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtServer.Properties.Appearance.Options.UseFont = true;
            this.m_edtServer.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtServer.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtServer.Size = new System.Drawing.Size(159, 22);
            this.m_edtServer.StyleController = this.m_layout;
            this.m_edtServer.TabIndex = 11;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_edtServer;
            this.layoutControlItem1.CustomizationFormText = "Сервер:";
            this.layoutControlItem1.Location = new System.Drawing.Point(671, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(225, 30);
            this.layoutControlItem1.Text = "Сервер:";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(50, 20);
            // 
            // TariffSetResponsePage
            // 
            this.Name = "TariffSetResponsePage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
            this.m_panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtResponseState.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtSector.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRegulator.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestState.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciComments)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciResponseState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
