namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    partial class TariffSetBlankForFillPage
    {
        /// <summary> 
        /// Требуется переменная конструктора.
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
        /// Метод поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtServer = new DevExpress.XtraEditors.TextEdit();
            this.m_edtName = new DevExpress.XtraEditors.TextEdit();
            this.m_edtState = new DevExpress.XtraEditors.TextEdit();
            this.m_edtSector = new DevExpress.XtraEditors.TextEdit();
            this.m_edtDescription = new DevExpress.XtraEditors.MemoEdit();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
            this.m_panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtSector.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelTop
            // 
            this.m_panelTop.Controls.Add(this.m_layout);
            // 
            // m_btnRight
            // 
            this.m_btnRight.Text = "Заполнить отчет";
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Controls.Add(this.m_edtServer);
            this.m_layout.Controls.Add(this.m_edtName);
            this.m_layout.Controls.Add(this.m_edtState);
            this.m_layout.Controls.Add(this.m_edtSector);
            this.m_layout.Controls.Add(this.m_edtDescription);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(0, 0);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroupsRecursive;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 127);
            this.m_layout.TabIndex = 4;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_edtServer
            // 
            this.m_edtServer.EditValue = "Региональный сервер";
            this.m_edtServer.Location = new System.Drawing.Point(627, 4);
            this.m_edtServer.Name = "m_edtServer";
            this.m_edtServer.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtServer.Properties.Appearance.Options.UseFont = true;
            this.m_edtServer.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtServer.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtServer.Size = new System.Drawing.Size(265, 22);
            this.m_edtServer.StyleController = this.m_layout;
            this.m_edtServer.TabIndex = 14;
            // 
            // m_edtName
            // 
            this.m_edtName.Location = new System.Drawing.Point(76, 4);
            this.m_edtName.Name = "m_edtName";
            this.m_edtName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtName.Properties.Appearance.Options.UseFont = true;
            this.m_edtName.Size = new System.Drawing.Size(465, 22);
            this.m_edtName.StyleController = this.m_layout;
            this.m_edtName.TabIndex = 0;
            this.m_edtName.Enter += new System.EventHandler(this._textEdit_Enter);
            // 
            // m_edtState
            // 
            this.m_edtState.EditValue = "На заполнение";
            this.m_edtState.Location = new System.Drawing.Point(633, 98);
            this.m_edtState.Name = "m_edtState";
            this.m_edtState.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtState.Properties.Appearance.Options.UseFont = true;
            this.m_edtState.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtState.Size = new System.Drawing.Size(259, 22);
            this.m_edtState.StyleController = this.m_layout;
            this.m_edtState.TabIndex = 6;
            this.m_edtState.Enter += new System.EventHandler(this._textEdit_Enter);
            // 
            // m_edtSector
            // 
            this.m_edtSector.EditValue = "Электроэнергетика, 2009";
            this.m_edtSector.Location = new System.Drawing.Point(152, 98);
            this.m_edtSector.Name = "m_edtSector";
            this.m_edtSector.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtSector.Properties.Appearance.Options.UseFont = true;
            this.m_edtSector.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtSector.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtSector.Size = new System.Drawing.Size(390, 22);
            this.m_edtSector.StyleController = this.m_layout;
            this.m_edtSector.TabIndex = 6;
            this.m_edtSector.Enter += new System.EventHandler(this._textEdit_Enter);
            // 
            // m_edtDescription
            // 
            this.m_edtDescription.Location = new System.Drawing.Point(76, 34);
            this.m_edtDescription.Name = "m_edtDescription";
            this.m_edtDescription.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtDescription.Properties.Appearance.Options.UseFont = true;
            this.m_edtDescription.Size = new System.Drawing.Size(816, 56);
            this.m_edtDescription.StyleController = this.m_layout;
            this.m_edtDescription.TabIndex = 4;
            this.m_edtDescription.Enter += new System.EventHandler(this._textEdit_Enter);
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
            this.layoutControlItem1,
            this.layoutControlItem3,
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.layoutControlItem6});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "m_layoutRoot";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 127);
            this.m_layoutRoot.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.m_layoutRoot.Text = "m_layoutRoot";
            this.m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_edtDescription;
            this.layoutControlItem1.CustomizationFormText = "Название:";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(0, 64);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(100, 64);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(896, 64);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.Text = "Описание:";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(64, 16);
            this.layoutControlItem1.TextToControlDistance = 8;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.m_edtSector;
            this.layoutControlItem3.CustomizationFormText = "Сфера деятельности:";
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 94);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem3.Size = new System.Drawing.Size(546, 33);
            this.layoutControlItem3.Text = "Сфера деятельности:";
            this.layoutControlItem3.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(140, 20);
            this.layoutControlItem3.TextToControlDistance = 8;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.m_edtState;
            this.layoutControlItem4.CustomizationFormText = "Состояние:";
            this.layoutControlItem4.Location = new System.Drawing.Point(546, 94);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(350, 30);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(350, 30);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem4.Size = new System.Drawing.Size(350, 33);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.Text = "Состояние:";
            this.layoutControlItem4.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(75, 20);
            this.layoutControlItem4.TextToControlDistance = 8;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.m_edtName;
            this.layoutControlItem5.CustomizationFormText = "Мониторинг:";
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem5.Size = new System.Drawing.Size(545, 30);
            this.layoutControlItem5.Text = "Название:";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(64, 16);
            this.layoutControlItem5.TextToControlDistance = 8;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.m_edtServer;
            this.layoutControlItem6.CustomizationFormText = "Регулятор:";
            this.layoutControlItem6.Location = new System.Drawing.Point(545, 0);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem6.Size = new System.Drawing.Size(351, 30);
            this.layoutControlItem6.Text = "Регулятор:";
            this.layoutControlItem6.TextSize = new System.Drawing.Size(70, 20);
            // 
            // TariffSetBlankForFillPage
            // 
            this.Name = "TariffSetBlankForFillPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
            this.m_panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtState.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtSector.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraEditors.TextEdit m_edtName;
        private DevExpress.XtraEditors.TextEdit m_edtState;
        private DevExpress.XtraEditors.TextEdit m_edtSector;
        private DevExpress.XtraEditors.MemoEdit m_edtDescription;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraEditors.TextEdit m_edtServer;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
    }
}
