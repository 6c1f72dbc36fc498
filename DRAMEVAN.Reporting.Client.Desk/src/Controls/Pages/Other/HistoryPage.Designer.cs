namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other
{
    partial class HistoryPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        private void InitializeComponent()
        {
            this.m_historyPanel = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.HistoryPanel();
            this.m_dateStart = new DevExpress.XtraEditors.DateEdit();
            this.m_dateEnd = new DevExpress.XtraEditors.DateEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.m_cmbFilter = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_noItemsLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateEnd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cmbFilter.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_noItemsLabel);
            this.m_panelContent.Controls.Add(this.m_cmbFilter);
            this.m_panelContent.Controls.Add(this.labelControl2);
            this.m_panelContent.Controls.Add(this.labelControl1);
            this.m_panelContent.Controls.Add(this.m_dateEnd);
            this.m_panelContent.Controls.Add(this.m_dateStart);
            this.m_panelContent.Controls.Add(this.m_historyPanel);
            // 
            // m_historyPanel
            // 
            this.m_historyPanel.Location = new System.Drawing.Point(4, 28);
            this.m_historyPanel.Name = "m_historyPanel";
            this.m_historyPanel.Size = new System.Drawing.Size(895, 405);
            this.m_historyPanel.TabIndex = 0;
            this.m_historyPanel.FocusedRowDoubleClick += new System.EventHandler(this.m_historyPanel_FocusedRowDoubleClick);
            // 
            // m_dateStart
            // 
            this.m_dateStart.EditValue = null;
            this.m_dateStart.Location = new System.Drawing.Point(24, 3);
            this.m_dateStart.Name = "m_dateStart";
            this.m_dateStart.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.m_dateStart.Properties.Appearance.Options.UseFont = true;
            this.m_dateStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_dateStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.m_dateStart.Size = new System.Drawing.Size(100, 22);
            this.m_dateStart.TabIndex = 1;
            this.m_dateStart.EditValueChanged += new System.EventHandler(this.m_dateStart_EditValueChanged);
            // 
            // m_dateEnd
            // 
            this.m_dateEnd.EditValue = null;
            this.m_dateEnd.Location = new System.Drawing.Point(153, 3);
            this.m_dateEnd.Name = "m_dateEnd";
            this.m_dateEnd.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.m_dateEnd.Properties.Appearance.Options.UseFont = true;
            this.m_dateEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_dateEnd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.m_dateEnd.Size = new System.Drawing.Size(100, 22);
            this.m_dateEnd.TabIndex = 2;
            this.m_dateEnd.EditValueChanged += new System.EventHandler(this.m_dateEnd_EditValueChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(6, 6);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(8, 13);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "c ";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(132, 6);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(12, 13);
            this.labelControl2.TabIndex = 4;
            this.labelControl2.Text = "по";
            // 
            // m_cmbFilter
            // 
            this.m_cmbFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cmbFilter.Location = new System.Drawing.Point(758, 3);
            this.m_cmbFilter.Margin = new System.Windows.Forms.Padding(1);
            this.m_cmbFilter.Name = "m_cmbFilter";
            this.m_cmbFilter.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_cmbFilter.Properties.Appearance.Options.UseFont = true;
            this.m_cmbFilter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cmbFilter.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cmbFilter.Size = new System.Drawing.Size(141, 24);
            this.m_cmbFilter.TabIndex = 11;
            this.m_cmbFilter.SelectedIndexChanged += new System.EventHandler(this.m_cmbFilter_SelectedIndexChanged);
            // 
            // m_noItemsLabel
            // 
            this.m_noItemsLabel.Location = new System.Drawing.Point(6, 51);
            this.m_noItemsLabel.Name = "m_noItemsLabel";
            this.m_noItemsLabel.Size = new System.Drawing.Size(891, 381);
            this.m_noItemsLabel.TabIndex = 12;
            this.m_noItemsLabel.Text = "Уведомления отсутствуют";
            this.m_noItemsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_noItemsLabel.Visible = false;
            // 
            // HistoryPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "HistoryPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            this.m_panelContent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_dateStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateEnd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cmbFilter.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DRAMEVAN.Reporting.Client.Desk.Controls.Content.HistoryPanel m_historyPanel;
        private DevExpress.XtraEditors.DateEdit m_dateEnd;
        private DevExpress.XtraEditors.DateEdit m_dateStart;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit m_cmbFilter;
        private System.Windows.Forms.Label m_noItemsLabel;
    }
}
