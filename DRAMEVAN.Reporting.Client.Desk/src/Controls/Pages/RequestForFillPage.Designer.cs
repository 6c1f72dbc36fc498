using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    partial class RequestForFillPage
    {
        #region Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtName = new DevExpress.XtraEditors.TextEdit();
            this.m_edtState = new DevExpress.XtraEditors.TextEdit();
            this.m_edtEndDate = new DevExpress.XtraEditors.TextEdit();
            this.m_edtServer = new DevExpress.XtraEditors.TextEdit();
            this.m_edtDescription = new DevExpress.XtraEditors.MemoEdit();

            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();

            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.m_lciServer = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();

            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
            this.m_panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtEndDate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            this.SuspendLayout();
            //
            // m_panelTop
            //
            this.m_panelTop.Controls.Add(this.m_layout);
            //
            // m_btnRight
            //
            this.m_btnRight.Text = "Ответить на запрос";
            //
            // m_layout
            //
            this.m_layout.AllowCustomization = false;
            this.m_layout.Controls.Add(this.m_edtName);
            this.m_layout.Controls.Add(this.m_edtState);
            this.m_layout.Controls.Add(this.m_edtEndDate);
            this.m_layout.Controls.Add(this.m_edtServer);
            this.m_layout.Controls.Add(this.m_edtDescription);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(0, 0);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(47, 170, 250, 350);
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroupsRecursive;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 127);
            this.m_layout.TabIndex = 4;
            this.m_layout.Text = "layoutControl1";
            //
            // m_edtName
            //
            this.m_edtName.EditValue = "Предложения по увеличению предельных индексов - 2009";
            this.m_edtName.Location = new System.Drawing.Point(87, 4);
            this.m_edtName.Name = "m_edtName";
            this.m_edtName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtName.Properties.Appearance.Options.UseFont = true;
            this.m_edtName.Size = new System.Drawing.Size(469, 22);
            this.m_edtName.StyleController = this.m_layout;
            this.m_edtName.TabIndex = 7;
            this.m_edtName.Enter += new System.EventHandler(this._textEdit_Enter);
            //
            // m_edtState
            //
            this.m_edtState.EditValue = "На заполнение";
            this.m_edtState.Location = new System.Drawing.Point(87, 98);
            this.m_edtState.Name = "m_edtState";
            this.m_edtState.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtState.Properties.Appearance.Options.UseFont = true;
            this.m_edtState.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtState.Size = new System.Drawing.Size(254, 22);
            this.m_edtState.StyleController = this.m_layout;
            this.m_edtState.TabIndex = 6;
            this.m_edtState.Enter += new System.EventHandler(this._textEdit_Enter);
            //
            // m_edtEndDate
            //
            this.m_edtEndDate.EditValue = "06.03.2009, осталось 35 дн.";
            this.m_edtEndDate.Location = new System.Drawing.Point(397, 98);
            this.m_edtEndDate.Name = "m_edtEndDate";
            this.m_edtEndDate.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtEndDate.Properties.Appearance.Options.UseFont = true;
            this.m_edtEndDate.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtEndDate.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtEndDate.Size = new System.Drawing.Size(495, 22);
            this.m_edtEndDate.StyleController = this.m_layout;
            this.m_edtEndDate.TabIndex = 6;
            this.m_edtEndDate.Enter += new System.EventHandler(this._textEdit_Enter);
            //
            // m_edtServer
            //
            this.m_edtServer.EditValue = "Региональный сервер";
            this.m_edtServer.Location = new System.Drawing.Point(669, 4);
            this.m_edtServer.Name = "m_edtServer";
            this.m_edtServer.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtServer.Properties.Appearance.Options.UseFont = true;
            this.m_edtServer.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtServer.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtServer.Size = new System.Drawing.Size(223, 22);
            this.m_edtServer.StyleController = this.m_layout;
            this.m_edtServer.TabIndex = 8;
            //
            // m_edtDescription
            //
            this.m_edtDescription.Location = new System.Drawing.Point(87, 34);
            this.m_edtDescription.Name = "m_edtDescription";
            this.m_edtDescription.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtDescription.Properties.Appearance.Options.UseFont = true;
            this.m_edtDescription.Size = new System.Drawing.Size(805, 56);
            this.m_edtDescription.StyleController = this.m_layout;
            this.m_edtDescription.TabIndex = 4;
            this.m_edtDescription.UseOptimizedRendering = true;
            this.m_edtDescription.Enter += new System.EventHandler(this._textEdit_Enter);
            //
            // m_layoutRoot
            //
            this.m_layoutRoot.AllowDrawBackground = false;
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutRoot.AppearanceGroup.Options.UseTextOptions = true;
            this.m_layoutRoot.AppearanceGroup.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.m_lciServer,
            this.layoutControlItem3});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "m_layoutRoot";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 127);
            this.m_layoutRoot.Text = "m_layoutRoot";
            this.m_layoutRoot.TextVisible = false;
            //
            // layoutControlItem1
            //
            this.layoutControlItem1.Control = this.m_edtDescription;
            this.layoutControlItem1.CustomizationFormText = "Название:";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(0, 64);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(100, 34);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(896, 64);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.Text = "Описание";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(75, 16);
            this.layoutControlItem1.TextToControlDistance = 8;
            //
            // layoutControlItem4
            //
            this.layoutControlItem4.Control = this.m_edtState;
            this.layoutControlItem4.CustomizationFormText = "Состояние:";
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 94);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(195, 30);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem4.Size = new System.Drawing.Size(345, 33);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.Text = "Состояние";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(75, 16);
            this.layoutControlItem4.TextToControlDistance = 8;
            //
            // layoutControlItem5
            //
            this.layoutControlItem5.Control = this.m_edtName;
            this.layoutControlItem5.CustomizationFormText = "Мониторинг:";
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem5.Size = new System.Drawing.Size(560, 30);
            this.layoutControlItem5.Text = "Мониторинг";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(75, 16);
            this.layoutControlItem5.TextToControlDistance = 8;
            //
            // m_lciServer
            //
            this.m_lciServer.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_lciServer.AppearanceItemCaption.Options.UseFont = true;
            this.m_lciServer.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_lciServer.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lciServer.Control = this.m_edtServer;
            this.m_lciServer.CustomizationFormText = "Регулятор";
            this.m_lciServer.Location = new System.Drawing.Point(560, 0);
            this.m_lciServer.Name = "m_lciServer";
            this.m_lciServer.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.m_lciServer.Size = new System.Drawing.Size(336, 30);
            this.m_lciServer.Text = "Регулятор";
            this.m_lciServer.TextSize = new System.Drawing.Size(97, 16);
            //
            // layoutControlItem3
            //
            this.layoutControlItem3.Control = this.m_edtEndDate;
            this.layoutControlItem3.CustomizationFormText = "Срок:";
            this.layoutControlItem3.Location = new System.Drawing.Point(345, 94);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem3.Size = new System.Drawing.Size(551, 33);
            this.layoutControlItem3.Text = "Срок";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(40, 16);
            this.layoutControlItem3.TextToControlDistance = 8;
            //
            // RequestForFillPage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "RequestForFillPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
            this.m_panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtState.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtEndDate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lciServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraEditors.TextEdit m_edtName;
        private DevExpress.XtraEditors.TextEdit m_edtState;
        private DevExpress.XtraEditors.TextEdit m_edtEndDate;
        private DevExpress.XtraEditors.MemoEdit m_edtDescription;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraEditors.TextEdit m_edtServer;
        private DevExpress.XtraLayout.LayoutControlItem m_lciServer;
    }
}
